using System.Data;

namespace NortaZo.TC.DAL.ReportingDatasetTableAdapters { internal static class NamespaceAnchor { } }

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Typed DataSet of the reports: the points of the all-point snapshots as each report selects them.
    /// Other reports' tables are in the other parts of this class.
    /// </summary>
    public partial class ReportingDataset : DataSet
    {
        /// <summary>
        /// BACnet objects: Priority is the active command priority (null when none is commanded), RunTimeHours the
        /// object's elapsed active time (null when it keeps none).
        /// </summary>
        public class BACnet_AllPointDataTable : DalTable<BACnet_AllPointRow>
        {
            public BACnet_AllPointDataTable()
                : base("BACnet_AllPoint", b => new BACnet_AllPointRow(b), "DeviceInstance", typeof(int), "DeviceName", typeof(string),
                       "ObjectID", typeof(string), "ObjectName", typeof(string), "PresentValue", typeof(string), "Priority", typeof(int),
                       "OutOfService", typeof(bool), "RunTimeHours", typeof(double))
            {
            }
        }

        public class BACnet_AllPointRow : DataRow
        {
            internal BACnet_AllPointRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class KMD_AllPointDataTable : DalTable<KMD_AllPointRow>
        {
            public KMD_AllPointDataTable()
                : base("KMD_AllPoint", b => new KMD_AllPointRow(b), "DeviceInstance", typeof(int), "DeviceName", typeof(string),
                       "PointID", typeof(string), "PointName", typeof(string), "PresentValue", typeof(string), "Units", typeof(string),
                       "Manual", typeof(bool), "Decommissioned", typeof(bool))
            {
            }
        }

        public class KMD_AllPointRow : DataRow
        {
            internal KMD_AllPointRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string PresentValue
            {
                get { return this["PresentValue"] as string; }
                set { this["PresentValue"] = value; }
            }
        }

        /// <summary>
        /// KMD points as commissioning lists them: Mode "Auto" or "Manual", Status "Commissioned" or "Decommissioned".
        /// </summary>
        public class KMD_CommissionDataTable : DalTable<KMD_CommissionRow>
        {
            public KMD_CommissionDataTable()
                : base("KMD_Commission", b => new KMD_CommissionRow(b), "DeviceName", typeof(string), "PointID", typeof(string),
                       "PointName", typeof(string), "PresentValue", typeof(string), "Units", typeof(string), "Mode", typeof(string),
                       "Status", typeof(string))
            {
            }
        }

        public class KMD_CommissionRow : DataRow
        {
            internal KMD_CommissionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
