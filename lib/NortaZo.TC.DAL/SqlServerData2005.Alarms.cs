/*
 * Reads alarms for the alarm viewer through the shared fill and get helpers, with @p0, @p1 and so
 * on bound to the arguments in order. Most queries start from SELECT_ALARM and join
 * alarm_quick_view rows to an id source: user_alarm for the alarms a user may see, or the alarm
 * table. Lists come back in ascending view ID unless a method says otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005 : IAlarmData
    {
        /// <summary>
        /// Ends in JOIN, so every caller appends a row source aliased a and an ON clause on a.id =
        /// v."ID".
        /// </summary>
        private const string SELECT_ALARM = "SELECT v.* FROM alarm_quick_view v JOIN ";

        /// <summary>The user's newest alarms, at most maxAlarms, in the order they came.</summary>
        public bool GetLatestAlarmsExcludeByUserGroup(AlarmViewerDataSet.AlarmQuickViewDataTable alarms, int userId, int maxAlarms)
        {
            try
            {
                // The inner query picks the newest maxAlarms by time stamp, with the id breaking
                // ties; the outer ORDER BY then lists those in ascending ID.
                fill(alarms, SELECT_ALARM + "(SELECT * FROM user_alarm(@p0) ORDER BY time_stamp DESC, id DESC LIMIT @p1) a ON a.id = v.\"ID\" ORDER BY v.\"ID\"",
                     userId, maxAlarms);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller only sees false.
                TCLogger.Write(ex.Message, "DAL", 1, 0, System.Diagnostics.TraceEventType.Error, "GetLatestAlarmsExcludeByUserGroup");
                return false;
            }
        }

        /// <summary>
        /// The user's alarms of the devices given (service id, network number, device instances; none given: of every
        /// device), in the order they came.
        /// </summary>
        public void GetFilteredAlarms(Dictionary<int, Dictionary<ushort, List<int>>> devices, int userId, AlarmViewerDataSet.AlarmQuickViewDataTable alarms)
        {
            // Flattens the nesting into (service, network, instance) triples: {5: {1: [100, 101]}}
            // gives (5,1,100) and (5,1,101), and a service or network with no instances adds
            // nothing.
            List<int[]> triples = devices.SelectMany(s => s.Value.SelectMany(n => n.Value.Select(d => new[] { s.Key, n.Key, d }))).ToList();
            if (triples.Count == 0)
            {
                fill(alarms, SELECT_ALARM + "user_alarm(@p0) a ON a.id = v.\"ID\" ORDER BY v.\"ID\"", userId);
                return;
            }
            // The triples go as three parallel arrays, [5,5], [1,1] and [100,101] in the example,
            // so index i of each describes one device; exceptions are not caught here.
            fill(alarms, SELECT_ALARM + "user_alarm(@p0, @p1, @p2, @p3) a ON a.id = v.\"ID\" ORDER BY v.\"ID\"", userId,
                 triples.Select(t => t[0]).ToArray(), triples.Select(t => t[1]).ToArray(), triples.Select(t => t[2]).ToArray());
        }

        /// <summary>The alarm and the older alarms of its object, newest first.</summary>
        public bool GetAlarmHistory(int alarmId, ref AlarmViewerDataSet.AlarmQuickViewDataTable alarms, ref string errorMessage)
        {
            try
            {
                // x is the alarm asked for, and a takes every alarm on the same service, network,
                // device and object mnemonic whose id is not above x's, so the alarm itself is
                // included when it exists.
                fill(alarms, SELECT_ALARM + "alarm a ON a.id = v.\"ID\" JOIN alarm x ON x.id = @p0 AND a.service_id = x.service_id AND a.network = x.network "
                     + "AND a.device_instance = x.device_instance AND a.object_mnemonic = x.object_mnemonic AND a.id <= x.id ORDER BY v.\"ID\" DESC", alarmId);
                // No rows means alarmId matched no alarm.
                if (alarms.Count == 0)
                {
                    errorMessage = NOT_FOUND;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        public AlarmViewerDataSet.AlarmQuickViewRow GetAlarmForViewer(int alarmId)
        {
            AlarmViewerDataSet.AlarmQuickViewDataTable alarms = new AlarmViewerDataSet.AlarmQuickViewDataTable();
            fill(alarms, "SELECT * FROM alarm_quick_view WHERE \"ID\" = @p0", alarmId);
            // FindByID returns null when no alarm has that id.
            return alarms.FindByID(alarmId);
        }

        public AlarmViewerDataSet.AlarmQuickViewRow GetAlarmForViewerKmd(int alarmId)
        {
            return GetAlarmForViewer(alarmId);
        }

        /// <summary>The protocol of the service the alarm's device is on.</summary>
        public TORDAVEXProtocolType ReadAlarmProtocolType(int alarmId)
        {
            // ReadServiceProtocolType throws when that service is no BACnet or KMD service.
            return ReadServiceProtocolType(get("SELECT service_id FROM alarm WHERE id = @p0", 0, alarmId));
        }

        public void ReadBacConditionalEventParameters(int alarmId, AlarmViewerDataSet.ConditionalEventParametersDataTable parameters)
        {
            fill(parameters, "SELECT name AS \"Name\", value AS \"Value\" FROM alarm_event_parameter WHERE alarm_id = @p0", alarmId);
        }

        /// <summary>How many of the user's alarms wait for an acknowledgement: by the user, and by the device unless that failed.</summary>
        public int GetActiveAlarmCount(int userId)
        {
            // An acknowledgement time at or before Constants.MIN_DATETIME counts as not yet given,
            // and a failed device acknowledgement (ack_error) keeps the alarm counted.
            return get("SELECT count(*) FROM user_alarm(@p0) WHERE ack_required AND ack_time_user <= @p1 AND (ack_time_device <= @p1 OR ack_error)",
                       0, userId, Constants.MIN_DATETIME);
        }
    }
}
