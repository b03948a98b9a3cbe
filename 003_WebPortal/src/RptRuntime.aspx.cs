/*
 * Serves a BACnet run-time report in a ReportViewer, guarded by sign-in and module permission
 * checks. Page_Load first checks the session and then the user's module rights, falling back to
 * the Anonymous group's rights when anonymous access is allowed. Any denial goes through
 * deniedPermissionRedirect, which sets accessDenied and redirects without stopping the current
 * code, so every caller returns at once. On first load the page builds the buttons, shows the
 * unfiltered report and fills the device list. On postback, bView_Click passes the chosen device
 * and object text to refillReport, which picks the filtered or unfiltered query and rebinds the
 * viewer.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;

using NortaZo.TC.DAL;
using NortaZo.TC.DAL.ReportingDatasetTableAdapters;
using Telerik.Web.UI;

namespace NortaZo.TC.WebPortal
{
    public partial class RptRuntime : AllPointReportPageBase
    {
        /// <summary>
        /// Built for each page instance from the dbServer and dbName app settings and used for
        /// report and device-list queries, while the permission checks go through _dal.
        /// </summary>
        ITcData myDAL =
            new SqlServerData2005(
                ConfigurationManager.AppSettings["dbServer"],
                ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Set by deniedPermissionRedirect so that bView_Click, which can still run later in the
        /// same request, skips the report refresh.
        /// </summary>
        private bool accessDenied;


        #region Properties

        protected override string ReportName
        {
            get { return "BACnet Runtime"; }
        }

        #endregion

        #region Events/Delegates

        protected void Page_Load(object sender, EventArgs e)
        {
            {
                if (!Page.IsPostBack)
                {
                    //Bind up the report viewer pre-render event
                    ReportViewer1.PreRender += ReportViewer_PreRender;
                }

                // check for permissions logged in or not and access to this page
                if (LoggedIn == false)
                {
                    //Checks to see if Anonymous Mode is enabled
                    checkAnonymousMode();
                    // A session that still has no RefID after the anonymous-mode check is treated
                    // as not signed in.
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        // The redirect does not end execution, so this return is what stops the
                        // rest of Page_Load from running.
                        return;
                    }
                }

                // check for All Point Report Module permissions
                if (_dal.hasModulePermissions(TCModules.BAC_AllPointReport, UserId) == false)
                {
                    // if module permissions denied, see if can access as anonymous user
                    if (AllowAnonymousAccess == false)
                    {
                        // no anon access allowed, denied
                        deniedModulePermissionRedirect();
                        return;
                    }
                    else
                    {
                        // anon user access enabled, check if Anonymous group has permissions
                        int anonGroupID = -1;
                        // If the Anonymous group cannot be found, the request is denied rather
                        // than raising an error.
                        if (_dal.GetGroupID("Anonymous", ref anonGroupID) == false)
                        {
                            // can't find group ID?? error... its an assumption so dont crash the web app
                            deniedModulePermissionRedirect();
                            return;
                        }
                        bool AccessGranted = false;
                        string strError = string.Empty;
                        // Access is denied if the lookup fails or if it succeeds with
                        // AccessGranted false, so both must pass to continue.
                        if ((_dal.DoesGroupHaveModulePermission(anonGroupID, TCModules.BAC_AllPointReport,
                            ref AccessGranted, ref strError) == false) ||
                            (AccessGranted == false))
                        {
                            // check permission but no access, denied
                            deniedModulePermissionRedirect();
                            return;
                        }
                    }
                }

                // The buttons, the initial report and the device list are built only on first
                // load, and postbacks refresh the report through bView_Click.
                if (Page.IsPostBack)
                {
                    return;
                }

                //Get serviceID for use later

                int serviceID = 0;
                if (Request.QueryString["serviceID"] != null)
                {
                    // When the parameter is missing, serviceID stays 0, and a non-numeric value
                    // makes Convert.ToInt32 throw a FormatException.
                    serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);
                }

                //Make the control buttons

                buttonRow.Text = displayReportButtons(serviceID);


                //Fill the report
                refillReport(serviceID, "All Devices", "*", "Run Time Report for all devices");

                //Make the device list in the search area
                DataTable dtDeviceList = new DataTable();
                myDAL.getDeviceListByserviceID(dtDeviceList, serviceID);
                radDeviceList.Items.Clear();
                // "All Devices" must stay at index 0, because bView_Click treats index 0 as not a
                // real device and refillReport maps that text to the wildcard.
                radDeviceList.Items.Add(new RadComboBoxItem("All Devices", "All Devices"));
                radDeviceList.Items[0].Selected = true;
                foreach (DataRow dr in dtDeviceList.Rows)
                {
                    // The shown text is "Name (InstanceID)" and the value is the InstanceID alone,
                    // for example "AHU-1 (1001)" with value "1001".
                    radDeviceList.Items.Add(new RadComboBoxItem(dr["Name"].ToString() + " (" + dr["InstanceID"].ToString() + ")", dr["InstanceID"].ToString()));
                }
            }
        }

        private void refillReport(int serviceID, string deviceSearch, string objectSearch, string reportTitle)
        {
            ReportingDataset.BACnet_AllPointDataTable resultTable = null;

            Microsoft.Reporting.WebForms.ReportParameter reportParameter1 = new Microsoft.Reporting.WebForms.ReportParameter("SiteName", myDAL.getSiteName());
            DateTime reportDate = myDAL.GetReportDataDate(serviceID);
            // The date uses the browser culture's short date pattern, but the time uses the long
            // time format of the server thread's culture.
            Microsoft.Reporting.WebForms.ReportParameter reportParameter2 = new Microsoft.Reporting.WebForms.ReportParameter("ReportDate", reportDate.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + reportDate.ToLongTimeString());

            // "*" is the wildcard meaning no filter, so a blank entry or the "All Devices" entry
            // both become "*".
            if ((string.IsNullOrWhiteSpace(deviceSearch) == true) || (deviceSearch == "All Devices"))
            {
                deviceSearch = "*";
            }

            if (string.IsNullOrWhiteSpace(objectSearch) == true)
            {
                objectSearch = "*";
            }

            // Only when both values are wildcards does the unfiltered overload run, so device
            // "1001" with a blank object goes to the filtered call as ("1001", "*").
            if ((deviceSearch == "*") && objectSearch == "*")
            {
                resultTable = myDAL.getRunTimeReportData(serviceID);
            }
            else
            {
                resultTable = myDAL.getRunTimeReportData(serviceID, deviceSearch, objectSearch);
            }
            Microsoft.Reporting.WebForms.ReportParameter reportParameter3 = new Microsoft.Reporting.WebForms.ReportParameter("ReportTitle", reportTitle);
            ReportViewer1.LocalReport.SetParameters(new Microsoft.Reporting.WebForms.ReportParameter[] { reportParameter1, reportParameter2, reportParameter3 });

            Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource("ReportingDataset_AllPoint", (DataTable)resultTable);
            // The data sources are cleared first so that repeated refills do not pile up data
            // sources on the LocalReport.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(rds);
            ReportViewer1.DataBind();
            ReportViewer1.LocalReport.DisplayName = "BACnet Runtime Report " + DateTime.Now.ToString("yyyy-MM-dd");
        }

        protected void bView_Click(object sender, EventArgs e)
        {
            if (accessDenied)
            {
                return;
            }

            ((TCPortalMas)Master).ResetSessionTimeout();
            string deviceSearch = null;

            //Preprocess search text

            if (radDeviceList.SelectedIndex > 0)
            {
                // A selected list item passes its InstanceID value rather than its display text.
                deviceSearch = radDeviceList.SelectedValue;
            }
            else
            {
                // Otherwise the combo text is used as free search text, and at index 0 this is
                // "All Devices", which refillReport turns into "*".
                deviceSearch = radDeviceList.Text;
            }

            //Get serviceID for use later
            int serviceID = 0;
            if (Request.QueryString["serviceID"] != null)
            {
                serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);
            }

            // The title is built from the shown combo text and the object text, not from the
            // InstanceID sent as the filter.
            refillReport(serviceID, deviceSearch, radObject.Text, "Run Time Report for " + reportTitle(radDeviceList.Text, radObject.Text));
        }

        #endregion

        #region Error Handling

        void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "All Point Report Module"));
            return;
        }

        /// <summary>
        /// The redirect uses endResponse false together with CompleteRequest, which skips the later
        /// pipeline stages but lets the calling code keep running, so callers must return and later
        /// handlers check accessDenied.
        /// </summary>
        void deniedPermissionRedirect(string reason)
        {
            accessDenied = true;
            string strReturnUrl = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=RptRuntime.aspx", reason);
            Response.Redirect(strReturnUrl, false);
            Context.ApplicationInstance.CompleteRequest();
        }
        #endregion

    }
}
