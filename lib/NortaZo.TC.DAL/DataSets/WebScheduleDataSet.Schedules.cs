/*
 * Adds four typed tables to the schedule dataset: schedule categories, virtual schedules placed in
 * a category through CatID, the ids of the virtual schedules hidden from a user, and the schedule
 * objects reached for a virtual schedule. Each table declares its columns as name and type pairs.
 * Every row getter here casts or unboxes its column, strings included, so every one throws on
 * DBNull. Nothing here is settable.
 */
using System.Data;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The schedule tree (categories and virtual schedules), the virtual schedules hidden from a user, and the schedule
    /// objects of a virtual schedule with the service they are reached through (KMD: the service and its network).
    /// </summary>
    public partial class WebScheduleDataSet
    {
        public class CategoryDataTable : DalTable<CategoryRow>
        {
            /// <summary>
            /// Category ID is the value that VirtualSchedule.CatID refers to.
            /// </summary>
            public CategoryDataTable()
                : base("Category", b => new CategoryRow(b), "ID", typeof(int), "Name", typeof(string))
            {
            }
        }

        public class CategoryRow : DataRow
        {
            internal CategoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID
            {
                get { return (int)this["ID"]; }
            }

            public string Name
            {
                // Name uses a direct cast, so a DBNull name throws rather than returning null.
                get { return (string)this["Name"]; }
            }
        }

        /// <summary>Virtual schedules: CatID 0 is unassigned; ScheduleType is TORDAVEXScheduleType.</summary>
        public class VirtualScheduleDataTable : DalTable<VirtualScheduleRow>
        {
            /// <summary>
            /// ScheduleType is stored as a plain int, and the row returns it unconverted, so cast
            /// it to compare it with TORDAVEXScheduleType values.
            /// </summary>
            public VirtualScheduleDataTable()
                : base("VirtualSchedule", b => new VirtualScheduleRow(b), "ID", typeof(int), "CatID", typeof(int), "Name", typeof(string), "NumTV", typeof(int),
                       "NumExc", typeof(int), "ScheduleType", typeof(int))
            {
            }
        }

        public class VirtualScheduleRow : DataRow
        {
            internal VirtualScheduleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID
            {
                get { return (int)this["ID"]; }
            }

            public int CatID
            {
                // Grouping schedules by CatID puts every schedule with CatID 0 in the unassigned
                // set, whatever the Category table holds.
                get { return (int)this["CatID"]; }
            }

            public string Name
            {
                get { return (string)this["Name"]; }
            }

            public int NumTV
            {
                get { return (int)this["NumTV"]; }
            }

            public int NumExc
            {
                get { return (int)this["NumExc"]; }
            }

            public int ScheduleType
            {
                get { return (int)this["ScheduleType"]; }
            }
        }

        public class scheduleUserGroupDataTable : DalTable<scheduleUserGroupRow>
        {
            /// <summary>
            /// Each row holds the id of one hidden virtual schedule; no key is declared, so an id
            /// may repeat.
            /// </summary>
            public scheduleUserGroupDataTable()
                : base("scheduleUserGroup", b => new scheduleUserGroupRow(b), "scheduleId", typeof(int))
            {
            }
        }

        public class scheduleUserGroupRow : DataRow
        {
            internal scheduleUserGroupRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int scheduleId
            {
                // Match this against VirtualScheduleRow.ID to leave hidden schedules out of a
                // list.
                get { return (int)this["scheduleId"]; }
            }
        }

        /// <summary>Schedule objects: ParentServiceID is the service, ServiceID the network on it (KMD).</summary>
        public class ScheduleObjectPlusDataTable : DalTable<ScheduleObjectPlusRow>
        {
            /// <summary>
            /// DeviceID and ObjectID are uint columns, so their getters must unbox uint exactly,
            /// while the two service ids are int.
            /// </summary>
            public ScheduleObjectPlusDataTable()
                : base("ScheduleObjectPlus", b => new ScheduleObjectPlusRow(b), "ParentServiceID", typeof(int), "ServiceID", typeof(int), "DeviceID", typeof(uint),
                       "ObjectID", typeof(uint))
            {
            }
        }

        public class ScheduleObjectPlusRow : DataRow
        {
            internal ScheduleObjectPlusRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ParentServiceID
            {
                get { return (int)this["ParentServiceID"]; }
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
        }
    }
}
