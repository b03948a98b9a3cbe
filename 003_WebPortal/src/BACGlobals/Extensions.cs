/*
 * Turns BACnet schedule data into lists of appointments, each holding a value's text and a start
 * and end time. Exception schedules (special events) become one Schedule per event, holding the
 * event's period entry, its priority and that event's appointments. The weekly schedule becomes
 * one flat appointment list, in which a value can run past midnight into later days. Both methods
 * clean and sort each item list through ScheduleProcessingHelper.sortAndCleanTimeValuePairs first,
 * and stop with false as soon as that helper fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// Extension methods over arrays of BACnet schedule objects; they keep no state between calls.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Builds one Schedule per special event that still has items after cleaning; returns false
        /// on the first cleaning failure, leaving exceptionSchedules holding the events parsed
        /// before it.
        /// </summary>
        public static bool parseExceptionSchedules(this BACnetSpecialEvent[] specialEvents, out List<Schedule> exceptionSchedules)
        {
            // Created before the loop, so a caller that sees false still gets the schedules built
            // so far instead of null.
            exceptionSchedules = new List<Schedule>();

            string errorDescription = string.Empty;

            foreach (BACnetSpecialEvent specialEvent in specialEvents)
            {
                // Reset for every event so a message from an earlier event does not carry over.
                errorDescription = string.Empty;
                List<BACnetDailyScheduleItem> sortedScheduleItems = new List<BACnetDailyScheduleItem>();
                // One bad event aborts the whole parse; the remaining events are not read.
                if (!ScheduleProcessingHelper.sortAndCleanTimeValuePairs(specialEvent.ScheduleItems, out sortedScheduleItems, out errorDescription))
                {
                    return false;
                }

                // Events whose item list cleans down to nothing are dropped and add no Schedule.
                if (sortedScheduleItems.Count != 0)
                {
                    List<AppointmentInfo> appList = new List<AppointmentInfo>();

                    for (int timeItemIndex = 0; timeItemIndex < sortedScheduleItems.Count; timeItemIndex++)
                    {
                        BACnetDailyScheduleItem currentItem = sortedScheduleItems[timeItemIndex];
                        // Null-typed items create no appointment of their own; they only serve as
                        // the end time of the item before them.
                        if (currentItem.DataType != BACstac_Data_Type.BACNET_DATATYPE_NULL)
                        {
                            if (sortedScheduleItems.Count > timeItemIndex + 1)
                            {
                                // Only the time of day of the next item is used; it is moved onto
                                // the current item's date below.
                                DateTime endTime = sortedScheduleItems[timeItemIndex + 1].Time.Time;
                                DateTime startTime = currentItem.Time.Time;
                                DateTime nextSchedItemDate = new DateTime(currentItem.Time.Time.Year,
                                    currentItem.Time.Time.Month, currentItem.Time.Time.Day, endTime.Hour,
                                    endTime.Minute, endTime.Second);
                                // Example: current item 08:00, next item 17:30 on the same date
                                // gives a difference of 9.5 hours, so the appointment ends at
                                // 17:30; fractional seconds of the next item are lost when
                                // nextSchedItemDate is built.
                                TimeSpan diffInTime = nextSchedItemDate.AddSeconds(0).Subtract(currentItem.Time.Time);
                                DateTime scheduleEndDateTime = startTime.Add(diffInTime);
                                appList.Add(new AppointmentInfo(currentItem.SingleDataValue.ToString(), currentItem.Time.Time, scheduleEndDateTime, "", null));
                            }
                            else
                            {
                                // The last item of an event has no successor and runs to 23:59:59
                                // of its own date.
                                appList.Add(new AppointmentInfo(currentItem.SingleDataValue.ToString(),
                                    currentItem.Time.Time,
                                    new DateTime(currentItem.Time.Time.Year, currentItem.Time.Time.Month, currentItem.Time.Time.Day, 23, 59, 59), "", null));
                            }
                        }
                    }

                    // Wraps the period entry by its runtime type; an entry of any other type
                    // leaves this null and it is still passed to Schedule.
                    IDtoScheduleBACnetPeriodEntry scheduleOfSchedule = null;
                    if (specialEvent.PeriodEntry is BACDate)
                    {
                        scheduleOfSchedule = new ScheudleBACnetDate((specialEvent.PeriodEntry as BACDate));
                    }
                    else if (specialEvent.PeriodEntry is BACnetDateRange)
                    {
                        scheduleOfSchedule = new ScheudleBACnetDateRange((specialEvent.PeriodEntry as BACnetDateRange));
                    }
                    else if (specialEvent.PeriodEntry is BACnetWeekNDay)
                    {
                        scheduleOfSchedule = new ScheduleBACnetWeekNDay((specialEvent.PeriodEntry as BACnetWeekNDay));
                    }
                    else if (specialEvent.PeriodEntry is BACObjectIdentifier)
                    {
                        scheduleOfSchedule = new ScheduleBACCalendarID((specialEvent.PeriodEntry as BACObjectIdentifier));
                    }
                    // The entry's type name goes with the wrapper, and EventPriority is cast to
                    // byte, so values above 255 are truncated.
                    exceptionSchedules.Add(new Schedule(scheduleOfSchedule,specialEvent.PeriodEntry.GetType().Name, (byte)specialEvent.EventPriority, appList));                    
                }
            }

            return true;
        }

        /// <summary>
        /// Flattens seven daily schedules into appointments anchored at DateTime.MinValue; a value
        /// that stays the same across days gives one appointment whose end lies on a later day, and
        /// an item that only continues the previous day's value is skipped.
        /// </summary>
        public static bool parseWeeklyScheduleAppointments(this BACnetDailySchedule[] bacnetWeeklySchedule, out List<AppointmentInfo> weeklySchedule)
        {
            weeklySchedule = new List<AppointmentInfo>();

            for (int daysOfWeekIndex = 0; daysOfWeekIndex < bacnetWeeklySchedule.Length; daysOfWeekIndex++)
            {
                BACnetDailySchedule currentSchedule = bacnetWeeklySchedule[daysOfWeekIndex];
                BACstac_Day_Of_Week dayOfWeek = currentSchedule.WeekDay;
                // A day with no items adds nothing here but can still be read below as the prior
                // or next day of another day.
                if (currentSchedule.ScheduleItems.Length != 0)
                {
                    string errorDescription = string.Empty;
                    List<BACnetDailyScheduleItem> sortedScheduleItems = null;
                    if (!ScheduleProcessingHelper.sortAndCleanTimeValuePairs(currentSchedule.ScheduleItems, out sortedScheduleItems, out errorDescription))
                    {
                        return false;
                    }

                    if (sortedScheduleItems.Count != 0)
                    {
                        for (int scheduleSortedItemIndex = 0; scheduleSortedItemIndex < sortedScheduleItems.Count; scheduleSortedItemIndex++)
                        {
                            BACnetDailyScheduleItem currentScheduleItem = sortedScheduleItems[scheduleSortedItemIndex];

                            // Exact midnight, hundredths included; only such items can be a
                            // continuation of the previous day's last value.
                            if (currentScheduleItem.Time.BACHour == 0
                                && currentScheduleItem.Time.BACMinute == 0
                                && currentScheduleItem.Time.BACSecond == 0
                                && currentScheduleItem.Time.BACHundredths == 0)
                            {
                                //skip any values that start at 00:00:00 and end at 00:00:00 and the last value in the day's schedule started NOT at 00:00:00
                                //this is because it's represented by the last item in the previous days schedule
                                BACnetDailySchedule priorDaySched = null;
                                if (currentSchedule.WeekDay == BACstac_Day_Of_Week.BACNET_DOW_MONDAY)
                                {
                                    // The lookups assume index 0 holds Monday and that a day's
                                    // array index is its enum value minus one, so Sunday's entry
                                    // is the last one.
                                    priorDaySched = bacnetWeeklySchedule[(int)BACstac_Day_Of_Week.BACNET_DOW_SUNDAY - 1];
                                }
                                else
                                {
                                    // For any day other than Monday the prior day is taken by
                                    // array position.
                                    priorDaySched = bacnetWeeklySchedule[daysOfWeekIndex - 1];
                                }

                                if (priorDaySched.ScheduleItems.Length > 0)
                                {
                                    List<BACnetDailyScheduleItem> priorScheduleItems = null;
                                    if (!ScheduleProcessingHelper.sortAndCleanTimeValuePairs(priorDaySched.ScheduleItems, out priorScheduleItems, out errorDescription))
                                    {
                                        return false;
                                    }

                                    if (priorScheduleItems.Count > 0)
                                    {
                                        BACnetDailyScheduleItem finalItemInPriorDay = priorScheduleItems[priorScheduleItems.Count - 1];

                                        // A continuation needs a non-null last item on the prior
                                        // day with the same type and equal value; otherwise the
                                        // midnight item starts its own appointment.
                                        if (finalItemInPriorDay.DataType != BACstac_Data_Type.BACNET_DATATYPE_NULL 
                                            && finalItemInPriorDay.DataType == currentScheduleItem.DataType 
                                            && finalItemInPriorDay.SingleDataValue.Equals(currentScheduleItem.SingleDataValue)
                                        )
                                        {
                                            //continue in this case we are skipping the start of day item because it is 00:00:00 and value continues on from the end of prior days schedule
                                            continue;
                                        }
                                    }
                                }
                            }

                            // When several items share a time, only the last of them in the sorted
                            // list is used and the earlier ones are passed over.
                            if (!(sortedScheduleItems.Count > scheduleSortedItemIndex + 1
                                && currentScheduleItem.Time.Equals(sortedScheduleItems[scheduleSortedItemIndex + 1].Time)))
                            {
                                if (currentScheduleItem.DataType != BACstac_Data_Type.BACNET_DATATYPE_NULL)
                                {
                                    // Scans forward within the same day for the first item whose
                                    // type or value differs; a null item always differs from a
                                    // non-null one and so ends the appointment.
                                    int nextIndex = 1;
                                    BACnetDailyScheduleItem nextItemInSchedule = null;
                                    while (sortedScheduleItems.Count > scheduleSortedItemIndex + nextIndex)
                                    {
                                        if (currentScheduleItem.DataType != sortedScheduleItems[scheduleSortedItemIndex + nextIndex].DataType
                                            || !currentScheduleItem.SingleDataValue.Equals(sortedScheduleItems[scheduleSortedItemIndex + nextIndex].SingleDataValue))
                                        {
                                            nextItemInSchedule = sortedScheduleItems[scheduleSortedItemIndex + nextIndex];
                                            break;
                                        }
                                        else
                                        {
                                            nextIndex++;
                                        }
                                    }

                                    // Nothing in the rest of the day changes the value, so the
                                    // search moves on through the following days, wrapping from
                                    // Sunday back to index 0.
                                    BACnetDailySchedule nextScheduleItem = currentSchedule;
                                    while (nextItemInSchedule == null)
                                    {
                                        if (nextScheduleItem.WeekDay == BACstac_Day_Of_Week.BACNET_DOW_SUNDAY)
                                        {
                                            nextScheduleItem = bacnetWeeklySchedule[0];
                                        }
                                        else
                                        {
                                            // With index equal to the enum value minus one,
                                            // indexing by the current day's own value lands on the
                                            // next day.
                                            nextScheduleItem = bacnetWeeklySchedule[(int)nextScheduleItem.WeekDay];
                                        }

                                        // Days with no items, before or after cleaning, are
                                        // stepped over without moving dayOfWeek, so the search
                                        // goes on to the day after.
                                        if (nextScheduleItem.ScheduleItems.Length > 0)
                                        {
                                            List<BACnetDailyScheduleItem> sortedVals = new List<BACnetDailyScheduleItem>();
                                            if (!ScheduleProcessingHelper.sortAndCleanTimeValuePairs(nextScheduleItem.ScheduleItems, out sortedVals, out errorDescription))
                                            {
                                                return false;
                                            }

                                            if (sortedVals.Count > 0)
                                            {
                                                //This scenario is one of the following cases, we can only use this logic if 
                                                //the first item in the day's sorted list start at 00:00:00
                                                //and it is the same data type and has the same value
                                                //the day has 1 item or the next item on that day is different in type or value
                                                //case one:  when a day schedule has only one value
                                                //caseatwo:  when a day schedule has multiple values but the next value in the schedule is different and begins at 00:00:00
                                                if (!(
                                                    //hours
                                                    sortedVals[0].Time.BACHour == 0
                                                    //minutes
                                                    && sortedVals[0].Time.BACMinute == 0
                                                    //seconds
                                                    && sortedVals[0].Time.BACSecond == 0
                                                    //hundredths
                                                    && sortedVals[0].Time.BACHundredths == 0
                                                    //type
                                                    && sortedVals[0].DataType == currentScheduleItem.DataType
                                                    //value
                                                    && sortedVals[0].SingleDataValue.Equals(currentScheduleItem.SingleDataValue)))
                                                {
                                                    // The next day does not open at midnight with the
                                                    // same value, so the value ends at 23:59:59 of the
                                                    // last day reached, recorded in dayOfWeek.
                                                    break;
                                                }

                                                // The value carries into this day; the end time will
                                                // be counted from here.
                                                dayOfWeek = nextScheduleItem.WeekDay;

                                                //case3, loop through the rest of the sorted items for this schdeule, looking for one with a different type or value, if found, then we use that as the next item.
                                                for (int nextSortedSceduleItemIndex = 1; nextSortedSceduleItemIndex < sortedVals.Count; nextSortedSceduleItemIndex++)
                                                {
                                                    // Having wrapped back to the starting day and met
                                                    // the starting item again means no other value
                                                    // appears in the whole week.
                                                    if (currentSchedule.Equals(nextScheduleItem)
                                                        && sortedVals[nextSortedSceduleItemIndex].Equals(currentScheduleItem))
                                                    {
                                                        throw new Exception("The entire weekly schedule is one value.  Use Schedule Default instead.");
                                                    }

                                                    // The first differing item on a continuation day is
                                                    // where the appointment ends.
                                                    if (sortedVals[nextSortedSceduleItemIndex].DataType != currentScheduleItem.DataType
                                                        || !sortedVals[nextSortedSceduleItemIndex].SingleDataValue.Equals(currentScheduleItem.SingleDataValue))
                                                    {
                                                        nextItemInSchedule = sortedVals[nextSortedSceduleItemIndex];
                                                        break;
                                                    }
                                                }

                                                if (nextItemInSchedule != null)
                                                {
                                                    break;
                                                }

                                                // A full loop back to the starting day without any
                                                // change of value is treated the same way as the
                                                // check above.
                                                if (nextScheduleItem.Equals(currentSchedule))
                                                {
                                                    throw new Exception("The entire weekly schedule is one value.  Use Schedule Default instead.");
                                                }
                                            }
                                        }
                                    }

                                    // Days between the starting day and the day the value ends, by
                                    // enum value. Example: start value 6, end value 2 gives 7 - 6
                                    // + 2 = 3 days.
                                    int daysToAdd = dayOfWeek >= currentSchedule.WeekDay ?
                                        (int)dayOfWeek - (int)currentSchedule.WeekDay :
                                        7 - (int)currentSchedule.WeekDay + (int)dayOfWeek;
                                    // Zero days with an end time at or before the start time means
                                    // the search wrapped all the way round. Example: a value set
                                    // at 18:00 that next changes at 06:00 on that same weekday
                                    // gets 7 days.
                                    if (daysToAdd == 0 && nextItemInSchedule != null
                                        && nextItemInSchedule.Time.Time.TimeOfDay <= currentScheduleItem.Time.Time.TimeOfDay)
                                    {
                                        daysToAdd = 7;
                                    }

                                    TimeSpan diffInTime = new TimeSpan();
                                    // Any exception thrown here, for example by date arithmetic
                                    // leaving the DateTime range, is dropped and leaves diffInTime
                                    // at zero, so that appointment ends at its start.
                                    try
                                    {
                                        if (nextItemInSchedule != null)
                                        {
                                            //create a date and then add hours,mins,seconds based off of the next schedule item and add that amount of time as the diff, then adddays for the days on the objects
                                            DateTime nextSchedItemDate = new DateTime(currentScheduleItem.Time.Time.Year,
                                                currentScheduleItem.Time.Time.Month, currentScheduleItem.Time.Time.Day,
                                                nextItemInSchedule.Time.Time.Hour, nextItemInSchedule.Time.Time.Minute,
                                                nextItemInSchedule.Time.Time.Second);
                                            // Example: start Monday 22:00, next item 06:00 one day
                                            // on: 06:00 on Monday's date plus 1 day, minus Monday
                                            // 22:00, gives 8 hours.
                                            diffInTime = nextSchedItemDate.AddSeconds(0).AddDays(daysToAdd).Subtract(currentScheduleItem.Time.Time);
                                        }
                                        else
                                        {
                                            // No ending item was found, so the value runs to
                                            // 23:59:59 on the day reached, daysToAdd days after
                                            // the start.
                                            diffInTime = new DateTime(currentScheduleItem.Time.Time.Year,
                                                currentScheduleItem.Time.Time.Month, currentScheduleItem.Time.Time.Day,
                                                23, 59, 59).AddDays(daysToAdd).Subtract(currentScheduleItem.Time.Time);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // Every appointment starts on the DateTime.MinValue date
                                    // whatever its weekday; only the span in diffInTime carries
                                    // across days, so the end may fall on a later date.
                                    DateTime arbBaseDate = DateTime.MinValue;
                                    DateTime actual = new DateTime(arbBaseDate.Year, arbBaseDate.Month, arbBaseDate.Day,
                                       currentScheduleItem.Time.Hour, currentScheduleItem.Time.Minute, currentScheduleItem.Time.Second).Add(diffInTime);
                                    // The start uses the same base date and time of day as actual,
                                    // so end minus start always equals diffInTime.
                                    weeklySchedule.Add(new AppointmentInfo(currentScheduleItem.SingleDataValue.ToString(),
                                        new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                                        currentScheduleItem.Time.Hour, currentScheduleItem.Time.Minute, currentScheduleItem.Time.Second), actual, "", null));
                                }
                            }
                        }
                    }
                }
            }

            // True only after every day parsed without a cleaning failure; the two exceptions
            // above leave this method by throwing.
            return true;
        }


    }
}
