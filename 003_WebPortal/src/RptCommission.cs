/*
 * Serves a WebForms page that shows a KMD commissioning report in a ReportViewer for the service
 * named by the serviceID query value. Page_Load gates access and, on the first request only, fills
 * the Long/Short type list, renders the report for all devices and fills the device list. Later
 * view clicks and list changes all go through updateReportView, which reads both lists and calls
 * refillReport to reload the data and the report parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web.UI.WebControls;

using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;

using Microsoft.Reporting.WebForms;

namespace NortaZo.TC.WebPortal
{
    public class RptCommission : PageBase
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DropDownList ddlReportTypeList;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddlDeviceList;
        protected System.Web.UI.WebControls.Button bView;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

        private ITcData m_Dal = new SqlServerData2005(System.Configuration.ConfigurationManager.AppSettings["dbServer"], System.Configuration.ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Set before the permission redirect; updateReportView checks it because the redirect does
        /// not stop the page's event handlers from running.
        /// </summary>
        private bool m_AccessDenied = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            {
                if (!LoggedIn)
                {
                    checkAnonymousMode();

                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                if (!_dal.hasModulePermissions(TCModules.Tridium, UserId))
                {
                    if (!AllowAnonymousAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }

                    int groupID = -1;
                    if (!_dal.GetGroupID("Anonymous", ref groupID))
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }

                    bool hasModulePermission = false;
                    string reason = string.Empty;
                    if (!_dal.DoesGroupHaveModulePermission(groupID, TCModules.Tridium, ref hasModulePermission, ref reason) || !hasModulePermission)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                }

                // Everything below runs only on the first request; on postbacks the lists come
                // back from view state and the change handlers refresh the report.
                if (Page.IsPostBack)
                {
                    return;
                }

                int serviceID = 0;
                // A missing serviceID leaves 0; a non-numeric value makes Convert.ToInt32 throw.
                if (Request.QueryString["serviceID"] != null)
                {
                    serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);
                }

                ddlReportTypeList.Items.Clear();
                // Long is added first, so it is the selected value refillReport sees on the first
                // load.
                ddlReportTypeList.Items.Add(new ListItem("Long", "Long"));
                ddlReportTypeList.Items.Add(new ListItem("Short", "Short"));

                // Called before the device list is filled, with null meaning all devices, so
                // refillReport does not need to look up a device's name at this point.
                refillReport(serviceID, null);

                //Get list of devices
                DataTable RIDList = new DataTable();
                m_Dal.getDeviceListByserviceID(RIDList, serviceID);

                ddlDeviceList.Items.Clear();
                ddlDeviceList.Items.Add(new ListItem("All Devices", "All Devices"));
                foreach (DataRow myrow in RIDList.Rows)
                {
                    // InstanceID is unboxed as int before converting to UInt32, because a boxed
                    // value can only be unboxed to its own type; the item value keeps the numeric
                    // ID that refillReport parses back.
                    ddlDeviceList.Items.Add(new ListItem(myrow["Name"].ToString() + " (" + KMDDeviceID.ToMnemonic((UInt32)(int)myrow["InstanceID"]) + ")", myrow["InstanceID"].ToString()));
                }
            }
        }

        /// <summary>
        /// Loads long or short commission data for the whole service or for one device, sets the
        /// site name, data date and title parameters, and rebinds the viewer's single data source.
        /// A device other than All Devices also appends that device's list text to the title.
        /// </summary>
        private void refillReport(int serviceID, string deviceID)
        {
            ReportingDataset.KMD_CommissionDataTable data = null;

            ReportParameter SiteNameParameter = new ReportParameter("SiteName", m_Dal.getSiteName());

            DateTime report_date = m_Dal.GetReportDataDate(serviceID);
            ReportParameter ReportDateParameter = new ReportParameter("ReportDate", report_date.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + report_date.ToLongTimeString());

            string s = ddlReportTypeList.SelectedValue;

            string titleName = "Commission Report";
            if (deviceID == null || deviceID == "All Devices")
            {
                if (s == "Short")
                {
                    data = m_Dal.getKmdCommissionReportDataShort(serviceID);
                }
                else
                {
                    data = m_Dal.getKmdCommissionReportData(serviceID);
                }
            }
            else
            {
                if (s == "Short")
                {
                    data = m_Dal.getKmdCommissionReportDataShort(serviceID, Convert.ToInt32(deviceID));
                }
                else
                {
                    data = m_Dal.getKmdCommissionReportData(serviceID, Convert.ToInt32(deviceID));
                }

                titleName = titleName + " for " + ddlDeviceList.Items.FindByValue(deviceID).Text;
            }

            ReportParameter TitleParameter = new ReportParameter("ReportTitle", titleName);

            // The parameter names here must match those defined in the local report, or
            // SetParameters throws.
            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { SiteNameParameter, ReportDateParameter, TitleParameter });

            ReportDataSource rds = new ReportDataSource("ReportingDataset_KMD_AllPoint", data);
            // Clearing first keeps exactly one data source on the report after each refill.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(rds);
            ReportViewer1.DataBind();

            // The display name carries today's date in yyyy-MM-dd form.
            ReportViewer1.LocalReport.DisplayName = "KMD Commission Report " + DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// The session timeout is reset through the master page, which is cast to TCPortalMas,
        /// before the report is rebuilt.
        /// </summary>
        protected void ViewClick(object sender, EventArgs e)
        {
            TCPortalMas tc_master = (TCPortalMas)Master;

            // Reset out session timer since we might be doing stuff for a while here and we don't want an inactive session exception to sneak through
            tc_master.ResetSessionTimeout();            

            updateReportView();
        }

        protected void ReportTypeListSelectedIndexChanged(object sender, EventArgs e)
        {
            updateReportView();
        }

        protected void DeviceListSelectedIndexChanged(object sender, EventArgs e)
        {
            updateReportView();
        }

        /// <summary>
        /// Index 0 is All Devices, so only other selections pass a device ID; serviceID is parsed
        /// from the query string again on each call, defaulting to 0.
        /// </summary>
        protected void updateReportView()
        {
            if (m_AccessDenied)
            {
                return;
            }

            string deviceID = null;
            if (ddlDeviceList.SelectedIndex != 0)
            {
                deviceID = ddlDeviceList.SelectedValue;
            }

            int serviceID = 0;
            if (Request.QueryString["serviceID"] != null)
            {
                serviceID = Convert.ToInt32(Request.QueryString["serviceID"]);
            }

            refillReport(serviceID, deviceID);
        }

        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Commissioning Report Module"));
        }

        private void deniedPermissionRedirect(string reason)
        {
            m_AccessDenied = true;
            string url = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=RptCommission.aspx", reason);
            Response.Redirect(url, false);
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
