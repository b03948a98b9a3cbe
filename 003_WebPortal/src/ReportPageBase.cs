/*
 * These base classes serve report pages. ReportPageBase, when its handler is attached to a
 * ReportViewer's PreRender event, hides each export format that the stored export settings for
 * this report do not allow. AllPointReportPageBase adds two helpers. One builds HTML report-link
 * buttons chosen by a service's protocol. The other builds a readable summary of the device and
 * object search filters. The _dal member supplies both the export settings and the protocol type.
 */
using System;
using System.Reflection;
using Microsoft.Reporting.WebForms;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;

namespace NortaZo.TC.WebPortal
{
    public abstract class ReportPageBase : PageBase
    {
        /// <summary>
        /// The name of the report
        /// </summary>
        protected abstract String ReportName { get; }

        /// <summary>
        /// This handles a ReportViewer's PreRender event and ignores any other sender. It looks up
        /// this report's export flags by ReportName. Then it hides every rendering extension whose
        /// lowercased name contains none of the allowed types.
        /// </summary>
        protected void ReportViewer_PreRender(object sender, EventArgs e)
        {
            if (sender is ReportViewer == false)
            {
                return;
            }

            LocalReport localReport = ((ReportViewer)sender).LocalReport;

            String reportName = ReportName;
            ReportExportSettings reportExportSettings;
            string password;
            _dal.GetReportExportSettings(out reportExportSettings, out password);
            // If the report name is not in the dictionary, then assign the property as ReportExportFlags.None.
            ReportExportFlags reportExportFlags;
            // The is-String test also sends a null ReportName to the None() fallback, not just a
            // name missing from the settings.
            if (reportName is String == false || !reportExportSettings.TryGetValue(reportName, out reportExportFlags))
                reportExportFlags = ReportExportFlagsExtension.None();

            // The flag text is lowercased to match the lowercased extension names, and is then
            // treated as a comma-separated list of allowed types.
            string allowedExtensions = reportExportFlags.ToString().ToLower();

            foreach (RenderingExtension renderingExtension in localReport.ListRenderingExtensions())
            {
                if (!extensionExists(allowedExtensions, renderingExtension.Name.ToLower()))
                {
                    // This sets the non-public m_isVisible field to false through reflection, so
                    // the viewer stops offering that format. It relies on that field name existing
                    // on the extension's runtime type.
                    FieldInfo fi = renderingExtension.GetType().GetField("m_isVisible", BindingFlags.NonPublic | BindingFlags.Instance);
                    fi.SetValue(renderingExtension, false);
                }
            }
        }

        /// <summary>
        /// Returns true when any comma-separated entry of allowedExtensions, after trimming, occurs
        /// inside extensionName; an empty list returns false. Example: "pdf, excel" splits into
        /// "pdf" and " excel". The second trims to "excel", which is found in "microsoft excel".
        /// </summary>
        private bool extensionExists(string allowedExtensions, string extensionName)
        {
            bool exists = false;
            string[] fileTypes = allowedExtensions.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string fileType in fileTypes)
            {
                // This is checking to see if the rendered extension name includes the allowed file type ("Excel" for "Microsoft Excel").
                // Do not use EqualTo since Microsoft Excel is returned instead of Excel.
                if (extensionName.IndexOf(fileType.Trim()) > -1)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
    }

    public abstract class AllPointReportPageBase : ReportPageBase
    {
        #region Report Button Methods

        /// <summary>
        /// Builds the HTML report-link table for a service. BACnet gets four links and KMD gets
        /// three, each passing serviceID in the query string. Any other protocol, or an exception
        /// while reading the protocol, returns an empty string.
        /// </summary>
        protected string displayReportButtons(int serviceID)
        {
            string strButtons = string.Empty;
            // This is a placeholder; the DAL read below overwrites it before the switch runs.
            TORDAVEXProtocolType protocolType = (TORDAVEXProtocolType)0XFFFF;

            try
            {
                protocolType = _dal.ReadServiceProtocolType(serviceID);

                switch (protocolType)
                {
                    case TORDAVEXProtocolType.BACnet:
                        strButtons = "<table cellpadding='3' cellspacing='0' width='325'>"
                           + "<tr>"
                           + "<td width='100'><a href='RptAllPoint.aspx?serviceID=" + serviceID + "'><img src='Images/WebGraphics/rpt_allptreport.jpg' border='0' /></a></td>"
                           + "<td width='100'><a href='RptOverride.aspx?serviceID=" + serviceID + "'><img src='Images/WebGraphics/rpt_overriderpt.jpg' border='0' /></a></td>"
                           + "<td width='100'><a href='RptOutOfService.aspx?serviceID=" + serviceID + "'><img src='Images/WebGraphics/rpt_oosrpt.jpg' border='0' /></a></td>"
                           + "<td width='100'><a href='RptRuntime.aspx?serviceID=" + serviceID + "'><img src='Images/WebGraphics/rpt_runtimerpt.jpg' border='0' /></a></td>"
                           + "<td width='100'></td>"
                           + "<td width='100'></td>"
                           + "</tr>"
                           + "</tr></table>";
                        break;
                    case TORDAVEXProtocolType.KMD:
                        strButtons = "<table cellpadding='3' cellspacing='0' width='325'>"
                           + "<tr>"
                           + "<td width='100'><a href='rptKmdAllPoint.aspx?serviceID=" + serviceID + "'><img src='Images/WebGraphics/rpt_allptreport.jpg' border='0' /></a></td>"
                           + "<td width='100'><a href='rptKmdDecom.aspx?serviceID=" + serviceID + "'><img src='Images/WebGraphics/rpt_decom.jpg' border='0' /></a></td>"
                           + "<td width='100'><a href='rptKmdManual.aspx?serviceID=" + serviceID + "'><img src='Images/WebGraphics/rpt_manual.jpg' border='0' /></a></td>"
                           + "</tr>"
                           + "</tr></table>";
                        break;
                }
            }
            catch (Exception) { }

            return strButtons;
        }
        #endregion

        #region Report ReportTitle Method
        /// <summary>
        /// Builds a phrase describing the search filters. Example: ("Boiler", "AI*") gives "devices
        /// matching 'Boiler' and objects matching 'AI*'". ("*", "AV1") gives "all devices with
        /// objects matching 'AV1'". A blank or "*" object search leaves only the device part,
        /// trailing space included.
        /// </summary>
        protected string reportTitle(string deviceSearch, string objectSearch)
        {
	    deviceSearch = deviceSearch.Trim();
            string strDevice;
            if (deviceSearch == "*" || deviceSearch == "All Devices")
                strDevice = "all devices ";
            else
                strDevice = "devices matching '" + deviceSearch + "' ";

            string strObject;
            if (string.IsNullOrWhiteSpace(objectSearch) || objectSearch == "*")
                strObject = string.Empty;
            else
            {
                // The connective depends on the device phrase chosen above: "with" follows "all
                // devices", and "and" follows a device match.
                if (strDevice.Equals("all devices "))
                    strObject = "with ";
                else
                    strObject = "and ";
                
                strObject += "objects matching '" + objectSearch + "'";
            }

            return strDevice + strObject;
        }
        #endregion
    }
}
