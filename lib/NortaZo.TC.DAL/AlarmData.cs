using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The alarms the Notification service keeps in the site database. A user sees the alarms of every notification class
    /// not hidden from one of his security groups.
    /// </summary>
    public partial interface IAlarmData
    {
        bool GetLatestAlarmsExcludeByUserGroup(AlarmViewerDataSet.AlarmQuickViewDataTable alarms, int userId, int maxAlarms);
        void GetFilteredAlarms(Dictionary<int, Dictionary<ushort, List<int>>> devices, int userId, AlarmViewerDataSet.AlarmQuickViewDataTable alarms);
        bool GetAlarmHistory(int alarmId, ref AlarmViewerDataSet.AlarmQuickViewDataTable alarms, ref string errorMessage);
        AlarmViewerDataSet.AlarmQuickViewRow GetAlarmForViewer(int alarmId);
        AlarmViewerDataSet.AlarmQuickViewRow GetAlarmForViewerKmd(int alarmId);
        TORDAVEXProtocolType ReadAlarmProtocolType(int alarmId);
        void ReadBacConditionalEventParameters(int alarmId, AlarmViewerDataSet.ConditionalEventParametersDataTable parameters);
        int GetActiveAlarmCount(int userId);
    }

    public partial interface ITcData : IAlarmData
    {
    }
}
