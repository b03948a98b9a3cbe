/*
 * Declares the trend members of ITcData, which SqlServerData2005 implements, so each member added
 * here must be implemented in one of that class's parts. Readers fill a typed TrendDS or
 * ReportingDataset table the caller passes rather than returning one. ReadTrendTimeDisplayFormat
 * is the only member taking an errorMessage. The rest return void, bools, counts, names or
 * strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Trends: their configuration, the trend groups and categories the viewer shows them in, and their stored samples.
    /// </summary>
    public partial interface ITcData
    {
        void ReadTrendConfiguration(TrendDS.tsTrendConfigDataTable trends);
        void ReadTrendConfigurationByTrendID(TrendDS.tsTrendConfigDataTable trends, int trendId);
        void ReadTrendConfigurationByGroupID(TrendDS.tsTrendConfigDataTable trends, int groupId);
        /// <summary>
        /// Both results come back through ref parameters. The void return tells nothing about
        /// success.
        /// </summary>
        void ReadTrendType(int trendId, ref BACstac_Data_Type valueType, ref bool isCOV);
        bool ReadTrendTimeDisplayFormat(ref bool is24HourFormat, ref string errorMessage);
        Dictionary<int, string> GetTrendNames();
        /// <summary>
        /// The ArrayList is untyped, so the type of its ids is not checked at compile time. The
        /// count methods take List&lt;int&gt; instead.
        /// </summary>
        Dictionary<int, string> GetTrendNames(ArrayList trendIds);
        Dictionary<int, string> GetTrendGroupNames();
        ArrayList ReadTrendIDsByGroupID(int groupId);

        void ReadTSGroupCategory(TrendDS.tsGroupCategoryDataTable categories);
        bool TsGroupCategoryExist(string categoryName);
        void CreateTrendGroupCategory(string categoryName);
        void DeleteTSGroupCategory(int categoryId);
        void ReadTSGroups(TrendDS.tsGroupDataTable groups);
        bool ReadGroupNameExists(string groupName, int categoryId);
        void CreateTSGroup(string groupName, double lowValue, double highValue, string title, int categoryId);
        void DeleteTSGroup(int groupId, int categoryId);
        void ReadTSTrendUserGroupByUserId(TrendDS.tsTrendUserGroupDataTable hiddenGroups, int userId);

        void ReadTrendsCustom(TrendDS.tsGroupTrend_Custom1DataTable groupTrends);
        /// <summary>
        /// Unlike the other readers, the table is passed by ref, so the callee may replace the
        /// instance. Read it from the variable after the call.
        /// </summary>
        void ReadGroupTrendByGroupID(int groupId, ref TrendDS.tsGroupTrendDataTable groupTrends);
        int ReadTrendToGroupCount(int groupId);
        bool ReadTSGroupTrendCustomExists(int groupId, int trendId);
        /// <summary>
        /// The axis bounds come here as minY, maxY.
        /// </summary>
        void CreateTSGroupTrend(int trendId, int groupId, int color, bool useCustomY, double minY, double maxY, string yTitle);
        /// <summary>
        /// Changes only the colour and leaves the axis settings out.
        /// </summary>
        void UpdateTsGroupTrend(int trendId, int groupId, int color);
        /// <summary>
        /// The bounds come in the order maxY, minY, the reverse of CreateTSGroupTrend, so pass them
        /// by name or check the order.
        /// </summary>
        void UpdateTsGroupTrend(int trendId, int groupId, int color, double maxY, double minY, string yTitle);
        void DeleteTSGroupTrend(int trendId, int groupId);

        /// <summary>
        /// Analog and Data readers take only a time range. Integer and Enum also have overloads
        /// without start and end.
        /// </summary>
        void ReadTrendDataAnalog(TrendDS.tsDataAnalogDataTable samples, int trendId, DateTime start, DateTime end);
        void ReadTrendDataInteger(TrendDS.tsDataIntegerDataTable samples, int trendId);
        void ReadTrendDataInteger(TrendDS.tsDataIntegerDataTable samples, int trendId, DateTime start, DateTime end);
        void ReadTrendDataEnum(TrendDS.tsDataEnumDataTable samples, int trendId);
        void ReadTrendDataEnum(TrendDS.tsDataEnumDataTable samples, int trendId, DateTime start, DateTime end);
        void ReadTrendDataData(TrendDS.tsDataDataDataTable samples, int trendId, DateTime start, DateTime end);
        /// <summary>
        /// Counts over several trends at once and returns a uint.
        /// </summary>
        uint ReadTrendDataAnalogCount(List<int> trendIds, DateTime start, DateTime end);
        uint ReadTrendDataIntegerCount(List<int> trendIds, DateTime start, DateTime end);
        uint ReadTrendDataEnumCount(List<int> trendIds, DateTime start, DateTime end);

        /// <summary>
        /// These five readers write into the same BACnet_TrendDataTable type whatever the trend's
        /// value type, each taking a range and maxRows. Only the Boolean one's name lacks
        /// KeepLatest.
        /// </summary>
        void ReadTrendDataAnalogByIDTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows);
        void ReadTrendDataIntegerByIDTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows);
        void ReadTrendDataEnumCustomTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows);
        void ReadTrendDataEnumForBooleanTypeIDTop(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows);
        void ReadTrendDataEnumForBitstringTypeIDTopKeepLatest(ReportingDataset.BACnet_TrendDataTable samples, int trendId, DateTime start, DateTime end, int maxRows);
        /// <summary>
        /// Returns a single value for one point in time as a string, with one method for each of
        /// the analog, integer and enum stores.
        /// </summary>
        string ReadTrendDataAnalogFirstVal(int trendId, DateTime time);
        string ReadTrendDataIntegerFirstVal(int trendId, DateTime time);
        string ReadTrendDataEnumCustomFirstVal(int trendId, DateTime time);
    }
}
