/*
 * Converts the Name=Value entries of one schedule section into BACnet schedule properties and
 * appends them to the same list it was given. getScheduleEntryProperty first builds a
 * name-to-value dictionary. It then adds effective period, object references, schedule default,
 * weekly schedule and exception schedules, in that order. getScheduleTimeValues reads the
 * time-value pairs of each day and each exception, and getSchedulePeriod with
 * applyScheduleWildcards builds each exception's period. Every new property goes through
 * addScheduleProperty, and an error is logged, leaving the list with whatever was appended before
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : IComparable
    {
        /// <summary>
        /// Monday comes first. Index 0 to 6 builds the entry keys, and index plus one is the
        /// BACstac_Day_Of_Week of that day's schedule.
        /// </summary>
        private static readonly string[] scheduleDays = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

        /// <summary>
        /// Turns the entries of a [SCHEDULE_n] section (the lines getBacStageScheduleProperty writes) into the BACnet
        /// properties of the schedule: effective period, object references, schedule default, weekly and exception schedules.
        /// </summary>
        protected ArrayList getScheduleEntryProperty(ArrayList inArrayList)
        {
            try
            {
                Dictionary<string, string> entries = new Dictionary<string, string>();
                foreach (BACStageObjectProperty prop in inArrayList)
                {
                    // If the list already holds a WEEKLY_SCHEDULE property, it is returned
                    // unchanged, so running this over its own output does not append a second set
                    // of schedule properties.
                    if (prop.TheTORDAVEXPropertyId is BACstac_Property_ID && (BACstac_Property_ID)prop.TheTORDAVEXPropertyId == BACstac_Property_ID.WEEKLY_SCHEDULE)
                    {
                        return inArrayList;
                    }
                    // Names and values are trimmed, and a repeated name keeps its last value.
                    entries[prop.Name.Trim()] = prop.Value.Trim();
                }

                string start, end;
                // TryGetValue leaves start or end null when the key is missing, and they are then
                // passed on as empty strings.
                entries.TryGetValue("StartDate", out start);
                entries.TryGetValue("EndDate", out end);
                addScheduleProperty(inArrayList, BACstac_Property_ID.EFFECTIVE_PERIOD, BACstac_Data_Type.BACNETDATETIMEDATERANGE,
                    new BACnetDateRange(getDate(start ?? ""), getDate(end ?? "")));

                List<BACnetDeviceAndObjectPropertyReference> references = new List<BACnetDeviceAndObjectPropertyReference>();
                // Object1 to Object4 are read. A missing key, or a name that
                // getDeviceAndObjectPropertyRef resolves to null, is dropped, so the array can
                // hold fewer than four references. Each kept reference is pointed at
                // PRESENT_VALUE.
                for (int i = 1; i <= 4; i++)
                {
                    string objectName;
                    BACnetDeviceAndObjectPropertyReference reference = entries.TryGetValue("Object" + i, out objectName) ? getDeviceAndObjectPropertyRef(objectName) : null;
                    if (reference != null)
                    {
                        reference.PropertyID = BACstac_Property_ID.PRESENT_VALUE;
                        references.Add(reference);
                    }
                }
                addScheduleProperty(inArrayList, BACstac_Property_ID.LIST_OF_OBJECT_PROPERTY_REFERENCES, BACstac_Data_Type.DATATYPE_ARRAY, references.ToArray());

                string defaultText;
                object defaultValue = null;
                BACstac_Data_Type defaultType = BACstac_Data_Type.BAC_NULL;
                // A missing or empty ScheduleDefault keeps type BAC_NULL, and a BAC_NULL type is
                // written with a null value whatever getScheduleDefault left in defaultValue.
                if (entries.TryGetValue("ScheduleDefault", out defaultText) && defaultText.Length > 0)
                {
                    getScheduleDefault(defaultText, ref defaultValue, ref defaultType);
                }
                addScheduleProperty(inArrayList, (BACstac_Property_ID)174, defaultType, defaultType == BACstac_Data_Type.BAC_NULL ? null : defaultValue);

                BACnetDailySchedule[] weeklySchedule = new BACnetDailySchedule[7];
                for (int day = 0; day < 7; day++)
                {
                    // For example, day 2 reads Time1Wednesday/Value1Wednesday to
                    // Time6Wednesday/Value6Wednesday, and its day of week is value 3.
                    weeklySchedule[day] = new BACnetDailySchedule((BACstac_Day_Of_Week)(day + 1), getScheduleTimeValues(entries, "Time{0}" + scheduleDays[day], "Value{0}" + scheduleDays[day]));
                }
                addScheduleProperty(inArrayList, BACstac_Property_ID.WEEKLY_SCHEDULE, BACstac_Data_Type.DATATYPE_ARRAY, weeklySchedule);

                List<BACnetSpecialEvent> exceptions = new List<BACnetSpecialEvent>();
                // Exceptions 1 to 4 are read, and one whose getSchedulePeriod result is null is
                // left out of the array.
                for (int n = 1; n <= 4; n++)
                {
                    object period = getSchedulePeriod(entries, n);
                    if (period != null)
                    {
                        string priority;
                        entries.TryGetValue("Exception" + n + "Priority", out priority);
                        // A missing priority is read as "16".
                        exceptions.Add(new BACnetSpecialEvent(period, getScheduleTimeValues(entries, "Exception" + n + "Time{0}", "Exception" + n + "Value{0}"), ConvertUint(priority ?? "16")));
                    }
                }
                addScheduleProperty(inArrayList, BACstac_Property_ID.EXCEPTION_SCHEDULE, BACstac_Data_Type.DATATYPE_ARRAY, exceptions.ToArray());
            }
            catch (Exception ex)
            {
                TCLogger.Write(ex.Message + " " + ex.StackTrace, "Error", 1, 1, TraceEventType.Error, "BACStageDeviceObject.getScheduleEntryProperty", null);
            }
            return inArrayList;
        }

        /// <summary>
        /// Formats 1 to 6 into the key patterns, for example Time3Monday with Value3Monday. A slot
        /// is skipped when either key is missing or getScheduleTime gives null, so the array keeps
        /// slot order but has no gaps.
        /// </summary>
        private BACnetTimeValue[] getScheduleTimeValues(Dictionary<string, string> entries, string timeKey, string valueKey)
        {
            List<BACnetTimeValue> items = new List<BACnetTimeValue>();
            for (int i = 1; i <= 6; i++)
            {
                string timeText, valueText;
                if (!entries.TryGetValue(string.Format(timeKey, i), out timeText) || !entries.TryGetValue(string.Format(valueKey, i), out valueText))
                {
                    continue;
                }
                BACTime time = getScheduleTime(timeText);
                if (time != null)
                {
                    object value = null;
                    BACstac_Data_Type dataType = BACstac_Data_Type.BAC_NULL;
                    // Each value is parsed the same way as the schedule default, and a BAC_NULL
                    // type stores a null value.
                    getScheduleDefault(valueText, ref value, ref dataType);
                    items.Add(new BACnetTimeValue(time, dataType, dataType == BACstac_Data_Type.BAC_NULL ? null : value));
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// The date, date range, week-n-day or calendar of exception n, as its CalendarChoice (0-3) says; null when unused.
        /// </summary>
        private object getSchedulePeriod(Dictionary<string, string> entries, int n)
        {
            // Missing keys read as an empty string, so a wildcard flag below is set only by an
            // explicit "1".
            Func<string, string> entry = key =>
            {
                string text;
                return entries.TryGetValue(key, out text) ? text : "";
            };
            string prefix = "Exception" + n;
            // A missing CalendarChoice is passed to ConvertInt as "-1" rather than as an empty
            // string.
            switch (getCalendarSelection(ConvertInt(entry(prefix + "CalendarChoice") == "" ? "-1" : entry(prefix + "CalendarChoice"))))
            {
                case TORDAVEXLocalCalendarEntrySelection.SingleDate:
                    return applyScheduleWildcards(new BACDate(getDate(entry(prefix + "Date"))), entry, n, 1);
                case TORDAVEXLocalCalendarEntrySelection.RangeDate:
                    BACnetDateRange range = new BACnetDateRange(getDate(entry(prefix + "StartDate")), getDate(entry(prefix + "EndDate")));
                    // Part 1 is the start date and part 2 the end date, so ExAny2Month2 is
                    // exception 2's end month. The wildcards are set on the date objects the range
                    // holds, so the returned values are not needed.
                    applyScheduleWildcards(range.startDate, entry, n, 1);
                    applyScheduleWildcards(range.endDate, entry, n, 2);
                    return range;
                case TORDAVEXLocalCalendarEntrySelection.WeekDay:
                    BACnetWeekNDay weekNDay = new BACnetWeekNDay();
                    int month = ConvertInt(entry(prefix + "Month"));
                    // Month 15, week 7 and day 8 become ANY, -1 and 255. Any other number goes
                    // through its getBac helper.
                    weekNDay.month = month == 15 ? BACstac_Month.ANY : getBacMonth(month);
                    int week = ConvertInt(entry(prefix + "Week"));
                    weekNDay.weekOfMonth = week == 7 ? (BACstac_Week_Of_Month)(-1) : getBacWeekOfMonth(week);
                    int day = ConvertInt(entry(prefix + "Day"));
                    weekNDay.dayOfWeek = day == 8 ? (BACstac_Day_Of_Week)255 : getBacDayOfWeek(day);
                    return weekNDay;
                case TORDAVEXLocalCalendarEntrySelection.Calendar:
                    return getCalendarObject(entry(prefix + "Object"));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Month flags are tested in the order any, odd, even, and day flags in the order any, last
        /// day, so only the first set flag of each group applies. The year flag is independent. For
        /// example, ExAny1Month1="1" with ExAny1OddMonth1="1" gives month ANY.
        /// </summary>
        private static BACDate applyScheduleWildcards(BACDate date, Func<string, string> entry, int n, int part)
        {
            string prefix = "ExAny" + n;
            if (entry(prefix + "Month" + part) == "1")
            {
                date.BACMonth = BACstac_Month.ANY;
            }
            else if (entry(prefix + "OddMonth" + part) == "1")
            {
                date.BACMonth = BACstac_Month.ODD;
            }
            else if (entry(prefix + "EvenMonth" + part) == "1")
            {
                date.BACMonth = BACstac_Month.EVEN;
            }
            if (entry(prefix + "Day" + part) == "1")
            {
                date.BACDay = (int)BACstac_DayNumber.ANYDAY;
            }
            else if (entry(prefix + "LastDoM" + part) == "1")
            {
                date.BACDay = (int)BACstac_DayNumber.LASTDAYOFMONTH;
            }
            if (entry(prefix + "Year" + part) == "1")
            {
                date.BACYear = (int)BACstac_Year.ANYYEAR;
            }
            return date;
        }

        /// <summary>
        /// Appends rather than replaces, so an existing property with the same ID stays beside the
        /// new one.
        /// </summary>
        private static void addScheduleProperty(ArrayList properties, BACstac_Property_ID propertyID, BACstac_Data_Type dataType, object value)
        {
            BACStageObjectProperty property = new BACStageObjectProperty();
            property.TheTORDAVEXPropertyId = propertyID;
            property.TheDataType = dataType;
            property.ThePropertyValue = value;
            property.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
            properties.Add(property);
        }
    }
}
