/*
 * Implements the web service's reads and writes on the PostgreSQL site database through the shared
 * helpers of SqlServerData2005. Single values go through read, which returns false with
 * errorMessage when there is no row, the value is NULL or the query throws. Tables go through
 * fill, which throws instead and matches columns by name. A timed override is keyed by service id
 * and binding: the upsert keeps one row per pair and returns its id, GetTimedOverride finds a row
 * by id or by that pair, and the delete counts the rows it removed.
 */
using System;
using System.Data;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005 : IWebServiceData
    {
        /// <summary>The protocol data service of bindings that name no service (service id 0).</summary>
        public bool GetDefaultServiceID(ref int serviceId, ref string errorMessage)
        {
            // If site has no row or the column is NULL, read returns false with NOT_FOUND. With
            // several rows, ExecuteScalar takes the first one returned.
            return read("SELECT default_service_id FROM site", ref serviceId, ref errorMessage);
        }

        /// <summary>The schedule objects of the virtual schedule, its master (the one it is read from) first.</summary>
        public WebScheduleDataSet.ScheduleObjectDataTable getMasterSchedule(int virtualScheduleId)
        {
            WebScheduleDataSet.ScheduleObjectDataTable objects = new WebScheduleDataSet.ScheduleObjectDataTable();
            // The aliases are quoted so PostgreSQL keeps their case and fill can match them to the
            // table's columns. The LEFT JOIN keeps objects with no device row, giving them
            // DeviceName ''. Ordering by master DESC puts true first. Any query error propagates
            // to the caller.
            fill(objects, "SELECT s.master AS \"Master\", s.service_id AS \"ServiceID\", s.device_id AS \"DeviceID\", s.object_id AS \"ObjectID\", "
                 + "coalesce(d.name, '') AS \"DeviceName\", s.object_name AS \"ObjectName\", '' AS \"Status\", false AS \"Completed\" FROM schedule_object s "
                 + "LEFT JOIN device d ON d.service_id = s.service_id AND d.instance_id = s.device_id WHERE s.virtual_schedule_id = @p0 "
                 + "ORDER BY s.master DESC, s.service_id, s.device_id, s.object_id", virtualScheduleId);
            return objects;
        }

        /// <summary>Contributors and above may override points for a time.</summary>
        public bool hasTimedOverridePermission(int userId, out string disabledMessage)
        {
            // getLoginRank is compared as a number: 1 or above passes; anything lower is refused
            // with the message below.
            bool permitted = getLoginRank(userId) >= 1;
            disabledMessage = permitted ? string.Empty : "Timed overrides need the rank of a contributor.";
            return permitted;
        }

        /// <summary>
        /// The timed override overrideId (when not 0) or that of the service's binding: inProgress tells whether there is one.
        /// </summary>
        public bool GetTimedOverride(ref int overrideId, int serviceId, string binding, ref bool inProgress, ref DateTime start, ref DateTime stop, ref bool isTimed,
            ref string value, ref byte priority, ref string restoreValue, ref string tooltip, ref string errorMessage)
        {
            try
            {
                DataTable overrides = new DataTable();
                // A nonzero overrideId selects by id alone and ignores serviceId and binding. With
                // overrideId 0, service 3 and binding "b" select the pair's row instead.
                fill(overrides, "SELECT id, start_time, stop_time, is_timed, value, priority, restore_value, tooltip FROM timed_override "
                     + "WHERE CASE WHEN @p0 <> 0 THEN id = @p0 ELSE service_id = @p1 AND binding = @p2 END", overrideId, serviceId, binding);
                // Finding no row is not an error: the method returns true with inProgress false
                // and leaves the other ref values as they were.
                inProgress = overrides.Rows.Count > 0;
                if (inProgress)
                {
                    DataRow row = overrides.Rows[0];
                    // A lookup by pair hands the found row's id back to the caller through
                    // overrideId.
                    overrideId = (int)row["id"];
                    start = (DateTime)row["start_time"];
                    stop = (DateTime)row["stop_time"];
                    isTimed = (bool)row["is_timed"];
                    value = (string)row["value"];
                    // The column is read as a short (smallint) and narrowed to byte, matching the
                    // (short) written by CreateOrUpdateTimedOverride. Any other column type
                    // throws.
                    priority = (byte)(short)row["priority"];
                    restoreValue = (string)row["restore_value"];
                    tooltip = (string)row["tooltip"];
                }
                return true;
            }
            catch (Exception ex)
            {
                // A NULL column or a type mismatch also lands here. Ref values assigned before the
                // failing cast stay changed.
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>Keeps the timed override of the service's binding (a binding has one at most); overrideId becomes its id.</summary>
        public bool CreateOrUpdateTimedOverride(ref int overrideId, string tooltip, int serviceType, int serviceId, string binding, DateTime start, DateTime stop, bool isTimed,
            string value, byte priority, string restoreValue, int dataType, ref string errorMessage)
        {
            // ON CONFLICT (service_id, binding) needs a unique constraint on that pair. The key
            // columns are never updated. RETURNING id gives the row's id on both insert and
            // update, and read stores it in overrideId. The incoming overrideId is not used. Null
            // tooltip and restoreValue are stored as ''.
            return read("INSERT INTO timed_override (tooltip, service_type, service_id, binding, start_time, stop_time, is_timed, value, priority, restore_value, data_type) "
                        + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10) ON CONFLICT (service_id, binding) DO UPDATE SET tooltip = @p0, service_type = @p1, "
                        + "start_time = @p4, stop_time = @p5, is_timed = @p6, value = @p7, priority = @p8, restore_value = @p9, data_type = @p10 RETURNING id",
                        ref overrideId, ref errorMessage, tooltip ?? string.Empty, serviceType, serviceId, binding, start, stop, isTimed, value, (short)priority, restoreValue ?? string.Empty, dataType);
        }

        public bool DeleteTimedOverride(int overrideId, ref string errorMessage)
        {
            int deleted = 0;
            // The data-modifying CTE deletes and counts in one statement. count(*) always yields a
            // row, so read fails here only when the query throws.
            if (!read("WITH d AS (DELETE FROM timed_override WHERE id = @p0 RETURNING 1) SELECT count(*) FROM d", ref deleted, ref errorMessage, overrideId))
            {
                return false;
            }
            // Deleting nothing returns false like a failure, but with its own message.
            if (deleted == 0)
            {
                errorMessage = "There is no timed override " + overrideId + ".";
            }
            return deleted > 0;
        }
    }
}
