/*
 * Code-behind for a page that lists alarms, shows one alarm's details and its history, and lets
 * the user archive, acknowledge or dismiss alarms through the notification service. Page_Load
 * checks access on the first request and restores the refresh timer; on postbacks it only reads
 * the checkbox selection and the history page. Most handlers then change Session keys and call
 * refreshData, which reloads _alarmDataTable (the latest 1000 alarms, or a filter taken from the
 * stored query URL), binds GridView1 and, when a detail or history alarm id is in Session, calls
 * handleDetailsRequest to fill the detail panel and GridView2. Between requests, state lives in
 * Session (AlarmsUrl, AVDetailAlarmId, AVHistoryAlarmId, SelectedViewerAlarms, AlarmHistoryPage,
 * alarmTimer) and in hidden fields that client script fills with checked alarm ids. Both
 * DataTables belong to the page instance, so the ack-state helpers only see rows after refreshData
 * has run in the same request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using NortaZo.TC;
using NortaZo.TC.BACGlobals;
using static NortaZo.TC.DAL.TotalControlDBStructure;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.Globals.Utilities;
using NortaZo.TC.HAL;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.WebPortal;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Utility;

namespace NortaZo.TC.WebPortal
{

    public partial class AlarmViewer : PageBase
    {
        /// <summary>
        /// Set while code changes ddlRefresh itself, so ddlRefresh_SelectedIndexChanged applies the
        /// timer setting without saving the index to Session["alarmTimer"] as if the user had
        /// chosen it.
        /// </summary>
        private bool manualTimerChange;

        /// <summary>
        /// The first request does the access checks, clears per-view Session state and loads the
        /// grid. Postbacks only pick up the client-side selection and the history page, because
        /// each event handler calls refreshData itself.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                lblError.Text = string.Empty;
                // Sets the culture from the browser request, so later ToString calls on timestamps
                // and numbers use the browser's formatting.
                System.Threading.Thread.CurrentThread.CurrentCulture = Common.GetBrowserCulture(Request);
                // A query with "s" is a filtered view opened from outside; the full URL is kept so
                // refreshData can read the filter after it redirects to "?ar=true".
                if (Request.QueryString["s"] != null)
                {
                    Session["AlarmsUrl"] = Request.Url;
                }

                if (!LoggedIn)
                {
                    // Anonymous users get through only if Session["RefID"] is set after this call;
                    // otherwise they are sent away with the site-level denial message.
                    checkAnonymousMode();
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                //Check if user has permission to access
                if (!_dal.hasModulePermissions(TCModules.AlarmViewer, UserId))
                {
                    //if not logged in and anonymous access is enabled, try to load that page
                    if (!AllowAnonymousAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                    int anonymousGroupId = -1;
                    if (!_dal.GetGroupID("Anonymous", ref anonymousGroupId))
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                    bool permissionEnabled = false;
                    string errMsg = string.Empty;
                    if (!_dal.DoesGroupHaveModulePermission(anonymousGroupId, TCModules.AlarmViewer,
                                                                    ref permissionEnabled, ref errMsg) || !permissionEnabled)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                }

                // Setting SelectedIndex from code does not raise SelectedIndexChanged, so the
                // handler is called directly to re-enable Timer1 with the saved interval. The flag
                // stops it from writing the same index back to Session.
                if (Session["alarmTimer"] != null)
                {
                    manualTimerChange = true;
                    ddlRefresh.SelectedIndex = Convert.ToInt32(Session["alarmTimer"].ToString());
                    //handle case where user logged out and back in on the same page
                    ddlRefresh_SelectedIndexChanged(ddlRefresh, new EventArgs());
                    manualTimerChange = false;
                }
                // A fresh visit starts with the detail panel, history panel, history page and
                // checkbox selection all closed or cleared.
                Session["AlarmHistoryPage"] = null;
                Session["AVDetailAlarmId"] = null;
                Session["AVHistoryAlarmId"] = null;
                Session["SelectedViewerAlarms"] = null;
                // On a first request the hidden field is normally empty, so this stores an empty
                // selection list in Session.
                getSelectedAlarms();
                refreshData();
            }
            else
            {
                // Runs before any event handler, so btnArchiveQuick_Click finds the ids the user
                // checked already stored in Session["SelectedViewerAlarms"].
                getSelectedAlarms();
                // Restores the history grid page before an event handler rebinds GridView2;
                // otherwise binding would start at the page held in view state.
                if (Session["AlarmHistoryPage"] != null && !String.IsNullOrWhiteSpace(Session["AlarmHistoryPage"].ToString()))
                {
                    GridView2.PageIndex = int.Parse(Session["AlarmHistoryPage"].ToString());
                }
            }
        }

        /// <summary>
        /// Reloads the alarm list and rebinds everything shown. Every action that changes alarm
        /// data or Session view state ends here. It also decides whether the detail and history
        /// panels are shown.
        /// </summary>
        private void refreshData()
        {
            ((TCPortalMas)Master).ResetSessionTimeout();

            // The first GET with "s" has its URL stored and is redirected to the same page with
            // only "ar=true". On that next request "s" is gone but one key is present, so the
            // stored URL survives and supplies the filter. A bare request with no query keys drops
            // the filter. Session keys are case-insensitive, so "AlarmsURL" and "AlarmsUrl" are
            // the same entry.
            if (Request.QueryString["s"] != null)
            {
                Session["AlarmsUrl"] = Request.Url;
                Response.Redirect(Session["AlarmsURL"].ToString().Split('?')[0] + "?ar=true", false);
                // Redirect with false plus CompleteRequest ends the request without a thread
                // abort; the return is needed because the rest of this method would still run.
                Context.ApplicationInstance.CompleteRequest();
                return;
            }
            else if (Request.QueryString.AllKeys.Count() == 0)
                Session["AlarmsURL"] = null;

            // Must be cleared because the same instance field is reused when refreshData runs more
            // than once in a request, for example AckDismiss_Command followed by ackAlarm.
            _alarmDataTable.Clear();

            // default to 1000 recent alarms if called from navigation bar
            if (Session["AlarmsURL"] == null)
                _dal.GetLatestAlarmsExcludeByUserGroup(_alarmDataTable, UserId, 1000);
            else
               getFilteredAlarms(Session["AlarmsUrl"].ToString(), _alarmDataTable);
            
            //sort alarms in datatable by timestamp, newest first
            DataView dataView = _alarmDataTable.DefaultView;
            // Sorting the default view leaves the table's own row order alone; the grid shows the
            // sorted view.
            dataView.Sort = "BACTimeStamp DESC";

            GridView1.DataSource = dataView;

            // Ids are joined in table row order, not view order, e.g. "12,9,30". Client script
            // uses this list for select-all.
            hdnAllAlarmViewerIds.Value = String.Join(",", _alarmDataTable.Select(r => r.ID).ToList());

            // Massaging after DataSource is set but before DataBind is enough, because the view
            // reads the table's current row values at bind time.
            massageAlarms(_alarmDataTable);
            GridView1.DataBind();
            // Must follow DataBind, because it walks the rendered GridView1 rows to set checkbox
            // states and client handlers.
            checkBoxCompleteGridView1();

            //determine what needs post-back control
            try
            {
                // History still takes precedence for View control.
                if (Session["AVDetailAlarmId"] != null || Session["AVHistoryAlarmId"] != null)
                {
                    handleDetailsRequest();
                }
                else
                {
                    lStatus.Visible = true;
                    pDetails.Visible = false;
                    pHistory.Visible = false;
                }
            }
            catch (Exception)
            {
                lStatus.Visible = true;
                pDetails.Visible = false;
                pHistory.Visible = false;
            }

            // Both panels are refreshed so the detail area and the main list match the reloaded
            // data on partial postbacks.
            udpAVDetail.Update();
            UpdatePanel1.Update();
        }

        /// <summary>
        /// Moves the comma-separated ids written by client script into Session as a
        /// List&lt;int&gt;. Entries that are not integers are skipped, e.g. "4,x,7" gives [4, 7].
        /// </summary>
        private void getSelectedAlarms()
        {
            List<int> selectedAlarmIds = new List<int>();

            if (hdnSelectedAlarmViewerIds != null && !String.IsNullOrWhiteSpace(hdnSelectedAlarmViewerIds.Value))
            {
                List<string> ids = hdnSelectedAlarmViewerIds.Value.Split(',').ToList();
                int id;
                foreach (string idString in ids)
                {
                    if (int.TryParse(idString, out id))
                    {
                        selectedAlarmIds.Add(id);
                    }
                }

                // The field is cleared here and written again by checkBoxCompleteGridView1 after
                // binding, so it only carries ids that are still reflected in the grid's
                // checkboxes.
                hdnSelectedAlarmViewerIds.Value = String.Empty;
                upMainAlarmView.Update();
            }

            // Always overwrites the Session entry, so no selection means an empty list rather than
            // the previous one.
            Session["SelectedViewerAlarms"] = selectedAlarmIds;
        }


        private void deniedLinkPermissionRedirect()
        {
            deniedPermissionRedirect(Common.LinkPermissionDeniedMsg);
        }
        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(
                String.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Alarm Viewer Module"));
        }
        /// <summary>
        /// Sends the user to Default.aspx with the reason. When a filtered view is active, the
        /// query part of the stored URL is Base64-encoded as "query", so the same filter can be
        /// offered again. A stored URL with no "?" gives an empty query.
        /// </summary>
        private void deniedPermissionRedirect(string reason)
        {
            // Both branches redirect and complete the request; callers must return right after the
            // call.
            string strLocation;
            // This page can be accessed both directly and through the query screen.
            if (Session["AlarmsUrl"] != null)
            {
                strLocation = String.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=AlarmViewer.aspx&query={1}",
                    reason,
                    Convert.ToBase64String(Encoding.ASCII.GetBytes(Session["AlarmsUrl"].ToString().Split('?').ElementAtOrDefault(1) ?? string.Empty)));

                Response.Redirect(strLocation, false);
                Context.ApplicationInstance.CompleteRequest();
                return;
            }
            else
            {
                strLocation = String.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=AlarmViewer.aspx",
                    reason);
                Response.Redirect(strLocation, false);
                Context.ApplicationInstance.CompleteRequest();
            }
        }


        /// <summary>
        /// Reloads this page with the stored filter's query string when there is one, otherwise
        /// with no query.
        /// </summary>
        private void normalRedirect()
        {
            //use better querystring if possible.
            if (Session["AlarmsUrl"] != null)
            {
                Response.Redirect("AlarmViewer.aspx?" + (Session["AlarmsUrl"].ToString().Split('?').ElementAtOrDefault(1) ?? string.Empty), false);
                Context.ApplicationInstance.CompleteRequest();
            }
            else
            {
                Response.Redirect("AlarmViewer.aspx", false);
                Context.ApplicationInstance.CompleteRequest();
            }
        }

        /// <summary>
        /// Chooses which alarm to show in the detail panel and whether to load a history list. A
        /// history id, when present, is also the default detail id. Example: history 12 with no
        /// detail id shows details and history for 12; history 12 with detail 15 shows details for
        /// 15 and history for 12.
        /// </summary>
        private void handleDetailsRequest()
        {
            pDetails.Visible = true;
            lStatus.Visible = false;

            bool hasHistory = false;
            int historyAlarmId = -1;
            if ((Session["AVHistoryAlarmId"] != null) && (!string.IsNullOrEmpty(Session["AVHistoryAlarmId"].ToString())))
            {
                // A history id that does not parse hides the details and shows the status label
                // instead of loading anything.
                if (!Int32.TryParse(Session["AVHistoryAlarmId"].ToString(), out historyAlarmId))
                {
                    lStatus.Visible = true;
                    pDetails.Visible = false;
                    return;
                }
                hasHistory = true;
            }

            int alarmId = historyAlarmId;
            if ((Session["AVDetailAlarmId"] != null) && (!string.IsNullOrEmpty(Session["AVDetailAlarmId"].ToString())))
            {
                // A detail id that does not parse falls back to the history alarm, or closes the
                // panel when there is no history.
                if (!Int32.TryParse(Session["AVDetailAlarmId"].ToString(), out alarmId))
                {
                    if (hasHistory)
                        alarmId = historyAlarmId;
                    else
                    {
                        lStatus.Visible = true;
                        pDetails.Visible = false;
                        return;
                    } 
                }
            }

            // When only the history id is set, alarmId still holds historyAlarmId from the
            // assignment above.
            getDetails(alarmId);

            if (hasHistory)
            {
                _alarmHistoryDetailsDataTable.Clear();
                string errMsg = string.Empty;
                // If the history query fails, an empty table is bound, so the history panel shows
                // no rows instead of data from an earlier load.
                if (!_dal.GetAlarmHistory(historyAlarmId, ref _alarmHistoryDetailsDataTable, ref errMsg))
                {
                    _alarmHistoryDetailsDataTable = new AlarmViewerDataSet.AlarmQuickViewDataTable();
                }

                massageHistoricalAlarms(_alarmHistoryDetailsDataTable);
                GridView2.DataSource = _alarmHistoryDetailsDataTable;
                GridView2.DataBind();
                // Needs GridView2 bound and _alarmHistoryDetailsDataTable filled, because it reads
                // the first table row as the newest alarm.
                checkBoxCompleteGridView2();
                pHistory.Visible = true;
            }
            else
            {
                pHistory.Visible = false;
            }

            UpdatePanel1.Update();
        }

        /// <summary>
        /// Turns the filter pairs in the URL's query into service → network → device lists for the
        /// data layer. Each extracted list holds service, network and device at positions 0, 1 and
        /// 2. Example: [[1,5,100],[1,5,101],[1,6,7],[2,5,9]] gives
        /// {1:{5:[100,101],6:[7]},2:{5:[9]}}.
        /// </summary>
        private void getFilteredAlarms(string url, AlarmViewerDataSet.AlarmQuickViewDataTable dataTable)
        {
            // Create a networkID dictionary for each service ID.
            Dictionary<int, Dictionary<UInt16, List<int>>> alarmDictionary = new Dictionary<int, Dictionary<UInt16, List<int>>>();

            List<List<int>> resultIds = null;
            string errMsg = string.Empty;
            // If extraction fails, the dictionary stays empty and is still passed to
            // GetFilteredAlarms below.
            if (Utils.ExtractIntegersFromNameValuePairs(url.Split('?').ElementAtOrDefault(1) ?? string.Empty, out resultIds, out errMsg))
            {
                // Generate a list of the services in the url.
                List<int> serviceIds = resultIds.Select(x => x[0]).Distinct().ToList();
                foreach (int serviceID in serviceIds)
                {
                    //Create a network id dictionary for each service id.
                    Dictionary<UInt16, List<int>> serviceDictionary = new Dictionary<UInt16, List<int>>();
                    alarmDictionary.Add(serviceID, serviceDictionary);

                    // Genreate a list of the networks in the url for that service.
                    List<int> networkIds = resultIds.Where(    x => x[0] == serviceID).Select( x => x[1]).Distinct().ToList();

                    foreach (int networkID in networkIds)
                    {
                        // Generate a list of devices for each network (in that service).
                        List<int> deviceIds = resultIds.Where(   x => x[0] == serviceID && x[1] == networkID ).Select(  x => x[2] ).Distinct().ToList();
                        //Add the device dictionary to the network dictionary (for that service).
                        serviceDictionary.Add((UInt16)networkID, deviceIds);
                    }
                }
            }
            _dal.GetFilteredAlarms(alarmDictionary, UserId, dataTable);
        }

        /// <summary>
        /// Copies the display-ready message and name values into the grid's columns. The alarm ids
        /// are kept in view state under "QUICK_ALARM".
        /// </summary>
        private void massageAlarms(AlarmViewerDataSet.AlarmQuickViewDataTable alarmDataTable)
        {
            ArrayList listOfAlarmIds = new ArrayList();
            foreach (AlarmViewerDataSet.AlarmQuickViewRow row in alarmDataTable)
            {
                massageAlarm(row);
                listOfAlarmIds.Add(row.ID);
            }
            // Accepts the massaged values as the rows' current state, so the table carries no
            // pending changes after this.
            alarmDataTable.AcceptChanges();
            ViewState["QUICK_ALARM"] = listOfAlarmIds;
        }


        private static void massageAlarm(AlarmViewerDataSet.AlarmQuickViewRow row)
        {
            row.Message = row.DecodedAlarmMessage;
            row.DeviceName = row.DeviceNameAndMnemonic;
            row.ObjectName = row.ObjectNameAndMnemonic;
        }

        private void massageHistoricalAlarms(AlarmViewerDataSet.AlarmQuickViewDataTable alarmDetailsDataTable)
        {
            ArrayList listOfAlarmIds = new ArrayList();
            foreach (AlarmViewerDataSet.AlarmQuickViewRow row in alarmDetailsDataTable)
            {
                massageHistoricalAlarm(row);
                listOfAlarmIds.Add(row.ID);
            }
            ViewState["HIST_ALARM"] = listOfAlarmIds;
        }

        private static void massageHistoricalAlarm(AlarmViewerDataSet.AlarmQuickViewRow row)
        {
            row.Message = row.DecodedAlarmMessage;
            row.DeviceName = row.DeviceNameAndMnemonic;
            row.ObjectName = row.ObjectNameAndMnemonic;
        }

        /// <summary>
        /// Sends one archive request for all given ids to the first Notification service found. It
        /// returns true only when the service replies without an error, and writes any failure into
        /// lblError.
        /// </summary>
        private bool archiveAlarms(List<int> alarmIDs)
        {
            try
            {
                ServiceDataTable notificationServices = new ServiceDataTable();
                _dal.GetServicesByType(TORDAVEXServiceType.Notification, out notificationServices);
                // With no Notification service configured, nothing is sent and the caller's
                // follow-up cleanup is skipped because this returns false.
                if (notificationServices.Count == 0)
                {
                    lblError.Text = "Cannot find Notification Service in the site.";
                    return false;
                }
                SynchronousServiceClient serviceClient =
                    new SynchronousServiceClient(notificationServices[0].ServiceID, notificationServices[0].IPAddress,
                                                 notificationServices[0].Port, UserName);

                TORDAVEXRequestArchiveAlarmsToXml request = new TORDAVEXRequestArchiveAlarmsToXml(notificationServices[0].ServiceID, alarmIDs);

                Response response = serviceClient.ExecuteSynchronousRequest(request, -1);
                if (ProtocolAdapter.IsError(response))
                {
                    lblError.Text = ProtocolAdapter.GetErrorMsg(response);
                    return false;
                }
                lblError.Text = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                lblError.Text = "Unexpected Exception: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Asks the first Notification service to acknowledge one alarm, recorded as "Web: " plus
        /// the user name. The finally block reloads the list whether the ack worked, failed or
        /// threw.
        /// </summary>
        private void ackAlarm(int alarmId)
        {
            try
            {
                ServiceDataTable notificationServices = null;
                _dal.GetServicesByType(TORDAVEXServiceType.Notification, out notificationServices);
                if (notificationServices == null || notificationServices.Count == 0)
                {
                    lblError.Text = "Notification Service not found.";
                    return;
                }
                string ackUser = "Web: " + UserName;
                SynchronousServiceClient serviceClient =
                    new SynchronousServiceClient(notificationServices[0].ServiceID, notificationServices[0].IPAddress,
                                                 notificationServices[0].Port, UserName);

                TORDAVEXRequestAckAlarms request = new TORDAVEXRequestAckAlarms(notificationServices[0].ServiceID, alarmId, ackUser);
                Response response = serviceClient.ExecuteSynchronousRequest(request, -1);
                if (ProtocolAdapter.IsError(response))
                {
                    // A failed ack points the user to dismiss, which AckDismiss_Command uses for
                    // alarms that do not need an ack.
                    lblError.Text = "Cannot ack the alarm - you can dismiss it instead.";
                    return;
                }
                lblError.Text = string.Empty;
            }
            catch (Exception ex)
            {
                lblError.Text = "Unexpected Exception: " + ex.Message;
            }
            finally
            {
                refreshData();
            }
        }

        /// <summary>
        /// Escapes text for page markup through the XmlEscape extension.
        /// </summary>
        public string FixStringForHTML(string originalString)
        {
            return originalString.XmlEscape();
        } 

        /// <summary>
        /// dismisses the alarm and refreshes full view with current db data.
        /// </summary>
        private void dismissAlarm(int alarmID)
        {
            try
            {
                string notificationIP;
                Int32 notificationPort;
                int notificationServiceId;
                // Gets the notification service address from a dedicated lookup, unlike ackAlarm
                // and archiveAlarms, which query services by type.
                _dal.GetNotificationServiceInfo(out notificationIP, out notificationPort, out notificationServiceId);

                IKMCSynchronousServiceClient client = new SynchronousServiceClient(notificationServiceId, notificationIP,
                                                                          notificationPort, UserName);

                // The dismiss is stamped with the server's local time and attributed to "Web: "
                // plus the user name.
                Request request = new TordavexRequestDismissAlarm(notificationServiceId, alarmID, DateTime.Now, "Web: " + UserName);
                Response response = client.ExecuteSynchronousRequest(request, 60000);
                if (ProtocolAdapter.IsError(response))
                {
                    lblError.Text = "Cannot dismiss the alarm - you can archive it to remove it.";
                }
                else
                {
                    lblError.Text = string.Empty;
                }
                // Reloads the list only when no exception was thrown; an exception leaves just the
                // error message.
                refreshData();
            }
            catch (Exception ex)
            {
                lblError.Text = "Unexpected Exception: " + ex.Message;
            }
        }

        /// <summary>
        /// refreshes details with current db data for the selected Alarm ID.
        /// </summary>
        private void getDetails(int alarmID)
        {
            // Loads the alarm's full row by protocol and fills the detail labels. If the row is
            // not found, the labels keep whatever they held before.
            AlarmViewerDataSet.AlarmQuickViewRow detailRow = null;

            TORDAVEXProtocolType protocolType = _dal.ReadAlarmProtocolType(alarmID);
            if (protocolType == TORDAVEXProtocolType.BACnet)
            {
                detailRow = _dal.GetAlarmForViewer(alarmID);
                if (detailRow != null)
                {
                    updateControlsWithBacnetDetails(detailRow);
                }
            }
            else
            {
                // Assume KMD if not Bacnet.
                detailRow = _dal.GetAlarmForViewerKmd(alarmID);
                if (detailRow != null)
                {
                    updateControlsWithKmdDetails(detailRow);
                }
            }
        }

        /// <summary>
        /// Shows every BACnet field and makes the BACnet-only rows visible. Enum names have
        /// underscores turned into spaces, e.g. EVENT_STATE_NORMAL becomes "EVENT STATE NORMAL".
        /// </summary>
        private void updateControlsWithBacnetDetails(AlarmViewerDataSet.AlarmQuickViewRow detailRow)
        {
            lObjectID.Text = detailRow.ObjectMnemonic;
            lTimeStamp.Text = detailRow.BACTimeStamp.ToString();
            lAlarmMessage.Text = detailRow.Message.XmlEscape();
            lDeviceName.Text = detailRow.IsDeviceNameNull() ? String.Empty : detailRow.DeviceName;
            lObjectName.Text = detailRow.IsObjectNameNull() ? String.Empty : detailRow.ObjectName;
            // DeviceInstance and NotificationClass are shown as unsigned values.
            lDeviceID.Text = ((uint)detailRow.DeviceInstance).ToString();

            BACstac_Event_State state;

            state = (BACstac_Event_State)detailRow.ToState;
            lToState.Text = state.ToString().Replace("_", " ");
            state = (BACstac_Event_State)detailRow.FromState;
            lFromState.Text = state.ToString().Replace("_", " ");
            lEventType.Text = ((BACstac_Event_Type)detailRow.EventType).ToString();
            lNotifyType.Text = ((BACstac_Notify_Type)detailRow.NotificationType).ToString();
            lNotificationClass.Text = ((uint)detailRow.NotificationClass).ToString();
            lPriority.Text = detailRow.Priority.ToString();
            lProcessID.Text = detailRow.ProcessID.ToString();
            lAckRequired.Text = detailRow.AckRequired.ToString();

            AlarmViewerDataSet.ConditionalEventParametersDataTable edt = new AlarmViewerDataSet.ConditionalEventParametersDataTable();
            // pass the detail row id - known as alarm id to UI.
             _dal.ReadBacConditionalEventParameters(detailRow.ID, edt);

            GridView3.DataSource = edt;
            GridView3.DataBind();

            // Makes visible the rows that the KMD path hides, so switching between protocols shows
            // the right set of fields.
            dNotificationClass.Style["display"] = "block"; 
            dNotifyType.Style["display"] = "block"; 
            dProcessID.Style["display"] = "block"; 
            dAckRequired.Style["display"] = "block"; 
            dPriority.Style["display"] = "block"; 
            dEventType.Style["display"] = "block"; 
        }

        /// <summary>
        /// KMD alarms show a device mnemonic built from the device instance and only the target
        /// state. The BACnet-only labels are blanked and their rows hidden.
        /// </summary>
        private void updateControlsWithKmdDetails(AlarmViewerDataSet.AlarmQuickViewRow detailRow)
        {
            lDeviceID.Text = (new KMDDeviceID((UInt32)detailRow.DeviceInstance)).Mnemonic;
            lDeviceName.Text = detailRow.IsDeviceNameNull() ? String.Empty : detailRow.DeviceName;
            lObjectID.Text = detailRow.ObjectMnemonic;
            lObjectName.Text = detailRow.IsObjectNameNull() ? String.Empty : detailRow.ObjectName;

            lTimeStamp.Text = detailRow.BACTimeStamp.ToString();
            lAlarmMessage.Text = detailRow.DecodedAlarmMessage.XmlEscape();

            // A negative ToState is shown as Error; values of 0 and above are cast to
            // KmdEventState directly. Example: ToState -1 shows "Error".
            KmdEventState state = (KmdEventState)KmdEventState.Error;
            if (detailRow.ToState >= 0)
            {
                state = (KmdEventState)detailRow.ToState;
            }
            lToState.Text = state.ToString();
            lFromState.Text = string.Empty;
            lEventType.Text = string.Empty;
            lNotifyType.Text = string.Empty;
            lNotificationClass.Text = string.Empty;
            lPriority.Text = string.Empty;
            lProcessID.Text = string.Empty;
            lAckRequired.Text = string.Empty;

            dNotificationClass.Style["display"] = "none";
            dNotifyType.Style["display"] = "none";
            dProcessID.Style["display"] = "none";
            dAckRequired.Style["display"] = "none";
            dPriority.Style["display"] = "none";
            dEventType.Style["display"] = "none";
        }

        /// <summary>
        /// Works out the ack state from the row in _alarmDataTable with this id. If the id does not
        /// parse or the row is not loaded, it passes ackRequired and ackError as false and
        /// MIN_DATETIME for all three times to GetAckState.
        /// </summary>
        private TordavexAckState getAckStateForAlarmId(string alarmIdString)
        {
            bool ackRequired = false;
            bool ackError = false;
            DateTime deviceTime = Constants.MIN_DATETIME;
            DateTime userTime = Constants.MIN_DATETIME;
            DateTime sentTime = Constants.MIN_DATETIME;

            int alarmId = 0;
            // The table only has rows after refreshData has run in this request; before that every
            // id falls to the default inputs.
            if (int.TryParse(alarmIdString, out alarmId))
            {
                AlarmViewerDataSet.AlarmQuickViewRow row = _alarmDataTable.FindByID(alarmId);
                if (row != null)
                {
                    ackRequired = row.AckRequired;
                    ackError = row.AckError;
                    // Null ack times stay at MIN_DATETIME, so GetAckState always receives a value.
                    if (!row.IsAckTimeDeviceNull())
                    {
                        deviceTime = row.AckTimeDevice;
                    }
                    if (!row.IsAckTimeUserNull())
                    {
                        userTime = row.AckTimeUser;
                    }
                    if (!row.IsAckSentTimeNull())
                    {
                        sentTime = row.AckSentTime;
                    }
                }
            }
            return TordavexAckStateClass.GetAckState(ackRequired, ackError, deviceTime, userTime, sentTime);
        }

        /// <summary>
        /// True only when the selection matches the loaded ids exactly as a multiset. Example:
        /// [3,5] against table [5,3] removes both and returns true; [3,3] against [3,5] fails on
        /// the second Remove.
        /// </summary>
        private bool isAllAlarmsSelected(List<int> selectedAlarms)
        {
            if (selectedAlarms == null || selectedAlarms.Count == 0)
            {
                return false;
            }

            List<int> remainingAlarmIds = _alarmDataTable.Select(r => r.ID).ToList();
            if (selectedAlarms.Count != remainingAlarmIds.Count)
            {
                return false;
            }

            foreach (int selectedId in selectedAlarms)
            {
                if (!remainingAlarmIds.Remove(selectedId))
                {
                    return false;
                }
            }

            return remainingAlarmIds.Count == 0;
        }

        /// <summary>
        /// Restores checkbox states after each bind and wires the client handlers. A row is checked
        /// when its first cell parses to an id in the Session selection; e.g. selection [4,7]
        /// checks the row whose first cell is "7". The header is checked only when every loaded
        /// alarm is selected.
        /// </summary>
        protected void checkBoxCompleteGridView1()
        {
            if (GridView1.Rows.Count > 0)
            {
                List<int> selectedAlarmIds = new List<int>();
                if (Session["SelectedViewerAlarms"] != null)
                {
                    selectedAlarmIds = Session["SelectedViewerAlarms"] as List<int>;
                }
                bool allSelected = isAllAlarmsSelected(selectedAlarmIds);

                List<string> checkBoxIds = new List<string>();
                CheckBox headerCheckBox = (CheckBox)GridView1.HeaderRow.FindControl("cbArchiveQuickHeader");
                checkBoxIds.Add("'" + headerCheckBox.ClientID + "'");
                headerCheckBox.Attributes.Add("onClick", "ChangeAllAlarmCheckBoxStates(" + headerCheckBox.ClientID + ", " +
                    GridView1.ClientID + ", " + hdnSelectedAlarmViewerIds.ClientID + ", this.checked, " + hdnAllAlarmViewerIds.ClientID + ");");

                for (int rowIndex = 0; rowIndex < GridView1.Rows.Count; rowIndex++)
                {
                    CheckBox rowCheckBox = (CheckBox)GridView1.Rows[rowIndex].FindControl("cbArchiveQuick");
                    checkBoxIds.Add("'" + rowCheckBox.ClientID + "'");

                    int alarmId;
                    rowCheckBox.Checked = int.TryParse(GridView1.Rows[rowIndex].Cells[0].Text, out alarmId) && selectedAlarmIds.Contains(alarmId);
                    rowCheckBox.Attributes.Add("onClick", "ChangeHeaderState(" + rowCheckBox.ClientID + ", " +
                        hdnSelectedAlarmViewerIds.ClientID + ", " + hdnAllAlarmViewerIds.ClientID + ");");
                }

                headerCheckBox.Checked = allSelected;
                // Writes the selection back into the hidden field that getSelectedAlarms emptied,
                // so it is still there on the next postback.
                hdnSelectedAlarmViewerIds.Value = String.Join(",", selectedAlarmIds);
                upMainAlarmView.Update();

                // Publishes the client ids of all checkboxes as the script array CheckBoxIDs for
                // the client functions wired above.
                string script = String.Format("var CheckBoxIDs = [{0}];", String.Join(",", checkBoxIds));
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "scriptCheckBoxIDs", script, true);
            }
        }

        /// <summary>
        /// History selection is a single cut-off id. Every row whose id is at or below it is shown
        /// checked, so selecting 42 among rows 50, 42 and 30 checks 42 and 30. The header is
        /// checked when the cut-off equals the first row's id.
        /// </summary>
        protected void checkBoxCompleteGridView2()
        {
            if (GridView2.Rows.Count > 0)
            {
                List<string> checkBoxIds = new List<string>();

                int selectedHistoryAlarmId;
                if (hdnHistorySelectedAlarmId == null || !int.TryParse(hdnHistorySelectedAlarmId.Value, out selectedHistoryAlarmId))
                {
                    // With no usable cut-off, -1 makes the selectedHistoryAlarmId > 0 test below
                    // leave every row unchecked.
                    selectedHistoryAlarmId = -1;
                }
                // Safe to index row 0 here because GridView2 has rows only when the bound history
                // table is not empty.
                int newestAlarmId = ((AlarmViewerDataSet.AlarmQuickViewRow)_alarmHistoryDetailsDataTable.Rows[0]).ID;

                CheckBox headerCheckBox = (CheckBox)GridView2.HeaderRow.FindControl("cbArchiveHistHeader");
                checkBoxIds.Add("'" + headerCheckBox.ClientID + "'");
                headerCheckBox.Checked = (selectedHistoryAlarmId == newestAlarmId);
                headerCheckBox.Attributes.Add("onClick", "ChangeAllAlarmHistoryCheckBoxStates(" + headerCheckBox.ClientID + ", " +
                    GridView2.ClientID + ", " + hdnHistorySelectedAlarmId.ClientID + ", this.checked, " + newestAlarmId + ");");

                for (int rowIndex = 0; rowIndex < GridView2.Rows.Count; rowIndex++)
                {
                    CheckBox rowCheckBox = (CheckBox)GridView2.Rows[rowIndex].FindControl("cbArchiveHist");
                    checkBoxIds.Add("'" + rowCheckBox.ClientID + "'");

                    int alarmId;
                    rowCheckBox.Checked = selectedHistoryAlarmId > 0 &&
                        int.TryParse(GridView2.Rows[rowIndex].Cells[0].Text, out alarmId) && alarmId <= selectedHistoryAlarmId;
                    rowCheckBox.Attributes.Add("onClick", "HistoryCheckBoxClicked(" + rowCheckBox.ClientID + ", " +
                        hdnHistorySelectedAlarmId.ClientID + ", " + newestAlarmId + ")");
                }

                // Publishes the history checkbox client ids as HistoryCheckBoxIDs, under a script
                // key separate from the main grid's.
                string script = String.Format("var HistoryCheckBoxIDs = [{0}];", String.Join(",", checkBoxIds));
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "scriptHistoryCheckBoxIDs", script, true);
            }
        }

        /// <summary>
        /// Maps the ack state to an icon path. Acked and NA share one image, and any state not
        /// listed falls to the default image.
        /// </summary>
        public string ackImageCreate(string alarmIdString)
        {
            TordavexAckState ackState = getAckStateForAlarmId(alarmIdString);
            switch (ackState)
            {
                case TordavexAckState.Acked:
                case TordavexAckState.NA:
                    return "Images/WebGraphics/ack_d.gif";
                case TordavexAckState.PartialAck:
                    return "Images/WebGraphics/ack_pr.gif";
                case TordavexAckState.NeedAck:
                    return "Images/WebGraphics/ack_k.gif";
                case TordavexAckState.AckError:
                    return "Images/WebGraphics/ack_err.gif";
                case TordavexAckState.Sending:
                    return "Images/WebGraphics/acking.png";
                default:
                    return "Images/WebGraphics/ack_no.gif";
            }
        }

        /// <summary>
        /// Adds a second line saying a higher role is needed when Rank is below 1 and the alarm
        /// still has an ack state other than Acked or NA.
        /// </summary>
        public string ackTTipCreate(string alarmIdString)
        {
            TordavexAckState ackState = getAckStateForAlarmId(alarmIdString);
            string retString = Utils.GetDescription(ackState);
            if ((Rank < 1) && (ackState != TordavexAckState.Acked) && (ackState != TordavexAckState.NA))
            {
                retString += Environment.NewLine + "A login with a higher group role is required";
            }
            return retString;
        }

        /// <summary>
        /// Ack is offered only for NeedAck, PartialAck and AckError.
        /// </summary>
        public bool ackEnable(string alarmIdString)
        {
            TordavexAckState ackState = getAckStateForAlarmId(alarmIdString);
            return ((ackState == TordavexAckState.NeedAck) || (TordavexAckState.PartialAck == ackState) || (TordavexAckState.AckError == ackState));
        }

        protected void btnCloseDetails_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            // Clearing both ids makes refreshData show the status label instead of the detail and
            // history panels.
            Session["AVHistoryAlarmId"] = null;
            Session["AVDetailAlarmId"] = null;
            refreshData();
        }

        protected void btnViewAlarmReport_Click(object sender, EventArgs e)  
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            Response.Redirect("RptAlarm.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
        }

        protected void btnCloseHistory_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            pHistory.Visible = false;
            // Only history is closed; the detail id stays, so the detail panel remains open.
            Session["AVHistoryAlarmId"] = null;
            refreshData();
        }

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            refreshData();
        }

        /// <summary>
        /// A value of "0" turns auto refresh off; any other value is seconds, e.g. "30" gives a
        /// 30000 ms interval. Turning refresh on jumps the main grid back to its first page.
        /// </summary>
        protected void ddlRefresh_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            if (ddlRefresh.SelectedValue == "0")
            {
                Timer1.Enabled = false;
            }
            else
            {
                Timer1.Enabled = true;
                Timer1.Interval = Convert.ToInt32(ddlRefresh.SelectedValue) * 1000;
                if (GridView1.PageIndex != 0)
                {
                    GridView1.PageIndex = 0;
                }
            }
            
            // Only a choice made by the user is saved to Session. Changes made by code clear the
            // flag here instead.
            if (!manualTimerChange)
            {
                Session["alarmTimer"] = ddlRefresh.SelectedIndex;
            }
            else
            {
                manualTimerChange = false;
            }
        }

        /// <summary>
        /// Colours each data row by its ack and event state, and hides columns 1 and 2 on every row
        /// except the pager.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Pager)
                return;

            //change row color based on alarm state
            if (e.Row.Cells[1].Text != "State")
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    DataRow row = ((DataRowView)e.Row.DataItem).Row;

                    if (row != null)
                    {
                        AlarmViewerDataSet.AlarmQuickViewRow tempRow = (AlarmViewerDataSet.AlarmQuickViewRow)row;
                        // NotificationType 1 is passed to the colour helper as the row having an
                        // ack-type notification.
                        bool bHasAckAlarm = tempRow.NotificationType == 1;
                        var ackstate = getAckStateForAlarmId(tempRow.ID.ToString());
                        BACstac_Event_State flagState = (BACstac_Event_State)tempRow.ToState;
                        // Any ToState other than EVENT_STATE_NORMAL counts as abnormal for
                        // colouring.
                        TordavexEventState warningState = flagState == BACstac_Event_State.EVENT_STATE_NORMAL ? TordavexEventState.Normal : TordavexEventState.Abnormal;

                        Color backgroundColor = default(Color);
                        Color foreColor = default(Color);
                        TordavexAlarmColor.GetBackgroundColorMuted(tempRow.AckRequired, ackstate, warningState , false, bHasAckAlarm, ref backgroundColor, ref foreColor);

                        e.Row.BackColor = backgroundColor;
                        // The background comes from the colour helper; the text colour is set to
                        // black.
                        e.Row.ForeColor = Color.Black; 
                    }
                }
            }
            e.Row.Cells[1].Visible = false ; // Expand - column 0 ; state.
            e.Row.Cells[2].Visible = false ; // Collapse - column 0 ; state.
        }
 
        protected void btnAlarmReportView_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Saves the new history page in Session, so Page_Load restores it on later postbacks
        /// before GridView2 is bound again.
        /// </summary>
        protected void GridView2_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            GridView2.PageIndex = e.NewPageIndex;
            Session["AlarmHistoryPage"] = e.NewPageIndex.ToString(); 
            refreshData();
        }

        /// <summary>
        /// Auto refresh runs only on the first page. Page 0 restores the saved timer index, or
        /// index 3 when none is saved. Other pages select the first refresh entry. The flag keeps
        /// either change from being saved as the user's choice.
        /// </summary>
        protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            refreshData();

            //Reset so timer will automatically refresh on 1st page, stay off on any others
            try
            {
                manualTimerChange = true;
                if (GridView1.PageIndex == 0)
                {
                    if (Session["alarmTimer"] != null)
                    {
                        ddlRefresh.SelectedIndex = Convert.ToInt32(Session["alarmTimer"].ToString());
                    }
                    else
                    {
                        ddlRefresh.SelectedIndex = 3;
                    }
                    ddlRefresh_SelectedIndexChanged(ddlRefresh, new EventArgs());
                    manualTimerChange = false;
                }
                else
                {
                    ddlRefresh.SelectedIndex = 0;
                    ddlRefresh_SelectedIndexChanged(ddlRefresh, new EventArgs());
                }
            }
            finally
            {
                // The finally resets the flag even if the handler call throws, and updates
                // UpdatePanel3, which holds the refresh controls.
                manualTimerChange = false;
                UpdatePanel3.Update();
            }
        }

        protected void Timer1_Tick(object sender, EventArgs e)
        {
            // Picks up an interval change on each tick, or stops the timer once the list shows
            // "0".
            if (ddlRefresh.SelectedValue == "0")
            {
                Timer1.Enabled = false;
            }
            else
            {
                Timer1.Interval = Convert.ToInt32(ddlRefresh.SelectedValue) * 1000;
            }
            // Sets the client variable timerTick on the next client load only; the function
            // removes itself after running once.
            string sScript = "function f(){timerTick=true; Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
            ScriptManager.RegisterStartupScript(
                Page,
                Page.GetType(),
                "key", sScript, true);

            refreshData();
        }


        /// <summary>
        /// Archives history up to the checked cut-off. The pressed id is snapped to the first
        /// history row with an id at or below it, e.g. pressed 45 among rows 50, 42 and 30 becomes
        /// 42. Only that one id is sent to archiveAlarms.
        /// </summary>
        protected void btnArchiveHist_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();

            List<int> alarmIDs = new List<int>();

            int pressedAlarmId = 0;
            if (hdnHistorySelectedAlarmId != null && int.TryParse(hdnHistorySelectedAlarmId.Value, out pressedAlarmId))
            {
                int alarmId = -1;
                if (Session["AVHistoryAlarmId"] != null && !String.IsNullOrWhiteSpace(Session["AVHistoryAlarmId"].ToString())) 
                {
                    if (int.TryParse(Session["AVHistoryAlarmId"].ToString(), out alarmId))
                    {
                        _alarmHistoryDetailsDataTable.Clear();
                        string errMsg = string.Empty;
                        // If the history cannot be reloaded, the handler returns without archiving
                        // or refreshing.
                        if (!_dal.GetAlarmHistory(alarmId, ref _alarmHistoryDetailsDataTable, ref errMsg))
                        {
                            _alarmHistoryDetailsDataTable = new AlarmViewerDataSet.AlarmQuickViewDataTable();
                            return;
                        }

                        int rowindex;
                        bool found = false;
                        AlarmViewerDataSet.AlarmQuickViewRow r;
                        for (rowindex = 0; rowindex < _alarmHistoryDetailsDataTable.Rows.Count; rowindex++)
                        {
                            r = _alarmHistoryDetailsDataTable.Rows[rowindex] as AlarmViewerDataSet.AlarmQuickViewRow;
                            if (r.ID <= pressedAlarmId)
                            {
                                pressedAlarmId = r.ID;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            alarmIDs.Add(pressedAlarmId);
                        }
                    }
                }
                // The history selection is always cleared once it has been read.
                hdnHistorySelectedAlarmId.Value = String.Empty;
                UpdatePanel1.Update();
            }

            int historicalAlarmId;
            // Follow-up state changes happen only after a successful archive while history is
            // open.
            if (alarmIDs.Count > 0 && archiveAlarms(alarmIDs) && Session["AVHistoryAlarmId"] != null && 
                !String.IsNullOrWhiteSpace(Session["AVHistoryAlarmId"].ToString()) && int.TryParse(Session["AVHistoryAlarmId"].ToString(), out historicalAlarmId))
            {
                // All done if the current alarmID is no longer in the history list.
                if (historicalAlarmId == pressedAlarmId)
                {
                    // clear all session vars.
                    Session["AVHistoryAlarmId"] = null;
                    hdnHistorySelectedAlarmId.Value = String.Empty;
                    Session["AVDetailAlarmId"] = null;
                }
                else
                {
                    int detailedAlarmId;
                    // Otherwise, if the detailed alarm was at or below the cut-off, the detail
                    // view moves to the alarm whose history is open.
                    if (Session["AVDetailAlarmId"] != null && !String.IsNullOrWhiteSpace(Session["AVDetailAlarmId"].ToString()) &&
                                    int.TryParse(Session["AVDetailAlarmId"].ToString(), out detailedAlarmId) && detailedAlarmId <= pressedAlarmId )
                    {
                        // change the current alarm in detail to the last archived alarm.
                        Session["AVDetailAlarmId"] = historicalAlarmId;
                    }
                }
            }

            refreshData();
        }

        /// <summary>
        /// Archives the ids checked in the main grid; Session holds them because getSelectedAlarms
        /// ran in Page_Load. The selection is cleared whether or not the archive works.
        /// </summary>
        protected void btnArchiveQuick_Click(object sender, EventArgs e)
        {
            List<int> alarmIDs = new List<int>();

            if (Session["SelectedViewerAlarms"] != null)
            {
                alarmIDs = Session["SelectedViewerAlarms"] as List<int>;
                Session["SelectedViewerAlarms"] = null;
            }

            int historicalAlarmId;

            // If the alarm whose history is open was among those archived, both the history and
            // detail panels close.
            if (alarmIDs.Count > 0 && archiveAlarms(alarmIDs) && Session["AVHistoryAlarmId"] != null && 
                !String.IsNullOrWhiteSpace(Session["AVHistoryAlarmId"].ToString()) && int.TryParse(Session["AVHistoryAlarmId"].ToString(), out historicalAlarmId) 
                && alarmIDs.Contains(historicalAlarmId))
            {
                // if we manually checkboxed/selected alarms already in history and we archived them too,
                // then we need to clear the history. - we checked it all.  -  if history exists, it should be archived.
                Session["AVHistoryAlarmId"] = null;
                hdnHistorySelectedAlarmId.Value = String.Empty;
                Session["AVDetailAlarmId"] = null;
            }
            
            refreshData();
        }

        /// <summary>
        /// Opens details for an alarm from the main list. It closes any history, resets the history
        /// page to 0 and clears the history cut-off.
        /// </summary>
        protected void lbAlarmDetail_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            int alarmID;
            if (Int32.TryParse(e.CommandArgument.ToString(), out alarmID))
            {
                Session["AlarmHistoryPage"] = "0";
                Session["AVHistoryAlarmId"] = null;
                hdnHistorySelectedAlarmId.Value = String.Empty;
                Session["AVDetailAlarmId"] = alarmID;
                refreshData();
            }
        }

        /// <summary>
        /// Shows a history row in the detail panel while keeping the history list open, saving the
        /// current history page so it is restored after the rebind.
        /// </summary>
        protected void lbAlarmHistoryDetail_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            int alarmID;
            if (Int32.TryParse(e.CommandArgument.ToString(), out alarmID))
            {
                Session["AlarmHistoryPage"] = GridView2.PageIndex.ToString();
                Session["AVDetailAlarmId"] = alarmID;
                refreshData();
            }
        }

        /// <summary>
        /// Opens history for the alarm currently in the detail panel; it does nothing when no
        /// detail id is set.
        /// </summary>
        protected void lbAlarmHistoryList_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            int alarmID;
            if (Session["AVDetailAlarmId"] != null && !String.IsNullOrWhiteSpace(Session["AVDetailAlarmId"].ToString()) &&
                Int32.TryParse(Session["AVDetailAlarmId"].ToString(), out alarmID))
            {
                hdnHistorySelectedAlarmId.Value = String.Empty;
                Session["AVHistoryAlarmId"] = alarmID;
                refreshData();
            }
        }

        /// <summary>
        /// Users with Rank below 1 are redirected with a denial message that carries the filter
        /// query when there is one. Others ack the alarm if it requires an ack without an ack
        /// error, and dismiss it in every other case.
        /// </summary>
        protected void AckDismiss_Command(object sender, CommandEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            int alarmId;
            if (Int32.TryParse(e.CommandArgument.ToString(), out alarmId))
            {
                if (Rank < 1)
                {
                    string url = String.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=AlarmViewer.aspx",
                           "Permission denied.  A login with a higher group role is required to ack/dismiss an alarm.");

                    if (Session["AlarmsUrl"] != null)
                    {
                        url += String.Format(CultureInfo.InvariantCulture, "&query={0}", Convert.ToBase64String(Encoding.ASCII.GetBytes(Session["AlarmsUrl"].ToString().Split('?').ElementAtOrDefault(1) ?? string.Empty)));
                    }

                    Response.Redirect(url, false);
                    Context.ApplicationInstance.CompleteRequest();
                    return;
                }

                // The table is empty in a new request, so it must be loaded before the row lookup
                // below.
                refreshData();
                DataRow[] found = _alarmDataTable.Select("ID = " + alarmId);
                if (found != null && found.Length > 0)
                {
                    AlarmViewerDataSet.AlarmQuickViewRow row = (AlarmViewerDataSet.AlarmQuickViewRow)found[0];
                    if ((row.AckRequired == true) && (row.AckError == false))
                    {
                        ackAlarm(alarmId);
                        // hack to speed up alarm updates for drop case - some service logic issues
                        // seem to prevent a rapid update locally
                        Timer1.Enabled = true;
                        // After an ack, the timer is turned on at 3000 ms whatever ddlRefresh
                        // holds, until the next tick or dropdown change sets it again.
                        Timer1.Interval = 3000;
                    }
                    else
                    {
                        dismissAlarm(alarmId);

                    }
                }
            }
        }

        /// <summary>
        /// Alarm list for this request. It is filled by refreshData and read by the ack-state
        /// helpers, isAllAlarmsSelected and AckDismiss_Command.
        /// </summary>
        private NortaZo.TC.DAL.AlarmViewerDataSet.AlarmQuickViewDataTable _alarmDataTable = 
            new NortaZo.TC.DAL.AlarmViewerDataSet.AlarmQuickViewDataTable();

        /// <summary>
        /// History rows for the open history alarm. A failed load replaces it with a new empty
        /// table, and it is passed by ref to GetAlarmHistory.
        /// </summary>
        private NortaZo.TC.DAL.AlarmViewerDataSet.AlarmQuickViewDataTable _alarmHistoryDetailsDataTable = 
            new NortaZo.TC.DAL.AlarmViewerDataSet.AlarmQuickViewDataTable();
    }
}
