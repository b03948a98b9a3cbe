using System;

namespace NortaZo.TC.Globals
{
    // The Notification service's events: its clients re-read the alarms from the site database when one comes.

    [Serializable]
    public class TORDAVEXEventNewAlarmReceived : Event
    {
    }

    [Serializable]
    public class TORDAVEXEventNewAlarmsReceived : Event
    {
    }

    [Serializable]
    public class TORDAVEXEventAlarmAcknowledged : Event
    {
    }

    [Serializable]
    public class TordavexEventAlarmDismissed : Event
    {
    }

    [Serializable]
    public class TORDAVEXEventAlarmArchivedToXML : Event
    {
    }

    /// <summary>
    /// An alarm could not be acknowledged.
    /// </summary>
    [Serializable]
    public class TORDAVEXEventAcknowledgeAlarmError : Event
    {
        private readonly string m_ErrorMessage;

        public TORDAVEXEventAcknowledgeAlarmError(string errorMessage)
        {
            m_ErrorMessage = errorMessage;
        }

        public override string ToString()
        {
            return m_ErrorMessage;
        }
    }
}
