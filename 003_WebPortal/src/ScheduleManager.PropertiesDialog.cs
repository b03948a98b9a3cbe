/*
 * Runs three popup dialogs of the schedule manager page: adding weekly appointments, editing
 * schedule properties (effective period and default value), and entering a week-and-day
 * recurrence. Values that must survive postbacks are kept in Session under fixed keys. Initialize
 * methods store them there, and the OK handlers later read them back, so the initialize call must
 * come first. Windows open and close through client startup scripts whose keys take a freshly
 * incremented KeyAddOn. On any caught exception, the full exception text goes into
 * lblemErrorMessage and the error popup is shown the same way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NortaZo.TC.WebPortal;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.IntegrationGlobals;
using Telerik.Web.UI;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        /// <summary>
        /// Passed to SetSubjectString with each dialog value. invalidToolTipMessage is instead
        /// appended after the raw value in tooltips when SetSubjectString reports the value
        /// invalid.
        /// </summary>
        protected string invalidMessage = " (Invalid)";
        protected string invalidToolTipMessage = "(Value is Out of Range)";
        protected List<SchedulerTreeViewRow> _scheduleCategoriesAndGroups = new List<SchedulerTreeViewRow>();
        protected object ViewportChangeLock = new object();
        private ScheduleGlobals scheduleGlobals = new ScheduleGlobals();
        private RadTreeView RadTreeView1 = new RadTreeView();

        private RadGrid grdSidePanelExceptions = new RadGrid();

        private RadLabel txtSidePanelPropertiesDefaultValue = new RadLabel();
        private RadLabel txtSidePanelPropertiesStartDate = new RadLabel();
        private RadLabel txtSidePanelPropertiesStopDate = new RadLabel();

        private RadButton btnSidePanelProperties = new RadButton();

        private UpdatePanel exceptionGridUpdatePanel = new UpdatePanel();
        private UpdatePanel schedulePropertiesUpdatePanel = new UpdatePanel();

        /// <summary>
        /// OK button was pressed. Add this this screen to list. Added for weekly schedules will exceed a week
        /// </summary>
        protected void sdSubmitWeeklyAdd(object sender, EventArgs e)
        {
            // Builds one appointment that may span several days. The other branch adds a separate
            // same-day appointment for each checked weekday.
            if (!isOneDay)
            {
                DialogResult = true;
                bool isValidValue = true;

                DateTime today = System.DateTime.Today;
                // Sunday of the current week, since DayOfWeek numbers Sunday as 0.
                DateTime weekStart = today.AddDays(-(int)today.DayOfWeek);
                DateTime startDay = new DateTime();

                DateTime endDay = new DateTime();

                // The start dropdown's index is used as a day offset from that Sunday.
                startDay = weekStart.AddDays((int)sdddlStartDay.SelectedIndex);
                // A later stop index just adds the difference. For example, start index 1 and stop
                // index 4 give an end three days after the start.
                if (sdddlStartDay.SelectedIndex < sdddlStopDay.SelectedIndex)
                {
                    endDay = startDay.AddDays(sdddlStopDay.SelectedIndex - sdddlStartDay.SelectedIndex);
                }
                else
                {
                    endDay = startDay;
                    // Otherwise it walks forward until the weekday matches the stop dropdown's
                    // value. From Friday to a stop of Monday that is three steps, and an equal day
                    // stops at once. The value must be a DayOfWeek name, or Enum.Parse throws. Any
                    // valid name is reached within seven steps.
                    while (endDay.DayOfWeek != (DayOfWeek)Enum.Parse(typeof(DayOfWeek), sdddlStopDay.SelectedValue))
                    {
                        endDay = endDay.AddDays(1);
                    }
                }
                int scheduleCounter = 0;
                foreach (SchedulerTordavexWeeklyAppointment item in m_weeklyScheduleItems)
                {
                    // Renumbers existing weekly items for the start day as 0, 1, 2 in list order.
                    // The new appointment then takes the next number, so two existing Monday items
                    // give it wk.Monday.2.
                    if (item.linkId.Contains("wk") && item.linkId.Contains(startDay.DayOfWeek.ToString()))
                    {
                        item.linkId = "wk." + startDay.DayOfWeek.ToString() + "." + scheduleCounter.ToString();
                        scheduleCounter++;
                    }
                }
                _ScheduleDialogAppointment.LinkId = "wk." + startDay.DayOfWeek.ToString() + "." + scheduleCounter.ToString();
                // Sets the appointment's subject from the entered value and reports through
                // isValidValue whether the value passed the data type and allowed-value check.
                _ScheduleDialogAppointment.SetSubjectString(
                    sdScheduleValue.Value,
                    _dataTypeString,
                    _allowedValues,
                    invalidMessage,
                    out isValidValue);

                // Both time pickers must have a time selected, because SelectedTime.Value is read.
                _ScheduleDialogAppointment.Start = new DateTime(
                   startDay.Year,
                   startDay.Month,
                   startDay.Day,
                   sddtpStartDate.SelectedTime.Value.Hours,
                   sddtpStartDate.SelectedTime.Value.Minutes,
                   sddtpStartDate.SelectedTime.Value.Seconds);

                _ScheduleDialogAppointment.End = new DateTime(
                    endDay.Year,
                    endDay.Month,
                    endDay.Day,
                    sddtpStopDate.SelectedTime.Value.Hours,
                    sddtpStopDate.SelectedTime.Value.Minutes,
                    sddtpStopDate.SelectedTime.Value.Seconds);

                // Only the day-of-month is compared. A multi-day span shows full date-times in the
                // tooltip, and a same-day one shows only the times.
                if (_ScheduleDialogAppointment.Start.Day != _ScheduleDialogAppointment.End.Day)
                {
                    _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.ToString()
                        + " - " + _ScheduleDialogAppointment.End.ToString()
                            + "\nValue: " + (isValidValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + invalidToolTipMessage);
                }
                else
                {
                    _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.TimeOfDay.ToString()
                        + " - " + _ScheduleDialogAppointment.End.TimeOfDay.ToString()
                            + "\nValue: " + (isValidValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + invalidToolTipMessage);
                }

                // Hands the prepared _ScheduleDialogAppointment to the weekly dialog's OK logic to
                // add it.
                dlgWeekly_OK_Click(sender, e);
            }
            else
            {
                DialogResult = true;
                bool isValidValue = true;

                DateTime startDay = new DateTime();

                // Time is dropped so that later additions land at midnight of each day.
                startDay = new DateTime(
                _ScheduleDialogAppointment.Start.Year,
                _ScheduleDialogAppointment.Start.Month,
                _ScheduleDialogAppointment.Start.Day);

                // Moves back to the Sunday of the appointment's week.
                startDay = startDay.AddDays(-(int)startDay.DayOfWeek);

                // Since startDay is now a Sunday, j starts at 0 and stays equal to startDay's
                // weekday while both advance together. Each j is matched to a RecurrenceDay
                // through its DayOfWeek name. For example, with Monday and Wednesday in days, it
                // adds two appointments on passes 1 and 3.
                for (int j = Convert.ToInt32(startDay.DayOfWeek); j <= 6; j++)
                {
                    //workaround because trying to set a dialogappointment to exceed days messes up the appointment

                    if (days.Contains((RecurrenceDay)Enum.Parse(typeof(RecurrenceDay), Enum.GetName(typeof(DayOfWeek), j))))
                    {

                        // finds the last ID that was used for each week day +1.  A new ID is used for each new schedule appointment created.

                        int scheduleCounter = 0;
                        foreach (SchedulerTordavexWeeklyAppointment item in m_weeklyScheduleItems)
                        {
                            if (item.linkId.Contains("wk") && item.linkId.Contains(Enum.GetName(typeof(DayOfWeek), j)))
                            {
                                item.linkId = "wk." + Enum.GetName(typeof(DayOfWeek), j) + "." + scheduleCounter.ToString();
                                scheduleCounter++;
                            }
                        }
                        _ScheduleDialogAppointment.LinkId = "wk." + Enum.GetName(typeof(DayOfWeek), j) + "." + scheduleCounter.ToString();
                        //end of code that finds correct ID to use
                        _ScheduleDialogAppointment.SetSubjectString(
                            sdScheduleValue.Value,
                            _dataTypeString,
                            _allowedValues,
                            invalidMessage,
                            out isValidValue);

                        //changed the date of the day to the day of the week
                        _ScheduleDialogAppointment.Start = new DateTime(
                            startDay.Year,
                            startDay.Month,
                            startDay.Day,
                            sddtpStartDate.SelectedTime.Value.Hours,
                            sddtpStartDate.SelectedTime.Value.Minutes,
                            sddtpStartDate.SelectedTime.Value.Seconds);

                        // Start and end fall on the same date here, so the tooltip below uses the
                        // time-only form.
                        _ScheduleDialogAppointment.End = new DateTime(
                            startDay.Year,
                            startDay.Month,
                            startDay.Day,
                            sddtpStopDate.SelectedTime.Value.Hours,
                            sddtpStopDate.SelectedTime.Value.Minutes,
                            sddtpStopDate.SelectedTime.Value.Seconds);

                        if (_ScheduleDialogAppointment.Start.Day != _ScheduleDialogAppointment.End.Day)
                        {
                            _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.ToString()
                                + " - " + _ScheduleDialogAppointment.End.ToString()
                                    + "\nValue: " + (isValidValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + invalidToolTipMessage);
                        }
                        else
                        {
                            _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.TimeOfDay.ToString()
                                + " - " + _ScheduleDialogAppointment.End.TimeOfDay.ToString()
                                    + "\nValue: " + (isValidValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + invalidToolTipMessage);
                        }

                        // The same _ScheduleDialogAppointment is overwritten on each pass, so each
                        // call sees only that day's values.
                        dlgWeekly_OK_Click(sender, e);
                    }

                    // Advances every pass, checked or not, to keep the date in step with j.
                    startDay = startDay.AddDays(1);

                }
            }
        }

        #region Side Panel Methods

        /// <summary>
        /// Returns the DayOfWeek number of the first checked box in Sunday-to-Saturday order. With
        /// Tuesday and Friday checked, it returns 2.
        /// </summary>
        protected int getFirstCheckedDay()
        {
            if (sdcbxSunday.Checked == true)
            {
                return (int)DayOfWeek.Sunday;
            }
            else if (sdcbxMonday.Checked == true)
            {
                return (int)DayOfWeek.Monday;
            }
            else if (sdcbxTuesday.Checked == true)
            {
                return (int)DayOfWeek.Tuesday;
            }
            else if (sdcbxWednesday.Checked == true)
            {
                return (int)DayOfWeek.Wednesday;
            }
            else if (sdcbxThursday.Checked == true)
            {
                return (int)DayOfWeek.Thursday;
            }
            else if (sdcbxFriday.Checked == true)
            {
                return (int)DayOfWeek.Friday;
            }
            else if (sdcbxSaturday.Checked == true)
            {
                return (int)DayOfWeek.Saturday;
            }
            // Returns 7, outside the 0 to 6 weekday range, when no box is checked.
            return 7;
        }

        #endregion

        #region Schedule Properties Dialog
        public WeeklyDialogOperation ScheduleDialogDlgOperation
        {
            get
            {
                return _ScheduleDialogdlgOperation;

            }
        }

        public ScheduleAppointmentWeekly ScheduleDialogAppointment
        {
            get
            {
                return _ScheduleDialogAppointment;
            }
        }

        public ScheduleAppointmentWeekly ScheduleDialogOldAppointment
        {
            get
            {
                return _ScheduleDialogoldAppointment;
            }
        }
        /// <summary>
        /// Stored in Session, so it survives postbacks. The as cast yields null when the key is
        /// missing or holds another type.
        /// </summary>
        private BACnetDateRange _SchedulePropertieseffectivePeriod
        {
            get
            {
                return Session["_SchedulePropertieseffectivePeriod"] as BACnetDateRange;
            }
            set
            {
                Session["_SchedulePropertieseffectivePeriod"] = value;
            }
        }
        /// <summary>
        /// Session-backed as well. OK click replaces it with a new instance on each press.
        /// </summary>
        private MySchedulePropertiesChangedEventArgs mySchedulePropertiesChangeEventArgs
        {
            get
            {
                return Session["mySchedulePropertiesChangeEventArgs"] as MySchedulePropertiesChangedEventArgs;
            }
            set
            {
                Session["mySchedulePropertiesChangeEventArgs"] = value;
            }
        }
        /// <summary>
        /// Prepares the properties dialog and must run before the OK or edit handlers, which read
        /// the period it stores in Session.
        /// </summary>
        public void SchedulePropertiesDialogInitilize(TORDAVEXScheduleType scheduleType, BACnetDateRange effectivePeriod, string dataTypeString,
            SortedDictionary<string, string> allowedValues, string defaultDataTypeString, string defaultValue
          )
        {
            try
            {
                sdrButtonClickedToOpen = "ScheduleProperties";
                _SchedulePropertiesdataTypeString = dataTypeString;
                _SchedulePropertiesdefaultDataTypeString = defaultDataTypeString;
                _SchedulePropertiesdefaultValue = defaultValue;
                // Attaches the date-range edit handler to the edit button on each call.
                spdbtnTimeEdit.Click += new EventHandler(btnEdit_Click);

                // Only boolean schedules show a default-value editor. Other types hide the label
                // and container.
                if (scheduleType == TORDAVEXScheduleType.BOOLEAN)
                {
                    spdScheduleValue.Visible = true;
                    lblDefaultSchVal.Visible = true;
                    divDefaultSchVal.Style["display"] = "block";

                    // A copy is made so that the extra entry does not change the caller's
                    // dictionary. Add throws if allowedValues already has a key of "null", which
                    // lands in the catch.
                    SortedDictionary<string, string> newAllowedValues = new SortedDictionary<string, string>(allowedValues);
                    newAllowedValues.Add("null", "None");

                    spdScheduleValue.DataList = newAllowedValues;
                    spdScheduleValue.DataType = _SchedulePropertiesdataTypeString;

					// When the default's type is DATA_TYPE_NULL, the "null" key is selected, which
					// shows as None.
					spdScheduleValue.Value = _SchedulePropertiesdefaultDataTypeString != "DATA_TYPE_NULL" ?
						_SchedulePropertiesdefaultValue :
						"null";
                }
                else
                {
                    spdScheduleValue.Visible = false;
					lblDefaultSchVal.Visible = false;
                    divDefaultSchVal.Style["display"] = "none";
                }


				// Saved before SetEffectivePeriodText, which reads it back from Session. A null
				// period makes that call throw, which the catch reports.
				_SchedulePropertieseffectivePeriod = effectivePeriod;
                this.SetEffectivePeriodText();
                                
                // Refreshes the dialog's partial-page region so the new values reach the browser.
                udpScheduleProperties.Update();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                // RegisterStartupScript ignores a second script with the same type and key, so the
                // counter makes each key new within the request.
                KeyAddOn++;

                // The load handler shows the window once and then removes itself, so later partial
                // loads do not show it again.
                string chkScript1 = "function JSErrorPopup()" +
                   "{$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); " +
                   "Sys.Application.remove_load(JSErrorPopup);}" +
                   "Sys.Application.add_load(JSErrorPopup);";

                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     showErrorMessageKey + KeyAddOn, chkScript1, true);
            }
        }
        public void SchedulePropertyDialogButton_OK_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = true;

                // The handler is subscribed right before firing so that it runs within this same
                // call.
                MySchedulePropertiesChangedEvent += new MySchedulePropertiesChangedHandler(_dlgSchedProperties_MySchedulePropertiesChangedEvent);
                mySchedulePropertiesChangeEventArgs = new MySchedulePropertiesChangedEventArgs();

                // Copies the period, possibly already changed through the date-range dialog, into
                // the arguments that the handlers receive.
                mySchedulePropertiesChangeEventArgs.EffectivePeriod = _SchedulePropertieseffectivePeriod;
                FireSchedulePropertiesChangedEvent(mySchedulePropertiesChangeEventArgs);
                
                // Runs the page's own properties OK logic after the event handlers.
                dlgProperties_OK_Click(sender, e);
                

                KeyAddOn++;

                string chkScript2 = "function JSScheduleProperties()" +
                   "{$find(\"" + SchedulePropertiesDialogWindow.ClientID + "\").close(); " +
                   "Sys.Application.remove_load(JSScheduleProperties);}" +
                   "Sys.Application.add_load(JSScheduleProperties);";

                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     hideSchedulePropertiesKey + KeyAddOn, chkScript2, true);

                // Changes stay pending until Save is pressed, so Save is enabled and a notice is
                // shown.
                btnSaveSchedule.Enabled = true;
                lblunsavedChanges.Text = "Unsaved changes. Must click Save for changes to take effect.";
                lblunsavedChanges.Visible = true;
                udpUnsavedControls.Update();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;

                string chkScript1 = "function JSErrorPopup()" +
                   "{$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); " +
                   "Sys.Application.remove_load(JSErrorPopup);}" +
                   "Sys.Application.add_load(JSErrorPopup);";

                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     showErrorMessageKey + KeyAddOn, chkScript1, true);

                // DialogResult was set true at the start, so a failure anywhere resets it.
                DialogResult = false;
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one has no catch, so any exception propagates.
        /// </summary>
        public void SchedulePropertyDialogButton_Cancel_Click(object sender, EventArgs e)
        {
            //restore changes so if you make changes and then close with cancel then reopen the window the
            //modified values display again
            _SchedulePropertieseffectivePeriod = m_effectivePeriodProp;

            KeyAddOn++;

            string chkScript2 = "function JSScheduleProperties()" +
               "{$find(\"" + SchedulePropertiesDialogWindow.ClientID + "\").close(); " +
               "Sys.Application.remove_load(JSScheduleProperties);}" +
               "Sys.Application.add_load(JSScheduleProperties);";

            ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                 hideSchedulePropertiesKey + KeyAddOn, chkScript2, true);

            DialogResult = false;
        }

        public void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // Loads the current session period into the date-range dialog before showing it.
                this.CalendarDateEntryDateRangeInitilize(_SchedulePropertieseffectivePeriod);
                KeyAddOn++;

                string chkScript1 = "function JSDateRangePopup()" +
                   "{$find(\"" + CalendarDateEntryDateRangeWindow.ClientID + "\").show(); " +
                   "Sys.Application.remove_load(JSDateRangePopup);}" +
                   "Sys.Application.add_load(JSDateRangePopup);";

                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     showDateRangeDialogKey + KeyAddOn, chkScript1, true);

                // Pushes the refreshed date-range window content to the browser.
                updCalMultiDateWindow.Update();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;

                string chkScript1 = "function JSErrorPopup()" +
                   "{$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); " +
                   "Sys.Application.remove_load(JSErrorPopup);}" +
                   "Sys.Application.add_load(JSErrorPopup);";

                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     showErrorMessageKey + KeyAddOn, chkScript1, true);
            }
        }


        /// <summary>
        /// Fills the start and end text boxes from the period stored in Session. It throws if that
        /// value is missing.
        /// </summary>
        private void SetEffectivePeriodText()
        {
            spdtxtbStartDate.Text = _SchedulePropertieseffectivePeriod.StartDate.ToString();
            spdtxtbEndDate.Text = _SchedulePropertieseffectivePeriod.EndDate.ToString();
            

        }

        /// <summary>
        /// A read-only public view of the same session value.
        /// </summary>
        public BACnetDateRange ScheudlePropertiesEffectivePeriod
        {
            get { return _SchedulePropertieseffectivePeriod; }
        }
        

        public event MySchedulePropertiesChangedHandler MySchedulePropertiesChangedEvent;

        public void FireSchedulePropertiesChangedEvent(MySchedulePropertiesChangedEventArgs e)
        {
            // With no subscribers, the event is null and nothing is raised. Otherwise handlers run
            // synchronously, in the order they subscribed.
            if (MySchedulePropertiesChangedEvent != null)
            {
                MySchedulePropertiesChangedEvent(this, e);
            }
        }
        #endregion

        #region Week And Day Edit Methods
        /// <summary>
        /// Shared by the initialize, OK and read-out members. GetWeekAndDay writes into the object
        /// returned here, so initialization must have stored one.
        /// </summary>
        private BACnetWeekNDay _weekAndDaybacWeekAndDay
        {
            get
            {
                return Session["WeekAndDayPopupValue"] as BACnetWeekNDay;
            }
            set
            {
                Session["WeekAndDayPopupValue"] = value;
            }
        }

        public void WeekAndDayEntryInitilize(BACnetWeekNDay bacWeekAndDay)
        {
            try
            {
                // A missing value becomes a blank entry, with week of month -1 and day and month
                // 0.
                if (bacWeekAndDay == null)
                {
                    bacWeekAndDay = new BACnetWeekNDay();

                    bacWeekAndDay.weekOfMonth = (BACstac_Week_Of_Month)(-1);
                    bacWeekAndDay.dayOfWeek = 0;
                    bacWeekAndDay.month = 0;
                }
                // Stored before SetWeekAndDay so that the OK handler later reads and updates the
                // same session entry.
                _weekAndDaybacWeekAndDay = bacWeekAndDay;
                this.SetWeekAndDay(_weekAndDaybacWeekAndDay);

            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;

                string chkScript1 = "function JSErrorPopup()" +
                   "{$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); " +
                   "Sys.Application.remove_load(JSErrorPopup);}" +
                   "Sys.Application.add_load(JSErrorPopup);";

                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     showErrorMessageKey + KeyAddOn, chkScript1, true);
            }

        }

        /// <summary>
        /// Copies the dropdown choices into the session value, shows its text, closes the window
        /// and applies it to the exception schedule.
        /// </summary>
        public void WeekAndDayEntryOKButton_Click(object sender, EventArgs e)
        {
            try
            {
                this.GetWeekAndDay();
                esWeekAndDayReccurenceLabel.Text = _weekAndDaybacWeekAndDay.ToString();
                DialogResult = true;

                KeyAddOn++;

                string chkScript1 = "function JSWeekAndDayPopup()" +
                   "{$find(\"" + WeekAndDayEntryWindow.ClientID + "\").close(); " +
                   "Sys.Application.remove_load(JSWeekAndDayPopup);}" +
                   "Sys.Application.add_load(JSWeekAndDayPopup);";
                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     hideWeekandDayDialogKey + KeyAddOn, chkScript1, true);
                // Applied after the close script is registered. A failure here still sets
                // DialogResult to false in the catch.
                _ExceptionScheduleSchedule.PeriodEntry = WDWeekAndDay;
                SetRecurrenceRule();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;

                string chkScript1 = "function JSErrorPopup()" +
                   "{$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); " +
                   "Sys.Application.remove_load(JSErrorPopup);}" +
                   "Sys.Application.add_load(JSErrorPopup);";

                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                     showErrorMessageKey + KeyAddOn, chkScript1, true);

                DialogResult = false;
            }
        }

        /// <summary>
        /// Closes the window without reading the dropdowns, but still rebuilds the recurrence rule
        /// from the current state.
        /// </summary>
        public void WeekAndDayEntryCancelButton_Click(object sender, EventArgs e)
        {
            KeyAddOn++;

            string chkScript1 = "function JSWeekAndDayPopup()" +
               "{$find(\"" + WeekAndDayEntryWindow.ClientID + "\").close(); " +
               "Sys.Application.remove_load(JSWeekAndDayPopup);}" +
               "Sys.Application.add_load(JSWeekAndDayPopup);";

            ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                 hideWeekandDayDialogKey + KeyAddOn, chkScript1, true);
            SetRecurrenceRule();
            DialogResult = false;
        }

        /// <summary>
        /// Maps the value's fields directly to dropdown indices. Week of month -1 uses index 0.
        /// </summary>
        private void SetWeekAndDay(BACnetWeekNDay bacWeekAndDay)
        {

            // Week of month 0 also maps to index 0. GetWeekAndDay then turns it into -1, while 2
            // round-trips as 2.
            wdeddlWeekOfMonth.SelectedIndex = (int)bacWeekAndDay.weekOfMonth == -1 ? 0 : (int)bacWeekAndDay.weekOfMonth;

            // Day and month numbers are used directly as indices, so 0 selects the first entry of
            // each list.
            wdeddlWeekDay.SelectedIndex = (int)bacWeekAndDay.dayOfWeek;

            wdeddlMonth.SelectedIndex = (int)bacWeekAndDay.month;
        }

        private void GetWeekAndDay()
        {
            // Index 0 is read back as -1, and any other index is cast to the enum unchanged.
            _weekAndDaybacWeekAndDay.weekOfMonth = (BACstac_Week_Of_Month)(wdeddlWeekOfMonth.SelectedIndex == 0 ? -1 : wdeddlWeekOfMonth.SelectedIndex);
            _weekAndDaybacWeekAndDay.dayOfWeek = (BACstac_Day_Of_Week)wdeddlWeekDay.SelectedIndex;
            _weekAndDaybacWeekAndDay.month = (BACstac_Month)wdeddlMonth.SelectedIndex;
        }

        /// <summary>
        /// Returns the session value, which OK click assigns as the exception schedule's period
        /// entry.
        /// </summary>
        public BACnetWeekNDay WDWeekAndDay
        {
            get
            {
                return _weekAndDaybacWeekAndDay;
            }
        }


        #endregion

        /// <summary>
        /// Closes the error popup with the same self-removing load-handler pattern used to open it.
        /// </summary>
        public void btnemSubmit_onClick(object sender, EventArgs e)
        {
            KeyAddOn++;

            string chkScript2 = "function JSErrorPopup()" +
               "{$find(\"" + ErrorMessagePopupWindow.ClientID + "\").close(); " +
               "Sys.Application.remove_load(JSErrorPopup);}" +
               "Sys.Application.add_load(JSErrorPopup);";

            ScriptManager.RegisterStartupScript(Page, this.Page.GetType(),
                 hideErrorMessageKey + KeyAddOn, chkScript2, true);
        }

        protected void btnUnsavedContinue_Click(object sender, EventArgs e)
        {
        }

        protected void btnUnsavedCancel_Click(object sender, EventArgs e)
        {
        }

        private int _ExceptionSchedulescheduleID = -1;
        private int _ExceptionScheduleexceptionNumber = -1;
        private string _ExceptionScheduledataTypeString = string.Empty;

        /// <summary>
        /// An observable collection of number and name pairs. Each entry displays its name through
        /// ExceptionScheduleID.ToString.
        /// </summary>
        ObservableCollection<ExceptionScheduleID> _ExceptionSchedulescheduleNumberComboSource =
            new ObservableCollection<ExceptionScheduleID>();
        private SortedDictionary<string, string> _PCBasedallowedValues = new SortedDictionary<string, string>();
        private string _PCBaseddataTypeString = string.Empty;

        private string _SchedulePropertiesdataTypeString = string.Empty;
        private string _SchedulePropertiesdefaultDataTypeString = string.Empty;
        private string _SchedulePropertiesdefaultValue = string.Empty;
    }
}
