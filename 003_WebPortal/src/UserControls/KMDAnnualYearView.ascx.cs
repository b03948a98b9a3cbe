/*
 * Drives twelve Telerik RadCalendar controls that together show twelve consecutive months,
 * beginning with the month of a given start date. SetDates and SetWeeklyDates both lay out the
 * months in sequence, each calendar starting the day after the previous one ends. SetDates then
 * copies explicit dates into the calendar for their month, while SetWeeklyDates marks a repeating
 * weekday pattern in every month. Visibility is kept as a string in session state, which Page_Load
 * seeds so later reads can parse it. Selection changes are passed on through a parameterless
 * event, and allSelectedDates gathers the selections of all twelve calendars.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Linq;
using Telerik.Web.UI;
using System.Web.UI;

namespace NortaZo.TC.WebPortal.UserControls
{
    public partial class KMDAnnualYearView : System.Web.UI.UserControl
    {
        /// <summary>
        /// Raised from Cal_SelectionChanged without arguments; a subscriber learns the new
        /// selection by reading allSelectedDates.
        /// </summary>
        public event OnSelectedDatesChanged SelectedDatesChanged;
        public delegate void OnSelectedDatesChanged();

        /// <summary>
        /// Session-backed flag stored as the string from bool.ToString, "True" or "False", and
        /// parsed back on each read. If the key is missing or holds a non-string, the as cast
        /// yields null and bool.Parse throws ArgumentNullException. Page_Load's seeding therefore
        /// has to run before anything reads the flag.
        /// </summary>
        protected bool display
        {
            get
            {
                string visible = Session["YearViewVisible"] as string;
                return bool.Parse(visible);
            }
            set
            {
                Session["YearViewVisible"] = value.ToString();
            }
        }

        /// <summary>
        /// The setter first stores the flag in session and then switches the CSS display style of
        /// YearViewTable between table and none, so the stored flag and the table change together.
        /// The getter reads only the session value and never looks at the table style.
        /// </summary>
        public bool Disply
        {
            get { return display; }

            set
            {
                display = value;
                if (display)
                { 
                    YearViewTable.Style["display"] = "table";
                }
                else
                {
                    YearViewTable.Style["display"] = "none";
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read by appending the selected dates of Cal1 through Cal12 in
        /// that order, so the dates come out grouped by calendar. There is no sorting or duplicate
        /// removal, and changing the returned list leaves the calendars untouched.
        /// </summary>
        public List<DateTime> allSelectedDates
        {
            get
            {
                 List<DateTime> list = new List<DateTime>();

                list.AddRange(Cal1.SelectedDates.ToArray());
                list.AddRange(Cal2.SelectedDates.ToArray());
                list.AddRange(Cal3.SelectedDates.ToArray());
                list.AddRange(Cal4.SelectedDates.ToArray());
                list.AddRange(Cal5.SelectedDates.ToArray());
                list.AddRange(Cal6.SelectedDates.ToArray());
                list.AddRange(Cal7.SelectedDates.ToArray());
                list.AddRange(Cal8.SelectedDates.ToArray());
                list.AddRange(Cal9.SelectedDates.ToArray());
                list.AddRange(Cal10.SelectedDates.ToArray());
                list.AddRange(Cal11.SelectedDates.ToArray());
                list.AddRange(Cal12.SelectedDates.ToArray());

                return list;
            }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Seeds the flag only when the key is absent, so a visibility set on an earlier
            // request survives later postbacks in the same session.
            if (Session["YearViewVisible"] == null)
                display = false;
        }

        /// <summary>
        /// Set the dates for the entire yearView calendar
        /// </summary>
        /// <param name="startDate">Starting point of the year view (all other dates will fall into one of the 12 calendars)</param>
        /// <param name="selectedDates">The dates that should be selected</param>
        /// <returns>Returns the operation success</returns>
        public bool SetDates(DateTime startDate, List<DateTime> selectedDates)
        {

            // Any exception, such as the ArgumentNullException that Where throws for a null
            // selectedDates, is swallowed and reported as false. Calendars handled before the
            // failure keep their new settings.
            try
            {
                IEnumerable<DateTime> tempCollection = null;

                // Start Date the calendar to a specific month
                Cal1.FocusedDate = startDate;
                // Cal1 begins on the first of startDate's month, while its FocusedDate stays at
                // startDate itself. The later calendars are focused on the first day of their own
                // month.
                Cal1.CalendarView.CurrentViewBeginDate = new DateTime(startDate.Year, startDate.Month, 1);
                DateTime temp = LastDay(startDate);
                Cal1.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                // The lambda captures the variable temp rather than its value. The foreach
                // enumerates the query at once, before temp moves on, so it picks out dates in the
                // month ending at temp. New selections are added to whatever the calendar already
                // holds, since nothing is cleared first.
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal1.SelectedDates.Add(radDate);
                }

                // One day past a month's last day is the first of the next month. For example, the
                // 30th of a 30-day month becomes the 1st of the following month, so each calendar
                // begins where the previous one ended.
                temp = temp.AddDays(1);
                Cal2.FocusedDate = temp;
                Cal2.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal2.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal2.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal3.FocusedDate = temp;
                Cal3.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal3.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal3.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal4.FocusedDate = temp;
                Cal4.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal4.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal4.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal5.FocusedDate = temp;
                Cal5.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal5.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal5.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal6.FocusedDate = temp;
                Cal6.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal6.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal6.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal7.FocusedDate = temp;
                Cal7.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal7.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal7.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal8.FocusedDate = temp;
                Cal8.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal8.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal8.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal9.FocusedDate = temp;
                Cal9.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal9.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal9.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal10.FocusedDate = temp;
                Cal10.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal10.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal10.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal11.FocusedDate = temp;
                Cal11.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal11.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal11.SelectedDates.Add(radDate);
                }

                temp = temp.AddDays(1);
                Cal12.FocusedDate = temp;
                Cal12.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
                temp = LastDay(temp);
                Cal12.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
                tempCollection = selectedDates.Where(x => x.Year == temp.Year && x.Month == temp.Month);
                foreach (DateTime var in tempCollection)
                {
                    RadDate radDate = new RadDate(var);
                    Cal12.SelectedDates.Add(radDate);
                }

                // Dates before startDate's month or after the twelfth month match none of the
                // twelve filters and are silently ignored.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Lays out the twelve month views from startDate and then replaces each calendar's
        /// selection according to daysOfWeek. None clears everything, the exact EveryDay value
        /// selects each whole month, and any other combination marks only the flagged weekdays.
        /// Returns false if any step throws.
        /// </summary>
        public bool SetWeeklyDates(DateTime startDate, RecurrenceDay daysOfWeek)
        {
            try
            {
                //First set the calendars based on the startDate
                SetCalendarProperties(startDate);

                //Next mark the proper days as selected based on the Day of Week pattern the WeeklySchedule has
                //  NOTE: that this is ONLY for the startDate to the end of that WeekSchedule pattern (usually 1 or 2 weeks)
                if (daysOfWeek == RecurrenceDay.None)
                    SelectNone();
                else if (daysOfWeek == RecurrenceDay.EveryDay)
                    SelectAllDays();
                else
                    SelectWeek(daysOfWeek);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool RemoveDateOutsideEffectivePeriod(DateTime effectiveStart, DateTime effectiveEnd)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same month layout as the start of SetDates but selects nothing. For example, a
        /// startDate in November gives Cal1 November 1 to 30, Cal2 December 1 to 31, Cal3 January 1
        /// to 31 of the next year, and so on, until Cal12 ends on the last day of the following
        /// October.
        /// </summary>
        private void SetCalendarProperties(DateTime startDate)
        {
            // The begin and end dates are rebuilt from year, month and day, so they carry no time
            // of day, while Cal1's FocusedDate keeps whatever time startDate has.
            Cal1.CalendarView.CurrentViewBeginDate = new DateTime(startDate.Year, startDate.Month, 1);
            Cal1.FocusedDate = startDate;
            DateTime temp = LastDay(startDate);
            Cal1.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal2.FocusedDate = temp;
            Cal2.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal2.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal3.FocusedDate = temp;
            Cal3.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal3.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal4.FocusedDate = temp;
            Cal4.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal4.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal5.FocusedDate = temp;
            Cal5.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal5.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal6.FocusedDate = temp;
            Cal6.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal6.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal7.FocusedDate = temp;
            Cal7.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal7.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal8.FocusedDate = temp;
            Cal8.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal8.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal9.FocusedDate = temp;
            Cal9.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal9.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal10.FocusedDate = temp;
            Cal10.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal10.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal11.FocusedDate = temp;
            Cal11.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal11.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);

            temp = temp.AddDays(1);
            Cal12.FocusedDate = temp;
            Cal12.CalendarView.CurrentViewBeginDate = new DateTime(temp.Year, temp.Month, temp.Day);
            temp = LastDay(temp);
            Cal12.CalendarView.CurrentViewEndDate = new DateTime(temp.Year, temp.Month, temp.Day);
            
        }

        /// <summary>
        /// firstOfNextMonth holds the first day of dateTime's own month. Adding one month and then
        /// subtracting one day gives that month's last day with the time dropped. For example, any
        /// date in February gives February 29 in a leap year and February 28 otherwise.
        /// </summary>
        private DateTime LastDay(DateTime dateTime)
        {
            DateTime firstOfNextMonth = new DateTime(dateTime.Year, dateTime.Month, 1);
            DateTime result = firstOfNextMonth.AddMonths(1).AddDays(-1);
            return result;
        }

        /// <summary>
        /// Clears the selection of all twelve calendars but leaves their view ranges unchanged.
        /// Unlike the other whole-year selectors it is public, so callers can clear the year view
        /// directly.
        /// </summary>
        public void SelectNone()
        {
            SelectNone(Cal1);
            SelectNone(Cal2);
            SelectNone(Cal3);
            SelectNone(Cal4);
            SelectNone(Cal5);
            SelectNone(Cal6);
            SelectNone(Cal7);
            SelectNone(Cal8);
            SelectNone(Cal9);
            SelectNone(Cal10);
            SelectNone(Cal11);
            SelectNone(Cal12);
        }

        /// <summary>
        /// Selects every day of each calendar's current view range and replaces any earlier
        /// selection.
        /// </summary>
        private void SelectAllDays()
        {
            SelectAllDays(Cal1);
            SelectAllDays(Cal2);
            SelectAllDays(Cal3);
            SelectAllDays(Cal4);
            SelectAllDays(Cal5);
            SelectAllDays(Cal6);
            SelectAllDays(Cal7);
            SelectAllDays(Cal8);
            SelectAllDays(Cal9);
            SelectAllDays(Cal10);
            SelectAllDays(Cal11);
            SelectAllDays(Cal12);
        }

        /// <summary>
        /// Applies the same weekday flags to each month independently, starting again from the
        /// first day of every calendar's view.
        /// </summary>
        private void SelectWeek(RecurrenceDay daysOfWeek)
        {
            SelectWeek(Cal1, daysOfWeek);
            SelectWeek(Cal2, daysOfWeek);
            SelectWeek(Cal3, daysOfWeek);
            SelectWeek(Cal4, daysOfWeek);
            SelectWeek(Cal5, daysOfWeek);
            SelectWeek(Cal6, daysOfWeek);
            SelectWeek(Cal7, daysOfWeek);
            SelectWeek(Cal8, daysOfWeek);
            SelectWeek(Cal9, daysOfWeek);
            SelectWeek(Cal10, daysOfWeek);
            SelectWeek(Cal11, daysOfWeek);
            SelectWeek(Cal12, daysOfWeek);
        }

        private void SelectNone(RadCalendar cal)
        {
            cal.SelectedDates.Clear();
        }

        private void SelectAllDays(RadCalendar cal)
        {
            cal.SelectedDates.Clear();


            // Relies on CurrentViewBeginDate and CurrentViewEndDate already set by
            // SetCalendarProperties. Without that layout the range covers whatever view the
            // calendar had before.
            cal.SelectedDates.SelectRange(cal.CalendarView.CurrentViewBeginDate, cal.CalendarView.CurrentViewEndDate);
        }

        /// <summary>
        /// Clears the calendar, then walks the first seven days of its view. Starting from the
        /// first of the month, those days contain each weekday exactly once. Each day whose weekday
        /// is flagged in daysOfWeek is marked, along with its weekly repeats within the month.
        /// </summary>
        private void SelectWeek(RadCalendar cal, RecurrenceDay daysOfWeek)
        {

            cal.SelectedDates.Clear();
            DateTime currentDay = cal.CalendarView.CurrentViewBeginDate;
            for (int i = 0; i < 7; i++)
            {
                // Each case masks out one RecurrenceDay bit, so a combination such as Monday and
                // Friday selects both weekdays in the same pass.
                switch (currentDay.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        if ((daysOfWeek & RecurrenceDay.Monday) == RecurrenceDay.Monday)
                            SelectCalendarDaysForWeeklyPattern(cal, currentDay);
                        break;
                    case DayOfWeek.Tuesday:
                        if ((daysOfWeek & RecurrenceDay.Tuesday) == RecurrenceDay.Tuesday)
                            SelectCalendarDaysForWeeklyPattern(cal, currentDay);
                        break;
                    case DayOfWeek.Wednesday:
                        if ((daysOfWeek & RecurrenceDay.Wednesday) == RecurrenceDay.Wednesday)
                            SelectCalendarDaysForWeeklyPattern(cal, currentDay);
                        break;
                    case DayOfWeek.Thursday:
                        if ((daysOfWeek & RecurrenceDay.Thursday) == RecurrenceDay.Thursday)
                            SelectCalendarDaysForWeeklyPattern(cal, currentDay);
                        break;
                    case DayOfWeek.Friday:
                        if ((daysOfWeek & RecurrenceDay.Friday) == RecurrenceDay.Friday)
                            SelectCalendarDaysForWeeklyPattern(cal, currentDay);
                        break;
                    case DayOfWeek.Saturday:
                        if ((daysOfWeek & RecurrenceDay.Saturday) == RecurrenceDay.Saturday)
                            SelectCalendarDaysForWeeklyPattern(cal, currentDay);
                        break;
                    case DayOfWeek.Sunday:
                        if ((daysOfWeek & RecurrenceDay.Sunday) == RecurrenceDay.Sunday)
                            SelectCalendarDaysForWeeklyPattern(cal, currentDay);
                        break;
                        
                }

                currentDay = currentDay.AddDays(1);
            }

        }

        /// <summary>
        /// Marks date and the same weekday 7, 14 and 21 days later without a range check. Because
        /// date falls on day 1 to 7, date plus 21 lands on day 22 to 28, which every month has.
        /// Only the fifth occurrence, day 29 to 35, can run past the month, so only that one is
        /// checked against the view end. Example: if the 1st is a flagged Monday, days 1, 8, 15 and
        /// 22 are selected, and day 29 only when the month has at least 29 days.
        /// </summary>
        private void SelectCalendarDaysForWeeklyPattern(RadCalendar cal, DateTime date)
        {
            RadDate radDate = new RadDate(date);
            cal.SelectedDates.Add(radDate);
            cal.SelectedDates.Add(new RadDate(radDate.Date.AddDays(14)));
            cal.SelectedDates.Add(new RadDate(radDate.Date.AddDays(21)));
            cal.SelectedDates.Add(new RadDate(radDate.Date.AddDays(7)));
            DateTime currentDate = radDate.Date;
            if (currentDate.AddDays(28) <= cal.CalendarView.CurrentViewEndDate)
            {
                cal.SelectedDates.Add(new RadDate(radDate.Date.AddDays(28)));
            }
        }

        /// <summary>
        /// Helper function to move CalendarSelectionChanged done to this code-behind file
        /// </summary>
        public void Cal_SelectionChanged(object sender, Telerik.Web.UI.Calendar.SelectedDatesEventArgs e)
        {
            // Forwards a change in any calendar wired to this handler as the parameterless
            // SelectedDatesChanged event. A handler must already be attached, because invoking an
            // event with no subscribers throws NullReferenceException.
            SelectedDatesChanged();
        }
    }
}
