/*
 * Shows the commissioning report in a ReportViewer, filtered by the query-string service ID and
 * optionally one device. Page_Load first checks access: users who are not logged in get anonymous
 * mode. Without Reporting permission, access falls back to the Anonymous group's permission when
 * anonymous access is allowed; otherwise the user is redirected to Default.aspx with a reason. On
 * first load it renders the all-device report and fills the device list, and both the View button
 * and a device change render again through updateReportView and refillReport.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.DAL;
using Microsoft.Reporting.WebForms;
using Telerik.Windows.Zip;
using Nevron.Chart.Gantt;
using Nevron.Chart.WebForm;
using Nevron.Chart;
using Nevron.Chart.Apollo;

namespace NortaZo.TC.WebPortal
{
    public partial class RptCommissionList : PageBase
    {


        #region page members

        /// <summary>
        /// Built for each page instance from the dbServer and dbName app settings, separate from
        /// the _dal field Default uses.
        /// </summary>
        private ITcData myDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Set by deniedPermissionRedirect so the postback handlers in the same request return
        /// early.
        /// </summary>
        private bool accessDenied;

        protected void Page_Load(object sender, EventArgs e)
        {
            {

                if (!this.LoggedIn)
                {
                    checkAnonymousMode();

                    // if this page was requested by someone external to our app (like Facilities Admin)
                    if (Session["RefID"] == null)
                    {
                        // If Session still has no RefID after checkAnonymousMode, access is denied
                        // with the site permission message.
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                // Without Reporting permission, access is still granted only when anonymous access
                // is allowed and the group named Anonymous holds that permission; any other
                // outcome, including a failed lookup, redirects.
                if (!this.myDAL.hasModulePermissions(TCModules.Reporting, this.UserId))
                {
                    if (!this.AllowAnonymousAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }


                    int anonymousGroupID = -1;
                    if (!this.myDAL.GetGroupID("Anonymous", out anonymousGroupID))
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }

                    bool hasModulePermissions = false;
                    string moduleName = string.Empty;
                    if (!this.myDAL.DoesGroupHaveModulePermission(anonymousGroupID, TCModules.Reporting, out hasModulePermissions, out moduleName) || !hasModulePermissions)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }

                }


                // Postbacks stop here, so the report and device list are built here only on first
                // load.
                if (this.Page.IsPostBack)
                {
                    return;
                }

                // The service ID defaults to 0 when the query string has none, and a non-numeric
                // value makes Convert.ToInt32 throw; updateReportView repeats this rule.
                int serviceIDFilter = 0;
                if (Request.QueryString["serviceID"] != null)
                {
                    serviceIDFilter = Convert.ToInt32(Request.QueryString["serviceID"]);
                }

                refillReport(serviceIDFilter, null);

                DataTable dtGetAllDevices_Result = new DataTable();

                this.myDAL.getDeviceListByserviceID(dtGetAllDevices_Result, serviceIDFilter);

                ddlDeviceList.Items.Clear();
                ddlDeviceList.Items.Add(new ListItem("All Devices", "All Devices"));
                foreach (DataRow row in dtGetAllDevices_Result.Rows)
                {
                    // Each item shows the device name with the mnemonic of its InstanceID (cast to
                    // int, then uint), and keeps InstanceID as the value passed to refillReport.
                    ddlDeviceList.Items.Add(new ListItem(
                        row["Name"].ToString() + " (" + KMDDeviceID.ToMnemonic((uint)(int)row["InstanceID"]) + ")",
                        row["InstanceID"].ToString()));
                }
            }
        }


        /// <summary>
        /// Sets three report parameters and binds all-device or single-device data; a null deviceID
        /// or "All Devices" selects the all-device query. The title text is looked up in
        /// ddlDeviceList, so the list must already hold that value.
        /// </summary>
        private void refillReport(int serviceID, string deviceID)
        {

            // Refill the ReportViewer
            ReportingDataset.KMD_CommissionDataTable dt = null;


            ReportParameter param1 = new ReportParameter("SiteName", this.myDAL.getSiteName());


            // new date param
            DateTime dt2 = myDAL.GetReportDataDate(serviceID);
            // The date uses the browser culture's short date pattern, while the time uses the
            // current culture's long time format.
            ReportParameter param2 = new ReportParameter("ReportDate", dt2.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + dt2.ToLongTimeString());

            // Report Title
            string rptTitle = "Commission Report";
            if (deviceID == null || deviceID == "All Devices")
            {

                dt = this.myDAL.GetKmdCommissionReportData2(serviceID);

            }
            else
            {

                dt = this.myDAL.GetKmdCommissionReportData21(serviceID, Convert.ToInt32(deviceID));
                rptTitle = rptTitle + " for " + this.ddlDeviceList.Items.FindByValue(deviceID).Text;
            }
            ReportParameter param3 = new ReportParameter("ReportTitle", rptTitle);

            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { param1, param2, param3 });


            // The data source name must match the dataset name in the report definition; existing
            // sources are cleared so only this table is bound.
            ReportDataSource datasource = new ReportDataSource("ReportingDataset_KMD_AllPoint2", dt);
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(datasource);
            ReportViewer1.DataBind();
            ReportViewer1.LocalReport.DisplayName = "KMD Commission List Report " + DateTime.Now.ToString("yyyy-MM-dd");

        }






        #endregion


        #region page event handlers

        protected void bView_Click(object sender, EventArgs e)
        {
            if (accessDenied)
            {
                return;
            }

            ((TCPortalMas)this.Master).ResetSessionTimeout();

            this.updateReportView();

        }


        #endregion

        #region helper methods

        protected void updateReportView()
        {

            string iFilter = null;
            // Filter on device instance id if the user has selected an individual device
            if (this.ddlDeviceList.SelectedIndex != 0)
            {
                iFilter = this.ddlDeviceList.SelectedValue;
            }

            int serviceIDFilter = 0;
            if (Request.QueryString["serviceID"] != null)
            {
                serviceIDFilter = Convert.ToInt32(Request.QueryString["serviceID"]);
            }

            refillReport(serviceIDFilter, iFilter);

        }


        protected void ddlDeviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (accessDenied)
            {
                return;
            }

            updateReportView();
        }



        private void deniedModulePermissionRedirect()
        {
            this.deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Commissioning Report Module"));
        }

        private void deniedPermissionRedirect(string reason)
        {
            accessDenied = true;
            // Default.aspx shows typ as its error text, and page=RptCommissionList.aspx lets a
            // later login send the user back here.
            string url = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=RptCommissionList.aspx", reason);
            this.Response.Redirect(url, false);
            this.Context.ApplicationInstance.CompleteRequest();
        }

        #endregion
    }
}
