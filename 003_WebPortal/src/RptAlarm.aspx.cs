using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Globalization;
using Microsoft.Reporting.WebForms;
using NortaZo.TC.DAL;
using NortaZo.TC.DAL.AlarmViewerDataSetTableAdapters;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.Globals;
using NortaZo.TC.Utility;
using System.Threading;
using Telerik.Web.UI;

namespace NortaZo.TC.WebPortal
{
    public partial class RptAlarm : ReportPageBase
    {
        protected override string ReportName
        {
            get
            {
                return "Alarm";
            }
        }
        /// <summary>
        /// Everything here runs only on the first GET. ViewClick saves the dates in session and
        /// redirects back, so every report is built on this path.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The PreRender handler is attached only on the first request; postbacks never
                // reach this block.
                ReportViewer1.PreRender += ReportViewer_PreRender;

                if (!LoggedIn)
                {
                    checkAnonymousMode();
                    // After checkAnonymousMode, a missing RefID means the user is neither logged
                    // in nor in anonymous mode. They are sent away and the page stops.
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                // A user without the Reporting permission gets through only when anonymous access
                // is allowed and the Anonymous group itself holds Reporting.
                if (!_dal.hasModulePermissions(TCModules.Reporting, UserId))
                {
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
                        // Access is denied both when the lookup fails and when it succeeds but
                        // reports the permission as off.
                        if (!_dal.DoesGroupHaveModulePermission(groupID, TCModules.Reporting, ref allowed, ref errMessage) || !allowed)
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }
                    }
                }

                // The browser culture is set before any date is formatted or shown in the
                // calendars.
                Thread.CurrentThread.CurrentCulture = Common.GetBrowserCulture(Request);

                //Get last value of start and end date from the session.  These are set after searches on this page (that have dates) 
                //are set
                DateTime startDate = DateTime.Now.Date.Subtract(new TimeSpan(7, 0, 0, 0));
                // With no saved range, the start is midnight seven days ago and the stop is the
                // current time. For example, at 14:30 the range covers seven days plus fourteen
                // and a half hours.
                if (Session["StartDate"] != null)
                {
                    startDate = (DateTime)Session["StartDate"];
                }
                DateTime stopDate = DateTime.Now;
                if (Session["StopDate"] != null)
                {
                    stopDate = (DateTime)Session["StopDate"];
                }
                //Set the calendar controls to last dates
                ALREndDateCalendar.SelectedDate = stopDate;
                ALRStartDateCalendar.SelectedDate = startDate;
                // The calendars and the report get the same values, so the pickers always show the
                // range that was queried.
                refillReport(startDate, stopDate);
            }
        }

       
        /// <summary>
        /// Report parameters are set before the data is fetched, so they are in place even when the
        /// fetch fails. A null table hides the viewer and shows the error panel instead.
        /// </summary>
        private void refillReport(System.DateTime startDate, System.DateTime stopDate)
        {
            // set the parameters
            ReportParameter p1 = new ReportParameter("SiteName", m_Dal.getSiteName());
            CultureInfo culture = Common.GetBrowserCulture(Request);
            // Each bound is the culture's short date pattern plus its short time pattern, so
            // seconds are never shown.
            string sDate = startDate.ToString(culture.DateTimeFormat.ShortDatePattern) + " " + startDate.ToString(culture.DateTimeFormat.ShortTimePattern);
            ReportParameter pDateDate = new ReportParameter("FromDate", sDate);
            string eDate = stopDate.ToString(culture.DateTimeFormat.ShortDatePattern) + " " + stopDate.ToString(culture.DateTimeFormat.ShortTimePattern);
            ReportParameter pDateDate2 = new ReportParameter("ToDate", eDate);
            ReportViewer1.LocalReport.SetParameters(new ReportParameter[] { p1, pDateDate, pDateDate2 });

            // get the data
            AlarmViewerDataSet.AlarmQuickViewDataTable dataTable;
            string error;
            // A saved AlarmsURL switches to the device-filtered request. Without it, all devices
            // are requested.
            if (Session["AlarmsURL"] == null)
            {
                dataTable = GetAlarmReportDT(startDate, stopDate, out error);
            }
            else
            {
                //Create devices filter
                dataTable = GetAlarmReportDT(startDate, stopDate, getDevicesFilter(Session["AlarmsURL"].ToString()), out error);
            }

            // A null table means the request failed. The error can be empty when the response was
            // none of the recognised types.
            if (dataTable == null)
            {
                ReportViewer1.Visible = false;
                TextBoxErrorTitle.Visible = true;
                TextBoxErrorMessage.Text = error;
                TextBoxErrorMessage.Visible = true;
                pError.Visible = true;
                return;
            }

            ReportViewer1.Visible = true;
            TextBoxErrorTitle.Visible = false;
            TextBoxErrorMessage.Text = string.Empty;
            TextBoxErrorMessage.Visible = false;
            pError.Visible = false;

            // The data source is the DefaultView rather than the table, so that this sort reaches
            // the report.
            dataTable.DefaultView.Sort = "BACTimeStamp ASC";
            ReportDataSource rds = new ReportDataSource("AlarmViewerDataSet_AlarmQuickView", dataTable.DefaultView);
            //The viewer won't correctly refresh with the sorted data unless we explicitly clear out the datasources and add it again
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(rds);
            ReportViewer1.DataBind();
            ReportViewer1.LocalReport.DisplayName = "Alarm Report " + DateTime.Now.ToString("yyyy-MM-dd");
            ReportViewer1.ShowReportBody = true;
        }
        
        /// <summary>
        /// Builds service, then network, then a list of device instances. For example,
        /// "x?devices=1-2-23,1-3-34,1-2-23" gives {1: {2: [23], 3: [34]}}. Duplicate triples
        /// collapse through Distinct. Only the text after the first '?' is parsed. A URL without
        /// '?' parses an empty string, and a failed parse returns an empty dictionary, which later
        /// means no filtering.
        /// </summary>
        private Dictionary<int, Dictionary<UInt16, List<int>>> getDevicesFilter(string url)
        {
            //Format of the url passed is devices=1-2-23,1-3-34
            //The objecttype and instance parameters are not passed in this url
            List<List<int>> RequestedDevices;
            string[] parameterPairs = url.Split('?');
            string errorMsg;

            Dictionary<int, Dictionary<UInt16, List<int>>> devicesFilter = new Dictionary<int, Dictionary<ushort, List<int>>>();

            //For example, 1-2-23,1-3-34
            if (Utils.ExtractIntegersFromNameValuePairs(parameterPairs.ElementAtOrDefault(1) ?? string.Empty, out RequestedDevices, out errorMsg))
            {
                //Create devices filter from URL which becomes the url parameters, which the GetAlarmsData API
                //uses to filter devices

                //Workflow here is we start with parsing a list of integer triples which represent Service#-Network#-DeviceInstance#
                //from the URL.  We want to build a Dictionary with the Service# as the Key, and the value is a Dictionary of
                //Lists.  Inner Dictionary has Key of Network#, and the value is a list of device instance#s.  Doing it this way gets
                //AlarmDMS API to send back only the alarms we want for some more efficiency
                foreach (int serviceID in RequestedDevices.Select(x => x[0]).Distinct().ToList())
                {
                    Dictionary<UInt16, List<int>> deviceInstances = new Dictionary<UInt16, List<int>>();
                    devicesFilter.Add(serviceID, deviceInstances);
                    //Get all the "triples that have the same service id" as the serviceID passed
                    var res = from x in RequestedDevices
                              where x[0] == serviceID
                              select x;
                    //Return the network id's from the set of triples
                    foreach (int networkID in res.Select(x => x[1]).Distinct().ToList())
                    {                        
                        // Network numbers become UInt16 keys. Instance lists are de-duplicated per
                        // network.
                        deviceInstances.Add((UInt16)networkID, (from x in res where x[1] == networkID select x[2]).Distinct().ToList());
                    }
                }

            }
            return devicesFilter;
        }
        /// <summary>
        /// Connect to the service, get the data so as to minimize the number of requested alarm messages
        /// </summary>
        private AlarmViewerDataSet.AlarmQuickViewDataTable GetAlarmReportDT(System.DateTime startDate, System.DateTime stopDate, 
            Dictionary<int, Dictionary<UInt16, List<int>>> devicesFilter, out string errMsg)
       {
            // Null is returned on every failure path, and errMsg carries the reason.
            AlarmViewerDataSet.AlarmQuickViewDataTable quickViewTable = null;
            errMsg = string.Empty;

            try
            {
                string notificationServiceIP;
                int notificationServicePort; int notificationAPIVersion;
                m_Dal.GetNotificationServiceInfo(out notificationServiceIP, out notificationServicePort, out notificationAPIVersion);

                SynchronousServiceClient client = new SynchronousServiceClient(notificationAPIVersion,
                    notificationServiceIP, notificationServicePort, UserName);
                TORDAVEXRequestAlarmReport requestMsg;
                // A null or empty filter sends the unfiltered request. This is why a URL that
                // fails to parse still returns all alarms.
                if (devicesFilter == null || devicesFilter.Count == 0)
                {
                    requestMsg = new TORDAVEXRequestAlarmReport(notificationAPIVersion, startDate, stopDate, UserId);
                }
                else
                {
                    requestMsg = new TORDAVEXRequestAlarmReport(notificationAPIVersion, startDate, stopDate, devicesFilter, UserId);
                }
                // Blocks the page thread until a response arrives or DEFAULT_TIMEOUT passes.
                Response response = client.ExecuteSynchronousRequest(requestMsg, SynchronousServiceClient.DEFAULT_TIMEOUT);
                if ( response is TORDAVEXResponseAlarmReport)
                {
                    TORDAVEXResponseAlarmReport responseMsg = (TORDAVEXResponseAlarmReport)response;
                    quickViewTable = (AlarmViewerDataSet.AlarmQuickViewDataTable)responseMsg.AlarmDT;
                }
                else if (response is TORDAVEXErrorResponseServiceConnectionFailed)
                {
                    errMsg = "Could not connect to the Notification Service. Make sure the Notification Service is running.";
                }
                else  if(response is TORDAVEXErrorResponse)
                {
                    errMsg = ((TORDAVEXErrorResponse)response).ErrorMessage;                    
                }
            }
            catch (Exception ex)
            {
                quickViewTable = null;
                errMsg = ex.Message;
            }
            return quickViewTable;
        }

        /// <summary>
        /// Get all alarm records between a specified range of time.  This is used when the Alarms URL
        /// is not provided (web reports menu passes empty alarms URL).
        /// </summary>
        private AlarmViewerDataSet.AlarmQuickViewDataTable GetAlarmReportDT(System.DateTime startDate, System.DateTime stopDate, out string errMsg)
        {
            return GetAlarmReportDT(startDate, stopDate, null, out errMsg);
        }

        /// <summary>
        /// This is a post/redirect/get: the dates go into session and Page_Load rebuilds the report
        /// from them. SelectedDate.Value is read only when the page is valid. By then the validator
        /// has either rejected a blank picker or refilled it.
        /// </summary>
        protected void ViewClick(Object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();

            //Reset the session date variables, but only if valid date ranges
            //Validation is done on the RadDatePickers automatically - update the validator
            // custom validator control;       
            if (this.Page.IsValid)
            {              
                Session["StartDate"] = ALRStartDateCalendar.SelectedDate.Value;
                Session["StopDate"] = ALREndDateCalendar.SelectedDate.Value;
                // Passing false plus CompleteRequest ends the request without the
                // ThreadAbortException that Response.End raises.
                Response.Redirect(@"~\RptAlarm.aspx", false);
                Context.ApplicationInstance.CompleteRequest();
            }            
 
        }                             

        /// <summary>
        /// The hidden fields are cleared and then hold any rejected text. A blank picker is quietly
        /// refilled with the last saved date or the default, not reported as an error.
        /// </summary>
        protected void cvALReport_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                //Assumption is any prior exception handling by the controls cleared these out.
                HfRStartDate.Value = null;
                HfREndDate.Value = null;
                if (!ALRStartDateCalendar.SelectedDate.HasValue)
                {
                    RadDateInput rdi = ALRStartDateCalendar.DateInput;
                    if (!string.IsNullOrWhiteSpace(rdi.InvalidTextBoxValue))
                    {
                        cvALReport.IsValid = false; args.IsValid = false;
                        cvALReport.ErrorMessage = "Invalid start date";
                        HfRStartDate.Value = rdi.InvalidTextBoxValue;
                        ALRStartDateCalendar.ToolTip = "Invalid start date";
                    }
                    else
                    {//Valid, but since it's null.... set it back to the previous valid date
                        ALRStartDateCalendar.SelectedDate = (Session["StartDate"] as DateTime?) ?? DateTime.Now.Date.Subtract(new TimeSpan(7, 0, 0, 0));
                    }
                }
                if (!ALREndDateCalendar.SelectedDate.HasValue)
                {
                    RadDateInput rdi = ALREndDateCalendar.DateInput;
                    if (!string.IsNullOrWhiteSpace(rdi.InvalidTextBoxValue))
                    {
                        // When the start date was already rejected, the message is widened to name
                        // both dates.
                        if (cvALReport.IsValid)
                        {
                            cvALReport.IsValid = false; args.IsValid = false;
                            cvALReport.ErrorMessage = "Invalid end date";
                        }
                        else
                        {
                            cvALReport.ErrorMessage = "Invalid start and end date";
                        }
                        HfREndDate.Value = rdi.InvalidTextBoxValue;
                        ALREndDateCalendar.ToolTip = "Invalid end date";
                    }
                    else
                    {//Valid, but since it's null.. set it back to the previous valid date
                        ALREndDateCalendar.SelectedDate = (Session["StopDate"] as DateTime?) ?? DateTime.Now;
                    }
                }
                //If still valid datetime fields, check that the end is after the start
                if (Page.IsValid)
                {
                    var dt = ALREndDateCalendar.SelectedDate;
                    // Equal dates are rejected, so the end must be strictly later than the start.
                    if (dt <= ALRStartDateCalendar.SelectedDate)
                    {
                        cvALReport.IsValid = false; args.IsValid = false;
                        cvALReport.ErrorMessage = "End date should be greater than start date.";
                    }
                }   
            }
            catch (Exception ex)
            {
                // Any exception marks the page invalid and shows the full exception text as the
                // message.
                cvALReport.IsValid = false; args.IsValid = false;
                cvALReport.ErrorMessage = ex.ToString();
            }
        }    
 
        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Alarm Report Module"));
        }

        private void deniedPermissionRedirect(string reason)
        {
            // The reason becomes the typ query value on Default.aspx, which tells it which page
            // refused.
            string strRedirectURL = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=RptAlarm.aspx", reason);
            Response.Redirect(strRedirectURL, false);
            Context.ApplicationInstance.CompleteRequest();
        }
        /// <summary>
        /// A data access object is created per page instance from the dbServer and dbName app
        /// settings.
        /// </summary>
        private ITcData m_Dal = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
             ConfigurationManager.AppSettings["dbName"]);
    }

}
