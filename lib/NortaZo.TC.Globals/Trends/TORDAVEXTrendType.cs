namespace NortaZo.TC.Globals
{
    /// <summary>
    /// How a trend is recorded (the trend configuration's TrendType). Files from different versions name the kinds
    /// differently; the names sharing a number are one kind: 1 stored by the Trend service on change of value,
    /// 5 polled by the Trend service, 7 from an OPC server, 2, 4, 6 and 8 logged in the device and uploaded from it.
    /// </summary>
    public enum TORDAVEXTrendType
    {
        COV = 1,
        StoreTrendCov = COV,
        DeviceAverage = 2,
        LogTrend = DeviceAverage,
        NetworkVariableSummary = 3,
        DeviceMin = 4,
        StoreTrend = DeviceMin,
        Interval = 5,
        PolledTrend = Interval,
        NetworkSummary = 6,
        RunTimeLog = NetworkSummary,
        OPCTrend = 7,
        DeviceMax = 8,
        StoreTrendMultiple = DeviceMax,
        ConditionalTrend = 9,
        EventLog = 10
    }
}
