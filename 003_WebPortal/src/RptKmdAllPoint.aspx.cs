/*
 * Serves the KMD all-point report page with a plain drop-down device filter. Page_Load checks
 * BACnet module access, either through the user's own permission or through an enabled
 * Anonymous-group rule. On the first request it renders the unfiltered report and lists devices by
 * name and KMD mnemonic, and on postbacks bView_Click rebuilds the report for the selected device.
 * refillReport chooses between the all-devices query and the single-device query and rebinds the
 * viewer to one data source. A failed check redirects and sets accessDenied, so the click handler
 * returns early.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using NortaZo.TC.KMDGlobals;
using System.Configuration;
using NortaZo.TC.DAL;
using NortaZo.TC.DAL.ReportingDatasetTableAdapters;
using System.Globalization;
using NortaZo.TC.Globals;
using System.Data;

namespace NortaZo.TC.WebPortal
{
    public class RptKmdAllPoint : AllPointReportPageBase
    {
        protected Literal buttonRow;
        protected Label Label2;
        protected DropDownList ddlDeviceList;
        protected Button bView;
        protected ReportViewer ReportViewer1;
        protected ObjectDataSource ObjectDataSource1;

        /// <summary>
        /// Report data comes from this instance, built from the app settings, while permission
        /// checks go through _dal.
        /// </summary>
        private ITcData myDAL = new SqlServerData2005(
             ConfigurationManager.AppSettings["dbServer"],
             ConfigurationManager.AppSettings["dbName"]
             );
        /// <summary>
        /// Set on denial. It is needed because the non-ending redirect lets postback events run.
        /// </summary>
        private bool accessDenied;

        override protected string ReportName
        {
            get { return "KMD All Point"; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            {
                if (! Page.IsPostBack) {
                    // Attached only on the initial request, because handlers are not kept across
                    // postbacks.
                    ReportViewer1.PreRender += ReportViewer_PreRender;
                }

                // is a user logged in?
                if ( ! LoggedIn ) {
                    checkAnonymousMode();
                    if (Session["RefID"] == null) {
                        deniedPermissionRedirect( Common.SitePermissionDeniedMsg );
                        return;
                    }
                }

                // do they have an assigned group with permission for this?
                if (! _dal.hasModulePermissions(TCModules.BACnetModul, UserId) ) {
                    // Fallback chain: anonymous access must be allowed, the Anonymous group must
                    // be found, the group must have a BACnet module rule and that rule must be
                    // enabled. Failing any step redirects with the module message.
                    if (! AllowAnonymousAccess) {
                        deniedModulePermissionRedirect();
                        return;
                    } else {
                        int anonGroupId = -1;
                        if (! _dal.GetGroupID("Anonymous", ref anonGroupId)) {
                            deniedModulePermissionRedirect();
                            return;
                        }

                        bool ruleEnabled = false;
                        string selectString = String.Empty;

                        if (! _dal.DoesGroupHaveModulePermission(anonGroupId, TCModules.BACnetModul, ref ruleEnabled, ref selectString) ) {
                            deniedModulePermissionRedirect();
                            return;
                        }

                        if (ruleEnabled != true) {
                            deniedModulePermissionRedirect();
                            return;
                        }
                    }
                }

                // Postbacks end here after the checks, and the click handler then rebuilds the
                // report.
                if (Page.IsPostBack) {
                    return;
                }

                int serviceID = 0;
                if ( Request.QueryString["serviceID"] != null ) {
                    serviceID = Convert.ToInt32( Request.QueryString["serviceID"] );
                }

                // insert the buttons for viewing the report
                buttonRow.Text = displayReportButtons(serviceID); 
 
                // A null device id means all devices and gives the plain title "All Point Report".
                refillReport(serviceID, null);  // REFRESH REPORT BASED ON THE SEARCH TERMS

                // get all the filters
                DataTable deviceFilter = new DataTable();

                myDAL.getDeviceListByserviceID(deviceFilter, serviceID);
                
                ddlDeviceList.Items.Clear();
                ddlDeviceList.Items.Add(new ListItem("All Devices", "All Devices"));
                foreach( DataRow row in deviceFilter.Rows) {
                    // The InstanceID cell is unboxed as int and converted to uint for the
                    // mnemonic, so the column must hold Int32. The item value stays the plain
                    // number string that refillReport parses.
                    ddlDeviceList.Items.Add(new ListItem(row["Name"].ToString() + " (" + KMDDeviceID.ToMnemonic((uint)(int)row["InstanceID"]) +")", row["InstanceID"].ToString()));
                }
            }
        }


        private void refillReport(int serviceID, string deviceID)
        {
            ReportingDataset.KMD_AllPointDataTable dataTable = null;
            ReportParameter rp = new ReportParameter("SiteName", myDAL.getSiteName());
            DateTime reportDate = myDAL.GetReportDataDate(serviceID);
            ReportParameter rpReportDate = new ReportParameter("ReportDate",
                reportDate.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + reportDate.ToLongTimeString());

            string reportTitle = "All Point Report";

            // Null or "All Devices" selects the unfiltered query. Any other value must be an
            // integer string present in ddlDeviceList, because it is parsed with Convert.ToInt32
            // and its item text is looked up for the title. For example, a value "17" whose item
            // reads "X (M)" gives the title "All Point Report for X (M)".
            if (deviceID == null || deviceID == "All Devices")
            {
                dataTable = myDAL.getKmdAllPointReportData(serviceID);
            }
            else
            {
                dataTable = myDAL.getKmdAllPointReportData(serviceID, System.Convert.ToInt32(deviceID));
                reportTitle = reportTitle + " for " + ddlDeviceList.Items.FindByValue(deviceID).Text;
            }
            ReportParameter title = new ReportParameter("ReportTitle", reportTitle);
            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { rp, rpReportDate, title });
            ReportDataSource reportData = new ReportDataSource("ReportingDataset_KMD_AllPoint", dataTable);

            // Clearing before adding leaves exactly one source, whose name must match the report
            // definition's dataset.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(reportData);
            ReportViewer1.DataBind();


            // Uses the server's current date, not the report data date.
            ReportViewer1.LocalReport.DisplayName =
                "KMD All Point Report " + DateTime.Now.ToString("yyyy-MM-dd");
        }
        protected void bView_Click(object sender, EventArgs e)
        {
            if (accessDenied) {
                return;
            }

            ((TCPortalMas)Master).ResetSessionTimeout();

            string deviceID = null;
            // Index 0 is "All Devices", and leaving deviceID null makes refillReport use the
            // unfiltered query.
            if ( ddlDeviceList.SelectedIndex != 0 ) {
                deviceID = ddlDeviceList.SelectedValue;
            }

            int serviceID = 0;
            if ( Request.QueryString["serviceID"] != null ) {
                serviceID = Convert.ToInt32( Request.QueryString["serviceID"] );
            }
                     
            refillReport(serviceID, deviceID);    // fill the report
        }



        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect( String.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "All Point Report Module") );
        }
        

        private void deniedPermissionRedirect(string reason)
        {
            // Set before redirecting so that bView_Click can skip its work on this request.
            accessDenied = true;
            string targetURL = String.Format(  CultureInfo.InvariantCulture, 
                                                "Default.aspx?typ={0}&page=rptKmdAllPoint.aspx",
                                                reason );
            Response.Redirect(targetURL, false);
            Context.ApplicationInstance.CompleteRequest();  // prevent the exception resulting from ending the response
        }        
    }
}
