// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI, outside code that can't be had): RadScheduler and the
// recurrence types. The scheduler binds its appointments from DataSource (Data*Field, CustomAttributeNames become the
// appointment's Attributes) and renders the selected view as a table of time slots (hours in the day and week views,
// days in the month, timeline and year views). Each slot holds links for insert and for the time-slot context menu
// items, and the appointments that start in it, each with links for click, edit, delete and the appointment context
// menu items. A link posts back and raises the matching event (FormCreating for insert and edit); the appointments
// rendered are kept in view state so the events of the next postback carry them. The bar above the table navigates
// (previous, next, views) and its calendar (ID "SelectedDateCalendar") picks a date.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Scheduler.Transformation { internal static class NamespaceAnchor { } }

namespace Telerik.Web.UI
{
    [Flags]
    public enum RecurrenceDay
    {
        None = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        EveryDay = 127
    }

    public class RecurrenceRange
    {
        public DateTime Start { get; set; }
        public TimeSpan EventDuration { get; set; }
    }

    public class WeeklyRecurrenceRule
    {
        private readonly int interval;
        private readonly RecurrenceRange range;

        public WeeklyRecurrenceRule(int interval, RecurrenceDay daysOfWeekMask, RecurrenceRange range)
        {
            this.interval = interval;
            DaysOfWeekMask = daysOfWeekMask;
            this.range = range;
        }

        public RecurrenceDay DaysOfWeekMask { get; }

        // The iCalendar text RadScheduler keeps in an appointment's RecurrenceRule field.
        public override string ToString()
        {
            string[] days = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };
            string byDay = string.Join(",", Enumerable.Range(0, 7).Where(i => ((int)DaysOfWeekMask & (1 << i)) != 0).Select(i => days[i]));
            return "DTSTART:" + range.Start.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture) + "\r\n"
                + "DTEND:" + range.Start.Add(range.EventDuration).ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture) + "\r\n"
                + "RRULE:FREQ=WEEKLY;INTERVAL=" + interval + ";BYDAY=" + byDay + "\r\n";
        }
    }

    public enum SchedulerViewType
    {
        DayView,
        WeekView,
        MonthView,
        TimelineView,
        YearView
    }

    public enum SchedulerNavigationCommand
    {
        NavigateToNextPeriod,
        NavigateToPreviousPeriod,
        NavigateToSelectedDate,
        SwitchToSelectedDay,
        SwitchToDayView,
        SwitchToWeekView,
        SwitchToMonthView,
        SwitchToTimelineView,
        SwitchToYearView
    }

    public enum SchedulerFormMode
    {
        Insert,
        Edit
    }

    public class SchedulerViewSettings
    {
        public SchedulerViewSettings()
        {
            UserSelectable = true;
        }

        public bool UserSelectable { get; set; }
    }

    public class TimelineViewSettings : SchedulerViewSettings
    {
        public TimelineViewSettings()
        {
            NumberOfSlots = 3;
        }

        public int NumberOfSlots { get; set; }
    }

    public class Appointment
    {
        public Appointment()
        {
            Attributes = new System.Web.UI.AttributeCollection(new StateBag());
        }

        /// <summary>
        /// ID is internal in this stub, so only the stub itself sets or reads it. Telerik's
        /// Appointment exposes ID as a public property.
        /// </summary>
        internal object ID { get; set; }
        public string Subject { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string ToolTip { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public object DataItem { get; internal set; }
        public System.Web.UI.AttributeCollection Attributes { get; }
    }

    public class AppointmentCollection : List<Appointment>
    {
    }

    public class SchedulerTimeSlot
    {
        internal SchedulerTimeSlot(DateTime start, DateTime end, WebControl control)
        {
            Start = start;
            End = end;
            Control = control;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
        public WebControl Control { get; }

        public string CssClass
        {
            get { return Control == null ? string.Empty : Control.CssClass; }
            set { Control.CssClass = value; }
        }
    }

    public delegate void SchedulerEventHandler(object sender, SchedulerEventArgs e);

    public class SchedulerEventArgs : EventArgs
    {
        public SchedulerEventArgs(Appointment appointment)
        {
            Appointment = appointment;
        }

        public Appointment Appointment { get; }
    }

    public delegate void SchedulerCancelEventHandler(object sender, SchedulerCancelEventArgs e);

    public class SchedulerCancelEventArgs : SchedulerEventArgs
    {
        public SchedulerCancelEventArgs(Appointment appointment)
            : base(appointment)
        {
        }

        public bool Cancel { get; set; }
    }

    public delegate void SchedulerFormCreatingEventHandler(object sender, SchedulerFormCreatingEventArgs e);

    public class SchedulerFormCreatingEventArgs : SchedulerCancelEventArgs
    {
        public SchedulerFormCreatingEventArgs(Appointment appointment, SchedulerFormMode mode)
            : base(appointment)
        {
            Mode = mode;
        }

        public SchedulerFormMode Mode { get; }
    }

    public delegate void AppointmentCreatedEventHandler(object sender, AppointmentCreatedEventArgs e);

    public class AppointmentCreatedEventArgs : SchedulerEventArgs
    {
        public AppointmentCreatedEventArgs(Appointment appointment)
            : base(appointment)
        {
        }
    }

    public delegate void SchedulerNavigationCommandEventHandler(object sender, SchedulerNavigationCommandEventArgs e);

    public class SchedulerNavigationCommandEventArgs : EventArgs
    {
        public SchedulerNavigationCommandEventArgs(SchedulerNavigationCommand command, DateTime selectedDate)
        {
            Command = command;
            SelectedDate = selectedDate;
        }

        public SchedulerNavigationCommand Command { get; }
        public DateTime SelectedDate { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void SchedulerNavigationCompleteEventHandler(object sender, SchedulerNavigationCompleteEventArgs e);

    public class SchedulerNavigationCompleteEventArgs : EventArgs
    {
        public SchedulerNavigationCompleteEventArgs(SchedulerNavigationCommand command)
        {
            Command = command;
        }

        public SchedulerNavigationCommand Command { get; }
    }

    public delegate void TimeSlotCreatedEventHandler(object sender, TimeSlotCreatedEventArgs e);

    public class TimeSlotCreatedEventArgs : EventArgs
    {
        public TimeSlotCreatedEventArgs(SchedulerTimeSlot timeSlot)
        {
            TimeSlot = timeSlot;
        }

        public SchedulerTimeSlot TimeSlot { get; }
    }

    public delegate void AppointmentContextMenuItemClickedEventHandler(object sender, AppointmentContextMenuItemClickedEventArgs e);

    public class AppointmentContextMenuItemClickedEventArgs : SchedulerEventArgs
    {
        public AppointmentContextMenuItemClickedEventArgs(Appointment appointment, RadMenuItem menuItem)
            : base(appointment)
        {
            MenuItem = menuItem;
        }

        public RadMenuItem MenuItem { get; }
    }

    public delegate void TimeSlotContextMenuItemClickedEventHandler(object sender, TimeSlotContextMenuItemClickedEventArgs e);

    public class TimeSlotContextMenuItemClickedEventArgs : EventArgs
    {
        public TimeSlotContextMenuItemClickedEventArgs(SchedulerTimeSlot timeSlot, RadMenuItem menuItem)
        {
            TimeSlot = timeSlot;
            StartSlot = timeSlot;
            EndSlot = timeSlot;
            MenuItem = menuItem;
        }

        public SchedulerTimeSlot TimeSlot { get; }
        public SchedulerTimeSlot StartSlot { get; }
        public SchedulerTimeSlot EndSlot { get; }
        public RadMenuItem MenuItem { get; }
    }

    // Its items are rendered by the scheduler, beside each time slot or appointment.
    public class RadSchedulerContextMenu : RadMenu
    {
        /// <summary>
        /// This stub renders nothing for the menu itself, and the scheduler writes the menu's items
        /// as plain postback links in each slot or appointment. Telerik's RadSchedulerContextMenu
        /// renders a menu of its own that opens on the client.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class RadSchedulerContextMenuCollection : CollectionBase
    {
        private readonly Control owner;

        internal RadSchedulerContextMenuCollection(Control owner)
        {
            this.owner = owner;
        }

        public RadSchedulerContextMenu this[int index]
        {
            get { return (RadSchedulerContextMenu)List[index]; }
        }

        public void Add(RadSchedulerContextMenu menu)
        {
            List.Add(menu);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            owner.Controls.Add((Control)value);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadScheduler : WebControl, INamingContainer, IPostBackEventHandler
    {
        private readonly RadCalendar calendar;
        private object dataSource;
        private bool requiresBinding;
        private List<Appointment> posted = new List<Appointment>();
        private Table slots;

        public RadScheduler()
            : base(HtmlTextWriterTag.Div)
        {
            Appointments = new AppointmentCollection();
            AppointmentContextMenus = new RadSchedulerContextMenuCollection(this);
            TimeSlotContextMenus = new RadSchedulerContextMenuCollection(this);
            TimelineView = new TimelineViewSettings();
            YearView = new SchedulerViewSettings();
            calendar = new RadCalendar { ID = "SelectedDateCalendar", EnableMultiSelect = false };
            calendar.SelectionChanged += (sender, e) => Navigate(SchedulerNavigationCommand.NavigateToSelectedDate, calendar.SelectedDate);
            Controls.Add(calendar);
        }

        public event SchedulerEventHandler AppointmentDataBind;
        public event AppointmentCreatedEventHandler AppointmentCreated;
        public event SchedulerEventHandler AppointmentClick;
        public event SchedulerCancelEventHandler AppointmentDelete;
        public event SchedulerFormCreatingEventHandler FormCreating;
        public event SchedulerNavigationCommandEventHandler NavigationCommand;
        public event SchedulerNavigationCompleteEventHandler NavigationComplete;
        public event TimeSlotCreatedEventHandler TimeSlotCreated;
        public event AppointmentContextMenuItemClickedEventHandler AppointmentContextMenuItemClicked;
        public event TimeSlotContextMenuItemClickedEventHandler TimeSlotContextMenuItemClicked;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadSchedulerContextMenuCollection AppointmentContextMenus { get; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadSchedulerContextMenuCollection TimeSlotContextMenus { get; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TimelineViewSettings TimelineView { get; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public SchedulerViewSettings YearView { get; }

        public AppointmentCollection Appointments { get; }

        public string DataKeyField { get; set; }
        public string DataSubjectField { get; set; }
        public string DataStartField { get; set; }
        public string DataEndField { get; set; }

        [TypeConverter(typeof(StringArrayConverter))]
        public string[] CustomAttributeNames { get; set; }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                requiresBinding = true;
            }
        }

        public DateTime SelectedDate
        {
            get { return (DateTime?)ViewState["SelectedDate"] ?? DateTime.Today; }
            set { ViewState["SelectedDate"] = value; }
        }

        public SchedulerViewType SelectedView
        {
            get { return (SchedulerViewType?)ViewState["SelectedView"] ?? SchedulerViewType.DayView; }
            set { ViewState["SelectedView"] = value; }
        }

        public DateTime VisibleRangeStart
        {
            get
            {
                DateTime day = SelectedDate.Date;
                DayOfWeek first = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                switch (SelectedView)
                {
                    case SchedulerViewType.WeekView:
                        return day.AddDays(-(((int)day.DayOfWeek - (int)first + 7) % 7));
                    case SchedulerViewType.MonthView:
                        DateTime month = new DateTime(day.Year, day.Month, 1);
                        return month.AddDays(-(((int)month.DayOfWeek - (int)first + 7) % 7));
                    case SchedulerViewType.YearView:
                        return new DateTime(day.Year, 1, 1);
                    default:
                        return day;
                }
            }
        }

        public DateTime VisibleRangeEnd
        {
            get
            {
                switch (SelectedView)
                {
                    case SchedulerViewType.WeekView:
                        return VisibleRangeStart.AddDays(7);
                    case SchedulerViewType.MonthView:
                        DateTime next = new DateTime(SelectedDate.Year, SelectedDate.Month, 1).AddMonths(1);
                        return next.AddDays((7 - (next - VisibleRangeStart).Days % 7) % 7);
                    case SchedulerViewType.TimelineView:
                        return VisibleRangeStart.AddDays(TimelineView.NumberOfSlots);
                    case SchedulerViewType.YearView:
                        return VisibleRangeStart.AddYears(1);
                    default:
                        return VisibleRangeStart.AddDays(1);
                }
            }
        }

        public void Rebind()
        {
            DataBind();
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            requiresBinding = false;
            Appointments.Clear();
            IEnumerable items = dataSource is IListSource ? ((IListSource)dataSource).GetList() : (IEnumerable)dataSource;
            foreach (object dataItem in items ?? new object[0])
            {
                Appointment appointment = new Appointment { DataItem = dataItem };
                ReadFields(appointment);
                AppointmentDataBind?.Invoke(this, new SchedulerEventArgs(appointment));
                ReadFields(appointment);
                Appointments.Add(appointment);
            }
        }

        private void ReadFields(Appointment appointment)
        {
            object item = appointment.DataItem;
            appointment.ID = DataKeyField == null ? null : DataBinder.Eval(item, DataKeyField);
            appointment.Subject = DataSubjectField == null ? null : Convert.ToString(DataBinder.Eval(item, DataSubjectField), CultureInfo.CurrentCulture);
            appointment.Start = (DateTime)DataBinder.Eval(item, DataStartField);
            appointment.End = (DateTime)DataBinder.Eval(item, DataEndField);
            foreach (string name in CustomAttributeNames ?? new string[0])
                appointment.Attributes[name] = Convert.ToString(DataBinder.Eval(item, name), CultureInfo.CurrentCulture);
        }

        private void Navigate(SchedulerNavigationCommand command, DateTime date)
        {
            SchedulerNavigationCommandEventArgs e = new SchedulerNavigationCommandEventArgs(command, date);
            NavigationCommand?.Invoke(this, e);
            if (e.Cancel)
                return;
            switch (command)
            {
                case SchedulerNavigationCommand.NavigateToNextPeriod:
                    SelectedDate = Step(1);
                    break;
                case SchedulerNavigationCommand.NavigateToPreviousPeriod:
                    SelectedDate = Step(-1);
                    break;
                case SchedulerNavigationCommand.NavigateToSelectedDate:
                    SelectedDate = e.SelectedDate;
                    break;
                case SchedulerNavigationCommand.SwitchToSelectedDay:
                    SelectedDate = e.SelectedDate;
                    SelectedView = SchedulerViewType.DayView;
                    break;
                default:
                    SelectedView = (SchedulerViewType)Enum.Parse(typeof(SchedulerViewType), command.ToString().Substring("SwitchTo".Length));
                    break;
            }
            NavigationComplete?.Invoke(this, new SchedulerNavigationCompleteEventArgs(command));
        }

        private DateTime Step(int direction)
        {
            switch (SelectedView)
            {
                case SchedulerViewType.WeekView:
                    return SelectedDate.AddDays(7 * direction);
                case SchedulerViewType.MonthView:
                    return SelectedDate.AddMonths(direction);
                case SchedulerViewType.TimelineView:
                    return SelectedDate.AddDays(TimelineView.NumberOfSlots * direction);
                case SchedulerViewType.YearView:
                    return SelectedDate.AddYears(direction);
                default:
                    return SelectedDate.AddDays(direction);
            }
        }

        protected override object SaveViewState()
        {
            object[] appointments = Appointments.Select(a => (object)new object[]
            {
                a.ID, a.Subject, a.Start, a.End, a.ToolTip, ColorTranslator.ToHtml(a.BackColor), ColorTranslator.ToHtml(a.ForeColor),
                a.Attributes.Keys.Cast<string>().SelectMany(k => new[] { k, a.Attributes[k] }).ToArray()
            }).ToArray();
            return new object[] { base.SaveViewState(), appointments };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            foreach (object[] s in (object[])state[1])
            {
                Appointment appointment = new Appointment
                {
                    ID = s[0], Subject = (string)s[1], Start = (DateTime)s[2], End = (DateTime)s[3], ToolTip = (string)s[4],
                    BackColor = ColorTranslator.FromHtml((string)s[5]), ForeColor = ColorTranslator.FromHtml((string)s[6])
                };
                string[] attributes = (string[])s[7];
                for (int i = 0; i < attributes.Length; i += 2)
                    appointment.Attributes[attributes[i]] = attributes[i + 1];
                Appointments.Add(appointment);
            }
            posted = Appointments.ToList();
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            string[] parts = eventArgument.Split('$');
            switch (parts[0])
            {
                case "nav":
                    Navigate((SchedulerNavigationCommand)Enum.Parse(typeof(SchedulerNavigationCommand), parts[1]),
                        parts.Length > 2 ? new DateTime(long.Parse(parts[2])) : SelectedDate);
                    return;
                case "ins":
                case "ts":
                    SchedulerTimeSlot slot = new SchedulerTimeSlot(new DateTime(long.Parse(parts[1])), new DateTime(long.Parse(parts[2])), null);
                    // Here the insert and edit links only run the FormCreating handlers: the
                    // Cancel they set is never read and no form follows. Telerik's RadScheduler
                    // opens its insert or edit form after FormCreating unless a handler cancels
                    // it.
                    if (parts[0] == "ts" && TimeSlotContextMenuItemClicked != null)
                        TimeSlotContextMenuItemClicked(this, new TimeSlotContextMenuItemClickedEventArgs(slot, TimeSlotContextMenus[0].Items[int.Parse(parts[3])]));
                    else if (parts[0] == "ins" && FormCreating != null)
                        FormCreating(this, new SchedulerFormCreatingEventArgs(new Appointment { Start = slot.Start, End = slot.End }, SchedulerFormMode.Insert));
                    return;
            }
            Appointment appointment = posted[int.Parse(parts[1])];
            if (parts[0] == "click" && AppointmentClick != null)
                AppointmentClick(this, new SchedulerEventArgs(appointment));
            else if (parts[0] == "edit" && FormCreating != null)
                FormCreating(this, new SchedulerFormCreatingEventArgs(appointment, SchedulerFormMode.Edit));
            else if (parts[0] == "menu" && AppointmentContextMenuItemClicked != null)
                AppointmentContextMenuItemClicked(this, new AppointmentContextMenuItemClickedEventArgs(appointment, AppointmentContextMenus[0].Items[int.Parse(parts[2])]));
            else if (parts[0] == "del")
                Delete(appointment);
        }

        private void Delete(Appointment appointment)
        {
            SchedulerCancelEventArgs e = new SchedulerCancelEventArgs(appointment);
            AppointmentDelete?.Invoke(this, e);
            if (!e.Cancel)
                Appointments.RemoveAll(a => a.Start == appointment.Start && a.End == appointment.End && Equals(a.ID, appointment.ID));
        }

        // Builds the slot table of the selected view; the handlers of TimeSlotCreated may change the slots' cells.
        protected override void OnPreRender(EventArgs e)
        {
            if (requiresBinding)
                DataBind();
            base.OnPreRender(e);
            if (calendar.SelectedDate != SelectedDate.Date)
                calendar.SelectedDate = SelectedDate;
            bool hourly = SelectedView == SchedulerViewType.DayView || SelectedView == SchedulerViewType.WeekView;
            int days = (VisibleRangeEnd - VisibleRangeStart).Days;
            int columns = SelectedView == SchedulerViewType.DayView ? 1 : SelectedView == SchedulerViewType.TimelineView ? days : 7;
            slots = new Table { CssClass = "rsContent" };
            TableRow row = null;
            if (hourly)
            {
                row = new TableRow();
                slots.Rows.Add(row);
                row.Cells.Add(new TableCell());
                for (int d = 0; d < columns; d++)
                    row.Cells.Add(new TableHeaderCell { Text = DayLink(VisibleRangeStart.AddDays(d), "ddd d") });
            }
            int count = hourly ? 24 * columns : days;
            for (int i = 0; i < count; i++)
            {
                DateTime start = hourly ? VisibleRangeStart.AddDays(i % columns).AddHours(i / columns) : VisibleRangeStart.AddDays(i);
                DateTime end = hourly ? start.AddHours(1) : start.AddDays(1);
                if (i % columns == 0)
                {
                    row = new TableRow();
                    slots.Rows.Add(row);
                    if (hourly)
                        row.Cells.Add(new TableHeaderCell { Text = start.ToString("t", CultureInfo.CurrentCulture) });
                }
                TableCell cell = new TableCell { Text = SlotContents(start, end, hourly) };
                row.Cells.Add(cell);
                TimeSlotCreated?.Invoke(this, new TimeSlotCreatedEventArgs(new SchedulerTimeSlot(start, end, cell)));
            }
        }

        private string SlotContents(DateTime start, DateTime end, bool hourly)
        {
            string slot = start.Ticks + "$" + end.Ticks;
            string html = (hourly ? string.Empty : DayLink(start, "d ")) + Link("ins$" + slot, "+", "Insert");
            List<RadMenuItem> menu = MenuItems(TimeSlotContextMenus);
            for (int m = 0; m < menu.Count; m++)
                html += " " + Link("ts$" + slot + "$" + m, HttpUtility.HtmlEncode(menu[m].Text), null);
            for (int a = 0; a < Appointments.Count; a++)
            {
                Appointment appointment = Appointments[a];
                DateTime shown = appointment.Start < VisibleRangeStart ? VisibleRangeStart : appointment.Start;
                if (shown < start || shown >= end || appointment.End <= VisibleRangeStart || shown >= VisibleRangeEnd)
                    continue;
                AppointmentCreated?.Invoke(this, new AppointmentCreatedEventArgs(appointment));
                html += "<div class=\"rsApt\" style=\"background-color:" + ColorTranslator.ToHtml(appointment.BackColor) + ";color:" + ColorTranslator.ToHtml(appointment.ForeColor)
                    + "\" title=\"" + HttpUtility.HtmlAttributeEncode(appointment.ToolTip) + "\">"
                    + Link("click$" + a, HttpUtility.HtmlEncode(appointment.Start.ToString("t", CultureInfo.CurrentCulture) + "-"
                        + appointment.End.ToString("t", CultureInfo.CurrentCulture) + " " + appointment.Subject), null)
                    + " " + Link("edit$" + a, "edit", null) + " " + Link("del$" + a, "&times;", "Delete");
                List<RadMenuItem> appointmentMenu = MenuItems(AppointmentContextMenus);
                for (int m = 0; m < appointmentMenu.Count; m++)
                    html += " " + Link("menu$" + a + "$" + m, HttpUtility.HtmlEncode(appointmentMenu[m].Text), null);
                html += "</div>";
            }
            return html;
        }

        private static List<RadMenuItem> MenuItems(RadSchedulerContextMenuCollection menus)
        {
            return menus.Count == 0 ? new List<RadMenuItem>() : menus[0].Items.Cast<RadMenuItem>().ToList();
        }

        private string DayLink(DateTime day, string format)
        {
            return Link("nav$SwitchToSelectedDay$" + day.Ticks, HttpUtility.HtmlEncode(day.ToString(format, CultureInfo.CurrentCulture)), null);
        }

        private string Link(string argument, string html, string title)
        {
            return "<a href=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, argument)) + "\""
                + (title == null ? string.Empty : " title=\"" + title + "\"") + ">" + html + "</a>";
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"rsHeader\">" + Link("nav$NavigateToPreviousPeriod", "&lt;", "Previous") + " " + Link("nav$NavigateToNextPeriod", "&gt;", "Next") + " "
                + HttpUtility.HtmlEncode(VisibleRangeStart.ToString("d", CultureInfo.CurrentCulture) + " - " + VisibleRangeEnd.AddDays(-1).ToString("d", CultureInfo.CurrentCulture)));
            foreach (SchedulerViewType view in Enum.GetValues(typeof(SchedulerViewType)))
            {
                if ((view != SchedulerViewType.TimelineView || TimelineView.UserSelectable) && (view != SchedulerViewType.YearView || YearView.UserSelectable))
                    writer.Write(" " + (view == SelectedView ? "<b>" + view + "</b>" : Link("nav$SwitchTo" + view, view.ToString(), null)));
            }
            writer.Write("</div>");
            calendar.RenderControl(writer);
            slots.RenderControl(writer);
        }
    }
}
