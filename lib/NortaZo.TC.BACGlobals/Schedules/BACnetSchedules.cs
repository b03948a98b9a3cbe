using System;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// The period of an exception-schedule entry: a date, a date range, a week-and-day or a calendar object.
    /// </summary>
    public interface IBACnetPeriodEntry
    {
    }

    /// <summary>
    /// A period entry as the schedule pages carry it between the service and the scheduler (ScheudleBACnetDate, ...).
    /// </summary>
    public interface IDtoScheduleBACnetPeriodEntry
    {
    }

    /// <summary>
    /// BACnet dates in schedules: month 0, 255 or any other beyond 14 and day 0 or beyond 32 are "any", as is a year of
    /// 65535; month 13 is every odd, 14 every even month; day 32 is the last day of the month; day of week 1-7 is Monday
    /// to Sunday, anything else any day.
    /// </summary>
    public partial class BACDate : IBACnetPeriodEntry
    {
        public BACDate(ushort year, BACstac_Month month, byte day, BACstac_Day_Of_Week dayOfWeek)
        {
            BACYear = year;
            BACMonth = month;
            BACDay = day;
            BACDayOfWeek = dayOfWeek;
        }

        public BACstac_Day_Of_Week BACDayOfWeek { get; set; }

        public DayOfWeek DayOfWeek
        {
            set { BACDayOfWeek = value == DayOfWeek.Sunday ? BACstac_Day_Of_Week.Sunday : (BACstac_Day_Of_Week)value; }
        }

        /// <summary>
        /// Orders dates by year, month and day, each where both dates give it (a wildcard matches any value).
        /// </summary>
        public int CompareTo(BACDate other)
        {
            if (BACYear != 65535 && other.BACYear != 65535 && BACYear != other.BACYear)
            {
                return BACYear.CompareTo(other.BACYear);
            }
            if (exactMonth && other.exactMonth && BACMonth != other.BACMonth)
            {
                return ((int)BACMonth).CompareTo((int)other.BACMonth);
            }
            return BACDay >= 1 && BACDay <= 31 && other.BACDay >= 1 && other.BACDay <= 31 ? BACDay.CompareTo(other.BACDay) : 0;
        }

        /// <summary>
        /// The latest day on or before current that the date falls on (within 28 years, the calendar's cycle);
        /// DateTime.MinValue when there is none.
        /// </summary>
        public static DateTime getMostRecentStartDate(BACDate date, DateTime current)
        {
            for (DateTime day = current.Date; day > current.Date.AddYears(-28); day = day.AddDays(-1))
            {
                if (date.matches(day))
                {
                    return day;
                }
            }
            return DateTime.MinValue;
        }

        private bool exactMonth
        {
            get { return BACMonth >= (BACstac_Month)1 && BACMonth <= (BACstac_Month)12; }
        }

        private bool matches(DateTime day)
        {
            int month = (int)BACMonth;
            int dayOfWeek = (int)BACDayOfWeek;
            return (BACYear == 65535 || BACYear == day.Year)
                && (exactMonth ? month == day.Month : month == 13 ? day.Month % 2 == 1 : month != 14 || day.Month % 2 == 0)
                && (BACDay == 32 ? day.Day == DateTime.DaysInMonth(day.Year, day.Month) : BACDay < 1 || BACDay > 31 || BACDay == day.Day)
                && (dayOfWeek < 1 || dayOfWeek > 7 || dayOfWeek % 7 == (int)day.DayOfWeek);
        }

        // Where the day lies from the date: below 0 before it, 0 on it (or where the date's wildcards allow), above 0 after.
        internal int position(DateTime day)
        {
            if (BACYear != 65535 && BACYear != day.Year)
            {
                return day.Year - BACYear;
            }
            if (exactMonth && (int)BACMonth != day.Month)
            {
                return day.Month - (int)BACMonth;
            }
            int last = DateTime.DaysInMonth(day.Year, day.Month);
            return BACDay == 32 ? day.Day - last : BACDay >= 1 && BACDay <= 31 ? day.Day - BACDay : 0;
        }
    }

    /// <summary>BACnet times compare and equal by their parts (hours to hundredths).</summary>
    public partial class BACTime : IComparable
    {
        public byte BACHour
        {
            get { return (byte)Hour; }
        }

        public byte BACMinute
        {
            get { return (byte)Minute; }
        }

        public byte BACSecond
        {
            get { return (byte)Second; }
        }

        public byte BACHundredths
        {
            get { return (byte)Hundredths; }
        }

        public int CompareTo(object obj)
        {
            BACTime other = (BACTime)obj;
            return (((Hour * 100 + Minute) * 100 + Second) * 100 + Hundredths).CompareTo(((other.Hour * 100 + other.Minute) * 100 + other.Second) * 100 + other.Hundredths);
        }

        public bool Equals(BACTime other)
        {
            return other != null && CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BACTime);
        }

        public override int GetHashCode()
        {
            return ((Hour * 100 + Minute) * 100 + Second) * 100 + Hundredths;
        }
    }

    /// <summary>A range of BACnet dates, e.g. a schedule's effective period; its dates may hold wildcards.</summary>
    public partial class BACnetDateRange : IBACnetPeriodEntry
    {
        public BACDate StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public BACDate EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        /// <summary>Whether the day is neither before the start nor after the end (a wildcard part bounds nothing).</summary>
        public static bool IsDateInRange(BACDate start, BACDate end, DateTime day)
        {
            return start.position(day) >= 0 && end.position(day) <= 0;
        }

        /// <summary>Reads "start to end", each date as BACDate.Parse reads it (e.g. "1/1/2024 to */*/*").</summary>
        public static BACnetDateRange Parse(string text)
        {
            string[] dates = text.Split(new[] { " to " }, StringSplitOptions.None);
            return new BACnetDateRange(BACDate.Parse(dates[0]), BACDate.Parse(dates[1]));
        }

        public override string ToString()
        {
            return startDate + " to " + endDate;
        }
    }

    /// <summary>A BACnet week-and-day: a day of the week in a week of a month, each part possibly any.</summary>
    public partial class BACnetWeekNDay : IBACnetPeriodEntry
    {
        public BACnetWeekNDay()
        {
        }

        public BACnetWeekNDay(BACstac_Week_Of_Month weekOfMonth, BACstac_Day_Of_Week dayOfWeek, BACstac_Month month)
        {
            this.weekOfMonth = weekOfMonth;
            this.dayOfWeek = dayOfWeek;
            this.month = month;
        }

        /// <summary>E.g. "Monday, week 1, month 9", with "any" for a wildcard part.</summary>
        public override string ToString()
        {
            int week = (int)weekOfMonth;
            int day = (int)dayOfWeek;
            return (day >= 1 && day <= 7 ? dayOfWeek.ToString() : "any day") + ", " + (week == 6 ? "last week" : week >= 1 && week <= 5 ? "week " + week : "any week")
                + ", " + (month >= (BACstac_Month)1 && month <= (BACstac_Month)12 ? "month " + (int)month : month == BACstac_Month.ODD ? "odd months" : month == BACstac_Month.EVEN ? "even months" : "any month");
        }
    }

    public partial class BACObjectIdentifier : IBACnetPeriodEntry
    {
    }

    /// <summary>One time-value pair of a daily or exception schedule.</summary>
    [Serializable]
    public class BACnetDailyScheduleItem
    {
        protected BACnetDailyScheduleItem()
        {
        }

        public BACnetDailyScheduleItem(BACTime time, BACstac_Data_Type dataType, object dataValue)
        {
            Time = time;
            DataType = dataType;
            DataValue = dataValue;
        }

        public BACTime Time { get; set; }

        public BACstac_Data_Type DataType { get; set; }

        public object DataValue { get; set; }

        /// <summary>The value to compare items by: a NULL item's is DBNull, so that NULLs equal each other.</summary>
        public object SingleDataValue
        {
            get { return DataValue ?? DBNull.Value; }
        }

        // The data type of the first pair with a value; 0 when none has one.
        internal static BACstac_Data_Type firstDataType(BACnetDailyScheduleItem[] items)
        {
            foreach (BACnetDailyScheduleItem item in items ?? new BACnetDailyScheduleItem[0])
            {
                if (item.DataType != BACstac_Data_Type.BACNET_NULL)
                {
                    return item.DataType;
                }
            }
            return BACstac_Data_Type.BACNET_NULL;
        }
    }

    public partial class BACnetDailySchedule
    {
        public BACnetDailySchedule()
            : this(0, null)
        {
        }

        public BACstac_Day_Of_Week WeekDay
        {
            get { return Day; }
            set { Day = value; }
        }

        /// <summary>The data type of the day's values (that of its first non-NULL pair).</summary>
        public BACstac_Data_Type DataType
        {
            get { return BACnetDailyScheduleItem.firstDataType(ScheduleItems); }
        }
    }

    public partial class BACnetSpecialEvent
    {
        public BACnetSpecialEvent(ushort eventPriority, IBACnetPeriodEntry periodEntry, BACnetDailyScheduleItem[] scheduleItems)
            : this(periodEntry, scheduleItems, eventPriority)
        {
        }

        /// <summary>The data type of the entry's values (that of its first non-NULL pair).</summary>
        public BACstac_Data_Type DataType
        {
            get { return BACnetDailyScheduleItem.firstDataType(ScheduleItems); }
        }
    }

    /// <summary>A time of day and the value a schedule takes from then on, as the schedule viewer's tables show it.</summary>
    public class TimeValuePair
    {
        public TimeValuePair()
        {
        }

        public TimeValuePair(DateTime time, object value)
        {
            Time = time;
            Value = value;
        }

        public DateTime Time { get; set; }

        public object Value { get; set; }
    }

    /// <summary>A schedule's value (the subject) from start to end, as the schedule pages turn a schedule into appointments.</summary>
    public class AppointmentInfo
    {
        /// <param name="description">Not kept: the pages pass an empty one.</param>
        /// <param name="tag">Not kept: the pages pass none.</param>
        public AppointmentInfo(string subject, DateTime start, DateTime end, string description, object tag)
        {
            Subject = subject;
            Start = start;
            End = end;
        }

        public string Subject { get; }

        public DateTime Start { get; }

        public DateTime End { get; }
    }
}
