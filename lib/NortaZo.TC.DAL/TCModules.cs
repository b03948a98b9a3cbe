namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The portal modules a security group may be granted. Files from different versions spell a module
    /// differently; every spelling they use is here, the aliases sharing one value (the value stored in group_module.module).
    /// </summary>
    public enum TCModules
    {
        Reporting = 1,
        Reports = Reporting,
        AllPointReport = Reporting,
        BAC_AllPointReport = Reporting,
        BACnetModul = Reporting,
        Tridium = Reporting,
        AuditLog = Reporting,
        Trend = 2,
        TrendViewer = Trend,
        TrendReport = Trend,
        ConfigurationTrend = 3,
        Trends = ConfigurationTrend,
        AlarmViewer = 4,
        AlarmManagement = AlarmViewer,
        CriticalAlarms = AlarmViewer,
        Schedules = 5,
        Scheduler = Schedules,
        WebApp_ScheduleViewer = Schedules
    }
}
