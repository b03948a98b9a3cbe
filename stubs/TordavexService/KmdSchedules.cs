// Stand-in for the KMD protocol data service's time schedules: the weekly and annual schedules of the KMD controllers
// of the device model (devices.xml). A schedule answers as a weekly (KMD_SCHEDULE) and as an annual (KMD_ANNUAL_SCHEDULE)
// schedule object alike: its properties on a read of the object, its week (Monday ... Sunday and the two overrides,
// 4 on/off slots each) and its days of the year (without a year, as the controller keeps them; read as the dates in
// the 12 months from the first of this month) as properties to read and write. Other KMD objects are the points'.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;

namespace TordavexService
{
    /// <summary>A time schedule of a KMD controller.</summary>
    public class KmdSchedule
    {
        internal KmdSchedule(XElement schedule)
        {
            Instance = (uint)schedule.Attribute("instance");
            Description = (string)schedule.Attribute("description") ?? string.Empty;
            Manual = (bool?)schedule.Attribute("manual") ?? false;
            Output = (bool?)schedule.Attribute("output") ?? false;
            Label = (string)schedule.Attribute("label") ?? string.Empty;
            Overrides = new[] { "1", "2" }.Select(n => (string)schedule.Attribute("override" + n)).ToArray();
            OverrideStates = new[] { "1", "2" }.Select(n => (bool?)schedule.Attribute("state" + n) ?? false).ToArray();
            Week = Enumerable.Range(1, 9).Select(day => new KMDDayOfWeek(day, schedule.Elements("day").Where(d => (int)d.Attribute("number") == day).Elements("slot")
                .Select(slot => new KMDSchedTime((int)slot.Attribute("number"), time(slot.Attribute("on")), time(slot.Attribute("off")))).ToList())).ToArray();
            Days = schedule.Elements("date").Select(date => int.Parse(date.Value.Replace("-", string.Empty), CultureInfo.InvariantCulture)).ToList();
        }

        public uint Instance { get; }

        public string Description { get; }

        public bool Manual { get; }

        public bool Output { get; }

        public string Label { get; }

        /// <summary>The objects (type and instance, e.g. "VARIABLE 1", on the same controller) that switch overrides 1 and 2; null: none.</summary>
        public string[] Overrides { get; }

        public bool[] OverrideStates { get; }

        /// <summary>Monday ... Sunday, override 1 and 2; a slot's unused on or off time is 1/1/0001.</summary>
        public KMDDayOfWeek[] Week { get; set; }

        /// <summary>The days of the year it is on, as month * 100 + day.</summary>
        public List<int> Days { get; set; }

        private static DateTime time(XAttribute attribute)
        {
            return attribute == null ? new DateTime(1, 1, 1) : new DateTime(2000, 1, 1).Add(TimeSpan.Parse(attribute.Value, CultureInfo.InvariantCulture));
        }
    }

    internal static class KmdSchedules
    {
        public static void AddHandlers(TordavexServer server)
        {
            Func<Request, TORDAVEXResponse> points = server.Handler<KMDRequestReadProperty>();
            Func<Request, TORDAVEXResponse> pointWrites = server.Handler<KMDRequestWriteProperty>();
            server.Handle<KMDRequestReadObject>(request =>
            {
                string error;
                KmdSchedule schedule = find(request.ServiceID, request.DeviceID, request.ObjectType, request.ObjectInstance, out error);
                if (schedule == null)
                {
                    return new KMDErrorResponse(request, error);
                }
                lock (schedule)
                {
                    KMDPropertyList properties = new KMDPropertyList();
                    properties[KMDPropertyID.ObjectDescription] = new KMDProperty(schedule.Description);
                    properties[KMDPropertyID.LocalOperation] = new KMDProperty(schedule.Manual);
                    properties[KMDPropertyID.PresentValue] = new KMDProperty(schedule.Output ? KMDScheduleStatus.SCHD_ON : KMDScheduleStatus.SCHD_OFF);
                    properties[KMDPropertyID.Exception1StateLabel] = new KMDProperty(schedule.Label);
                    properties[KMDPropertyID.WeekScheduleDetail] = new KMDProperty(schedule.Week);
                    properties[KMDPropertyID.KMD_SELECTED_DATES] = new KMDProperty(dates(schedule));
                    for (int i = 0; i < 2; i++)
                    {
                        if (schedule.Overrides[i] != null)
                        {
                            string[] parts = schedule.Overrides[i].Split(' ');
                            properties[i == 0 ? KMDPropertyID.Exception1StateObjectName : KMDPropertyID.Exception2StateObjectName] = new KMDProperty(new KMDDeviceAndObjectID(request.DeviceID,
                                new KMDObjectID((KMDObjectType)Enum.Parse(typeof(KMDObjectType), parts[0]), uint.Parse(parts[1]))));
                            properties[i == 0 ? KMDPropertyID.Exception1State : KMDPropertyID.Exception2State] = new KMDProperty(schedule.OverrideStates[i]);
                        }
                    }
                    return new KMDResponseReadObject(request, properties);
                }
            });
            server.Handle<KMDRequestReadProperty>(request =>
            {
                if (!isSchedule(request.ObjectType))
                {
                    return points(request);
                }
                string error;
                KmdSchedule schedule = find(request.ServiceID, request.DeviceID, request.ObjectType, request.ObjectInstance, out error);
                if (schedule == null)
                {
                    return new KMDErrorResponse(request, error);
                }
                lock (schedule)
                {
                    switch (request.PropertyID)
                    {
                        case KMDPropertyID.WeekScheduleDetail:
                            return new KMDResponseReadProperty(request, KMDDataType.KMDDayOfWeekArray, schedule.Week);
                        case KMDPropertyID.KMD_EXCEPT_SCHEDULE:
                            return new KMDResponseReadProperty(request, KMDDataType.KMD_E_SCHEDULE, dates(schedule));
                        default:
                            return new KMDErrorResponse(request, "KMD schedules keep no property " + (int)request.PropertyID + ".");
                    }
                }
            });
            server.Handle<KMDRequestWriteProperty>(request =>
            {
                if (!isSchedule(request.ObjectType))
                {
                    return pointWrites(request);
                }
                string error;
                KmdSchedule schedule = find(request.ServiceID, request.DeviceID, request.ObjectType, request.ObjectInstance, out error);
                if (schedule == null)
                {
                    return new KMDErrorResponse(request, error);
                }
                lock (schedule)
                {
                    KMDDayOfWeek[] week = request.Value as KMDDayOfWeek[];
                    DateTime[] days = request.Value as DateTime[];
                    if (request.PropertyID == KMDPropertyID.WeekScheduleDetail && week != null && week.Length == 9)
                    {
                        schedule.Week = week;
                    }
                    else if (request.PropertyID == KMDPropertyID.KMD_EXCEPT_SCHEDULE && days != null)
                    {
                        schedule.Days = days.Select(day => day.Month * 100 + day.Day).Distinct().ToList();
                    }
                    else
                    {
                        return new KMDErrorResponse(request, "KMD schedules take a week of 9 days or the days of the year only.");
                    }
                    return new KMDResponseWriteProperty(request);
                }
            });
        }

        private static bool isSchedule(KMDObjectType objectType)
        {
            return objectType == KMDObjectType.WEEKLY_SCHEDULE || objectType == KMDObjectType.ANNUAL_SCHEDULE;
        }

        // The schedule's days of the year as the dates in the 12 months from the first of this month.
        private static DateTime[] dates(KmdSchedule schedule)
        {
            List<DateTime> dates = new List<DateTime>();
            foreach (int day in schedule.Days)
            {
                int year = day / 100 >= DateTime.Today.Month ? DateTime.Today.Year : DateTime.Today.Year + 1;
                if (day % 100 <= DateTime.DaysInMonth(year, day / 100))
                {
                    dates.Add(new DateTime(year, day / 100, day % 100));
                }
            }
            dates.Sort();
            return dates.ToArray();
        }

        private static KmdSchedule find(int serviceId, KMDDeviceID deviceID, KMDObjectType objectType, uint instance, out string error)
        {
            KmdController controller = DeviceModel.Current.KmdControllers.FirstOrDefault(c => c.ServiceID == serviceId && c.Instance == deviceID.DeviceInstance);
            KmdSchedule schedule = controller == null || !isSchedule(objectType) ? null : controller.Schedules.FirstOrDefault(s => s.Instance == instance);
            error = controller == null ? "Controller " + deviceID.Mnemonic + " does not answer." : schedule == null ? deviceID.Mnemonic + " has no schedule " + instance + "." : string.Empty;
            return schedule;
        }
    }
}
