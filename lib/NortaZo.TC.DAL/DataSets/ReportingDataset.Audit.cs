using System;
using System.Data;

namespace NortaZo.TC.DAL
{
    public partial class ReportingDataset
    {
        /// <summary>
        /// The audit report: audit log entries (and, when asked, their details), most recent first.
        /// </summary>
        public class AuditReportDataTable : DalTable<AuditReportRow>
        {
            public AuditReportDataTable()
                : base("AuditReport", b => new AuditReportRow(b), "LogTime", typeof(DateTime), "UserName", typeof(string), "Component", typeof(string),
                       "Service", typeof(string), "Device", typeof(string), "Object", typeof(string), "Message", typeof(string))
            {
            }
        }

        public class AuditReportRow : DataRow
        {
            internal AuditReportRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
