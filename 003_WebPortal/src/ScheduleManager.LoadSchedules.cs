/*
 * Loads schedule data handed to completion callbacks into page fields, then expands it into dated
 * appointments for the RadScheduler and the exception grid in the side panel. GetScheduleCompleted
 * turns the wire-format dates into BACnet period entries and builds numbered exception schedules.
 * The KMD callbacks split weekly items from override items, and the PC-based callback builds its
 * own appointment list. The Calculate methods expand stored items over a date range into
 * appointment fields, and updateCalendarAppointments merges those fields into scheduleAppointments
 * and rebinds the controls. Caught exceptions are shown through a one-shot startup script that
 * opens the error popup.
 */
#region Using_Directives
using ComponentArt.Web.UI;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.DataAccessLayer;
using NortaZo.TC.Globals;
using NortaZo.TC.IntegrationGlobals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Services.Protocols;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.IO.Compression;
#endregion

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        #region Private Methods - Calculations/Private Helper Fuctions/Event handlers

        /// <summary>
        /// Event handler for the complete Schedule call
        /// </summary>
        /// <param name="result"></param>
        private void GetScheduleCompleted(int scheduleID, string scheduleDataTypeString, SortedDictionary<String, String> allowedValues, 
            SchedulerScheduleDefault scheduleDefault, List<SchedulerTordavexWeeklyAppointment> weeklySchedule,
            List<SchedulerTordavexExceptionSchedule> exceptionSchedules, ScheudleBACnetDateRange effectivePeriod, bool result, string statusMessage)
        {            
            //enable the properties button if it is not already enabled
            btnSidePanelProperties.Enabled = true;

            // Everything below, including the error branch and the property panel refresh, runs
            // inside this try, so any exception in conversion or binding is shown as its full text
            // in the error popup.
            try
            {
                // On success the incoming schedule replaces the page state. On failure only the
                // popup script is registered, and the default value and date text further down are
                // still filled from the passed defaults and the current m_effectivePeriodProp.
                if (result) //if the call was made successfully
                {
                    
                    // The month and day-of-week numbers are cast straight to the BACstac enums, so
                    // the wire values must use the same numbering as those enums.
                    BACDate startDate = new BACDate(effectivePeriod.StartDate.Year, (BACstac_Month)effectivePeriod.StartDate.Month,
                        effectivePeriod.StartDate.DayOfMonth, (BACstac_Day_Of_Week)effectivePeriod.StartDate.DayOfWeek);
                    BACDate stopDate = new BACDate(effectivePeriod.EndDate.Year, (BACstac_Month)effectivePeriod.EndDate.Month, 
                    effectivePeriod.EndDate.DayOfMonth, (BACstac_Day_Of_Week)effectivePeriod.EndDate.DayOfWeek);
                    // m_effectivePeriodProp bounds every later expansion, because
                    // CalculateExceptionAppointments drops any day outside it.
                    m_effectivePeriodProp = new BACnetDateRange(startDate, stopDate);
                    // Set before the appointments are built, because SetSubjectString below reads
                    // ScheduleDataTypeString to format each value.
                    this.ScheduleDataTypeString = scheduleDataTypeString;

                    m_scheduleDefaultProp = scheduleDefault;

                    // The collection copies the incoming list into a new ObservableCollection, so
                    // later additions to m_weeklyScheduleItems do not touch the caller's list.
                    m_weeklyScheduleItems = new ObservableCollection<SchedulerTordavexWeeklyAppointment>(weeklySchedule);
                    foreach (SchedulerTordavexWeeklyAppointment app in m_weeklyScheduleItems)
                    {
                        // Tags each weekly item so it can be told apart from the "KMDWeekly" items
                        // added by GetKMDWeeklyScheduleCompleted.
                        app.appmtType = "Weekly";
                    }

                    // The loop index, not a counter of created schedules, sets each exception's
                    // number, which is i + 1.
                    m_ExceptionSchedulescheduleID = scheduleID; 
                    //Loop through each exception schedule and create an exception schedule for each of them
                    for (int i = 0; i < exceptionSchedules.Count; i++)
                    {
                        // Each entry's DatePeriodType string picks how its PeriodEntry is cast and
                        // converted into a BACnet period entry.
                        SchedulerTordavexExceptionSchedule exSchedule = exceptionSchedules[i];
                        // Stays null when DatePeriodType matches none of the cases below, and the
                        // exception schedule is then built with a null period entry.
                        IBACnetPeriodEntry periodEntry = null;
                        switch (exSchedule.DatePeriodType)
                        {
                            // Entries of this type are skipped entirely, but i still advances. For
                            // example, types Date, ObjectIdentifier, Range give exceptions
                            // numbered 1 and 3, leaving a gap at 2.
                            case "BACObjectIdentifier":
                                // continue moves on to the next exception schedule, so neither the
                                // ExceptionSchedule nor its appointments are built for this entry.
                                continue;
                            // A single date, which may carry wildcard fields, is later matched per
                            // day through BACDate.getMostRecentStartDate.
                            case "BACDate":

                                // The as cast yields null if PeriodEntry is not really this type,
                                // and the field reads on the next line would then throw into the
                                // catch block.
                                ScheudleBACnetDate exceptionBacDate = exSchedule.PeriodEntry as ScheudleBACnetDate;
                                periodEntry = new BACDate(exceptionBacDate.Year, (BACstac_Month)exceptionBacDate.Month,
                                                    exceptionBacDate.DayOfMonth, (BACstac_Day_Of_Week)exceptionBacDate.DayOfWeek);
                               
                                break;
                            // A start and end date pair, later matched per day with
                            // BACnetDateRange.IsDateInRange.
                            case "BACnetDateRange":
                                ScheudleBACnetDateRange exceptionDateRange = exSchedule.PeriodEntry as ScheudleBACnetDateRange;
                                periodEntry = new BACnetDateRange(new BACDate(exceptionDateRange.StartDate.Year, (BACstac_Month)exceptionDateRange.StartDate.Month,
                                                exceptionDateRange.StartDate.DayOfMonth, (BACstac_Day_Of_Week)exceptionDateRange.StartDate.DayOfWeek),
                                                new BACDate(exceptionDateRange.EndDate.Year, (BACstac_Month)exceptionDateRange.EndDate.Month,
                                                exceptionDateRange.EndDate.DayOfMonth, (BACstac_Day_Of_Week)exceptionDateRange.EndDate.DayOfWeek));
                                break;
                            // Week-of-month, day-of-week and month fields, later matched per day
                            // through scheduleGlobals.IsDateInRange.
                            case "BACnetWeekNDay":
                                ScheduleBACnetWeekNDay exceptionBacWeekDay = exSchedule.PeriodEntry as ScheduleBACnetWeekNDay;
                                periodEntry = new BACnetWeekNDay((BACstac_Week_Of_Month)exceptionBacWeekDay.WeekOfMonth,
                                                    (BACstac_Day_Of_Week)exceptionBacWeekDay.DayOfWeek,
                                                    (BACstac_Month)exceptionBacWeekDay.Month);
                                break;
                        }

                        //Create the exception schedule
                        ExceptionSchedule ex = new ExceptionSchedule(i + 1, exSchedule.DatePeriodType, exSchedule.Priority,
                            new List<ScheduleAppointmentException>(), periodEntry);

                        //store the exception schedule in a list
                        m_ExceptionScheduleSchedules.Add(ex.Number, ex);

                        //loop through the exSchedule's Schedule Exception Appointments and add them to the exception schedule
                        int appCount = 0;
                        // Each stored appointment takes its date from ex.StartDate and its clock
                        // time from the incoming start time. Its end is that start plus the
                        // appointment's TimeSpan.
                        foreach (SchedulerTordavexExceptionAppointment appmt in exSchedule.Appointments)
                        {
                            // The LinkId has the form "Ex.<exception number>.<index>". For
                            // example, the second appointment of exception 1 gets "Ex.1.1".
                            ScheduleAppointmentException schAppEx = new ScheduleAppointmentException(scheduleID, i + 1, "Ex." + (i + 1).ToString() + "." + appCount.ToString());
                            bool validValue = true;
                            // Formats the raw value into Subject using the page's m_AllowedValues.
                            // validValue reports whether the value was accepted, and it chooses
                            // the tooltip text below.
                            schAppEx.SetSubjectString(appmt.Value, ScheduleDataTypeString,m_AllowedValues, invalidMessage, out validValue);
                            // Only hour, minute and second are taken from StartTime, so its own
                            // date is ignored in favour of the exception's start date.
                            schAppEx.Start = new DateTime(ex.StartDate.Year, ex.StartDate.Month, ex.StartDate.Day, appmt.StartTime.Hour, appmt.StartTime.Minute, appmt.StartTime.Second);
                            // Adding the TimeSpan can roll past midnight. For example, a 22:00
                            // start with a four-hour span ends at 02:00 on the next day.
                            schAppEx.End = schAppEx.Start.Add(appmt.TimeSpan);
                            schAppEx.ScheduleValue = appmt.Value;
                            // When the end falls on another day of the month, the tooltip shows
                            // full date-times. Otherwise it shows only the times of day.
                            if (schAppEx.Start.Day != schAppEx.End.Day)
                            {
                                // An invalid value shows the raw value followed by
                                // invalidToolTipMessage instead of the formatted Subject.
                                schAppEx.TooltipString = schAppEx.Start.ToString() + " - " + schAppEx.End.ToString() + "\nValue: " + (validValue ? schAppEx.Subject : (appmt.Value + " " + this.invalidToolTipMessage));
                            }
                            else
                            {
                                schAppEx.TooltipString = schAppEx.Start.TimeOfDay.ToString() + " - " + schAppEx.End.TimeOfDay.ToString() + "\nValue: " + (validValue ? schAppEx.Subject : (appmt.Value + " " + this.invalidToolTipMessage));
                            }
                            // These appointments stay as templates inside ex.Appointments.
                            // CalculateExceptionAppointments later copies them onto each matching
                            // day.
                            ex.Appointments.Add(schAppEx);
                            appCount++;

                        }


                    }

                }
                else
                {
                    //There is an error, notify the user via the error popup
                    lblemErrorMessage.Text = statusMessage;
                    // The error label sits in its own update panel, so that panel must be
                    // refreshed for the new text to reach the page on a partial postback.
                    udpErrorMessage.Update();
                    // ScriptManager registers only one startup script per type and key, so the
                    // counter makes each error's key unique and lets a later error in the same
                    // page life show again.
                    KeyAddOn++;
                    // The client function opens the popup on the next load event and then
                    // unregisters itself, so the popup opens once.
                    string showErrorMessageScript =
                        "function JSErrorPopup()" +
                        "{" +
                        "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);" +
                        "}" +
                        "Sys.Application.add_load(JSErrorPopup);";
                    // The final true argument makes ScriptManager wrap the code in script tags.
                    ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), showErrorMessageKey + KeyAddOn, showErrorMessageScript, true);
                }


                // With no allowed values the default is shown raw. Otherwise it is looked up by
                // its raw value as the key.
                if (allowedValues.Count > 0)
                {
                    // A default found as a key shows its mapped text. A default that is not found
                    // shows the raw value with invalidMessage appended and gets
                    // invalidToolTipMessage as its tooltip.
                    if (allowedValues.ContainsKey(scheduleDefault.Value))
                    {
                        txtSidePanelPropertiesDefaultValue.Text = allowedValues[scheduleDefault.Value];
                    }
                    else
                    {
                        txtSidePanelPropertiesDefaultValue.Text = scheduleDefault.Value + this.invalidMessage;
                        txtSidePanelPropertiesDefaultValue.ToolTip = this.invalidToolTipMessage;
                    }
                }
                else
                {
                    // An empty allowedValues dictionary means free values, so no validity mark is
                    // added.
                    txtSidePanelPropertiesDefaultValue.Text = scheduleDefault.Value;
                }




                // Reads m_effectivePeriodProp, which on the success path was just rebuilt above.
                txtSidePanelPropertiesStartDate.Text = m_effectivePeriodProp.startDate.ToString();
                txtSidePanelPropertiesStopDate.Text = m_effectivePeriodProp.EndDate.ToString();

                //Now create the appointments to be added to the scheduler
                CalculateExceptionAppointments();
                // Each call stores its own appointment field and then rebinds the calendar. The
                // first rebind shows exceptions with the old weekly appointments, and this second
                // one shows both new lists.
                CalculateWeeklyAppointments();

                // Marks that a schedule is loaded. It is set only when no exception was thrown.
                ScheduleIsSelected = true;
                // All three update panels are refreshed so the calendar, the exception grid and
                // the properties panel show the new schedule on a partial postback.
                udpSchedulePanel.Update();
                exceptionGridUpdatePanel.Update();
                schedulePropertiesUpdatePanel.Update();

            }
            catch (Exception ex)
            {
                //Display error messages
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;
                string showErrorMessageScript =
                    "function JSErrorPopup()" +
                    "{" +
                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);" +
                    "}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), showErrorMessageKey + KeyAddOn, showErrorMessageScript, true);
            }

        }
        /// <summary>
        /// Receives the selected dates of the KMD annual schedule and puts them into the year view.
        /// </summary>
        private void GetKMDAnnualScheduleCompleted(DateTime[] selectedDates)
        {
            try
            {
                // ToArray only copies the array. A null array throws ArgumentNullException here,
                // which lands in the catch block.
                DateTime[] sortedDates = selectedDates.ToArray();
                // The current time is passed as the view's reference date, along with the copied
                // dates as a list.
                this.KMDYearView.SetDates(DateTime.Now, sortedDates.ToList());
                ScheduleIsSelected = true;
            }
            catch (Exception ex)
            {
                // Same one-shot popup pattern as in GetScheduleCompleted, with the exception text
                // as the message.
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;
                string showErrorMessageScript =
                    "function JSErrorPopup()" +
                    "{" +
                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);" +
                    "}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), showErrorMessageKey + KeyAddOn, showErrorMessageScript, true);
            }

        }

        /// <summary>
        /// Shows the unsaved-changes notice and enables the save button after the year view's dates
        /// change.
        /// </summary>
        protected void KMDSelectedDatesChanged()
        {
            lblunsavedChanges.Text = "Unsaved changes. Must click Save for changes to take effect.";
            lblunsavedChanges.Visible = true;
            // Setting display:block as well as Visible makes the label appear even when its inline
            // style had hidden it.
            lblunsavedChanges.Style["display"] = "block";
            btnSaveSchedule.Visible = true;
            btnSaveSchedule.Style["display"] = "block";
            btnSaveSchedule.Enabled = true;
            // The notice and button are inside udpUnsavedControls, so only that panel needs
            // refreshing.
            udpUnsavedControls.Update();
        }

        /// <summary>
        /// Loads a KMD weekly schedule. Weekly items go to m_weeklyScheduleItems and override items
        /// go to a separate list, and both lists are then expanded for the visible range.
        /// </summary>
        private void GetKMDWeeklyScheduleCompleted(int scheduleID, List<SchedulerTordavexWeeklyAppointment> WeeklySchedule)
        {
            try
            {
                // KMD schedules use the range from generateWildCardedRange as their effective
                // period, so CalculateExceptionAppointments checks each day against that range.
                m_effectivePeriodProp = generateWildCardedRange();

                // Replaces any allowed values with a fixed two-entry map keyed by the labels "Off"
                // and "On", mapped to "0" and "1".
                m_AllowedValues = new SortedDictionary<string, string>();
                m_AllowedValues.Add("Off", "0");
                m_AllowedValues.Add("On", "1");
                // The counters are reset on every load. The item lists below are appended to and
                // are not cleared here.
                m_KMDORCount1 = 0;
                m_KMDORCount2 = 0;
                foreach (SchedulerTordavexWeeklyAppointment app in WeeklySchedule)
                {
                    // StartDayOfWeek holds either a day name or one of the strings "OR1" and
                    // "OR2". A null StartDayOfWeek throws here and is caught below.
                    if (!app.StartDayOfWeek.Equals("OR1") && !app.StartDayOfWeek.Equals("OR2"))
                    {
                        app.appmtType = "KMDWeekly";
                        // For example, items with days Monday, OR1, OR2, OR1 add one weekly item,
                        // set m_KMDORCount1 to 2 and m_KMDORCount2 to 1, and add three override
                        // items.
                        m_weeklyScheduleItems.Add(app);
                    }
                    else {
                        if (app.StartDayOfWeek.Equals("OR1")) {
                            m_KMDORCount1 += 1;
                        }
                        else
                        {
                            m_KMDORCount2 += 1;
                        }
                        _kmdOverrideWeeklyScheduleItems.Add(app);
                    }
                }
                // Stored for GetSchedulePcBasedCompleted, which builds PC-based appointments for
                // this schedule ID.
                m_selectedScheduleID = scheduleID;

                // Overrides are expanded first and weekly items second. Each call rebinds the
                // calendar, so the second rebind includes both lists.
                KMDOverrideCalculateWeeklyAppointments();
                CalculateWeeklyAppointments();
                ScheduleIsSelected = true;
                udpSchedulePanel.Update();
                exceptionGridUpdatePanel.Update();
                schedulePropertiesUpdatePanel.Update();
            }
            catch (Exception ex)
            {
                //Display error messages
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;
                string showErrorMessageScript =
                    "function JSErrorPopup()" +
                    "{" +
                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);" +
                    "}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), showErrorMessageKey + KeyAddOn, showErrorMessageScript, true);
            }

        }

        /// <summary>
        /// Event handler for the complete Schedule call
        /// </summary>
        /// <param name="result"></param>
        private void GetSchedulePcBasedCompleted(List<SchedulerTordavexExceptionAppointment> apps)
        {
            // Builds a fresh collection each call, so PC-based appointments from a previous load
            // are dropped when the field is replaced below.
            ObservableCollection<ScheduleAppointmentExceptionPcBased> scheduleAppointmentsPcBased = new ObservableCollection<ScheduleAppointmentExceptionPcBased>();
            // A running index over the incoming list. It supplies both AppmtId and the number at
            // the end of LinkId.
            int AppmtLinkCount = 0;
            foreach (SchedulerTordavexExceptionAppointment app in apps)
            {
                // This method has no try block, so an exception here goes to the caller instead of
                // the error popup.
                ScheduleAppointmentExceptionPcBased pcApp = new ScheduleAppointmentExceptionPcBased(m_selectedScheduleID);
                bool validValue = true;
                // Uses the current ScheduleDataTypeString and m_AllowedValues, so those must
                // already hold this schedule's settings.
                pcApp.SetSubjectString(app.Value, ScheduleDataTypeString, m_AllowedValues, invalidMessage, out validValue);
                // Unlike exception appointments, the incoming StartTime is used as a full
                // date-time, and End is that start plus the appointment's TimeSpan.
                pcApp.Start = app.StartTime;
                
                pcApp.End = pcApp.Start.Add(app.TimeSpan);
                pcApp.ScheduleValue = app.Value;
                pcApp.appmtTyp = "PCBased";

                pcApp.AppmtId = AppmtLinkCount.ToString();
                // The LinkId has the form "PC.<day of week of start>.<index>". For example, the
                // third item starting on a Tuesday gets "PC.Tuesday.2".
                pcApp.LinkId = "PC." + pcApp.Start.DayOfWeek.ToString() + "." + AppmtLinkCount.ToString();

                scheduleAppointmentsPcBased.Add(pcApp);
                AppmtLinkCount++;

            }
            m_ExceptionScheduleScheduleAppointmentsPcBased = scheduleAppointmentsPcBased;
            // Only the PC-based field changes here. The weekly, exception and override fields are
            // rebound as they stand.
            updateCalendarAppointments();
            ScheduleIsSelected = true;
            udpSchedulePanel.Update();
            exceptionGridUpdatePanel.Update();
            schedulePropertiesUpdatePanel.Update();
        }

        /// <summary>
        /// Calculates and updates the Calendar with the recurring appointments between the visible range
        /// </summary>
        private void CalculateWeeklyAppointments()
        {

            // Uses the visible range exactly as the scheduler reports it, without the one-day
            // widening and midnight trimming done in OnViewportChange.
            DateTime startDate = RadScheduler1.VisibleRangeStart;
            DateTime endDate = RadScheduler1.VisibleRangeEnd;
            m_weeklyScheduleAppointments = CalculateWeeklyAppointments(startDate, endDate);
            updateCalendarAppointments();


        }

        /// <summary>
        /// Helper function which updates the UI with the new Schedule Name
        /// </summary>
        private void updateTitleBar()
        {
            // An empty name clears both the label and the hidden field. Only the Schedule type
            // gets the "Schedule Name: " prefix, and every other type shows the bare name.
            if (String.IsNullOrEmpty(m_scheduleName))
            {
                lblScheduleName.Text = string.Empty;
                hiddenScheduleName.Value = string.Empty;
            }
            else if (ScheduleType == TORDAVEXScheduleType.Schedule)
            {
                lblScheduleName.Text = "Schedule Name: " + m_scheduleName;
                hiddenScheduleName.Value = m_scheduleName;
            }
            else
            {
                lblScheduleName.Text = m_scheduleName;
                hiddenScheduleName.Value = m_scheduleName;
            }
        }


        /// <summary>
        /// Updates the Calendar with what is currently stored in the WeeklyScheduleAppointments and ExceptionScheduleAppointments
        /// </summary>
        private void updateCalendarAppointments()
        {
            // Tells SetDatesInYearView that the appointment data has changed and should be
            // collected.
            _updateYearView = true;
            //Clear the existing appointments
            scheduleAppointments.Clear();

            // m_ListofScheduleBoundAppointments may be null, so it is cleared only when it exists.
            if (m_ListofScheduleBoundAppointments != null)
            {
                m_ListofScheduleBoundAppointments.Clear();
            }

            //Since we generate our appointments, we need to manually set the AllowDataBoundListEdit to true
            //So that we can overried appointment data
            this.AllowDataBoundListEdit = true;

            // appIDCount is reset to zero on every rebuild.
            appIDCount = 0;
            //First Add the Weekly appoints
            if (m_weeklyScheduleAppointments != null && m_weeklyScheduleAppointments.Count > 0)
            {
                // Appointments are merged in this order: weekly, exception, KMD override, then
                // PC-based. Only the weekly and exception ones are forced to allow deletion, and
                // the other two keep their own AllowDelete setting.
                foreach (ScheduleAppointment app in m_weeklyScheduleAppointments)
                {
                    app.AllowDelete = true;
                    scheduleAppointments.Add(app);
                }
            }
            //Now add the Exception Schedule Appointments
            if (m_ExceptionScheduleScheduleAppointments != null)
            {
                foreach (ScheduleAppointment app in m_ExceptionScheduleScheduleAppointments)
                {
                    app.AllowDelete = true;
                    scheduleAppointments.Add(app);
                }

            }
            //Now add Weekly appoints
            if (_kmdOverrideWeeklyAppointments != null && _kmdOverrideWeeklyAppointments.Count > 0)
            {
                foreach (ScheduleAppointment app in _kmdOverrideWeeklyAppointments)
                {
                    scheduleAppointments.Add(app);
                }
            }
            //Now add Point Controller Based appoints
            if (m_ExceptionScheduleScheduleAppointmentsPcBased != null && m_ExceptionScheduleScheduleAppointmentsPcBased.Count > 0)
            {
                foreach (ScheduleAppointment app in m_ExceptionScheduleScheduleAppointmentsPcBased)
                {
                    scheduleAppointments.Add(app);
                }

            }

            // The scheduler is rebound to the merged collection, so anything not held in one of
            // the four appointment fields disappears from the calendar.
            RadScheduler1.DataSource = scheduleAppointments;
            RadScheduler1.Rebind();

            // The grid is bound to a new list copied from the exception schedules' values, so it
            // lists every stored exception schedule, not only those that fall in the visible
            // range.
            List<ExceptionSchedule> exceptionSchedules = m_ExceptionScheduleSchedules.Values.ToList<ExceptionSchedule>();
            grdSidePanelExceptions.DataSource = exceptionSchedules;
            grdSidePanelExceptions.DataBind();

            // Year view data is collected only while the year view is showing.
            if (RadScheduler1.SelectedView == SchedulerViewType.YearView)
                this.SetDatesInYearView();

            udpSchedulePanel.Update();

        }

        /// <summary>
        /// collects the exception dates and the weekly days of week for the year view
        /// </summary>
        private void SetDatesInYearView()
        {
            // Skips the work unless updateCalendarAppointments has set the flag since the page
            // began this processing.
            if (!_updateYearView)
                return;


            // Collects the start date-time of each exception appointment in the current visible
            // range.
            List<DateTime> dates = new List<DateTime>();
            //loop thorugh exception schedules and add all their dates to the list
            foreach (ScheduleAppointment app in m_ExceptionScheduleScheduleAppointments)
	        {
                dates.Add(app.Start);
	        }

            //Loop through weekly base schedules and collect their days of week
            RecurrenceDay recurenceDay = RecurrenceDay.None;
            // Only the seven exact English day names add a flag. Other values, such as "OR1", add
            // nothing.
            foreach (SchedulerTordavexWeeklyAppointment wwApp in m_weeklyScheduleItems)
            {
                if (wwApp.StartDayOfWeek.Equals("Monday"))
                {
                    recurenceDay |= RecurrenceDay.Monday;
                }
                else if (wwApp.StartDayOfWeek.Equals("Tuesday"))
                {
                    recurenceDay |= RecurrenceDay.Tuesday;
                }
                else if (wwApp.StartDayOfWeek.Equals("Wednesday"))
                {
                    recurenceDay |= RecurrenceDay.Wednesday;
                }
                else if (wwApp.StartDayOfWeek.Equals("Thursday"))
                {
                    recurenceDay |= RecurrenceDay.Thursday;
                }
                else if (wwApp.StartDayOfWeek.Equals("Friday"))
                {
                    recurenceDay |= RecurrenceDay.Friday;
                }
                else if (wwApp.StartDayOfWeek.Equals("Saturday"))
                {
                    recurenceDay |= RecurrenceDay.Saturday;
                }
                else if (wwApp.StartDayOfWeek.Equals("Sunday"))
                {
                    recurenceDay |= RecurrenceDay.Sunday;
                }
            }


        }

        /// <summary>
        /// Calculates and updates the Calendar with the recurring appointments between the visible range
        /// </summary>
        private void CalculateExceptionAppointments()
        {

            // Same unadjusted visible range as the weekly overload uses, so both lists cover the
            // same days.
            DateTime startDate = RadScheduler1.VisibleRangeStart;
            DateTime endDate = RadScheduler1.VisibleRangeEnd;
            
            m_ExceptionScheduleScheduleAppointments = CalculateExceptionAppointments(startDate, endDate);
            
            // Rebinds right away, so the calendar shows the new exception appointments together
            // with the weekly appointments already stored.
            updateCalendarAppointments();
            

        }

        /// <summary>
        /// Event Handler for when the visibile range changes in the scheduler
        /// </summary>
        private void OnViewportChange()
        {
            //first acquire a lock fro the VisBile Range is processed  before another one is queued.
            bool lockTaken = false;
            // Monitor.Enter with a ref flag sets lockTaken only once the lock is actually held,
            // and the finally block releases it only in that case.
            try
            {
                // Blocks until any other thread holding ViewportChangeLock leaves, so two
                // recalculations do not rebuild the shared appointment fields at the same time.
                Monitor.Enter(ViewportChangeLock, ref lockTaken);

                //Clear the existing appointments
                scheduleAppointments.Clear();

                //Set the calculation dates to be one day prior to the visible range since a weeklyschedule would not otherwise be grabbed.
                DateTime startDate = RadScheduler1.VisibleRangeStart.AddDays(-1);
                //Just in case, set the beginning time to be midnight
                startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
                // CalculateExceptionAppointments steps one day at a time while the day is on or
                // before endDate, so trimming endDate to midnight still includes the last visible
                // day. For example, a view that starts Monday 08:00 is expanded from Sunday 00:00.
                DateTime endDate = RadScheduler1.VisibleRangeEnd;
                //Just in case, set the ending time to bemidnight
                endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 0, 0, 0);


                //First create the Exception Scheduled Appointmetns
                List<ScheduleAppointmentException> exceptionApps = new List<ScheduleAppointmentException>();
                // The result replaces the stored list, so exception appointments outside the new
                // range are dropped.
                exceptionApps = CalculateExceptionAppointments(startDate, endDate);
                m_ExceptionScheduleScheduleAppointments = exceptionApps;

                //Now Create the Weekly Scheduled Appointments
                ObservableCollection<ScheduleAppointmentWeekly> weeklyApps = new ObservableCollection<ScheduleAppointmentWeekly>();
                // The weekly overload receives the same widened range.
                weeklyApps = CalculateWeeklyAppointments(startDate, endDate);
                m_weeklyScheduleAppointments = weeklyApps;

                
                // Override items are expanded over the same range, so all three lists are current
                // before the single rebind below.
                _kmdOverrideWeeklyAppointments = KMDOverrideCalculateWeeklyAppointments(startDate, endDate);
                //Now update the Calendar
                updateCalendarAppointments();
            }
            finally
            {
                //Release the Lock
                // Ensure that the lock is released.
                if (lockTaken)
                    Monitor.Exit(ViewportChangeLock);
            }
        }

        /// <summary>
        /// Helper function which calculates all the Exception schedule appointments that occur within the visible range
        /// Returns: a List of Exception Schedule Appointments representing the calculated values.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private List<ScheduleAppointmentException> CalculateExceptionAppointments(DateTime startDate, DateTime endDate)
        {
            // Returns an empty list when there are no exception schedules, or when startDate is
            // after endDate.
            List<ScheduleAppointmentException> listOfExceptionAppointments = new List<ScheduleAppointmentException>();
            //Calculate the exception schedule appointments
            //For each exception schedule
            if (m_ExceptionScheduleSchedules != null && m_ExceptionScheduleSchedules.Count > 0)
            {
                // currentDate keeps the time of day of startDate. OnViewportChange passes
                // midnight, while the parameterless overload passes the raw visible start.
                for (DateTime currentDate = startDate; currentDate <= endDate; currentDate = currentDate.AddDays(1))
                {
                    // A day outside the effective period produces no exception appointments from
                    // any schedule.
                    bool dayIsInRange = BACnetDateRange.IsDateInRange(m_effectivePeriodProp.StartDate, m_effectivePeriodProp.EndDate, currentDate);

                    if (dayIsInRange)
                    {
                        // Within one day, appointments are added in the order the exception
                        // schedules are enumerated.
                        foreach (KeyValuePair<int, ExceptionSchedule> pair in m_ExceptionScheduleSchedules)
                        {
                            int exKey = pair.Key;
                            ExceptionSchedule exSchedule = pair.Value;

                            // The exact runtime type is compared, so a period entry of any other
                            // type, even a derived one, adds nothing.
                            if (exSchedule.PeriodEntry.GetType() == typeof(BACDate))
                            {
                                BACDate exceptionDate = exSchedule.PeriodEntry as BACDate;

                                //Logic to determine if the exception period date occcurs
                                DateTime exMostRecentStartDate = BACDate.getMostRecentStartDate(exceptionDate, currentDate);

                                if (exMostRecentStartDate.Year == currentDate.Year && exMostRecentStartDate.Month == currentDate.Month
                                    && exMostRecentStartDate.Day == currentDate.Day)
                                {
                                    //Need to create a new ScheduleAppointmentException for each Schedule Exception Appointment
                                    //that exists. Make sure to overwrite their linkId
                                    foreach (ScheduleAppointmentException exceptionAppointment in exSchedule.Appointments)
                                    {
                                        // Each copy keeps the template's LinkId, so copies made
                                        // for different days share a link to the same stored
                                        // appointment.
                                        ScheduleAppointmentException sae = new ScheduleAppointmentException(exKey, exSchedule.Number, exceptionAppointment.LinkId);
                                        //Default to the excpetion schedule's date
                                        sae.Start = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
                                            exceptionAppointment.Start.Hour, exceptionAppointment.Start.Minute, exceptionAppointment.Start.Second);
                                        // Start and End both take currentDate's date plus only the
                                        // clock time of the stored appointment.
                                        sae.End = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
                                            exceptionAppointment.End.Hour, exceptionAppointment.End.Minute, exceptionAppointment.End.Second);

                                        bool validValue = true;
                                        // Formatting uses the current data type string and allowed
                                        // values, so these copies show any change to them made
                                        // after the templates were built.
                                        sae.SetSubjectString(exceptionAppointment.ScheduleValue, this.ScheduleDataTypeString, this.m_AllowedValues, this.invalidMessage, out validValue);
                                        if (sae.Start.Day != sae.End.Day)
                                        {
                                            sae.TooltipString = sae.Start + " - " + sae.End + "\nValue: " + (validValue ? sae.Subject : (exceptionAppointment.ScheduleValue + " " + this.invalidToolTipMessage));
                                        }
                                        else
                                        {
                                            sae.TooltipString = sae.Start.TimeOfDay + " - " + sae.End.TimeOfDay + "\nValue: " + (validValue ? sae.Subject : (exceptionAppointment.ScheduleValue + " " + this.invalidToolTipMessage));
                                        }
                                        listOfExceptionAppointments.Add(sae);
                                    }
                                }
                            }
                            else if (exSchedule.PeriodEntry.GetType() == typeof(BACnetDateRange))
                            {
                                BACnetDateRange exDateRange = exSchedule.PeriodEntry as BACnetDateRange;


                                // Both ends of the date range are passed together with the day,
                                // and the check is made again for every day in the loop.
                                if (BACnetDateRange.IsDateInRange(exDateRange.startDate, exDateRange.EndDate, currentDate))
                                {
                                    //Need to create a new ScheduleAppointmentException for each Schedule Exception Appointment
                                    //that exists. Make sure to overwrite their linkId
                                    foreach (ScheduleAppointmentException exceptionAppointment in exSchedule.Appointments)
                                    {
                                        ScheduleAppointmentException sae = new ScheduleAppointmentException(exKey, exSchedule.Number, exceptionAppointment.LinkId);
                                        //Default to the excpetion schedule's date
                                        sae.Start = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
                                            exceptionAppointment.Start.Hour, exceptionAppointment.Start.Minute, exceptionAppointment.Start.Second);
                                        sae.End = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
                                            exceptionAppointment.End.Hour, exceptionAppointment.End.Minute, exceptionAppointment.End.Second);

                                        bool validValue = true;
                                        sae.SetSubjectString(exceptionAppointment.ScheduleValue, this.ScheduleDataTypeString, this.m_AllowedValues, invalidMessage, out validValue);
                                        if (sae.Start.Day != sae.End.Day)
                                        {
                                            sae.TooltipString = sae.Start + " - " + sae.End + "\nValue: " + (validValue ? sae.Subject : (exceptionAppointment.ScheduleValue + " " + this.invalidToolTipMessage));
                                        }
                                        else
                                        {
                                            sae.TooltipString = sae.Start.TimeOfDay + " - " + sae.End.TimeOfDay + "\nValue: " + (validValue ? sae.Subject : (exceptionAppointment.ScheduleValue + " " + this.invalidToolTipMessage));
                                        }
                                        listOfExceptionAppointments.Add(sae);
                                    }

                                }
                            }
                            else if (exSchedule.PeriodEntry.GetType() == typeof(BACnetWeekNDay))
                            {
                                BACnetWeekNDay exWeekNDay = exSchedule.PeriodEntry as BACnetWeekNDay;
                                // The week-of-month, day-of-week and month match is done by
                                // scheduleGlobals.IsDateInRange.
                                if (scheduleGlobals.IsDateInRange(currentDate, exWeekNDay))
                                {
                                    foreach (ScheduleAppointmentException exceptionAppointment in exSchedule.Appointments)
                                    {
                                        ScheduleAppointmentException sae = new ScheduleAppointmentException(exKey, exSchedule.Number, exceptionAppointment.LinkId);
                                        //Default to the excpetion schedule's date
                                        sae.Start = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
                                            exceptionAppointment.Start.Hour, exceptionAppointment.Start.Minute, exceptionAppointment.Start.Second);
                                        sae.End = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day,
                                            exceptionAppointment.End.Hour, exceptionAppointment.End.Minute, exceptionAppointment.End.Second);
                                        bool validValue = true;
                                        sae.SetSubjectString(exceptionAppointment.ScheduleValue, this.ScheduleDataTypeString, this.m_AllowedValues, invalidMessage, out validValue);
                                        if (sae.Start.Day != sae.End.Day)
                                        {
                                            sae.TooltipString = sae.Start + " - " + sae.End + "\nValue: " + (validValue ? sae.Subject : (exceptionAppointment.ScheduleValue + " " + this.invalidToolTipMessage));
                                        }
                                        else
                                        {
                                            sae.TooltipString = sae.Start.TimeOfDay + " - " + sae.End.TimeOfDay + "\nValue: " + (validValue ? sae.Subject : (exceptionAppointment.ScheduleValue + " " + this.invalidToolTipMessage));
                                        }
                                        listOfExceptionAppointments.Add(sae);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Appointments are listed day by day, and within a day by exception schedule, in the
            // order they were added.
            return listOfExceptionAppointments;
        }

        /// <summary>
        /// Expands the override items over the unadjusted visible range and rebinds the calendar.
        /// </summary>
        private void KMDOverrideCalculateWeeklyAppointments()
        {
            // The parameterized overload returns the expanded list, and it is stored before the
            // rebind so updateCalendarAppointments includes it.
            _kmdOverrideWeeklyAppointments = KMDOverrideCalculateWeeklyAppointments(RadScheduler1.VisibleRangeStart, RadScheduler1.VisibleRangeEnd);
            updateCalendarAppointments();
        }
        #endregion

    }
}
