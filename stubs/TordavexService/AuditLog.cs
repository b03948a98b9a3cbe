// Stand-in for the System Monitor's (SME) audit log upkeep: a purge deletes the audit log entries older than the date
// asked from the site database (settings dbServer, dbName), a step at a time, and reports its progress; an export in
// progress (kept alive by its client) keeps a purge from starting, and a purge in progress an export.
using System;
using System.Threading;
using Npgsql;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;

namespace TordavexService
{
    internal static class AuditLog
    {
        private const int ENTRIES_PER_STEP = 500;
        private static readonly TimeSpan EXPORT_ALIVE = TimeSpan.FromMinutes(1);

        public static void AddHandlers(TordavexServer server)
        {
            State state = new State();
            server.Handle<TordavexRequestGetPurgeExportAuditLogStatus>(request => state.Status(request));
            server.Handle<TORDAVEXRequestPurgeAuditLog>(request =>
            {
                lock (state)
                {
                    TordavexResponsePurgeExportAuditLogStatus status = state.Status(request);
                    if (!status.IsExportInProgress && !status.IsPurgeInProgress)
                    {
                        state.Start(SqlServerData2005.ConnectionString(server.Settings["dbServer"], server.Settings["dbName"]), request.PurgeDateTime);
                    }
                    return status;
                }
            });
            server.Handle<TORDAVEXRequestCancelPurgeAuditLog>(request =>
            {
                state.Cancel = true;
                return new TORDAVEXResponseSuccess(request);
            });
            server.Handle<TordavexRequestUpdateAuditLogExportTime>(request =>
            {
                lock (state)
                {
                    if (state.Purging)
                    {
                        return state.Status(request);
                    }
                    state.ExportTime = DateTime.Now;
                    return new TORDAVEXResponseSuccess(request);
                }
            });
            server.Handle<TordavexRequestResetAuditLogExportTime>(request =>
            {
                state.ExportTime = DateTime.MinValue;
                return new TORDAVEXResponseSuccess(request);
            });
        }

        private class State
        {
            public volatile bool Purging;
            public volatile bool Cancel;
            public DateTime ExportTime = DateTime.MinValue;
            private DateTime purgeDate;
            private uint currentStep;
            private uint totalSteps;
            private string lastStatus = "No purge has run.";

            public TordavexResponsePurgeExportAuditLogStatus Status(Request request)
            {
                lock (this)
                {
                    return new TordavexResponsePurgeExportAuditLogStatus(request, DateTime.Now - ExportTime < EXPORT_ALIVE, Purging, lastStatus, purgeDate, currentStep, totalSteps);
                }
            }

            public void Start(string connectionString, DateTime before)
            {
                Purging = true;
                Cancel = false;
                purgeDate = before;
                currentStep = 0;
                totalSteps = 0;
                lastStatus = "Purging audit log entries older than " + before + ".";
                new Thread(() => purge(connectionString, before)) { IsBackground = true }.Start();
            }

            private void purge(string connectionString, DateTime before)
            {
                long deleted = 0;
                string status;
                try
                {
                    using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
                    {
                        connection.Open();
                        long entries = (long)command(connection, "SELECT count(*) FROM audit_log WHERE parent_id IS NULL AND log_time < @before", before).ExecuteScalar();
                        lock (this)
                        {
                            totalSteps = (uint)((entries + ENTRIES_PER_STEP - 1) / ENTRIES_PER_STEP);
                        }
                        int stepDeleted = 1;
                        while (stepDeleted > 0 && !Cancel)
                        {
                            stepDeleted = command(connection, "DELETE FROM audit_log WHERE id IN (SELECT id FROM audit_log WHERE parent_id IS NULL AND log_time < @before ORDER BY id LIMIT "
                                + ENTRIES_PER_STEP + ")", before).ExecuteNonQuery();
                            deleted += stepDeleted;
                            lock (this)
                            {
                                currentStep = Math.Min(currentStep + 1, totalSteps);
                            }
                        }
                    }
                    status = (Cancel ? "Purge cancelled: " : "Purge completed: ") + deleted + " audit log entries older than " + before + " deleted.";
                }
                catch (Exception ex)
                {
                    status = "Purge failed after " + deleted + " entries: " + ex.Message;
                }
                lock (this)
                {
                    lastStatus = status;
                    Purging = false;
                }
            }

            private static NpgsqlCommand command(NpgsqlConnection connection, string sql, DateTime before)
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, connection);
                cmd.Parameters.AddWithValue("before", before);
                return cmd;
            }
        }
    }
}
