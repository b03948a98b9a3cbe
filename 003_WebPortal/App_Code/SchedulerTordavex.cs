using System;
using System.Collections.Generic;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// One time-value entry of a weekly schedule as the schedule services hand it over: the day it starts on (Monday ...
    /// Sunday, or OR1/OR2 for a KMD override), the time of day it starts at and how long it lasts.
    /// </summary>
    public class SchedulerTordavexWeeklyAppointment
    {
        public static readonly Comparison<SchedulerTordavexWeeklyAppointment> StartTimeComparison = (x, y) => x.StartTime.TimeOfDay.CompareTo(y.StartTime.TimeOfDay);

        public SchedulerTordavexWeeklyAppointment()
        {
        }

        public SchedulerTordavexWeeklyAppointment(string startDayOfWeek, DateTime startTime, TimeSpan timeSpan, string value, string linkId)
        {
            StartDayOfWeek = startDayOfWeek;
            StartTime = startTime;
            TimeSpan = timeSpan;
            Value = value;
            this.linkId = linkId;
        }

        public string StartDayOfWeek { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan TimeSpan { get; set; }
        public string Value { get; set; }
        public string linkId { get; set; }
        public string appmtType { get; set; }

        public DateTime EndTime
        {
            get { return StartTime.Add(TimeSpan); }
            set { TimeSpan = value.Subtract(StartTime); }
        }
    }

    /// <summary>
    /// One time-value entry of an exception (or PC-based) schedule: when it starts and how long it lasts.
    /// </summary>
    public class SchedulerTordavexExceptionAppointment
    {
        public SchedulerTordavexExceptionAppointment()
        {
        }

        public SchedulerTordavexExceptionAppointment(DateTime startTime, TimeSpan timeSpan, string value)
        {
            StartTime = startTime;
            TimeSpan = timeSpan;
            Value = value;
        }

        public DateTime StartTime { get; set; }
        public TimeSpan TimeSpan { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// One exception schedule (BACnet special event): its period (DatePeriodType names the BACnet type it came from:
    /// BACDate, BACnetDateRange, BACnetWeekNDay or BACObjectIdentifier), priority and time-value entries.
    /// </summary>
    public class SchedulerTordavexExceptionSchedule
    {
        public SchedulerTordavexExceptionSchedule()
        {
        }

        public SchedulerTordavexExceptionSchedule(IDtoScheduleBACnetPeriodEntry periodEntry, string datePeriodType, byte priority, List<SchedulerTordavexExceptionAppointment> appointments)
        {
            PeriodEntry = periodEntry;
            DatePeriodType = datePeriodType;
            Priority = priority;
            Appointments = appointments;
        }

        public IDtoScheduleBACnetPeriodEntry PeriodEntry { get; set; }
        public string DatePeriodType { get; set; }
        public byte Priority { get; set; }
        public List<SchedulerTordavexExceptionAppointment> Appointments { get; set; }
    }

    /// <summary>
    /// A schedule's default value and the name of its data type.
    /// </summary>
    public class SchedulerScheduleDefault
    {
        public SchedulerScheduleDefault()
        {
        }

        public SchedulerScheduleDefault(string value, string dataTypeString)
        {
            Value = value;
            DataTypeString = dataTypeString;
        }

        public string Value { get; set; }
        public string DataTypeString { get; set; }
    }

    public class SchedulerScheduleProperty
    {
    }

    /// <summary>
    /// A row of the schedule tree: a category (ScheduleId 0) or a schedule under its category (ParentId).
    /// </summary>
    public class SchedulerTreeViewRow
    {
        public SchedulerTreeViewRow(int id, int parentId, int scheduleId, string name, int maxTimeValuePairs, int maxExceptionSchedules)
        {
            Id = id;
            ParentId = parentId;
            ScheduleId = scheduleId;
            Name = name;
            MaxTimeValuePairs = maxTimeValuePairs;
            MaxExceptionSchedules = maxExceptionSchedules;
        }

        public SchedulerTreeViewRow(int id, int parentId, int scheduleId, string name, int maxTimeValuePairs, int maxExceptionSchedules, int level, int state, int scheduleType)
            : this(id, parentId, scheduleId, name, maxTimeValuePairs, maxExceptionSchedules)
        {
            ScheduleType = scheduleType;
        }

        public int Id { get; }
        public int ParentId { get; }
        public int ScheduleId { get; }
        public string Name { get; }
        public int MaxTimeValuePairs { get; }
        public int MaxExceptionSchedules { get; }
        public int ScheduleType { get; }
    }

    /// <summary>An entry of the list of what the calendar shows (the weekly schedule, an exception, an override).</summary>
    public class ViewItem
    {
        public ViewItem(int index, bool visible, string name)
        {
        }
    }
}
