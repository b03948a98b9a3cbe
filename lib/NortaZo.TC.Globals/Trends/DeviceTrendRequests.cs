using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// A trend logged in a device: the trend log object <see cref="ObjectID"/> of device <see cref="DeviceID"/>, reached
    /// through the protocol data service <see cref="ProtocolServiceID"/>, whose records are stored as trend <see cref="TrendID"/>.
    /// </summary>
    [Serializable]
    public class DeviceTrendInfo
    {
        public DeviceTrendInfo(int trendID, int protocolServiceID, uint deviceID, uint objectID, DateTime lastRecord, short trendType)
        {
            TrendID = trendID;
            ProtocolServiceID = protocolServiceID;
            DeviceID = deviceID;
            ObjectID = objectID;
            LastRecord = lastRecord;
            TrendType = trendType;
        }

        public int TrendID { get; }

        public int ProtocolServiceID { get; }

        public uint DeviceID { get; }

        public uint ObjectID { get; }

        /// <summary>The time of the newest record already stored (DateTime.MinValue: none known).</summary>
        public DateTime LastRecord { get; }

        public short TrendType { get; }
    }

    /// <summary>
    /// Asks the Trend service to read the trend logs of the devices now and store their new records in the site database.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestReadDeviceTrends : Request
    {
        public TORDAVEXRequestReadDeviceTrends(int serviceID, DeviceTrendInfo[] deviceTrends)
            : base(serviceID)
        {
            DeviceTrends = deviceTrends;
        }

        public DeviceTrendInfo[] DeviceTrends { get; }
    }
}
