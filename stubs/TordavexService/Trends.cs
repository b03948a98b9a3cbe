// Stand-in for the TORDAVEX Trend service's upload of the trend logs kept in devices: it reads each trend log's records
// from the device model and stores those newer than the trend's last stored sample in the site database (settings
// dbServer, dbName), in the sample table of the trend's value type, as the real service does.
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;

namespace TordavexService
{
    internal static class Trends
    {
        public static void AddHandlers(TordavexServer server)
        {
            server.Handle<TORDAVEXRequestReadDeviceTrends>(request =>
            {
                string database = SqlServerData2005.ConnectionString(server.Settings["dbServer"], server.Settings["dbName"]);
                foreach (DeviceTrendInfo trend in request.DeviceTrends)
                {
                    BacnetTrendLog log = DeviceModel.Current.BacnetDevices
                        .Where(device => device.ServiceID == trend.ProtocolServiceID && device.Instance == trend.DeviceID)
                        .SelectMany(device => device.TrendLogs).FirstOrDefault(l => l.Instance == trend.ObjectID);
                    if (log == null)
                    {
                        return new TORDAVEXErrorResponse(request, "Device " + trend.DeviceID + " has no trend log " + trend.ObjectID + ".");
                    }
                    store(database, trend.TrendID, log.Records());
                }
                return new TORDAVEXResponseSuccess(request);
            });
        }

        private static void store(string database, int trendId, IEnumerable<KeyValuePair<DateTime, string>> records)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(database))
            {
                connection.Open();
                NpgsqlCommand valueType = new NpgsqlCommand("SELECT value_type FROM ts_trend WHERE trend_id = @p0", connection);
                valueType.Parameters.AddWithValue("p0", trendId);
                string[] table = sampleTable((BACstac_Data_Type)(int)valueType.ExecuteScalar());
                foreach (KeyValuePair<DateTime, string> record in records)
                {
                    NpgsqlCommand insert = new NpgsqlCommand("INSERT INTO " + table[0] + " (trend_id, time_stamp, value) SELECT @p0, @p1, @p2::" + table[1]
                        + " WHERE NOT EXISTS (SELECT 1 FROM " + table[0] + " WHERE trend_id = @p0 AND time_stamp >= @p1)", connection);
                    insert.Parameters.AddWithValue("p0", trendId);
                    insert.Parameters.AddWithValue("p1", record.Key);
                    insert.Parameters.AddWithValue("p2", record.Value);
                    insert.ExecuteNonQuery();
                }
            }
        }

        // The sample table of the value type and the type of its values.
        private static string[] sampleTable(BACstac_Data_Type valueType)
        {
            switch (valueType)
            {
                case BACstac_Data_Type.bacNetTypeInteger:
                    return new[] { "ts_data_integer", "integer" };
                case BACstac_Data_Type.bacNetTypeBool:
                case BACstac_Data_Type.bacNetTypeEnumerated:
                case BACstac_Data_Type.bacNetTypeEnum:
                    return new[] { "ts_data_enum", "integer" };
                case BACstac_Data_Type.bacNetTypeFile:
                    return new[] { "ts_data_data", "text" };
                default:
                    return new[] { "ts_data_analog", "double precision" };
            }
        }
    }
}
