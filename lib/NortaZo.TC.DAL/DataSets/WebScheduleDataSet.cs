using System.Data;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Typed DataSet of the schedules: the BACnet schedule objects a virtual schedule keeps its schedule in, each with
    /// the status of the last write to it (Completed: the write ended in an error).
    /// </summary>
    public partial class WebScheduleDataSet : DataSet
    {
        public WebScheduleDataSet()
        {
            DataSetName = "WebScheduleDataSet";
            Tables.Add(new ScheduleObjectDataTable());
        }

        public class ScheduleObjectDataTable : DalTable<ScheduleObjectRow>
        {
            public ScheduleObjectDataTable()
                : base("ScheduleObject", b => new ScheduleObjectRow(b), "Master", typeof(bool), "ServiceID", typeof(int), "DeviceID", typeof(uint), "ObjectID", typeof(uint),
                       "DeviceName", typeof(string), "ObjectName", typeof(string), "Status", typeof(string), "Completed", typeof(bool))
            {
            }
        }

        public class ScheduleObjectRow : DataRow
        {
            internal ScheduleObjectRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>Whether this is the object the virtual schedule is read from.</summary>
            public bool Master
            {
                get { return (bool)this["Master"]; }
            }

            public int ServiceID
            {
                get { return (int)this["ServiceID"]; }
            }

            public uint DeviceID
            {
                get { return (uint)this["DeviceID"]; }
            }

            public uint ObjectID
            {
                get { return (uint)this["ObjectID"]; }
            }

            public string DeviceName
            {
                get { return this["DeviceName"] as string; }
            }

            public string ObjectName
            {
                get { return this["ObjectName"] as string; }
            }

            public string Status
            {
                get { return this["Status"] as string; }
                set { this["Status"] = value; }
            }

            public bool Completed
            {
                get { return (bool)this["Completed"]; }
                set { this["Completed"] = value; }
            }
        }
    }
}
