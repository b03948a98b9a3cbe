using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The devices the protocol data services reach.
    /// </summary>
    public partial interface ISiteData
    {
        /// <summary>The BACnet device of the service; null when the service does not know it.</summary>
        void GetDeviceInfo(int serviceId, uint deviceInstance, out TotalControlDBStructure.DeviceRow device);

        /// <summary>The controller of the KMD network; null when the network does not know it.</summary>
        void ReadKmdDeviceByNetworkIDAndDevice(int networkId, KMDDeviceID deviceId, ref NetworkStructure.KMDDeviceRow device);
    }
}
