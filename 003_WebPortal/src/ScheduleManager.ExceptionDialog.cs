/*
 * Runs the exception schedule dialog of the schedule manager page and the RadScheduler's date
 * navigation. ExceptionDialogInitilize resets the dialog's state fields and builds a new exception
 * schedule dated from the start time. It then configures the time-value grid and adds a first
 * time-value pair. On later postbacks, the add, delete and batch-edit handlers change the
 * appointment list, and each one rebuilds the grid rows from that list through SetDataGridSource,
 * so row positions match appointment positions. The OK handler rejects duplicate entries;
 * otherwise it adds or updates the exception on the page and closes the window through a one-shot
 * client startup script, the same way every popup here is shown or closed. The navigation handlers
 * keep schedulerSelectedDate and the session's timeline start date in step with the scheduler's
 * selected date and view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Xml.Schema;
using System.Web.Services;
using Telerik.Web.UI;

using NortaZo.TC;
using NortaZo.TC.WebPortal;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.IntegrationGlobals;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.WebPortal
{
public partial class ScheduleManager : PageBase
{
    #region Public methods

    /// <summary>
    /// Sets up the schedule information for the exception schedule dialog so it can be opened.
    /// </summary>
    public void ExceptionDialogInitilize(int scheduleID, BACDate bacDate, DateTime startTime, DateTime stopTime,
        int exceptionCount, string dataTypeString, SortedDictionary<string, string> allowedValues, int   maxExceptionSchedules,
           int maxTimeValuePairs)
    {
        // Any failure during setup is reported in the error popup instead of propagating to the
        // page.
        try
        {
            // Records which button opened the dialog and marks the dialog as adding a new
            // exception rather than editing one.
            sdrButtonClickedToOpen = "Exception";
            _ExceptionScheduleaddingExceptionSchedule = true;
            ExceptionScheduleWindow.Title = _menuItemException;

            // A fresh grid source drops any rows left over from an exception opened earlier.
            _ExceptionScheduledataSource = new System.Collections.ObjectModel.ObservableCollection<Data>();
            _ExceptionSchedulescheduleID = scheduleID;
            _ExceptionScheduledataTypeString = dataTypeString;
            _ExceptionScheduleallowedValues = allowedValues;
            _ExceptionSchedulemaxTimeValuePairs = maxTimeValuePairs;
            _ExceptionSchedulemaxExceptionSchedules = maxExceptionSchedules;
            // The exception number is the next slot after the existing count, or 0 once the
            // maximum is reached. For example, a count of 3 with a maximum of 4 gives 4, while a
            // count of 4 gives 0.
            _ExceptionScheduleexceptionNumber = exceptionCount + 1 <= maxExceptionSchedules ? exceptionCount + 1 : 0;

            // The period entry is built from the start time's date, so the bacDate argument is
            // replaced before it is used.
            bacDate = new BACDate(startTime);

            // The new exception starts with an empty appointment list and a single-date period,
            // which SetRecurrenceRule later uses to select the single-date controls.
            _ExceptionScheduleSchedule = new ExceptionSchedule(_ExceptionScheduleexceptionNumber, "BACDate", 16, new List<ScheduleAppointmentException>(), bacDate);


            //Had to get the results of this line to put the dialog into a proper state. 
            GridDataItemCollection gdic = esgrdTimeValuePairs.MasterTableView.GetItems(GridItemType.EditFormItem);

            // The grid settings and the title are set before LoadData binds rows and selects the
            // recurrence controls.
            ExceptionInitUserControls();
            // LoadData reads _ExceptionScheduleSchedule, so it has to run after the schedule is
            // created above.
            LoadData();

            //These lines make it possible to add a time value pair on dialog open.
            AddTimeValue(startTime, stopTime);
        }
        catch (Exception ex)
        {
            // The full exception text goes into the error label, and the label's update panel is
            // refreshed so the text reaches the browser on a partial postback.
            lblemErrorMessage.Text = ex.ToString();
            udpErrorMessage.Update();
            // Incrementing KeyAddOn gives each startup script a distinct key, because
            // RegisterStartupScript ignores a second script registered with the same type and key.
            KeyAddOn++;

            // The script adds a load handler that shows the error window and then removes itself,
            // so later partial postbacks do not show the window again.
            string errorJSString = "function JSErrorPopup(){" +
                                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                                    "Sys.Application.add_load(JSErrorPopup);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, errorJSString, true);
        }
    }

    #endregion

    #region Event Handlers
    /// <summary>
    /// Runs before the scheduler navigates. It holds the date fixed for ordinary commands, moves to
    /// the start of the week when switching to the timeline, and records a date the user picked.
    /// </summary>
    protected void RadScheduler1_NavigationCommand(object sender, SchedulerNavigationCommandEventArgs e)
    {
        //HotelSQL cares about date changed buttons but not Timeline next and previous.  Disabling Timeline's 
        //Ability to change the date is not possible because you can't disable individual buttons in the rad scheduler control.
        if (e.Command != SchedulerNavigationCommand.SwitchToTimelineView && RadScheduler1.SelectedView != SchedulerViewType.TimelineView)
        {
            // Outside the timeline view, the selected date is restored from
            // getSelectedSchedulerDate and the session timeline start is cleared, so
            // NavigationComplete treats a later timeline visit as freshly entered.
            RadScheduler1.SelectedDate = getSelectedSchedulerDate();
            Session["TimelineStartDate"] = string.Empty;
        }

        //For the timeline view we set the date being selected to the current selected dates most recent.
        if (e.Command == SchedulerNavigationCommand.SwitchToTimelineView)
        {
            // Subtracts the weekday number of schedulerSelectedDate, where Sunday is 0, so a
            // Wednesday steps back three days. The stored session value tells NavigationComplete
            // that a timeline period is in progress.
            RadScheduler1.SelectedDate = getSelectedSchedulerDate().AddDays(-1 * (int)schedulerSelectedDate.DayOfWeek);
            Session["TimelineStartDate"] = RadScheduler1.SelectedDate;
        }


        if (e.Command == SchedulerNavigationCommand.NavigateToSelectedDate)
        {
            // NavigateToSelectedDate carries the date the user chose, which becomes the tracked
            // date.
            schedulerSelectedDate = e.SelectedDate;
        }
    }



    /// <summary>
    /// Runs after navigation. It moves the tracked date by one period of the current view, or
    /// restores it, and then always calls OnViewportChange.
    /// </summary>
    protected void RadScheduler1_NavigationComplete(object sender, SchedulerNavigationCompleteEventArgs e)
    {
        if (RadScheduler1.SelectedView == SchedulerViewType.TimelineView)
        {
            DateTime temp;

            // A non-empty session value that parses as a date means the timeline was already
            // entered; otherwise the current selected date is stored as the timeline start.
            if (Session["TimelineStartDate"] != null && !String.IsNullOrWhiteSpace(Session["TimelineStartDate"].ToString()) && DateTime.TryParse(Session["TimelineStartDate"].ToString(), out temp))
            {
                if (e.Command == SchedulerNavigationCommand.NavigateToNextPeriod)
                {
                    // In the timeline, one period is NumberOfSlots days, so with 7 slots the
                    // tracked date moves a week forward.
                    schedulerSelectedDate = getSelectedSchedulerDate().AddDays(RadScheduler1.TimelineView.NumberOfSlots);
                    Session["TimelineStartDate"] = RadScheduler1.SelectedDate;
                }
                else if (e.Command == SchedulerNavigationCommand.NavigateToPreviousPeriod)
                {
                    schedulerSelectedDate = getSelectedSchedulerDate().AddDays(-1 * RadScheduler1.TimelineView.NumberOfSlots);
                    Session["TimelineStartDate"] = RadScheduler1.SelectedDate;
                }
                else if (e.Command == SchedulerNavigationCommand.SwitchToSelectedDay)
                {
                    // Day switches use midnight plus one second, the same time of day that
                    // nextPeriod and previousPeriod give month and February year steps.
                    schedulerSelectedDate = RadScheduler1.SelectedDate.Date + new System.TimeSpan(0, 0, 1);
                    Session["TimelineStartDate"] = RadScheduler1.SelectedDate;
                }
            }
            else
            {
                Session["TimelineStartDate"] = RadScheduler1.SelectedDate;
            }
        }
        else if (e.Command == SchedulerNavigationCommand.SwitchToSelectedDay)
        {
            schedulerSelectedDate = RadScheduler1.SelectedDate.Date + new System.TimeSpan(0, 0, 1);
        }
        else if (e.Command == SchedulerNavigationCommand.NavigateToNextPeriod)
        {
            // Other views step by nextPeriod, and the result is written to both the control and
            // the tracked date so the two agree.
            RadScheduler1.SelectedDate = nextPeriod(getSelectedSchedulerDate());
            schedulerSelectedDate = RadScheduler1.SelectedDate;
        }
        else if (e.Command == SchedulerNavigationCommand.NavigateToPreviousPeriod)
        {
            RadScheduler1.SelectedDate = previousPeriod(getSelectedSchedulerDate());
            schedulerSelectedDate = RadScheduler1.SelectedDate;
        }
        else
        {
            // Any other command, such as a view switch, restores the tracked date on the control
            // without moving it.
            RadScheduler1.SelectedDate = getSelectedSchedulerDate();
        }

        OnViewportChange();
    }

    /// <summary>
    /// Before rendering, chooses whether the value column's edit form shows the dropdown of allowed
    /// values or the free text box.
    /// </summary>
    protected void esgrdTimeValuePairs_PreRender(object sender, EventArgs e)
    {

        // The edit container is looked up by the master table's client ID joined with
        // "_DisplayValue"; when it is not found, no edit form is rendered and nothing changes.
        Control gridValueEdit = esgrdTimeValuePairs.FindControl(esgrdTimeValuePairs.MasterTableView.ClientID + "_" + "DisplayValue");

        if (gridValueEdit == null)
            return;

        //First cast to dropdown and test for null.
        RadDropDownList gridValueEditEnum = gridValueEdit.FindControl("esdllGridValueEdit") as RadDropDownList;
        RadTextBox gridValueEditText = gridValueEdit.FindControl("estxtGridValueEdit") as RadTextBox;

        if (gridValueEditEnum != null || gridValueEditText != null)
        {
            // When there are allowed values and a dropdown exists, the dropdown is filled and
            // shown and the text box is hidden; otherwise the text box is shown.
            if (_ExceptionScheduleallowedValues.Count > 0 && gridValueEditEnum != null)
            {
                foreach (KeyValuePair<string, string> item in _ExceptionScheduleallowedValues)
                {
                    // Each option uses the dictionary value as its text and the key as its value,
                    // and SortedDictionary enumerates in key order.
                    gridValueEditEnum.Items.Add(new DropDownListItem(item.Value, item.Key));
                }

                gridValueEditEnum.Visible = true;

                if (gridValueEditText != null)
                {
                    gridValueEditText.Visible = false;
                }
            }
            else
            {
                gridValueEditText.Visible = true;
            }
        }
    }

    /// <summary>
    /// Removes the appointment behind the first selected grid row; with no selection nothing
    /// happens.
    /// </summary>
    public void btnDeleteTimeValue_Click(object sender, EventArgs e)
    {
        if (esgrdTimeValuePairs.SelectedItems.Count > 0)
        {
            // DataSetIndex is the row's position in the bound source, which SetDataGridSource
            // fills in appointment order, so the Data found there carries that appointment's
            // ListIndex.
            int itemIndex = esgrdTimeValuePairs.SelectedItems[0].DataSetIndex;
            Data removeItem = _ExceptionScheduledataSource.ElementAt(itemIndex);
            // RemoveTimeValue deletes by ListIndex and rebinds, which renumbers the remaining rows
            // from 0.
            RemoveTimeValue(removeItem);
        }
    }

    public void btnAddTimeValue_Click(object sender, EventArgs e)
    {
        AddTimeValue();
    }
    #endregion

    #region Single Date Controls
    /// <summary>
    /// Switches the recurrence to a single date: unchecks the other two options, shows only the
    /// single-date controls and opens the date entry window.
    /// </summary>
    protected void rrbtnSingleDate_Click(object sender, EventArgs e)
    {
        rrbtnDateRange.Checked = false;
        rrbtnWeekNDay.Checked = false;
        esSingleDateControls.Visible = true;
        esDateaRangeControls.Visible = false;
        esWeekAndDayControls.Visible = false;
        // The as cast gives null when the current period entry is a range or week-and-day entry,
        // so the entry dialog is initialized with null in that case.
        CalendarDateEntrySingleDateInitilize(_ExceptionScheduleSchedule.PeriodEntry as BACDate);

        KeyAddOn++;
        string showDialog = "function JSSingleDatePopup(){" +
                             "$find(\"" + CalendarDateEntrySingleDateWindow.ClientID + "\").show(); Sys.Application.remove_load(JSSingleDatePopup);}" +
                             "Sys.Application.add_load(JSSingleDatePopup);";
        // Uses the same self-removing load script as the error popup, keyed by its own key plus
        // KeyAddOn.
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), showSingleDateDialogKey + KeyAddOn, showDialog, true);
        // Refreshing the window's update panel sends the initialized content to the browser along
        // with the script.
        upSingleDateWindow.Update();
    }
    #endregion

    #region Date Range Controls

    /// <summary>
    /// Switches the recurrence to a date range, following the single-date handler's pattern but
    /// with the range controls and window.
    /// </summary>
    protected void rrbtnDateRange_Click(object sender, EventArgs e)
    {
        rrbtnSingleDate.Checked = false;
        rrbtnWeekNDay.Checked = false;
        esSingleDateControls.Visible = false;
        esDateaRangeControls.Visible = true;
        esWeekAndDayControls.Visible = false;
        CalendarDateEntryDateRangeInitilize(_ExceptionScheduleSchedule.PeriodEntry as BACnetDateRange); 
        
        KeyAddOn++;
        string showDialog = "function JSDateRangePopup(){" +
                             "$find(\"" + CalendarDateEntryDateRangeWindow.ClientID + "\").show(); Sys.Application.remove_load(JSDateRangePopup);}" +
                             "Sys.Application.add_load(JSDateRangePopup);";
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), showDateRangeDialogKey + KeyAddOn, showDialog, true);
        updCalMultiDateWindow.Update();
    }
    #endregion

    #region Week and Day Controls

    /// <summary>
    /// Switches the recurrence to week and day, following the same pattern with the week-and-day
    /// controls and window.
    /// </summary>
    protected void rrbtnWeekNDay_Click(object sender, EventArgs e)
    {
        rrbtnSingleDate.Checked = false;
        rrbtnDateRange.Checked = false;
        esSingleDateControls.Visible = false;
        esDateaRangeControls.Visible = false;
        esWeekAndDayControls.Visible = true;
        WeekAndDayEntryInitilize(_ExceptionScheduleSchedule.PeriodEntry as BACnetWeekNDay);

        KeyAddOn++;
        string showDialog = "function JSWeekAndDayPopup(){" +
                             "$find(\"" + WeekAndDayEntryWindow.ClientID + "\").show(); Sys.Application.remove_load(JSWeekAndDayPopup);}" +
                             "Sys.Application.add_load(JSWeekAndDayPopup);";
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), showWeekandDayDialogKey + KeyAddOn, showDialog, true);
        upWeekNDayWindow.Update();
    }
    #endregion

    public void esddlEventProirity_SelectionChanged(object sender, DropDownListEventArgs e)
    {
        try
        {
            // The zero-based dropdown index maps to a one-based priority, so the first item gives
            // 1; LoadData applies the reverse mapping.
            _ExceptionScheduleSchedule.Priority = (byte)(esddlEventProirity.SelectedIndex + 1);
        }
        catch (Exception ex)
        {
            lblemErrorMessage.Text = ex.ToString();
            udpErrorMessage.Update();
            KeyAddOn++;

            string errorJSString = "function JSErrorPopup(){" +
                                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                                    "Sys.Application.add_load(JSErrorPopup);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, errorJSString, true);
        }
    }

    /// <summary>
    /// Applies one batch edit from the grid to both the grid row and the matching appointment, then
    /// rebinds.
    /// </summary>
    protected void esgrdTimeValuePairs_BatchEditCommand(object sender, GridBatchEditingEventArgs e)
    {
        //Grabs all the main values that have been assigned in the edit row.
        Hashtable values = e.Commands[0].NewValues;
        // Only the first command is read. ListIndex addresses both the grid source and
        // Appointments, because SetDataGridSource creates one row per appointment in the same
        // order.
        int index = (int)values["ListIndex"];
        Data dataValue = _ExceptionScheduledataSource.ElementAt(index);

        // The row is removed and later reinserted at the same index, so its position and ListIndex
        // stay the same.
        _ExceptionScheduledataSource.RemoveAt(index);
        dataValue.Value = values["DisplayValue"].ToString();
        bool valid;

        // The display text is the allowed value's label, or the raw value with the invalid suffix;
        // valid decides the tooltip below.
        dataValue.DisplayValue = GetEnumerateValue(dataValue.Value, _ExceptionScheduleallowedValues, out valid);

        DateTime tempstart = new DateTime();
        // A time that fails to parse leaves the default DateTime, so the edited start becomes
        // 00:00:00.
        DateTime.TryParse(values["StartTimeDisplay"].ToString(), out tempstart);

        DateTime tempstop = new DateTime();
        DateTime.TryParse(values["StopTimeDisplay"].ToString(), out tempstop);

        // Only the time of day comes from the edit, and the row keeps its existing day; an edited
        // start of 08:30 on a row's day gives that day at 08:30:00.
        dataValue.Start = new DateTime(dataValue.Start.Year, dataValue.Start.Month, dataValue.Start.Day, tempstart.Hour, tempstart.Minute, tempstart.Second);
        dataValue.End = new DateTime(dataValue.End.Year, dataValue.End.Month, dataValue.End.Day, tempstop.Hour, tempstop.Minute, tempstop.Second);
        _ExceptionScheduledataSource.Insert(index, dataValue);

        _ExceptionScheduleSchedule.Appointments[index].Start = dataValue.Start;
        _ExceptionScheduleSchedule.Appointments[index].End = dataValue.End;
        _ExceptionScheduleSchedule.Appointments[index].ScheduleValue = dataValue.Value;
        _ExceptionScheduleSchedule.Appointments[index].Subject = dataValue.DisplayValue; 
        // An unrecognized value gets a tooltip made of the raw value followed by
        // invalidToolTipMessage.
        _ExceptionScheduleSchedule.Appointments[index].TooltipString = valid ? dataValue.DisplayValue : dataValue.Value + " " + invalidToolTipMessage;

        esgrdTimeValuePairs.DataSource = _ExceptionScheduledataSource;
        esgrdTimeValuePairs.DataBind();
    }

    /// <summary>
    /// Validates the edited time-value pairs and, if they pass, commits the exception to the page
    /// schedule and closes the dialog.
    /// </summary>
    public void ExceptionOKButton_Click(object sender, EventArgs e)
    {
        try
        {
            // Rebinding first keeps the grid showing the current rows whether or not validation
            // passes.
            esgrdTimeValuePairs.DataSource = _ExceptionScheduledataSource;
            esgrdTimeValuePairs.DataBind();

            // Exact duplicates are checked before probable duplicates. Either failure leaves the
            // dialog open with DialogResult false and an explanatory error popup.
            if (DuplicateAppointmentsExist())
            {
                DialogResult = false;

                lblemErrorMessage.Text = "Duplicate schedule appointments are not allowed. \n" + "Remove or edit them to continue.";
                udpErrorMessage.Update();
                KeyAddOn++;

                string showDialog = "function JSErrorPopup(){" +
                                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, showDialog, true);
            }
            else if (ProbableDuplicateEntriesExist())
            {
                DialogResult = false;

                lblemErrorMessage.Text = "Schedule appointments found, which could result in duplicate schedule entries in the device. \n" + "Remove or edit them to continue.";
                udpErrorMessage.Update();
                KeyAddOn++;

                string showDialog = "function JSErrorPopup(){" +
                                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, showDialog, true);
            }
            else
            {
                // Success path: marks the page as having unsaved changes, enables Save, and hands
                // the schedule to the page's exception list.
                DialogResult = true;
                //Makes it so when ok is clicked they can save and know the updated schedule will be saved.
                btnSaveSchedule.Enabled = true;
                btnSaveSchedule.Visible = true;

                lblunsavedChanges.Visible = true;
                udpUnsavedControls.Update();

                lblunsavedChanges.Text = "Unsaved changes. Must click Save for changes to take effect.";

                if (!PopupExceptionAddingExceptionSchedule)
                {
                    // PopupExceptionAddingExceptionSchedule chooses between updating an existing
                    // exception and adding a new one.
                    UpdateExceptionScheduleAppointment(_ExceptionScheduleSchedule);
                }
                else
                {
                    AddExceptionScheduleAppointment(_ExceptionScheduleSchedule);
                }

                //Makes it possible to close from the server side instead of from the javascript close event.
                KeyAddOn++;
                // The close script removes itself after running once, like the popup scripts.
                string showDialog = "function JSExceptionPopup(){" +
                                     "$find(\"" + ExceptionScheduleWindow.ClientID + "\").close(); Sys.Application.remove_load(JSExceptionPopup);}" +
                                     "Sys.Application.add_load(JSExceptionPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), HideExceptionDialogKey + KeyAddOn, showDialog, true);

                lblunsavedChanges.Visible = true;
                btnSaveSchedule.Visible = true;
                btnSaveSchedule.Enabled = true;

                // Rebinding the side panel grid lists the new or changed exception, and the three
                // update panels carry the changes to the browser.
                grdSidePanelExceptions.Rebind();

                udpSchedulePanel.Update();
                exceptionGridUpdatePanel.Update();
                schedulePropertiesUpdatePanel.Update();
            }
        }
        catch (Exception ex)
        {
            lblemErrorMessage.Text = ex.ToString();
            udpErrorMessage.Update();
            KeyAddOn++;

            string errorJSString = "function JSErrorPopup(){" +
                                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                                    "Sys.Application.add_load(JSErrorPopup);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, errorJSString, true);

            // Any failure while committing leaves DialogResult false after showing the error.
            DialogResult = false;
        }
    }

    /// <summary>
    /// Closes the dialog without handing the schedule to AddExceptionScheduleAppointment or
    /// UpdateExceptionScheduleAppointment.
    /// </summary>
    public void ExceptionCancelButton_Click(object sender, EventArgs e)
    {

        //Makes it possible to close from the server side instead of from the javascript close event.
        KeyAddOn++;
        string showDialog = "function JSExceptionPopup(){" +
                             "$find(\"" + ExceptionScheduleWindow.ClientID + "\").close(); Sys.Application.remove_load(JSExceptionPopup);}" +
                             "Sys.Application.add_load(JSExceptionPopup);";
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), HideExceptionDialogKey + KeyAddOn, showDialog, true);

        DialogResult = false;
    }

    #region Helper methods

    /// <summary>
    /// Fills the grid, priority, recurrence controls and schedule number from
    /// _ExceptionScheduleSchedule; when it is null nothing is loaded.
    /// </summary>
    private void LoadData()
    {
        if (_ExceptionScheduleSchedule != null)
        {
            SetDataGridSource();

            //This is done to set the event priority in all cases.
            esddlEventProirity.SelectedIndex = _ExceptionScheduleSchedule.Priority - 1;

            //This is done to set the date dialog to the correct value
            SetRecurrenceRule();

            //Must set schedule number in all cases, or schedule number returned from database will be reliant on the utc+ time
            //zone of the host computer the database is on.
            SetScheduleNumber();
        }
    }
    /// <summary>
    /// Steps one period forward: a day, a week, a month or a year, depending on the view. The month
    /// step clamps the day to the target month's length, so the 31st of January moves to the last
    /// day of February at 00:00:01. Any other view returns the date unchanged.
    /// </summary>
    private DateTime nextPeriod(DateTime seldate)
    {
        DateTime date = seldate;

        switch (RadScheduler1.SelectedView)
        {
            case SchedulerViewType.DayView:
                date = seldate.AddDays(1);
                break;
            case SchedulerViewType.WeekView:

                date = seldate.AddDays(7);
                break;

            case SchedulerViewType.MonthView:

                int daysInMonth;
                int nextMonth;
                int nextYear;

                // December wraps to January of the following year.
                if (seldate.Month == 12)
                {
                    nextYear = seldate.Year + 1;
                    nextMonth = 1;
                }
                else
                {
                    nextYear = seldate.Year;
                    nextMonth = seldate.Month + 1;
                }

                // The day is kept when the target month has it, otherwise the target month's last
                // day is used; the 30th moving into a 28-day February becomes the 28th.
                daysInMonth = DateTime.DaysInMonth(nextYear, nextMonth);
                if (seldate.Day <= daysInMonth)
                {
                    daysInMonth = seldate.Day;
                }

                //Must used exact times to preserve daylight savings fluctuation.
                date = new DateTime(nextYear, nextMonth, daysInMonth, 0, 0, 1);
                break;
            case SchedulerViewType.YearView:

                // February dates are rebuilt at 00:00:01, clamped to the next February's length,
                // so the 29th becomes the 28th unless that year is a leap year. Other months use
                // AddYears and keep their time of day.
                if (seldate.Month == 2)
                {
                    int daysInFeb = DateTime.DaysInMonth(seldate.Year + 1, 2);
                    if (daysInFeb < seldate.Day)
                    {

                        date = new DateTime(seldate.Year + 1, 2, daysInFeb, 0, 0, 1);
                    }
                    else
                    {
                        date = new DateTime(seldate.Year + 1, 2, seldate.Day, 0, 0, 1);
                    }
                }
                else
                {
                    date = seldate.AddYears(1);
                }

                break;
        }

        return date;
    }
    /// <summary>
    /// Mirror of nextPeriod that steps one period backward, with the same day clamping and 00:00:01
    /// time for month and February year steps.
    /// </summary>
    private DateTime previousPeriod(DateTime seldate)
    {
        DateTime date = seldate;

        switch (RadScheduler1.SelectedView)
        {
            case SchedulerViewType.DayView:
                date = seldate.AddDays(-1);
                break;
            case SchedulerViewType.WeekView:

                date = seldate.AddDays(-7);
                break;

            case SchedulerViewType.MonthView:

                int daysInMonth;
                int nextMonth;
                int nextYear;

                // January wraps to December of the previous year.
                if (seldate.Month == 1)
                {
                    nextYear = seldate.Year - 1;
                    nextMonth = 12;
                }
                else
                {
                    nextYear = seldate.Year;
                    nextMonth = seldate.Month - 1;
                }

                daysInMonth = DateTime.DaysInMonth(nextYear, nextMonth);
                if (seldate.Day <= daysInMonth)
                {
                    daysInMonth = seldate.Day;
                }

                //Must used exact times to preserve daylight savings fluctuation.
                date = new DateTime(nextYear, nextMonth, daysInMonth, 0, 0, 1);
                break;
            case SchedulerViewType.YearView:

                if (seldate.Month == 2)
                {
                    // Clamps against the previous year's February, so the 29th moves to the 28th
                    // unless that year is a leap year.
                    int daysInFeb = DateTime.DaysInMonth(seldate.Year - 1, 2);
                    if (daysInFeb < seldate.Day)
                    {

                        date = new DateTime(seldate.Year - 1, 2, daysInFeb, 0, 0, 1);
                    }
                    else
                    {
                        date = new DateTime(seldate.Year - 1, 2, seldate.Day, 0, 0, 1);
                    }
                }
                else
                {
                    date = seldate.AddYears(-1);
                }

                break;
        }

        return date;
    }
    /// <summary>
    /// Hides the grid's status bar and command bar, keeps headers visible with no rows, and sets
    /// the title according to whether an exception is being added.
    /// </summary>
    private void ExceptionInitUserControls()
    {
        esgrdTimeValuePairs.ShowStatusBar = false;
        esgrdTimeValuePairs.MasterTableView.ShowHeadersWhenNoRecords = true;
        esgrdTimeValuePairs.MasterTableView.CommandItemDisplay = GridCommandItemDisplay.None;
        esgrdTimeValuePairs.MasterTableView.CommandItemSettings.ShowAddNewRecordButton = false;
        esgrdTimeValuePairs.MasterTableView.CommandItemSettings.ShowRefreshButton = false;

        if (_ExceptionScheduleaddingExceptionSchedule)
        {
            Title = _menuItemException;
        }
        else
        {
            Title = "Edit Exception Schedule";
        }
    }
    /// <summary>
    /// Appends a pair that starts at the last row's stop time on today's date and lasts an hour,
    /// ending at 23:59:59 instead if an hour would cross midnight. A stop of 22:30 gives 22:30 to
    /// 23:30, and 23:15 gives 23:15 to 23:59:59. With no rows, a Data spanning now to half an hour
    /// later is used as the previous row.
    /// </summary>
    private void AddTimeValue()
    {
        // At the maximum number of pairs, the error popup is shown and no pair is added.
        if (_ExceptionScheduleSchedule.Appointments.Count < _ExceptionSchedulemaxTimeValuePairs)
        {
            Data prevData;

            if (_ExceptionScheduledataSource.Count > 0)
            {
                prevData = _ExceptionScheduledataSource[_ExceptionScheduledataSource.Count - 1];
            }
            else
            {
                prevData = new Data(0, DateTime.Now, DateTime.Now.AddHours(.5));
            }

            // The key is "Ex." plus the exception number and the current appointment count, so
            // exception 2 with three appointments gives "Ex.2.3".
            string keyval = "Ex." + _ExceptionScheduleexceptionNumber.ToString() + "." + _ExceptionScheduleSchedule.Appointments.Count.ToString();

            ScheduleAppointmentException newAppointment = new ScheduleAppointmentException(_ExceptionSchedulescheduleID, _ExceptionScheduleexceptionNumber, keyval);

            newAppointment.Start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, prevData.StopTime.Hours, prevData.StopTime.Minutes, prevData.StopTime.Seconds);
            newAppointment.End = newAppointment.Start.AddHours(1).Date == newAppointment.Start.Date ? newAppointment.Start.AddHours(1) : new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

            // The default value is "0", or "1" when the allowed values have no "0" key.
            string defaultValue = "0";

            //When the allowed value dictionary does not contain a false value and instead only has a true
            //value in the dictionary of a binary object the true value is inferred.  This is observed in the BO.Reset object.
            if (!_ExceptionScheduleallowedValues.ContainsKey("0"))
            {
                defaultValue = "1";
            }

            newAppointment.ScheduleValue = defaultValue;

            // Adding the appointment and then rebuilding the grid from Appointments keeps the rows
            // and appointments aligned by index.
            _ExceptionScheduleSchedule.Appointments.Add(newAppointment);
            SetDataGridSource();
        }
        else
        {
            lblemErrorMessage.Text = "Maximum schedule entries have been reached.";

            KeyAddOn++;
            string errorJSString = "function JSErrorPopup(){" +
                                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                                    "Sys.Application.add_load(JSErrorPopup);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, errorJSString, true);

            udpErrorMessage.Update();
        }
    }
    /// <summary>
    /// Adds the first pair when the dialog opens, using the given times' time of day on today's
    /// date.
    /// </summary>
    private void AddTimeValue(DateTime startTime, DateTime stopTime)
    {
        if (_ExceptionScheduleSchedule.Appointments.Count < _ExceptionSchedulemaxTimeValuePairs)
        {
            TimeSpan applicationTimeSpan = stopTime.Subtract(startTime);

            string keyval = "Ex." + _ExceptionScheduleexceptionNumber.ToString() + "." + _ExceptionScheduleSchedule.Appointments.Count.ToString();
            ScheduleAppointmentException newAppointment = new ScheduleAppointmentException(_ExceptionSchedulescheduleID, _ExceptionScheduleexceptionNumber, keyval);

            newAppointment.Start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, startTime.Hour, startTime.Minute, startTime.Second);

            //This happens when the time span of the application is a whole day -- Sadness.
            if (applicationTimeSpan.Days == 1 || stopTime.Date > startTime.Date)
            {
                newAppointment.End = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
            }
            else
            {
                newAppointment.End = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, stopTime.Hour, stopTime.Minute, stopTime.Second);
            }

            string defaultValue = "0";

            //When the allowed value dictionary does not contain a false value and instead only has a true
            //value in the dictionary of a binary object the true value is inferred.  This is observed in the BO.Reset object.
            if (!_ExceptionScheduleallowedValues.ContainsKey("0"))
            {
                defaultValue = "1";
            }

            newAppointment.ScheduleValue = defaultValue;

            _ExceptionScheduleSchedule.Appointments.Add(newAppointment);
            SetDataGridSource();
        }
        else
        {
            lblemErrorMessage.Text = "Maximum schedule entries have been reached.";
            udpErrorMessage.Update();
            KeyAddOn++;

            string errorJSString = "function JSErrorPopup(){" +
                                    "$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                                    "Sys.Application.add_load(JSErrorPopup);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, errorJSString, true);
        }

    }
    /// <summary>
    /// Removes the appointment at the row's ListIndex and rebuilds the rows, so both lists shrink
    /// together.
    /// </summary>
    private void RemoveTimeValue(Data removeItem)
    {
        _ExceptionScheduleSchedule.Appointments.RemoveAt(removeItem.ListIndex);
        SetDataGridSource();
    }
    /// <summary>
    /// Rebuilds every grid row from the appointment list and numbers the rows from 0, so each row's
    /// ListIndex equals its appointment's position, which the delete and batch-edit handlers rely
    /// on.
    /// </summary>
    private void SetDataGridSource()
    {
        _ExceptionScheduledataSource.Clear();
        int index = 0;
        string sEnumMessage;
        bool valid;
        foreach (ScheduleAppointmentException item in _ExceptionScheduleSchedule.Appointments)
        {
            sEnumMessage = item.ScheduleValue;

            sEnumMessage = GetEnumerateValue(item.ScheduleValue, _ExceptionScheduleallowedValues, out valid);

            _ExceptionScheduledataSource.Add(new Data(index++, item.Start, item.End) { Value = item.ScheduleValue, DisplayValue = sEnumMessage });
        }

        esgrdTimeValuePairs.DataSource = _ExceptionScheduledataSource;
        // Clearing child edit items before DataBind means the rebound grid starts with no rows in
        // edit mode.
        esgrdTimeValuePairs.MasterTableView.ClearChildEditItems();
        esgrdTimeValuePairs.DataBind();
    }

    /// <summary>
    /// Turns a schedule value into display text. With no allowed values, every value is valid and
    /// shown raw. Otherwise a known key maps to its label, and an unknown one gets invalidMessage
    /// appended and valid set to false. With {"0":"Off","1":"On"}, "1" gives "On" and "5" gives "5"
    /// plus the message.
    /// </summary>
    public string GetEnumerateValue(string scheduleValue, SortedDictionary<string, string> allowedValues, out bool valid)
    {
        valid = true;
        string sEnumMessage = scheduleValue;

        if (allowedValues.Count > 0)
        {
            if (allowedValues.ContainsKey(scheduleValue))
            {
                //Grabs the enumerated value from the dictionary of allowed values for the given schedule value.
                sEnumMessage = allowedValues[scheduleValue];
            }
            else
            {
                sEnumMessage += invalidMessage;
                valid = false;
            }
        }

        return sEnumMessage;
    }

    /// <summary>
    /// Matches the period entry's runtime type: sets PeriodType, checks the matching option, fills
    /// its label and shows only its controls. An entry of any other type leaves the controls as
    /// they were.
    /// </summary>
    private void SetRecurrenceRule()
    {
        if (_ExceptionScheduleSchedule.PeriodEntry is BACDate) 
        {
            BACDate bacDate = (_ExceptionScheduleSchedule.PeriodEntry as BACDate);

            if (bacDate != null)
            {
                _ExceptionScheduleSchedule.PeriodType = "BACDate";
                rrbtnSingleDate.Checked = true;
                rrbtnDateRange.Checked = false;
                rrbtnWeekNDay.Checked = false;
                eslblSingleDateRecurrenceLabel.Text = bacDate.ToString();
                esSingleDateControls.Visible = true;
                esDateaRangeControls.Visible = false;
                esWeekAndDayControls.Visible = false;
            }
        }
        else if (_ExceptionScheduleSchedule.PeriodEntry is BACnetDateRange)
        {
            BACnetDateRange bacDateRange = (_ExceptionScheduleSchedule.PeriodEntry as BACnetDateRange);

            if (bacDateRange != null)
            {
                _ExceptionScheduleSchedule.PeriodType = "BACnetDateRange";
                rrbtnSingleDate.Checked = false;
                rrbtnDateRange.Checked = true;
                rrbtnWeekNDay.Checked = false;
                // A date range shows its start and end dates in two separate labels.
                eslblDateRangeReccurenceLable1.Text = bacDateRange.startDate.ToString();
                eslblDateRangeReccurenceLable2.Text = bacDateRange.endDate.ToString();
                esSingleDateControls.Visible = false;
                esDateaRangeControls.Visible = true;
                esWeekAndDayControls.Visible = false;
            }
        }
        else if (_ExceptionScheduleSchedule.PeriodEntry is BACnetWeekNDay)
        {
            BACnetWeekNDay scheduleWeekNDay = (_ExceptionScheduleSchedule.PeriodEntry as BACnetWeekNDay);

            if (scheduleWeekNDay != null)
            {
                _ExceptionScheduleSchedule.PeriodType = "BACnetWeekNDay";
                rrbtnSingleDate.Checked = false;
                rrbtnDateRange.Checked = false;
                rrbtnWeekNDay.Checked = true;
                esWeekAndDayReccurenceLabel.Text = scheduleWeekNDay.ToString();
                esSingleDateControls.Visible = false;
                esDateaRangeControls.Visible = false;
                esWeekAndDayControls.Visible = true;
            }
        }
    }
    #endregion
}
}
