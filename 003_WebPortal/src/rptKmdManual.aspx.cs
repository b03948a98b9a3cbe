using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Reporting.WebForms;
using NortaZo.TC.DAL;
using System.Globalization;
using NortaZo.TC.KMDGlobals;


namespace NortaZo.TC.WebPortal
{
    public partial class rptKmdManual : AllPointReportPageBase
    {
        
        /// <summary>
        /// Returns the name of the report to be used for ElementID.
        /// </summary>
        protected override string ReportName
        {
            //Set the local report name for ReportingLog.
            get { return "KMD Manual"; }
        }

        /// <summary>
        /// The data access object used by this page.
        /// </summary>
        private ITcData myDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
                ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Set by deniedPermissionRedirect so bView_Click does nothing on a denied request.
        /// </summary>
        private bool accessDenied;


        protected void Page_Load(object sender, EventArgs e)
        {
            {
                if (!Page.IsPostBack)
                {
                    // Attached before the permission checks, so the handler is wired even on a
                    // first request that is then redirected.
                    ReportViewer1.PreRender += new EventHandler(ReportViewer_PreRender);
                }
                //Display a message if the user has not logged in.
                if (!LoggedIn)
                {
                    checkAnonymousMode();
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                //Check if the user has permission to view this page.
                if (!(myDAL as ISecurityData).hasModulePermissions(TCModules.Reports, UserId))
                {
                    // Module permission is missing. The Anonymous group is tried only when
                    // anonymous access is allowed.
                    if (!AllowAnonymousAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                    else
                    {
                        int id = -1;
                        // If the Anonymous group cannot be found, access is denied.
                        if (!(myDAL as ISecurityData).GetGroupID("Anonymous", ref id))
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }
                        else
                        {
                            bool anonHasPermission = false;
                            string permissionReason = String.Empty;

                            // Denies when the query itself fails, whatever anonHasPermission
                            // holds.
                            if (!(myDAL as ISecurityData).DoesGroupHaveModulePermission(id, TCModules.Reports,
                                out anonHasPermission, out permissionReason))
                            {
                                deniedModulePermissionRedirect();
                                return;
                            }
                            else
                            {
                                // The query succeeded but the group lacks the Reports module.
                                if (!anonHasPermission)
                                {
                                    deniedModulePermissionRedirect();
                                    return;
                                }
                            }
                        }
                    }
                }

                // Permission is checked on every request, postbacks included. The report and
                // device list are built only on first load.
                if (Page.IsPostBack)
                {
                    return;
                }

                int serviceID = 0;
                if (Request.QueryString["serviceID"] != null)
                {
                    // serviceID is 0 when the query string has none. A non-numeric value throws
                    // FormatException.
                    serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);
                }

                buttonRow.Text = displayReportButtons(serviceID);

                // A null device means every device of the service.
                refillReport(serviceID, null);

                DataTable dtKmdDeviceList = new DataTable(); 

                (myDAL as IDeviceNetworkData).getDeviceListByserviceID(dtKmdDeviceList, serviceID);

                ddlDeviceList.Items.Clear();
                // "All Devices" must stay item 0. bView_Click maps index 0 to a null device, and
                // refillReport accepts this value as all devices too.
                ddlDeviceList.Items.Add(new System.Web.UI.WebControls.ListItem("All Devices", "All Devices"));
                foreach (DataRow dr in dtKmdDeviceList.Rows)
                {
                    // InstanceID is unboxed as int and then converted, since a boxed int cannot be
                    // unboxed to UInt32. Item text is "Name (mnemonic)" and the value is the
                    // decimal InstanceID.
                    ddlDeviceList.Items.Add(new System.Web.UI.WebControls.ListItem(dr["Name"].ToString() + " (" + KMDDeviceID.ToMnemonic((UInt32)(int)dr["InstanceID"]) + ")",dr["InstanceID"].ToString()));
                }

            }
        }

        /// <summary>
        /// This method is used to fill
        /// report rdlc with DB information
        /// </summary>
        /// <param name="serviceID"></param>
        /// <param name="deviceID"></param>
        private void refillReport(int serviceID, string deviceID)
        {
            // The table type is shared with the all-point report and bound under the same data
            // source name.
            ReportingDataset.KMD_AllPointDataTable rptData = null;

            //Retrieve site name for the report
            ReportParameter siteName = new ReportParameter("SiteName", (myDAL as ISiteData).getSiteName());


            //Retrieve report date for the report
            DateTime reportUpdateDate = (myDAL as IReportData).GetReportDataDate(serviceID);
            // The date uses the browser culture's short date pattern; ToLongTimeString uses the
            // thread's current culture.
            ReportParameter reportDate = new ReportParameter("ReportDate",reportUpdateDate.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern ) + " " + reportUpdateDate.ToLongTimeString());

            //Retrieve data for report body
            string reportTitle = "Manual Report";
            // null (first load) and "All Devices" both select the whole service.
            if (deviceID == null || deviceID == "All Devices")
            {
            	rptData = (myDAL as IReportData).getKmdManualReportData(serviceID);
            }
            else
            {
                // deviceID must be one of ddlDeviceList's values: it is parsed as an int and
                // looked up by FindByValue for the title.
                rptData = (myDAL as IReportData).ReadKmdManualReportData(serviceID, Convert.ToInt32(deviceID));

                //change rpt title
                reportTitle = reportTitle + " for " + ddlDeviceList.Items.FindByValue(deviceID).Text;
            }
            ReportParameter rptTitle = new ReportParameter("ReportTitle", reportTitle);
            
            //pass report parameters
            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { siteName, reportDate, rptTitle });
            // The name must match the data set name in the report definition.
            ReportDataSource rds = new ReportDataSource("ReportingDataset_KMD_AllPoint", rptData);
            // Clearing first keeps exactly one source on repeated clicks.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(rds);
            ReportViewer1.DataBind();

            //This needs to be set after the reprot is loaded because it is rendered with a different .aspx page.
            ReportViewer1.LocalReport.DisplayName = "KMD Manual Report " + DateTime.Now.ToString("yyyy-MM-dd");
        }

        protected void bView_Click(object sender, EventArgs e)
        {
            // Postback events still run after Redirect(url, false), so a denied request must not
            // rebuild the report.
            if (accessDenied)
            {
                return;
            }

            (Master as TCPortalMas).ResetSessionTimeout();

            string deviceID = null;
            // Index 0 is "All Devices"; deviceID then stays null.
            if (ddlDeviceList.SelectedIndex != 0)
            {
                deviceID = ddlDeviceList.SelectedValue;
            }

            int serviceID = 0;
            // serviceID comes from the query string on every click; it is not stored between
            // requests.
            if (Request.QueryString["serviceID"] != null)
            {
                serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);
            }

            refillReport(serviceID, deviceID);
        }

        /// <summary>
        /// This method redirects to the Default.aspx if they are denied
        /// permission to the current module on the current page.
        /// </summary>
        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(String.Format(CultureInfo.InvariantCulture, 
                Common.ModulePermissionDeniedMsg, "All Point Report Module"));
        }

        /// <summary>
        /// Redirects the user to the Default.aspx page and passes a query string saying
        /// why the user was redirected.
        /// </summary>
        /// <param name="reason">A message describing why the user was redirected.</param>
        private void deniedPermissionRedirect(string reason)
        {
            // The flag is set before redirecting because Redirect(url, false) and CompleteRequest
            // end the pipeline but not the code already running on this page.
            accessDenied = true;
            string redirectUrl = String.Format(CultureInfo.InvariantCulture,
                "Default.aspx?typ={0}&page=rptKmdManual.aspx", reason);
            Response.Redirect(redirectUrl, false);
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
