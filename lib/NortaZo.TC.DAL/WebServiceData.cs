using System;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// What the web service reads and keeps: the default protocol data service, the schedule objects of a virtual
    /// schedule, and the timed overrides of points (run by the Protocol Gateway's process agent).
    /// </summary>
    public partial interface IWebServiceData
    {
        bool GetDefaultServiceID(ref int serviceId, ref string errorMessage);
        WebScheduleDataSet.ScheduleObjectDataTable getMasterSchedule(int virtualScheduleId);
        bool hasTimedOverridePermission(int userId, out string disabledMessage);
        bool GetTimedOverride(ref int overrideId, int serviceId, string binding, ref bool inProgress, ref DateTime start, ref DateTime stop, ref bool isTimed,
            ref string value, ref byte priority, ref string restoreValue, ref string tooltip, ref string errorMessage);
        bool CreateOrUpdateTimedOverride(ref int overrideId, string tooltip, int serviceType, int serviceId, string binding, DateTime start, DateTime stop, bool isTimed,
            string value, byte priority, string restoreValue, int dataType, ref string errorMessage);
        bool DeleteTimedOverride(int overrideId, ref string errorMessage);
    }

    public partial interface ITcData : IWebServiceData
    {
    }
}
