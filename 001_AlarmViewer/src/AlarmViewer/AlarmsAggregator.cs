using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using NortaZo.TC.Globals;
using NortaZo.TC.DAL;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using NortaZo.TC.DesignStudioGlobals;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC
{
    public class AlarmsAggregator
    {
        private const string COMPONENT_NAME = "Alarms Aggregator";

        private ITcData _dal;

        private ITordavexServiceManager _serviceManager; 

        private List<Event> _incomingEvents = new List<Event>();

        /// <summary>Lock for _incomingEvents</summary>
        private object _incomingEventSync = new object();

        /// <summary>Lock for _serviceClients</summary>
        private readonly static object _servicesLock = new object();

        /// <summary>
        /// Lock for _currentNotificationsTable and _allAlarmsTable
        /// </summary>
        private readonly static object _dataLock = new object();

        /// <summary>
        /// Singleton instance of the Alarms Aggregator
        /// 
        /// Thread safe instantiation is lazy on first use of the "Instance" property
        /// </summary>
        private readonly static Lazy<AlarmsAggregator> _instance = new Lazy<AlarmsAggregator>(() => { return new AlarmsAggregator(); });

        /// <summary>
        /// Notifications data; implemented as static to make it easier to bind
        /// to controls in the designer... prevents them from having instances
        /// if the Alarms Aggregator before instantiation occurs
        /// </summary>
        private static AlarmViewerDataSet.AlarmQuickViewDataTable _currentNotificationsTable = new AlarmViewerDataSet.AlarmQuickViewDataTable();

        /// <summary>
        /// All alarms data; implemented as static to make it easier to bind to
        /// controls in the designer... prevents them from having instances if
        /// the Alarms Aggregator before instantiation occurs
        /// </summary>
        private static AlarmViewerDataSet.AlarmQuickViewDataTable _allAlarmsTable = new AlarmViewerDataSet.AlarmQuickViewDataTable();

        private AutoResetEvent _semaEvent = new AutoResetEvent(false);

        private LightweightProgressBarDialog _progressDialog;

        /// <summary>
        /// Keep track of the background worker that checks our list of events...
        /// </summary>
        private BackgroundWorker _eventProcessor;

        /// <summary>
        /// Event that fires to notify listeners that all alarms data table has
        /// been refreshed from the database
        /// </summary>
        public event EventHandler<AllAlarmsDataRefreshedEventArgs> AllAlarmsDataRefreshed;

        /// <summary>
        /// Event that fires to notify listeners that the current active notifications
        /// data has changed (due to a newly received alarm, an acknowledged alarm, or
        /// an archived alarm)
        /// </summary>
        public event EventHandler<AllActiveAlarmsDataEventArgs> CurrentNotificationsDataChanged;

        /// <summary>
        /// Event that fires to notify listeners that the count of active alarms 
        /// has changed
        /// </summary>
        public event EventHandler<ActiveAlarmsCountChangedEventArgs> ActiveAlarmsCountChanged;

        /// <summary>
        /// Static instance of Alarms Aggregator; all clients of Alarms Aggregator will
        /// interface through the "Instance" singleton.
        /// </summary>
        public static AlarmsAggregator Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// The set of all "Active" alarms; that is all alarms that are not explicitly
        /// indicated as having been acknowledged (and thus no longer active).
        /// Ordered by date descending.
        /// </summary>
        public static AlarmViewerDataSet.AlarmQuickViewDataTable CurrentNotificationsTable
        {
            get
            {
                lock (_dataLock)
                {
                    return _currentNotificationsTable.Copy() as AlarmViewerDataSet.AlarmQuickViewDataTable;
                }
            }
        }

        /// <summary>
        /// The set of all alarms and their current state (e.g. In Alarm, NormalynAckRequired, Normal, etc).
        /// Ordered by date descending.
        /// </summary>
        public AlarmViewerDataSet.AlarmQuickViewDataTable AllAlarmsTable
        {
            get
            {
                lock (_dataLock)
                {
                    return _allAlarmsTable.Copy() as AlarmViewerDataSet.AlarmQuickViewDataTable;
                }
            }
        }

        /// <summary>
        /// Returns the current count of alarms that need to be acknowledged
        /// </summary>
        public static int ActiveAlarmCount
        {
            get { return _activeAlarmCount; }
        }

        private static int _activeAlarmCount = 0;

        private static Dictionary<int, IKMCServiceClient> _serviceClients = new Dictionary<int, IKMCServiceClient>();

        /// <summary>
        /// Private constructor
        /// </summary>
        private AlarmsAggregator()
        {
        }

        /// <summary>
        /// Called from outside the singleton instance to open connections to the
        /// various notification services, as well as to update the alarms based upon changes
        /// or records selected from the database.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public Boolean OpenSite(ITcData dal, ITordavexServiceManager serviceManager, out String errorMessage)
        {
            List<ServiceInfo> servicesInfoList = null;

            errorMessage = String.Empty;

            try
            {
                // if we get requested to open a site but we already
                // have the site opened then lets close the open
                // stuff first and re-open the new site
                if (CloseSite(out errorMessage) == false)
                {
                    return false;
                }

                lock (_servicesLock)
                {
                    _dal = dal;

                    _serviceManager = serviceManager;

                    _serviceManager.ServiceAdded += new ServiceAddedEventHandler(serviceManagerServiceAdded);

                    _serviceManager.ServiceRemoved += new ServiceRemovedEventHandler(serviceManagerServiceRemoved);

                    // first get the list of all services running on the site, we'll
                    // need to find the ones that can give us the alarms we're
                    // interested in
                    if (_serviceManager.GetServiceInfoList(ref servicesInfoList, ref errorMessage) == false)
                    {
                        return false;
                    }

                    subscribeForEvents(servicesInfoList, out errorMessage);
                }

                if (readLatestAlarmsData() == false)
                {
                    errorMessage = "Failed to read the alarms from the database.";
                    return false;
                }

                // fire up the event processor...
                startEventProcessor();

                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.ToString();
                return false;
            }
        }

        public Boolean CloseSite(out String errorMessage)
        {
            errorMessage = String.Empty;

            try
            {
                if (_serviceManager != null)
                {
                    _serviceManager.ServiceAdded -= new ServiceAddedEventHandler(serviceManagerServiceAdded);

                    _serviceManager.ServiceRemoved -= new ServiceRemovedEventHandler(serviceManagerServiceRemoved);

                    lock (_servicesLock)
                    {
                        foreach (KeyValuePair<int, IKMCServiceClient> client in _serviceClients)
                        {
                            client.Value.UnSubscribeForEvent(client.Key, null, new ClientEventDelegate(queueEvent));
                        }
                        _serviceClients.Clear();
                    }

                    if (_eventProcessor != null)
                    {
                        _eventProcessor.CancelAsync();
                        _eventProcessor = null;
                    }

                    lock (_incomingEventSync)
                    {
                        _incomingEvents.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.ToString();
                return false;
            }

            return true;
        }

        public Boolean AcknowledgeAlarm(int alarmId, out String errorMessage)
        {
            return AcknowledgeAlarms(new List<Int32> { alarmId }, out errorMessage);
        }

        public Boolean AcknowledgeAlarms(List<Int32> alarmIds, out String errorMessage)
        {
            try
            {
                lock (_servicesLock)
                {
                    IKMCServiceClient serviceClient = (from x in _serviceClients.Values
                                                       where x.ServiceType == TORDAVEXServiceType.NOTIFICATION
                                                       select x).FirstOrDefault();

                    if (serviceClient == null)
                    {
                        errorMessage = "Failed to acknowledge the alarms.  Notification Service not found.";
                        return false;
                    }

                    if (serviceClient.SendRequest(new TORDAVEXRequestAckAlarms(serviceClient.ServiceID, alarmIds, SecurityUser.CurrentUser.UserName),
                                                  new ClientResponseDelegate(ackAlarmResponseHandler)) == false)
                    {
                        errorMessage = "Failed to send acknowledge alarm request.";
                        return false;
                    }
                }

                errorMessage = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.ToString();
                return false;
            }
        }

        public Boolean DismissAlarm(int alarmId, out String errorMessage)
        {
            return DismissAlarms(new HashSet<Int32> { alarmId }, out errorMessage);
        }

        public Boolean DismissAlarms(HashSet<Int32> alarmIds, out String errorMessage)
        {
            String _errorMessage = String.Empty;
            lock (_servicesLock)
            {
                IKMCServiceClient serviceClient = (from x in _serviceClients.Values
                                                   where x.ServiceType == TORDAVEXServiceType.NOTIFICATION
                                                   select x).FirstOrDefault();

                if (serviceClient == null)
                {
                    errorMessage = "Failed to dismiss the alarms.  Notification Service not found.";
                    return false;
                }

                foreach (int i in alarmIds)
                {
                    TordavexRequestDismissAlarm request = new TordavexRequestDismissAlarm(serviceClient.ServiceID, i, DateTime.Now,
                                                                                          SecurityUser.CurrentUser.UserName);
                    if (serviceClient.SendRequest(request,
                                                  new ClientResponseDelegate(dismissAlarmsResponseHandler)) == false)
                    {
                        _errorMessage = "Failed to send dismiss alarm request for one or more alarms.";
                    }
                }
            }

            errorMessage = _errorMessage;
            return String.IsNullOrEmpty(_errorMessage);
        }

        /// <summary>
        /// Archives an alarm
        /// </summary>
        /// <param name="alarmID">alarm to archive</param>
        /// <returns>True if succcessful, false on failure.</returns>
        public Boolean ArchiveAlarm(int alarmID)
        {
            return archiveAlarm(new List<int> { alarmID });
        }

        /// <summary>
        /// Archives a set of alarms
        /// </summary>
        /// <param name="alarmIDs">alarms to archive</param>
        /// <returns>True if successful, false on failure.</returns>
        public Boolean ArchiveAlarm(List<int> alarmIDs)
        {
            return archiveAlarm(alarmIDs);
        }

        /// <summary>
        /// Refreshes the alarms aggregator's all alarms set of data from the database
        /// </summary>
        public void RefreshAllAlarms()
        {
            queueEvent(new EventRefreshFromDataSource());
        }

        #region Private

        private Boolean archiveAlarm(List<int> alarmIDs)
        {
            lock (_servicesLock)
            {
                IKMCServiceClient serviceClient = (from x in _serviceClients.Values
                                                   where x.ServiceType == TORDAVEXServiceType.NOTIFICATION
                                                   select x).FirstOrDefault();
                if (serviceClient != null)
                {
                    try
                    {
                        // create the progress dialog immediately before the request
                        LightweightProgressBarDialog progressDialog = _progressDialog = new LightweightProgressBarDialog("Archiving alarm(s), please wait...");

                        TORDAVEXRequestArchiveAlarmsToXml request = new TORDAVEXRequestArchiveAlarmsToXml(serviceClient.ServiceID, alarmIDs);

                        if (serviceClient.SendRequest(request, new ClientResponseDelegate(alarmArchiveResponseHandler)) == false)
                        {
                            OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG, "Failed to send alarm archive request", COMPONENT_NAME);
                            return false;
                        }

                        // request initiated, show modal progress-bar/dialog here...
                        progressDialog.ShowDialog();
                    }
                    finally
                    {
                        // dispose of the progress dialog immediately after the call returns...
                        // ensure the thread exits
                        Interlocked.Exchange(ref _progressDialog, null)?.Finish();
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private void dismissAlarmsResponseHandler(Response response)
        {
            if (response is TORDAVEXResponseSuccess)
            {
            }
            else
            {
                OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG,
                              "Failed to dismiss alarm(s) - " + response.ToString(),
                              COMPONENT_NAME);
            }
        }

        private void ackBACnetAlarmResponseHandler(Response response)
        {
            if (response is BACResponseAcknowledgeAlarm)
            {
            }
            else
            {
                OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG,
                              "Failed to ack BACnet alarm(s) - " + response.ToString(),
                              COMPONENT_NAME);
            }
        }

        private void ackKmdAlarmResponseHandler(Response response)
        {
            if (response is KMDResponseWriteObject)
            {
            }
            else
            {
                OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG,
                              "Failed to ack KMD alarm(s) - " + response.ToString(),
                              COMPONENT_NAME);
            }
        }

        private void ackAlarmResponseHandler(Response response)
        {
            if (response is TORDAVEXErrorResponse)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG, response.ToString(), COMPONENT_NAME);
            }

            return;
        }

        private void alarmArchiveResponseHandler(Response response)
        {
            if (response is TORDAVEXResponseSuccess)
            {
            }
            else
            {
                OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG,
                              "Failed to archive alarm(s) - " + response.ToString() +
                                            Environment.NewLine + 
                                            "The alarm(s) could have been archived already and the UI hasn't had a chance to update.",
                              COMPONENT_NAME);
            }

            // if the progress dialog has not been closed force it closed now
            // this can happen if the Notification Service doesn't send the 
            // EventAlarmArchive to us...
            // ensure the thread exits
            Interlocked.Exchange(ref _progressDialog, null)?.Finish();

            return;
        }

        private class EventRefreshFromDataSource : Event
        {
            public EventRefreshFromDataSource()
                : base()
            {
            }
        }

        /// <summary>
        /// Starts the background thread that monitors and processes events pushed by the Notification Service
        /// </summary>
        private void startEventProcessor()
        {
            if (_eventProcessor == null)
            {
                _eventProcessor = new BackgroundWorker();

                _eventProcessor.DoWork += new DoWorkEventHandler(eventProcessorDoWork);

                _eventProcessor.WorkerReportsProgress = false;
                _eventProcessor.WorkerSupportsCancellation = true;

                _eventProcessor.RunWorkerAsync();
            }
        }

        private void subscribeForEvents(List<ServiceInfo> servicesInfoList, out string errorMessage)
        {
            errorMessage = String.Empty;

            List<int> notificationServiceIds = (from x in servicesInfoList where x.ServiceType == TORDAVEXServiceType.NOTIFICATION select x.ServiceId).ToList();

            IKMCServiceClient serviceClient = null;

            foreach (int serviceId in notificationServiceIds)
            {
                if (_serviceManager.GetServiceClient(serviceId, ref serviceClient, ref errorMessage) == false)
                {
                    OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG, errorMessage, COMPONENT_NAME);
                    continue;
                }
                else
                {
                    _serviceClients.Add(serviceId, serviceClient);
                    subscribeForEvents(serviceClient);
                }
            }
        }

        private void subscribeForEvents(IKMCServiceClient serviceClient)
        {
            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TORDAVEXEventNewAlarmReceived), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for New Alarm event", COMPONENT_NAME);
            }

            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TORDAVEXEventNewAlarmsReceived), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for New Alarms event", COMPONENT_NAME);
            }

            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TORDAVEXEventAlarmArchivedToXML), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for Alarm Archive Event", COMPONENT_NAME);
            }

            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TORDAVEXEventAlarmAcknowledged), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for Alarm Ack", COMPONENT_NAME);
            }

            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TORDAVEXRequestAckAlarms), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for Alarm Acknowledgements", COMPONENT_NAME);
            }

            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TordavexRequestDismissAlarm), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for Alarm Acknowledgements", COMPONENT_NAME);
            }

            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TORDAVEXEventAcknowledgeAlarmError), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for Alarm Ack Error", COMPONENT_NAME);
            }

            if (serviceClient.SubscribeForEvent(serviceClient.ServiceID, typeof(TordavexEventAlarmDismissed), new ClientEventDelegate(queueEvent)) == false)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.WARNING_MSG, "Failed to subscribe for Alarm(s) Dismissed event", COMPONENT_NAME);
            }
        }

        private void serviceManagerServiceAdded(object sender, ServiceAddedEventArgs e)
        {
            if (e.ServiceType == TORDAVEXServiceType.NOTIFICATION)
            {
                // We are handling a new notification service, they can change while running so we need to be aware of this
                // and setup our service client for the new service and subscribe for its events.

                lock (_servicesLock)
                {
                    if (_serviceClients.ContainsKey(e.ServiceId) == false)
                    {
                        string errorMessage = String.Empty;

                        IKMCServiceClient serviceClient = null;

                        if (_serviceManager.GetServiceClient(e.ServiceId, ref serviceClient, ref errorMessage) == false)
                        {
                            OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG, errorMessage, COMPONENT_NAME);
                            return;
                        }

                        _serviceClients.Add(e.ServiceId, serviceClient);

                        subscribeForEvents(serviceClient);
                    }
                }
            }
        }

        private void serviceManagerServiceRemoved(object sender, ServiceRemovedEventArgs e)
        {
            IKMCServiceClient serviceClient;

            lock (_servicesLock)
            {
                if (_serviceClients.TryGetValue(e.ServiceId, out serviceClient) == true)
                {
                    // Take this client off out events first, we don't want to potentially process problems from this guy..
                    serviceClient.UnSubscribeForEvent(e.ServiceId, null, new ClientEventDelegate(queueEvent));

                    _serviceClients.Remove(e.ServiceId);
                }
            }
        }

        /// <summary>
        /// Queues events pushed/pulled from the Notification Service
        /// so we can process them later. 
        /// </summary>
        /// <param name="eventObject"></param>
        private void queueEvent(Event eventObject)
        {
            try
            {
                lock (_incomingEventSync)
                {
                    _incomingEvents.Add(eventObject);

                    _semaEvent.Set();
                }
            }
            catch (Exception e)
            {
                OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG, e.ToString(), COMPONENT_NAME);
            }
        }

        /// <summary>
        /// Event processing loop
        /// Events are refreshed from the database as would occur when a new
        /// alarm comes in or when an alarm is acknowledged.  After reloading
        /// from the database, events are raised to notify listeners interested
        /// in these events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void eventProcessorDoWork(object sender, DoWorkEventArgs e)
        {
            bool eventsReady = false;

            List<Event> processingEvents = new List<Event>();

            while (((BackgroundWorker)sender).CancellationPending == false)
            {
                try
                {
                    processingEvents.Clear();

                    // Grab all the events of the same type out of the list
                    // to process, as long as we find the same type parse
                    // them all off.
                    // Special Case... if we find a new alarm event or 
                    // modified alarm event, parse all of them off
                    // as we'll want to reload all alarms (saves us 3 trips to db)
                    lock (_incomingEventSync)
                    {
                        if (_incomingEvents.Count > 0)
                        {
                            processingEvents.Add(_incomingEvents[0]);

                            _incomingEvents.RemoveAt(0);

                            while (_incomingEvents.Count > 0)
                            {
                                if (_incomingEvents[0] is TORDAVEXEventNewAlarmReceived ||
                                    _incomingEvents[0] is TORDAVEXEventNewAlarmsReceived ||
                                    _incomingEvents[0] is TORDAVEXEventAlarmAcknowledged||
                                    _incomingEvents[0] is TordavexEventAlarmDismissed ||
                                    _incomingEvents[0] is TORDAVEXEventAcknowledgeAlarmError ||
                                    _incomingEvents[0] is TORDAVEXEventAlarmArchivedToXML ||
                                    _incomingEvents[0] is EventRefreshFromDataSource ||
                                    _incomingEvents[0] is TORDAVEXRequestAckAlarms ||
                                    _incomingEvents[0] is TordavexRequestDismissAlarm)
                                {
                                    processingEvents.Add(_incomingEvents[0]);
                                    _incomingEvents.RemoveAt(0);
                                }
                                else if (_incomingEvents[0].GetType() == processingEvents[0].GetType())
                                {
                                    processingEvents.Add(_incomingEvents[0]);
                                    _incomingEvents.RemoveAt(0);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (processingEvents.Count() > 0)
                    {
                        // right now we only process new alarm/alarms received
                        // and alarm archived events... so we have to first see
                        // if we have any of those events... otherwise we don't 
                        // do anything

                        // I don't believe we need to "recreate" the specific event we received
                        // here, all we care are the EventsTypes we received, we don't actually
                        // look at the events (there's probably a better way to determine what
                        // events we need to refresh for because an acknowledged event presumably
                        // doesn't give us enough information to just simply remove the alarm from
                        // our list but will just invalidate the record and force us to refresh from
                        // the DB.

                        // according to whats above we'll say that these events can occur
                        // new alarm received
                        // new alarms received
                        // acknowledged alarm
                        // dismissed alarm
                        // archived alarm

                        if (processingEvents[0] is TORDAVEXEventNewAlarmReceived ||
                            processingEvents[0] is TORDAVEXEventNewAlarmsReceived ||
                            processingEvents[0] is TORDAVEXEventAlarmAcknowledged ||
                            processingEvents[0] is TordavexEventAlarmDismissed ||
                            processingEvents[0] is TORDAVEXEventAcknowledgeAlarmError ||
                            processingEvents[0] is TORDAVEXEventAlarmArchivedToXML ||
                            processingEvents[0] is EventRefreshFromDataSource ||
                            processingEvents[0] is TORDAVEXRequestAckAlarms ||
                            processingEvents[0] is TordavexRequestDismissAlarm)
                        {
                            readLatestAlarmsData();
                        }

                        foreach (Event _event in processingEvents)
                        {
                            if (_event is TORDAVEXEventAcknowledgeAlarmError)
                            {
                                OutputWindow.addMessage(OutputWindow._OutputType.ERROR_MSG, _event.ToString(), "Notification Service");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    TCLogger.Write(ex.ToString(), "Error", 1, 1, TraceEventType.Error, MethodBase.GetCurrentMethod().Name, null);
                }
                finally
                {
                    // Check the list size, if we have events waiting lets not sleep just yet, 
                    // but if we are out of events to process lets chill out for a moment 
                    // before trying to get them again.
                    lock (_incomingEventSync)
                    {
                        eventsReady = _incomingEvents.Count > 0;
                    }
                    if (!eventsReady)
                    {
                        Thread.Sleep(900);
                        _semaEvent.WaitOne(500, false);
                    }
                }
            }
        }

        /// <summary>
        /// Called to completely refresh the available alarms from the database... note that
        /// this also notifies any listeners of this class of the event of new data...
        /// </summary>
        /// <returns></returns>
        private Boolean readLatestAlarmsData()
        {
            AlarmViewerDataSet.AlarmQuickViewDataTable allAlarmsQuickViewDataTable = new AlarmViewerDataSet.AlarmQuickViewDataTable();
            Int32 alarmCount = 0;
            AlarmViewerDataSet.AlarmQuickViewDataTable currentAlarmTable;
            AlarmViewerDataSet.AlarmQuickViewRow alarmQuickViewRow;

            if (_dal.GetLatestAlarmsExcludeByUserGroup(allAlarmsQuickViewDataTable, SecurityUser.CurrentUser.UserID, 1000) == true)
            {
                lock (_dataLock)
                {
                    _allAlarmsTable = allAlarmsQuickViewDataTable;

                    // not using DS.Copy here because I don't want the DataTable part of the 
                    // DataSet copied...
                    if (AllAlarmsDataRefreshed != null)
                    {
                        AllAlarmsDataRefreshed(this, new AllAlarmsDataRefreshedEventArgs(_allAlarmsTable.Copy() as AlarmViewerDataSet.AlarmQuickViewDataTable));
                    }

                    // rather than iterating through the entire active alarms
                    // data list to see if we've got records that need to be
                    // removed, lets just build a new list from the data we've
                    // got... this will clear us of any alarms that we no longer
                    // want to see, but will also pickup any new alarms we may
                    // want to see as well...

                    alarmCount = 0;

                    currentAlarmTable = new AlarmViewerDataSet.AlarmQuickViewDataTable();

                    foreach (AlarmViewerDataSet.AlarmQuickViewRow row in _allAlarmsTable.Rows)
                    {
                        // a row lacking an ack time where one may be required
                        // is considered to be a "current" alarm... we'll count
                        // the number of these so we know how many notifications
                        // queue should be active...
                        
                        // note that we use exclusivity, that is if we discover that an
                        // alarm needs to be acknowledged, other rows cannot strip this alarm
                        // out of the present notifications just because it's been acknowledged
                        // by one of the acknowledged flags...  Excluding like this ensures
                        // that during periods of alarm shedding (where any acknowledging
                        // of alarms should lead us right back to the list to insert
                        // it back into our present notifications queue) will never have to 
                        // wait for an alarm that's shed and acknowledged... and never see
                        // a blank session with no actual current/present alarms

                        if ((row.AckTimeUser <= Constants.MIN_DATETIME && row.AckTimeDevice <= Constants.MIN_DATETIME)
                            || (row.AckError == true && row.AckTimeUser <= Constants.MIN_DATETIME))
                        {
                            alarmQuickViewRow = currentAlarmTable.NewAlarmQuickViewRow();
                            alarmQuickViewRow.ItemArray = row.ItemArray;
                            alarmQuickViewRow.EndEdit();
                            currentAlarmTable.AddAlarmQuickViewRow(alarmQuickViewRow);

                            if (row.AckRequired == true)
                            {
                                alarmCount++;
                            }
                        }
                    }

                    // update our active alarm counter...
                    _activeAlarmCount = alarmCount;

                    currentAlarmTable.AcceptChanges();

                    _currentNotificationsTable = currentAlarmTable;

                    if (ActiveAlarmsCountChanged != null)
                    {
                        ActiveAlarmsCountChanged(this, new ActiveAlarmsCountChangedEventArgs(alarmCount, _currentNotificationsTable.Count));
                    }

                    if (CurrentNotificationsDataChanged != null)
                    {
                        CurrentNotificationsDataChanged(this, new AllActiveAlarmsDataEventArgs(_currentNotificationsTable.Copy() as AlarmViewerDataSet.AlarmQuickViewDataTable, alarmCount));
                    }
                }
            }
            else
                {
                    TCLogger.Write("There was a problem reading all alarms from the DB.", "Error", 1, 1, TraceEventType.Error, MethodBase.GetCurrentMethod().Name, null);
                    return false;
                }

            return true;
        }        
        #endregion
    }
}
