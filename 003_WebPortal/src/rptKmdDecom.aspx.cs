/*
 * Shows a decommission report for one service in a ReportViewer, optionally narrowed to a single
 * device picked from a drop-down. Page_Load first admits either a logged-in user with module
 * permission or an anonymous visitor whose Anonymous group has that permission. On the first
 * request it then fills the report and device list for the query-string serviceID. bView_Click
 * re-runs refillReport with the chosen device, unless deniedPermissionRedirect has already set
 * accessDenied.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NortaZo.TC.DAL;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.BACGlobals;
using System.Globalization;
using NortaZo.TC.BACnetSchedulePeriod;
using Microsoft.Reporting.WebForms;

namespace NortaZo.TC.WebPortal 
{
    public partial class rptKmdDecom : AllPointReportPageBase
    {

        /// <summary>
        /// Report data comes from this instance, built per page from the dbServer and dbName app
        /// settings; permission checks use the separate _dal.
        /// </summary>
        ITcData myDAL = new SqlServerData2005(System.Configuration.ConfigurationManager.AppSettings["dbServer"],
                                                System.Configuration.ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Set only by deniedPermissionRedirect; the redirect does not stop the page lifecycle, so
        /// postback handlers must check this themselves.
        /// </summary>
        private bool accessDenied;


        protected override string  ReportName
        {
            get { return "KMD Decommission"; }
        }

        /// <summary>
        /// Checks access and populates the report as well as the device list of the service
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            {
                // A visitor who is not logged in gets through this step only when
                // checkAnonymousMode leaves a RefID in session.
                if (!LoggedIn)
                {
                    this.checkAnonymousMode();
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                // Without user-level permission the page is still allowed, but only in anonymous
                // mode and only if the Anonymous group holds the module permission.
                if (!_dal.hasModulePermissions(TCModules.AllPointReport, UserId))
                {
                    if (!AllowAnonymousAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                    //if anonymous access check anonymous user to module permission
                    int anonymousUserId = -1;
                    if (!_dal.GetGroupID("Anonymous", ref anonymousUserId))
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }

                    bool canAccess = false;
                    string retErrMsg = string.Empty;
                    // Both the lookup must succeed and canAccess must come back true; either
                    // failing denies access.
                    if (!_dal.DoesGroupHaveModulePermission(anonymousUserId, TCModules.AllPointReport, ref canAccess, ref retErrMsg) || !canAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                }

                
            }
            // The device list and initial report are built only on the first request; later
            // postbacks rely on bView_Click to rebind.
            if (!Page.IsPostBack)
            {
                ReportViewer1.PreRender += new EventHandler(ReportViewer_PreRender);

                #region original code

                                
                int serviceID = 0;
                // A missing serviceID leaves 0, while a non-numeric value makes Convert.ToInt32
                // throw.
                if (Request.QueryString["serviceID"] != null)
                {                    
                    serviceID = Convert.ToInt32(Request.QueryString["serviceID"].ToString());          
                }

                buttonRow.Text = this.displayReportButtons(serviceID);

                refillReport(serviceID,null);

                //Get Device List
                DataTable dtDeviceList = new DataTable();
                myDAL.getDeviceListByserviceID(dtDeviceList, serviceID);

                ddlDeviceList.Items.Clear();
                // This entry sits at index 0, which bView_Click reads as no device filter.
                ddlDeviceList.Items.Add(new ListItem("All Devices", "All Devices"));

                foreach (DataRow deviceRow in dtDeviceList.Rows)
                {
                    // InstanceID is read as int and reinterpreted as uint for the mnemonic, so -1
                    // would become 4294967295; each item shows "Name (mnemonic)" with the
                    // InstanceID as its value.
                    string DeviceMnemonic = NortaZo.TC.KMDGlobals.KMDDeviceID.ToMnemonic((uint)(int)deviceRow["InstanceID"]);

                    ddlDeviceList.Items.Add(new ListItem(deviceRow["Name"].ToString()+" ("+DeviceMnemonic+")", deviceRow["InstanceID"].ToString()));
                }
                #endregion
            }
        }


        /// <summary>
        /// Sets the three report parameters, picks all-device or single-device data, and rebinds
        /// the viewer. A null or "All Devices" deviceID means all devices; any other value must be
        /// numeric and present in ddlDeviceList.
        /// </summary>
        private void refillReport(int serviceID, string deviceID)
        {
            NortaZo.TC.DAL.ReportingDataset.KMD_AllPointDataTable dtReportData = null;
             
            ReportParameter siteNameParameter = new ReportParameter("SiteName", this.myDAL.getSiteName());

            DateTime sqlServicedDateTime = myDAL.GetReportDataDate(serviceID);      

            ReportParameter reportDateParameter = new ReportParameter("ReportDate", sqlServicedDateTime.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + sqlServicedDateTime.ToLongTimeString());

            string reportTitle = "Decom Report";
            if ((deviceID == null) || (deviceID == "All Devices"))
            {
                dtReportData = myDAL.getKmdDecomReportData(serviceID);
            }
            else
            {
                dtReportData = myDAL.ReadKmdDecomReportData(serviceID, Convert.ToInt32(deviceID));

                // The title reuses the drop-down text, so FindByValue must find deviceID among the
                // list items.
                reportTitle += " for " + ddlDeviceList.Items.FindByValue(deviceID).Text;
            }

            ReportParameter reportTitleParameter = new ReportParameter("ReportTitle", reportTitle);

            this.ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { siteNameParameter, reportDateParameter, reportTitleParameter });

            // The name must match the dataset name declared in the report definition, or the
            // report cannot find its data.
            ReportDataSource ds = new ReportDataSource("ReportingDataset_KMD_AllPoint", (System.Data.DataTable)dtReportData);
            // Clearing first makes a rebind replace the data instead of adding a second source.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(ds);
            ReportViewer1.DataBind();
            // The viewer uses DisplayName as its export file name, stamped with the server's
            // current date in yyyy-MM-dd.
            ReportViewer1.LocalReport.DisplayName = "KMD Decom Report " + DateTime.Now.ToString("yyyy-MM-dd");      
        }

        protected void bView_Click(object sender, EventArgs e)
        {
            if (accessDenied)
            {
                return;
            }
            ((TCPortalMas)Master).ResetSessionTimeout();
            // get the serviceID from the query string
            
            string deviceID = null;
            // Any index other than 0 is a real device whose value is its InstanceID.
            if (ddlDeviceList.SelectedIndex != 0)
            {
                deviceID = ddlDeviceList.SelectedValue;
            }
            int serviceID = 0;
            
            if (Request.QueryString["serviceID"] != null)
            {
                serviceID =Convert.ToInt32(Request.QueryString["serviceID"].ToString());
            }

            refillReport(serviceID, deviceID);
        }

        private void deniedModulePermissionRedirect()
        {
            // Inserts the module name into the shared denied-message format.
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "All Point Report Module"));
        }


        private void deniedPermissionRedirect(string reason)
        { 
            accessDenied = true;
            string redirect = string.Format(CultureInfo.InvariantCulture,
                                            "Default.aspx?typ={0}&page=rptKmdDecom.aspx", reason);

            // Passing false avoids aborting the thread, and CompleteRequest skips the rest of the
            // pipeline. The page's own events still run, which is why callers return and
            // bView_Click checks accessDenied.
            Response.Redirect(redirect, false);
            Context.ApplicationInstance.CompleteRequest();
        }
  
    }
}
