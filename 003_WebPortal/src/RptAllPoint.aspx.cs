/*
 * Serves the BACnet all-point report page: it checks that the visitor may use the BACnet module,
 * then fills a ReportViewer local report from the data layer and offers a device combo and an
 * object text box as filters. On the first request Page_Load runs the permission checks, renders
 * an unfiltered report and fills the device combo. On postbacks only the checks run, and
 * bView_Click rebuilds the report from the chosen filters. Both paths read serviceID from the
 * query string and lead into refillReport, which normalizes the search terms and picks the
 * unfiltered or the filtered query. A failed check redirects and sets accessDenied, so the click
 * handler does nothing.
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
using Telerik.Web.UI;
using System.Globalization;
using NortaZo.TC.Globals;
using System.Data;

namespace NortaZo.TC.WebPortal
{
    public class RptAllPoint : AllPointReportPageBase
    {
        protected Literal buttonRow;
        protected Label Label2;
        protected RadComboBox radDeviceList;
        protected Label lblObject;
        protected RadTextBox radObject;
        protected Button bView;
        protected ReportViewer ReportViewer1;
        protected ObjectDataSource ObjectDataSource1;

        /// <summary>
        /// A separate data-layer instance built from the dbServer and dbName app settings. Report
        /// queries go through it, while permission checks use _dal.
        /// </summary>
        private ITcData myDAL = new SqlServerData2005(
             ConfigurationManager.AppSettings["dbServer"],
             ConfigurationManager.AppSettings["dbName"]
             );
        /// <summary>
        /// Set by deniedPermissionRedirect. The redirect does not end page execution, so postback
        /// events still fire and bView_Click checks this flag.
        /// </summary>
        private bool accessDenied;

        override protected string ReportName
        {
            get { return "BACnet All Point"; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            {
                if (! Page.IsPostBack) {
                    // The PreRender handler is attached only on the first request, because event
                    // subscriptions last for a single request.
                    ReportViewer1.PreRender += ReportViewer_PreRender;
                }

                // is a user logged in?
                if ( ! LoggedIn ) {
                    // After checkAnonymousMode, a null Session["RefID"] denies the visitor with
                    // the site-level message.
                    checkAnonymousMode();
                    if (Session["RefID"] == null) {
                        // not logged in and anonymous mode is not set
                        deniedPermissionRedirect( Common.SitePermissionDeniedMsg );
                        return;
                    }
                }

                // do they have an assigned group with permission for this?
                if (! _dal.hasModulePermissions(TCModules.BACnetModul, UserId) ) {
                    // Without a personal module permission, the visitor gets in only when
                    // anonymous access is allowed, an "Anonymous" group exists, that group has a
                    // BACnet module rule and the rule is enabled. Any failed step denies with the
                    // module message.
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

                // Postbacks stop here after the permission checks are repeated, and the click
                // handler then builds the report.
                if (Page.IsPostBack) {
                    return;
                }

                int serviceID = 0;
                if ( Request.QueryString["serviceID"] != null ) {
                    // A missing serviceID leaves 0, and a non-numeric one makes Convert.ToInt32
                    // throw a FormatException.
                    serviceID = Convert.ToInt32( Request.QueryString["serviceID"] );
                }

                // insert the buttons for viewing the report
                buttonRow.Text = displayReportButtons(serviceID); 
 
                 // REFRESH REPORT BASED ON THE SEARCH TERMS
                refillReport(serviceID, "All Devices", "*", "All Point Report for all devices");


                // get all the filters from db for this service id
                DataTable deviceFilter = new DataTable();
                myDAL.getDeviceListByserviceID(deviceFilter, serviceID);

                radDeviceList.Items.Clear();
                // The first item is the unfiltered choice, whose value refillReport maps to "*".
                // Each other item shows "Name (InstanceID)" and carries the bare InstanceID as its
                // value.
                radDeviceList.Items.Add(new RadComboBoxItem("All Devices", "All Devices"));
                radDeviceList.Items[0].Selected = true;
                foreach( DataRow row in deviceFilter.Rows) {
                    radDeviceList.Items.Add(new RadComboBoxItem(row["Name"].ToString() + " (" + row["InstanceID"].ToString() + ")", row["InstanceID"].ToString()));
                }
            }
        }


        /// <summary>
        /// The method responsible for filling the report
        /// with the correct parameters and data
        /// </summary>
        /// <param name="serviceID">the service id for which scan</param>
        /// <param name="deviceSearch">the keyword to search all devices</param>
        /// <param name="objectSearch">the keyword to search all objects</param>
        private void refillReport(int serviceID, string deviceSearch, string objectSearch, string reportTitle)
        {
            CultureInfo locale = Common.GetBrowserCulture(Request);
            ReportingDataset.BACnet_AllPointDataTable dataTable = null;
            ReportParameter rp = new ReportParameter("SiteName", myDAL.getSiteName());
            DateTime reportDate = myDAL.GetReportDataDate(serviceID);
            // The date part uses the browser culture's short date pattern, while ToLongTimeString
            // uses the current thread culture.
            ReportParameter rpReportDate = new ReportParameter("ReportDate",
                reportDate.ToString(locale.DateTimeFormat.ShortDatePattern) + " " + reportDate.ToLongTimeString());

            // Blank or "All Devices" device terms and blank object terms become "*". For example,
            // ("All Devices", " ") gives ("*", "*") and the unfiltered overload, while ("1234",
            // "") gives ("1234", "*") and the filtered overload.
            if (string.IsNullOrWhiteSpace(deviceSearch) || deviceSearch == "All Devices")
            {
                deviceSearch = "*";
            }

            if (string.IsNullOrWhiteSpace(objectSearch))
            {
                objectSearch = "*";
            }

            if(deviceSearch == "*" && objectSearch == "*"){
                dataTable = myDAL.getAllPointReportData(serviceID);
            }
            else
            {
                // render search query to be fill report
                dataTable = myDAL.getAllPointReportData(serviceID, deviceSearch, objectSearch);
            }

            ReportParameter reportTitleParam = new ReportParameter("ReportTitle", reportTitle);
            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { rp, rpReportDate, reportTitleParam });
            ReportDataSource reportData = new ReportDataSource("ReportingDataset_AllPoint", dataTable);

            // This replaces the first data source slot instead of clearing the collection, so the
            // report must already have at least one data source. The name must match the dataset
            // in the report definition.
            ReportViewer1.LocalReport.DataSources[0] = reportData;
            ReportViewer1.DataBind();


            // Stamped with the server's current date, independent of the data date shown in
            // ReportDate.
            ReportViewer1.LocalReport.DisplayName =
                "BACNet All Point Report " + DateTime.Now.ToString("yyyy-MM-dd");
        }

        // on report view button click
        protected void bView_Click(object sender, EventArgs e)
        {
            if (accessDenied)
            {
                return;
            }

            // to keep the session alive
            ((TCPortalMas)Master).ResetSessionTimeout();

            // The DeviceId is based on the index
            // of the combobox item and is not safe 
            // to be reference to(the device is of the instanceId, 
            // not because of the device itself)
            string deviceSearch = null;
            // For index 0 ("All Devices") or no selection, the combo's Text is passed, and
            // refillReport treats it as all devices when it reads "All Devices" or is blank. Any
            // other item passes its InstanceID value.
            if (radDeviceList.SelectedIndex > 0)
            {
                deviceSearch = radDeviceList.SelectedValue;
            }
            else
            {
                deviceSearch = radDeviceList.Text;
            }

            int serviceID = 0;
            if (Request.QueryString["serviceID"] != null)
            {
                serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);
            }

            refillReport(serviceID, deviceSearch, radObject.Text, String.Format("All Point Report for {0}", reportTitle(radDeviceList.Text, radObject.Text)));    // fill the report
        }



        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect( String.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "All Point Report Module") );
        }
        

        private void deniedPermissionRedirect(string reason)
        {
            accessDenied = true;
            string targetURL = String.Format(  CultureInfo.InvariantCulture, 
                                                "Default.aspx?typ={0}&page=RptAllPoint.aspx",
                                                reason );
            // Passing false keeps the redirect from ending the response, so the rest of this
            // page's events still run. accessDenied guards them.
            Response.Redirect(targetURL, false);
            Context.ApplicationInstance.CompleteRequest();  // prevent the exception resulting from ending the response
        }


    }
}
