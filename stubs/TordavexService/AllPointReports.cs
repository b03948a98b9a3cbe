// Stand-in for the System Monitor's (SME) all-point snapshots: a snapshot reads every point of the devices a protocol
// data service reaches (the device model) into the report tables of the site database (settings dbServer, dbName),
// device by device, with its progress; a cancelled snapshot leaves the last one in place. Snapshots are also taken on
// each service's weekly or monthly schedule.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Npgsql;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;

namespace TordavexService
{
    internal static class AllPointReports
    {
        private const int CREATING = (int)AllPointReportState.Creating;

        // The services whose snapshot is being taken, and whether it was cancelled.
        private static readonly Dictionary<int, bool> snapshots = new Dictionary<int, bool>();
        private static Timer schedules;

        public static void AddHandlers(TordavexServer server)
        {
            Func<string> database = () => SqlServerData2005.ConnectionString(server.Settings["dbServer"], server.Settings["dbName"]);
            server.Handle<TORDAVEXRequestAllPointsReport>(request => start(database(), request.ProtocolServiceID)
                ? new TORDAVEXResponseSuccess(request)
                : new TORDAVEXErrorResponse(request, "A snapshot of service " + request.ProtocolServiceID + " is being taken."));
            server.Handle<TORDAVEXRequestCancelAllPointsReport>(request =>
            {
                lock (snapshots)
                {
                    if (snapshots.ContainsKey(request.ProtocolServiceID))
                    {
                        snapshots[request.ProtocolServiceID] = true;
                    }
                }
                execute(database(), "UPDATE all_point_report SET state = @p1, error = 'The snapshot was cancelled.' WHERE service_id = @p0 AND state = @p2",
                    request.ProtocolServiceID, (int)AllPointReportState.Error, CREATING);
                return new TORDAVEXResponseSuccess(request);
            });
            server.Handle<TORDAVEXRequestReportSchedule>(request =>
            {
                TORDAVEXReportSchedule schedule = request.Schedule;
                TORDAVEXReportWeeklySchedule weekly = schedule as TORDAVEXReportWeeklySchedule;
                int day = weekly != null ? (int)weekly.DayOfWeek : ((TORDAVEXReportMonthlySchedule)schedule).DayOfMonth;
                execute(database(), "INSERT INTO all_point_report (service_id, schedule_weekly, schedule_day, schedule_hour, schedule_minute) VALUES (@p0, @p1, @p2, @p3, @p4) "
                    + "ON CONFLICT (service_id) DO UPDATE SET schedule_weekly = @p1, schedule_day = @p2, schedule_hour = @p3, schedule_minute = @p4",
                    schedule.ServiceID, weekly != null, day, schedule.Hour, schedule.Minute);
                return new TORDAVEXResponseSuccess(request);
            });
            server.Handle<TORDAVEXRequestClearReportSchedule>(request =>
            {
                execute(database(), "UPDATE all_point_report SET schedule_weekly = NULL, schedule_day = NULL, schedule_hour = NULL, schedule_minute = NULL WHERE service_id = @p0",
                    request.ProtocolServiceID);
                return new TORDAVEXResponseSuccess(request);
            });
            schedules = new Timer(state => takeScheduled(database), null, 60000 - (int)(DateTime.Now.TimeOfDay.TotalMilliseconds % 60000), 60000);
        }

        // Starts the service's snapshot unless one is being taken.
        private static bool start(string connectionString, int serviceId)
        {
            lock (snapshots)
            {
                if (snapshots.ContainsKey(serviceId))
                {
                    return false;
                }
                execute(connectionString, "INSERT INTO all_point_report (service_id, state) VALUES (@p0, @p1) ON CONFLICT (service_id) DO UPDATE SET state = @p1, percent = 0, error = ''",
                    serviceId, CREATING);
                snapshots[serviceId] = false;
            }
            new Thread(() => snapshot(connectionString, serviceId)) { IsBackground = true }.Start();
            return true;
        }

        // Takes the snapshot in one transaction, so that the last snapshot stays until this one is complete (a cancelled one rolls back).
        private static void snapshot(string connectionString, int serviceId)
        {
            int done = 0;
            try
            {
                List<BacnetDevice> bacnetDevices = DeviceModel.Current.BacnetDevices.Where(device => device.ServiceID == serviceId).ToList();
                List<KmdController> controllers = DeviceModel.Current.KmdControllers.Where(controller => controller.ServiceID == serviceId).ToList();
                int devices = bacnetDevices.Count + controllers.Count;
                using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
                {
                    connection.Open();
                    using (NpgsqlTransaction transaction = connection.BeginTransaction())
                    {
                        command(connection, "DELETE FROM bacnet_all_point WHERE service_id = @p0; DELETE FROM kmd_all_point WHERE service_id = @p0", serviceId).ExecuteNonQuery();
                        foreach (BacnetDevice device in bacnetDevices)
                        {
                            if (cancelled(serviceId))
                            {
                                return;
                            }
                            foreach (BacnetObject o in device.Objects)
                            {
                                string value;
                                command(connection, "INSERT INTO bacnet_all_point VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", serviceId, (int)device.Instance, device.Name,
                                    o.Identifier.ToMnemonic(), o.Name, o.Properties.TryGetValue("PRESENT_VALUE", out value) ? value : null,
                                    o.Properties.TryGetValue("OUT_OF_SERVICE", out value) && bool.Parse(value), o.PriorityArray,
                                    o.Properties.TryGetValue("ELAPSED_ACTIVE_TIME", out value) ? (object)int.Parse(value) : null).ExecuteNonQuery();
                            }
                            progress(connectionString, serviceId, ++done, devices);
                        }
                        foreach (KmdController controller in controllers)
                        {
                            if (cancelled(serviceId))
                            {
                                return;
                            }
                            foreach (KmdPoint point in controller.Points)
                            {
                                command(connection, "INSERT INTO kmd_all_point VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", serviceId, (int)controller.Instance, controller.Name,
                                    (int)point.Type, point.Mnemonic, point.Name, point.Value, point.Units, point.Manual, point.Decommissioned).ExecuteNonQuery();
                            }
                            progress(connectionString, serviceId, ++done, devices);
                        }
                        if (!cancelled(serviceId))
                        {
                            transaction.Commit();
                            execute(connectionString, "UPDATE all_point_report SET state = @p1, percent = 100, error = '', report_date = now() WHERE service_id = @p0 AND state = @p2",
                                serviceId, (int)AllPointReportState.Created, CREATING);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Told in the service's state where the site database can still be reached; the stand-in goes on either way.
                try
                {
                    execute(connectionString, "UPDATE all_point_report SET state = @p1, error = @p2 WHERE service_id = @p0", serviceId, (int)AllPointReportState.Error, "The snapshot failed: " + ex.Message);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                lock (snapshots)
                {
                    snapshots.Remove(serviceId);
                }
            }
        }

        // Reports the share of the devices read.
        private static void progress(string connectionString, int serviceId, int done, int devices)
        {
            execute(connectionString, "UPDATE all_point_report SET percent = @p1 WHERE service_id = @p0 AND state = @p2", serviceId, done * 100 / devices, CREATING);
        }

        private static bool cancelled(int serviceId)
        {
            lock (snapshots)
            {
                return snapshots[serviceId];
            }
        }

        // Starts the snapshots scheduled for this minute.
        private static void takeScheduled(Func<string> database)
        {
            DateTime now = DateTime.Now;
            try
            {
                string connectionString = database();
                using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
                {
                    connection.Open();
                    List<int> services = new List<int>();
                    using (NpgsqlDataReader reader = command(connection, "SELECT service_id FROM all_point_report WHERE schedule_hour = @p0 AND schedule_minute = @p1 "
                        + "AND schedule_day = CASE WHEN schedule_weekly THEN @p2 ELSE @p3 END", now.Hour, now.Minute, (int)now.DayOfWeek, now.Day).ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            services.Add(reader.GetInt32(0));
                        }
                    }
                    services.ForEach(service => start(connectionString, service));
                }
            }
            catch (Exception)
            {
                // No site database to read the schedules from; the next minute tries again.
            }
        }

        private static void execute(string connectionString, string sql, params object[] args)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                command(connection, sql, args).ExecuteNonQuery();
            }
        }

        // The query's parameters are @p0, @p1, ... in the order of args.
        private static NpgsqlCommand command(NpgsqlConnection connection, string sql, params object[] args)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }
    }
}
