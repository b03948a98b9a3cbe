/*
 * Keeps the page's weekly schedule list, m_weeklyScheduleItems, free of overlaps when an
 * appointment is added or edited, by cutting, splitting, trimming or deleting the existing items
 * around it. Each item is a start weekday name, a start time and a duration, so every comparison
 * first turns it into a weekday index (Sunday is 0) or a date placed in one fixed week. On edit,
 * the old appointment's entries are removed first. An exact match of start day and clock times
 * only takes the new value. Otherwise one pass splits at most one item that encloses the new span;
 * if none does, three passes trim item heads, trim item tails and drop items lying inside the
 * span. The new item is appended in both branches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using CCL.TC.Base;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Globals;
using CCL.TC.BACGlobals;
using Telerik.Web.UI;
using NortaZo.TC.BACnetSchedulePeriod;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {

        #region Threads

        #region SchedulerTordavexWeeklyAppointment

        /*
         * This function is used to check if a new schedule appointment overlaps with existing schedule, 
         * If yes, then it deletes the old overlapped apointments from the new appointment time period.
        */
        private void CheckForOverlap(ScheduleAppointmentWeekly oldAppointment, ScheduleAppointmentWeekly appointment, bool adding)
        {

            // When editing (adding is false), the entries of the previous version are removed
            // first so they don't count as overlaps below. They are found by start weekday name
            // plus the clock times of start and end; the calendar date of oldAppointment is not
            // compared.
            if (!adding)
            {
                SchedulerTordavexWeeklyAppointment removeApp = new SchedulerTordavexWeeklyAppointment();
                removeApp.StartDayOfWeek = oldAppointment.Start.DayOfWeek.ToString();
                removeApp.StartTime = oldAppointment.Start;
                // The duration is taken from the full start and end dates, so an appointment
                // running past midnight keeps its whole day count.
                removeApp.TimeSpan = oldAppointment.End.Subtract(oldAppointment.Start);
                removeApp.Value = oldAppointment.ScheduleValue;
                var removeEndTime = removeApp.StartTime.Add(removeApp.TimeSpan);
                var deleteOverlappingShed = m_weeklyScheduleItems.Where(c => c.StartTime.TimeOfDay == removeApp.StartTime.TimeOfDay && c.StartTime.Add(c.TimeSpan).TimeOfDay == removeEndTime.TimeOfDay
                    && c.StartDayOfWeek == removeApp.StartDayOfWeek).OrderBy(c => c.StartTime);

                foreach (var d in deleteOverlappingShed)
                    m_weeklyScheduleItems.Remove(d);

            }


            // newApp is the item appended at the end unless an exact match returns early. Its
            // StartDayOfWeek comes from the start date, and every later weekday comparison parses
            // this name back with Enum.Parse.
            SchedulerTordavexWeeklyAppointment newApp = new SchedulerTordavexWeeklyAppointment();
            newApp.StartDayOfWeek = appointment.Start.DayOfWeek.ToString();
            newApp.StartTime = appointment.Start;
            newApp.EndTime = appointment.End;
            newApp.linkId = appointment.LinkId;
            newApp.appmtType = appointment.appmtTyp;
            newApp.TimeSpan = appointment.End.Subtract(appointment.Start);
            newApp.Value = appointment.ScheduleValue;
            // dayOfWeeks collects every weekday the new appointment touches, from its start day
            // through the day of its end date. Example: Friday 22:00 to Sunday 02:00 gives Friday,
            // Saturday and Sunday, because the loop runs while the date stays at or before Sunday
            // 23:59:59. The later passes compare it with each item's days.
            List<DayOfWeek> dayOfWeeks = new List<DayOfWeek>();
            DateTime x = newApp.StartTime;
            DateTime y = new DateTime(newApp.EndTime.Year, newApp.EndTime.Month, newApp.EndTime.Day, 23, 59, 59);
            for (; x <= y; x = x.AddDays(1)) dayOfWeeks.Add(x.DayOfWeek);
            // newAppEndTime equals newApp.EndTime, since the span was taken as End minus Start;
            // the cases below use the two interchangeably.
            DateTime newAppEndTime = newApp.StartTime.Add(newApp.TimeSpan);
            // An item with the same start weekday and the same start and end clock times is
            // treated as the same slot. Its value is overwritten and the method returns without
            // adding newApp, so no second entry is created for that slot. Dates and the number of
            // days spanned are not compared.
            var sameSchedules = m_weeklyScheduleItems.Where(c => c.StartTime.TimeOfDay == newApp.StartTime.TimeOfDay && c.StartTime.Add(c.TimeSpan).TimeOfDay == newApp.EndTime.TimeOfDay
                && c.StartDayOfWeek == newApp.StartDayOfWeek).OrderBy(c => c.StartTime);
            bool isSame = false;
            foreach (var s in sameSchedules)
            {
                s.Value = newApp.Value;
                isSame = true;
            }

            if (isSame)
                return;


            bool change = false;
            // Removals and additions are gathered in these lists and applied after the loop, so
            // the collection isn't changed while it is enumerated. change records whether one of
            // the split cases below fired.
            List<SchedulerTordavexWeeklyAppointment> scheduleItemsToAdd = new List<SchedulerTordavexWeeklyAppointment>();
            List<SchedulerTordavexWeeklyAppointment> scheduleItemsToRemove = new List<SchedulerTordavexWeeklyAppointment>();
            foreach (SchedulerTordavexWeeklyAppointment item in m_weeklyScheduleItems)
            {
                // Weekdays are handled as DayOfWeek indexes, Sunday 0 to Saturday 6. An item
                // running from Saturday into Sunday or later therefore has an end index below its
                // start index, and the cases below rely on that to spot items that wrap past the
                // end of the week.
                int itemStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), item.StartDayOfWeek);
                int newAppStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), newApp.StartDayOfWeek);
                DateTime itemEnd = item.StartTime;
                // The empty loop moves the item's start date forward until its weekday matches the
                // stored name, then adds the span to find the weekday on which the item ends.
                // Example: a Friday 20:00 item lasting 2 days 10 hours ends on Monday, index 1.
                for (; itemEnd.DayOfWeek.ToString() != item.StartDayOfWeek; itemEnd = itemEnd.AddDays(1)) ;
                itemEnd = itemEnd.Add(item.TimeSpan);
                int itemEndDay = (int)itemEnd.DayOfWeek;
                int newAppEndDay = (int)newApp.EndTime.DayOfWeek;

                // Covers an item and a new appointment that both start and end on one shared
                // weekday. If the item strictly encloses the new span, the item keeps its head and
                // a new piece holds its tail. Example: item Monday 08:00-18:00 and new Monday
                // 10:00-12:00 leave the item at 08:00-10:00 and add a piece at 12:00-18:00.
                if (itemStartDay == itemEndDay && newAppStartDay == newAppEndDay && newAppStartDay == itemStartDay)
                {
                    if (item.StartTime.TimeOfDay < newApp.StartTime.TimeOfDay && item.StartTime.TimeOfDay < newAppEndTime.TimeOfDay && item.StartTime.Add(item.TimeSpan).TimeOfDay > newApp.StartTime.TimeOfDay && item.StartTime.Add(item.TimeSpan).TimeOfDay > newApp.EndTime.TimeOfDay)
                    {
                        SchedulerTordavexWeeklyAppointment addedItem = new SchedulerTordavexWeeklyAppointment();
                        addedItem.StartTime = newAppEndTime;
                        // The tail piece runs from the new end to the item's old end; a plain
                        // clock-time difference is enough because all three times lie on the same
                        // day.
                        addedItem.TimeSpan = item.StartTime.Add(item.TimeSpan).TimeOfDay - newAppEndTime.TimeOfDay;
                        addedItem.Value = item.Value;
                        addedItem.StartDayOfWeek = newApp.StartDayOfWeek;
                        scheduleItemsToAdd.Add(addedItem);
                        change = true;
                        // The item is shortened in place rather than listed for removal, so it
                        // stays in the collection holding only its head part.
                        item.TimeSpan = newApp.StartTime.TimeOfDay - item.StartTime.TimeOfDay;
                        // Each split case ends the loop, so at most one existing item is split per
                        // call and the later cases are not tried for other items.
                        break;
                    }
                }

                // Items whose end index is below their start index wrap from the end of the week
                // into the next. The first inner test covers a new span that starts after the item
                // on its start side; the second covers one that starts on a day index below the
                // item's end day, in the wrapped part.
                if (itemEndDay < itemStartDay)
                {

                    //belongs to this period
                    if (newAppStartDay > itemStartDay || (newAppStartDay == itemStartDay && newApp.StartTime.TimeOfDay > item.StartTime.TimeOfDay))
                    {
                       // Splits a wrapping item around a new span that starts after it on the
                       // item's start side. Example: item Friday 20:00 lasting 58 hours (to Monday
                       // 06:00), new Saturday 10:00-12:00. The clock difference is 10:00 minus
                       // 20:00, -10 hours, and days is 6 minus 5, 1, so the first piece lasts 1
                       // day minus 10 hours: 14 hours, Friday 20:00 to Saturday 10:00. The second
                       // piece lasts 58 - 14 - 2 = 42 hours from Saturday 12:00, ending Monday
                       // 06:00.
                       if (newAppEndDay > itemStartDay || newAppEndDay < itemEndDay)
                       {
                           change = true;
                           SchedulerTordavexWeeklyAppointment firstIteam = new SchedulerTordavexWeeklyAppointment();
                           SchedulerTordavexWeeklyAppointment secondIteam = new SchedulerTordavexWeeklyAppointment();

                           firstIteam.StartTime = item.StartTime;
                           scheduleItemsToRemove.Add(item);

                           TimeSpan firstIteamSpan = new TimeSpan();
                           int days = 0;
                           if (item.StartTime.TimeOfDay < newApp.StartTime.TimeOfDay)
                           {
                               firstIteamSpan = newApp.StartTime.TimeOfDay - item.StartTime.TimeOfDay;
                           }
                           else
                           {
                               firstIteamSpan = newApp.StartTime.TimeOfDay - item.StartTime.TimeOfDay;
                           }
                           
                           days = newAppStartDay - itemStartDay;
                           // Only days, hours and minutes are rebuilt, so seconds in the clock
                           // difference are dropped, and a negative hour count is subtracted from
                           // the whole days.
                           firstIteamSpan = new TimeSpan(days, firstIteamSpan.Hours, firstIteamSpan.Minutes, 0);
                           firstIteam.TimeSpan = firstIteamSpan;

                           firstIteam.Value = item.Value;
                           firstIteam.StartDayOfWeek = item.StartDayOfWeek;

                           secondIteam.StartTime = newApp.EndTime;
                           secondIteam.StartDayOfWeek = newApp.EndTime.DayOfWeek.ToString();
                           // The second piece gets whatever remains of the item's duration once
                           // the first piece and the new span are taken out, so the two pieces and
                           // newApp add up to the original item.
                           secondIteam.TimeSpan = (item.TimeSpan - firstIteam.TimeSpan) - newApp.TimeSpan;
                           secondIteam.Value = item.Value;
                           firstIteam.appmtType = "Weekly";
                           secondIteam.appmtType = "Weekly";
                           // linkId is built from the piece's start weekday and the full text of
                           // its start date and time, behind the prefix wk.
                           firstIteam.linkId = "wk." + firstIteam.StartTime.DayOfWeek.ToString() + "." + firstIteam.StartTime.ToString();
                           secondIteam.linkId = "wk." + secondIteam.StartTime.DayOfWeek.ToString() + "." + secondIteam.StartTime.ToString();

                           scheduleItemsToAdd.Add(firstIteam);
                           scheduleItemsToAdd.Add(secondIteam);
                           break;
                       }
                    }

                    if (newAppStartDay < itemEndDay)
                    {
                        // Splits a wrapping item around a new span that starts and ends in the
                        // wrapped part. Here the second piece is worked out first, from the days
                        // and clock time between the new end and item.EndTime, and the first piece
                        // takes the rest. Example: item Friday 20:00 to Monday 06:00 (58 hours),
                        // new Sunday 10:00-12:00. 06:00 minus 12:00 is -6 hours and days is 1
                        // minus 0, so the second piece lasts 18 hours from Sunday 12:00, and the
                        // first lasts 58 - 18 - 2 = 38 hours, up to Sunday 10:00.
                        if (newAppEndDay < itemEndDay || (newAppEndDay == itemEndDay && newApp.EndTime.TimeOfDay < item.EndTime.TimeOfDay))
                        {
                           change = true;
                           SchedulerTordavexWeeklyAppointment firstIteam = new SchedulerTordavexWeeklyAppointment();
                           SchedulerTordavexWeeklyAppointment secondIteam = new SchedulerTordavexWeeklyAppointment();

                           firstIteam.StartTime = item.StartTime;
                           firstIteam.Value = item.Value;
                           firstIteam.StartDayOfWeek = item.StartDayOfWeek;                    
       
                           secondIteam.StartTime = newApp.EndTime;
                           secondIteam.StartDayOfWeek = newApp.EndTime.DayOfWeek.ToString();
                           secondIteam.Value = item.Value;

                           scheduleItemsToRemove.Add(item);

                           TimeSpan firstIteamSpan = new TimeSpan();
                           int days = 0;
                           if (item.EndTime.TimeOfDay < newApp.EndTime.TimeOfDay)
                           {
                               firstIteamSpan = item.EndTime.TimeOfDay - newApp.EndTime.TimeOfDay;
                           }
                           else
                           {
                               firstIteamSpan = item.EndTime.TimeOfDay - newApp.EndTime.TimeOfDay;
                           }
                           days = itemEndDay - newAppEndDay;
                           firstIteamSpan = new TimeSpan(days, firstIteamSpan.Hours, firstIteamSpan.Minutes, 0);
                           secondIteam.TimeSpan = firstIteamSpan;

                           firstIteam.TimeSpan = (item.TimeSpan - secondIteam.TimeSpan) - newApp.TimeSpan;
                           firstIteam.appmtType = "Weekly";
                           secondIteam.appmtType = "Weekly";
                           firstIteam.linkId = "wk." + firstIteam.StartTime.DayOfWeek.ToString() + "." + firstIteam.StartTime.ToString();
                           secondIteam.linkId = "wk." + secondIteam.StartTime.DayOfWeek.ToString() + "." + secondIteam.StartTime.ToString();
                           scheduleItemsToAdd.Add(firstIteam);
                           scheduleItemsToAdd.Add(secondIteam);
                           break;
                        }
                    }
                    
                }

                if (itemEndDay < itemStartDay && newAppStartDay > itemStartDay)
                {
                    // Catches a new span that starts after a wrapping item's start day and ends on
                    // the item's end day before its end time, which the first wrapping test does
                    // not take. Example: item Friday 20:00 to Monday 06:00, new Saturday 22:00 to
                    // Monday 04:00 (30 hours). The first piece lasts 1 day plus 2 hours, 26 hours,
                    // and the second lasts 58 - 26 - 30 = 2 hours from Monday 04:00.
                    if (newAppEndDay < itemEndDay || (itemEndDay == newAppEndDay && newApp.EndTime.TimeOfDay < item.EndTime.TimeOfDay))
                    {
                        change = true;
                       SchedulerTordavexWeeklyAppointment firstIteam = new SchedulerTordavexWeeklyAppointment ();
                       SchedulerTordavexWeeklyAppointment secondIteam = new SchedulerTordavexWeeklyAppointment();

                        scheduleItemsToRemove.Add(item);

                       TimeSpan firstIteamSpan = new TimeSpan();
                       int days = 0;
                       if (item.StartTime.TimeOfDay < newApp.StartTime.TimeOfDay)
                       {
                           firstIteamSpan = newApp.StartTime.TimeOfDay - item.StartTime.TimeOfDay;
                       }
                       else
                       {
                           firstIteamSpan = item.StartTime.TimeOfDay - newApp.StartTime.TimeOfDay;
                       }
                       days = newAppStartDay - itemStartDay;
                       firstIteamSpan = new TimeSpan(days, firstIteamSpan.Hours, firstIteamSpan.Minutes, 0);

                       firstIteam.Value = item.Value;
                       firstIteam.StartDayOfWeek = item.StartDayOfWeek;
                       firstIteam.TimeSpan = firstIteamSpan;
                       firstIteam.StartTime = item.StartTime;

                       secondIteam.StartTime = newApp.EndTime;
                       secondIteam.Value = item.Value;
                       secondIteam.StartDayOfWeek = newApp.EndTime.DayOfWeek.ToString();
                       secondIteam.TimeSpan = (item.TimeSpan - firstIteam.TimeSpan) - newApp.TimeSpan;
                       firstIteam.appmtType = "Weekly";
                       secondIteam.appmtType = "Weekly";
                       firstIteam.linkId = "wk." + firstIteam.StartTime.DayOfWeek.ToString() + "." + firstIteam.StartTime.ToString();
                       secondIteam.linkId = "wk." + secondIteam.StartTime.DayOfWeek.ToString() + "." + secondIteam.StartTime.ToString();
                       scheduleItemsToAdd.Add(firstIteam);
                       scheduleItemsToAdd.Add(secondIteam);
                       break;
                    }
                }

                if (itemStartDay == newAppStartDay)
                {
                    if (newApp.StartTime.TimeOfDay > item.StartTime.TimeOfDay)
                    {
                        // Covers an item and a new span that start on the same weekday, with the
                        // new one starting later and ending earlier, judged by end day index or,
                        // on the same end day, by clock time. The first piece is the clock gap on
                        // the start day only, with no whole days added. Example: item Monday 08:00
                        // to Wednesday 18:00 (58 hours), new Monday 10:00 to Tuesday 12:00 (26
                        // hours). The first piece lasts 2 hours and the second 58 - 2 - 26 = 30
                        // hours from Tuesday 12:00.
                        if (newAppEndDay < itemEndDay || (itemEndDay == newAppEndDay && newApp.EndTime.TimeOfDay < item.EndTime.TimeOfDay))
                        {
                           change = true;
                           SchedulerTordavexWeeklyAppointment firstIteam = new SchedulerTordavexWeeklyAppointment();
                           SchedulerTordavexWeeklyAppointment secondIteam = new SchedulerTordavexWeeklyAppointment();

                           firstIteam.StartTime = item.StartTime;
                           scheduleItemsToRemove.Add(item);

                           TimeSpan firstIteamSpan = newApp.StartTime.TimeOfDay - item.StartTime.TimeOfDay;
                           firstIteam.Value = item.Value;
                           firstIteam.StartDayOfWeek = item.StartDayOfWeek;
                           firstIteam.TimeSpan = firstIteamSpan;

                           secondIteam.StartTime = newApp.EndTime;
                           secondIteam.StartDayOfWeek = newApp.EndTime.DayOfWeek.ToString();
                           secondIteam.Value = item.Value;
                           secondIteam.TimeSpan = (item.TimeSpan - firstIteam.TimeSpan) - newApp.TimeSpan;
                           firstIteam.appmtType = "Weekly";
                           secondIteam.appmtType = "Weekly";
                           firstIteam.linkId = "wk." + firstIteam.StartTime.DayOfWeek.ToString() + "." + firstIteam.StartTime.ToString();
                           secondIteam.linkId = "wk." + secondIteam.StartTime.DayOfWeek.ToString() + "." + secondIteam.StartTime.ToString();
                           scheduleItemsToAdd.Add(firstIteam);
                           scheduleItemsToAdd.Add(secondIteam);
                           break;
                        }
                    }
                }

                // Covers a new span lying on the item's end day, inside the item's clock times.
                // Example: item Monday 01:00 to Wednesday 06:00 (53 hours), new Wednesday
                // 02:00-04:00. The clock gap is 1 hour and days is 3 minus 1, so the first piece
                // lasts 49 hours, to Wednesday 02:00, and the second lasts 53 - 49 - 2 = 2 hours
                // from Wednesday 04:00.
                if (newAppStartDay == itemEndDay && newAppStartDay == newAppEndDay && newApp.EndTime.TimeOfDay < item.EndTime.TimeOfDay && newApp.StartTime.TimeOfDay > item.StartTime.TimeOfDay)
                {
                    change = true;

                    SchedulerTordavexWeeklyAppointment firstIteam = new SchedulerTordavexWeeklyAppointment();
                    SchedulerTordavexWeeklyAppointment secondIteam = new SchedulerTordavexWeeklyAppointment();

                    scheduleItemsToRemove.Add(item);

                    TimeSpan firstIteamSpan = new TimeSpan();
                    int days = 0;

                    if (item.StartTime.TimeOfDay < newApp.StartTime.TimeOfDay)
                    {
                        firstIteamSpan = newApp.StartTime.TimeOfDay - item.StartTime.TimeOfDay;
                    }
                    else
                    {
                        firstIteamSpan = item.StartTime.TimeOfDay - newApp.StartTime.TimeOfDay;
                    }
                    days = newAppStartDay - itemStartDay;
                    firstIteamSpan = new TimeSpan(days, firstIteamSpan.Hours, firstIteamSpan.Minutes, 0);

                    firstIteam.StartTime = item.StartTime;
                    firstIteam.Value = item.Value;
                    firstIteam.StartDayOfWeek = item.StartDayOfWeek;
                    firstIteam.TimeSpan = firstIteamSpan;

                    secondIteam.StartTime = newApp.EndTime;
                    secondIteam.Value = item.Value;
                    secondIteam.StartDayOfWeek = newApp.EndTime.DayOfWeek.ToString();
                    secondIteam.TimeSpan = (item.TimeSpan - firstIteam.TimeSpan) - newApp.TimeSpan;
                    firstIteam.appmtType = "Weekly";
                    secondIteam.appmtType = "Weekly";
                    firstIteam.linkId = "wk." + firstIteam.StartTime.DayOfWeek.ToString() + "." + firstIteam.StartTime.ToString();
                    secondIteam.linkId = "wk." + secondIteam.StartTime.DayOfWeek.ToString() + "." + secondIteam.StartTime.ToString();
                    scheduleItemsToAdd.Add(firstIteam);
                    scheduleItemsToAdd.Add(secondIteam);
                    break;
                }
            }

            // After a split, this block finishes the method: the pieces are swapped in, newApp is
            // appended and the trimming passes below are skipped. Removal runs before addition, so
            // a listed item is taken out before its pieces go in.
            if (change)
            {
                foreach (SchedulerTordavexWeeklyAppointment s in scheduleItemsToRemove)
                {
                    m_weeklyScheduleItems.Remove(s);
                }

                foreach (SchedulerTordavexWeeklyAppointment s in scheduleItemsToAdd)
                {                   
                    m_weeklyScheduleItems.Add(s);
                }

                m_weeklyScheduleItems.Add(newApp);
                return;
            }

            //NOT in the above means partial overlapping

            foreach (SchedulerTordavexWeeklyAppointment item in m_weeklyScheduleItems)
            {

                int itemStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), item.StartDayOfWeek);
                int newAppStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), newApp.StartDayOfWeek);
                // From here each item is placed in one fixed week. The anchor date gets the item's
                // start clock time, the date is moved forward to the stored weekday, and then the
                // span is added. The original calendar date is not kept, so items from different
                // weeks compare by weekday and time alone.
                DateTime itemEnd = new DateTime(2017, 1, 1, item.StartTime.TimeOfDay.Hours, item.StartTime.TimeOfDay.Minutes, item.StartTime.TimeOfDay.Seconds);
                for (; itemEnd.DayOfWeek.ToString() != item.StartDayOfWeek; itemEnd = itemEnd.AddDays(1)) ;
                DateTime itemStart = itemEnd;
                itemEnd = itemEnd.Add(item.TimeSpan);
                int itemEndDay = (int)itemEnd.DayOfWeek;
                int newAppEndDay = (int)newApp.EndTime.DayOfWeek;



                // newApp is placed in the same fixed week; itemSecondStart and itemSecondEnd are
                // its start and end there.
                DateTime itemSecondEnd = new DateTime(2017, 1, 1, newApp.StartTime.TimeOfDay.Hours, newApp.StartTime.TimeOfDay.Minutes, newApp.StartTime.TimeOfDay.Seconds );
                for (; itemSecondEnd.DayOfWeek.ToString() != newApp.StartDayOfWeek; itemSecondEnd = itemSecondEnd.AddDays(1)) ;
                DateTime itemSecondStart = itemSecondEnd;
                itemSecondEnd = itemSecondEnd.Add(newApp.TimeSpan);
                List<DayOfWeek> dayOfWeeks2 = new List<DayOfWeek>();
                DateTime x2 = itemStart;
                DateTime y2 = new DateTime(itemEnd.Year, itemEnd.Month, itemEnd.Day, 23, 59, 59);
                for (; x2 <= y2; x2 = x2.AddDays(1)) dayOfWeeks2.Add(x2.DayOfWeek);
                // currentExsitNeedUpdate is true when the item and newApp touch at least one
                // common weekday; the head trim below runs only when it holds.
                var existDayOfWeeksNeedUpdate = dayOfWeeks.Intersect(dayOfWeeks2);
                bool currentExsitNeedUpdate = existDayOfWeeksNeedUpdate.Any();

                if (itemStartDay == itemEndDay && newAppStartDay == newAppEndDay && newAppStartDay == itemStartDay)
                {
                    // Same-day, single-day pairs are handled by clock time alone. An item that
                    // starts before the new end and runs past it has its head covered, so it is
                    // cut to start at the new end. Example: item Monday 11:00-15:00 and new Monday
                    // 10:00-12:00 leave the item at 12:00 with a 3 hour span.
                    if (item.StartTime.TimeOfDay < newApp.EndTime.TimeOfDay && item.StartTime.Add(item.TimeSpan).TimeOfDay > newApp.EndTime.TimeOfDay)
                    {
                        item.TimeSpan = item.TimeSpan - (newAppEndTime.TimeOfDay - item.StartTime.TimeOfDay);
                        item.StartTime = newAppEndTime;

                        // break ends the whole pass after the first such trim.
                        break;
                    }

                    // continue keeps same-day, single-day pairs away from the week-placed test
                    // below, even when nothing was trimmed.
                    continue;
                }

                // When newApp wraps past Saturday and the item starts on an earlier weekday index,
                // the item is moved one week on, so it lines up with the part of newApp that falls
                // in the next week. Example: new Saturday 22:00 to Sunday 02:00 and item Sunday
                // 01:00-05:00; the item moves to the Sunday after that Saturday, where the new
                // span covers its first hour.
                if (newAppStartDay > newAppEndDay && itemStartDay < newAppStartDay)
                {
                    itemStart = itemStart.AddDays(7);
                    itemEnd = itemEnd.AddDays(7);
                }

                // The new span starts at or before the item and ends inside it, so the item's head
                // is covered. The item is moved to start at the new end and keeps its old end, and
                // its weekday and StartTime now come from the fixed-week date. Example: item
                // Tuesday 10:00 to Wednesday 10:00, new Monday 20:00 to Tuesday 12:00 leave the
                // item at Tuesday 12:00 to Wednesday 10:00, 22 hours.
                if (itemSecondStart <= itemStart && itemSecondEnd > itemStart && itemSecondEnd < itemEnd)
                {
                    if (currentExsitNeedUpdate)
                    {
                        TimeSpan timeSpan = itemEnd - itemSecondEnd;
                        item.StartTime = itemSecondEnd;                      
                        item.StartDayOfWeek = itemSecondEnd.DayOfWeek.ToString();
                        item.TimeSpan = timeSpan;
                    }
                  
                  
                }

            }

            //Solve the conflict of loop of days
            foreach (SchedulerTordavexWeeklyAppointment item in m_weeklyScheduleItems)
            {

                int itemStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), item.StartDayOfWeek);
                int newAppStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), newApp.StartDayOfWeek);

                // Items are placed in the fixed week as in the previous pass; unlike that pass and
                // the removal pass below, this pass applies no one-week shift for a wrapping
                // newApp.
                DateTime itemEnd = new DateTime(2017, 1, 1, item.StartTime.TimeOfDay.Hours, item.StartTime.TimeOfDay.Minutes, item.StartTime.TimeOfDay.Seconds);
                for (; itemEnd.DayOfWeek.ToString() != item.StartDayOfWeek; itemEnd = itemEnd.AddDays(1)) ;
                DateTime itemStart = itemEnd;
                itemEnd = itemEnd.Add(item.TimeSpan);
                int itemEndDay = (int)itemEnd.DayOfWeek;
                int newAppEndDay = (int)newApp.EndTime.DayOfWeek;

                DateTime itemSecondStart = new DateTime(2017, 1, 1, newApp.StartTime.TimeOfDay.Hours, newApp.StartTime.TimeOfDay.Minutes, newApp.StartTime.TimeOfDay.Seconds);
                for (; itemSecondStart.DayOfWeek.ToString() != newApp.StartDayOfWeek; itemSecondStart = itemSecondStart.AddDays(1)) ;
                DateTime itemSecondEndTime = itemSecondStart.Add(newApp.TimeSpan);


                List<DayOfWeek> dayOfWeeks2 = new List<DayOfWeek>();
                DateTime x2 = itemStart;
                DateTime y2 = new DateTime(itemEnd.Year, itemEnd.Month, itemEnd.Day, 23, 59, 59);
                for (; x2 <= y2; x2 = x2.AddDays(1)) dayOfWeeks2.Add(x2.DayOfWeek);
                var existDayOfWeeksNeedUpdate = dayOfWeeks.Intersect(dayOfWeeks2);
                bool currentExsitNeedUpdate = existDayOfWeeksNeedUpdate.Any();





                // The new span starts strictly inside the item and ends after it, so the item's
                // tail is covered; the item is cut to end where newApp begins and keeps its start.
                // Example: item Monday 08:00 to Tuesday 08:00, new Monday 20:00 to Tuesday 12:00
                // leave the item a 12 hour span. Same-day, single-day items are trimmed here too.
                if (itemSecondStart > itemStart && itemSecondStart < itemEnd &&
                    itemSecondEndTime > itemEnd)
                {
                    if (currentExsitNeedUpdate)
                    {
                        TimeSpan timeSpan = itemSecondStart - itemStart;                   
                        item.TimeSpan = timeSpan;
                    }
                   
                  
                }



            }

            // The removal list is rebuilt empty. Items lying wholly inside newApp are collected in
            // it and removed after the loop, so the collection isn't changed while it is
            // enumerated.
            scheduleItemsToRemove = new List<SchedulerTordavexWeeklyAppointment>();
           
            //Remove within
            foreach (SchedulerTordavexWeeklyAppointment item in m_weeklyScheduleItems)
            {

                int itemStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), item.StartDayOfWeek);
                int newAppStartDay = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), newApp.StartDayOfWeek);

                DateTime itemEnd = new DateTime(2017, 1, 1, item.StartTime.TimeOfDay.Hours, item.StartTime.TimeOfDay.Minutes, item.StartTime.TimeOfDay.Seconds);
                for (; itemEnd.DayOfWeek.ToString() != item.StartDayOfWeek; itemEnd = itemEnd.AddDays(1)) ;
                DateTime itemStart = itemEnd;
                itemEnd = itemEnd.Add(item.TimeSpan);


                int itemEndDay = (int)itemEnd.DayOfWeek;
                int newAppEndDay = (int)newApp.EndTime.DayOfWeek;

               

                DateTime itemSecondStart = new DateTime(2017, 1, 1, newApp.StartTime.TimeOfDay.Hours, newApp.StartTime.TimeOfDay.Minutes, newApp.StartTime.TimeOfDay.Seconds);
                for (; itemSecondStart.DayOfWeek.ToString() != newApp.StartDayOfWeek; itemSecondStart = itemSecondStart.AddDays(1)) ;
                DateTime itemSecondEndTime = itemSecondStart.Add(newApp.TimeSpan);


                List<DayOfWeek> dayOfWeeks2 = new List<DayOfWeek>();
                DateTime x2 = itemStart;
                DateTime y2 = new DateTime(itemEnd.Year, itemEnd.Month, itemEnd.Day, 23, 59, 59);
                for (; x2 <= y2; x2 = x2.AddDays(1)) dayOfWeeks2.Add(x2.DayOfWeek);
                var existDayOfWeeksNeedUpdate = dayOfWeeks.Intersect(dayOfWeeks2);
                bool currentExsitNeedUpdate = existDayOfWeeksNeedUpdate.Any();

                // Same one-week shift as in the head-trim pass, so items in the part of a wrapping
                // newApp that falls after Saturday are compared there.
                if (newAppStartDay > newAppEndDay && itemStartDay < newAppStartDay)
                {
                    itemStart = itemStart.AddDays(7);
                    itemEnd = itemEnd.AddDays(7);
                }

                // Both bounds are strict, so an item sharing either edge with newApp is kept.
                // Example: new Monday 08:00-18:00 removes an item at Monday 10:00-12:00 but keeps
                // one at Monday 08:00-12:00.
                if (itemSecondStart < itemStart &&
                    itemSecondEndTime > itemEnd)
                {
                    scheduleItemsToRemove.Add(item);
                }

            }

            foreach (SchedulerTordavexWeeklyAppointment s in scheduleItemsToRemove)
            {
                m_weeklyScheduleItems.Remove(s);
            }

            // newApp is appended only after all trims and removals, so the passes above never
            // compare it with itself.
            m_weeklyScheduleItems.Add(newApp);
        }


        #endregion //SchedulerTordavexWeeklyAppointment

        #endregion Threads

    }
}
