/*
 * Reads and edits trend configuration, trend groups and their categories, per-user hidden groups,
 * and the stored samples of each trend. Sample data lives in one table per value kind:
 * ts_data_analog, ts_data_integer, ts_data_enum and ts_data_data. The samplesSql, count and
 * firstValue helpers build their SQL around the table name, as does SELECT_REPORT_SAMPLES through
 * string.Format. Group-to-trend rows in ts_group_trend hold a colour and an optional custom y
 * axis. CreateTSGroupTrend and the two UpdateTsGroupTrend overloads keep the limits and title NULL
 * whenever use_custom_y is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005
    {
        /// <summary>
        /// Ends with a space and no WHERE, so callers append either a WHERE clause or an ORDER BY.
        /// </summary>
        private const string SELECT_TREND_CONFIG = "SELECT trend_id AS \"TrendID\", name AS \"Name\", service_id AS \"ServiceID\", device_id AS \"DeviceID\", "
            + "device_trend_device_id AS \"DeviceTrendDeviceID\", device_trend_object_id AS \"DeviceTrendObjectID\", trend_type AS \"TrendType\", "
            + "property_type AS \"PropertyType\", enabled AS \"Enabled\" FROM ts_trend ";

        // The samples of trend @p0 from @p1 to @p2 as the report reads them: the value as text and the stored one.
        private const string SELECT_REPORT_SAMPLES = "SELECT time_stamp AS \"TimeStamp\", value::text AS \"Value\", value::text AS \"RawValue\" FROM {0} "
            + "WHERE trend_id = @p0 AND time_stamp BETWEEN @p1 AND @p2 ORDER BY time_stamp {1} LIMIT @p3";

        public void ReadTrendConfiguration(TrendDS.tsTrendConfigDataTable trends)
        {
            fill(trends, SELECT_TREND_CONFIG + "ORDER BY name");
        }

        public void ReadTrendConfigurationByTrendID(TrendDS.tsTrendConfigDataTable trends, int trendId)
        {
            fill(trends, SELECT_TREND_CONFIG + "WHERE trend_id = @p0", trendId);
        }

        public void ReadTrendConfigurationByGroupID(TrendDS.tsTrendConfigDataTable trends, int groupId)
        {
            // The IN subquery returns each trend once, in trend_id order, however its group
            // membership rows look.
            fill(trends, SELECT_TREND_CONFIG + "WHERE trend_id IN (SELECT trend_id FROM ts_group_trend WHERE group_id = @p0) ORDER BY trend_id", groupId);
        }

        public void ReadTrendType(int trendId, ref BACstac_Data_Type valueType, ref bool isCOV)
        {
            DataTable trend = new DataTable();
            fill(trend, "SELECT value_type, store_cov FROM ts_trend WHERE trend_id = @p0", trendId);
            // When the trend has no row, both ref arguments keep the values the caller passed in,
            // so callers should preset them.
            if (trend.Rows.Count > 0)
            {
                valueType = (BACstac_Data_Type)(int)trend.Rows[0][0];
                isCOV = (bool)trend.Rows[0][1];
            }
        }

        public bool ReadTrendTimeDisplayFormat(ref bool is24HourFormat, ref string errorMessage)
        {
            return read("SELECT trend_time_24h FROM site", ref is24HourFormat, ref errorMessage);
        }

        public Dictionary<int, string> GetTrendNames()
        {
            return names("SELECT trend_id, name FROM ts_trend ORDER BY name");
        }

        /// <summary>
        /// The names of the trends, in the order of the ids given.
        /// </summary>
        public Dictionary<int, string> GetTrendNames(ArrayList trendIds)
        {
            Dictionary<int, string> all = GetTrendNames();
            // Ids that are not among the known trends are dropped rather than raising an error.
            // For example, ids [4, 9] where only 4 exists give {4: its name}. Each element must be
            // a boxed int for Cast<int>, and the ids must be distinct because a repeated id makes
            // ToDictionary throw.
            return trendIds.Cast<int>().Where(all.ContainsKey).ToDictionary(id => id, id => all[id]);
        }

        public Dictionary<int, string> GetTrendGroupNames()
        {
            return names("SELECT group_id, name FROM ts_group ORDER BY name");
        }

        public ArrayList ReadTrendIDsByGroupID(int groupId)
        {
            DataTable trends = new DataTable();
            fill(trends, "SELECT trend_id FROM ts_group_trend WHERE group_id = @p0 ORDER BY trend_id", groupId);
            // Each trend_id is read as an int and boxed into the ArrayList, keeping trend_id
            // order.
            return new ArrayList(trends.AsEnumerable().Select(r => r.Field<int>(0)).ToList());
        }

        public void ReadTSGroupCategory(TrendDS.tsGroupCategoryDataTable categories)
        {
            fill(categories, "SELECT id AS \"Id\", category_name AS \"CategoryName\" FROM ts_group_category ORDER BY category_name");
        }

        public bool TsGroupCategoryExist(string categoryName)
        {
            return get("SELECT EXISTS(SELECT 1 FROM ts_group_category WHERE category_name = @p0)", false, categoryName);
        }

        public void CreateTrendGroupCategory(string categoryName)
        {
            scalar("INSERT INTO ts_group_category (category_name) VALUES (@p0)", categoryName);
        }

        /// <summary>
        /// Deletes the category with its groups.
        /// </summary>
        public void DeleteTSGroupCategory(int categoryId)
        {
            scalar("DELETE FROM ts_group_category WHERE id = @p0", categoryId);
        }

        public void ReadTSGroups(TrendDS.tsGroupDataTable groups)
        {
            fill(groups, "SELECT group_id AS \"GroupID\", name AS \"Name\", title AS \"Title\", high_value AS \"HighValue\", low_value AS \"LowValue\", "
                 + "cat_id AS \"CatId\" FROM ts_group ORDER BY name");
        }

        public bool ReadGroupNameExists(string groupName, int categoryId)
        {
            // The name is checked within one category only, so the same group name may exist under
            // two categories.
            return get("SELECT EXISTS(SELECT 1 FROM ts_group WHERE name = @p0 AND cat_id = @p1)", false, groupName, categoryId);
        }

        public void CreateTSGroup(string groupName, double lowValue, double highValue, string title, int categoryId)
        {
            scalar("INSERT INTO ts_group (name, low_value, high_value, title, cat_id) VALUES (@p0, @p1, @p2, @p3, @p4)", groupName, lowValue, highValue, title, categoryId);
        }

        public void DeleteTSGroup(int groupId, int categoryId)
        {
            // Both ids must match, so a group id paired with the wrong category deletes nothing.
            scalar("DELETE FROM ts_group WHERE group_id = @p0 AND cat_id = @p1", groupId, categoryId);
        }

        /// <summary>
        /// The trend groups hidden from one of the user's security groups.
        /// </summary>
        public void ReadTSTrendUserGroupByUserId(TrendDS.tsTrendUserGroupDataTable hiddenGroups, int userId)
        {
            // DISTINCT stops a trend group hidden from two of the user's security groups from
            // coming back twice.
            fill(hiddenGroups, "SELECT DISTINCT t.trend_group_id AS \"trendGroupId\" FROM ts_trend_user_group t JOIN user_group ug ON ug.group_id = t.group_id "
                 + "WHERE ug.user_id = @p0", userId);
        }

        public void ReadTrendsCustom(TrendDS.tsGroupTrend_Custom1DataTable groupTrends)
        {
            // Limits stored as NULL, as CreateTSGroupTrend writes them without a custom y axis,
            // come back as 0. Rows are ordered by group and then by trend.
            fill(groupTrends, "SELECT gt.trend_id AS \"TrendID\", gt.group_id AS \"GroupID\", t.name AS \"Name\", gt.title AS \"Title\", gt.color AS \"Color\", "
                 + "coalesce(gt.high_value, 0) AS \"HighValue\", coalesce(gt.low_value, 0) AS \"LowValue\", gt.use_custom_y AS \"UseCustomY\", "
                 + "t.store_cov AS \"StoreCOV\", t.value_type AS \"ValueType\", t.trend_type AS \"TrendType\", t.enabled AS \"Enabled\" "
                 + "FROM ts_group_trend gt JOIN ts_trend t ON t.trend_id = gt.trend_id ORDER BY gt.group_id, gt.trend_id");
        }

        public void ReadGroupTrendByGroupID(int groupId, ref TrendDS.tsGroupTrendDataTable groupTrends)
        {
            // The caller's table is replaced through the ref rather than appended to.
            groupTrends = new TrendDS.tsGroupTrendDataTable();
            fill(groupTrends, "SELECT group_id AS \"GroupID\", trend_id AS \"TrendID\", color AS \"Color\", use_custom_y AS \"UseCustomY\", title AS \"Title\", "
                 + "high_value AS \"HighValue\", low_value AS \"LowValue\" FROM ts_group_trend WHERE group_id = @p0 ORDER BY trend_id", groupId);
        }

        public int ReadTrendToGroupCount(int groupId)
        {
            return get("SELECT count(*) FROM ts_group_trend WHERE group_id = @p0", 0, groupId);
        }

        public bool ReadTSGroupTrendCustomExists(int groupId, int trendId)
        {
            return get("SELECT EXISTS(SELECT 1 FROM ts_group_trend WHERE group_id = @p0 AND trend_id = @p1)", false, groupId, trendId);
        }

        /// <summary>
        /// Assigns the trend to the group; without a custom y axis its minimum, maximum and title are not kept.
        /// </summary>
        public void CreateTSGroupTrend(int trendId, int groupId, int color, bool useCustomY, double minY, double maxY, string yTitle)
        {
            // The (object) casts give each conditional a type that null also fits. With useCustomY
            // false, low_value, high_value and title are stored as NULL even if minY is 10 and
            // maxY is 90.
            scalar("INSERT INTO ts_group_trend (trend_id, group_id, color, use_custom_y, low_value, high_value, title) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                   trendId, groupId, color, useCustomY, useCustomY ? (object)minY : null, useCustomY ? (object)maxY : null, useCustomY ? yTitle : null);
        }

        /// <summary>
        /// Sets the trend's colour in the group; it uses the group's y axis.
        /// </summary>
        public void UpdateTsGroupTrend(int trendId, int groupId, int color)
        {
            // Clearing use_custom_y also nulls the limits and title, leaving the row as
            // CreateTSGroupTrend writes it without a custom axis.
            scalar("UPDATE ts_group_trend SET color = @p2, use_custom_y = false, low_value = NULL, high_value = NULL, title = NULL WHERE trend_id = @p0 AND group_id = @p1",
                   trendId, groupId, color);
        }

        /// <summary>
        /// Sets the trend's colour and custom y axis in the group.
        /// </summary>
        public void UpdateTsGroupTrend(int trendId, int groupId, int color, double maxY, double minY, string yTitle)
        {
            // Arguments arrive as maxY then minY, but minY binds to @p3 (low_value) and maxY to
            // @p4 (high_value). For example, maxY 100 and minY 0 store low 0 and high 100.
            scalar("UPDATE ts_group_trend SET color = @p2, use_custom_y = true, low_value = @p3, high_value = @p4, title = @p5 WHERE trend_id = @p0 AND group_id = @p1",
                   trendId, groupId, color, minY, maxY, yTitle);
        }

        public void DeleteTSGroupTrend(int trendId, int groupId)
        {
            scalar("DELETE FROM ts_group_trend WHERE trend_id = @p0 AND group_id = @p1", trendId, groupId);
        }

        public void ReadTrendDataAnalog(TrendDS.tsDataAnalogDataTable samples, int trendId, DateTime start, DateTime end)
        {
            // BETWEEN includes both ends: a frame of 10:00 to 11:00 keeps samples stamped exactly
            // 10:00 and 11:00.
            fill(samples, samplesSql("ts_data_analog", true), trendId, start, end);
        }

        public void ReadTrendDataInteger(TrendDS.tsDataIntegerDataTable samples, int trendId)
        {
            // Without a frame only @p0 is bound, so the trend's whole history comes back in time
            // order.
            fill(samples, samplesSql("ts_data_integer", false), trendId);
        }

        public void ReadTrendDataInteger(TrendDS.tsDataIntegerDataTable samples, int trendId, DateTime start, DateTime end)
        {
            fill(samples, samplesSql("ts_data_integer", true), trendId, start, end);
        }

        public void ReadTrendDataEnum(TrendDS.tsDataEnumDataTable samples, int trendId)
        {
            fill(samples, samplesSql("ts_data_enum", false), trendId);
        }

        public void ReadTrendDataEnum(TrendDS.tsDataEnumDataTable samples, int trendId, DateTime start, DateTime end)
        {
            fill(samples, samplesSql("ts_data_enum", true), trendId, start, end);
        }

        public void ReadTrendDataData(TrendDS.tsDataDataDataTable samples, int trendId, DateTime start, DateTime end)
        {
            fill(samples, samplesSql("ts_data_data", true), trendId, start, end);
        }

        public uint ReadTrendDataAnalogCount(List<int> trendIds, DateTime start, DateTime end)
        {
            return count("ts_data_analog", trendIds, start, end);
        }

        public uint ReadTrendDataIntegerCount(List<int> trendIds, DateTime start, DateTime end)
        {
            return count("ts_data_integer", trendIds, start, end);
        }

        public uint ReadTrendDataEnumCount(List<int> trendIds, DateTime start, DateTime end)
        {
            return count("ts_data_enum", trendIds, start, end);
        }

        /// <summary>
        /// The latest maxRows samples of the trend in the time frame.
        /// </summary>
        public void ReadTrendDataAnalogByIDTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows)
        {
            // string.Format puts in the table name and DESC, so LIMIT @p3 keeps the newest maxRows
            // samples, listed newest first. For example, samples at minutes 1 to 5 with maxRows 3
            // give 5, 4, 3. Value and RawValue carry the same text.
            fill(samples, string.Format(SELECT_REPORT_SAMPLES, "ts_data_analog", "DESC"), trendId, start, end, maxRows);
        }

        public void ReadTrendDataIntegerByIDTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows)
        {
            fill(samples, string.Format(SELECT_REPORT_SAMPLES, "ts_data_integer", "DESC"), trendId, start, end, maxRows);
        }

        public void ReadTrendDataEnumCustomTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows)
        {
            fill(samples, string.Format(SELECT_REPORT_SAMPLES, "ts_data_enum", "DESC"), trendId, start, end, maxRows);
        }

        /// <summary>
        /// The first maxRows samples of the binary trend in the time frame, 1 or 0.
        /// </summary>
        public void ReadTrendDataEnumForBooleanTypeIDTop(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows)
        {
            // ASC keeps the earliest maxRows samples of the frame, listed oldest first.
            fill(samples, string.Format(SELECT_REPORT_SAMPLES, "ts_data_enum", "ASC"), trendId, start, end, maxRows);
        }

        public void ReadTrendDataEnumForBitstringTypeIDTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows)
        {
            // Bitstring samples are read from ts_data_data, not ts_data_enum.
            fill(samples, string.Format(SELECT_REPORT_SAMPLES, "ts_data_data", "DESC"), trendId, start, end, maxRows);
        }

        /// <summary>
        /// The trend's value at the time: its last sample up to then, empty when it has none.
        /// </summary>
        public string ReadTrendDataAnalogFirstVal(int trendId, DateTime time)
        {
            return firstValue("ts_data_analog", trendId, time);
        }

        public string ReadTrendDataIntegerFirstVal(int trendId, DateTime time)
        {
            return firstValue("ts_data_integer", trendId, time);
        }

        public string ReadTrendDataEnumCustomFirstVal(int trendId, DateTime time)
        {
            return firstValue("ts_data_enum", trendId, time);
        }

        private Dictionary<int, string> names(string sql)
        {
            DataTable rows = new DataTable();
            fill(rows, sql);
            // Column 0 becomes the int key and column 1 the string name. A repeated key makes
            // ToDictionary throw.
            return rows.AsEnumerable().ToDictionary(r => r.Field<int>(0), r => r.Field<string>(1));
        }

        // The samples of trend @p0 in time order, within the time frame @p1 to @p2 when inFrame.
        private static string samplesSql(string table, bool inFrame)
        {
            // The table name is spliced into the text rather than bound, and every caller here
            // passes a fixed literal. For example, ("ts_data_enum", false) gives "... FROM
            // ts_data_enum WHERE trend_id = @p0 ORDER BY time_stamp".
            return "SELECT trend_id AS \"TrendID\", time_stamp AS \"TimeStamp\", value AS \"Value\" FROM " + table + " WHERE trend_id = @p0"
                + (inFrame ? " AND time_stamp BETWEEN @p1 AND @p2" : string.Empty) + " ORDER BY time_stamp";
        }

        private uint count(string table, List<int> trendIds, DateTime start, DateTime end)
        {
            // The list is sent as one array parameter for ANY(@p0), so an empty list matches no
            // row and the count is 0. The count spans every listed trend within the inclusive
            // frame.
            return get("SELECT count(*) FROM " + table + " WHERE trend_id = ANY(@p0) AND time_stamp BETWEEN @p1 AND @p2", 0u, trendIds.ToArray(), start, end);
        }

        private string firstValue(string table, int trendId, DateTime time)
        {
            // DESC with LIMIT 1 takes the latest sample stamped at or before the time, and
            // value::text makes every table's value come back as text. For example, samples at
            // 9:00 and 9:30 with a time of 9:15 give the 9:00 value.
            return get("SELECT value::text FROM " + table + " WHERE trend_id = @p0 AND time_stamp <= @p1 ORDER BY time_stamp DESC LIMIT 1", string.Empty, trendId, time);
        }
    }
}
