/*
 * Builds a DataSet holding one KMDDevice table, whose rows carry a device ID and a name. Rows are
 * made through DalTable's builder, and the table has no key.
 */
using System.Data;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Typed DataSet of the site's networks: the KMD controllers of a network.
    /// </summary>
    public class NetworkStructure : DataSet
    {
        public NetworkStructure()
        {
            DataSetName = "NetworkStructure";
            Tables.Add(new KMDDeviceDataTable());
        }

        public class KMDDeviceDataTable : DalTable<KMDDeviceRow>
        {
            /// <summary>
            /// DeviceID is typed uint, so values must be stored as uint.
            /// </summary>
            public KMDDeviceDataTable()
                : base("KMDDevice", b => new KMDDeviceRow(b), "DeviceID", typeof(uint), "Name", typeof(string))
            {
            }
        }

        public class KMDDeviceRow : DataRow
        {
            internal KMDDeviceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public uint DeviceID
            {
                // Unboxes as uint, which matches the column type. A DBNull value throws.
                get { return (uint)this["DeviceID"]; }
            }

            public string Name
            {
                // Returns null when Name is DBNull.
                get { return this["Name"] as string; }
            }
        }
    }
}
