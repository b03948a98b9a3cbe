/*
 * Data-transfer shapes for the ways a schedule period can be described: a single date, a date
 * range, a calendar object instance and a month, week and weekday pattern. Each implements
 * IDtoScheduleBACnetPeriodEntry, so a Schedule can hold any of them. Each has an empty constructor
 * that keeps the field defaults and one that copies values out of a BACnet protocol type, casting
 * month and weekday values to integers.
 */
using System;

namespace NortaZo.TC.BACGlobals
{
    public class ScheudleBACnetDate : IDtoScheduleBACnetPeriodEntry
    {
        protected uint m_month;
        protected uint m_dayOfWeek;        
        /// <summary>
        /// Year and day of month default to the maximum of their types (ushort.MaxValue and
        /// byte.MaxValue), while month and weekday default to 0. The copying constructor overwrites
        /// all four.
        /// </summary>
        protected ushort m_year = 65535;
        protected byte m_dayOfMonth = 255;
        
        public ScheudleBACnetDate()
        { }

        public ScheudleBACnetDate(BACDate bacDate)
        {
            this.m_year = bacDate.BACYear;
            this.m_month= (uint)bacDate.BACMonth;
            this.m_dayOfMonth = bacDate.BACDay;
            this.m_dayOfWeek = (uint)bacDate.BACDayOfWeek;

        }

        public UInt16 Year
        {
            get { return m_year; }
            set { m_year = value; }
        }
        public UInt32 Month
        {
            get { return m_month;}
            set { m_month = value;}
        }
        public Byte DayOfMonth
        {
            get { return m_dayOfMonth;}
            set { m_dayOfMonth=value;}
        }
        public UInt32 DayOfWeek
        {
            get { return m_dayOfWeek;}
            set { m_dayOfWeek = value;}
        }
    }

    public class ScheudleBACnetDateRange : IDtoScheduleBACnetPeriodEntry
    {
        /// <summary>
        /// Both ends start as default dates, so a range built with the empty constructor has no
        /// null end until a setter assigns null.
        /// </summary>
        protected ScheudleBACnetDate m_startDate = new ScheudleBACnetDate();
        protected ScheudleBACnetDate m_endDate = new ScheudleBACnetDate();

        public ScheudleBACnetDateRange()
        { }

        public ScheudleBACnetDateRange(BACnetDateRange dateRange)
        {
            // Each end is converted separately through the ScheudleBACnetDate copying constructor.
            m_startDate = new ScheudleBACnetDate(dateRange.startDate);
            m_endDate = new ScheudleBACnetDate(dateRange.endDate);
        }

        public ScheudleBACnetDate StartDate
        {
            get { return m_startDate; }
            set { m_startDate = value; }
        }

        public ScheudleBACnetDate EndDate
        {
            get {return m_endDate;}
            set {m_endDate = value;}
        }
    }


    public class ScheduleBACCalendarID : IDtoScheduleBACnetPeriodEntry
    {
        /// <summary>
        /// Defaults to uint.MaxValue. Only ObjectInstance is taken from the identifier.
        /// </summary>
        protected uint objectInstance = 0xFFFFFFFF;
        public ScheduleBACCalendarID()
        { }

        public ScheduleBACCalendarID(BACObjectIdentifier objectID)
        {
            this.objectInstance = objectID.ObjectInstance;
        }

        public UInt32 ObjectInstance
        {
            get { return objectInstance; }
            set { objectInstance = value; }
        }
    }


    public class ScheduleBACnetWeekNDay : IDtoScheduleBACnetPeriodEntry
    {
        protected uint m_month;
        protected uint m_dayOfWeek;
        /// <summary>
        /// Week of month is signed and defaults to -1, while month and weekday are unsigned and
        /// default to 0.
        /// </summary>
        protected int m_weekOfMonth = -1;
        
        public ScheduleBACnetWeekNDay()
        { }

        public ScheduleBACnetWeekNDay(BACnetWeekNDay weekNDay)
        {
            this.m_month = (uint)weekNDay.month;
            this.m_weekOfMonth = (int)weekNDay.weekOfMonth;
            this.m_dayOfWeek = (uint)weekNDay.dayOfWeek;

        }

        public UInt32 Month
        {
            get { return m_month; }
            set { m_month = value; }
        }
        public int WeekOfMonth
        {
            get { return m_weekOfMonth; }
            set { m_weekOfMonth = value; }
        }
        public UInt32 DayOfWeek
        {
            get { return m_dayOfWeek; }
            set { m_dayOfWeek = value; }
        }
        
    }
}
