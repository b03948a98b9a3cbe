// Stand-in for the TORDAVEX Notification service: acknowledges, dismisses and archives the alarms of the site database
// (settings dbServer, dbName) as the real service does, the devices confirming an acknowledgement at once; archived
// alarms go to an XML file in the folder of setting AlarmArchiveFolder. It passes the requests it executed and its
// events on to the subscribed clients, and answers alarm reports from the site database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Npgsql;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;

namespace TordavexService
{
    internal static class Notification
    {
        private const string SELECT_ALARM = "SELECT v.* FROM alarm_quick_view v JOIN ";

        public static void AddHandlers(TordavexServer server)
        {
            string database = SqlServerData2005.ConnectionString(server.Settings["dbServer"], server.Settings["dbName"]);
            server.Handle<TORDAVEXRequestAckAlarms>(request =>
            {
                int acked = execute(database, "UPDATE alarm SET ack_sent_time = now(), ack_time_device = now(), ack_time_user = now() "
                    + "WHERE id = ANY(@p0) AND ack_required AND NOT ack_error", request.AlarmIDs.ToArray());
                if (acked > 0)
                {
                    server.Push(request);
                    server.Push(new TORDAVEXEventAlarmAcknowledged());
                }
                if (acked < request.AlarmIDs.Count)
                {
                    string error = "Alarms " + string.Join(", ", request.AlarmIDs) + ": " + (request.AlarmIDs.Count - acked)
                        + " could not be acknowledged (not found, no acknowledgement required, or acknowledgement failed before).";
                    server.Push(new TORDAVEXEventAcknowledgeAlarmError(error));
                    return new TORDAVEXErrorResponse(request, error);
                }
                return new TORDAVEXResponseSuccess(request);
            });
            server.Handle<TordavexRequestDismissAlarm>(request =>
            {
                if (execute(database, "UPDATE alarm SET ack_time_user = @p1 WHERE id = @p0", request.AlarmID, request.DismissTime) == 0)
                {
                    return new TORDAVEXErrorResponse(request, "Alarm " + request.AlarmID + " not found.");
                }
                server.Push(request);
                server.Push(new TordavexEventAlarmDismissed());
                return new TORDAVEXResponseSuccess(request);
            });
            server.Handle<TORDAVEXRequestArchiveAlarmsToXml>(request =>
            {
                AlarmViewerDataSet.AlarmQuickViewDataTable alarms = fill(database, SELECT_ALARM + "alarm a ON a.id = v.\"ID\" WHERE EXISTS (SELECT 1 FROM alarm x "
                    + "WHERE x.id = ANY(@p0) AND a.service_id = x.service_id AND a.network = x.network AND a.device_instance = x.device_instance "
                    + "AND a.object_mnemonic = x.object_mnemonic AND a.id <= x.id) ORDER BY v.\"ID\"", request.AlarmIDs.ToArray());
                if (alarms.Count == 0)
                {
                    return new TORDAVEXErrorResponse(request, "Alarms " + string.Join(", ", request.AlarmIDs) + " not found.");
                }
                Directory.CreateDirectory(server.Settings["AlarmArchiveFolder"]);
                alarms.WriteXml(Path.Combine(server.Settings["AlarmArchiveFolder"], "Alarms_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".xml"), true);
                execute(database, "DELETE FROM alarm WHERE id = ANY(@p0)", alarms.Select(alarm => alarm.ID).ToArray());
                server.Push(new TORDAVEXEventAlarmArchivedToXML());
                return new TORDAVEXResponseSuccess(request);
            });
            server.Handle<TORDAVEXRequestAlarmReport>(request =>
            {
                string sql = SELECT_ALARM + "user_alarm(@p0{0}) a ON a.id = v.\"ID\" WHERE a.time_stamp BETWEEN @p1 AND @p2 ORDER BY v.\"ID\"";
                if (request.Devices == null)
                {
                    return new TORDAVEXResponseAlarmReport(request, fill(database, string.Format(sql, string.Empty), request.UserID, request.StartTime, request.EndTime));
                }
                List<int[]> triples = request.Devices.SelectMany(s => s.Value.SelectMany(n => n.Value.Select(d => new[] { s.Key, n.Key, d }))).ToList();
                return new TORDAVEXResponseAlarmReport(request, fill(database, string.Format(sql, ", @p3, @p4, @p5"), request.UserID, request.StartTime, request.EndTime,
                    triples.Select(t => t[0]).ToArray(), triples.Select(t => t[1]).ToArray(), triples.Select(t => t[2]).ToArray()));
            });
        }

        private static NpgsqlCommand command(NpgsqlConnection connection, string sql, object[] args)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, args[i]);
            }
            return cmd;
        }

        private static int execute(string database, string sql, params object[] args)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(database))
            {
                connection.Open();
                return command(connection, sql, args).ExecuteNonQuery();
            }
        }

        private static AlarmViewerDataSet.AlarmQuickViewDataTable fill(string database, string sql, params object[] args)
        {
            AlarmViewerDataSet.AlarmQuickViewDataTable alarms = new AlarmViewerDataSet.AlarmQuickViewDataTable();
            using (NpgsqlConnection connection = new NpgsqlConnection(database))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command(connection, sql, args)))
            {
                adapter.Fill(alarms);
            }
            return alarms;
        }
    }
}
