namespace NortaZo.TC.IntegrationGlobals
{
    /// <summary>
    /// The kind of a virtual schedule (the site database's virtual_schedule.schedule_type). Files from different versions
    /// name a kind differently; every name they use is here, the aliases sharing one value.
    /// </summary>
    public enum TORDAVEXScheduleType
    {
        /// <summary>Kept in BACnet schedule objects: a weekly schedule, exceptions, effective period and default.</summary>
        Bacnet = 0,
        KMCSCHED_BACNET = Bacnet,
        TORDAVEXWeekly = Bacnet,
        KMCBACnetSchedule = Bacnet,
        Schedule = Bacnet,
        BOOLEAN = Bacnet,

        /// <summary>The weekly schedule of KMD controllers: 4 on/off slots a day and the two overrides.</summary>
        Weekly = 1,
        KMCSCHED_KMD = Weekly,
        TORDAVEXOverride = Weekly,
        KMDWeekly = Weekly,
        TORDAVEXScheduleWeekly = Weekly,

        /// <summary>The annual schedule of KMD controllers: the days of the year it is on.</summary>
        Annual = 2,
        KMCSCHED_KMD_ANNUAL = Annual,
        KMCKMD = Annual,

        /// <summary>Run by the Protocol Gateway's process agent from rows of the site database.</summary>
        PCBased = 3,
        KMCSCHED_PCBASED = PCBased,
        TORDAVEXPcBased = PCBased
    }
}
