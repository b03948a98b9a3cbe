/*
 * Keeps the schedule editor page's working state in the ASP.NET session so that it survives across
 * postbacks. It also declares the page's dialog keys, menu captions, per-request fields and
 * server-control fields. Most properties wrap a single Session key: setters store the value as
 * given (booleans as text), and getters cast or parse it back. Getters differ on a missing entry:
 * some fall back to 0, -1000, the current time or a fresh empty collection, some return null, and
 * some need the key to have been set first because they call ToString or Parse on it. A fresh
 * collection handed back for a missing key is not saved, so changes reach the session only once a
 * collection has been stored through its setter. Setting the schedule name or data type also
 * refreshes the title bar.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Telerik.Web.UI;
using NortaZo.TC.DAL;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.IntegrationGlobals;
using NortaZo.TC.HardwareAccessLayer.SharpBac;
using NortaZo.TC.BACnetSchedulePeriod;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        #region private protected properties

        protected int KeyAddOn
        {
            get
            {
                // The entry must already exist, because ToString is called on it directly. A
                // present value that is blank or not an integer, such as "abc", yields 0 rather
                // than an error.
                string key = Session["KeyAddOn"].ToString();
                int keyAddOn = 0;
                if (!string.IsNullOrWhiteSpace(key) && int.TryParse(key, out keyAddOn))
                {
                    return keyAddOn;
                }
                return 0;
            }
            set
            {
                Session["KeyAddOn"] = value;
            }
        }
        /// <summary>
        /// Null when the key is missing or holds something other than a string.
        /// </summary>
        protected string sdrButtonClickedToOpen
        {
            get
            {
                return (Session["sdrButtonClickedToOpen"] as string);
            }
            set
            {
                Session["sdrButtonClickedToOpen"] = value;
            }
        }
        protected DateTime schedulerSelectedDate
        {
            get
            {
                // With no stored date the getter falls back to the current moment. A stored
                // DateTime is round-tripped through ToString and TryParse using the current
                // culture.
                if (Session["schedulerSelectedDate"] != null)
                {
                    DateTime dt;
                    if (!DateTime.TryParse(Session["schedulerSelectedDate"].ToString(), out dt))
                    {
                        // If the stored text fails to parse, the result is today at one second
                        // past midnight, not DateTime.Now, so the two fallbacks give different
                        // values.
                        dt = DateTime.Today + new TimeSpan(0, 0, 1);
                    }
                    return dt;
                }
                else
                {
                    return DateTime.Now;
                }
            }
            set
            {
                Session["schedulerSelectedDate"] = value;
            }
        }
        private string m_logicString
        {
            get { return Session["logicString"] as string; }
            set { Session["logicString"] = value; }
        }
        //used with TC as Protocol where--- 1 -- BACnet 2-- Controller
        private int m_protocolType
        {
            get
            {
                // Same pattern as KeyAddOn: the entry must exist before the first read. Blank or
                // unparseable text gives 0, which matches neither protocol value.
                string key = Session["protocolType"].ToString();
                int protocolType = 0;
                if (!string.IsNullOrWhiteSpace(key) && int.TryParse(key, out protocolType)) {
                    return protocolType;
                }
                return 0;
            }
            set
            {
                Session["protocolType"] = value;
            }
        }
        /// <summary>
        /// Annunal pcbased exceptions.
        /// </summary>
        public List<SchedulerTordavexExceptionAppointment> pcExceptionAppointments
        {
            // Null until a list has been stored; the getter never creates one.
            get { return (Session["pcExceptionAppointments"] as List<SchedulerTordavexExceptionAppointment>); }
            set { Session["pcExceptionAppointments"] = value; }
        }
        /// <summary>
        /// name of the schedule passed when scheduler created
        /// </summary>
        protected string m_scheduleName
        {
            get { return Session["m_scheduleName"] as string; }
            set { Session["m_scheduleName"] = value; }
        }

        /// <summary>
        /// effective date of schedule
        /// </summary>
        protected BACnetDateRange m_effectivePeriodProp
        {
            get { return Session["EffectivePeriodProp"] as BACnetDateRange; }
            set { Session["EffectivePeriodProp"] = value; }
        }

        /// <summary>
        /// data type of schedule
        /// </summary>
        protected string m_scheduleDataTypeString
        {
            get { return Session["ScheduledatatypeString"] as string; }
            set { Session["ScheduledatatypeString"] = value; }
        }

        protected SchedulerScheduleDefault m_scheduleDefaultProp
        {
            get { return Session["ScheduleDefaultProp"] as SchedulerScheduleDefault; }
            set { Session["ScheduleDefaultProp"] = value; }
        }

        /// <summary>
        /// all the weekly schedule appointments
        /// </summary>
        private ObservableCollection<ScheduleAppointmentWeekly> m_weeklyScheduleAppointments
        {
            get
            {
                // When the session holds no collection of this type, a new empty one is returned
                // but not stored. Items added to it are lost unless the caller assigns it back
                // through the setter.
                if (Session["WeeklyAppointments"] is ObservableCollection<ScheduleAppointmentWeekly>)
                {
                    return Session["WeeklyAppointments"] as ObservableCollection<ScheduleAppointmentWeekly>;
                }
                else
                {
                    return new ObservableCollection<ScheduleAppointmentWeekly>();
                }
            }
            set { Session["WeeklyAppointments"] = value; }
        }
        private ObservableCollection<ScheduleAppointment> scheduleAppointments
        {
            get
            {
                // Getter and setter both use the key spelled ScheudleAppointments, so any change
                // to that string must be made in both places.
                if (Session["ScheudleAppointments"] is ObservableCollection<ScheduleAppointment>)
                {
                    return Session["ScheudleAppointments"] as ObservableCollection<ScheduleAppointment>;
                }
                else
                {
                    return new ObservableCollection<ScheduleAppointment>();
                }
            }
            set { Session["ScheudleAppointments"] = value; }
        }
        private DateTime[] KMDAnnualSelectedDates
        {
            get { return Session["KMDAnnualselectedDates"] as DateTime[]; }
            set { Session["KMDAnnualselectedDates"] = value; }
        }

        /// <summary>
        /// all the tordavex weekly appointments
        /// </summary>
        protected ObservableCollection<SchedulerTordavexWeeklyAppointment> m_weeklyScheduleItems
        {
            get
            {
                // Same fallback as the other collections: an unsaved empty collection when nothing
                // of this type is stored.
                if (Session["WeeklyScheduleItemsSession"] is ObservableCollection<SchedulerTordavexWeeklyAppointment>)
                {
                    return Session["WeeklyScheduleItemsSession"] as ObservableCollection<SchedulerTordavexWeeklyAppointment>;
                }
                else { return new ObservableCollection<SchedulerTordavexWeeklyAppointment>(); }
            }
            set { Session["WeeklyScheduleItemsSession"] = value; }
        }
        /// <summary>
        /// all the tordavex weekly override appointments that map back to the wkly sched appointments id.
        /// the selected override is used to create a new override in the appointment when the user
        /// drags the override to a new place in the schedule.
        /// </summary>
        protected List<SchedulerTordavexWeeklyAppointment> _kmdOverrideWeeklyScheduleItems
        {
            get
            {
                // Unlike the weekly items above, this returns null rather than an empty list when
                // nothing is stored, so callers must handle null.
                return (Session["kmdOverrideWeeklyScheduleItems"] as List<SchedulerTordavexWeeklyAppointment>);
            }
            set { Session["kmdOverrideWeeklyScheduleItems"] = value; }
        }
        protected ObservableCollection<ScheduleAppointmentWeeklyKMDOverride> _kmdOverrideWeeklyAppointments
        {
            get
            {
                // Also null when unset; there is no empty fallback.
                return (Session["kmdOverrideWeeklyAppointments"] as ObservableCollection<ScheduleAppointmentWeeklyKMDOverride>);
            }
            set { Session["kmdOverrideWeeklyAppointments"] = value; }
        }

        /// <summary>
        /// used to store max number of exception schedules a user can add
        /// all schedules shared the same value
        /// </summary>
        protected int m_MaxNumberOfExcpetionSchedules
        {
            // Uses int.Parse on the stored text. The entry must be set before the first read, and
            // non-numeric text throws FormatException instead of falling back to a default.
            get { return int.Parse(Session["MaxNumberOfExceptionSchedules"].ToString()); }
            set { Session["MaxNumberOfExceptionSchedules"] = value; }
        }
        protected int m_MaxnumberofTimeValuePairs
        {
            // Same rules as the exception-schedule limit above. Getter and setter share the key
            // spelled MaxNumberOfTImeValuePairs.
            get { return int.Parse(Session["MaxNumberOfTImeValuePairs"].ToString()); }
            set { Session["MaxNumberOfTImeValuePairs"] = value; }
        }
        /// <summary>
        /// the index into the listbox
        /// </summary>
        protected int m_selectedScheduleID
        {
            get
            {
                // -1000 is the sentinel for no selection. It is returned both when the key is
                // absent and when its text is not an integer, so a caller cannot tell those two
                // cases apart.
                if (Session["SelectedScheduleID"] != null)
                {
                    int val = -1000;
                    if (int.TryParse(Session["SelectedScheduleID"].ToString(), out val))
                    {
                        return val;
                    }
                    return -1000;
                }
                else return -1000;

            }
            set { Session["SelectedScheduleID"] = value; }
        }
        /// <summary>
        /// used to store all the exception schedules created so far once an exception schedule is finished, with all its appoints
        /// then m_ExceptionScheduleScheduleAppointments it is set back to zero so that for next schedule its existing
        /// int of week properties are set back to zero
        /// </summary>
        private List<ScheduleAppointmentException> m_ExceptionScheduleScheduleAppointments
        {
            // Returns an unsaved empty list when nothing of this type is stored, so assigning null
            // through the setter makes later reads see an empty list.
            get { if (Session["ExceptionSchedule"] is List<ScheduleAppointmentException>)
                {
                    return (Session["ExceptionSchedule"] as List<ScheduleAppointmentException>);
                }
                else
                {
                return new List<ScheduleAppointmentException>();
                }
            }
            set { Session["ExceptionSchedule"] = value; }
        }

        protected ObservableCollection<ScheduleAppointmentExceptionPcBased> m_ExceptionScheduleScheduleAppointmentsPcBased
        {
            get
            {
                // Null when unset; there is no empty fallback here.
                return Session["m_ExceptionScheduleScheduleAppointmentsPcBased"] as
                    ObservableCollection<ScheduleAppointmentExceptionPcBased>;
            }
            set
            {
                Session["m_ExceptionScheduleScheduleAppointmentsPcBased"] = value;
            }
        }

        /// <summary>
        /// Used to store all the exception schedules.
        /// on Exiting of scheduler this is set to null so that for next schedule it is empty again
        /// </summary>
        protected Dictionary<int, ExceptionSchedule> m_ExceptionScheduleSchedules
        {
            get
            {
                // A missing or null entry yields a fresh empty dictionary that is not stored.
                // Clearing the entry to null therefore makes the next read start empty.
                if (Session["ExceptionScheduleSession"] is Dictionary<int, ExceptionSchedule>)
                {
                    return Session["ExceptionScheduleSession"] as Dictionary<int, ExceptionSchedule>;
                }
                else
                {
                    return new Dictionary<int, ExceptionSchedule>();
                }
            }
            set { Session["ExceptionScheduleSession"] = value; }
        }

        /// <summary>
        /// added as the radschedulerSubmit was not resolving the master page's asp button
        /// </summary>
        protected List<ScheduleAppointment> m_ListofScheduleBoundAppointments
        {
            get
            {
                // Null until a list has been stored.
                return (Session["ScheudleBoundAppointments"] as List<ScheduleAppointment>);
            }
            set
            {
                Session["ScheudleBoundAppointments"] = value;
            }
        }

        /// <summary>
        /// added as the radschedulerSubmit was not resolving the master page's asp button.
        /// </summary>
        protected bool AllowDataBoundListEdit
        {
            get
            {
                // Stored as the text from bool.ToString, "True" or "False", and parsed back with
                // bool.Parse. Reading before the setter has run passes null to bool.Parse, which
                // throws ArgumentNullException.
                string s = Session["AllowDataBoundListEdit"] as string;
                return bool.Parse(s);
            }
            set { Session["AllowDataBoundListEdit"] = value.ToString(); }
        }
        /// <summary>
        /// used as work around so the scheduler on the master page knows when the schedule is nothing.
        /// </summary>
        protected bool ScheduleIsSelected
        {
            get
            {
                // Same text round-trip as AllowDataBoundListEdit, with the same need to be set
                // before the first read.
                string s = Session["ScheduleIsSelected"] as string;
                return bool.Parse(s);
            }
            set { Session["ScheduleIsSelected"] = value.ToString(); }
        }


        /// <summary>
        /// contains the allowed values for the schedule,
        /// key - the actual value for the data type selected
        /// value - string reprsentation of the key,
        /// 
        /// example, SchedDataType is Binary, the dicitionary keys == 1 and 0 and the dicitionary values = active and inactive.
        /// </summary>
        protected SortedDictionary<string, string> m_AllowedValues
        {
            // Null until the allowed values have been stored.
            get { return (Session["AllowedValues"] as SortedDictionary<string, string>); }
            set { Session["AllowedValues"] = value; }
        }

        public string ScheduleNameText
        {
            get { return m_scheduleName; }
            // The name is stored first and the title bar refreshed afterwards, so the refresh runs
            // with the new value already in the session.
            set
            {
                m_scheduleName = value;
                updateTitleBar();
            }
        }

        public string ScheduleDataTypeString
        {
            get { return m_scheduleDataTypeString; }
            // Same store-then-refresh order as ScheduleNameText.
            set
            {
                m_scheduleDataTypeString = value;
                updateTitleBar();
            }
        }

        public string SchedulerTypeString
        {
            // Holds the schedule type as text; ScheduleType parses this string.
            get { return Session["SchedulerTypeString"] as string; }
            set { Session["SchedulerTypeString"] = value; }
        }

        public TORDAVEXScheduleType ScheduleType
        {
            get
            {
                // When SchedulerTypeString is null or is neither a member name nor a number of
                // TORDAVEXScheduleType, TryParse leaves type at the enum's default (zero) value.
                // Both branches therefore return a value, and no exception is raised.
                TORDAVEXScheduleType type;
                if (Enum.TryParse(SchedulerTypeString, out type))
                {
                    return type;
                }
               return type;
            }
            set { Session["CurrentScheduleType"] = value; }
        }

        public int m_baseIndex
        {
            get
            {
                // Convert.ToString turns a missing entry into an empty string instead of throwing.
                // Unlike KeyAddOn, this getter therefore returns 0 when BaseIndex was never set.
                string key = Convert.ToString(Session["BaseIndex"], CultureInfo.InvariantCulture);
                int baseIndex = 0;
                if (!string.IsNullOrWhiteSpace(key) && int.TryParse(key, out baseIndex))
                {
                    return baseIndex;
                }
                return 0;
            }
            set { Session["BaseIndex"] = value; }
        }

        public int m_KMDORCount1
        {
            get
            {
                // Reads with ToString directly, so KMDORCount1 must be set before the first read.
                // Blank or non-numeric text gives 0.
                string key = Session["KMDORCount1"].ToString();
                int oRC = 0;
                if (!string.IsNullOrWhiteSpace(key) && int.TryParse(key, out oRC))
                {
                    return oRC;
                }
                return 0;
            }
            set { Session["KMDORCount1"] = value; }
        }

        public int m_KMDORCount2
        {
            get
            {
                // Same rules as m_KMDORCount1, under its own session key.
                string key = Session["KMDORCount2"].ToString();
                int oRC = 0;
                if (!string.IsNullOrWhiteSpace(key) && int.TryParse(key, out oRC))
                {
                    return oRC;
                }
                return 0;
            }
            set { Session["KMDORCount2"] = value; }
        }

        protected static ITcData DAL
        {
            get
            {
                // Each access builds a new data object from the dbServer and dbName application
                // settings, so every caller gets a separate instance. A missing setting makes
                // AppSettingsReader.GetValue throw InvalidOperationException.
                AppSettingsReader appSettingsReader = new AppSettingsReader();
                ITcData data = new SqlServerData2005(appSettingsReader.GetValue("dbServer", typeof(string)).ToString(),
                                        appSettingsReader.GetValue("dbName", typeof(string)).ToString());
                return data;
            }
        }

        /// <summary>
        /// used to get user to the default.aspx page, if the user doesnt have access to the schedule.aspx page.
        /// </summary>
        private void deniedPermissionRedirect(string reason)
        {
            // The reason is placed as-is into the typ query value and the page name is fixed. For
            // example, reason "x" gives Default.aspx?typ=x&page=ScheduleManager.aspx.
            string url = string.Format(CultureInfo.InvariantCulture, @"Default.aspx?typ={0}&page=ScheduleManager.aspx",
                                                                    reason);
            //stop the request now
            Response.Redirect(url, false);
            // Redirect with false does not abort the thread, so CompleteRequest is what makes
            // ASP.NET skip the remaining pipeline events. Code after a call to this method in the
            // same handler still runs, so a caller that must stop has to return right after it.
            Context.ApplicationInstance.CompleteRequest();
        }
        /// <summary>
        /// Paired show and hide keys, one pair per dialog. Only the string values act as the keys,
        /// so changing a value changes the key, while renaming a constant does not.
        /// </summary>
        protected const string showErrorMessageKey = "ShowErrorMessage";
        protected const string hideErrorMessageKey = "HideErrorMesssage";
        protected const string showScheduleDialogKey = "ShowScheduleDialog";
        protected const string hideSchdeuleDialogKey = "HideScheduleDialog";
        protected const string showExceptionDialogKey = "ShowExcpetionDialog";
        protected const string HideExceptionDialogKey = "HideExceptionDialog";
        protected const string showDateRangeDialogKey = "ShowDateRange";
        protected const string hideDateRangeDialogKey = "HideDateRange";
        protected const string showSingleDateDialogKey = "ShowSingleDate";
        protected const string hideSingleDateDialogKey = "HideSingleDate";
        protected const string showWeekandDayDialogKey = "ShowWeekAndDay";
        protected const string hideWeekandDayDialogKey = "HideWeekAndDay";
        protected const string showPCBasedDialogKey = "ShowPCBased";
        protected const string hidePCBasedDialogKey = "HidePCBased";

        protected const string showSchedulePropertiesKey = "ShowScheduleProperties";
        protected const string hideSchedulePropertiesKey = "HideScheduleProperties";

        protected const string showUnSavedChangesKey = "ShowUnsavedChanges";
        protected const string hideUnsaveChangesKey = "HideUnsavedChanges";

        /// <summary>
        /// Fixed captions for the three add actions offered in the menu.
        /// </summary>
        private const string _menuItemPCBased = "Add PC-Based Appointment";
        private const string _menuItemWeekly = "Add Weekly Schedule";
        private const string _menuItemException = "Add Exception Schedule";

        #endregion

        /// <summary>
        /// Plain per-request fields. Unlike the session-backed properties above, these return to
        /// their defaults on every postback, because each request is handled by a new page
        /// instance.
        /// </summary>
        protected bool DialogResult;
        private bool _updateYearView;
        private int appIDCount;
        protected int m_ExceptionSchedulescheduleID;
        /// <summary>
        /// Per-request like the fields around it, so the editing flag does not carry over to the
        /// next postback.
        /// </summary>
        private bool _ExceptionSchedulecellEditing;                //is the scheduler in editing mode.
        private TORDAVEXScheduleType _PCBasedscheduleType;
        private TORDAVEXScheduleType _ScheduleDialogscheduleType;
    
    
        private MySchedulePropertiesChangedHandler dx;

        #region page controls

        /// <summary>
        /// Code-behind fields for the page's server controls. ASP.NET assigns each one by matching
        /// its name to a control ID in the markup, so renaming a field without renaming the control
        /// leaves it null.
        /// </summary>
        protected HiddenField hdnSelectedDate;
        protected RadSplitter radSpiliter;
        protected RadPane sidePanelPane;
        protected RadPanelBar schedulerSidePanels;
        protected RadSplitBar RadSplitbar1;
        protected RadPane schedulerPane;
        protected RadLabel lblScheduleName;
        protected UpdatePanel udpSchedulePanel;
        protected RadAjaxManager RadAjaxManager2;
        /// <summary>
        /// The main scheduler control. Its two context menus are declared right after it and belong
        /// to the appointment and time-slot areas their names describe.
        /// </summary>
        protected RadScheduler RadScheduler1;
        protected RadSchedulerContextMenu SchedulerAppointmentSlotContextMenu;
        protected RadSchedulerContextMenu SchedulerTimeSlotContextMenu;
        protected UserControls.KMDAnnualYearView KMDYearView;
        protected RadToolTip RadToolTip1;
        protected RadToolTip RadToolTip2;
        protected UpdatePanel udpUnsavedControls;
        protected HiddenField hiddenScheduleName;
        protected RadLabel lblunsavedChanges;
        protected RadButton btnSaveSchedule;
        /// <summary>
        /// From here on, each RadWindow is followed by the update panel and inputs that make up
        /// that dialog's content. The dialog keys above come in show and hide pairs that correspond
        /// to these windows.
        /// </summary>
        protected RadWindow ErrorMessagePopupWindow;
        protected UpdatePanel udpErrorMessage;
        protected RadLabel lblemErrorMessage;
        protected RadButton btnemSubmit;
        protected RadWindow CalendarDateEntryDateRangeWindow;
        protected UpdatePanel updCalMultiDateWindow;
        protected RadCalendar cdedrCalStartDate;
        protected RadCalendar cdedrCalEndDate;
        protected RadLabel RadLabel6;
        protected HtmlGenericControl Div1;
        protected RadDropDownList cdedrDdlStartWeekday;
        protected RadDropDownList cdedrDdlStartMonth;
        protected RadDropDownList cdedrDdlStartDay;
        protected RadTextBox cdedrtxtStartYear;
        protected RadButton cdedrbtnStartAnyYear;
        protected RadLabel RadLabel7;
        protected HtmlGenericControl Div2;
        protected RadDropDownList cdedrDdlStopWeekday;
        protected RadDropDownList cdedrDdlStopMonth;
        protected RadDropDownList cdedrDdlStopDay;
        protected RadTextBox cdedrtxtStopYear;
        protected RadButton cdedrbtnStopAnyYear;
        protected RadButton cdedrbtnSubmit;
        protected RadButton cdedrbtnCancel;
        protected RadWindow CalendarDateEntrySingleDateWindow;
        protected UpdatePanel upSingleDateWindow;
        protected RadCalendar cdesdcalCalendar;
        protected RadDropDownList cdesdDdlWeekday;
        protected RadDropDownList cdesdDdlMonth;
        protected RadDropDownList cdesdDdlDay;
        protected RadTextBox cdesdtxtYear;
        protected RadButton cdesdbtnAnyYear;
        protected RadButton cdesdbtnSubmit;
        protected RadButton cdesdbtnCancel;
        protected RadWindow ExceptionScheduleWindow;
        protected UpdatePanel upEdtExceptioSch;
        protected HtmlGenericControl Div3;
        protected RadTextBox estxtScheduleNumber;
        protected RadLabel RadLabel8;
        protected HtmlGenericControl Div4;
        protected RadRadioButton rrbtnSingleDate;
        protected RadRadioButton rrbtnDateRange;
        protected RadRadioButton rrbtnWeekNDay;
        protected RadRadioButton rrbtnCalendarObj;
        protected HtmlTable esSingleDateControls;
        protected RadTextBox eslblSingleDateRecurrenceLabel;
        protected HtmlTable esDateaRangeControls;
        protected RadTextBox eslblDateRangeReccurenceLable1;
        protected RadLabel eslblDateRangeReccurencetoLabel;
        protected RadTextBox eslblDateRangeReccurenceLable2;
        protected HtmlTable esWeekAndDayControls;
        protected RadTextBox esWeekAndDayReccurenceLabel;
        protected RadLabel RadLabel9;
        protected HtmlGenericControl Div5;
        protected RadGrid esgrdTimeValuePairs;
        protected RadButton esbtnTimeValuePairsAdd;
        protected RadButton esbtnTimeValuePairsDelete;
        protected HtmlGenericControl Div6;
        protected RadDropDownList esddlEventProirity;
        protected RadButton esdbtnAccept;
        protected RadButton esdbtnCancel;
        protected RadWindow PCBasedScheduleWindow;
        protected UpdatePanel udpPCBasedScheduleWindow;
        protected RadTimePicker pcbstpkStartTime;
        protected RadTimePicker pcbstpkStopTime;
        protected UserControls.ScheduleValue pcbsScheduleValue;
        protected RadButton pcbbtnSubmit;
        protected RadButton pcbbtnCancel;
        protected RadWindow ScheduleDialogWindow;
        protected UpdatePanel udpScheduleDialogPanel;
        protected RadLabel RadLabel10;
        protected HtmlGenericControl Div7;
        protected RadDropDownList sdddlStartDay;
        protected RadTimePicker sddtpStartDate;
        protected RadDropDownList sdddlStopDay;
        protected RadTimePicker sddtpStopDate;
        protected RadLabel sdlblDaysOfTheWeek;
        protected HtmlGenericControl sdtdivDaysOfTheWeek;
        protected HtmlTable sdtblDaysOfTheWeek;
        protected RadCheckBox sdcbxSunday;
        protected RadCheckBox sdcbxMonday;
        protected RadCheckBox sdcbxTuesday;
        protected RadCheckBox sdcbxWednesday;
        protected RadCheckBox sdcbxThursday;
        protected RadCheckBox sdcbxFriday;
        protected RadCheckBox sdcbxSaturday;
        protected HtmlGenericControl sdOverrideDiv;
        protected RadLabel sdlblKMDOverride;
        protected HtmlGenericControl sddivKMDOverride;
        protected HtmlTable sdtblKMDOverride;
        protected RadDropDownList sdcmbKMDOverrideNumber;
        protected RadLabel sdlblKMDOverrideNumber;
        protected RadLabel sdlblScheduleValue;
        protected HtmlGenericControl sddivScheduleValue;
        protected UserControls.ScheduleValue sdScheduleValue;
        protected RadLabel sdKMDValue;
        protected RadButton sdbtnSubmit;
        protected RadButton sdbtnCancel;
        protected RadWindow SchedulePropertiesDialogWindow;
        protected UpdatePanel udpScheduleProperties;
        protected RadLabel lblEffectivePrd;
        protected HtmlGenericControl Div8;
        protected HtmlGenericControl Div9;
        protected RadLabel RadLabel4;
        protected RadTextBox spdtxtbStartDate;
        protected HtmlGenericControl Div10;
        protected HtmlGenericControl Div11;
        protected RadLabel RadLabel5;
        protected RadTextBox spdtxtbEndDate;
        protected RadButton spdbtnTimeEdit;
        protected RadLabel lblDefaultSchVal;
        protected HtmlGenericControl divDefaultSchVal;
        protected UserControls.ScheduleValue spdScheduleValue;
        protected RadButton spdbtnSubmit;
        protected RadButton spdbtnCancel;
        protected RadWindow WeekAndDayEntryWindow;
        protected UpdatePanel upWeekNDayWindow;
        protected RadDropDownList wdeddlWeekOfMonth;
        protected RadDropDownList wdeddlWeekDay;
        protected RadDropDownList wdeddlMonth;
        protected RadButton wdebtnSubmit;
        protected RadButton wdebtnCancel;
        protected RadWindow UnsavedChangesWindow;
        protected RadButton btnUnsavedContinue;
        protected RadButton btnUnsavedCancel;
        protected RadCodeBlock RadCodeBlock1;

        #endregion

    }
}
