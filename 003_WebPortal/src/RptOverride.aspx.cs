/*
 * Builds a local RDLC report of overridden BACnet points for one service and lets the user filter
 * it by device, object and priority. On every request, Page_Load first checks login or anonymous
 * mode and Reports-module permission, and redirects on any failure. On the first request it then
 * fills the report for all devices at priority 8 and loads the device combo. bView_Click reads the
 * filters and the query-string service ID again and calls refillReport. accessDenied, set by
 * deniedPermissionRedirect, keeps the click handler from running after a redirect has been queued
 * in the same request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Data;
using NortaZo.TC.DAL;
using Microsoft.Reporting.WebForms;
using System.Configuration;
using System.Globalization;

namespace NortaZo.TC.WebPortal
{
    public class RptOverride : AllPointReportPageBase
    {
        protected Literal buttonRow;
        protected Label Label6;
        protected RadComboBox radOverride;
        protected Label Label2;
        protected RadComboBox radDeviceList;
        protected Label lblObject;
        protected RadTextBox radObject;
        protected Button bView;
        protected ReportViewer ReportViewer1;
        protected ObjectDataSource ObjectDataSource1;

        /// <summary>
        /// Report data comes through this instance, built from the dbServer and dbName app
        /// settings, while the permission checks go through _dal.
        /// </summary>
        private ITcData myDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Response.Redirect is called with endResponse false, so the page lifecycle and postback
        /// events still run; this flag lets bView_Click skip its work.
        /// </summary>
        private bool accessDenied;

        protected override string ReportName { get { return "BACnet Override"; } }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
                ReportViewer1.PreRender += new EventHandler(ReportViewer_PreRender);

            {

                if (!LoggedIn)  // Check for anon access
                {
                    checkAnonymousMode();

                    // If there is still no RefID in session after checkAnonymousMode, the request
                    // is treated as having no access.
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                // A user without Reports permission falls back to the Anonymous group's
                // permission, and only when anonymous access is allowed. A failed group lookup and
                // a disabled permission both deny.
                if (!_dal.hasModulePermissions(TCModules.Reports, UserId))
                {
                    if (AllowAnonymousAccess)
                    {
                        // Check if anon user can access the module.
                        int anonymousGroupID = -1;
                        if(!_dal.GetGroupID("Anonymous", ref anonymousGroupID))
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }
                        bool isAnonPermEnabled = false;
                        string tempMsg = string.Empty;
                        if(!_dal.DoesGroupHaveModulePermission(anonymousGroupID, TCModules.Reports, ref isAnonPermEnabled, ref tempMsg) || !isAnonPermEnabled)
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }
                    }
                    else
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                }
            }

            // On postbacks the combo items come back from view state and the report is refreshed
            // only by bView_Click.
            if (!Page.IsPostBack)
            {
                int serviceID = 0;
                // A missing serviceID gives 0, and a non-numeric one makes Convert.ToInt32 throw.
                if (Request.QueryString["serviceID"] != null)
                    serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);

                buttonRow.Text = displayReportButtons(serviceID);
                refillReport(serviceID, "All Devices", "*", 8, "Override Report for all devices");

                DataTable dt = new DataTable();
                myDAL.getDeviceListByserviceID(dt, serviceID);

                radDeviceList.Items.Clear();
                // The "All Devices" entry sits at index 0, so bView_Click reads SelectedIndex > 0
                // as a real device whose value is its InstanceID.
                radDeviceList.Items.Add(new RadComboBoxItem("All Devices", "All Devices"));
                radDeviceList.Items[0].Selected = true;
                foreach (DataRow row in dt.Rows)
                {
                    // The text shows the name and instance, for example "AHU-1 (1001)", and the
                    // value is only "1001".
                    radDeviceList.Items.Add(new RadComboBoxItem(row["Name"].ToString() + " (" + row["InstanceID"].ToString() + ")", row["InstanceID"].ToString()));
                }
            }
        }

        /// <summary>
        /// Sets the site name, data date and title parameters, picks the matching DAL overload and
        /// binds the result to the RDLC dataset named "ReportingDataset_AllPoint".
        /// </summary>
        private void refillReport(int serviceID, string deviceSearch, string objectSearch, int priority, string reportTitle)
        {
            ReportingDataset.BACnet_AllPointDataTable repOverrideData = null;
            ReportParameter paramSiteName = new ReportParameter("SiteName", myDAL.getSiteName());
            DateTime reportDate = myDAL.GetReportDataDate(serviceID);
            // The date part uses the browser culture's short date pattern and the time part uses
            // the server's long time format.
            ReportParameter paramReportDate = new ReportParameter("ReportDate", reportDate.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + reportDate.ToLongTimeString());


            // Blank input or "All Devices" becomes the "*" wildcard, and the unfiltered overload
            // is used only when both the device and the object are "*".
            if (string.IsNullOrWhiteSpace(deviceSearch) || deviceSearch == "All Devices")
                deviceSearch = "*";

            if (string.IsNullOrWhiteSpace(objectSearch))
                objectSearch = "*";

            if (deviceSearch == "*" && objectSearch == "*")
                repOverrideData = myDAL.getOverrideReportData(serviceID, priority);
            else
                repOverrideData = myDAL.getOverrideReportData(serviceID, deviceSearch, objectSearch, priority);

            ReportParameter paramReportTitle = new ReportParameter("ReportTitle", reportTitle);

            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { paramSiteName, paramReportDate, paramReportTitle });

            ReportDataSource repDS = new ReportDataSource("ReportingDataset_AllPoint", repOverrideData);
            // The data sources are cleared first so that calling this again does not leave two
            // data sources in the report.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(repDS);
            ReportViewer1.DataBind();
            // The display name carries the current server date in yyyy-MM-dd form.
            ReportViewer1.LocalReport.DisplayName = "BACnet Override Report " + DateTime.Now.ToString("yyyy-MM-dd");
            ReportViewer1.LocalReport.Refresh();
        }

        protected void bView_Click(object sender, EventArgs e)
        {
            if (accessDenied)
                return;

            ((TCPortalMas)Master).ResetSessionTimeout();

            string deviceValue = null;
            // When index 0 or nothing is selected, the combo text is used, either "All Devices"
            // (mapped to "*") or free text the user typed.
            if (radDeviceList.SelectedIndex > 0)
                deviceValue = radDeviceList.SelectedValue;
            else
                deviceValue = radDeviceList.Text;

            int serviceID = 0;
            if (Request.QueryString["serviceID"] != null)
                serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);

            // int.Parse throws if radOverride has no selected value.
            int priorityVal = int.Parse(radOverride.SelectedValue);

            refillReport(serviceID, deviceValue, radObject.Text, priorityVal, "Override Report for " + reportTitle(radDeviceList.Text, radObject.Text));

        }

        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "All Point Report Module"));
        }

        private void deniedPermissionRedirect(string reason)
        {
            accessDenied = true;
            // The reason is placed in the typ query parameter of the redirect to Default.aspx.
            string url = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=RptOverride.aspx", reason);
            // Redirect without ending the response, followed by CompleteRequest, skips the rest of
            // the pipeline without a ThreadAbortException.
            Response.Redirect(url, false);
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
