namespace NortaZo.TC.Globals
{
    /// <summary>
    /// The kinds of TORDAVEX service a site registers. Files from different versions spell a kind differently;
    /// every spelling they use is here, the aliases sharing one value.
    /// </summary>
    public enum TORDAVEXServiceType
    {
        Unknown = 0,
        None = Unknown,
        BACnetService = 1,
        BACNET = BACnetService,
        KMCSERVICE_BACNET_SERVICE = BACnetService,
        KMDService = 2,
        KMD = KMDService,
        KMCSERVICE_KMD_SERVICE = KMDService,
        Notification = 3,
        NOTIFICATION = Notification,
        TrendSvc = 4,
        PROTOCOL_GATEWAY_SERVICE = 5,
        KMCSERVICE_PROTOCOL_GATEWAY_SERVICE = PROTOCOL_GATEWAY_SERVICE,
        OPCService = 6,
        SystemMonitor = 7
    }
}
