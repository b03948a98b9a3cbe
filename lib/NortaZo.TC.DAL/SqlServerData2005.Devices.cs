/*
 * Looks up one device of a service's device table for the device views, returning null when no row
 * matches.
 */
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005
    {
        public void GetDeviceInfo(int serviceId, uint deviceInstance, out TotalControlDBStructure.DeviceRow device)
        {
            TotalControlDBStructure.DeviceDataTable devices = new TotalControlDBStructure.DeviceDataTable();
            // The instance is bound as long so uint values above int's range still fit. The
            // aliases match the columns of the typed DeviceDataTable.
            fill(devices, "SELECT name AS \"Name\", instance_id AS \"InstanceID\", vendor_id AS \"VendorID\", model AS \"Model\", firmware AS \"Firmware\", "
                 + "apdu_size AS \"APDUSize\" FROM device WHERE service_id = @p0 AND instance_id = @p1", serviceId, (long)deviceInstance);
            device = devices.Rows.Count > 0 ? devices[0] : null;
        }

        public void ReadKmdDeviceByNetworkIDAndDevice(int networkId, KMDDeviceID deviceId, ref NetworkStructure.KMDDeviceRow device)
        {
            NetworkStructure.KMDDeviceDataTable devices = new NetworkStructure.KMDDeviceDataTable();
            // networkId is matched against service_id, and only the instance of the KMD device id
            // is used.
            fill(devices, "SELECT instance_id AS \"DeviceID\", name AS \"Name\" FROM device WHERE service_id = @p0 AND instance_id = @p1",
                 networkId, (long)deviceId.DeviceInstance);
            device = devices.Rows.Count > 0 ? devices[0] : null;
        }
    }
}
