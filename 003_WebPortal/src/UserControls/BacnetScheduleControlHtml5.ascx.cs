/*
 * Lets a user view and edit one BACnet schedule. On an initializing load it fetches the effective
 * period and default value, the weekly schedule and the exception schedules from TCWebService as
 * XML, and parses them into child time-value tables, session values and a per-schedule exception
 * dictionary. Popup dialogs are filled from session temp values, a server validator copies the
 * posted controls back into them, and submit handlers commit them and call the matching Set web
 * method. Panel visibility and dialog state live in the session through static properties.
 * InitializeControl must run before Page_Load, because ScheduleID throws until it is set.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using NortaZo.TC.BACGlobals;
using System.Web.Services;
using System.Data;
using Telerik.Web.UI;
using System.Collections.Generic;
using System.Xml;

namespace NortaZo.TC.WebPortal.UserControls
{
    public partial class BacnetScheduleControlHtml5 : UserControl
    {
        public const string MAX_TIME_VALUE_PAIRS = ".ScheduleViewerMaxTimeValuePairs";
        public const string MAX_EXCEPTIONS = ".ScheduleViewerMaxExceptions";
        public const string SCHEDULE_NAME = ".ScheduleViewerScheduleName";

        /// <summary>
        /// Set by InitializeControl and held by this control instance only. ScheduleID throws while
        /// it is empty, so any member that reads schedule data through ScheduleID fails before
        /// initialization.
        /// </summary>
        private string _scheduleId = string.Empty;

        public string _xmlWeeklySchedule = "";

        public string updatedExceptionXML = "";

        /// <summary>
        /// Each view property holds a CSS display value, "block" or "none", for one container, and
        /// setTableViewStates copies the four of them onto the page. They are static but backed by
        /// the session, so they are per user. The keys carry no schedule id, so every instance of
        /// this control in one session shares them.
        /// </summary>
        public static string viewTopMenu { get { return SessionValue("viewTopMenu", () => "block"); } set { SetSessionValue("viewTopMenu", value); } }
        public static string viewWeeklySchedule { get { return SessionValue("viewWeeklySchedule", () => "block"); } set { SetSessionValue("viewWeeklySchedule", value); } }
        public static string viewExceptionSchedule { get { return SessionValue("viewExceptionSchedule", () => "none"); } set { SetSessionValue("viewExceptionSchedule", value); } }
        public static string viewScheduleSaveLoading { get { return SessionValue("viewScheduleSaveLoading", () => "none"); } set { SetSessionValue("viewScheduleSaveLoading", value); } }

        /// <summary>
        /// Caption of the weekly/exception toggle button. OnPreRender writes it back to
        /// btnExceptionSchedules on each request, and the toggle handlers compare the button text
        /// against its two captions.
        /// </summary>
        public static string ToggleBtnText { get { return SessionValue("ToggleBtnText", () => "Exception Schedules"); } set { SetSessionValue("ToggleBtnText", value); } }

        /// <summary>
        /// Committed effective period dates, read when building the labels and the save XML. The
        /// dialog works on the matching _temp dates instead. Submit copies temp to committed and
        /// cancel copies committed to temp, member by member, so the two pairs stay separate
        /// objects in the session.
        /// </summary>
        public static BACDate _effectivePeriodStartDate { get { return SessionValue("_effectivePeriodStartDate", () => new BACDate()); } set { SetSessionValue("_effectivePeriodStartDate", value); } }
        public static BACDate _effectivePeriodEndDate { get { return SessionValue("_effectivePeriodEndDate", () => new BACDate()); } set { SetSessionValue("_effectivePeriodEndDate", value); } }
        public static BACDate _tempEffectivePeriodStartDate { get { return SessionValue("_tempEffectivePeriodStartDate", () => new BACDate()); } set { SetSessionValue("_tempEffectivePeriodStartDate", value); } }
        public static BACDate _tempEffectivePeriodEndDate { get { return SessionValue("_tempEffectivePeriodEndDate", () => new BACDate()); } set { SetSessionValue("_tempEffectivePeriodEndDate", value); } }

        public static BACstac_Data_Type _scheduleDefaultValueType { get { return SessionValue("_scheduleDefaultValueType", () => (BACstac_Data_Type)0); } set { SetSessionValue("_scheduleDefaultValueType", value); } }
        /// <summary>
        /// Committed default value text, as parsed from the DefaultValue element, or "Null" when
        /// that element is empty. _tempScheduleDefaultValue is the dialog's working copy: it is
        /// made equal to this on load and on cancel, and copied into this on submit.
        /// </summary>
        public static string _scheduleDefaultValue { get { return SessionValue("_scheduleDefaultValue", () => ""); } set { SetSessionValue("_scheduleDefaultValue", value); } }
        public static string _tempScheduleDefaultValue { get { return SessionValue("_tempScheduleDefaultValue", () => ""); } set { SetSessionValue("_tempScheduleDefaultValue", value); } }

        /// <summary>
        /// Working data type for the initializing load only. Page_Load merges the types found in
        /// the three responses into it and then stores the result in ScheduleDataType, which is
        /// what later requests read, because instance fields do not outlive the request.
        /// </summary>
        private BACstac_Data_Type _scheduleDataType;

        public BACstac_Data_Type _weeklyScheduleDataType;

        /// <summary>
        /// Key in ExceptionSchedules of the exception being edited. A grid row click or delete
        /// takes it from the row's Number cell, and Insert sets it to one past the current count,
        /// so the exception submit either updates that entry or adds a new one.
        /// </summary>
        public static int exceptionNumber { get { return SessionValue("exceptionNumber", () => 0); } set { SetSessionValue("exceptionNumber", value); } }
        /// <summary>
        /// Working values of the exception dialog. They are filled from the clicked exception or by
        /// setDefaultExceptionValues, written to the dialog by setExceptionDialogFields,
        /// overwritten from the posted controls by cvException_ServerValidate, and turned into a
        /// period entry by btnEditExceptionSubmit_Click.
        /// </summary>
        public static int _tempExceptionPriority { get { return SessionValue("_tempExceptionPriority", () => 0); } set { SetSessionValue("_tempExceptionPriority", value); } }
        public static BACDate _tempExceptionStartDate { get { return SessionValue("_tempExceptionStartDate", () => new BACDate()); } set { SetSessionValue("_tempExceptionStartDate", value); } }
        public static BACDate _tempExceptionEndDate { get { return SessionValue("_tempExceptionEndDate", () => new BACDate()); } set { SetSessionValue("_tempExceptionEndDate", value); } }
        public static BACDate _tempExceptionBACSingleDate { get { return SessionValue("_tempExceptionBACSingleDate", () => new BACDate()); } set { SetSessionValue("_tempExceptionBACSingleDate", value); } }

        public static BACstac_Week_Of_Month _tempExceptionOccurrence { get { return SessionValue("_tempExceptionOccurrence", () => (BACstac_Week_Of_Month)0); } set { SetSessionValue("_tempExceptionOccurrence", value); } }
        public static BACstac_Day_Of_Week _tempExceptionWeekday { get { return SessionValue("_tempExceptionWeekday", () => (BACstac_Day_Of_Week)0); } set { SetSessionValue("_tempExceptionWeekday", value); } }
        public static BACstac_Month _tempExceptionMonth { get { return SessionValue("_tempExceptionMonth", () => (BACstac_Month)0); } set { SetSessionValue("_tempExceptionMonth", value); } }

        /// <summary>
        /// Response of GetScheduleInfo. When Error is false its Message is parsed as the schedule
        /// info XML; otherwise the Message is the text shown to the user.
        /// </summary>
        public WebServiceResponse _effectivePeriod = new WebServiceResponse();

        /// <summary>
        /// Created per control instance and used for every fetch and save. Each call returns a
        /// WebServiceResponse whose Message the handlers either parse or show.
        /// </summary>
        protected TCWebService WebService = new TCWebService();

        // The control's state from one postback to the next is the user's own: it is kept in the user's session.
        private static T SessionValue<T>(string name, Func<T> initial)
        {
            // Get-or-create: the first read in a session stores the factory's result, so later
            // reads return that same stored object. This is why in-place edits such as setting
            // _tempEffectivePeriodStartDate.BACMonth persist: the compiler only allows a member
            // assignment through a property when the type is a class, so the object held in the
            // session is changed. Storing null through a setter makes the next read recreate the
            // default; for example, viewTopMenu then reads "block" again.
            if (HttpContext.Current.Session["BacnetScheduleControlHtml5." + name] == null)
            {
                HttpContext.Current.Session["BacnetScheduleControlHtml5." + name] = initial();
            }
            // The cast requires the stored object to be a T (or a boxed T). A value of another
            // type stored under the same key throws InvalidCastException.
            return (T)HttpContext.Current.Session["BacnetScheduleControlHtml5." + name];
        }

        private static void SetSessionValue<T>(string name, T value)
        {
            HttpContext.Current.Session["BacnetScheduleControlHtml5." + name] = value;
        }

        /// <summary>
        /// Guarded accessor used by Page_Load and by the session-backed schedule properties.
        /// Reading it before InitializeControl throws, rather than passing an empty id on to the
        /// int.Parse calls in the web service requests.
        /// </summary>
        public string ScheduleID
        {
            get
            {
                if (string.IsNullOrEmpty(_scheduleId)) throw new Exception("_scheduleId is empty");
                return _scheduleId;
            }
        }

        /// <summary>
        /// True only on a request where the caller asked for a fresh load. Page_Load consumes it
        /// and fetches everything from the web service; other requests work on what is already in
        /// the session.
        /// </summary>
        private bool _initialize;

        /// <summary>
        /// Accepts the same id any number of times but refuses to rebind an instance to a different
        /// id. _scheduleId and _initialize are instance fields, and ASP.NET builds a new control
        /// instance per request. The host therefore has to call this on every request before
        /// Page_Load, passing initialize true only when the schedule should be reloaded from the
        /// web service.
        /// </summary>
        public void InitializeControl(string scheduleId, bool initialize)
        {
            if ((!string.IsNullOrEmpty(_scheduleId)) && (_scheduleId != scheduleId))
            {
                throw new Exception("This schedule is already initialized for Schedule ID " + _scheduleId);
            }
            _scheduleId = scheduleId;
            _initialize = initialize;
        }

        /// <summary>
        /// These three read the per-schedule data through _scheduleId directly, without the empty
        /// check in ScheduleID. hdnSelectedScheduleName and the add-exception button in
        /// exceptionSummaryGrid_DataBound depend on them.
        /// </summary>
        public uint MaxTimeValuePairs { get { return Session.GetScheduleData(_scheduleId).MaxTimeValuePairs; } }
        public uint MaxExceptions { get { return Session.GetScheduleData(_scheduleId).MaxExceptions; } }
        public string ScheduleName { get { return Session.GetScheduleData(_scheduleId).ScheduleName; } }

        /// <summary>
        /// Schedule-wide data type, held in the per-schedule session data so it outlives the
        /// request. It decides which default-value editor the effective period dialog shows and how
        /// that value is read back, and it is written into every non-null time-value item on
        /// submit. Both accessors throw with the lookup's message when there is no data for
        /// ScheduleID.
        /// </summary>
        public BACstac_Data_Type ScheduleDataType
        {
            get
            {
                string message = string.Empty;
                ScheduleViewer.BacnetScheduleData scheduleData = null;
                if (!Session.GetScheduleData(ScheduleID, out scheduleData, out message))
                    throw new Exception(message);

                return scheduleData.ScheduleDataType;
            }
            set
            {
                string message = string.Empty;
                ScheduleViewer.BacnetScheduleData scheduleData = null;
                if (!Session.GetScheduleData(ScheduleID, out scheduleData, out message))
                    throw new Exception(message);

                scheduleData.ScheduleDataType = value;
            }
        }

        /// <summary>
        /// Exception schedules keyed 1..n. parseExceptionSchedules numbers them from 1, Delete
        /// renumbers the rest from 1, and Insert adds key Count + 1. This keeps the keys
        /// consecutive, so the grid's Number column can be parsed straight back into a key.
        /// </summary>
        protected Dictionary<int, BACnetSpecialEvent> ExceptionSchedules
        {
            get
            {
                string message = string.Empty;
                ScheduleViewer.BacnetScheduleData scheduleData = null;

                if (!Session.GetScheduleData(ScheduleID, out scheduleData, out message))
                    throw new Exception(message);

                return scheduleData.ExceptionSchedules;
            }
            set
            {
                string message = string.Empty;
                ScheduleViewer.BacnetScheduleData scheduleData = null;

                if (!Session.GetScheduleData(ScheduleID, out scheduleData, out message))
                    throw new Exception(message);

                scheduleData.ExceptionSchedules = value;
            }
        }

        /// <summary>
        /// Runs on every request. The child time-value tables get their titles, ScheduleID and
        /// weekly flag each time, before any handler that uses them. The remote fetch and parse
        /// happen only when _initialize is set. After that, on each request without a pending
        /// viewer error, the effective period labels are rebuilt from the session. Any exception,
        /// such as one from a non-numeric id, is caught and shown in the viewer message window.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Evaluates the data-binding expressions in the page header.
                Page.Header.DataBind();
                hdnSelectedScheduleName.Value = ScheduleName;
                
                // The include is keyed on the Page type and a fixed key, so several instances of
                // this control on one page add tvpScript.js only once.
                if (!Page.ClientScript.IsClientScriptIncludeRegistered(typeof(Page), "tvScriptKey"))
                {
                    Page.ClientScript.RegisterClientScriptInclude(typeof(Page), "tvScriptKey", ResolveClientUrl("~/Scripts/tvpScript.js"));
                }

                WeeklyScheduleTVMonday.TvTableTitle = "Monday";
                WeeklyScheduleTVTuesday.TvTableTitle = "Tuesday";
                WeeklyScheduleTVWednesday.TvTableTitle = "Wednesday";
                WeeklyScheduleTVThursday.TvTableTitle = "Thursday";
                WeeklyScheduleTVFriday.TvTableTitle = "Friday";
                WeeklyScheduleTVSaturday.TvTableTitle = "Saturday";
                WeeklyScheduleTVSunday.TvTableTitle = "Sunday";
                TimeValues.TvTableTitle = "Time-Values";

                WeeklyScheduleTVMonday.ScheduleID = ScheduleID;
                WeeklyScheduleTVTuesday.ScheduleID = ScheduleID;
                WeeklyScheduleTVWednesday.ScheduleID = ScheduleID;
                WeeklyScheduleTVThursday.ScheduleID = ScheduleID;
                WeeklyScheduleTVFriday.ScheduleID = ScheduleID;
                WeeklyScheduleTVSaturday.ScheduleID = ScheduleID;
                WeeklyScheduleTVSunday.ScheduleID = ScheduleID;
                TimeValues.ScheduleID = ScheduleID;

                WeeklyScheduleTVMonday.IsWeekly = true;
                WeeklyScheduleTVTuesday.IsWeekly = true;
                WeeklyScheduleTVWednesday.IsWeekly = true;
                WeeklyScheduleTVThursday.IsWeekly = true;
                WeeklyScheduleTVFriday.IsWeekly = true;
                WeeklyScheduleTVSaturday.IsWeekly = true;
                WeeklyScheduleTVSunday.IsWeekly = true;

                // A ViewerError flag of "true" (in any case) for this schedule is left by a failed
                // initializing load. It makes this request skip both the load and the labels, and
                // it is cleared here, so the request after this one runs normally again.
                if (!((Session[ScheduleID + ".ViewerError"] != null) && (Session[ScheduleID + ".ViewerError"].ToString().ToLower().Equals("true"))))
                {
                    if (_initialize)
                    {
                        _initialize = false;
                        // Resets the exception dialog's working values, which may still hold an
                        // earlier edit from this session.
                        setDefaultExceptionValues();

                        exceptionSummaryGrid.Columns[0].HeaderText = "";
                        exceptionSummaryGrid.Columns[1].HeaderText = "Exception Summary";
                        exceptionSummaryGrid.MasterTableView.ShowHeadersWhenNoRecords = true;
                        exceptionSummaryGrid.ShowHeader = true;

                        // Every panel is hidden before fetching, so when a fetch fails only the
                        // viewer message is visible. The panels are reopened only after all three
                        // responses succeed.
                        ToggleBtnText = "Exception Schedules";
                        viewTopMenu = "none";
                        viewWeeklySchedule = "none";
                        viewExceptionSchedule = "none";
                        viewScheduleSaveLoading = "none";
                        setTableViewStates();
                        updateTopMenu.Update();
                        weeklyTableUpdate.Update();

                        // int.Parse throws on a non-numeric ScheduleID; the outer catch then shows
                        // its message under "Schedule loading error".
                        _effectivePeriod = WebService.GetScheduleInfo(int.Parse(ScheduleID));
                        WebServiceResponse weeklySchedules = WebService.GetWeeklySchedule(int.Parse(ScheduleID));
                        WebServiceResponse exceptionSchedules = WebService.GetExceptionSchedule(int.Parse(ScheduleID));

                        // Only one failure is reported, checked in the order schedule info,
                        // weekly, exception. For example, when both the weekly and the exception
                        // fetches fail, only the weekly message appears. Any failure sets the
                        // ViewerError flag that is checked at the top.
                        if (_effectivePeriod.Error || weeklySchedules.Error || exceptionSchedules.Error)
                        {
                            if (_effectivePeriod.Error)
                            {
                                showViewerMessage(_effectivePeriod.Message, "Schedule info..");
                                Session[ScheduleID + ".ViewerError"] = true;
                            }
                            else if (weeklySchedules.Error)
                            {
                                showViewerMessage(weeklySchedules.Message, "Weekly schedules..");
                                Session[ScheduleID + ".ViewerError"] = true;
                            }
                            else
                            {
                                showViewerMessage(exceptionSchedules.Message, "Exception schedules..");
                                Session[ScheduleID + ".ViewerError"] = true;
                            }
                        }
                        else
                        {
                            viewTopMenu = "block";
                            viewWeeklySchedule = "block";
                            setTableViewStates();
                            updateTopMenu.Update();
                            weeklyTableUpdate.Update();

                            // The data type comes from the first source that yields a non-zero
                            // value, in the order default value Type, weekly items, exception
                            // items. A later non-zero type that differs is reported but does not
                            // replace it. Example: a missing Type gives 0, weekly items of REAL
                            // make it REAL, then exception items of MULTISTATE show the mismatch
                            // message and REAL stays.
                            BACstac_Data_Type tempDataType = (BACstac_Data_Type)0;
                            parseEffectivePeriod(_effectivePeriod.Message, out tempDataType);
                            _scheduleDataType = tempDataType;

                            parseWeeklySchedules(weeklySchedules.Message, out tempDataType);
                            if (_scheduleDataType == 0)
                            {
                                _scheduleDataType = tempDataType;
                            }
                            else if ((tempDataType != 0) && (_scheduleDataType != tempDataType))
                            {
                                showViewerMessage("Weekly schedule data type does not match to the default data type", "Data type mismatch");
                            }

                            parseExceptionSchedules(exceptionSchedules.Message, out tempDataType);
                            if (_scheduleDataType == 0)
                            {
                                _scheduleDataType = tempDataType;
                            }
                            else if ((tempDataType != 0) && (_scheduleDataType != tempDataType))
                            {
                                showViewerMessage("Exception schedule data type does not match to the default data type", "Data type mismatch");
                            }

                            if (_scheduleDataType == 0) // neither effective default value nor schedules are valid
                            {
                                _scheduleDataType = BACstac_Data_Type.MULTISTATE; /* default to multistate */
                            }

                            // Stored in the per-schedule data so that later requests and the
                            // dialogs see the reconciled type.
                            ScheduleDataType = _scheduleDataType;

                            Session[ScheduleID + ".TVPairsMonday"] = ScheduleID;
                        }
                    }

                    // Runs on both initializing and ordinary requests, as long as no viewer error
                    // is pending, so the labels show the committed values currently in the
                    // session.
                    setEffectivePeriodString();
                }
                else
                {
                    Session[ScheduleID + ".ViewerError"] = null;
                }
            }
            catch (Exception ex)
            {
                showViewerMessage(ex.Message, "Schedule loading error");
            }
        }

        /// <summary>
        /// Runs after the event handlers, so the toggle caption and display styles they changed in
        /// the session are the ones that get rendered.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            btnExceptionSchedules.Text = ToggleBtnText;
            setTableViewStates();
        }

        /// <summary>
        /// Expects FromXML to yield daily schedules in Monday-to-Sunday order, at indexes 0 to 6.
        /// The data type is taken from the first day whose DataType is non-zero. Each day's items
        /// are sorted by Time and appended to that day's table, which is not cleared first. A parse
        /// failure, or an array shorter than seven, throws; that sets the type to 0 and shows a
        /// message, and the days already filled keep their pairs.
        /// </summary>
        protected void parseWeeklySchedules(string xml, out BACstac_Data_Type scheduleDataType)
        {
            try
            {
                var weeklyScheduleArray = (BACnetDailySchedule[])BACnetDailySchedule.FromXML(xml);

                var tempDataType = (BACstac_Data_Type)0;
                foreach (var ws in weeklyScheduleArray)
                {
                    if (!(ws.DataType == 0))
                    {
                        tempDataType = ws.DataType;
                        break;
                    }
                }

                scheduleDataType = tempDataType;

                #region monday
                var mon = from m in weeklyScheduleArray[0].ScheduleItems
                          orderby m.Time
                          select m;

                foreach (var tvItem in mon)
                {
                    // The item time is turned into a DateTime through its string form, so that
                    // form must be readable by DateTime.Parse under the current culture. On
                    // submit, only its TimeOfDay is used when sorting.
                    WeeklyScheduleTVMonday.TimeValuePairs.Add(new TimeValuePair(DateTime.Parse(tvItem.Time.ToString()),
                        tvItem.DataValue));

                }
                #endregion

                #region tuesday
                var tue = from m in weeklyScheduleArray[1].ScheduleItems
                          orderby m.Time
                          select m;

                foreach (var tvItem in tue)
                {
                    WeeklyScheduleTVTuesday.TimeValuePairs.Add(new TimeValuePair(DateTime.Parse(tvItem.Time.ToString()),
                        tvItem.DataValue));

                }
                #endregion

                #region wednesday
                var wed = from m in weeklyScheduleArray[2].ScheduleItems
                          orderby m.Time
                          select m;

                foreach (var tvItem in wed)
                {
                    WeeklyScheduleTVWednesday.TimeValuePairs.Add(new TimeValuePair(DateTime.Parse(tvItem.Time.ToString()),
                        tvItem.DataValue));
                }
                #endregion

                #region thursday

                var thu = from m in weeklyScheduleArray[3].ScheduleItems
                          orderby m.Time
                          select m;

                foreach (var tvItem in thu)
                {
                    WeeklyScheduleTVThursday.TimeValuePairs.Add(new TimeValuePair(DateTime.Parse(tvItem.Time.ToString()),
                        tvItem.DataValue));
                }

                #endregion

                #region friday
                var fri = from m in weeklyScheduleArray[4].ScheduleItems
                          orderby m.Time
                          select m;

                foreach (var tvItem in fri)
                {
                    WeeklyScheduleTVFriday.TimeValuePairs.Add(new TimeValuePair(DateTime.Parse(tvItem.Time.ToString()),
                        tvItem.DataValue));
                }
                #endregion

                #region saturday

                var sat = from m in weeklyScheduleArray[5].ScheduleItems
                          orderby m.Time
                          select m;

                foreach (var tvItem in sat)
                {
                    WeeklyScheduleTVSaturday.TimeValuePairs.Add(new TimeValuePair(DateTime.Parse(tvItem.Time.ToString()),
                        tvItem.DataValue));
                }

                #endregion

                #region sunday

                var sun = from m in weeklyScheduleArray[6].ScheduleItems
                          orderby m.Time
                          select m;

                foreach (var tvItem in sun)
                {
                    WeeklyScheduleTVSunday.TimeValuePairs.Add(new TimeValuePair(DateTime.Parse(tvItem.Time.ToString()),
                        tvItem.DataValue));
                }

                #endregion

            }
            catch (Exception)
            {
                scheduleDataType = 0;
                showViewerMessage("Weekly schedule parse error", "Invalid weekly schedules");
            }
        }

        /// <summary>
        /// Replaces ExceptionSchedules with a new dictionary keyed from 1, in the array's order.
        /// The reported type is the first non-zero DataType among the events, not necessarily the
        /// first event's. If FromXML or the cast throws, the previous dictionary is kept, the type
        /// is 0 and a message is shown. An empty array gives an empty dictionary and type 0.
        /// </summary>
        protected void parseExceptionSchedules(string xml, out BACstac_Data_Type scheduleDataType)
        {
            try
            {
                var tempExceptionSchedules = new Dictionary<int, BACnetSpecialEvent>();
                var exceptionArray = (BACnetSpecialEvent[])BACnetSpecialEvent.FromXML(xml);

                var tempDataType = (BACstac_Data_Type)0;
                for (int j = 0; j < exceptionArray.Count(); j++)
                {
                    if (tempDataType == 0)
                    {
                        tempDataType = exceptionArray[j].DataType; // exception schedules need only first schedule data type
                    }
                    tempExceptionSchedules.Add(j + 1, exceptionArray[j]);
                }

                scheduleDataType = tempDataType;
                ExceptionSchedules = tempExceptionSchedules;
            }
            catch (Exception)
            {
                scheduleDataType = 0;
                showViewerMessage("Exception schedule parse error", "Invalid exception schedules");
            }

        }

        /// <summary>
        /// Reads the schedule info XML. The first two child nodes of the first Period element carry
        /// Month, Day and Year attributes for the start and end dates. The first DefaultValue
        /// element carries an optional Type attribute, with the default value as its text.
        /// btnEffectivePeriodSubmit_Click writes this same shape. A missing element or a bad number
        /// throws, giving type 0 and a message; fields set before the failure keep their new
        /// values.
        /// </summary>
        protected void parseEffectivePeriod(string xml, out BACstac_Data_Type scheduleDataType)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external references in the document are not loaded.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                XmlNodeList elemList = doc.GetElementsByTagName("Period");
                XmlNodeList children = elemList[0].ChildNodes;

                XmlNodeList defaultValue = doc.GetElementsByTagName("DefaultValue");
               
                // Enum.TryParse accepts a member name or a numeric string. A missing attribute or
                // an unknown name gives 0, which Page_Load treats as no type.
                if ((defaultValue[0].Attributes["Type"] == null) ||
                    (!Enum.TryParse<BACstac_Data_Type>(defaultValue[0].Attributes["Type"].Value, out scheduleDataType)))
                    scheduleDataType = 0;

                // An empty DefaultValue element is stored as the text "Null". The label and dialog
                // code test for that text case-insensitively.
                if (defaultValue[0].HasChildNodes)
                {
                    XmlNodeList defaultValueList = defaultValue[0].ChildNodes;
                    _scheduleDefaultValue = defaultValueList[0].Value;
                }
                else
                {
                    _scheduleDefaultValue = "Null";
                }
                _tempScheduleDefaultValue = _scheduleDefaultValue;

                // Each chained assignment sets the committed and the temp date to the same parsed
                // number. For example, Month='3' Day='15' sets BACMonth to enum value 3 and BACDay
                // to 15. With fewer than two children, both dates keep their earlier session
                // values.
                if (children.Count > 1)
                {
                    _tempEffectivePeriodStartDate.BACMonth = _effectivePeriodStartDate.BACMonth = (BACstac_Month)int.Parse(children[0].Attributes["Month"].Value);
                    _tempEffectivePeriodStartDate.BACDay = _effectivePeriodStartDate.BACDay = byte.Parse(children[0].Attributes["Day"].Value);
                    _tempEffectivePeriodStartDate.BACYear = _effectivePeriodStartDate.BACYear = ushort.Parse(children[0].Attributes["Year"].Value);

                    _tempEffectivePeriodEndDate.BACMonth = _effectivePeriodEndDate.BACMonth = (BACstac_Month)int.Parse(children[1].Attributes["Month"].Value);
                    _tempEffectivePeriodEndDate.BACDay = _effectivePeriodEndDate.BACDay = byte.Parse(children[1].Attributes["Day"].Value);
                    _tempEffectivePeriodEndDate.BACYear = _effectivePeriodEndDate.BACYear = ushort.Parse(children[1].Attributes["Year"].Value);
                }
            }
            catch (Exception)
            {
                scheduleDataType = 0;
                showViewerMessage("Schedule parse error", "Invalid schedule");
            }
        }

        /// <summary>
        /// Sets the CSS display of the four containers from the session view values. Handlers call
        /// it right after changing those values, and OnPreRender calls it again before rendering.
        /// </summary>
        protected void setTableViewStates()
        {
            TopMenu.Style.Add(HtmlTextWriterStyle.Display, viewTopMenu);
            WeeklyTVTables.Style.Add(HtmlTextWriterStyle.Display, viewWeeklySchedule);
            ExceptionTable.Style.Add(HtmlTextWriterStyle.Display, viewExceptionSchedule);
            scheduleSaveTable.Style.Add(HtmlTextWriterStyle.Display, viewScheduleSaveLoading);
        }

        /// <summary>
        /// Builds the read-only labels. A default of "null" in any case shows as "Null". For
        /// MULTISTATE, the numbers 0, 1 and 2 show as Inactive, Active and Null, and any other
        /// number shows as it is: "1" becomes "Active", while "5" stays "5". A non-numeric
        /// multistate default makes int.Parse throw, so neither label is updated and a message is
        /// shown instead.
        /// </summary>
        protected void setEffectivePeriodString() 
        {
            try
            {
                string defaultVal = _scheduleDefaultValue;
                if (_scheduleDefaultValue.ToLower().Equals("null"))
                {
                    defaultVal = "Null";
                }
                else if (ScheduleDataType == BACstac_Data_Type.MULTISTATE)
                {
                    if (int.Parse(_scheduleDefaultValue) == 0) { defaultVal = "Inactive"; }
                    else if (int.Parse(_scheduleDefaultValue) == 1) { defaultVal = "Active"; }
                    else if (int.Parse(_scheduleDefaultValue) == 2) { defaultVal = "Null"; }
                }
                lblEffectivePeriod.Text = _effectivePeriodStartDate + " to " + _effectivePeriodEndDate;
                lblDefaultValue.Text = defaultVal;
            }
            catch(Exception ex)
            {
                showViewerMessage(ex.Message, "Invalid effective period");
            }
        }

        /// <summary>
        /// Fills the effective period dialog from the temp values. The default is first turned into
        /// a list index: "null" gives 2, "true" gives 1, and anything else is parsed as a number,
        /// giving 0 when that fails, so "false" also gives 0. The type then picks one editor to
        /// show: the boolean list for BINARY, the text box for CHARSTR, REAL and other types, and
        /// the enumerated list for MULTISTATE, for type 0, or when another type's default is
        /// "null".
        /// </summary>
        protected void setEffectivePeriodDialogFields()
        {
            try
            {
                int defValueEnumerated = 2;
                if (_tempScheduleDefaultValue.ToLower().Equals("null"))
                {
                    defValueEnumerated = 2;
                }
                else if (_tempScheduleDefaultValue.ToLower().Equals("true"))
                {
                    defValueEnumerated = 1;
                }
                else
                {
                    int.TryParse(_tempScheduleDefaultValue, out defValueEnumerated);
                }

                if (ScheduleDataType == BACstac_Data_Type.BINARY)
                {
                    ddlDefaultValueBoolean.Visible = true;
                    ddlDefaultValueBoolean.SelectedIndex = defValueEnumerated;
                }
                else if (ScheduleDataType == BACstac_Data_Type.CHARSTR)
                {
                    txtDefaultValueText.Visible = true;
                    txtDefaultValueText.Text = _tempScheduleDefaultValue;
                }
                else if (ScheduleDataType == BACstac_Data_Type.REAL)
                {
                    txtDefaultValueText.Visible = true;
                    txtDefaultValueText.Text = _tempScheduleDefaultValue;
                }
                else if ((ScheduleDataType == BACstac_Data_Type.MULTISTATE) || (ScheduleDataType == 0) || (_tempScheduleDefaultValue.ToLower().Equals("null")))
                {
                    ddlDefaultValueEnumerated.Visible = true;
                    ddlDefaultValueEnumerated.SelectedIndex = defValueEnumerated;
                }
                else
                {
                    txtDefaultValueText.Visible = true;
                    txtDefaultValueText.Text = _tempScheduleDefaultValue;
                }
                // lblDefaultValue gets the raw temp text here. btnEditEffectivePeriod_Click calls
                // setEffectivePeriodString right afterwards, which overwrites it with the mapped
                // committed value.
                lblDefaultValue.Text = _tempScheduleDefaultValue;

                // The month and day lists are selected by value string: the month by the enum's
                // ToString, the day by its number. The list item values must use those same forms.
                ddlStartMonth.SelectedValue = _tempEffectivePeriodStartDate.BACMonth.ToString();
                ddlStartDay.SelectedValue = _tempEffectivePeriodStartDate.BACDay.ToString();               
                ddlEndMonth.SelectedValue = _tempEffectivePeriodEndDate.BACMonth.ToString();
                ddlEndDay.SelectedValue = _tempEffectivePeriodEndDate.BACDay.ToString();
                
                // A year not yet in the combo box (found by value, ignoring case) is added as a
                // new item, so any loaded year can be selected. The combo text is also set, so the
                // visible text matches the selection. The end year follows the same steps.
                string temp = _tempEffectivePeriodStartDate.BACYear.ToString();
                RadComboBoxItem tempCombobox = cmbStartYear.FindItemByValue(temp, true);
                if (tempCombobox == null)
                {
                    tempCombobox = new RadComboBoxItem();
                    tempCombobox.Text = temp;
                    tempCombobox.Value = temp;
                    cmbStartYear.Items.Add(tempCombobox);
                }
                tempCombobox.Selected = true;
                cmbStartYear.Text = tempCombobox.Text;

                temp = _tempEffectivePeriodEndDate.BACYear.ToString();
                tempCombobox = cmbEndYear.FindItemByValue(temp, true);
                if (tempCombobox == null)
                {
                    tempCombobox = new RadComboBoxItem();
                    tempCombobox.Text = temp;
                    tempCombobox.Value = temp;
                    cmbEndYear.Items.Add(tempCombobox);
                }
                tempCombobox.Selected = true;
                cmbEndYear.Text = tempCombobox.Text;

                setTableViewStates();
            }
            catch (Exception ex)
            {
                showViewerMessage(ex.Message, "Schedule info loading error");
            }
        }

        /// <summary>
        /// Working values for a new exception: priority 16, the all-wildcard date beside each of
        /// the three dates, month and weekday 0, and occurrence -1 cast to the week-of-month enum.
        /// Each date is a new object, so none of them is shared with a stored exception.
        /// </summary>
        protected void setDefaultExceptionValues()
        {
            _tempExceptionPriority = 16;
            _tempExceptionMonth = 0;
            _tempExceptionWeekday = 0;
            _tempExceptionOccurrence = (BACstac_Week_Of_Month)(-1);
            _tempExceptionBACSingleDate = new BACDate(65535,0,255,0); // every year, every month, every day, every day-of-week
            _tempExceptionStartDate = new BACDate(65535,0,255,0); // every year, every month, every day, every day-of-week
            _tempExceptionEndDate = new BACDate(65535, 0, 255, 0); ; // every year, every month, every day, every day-of-week
        }

        /// <summary>
        /// Writes the exception dialog from the temp values. The priority list is selected by
        /// position, priority minus one, so priority 16 selects index 15. The three dates use the
        /// same month/day/year steps as the effective period dialog. Weekday and occurrence are
        /// found by the enum name as item text. setperiodEntryTable then shows the editor for the
        /// checked radio button, so the radio state must be set before this runs.
        /// </summary>
        protected void setExceptionDialogFields()
        {
            cmbPriority.SelectedIndex = _tempExceptionPriority - 1;

            cmbExceptionSingleMonth.SelectedValue = _tempExceptionBACSingleDate.BACMonth.ToString();
            cmbExceptionSingleDay.SelectedValue = _tempExceptionBACSingleDate.BACDay.ToString();
            string tempYear = _tempExceptionBACSingleDate.BACYear.ToString();
            RadComboBoxItem tempCombobox = cmbExceptionSingleYear.FindItemByValue(tempYear, true);
            if (tempCombobox == null)
            {
                tempCombobox = new RadComboBoxItem();
                tempCombobox.Text = tempYear;
                tempCombobox.Value = tempYear;
                cmbExceptionSingleYear.Items.Add(tempCombobox);
            }
            tempCombobox.Selected = true;
            cmbExceptionSingleYear.Text = tempCombobox.Text;

            cmbExceptionStartMonth.SelectedValue = _tempExceptionStartDate.BACMonth.ToString();
            cmbExceptionStartDay.SelectedValue = _tempExceptionStartDate.BACDay.ToString();
            tempYear = _tempExceptionStartDate.BACYear.ToString();
            tempCombobox = cmbExceptionStartYear.FindItemByValue(tempYear, true);
            if (tempCombobox == null)
            {
                tempCombobox = new RadComboBoxItem();
                tempCombobox.Text = tempYear;
                tempCombobox.Value = tempYear;
                cmbExceptionStartYear.Items.Add(tempCombobox);
            }
            tempCombobox.Selected = true;
            cmbExceptionStartYear.Text = tempCombobox.Text;

            cmbExceptionEndMonth.SelectedValue = _tempExceptionEndDate.BACMonth.ToString();
            cmbExceptionEndDay.SelectedValue = _tempExceptionEndDate.BACDay.ToString();
            tempYear = _tempExceptionEndDate.BACYear.ToString();
            tempCombobox = cmbExceptionEndYear.FindItemByValue(tempYear, true);
            if (tempCombobox == null)
            {
                tempCombobox = new RadComboBoxItem();
                tempCombobox.Text = tempYear;
                tempCombobox.Value = tempYear;
                cmbExceptionEndYear.Items.Add(tempCombobox);
            }
            tempCombobox.Selected = true;
            cmbExceptionEndYear.Text = tempCombobox.Text;

            cmbExceptionMonth.SelectedValue = _tempExceptionMonth.ToString();
            cmbExceptionWeekday.SelectedIndex = cmbExceptionWeekday.FindItemIndexByText(_tempExceptionWeekday.ToString());
            cmbExceptionOccurrence.SelectedIndex = cmbExceptionOccurrence.FindItemIndexByText(_tempExceptionOccurrence.ToString());
           
            setperiodEntryTable();
        }

        /// <summary>
        /// Shows one of the three period editors: the date-range or week-and-day editor when its
        /// radio button is checked, and the single-date editor otherwise.
        /// </summary>
        protected void setperiodEntryTable()
        {
            if (rBtnDateRange.Checked == true)
            {
                tblEditSingleException.Visible = false;
                tblEditExceptionDateRange.Visible = true;
                tblEditExceptionWeekAndDay.Visible = false;
            }
            else if (rBtnWeekAndDay.Checked == true)
            {
                tblEditSingleException.Visible = false;
                tblEditExceptionDateRange.Visible = false;
                tblEditExceptionWeekAndDay.Visible = true;
            }
            else
            {
                tblEditSingleException.Visible = true;
                tblEditExceptionDateRange.Visible = false;
                tblEditExceptionWeekAndDay.Visible = false;
            }
            setTableViewStates();
        }

        /// <summary>
        /// Checks the single-date radio button and disables it, enables the other two and shows its
        /// editor. The two methods that follow do the same for date range and week-and-day.
        /// updateRadioButtons is refreshed so that a partial postback shows the change.
        /// </summary>
        protected void checkSingleDateRadioButton()
        {
            rBtnDateRange.Checked = false;
            rBtnWeekAndDay.Checked = false;
            rBtnSingleDate.Checked = true;

            rBtnDateRange.Enabled = true;
            rBtnWeekAndDay.Enabled = true;
            rBtnSingleDate.Enabled = false;

            tblEditSingleException.Visible = true;
            tblEditExceptionDateRange.Visible = false;
            tblEditExceptionWeekAndDay.Visible = false;

            updateRadioButtons.Update();
        }

        protected void checkDateRangeRadioButton()
        {
            rBtnSingleDate.Checked = false;
            rBtnWeekAndDay.Checked = false;
            rBtnDateRange.Checked = true;

            rBtnDateRange.Enabled = false;
            rBtnSingleDate.Enabled = true;
            rBtnWeekAndDay.Enabled = true;

            tblEditSingleException.Visible = false;
            tblEditExceptionDateRange.Visible = true;
            tblEditExceptionWeekAndDay.Visible = false;

            updateRadioButtons.Update();
        }

        protected void checkWeekAndDayRadioButton()
        {
            rBtnSingleDate.Checked = false;
            rBtnDateRange.Checked = false;
            rBtnWeekAndDay.Checked = true;

            rBtnWeekAndDay.Enabled = false;
            rBtnSingleDate.Enabled = true;
            rBtnDateRange.Enabled = true;

            tblEditSingleException.Visible = false;
            tblEditExceptionDateRange.Visible = false;
            tblEditExceptionWeekAndDay.Visible = true;

            updateRadioButtons.Update();
        }

        /// <summary>
        /// Copies the text of cells 2 to 4 of each data row into their tooltips, so the full text
        /// appears on hover.
        /// </summary>
        protected void grdScheduleSaveGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                item.Cells[2].ToolTip = item.Cells[2].Text;
                item.Cells[3].ToolTip = item.Cells[3].Text;
                item.Cells[4].ToolTip = item.Cells[4].Text;
            }
        }

        /// <summary>
        /// Picks the direction from the current caption. "Exception Schedules" switches to the
        /// exception view and relabels the button "Weekly Schedules"; any other caption switches
        /// back. The caption is also kept in ToggleBtnText, so OnPreRender restores it on later
        /// requests.
        /// </summary>
        protected void HideShowButton_Click(object sender, EventArgs e)
        {

            if (btnExceptionSchedules.Text.Equals("Exception Schedules")) 
            {
                viewWeeklySchedule = "none";
                viewExceptionSchedule = "block";

                ToggleBtnText = "Weekly Schedules";
                btnExceptionSchedules.Text = "Weekly Schedules";
            }
            else
            {
                viewWeeklySchedule = "block";
                viewExceptionSchedule = "none";

                ToggleBtnText = "Exception Schedules";
                btnExceptionSchedules.Text = "Exception Schedules";
            }

            setTableViewStates();
            weeklyTableUpdate.Update();
            exceptionTableUpdate.Update();
        }

        /// <summary>
        /// The startup script adds a load handler that finds the popup on the client by ClientID
        /// and shows it, then after 50 ms calls hide_rest_of_dom for '.editGeneral'. The handler
        /// removes itself, so later partial postbacks do not reopen the window. The dialog fields
        /// are then filled from the temp values, and the labels refreshed from the committed ones.
        /// </summary>
        protected void btnEditEffectivePeriod_Click(object sender, ImageButtonClickEventArgs e)
        {
            try
            {
                string effectiveShow = "function f(){var win = $find(\"" + this.editGeneralScheduleInfo.ClientID + "\"); win.show(); setTimeout(function(){{hide_rest_of_dom('.editGeneral');}},50); Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "effectiveShow", effectiveShow, true);
                setEffectivePeriodDialogFields();
                setEffectivePeriodString();
                updGeneralSchedule.Update();
            }
            catch(Exception ex)
            {
                showViewerMessage(ex.Message, "Effective period loading error");
            }
        }

        /// <summary>
        /// Discards dialog edits by copying the committed default and dates into the temp ones,
        /// member by member. Assigning the committed objects themselves would make both keys hold
        /// one session object, and the next dialog edit would then change the committed dates too.
        /// The script closes the popup and unhides the rest of the page.
        /// </summary>
        protected void btnEffectivePeriodCancel_Click(object sender, EventArgs e)
        {
            _tempScheduleDefaultValue = _scheduleDefaultValue;
            _tempEffectivePeriodStartDate.BACMonth = _effectivePeriodStartDate.BACMonth;
            _tempEffectivePeriodStartDate.BACDay = _effectivePeriodStartDate.BACDay;
            _tempEffectivePeriodStartDate.BACYear = _effectivePeriodStartDate.BACYear;
            _tempEffectivePeriodEndDate.BACMonth = _effectivePeriodEndDate.BACMonth;
            _tempEffectivePeriodEndDate.BACDay = _effectivePeriodEndDate.BACDay;
            _tempEffectivePeriodEndDate.BACYear = _effectivePeriodEndDate.BACYear;

            string effectiveCancel = "function f(){$find(\"" + this.editGeneralScheduleInfo.ClientID + "\").close(); setTimeout(function(){{unhide_dom('.editGeneral');}},50); Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "effectiveCancel", effectiveCancel, true);
        }

        /// <summary>
        /// Discards exception dialog edits by reloading the default working values, then closes the
        /// window. ExceptionSchedules is left untouched.
        /// </summary>
        protected void btnEditExceptionCancel_Click(object sender, EventArgs e)
        {
            setDefaultExceptionValues();
            string keyExceptionCancel = "function f(){$find(\"" + this.editExceptionWindow.ClientID + "\").close(); setTimeout(function(){{unhide_dom('.editException');}},50); Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "keyExceptionCancel", keyExceptionCancel, true);
        }

        /// <summary>
        /// On each render, registers a self-removing load handler that resizes the effective period
        /// popup through PopupWindowResize if the popup is visible.
        /// </summary>
        protected void editGeneralScheduleInfo_PreRender(object sender, EventArgs e)
        {
            string alertScript = "function fg() { var win = $find(\"" + this.editGeneralScheduleInfo.ClientID + "\"); if ((win != null) && (win.isVisible())) { PopupWindowResize(\"" + this.editGeneralScheduleInfo.ClientID + "\"); }; Sys.Application.remove_load(fg);} Sys.Application.add_load(fg);";
            ScriptManager.RegisterStartupScript(Page,
                    typeof(Page),
                    "genAutoSizeScript",
                     alertScript,
                    true);
        }

        /// <summary>
        /// Does the same resize for the exception window, under its own script key.
        /// </summary>
        protected void editExceptionWindow_PreRender(object sender, EventArgs e)
        {
            string alertScript = "function fe() {var win = $find(\"" + this.editExceptionWindow.ClientID + "\");if ((win != null) && (win.isVisible())) { PopupWindowResize(\"" + this.editExceptionWindow.ClientID + "\"); }; Sys.Application.remove_load(fe);} Sys.Application.add_load(fe);";
            ScriptManager.RegisterStartupScript(Page,
                    typeof(Page),
                    "excepAutoSizeScript",
                     alertScript,
                    true);
        }

        #region DialogValidatorEvents
        /// <summary>
        /// Validates the effective period dialog and copies it into the temp values. An invalid
        /// year marks its own validator and returns early, skipping every later check and copy. The
        /// default is read according to ScheduleDataType: for MULTISTATE the selected index as text
        /// (0, 1 or 2), for BINARY the selected value, and otherwise the typed text. For types
        /// other than CHARSTR, that text must be "null" or parse as a double: "21.5" passes, "abc"
        /// fails.
        /// </summary>
        protected void cvEffectivePeriod_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (!cmbYearValidation(cmbStartYear, cvEffPStartYear) || !cmbYearValidation(cmbEndYear, cvEffPEndYear))
            {
                return;//skip more validations
            }

            if (ScheduleDataType == BACstac_Data_Type.MULTISTATE)
            {
                _tempScheduleDefaultValue = ddlDefaultValueEnumerated.SelectedIndex.ToString();
            }
            else if (ScheduleDataType == BACstac_Data_Type.BINARY)
            {
                _tempScheduleDefaultValue = ddlDefaultValueBoolean.SelectedValue;
            }
            else
            {
                _tempScheduleDefaultValue = txtDefaultValueText.Text;
                double d;
                if ((ScheduleDataType != BACstac_Data_Type.CHARSTR) && (!_tempScheduleDefaultValue.ToLower().Equals("null")) && (!double.TryParse(_tempScheduleDefaultValue, out d)))
                {
                    addErrorToCustomValidator(cvEffectivePeriod, "Invalid default value.");
                    txtDefaultValueText.ToolTip = "Invalid default value.";
                    args.IsValid = false;
                    txtDefaultValueText.Focus();
                }
            }

            // The month comes from the list position cast to the month enum, so the list order
            // must follow the enum values. The day comes from the item value. The year "every
            // year" (in any case) becomes 65535; anything else goes through ushort.Parse. These
            // dates are written to temp even when the default value was rejected.
            _tempEffectivePeriodStartDate.BACMonth = (BACstac_Month)ddlStartMonth.SelectedIndex;
            _tempEffectivePeriodStartDate.BACDay = (byte)int.Parse(ddlStartDay.SelectedValue.ToString());
            _tempEffectivePeriodStartDate.BACYear = cmbStartYear.Text.ToLower().Equals("every year") ? (ushort)65535 : ushort.Parse(cmbStartYear.Text);

            _tempEffectivePeriodEndDate.BACMonth = (BACstac_Month)ddlEndMonth.SelectedIndex;
            _tempEffectivePeriodEndDate.BACDay = (byte)int.Parse(ddlEndDay.SelectedValue.ToString());
            _tempEffectivePeriodEndDate.BACYear = cmbEndYear.Text.ToLower().Equals("every year") ? (ushort)65535 : ushort.Parse(cmbEndYear.Text);

            // invalidMessage is passed by ref, and each failing check appends the reason it
            // returns. The range check runs only when both dates are valid. For example, start day
            // 10 and end day 5 of the same month and year compare above zero, which adds "Invalid
            // date range".
            string invalidMessage = string.Empty;
            bool valid = true;
            if (!_tempEffectivePeriodStartDate.ValidBACnetDate(ref invalidMessage))
            {
                addErrorToCustomValidator(cvEffectivePeriod, "Invalid start date: " + invalidMessage);
                args.IsValid = false;
                valid = false;
            }

            if (!_tempEffectivePeriodEndDate.ValidBACnetDate(ref invalidMessage))
            {
                addErrorToCustomValidator(cvEffectivePeriod, "Invalid end date: " + invalidMessage);
                args.IsValid = false;
                valid = false;
            }

            if ((valid) && (_tempEffectivePeriodStartDate.CompareTo(_tempEffectivePeriodEndDate) > 0))
            {
                addErrorToCustomValidator(cvEffectivePeriod, "Invalid date range");
                args.IsValid = false;
            }
        }

        /// <summary>
        /// Validates the exception dialog for the checked period kind and copies its controls into
        /// the temp exception values; the priority is always taken first, from the selected value.
        /// The single-date and date-range branches check their year boxes and dates as the
        /// effective period validator does, returning at the first failing year. The week-and-day
        /// branch is not checked: the occurrence comes from the item value, and the weekday and
        /// month from their list positions cast to the enums.
        /// </summary>
        protected void cvException_ServerValidate(object source, ServerValidateEventArgs args)
        {
            _tempExceptionPriority = int.Parse(cmbPriority.SelectedValue);

            string invalidMessage = string.Empty;
            bool valid = true;

            if (rBtnSingleDate.Checked == true)
            {
                if (!cmbYearValidation(cmbExceptionSingleYear, cvExceptionSingleYear)) { return; }
                _tempExceptionBACSingleDate.BACMonth = (BACstac_Month)cmbExceptionSingleMonth.SelectedIndex;
                _tempExceptionBACSingleDate.BACDay = (byte)int.Parse(cmbExceptionSingleDay.SelectedValue.ToString());
                _tempExceptionBACSingleDate.BACYear = cmbExceptionSingleYear.Text.ToLower().Equals("every year") ? (ushort)65535 : ushort.Parse(cmbExceptionSingleYear.Text);

                if (!_tempExceptionBACSingleDate.ValidBACnetDate(ref invalidMessage))
                {
                    addErrorToCustomValidator(cvException, "Invalid date: " + invalidMessage);
                    args.IsValid = false;
                    valid = false;
                    return;
                }
            }
            else if (rBtnDateRange.Checked == true)
            {
                if (!cmbYearValidation(cmbExceptionStartYear, cvExceptionStartYear) || !cmbYearValidation(cmbExceptionEndYear, cvExceptionEndYear))
                {
                    return;//skip more validations
                }
                _tempExceptionStartDate.BACMonth = (BACstac_Month)cmbExceptionStartMonth.SelectedIndex;
                _tempExceptionStartDate.BACDay = (byte)int.Parse(cmbExceptionStartDay.SelectedValue.ToString());
                _tempExceptionStartDate.BACYear = cmbExceptionStartYear.Text.ToLower().Equals("every year") ? (ushort)65535 : ushort.Parse(cmbExceptionStartYear.Text);

                _tempExceptionEndDate.BACMonth = (BACstac_Month)cmbExceptionEndMonth.SelectedIndex;
                _tempExceptionEndDate.BACDay = (byte)int.Parse(cmbExceptionEndDay.SelectedValue.ToString());
                _tempExceptionEndDate.BACYear = cmbExceptionEndYear.Text.ToLower().Equals("every year") ? (ushort)65535 : ushort.Parse(cmbExceptionEndYear.Text);

                if (!_tempExceptionStartDate.ValidBACnetDate(ref invalidMessage))
                {
                    addErrorToCustomValidator(cvException, "Invalid start date: " + invalidMessage);
                    args.IsValid = false;
                    valid = false;
                }

                if (!_tempExceptionEndDate.ValidBACnetDate(ref invalidMessage))
                {
                    addErrorToCustomValidator(cvException, "Invalid end date: " + invalidMessage);
                    args.IsValid = false;
                    valid = false;
                }

                if ((valid) && (_tempExceptionStartDate.CompareTo(_tempExceptionEndDate) > 0))
                {
                    addErrorToCustomValidator(cvException, "Invalid date range");
                    args.IsValid = false;
                    return;
                }
            }
            else if (rBtnWeekAndDay.Checked == true)
            {
                _tempExceptionOccurrence = (BACstac_Week_Of_Month)int.Parse(cmbExceptionOccurrence.SelectedValue);

                _tempExceptionWeekday = (BACstac_Day_Of_Week)cmbExceptionWeekday.SelectedIndex;
                _tempExceptionMonth = (BACstac_Month)cmbExceptionMonth.SelectedIndex;
            }
        }

        /// <summary>
        /// While the page still reports valid, the message goes onto the given validator itself.
        /// Once an earlier error has made the page invalid, each later message is added as a new,
        /// already-invalid CustomValidator in the same group. Every message is then listed
        /// separately instead of overwriting the first.
        /// </summary>
        private void addErrorToCustomValidator(CustomValidator cv, string errormessage)
        {
            if (this.Page.IsValid)
            {
                cv.ErrorMessage = errormessage;
                cv.IsValid = false;
            }
            else
            {
                CustomValidator tempcv = new CustomValidator();
                tempcv.IsValid = false;
                tempcv.ErrorMessage = errormessage;
                tempcv.ValidationGroup = cv.ValidationGroup;
                this.Page.Validators.Add(tempcv);
            }
        }
        #endregion

        #region submitEvents

        /// <summary>
        /// Commits and saves the effective period. A "null" default, in any case, is normalised to
        /// "Null" and sent with type 0. The committed values and the period label are updated
        /// before the save, so they keep the new values even if the save fails.
        /// </summary>
        protected void btnEffectivePeriodSubmit_Click(object sender, EventArgs e)
        {
            if (!this.Page.IsValid)
            {
                setEffectivePeriodDialogFields(); /* resetting, because DLL doesn't reset the values sent, i'm telling it to load the default values */ 
                return;
            }
            try
            {
                BACstac_Data_Type temp = ScheduleDataType;
                if (_tempScheduleDefaultValue.ToLower().Equals("null"))
                {
                    _tempScheduleDefaultValue = "Null";
                    temp = 0;
                }
                _scheduleDefaultValue = _tempScheduleDefaultValue;
                _effectivePeriodStartDate.BACMonth = _tempEffectivePeriodStartDate.BACMonth;
                _effectivePeriodStartDate.BACDay = _tempEffectivePeriodStartDate.BACDay;
                _effectivePeriodStartDate.BACYear = _tempEffectivePeriodStartDate.BACYear;
                _effectivePeriodEndDate.BACMonth = _tempEffectivePeriodEndDate.BACMonth;
                _effectivePeriodEndDate.BACDay = _tempEffectivePeriodEndDate.BACDay;
                _effectivePeriodEndDate.BACYear = _tempEffectivePeriodEndDate.BACYear;
                lblEffectivePeriod.Text = _effectivePeriodStartDate + " to " + _effectivePeriodEndDate;

                // Builds the XML shape that parseEffectivePeriod reads. The month is written as
                // its number and the type as the enum's string form; for example, a start on day
                // 15 of month 3 gives <Date Month='3' Day='15' ... />.
                string xml = "<General><Period><Date Month='" + ((int)_effectivePeriodStartDate.BACMonth) + "' Day='" + _effectivePeriodStartDate.BACDay + "' Year='" + _effectivePeriodStartDate.BACYear + "' />"
                    + "<Date Month='" + ((int)_effectivePeriodEndDate.BACMonth) + "' Day='" + _effectivePeriodEndDate.BACDay + "' Year='" + _effectivePeriodEndDate.BACYear + "' /></Period>"
                    + "<DefaultValue Type='" + temp + "'>" + _scheduleDefaultValue + "</DefaultValue></General>";

                WebServiceResponse saveResult = WebService.SetScheduleInfo(int.Parse(ScheduleID), xml);
                // The popup is closed whatever the outcome. A response that ParseScheduleSaveXML
                // cannot read is shown raw in the viewer message instead of the summary.
                string effectiveSubmit = "function f(){$find(\"" + this.editGeneralScheduleInfo.ClientID + "\").close(); setTimeout(function(){{unhide_dom('.editGeneral');}},50);Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "effectiveSubmit", effectiveSubmit, true);

                if (!ParseScheduleSaveXML(saveResult.Message))
                {
                    showViewerMessage(saveResult.Message, "Saving effective period..");
                }
                else
                {
                    // On a readable response, all editors are hidden and the save summary panel is
                    // shown; btnWeeklyBack_Click returns from it.
                    viewTopMenu = "none";
                    viewWeeklySchedule = "none";
                    viewExceptionSchedule = "none";
                    viewScheduleSaveLoading = "block";
                    lblScheduleSaveTitle.Text = "General Schedule Info Configuration Summary";
                    setTableViewStates();
                    setEffectivePeriodString();
                    updateTopMenu.Update();
                    weeklyTableUpdate.Update();
                    exceptionTableUpdate.Update();
                    udpScheduleSavePanel.Update();
                }
            }
            catch (Exception)
            {
                showViewerMessage("Error on effective period submit", "Effective period..");
            }
        }

        /// <summary>
        /// Applies the exception dialog to ExceptionSchedules in the session only. Nothing is sent
        /// until btnExceptionSubmit_Click, and the client flag ExceptionChanged is set to mark the
        /// unsaved change. When the page is invalid, this just re-shows the matching period editor.
        /// </summary>
        protected void btnEditExceptionSubmit_Click(object sender, EventArgs e)
        {

            if (!this.Page.IsValid)
            {
                setperiodEntryTable();
                return;
            }

            IBACnetPeriodEntry exceptionPeriodEntry = null;

            try
            {
                if (rBtnDateRange.Checked == true)
                {
                    // A date range keeps the temp date objects themselves.
                    // setDefaultExceptionValues later stores new objects under the temp keys, so
                    // later dialog edits do not reach the stored range.
                    exceptionPeriodEntry = new BACnetDateRange(_tempExceptionStartDate, _tempExceptionEndDate);
                }
                else if (rBtnWeekAndDay.Checked == true)
                {
                    exceptionPeriodEntry = new BACnetWeekNDay(_tempExceptionOccurrence, _tempExceptionWeekday, _tempExceptionMonth);
                }
                else
                {
                    exceptionPeriodEntry = new BACDate(_tempExceptionBACSingleDate.BACYear, _tempExceptionBACSingleDate.BACMonth, _tempExceptionBACSingleDate.BACDay,
                        _tempExceptionBACSingleDate.BACDayOfWeek);
                }

                BACnetSpecialEvent currentExceptionSchedule = null;

                BACstac_Data_Type tempType = ScheduleDataType;
                // Time-values come from the shared TimeValues table, sorted by time of day. A pair
                // with a null value gets data type 0, and the others take ScheduleDataType. For
                // example, 07:00 with value 1 and 18:00 with null become items of ScheduleDataType
                // and of type 0.
                var tv = TimeValues.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();

                BACnetDailyScheduleItem[] tempSchedItems = new BACnetDailyScheduleItem[tv.Count()];
                for (int i = 0; i < tv.Count(); i++) /* we need to convert from BACnetTimeValue[] to BACnetDailyScheduleItem[] for the export to xml */
                {
                    tempSchedItems[i] = new BACnetDailyScheduleItem(new BACTime(tv[i].Time),
                        (tv[i].Value == null) ? (BACstac_Data_Type)0 : tempType,
                        tv[i].Value);
                }

                // A missing key, as after Insert, adds a new event under exceptionNumber. An
                // existing event is changed in place and keeps its position in the dictionary.
                if ((!ExceptionSchedules.TryGetValue(exceptionNumber, out currentExceptionSchedule)) ||
                    (currentExceptionSchedule == null))
                {
                    currentExceptionSchedule = new BACnetSpecialEvent((ushort)_tempExceptionPriority, exceptionPeriodEntry, tempSchedItems);
                    ExceptionSchedules.Add(exceptionNumber, currentExceptionSchedule);
                }
                else
                {
                    currentExceptionSchedule.EventPriority = (ushort)_tempExceptionPriority;
                    currentExceptionSchedule.PeriodEntry = exceptionPeriodEntry; // e.g. single-date == BacnetDate
                    currentExceptionSchedule.ScheduleItems = tempSchedItems;
                }

                viewWeeklySchedule = "none";
                viewExceptionSchedule = "block";
                setTableViewStates();

                // Clearing DataSource before Rebind makes the grid raise NeedDataSource, which
                // rebuilds the rows from ExceptionSchedules.
                exceptionSummaryGrid.DataSource = null; exceptionSummaryGrid.Rebind();
                exceptionTableUpdate.Update();
                setDefaultExceptionValues();

                string editExceptionSubmit = "function f(){$find(\"" + this.editExceptionWindow.ClientID + "\").close(); setTimeout(function(){{unhide_dom('.editException');}},50);Sys.Application.remove_load(f);}Sys.Application.add_load(f); ExceptionChanged = true;";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "editExceptionSubmit", editExceptionSubmit, true);

            }
            catch (Exception)
            {
                showViewerMessage("Error on updating exception schedules", "Exception schedules..");
            }
        }

        /// <summary>
        /// Sends the whole weekly schedule as seven daily schedules, in the same Monday-to-Sunday
        /// order that parseWeeklySchedules reads. Each day is built from its table sorted by time
        /// of day, with null values typed 0 as in the exception submit. The client flag
        /// WeeklyChanged is cleared once the call returns, whether or not the response can be read.
        /// </summary>
        protected void btnWeeklySubmit_Click(object sender, EventArgs e)
        {
            try
            {
                BACstac_Data_Type tempDataType = ScheduleDataType;

                var tempMon = WeeklyScheduleTVMonday.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();
                List<BACnetDailySchedule> tempBacDaySchedList = new List<BACnetDailySchedule>();

                // Seven empty daily schedules are created first, so that each day's items can be
                // assigned to its index, from 0 for Monday to 6 for Sunday.
                for (int i = 0; i < 7; i++)
                {
                    tempBacDaySchedList.Add(new BACnetDailySchedule());
                }

                BACnetDailyScheduleItem[] tempMonDataArr = new BACnetDailyScheduleItem[tempMon.Count()];

                for (int i = 0; i < tempMon.Count(); i++)
                {
                    tempMonDataArr[i] = new BACnetDailyScheduleItem(new BACTime(tempMon[i].Time),
                        (tempMon[i].Value == null) ? (BACstac_Data_Type)0 : tempDataType,
                        tempMon[i].Value);
                }
                tempBacDaySchedList[0].ScheduleItems = tempMonDataArr;

                #region Tuesday export to XML
                var tempTue = WeeklyScheduleTVTuesday.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();
                BACnetDailyScheduleItem[] tempTueDataArr = new BACnetDailyScheduleItem[tempTue.Count()];
                for (int i = 0; i < tempTue.Count(); i++)
                {
                    tempTueDataArr[i] = new BACnetDailyScheduleItem(new BACTime(tempTue[i].Time),
                        (tempTue[i].Value == null) ? (BACstac_Data_Type)0 : tempDataType,
                        tempTue[i].Value);
                }
                tempBacDaySchedList[1].ScheduleItems = tempTueDataArr;
                #endregion Tuesday XML export

                #region Wednesday export to XML
                var tempWed = WeeklyScheduleTVWednesday.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();
                BACnetDailyScheduleItem[] tempWedDataArr = new BACnetDailyScheduleItem[tempWed.Count()];
                for (int i = 0; i < tempWed.Count(); i++)
                {
                    tempWedDataArr[i] = new BACnetDailyScheduleItem(new BACTime(tempWed[i].Time),
                        (tempWed[i].Value == null) ? (BACstac_Data_Type)0 : tempDataType,
                        tempWed[i].Value);
                }
                tempBacDaySchedList[2].ScheduleItems = tempWedDataArr;

                #endregion Wednesday XML export

                #region Thursday
                var tempThu = WeeklyScheduleTVThursday.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();
                BACnetDailyScheduleItem[] tempThuDataArr = new BACnetDailyScheduleItem[tempThu.Count()];
                for (int i = 0; i < tempThu.Count(); i++)
                {
                    tempThuDataArr[i] = new BACnetDailyScheduleItem(new BACTime(tempThu[i].Time),
                        (tempThu[i].Value == null) ? (BACstac_Data_Type)0 : tempDataType,
                        tempThu[i].Value);
                }
                tempBacDaySchedList[3].ScheduleItems = tempThuDataArr;
                #endregion

                #region Friday
                var tempFri = WeeklyScheduleTVFriday.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();
                BACnetDailyScheduleItem[] tempFriDataArr = new BACnetDailyScheduleItem[tempFri.Count()];
                for (int i = 0; i < tempFri.Count(); i++)
                {
                    tempFriDataArr[i] = new BACnetDailyScheduleItem(new BACTime(tempFri[i].Time),
                        (tempFri[i].Value == null) ? (BACstac_Data_Type)0 : tempDataType,
                        tempFri[i].Value);
                }
                tempBacDaySchedList[4].ScheduleItems = tempFriDataArr;
                #endregion

                #region Saturday
                var tempSat = WeeklyScheduleTVSaturday.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();
                BACnetDailyScheduleItem[] tempSatDataArr = new BACnetDailyScheduleItem[tempSat.Count()];
                for (int i = 0; i < tempSat.Count(); i++)
                {
                    tempSatDataArr[i] = new BACnetDailyScheduleItem(new BACTime(tempSat[i].Time),
                        (tempSat[i].Value == null) ? (BACstac_Data_Type)0 : tempDataType,
                        tempSat[i].Value);
                }
                tempBacDaySchedList[5].ScheduleItems = tempSatDataArr;
                #endregion

                #region Sunday
                var tempSun = WeeklyScheduleTVSunday.TimeValuePairs.OrderBy(p => p.Time.TimeOfDay).ToArray();
                BACnetDailyScheduleItem[] tempSunDataArr = new BACnetDailyScheduleItem[tempSun.Count()];
                for (int i = 0; i < tempSun.Count(); i++)
                {
                    tempSunDataArr[i] = new BACnetDailyScheduleItem(new BACTime(tempSun[i].Time),
                        (tempSun[i].Value == null) ? (BACstac_Data_Type)0 : tempDataType,
                        tempSun[i].Value);
                }
                tempBacDaySchedList[6].ScheduleItems = tempSunDataArr;
                #endregion

                #region get save results + error handling
                WebServiceResponse saveResult = new WebServiceResponse();
                saveResult = WebService.SetWeeklySchedule(int.Parse(ScheduleID), BACnetDailySchedule.ToXML(tempBacDaySchedList.ToArray()));
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "weeklySubmit", "WeeklyChanged = false;", true);
                if (!ParseScheduleSaveXML(saveResult.Message))
                {
                    showViewerMessage(saveResult.Message, "Saving weekly Schedule..");
                }
                else
                {
                    viewTopMenu = "none";
                    viewWeeklySchedule = "none";
                    viewScheduleSaveLoading = "block";
                    lblScheduleSaveTitle.Text = "Weekly Schedules Configuration Summary";
                    setTableViewStates();
                    updateTopMenu.Update();
                    weeklyTableUpdate.Update();
                    udpScheduleSavePanel.Update();
                }
                #endregion get save results + error handling
            }
            catch (Exception)
            {
                showViewerMessage("Error on submitting weekly schedules", "Weekly Schedule..");
            }
        }

        /// <summary>
        /// Sends every exception, in the dictionary's enumeration order, as one XML list. Only the
        /// values are passed, so the order alone carries the numbering. The client flag
        /// ExceptionChanged is cleared as soon as the call returns.
        /// </summary>
        protected void btnExceptionSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                WebServiceResponse saveResult = WebService.SetExceptionSchedule(int.Parse(ScheduleID), BACnetSpecialEvent.ToXML(ExceptionSchedules.Values.ToArray()));
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "exceptionSubmit", "ExceptionChanged = false;", true);
                if (!ParseScheduleSaveXML(saveResult.Message))
                {
                    showViewerMessage(saveResult.Message, "Saving exception Schedule..");
                }
                else
                {
                    viewTopMenu = "none";
                    viewExceptionSchedule = "none";
                    viewScheduleSaveLoading = "block";
                    lblScheduleSaveTitle.Text = "Exception Schedules Configuration Summary";
                    setTableViewStates();
                    updateTopMenu.Update();
                    exceptionTableUpdate.Update();
                    udpScheduleSavePanel.Update();
                }
            }
            catch (Exception)
            {
                showViewerMessage("Error on submitting exception schedules", "Exception Schedule..");
            }
        }

        /// <summary>
        /// Leaves the save summary and reopens the top menu with whichever schedule view the toggle
        /// caption indicates. The caption "Weekly Schedules" means the exception view was showing.
        /// </summary>
        protected void btnWeeklyBack_Click(object sender, EventArgs e)
        {

            viewTopMenu = "block";
            viewScheduleSaveLoading = "none";

            if (btnExceptionSchedules.Text.Equals("Weekly Schedules"))
            {
                viewWeeklySchedule = "none";
                viewExceptionSchedule = "block";
            }
            else
            {
                viewWeeklySchedule = "block";
                viewExceptionSchedule = "none";
            }
            setTableViewStates();
            updateTopMenu.Update();
            weeklyTableUpdate.Update();
            exceptionTableUpdate.Update();
            udpScheduleSavePanel.Update();
        }

        #endregion submitEvents

        #region exceptionSummaryDataViewButtons
        /// <summary>
        /// Handles the RowClick, Insert and Delete commands; each branch returns when done, and any
        /// other command does nothing.
        /// </summary>
        protected void exceptionSummaryGrid_ItemCommand(object sender, GridCommandEventArgs e)
        {

            if (e.CommandName == "RowClick")
            {

                // Loads the clicked exception into the temp values. Dates are copied into new
                // BACDate objects because the validator edits the temp dates in place; sharing
                // them would change the stored exception before submit. The radio button for the
                // period kind is checked before setExceptionDialogFields, so the right editor
                // shows. An unknown entry type falls back to a wildcard single date. The window
                // opens even if the key is not found, showing the previous temp values.
                GridDataItem retrievedItem = e.Item as GridDataItem;
                exceptionNumber = int.Parse(retrievedItem["Number"].Text);
                BACnetSpecialEvent clickedEventSched;

                if ((ExceptionSchedules.TryGetValue(exceptionNumber, out clickedEventSched)) && (clickedEventSched != null))
                {
                    _tempExceptionPriority = clickedEventSched.EventPriority;

                    if (clickedEventSched.PeriodEntry is BACDate) // single-date
                    {
                        BACDate singleDate = (BACDate)clickedEventSched.PeriodEntry;
                        _tempExceptionBACSingleDate = new BACDate(singleDate.BACYear, singleDate.BACMonth, singleDate.BACDay, singleDate.BACDayOfWeek);
                        checkSingleDateRadioButton();
                    }
                    else if (clickedEventSched.PeriodEntry is BACnetDateRange)
                    {
                        BACnetDateRange tempDateRange = (BACnetDateRange)clickedEventSched.PeriodEntry;
                        checkDateRangeRadioButton();
                        BACDate date = tempDateRange.startDate;
                        _tempExceptionStartDate = new BACDate(date.BACYear, date.BACMonth, date.BACDay, date.BACDayOfWeek);
                        date = tempDateRange.endDate;
                        _tempExceptionEndDate = new BACDate(date.BACYear, date.BACMonth, date.BACDay, date.BACDayOfWeek);
                    }
                    else if (clickedEventSched.PeriodEntry is BACnetWeekNDay)
                    {
                        BACnetWeekNDay tempWeekNDay = (BACnetWeekNDay)clickedEventSched.PeriodEntry;
                        checkWeekAndDayRadioButton();

                        _tempExceptionMonth = tempWeekNDay.month;
                        _tempExceptionWeekday = tempWeekNDay.dayOfWeek;
                        _tempExceptionOccurrence = tempWeekNDay.weekOfMonth;
                    }
                    else
                    {
                        checkSingleDateRadioButton();
                        _tempExceptionBACSingleDate = new BACDate(65535, 0, 255, 0); // every year, every month, every day, every day-of-week
                    }

                    setExceptionDialogFields();

                    // The shared TimeValues table is cleared and refilled from the event's items
                    // sorted by time, then rebound so the dialog shows them.
                    TimeValues.TimeValuePairs.Clear();
                    var tv = from s in clickedEventSched.ScheduleItems orderby s.Time select s;
                    foreach (var tvItem in tv)
                    {
                        TimeValues.TimeValuePairs.Add(new TimeValuePair(tvItem.Time.Time, tvItem.DataValue));
                    }
                    TimeValues.RebindTimeValues();
                    updateRadioButtons.Update();
                }

                string keyExceptionShow = "function f(){$find(\"" + this.editExceptionWindow.ClientID + "\").show(); setTimeout(function(){{hide_rest_of_dom('.editException');}},50);Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "keyExceptionShow", keyExceptionShow, true);

                // The caption "Weekly Schedules" means the exception view is active, and that view
                // is set again here.
                if (btnExceptionSchedules.Text.Equals("Weekly Schedules"))
                {
                    viewExceptionSchedule = "block";
                    viewWeeklySchedule = "none";
                }
                setTableViewStates();
                return;
            }//end row click command

            if (e.CommandName == "Insert")
            {
                // Keys run from 1 to Count, so Count + 1 is the first free key; keys 1, 2 and 3
                // give 4. The dialog starts as a wildcard single date with priority 16 and an
                // empty time-value table.
                exceptionNumber = ExceptionSchedules.Count + 1;
                checkSingleDateRadioButton();
                _tempExceptionPriority = 16;
                _tempExceptionBACSingleDate = new BACDate(65535, 0, 255, 0); // every year, every month, every day, every day-of-week
                setExceptionDialogFields();

                TimeValues.TimeValuePairs.Clear();
                TimeValues.RebindTimeValues();
                updateRadioButtons.Update();
                string keyExceptionShow = "function f(){$find(\"" + this.editExceptionWindow.ClientID + "\").show(); setTimeout(function(){{hide_rest_of_dom('.editException');}},50);Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "keyExceptionShow", keyExceptionShow, true);

                if (btnExceptionSchedules.Text.Equals("Weekly Schedules"))
                {
                    viewExceptionSchedule = "block";
                    viewWeeklySchedule = "none";
                }
                setTableViewStates();
                return;
            }//end insert command

            if (e.CommandName == "Delete")
            {
                GridDataItem itemToDelete = e.Item as GridDataItem;
                // Removes the entry, then renumbers the rest from 1 in enumeration order so the
                // keys stay consecutive. For example, deleting 2 from 1, 2, 3 leaves 1 and 2, with
                // the old 3 becoming 2. The change stays in the session until the exception
                // schedules are submitted; the client flag ExceptionChanged marks it.
                exceptionNumber = int.Parse(itemToDelete["Number"].Text);
                Dictionary<int, BACnetSpecialEvent> currEx = ExceptionSchedules;
                currEx.Remove(exceptionNumber);
                int tempNum = 1;
                Dictionary<int, BACnetSpecialEvent> tempEx = new Dictionary<int, BACnetSpecialEvent>();
                foreach (KeyValuePair<int, BACnetSpecialEvent> exSched in currEx)
                {
                    tempEx.Add(tempNum++, exSched.Value);
                }
                ExceptionSchedules = tempEx;

                if (btnExceptionSchedules.Text.Equals("Weekly Schedules"))
                {
                    viewExceptionSchedule = "block";
                    viewWeeklySchedule = "none";
                }
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "keyExceptionChg", "ExceptionChanged = true;", true);
                setTableViewStates();
                exceptionSummaryGrid.DataSource = null;
                exceptionSummaryGrid.Rebind();
                exceptionTableUpdate.Update();
                return;
            }//delete command

        }
        /// <summary>
        /// Builds the summary rows from ExceptionSchedules: the key as Number, which row click and
        /// delete parse back, and the period entry's string form. Above 16 rows, the grid's scroll
        /// height is fixed at 401 pixels.
        /// </summary>
        protected void exceptionSummaryGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("Number"));
            dt.Columns.Add(new DataColumn("PeriodString"));
            foreach (KeyValuePair<int, BACnetSpecialEvent> exSched in ExceptionSchedules)
            {
                dt.Rows.Add(new string[] { exSched.Key.ToString(), exSched.Value.PeriodEntry.ToString() });
            }
            exceptionSummaryGrid.DataSource = dt;
            if (dt.Rows.Count > 16)
            {
                exceptionSummaryGrid.ClientSettings.Scrolling.ScrollHeight = Unit.Pixel(401);
            }
        }//end need datasource (summary table)
        #endregion exceptionSummaryDataViewButtons

        #region ExceptionTimeValues
        protected void timeValueGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
        }
        #endregion ExceptionTimeValues

        #region periodRadioButtons
        /// <summary>
        /// Each radio click goes through its matching check method, which sets the checked state,
        /// the disabled button and the visible editor.
        /// </summary>
        protected void rBtnSingleDate_Click(object sender, EventArgs e)
        {
            checkSingleDateRadioButton();
        }

        protected void rBtnDateRange_Click(object sender, EventArgs e)
        {
            checkDateRangeRadioButton();
        }

        protected void rBtnWeekAndDay_Click(object sender, EventArgs e)
        {
            checkWeekAndDayRadioButton();
        }

        #endregion

        /// <summary>
        /// The first header item holds the template column with both controls. Once the number of
        /// rows reaches MaxExceptions (for example, 5 rows with a maximum of 5), the add button is
        /// hidden and the full-schedule label shown. Below that, the add button comes back.
        /// </summary>
        protected void exceptionSummaryGrid_DataBound(object sender, EventArgs e)
        {
            GridHeaderItem headerItem = this.exceptionSummaryGrid.MasterTableView.GetItems(GridItemType.Header)[0] as GridHeaderItem;

            if (this.exceptionSummaryGrid.MasterTableView.Items.Count >= MaxExceptions)
            {
                headerItem["btnTemplateColumn"].FindControl("btnAddException").Visible = false;
                headerItem["btnTemplateColumn"].FindControl("lblFullSchedule").Visible = true;
            }
            else
            {
                headerItem["btnTemplateColumn"].FindControl("btnAddException").Visible = true;
                headerItem["btnTemplateColumn"].FindControl("lblFullSchedule").Visible = false;
            }
        }

        /// <summary>
        /// Closes the viewer message window and unhides the rest of the page through a
        /// self-removing load handler.
        /// </summary>
        protected void btnViewerSubmit_Click(object sender, EventArgs e)
        {
            string scriptMsgOk = "function messageOk(){$find(\"" + this.ViewerMessageWindow.ClientID + "\").close(); setTimeout(function(){{unhide_dom('.viewerMessage');}},50); Sys.Application.remove_load(messageOk);}Sys.Application.add_load(messageOk);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "scriptMsgOk", scriptMsgOk, true);
        }

        protected void ViewerMessageWindow_PreRender(object sender, EventArgs e)
        {
            string prViewerMsg = "function prViewMsg() {var win = $find(\"" + this.ViewerMessageWindow.ClientID + "\");if ((win != null) && (win.isVisible())) { PopupWindowResize(\"" + this.ViewerMessageWindow.ClientID + "\"); }; Sys.Application.remove_load(prViewMsg);} Sys.Application.add_load(prViewMsg);";
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "prViewMsgScript", prViewerMsg, true);
        }

        /// <summary>
        /// Turns a save response into rows of the save summary grid. Each child of the document's
        /// first node must carry ObjectName and DeviceName attributes and have a first child with
        /// an Error attribute. An Error of exactly "True" marks a failure, whose text is the value
        /// of that child's first node. This returns false only when the XML cannot be loaded or
        /// lacks those parts, so callers can show the raw message.
        /// </summary>
        private bool ParseScheduleSaveXML(string xml)
        {
            try
            {
                int errorcount = 0;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                DataTable dt = new DataTable();
                dt.Columns.Add("ObjectName", typeof(string));
                dt.Columns.Add("DeviceName", typeof(string));
                dt.Columns.Add("Status", typeof(string));

                for (int i = 0; i < doc.FirstChild.ChildNodes.Count; i++)
                {
                    string tempStatus = "Completed!";
                    if (doc.FirstChild.ChildNodes[i].FirstChild.Attributes["Error"].Value == "True")
                    {
                        tempStatus = "ERROR::" + doc.FirstChild.ChildNodes[i].FirstChild.FirstChild.Value;
                        errorcount++;
                    }

                    dt.Rows.Add(new object[] {
                        doc.FirstChild.ChildNodes[i].Attributes["ObjectName"].Value,
                        doc.FirstChild.ChildNodes[i].Attributes["DeviceName"].Value,
                        tempStatus
                    });
                }

                grdScheduleSaveGrid.DataSource = dt;
                grdScheduleSaveGrid.DataBind();

                // A non-empty result gets a fixed scroll height of 375 pixels.
                if (dt.Rows.Count > 0)
                {
                    grdScheduleSaveGrid.ClientSettings.Scrolling.ScrollHeight = Unit.Pixel(375);
                }

                // The count label is set only when something failed, with singular or plural
                // wording: one failure gives "Writing 1 schedule failed.", three give "Writing 3
                // schedules failed."
                if (errorcount == 1)
                {
                    lblScheduleSaveColumnDescription.Text = "Writing " + errorcount + " schedule failed.";
                }
                if (errorcount > 1)
                {
                    lblScheduleSaveColumnDescription.Text = "Writing " + errorcount + " schedules failed.";
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Puts the message in the label, refreshes its update panel, and registers a script that
        /// sets the window title and shows the message window. The script key is fixed, so when
        /// several messages arise in one request, ScriptManager keeps the first script and its
        /// title, while the label shows the last message.
        /// </summary>
        private void showViewerMessage(string message, string title)
        {
            lblViewerMessage.Text = message;
            udpViewerMessage.Update();
            string scriptViewerMsg = "function showViewerMessage(){var win = $find(\"" + this.ViewerMessageWindow.ClientID + "\");  win.set_title(\"" + title + "\"); win.show(); setTimeout(function(){{hide_rest_of_dom('.viewerMessage');}},50); Sys.Application.remove_load(showViewerMessage);}Sys.Application.add_load(showViewerMessage);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "scriptViewerMsg", scriptViewerMsg, true);
        }

        /// <summary>
        /// Accepts "every year" in any case, or exactly four characters that int.TryParse accepts;
        /// "99", for example, fails on length. A failure marks the given validator invalid and sets
        /// the combo's tooltip to "Invalid year", and the callers then stop validating.
        /// </summary>
        private bool cmbYearValidation(RadComboBox combobox, CustomValidator validator)
        {
            string temp = combobox.Text.ToLower();
            if (!temp.Equals("every year"))
            {
                int num;
                if ((temp.Length != 4) || (!int.TryParse(temp, out num)))
                {
                    combobox.ToolTip = "Invalid year";
                    validator.IsValid = false;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives the PeriodString cell of each data row the tooltip "Edit Exception" as the row is
        /// created; clicking the row opens that exception in the dialog.
        /// </summary>
        protected void exceptionSummaryGrid_ItemCreated(object sender, GridItemEventArgs e)
        {

           if (e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;
                foreach (GridColumn column in exceptionSummaryGrid.MasterTableView.RenderColumns)
                {

                    item["PeriodString"].ToolTip = "Edit Exception";
                }
            }
        }
    }
}
