/*
 * Builds the audit-log report page. Page_Load applies the browser culture and enforces site and
 * reporting-module permissions, then fills the viewer with unfiltered audit data on first load
 * only. On postbacks the View, Refresh and checkbox handlers call one of two refillReport
 * overloads. Both overloads set the same SiteName and Footer parameters and differ only in whether
 * the data is read for a date range. CheckBox1's state is passed to every data read, and a failed
 * permission check redirects to Default.aspx and sets accessDenied, which each handler tests
 * first.
 */
#region

using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Reporting.WebForms;
using NortaZo.TC.DAL;
using NortaZo.TC.DAL.ReportingDatasetTableAdapters;
using AjaxControlToolkit;
using System.Threading;
using System.Globalization;

#endregion

namespace NortaZo.TC.WebPortal
{
    public partial class RptAuditReport : ReportPageBase
    {
        protected override string ReportName
        {
            get
            {
                return "Audit Log";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setting the thread culture here also makes the handlers' later Convert.ToDateTime
            // calls parse the text boxes in the browser's culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = Common.GetBrowserCulture(Request);

            // The calendar format is the culture's short date pattern plus a fixed 12-hour time,
            // so a "M/d/yyyy" pattern yields "M/d/yyyy  h:mm:ss tt", with two spaces.
            CalendarExtender1.Format = Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern + "  h:mm:ss tt";
            CalendarExtender2.Format = Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern + "  h:mm:ss tt";

            {
                if (!IsPostBack)
                {
                    // The PreRender handler is attached only on the first request.
                    ReportViewer1.PreRender += ReportViewer_PreRender;
                }

                // A visitor who is not logged in passes only if checkAnonymousMode leaves a RefID
                // in session.
                if (!LoggedIn)
                {
                    checkAnonymousMode();
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                //Check permissions
                if (!_dal.hasModulePermissions(TCModules.Reporting, UserId))
                {
                    // If the user lacks the module permission, access falls back to the Anonymous
                    // group's permission, but only when anonymous access is allowed; failing to
                    // find the group or its permission also denies.
                    if (!AllowAnonymousAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                    else
                    {
                        // Check if anonymous  group has permission
                        int groupID = -1;
                        if (!_dal.GetGroupID("Anonymous", ref groupID))
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }
                        bool allowed = false; string errMessage = string.Empty;
                        if (!_dal.DoesGroupHaveModulePermission(groupID, TCModules.Reporting, ref allowed, ref errMessage) || !allowed)
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }
                    }
                }

                // Permission checks run on every request, but the report is built here only on
                // first load; on postbacks the event handlers rebuild it.
                if (IsPostBack)
                {
                    return;
                }

                // Any Search value in the query string shows the date search panel, and
                // CheckBox1_CheckedChanged reads that panel to decide whether to use a range.
                if (Request.QueryString["Search"] != null)
                {
                    pSearch.Visible = true;
                }
                refillReport();
            }
        }

        private void refillReport()
        {
            // set the parameters
            ReportParameter p1 = new ReportParameter("SiteName", myDAL.getSiteName());
            // The footer is the current time in the browser culture's short date and short time
            // patterns, followed by a space.
            string footer = DateTime.Now.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + DateTime.Now.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortTimePattern) + " ";
            ReportParameter p2 = new ReportParameter("Footer", footer);
            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { p1, p2 });

            // get the data
            ReportingDataset.AuditReportDataTable adt = myDAL.ReadGetAuditReportData(CheckBox1.Checked);
            ReportDataSource rds = new ReportDataSource("AuditReport", adt);
            // Clearing before adding keeps exactly one AuditReport source bound across repeated
            // refills.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(rds);
            ReportViewer1.LocalReport.Refresh();
            ReportViewer1.DataBind();
            ReportViewer1.LocalReport.DisplayName = "Audit Report " + DateTime.Now.ToString("yyyy-MM-dd");
        }

          /// <summary>
          /// Works like the overload above, but the rows come from the range read between startDt
          /// and endDt.
          /// </summary>
          private void refillReport(System.DateTime startDt , System.DateTime endDt)
        {
            // set the parameters
            ReportParameter p1 = new ReportParameter("SiteName", myDAL.getSiteName());
            string footer = DateTime.Now.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + DateTime.Now.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortTimePattern) + " ";
            ReportParameter p2 = new ReportParameter("Footer", footer);
            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { p1, p2 });

            // get the data
            ReportingDataset.AuditReportDataTable adt = myDAL.ReadGetAuditReportData1(startDt, endDt, CheckBox1.Checked);
            ReportDataSource rds = new ReportDataSource("AuditReport", adt);
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(rds);
            ReportViewer1.LocalReport.Refresh();
            ReportViewer1.DataBind();
            ReportViewer1.LocalReport.DisplayName = "Audit Report " + DateTime.Now.ToString("yyyy-MM-dd");
        }

        protected void bView_Click(object sender, EventArgs e)
        {
            // Response.Redirect with endResponse false lets the page lifecycle continue, so this
            // flag stops a denied postback from rebuilding the report.
            if (accessDenied)
            {
                return;
            }

            ((TCPortalMas)Master).ResetSessionTimeout();
            refillReport();
        }

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            if (accessDenied)
            {
                return;
            }

            ((TCPortalMas)Master).ResetSessionTimeout();

            DateTime startdate = DateTime.Now;
            DateTime enddate = DateTime.Now;

            bool ckdateok = true;
            try
            {
                // If either box fails to parse, the range is dropped and the unfiltered report is
                // shown; parsed dates are passed in whatever order they were entered.
                startdate = Convert.ToDateTime(tSearch1.Text);
                enddate = Convert.ToDateTime(tEndDate.Text);              
            }
            catch
            {
               ckdateok = false;
            }
           

            if (ckdateok)
            {
                refillReport(startdate, enddate);
            }
            else
                refillReport();
        }

        protected void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (accessDenied)
            {
                return;
            }

            ((TCPortalMas)Master).ResetSessionTimeout();

            // The range is used only when the search panel is visible and both boxes parse;
            // otherwise the report is refilled without dates.
            bool ckdateok = true;
            DateTime startdate = DateTime.Now;
            DateTime enddate = DateTime.Now;
            // Get the start and end of the search 
            if (pSearch.Visible)
            {
                try
                {

                    startdate = Convert.ToDateTime(tSearch1.Text);
                    enddate = Convert.ToDateTime(tEndDate.Text);
                } catch {
                    ckdateok = false;
                }
            }
            else
            {
                ckdateok = false;
            }

            if (ckdateok)
            {
                refillReport(startdate,enddate);
            }
            else
                refillReport();
        }

        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Audit Report Module"));
        }

        private void deniedPermissionRedirect(string reason)
        {
            // Set before redirecting so that event handlers running after Page_Load see the
            // denial.
            accessDenied = true;
            string strRedirectURL = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=RptAuditReport.aspx", reason);
            Response.Redirect(strRedirectURL, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Each page instance builds its own data access object from the dbServer and dbName app
        /// settings, while Page_Load's permission checks use _dal.
        /// </summary>
        private ITcData myDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
            ConfigurationManager.AppSettings["dbName"]);
        private bool accessDenied;

    }

}
