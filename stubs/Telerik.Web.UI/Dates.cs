// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI, outside code that can't be had): the date and time
// pickers and RadCalendar. The pickers are text boxes: the selected value is rendered as text in the picker's format and
// culture and parsed back from the posted text (text that is no date leaves no date and is kept as InvalidTextBoxValue).
// The calendar renders one month as a table of day links; a click on a day posts back, selects it and raises
// SelectionChanged; links beside the month name move to the month before or after.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Calendar
{
    public delegate void SelectedDatesEventHandler(object sender, SelectedDatesEventArgs e);

    public class SelectedDatesEventArgs : EventArgs
    {
        public SelectedDatesEventArgs(DateTimeCollection selectedDates)
        {
            SelectedDates = selectedDates;
        }

        public DateTimeCollection SelectedDates { get; }
    }

    public delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);

    public class SelectedDateChangedEventArgs : EventArgs
    {
    }
}

namespace Telerik.Web.UI
{
    using Telerik.Web.UI.Calendar;

    public class RadDateInput
    {
        public string DateFormat { get; set; }
        public string DisplayDateFormat { get; set; }
        public string InvalidTextBoxValue { get; set; } = string.Empty;
    }

    /// <summary>
    /// Renders as a plain text input with no popup calendar or date button, unlike Telerik's
    /// picker.
    /// </summary>
    public class RadDatePicker : TextBox
    {
        private CultureInfo culture;

        public RadDatePicker()
        {
            DateInput = new RadDateInput();
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)ViewState["SelectedDate"]; }
            set { ViewState["SelectedDate"] = value; }
        }

        public DateTime MinDate
        {
            get { return (DateTime?)ViewState["MinDate"] ?? DateTime.MinValue; }
            set { ViewState["MinDate"] = value; }
        }

        public CultureInfo Culture
        {
            get { return culture ?? CultureInfo.CurrentCulture; }
            set { culture = value; }
        }

        public RadDateInput DateInput { get; }

        public string InvalidTextBoxValue => DateInput.InvalidTextBoxValue;

        public bool IsEmpty => !SelectedDate.HasValue && InvalidTextBoxValue.Length == 0;

        protected virtual string DefaultFormat => "d";

        private string Format => DateInput.DisplayDateFormat ?? DateInput.DateFormat ?? DefaultFormat;

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            base.LoadPostData(postDataKey, postCollection);
            DateTime? old = SelectedDate;
            string text = Text.Trim();
            DateTime date;
            DateInput.InvalidTextBoxValue = string.Empty;
            if (text.Length == 0)
            {
                SelectedDate = null;
            }
            else if ((DateTime.TryParseExact(text, Format, Culture, DateTimeStyles.None, out date)
                || DateTime.TryParse(text, Culture, DateTimeStyles.None, out date)) && date >= MinDate)
            {
                SelectedDate = date;
            }
            else
            {
                SelectedDate = null;
                DateInput.InvalidTextBoxValue = text;
            }
            return old != SelectedDate;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Text = InvalidTextBoxValue.Length > 0 ? InvalidTextBoxValue
                : SelectedDate.HasValue ? SelectedDate.Value.ToString(Format, Culture) : string.Empty;
            base.Render(writer);
        }
    }

    public class RadDateTimePicker : RadDatePicker
    {
        protected override string DefaultFormat => "g";
    }

    // The posted text is read as a time of day ("14:30", "2:30 PM").
    public class RadTimePicker : TextBox
    {
        public event SelectedDateChangedEventHandler SelectedDateChanged;

        public TimeSpan? SelectedTime
        {
            get { return (TimeSpan?)ViewState["SelectedTime"]; }
            set { ViewState["SelectedTime"] = value; }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            base.LoadPostData(postDataKey, postCollection);
            TimeSpan? old = SelectedTime;
            DateTime time;
            if (DateTime.TryParse(Text.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out time))
                SelectedTime = time.TimeOfDay;
            else
                SelectedTime = null;
            return old != SelectedTime;
        }

        protected override void RaisePostDataChangedEvent()
        {
            base.RaisePostDataChangedEvent();
            // The event arguments are empty here, while Telerik's carry the old and new dates.
            SelectedDateChanged?.Invoke(this, new SelectedDateChangedEventArgs());
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Text = SelectedTime.HasValue ? SelectedTime.Value.ToString("hh\\:mm\\:ss") : string.Empty;
            base.Render(writer);
        }
    }

    public class RadDate
    {
        public RadDate(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }
    }

    public class DateTimeCollection
    {
        private readonly List<DateTime> dates = new List<DateTime>();

        public int Count => dates.Count;

        public RadDate this[int index]
        {
            get { return new RadDate(dates[index]); }
        }

        public void Add(RadDate date)
        {
            if (!dates.Contains(date.Date.Date))
                dates.Add(date.Date.Date);
        }

        public void Clear()
        {
            dates.Clear();
        }

        public void SelectRange(DateTime start, DateTime end)
        {
            for (DateTime day = start.Date; day <= end.Date; day = day.AddDays(1))
                Add(new RadDate(day));
        }

        public DateTime[] ToArray()
        {
            return dates.ToArray();
        }

        internal void Toggle(DateTime day)
        {
            if (!dates.Remove(day))
                dates.Add(day);
        }
    }

    public class CalendarView
    {
        public DateTime CurrentViewBeginDate { get; set; }
        public DateTime CurrentViewEndDate { get; set; }
    }

    public class RadCalendar : WebControl, IPostBackEventHandler
    {
        public RadCalendar()
            : base(HtmlTextWriterTag.Table)
        {
            SelectedDates = new DateTimeCollection();
            CalendarView = new CalendarView();
            EnableMultiSelect = true;
        }

        public event SelectedDatesEventHandler SelectionChanged;

        public DateTimeCollection SelectedDates { get; }

        public CalendarView CalendarView { get; }

        public bool EnableMultiSelect { get; set; }

        public DateTime SelectedDate
        {
            get { return SelectedDates.Count == 0 ? DateTime.MinValue : SelectedDates[0].Date; }
            set
            {
                SelectedDates.Clear();
                if (value != DateTime.MinValue)
                {
                    SelectedDates.Add(new RadDate(value));
                    FocusedDate = value;
                }
            }
        }

        // The month shown.
        public DateTime FocusedDate
        {
            get { return CalendarView.CurrentViewBeginDate == DateTime.MinValue ? DateTime.Today : CalendarView.CurrentViewBeginDate; }
            set
            {
                CalendarView.CurrentViewBeginDate = new DateTime(value.Year, value.Month, 1);
                CalendarView.CurrentViewEndDate = CalendarView.CurrentViewBeginDate.AddMonths(1).AddDays(-1);
            }
        }

        /// <summary>
        /// RangeMinDate and RangeMaxDate are stored but never read here, so any day can be selected
        /// and navigation has no bound, unlike Telerik, which limits both to the range.
        /// </summary>
        public DateTime RangeMinDate { get; set; }
        public DateTime RangeMaxDate { get; set; }
        /// <summary>
        /// Never read either: days of other months always render as empty cells and no week-number
        /// column is drawn, whatever these are set to, unlike Telerik, which honours both.
        /// </summary>
        public bool ShowOtherMonthsDays { get; set; }
        public bool ShowRowHeaders { get; set; }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), SelectedDates.ToArray(), CalendarView.CurrentViewBeginDate, CalendarView.CurrentViewEndDate };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            foreach (DateTime day in (DateTime[])state[1])
                SelectedDates.Add(new RadDate(day));
            CalendarView.CurrentViewBeginDate = (DateTime)state[2];
            CalendarView.CurrentViewEndDate = (DateTime)state[3];
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument.StartsWith("m"))
            {
                FocusedDate = FocusedDate.AddMonths(int.Parse(eventArgument.Substring(1)));
                return;
            }
            DateTime day = DateTime.ParseExact(eventArgument, "yyyyMMdd", CultureInfo.InvariantCulture);
            if (EnableMultiSelect)
                SelectedDates.Toggle(day);
            else
                SelectedDate = day;
            SelectionChanged?.Invoke(this, new SelectedDatesEventArgs(SelectedDates));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            DateTime month = new DateTime(FocusedDate.Year, FocusedDate.Month, 1);
            DateTime[] selected = SelectedDates.ToArray();
            writer.Write("<tr><th><a href=\"" + Link("m-1") + "\">&lt;</a></th><th colspan=\"5\">"
                + HttpUtility.HtmlEncode(month.ToString("MMMM yyyy")) + "</th><th><a href=\"" + Link("m1") + "\">&gt;</a></th></tr><tr>");
            for (int i = 0; i < 7; i++)
                writer.Write("<th>" + CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[i] + "</th>");
            writer.Write("</tr>");
            for (DateTime day = month.AddDays(-(int)month.DayOfWeek); day < month.AddMonths(1); day = day.AddDays(7))
            {
                writer.Write("<tr>");
                for (DateTime d = day; d < day.AddDays(7); d = d.AddDays(1))
                {
                    if (d.Month != month.Month)
                        writer.Write("<td></td>");
                    else
                        writer.Write("<td" + (selected.Contains(d) ? " class=\"rcSelected\"" : string.Empty) + "><a href=\""
                            + Link(d.ToString("yyyyMMdd", CultureInfo.InvariantCulture)) + "\">" + d.Day + "</a></td>");
                }
                writer.Write("</tr>");
            }
        }

        private string Link(string argument)
        {
            return HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, argument));
        }
    }
}
