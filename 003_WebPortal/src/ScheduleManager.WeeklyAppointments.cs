/*
 * Expands weekly schedule items into dated calendar appointments for a date window, and builds a
 * BACnet date range whose fields are all left unspecified. The override path gives each override
 * item a sequential link id from two counters, then makes one appointment for that item on every
 * day of the window. The normal path starts a week before the window and keeps only days inside
 * the effective period. It makes appointments only for items whose day name matches the current
 * day. Both read shared page fields such as m_ExceptionSchedulescheduleID, and the override method
 * overwrites m_KMDORCount1/2 and each item's linkId, so link ids depend on the order of the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.DataAccessLayer;
using NortaZo.TC.LocalizedResources;
using NortaZo.TC.Utilities;
using Nevron.Chart;
using Nevron.Chart.WebForm;
using System.Collections.ObjectModel;
using Telerik.Web.UI;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.BACnetSchedulePeriod;
using NortaZo.TC.HardwareAccessLayer;
using NortaZo.TC.BACnetScheduleTrendedDB;
using NortaZo.TC.BACnetSchedule;
using NortaZo.TC.BACnetPoint;
using NortaZo.TC.BACnetScheduleTrendMapping;
using NortaZo.TC.BACnetScheduleTrended;
using NortaZo.TC.BACnetScheduleException;
using NortaZo.TC.BACnetScheduleWeekly;
using NortaZo.TC.BACnetDevice;
using NortaZo.TC.BACnetSystem;
using NortaZo.TC.BACnetNetwork;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase 
    {

        private ObservableCollection<ScheduleAppointmentWeeklyKMDOverride> KMDOverrideCalculateWeeklyAppointments(DateTime startDate, DateTime endDate)
        {
            ObservableCollection<ScheduleAppointmentWeeklyKMDOverride> appointments = new ObservableCollection<ScheduleAppointmentWeeklyKMDOverride>();
            DateTime currentDate = startDate;
            // The counters restart on every call, so numbering begins at 1 each time; for example
            // items in the order OR1, OR2, OR1 get wk.OR1.1, wk.OR2.1 and wk.OR1.2.
            m_KMDORCount1 = 0;
            m_KMDORCount2 = 0;

            foreach (SchedulerTordavexWeeklyAppointment weeklyItem in _kmdOverrideWeeklyScheduleItems)
            {
                // Any day string containing "OR1" counts toward the first counter; every other
                // string, including one with no override marker at all, is numbered as OR2.
                if (weeklyItem.StartDayOfWeek.Contains("OR1"))
                {
                    m_KMDORCount1++;
                    weeklyItem.linkId = "wk.OR1." + m_KMDORCount1.ToString();
                }
                else
                {
                    m_KMDORCount2++;
                    weeklyItem.linkId = "wk.OR2." + m_KMDORCount2.ToString();
                }
                Console.Out.WriteLine(weeklyItem.linkId);
              
                // The item's day of week is not checked, so every day from the start to the end
                // produces an appointment; with a start of Monday 00:00 and an end of Wednesday
                // 00:00, each item yields three.
                while (currentDate <= endDate)
                {
                    //Chart5. When we add weekly exceptions, they should always be tied to the base schedule.
                    ScheduleAppointmentWeeklyKMDOverride app = new ScheduleAppointmentWeeklyKMDOverride(m_ExceptionSchedulescheduleID, weeklyItem.StartDayOfWeek);

                    // Only hour and minute are taken from the item, so seconds are always zero and
                    // the date comes from the loop day.
                    app.Start = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, weeklyItem.StartTime.Hour, weeklyItem.StartTime.Minute, 0);
                    // The end may fall on the next day; a 22:00 start plus a four-hour span ends
                    // at 02:00 the following day.
                    app.End = app.Start.Add(weeklyItem.TimeSpan);

                    app.ScheduleValue = weeklyItem.Value;
                    app.Subject = weeklyItem.StartDayOfWeek + " " + weeklyItem.Value;
                    //Chart5 pass linkId
                    app.LinkId = weeklyItem.linkId;

                    // Only the day-of-month is compared; when the span crosses midnight the
                    // tooltip shows full date-times, otherwise only the times of day.
                    if (!app.Start.Day.Equals(app.End.Day))
                    {
                        app.TooltipString = app.Start.ToString() + " - " + app.End.ToString() + "\nValue: " + app.Subject;
                    }
                    else
                    {
                        app.TooltipString = app.Start.TimeOfDay.ToString() + " - " + app.End.TimeOfDay.ToString() + "\nValue: " + app.Subject;
                    }
                    //Chart7. Need to distinguish normal weekly items from KMD Override weekly items in the tooltip. Since all weekly items should look the same now.
                    app.appmtTyp = "KMDOverride";

                    appointments.Add(app);
                    currentDate = currentDate.AddDays(1);
                }
                // The date is reset so that the next item walks the whole window again from its
                // start.
                currentDate = startDate;

            }
            return appointments;
        }

        private ObservableCollection<ScheduleAppointmentWeekly> CalculateWeeklyAppointments(DateTime startDate, DateTime endDate)
        {
            ObservableCollection<ScheduleAppointmentWeekly> appointments = new ObservableCollection<ScheduleAppointmentWeekly>();
            // Without an effective period nothing is generated and an empty collection is
            // returned.
            if (null == m_effectivePeriodProp)
            {
                return appointments;
            }
            // Appointments starting up to seven days before the window are also built, so one that
            // began earlier and runs into the window is included in the result.
            DateTime currentDate = startDate.AddDays(-7);
            while (currentDate <= endDate)
            {
                bool dateIsInRange = BACnetDateRange.IsDateInRange(m_effectivePeriodProp.StartDate, m_effectivePeriodProp.EndDate, currentDate);
                if (dateIsInRange)
                {
                    foreach (SchedulerTordavexWeeklyAppointment weeklyItem in m_weeklyScheduleItems)
                    {
                        // The parse ignores case, but a day string that is not a DayOfWeek name
                        // makes Enum.Parse throw, which aborts the whole calculation.
                        DayOfWeek day = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), weeklyItem.StartDayOfWeek, true);
                        if (currentDate.DayOfWeek == day)
                        {
                            //Chart5. When we add weekly exceptions, they should always be tied to the base schedule.
                            ScheduleAppointmentWeekly app = new ScheduleAppointmentWeekly(m_ExceptionSchedulescheduleID);
                            app.Start = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, weeklyItem.StartTime.Hour, weeklyItem.StartTime.Minute, 0);
                            app.End = app.Start.Add(weeklyItem.TimeSpan);
                            bool isValidPointValue = true;
                            // The out flag reports whether the value passed the type and
                            // allowed-value checks; when it fails, the tooltip shows the raw value
                            // followed by invalidToolTipMessage instead of the subject.
                            app.SetSubjectString(weeklyItem.Value, ScheduleDataTypeString, m_AllowedValues, invalidMessage, out isValidPointValue);
                            if (!app.Start.Day.Equals(app.End.Day))
                            {
                                app.TooltipString = app.Start.ToString() + " - " + app.End.ToString() + "\nValue: " + (isValidPointValue ? app.Subject : weeklyItem.Value + " " + invalidToolTipMessage);
                            }
                            else
                            {
                                app.TooltipString = app.Start.TimeOfDay.ToString() + " - " + app.End.TimeOfDay.ToString() + "\nValue: " + (isValidPointValue ? app.Subject : weeklyItem.Value + " " + invalidToolTipMessage);
                            }
                            //Chart5 pass linkId
                            app.LinkId = weeklyItem.linkId;
                            //Chart7. Need to distinguish normal weekly items from KMD Override weekly items in the tooltip. Since all weekly items should look the same now.
                            app.appmtTyp = weeklyItem.appmtType;
                            appointments.Add(app);
                        }
                    }
                }
                currentDate = currentDate.AddDays(1);
            }
            return appointments;
        }

        /// <summary>
        /// Both dates get the largest year and day values along with the UNSPECIFIED month and
        /// weekday, so start and end carry no concrete date.
        /// </summary>
        private BACnetDateRange generateWildCardedRange()
        {
            BACnetDateRange wildCardedRange = new BACnetDateRange();

            wildCardedRange.StartDate = new BACDate();
            wildCardedRange.StartDate.BACYear = (ushort)65535;
            wildCardedRange.StartDate.BACMonth = BACstac_Month.BACSTAC_UNSPECIFIED;
            wildCardedRange.StartDate.BACDay = (byte)255;
            wildCardedRange.StartDate.BACDayOfWeek = BACstac_Day_Of_Week.BACSTAC_UNSPECIFIED;
            wildCardedRange.EndDate = new BACDate();
            wildCardedRange.EndDate.BACYear = (ushort)65535;
            wildCardedRange.EndDate.BACMonth = BACstac_Month.BACSTAC_UNSPECIFIED;
            wildCardedRange.EndDate.BACDay = (byte)255;
            wildCardedRange.EndDate.BACDayOfWeek = BACstac_Day_Of_Week.BACSTAC_UNSPECIFIED;

            return wildCardedRange;
        }
    }
}
