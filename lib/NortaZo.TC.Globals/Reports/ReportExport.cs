using System;
using System.Collections.Generic;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// What may be exported from a report: the report viewer's formats (named as its rendering extensions), the audit log's
    /// CSV export and the trend viewer's export.
    /// </summary>
    [Flags]
    public enum ReportExportFlags
    {
        None = 0,
        Excel = 1,
        PDF = 2,
        Word = 4,
        EnableExportCsv = 8,
        TrendViewer_Export = 16
    }

    public static class ReportExportFlagsExtension
    {
        /// <summary>The flags of a report the settings don't name: nothing may be exported.</summary>
        public static ReportExportFlags None()
        {
            return ReportExportFlags.None;
        }
    }

    /// <summary>
    /// The site's export settings: the flags of each report by its name ("BACnet All Point", "Audit Log", "Trend", ...).
    /// </summary>
    public class ReportExportSettings : Dictionary<string, ReportExportFlags>
    {
    }
}
