/*
 * Moves schedule data between the web scheduler controls and the places that hold it: BACnet
 * Schedule objects, KMD weekly and annual schedule objects, and schedules stored as integration
 * process rows. GetSchedule finds the master schedule object through DAL and reads its properties
 * with a SynchronousServiceClient, trying one ReadPropertyMultiple first and then single or
 * element-by-element reads. It then passes each time/value list through sortAndCleanTimeValuePairs
 * into parseWeeklyScheduleAppointments and parseExceptionSchedules to build appointments.
 * WriteSchedule runs the other way: it rebuilds per-day time/value arrays and special events,
 * checks them against the per-day limit, and writes them to every schedule object row, falling
 * back to split writes or a configuration file. The KMD methods read or write one property of a
 * KMD object, and WriteExceptionSchedulesPc replaces a schedule's process rows and reports the old
 * and new process ids to the protocol gateway service.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Configuration;

using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.DAL;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.IntegrationGlobals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.DAL.Integration;


namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Keeps no instance fields. State lives only in locals, in the database reached through DAL,
    /// and in the service clients each method creates for itself.
    /// </summary>
    public class ScheduleGlobals
    {
        public const string Every_Year_String = "Every Year";
        
        /// <summary>
        /// Each get reads dbServer and dbName from the application settings and builds a new
        /// SqlServerData2005, so every DAL call below works on a fresh data object and nothing is
        /// cached between calls. AppSettingsReader.GetValue throws when a key is missing, and that
        /// exception reaches whichever method touched DAL.
        /// </summary>
        protected static ITcData DAL
        {
            get
            {
                AppSettingsReader file = new AppSettingsReader();
                String dbServerName = file.GetValue("dbServer", typeof(System.String)).ToString();
                String dbName = file.GetValue("dbName", typeof(System.String)).ToString();

                ITcData theDAL = new SqlServerData2005(dbServerName, dbName);
                return theDAL;
            }
        }

        // This method will convert the BACnet weekly schedule into an array of SchedulerTordavexWeeklyAppointments that can be
        //  rendered in a 7 day weekly scheduler control.
        protected static bool parseWeeklyScheduleAppointments(BACnetDailySchedule[] bacnetWeeklySchedule,
                                                              out List<SchedulerTordavexWeeklyAppointment> weeklySchedule)
        {
            // The list is created before any input is checked, so the caller always gets a
            // non-null list; on a false return it holds the appointments of the days handled
            // before the failing one. A null bacnetWeeklySchedule throws at the Length test and is
            // not caught here.
            weeklySchedule = new List<SchedulerTordavexWeeklyAppointment>();

            // Days are taken in array order. The code below treats slot 0 as Monday and slot 6 as
            // Sunday, with each day's WeekDay value one more than its slot, the same layout
            // WriteSchedule builds with WeekDay = i + 1.
            for (int bacDailyScheduleIndex = 0; bacDailyScheduleIndex < bacnetWeeklySchedule.Length; bacDailyScheduleIndex++)
            {
                BACnetDailySchedule bacDailySchedule = bacnetWeeklySchedule[bacDailyScheduleIndex];
                // Starts as this day and is moved forward only when an appointment is found to
                // carry over midnight into later days; the day offset used for the appointment's
                // length is computed from it.
                BACstac_Day_Of_Week currentDayOfWeek = bacDailySchedule.WeekDay;
                string currentDate = String.Empty;
                List<BACnetDailyScheduleItem> weeklyTimeValuePairs = null;

                // Each day is sorted, stripped of same-time duplicates and leading NULL items, and
                // merged where neighbours share a value before appointments are built. A false
                // return means the cleaner caught an exception, and the whole parse stops with
                // false.
                if (!sortAndCleanTimeValuePairs(bacDailySchedule.ScheduleItems, out weeklyTimeValuePairs, out currentDate))
                {
                    return false;
                }

                // A day left without items produces no appointment of its own, but its hours can
                // still be covered by an appointment carried over from an earlier day.
                if (weeklyTimeValuePairs.Count == 0)
                {
                    continue;
                }

                for(int timeValueIndex = 0; timeValueIndex < weeklyTimeValuePairs.Count; timeValueIndex++)
                {
                    BACnetDailyScheduleItem bacnetTimeValue = weeklyTimeValuePairs[timeValueIndex];
                    // An item at exactly 00:00:00.00 may only be the continuation of an
                    // appointment that began on the previous day, so it needs the check below
                    // before it may start an appointment of its own.
                    if (bacnetTimeValue.Time.BACHour == 0 && 
                        bacnetTimeValue.Time.BACMinute == 0 && 
                        bacnetTimeValue.Time.BACSecond == 0 && 
                        bacnetTimeValue.Time.BACHundredths == 0)
                    {
                        // Check to see if the appointment is a continuation from yesterday
                        //  if it is then we don't want to add anything for that appointment.
                        BACnetDailySchedule yesterday = null;
                        // Monday's previous day is taken from slot 6, Sunday, so the week wraps.
                        // Every other day uses the previous slot, which relies on the Monday-first
                        // layout.
                        if (bacDailySchedule.WeekDay == BACstac_Day_Of_Week.BACDayOfWeek_Monday)
                        {
                            // Last day of the week.
                            yesterday = bacnetWeeklySchedule[6];
                        }
                        else
                        {
                            yesterday = bacnetWeeklySchedule[bacDailyScheduleIndex - 1];
                        }

                        List<BACnetDailyScheduleItem> yesterdayTimeValues = null;
                        // The previous day is cleaned again rather than reused, so its last item
                        // is judged by the same sort and merge rules as today's items.
                        if (!sortAndCleanTimeValuePairs(yesterday.ScheduleItems, out yesterdayTimeValues, out currentDate))
                        {
                            return false;
                        }

                        if (yesterdayTimeValues.Count > 0)
                        {
                            BACnetDailyScheduleItem lastItem = yesterdayTimeValues[yesterdayTimeValues.Count - 1];
                            // If yesterday's last item has the same non-NULL type and value, this
                            // midnight item is skipped, because the appointment that began
                            // yesterday already runs across it through the spanning search.
                            // Example: Sunday 22:00 = 1 and Monday 00:00 = 1 give one Sunday
                            // appointment running into Monday, not a second one starting Monday at
                            // midnight.
                            if (lastItem.DataType != BACstac_Data_Type.BACdt_NULL &&
                                lastItem.DataType == bacnetTimeValue.DataType &&
                                lastItem.SingleDataValue.Equals(bacnetTimeValue.SingleDataValue))
                            {
                                continue;
                            }
                        }
                    }

                    // Only the last of several items with the same time may start an appointment.
                    // The cleaner has already removed same-time duplicates, so normally every item
                    // passes this test.
                    if (weeklyTimeValuePairs.Count <= timeValueIndex+1 ||
                        !bacnetTimeValue.Time.Equals(weeklyTimeValuePairs[timeValueIndex + 1].Time))
                    {
                        // A NULL item only ends the appointment before it and never starts one.
                        if (bacnetTimeValue.DataType != BACstac_Data_Type.BACdt_NULL)
                        {
                            // Find the end of this appointment by looking for a change in the value.

                            int unbrokenSpanCount = 1;
                            // Looks forward in the same day for the first item whose type or value
                            // differs. The count starts at 1, so the scan begins with the next
                            // item. Because the cleaner merges equal neighbours, that next item
                            // usually differs already and the scan stops at once.
                            BACnetDailyScheduleItem lastSpanningChange = null;
                            for (; weeklyTimeValuePairs.Count > (timeValueIndex + unbrokenSpanCount); unbrokenSpanCount++)
                            {
                                if (bacnetTimeValue.DataType != weeklyTimeValuePairs[timeValueIndex + unbrokenSpanCount].DataType ||
                                    !bacnetTimeValue.SingleDataValue.Equals(weeklyTimeValuePairs[timeValueIndex + unbrokenSpanCount].SingleDataValue))
                                {
                                    // The differing item marks where this appointment ends.
                                    // lastSpanningChange stays null when the day runs out first.
                                    lastSpanningChange = weeklyTimeValuePairs[timeValueIndex + unbrokenSpanCount];
                                    break;
                                }
                            }
                            // Holds the day the spanning search has reached. It begins at the
                            // appointment's own day and advances one day per pass of the loop
                            // below.
                            BACnetDailySchedule lastSpanningDailySchedule = bacDailySchedule;

                            // If we hit the edge of the current schedule then we need to move on to the next day
                            //  for more data.
                            while (lastSpanningChange == null)
                            {
                                // Moves to the following day. Sunday wraps to slot 0, which is
                                // Monday. For any other day, the following slot is its WeekDay
                                // value cast to int, because WeekDay runs one ahead of the slot:
                                // Wednesday has value 3 and sits in slot 2, so slot 3 holds
                                // Thursday.
                                if (lastSpanningDailySchedule.WeekDay == BACstac_Day_Of_Week.BACDayOfWeek_Sunday)
                                {
                                    // Last day of the week.
                                    lastSpanningDailySchedule = bacnetWeeklySchedule[0];
                                }
                                else
                                {
                                    lastSpanningDailySchedule = bacnetWeeklySchedule[(int)lastSpanningDailySchedule.WeekDay];
                                }

                                List<BACnetDailyScheduleItem> weeklyTimeValuesSpanned = new List<BACnetDailyScheduleItem>();

                                // A cleaning failure on a following day also aborts the whole
                                // parse with false.
                                if (!sortAndCleanTimeValuePairs(lastSpanningDailySchedule.ScheduleItems, out weeklyTimeValuesSpanned, out currentDate))
                                {
                                    return false;
                                }

                                // An empty following day ends the search with no end item found,
                                // so the appointment is taken to run up to the midnight after the
                                // last day it reached.
                                if (weeklyTimeValuesSpanned.Count == 0)
                                {
                                    break;
                                }
                                BACnetDailyScheduleItem firstItem = weeklyTimeValuesSpanned[0];
                                // The appointment only continues if the following day starts at
                                // exactly midnight with the same type and value. Any other first
                                // item means it ended at the previous midnight.
                                if (firstItem.Time.BACHour != 0 ||
                                    firstItem.Time.BACMinute != 0 ||
                                    firstItem.Time.BACSecond != 0 ||
                                    firstItem.Time.BACHundredths != 0 || // because we are already on a time boundary this case is covered but here for readability.
                                    firstItem.DataType != bacnetTimeValue.DataType ||
                                    !firstItem.SingleDataValue.Equals(bacnetTimeValue.SingleDataValue))
                                {
                                    // We aren't continuing the same appointment on to the next day.
                                    // Make sure we bail out of the loop!
                                    break;
                                }
                                else
                                {
                                    // We are continuing the same appointment on to the next day.
                                    currentDayOfWeek = lastSpanningDailySchedule.WeekDay;

                                    // Now let's look in the next day to see when our chunk of time has ended.
                                    for (int j = 1; j < weeklyTimeValuesSpanned.Count; j++)
                                    {
                                        // Reaching this very item again, after wrapping round to
                                        // the starting day, means the value never changed all
                                        // week, so the method throws. Nothing in this method
                                        // catches it; GetSchedule turns it into a false return
                                        // with the exception text.
                                        if (lastSpanningDailySchedule.Equals(bacDailySchedule) && weeklyTimeValuesSpanned[j].Equals(bacnetTimeValue))
                                        {
                                            throw new Exception("The entire weekly schedule is one value.  Use Schedule Default instead.");
                                        }

                                        // The first later item on the following day whose type or
                                        // value differs is where the appointment ends. The loop
                                        // starts at 1 because slot 0 is the midnight continuation
                                        // just checked.
                                        if (weeklyTimeValuesSpanned[j].DataType != bacnetTimeValue.DataType ||
                                            !weeklyTimeValuesSpanned[j].SingleDataValue.Equals(bacnetTimeValue.SingleDataValue))
                                        {
                                            // This time value is different from our appointment.
                                            lastSpanningChange = weeklyTimeValuesSpanned[j];
                                            break;
                                        }
                                    }

                                    // An end was found, so the day-walking loop stops. Otherwise
                                    // it moves on to the next day and repeats the midnight check
                                    // there.
                                    if (lastSpanningChange != null)
                                    {
                                        break;
                                    }

                                    // Now that we have exhausted the time/values for this day, we need to
                                    //  move to the next day and search until we find where our chunk
                                    //  has been overwritten or we run out of possibilities.
                                }
                            }

                            // Counts whole days from the start day to the day the appointment
                            // ends, going forward with wrap-around. Example: a Saturday (6) start
                            // that ends on Tuesday (2) takes the second branch, 7 - 6 + 2 = 3
                            // days. A Monday (1) start ending Wednesday (3) takes the first
                            // branch, 3 - 1 = 2.
                            int dayLengthOffset = ((uint)currentDayOfWeek) >= ((uint)bacDailySchedule.WeekDay) ?
                                (((int)currentDayOfWeek) - ((int)bacDailySchedule.WeekDay)) :
                                (7 - (((int)bacDailySchedule.WeekDay)) + ((int)currentDayOfWeek));

                            TimeSpan timeSpan = new TimeSpan();
                            // An exception while building the dates is swallowed, which leaves
                            // timeSpan at zero; a zero-length appointment is still added below.
                            try
                            {
                                // With an end item, its clock time is put on the start's date,
                                // moved forward by the day offset, and the start is subtracted:
                                // Monday 22:00 to Tuesday 06:00 with offset 1 gives 8 hours.
                                // Without an end item, the span runs to the midnight after the
                                // last day reached: a Friday 20:00 start with offset 0 gives 4
                                // hours.
                                timeSpan = lastSpanningChange != null ?
                                    new DateTime(bacnetTimeValue.Time.Time.Year, bacnetTimeValue.Time.Time.Month, bacnetTimeValue.Time.Time.Day,
                                                 lastSpanningChange.Time.Time.Hour, lastSpanningChange.Time.Time.Minute, lastSpanningChange.Time.Time.Second).
                                        AddSeconds(0).AddDays(dayLengthOffset).Subtract(bacnetTimeValue.Time.Time) :
                                    new DateTime(bacnetTimeValue.Time.Time.Year, bacnetTimeValue.Time.Time.Month, bacnetTimeValue.Time.Time.Day, 0, 0, 0).
                                        AddDays(dayLengthOffset + 1).Subtract(bacnetTimeValue.Time.Time);
                            }
                            catch (Exception)
                            {
                            }
                            // A negative span appears when the appointment wraps all the way round
                            // to its own weekday and ends earlier in the day than it began, with
                            // offset 0. Example: Monday 22:00 running to the next Monday 06:00
                            // gives -16 hours, and adding 7 days yields 6 days 8 hours.
                            if (timeSpan.Ticks < 0)
                            {
                                // Wrap around from sunday after 00:00:00.
                                timeSpan = TimeSpan.FromDays(7.0).Add(timeSpan);
                            }

                            // The start keeps only its clock time, placed on DateTime.MinValue's
                            // date. The day goes in as the enum name of WeekDay, which
                            // WriteSchedule uses as its dictionary key and parses back with
                            // Enum.Parse. The id joins that name and the item's position in the
                            // cleaned day list, such as the Monday enum name followed by .2.
                            weeklySchedule.Add(new SchedulerTordavexWeeklyAppointment(bacDailySchedule.WeekDay.ToString(),
                                                                         new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                                                                                      bacnetTimeValue.Time.Hour, bacnetTimeValue.Time.Minute, bacnetTimeValue.Time.Second),
                                                                         timeSpan,
                                                                         bacnetTimeValue.SingleDataValue.ToString(),
                                                                         bacDailySchedule.WeekDay + "." + timeValueIndex));
                        }
                    }
                }
            }

            // Reaching here counts as success even if every day was empty, which leaves the list
            // empty.
            return true;
        }

        // This method will convert the BACnet special events into an array of exception schedule tuples
        //  that can be rendered in a scheduler control component.
        protected static bool parseExceptionSchedules(BACnetSpecialEvent[] specialEvents,
                                                      out List<SchedulerTordavexExceptionSchedule> exceptionSchedules)
        {
            // The list is created first so the caller always gets a non-null list. On a false
            // return it holds the schedules built for the events before the failing one.
            exceptionSchedules = new List<SchedulerTordavexExceptionSchedule>();
            

            // Each special event with usable items becomes one exception schedule. A null
            // specialEvents array throws here and is not caught in this method.
            foreach (BACnetSpecialEvent bacnetSpecialEvent in specialEvents)
            {
                List<BACnetDailyScheduleItem> bacnetDailyScheduleItems = new List<BACnetDailyScheduleItem>();
                string currentDate = String.Empty;

                if (!sortAndCleanTimeValuePairs(bacnetSpecialEvent.ScheduleItems, out bacnetDailyScheduleItems, out currentDate))
                {
                    return false;
                }

                // Events whose cleaned list is empty are left out, so the output can hold fewer
                // schedules than there were special events.
                if (bacnetDailyScheduleItems.Count == 0)
                {
                    continue;
                }
                
                List<SchedulerTordavexExceptionAppointment> exceptionAppointments = new List<SchedulerTordavexExceptionAppointment>();
                for (int i = 0; i < bacnetDailyScheduleItems.Count; i++)
                {
                    BACnetDailyScheduleItem bdsi = bacnetDailyScheduleItems[i];
                    if (bdsi.DataType == BACstac_Data_Type.BACdt_NULL)
                    {
                        // This is an indeterminant time value so skip to the next one.
                        continue;
                    }
                    // Each appointment lasts until the next item's clock time on its own date,
                    // whatever that next item's value. The day's last item runs to 23:59:59, one
                    // second short of midnight. Examples: 10:00 followed by 14:30 gives 4 h 30
                    // min, and a last item at 18:00 gives 5 h 59 min 59 s.
                    if (bacnetDailyScheduleItems.Count > (i + 1))
                    {
                        // There is a next appointment so use that time to determine the length of the current one.
                        DateTime nextTime = bacnetDailyScheduleItems[i + 1].Time.Time;
                        TimeSpan span = new DateTime(bdsi.Time.Time.Year, bdsi.Time.Time.Month, bdsi.Time.Time.Day,
                                                nextTime.Hour, nextTime.Minute, nextTime.Second).AddSeconds(0).Subtract(bdsi.Time.Time);
                        exceptionAppointments.Add(new SchedulerTordavexExceptionAppointment(bdsi.Time.Time, span, 
                            bdsi.SingleDataValue.ToString()));
                    }
                    else
                    {
                        // This is the last appointment in the day so we need to use midnight to determine length.
                        exceptionAppointments.Add(new SchedulerTordavexExceptionAppointment(bdsi.Time.Time, new DateTime(bdsi.Time.Time.Year, bdsi.Time.Time.Month, bdsi.Time.Time.Day, 23, 59, 59).Subtract(bdsi.Time.Time),
                             bdsi.SingleDataValue.ToString()));


                    }

                }

                // The period entry is wrapped in the DTO that matches its runtime type. An
                // unrecognised type leaves entry null, yet the schedule is still added with that
                // type's name.
                IDtoScheduleBACnetPeriodEntry entry = null;
                if (bacnetSpecialEvent.PeriodEntry is BACDate)
                {
                    entry = new ScheudleBACnetDate((BACDate)bacnetSpecialEvent.PeriodEntry);
                }
                else if (bacnetSpecialEvent.PeriodEntry is BACnetDateRange)
                {
                    entry = new ScheudleBACnetDateRange((BACnetDateRange)bacnetSpecialEvent.PeriodEntry);
                }
                else if (bacnetSpecialEvent.PeriodEntry is BACnetWeekNDay)
                {
                    entry = new ScheduleBACnetWeekNDay((BACnetWeekNDay)bacnetSpecialEvent.PeriodEntry);
                }
                else if (bacnetSpecialEvent.PeriodEntry is BACObjectIdentifier)
                {
                    entry = new ScheduleBACCalendarID((BACObjectIdentifier)bacnetSpecialEvent.PeriodEntry);
                }
                // The class name of the period entry (BACDate, BACnetDateRange, BACnetWeekNDay or
                // BACObjectIdentifier) is stored as text, and WriteSchedule switches on those same
                // names to rebuild the BACnet entry. The priority is narrowed to a byte.
                exceptionSchedules.Add(new SchedulerTordavexExceptionSchedule(entry, bacnetSpecialEvent.PeriodEntry.GetType().Name,
                    (byte)bacnetSpecialEvent.EventPriority, exceptionAppointments));
            }
            return true;
        }

        // Tries to sort the daily schedule items and clean the array of any schedule items whose times
        //  are the same.  Will throw out all the items except for the last one that had the same time.
        protected static bool sortAndCleanTimeValuePairs(BACnetDailyScheduleItem[] dailyScheduleItems, 
                                                         out List<BACnetDailyScheduleItem> scheduleItems, out string errorMessage)
        {
            // Copies the input into a new list, so the caller's array is neither reordered nor
            // shortened. A null array throws here, before the try, so that exception reaches the
            // caller instead of becoming a false return.
            scheduleItems = new List<BACnetDailyScheduleItem>(dailyScheduleItems);

            try
            {
                // An empty day is valid and gives an empty list with no error text.
                if (dailyScheduleItems.Length == 0)
                {
                    errorMessage = String.Empty;
                    return true;
                }

                int itemIndex = 0;
                // This runs before the sort, so "last" means last in the original array order.
                // When an item has a later item with an equal Time, the earlier one is removed and
                // the same index is checked again. Example: [08:00=1, 09:00=2, 08:00=3] becomes
                // [09:00=2, 08:00=3].
                while (itemIndex < scheduleItems.Count -1)
                {
                    // Loop through the sorted list and check the items time value against each
                    //  other until it finds a match
                    bool matchFound = false;
                    for (int i = itemIndex + 1; i < scheduleItems.Count; i++)
                    {
                        if (scheduleItems[itemIndex].Time.Equals(scheduleItems[i].Time))
                        {
                            scheduleItems.RemoveAt(itemIndex);
                            matchFound = true;
                            break;
                        }
                    }

                    if (!matchFound)
                    {
                        itemIndex++;
                    }
                }

                // Orders items by their full time value, earliest first. List.Sort is not stable,
                // but no equal times remain after the loop above.
                scheduleItems.Sort(delegate(BACnetDailyScheduleItem tv1, BACnetDailyScheduleItem tv2)
                {
                    if (tv1.Time.Time > tv2.Time.Time) return 1;
                    if (tv1.Time.Time == tv2.Time.Time) return 0;
                    return -1;
                });

                // Remove the initial noise at the start of the week and day and exception schedules.  These
                //  are worthless.
                BACnetDailyScheduleItem firstItem = scheduleItems[0];
                // Leading NULL items end nothing, so they are removed until a valued item comes
                // first. firstItem is only refreshed while items remain; when every item is NULL
                // the list empties and the Count test ends the loop.
                while (firstItem.DataType == BACstac_Data_Type.BACdt_NULL && scheduleItems.Count > 0)
                {
                    scheduleItems.RemoveAt(0);

                    if (scheduleItems.Count > 0)
                    {
                        firstItem = scheduleItems[0];
                    }
                }

                // Remove the redundant data types.
                itemIndex = 0;
                // Collapses each run of neighbours with the same type and value into its first
                // item, since a repeated value changes nothing. Example: [08:00=1, 12:00=1,
                // 17:00=NULL] becomes [08:00=1, 17:00=NULL]. Runs of NULL items collapse the same
                // way.
                while (itemIndex < scheduleItems.Count - 1)
                {
                    if (scheduleItems[itemIndex].DataType == scheduleItems[itemIndex + 1].DataType &&
                        scheduleItems[itemIndex].SingleDataValue.Equals(scheduleItems[itemIndex + 1].SingleDataValue))
                    {
                        scheduleItems.RemoveAt(itemIndex + 1);
                    }
                    else
                    {
                        itemIndex++;
                    }

                }

                errorMessage = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                // Any exception inside the try, for example from an item whose Time or value is
                // null, becomes a false return with the full exception text. scheduleItems then
                // holds the partly cleaned list.
                errorMessage = e.ToString();
                return false;
            }
        }

        // Gets rows to be inserted in the scheduler treeview control
        public bool GetScheduleTreeRows(int userID, out List<SchedulerTreeViewRow> scheduleCategories, 
                                    out List<SchedulerTreeViewRow> scheduleGroups, out string errorMessage)
        {
            // Initialize the outgoing arrays.
            scheduleCategories = new List<SchedulerTreeViewRow>();
            scheduleGroups = new List<SchedulerTreeViewRow>();

            errorMessage = "";

            // Loads all categories, all virtual schedules and this user's schedule-group links
            // into typed tables. Only these three reads are guarded, and a failure in any of them
            // returns false with the exception text.
            WebScheduleDataSet.CategoryDataTable catTable = new WebScheduleDataSet.CategoryDataTable();
            WebScheduleDataSet.VirtualScheduleDataTable vsTable = new WebScheduleDataSet.VirtualScheduleDataTable();
            WebScheduleDataSet.scheduleUserGroupDataTable sugTable = new WebScheduleDataSet.scheduleUserGroupDataTable();
            List<int> userGroupScheduleIds = new List<int>();

            try
            {
                DAL.GetAllScheduleCategories(catTable);
                DAL.getAllVirtualSchedule(vsTable);
                DAL.ReadScheduleUserGroupByUserId(sugTable, userID);
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                return false;
            }

            // Collects the distinct schedule ids from the user's group links; the Contains test
            // keeps each id only once.
            foreach (WebScheduleDataSet.scheduleUserGroupRow row in sugTable)
            {
                if (!userGroupScheduleIds.Contains(row.scheduleId))
                {
                    userGroupScheduleIds.Add(row.scheduleId);
                }
            }

            foreach (WebScheduleDataSet.VirtualScheduleRow row in vsTable)
            {
                // A virtual schedule becomes a group row only when its id is not among the user's
                // linked schedule ids and it has at least one member; every other row is deleted.
                // The member count is queried only for schedules not in the list, because && stops
                // at the first false test.
                if (!userGroupScheduleIds.Contains(row.ID) && DAL.ReadVirtualScheduleMembersCount(row.ID) > 0)
                {
                    scheduleGroups.Add(new SchedulerTreeViewRow(row.ID, row.CatID, row.ID, row.Name,
                                                            row.NumTV, row.NumExc, 1, 0, row.ScheduleType));
                }
                else
                {
                    // If it contains no Schedule.Members then we probably don't want it to show.
                    row.Delete();
                }
            }
            // AcceptChanges removes the rows marked deleted, so the category pass below only sees
            // the schedules that became group rows.
            vsTable.AcceptChanges();

            // A category is listed only if at least one kept schedule belongs to it. It is listed
            // only once, because the inner loop breaks at the first match. Categories with no kept
            // schedule are left out.
            foreach (WebScheduleDataSet.CategoryRow catRow in catTable)
            {
                foreach (WebScheduleDataSet.VirtualScheduleRow vsRow in vsTable)
                {
                    if (vsRow.CatID == catRow.ID)
                    {
                        scheduleCategories.Add(new SchedulerTreeViewRow(catRow.ID, 0, 0, catRow.Name, 0, 0));
                        break;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Turns stored process rows into exception appointments. Each BeginSchedule row starts one
        /// appointment whose value is the text after the last '=' in its logic string. Its length
        /// runs to the ExecuteDateTime of the row right after it in table order, whatever that
        /// row's type. A begin row in last position gets a zero span, and rows of other types only
        /// serve as end points. Any exception returns false with a fixed message plus the
        /// exception's message.
        /// </summary>
        private static bool AppointmentsToProcessRows(ScheduleProcessPcBasedDataTable scheduleTable,
                                                      out List<SchedulerTordavexExceptionAppointment> exceptionAppointments,
                                                      out string statusMessage)
        {
            exceptionAppointments = new List<SchedulerTordavexExceptionAppointment>();

            statusMessage = "";
            try
            {


                for (int i = 0; i < scheduleTable.Rows.Count; i++)
                {
                    ScheduleProcessPcBasedRow schedRow = (ScheduleProcessPcBasedRow)scheduleTable.Rows[i];
                    if (schedRow.ScheduleItemType == (int)ScheduleProcessType.BeginSchedule)
                    {
                        DateTime timeStart = schedRow.ExecuteDateTime;
                        DateTime timeEnd = schedRow.ExecuteDateTime;
                        // Splitting on '=' with empty parts dropped, then taking the last part,
                        // recovers the value that ToPgsProcesses appended: 'X=5' gives '5'. A
                        // logic string without '=' is used whole. An empty one leaves no parts, so
                        // the index below throws into the catch.
                        string[] splitString = schedRow.LogicString.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        String value = splitString[splitString.Length - 1];
                        ScheduleProcessPcBasedRow nextSchedRow;
                        // Without a following row the end stays equal to the start, which gives a
                        // zero span.
                        if (scheduleTable.Rows.Count > (i + 1))
                        {
                            nextSchedRow = (ScheduleProcessPcBasedRow)scheduleTable.Rows[i + 1];
                            timeEnd = nextSchedRow.ExecuteDateTime;
                        }

                        TimeSpan span = timeEnd.Subtract(timeStart);

                        exceptionAppointments.Add(new SchedulerTordavexExceptionAppointment(timeStart, span, value));

                    }
                }

                return true;
            }
            catch (Exception e)
            {
                statusMessage = "Failed to convert appointments to Protocol Gateway Processes. Further details: " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds the value/label pairs a schedule can take for the target object property, keyed
        /// by the number the scheduler works with, as a string. Multi-state Present_Value reads
        /// Number_Of_States and State_Text from the device, and binary Present_Value reads
        /// Inactive_Text and Active_Text. Polarity, Units and Program_Change use local enum names,
        /// and Boolean gives False/True. Any other combination leaves the dictionary empty.
        /// SortedDictionary orders keys as strings, so "10" sorts before "2".
        /// </summary>
        protected bool getAllowedValues(string userName, int serviceID, string serverAddress, int serverPort, uint deviceInstance,
                                        BACObjectIdentifier objectID, BACstac_Property_ID propertyID, BACstac_Data_Type dataType,
                                        out SortedDictionary<string, string> allowedValues)
        {
            allowedValues = new SortedDictionary<string, string>();
            try
            {
                // One client is made per call for the service address, port and user. Each request
                // below is sent with 60000 as its timeout argument.
                SynchronousServiceClient client = new SynchronousServiceClient(serviceID, serverAddress, serverPort, userName);
                switch (dataType)
                {
                    case BACstac_Data_Type.BACdt_Unsigned:
                        switch (propertyID)
                        {
                            case BACstac_Property_ID.BACprop_Present_Value:
                                switch (objectID.ObjectType)
                                {
                                    case BACstac_Object_Type.BACOT_Multi_State_Input:
                                    case BACstac_Object_Type.BACOT_Multi_State_Output:
                                    case BACstac_Object_Type.BACOT_Multi_State_Value:
                                        {
                                            // Both multi-state properties are requested in one
                                            // ReadPropertyMultiple; the pair of single
                                            // ReadProperty calls below is the fallback.
                                            Response response = client.ExecuteSynchronousRequest(
                                                new BACReadPropertyMultipleRequest(serviceID, deviceInstance,
                                                    new ReadPropertyMultipleRequestInfo(objectID,
                                                        new PropertyReference[] {
                                                            new PropertyReference(BACstac_Property_ID.BACprop_Number_Of_States),
                                                            new PropertyReference(BACstac_Property_ID.BACprop_State_Text)})),
                                                60000);

                                            // State texts are keyed from 1 in the order the device
                                            // lists them, so the first text gets key "1" and the
                                            // third gets "3".
                                            int index = 0;
                                            uint stateCount = 0;
                                            if (response is BACReadPropertyMultipleResponse)
                                            {
                                                BACReadPropertyMultipleResponse readResponse = response as BACReadPropertyMultipleResponse;
                                                foreach (ReadPropertyMultipleResultInfo info in readResponse.m_rpmResultInfo)
                                                {
                                                    foreach (PropertyResult result in info.m_propertyResults)
                                                    {
                                                        if (result.m_bValid)
                                                        {
                                                            if (result.m_propertyID == BACstac_Property_ID.BACprop_Number_Of_States)
                                                            {
                                                                // Number_Of_States is kept only to check the text
                                                                // count below. The unboxing cast throws unless the
                                                                // value is exactly a uint, which ends the method
                                                                // with false.
                                                                stateCount = (uint)result.DataValue;
                                                            }
                                                            else
                                                            {
                                                                foreach (string val in (string[])result.m_dataValues)
                                                                {
                                                                    allowedValues.Add((++index).ToString(), val);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (!(response is BACErrorResponseMaxLicensedDevices) && 
                                                     !(response is BACErrorResponseNoLicense) &&
                                                     !(response is BACTimeoutResponse))
                                            {
                                                // Any reply other than an RPM response, except the
                                                // license and timeout errors, gets a retry with two
                                                // single reads. State_Text is read only after
                                                // Number_Of_States succeeds, and if either read
                                                // fails, the count check below decides the result.
                                                response = client.ExecuteSynchronousRequest(
                                                   new BACReadPropertyRequest(serviceID, deviceInstance,
                                                       objectID.ObjectType, objectID.ObjectInstance,
                                                       BACstac_Property_ID.BACprop_Number_Of_States),
                                                    60000);
                                                if (response is BACReadPropertyResponse)
                                                {
                                                    stateCount = (uint)(((BACReadPropertyResponse)response).DataValue);

                                                    response = client.ExecuteSynchronousRequest(
                                                        new BACReadPropertyRequest(serviceID, deviceInstance,
                                                       objectID.ObjectType, objectID.ObjectInstance,
                                                       BACstac_Property_ID.BACprop_State_Text),
                                                    60000);
                                                    if (response is BACReadPropertyResponse)
                                                    {
                                                        foreach (string val in (string[])((BACReadPropertyResponse)response).m_dataValues)
                                                        {
                                                            allowedValues.Add((++index).ToString(), val);
                                                        }
                                                    }
                                                }
                                            }

                                            // When the text count and Number_Of_States disagree,
                                            // the texts are dropped and the plain numbers 1 to
                                            // stateCount serve as both key and label; 3 states
                                            // with no readable text give 1, 2 and 3. When nothing
                                            // could be read, stateCount stays 0, the counts match,
                                            // and the dictionary stays empty.
                                            if (allowedValues.Count != stateCount)
                                            {
                                                allowedValues.Clear();
                                                for (uint i = 1; i <= stateCount; ++i)
                                                {
                                                    allowedValues.Add(i.ToString(), i.ToString());
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case BACstac_Data_Type.BACdt_Enumerated:
                        switch (propertyID)
                        {
                            case BACstac_Property_ID.BACprop_Present_Value:
                                switch (objectID.ObjectType)
                                {
                                    case BACstac_Object_Type.BACOT_Binary_Input:
                                    case BACstac_Object_Type.BACOT_Binary_Output:
                                    case BACstac_Object_Type.BACOT_Binary_Value:
                                        {
                                            // Both binary texts are requested in one
                                            // ReadPropertyMultiple first, with single reads as the
                                            // fallback.
                                            Response response = client.ExecuteSynchronousRequest(
                                               new BACReadPropertyMultipleRequest(serviceID, deviceInstance,
                                                   new ReadPropertyMultipleRequestInfo(objectID,
                                                       new PropertyReference[] {
                                                            new PropertyReference(BACstac_Property_ID.BACprop_Active_Text),
                                                            new PropertyReference(BACstac_Property_ID.BACprop_Inactive_Text)})),
                                               60000);

                                            // Inactive_Text always gets key "0". Any other valid
                                            // result gets the next key counting from 1, so with
                                            // only the two requested properties Active_Text lands
                                            // on "1" whatever order the device returns them in.
                                            int index = 0;

                                            if (response is BACReadPropertyMultipleResponse)
                                            {
                                                BACReadPropertyMultipleResponse readResponse = response as BACReadPropertyMultipleResponse;
                                                foreach (ReadPropertyMultipleResultInfo info in readResponse.m_rpmResultInfo)
                                                {
                                                    foreach (PropertyResult result in info.m_propertyResults)
                                                    {
                                                        if (result.m_bValid)
                                                        {
                                                            if (result.m_propertyID == BACstac_Property_ID.BACprop_Inactive_Text)
                                                            {
                                                                allowedValues.Add("0", result.DataValue.ToString());
                                                            }
                                                            else
                                                            {
                                                                allowedValues.Add((++index).ToString(),
                                                                    result.DataValue.ToString());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (!(response is BACErrorResponseMaxLicensedDevices) &&
                                                     !(response is BACErrorResponseNoLicense) &&
                                                     !(response is BACTimeoutResponse))
                                            {
                                                // The fallback single reads take Inactive_Text
                                                // first, and read Active_Text only if that
                                                // succeeded.
                                                response = client.ExecuteSynchronousRequest(
                                                    new BACReadPropertyRequest(serviceID, deviceInstance,
                                                        objectID.ObjectType, objectID.ObjectInstance,
                                                        BACstac_Property_ID.BACprop_Inactive_Text),
                                                     60000);

                                                if (response is BACReadPropertyResponse)
                                                {
                                                    allowedValues.Add("0", ((BACReadPropertyResponse)response).DataValue.ToString());

                                                    response = client.ExecuteSynchronousRequest(
                                                        new BACReadPropertyRequest(serviceID, deviceInstance,
                                                            objectID.ObjectType, objectID.ObjectInstance,
                                                            BACstac_Property_ID.BACprop_Active_Text),
                                                         60000);

                                                    if (response is BACReadPropertyResponse)
                                                    {
                                                        allowedValues.Add("1", ((BACReadPropertyResponse)response).DataValue.ToString());
                                                    }
                                                }
                                            }

                                            // Anything other than exactly two texts is replaced by
                                            // the generic Inactive/Active pair, keeping the keys 0
                                            // and 1.
                                            if (allowedValues.Count != 2)
                                            {
                                                allowedValues.Clear();
                                                allowedValues.Add("0", "Inactive");
                                                allowedValues.Add("1", "Active");
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case BACstac_Property_ID.BACprop_Polarity:
                                {
                                    // Keys are the positions of the names in Enum.GetNames,
                                    // counting from 0. They equal the members' numeric values only
                                    // if the enum runs 0, 1, 2 and so on without gaps.
                                    int index = -1;
                                    string[] names = Enum.GetNames(typeof(BACstac_Polarity));
                                    foreach (string enumName in names)
                                    {
                                        allowedValues.Add((++index).ToString(), enumName);
                                    }
                                }
                                break;
                            case BACstac_Property_ID.BACprop_Units:
                                {
                                    int index = -1;
                                    // Units use the same position keying as Polarity.
                                    string[] names = Enum.GetNames(typeof(BACstac_Engineering_Units));
                                    foreach (string enumName in names)
                                    {
                                        allowedValues.Add((++index).ToString(), enumName);
                                    }
                                }
                                break;
                            case BACstac_Property_ID.BACprop_Program_Change:
                                {
                                    int index = -1;
                                    string[] names = Enum.GetNames(typeof(BACstac_Program_Request));
                                    foreach (string enumName in names)
                                    {
                                        allowedValues.Add((++index).ToString(), enumName);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case BACstac_Data_Type.BACdt_Boolean:
                        // Boolean values use the fixed keys 0 and 1, whatever the object or
                        // property.
                        allowedValues.Add("0", "False");
                        allowedValues.Add("1", "True");
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // Any exception, such as a duplicate key or a device value of a different type
                // than the casts expect, returns false. allowedValues keeps the entries added
                // before the failure.
                return false;
            }

            return true;
        }

        

        /// <summary>
        /// Reads an array property one element at a time; GetSchedule calls it after a whole-array
        /// read was aborted. sizeResponse is the reply to a read of array index 0, whose value is
        /// the element count n. With more than two elements and RPM support, indices 1 to n are
        /// split over two ReadPropertyMultiple requests; otherwise one ReadProperty is built per
        /// index. executeAndParse then fills a typed array of n elements.
        /// </summary>
        protected virtual bool readIndexedProperty(IKMCSynchronousServiceClient syncPDSClient, int serviceID, bool bSupportsRPM,
                                                   BACReadPropertyResponse sizeResponse, int timeout, out Array values,
                                                   out BACstac_Data_Type dataType, out string errorMessage)
        {
            values = null;
            dataType = BACstac_Data_Type.BACdt_NULL;
            errorMessage = String.Empty;

            uint propertyElementCount = 0;
            // The count may arrive boxed as either uint or int, and both are accepted; any other
            // type fails with a message.
            if (sizeResponse.DataValue is uint)
            {
                propertyElementCount = (uint)sizeResponse.DataValue;
            }
            else if (sizeResponse.DataValue is int)
            {
                propertyElementCount = (uint)(int)sizeResponse.DataValue;
            }
            else
            {
                errorMessage = "Unexpected data type returned for element count of value array.";
                return false;
            }
            // A count of zero leaves nothing to read and is treated as an error.
            if (propertyElementCount < 1)
            {
                errorMessage = "Unexpected element count = 0 returned for property whose value(s) exceeded the APDU.";
                return false;
            }

            List<BACRequest> requests = new List<BACRequest>();

            // With RPM support the elements are fetched in two requests that split the index range
            // in half. Two or fewer elements, or no RPM support, fall back to one ReadProperty per
            // index.
            if (propertyElementCount > 2 && bSupportsRPM)
            {
                // Example: 7 elements give pr1 3 references (indices 1-3) and pr2 4 references
                // (indices 4-7). Indices start at 1 because index 0 holds the count.
                PropertyReference[] pr1 = new PropertyReference[propertyElementCount / 2];
                PropertyReference[] pr2 = new PropertyReference[propertyElementCount - pr1.Length];
                int ix1 = 0, ix2 = 0;
                for (uint index = 1; index <= propertyElementCount; ++index)
                {
                    if (ix1 < pr1.Length)
                    {
                        pr1[ix1++] = new PropertyReference(sizeResponse.m_propertyID, index);
                    }
                    else
                    {
                        pr2[ix2++] = new PropertyReference(sizeResponse.m_propertyID, index);
                    }
                }

                requests.Add(new BACReadPropertyMultipleRequest(serviceID, sizeResponse.DeviceInstance,
                                                                new ReadPropertyMultipleRequestInfo(
                                                                    new BACObjectIdentifier(sizeResponse.m_objectType, sizeResponse.m_objectInstance),
                                                                    pr1)));

                requests.Add(new BACReadPropertyMultipleRequest(serviceID, sizeResponse.DeviceInstance,
                                                                new ReadPropertyMultipleRequestInfo(
                                                                    new BACObjectIdentifier(sizeResponse.m_objectType, sizeResponse.m_objectInstance),
                                                                    pr2)));
            }
            else
            {
                for (uint index = 1; index <= propertyElementCount; ++index)
                {
                    requests.Add(new BACReadPropertyRequest(serviceID, sizeResponse.DeviceInstance,
                                                            sizeResponse.m_objectType, sizeResponse.m_objectInstance,
                                                            sizeResponse.m_propertyID, index));
                }
            }

            // values and dataType are passed by ref so that every request, including those split
            // and retried inside executeAndParse, fills the same array.
            if (!executeAndParse(syncPDSClient, requests, propertyElementCount, timeout, ref values, ref dataType, out errorMessage))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sends each request in order and stores every returned element at slot (property index -
        /// 1) of values. values is created on the first element, with that element's runtime type
        /// and length elementCount. RPM replies are unpacked result by result, and plain
        /// ReadProperty replies add one element each. Any other reply to an RPM request is retried
        /// by splitting that request and recursing with the same array. The first invalid result or
        /// unexpected reply stops the run with false and its text.
        /// </summary>
        protected virtual bool executeAndParse(IKMCSynchronousServiceClient syncPDSClient, List<BACRequest> requests,
                                               uint elementCount, int timeout, ref Array values,
                                               ref BACstac_Data_Type dataType, out string errorMessage)
        {
            errorMessage = String.Empty;
            foreach (BACRequest request in requests)
            {
                Response response = syncPDSClient.ExecuteSynchronousRequest(request, timeout);
                if (response is BACReadPropertyMultipleResponse)
                {
                    BACReadPropertyMultipleResponse rpmResponse = response as BACReadPropertyMultipleResponse;
                    foreach (ReadPropertyMultipleResultInfo rpmrInfo in rpmResponse.m_rpmResultInfo)
                    {
                        foreach (PropertyResult propertyResult in rpmrInfo.m_propertyResults)
                        {
                            if (!propertyResult.Valid)
                            {
                                errorMessage = propertyResult.m_errorString;
                                return false;
                            }
                            if (values == null)
                            {
                                dataType = propertyResult.m_bacDataType;
                                // The array's element type is the runtime type of the first value
                                // received. A later value of another type makes SetValue throw,
                                // and that exception leaves this method.
                                values = Array.CreateInstance((propertyResult.m_dataValues as Array).GetValue(0).GetType(), elementCount);
                            }
                            // Property indices are 1-based, so index 1 lands in slot 0. An index
                            // above elementCount makes SetValue throw.
                            values.SetValue((propertyResult.m_dataValues as Array).GetValue(0),
                                            propertyResult.PropertyIndex - 1);
                        }
                    }
                }
                else if (response is BACReadPropertyResponse)
                {
                    if (values == null)
                    {
                        dataType = ((BACReadPropertyResponse)response).m_bacDataType;
                        values = Array.CreateInstance((((BACReadPropertyResponse)response).m_dataValues as Array).GetValue(0).GetType(),
                                                      elementCount);
                    }
                    values.SetValue((((BACReadPropertyResponse)response).m_dataValues as Array).GetValue(0),
                                    ((BACReadPropertyResponse)response).m_propertyIndex - 1);
                }
                else if (response.ClientRequest is BACReadPropertyMultipleRequest)
                {
                    // Any other kind of reply to an RPM request sends that request's Split() parts
                    // through this same method, writing into the same array and stopping at the
                    // first failure.
                    if (!executeAndParse(syncPDSClient, ((BACReadPropertyMultipleRequest)response.ClientRequest).Split(), elementCount,
                                         timeout, ref values, ref dataType, out errorMessage))
                    {
                        return false;
                    }
                }
                else
                {
                    // Any other reply ends the run with that reply's text; the requests after it
                    // are not sent.
                    errorMessage = response.ToString();
                    return false;
                }
            }

            return true;
        }
        // Helper function to get BACnet params (service-ID, device-instance, object-instance)
        //   Service-ID is the PDS-ID of the server that manages the schedule
        //   Device-instance is the TORDAVEX Controls device number of the device in that server
        //   Object-instance is the object instance of the object used to manage the schedule logic
        protected bool getBACnetScheduleParams(int scheduleID, out int serviceID, out uint deviceInstance, out uint objectInstance, out string serverAddress, out int serverPort, out string errorMessage)
        {
            serviceID = 0;
            deviceInstance = 0;
            objectInstance = 0;
            serverAddress = "";
            serverPort = 0;
            errorMessage = "";

            try
            {
                // Fetches the schedule object rows of this web schedule. Only the first row
                // flagged Master decides where the schedule is read from.
                WebScheduleDataSet.ScheduleObjectDataTable scheduleTable = DAL.getMasterSchedule(scheduleID);

                WebScheduleDataSet.ScheduleObjectRow masterScheduleRow = null;
                foreach (WebScheduleDataSet.ScheduleObjectRow row in scheduleTable)
                {
                    if (row.Master)
                    {
                        masterScheduleRow = row;
                        break;
                    }
                }

                if (masterScheduleRow == null)
                {
                    errorMessage = "There is no master schedule object defined for this web schedule";
                    return false;
                }

                TotalControlDBStructure.ServiceRow serviceRow = null;

                // The service row supplies the address and port used to connect. A false return
                // and a null row both count as failure.
                if (!DAL.GetServiceById(masterScheduleRow.ServiceID, out serviceRow) || serviceRow == null)
                {
                    errorMessage = "Failed to retrieve service information from the database";
                    return false;
                }

                serviceID = masterScheduleRow.ServiceID;
                deviceInstance = masterScheduleRow.DeviceID;
                objectInstance = masterScheduleRow.ObjectID;
                serverAddress = serviceRow.IPAddress;
                serverPort = serviceRow.Port;
            }
            catch (Exception e)
            {
                // Exceptions from the database calls become a false return with the exception
                // text, and the out values keep the zeros set above.
                errorMessage = e.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// User id -1 maps to "Anonymous" without a database call. Any other id is looked up, and a
        /// name equal to "unknown user" in any letter case counts as a failed lookup; that name is
        /// also returned as the error text.
        /// </summary>
        protected bool getUserName(int userId, out string userName, out string errorMessage)
        {
            userName = (userId == -1) ? "Anonymous" : DAL.getUserName(userId);
            if (userName.ToLower() == "unknown user")
            {
                errorMessage = userName;
                return false;
            }
            errorMessage = String.Empty;
            return true;
        }

        // Gets the BACnet data type for a bacnet property
        protected static bool getBACnetDataType(BACObjectIdentifier objectID, BACstac_Property_ID propertyID, out BACstac_Data_Type dataType, out string errorMessage)
        {
            dataType = BACstac_Data_Type.BACdt_NULL;
            errorMessage = "";

            try
            {
                // Decides the schedule's value type from the object type and property id alone,
                // with no device access. Only Present_Value and Out_Of_Service are known; any
                // other property fails with a message.
                switch (propertyID)
                {
                    case BACstac_Property_ID.BACprop_Present_Value:

                        // Multi-state, command and accumulator objects map to Unsigned; analog,
                        // loop and pulse-converter objects map to Real; binary and life-safety
                        // objects map to Enumerated.
                        switch (objectID.ObjectType)
                        {
                            case BACstac_Object_Type.BACOT_Command:
                            case BACstac_Object_Type.BACOT_Multi_State_Input:
                            case BACstac_Object_Type.BACOT_Multi_State_Output:
                            case BACstac_Object_Type.BACOT_Multi_State_Value:
                            case BACstac_Object_Type.BACOT_Accumulator:
                                dataType = BACstac_Data_Type.BACdt_Unsigned;
                                break;

                            case BACstac_Object_Type.BACOT_Analog_Input:
                            case BACstac_Object_Type.BACOT_Analog_Output:
                            case BACstac_Object_Type.BACOT_Analog_Value:
                            case BACstac_Object_Type.BACOT_Loop:
                            case BACstac_Object_Type.BACOT_Pulse_Converter:
                                dataType = BACstac_Data_Type.BACdt_Real;
                                break;

                            case BACstac_Object_Type.BACOT_Binary_Input:
                            case BACstac_Object_Type.BACOT_Binary_Output:
                            case BACstac_Object_Type.BACOT_Binary_Value:
                            case BACstac_Object_Type.BACOT_Life_Safety_Point:
                            case BACstac_Object_Type.BACOT_Life_Safety_Zone:
                                dataType = BACstac_Data_Type.BACdt_Enumerated;
                                break;

                            case BACstac_Object_Type.BACOT_Group:
                                // Group and Schedule map to types that are not NULL, so
                                // GetSchedule stops its search on them, even though
                                // getAllowedValues has no labels for those types.
                                dataType = BACstac_Data_Type.BACdt_ReadAccessResult;
                                break;

                            case BACstac_Object_Type.BACOT_Schedule:
                                dataType = BACstac_Data_Type.BACdt_ANY;
                                break;

                            default:
                                errorMessage = "The data type for " + objectID.ToMnemonic() + "." + propertyID.ToString() +
                                    " could not be identified.";
                                return false;
                        }
                        break;

                    case BACstac_Property_ID.BACprop_Out_Of_Service:
                        dataType = BACstac_Data_Type.BACdt_Boolean; 
                        break;

                    default:
                        errorMessage = "The data type for " + objectID.ToMnemonic() + "." + propertyID.ToString() +
                            " could not be identified.";
                        return false;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                return false;
            }

            return true;
        }

        // Reads a schedule from a schedule service.  The targetServiceID, device/objectID and priority properties of the
        // existing schedule are used.  The other properties are returned as out/ref parameters
        public bool GetSchedule(string userName, ref int scheduleID, 
                                  out string scheduleDataTypeString, out SortedDictionary<string, string> allowedValues,
                                  out SchedulerScheduleDefault scheduleDefault,
                                  out List<SchedulerTordavexWeeklyAppointment> weeklySchedule,
                                  out List<SchedulerTordavexExceptionSchedule> exceptionSchedules,
                                  out ScheudleBACnetDateRange effectivePeriod, 
                                  out string statusMessage)
        {
            // Every output is set before any work, so each early return leaves defined values. The
            // appointment lists, the default and the effective period stay null unless their reads
            // are reached.
            scheduleDataTypeString = "";
            allowedValues = new SortedDictionary<string, string>();
            scheduleDefault = null;
            weeklySchedule = null;
            exceptionSchedules = null;
            effectivePeriod = null;
            statusMessage = "";
            
            

            try
            {
                // Read the bacnet schedule params from the local database
                int serviceID;
                uint deviceInstance, objectInstance;
                string serverAddress;
                int serverPort;

                // Look up the destination service ID, device instance, and object instance 
                // associated with this web scheduler web control.
                if (!getBACnetScheduleParams(scheduleID, out serviceID, out deviceInstance, out objectInstance, out serverAddress,
                                             out serverPort, out statusMessage))
                {
                    return false;
                }

                SynchronousServiceClient client = new SynchronousServiceClient(serviceID, serverAddress, serverPort, userName);

                // Request Schedule property values from the destination
                BACnetDeviceAndObjectPropertyReference[] links = null;
                BACnetDailySchedule[] schedule = null;
                BACnetSpecialEvent[] specialEvents = null;

                // The first attempt is one ReadPropertyMultiple for five properties of the
                // Schedule object at objectInstance on the device found above.
                BACReadPropertyMultipleRequest rpmRequest = new BACReadPropertyMultipleRequest(serviceID, deviceInstance,
                                             new ReadPropertyMultipleRequestInfo(
                                                 new BACObjectIdentifier(BACstac_Object_Type.BACOT_Schedule, objectInstance),
                                                 new PropertyReference[]
                                                     {
                                                         new PropertyReference(BACstac_Property_ID.BACprop_List_Of_Object_Property_References),
                                                         new PropertyReference(BACstac_Property_ID.BACprop_Schedule_Default),
                                                         new PropertyReference(BACstac_Property_ID.BACprop_Weekly_Schedule),
                                                         new PropertyReference(BACstac_Property_ID.BACprop_Exception_Schedule),
                                                         new PropertyReference(BACstac_Property_ID.BACprop_Effective_Period)
                                                     }));
                Response response = client.ExecuteSynchronousRequest(rpmRequest, 60000); // Using Read Property Multiple (with optimization for value type array elements).

                // License and timeout errors end the read at once, without trying the per-property
                // fallback below.
                if (response is BACErrorResponseMaxLicensedDevices ||
                    response is BACErrorResponseNoLicense ||
                    response is BACTimeoutResponse)
                {
                    statusMessage = response.ToString();
                    return false;
                }
                else if (response is BACReadPropertyMultipleResponse)
                {
                    BACReadPropertyMultipleResponse readResponse = response as BACReadPropertyMultipleResponse;
                    // Only the first object's results are read, since only one object was
                    // requested. The first invalid property aborts the read with the device's
                    // error string.
                    foreach (PropertyResult result in readResponse.m_rpmResultInfo[0].m_propertyResults)
                    {
                        if (!result.m_bValid)
                        {
                            statusMessage = result.m_errorString;
                            return false;
                        }
                        switch (result.m_propertyID)
                        {
                            case BACstac_Property_ID.BACprop_List_Of_Object_Property_References:
                                links = result.m_dataValues as BACnetDeviceAndObjectPropertyReference[];
                                break;
                            case BACstac_Property_ID.BACprop_Schedule_Default:
                                // A missing default is passed on as the text "NULL" with the NULL
                                // type name, so the control always gets a default object.
                                if (result.m_dataValues != null)
                                {
                                    scheduleDefault = new SchedulerScheduleDefault((result.m_dataValues as Array).GetValue(0).ToString(),
                                                          result.m_bacDataType.ToString());
                                }
                                else
                                {
                                    scheduleDefault = new SchedulerScheduleDefault("NULL", BACstac_Data_Type.BACdt_NULL.ToString());
                                }
                                break;
                            case BACstac_Property_ID.BACprop_Weekly_Schedule:
                                // We can't just accept an array of BACnetDailySchedule's, because it can have an indeterminite length.
                                if (result.m_dataValues is BACnetDailySchedule[])
                                {
                                    // Only an array of BACnetDailySchedule is accepted for the
                                    // weekly schedule here.
                                    schedule = result.m_dataValues as BACnetDailySchedule[];
                                }
                                else
                                {
                                    statusMessage = "Unexpected data type (" + result.m_dataValues.GetType().ToString() + ") returned for weekly schedule.";
                                    return false;
                                }
                                break;
                            case BACstac_Property_ID.BACprop_Exception_Schedule:
                                // We can't just accept an array of BACnetSpecialEvent's, because it can have an indeterminite length.
                                if (result.m_dataValues is BACnetSpecialEvent[])
                                {
                                    specialEvents = result.m_dataValues as BACnetSpecialEvent[];
                                }
                                else
                                {
                                    statusMessage = "Unexpected data type (" + result.m_dataValues.GetType().ToString() + ") returned for exception schedules.";
                                    return false;
                                }
                                break;
                            case BACstac_Property_ID.BACprop_Effective_Period:
                                // We can't just accept an array of BACnetDateRange, because we have only requested one BACnetDateRange.
                                if (result.m_dataValues is BACnetDateRange[])
                                {
                                    // Only the first date range in the array is kept.
                                    effectivePeriod = new ScheudleBACnetDateRange(((BACnetDateRange[])result.m_dataValues)[0]);
                                }
                                else
                                {
                                    statusMessage = "Unexpected data type (" + result.m_dataValues.GetType().ToString() + ") returned for effective period.";
                                    return false;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // This fallback handles any other RPM reply. Each property is read alone with
                    // ReadProperty, in the same order, and any reply other than a read response
                    // ends the method with that reply's text.
                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_List_Of_Object_Property_References), 60000);
                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;
                        // The object-property references may come back as one reference or as an
                        // array; any other value leaves links null.
                        if (refResponse.DataValue is BACnetDeviceAndObjectPropertyReference)
                        {
                            links = new BACnetDeviceAndObjectPropertyReference[1] { (BACnetDeviceAndObjectPropertyReference)refResponse.DataValue };
                        }
                        else if (refResponse.DataValue is BACnetDeviceAndObjectPropertyReference[])
                        {
                            links = (BACnetDeviceAndObjectPropertyReference[])refResponse.DataValue;
                        }
                    }
                    else
                    {
                        statusMessage = response.ToString();
                        return false;
                    }

                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_Schedule_Default), 60000);
                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;
                        if (refResponse.DataValue != null)
                        {
                            scheduleDefault = new SchedulerScheduleDefault(refResponse.DataValue.ToString(),
                                         refResponse.m_bacDataType.ToString());
                        }
                        else
                        {
                            scheduleDefault = new SchedulerScheduleDefault("NULL", BACstac_Data_Type.BACdt_NULL.ToString());
                        }
                    }
                    else
                    {
                        statusMessage = response.ToString();
                        return false;
                    }

                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_Weekly_Schedule), 60000);
                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;
                        // We can't just accept an array of BACnetDailySchedule's, because it can have an indeterminite length.
                        if (refResponse.DataValue is BACnetDailySchedule[])
                        {
                            schedule = refResponse.DataValue as BACnetDailySchedule[];
                        }
                        else
                        {
                            statusMessage = "Unexpected data type (" + refResponse.GetType().ToString() + ") returned for weekly schedule.";
                            return false;
                        }
                    }
                    else
                    {
                        // This path handles a single weekly read that was aborted for segmentation
                        // not supported or buffer overflow, where the request carried index
                        // uint.MaxValue. The array is then read again element by element: index 0
                        // gives the element count, then readIndexedProperty fetches each day. If
                        // that path fails, schedule stays null and no status message is set.
                        if (response.ClientRequest is BACReadPropertyRequest && response is BACDeviceAbortResponse &&
                            (response.ClientRequest as BACReadPropertyRequest).m_propertyIndex == uint.MaxValue &&
                            (((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.A_SEGMENTATION_NOT_SUPPORTED ||
                            ((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.A_BUFFER_OVERFLOW))
                        {
                            BACReadPropertyRequest request = response.ClientRequest as BACReadPropertyRequest;
                            Response sizeResponse = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID,
                                    request.DeviceInstance, request.ObjectID.ObjectType, request.ObjectID.ObjectInstance,
                                    request.m_propertyID, 0), 60000);
                            Array indexedPropertyValues = null;
                            BACstac_Data_Type propertyDataType = BACstac_Data_Type.BACdt_NULL;
                            string readIndexedErrorMessage = String.Empty;
                            if (sizeResponse is BACReadPropertyResponse &&
                                readIndexedProperty(client, serviceID, true, sizeResponse as BACReadPropertyResponse, 60000,
                                                    out indexedPropertyValues, out propertyDataType, out readIndexedErrorMessage))
                            {
                                // executeAndParse builds the array with the runtime type of its
                                // first element, so this cast yields null unless the elements are
                                // BACnetDailySchedule.
                                schedule = indexedPropertyValues as BACnetDailySchedule[];
                            }
                        }
                        else
                        {
                            statusMessage = response.ToString();
                            return false;
                        }
                    }

                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_Exception_Schedule), 60000);
                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;
                        // We can't just accept an array of BACnetSpecialEvent's, because it can have an indeterminite length.
                        if (refResponse.DataValue is BACnetSpecialEvent)
                        {
                            specialEvents = new BACnetSpecialEvent[] { refResponse.DataValue as BACnetSpecialEvent };
                        }
                        else if (refResponse.DataValue is BACnetSpecialEvent[])
                        {
                            specialEvents = refResponse.DataValue as BACnetSpecialEvent[];
                        }
                        else
                        {
                            // An unexpected type sets the message but does not return, so the read
                            // goes on with specialEvents still null.
                            statusMessage = "Unexpected data type (" + refResponse.DataValue.GetType() + ") returned for exception schedules.";
                        }
                    }
                    else
                    {
                        // Uses the same element-by-element recovery as the weekly schedule, here
                        // for the exception schedule array.
                        if (response.ClientRequest is BACReadPropertyRequest && response is BACDeviceAbortResponse &&
                            (response.ClientRequest as BACReadPropertyRequest).m_propertyIndex == uint.MaxValue &&
                            (((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.A_SEGMENTATION_NOT_SUPPORTED ||
                            ((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.A_BUFFER_OVERFLOW))
                        {
                            BACReadPropertyRequest request = response.ClientRequest as BACReadPropertyRequest;
                            Response sizeResponse = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID,
                                    request.DeviceInstance, request.ObjectID.ObjectType, request.ObjectID.ObjectInstance,
                                    request.m_propertyID, 0), 60000);
                            Array indexedPropertyValues = null;
                            BACstac_Data_Type propertyDataType = BACstac_Data_Type.BACdt_NULL;
                            string readIndexedErrorMessage = String.Empty;
                            if (sizeResponse is BACReadPropertyResponse &&
                                readIndexedProperty(client, serviceID, true, sizeResponse as BACReadPropertyResponse, 60000,
                                                    out indexedPropertyValues, out propertyDataType, out readIndexedErrorMessage))
                            {
                                specialEvents = indexedPropertyValues as BACnetSpecialEvent[];
                            }
                        }
                        else
                        {
                            statusMessage = response.ToString();
                            return false;
                        }
                    }

                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_Effective_Period), 60000);
                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;
                        // Here the effective period arrives as one date range, while the RPM path
                        // above receives an array of them.
                        if (refResponse.DataValue is BACnetDateRange)
                        {
                            effectivePeriod = new ScheudleBACnetDateRange((BACnetDateRange)refResponse.DataValue);
                        }
                        else
                        {
                            statusMessage = "Unexpected data type (" + refResponse.DataValue.GetType() + ") returned for effective period.";
                            return false;
                        }
                    }
                    else
                    {
                        statusMessage = response.ToString();
                        return false;
                    }
                }

                // The value type is searched for in order: first the object-property reference
                // whose type getBACnetDataType knows, then the schedule default, then the first
                // non-NULL day of the weekly schedule, then the first non-NULL special event. Each
                // later source is read from the device again, and only while the type is still
                // NULL.
                BACstac_Data_Type datatype = BACstac_Data_Type.BACdt_NULL;

                // go find a list of allowed values
                foreach (BACnetDeviceAndObjectPropertyReference link in links)
                {
                    // getAllowedValues runs only for the first link with a known type, and the
                    // loop stops there. A link of unknown type leaves its text in statusMessage,
                    // so a true return can still carry that message.
                    if (getBACnetDataType(link.ObjectID, link.PropertyID, out datatype, out statusMessage))
                    {
                        if (datatype != BACstac_Data_Type.BACdt_NULL)
                        {
                            getAllowedValues(userName, serviceID, serverAddress, serverPort, deviceInstance,
                                            link.ObjectID, link.PropertyID, datatype, out allowedValues);
                            break;
                        }
                    }
                }

                if (datatype == BACstac_Data_Type.BACdt_NULL)
                {
                    // If it wasn't in the link-list, try the schedule-default
                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_Schedule_Default), 60000);

                    // Reached when no link gave a known type. The default's reported type is taken
                    // as is; if it is NULL, the weekly schedule is tried next.
                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;
                        datatype = refResponse.m_bacDataType;
                    }
                    else
                    {
                        statusMessage = response.ToString();
                        return false;
                    }
                }

                if (datatype == BACstac_Data_Type.BACdt_NULL)
                {
                    // If it wasn't in the schedule-default, try the weekly schedule
                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_Weekly_Schedule), 60000);

                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;

                        // We can't just accept an array of BACnetDailySchedule's, because it can have an indeterminite length.
                        if (refResponse.DataValue is BACnetDailySchedule[])
                        {
                            BACnetDailySchedule[] schedules = (BACnetDailySchedule[])refResponse.DataValue;
                            foreach (BACnetDailySchedule daySchedule in schedules)
                            {
                                // Stops at the first day whose type is not NULL; if every day is
                                // NULL, the type stays NULL.
                                datatype = daySchedule.DataType;
                                if (datatype != BACstac_Data_Type.BACdt_NULL)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        statusMessage = response.ToString();
                        return false;
                    }
                }

                if (datatype == BACstac_Data_Type.BACdt_NULL)
                {
                    // If it still wasn't found, try the exception schedule
                    response = client.ExecuteSynchronousRequest(new BACReadPropertyRequest(serviceID, deviceInstance, BACstac_Object_Type.BACOT_Schedule,
                        objectInstance, BACstac_Property_ID.BACprop_Exception_Schedule), 60000);

                    if (response is BACReadPropertyResponse)
                    {
                        BACReadPropertyResponse refResponse = response as BACReadPropertyResponse;
                        if (refResponse.DataValue is BACnetSpecialEvent)
                        {
                            BACnetSpecialEvent evnt = (BACnetSpecialEvent)refResponse.DataValue;
                            // A single event gives its type directly; in an array, the first
                            // non-NULL event type wins.
                            datatype = evnt.DataType;
                        }
                        else if (refResponse.DataValue is BACnetSpecialEvent[])
                        {
                            BACnetSpecialEvent[] events = (BACnetSpecialEvent[])refResponse.DataValue;
                            foreach (BACnetSpecialEvent evnt in events)
                            {
                                datatype = evnt.DataType;
                                if (datatype != BACstac_Data_Type.BACdt_NULL)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        statusMessage = response.ToString();
                        return false;
                    }
                }

                // WriteSchedule parses its dataTypeString back into this same enum with
                // Enum.Parse, so the text kept here is the enum member's name.
                scheduleDataTypeString = datatype.ToString();

                // The results of both parses are ignored, so a failed parse leaves the lists
                // holding what was built before the failure. A null schedule or specialEvents
                // array throws inside the parse and is caught below.
                parseWeeklyScheduleAppointments(schedule, out weeklySchedule);
                parseExceptionSchedules(specialEvents, out exceptionSchedules);
            }
            catch (Exception e)
            {
                statusMessage = e.ToString();
                return false;
            }
            return true;
        }

        // Reads a schedule from a TCI-device driver.  The targetServiceID, device/objectID and priority properties of the
        // existing schedule are used.  The other properties are returned as out/ref parameters
        public bool GetKMDWeeklySchedule(int userID, ref int scheduleID, out List<SchedulerTordavexWeeklyAppointment> tordavexAppointments, out string errorMessage)
        {
            tordavexAppointments = new List<SchedulerTordavexWeeklyAppointment>();
            errorMessage = String.Empty;

            

            try
            {
                string userName = "Anonymous";
                if (!getUserName(userID, out userName, out errorMessage))
                {
                    return false;
                }

                int serviceID = 0;
                int networkID = 0;
                uint deviceID = 0;
                uint objectID = 0;
                
                // Any failure, whether a missing row or a database exception, is reported with
                // this fixed text, which replaces the exception's message.
                if(!GetKMDScheduleParams(scheduleID, out serviceID, out networkID, out deviceID, out objectID, out errorMessage))
                {
                    errorMessage = "There is no master schedule object defined for this web schedule";
                    return false;
                }

                TotalControlDBStructure.ServiceRow serviceRow;

                // The boolean result is ignored; only a null row counts as failure.
                DAL.GetServiceById(serviceID, out serviceRow);
                if (serviceRow == null)
                {
                    errorMessage = "Could not find a valid service for ServiceID " + serviceID;
                    return false;
                }

                // Reads the whole KMD schedule object in one request. networkID is the master
                // row's ServiceID column and serviceID is its ParentServiceID, as
                // GetKMDScheduleParams maps them.
                KMDRequestReadObject readTimeSched = new KMDRequestReadObject(serviceID, networkID, new KMDDeviceID(deviceID), KMDObjectType.KMD_SCHEDULE, objectID);

                SynchronousServiceClient client = new SynchronousServiceClient(serviceID, serviceRow.IPAddress, serviceRow.Port, userName);

                Response response = client.ExecuteSynchronousRequest(readTimeSched, 60000);

                 if (response is KMDResponseReadObject)
                {
                    KMDResponseReadObject readResponse = response as KMDResponseReadObject;

                    KMDProperty dayProperty = readResponse.PropertyList[KMDPropertyID.KMD_WEEKLY_SCHED];
                    
                    if (dayProperty != null)
                    {
                        // Slots 0 to 6 hold Monday to Sunday and slots 7 and 8 hold the OR1 and
                        // OR2 entries, the same order WriteKMDWeeklySchedule writes. Any further
                        // slot gets an empty day name.
                        KMDDayOfWeek[] weeklySchedule = dayProperty.DataValue as KMDDayOfWeek[];
                        if(weeklySchedule != null)
                        {
                            for (int i = 0; i < weeklySchedule.Length; i++)
                            {
                                string currentDay = String.Empty;

                                switch (i)
                                {
                                    case 0:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.MONDAY;
                                        break;
                                    case 1:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.TUESDAY;
                                        break;
                                    case 2:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.WEDNESDAY;
                                        break;
                                    case 3:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.THURSDAY;
                                        break;
                                    case 4:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.FRIDAY;
                                        break;
                                    case 5:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.SATURDAY;
                                        break;
                                    case 6:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.SUNDAY;
                                        break;
                                    case 7:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.OR1;
                                        break;
                                    case 8:
                                        currentDay = TORDAVEXWeeklySchedulerHelper.OR2;
                                        break;
                                    default:
                                        break;
                                }

                                if (weeklySchedule[i].Scheds != null && weeklySchedule[i].Scheds.Count > 0)
                                {
                                    int count = 0;
                                    for (int schedIndex = 0; schedIndex < weeklySchedule[i].Scheds.Count; schedIndex++)
                                    {
                                        // Keeps only the on time's hour, minute and second, placed
                                        // on DateTime.MinValue's date.
                                        DateTime startDateTime = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                                            weeklySchedule[i].Scheds[schedIndex].OnTime.Hour, weeklySchedule[i].Scheds[schedIndex].OnTime.Minute,
                                            weeklySchedule[i].Scheds[schedIndex].OnTime.Second);

                                        DateTime endDateTime;
                                        // An off time of 00:00 (seconds are not checked) means the
                                        // slot runs to the end of the day, and it is shown as
                                        // ending at 23:59:59. Example: on 18:00 with off 00:00
                                        // gives 5 h 59 min 59 s.
                                        if (weeklySchedule[i].Scheds[schedIndex].OffTime.Hour == 0 &&
                                            weeklySchedule[i].Scheds[schedIndex].OffTime.Minute == 0)
                                        {
                                            endDateTime = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                                                                       23, 59, 59);
                                        }
                                        else
                                        {
                                            endDateTime = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                                            weeklySchedule[i].Scheds[schedIndex].OffTime.Hour,
                                            weeklySchedule[i].Scheds[schedIndex].OffTime.Minute,
                                            weeklySchedule[i].Scheds[schedIndex].OffTime.Second);
                                        }
                                        TimeSpan timeSpan = endDateTime - startDateTime;

                                        // OR1 and OR2 ids take their number from count, which
                                        // grows with every slot just as schedIndex does. Every
                                        // appointment gets the fixed value "ON".
                                        if (currentDay.Equals(TORDAVEXWeeklySchedulerHelper.OR1) ||
                                            currentDay.Equals(TORDAVEXWeeklySchedulerHelper.OR2))
                                        {
                                            tordavexAppointments.Add(new SchedulerTordavexWeeklyAppointment(currentDay, startDateTime, timeSpan, "ON", currentDay + "." + count));
                                            count++;
                                        }
                                        else
                                        {
                                            tordavexAppointments.Add(new SchedulerTordavexWeeklyAppointment(currentDay, startDateTime, timeSpan, "ON", currentDay + "." + schedIndex));
                                        }
                                    }
                                }
                            }
                            
                            return true;
                        }
                        else
                        {
                            errorMessage = "Day of week array is NULL";
                            return false;
                        }
                    }
                    else
                    {
                        errorMessage = "Could not find weekly schedule times";
                        return false;
                    }
                }
                else
                {
                    errorMessage = response.ToString();
                    return false;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        //Reads Schedule using PG Service
        public bool GetSchedulePcBased(int userID, int scheduleID, out string scheduleDataTypeString, out SortedDictionary<string, string> allowedValues,
                                       out List<SchedulerTordavexExceptionAppointment> exceptionAppointments,
                                       out ScheudleBACnetDateRange effectivePeriod, out string scheduleName,
                                       out string logicString, out int protocolType, out string statusMessage)
        {
            bool status = true;

            scheduleDataTypeString = "";
            allowedValues = new SortedDictionary<string, string>();
            exceptionAppointments = new List<SchedulerTordavexExceptionAppointment>();
            // These values are returned when the schedule is missing or its protocol is
            // unsupported: an open-ended range parsed from the wildcard pattern, a placeholder
            // name and logic string, and protocol type 3.
            effectivePeriod = new ScheudleBACnetDateRange(BACnetDateRange.Parse("*/*/* to */*/*"));
            scheduleName = "#Unknown Schedule#";
            logicString = "Unknown Logic String";
            protocolType = 3;
            statusMessage = "";
            

            try
            {
                SchedulePropertiesDataTable scheduleProps;
                DAL.ReadSchedulePropertiesByScheduleID(scheduleID, out scheduleProps);
                if (scheduleProps.Rows.Count > 0)
                {
                    // Only the first properties row is used. Its protocol type decides how the
                    // stored data type value becomes the type name, and any protocol other than
                    // the two listed fails.
                    switch ((TORDAVEXProtocolType)scheduleProps[0].ProtocolType)
                    {
                        case TORDAVEXProtocolType.PG_BACNET:
                            scheduleDataTypeString = scheduleProps[0].DataTypeEnumValue.ToString();
                            break;
                        case TORDAVEXProtocolType.PG_OT:
                            // Temporary temporary temp solution.  OT has a diff representation then bacnet.
                            // This has to be changed with a full refactor with PG/PDS.  PG reads the enumeration with + 1  on the actual object as the BACnet enumeration.
                            //  The CS then takes this and reads the metadata with + 1 again.
                            if ((int)(KMDDataType)scheduleProps[0].DataTypeEnumValue == (int)BACstac_Data_Type.BACdt_Enumerated)
                            {
                                scheduleDataTypeString = (BACstac_Data_Type.BACdt_Enumerated).ToString();
                                allowedValues.Add("0", "Unoccupied");
                                allowedValues.Add("1", "Occupied");
                            }
                            else
                            {
                                scheduleDataTypeString = scheduleProps[0].DataTypeEnumValue.ToString();
                            }
                            break;
                        default: 
                            statusMessage = "Unsupported data type";
                            status = false;
                            break;
                    }
                    
                     // Name, logic string and protocol type are copied only when the protocol was
                     // supported; otherwise the placeholders above are returned.
                     if(status)
                     {
                         scheduleName = scheduleProps[0].Name;
                         logicString = scheduleProps[0].LogicString;
                         protocolType = scheduleProps[0].ProtocolType;
                     }
                }
                else
                {
                    statusMessage = "Schedule not found for ID: " + scheduleID;
                    status = false;
                }


                if (status)
                {
                    ScheduleProcessPcBasedDataTable scheduleTable;
                    // Process rows are read only after the properties step succeeded;
                    // AppointmentsToProcessRows turns them into the exception appointments.
                    DAL.ReadScheduleProcessByScheduleID(scheduleID, out scheduleTable);

                    bool conversionStatus;
                    // statusMessage always takes the conversion's output text, which is empty on
                    // success; a failed conversion also turns the result false.
                    conversionStatus = AppointmentsToProcessRows(scheduleTable, out exceptionAppointments, out statusMessage);
                    if (!conversionStatus)
                    {
                        status = false;
                    }

                }
            }
            catch (Exception e)
            {
                statusMessage = e.Message;
                status = false;

            }
            return status;
        }

        // Reads an annual schedule from a TCI-device driver.  The targetServiceID, device/objectID and priority properties of the
        // existing schedule are used.  The other properties are returned as out/ref parameters
        public bool GetKMDAnnualSchedule(int userID, ref int scheduleID, out DateTime[] selectedDates, out string errorMessage)
        {
            errorMessage = String.Empty;

            selectedDates = new DateTime[0];

            
            try
            {
                string userName = "Anonymous";
                if (!getUserName(userID, out userName, out errorMessage))
                {
                    return false;
                }

                int serviceID = 0;
                int networkID = 0;
                uint deviceID = 0;
                uint objectID = 0;

                if (!GetKMDScheduleParams(scheduleID, out serviceID, out networkID, out deviceID, out objectID, out errorMessage))
                {
                    errorMessage = "There is no master schedule object defined for this web schedule";
                    return false;
                }

                TotalControlDBStructure.ServiceRow serviceRow;

                DAL.GetServiceById(serviceID, out serviceRow);
                if (serviceRow == null)
                {
                    errorMessage = "Could not find a valid service for ServiceID " + serviceID;
                    return false;
                }
                
                // Uses the same lookup as the weekly read, but the request targets the annual
                // schedule object type.
                KMDRequestReadObject readTimeSched = new KMDRequestReadObject(serviceID, networkID, new KMDDeviceID(deviceID), KMDObjectType.KMD_ANNUAL_SCHEDULE, objectID);

                SynchronousServiceClient client = new SynchronousServiceClient(serviceID, serviceRow.IPAddress, serviceRow.Port, userName);

                Response response = client.ExecuteSynchronousRequest(readTimeSched, 60000);

                if (response is KMDResponseReadObject)
                {
                    KMDResponseReadObject readResponse = response as KMDResponseReadObject;

                    KMDProperty selectedDatesProperty = readResponse.PropertyList[KMDPropertyID.KMD_SELECTED_DATES];

                    // A missing property leaves the empty array set above. A property value that
                    // is not a DateTime array turns selectedDates into null. True is returned in
                    // both cases.
                    if (selectedDatesProperty != null)
                    {
                        selectedDates = selectedDatesProperty.DataValue as DateTime[];
                    }
                    return true;
                }
                else
                {
                    errorMessage = response.ToString();
                    return false;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        // Writes the protected variables of this web service component to the associated schedule service.  The targetServiceID, device/objectID and 
        //  priority properties of this web service component are used.  
        public void WriteSchedule(int userID, int scheduleID, ScheudleBACnetDateRange effectivePeriod, SchedulerScheduleDefault scheduleDefault,
                                    List<SchedulerTordavexWeeklyAppointment> tordavexAppointments, 
                                    List<SchedulerTordavexExceptionSchedule> exceptionSchedules,
                                    string dataTypeString, int baseIndex, out bool bResult, out string statusMessage)
        {

            
            
            statusMessage = "";
            bResult = true;

            // Holds the configuration-file clients, one per service id. The finally block
            // disconnects all of them however the method ends.
            Dictionary<int, ServiceClient> serviceClients = new Dictionary<int, ServiceClient>();
            
            try
            {
                

                string userName = "Anonymous";
                if (!getUserName(userID, out userName, out statusMessage))
                {
                    bResult = false;
                    return;
                }

                // The effective period DTO is copied field by field into a BACnet date range, with
                // month and weekday passing through int casts into the BACnet enums.
                BACnetDateRange range = new BACnetDateRange(
                    new BACDate(effectivePeriod.StartDate.Year, (BACstac_Month)(int)effectivePeriod.StartDate.Month, effectivePeriod.StartDate.DayOfMonth, 
                    (BACstac_Day_Of_Week)(int)effectivePeriod.StartDate.DayOfWeek),
                    new BACDate(effectivePeriod.EndDate.Year, (BACstac_Month)(int)effectivePeriod.EndDate.Month, effectivePeriod.EndDate.DayOfMonth,
                    (BACstac_Day_Of_Week)(int)effectivePeriod.EndDate.DayOfWeek));

                // Enum.Parse here ignores case and throws for a name not in the enum; the catch at
                // the end of the method reports it.
                BACstac_Data_Type dataType = (BACstac_Data_Type)Enum.Parse(typeof(BACstac_Data_Type), dataTypeString, true);

                BACstac_Data_Type defaultDataType = (BACstac_Data_Type)Enum.Parse(typeof(BACstac_Data_Type), scheduleDefault.DataTypeString, true);

                object defaultValue = null;
                // The default is parsed with its own type, which may differ from the value type
                // used for the appointments.
                if (!parseDataValue(scheduleDefault.Value, baseIndex, defaultDataType, out defaultValue, out statusMessage))
                {
                    bResult = false;
                    return;
                }

                // Supplies NumTV, the per-day limit on time/value items, taken from the first row.
                WebScheduleDataSet.VirtualScheduleDataTable vsTable = DAL.getVirtualScheduleInfo(scheduleID);

                // Convert the tordavexAppointments into BACnetDailySchedule array.
                // The BACnetDailySchedule is really a Time-Value array.
                Dictionary<string, List<BACnetDailyScheduleItem>> dailyLists = new Dictionary<string, List<BACnetDailyScheduleItem>>();
                // Each appointment becomes a start item with its value on its start day, plus a
                // NULL end item unless it runs to the end of that day. An appointment that crosses
                // midnight also adds an item carrying its value to each later day it covers.
                foreach (SchedulerTordavexWeeklyAppointment tordavexAppointment in tordavexAppointments)
                {
                    // Both predicates are declared inside the loop, so they are rebuilt for every
                    // appointment and capture that appointment's times; the null checks below are
                    // always true on first use.
                    Predicate<BACnetDailyScheduleItem> onStartTimePred = null;
                    Predicate<BACnetDailyScheduleItem> offStartTimePred = null;
                    // BACnet:  If data type is analog, multistate or... then value will be floating point or enumerated value; 
                    //  If data type is Boolean, then value will be Boolean; If data type is BACnetAction,
                    //  then value will be either Active or Inactive; If data type is VTClass, then VTSession class will be Alphanumeric; 
                    //  If data type is Unknown (i.e., type is not known), then value will be Null, Character, Unsigned, Boolean, or   
                    //  Floating point value.
                    object valueObject = null;
                    if (!parseDataValue(tordavexAppointment.Value, baseIndex, dataType, out valueObject, out statusMessage))
                    {
                        bResult = false;
                        return;
                    }

                    List<BACnetDailyScheduleItem> dailyList = null;
                    // Days are keyed by the appointment's StartDayOfWeek text, and the weekly
                    // array below looks them up by BACstac_Day_Of_Week enum name, so the two must
                    // be spelled the same. parseWeeklyScheduleAppointments writes exactly that
                    // name.
                    if (dailyLists.ContainsKey(tordavexAppointment.StartDayOfWeek))
                    {
                        dailyList = dailyLists[tordavexAppointment.StartDayOfWeek];
                    }
                    else
                    {
                        dailyList = new List<BACnetDailyScheduleItem>();
                        dailyLists.Add(tordavexAppointment.StartDayOfWeek, dailyList);
                    }

                    if (onStartTimePred == null)
                    {
                        // Finds a NULL end item already placed at this start time, or one second
                        // before it, left by an earlier appointment that ends where this one
                        // begins. That item is turned into this appointment's start instead of
                        // adding a second item beside it. Example: an appointment ending at 12:00
                        // leaves NULL at 12:00, and one starting at 12:00 overwrites it with its
                        // value.
                        onStartTimePred = delegate(BACnetDailyScheduleItem e)
                        {
                            if (e.Time.Hour == tordavexAppointment.StartTime.Hour &&
                                e.Time.Minute == tordavexAppointment.StartTime.Minute &&
                                e.Time.Second == tordavexAppointment.StartTime.Second &&
                                e.DataType == BACstac_Data_Type.BACdt_NULL)
                            {
                                return true;
                            }

                            // This second test covers an end item stored one second before the
                            // start, such as NULL at 11:59:59 for a start at 12:00:00.
                            DateTime time = e.Time.Time.AddSeconds(1);
                            if (time.Hour == tordavexAppointment.StartTime.Hour &&
                                time.Minute == tordavexAppointment.StartTime.Minute &&
                                time.Second == tordavexAppointment.StartTime.Second &&
                                e.DataType == BACstac_Data_Type.BACdt_NULL)
                            {
                                return true;
                            }
                            return false;
                        };
                    }

                    // See if this item overwrites a pre-existing item.
                    BACnetDailyScheduleItem bacnetScheduleItem = dailyList.Find(onStartTimePred);
                    if (bacnetScheduleItem != null)
                    {
                        bacnetScheduleItem.Time = new BACTime(tordavexAppointment.StartTime);
                        bacnetScheduleItem.DataType = dataType;
                        bacnetScheduleItem.DataValue = valueObject;
                    }
                    else
                    {
                        dailyList.Add(new BACnetDailyScheduleItem(new BACTime(tordavexAppointment.StartTime), dataType, valueObject));
                    }

                    // The end is the start on DateTime.MinValue's date plus the span, so a span
                    // past midnight moves it to a later day number.
                    DateTime endDateTime = (tordavexAppointment.StartTime + tordavexAppointment.TimeSpan);

                    // Same-day case: the end falls on the start's day, or exactly on the following
                    // midnight. Example: a 22:00 start with a 2-hour span ends at 00:00 the next
                    // day and is handled here.
                    if ((tordavexAppointment.StartTime.Day == endDateTime.Day) ||
                        ((tordavexAppointment.StartTime.Day == endDateTime.Day - 1) &&
                        (endDateTime.Hour == 0 && endDateTime.Minute == 0 && endDateTime.Second == 0)))
                    {
                        // Same day.
                        if (endDateTime.Hour < 23 || endDateTime.Minute < 59 || endDateTime.Second < 58)
                        {
                            // It doesn't run to midnight, so we need to add a terminal.
                            List<BACnetDailyScheduleItem> intermediateList = dailyList;
                            // No end item is added when the end is 23:59:58 or 23:59:59. Otherwise
                            // a NULL end item is added, unless some item already sits at the end
                            // time or one second before it, such as the start of an appointment
                            // that begins there.
                            if (offStartTimePred == null)
                            {
                                offStartTimePred = delegate(BACnetDailyScheduleItem e)
                                {
                                    return e.Time.Hour == endDateTime.Hour && e.Time.Minute == endDateTime.Minute &&
                                            (e.Time.Second + 1 == endDateTime.Second || e.Time.Second == endDateTime.Second);
                                };
                            }
                            if (intermediateList.Find(offStartTimePred) == null)
                            {
                                dailyList.Add(new BACnetDailyScheduleItem
                                        (new BACTime(endDateTime), BACstac_Data_Type.BACdt_NULL, null));
                            }
                        }
                    }
                    else
                    {
                        // Multi-day case: dayDuration counts the later days the appointment
                        // touches, and an end exactly at midnight does not touch its day. Example:
                        // Friday 20:00 for 30 hours ends Sunday 02:00, so dayDuration is 2.
                        // Saturday and Sunday each get a carry-over item with the value, and
                        // Sunday also gets a NULL at 02:00.
                        int dayDuration = endDateTime.Day - tordavexAppointment.StartTime.Day;
                        if (endDateTime.Hour == 0 && endDateTime.Minute == 0 && endDateTime.Second == 0)
                        {
                            --dayDuration;
                        }
                        // The day name is parsed case-insensitively; an unknown name throws into
                        // the catch at the end.
                        BACstac_Day_Of_Week dayOfWeek = (BACstac_Day_Of_Week)Enum.Parse(typeof(BACstac_Day_Of_Week), tordavexAppointment.StartDayOfWeek, true);

                        BACstac_Day_Of_Week loopingDayOfWeek = dayOfWeek;
                        for (int i = 0; i < dayDuration; i++)
                        {
                            // Sunday wraps to Monday; other days step forward by one enum value.
                            if (loopingDayOfWeek == BACstac_Day_Of_Week.BACDayOfWeek_Sunday)
                            {
                                loopingDayOfWeek = BACstac_Day_Of_Week.BACDayOfWeek_Monday;
                            }
                            else
                            {
                                loopingDayOfWeek = loopingDayOfWeek + 1;
                            }

                            List<BACnetDailyScheduleItem> nextDailyList = null;
                            if (dailyLists.ContainsKey(loopingDayOfWeek.ToString()))
                            {
                                nextDailyList = dailyLists[loopingDayOfWeek.ToString()];
                            }
                            else
                            {
                                nextDailyList = new List<BACnetDailyScheduleItem>();
                                dailyLists.Add(loopingDayOfWeek.ToString(), nextDailyList);
                            }

                            // Each later day gets an item built from a default BACTime with the
                            // same value, as its carry-over from the previous day.
                            nextDailyList.Add(new BACnetDailyScheduleItem(new BACTime(), dataType, valueObject));

                            // Only the last day touched can need an end item; the earlier days run
                            // through to their midnight.
                            if (i + 1 == dayDuration)
                            {
                                // It doesn't run to midnight, so we need to add a terminal.
                                if (endDateTime.Hour < 23 || endDateTime.Minute < 59 || endDateTime.Second < 58)
                                {
                                    List<BACnetDailyScheduleItem> intermediateList = nextDailyList;
                                    if (offStartTimePred == null)
                                    {
                                        offStartTimePred = delegate(BACnetDailyScheduleItem e)
                                        {
                                            return e.Time.Hour == endDateTime.Hour && e.Time.Minute == endDateTime.Minute &&
                                                    (e.Time.Second + 1 == endDateTime.Second || e.Time.Second == endDateTime.Second);
                                        };
                                    }
                                    if (intermediateList.Find(offStartTimePred) == null)
                                    {
                                        nextDailyList.Add(new BACnetDailyScheduleItem
                                                (new BACTime(endDateTime), BACstac_Data_Type.BACdt_NULL, null));
                                    }
                                }
                            }
                        }
                    }
                }

                // Always writes seven days. Slot i gets WeekDay i + 1, so slot 0 is Monday, which
                // matches the layout parseWeeklyScheduleAppointments expects.
                BACnetDailySchedule[] weeklySchedule = new BACnetDailySchedule[7];
                for (int i = 0; i < weeklySchedule.Length; i++)
                {
                    weeklySchedule[i] = new BACnetDailySchedule();

                    weeklySchedule[i].WeekDay = (BACstac_Day_Of_Week)(i + 1);

                    if (!dailyLists.ContainsKey(weeklySchedule[i].WeekDay.ToString()))
                    {
                        // We need a way to specify that a day is voided, so we'll help the device out, because we know that it has no TVs.
                        weeklySchedule[i].ScheduleItems = new BACnetDailyScheduleItem[0];
                    }
                    else
                    {
                        List<BACnetDailyScheduleItem> timeValues = dailyLists[weeklySchedule[i].WeekDay.ToString()];
                        // Each day's items are sorted by time before they are sent to the device.
                        timeValues.Sort((tv1, tv2) => { return (tv1.Time.Time.CompareTo(tv2.Time.Time)); });

                        weeklySchedule[i].ScheduleItems = timeValues.ToArray();
                        // Each day's item count, end items included, must not exceed NumTV.
                        // Example: with NumTV 6, four separate appointments on one day need eight
                        // items, so the whole write stops before anything is sent.
                        if (weeklySchedule[i].ScheduleItems.Length > vsTable[0].NumTV)
                        {
                            statusMessage = weeklySchedule[i].WeekDay + "'s schedule generates more time/value pairs (" +
                                weeklySchedule[i].ScheduleItems.Length + ") than are allowed per day (" + vsTable[0].NumTV + ") for this schedule.";
                            bResult = false;
                            return;
                        }
                    }
                }

                List<BACnetSpecialEvent> specialEvents = new List<BACnetSpecialEvent>();
                foreach (SchedulerTordavexExceptionSchedule tordavexExceptionSchedule in exceptionSchedules)
                {
                    IBACnetPeriodEntry periodEntry = null;
                    // Switches on the type names that parseExceptionSchedules stores from
                    // PeriodEntry.GetType().Name; any other name stops the write before anything
                    // is sent.
                    switch (tordavexExceptionSchedule.DatePeriodType)
                    {
                        case "BACDate":
                            ScheudleBACnetDate sserPeriodEntry = (tordavexExceptionSchedule.PeriodEntry as ScheudleBACnetDate);
                            periodEntry = new BACDate(sserPeriodEntry.Year, (BACstac_Month)(int)sserPeriodEntry.Month,
                                sserPeriodEntry.DayOfMonth, (BACstac_Day_Of_Week)(int)sserPeriodEntry.DayOfWeek);
                            break;
                        case "BACnetDateRange":
                            ScheudleBACnetDateRange dateRange = (tordavexExceptionSchedule.PeriodEntry as ScheudleBACnetDateRange);
                            periodEntry = new BACnetDateRange(
                                new BACDate(dateRange.StartDate.Year, (BACstac_Month)(int)dateRange.StartDate.Month, dateRange.StartDate.DayOfMonth,
                                (BACstac_Day_Of_Week)(int)dateRange.StartDate.DayOfWeek),
                                new BACDate(dateRange.EndDate.Year, (BACstac_Month)(int)dateRange.EndDate.Month, dateRange.EndDate.DayOfMonth,
                                (BACstac_Day_Of_Week)(int)dateRange.EndDate.DayOfWeek));
                            break;
                        case "BACnetWeekNDay":
                            ScheduleBACnetWeekNDay weekNDay = (tordavexExceptionSchedule.PeriodEntry as ScheduleBACnetWeekNDay);
                            periodEntry = new BACnetWeekNDay((BACstac_Week_Of_Month)weekNDay.WeekOfMonth,
                                (BACstac_Day_Of_Week)(int)weekNDay.DayOfWeek, (BACstac_Month)(int)weekNDay.Month);
                            break;
                        case "BACObjectIdentifier":
                            ScheduleBACCalendarID calendarID = (tordavexExceptionSchedule.PeriodEntry as ScheduleBACCalendarID);
                            // Only the instance number is carried over; the object type is always
                            // Calendar.
                            periodEntry = new BACObjectIdentifier(BACstac_Object_Type.BACOT_Calendar, calendarID.ObjectInstance);
                            break;
                        default:
                            statusMessage = "Unrecognized exception schedule type: " + tordavexExceptionSchedule.DatePeriodType;
                            bResult = false;
                            return;
                    }

                    List<BACnetDailyScheduleItem> exceptionTimeValues = new List<BACnetDailyScheduleItem>();
                    for (int appointmentIndex = 0; appointmentIndex < tordavexExceptionSchedule.Appointments.Count; appointmentIndex++)
                    {
                        SchedulerTordavexExceptionAppointment dtoAppointment = tordavexExceptionSchedule.Appointments[appointmentIndex];

                        object valueObject = null;
                        if (!parseDataValue(dtoAppointment.Value, baseIndex, dataType, out valueObject, out statusMessage))
                        {
                            bResult = false;
                            return;
                        }

                        {
                            // Reuses a NULL item sitting at this appointment's start time, left by
                            // an earlier appointment that ends there, instead of adding a second
                            // item at the same time.
                            BACnetDailyScheduleItem bacnetScheduleItem = exceptionTimeValues.Find(delegate(BACnetDailyScheduleItem e)
                            {
                                if (e.Time.Hour == dtoAppointment.StartTime.Hour &&
                                    e.Time.Minute == dtoAppointment.StartTime.Minute &&
                                    e.Time.Second == dtoAppointment.StartTime.Second &&
                                    e.DataType == BACstac_Data_Type.BACdt_NULL)
                                {
                                    return true;
                                }

                                DateTime time = e.Time.Time.AddSeconds(0);
                                if (time.Hour == dtoAppointment.StartTime.Hour &&
                                    time.Minute == dtoAppointment.StartTime.Minute &&
                                    time.Second == dtoAppointment.StartTime.Second &&
                                    e.DataType == BACstac_Data_Type.BACdt_NULL)
                                {
                                    return true;
                                }
                                return false;
                            });

                            if (bacnetScheduleItem != null)
                            {
                                bacnetScheduleItem.Time = new BACTime(dtoAppointment.StartTime);
                                bacnetScheduleItem.DataType = dataType;
                                bacnetScheduleItem.DataValue = valueObject;
                            }
                            else
                            {
                                exceptionTimeValues.Add(new BACnetDailyScheduleItem(new BACTime(dtoAppointment.StartTime), dataType, valueObject));
                            }

                            // No end item is added when the end is exactly 23:59:59, which is how
                            // parseExceptionSchedules shows a day's last appointment, or when it
                            // is exactly midnight.
                            DateTime endDateTime = dtoAppointment.StartTime + dtoAppointment.TimeSpan;
                            if (!(endDateTime.Hour == 23 && endDateTime.Minute == 59 && endDateTime.Second == 59))
                            {
                                if (!(endDateTime.Hour == 0 && endDateTime.Minute == 0 && endDateTime.Second == 0))
                                {
                                    exceptionTimeValues.Add(new BACnetDailyScheduleItem
                                        (new BACTime(endDateTime), BACstac_Data_Type.BACdt_NULL, null));
                                }
                            }
                        }
                    }
                    exceptionTimeValues.Sort((tv1, tv2) => { return (tv1.Time.Time.CompareTo(tv2.Time.Time)); });
                    // The same per-day limit applies as for the weekly schedule. Schedules are
                    // numbered from 1 in the message text.
                    if (exceptionTimeValues.Count > vsTable[0].NumTV)
                    {
                        statusMessage = "Exception Schedule #" + (specialEvents.Count + 1) + " generates more time/value pairs (" +
                            exceptionTimeValues.Count + ") than are allowed per day (" + vsTable[0].NumTV + ") for this schedule.";
                        bResult = false;
                        return;
                    }

                    // The priority is narrowed to ushort for the BACnet special event.
                    specialEvents.Add(new BACnetSpecialEvent((ushort)tordavexExceptionSchedule.Priority, periodEntry, exceptionTimeValues.ToArray()));
                }

                // Writes go to every schedule object row of this web schedule, master or not.
                WebScheduleDataSet.ScheduleObjectDataTable scheduleTable = DAL.getMasterSchedule(scheduleID);

                int currentServiceID = 0;
                string separator = "";
                string statusMessagePrefix = "";
                SynchronousServiceClient client = null;
                // Rows are handled in table order. A new client is made only when the service id
                // differs from the previous successful row, so a service that reappears after
                // another one gets a new client.
                foreach (WebScheduleDataSet.ScheduleObjectRow row in scheduleTable)
                {
                    // Each row's messages are prefixed with the service id, device name and object
                    // name, and rows after the first start on a new line.
                    statusMessagePrefix =  separator + 
                                        row.ServiceID.ToString() + "." +row.DeviceName + "." +
                                        row.ObjectName + @" - ";
                    separator = Environment.NewLine;

                    TotalControlDBStructure.ServiceRow serviceRow = null;

                    // are we on a new service
                    if (row.ServiceID != currentServiceID)
                    {
                        

                        // if so, get the service information
                        if (!DAL.GetServiceById(row.ServiceID, out serviceRow) || serviceRow == null)
                        {
                            // The failure is recorded and the row is skipped. currentServiceID is
                            // left unchanged, so the next row with the same service id tries the
                            // lookup again.
                            statusMessage = statusMessage + statusMessagePrefix +
                                "Failed to retrieve service information from the database for service ID " +
                                row.ServiceID + Environment.NewLine;
                            bResult = false;
                            continue;
                        }

                        // if so, open a KMCsynchronous client of that service
                        client = new SynchronousServiceClient(serviceRow.ServiceID, serviceRow.IPAddress, serviceRow.Port, userName);

                        currentServiceID = serviceRow.ServiceID;
                    }

                    Response response;

                    // All four schedule properties go out in one WritePropertyMultiple to the
                    // row's Schedule object.
                    BACWritePropertyMultipleRequest bacnetWRequest = new BACWritePropertyMultipleRequest(row.ServiceID, row.DeviceID,
                                    new BACObjectWriteInfo(BACstac_Object_Type.BACOT_Schedule, row.ObjectID,
                                        new BACPropertyWriteInfo[]
                                        {
                                    new BACPropertyWriteInfo( BACstac_Property_ID.BACprop_Effective_Period, range, BACstac_Data_Type.BACdt_DateRange ),
                                    new BACPropertyWriteInfo( BACstac_Property_ID.BACprop_Schedule_Default, defaultValue, defaultDataType ),
                                    new BACPropertyWriteInfo( BACstac_Property_ID.BACprop_Weekly_Schedule, weeklySchedule, BACstac_Data_Type.BACdt_ARRAY_OF_TV ),
                                    new BACPropertyWriteInfo( BACstac_Property_ID.BACprop_Exception_Schedule, specialEvents.ToArray(), BACstac_Data_Type.BACdt_SpecialEvent )
                                        }));

                    response = client.ExecuteSynchronousRequest(bacnetWRequest, 60000);


                    if (response is BACWritePropertyMultipleResponse)
                    {
                        statusMessage = statusMessage + statusMessagePrefix +
                               response.ToString() + Environment.NewLine;
                    }
                    else
                    {
                        TotalControlDBStructure.DeviceRow deviceRow = null;
                        DAL.GetDeviceInfo(row.ServiceID, row.DeviceID, out deviceRow);
                        // A write-access-denied reply from a device that supports configuration
                        // files switches to writing the same four values through a configuration
                        // file, instead of the split writes below.
                        if (response is BACErrorWriteAccessDenied &&
                            BACnetDeviceKnowledgeBase.SupportsConfigurationFiles(deviceRow.VendorID, deviceRow.Model, deviceRow.Firmware))
                        {
                            ServiceClient serviceClient = null;
                            // One configuration-file client per service id is reused across rows
                            // and disconnected in finally; a failed connection skips the row.
                            if (serviceClients.ContainsKey(row.ServiceID))
                            {
                                serviceClient = serviceClients[row.ServiceID];
                            }
                            else
                            {
                                bool connectionSucceeded = false;
                                serviceClient = new ServiceClient(row.ServiceID, client.Address, client.Port, userName, ref connectionSucceeded);
                                
                                if (!connectionSucceeded)
                                {
                                    statusMessage = statusMessage + statusMessagePrefix +
                                        " service connection failed" + Environment.NewLine;
                                    bResult = false;
                                    continue;
                                }
                                
                                serviceClients.Add(row.ServiceID, serviceClient);
                            }
                            // Keyed by the property id boxed as ValueType, the entries hold the
                            // same values and types as the multiple write above.
                            Dictionary<ValueType, TORDAVEXPropertyEntry> propertyEntries = new Dictionary<ValueType, TORDAVEXPropertyEntry>();

                            propertyEntries.Add(BACstac_Property_ID.BACprop_Effective_Period,
                                new TORDAVEXPropertyEntry(PropertySupport.PROP_SUPPORTED, PropertyWriteMode.PROP_NON_PRIVILEGED,
                                    PropertyState.PROP_WRITABLE, range, BACstac_Data_Type.BACdt_DateRange));
                            propertyEntries.Add(BACstac_Property_ID.BACprop_Schedule_Default,
                                new TORDAVEXPropertyEntry(PropertySupport.PROP_SUPPORTED, PropertyWriteMode.PROP_NON_PRIVILEGED,
                                    PropertyState.PROP_WRITABLE, defaultValue, defaultDataType));
                            propertyEntries.Add(BACstac_Property_ID.BACprop_Weekly_Schedule,
                                new TORDAVEXPropertyEntry(PropertySupport.PROP_SUPPORTED, PropertyWriteMode.PROP_NON_PRIVILEGED,
                                    PropertyState.PROP_WRITABLE, weeklySchedule,
                                    BACstac_Data_Type.BACdt_ARRAY_OF_TV));
                            propertyEntries.Add(BACstac_Property_ID.BACprop_Exception_Schedule,
                                 new TORDAVEXPropertyEntry(PropertySupport.PROP_SUPPORTED, PropertyWriteMode.PROP_NON_PRIVILEGED,
                                    PropertyState.PROP_WRITABLE, specialEvents.ToArray(), BACstac_Data_Type.BACdt_SpecialEvent));


                            string configFileStatusMessage = "";
                            // A failed file write marks the overall result false, but the file
                            // message is still appended and the loop moves on to the next row.
                            if (!writePropertiesToConfigurationFile(userName, serviceClient, row.DeviceID, BACstac_Object_Type.BACOT_Schedule,
                                                               row.ObjectID, propertyEntries, out configFileStatusMessage))
                            {
                                bResult = false;
                            }
                            statusMessage = statusMessage + statusMessagePrefix + configFileStatusMessage + Environment.NewLine;
                            continue;
                        }

                        // The multiple write is split repeatedly. Each pass replaces the first
                        // remaining WritePropertyMultiple with its SplitRequest parts at the end
                        // of the list, until none remains.
                        List<BACRequest> requests = bacnetWRequest.SplitRequest();
                        do
                        {
                            bool foundAnotherMultiple = false;
                            for (int i = 0; i < requests.Count; i++)
                            {
                                if (requests[i] is BACWritePropertyMultipleRequest)
                                {
                                    BACWritePropertyMultipleRequest multipleRequest = (BACWritePropertyMultipleRequest)requests[i];
                                    requests.RemoveAt(i);
                                    requests.AddRange(multipleRequest.SplitRequest());
                                    foundAnotherMultiple = true;
                                    break;
                                }
                            }
                            if (!foundAnotherMultiple)
                            {
                                break;
                            }
                        } while (true);

                        foreach (BACRequest anApdu in requests)
                        {
                            response = client.ExecuteSynchronousRequest(anApdu, 60000);
                            // A weekly write rejected as too long is redone one element at a time:
                            // first array index 0 with the day count, then each day at indices 1
                            // to 7 in order. The first failing write stops the sequence.
                            if (response is BACErrorRequestTooLong &&
                                (anApdu as BACWritePropertyRequest).m_propertyID == BACstac_Property_ID.BACprop_Weekly_Schedule)
                            {
                                List<BACWritePropertyRequest> dayRequests = new List<BACWritePropertyRequest>();
                                // Clear the length.
                                dayRequests.Add(new BACWritePropertyRequest(row.ServiceID, row.DeviceID,
                                    BACstac_Object_Type.BACOT_Schedule, row.ObjectID,
                                    BACstac_Property_ID.BACprop_Weekly_Schedule, 0, BACstac_Data_Type.BACdt_Unsigned,
                                    weeklySchedule.Length, 8));

                                uint j = 1;
                                foreach (BACnetDailySchedule daySchedule in weeklySchedule)
                                {
                                    dayRequests.Add(new BACWritePropertyRequest(row.ServiceID, row.DeviceID,
                                        BACstac_Object_Type.BACOT_Schedule, row.ObjectID,
                                        BACstac_Property_ID.BACprop_Weekly_Schedule, j, BACstac_Data_Type.BACdt_ARRAY_OF_TV, daySchedule));
                                    ++j;
                                }

                                foreach (BACWritePropertyRequest request in dayRequests)
                                {
                                    response = client.ExecuteSynchronousRequest(request, 60000);
                                    if (!(response is BACWritePropertyResponse))
                                    {
                                        statusMessage = statusMessage + statusMessagePrefix + response.ToString() +
                                                    Environment.NewLine;
                                        bResult = false;
                                        break;
                                    }
                                }

                                continue;
                            }
                            else if (response is BACErrorRequestTooLong &&
                                (anApdu as BACWritePropertyRequest).m_propertyID == BACstac_Property_ID.BACprop_Exception_Schedule)
                            {
                                // Uses the same element-by-element retry for the exception
                                // schedule: index 0 takes the event count, then each event goes to
                                // indices 1 to n.
                                List<BACWritePropertyRequest> dayRequests = new List<BACWritePropertyRequest>();
                                // Clear the length.
                                dayRequests.Add(new BACWritePropertyRequest(row.ServiceID, row.DeviceID,
                                    BACstac_Object_Type.BACOT_Schedule, row.ObjectID,
                                    BACstac_Property_ID.BACprop_Exception_Schedule, 0, BACstac_Data_Type.BACdt_Unsigned,
                                    specialEvents.Count, 8));

                                uint j = 1;
                                foreach (BACnetSpecialEvent specEvent in specialEvents)
                                {
                                    dayRequests.Add(new BACWritePropertyRequest(row.ServiceID, row.DeviceID,
                                        BACstac_Object_Type.BACOT_Schedule, row.ObjectID,
                                        BACstac_Property_ID.BACprop_Exception_Schedule, j, BACstac_Data_Type.BACdt_SpecialEvent, specEvent));
                                    ++j;
                                }

                                foreach (BACWritePropertyRequest request in dayRequests)
                                {
                                    response = client.ExecuteSynchronousRequest(request, 60000);
                                    if (!(response is BACWritePropertyResponse))
                                    {
                                        statusMessage = statusMessage + statusMessagePrefix + response.ToString();
                                        bResult = false;
                                        break;
                                    }
                                }

                                continue;
                            }
                            else if (!(response is BACWritePropertyResponse))
                            {
                                // Other failures are recorded, and the remaining single writes
                                // still go out.
                                statusMessage = statusMessage + statusMessagePrefix + response.ToString() +
                                                    Environment.NewLine;
                                bResult = false;
                                continue;
                            }

                            // Each successful single write appends its response text.
                            statusMessage = statusMessage + statusMessagePrefix +
                                            response.ToString() + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text is appended to any messages already gathered, after a line
                // break if there are some.
                statusMessage = statusMessage + (statusMessage.Length == 0 ? "" : Environment.NewLine) + e.ToString() + Environment.NewLine;
                bResult = false;
            }
            finally
            {
                foreach (KeyValuePair<int, ServiceClient> item in serviceClients)
                {
                    item.Value.Disconnect();
                }
                serviceClients.Clear();
            }
        }

        // Writes the protected variables of this web service component to the 
        //  schedule service.  The targetServiceID, device/objectID and 
        //  priority properties of this web service component are used.  
        public bool WriteKMDWeeklySchedule(int userID, int scheduleID, List<SchedulerTordavexWeeklyAppointment> tordavexAppointments,
            out string statusMessage)
        {
            statusMessage = String.Empty;

            Boolean retVal = true;
            

            try
            {
                string userName = "Anonymous";
                if (!getUserName(userID, out userName, out statusMessage))
                {
                    return false;
                }

                // Nine day slots: Monday to Sunday in 0 to 6, then OR1 and OR2 in 7 and 8, the
                // same order GetKMDWeeklySchedule reads them.
                KMDDayOfWeek[] kmdWeekDays = new KMDDayOfWeek[9];
                List<SchedulerTordavexWeeklyAppointment> day = new List<SchedulerTordavexWeeklyAppointment>();

                // Each day's appointments are picked by exact day-name match, sorted by start
                // time, and cut to at most four slots by GetTimeSlots. Appointments with any other
                // day name are not written.
                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x){ return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.MONDAY);});
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[0] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.MON, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.TUESDAY); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[1] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.TUE, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.WEDNESDAY); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[2] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.WED, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.THURSDAY); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[3] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.THU, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.FRIDAY); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[4] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.FRI, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.SATURDAY); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[5] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.SAT, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.SUNDAY); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[6] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.SUN, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.OR1); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[7] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.OR_1, GetTimeSlots(day));

                day = tordavexAppointments.FindAll(delegate(SchedulerTordavexWeeklyAppointment x) { return x.StartDayOfWeek.Equals(TORDAVEXWeeklySchedulerHelper.OR2); });
                day.Sort(SchedulerTordavexWeeklyAppointment.StartTimeComparison);
                kmdWeekDays[8] = new KMDDayOfWeek((int)TORDAVEXWeeklySchedulerHelper.Days.OR_2, GetTimeSlots(day));

                // Get the info from the database about the master schedule object for this web scheduler.            
                WebScheduleDataSet.ScheduleObjectPlusDataTable schedTable = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                // Every row returned here is written, each through the client of its parent
                // service.
                DAL.getScheduleObjectPlus(scheduleID, schedTable);

                // With no rows, nothing is written and the method still returns true with an empty
                // message.
                if (schedTable.Rows.Count > 0)
                {
                    // We found what we were looking for
                    int currentServiceID = 0;
                    string separator = String.Empty;
                    string statusMessagePrefix = String.Empty;
                    SynchronousServiceClient client = null;

                    foreach (WebScheduleDataSet.ScheduleObjectPlusRow schedRow in schedTable.Rows)
                    {
                        statusMessagePrefix = separator +
                                            schedRow.ParentServiceID.ToString() + "." +
                                            schedRow.ServiceID.ToString() + "." +
                                            schedRow.DeviceID.ToString() + "." +
                                            schedRow.ObjectID.ToString() + @" - ";
                        separator = Environment.NewLine;

                        // Get all the info about the server that we need
                        TotalControlDBStructure.ServiceRow serviceRow = null;

                        // A new client is made only when the parent service id changes from the
                        // previous successful row. A failed lookup skips the row, and the next row
                        // with that id tries again.
                        if (schedRow.ParentServiceID != currentServiceID)
                        {
                            // if so, get the service information
                            if (!DAL.GetServiceById(schedRow.ParentServiceID, out serviceRow) || serviceRow == null)
                            {
                                statusMessage = statusMessage + statusMessagePrefix +
                                    "Failed to retrieve service information from the database";
                                retVal = false;
                                continue;
                            }

                            // if so, open a KMCsynchronous client of that service
                            client = new SynchronousServiceClient(serviceRow.ServiceID, serviceRow.IPAddress, serviceRow.Port, userName);

                            currentServiceID = schedRow.ParentServiceID;
                        }


                        KMDObjectID schedObjId = new KMDObjectID(KMDObjectType.KMD_SCHEDULE, schedRow.ObjectID);
                        // The parent service id addresses the service, and the row's ServiceID
                        // goes in the network position, as GetKMDScheduleParams maps them. The
                        // whole nine-day array goes out as one property.
                        KMDRequestWriteProperty writeProperty = new KMDRequestWriteProperty(schedRow.ParentServiceID, 
                            schedRow.ServiceID, new KMDDeviceID(schedRow.DeviceID), schedObjId, KMDPropertyID.KMD_WEEKLY_SCHED, 
                            kmdWeekDays, KMDDataType.KMD_WEEKLY_SCHED);

                        Response response = client.ExecuteSynchronousRequest(writeProperty, 60000);
                        // Success and failure both append the response text, and only failure
                        // turns the result false. Messages get no trailing line break; the next
                        // row's prefix starts with one.
                        if (response is KMDResponseWriteProperty)
                        {
                            statusMessage = statusMessage + statusMessagePrefix +
                                   response.ToString();
                        }
                        else
                        {
                            statusMessage = statusMessage + statusMessagePrefix +
                                response.ToString();
                            retVal = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception replaces every message gathered so far with its own message.
                statusMessage = e.Message;
                return false;
            }
            return retVal;
        }

        /// <summary>
        /// Replaces all stored process rows of a schedule with rows built from the appointments,
        /// then tells the protocol gateway service which process ids are new and which were
        /// removed. The order matters: old ids are read before the delete and new ids after the
        /// insert, so both lists can go in one update request. Every failing step is turned into an
        /// exception and reported with the schedule name. If inserting fails after a successful
        /// delete, false is returned without restoring the old rows.
        /// </summary>
        public bool WriteExceptionSchedulesPc(String userName, int scheduleID, String scheduleName, Boolean enabled, String logicString,
                                              int protocolType, string m_scheduleDataTypeString,
                                              List<SchedulerTordavexExceptionAppointment> dtoAppointments,
                                              out string statusMessage)
        {

            bool statusFlag = true;

            statusMessage = "";
            try
            {
 
                int dataType;

                // The schedule's type name becomes the integer stored in every process row; an
                // unknown protocol or name stops the method here.
                statusFlag = ConvertStringToDataType(protocolType, m_scheduleDataTypeString, out dataType, out statusMessage);
                if (!statusFlag)
                {
                    throw new Exception(statusMessage);
                }

                List<IntegrationProcessesRow> processRows = new List<IntegrationProcessesRow>();
                foreach (SchedulerTordavexExceptionAppointment appointment in dtoAppointments)
                {
                    // Each appointment becomes an AppointmentInfo ending at start plus span, with
                    // the value as its subject; ToPgsProcesses appends that subject after '='.
                    AppointmentInfo appointInfo = new AppointmentInfo(appointment.Value, appointment.StartTime,
                        appointment.StartTime.Add(appointment.TimeSpan), "", null);
                    // Each appointment produces two rows, a begin row and an end row.
                    List<IntegrationProcessesRow> temp = ScheduleGlobals.ToPgsProcesses(scheduleName, logicString, protocolType, dataType, (int)scheduleID, appointInfo);
                    processRows.AddRange(temp);
                }

                // For back-to-back appointments, the end row that coincides with the next begin is
                // dropped, so the value switches directly.
                statusFlag = MassageAdjacentRows(ref processRows, out statusMessage);
                if (!statusFlag)
                {
                    throw new Exception(statusMessage);
                }

                List<int> processIDs = new List<int>();
                // These are the ids of the rows about to be deleted; they are sent later as the
                // removed list.
                statusFlag = GetProcessIDs(scheduleID, out processIDs, out statusMessage);
                if (!statusFlag)
                {
                    throw new Exception(statusMessage);
                }

                statusFlag = DeleteExistingProcessRows(scheduleID, out statusMessage);
                if (!statusFlag)
                {
                    throw new Exception(statusMessage);
                }

                statusFlag = WriteProcessRows(processRows, out statusMessage);
                if (!statusFlag)
                {
                    throw new Exception(statusMessage);
                }

                List<int> updateIDs = new List<int>();
                // These ids are read after the insert and sent as the updated list.
                statusFlag = GetProcessIDs(scheduleID, out updateIDs, out statusMessage);
                if (!statusFlag)
                {
                    throw new Exception(statusMessage);
                }

                // The gateway's reply decides the final result; the rows are already stored either
                // way.
                statusFlag = SendIntegrationUpdateRequest(userName, updateIDs, processIDs, out statusMessage);
                return statusFlag;
            }
            catch (Exception e)
            {
                statusMessage = "Failed to write at least one process for " + scheduleName + ". This schedule item has not been created. Further details: " + e.Message;
                return false;
            }

        }
        /// <summary>
        /// Converts a value string from the scheduler into the boxed object stored for the given
        /// BACnet type: bool, uint, int, double, string or BACDate. When baseIndex is positive, any
        /// string that parses as an unsigned number is first raised by one, whatever the data type.
        /// So "0" becomes "1", while "abc" or "-1" pass unchanged. NULL and every unlisted type
        /// yield a boxed zero uint and succeed.
        /// </summary>
        protected static bool parseDataValue(string valueString, int baseIndex, BACstac_Data_Type dataType, out object dataValue, out string errorMessage)
        {
            dataValue = null;
            errorMessage = "";

            if (baseIndex > 0)
            {
                uint unsignedValue = 0;
                if (uint.TryParse(valueString, out unsignedValue))
                {
                    unsignedValue++;
                    valueString = unsignedValue.ToString();
                }
            }

            switch (dataType)
            {
                case BACstac_Data_Type.BACdt_Boolean:
                    {
                        bool newValue = false;
                        // bool.TryParse accepts only the words True and False, in any letter case,
                        // so "0" or "1" fail here.
                        if (!bool.TryParse(valueString, out newValue))
                        {
                            errorMessage = "'" + valueString + "' could not be parsed into a valid boolean value";
                            return false;
                        }
                        dataValue = newValue;
                    }
                    break;

                case BACstac_Data_Type.BACdt_Enumerated:
                case BACstac_Data_Type.BACdt_Unsigned:
                    uint unsignedValue = 0;
                    // Enumerated and Unsigned share uint parsing, so negative or fractional text
                    // fails.
                    if (!uint.TryParse(valueString, out unsignedValue))
                    {
                        errorMessage = "'" + valueString + "' could not be parsed into a valid unsigned value";
                        return false;
                    }
                    dataValue = unsignedValue;
                    break;

                case BACstac_Data_Type.BACdt_Signed:
                    int intValue = 0;
                    if (!int.TryParse(valueString, out intValue))
                    {
                        errorMessage = "'" + valueString + "' could not be parsed into a valid signed value";
                        return false;
                    }
                    dataValue = intValue;
                    break;

                case BACstac_Data_Type.BACdt_Real:
                case BACstac_Data_Type.BACdt_Double:
                    double doubleValue = 0;
                    // Real is stored as a double too. double.TryParse follows the current culture,
                    // so the decimal separator it expects depends on the server's culture
                    // settings.
                    if (!double.TryParse(valueString, out doubleValue))
                    {
                        errorMessage = "'" + valueString + "' could not be parsed into a valid float value";
                        return false;
                    }
                    dataValue = doubleValue;
                    break;

                case BACstac_Data_Type.BACdt_Character_String:
                case BACstac_Data_Type.BACdt_Character_String_DBCS:
                case BACstac_Data_Type.BACdt_Character_String_JIS:
                case BACstac_Data_Type.BACdt_Character_String_UCS4:
                case BACstac_Data_Type.BACdt_Character_String_UCS2:
                case BACstac_Data_Type.BACdt_Character_String_ISO8859_1:
                case BACstac_Data_Type.BACdt_Character_String_Unknown:
                    dataValue = valueString;
                    break;

                case BACstac_Data_Type.BACdt_Date:
                    try
                    {
                        // A BACDate.Parse failure becomes a false return with the exception text.
                        dataValue = BACDate.Parse(valueString);
                    }
                    catch (Exception e)
                    {
                        errorMessage = e.ToString();
                        return false;
                    }
                    break;

                case BACstac_Data_Type.BACdt_NULL:
                    // NULL gives a boxed zero uint and counts as success, the same as the default
                    // case below.
                    dataValue = (uint)0;
                    break;

                default:
                    dataValue = (uint)0;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Writes the property entries into the device's configuration file when the device
        /// qualifies, and sends a file update request when the write reports a created object.
        /// Vendor id, maximum APDU length, model, firmware and segmentation come from
        /// TCWebService.GetRequiredWriteFileParams, whose out values replace the initial ones.
        /// Exceptions become a false return with the exception text.
        /// </summary>
        protected bool writePropertiesToConfigurationFile(string userName, ServiceClient serviceClient, uint deviceInstance,
                                                        BACstac_Object_Type objectType, uint objectInstance,
                                                        Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues,
                                                        out string statusMessage)
        {
            statusMessage = "";
            try
            {
                // Find the Maximum APDU Length supported by the server and vendor identifier and firmware revision of target device.
                uint maxApduLength = 480;
                uint vendorID = 28;
                string model = "";
                string firmwareRevision = "";
                BACstac_Segmentation segmentation = BACstac_Segmentation.SEGMENTATION_NONE;

                // Fetches the target device's parameters; if that fails, the method returns false
                // with a message.
                if (TCWebService.GetRequiredWriteFileParams(serviceClient, serviceClient.ServiceID, deviceInstance, userName, out vendorID, 
                                out maxApduLength, out model, out firmwareRevision, out segmentation))
                {
                    if (BACnetDeviceKnowledgeBase.SupportsConfigurationFiles(vendorID, model, firmwareRevision))
                    {
                        bool objectCreated = false;
                        // Segmentation is passed as none, whatever value was read above. result
                        // and objectCreated both come back from the write.
                        bool result = NortaZo.TC.BACGlobals.ConfigurationFiles.KMCBACnetFiles.WriteProperties(serviceClient, deviceInstance, objectType, 
                            objectInstance, propertyValues, BACstac_Segmentation.SEGMENTATION_NONE,
                            maxApduLength, vendorID, model, firmwareRevision, null, true, 60000, ref objectCreated);
                        if (result)
                        {
                            statusMessage = "Write file succeeded";
                        }
                        else
                        {
                            statusMessage = "Write file failed";
                        }
                        if (objectCreated)
                        {
                            // When the write reported a created object, a file update request
                            // follows with a 10000 timeout. A reply other than the update response
                            // replaces the status text but leaves the return value unchanged.
                            Response response = serviceClient.ExecuteSynchronousRequest(new BACRequestFileUpdate(
                                                        serviceClient.ServiceID, deviceInstance, vendorID), 10000);
                            if (!(response is BACResponseFileUpdate))
                            {
                                statusMessage = response.ToString();
                            }
                        }
                        if (!result)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A device that does not support configuration files returns false with an
                        // empty message.
                        return false;
                    }
                }
                else
                {
                    statusMessage = "Failed to retrieve the device parameters required to write the file";
                    return false;
                }
            }
            catch (Exception e)
            {
                statusMessage = e.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the end rows that fall exactly at the next appointment's begin time, so
        /// back-to-back appointments switch value directly. It walks the list backwards,
        /// remembering the ExecuteDateTime of the nearest later begin row, and drops an end row
        /// with that same time. Example: [B 08:00, E 12:00, B 12:00, E 17:00] loses E 12:00.
        /// Removing while walking backwards keeps the earlier indices valid. A row of any other
        /// type throws and returns false.
        /// </summary>
        private static bool MassageAdjacentRows(ref List<IntegrationProcessesRow> processRows, out string statusMessage)
        {
            bool retVal = false;

            statusMessage = "";
            try
            {
                DateTime startTime = DateTime.MaxValue;
                DateTime endTime = startTime;
                for (int i = processRows.Count - 1; i >= 0; i--)
                {
                    IntegrationProcessesRow processRow = processRows[i];
                    if (processRow.ScheduleItemType == (int)ScheduleProcessType.BeginSchedule)
                    {
                        endTime = processRow.ExecuteDateTime;
                    }
                    else if (processRow.ScheduleItemType == (int)ScheduleProcessType.EndSchedule)
                    {
                        if (endTime == processRow.ExecuteDateTime)
                        {
                            processRows.Remove(processRow);
                        }
                    }
                    else
                    {
                        throw new Exception("Schedule item of unknown type.");
                    }
                }

                retVal = true;
                return retVal;
            }
            catch (Exception e)
            {
                statusMessage = "Failed to modify process rows for adjacent appointments. Further details: " + e.Message;
                return false;
            }
        }
      
        /// <summary>
        /// Turns the stored data type name into the integer written into process rows. For BACnet
        /// it is the BACstac_Data_Type value. For the other protocol, the Enumerated name becomes
        /// the fixed 144 and any other name is parsed as a KMDDataType. Enum.Parse ignores case and
        /// throws on an unknown name, and WriteExceptionSchedulesPc's catch reports that.
        /// </summary>
        private static bool ConvertStringToDataType(int theProtocolType, string m_scheduleDataTypeString, out int dataType, out string statusMessage)
        {
            bool retVal = false;

            statusMessage = "";
            dataType = -1;

            TORDAVEXProtocolType protocol = (TORDAVEXProtocolType)theProtocolType;
            if (protocol == TORDAVEXProtocolType.PG_BACNET)
            {
                BACstac_Data_Type dt = (BACstac_Data_Type)Enum.Parse(typeof(BACstac_Data_Type), m_scheduleDataTypeString, true);
                dataType = (int)dt;
                retVal = true;
            }
            else if (protocol == TORDAVEXProtocolType.PG_OT)
            {
                // Temporary temporary temp solution.  OT has a diff representation then bacnet.  This has to be changed with a full refactor with PG/PDS.
                // PG reads the enumeration with + 1  on the actual object as the BACnet enumeration.
                //  The CS then takes this and reads the metadata with + 1 again.
                if (m_scheduleDataTypeString == BACstac_Data_Type.BACdt_Enumerated.ToString())
                {
                    dataType = 144;
                    retVal = true;
                }
                else
                {
                    KMDDataType dt = (KMDDataType)Enum.Parse(typeof(KMDDataType), m_scheduleDataTypeString, true);
                    dataType = (int)dt;
                    retVal = true;
                }
            }
            else
            {
                statusMessage = "Unable to find data type due to unknown protocol type";
                retVal = false;
            }

            return retVal;
        }
        /// <summary>
        /// Collects the process id of every stored process row for the schedule.
        /// WriteExceptionSchedulesPc calls it once before the delete and once after the insert.
        /// </summary>
        private bool GetProcessIDs(int scheduleID, out List<int> processIDs, out string statusMessage)
        {
            bool retVal = false;

            processIDs = new List<int>();
            statusMessage = "";
            try
            {
                ScheduleProcessPcBasedDataTable scheduleProcessTable;
                DAL.ReadScheduleProcessByScheduleID(scheduleID, out scheduleProcessTable);

                foreach (ScheduleProcessPcBasedRow row in scheduleProcessTable)
                {
                    processIDs.Add(row.ProcessID);
                }

                retVal = true;
                return retVal;
            }
            catch (Exception e)
            {
                statusMessage = "Failed to get process IDs. Further details: " + e.Message;
                return false;
            }
        }
        /// <summary>
        /// Sends one request to the protocol gateway service listing the updated and deleted
        /// process ids. Any reply other than the matching response returns false with the reply's
        /// text. A missing gateway service throws in GetPgsSyncClient and becomes the failure
        /// message here.
        /// </summary>
        private bool SendIntegrationUpdateRequest(string userName, List<int> updatedIDs, List<int> deletedIDs, out string statusMessage)
        {
            bool retVal = false;

            statusMessage = "";

            try
            {
                SynchronousServiceClient pgsClient = GetPgsSyncClient(userName);

                Response response = pgsClient.ExecuteSynchronousRequest(new IntegrationRequestProcessesUpdateRemove(pgsClient.ServiceID, updatedIDs, deletedIDs),
                    60000);
                bool pdsResponse = response is IntegrationResponseProcessesUpdateRemove;
                if (!pdsResponse)
                {
                    statusMessage = statusMessage + response.ToString();
                }
                else
                {
                    retVal = true;
                }

                return retVal;
            }
            catch (Exception e)
            {
                statusMessage = "Failed to send update request to Protocol Gateway Service. New Schedules may not take effect. Further details: " + e.Message;
                return false;
            }
        }
        /// <summary>
        /// Builds a client for the first protocol gateway service row in the database, and throws
        /// when there is none. The catch rethrows unchanged, so every error reaches the caller.
        /// </summary>
        private SynchronousServiceClient GetPgsSyncClient(string userName)
        {
            try
            {
                SynchronousServiceClient pgsClient;
                
                TotalControlDBStructure.ServiceDataTable serviceTable;
                DAL.GetServicesByType(TORDAVEXServiceType.PROTOCOL_GATEWAY_SERVICE, out serviceTable);

                if (serviceTable.Rows.Count > 0)
                {
                    TotalControlDBStructure.ServiceRow serviceRow = serviceTable[0];
                    pgsClient = new SynchronousServiceClient(serviceRow.ServiceID, serviceRow.IPAddress,
                                                                          serviceRow.Port, userName);
                    return pgsClient;
                }
                else
                {
                    throw new Exception("Protocol Gateway Service not found in site database");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Values stored in ScheduleItemType of process rows. AppointmentsToProcessRows starts
        /// appointments only at BeginSchedule rows, and MassageAdjacentRows rejects any value other
        /// than BeginSchedule and EndSchedule.
        /// </summary>
        public enum ScheduleProcessType
        {
            Unknown = -1,
            BeginSchedule = 0,
            EndSchedule = 1,
        }

        /// <summary>
        /// Builds two detached process rows for one appointment: a begin row executing at the start
        /// and an end row executing at the end. Both rows share a name wrapped in '#' and a logic
        /// string of the form logic=value. They also share a validity window from one day before
        /// the start to one day after it, and fixed values for retry count, alarm, period,
        /// PeriodType 7 and ProcessType 2. The table that creates them is not kept;
        /// WriteProcessRows inserts the rows through the data layer.
        /// </summary>
        private static List<IntegrationProcessesRow> ToPgsProcesses(string scheduleName, string logicString, int protocolType,
                                                                    int dataType, int scheduleID, AppointmentInfo dtoAppointment)
        {
            bool enabled = true;
            int retryCount = 2;
            bool triggerAlarm = true;
            long period = 0;

            List<IntegrationProcessesRow> processes = new List<IntegrationProcessesRow>();

            try
            {
                IntegrationProcessesDataTable newTable = new IntegrationProcessesDataTable();

                // The validity window is set relative to the start: one day before it to one day
                // after it.
                DateTime myStartDate = dtoAppointment.Start.AddDays(-1);
                DateTime myEndDate = dtoAppointment.Start.AddDays(1);
                DateTime appBegin = dtoAppointment.Start;
                DateTime appEnd = dtoAppointment.End;
                // The value goes after '=' in the logic string, where AppointmentsToProcessRows
                // later finds it as the last part.
                string myLogicString = string.Format("{0}={1}", logicString, dtoAppointment.Subject);

                IntegrationProcessesRow beginSchedule = newTable.NewIntegrationProcessesRow();
                beginSchedule.Name = "#" + scheduleName + "#";
                beginSchedule.Enabled = enabled;
                beginSchedule.StartDate = myStartDate;
                beginSchedule.EndDate = myEndDate;
                beginSchedule.ExecuteDateTime = appBegin;
                beginSchedule.RetryCountInput = retryCount;
                beginSchedule.RetryCountOutput = retryCount;
                beginSchedule.TriggerAlarm = triggerAlarm;
                beginSchedule.LogicString = myLogicString;
                beginSchedule.Period = period;
                beginSchedule.PeriodType = 7;
                beginSchedule.ProcessType = 2;
                beginSchedule.ScheduleItemType = (int)ScheduleProcessType.BeginSchedule;
                beginSchedule.ProtocolType = protocolType;
                beginSchedule.DataType = dataType;
                beginSchedule.ScheduleID = scheduleID;
                processes.Add(beginSchedule);

                IntegrationProcessesRow endSchedule = newTable.NewIntegrationProcessesRow();
                endSchedule.Name = "#" + scheduleName + "#";
                endSchedule.Enabled = enabled;
                endSchedule.StartDate = myStartDate;
                endSchedule.EndDate = myEndDate;
                endSchedule.ExecuteDateTime = appEnd;
                endSchedule.RetryCountInput = retryCount;
                endSchedule.RetryCountOutput = retryCount;
                endSchedule.TriggerAlarm = triggerAlarm;
                endSchedule.LogicString = myLogicString;
                endSchedule.Period = period;
                endSchedule.PeriodType = 7;
                endSchedule.ProcessType = 2;
                endSchedule.ScheduleItemType = (int)ScheduleProcessType.EndSchedule;
                endSchedule.ProtocolType = protocolType;
                endSchedule.DataType = dataType;
                endSchedule.ScheduleID = scheduleID;
                processes.Add(endSchedule);

                return processes;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Deletes every stored process row of the schedule through the data layer. A false
        /// result's error text is thrown and caught again so that it is wrapped in the failure
        /// message.
        /// </summary>
        private bool DeleteExistingProcessRows(int scheduleID, out string statusMessage)
        {
            bool retVal = true;

            statusMessage = "";

            try
            {
                string error = "";
                retVal = DAL.IntegrationDeleteExistingProcessRows(scheduleID, ref error);
                if (!retVal)
                {
                    throw new Exception(error);
                }
                return retVal;
            }
            catch (Exception e)
            {
                statusMessage = "Failed to write process. Further Details: " + e.Message;
                return false;
            }
        }
        /// <summary>
        /// Inserts the rows one by one and stops at the first failure without trying the later
        /// rows; the error text is wrapped in the failure message.
        /// </summary>
        private bool WriteProcessRows(List<IntegrationProcessesRow> processRows, out string statusMessage)
        {
            bool retVal = true;

            statusMessage = "";

            try
            {
                string error = "";
                foreach (IntegrationProcessesRow row in processRows)
                {
                    retVal = DAL.IntegrationInsertProcessRow_Scheduler(row, ref error);
                    if (!retVal)
                    {
                        throw new Exception(error);
                    }
                }

                return retVal;
            }
            catch (Exception e)
            {
                statusMessage = "Failed to write process. Further Details: " + e.Message;
                return false;
            }
        }

        // Writes the protected variables of this web service component to the 
        //  schedule service.  The targetServiceID, device/objectID and 
        //  priority properties of this web service component are used.  
        public bool WriteKMDAnnualSchedule(int userID, int scheduleID, DateTime[] selectedDates, out string statusMessage)
        {
            statusMessage = String.Empty;

            bool retVal = true;
            

            try
            {
                String userName = "Anonymous";
                if (!getUserName(userID, out userName, out statusMessage))
                {
                    return false;
                }

                // Get the info from the database about the master schedule object for this web scheduler.            
                WebScheduleDataSet.ScheduleObjectPlusDataTable schedTable = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                // Every schedule object row of this web schedule is written with the same dates,
                // each through the client of its parent service.
                DAL.getScheduleObjectPlus(scheduleID, schedTable);

                if (schedTable.Rows.Count > 0)
                {
                    // We found what we were looking for
                    int currentServiceID = 0;
                    string separator = String.Empty;
                    string statusMessagePrefix = String.Empty;
                    SynchronousServiceClient client = null;

                    foreach (WebScheduleDataSet.ScheduleObjectPlusRow schedRow in schedTable.Rows)
                    {
                        statusMessagePrefix = separator +
                                            schedRow.ParentServiceID.ToString() + "." +
                                            schedRow.ServiceID.ToString() + "." +
                                            schedRow.DeviceID.ToString() + "." +
                                            schedRow.ObjectID.ToString() + @" - ";
                        separator = Environment.NewLine;

                        // Get all the info about the server that we need
                        TotalControlDBStructure.ServiceRow serviceRow = null;

                        // A new client is made only when the parent service id changes from the
                        // previous successful row. A failed lookup skips the row, and the next row
                        // with that id tries again.
                        if (schedRow.ParentServiceID != currentServiceID)
                        {
                            // if so, get the service information
                            if (!DAL.GetServiceById(schedRow.ParentServiceID, out serviceRow) || serviceRow == null)
                            {
                                statusMessage = statusMessage + statusMessagePrefix +
                                    "Failed to retrieve service information from the database";
                                retVal = false;
                                continue;
                            }

                            // if so, open a KMCsynchronous client of that service
                            client = new SynchronousServiceClient(serviceRow.ServiceID, serviceRow.IPAddress, serviceRow.Port, userName);

                            currentServiceID = schedRow.ParentServiceID;
                        }


                        KMDObjectID schedObjId = new KMDObjectID(KMDObjectType.KMD_ANNUAL_SCHEDULE, schedRow.ObjectID);
                        // The parent service id addresses the service and the row's ServiceID
                        // takes the network position, as in the weekly write. The whole DateTime
                        // array goes out as one property.
                        KMDRequestWriteProperty writeProperty = new KMDRequestWriteProperty(schedRow.ParentServiceID, schedRow.ServiceID,
                            new KMDDeviceID(schedRow.DeviceID), schedObjId, KMDPropertyID.KMD_SELECTED_DATES, 
                            selectedDates, KMDDataType.KMD_DATATYPE_DATES);

                        Response response = client.ExecuteSynchronousRequest(writeProperty, 60000);
                        if (response is KMDResponseWriteProperty)
                        {
                            statusMessage = statusMessage + statusMessagePrefix +
                                   response.ToString();
                        }
                        else
                        {
                            statusMessage = statusMessage + statusMessagePrefix +
                                response.ToString();
                            retVal = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                statusMessage = e.Message;
                return false;
            }
            return retVal;
        }
        /// <summary>
        /// Turns one day's sorted appointments into at most four numbered KMD slots. Each start is
        /// set on today's date with seconds dropped, and each end is that start plus the
        /// appointment's span. The loop stops once the fourth slot is added, so five appointments
        /// give slots 1 to 4 and the fifth is not written.
        /// </summary>
        private static List<KMDSchedTime> GetTimeSlots(List<SchedulerTordavexWeeklyAppointment> dayList)
        {
            int maxTimeSlots = 4;  // The current ASP has 4 time slots per day
            int count = 1;
            List<KMDSchedTime> daySchedule = new List<KMDSchedTime>(maxTimeSlots);
            
            foreach (SchedulerTordavexWeeklyAppointment ap in dayList)
            {
                // Only the hour and minute reach the device. Example: a start of 18:30:45 with a
                // 2-hour span becomes 18:30 to 20:30.
                DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                    ap.StartTime.Hour, ap.StartTime.Minute, 0);
                daySchedule.Add(new KMDSchedTime(count++, date, date.Add(ap.TimeSpan)));
                
                // The list's capacity stays at its initial 4 until a fifth item would be added, so
                // this test stops the loop right after the fourth slot.
                if (count > daySchedule.Capacity)
                {
                    count = 1;
                    break;
                }
            }
            
            return daySchedule;
        }
        /// <summary>
        /// Reads the master schedule row and maps its ParentServiceID to serviceID and its
        /// ServiceID to networkID, passing DeviceID and ObjectID through unchanged. With no row it
        /// returns false with an empty message, which both KMD read methods replace with their own
        /// text.
        /// </summary>
        protected bool GetKMDScheduleParams(int scheduleID, out int serviceID, out int networkID, out uint deviceID, out uint objectID, out string errorMessage)
        {
            serviceID = 0;
            networkID = 0;
            deviceID = 0;
            objectID = 0;
            errorMessage = "";

            try
            {
                WebScheduleDataSet.ScheduleObjectPlusDataTable tcharObjects = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                DAL.getMasterSchedulePlus(scheduleID, tcharObjects);
                if(tcharObjects.Rows.Count >0)
                {
                    WebScheduleDataSet.ScheduleObjectPlusRow scheduleRow = (WebScheduleDataSet.ScheduleObjectPlusRow)tcharObjects.Rows[0];
                    serviceID = scheduleRow.ParentServiceID;
                    networkID = scheduleRow.ServiceID;
                    deviceID = scheduleRow.DeviceID;
                    objectID = scheduleRow.ObjectID;
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }
        
        /// <summary>
        /// Tests a date against a BACnet week-and-day pattern. It matches only when the weekday,
        /// the week of the month and the month all match, each allowing its wildcard.
        /// </summary>
        public bool IsDateInRange(DateTime testDate, BACnetWeekNDay bacnetWeekNDay)
        {
            bool retVal = false;

            if (IsDayMatch(testDate, bacnetWeekNDay) && IsWeekMatch(testDate, bacnetWeekNDay) 
                && IsMonthMatch(testDate, bacnetWeekNDay))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Maps the BACnet weekday onto .NET DayOfWeek. Sunday is set explicitly, and Any takes the
        /// date's own day, so it always matches. The other days are cast directly, which lines up
        /// with .NET's Monday = 1 to Saturday = 6, given the Monday = 1 numbering this class uses
        /// for BACnet weekdays.
        /// </summary>
        private bool IsDayMatch(DateTime testDate, BACnetWeekNDay bacnetWeekNDay)
        {
            bool retVal = false;

            DayOfWeek dayOfWeek;

            if (bacnetWeekNDay.dayOfWeek == BACstac_Day_Of_Week.BACDayOfWeek_Sunday)
            {
                dayOfWeek = DayOfWeek.Sunday;
            }
            else if (bacnetWeekNDay.dayOfWeek == BACstac_Day_Of_Week.BACDayOfWeek_Any)
            {
                dayOfWeek = testDate.DayOfWeek;
            }
            else
            {
                dayOfWeek = (DayOfWeek)bacnetWeekNDay.dayOfWeek;
            }

            // Now check to see if the dayOfWeek in the Schedule matches the day of the week 
            //  of the event we are trying to schedule
            if (dayOfWeek == testDate.DayOfWeek)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Counts the week of the month in fixed blocks of days: 1-7 is week 1, 8-14 week 2, 15-21
        /// week 3, 22-28 week 4 and 29-31 week 5. Last matches the month's final seven days.
        /// Example: 25 March is in week 4, and since March has 31 days it also matches Last (25
        /// &gt;= 31 - 6).
        /// </summary>
        private bool IsWeekMatch(DateTime testDate, BACnetWeekNDay bacnetWeekNDay)
        {
            bool retVal = false;

            if (bacnetWeekNDay.weekOfMonth == BACstac_Week_Of_Month.BACWom_Any)
            {
                retVal = true;
            }
            else if (bacnetWeekNDay.weekOfMonth == BACstac_Week_Of_Month.BACWom_Last)
            {
                // Example: in a 30-day month, Last covers days 24 to 30.
                int LastDayOfMonth = System.DateTime.DaysInMonth(testDate.Year, testDate.Month);

                if (testDate.Day >= (LastDayOfMonth - 6))
                {
                    retVal = true;
                }
            }
            else
            {
                BACstac_Week_Of_Month calcWeekOfMonth = BACstac_Week_Of_Month.BACWom_1;
                if (testDate.Day >= 1 && testDate.Day <= 7)
                {
                    calcWeekOfMonth = BACstac_Week_Of_Month.BACWom_1;
                }
                else if (testDate.Day >= 8 && testDate.Day <= 14)
                {
                    calcWeekOfMonth = BACstac_Week_Of_Month.BACWom_2;
                }
                else if (testDate.Day >= 15 && testDate.Day <= 21)
                {
                    calcWeekOfMonth = BACstac_Week_Of_Month.BACWom_3;
                }
                else if (testDate.Day >= 22 && testDate.Day <= 28)
                {
                    calcWeekOfMonth = BACstac_Week_Of_Month.BACWom_4;
                }
                else if (testDate.Day >= 29 && testDate.Day <= 31)
                {
                    calcWeekOfMonth = BACstac_Week_Of_Month.BACWom_5;
                }

                if (bacnetWeekNDay.weekOfMonth == calcWeekOfMonth)
                {
                    retVal = true;
                }
            }

            return retVal;

        }

        /// <summary>
        /// Any matches every month, and the even and odd month values match by parity of the month
        /// number. Otherwise the BACnet month's numeric value is compared with the date's month
        /// from 1 to 12.
        /// </summary>
        private bool IsMonthMatch(DateTime testDate, BACnetWeekNDay bacnetWeekNDay)
        {
            bool retVal = false;

            if (bacnetWeekNDay.month == BACstac_Month.BACMon_Any)
            {
                retVal = true;
            }
            else if (bacnetWeekNDay.month == BACstac_Month.BACMon_EvenMonths && testDate.Month % 2 == 0)
            {
                retVal = true;
            }
            else if (bacnetWeekNDay.month == BACstac_Month.BACMon_OddMonths && testDate.Month % 2 != 0)
            {
                retVal = true;
            }
            else if (testDate.Month == (int)bacnetWeekNDay.month)
            {
                retVal = true;
            }

            return retVal;

        }
    }
}
