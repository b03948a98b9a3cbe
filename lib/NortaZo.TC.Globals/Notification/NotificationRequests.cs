using System;
using System.Collections.Generic;
using System.Data;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// Asks the Notification service to acknowledge alarms at their devices for the user.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestAckAlarms : Request
    {
        private readonly string m_UserName;

        public TORDAVEXRequestAckAlarms(int serviceID, List<int> alarmIDs, string userName)
            : base(serviceID)
        {
            AlarmIDs = alarmIDs;
            m_UserName = userName;
        }

        public TORDAVEXRequestAckAlarms(int serviceID, int alarmID, string userName)
            : this(serviceID, new List<int> { alarmID }, userName)
        {
        }

        public List<int> AlarmIDs { get; }
    }

    /// <summary>
    /// Asks the Notification service to mark an alarm handled by the user at the time given, without the device.
    /// </summary>
    [Serializable]
    public class TordavexRequestDismissAlarm : Request
    {
        private readonly string m_UserName;

        public TordavexRequestDismissAlarm(int serviceID, int alarmID, DateTime dismissTime, string userName)
            : base(serviceID)
        {
            AlarmID = alarmID;
            DismissTime = dismissTime;
            m_UserName = userName;
        }

        public int AlarmID { get; }

        public DateTime DismissTime { get; }
    }

    /// <summary>
    /// Asks the Notification service to write alarms, each with the older alarms of its object, to an XML file and
    /// remove them from the site database.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestArchiveAlarmsToXml : Request
    {
        public TORDAVEXRequestArchiveAlarmsToXml(int serviceID, List<int> alarmIDs)
            : base(serviceID)
        {
            AlarmIDs = alarmIDs;
        }

        public List<int> AlarmIDs { get; }
    }

    /// <summary>
    /// Asks the Notification service for the alarms of a time range the user may see, optionally only those of some
    /// devices (service id, then network number, then device instances); answered by <see cref="TORDAVEXResponseAlarmReport"/>.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestAlarmReport : Request
    {
        public TORDAVEXRequestAlarmReport(int serviceID, DateTime startTime, DateTime endTime, int userID)
            : this(serviceID, startTime, endTime, null, userID)
        {
        }

        public TORDAVEXRequestAlarmReport(int serviceID, DateTime startTime, DateTime endTime, Dictionary<int, Dictionary<ushort, List<int>>> devices, int userID)
            : base(serviceID)
        {
            StartTime = startTime;
            EndTime = endTime;
            Devices = devices;
            UserID = userID;
        }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }

        /// <summary>null: the alarms of every device.</summary>
        public Dictionary<int, Dictionary<ushort, List<int>>> Devices { get; }

        public int UserID { get; }
    }

    [Serializable]
    public class TORDAVEXResponseAlarmReport : TORDAVEXResponse
    {
        public TORDAVEXResponseAlarmReport(Request clientRequest, DataTable alarmDT)
            : base(clientRequest)
        {
            AlarmDT = alarmDT;
        }

        /// <summary>The alarms, as the DAL's AlarmViewerDataSet.AlarmQuickViewDataTable.</summary>
        public DataTable AlarmDT { get; }
    }
}
