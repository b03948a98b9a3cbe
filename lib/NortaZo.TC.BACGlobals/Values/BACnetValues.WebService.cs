using System;
using System.Linq;
using System.Xml.Linq;

namespace NortaZo.TC.BACGlobals
{
    public partial class BACObjectIdentifier
    {
        public bool IsValue
        {
            get { return ObjectType == BACstac_Object_Type.ANALOG_VALUE || ObjectType == BACstac_Object_Type.BINARY_VALUE || ObjectType == BACstac_Object_Type.MULTISTATE_VALUE; }
        }

        public bool IsOutput
        {
            get { return ObjectType == BACstac_Object_Type.ANALOG_OUTPUT || ObjectType == BACstac_Object_Type.BINARY_OUTPUT || ObjectType == BACstac_Object_Type.MULTISTATE_OUTPUT; }
        }

        public static string ToMnemonic(uint objectType, uint objectInstance)
        {
            return new BACObjectIdentifier(objectType, objectInstance).ToMnemonic();
        }
    }

    public partial class BACDate
    {
        /// <summary>
        /// Whether each part is in BACnet's range (month 1-12, odd, even or any, 0 being any as the dialogs' Every Month;
        /// day 1-31, last or any; year 1900-2154 or any) and a date without wildcards exists; else false with the reason.
        /// </summary>
        public bool ValidBACnetDate(ref string errorMessage)
        {
            int month = (int)BACMonth;
            if (month < 0 || (month > 14 && BACMonth != BACstac_Month.ANY))
            {
                errorMessage = "The month must be 1 to 12, odd, even or any.";
                return false;
            }
            if (BACDay < 1 || (BACDay > 32 && BACDay != 255))
            {
                errorMessage = "The day must be 1 to 31, last or any.";
                return false;
            }
            if ((BACYear < 1900 || BACYear > 2154) && BACYear != 65535)
            {
                errorMessage = "The year must be 1900 to 2154 or any.";
                return false;
            }
            if (exactDate && BACDay > DateTime.DaysInMonth(BACYear, month))
            {
                errorMessage = this + " is not a date.";
                return false;
            }
            return true;
        }

        // Whether no part is a wildcard (a month of 1 to 12, a day up to 31 and a year).
        internal bool exactDate
        {
            get { return exactMonth && BACDay <= 31 && BACYear != 65535; }
        }
    }

    public partial class BACnetDateRange
    {
        public BACnetDateRange(BACDate start, BACDate end)
        {
            startDate = start;
            endDate = end;
        }

        /// <summary>Whether both dates are valid and, where neither has wildcards, the range does not end before it starts.</summary>
        public bool ValidBACnetDateRange(ref string errorMessage)
        {
            if (!startDate.ValidBACnetDate(ref errorMessage) || !endDate.ValidBACnetDate(ref errorMessage))
            {
                return false;
            }
            if (startDate.exactDate && endDate.exactDate && startDate.Date > endDate.Date)
            {
                errorMessage = "The range ends before it starts.";
                return false;
            }
            return true;
        }
    }

    public partial class BACnetDailySchedule
    {
        /// <summary>
        /// The weekly schedule as XML: &lt;WeeklySchedule&gt; with a &lt;Day Number="1"&gt; (Monday 1 ... Sunday 7) of
        /// &lt;TimeValue Time="08:00:00" Type="REAL"&gt;72&lt;/TimeValue&gt; elements per day; a day is its position in the week.
        /// </summary>
        public static string ToXML(BACnetDailySchedule[] schedule)
        {
            return new XElement("WeeklySchedule", schedule.Select((day, i) => new XElement("Day", new XAttribute("Number", i + 1), BACnetDataValue.ToXml(day.ScheduleItems))))
                .ToString(SaveOptions.DisableFormatting);
        }

        public static BACnetDailySchedule[] FromXML(string xml)
        {
            return XElement.Parse(xml).Elements("Day").Select(day => new BACnetDailySchedule((BACstac_Day_Of_Week)(int)day.Attribute("Number"), BACnetDataValue.FromXml(day))).ToArray();
        }
    }

    public partial class BACnetSpecialEvent
    {
        /// <summary>
        /// The exception schedule as XML: &lt;ExceptionSchedule&gt; of &lt;SpecialEvent Priority="16"&gt; elements, each
        /// with its period (&lt;Date&gt;12/25/*&lt;/Date&gt;, &lt;DateRange From="" To=""/&gt;, &lt;WeekNDay Month="" Week="" Day=""/&gt;
        /// or &lt;Calendar Instance=""/&gt;; dates month/day/year, * for any) and its &lt;TimeValue&gt; elements.
        /// </summary>
        public static string ToXML(BACnetSpecialEvent[] events)
        {
            return new XElement("ExceptionSchedule", events.Select(e => new XElement("SpecialEvent", new XAttribute("Priority", e.EventPriority), periodToXml(e.PeriodEntry),
                BACnetDataValue.ToXml(e.ScheduleItems)))).ToString(SaveOptions.DisableFormatting);
        }

        public static BACnetSpecialEvent[] FromXML(string xml)
        {
            return XElement.Parse(xml).Elements("SpecialEvent").Select(e => new BACnetSpecialEvent(periodFromXml(e.Elements().First(p => p.Name != "TimeValue")),
                BACnetDataValue.FromXml(e), (uint)e.Attribute("Priority"))).ToArray();
        }

        private static XElement periodToXml(object period)
        {
            BACnetDateRange range = period as BACnetDateRange;
            BACnetWeekNDay week = period as BACnetWeekNDay;
            BACObjectIdentifier calendar = period as BACObjectIdentifier;
            if (range != null)
            {
                return new XElement("DateRange", new XAttribute("From", range.startDate), new XAttribute("To", range.endDate));
            }
            if (week != null)
            {
                return new XElement("WeekNDay", new XAttribute("Month", (int)week.month), new XAttribute("Week", (int)week.weekOfMonth), new XAttribute("Day", (int)week.dayOfWeek));
            }
            if (calendar != null)
            {
                return new XElement("Calendar", new XAttribute("Instance", calendar.ObjectInstance));
            }
            return new XElement("Date", period);
        }

        private static object periodFromXml(XElement period)
        {
            switch (period.Name.LocalName)
            {
                case "DateRange":
                    return new BACnetDateRange(BACDate.Parse((string)period.Attribute("From")), BACDate.Parse((string)period.Attribute("To")));
                case "WeekNDay":
                    return new BACnetWeekNDay
                    {
                        month = (BACstac_Month)(int)period.Attribute("Month"),
                        weekOfMonth = (BACstac_Week_Of_Month)(int)period.Attribute("Week"),
                        dayOfWeek = (BACstac_Day_Of_Week)(int)period.Attribute("Day")
                    };
                case "Calendar":
                    return new BACObjectIdentifier(BACstac_Object_Type.CALENDAR, (uint)period.Attribute("Instance"));
                default:
                    return BACDate.Parse(period.Value);
            }
        }
    }
}
