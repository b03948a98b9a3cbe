/*
 * Holds the site's services and devices as two typed tables. The constructor names the dataset and
 * adds the Service and Device tables, each declaring its columns as alternating name and type
 * pairs. Each typed row reads a column by name and casts it to the type its table declares. The
 * rows expose getters only, and both tables start empty.
 */
using System.Data;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Typed DataSet of the site's structure: the registered TORDAVEX services and the devices they reach.
    /// </summary>
    public class TotalControlDBStructure : DataSet
    {
        public TotalControlDBStructure()
        {
            DataSetName = "TotalControlDBStructure";
            // Tables are added in this order, so Tables[0] is Service and Tables[1] is Device; the
            // two names must stay distinct, or the second Add fails.
            Tables.Add(new ServiceDataTable());
            Tables.Add(new DeviceDataTable());
        }

        public class ServiceDataTable : DalTable<ServiceRow>
        {
            public ServiceDataTable()
                : base("Service", b => new ServiceRow(b), "ServiceID", typeof(int), "IPAddress", typeof(string), "Port", typeof(int), "ServiceType", typeof(int))
            {
            }

            public int Count
            {
                // Rows.Count also counts rows marked Deleted that have not yet been accepted.
                get { return Rows.Count; }
            }
        }

        public class ServiceRow : DataRow
        {
            internal ServiceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ServiceID
            {
                // This is an unboxing cast, so a DBNull value in this column throws
                // InvalidCastException; the string getters use as and return null instead.
                get { return (int)this["ServiceID"]; }
            }

            public string IPAddress
            {
                get { return this["IPAddress"] as string; }
            }

            public int Port
            {
                get { return (int)this["Port"]; }
            }

            public TORDAVEXServiceType ServiceType
            {
                // The enum cast does not check the number, so a stored value with no named member
                // comes back as that bare number.
                get { return (TORDAVEXServiceType)(int)this["ServiceType"]; }
            }
        }

        public class DeviceDataTable : DalTable<DeviceRow>
        {
            public DeviceDataTable()
                : base("Device", b => new DeviceRow(b), "Name", typeof(string), "InstanceID", typeof(uint), "VendorID", typeof(uint),
                       "Model", typeof(string), "Firmware", typeof(string), "APDUSize", typeof(uint))
            {
            }
        }

        public class DeviceRow : DataRow
        {
            internal DeviceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Name
            {
                get { return this["Name"] as string; }
            }

            public uint InstanceID
            {
                // The cast must match the uint column type exactly; the uint getters throw on
                // DBNull like the int ones.
                get { return (uint)this["InstanceID"]; }
            }

            public uint VendorID
            {
                get { return (uint)this["VendorID"]; }
            }

            public string Model
            {
                get { return this["Model"] as string; }
            }

            public string Firmware
            {
                get { return this["Firmware"] as string; }
            }

            public uint APDUSize
            {
                get { return (uint)this["APDUSize"]; }
            }
        }
    }
}
