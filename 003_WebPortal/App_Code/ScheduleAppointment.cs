using System;
using System.Collections.Generic;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// One appointment the schedule manager's calendar shows (bound on Start, End, Subject, AppmtId, RecurrenceRule and the
    /// attributes AppmtId, appmtTyp, LinkId). ScheduleValue is the value written to the schedule, Subject what is shown.
    /// </summary>
    public class ScheduleAppointment
    {
        public ScheduleAppointment(int scheduleID, string appmtTyp)
        {
            ScheduleID = scheduleID;
            this.appmtTyp = appmtTyp;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Subject { get; set; }
        public string TooltipString { get; set; }
        public string AppmtId { get; set; }
        public string LinkId { get; set; }
        public string appmtTyp { get; set; }
        public bool AllowDelete { get; set; }
        public int ScheduleID { get; }
        public string ScheduleValue { get; set; }
        public string RecurrenceRule { get; set; }

        public string StartDayOfWeek
        {
            get { return Start.DayOfWeek.ToString(); }
        }

        /// <summary>
        /// Keeps the value and shows it: an enumerated or unsigned value by its name where the schedule has allowed values,
        /// with the invalid message and valid false when it is none of them; any other value as it is.
        /// </summary>
        public void SetSubjectString(string value, string dataType, SortedDictionary<string, string> allowedValues, string invalidMessage, out bool valid)
        {
            ScheduleValue = value;
            bool named = (dataType == "DATA_TYPE_ENUMERATED" || dataType == "DATA_TYPE_UNSIGNED") && allowedValues != null && allowedValues.Count > 0;
            valid = !named || allowedValues.ContainsKey(value);
            Subject = !valid ? value + invalidMessage : named ? allowedValues[value] : value;
        }
    }

    public class ScheduleAppointmentWeekly : ScheduleAppointment
    {
        public ScheduleAppointmentWeekly(int scheduleID)
            : base(scheduleID, "Weekly")
        {
        }
    }

    public class ScheduleAppointmentWeeklyKMDOverride : ScheduleAppointmentWeekly
    {
        public ScheduleAppointmentWeeklyKMDOverride(int scheduleID, string overrideString)
            : base(scheduleID)
        {
            OverrideString = overrideString;
            appmtTyp = "KMDOverride";
        }

        /// <summary>The override the appointment belongs to: OR1 or OR2.</summary>
        public string OverrideString { get; set; }
    }

    public class ScheduleAppointmentException : ScheduleAppointment
    {
        public ScheduleAppointmentException(int scheduleID, int exceptionNumber, string linkId)
            : base(scheduleID, "Exception")
        {
            ExceptionNumber = exceptionNumber;
            LinkId = linkId;
        }

        public int ExceptionNumber { get; }

        /// <summary>Two time-value entries are the same when they start and end at the same time of day with the same value.</summary>
        public class EqualityComparer : IEqualityComparer<ScheduleAppointmentException>
        {
            public bool Equals(ScheduleAppointmentException x, ScheduleAppointmentException y)
            {
                return x.Start.TimeOfDay == y.Start.TimeOfDay && x.End.TimeOfDay == y.End.TimeOfDay && x.ScheduleValue == y.ScheduleValue;
            }

            public int GetHashCode(ScheduleAppointmentException obj)
            {
                return obj.Start.TimeOfDay.GetHashCode() ^ obj.End.TimeOfDay.GetHashCode();
            }
        }
    }

    public class ScheduleAppointmentExceptionPcBased : ScheduleAppointment
    {
        public ScheduleAppointmentExceptionPcBased(int scheduleID)
            : base(scheduleID, "PCBased")
        {
        }
    }
}
