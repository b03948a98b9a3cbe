/*
 * Backs a schedule page's dialogs for entering BACnet-style dates, either as a start/stop range or
 * as a single date, and sets up the exception-schedule popup. Each dialog's working value lives in
 * Session, so it survives postbacks. An Initilize method stores a BACDate and pushes it into a
 * calendar, weekday, month and day dropdowns and a year text box. Calendar clicks replace the
 * stored date the same way, and the OK handler reads the controls back into the stored object and
 * hands the result on. Dialogs are closed, and errors shown, through one-shot client scripts that
 * find a window by client ID, with KeyAddOn incremented before every registration.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.Web.UI;
using Telerik.Web.UI.Calendar;
using ComponentArt.Web.UI;
using NortaZo.TC.Globals;
using System.Collections.Generic;
using NortaZo.TC.BACnetSchedule;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.BACGlobals;
using System.Collections.ObjectModel;
using Telerik.Web.Zip;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        #region Calendar Date Entry Date Range

        #region private Utility functions

        /// <summary>
        /// Maps one exception appointment onto the transfer object, keeping the start, the length
        /// as End minus Start, and the schedule value; for example a start of 08:00 and an end of
        /// 17:30 gives a TimeSpan of 9 h 30 min. Any exception is rethrown to the caller.
        /// </summary>
        private SchedulerTordavexExceptionAppointment ToDtoTordavexExceptionAppointment(ScheduleAppointmentExceptionPcBased appointment)
        {
            SchedulerTordavexExceptionAppointment tordavexAppt = new SchedulerTordavexExceptionAppointment();

            try
            {
                tordavexAppt.StartTime = appointment.Start;
                tordavexAppt.TimeSpan = appointment.End.Subtract(appointment.Start);
               
                tordavexAppt.Value = appointment.ScheduleValue;

                return tordavexAppt;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Copies a BACDate field by field into the schedule's date type; the month and day-of-week
        /// enum values are narrowed to byte, so their numeric enum values are kept.
        /// </summary>
        private ScheudleBACnetDate BacDate2DtoBacDate(BACDate bacDate)
        {
            ScheudleBACnetDate sDate = new ScheudleBACnetDate();

            sDate.Year = bacDate.BACYear;
            sDate.Month = (byte)bacDate.BACMonth;
            sDate.DayOfMonth = bacDate.BACDay;
            sDate.DayOfWeek = (byte)bacDate.BACDayOfWeek;

            return sDate;

        }

        /// <summary>
        /// Sets up the date-range dialog. Both ends go through SetStartDate and SetStopDate, which
        /// store them in Session and fill the controls, so this must run before GetStartDate,
        /// GetStopDate or the OK handler use the stored dates.
        /// </summary>
        public void CalendarDateEntryDateRangeInitilize(BACGlobals.BACnetDateRange bacDateRange)
        {
            try
            {
                if (bacDateRange == null) //If a popup is first created give it an initial date range, otherwise uses the given one.
                {
                    // Default range runs from year N to year N+1, where N is the current year;
                    // each end has Every_Month, day 255 and Every_Day, so only the year is
                    // specific, and SetStartDate shows day 255 as the first day-dropdown entry.
                    bacDateRange = new BACGlobals.BACnetDateRange(
                        new BACGlobals.BACDate((ushort)DateTime.Now.Year, BACGlobals.BACstac_Month.Every_Month, 255, BACGlobals.BACstac_Day_Of_Week.Every_Day),
                        new BACGlobals.BACDate((ushort)DateTime.Now.AddYears(1).Year, BACGlobals.BACstac_Month.Every_Month, 255, BACGlobals.BACstac_Day_Of_Week.Every_Day));
                }
                SetStartDate(bacDateRange.StartDate);
                SetStopDate(bacDateRange.EndDate);
            }
            catch (Exception ex)
            {
                // On any failure the label gets the full exception text, its update panel is
                // refreshed, and a startup script shows ErrorMessagePopupWindow on the next client
                // load.
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                // The registered function shows the window and then removes itself from
                // Sys.Application's load event, so it fires once rather than on every later
                // partial-postback load.
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                // ScriptManager treats a second script with the same type and key as a duplicate,
                // so the key carries the freshly incremented KeyAddOn to keep each registration
                // distinct.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
            }
        }

        /// <summary>
        /// Handles a click on the stop-date calendar: builds a BACDate from the first selected date
        /// and makes it the stored stop date via SetStopDate, which also resyncs the dropdowns and
        /// year box. With no date selected, SelectedDates[0] throws and the error popup is shown
        /// instead.
        /// </summary>
        public void cdedrCalEndDate_SelectedDatesChanged(Object sender, SelectedDatesEventArgs e)
        {
            try
            {
                BACDate bacDate = new BACDate();
                DateTime dateTime = e.SelectedDates[0].Date;
                bacDate.BACDay = (byte)dateTime.Day;
                bacDate.DayOfWeek = dateTime.DayOfWeek;
                bacDate.Month = (byte)dateTime.Month;
                bacDate.Year = dateTime.Year;
                SetStopDate(bacDate);
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
            }
        }

        /// <summary>
        /// Mirror of the stop-date handler for the start calendar; the new date goes through
        /// SetStartDate.
        /// </summary>
        public void cdedrCalStartDate_SelectedDatesChanged(Object sender, SelectedDatesEventArgs e)
        {
            try
            {
                BACDate bacDate = new BACDate();
                DateTime dateTime = e.SelectedDates[0].Date;
                bacDate.Day = dateTime.Day;
                bacDate.DayOfWeek = dateTime.DayOfWeek;
                bacDate.Month = dateTime.Month;
                bacDate.Year = dateTime.Year;
                SetStartDate(bacDate);
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
            }
        }


        /// <summary>
        /// Clears the stop calendar to the default DateTime and puts "Every Year" in the year box,
        /// the exact text that GetStopDate turns into year 65535 and that okayDate accepts without
        /// comparing. Session is not touched until OK is pressed.
        /// </summary>
        public void btnAnyYearStop_Click(Object sender, EventArgs e)
        {
            cdedrCalEndDate.SelectedDate = new DateTime();
            cdedrtxtStopYear.Text = "Every Year";
        }

        /// <summary>
        /// Start-year counterpart of btnAnyYearStop_Click.
        /// </summary>
        public void btnAnyYearStart_Click(Object sender, EventArgs e)
        {
            cdedrCalStartDate.SelectedDate = new DateTime();
            cdedrtxtStartYear.Text = "Every Year";
        }


        /// <summary>
        /// Commits the date-range dialog. okayDate checks the raw control values first; only if it
        /// passes are the controls read back into the stored start and stop dates, and the result
        /// goes to one of two places depending on which button opened the dialog.
        /// </summary>
        public void cdeOKButton_Click(Object sender, EventArgs e)
        {
            try
            {
                String error;
                if (okayDate(out error))
                {
					
                    // These write the controls into the Session-held BACDate objects in place, so
                    // they must run before the labels and the range below are built from them.
                    GetStartDate();
                    GetStopDate();
					
					// ExceptionDialogInitilize sets this to "Exception"; in that case the range
					// becomes the exception schedule's period entry, otherwise it becomes the
					// schedule's effective period.
					if (sdrButtonClickedToOpen.Equals("Exception"))
					{
						eslblDateRangeReccurenceLable1.Text = _CalendarDateRangebacDateStart.ToString();
                    	eslblDateRangeReccurenceLable2.Text = _CalendarDateRangebacDateStop.ToString();
                        DialogResult = true;
                        // CalendarDateRangeDateRange wraps the current Session start and stop
                        // dates in a new range object.
                        _ExceptionScheduleSchedule.PeriodEntry = CalendarDateRangeDateRange;
                        SetRecurrenceRule();
                        KeyAddOn = KeyAddOn + 1;
                        string hidescript = "function JSDateRangePopup(){$find(" + "\"" + CalendarDateEntryDateRangeWindow.ClientID + "\"" + ").close(); Sys.Application.remove_load(JSDateRangePopup);}" + "Sys.Application.add_load(JSDateRangePopup);";
                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), hideDateRangeDialogKey + KeyAddOn, hidescript, true);
                    }
					else
					{
						spdtxtbStartDate.Text = _CalendarDateRangebacDateStart.ToString();
                    	spdtxtbEndDate.Text = _CalendarDateRangebacDateStop.ToString();
                        // This branch also refreshes udpScheduleProperties so the two text boxes
                        // show the new dates after the partial postback.
                        _SchedulePropertieseffectivePeriod = new BACGlobals.BACnetDateRange(_CalendarDateRangebacDateStart, _CalendarDateRangebacDateStop);
                        KeyAddOn = KeyAddOn + 1;
                        string hidescript = "function JSDateRangePopup(){$find(" + "\"" + CalendarDateEntryDateRangeWindow.ClientID + "\"" + ").close(); Sys.Application.remove_load(JSDateRangePopup);}" + "Sys.Application.add_load(JSDateRangePopup);";
                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), hideDateRangeDialogKey + KeyAddOn, hidescript, true);
                        udpScheduleProperties.Update();
                    }
                }
                else
                {
                    // Validation failed: the dialog stays open, okayDate's message is shown in the
                    // error popup, and nothing is read back from the controls.
                    lblemErrorMessage.Text = error;
                    udpErrorMessage.Update();
                    KeyAddOn = KeyAddOn + 1;
                    string popupscript = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                    ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, popupscript, true);
           
                }
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
                // Reached, for example, when a year box holds text that is neither "Every Year"
                // nor an integer, since GetStartDate or GetStopDate then throw; DialogResult is
                // set false and the dialog is not closed.
                DialogResult = false;

            }
        }


        /// <summary>
        /// Closes the date-range dialog without reading the controls back; SetRecurrenceRule still
        /// runs and DialogResult is false.
        /// </summary>
        public void cdeCancelButton_Click(Object sender, EventArgs e)
        {
            KeyAddOn = KeyAddOn + 1;
            string script = "function JSDateRangePopup(){$find(" + "\"" + CalendarDateEntryDateRangeWindow.ClientID + "\"" + ").close(); Sys.Application.remove_load(JSDateRangePopup);}" + "Sys.Application.add_load(JSDateRangePopup);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), hideDateRangeDialogKey + KeyAddOn, script, true);
            SetRecurrenceRule();
            DialogResult = false;
        }   


        /// <summary>
        /// Start date of the range dialog, held in Session so it survives postbacks; null until
        /// SetStartDate has stored one.
        /// </summary>
        private BACGlobals.BACDate _CalendarDateRangebacDateStart
        {
            get { return Session["DateRangePopupStartDate"] as BACGlobals.BACDate; }
            set { Session["DateRangePopupStartDate"] = value; }
        }

        /// <summary>
        /// Stop-date counterpart of the start-date property, under its own Session key.
        /// </summary>
        private BACGlobals.BACDate _CalendarDateRangebacDateStop
        {
            get { return Session["DateRangePopupStopDate"] as BACGlobals.BACDate; }
            set { Session["DateRangePopupStopDate"] = value; }
        }

        /// <summary>
        /// Writes the start-date controls back into the stored start date in place. Requires a
        /// stored start date; on null the first assignment throws.
        /// </summary>
        private void GetStartDate()
        {
            // Dropdown indices are cast straight to the enum values, so the item order of the
            // weekday and month dropdowns must match the enum order.
            _CalendarDateRangebacDateStart.BACDayOfWeek = (BACGlobals.BACstac_Day_Of_Week)cdedrDdlStartWeekday.SelectedIndex;
            _CalendarDateRangebacDateStart.BACMonth = (BACGlobals.BACstac_Month)cdedrDdlStartMonth.SelectedIndex;
            // Day dropdown decoding: index 0 gives 255, index 1 gives 32, and any index n of 2 or
            // more gives n − 1, so index 16 gives day 15.
            if (cdedrDdlStartDay.SelectedIndex == 0) { _CalendarDateRangebacDateStart.Day = 255; }
            else if (cdedrDdlStartDay.SelectedIndex == 1) { _CalendarDateRangebacDateStart.Day = 32; }
            else { _CalendarDateRangebacDateStart.Day = (byte)(cdedrDdlStartDay.SelectedIndex - 1); }
            // "Every Year" becomes 65535; any other text goes through int.Parse, which throws on
            // non-numeric input such as "*" and leaves the error to the caller's catch.
            if (cdedrtxtStartYear.Text == "Every Year")
            {
                _CalendarDateRangebacDateStart.Year = 65535;
            }
            else { _CalendarDateRangebacDateStart.Year = int.Parse(cdedrtxtStartYear.Text); }
        }

        /// <summary>
        /// Stop-date counterpart of GetStartDate, with the same index casts, day decoding and year
        /// encoding.
        /// </summary>
        private void GetStopDate()
        {
            _CalendarDateRangebacDateStop.BACDayOfWeek = (BACGlobals.BACstac_Day_Of_Week)cdedrDdlStopWeekday.SelectedIndex;
            _CalendarDateRangebacDateStop.BACMonth = (BACGlobals.BACstac_Month)cdedrDdlStopMonth.SelectedIndex;
            if (cdedrDdlStopDay.SelectedIndex == 0) { _CalendarDateRangebacDateStop.Day = 255; }
            else if (cdedrDdlStopDay.SelectedIndex == 1) { _CalendarDateRangebacDateStop.Day = 32; }
            else { _CalendarDateRangebacDateStop.Day = (byte)(cdedrDdlStopDay.SelectedIndex - 1); }
            if (cdedrtxtStopYear.Text == "Every Year")
            {
                _CalendarDateRangebacDateStop.Year = 65535;
            }
            else { _CalendarDateRangebacDateStop.Year = int.Parse(cdedrtxtStopYear.Text); }
        }

        /// <summary>
        /// Stores the given date as the range start and fills the start controls from it; this is
        /// the inverse of GetStartDate.
        /// </summary>
        private void SetStartDate(BACGlobals.BACDate bacDate)
        {
            _CalendarDateRangebacDateStart = bacDate;
            // Wildcard parts such as year 65535, month 0 or day 255 make the DateTime constructor
            // throw ArgumentOutOfRangeException, and the calendar then falls back to the default
            // DateTime instead of showing a date.
            try { cdedrCalStartDate.SelectedDate = new DateTime(_CalendarDateRangebacDateStart.Year, _CalendarDateRangebacDateStart.Month, _CalendarDateRangebacDateStart.Day, 0, 0, 0); }
            catch { cdedrCalStartDate.SelectedDate = new DateTime(); }
            cdedrDdlStartWeekday.SelectedIndex = (int)_CalendarDateRangebacDateStart.BACDayOfWeek;
            cdedrDdlStartMonth.SelectedIndex = (int)_CalendarDateRangebacDateStart.BACMonth;
            // Day encoding for the dropdown: 255 selects index 0, 32 selects index 1, and days 1
            // to 31 select day + 1 (day 15 gives index 16); any other value leaves the current
            // selection unchanged.
            if (_CalendarDateRangebacDateStart.Day == 255) { cdedrDdlStartDay.SelectedIndex = 0; }
            else if (_CalendarDateRangebacDateStart.Day == 32) { cdedrDdlStartDay.SelectedIndex = 1; }
            else if (_CalendarDateRangebacDateStart.Day >= 1 && _CalendarDateRangebacDateStart.Day <= 31) { cdedrDdlStartDay.SelectedIndex = _CalendarDateRangebacDateStart.Day + 1; }
            // 65535 is shown as "Every Year", the text that GetStartDate and okayDate both
            // recognise.
            if (_CalendarDateRangebacDateStart.Year == 65535) { cdedrtxtStartYear.Text = "Every Year"; }
            else { cdedrtxtStartYear.Text = _CalendarDateRangebacDateStart.Year.ToString(); }

        }

        /// <summary>
        /// Stop-date counterpart of SetStartDate, filling the stop calendar, dropdowns and year
        /// box.
        /// </summary>
        private void SetStopDate(BACGlobals.BACDate bacDate)
        {
            _CalendarDateRangebacDateStop = bacDate;
            try { cdedrCalEndDate.SelectedDate = new DateTime(_CalendarDateRangebacDateStop.Year, _CalendarDateRangebacDateStop.Month, _CalendarDateRangebacDateStop.Day, 0, 0, 0); }
            catch { cdedrCalEndDate.SelectedDate = new DateTime(); }
            cdedrDdlStopWeekday.SelectedIndex = (int)_CalendarDateRangebacDateStop.BACDayOfWeek;
            cdedrDdlStopMonth.SelectedIndex = (int)_CalendarDateRangebacDateStop.BACMonth;
            if (_CalendarDateRangebacDateStop.Day == 255) { cdedrDdlStopDay.SelectedIndex = 0; }
            else if (_CalendarDateRangebacDateStop.Day == 32) { cdedrDdlStopDay.SelectedIndex = 1; }
            else if (_CalendarDateRangebacDateStop.Day >= 1 && _CalendarDateRangebacDateStop.Day <= 31) { cdedrDdlStopDay.SelectedIndex = _CalendarDateRangebacDateStop.Day + 1; }
            if (_CalendarDateRangebacDateStop.Year == 65535) { cdedrtxtStopYear.Text = "Every Year"; }
            else { cdedrtxtStopYear.Text = _CalendarDateRangebacDateStop.Year.ToString(); }
        }


        /// <summary>
        /// Checks that the entered start does not come after the stop by comparing year, then
        /// month, then day, stopping at the first level that decides; wildcard or non-numeric parts
        /// at a level let the check pass. Example: equal years, both months March, start day 15 and
        /// stop day 10 gives false with the day message.
        /// </summary>
        private bool okayDate(out String errorMessage)
        {
            errorMessage = String.Empty;
            if (cdedrtxtStartYear.Text.Equals("*") || cdedrtxtStartYear.Text.Equals("Every Year") || cdedrtxtStartYear.Text.Equals("Any") || cdedrtxtStopYear.Text.Equals("*") || cdedrtxtStopYear.Text.Equals("Every Year") || cdedrtxtStopYear.Text.Equals("Any"))	//Will always go through if the years are not numbers.
            { return true;}
            int startYear; int stopYear;
            // Any year text other than the accepted wildcards that is not an integer, including an
            // empty box, fails here.
            if (!int.TryParse(cdedrtxtStartYear.Text, out startYear) || !int.TryParse(cdedrtxtStopYear.Text, out stopYear))
            {
                errorMessage = "Please enter vaild years.";
                return false;
            }
            // A later start year fails outright; an earlier one passes without looking at month or
            // day, and only equal years go on.
            if (startYear > stopYear)
            {
                errorMessage = "Start year cannot be after end year.";
                return false;
            }
            else if (startYear < stopYear){return true;} //Will always go through if the years are not the same as the date is allowed.
            //Date is written like "Every Odd Month" or "Every Month", so it must check for them so it does not cause errors on DateTime.Parse
            String startMonth = (cdedrDdlStartMonth.SelectedItem).Value.ToString();
            // Month and day are read from the dropdown items' Value strings, not from their
            // indices as GetStartDate does.
            String stopMonth = (cdedrDdlStopMonth.SelectedItem).Value.ToString();
            if (startMonth.Equals("Every Month") || startMonth.Equals("Every Odd Month") || startMonth.Equals("Every Even Month") || stopMonth.Equals("Every Month") || stopMonth.Equals("Every Odd Month") || stopMonth.Equals("Every Even Month"))
            { return true; }
            int start; int stop;
            // A month name is turned into a number by parsing "1.<name> 2008" and keeping only the
            // Month of the result; the fixed year plays no part. This relies on DateTime.Parse
            // accepting the name in the current culture, and if it throws, the OK handler's catch
            // reports it.
            DateTime dateTime = DateTime.Parse("1." + startMonth + " 2008"); start = dateTime.Month;
            stop = DateTime.Parse("1." + stopMonth + " 2008").Month;
            if (start > stop) { errorMessage = "Start month is after stop month"; return false; }//Will always be fine if the start month comes before the stop month.
            else if (stop == start)
            {
                int startday; int stopday;
                if (!int.TryParse((cdedrDdlStartDay.SelectedItem).Value.ToString(), out startday) || !int.TryParse((cdedrDdlStopDay.SelectedItem).Value.ToString(), out stopday)) { return true; }//They cannot be evaluated if they are not each a number
                else if (startday > stopday)
                {
                    errorMessage = "Start day cannot be greater than stop day if months are the same.";
                    return false;
                }
                return true;
            }
            return true; //Passed all tests
        }

        /// <summary>
        /// Builds a fresh range from the stored start and stop dates each time it is read, so it
        /// reflects whatever GetStartDate and GetStopDate last wrote.
        /// </summary>
        public  BACGlobals.BACnetDateRange CalendarDateRangeDateRange
        {
            get
            {
                BACGlobals.BACnetDateRange dateRange = new BACGlobals.BACnetDateRange(_CalendarDateRangebacDateStart, _CalendarDateRangebacDateStop);
                return dateRange;
            }
        }





        #endregion

        #region Calendar Date Entry Single Date

        /// <summary>
        /// Working date of the single-date dialog, kept in Session; null until SetDate stores one.
        /// </summary>
        private BACGlobals.BACDate _CalendarSingleDatebacDate 
        {
            get { return Session["SingleDatePopupDate"] as BACGlobals.BACDate; }
            set { Session["SingleDatePopupDate"] = value; }
        }


        /// <summary>
        /// Opens the single-date dialog with the given date, or with a default when none is given;
        /// like the range dialog it goes through SetDate so that Session and the controls agree.
        /// </summary>
        public void CalendarDateEntrySingleDateInitilize(BACGlobals.BACDate bacDate)
        {
            try
            {
                if (bacDate == null) //If a popup is first opened create a default date
                {
                    // Default date: day 255, Sunday, month 0 and the current year. SetDate cannot
                    // build a DateTime from month 0 and day 255, so the calendar shows the default
                    // DateTime and the day dropdown goes to index 0.
                    bacDate = new BACGlobals.BACDate();
                    bacDate.Day = 255;
                    bacDate.DayOfWeek = DayOfWeek.Sunday;
                    bacDate.Month = 0; 
                    bacDate.Year = DateTime.Now.Year;
                }
                SetDate(bacDate);
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
            }
        }

        /// <summary>
        /// Calendar click in the single-date dialog: the first selected date becomes the stored
        /// date via SetDate, and an empty selection throws and is shown in the error popup.
        /// </summary>
        public void cdesdcalCalendar_SelectedDatesChanged(Object sender, SelectedDatesEventArgs e)
        {
            try
            {
                BACDate bacDate = new BACDate();
                DateTime dateTime = e.SelectedDates[0].Date;
                bacDate.Day = dateTime.Day;
                bacDate.DayOfWeek = dateTime.DayOfWeek;
                bacDate.Month = dateTime.Month;
                bacDate.Year = dateTime.Year;
                SetDate(bacDate);
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
            }
        }

        /// <summary>
        /// Sets only the year box to "Every Year", which GetDate turns into 65535; unlike the range
        /// dialog's buttons, the calendar selection is left as it is.
        /// </summary>
        public void cdesdbtnAnyYear_Click(Object sender, EventArgs e)
        {
            cdesdtxtYear.Text = "Every Year";
        }

        /// <summary>
        /// Commits the single-date dialog with no okayDate-style check: reads the controls into the
        /// stored date, shows it in the label, closes the window and makes it the exception
        /// schedule's period entry.
        /// </summary>
        public void cdesdOKButton_Click(Object sender, EventArgs e)
        {
            try
            {
                GetDate();
                eslblSingleDateRecurrenceLabel.Text = _CalendarSingleDatebacDate.ToString();
                KeyAddOn = KeyAddOn + 1;
                string hidescript = "function JSSingleDatePopup(){$find(" + "\"" + CalendarDateEntrySingleDateWindow.ClientID + "\"" + ").close(); Sys.Application.remove_load(JSSingleDatePopup);}" + "Sys.Application.add_load(JSSingleDatePopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), hideSingleDateDialogKey + KeyAddOn, hidescript, true);
                DialogResult = true;
                // PeriodType is set to "BacDate" together with PeriodEntry here, while the
                // date-range OK path assigns only PeriodEntry.
                _ExceptionScheduleSchedule.PeriodType = "BacDate";
                _ExceptionScheduleSchedule.PeriodEntry = _CalendarSingleDatebacDate;
                SetRecurrenceRule();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
                // Reached, for example, when the year text is neither "Every Year" nor an integer
                // and GetDate throws; PeriodEntry is then not reassigned and DialogResult is
                // false.
                DialogResult = false;
            }
        }

        /// <summary>
        /// Closes the single-date dialog without reading the controls; SetRecurrenceRule still runs
        /// and DialogResult is false.
        /// </summary>
        public void cdesdCancelButton_Click(Object sender, EventArgs e)
        {
            KeyAddOn = KeyAddOn + 1;
            string script = "function JSSingleDatePopup(){$find(" + "\"" + CalendarDateEntrySingleDateWindow.ClientID + "\"" + ").close(); Sys.Application.remove_load(JSSingleDatePopup);}" + "Sys.Application.add_load(JSSingleDatePopup);";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), hideSingleDateDialogKey + KeyAddOn, script, true);
            SetRecurrenceRule();
            DialogResult = false;
        }


        /// <summary>
        /// Single-date counterpart of GetStartDate: the same index-to-enum casts, the same day
        /// decoding (index 0 gives 255, 1 gives 32, n gives n − 1) and "Every Year" as 65535,
        /// written in place into the stored date.
        /// </summary>
        private void GetDate()
        {
            _CalendarSingleDatebacDate.BACDayOfWeek = (BACGlobals.BACstac_Day_Of_Week)cdesdDdlWeekday.SelectedIndex;
            _CalendarSingleDatebacDate.BACMonth = (BACGlobals.BACstac_Month)cdesdDdlMonth.SelectedIndex;
            if (cdesdDdlDay.SelectedIndex == 0) { _CalendarSingleDatebacDate.Day = 255; }
            else if (cdesdDdlDay.SelectedIndex == 1) { _CalendarSingleDatebacDate.Day = 32; }
            else { _CalendarSingleDatebacDate.Day = (cdesdDdlDay.SelectedIndex - 1); }
            if (cdesdtxtYear.Text == "Every Year")
            {
                _CalendarSingleDatebacDate.Year = 65535;
            }
            else { _CalendarSingleDatebacDate.Year = int.Parse(cdesdtxtYear.Text); }
        }

        /// <summary>
        /// Single-date counterpart of SetStartDate, filling cdesdcalCalendar, the three dropdowns
        /// and the year box from the stored date.
        /// </summary>
        private void SetDate(BACGlobals.BACDate bacDate)
        {
            _CalendarSingleDatebacDate = bacDate;
            try { cdesdcalCalendar.SelectedDate = new DateTime(_CalendarSingleDatebacDate.Year, _CalendarSingleDatebacDate.Month, _CalendarSingleDatebacDate.Day, 0, 0, 0); }
            catch { cdesdcalCalendar.SelectedDate = new DateTime(); }
            cdesdDdlWeekday.SelectedIndex = (int)_CalendarSingleDatebacDate.BACDayOfWeek;
            cdesdDdlMonth.SelectedIndex = (int)_CalendarSingleDatebacDate.BACMonth;
            if (_CalendarSingleDatebacDate.Day == 255) { cdesdDdlDay.SelectedIndex = 0; }
            else if (_CalendarSingleDatebacDate.Day == 32) { cdesdDdlDay.SelectedIndex = 1; }
            else if (_CalendarSingleDatebacDate.Day >= 1 && _CalendarSingleDatebacDate.Day <= 31) { cdesdDdlDay.SelectedIndex = _CalendarSingleDatebacDate.Day + 1; }
            if (_CalendarSingleDatebacDate.Year == 65535) { cdesdtxtYear.Text = "Every Year"; }
            else { cdesdtxtYear.Text = _CalendarSingleDatebacDate.Year.ToString(); }
        }

        #endregion


        #region Exception Schedule Popup

        /// <summary>
        /// Each of the popup's state properties reads and writes one fixed Session key, so its
        /// value persists across postbacks of the same user session.
        /// </summary>
        private Data _ExceptionSchedulecurrentData
        {
            get { return Session["_ExceptionSchedulecurrentData"] as Data; }
            set { Session["_ExceptionSchedulecurrentData"] = value; }
        }

        /// <summary>
        /// Grid rows for the popup; ExceptionDialogInitilize replaces them with an empty collection
        /// each time it runs.
        /// </summary>
        private ObservableCollection<Data> _ExceptionScheduledataSource
        {
            get { return Session["ExceptionSchedulePopupGridDataSource"] as ObservableCollection<Data>; }
            set { Session["ExceptionSchedulePopupGridDataSource"] = value; }
        }

        /// <summary>
        /// Working copy of the exception schedule being edited; the OK handlers of both date
        /// dialogs write their result into its PeriodEntry.
        /// </summary>
        private ExceptionSchedule _ExceptionScheduleSchedule
        {
            get { return Session["ExceptionSchedulePopupExceptionSchedule"] as ExceptionSchedule; }
            set { Session["ExceptionSchedulePopupExceptionSchedule"] = value; }
        }

        private SortedDictionary<string, string> _ExceptionScheduleallowedValues
        {
            get { return Session["ExceptionScheduleAllowedValues"] as SortedDictionary<string, string>; }
            set { Session["ExceptionScheduleAllowedValues"] = value; }
        }

        /// <summary>
        /// The getter calls ToString on the Session entry, so the setter must have run first or it
        /// throws; a stored value that is not an integer reads as 0.
        /// </summary>
        private int _ExceptionSchedulemaxTimeValuePairs
        {
            get { int max; if (int.TryParse(Session["ExceptionSchedulePopupMaxTimeValuePairs"].ToString(), out max)) { return max; } return 0; }
            set { Session["ExceptionSchedulePopupMaxTimeValuePairs"] = value; }
        }

        /// <summary>
        /// Same pattern as the property above, under its own Session key; ExceptionDialogInitilize
        /// does not set it.
        /// </summary>
        private int _ExceptionSchedulemaxExceptionSchedules
        {
            get { int max; if (int.TryParse(Session["ExceptionSchedulePopupMaxExcpetions"].ToString(), out max)) { return max; } return 0; }
            set { Session["ExceptionSchedulePopupMaxExcpetions"] = value; }
        }

        /// <summary>
        /// Stored as the string "True" or "False"; the setter must have run first, since bool.Parse
        /// throws on null.
        /// </summary>
        private bool _ExceptionScheduleaddingExceptionSchedule
        {
            get { String addingEntry = Session["AddingExceptionSchedule"] as String; return bool.Parse(addingEntry); }
            set { Session["AddingExceptionSchedule"] = value.ToString(); }
        }

        /// <summary>
        /// Prepares the exception-schedule popup: marks the date-range dialog as opened from here,
        /// resets the adding flag and grid data, stores the identifiers and limits, and builds a
        /// working copy of the schedule before the controls are initialised and the data loaded.
        /// </summary>
        public void ExceptionDialogInitilize(int scheduleID, int exceptionNumber, ExceptionSchedule exceptionSchedule, String dataTypeString, SortedDictionary<string, string> allowedValues, int maxTimeValuePairs)
        {
            try
            {
                sdrButtonClickedToOpen = "Exception";
                _ExceptionScheduleaddingExceptionSchedule = false;
                _ExceptionScheduledataSource = new ObservableCollection<Data>();
                _ExceptionSchedulescheduleID = scheduleID;
                _ExceptionScheduleexceptionNumber = exceptionNumber;
                _ExceptionScheduledataTypeString = dataTypeString;
                _ExceptionScheduleallowedValues = allowedValues;
                _ExceptionSchedulemaxTimeValuePairs = maxTimeValuePairs;
                // Each appointment is rebuilt as a new ScheduleAppointmentException with its IDs,
                // start, end and value and collected into a new list, so adding or removing
                // appointments in the working copy does not change exceptionSchedule.Appointments.
                var appointmentCopy = new List<ScheduleAppointmentException>();
                foreach (ScheduleAppointmentException appointment in exceptionSchedule.Appointments)
                {
                    var appointmentCopyToAdd = new ScheduleAppointmentException(appointment.ScheduleID, appointment.ExceptionNumber, appointment.LinkId);
                    appointmentCopyToAdd.Start = appointment.Start;
                    appointmentCopyToAdd.End = appointment.End;
                    appointmentCopyToAdd.LinkId = appointment.LinkId;
                    appointmentCopyToAdd.ScheduleValue = appointment.ScheduleValue;

                    appointmentCopy.Add(appointmentCopyToAdd);
                }
                // The working schedule keeps the caller's number, period type, priority and period
                // entry; only the appointment list is rebuilt.
                _ExceptionScheduleSchedule = new ExceptionSchedule(exceptionSchedule.Number, 
                    exceptionSchedule.PeriodType, exceptionSchedule.Priority, appointmentCopy, exceptionSchedule.PeriodEntry);
                // These run last, after every Session-backed field above has been assigned.
                ExceptionInitUserControls();
                LoadData();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn = KeyAddOn + 1;
                string script = "function JSErrorPopup(){$find(" + "\"" + ErrorMessagePopupWindow.ClientID + "\"" + ").show(); Sys.Application.remove_load(JSErrorPopup);}" + "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), showErrorMessageKey + KeyAddOn, script, true);
            }
        }

        #endregion
    }
}
