using System;
using System.Collections.Generic;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// An exception schedule being edited in the schedule manager: its number (shown in the exceptions grid), period
    /// (a BACDate, BACnetDateRange or BACnetWeekNDay, PeriodType naming which), priority and time-value appointments.
    /// </summary>
    public class ExceptionSchedule
    {
        public ExceptionSchedule(int number, string periodType, int priority, List<ScheduleAppointmentException> appointments, IBACnetPeriodEntry periodEntry)
        {
            Number = number;
            PeriodType = periodType;
            Priority = (byte)priority;
            Appointments = appointments;
            PeriodEntry = periodEntry;
        }

        public int Number { get; set; }
        public string PeriodType { get; set; }
        public byte Priority { get; set; }
        public List<ScheduleAppointmentException> Appointments { get; }
        public IBACnetPeriodEntry PeriodEntry { get; set; }

        /// <summary>
        /// The day the period starts on where it names one without wildcards; otherwise today.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                BACDate date = PeriodEntry as BACDate ?? (PeriodEntry is BACnetDateRange ? ((BACnetDateRange)PeriodEntry).startDate : null);
                return date != null && date.Year >= 1 && date.Year <= 9999 && date.Month >= 1 && date.Month <= 12 && date.Day >= 1 && date.Day <= DateTime.DaysInMonth(date.Year, date.Month)
                    ? new DateTime(date.Year, date.Month, date.Day) : DateTime.Today;
            }
        }
    }
}
