namespace NortaZo.TC.Globals
{
    /// <summary>
    /// The protocol a protocol data service speaks; BACnet and KMD are numbered as the service types that speak them
    /// (TORDAVEXServiceType.BACnetService, KMDService). BACnet and Bacnet are one.
    /// </summary>
    public enum TORDAVEXProtocolType
    {
        BACnet = 1,
        Bacnet = BACnet,
        KMD = 2,
        PG_BACNET = 3,
        PG_OT = 4
    }
}
