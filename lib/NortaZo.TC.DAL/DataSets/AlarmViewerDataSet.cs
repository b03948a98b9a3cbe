/*
 * Builds a typed DataSet that holds the alarm list table and the event parameter table. Each table
 * names its columns from (name, type) pairs and makes its own row class, so rows coming back from
 * the table are already typed. The alarm table builds its columns itself rather than through
 * DalTable, and it keys rows by ID, so lookups and duplicate checks both rest on that key. The row
 * properties cast the raw column values; reading a non-string column that holds DBNull throws, so
 * the Is...Null methods are to be checked first.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;

namespace NortaZo.TC.DAL.AlarmViewerDataSetTableAdapters { internal static class NamespaceAnchor { } }

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Typed DataSet of the alarms: the alarm list (one row per alarm; times not come are Globals.Constants.MIN_DATETIME)
    /// and the event parameters of an alarm.
    /// </summary>
    public class AlarmViewerDataSet : DataSet
    {
        /// <summary>
        /// The tables are added in this order, so the alarm list is Tables[0] and the event
        /// parameters are Tables[1].
        /// </summary>
        public AlarmViewerDataSet()
        {
            DataSetName = "AlarmViewerDataSet";
            Tables.Add(new AlarmQuickViewDataTable());
            Tables.Add(new ConditionalEventParametersDataTable());
        }

        /// <summary>
        /// The alarm list, keyed by ID. It travels whole in the Notification service's alarm report, so it keeps
        /// its type when serialized; it is a collection of its rows, as Mono's paged data binding counts a bound table.
        /// </summary>
        [Serializable]
        public class AlarmQuickViewDataTable : TypedTableBase<AlarmQuickViewRow>, ICollection
        {
            public AlarmQuickViewDataTable()
            {
                TableName = "AlarmQuickView";
                // Holds alternating column names and types: an even index is a name and the next
                // index is its type. There are 23 pairs in all.
                object[] columns = { "ID", typeof(int), "BACTimeStamp", typeof(DateTime), "Message", typeof(string), "DecodedAlarmMessage", typeof(string),
                                     "DeviceName", typeof(string), "DeviceNameAndMnemonic", typeof(string), "ObjectName", typeof(string),
                                     "ObjectNameAndMnemonic", typeof(string), "ObjectMnemonic", typeof(string), "DeviceInstance", typeof(int),
                                     "ToState", typeof(int), "FromState", typeof(int), "EventType", typeof(int), "NotificationType", typeof(int),
                                     "NotificationClass", typeof(int), "Priority", typeof(int), "ProcessID", typeof(int), "AckRequired", typeof(bool),
                                     "AckError", typeof(bool), "AckTimeUser", typeof(DateTime), "AckTimeDevice", typeof(DateTime), "AckSentTime", typeof(DateTime) };
                // Steps two at a time, taking a name from columns[i] and its type from columns[i +
                // 1]. If a type were missing from the end of the array, columns[i + 1] would
                // throw.
                for (int i = 0; i < columns.Length; i += 2)
                {
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                }
                // The key lets FindByID work through Rows.Find. It also makes adding a second row
                // with an ID already present throw a ConstraintException.
                PrimaryKey = new[] { Columns["ID"] };
            }

            /// <summary>
            /// Called by binary deserialization of the table. The base constructor restores the
            /// schema and the rows from info.
            /// </summary>
            protected AlarmQuickViewDataTable(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// Is the public Count and also serves as ICollection.Count. It counts the rows
            /// currently in Rows, deleted-but-not-accepted rows included.
            /// </summary>
            public int Count
            {
                get { return Rows.Count; }
            }

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                // Returns the table itself, so anyone locking SyncRoot is locking the table.
                get { return this; }
            }

            void ICollection.CopyTo(Array array, int index)
            {
                // Copies the DataRow objects into array from index onward. The array must have
                // room for Count elements after index.
                Rows.CopyTo(array, index);
            }

            public AlarmQuickViewRow FindByID(int id)
            {
                // Looks the row up by the ID key and returns null when no row has that ID.
                return (AlarmQuickViewRow)Rows.Find(id);
            }

            public AlarmQuickViewRow NewAlarmQuickViewRow()
            {
                // NewRow builds the row through NewRowFromBuilder, which makes this cast succeed.
                // The row stays detached until it is passed to AddAlarmQuickViewRow.
                return (AlarmQuickViewRow)NewRow();
            }

            public void AddAlarmQuickViewRow(AlarmQuickViewRow row)
            {
                // Throws if the row's ID is already in the table, because ID is the primary key.
                Rows.Add(row);
            }

            /// <summary>
            /// Tells DataTable which row class it holds, so rows made internally, as in Clone or
            /// ImportRow, are AlarmQuickViewRow.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(AlarmQuickViewRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AlarmQuickViewRow(builder);
            }

            /// <summary>
            /// Used by Copy and Clone so that the copy is again an AlarmQuickViewDataTable, with
            /// its columns and key.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new AlarmQuickViewDataTable();
            }
        }

        public class AlarmQuickViewRow : DataRow
        {
            /// <summary>
            /// Internal, so rows come only from the table's own row builder.
            /// </summary>
            internal AlarmQuickViewRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID
            {
                // A direct cast, so it throws InvalidCastException if the column holds DBNull.
                get { return (int)this["ID"]; }
            }

            public DateTime BACTimeStamp
            {
                get { return (DateTime)this["BACTimeStamp"]; }
            }

            public string Message
            {
                // Uses as, so this returns null when the column holds DBNull.
                get { return this["Message"] as string; }
                set { this["Message"] = value; }
            }

            public string DecodedAlarmMessage
            {
                get { return this["DecodedAlarmMessage"] as string; }
            }

            public string DeviceName
            {
                get { return this["DeviceName"] as string; }
                // Stores a null value as DBNull.Value, so IsDeviceNameNull then returns true.
                set { this["DeviceName"] = (object)value ?? DBNull.Value; }
            }

            public string DeviceNameAndMnemonic
            {
                get { return this["DeviceNameAndMnemonic"] as string; }
            }

            public string ObjectName
            {
                get { return this["ObjectName"] as string; }
                set { this["ObjectName"] = (object)value ?? DBNull.Value; }
            }

            public string ObjectNameAndMnemonic
            {
                get { return this["ObjectNameAndMnemonic"] as string; }
            }

            public string ObjectMnemonic
            {
                get { return this["ObjectMnemonic"] as string; }
            }

            public int DeviceInstance
            {
                get { return (int)this["DeviceInstance"]; }
            }

            public int ToState
            {
                get { return (int)this["ToState"]; }
            }

            public int FromState
            {
                get { return (int)this["FromState"]; }
            }

            public int EventType
            {
                get { return (int)this["EventType"]; }
            }

            public int NotificationType
            {
                get { return (int)this["NotificationType"]; }
            }

            public int NotificationClass
            {
                get { return (int)this["NotificationClass"]; }
            }

            public int Priority
            {
                get { return (int)this["Priority"]; }
            }

            public int ProcessID
            {
                get { return (int)this["ProcessID"]; }
            }

            public bool AckRequired
            {
                get { return (bool)this["AckRequired"]; }
            }

            public bool AckError
            {
                get { return (bool)this["AckError"]; }
            }

            public DateTime AckTimeUser
            {
                // Throws on DBNull; check IsAckTimeUserNull first. The same applies to
                // AckTimeDevice and AckSentTime.
                get { return (DateTime)this["AckTimeUser"]; }
            }

            public DateTime AckTimeDevice
            {
                get { return (DateTime)this["AckTimeDevice"]; }
            }

            public DateTime AckSentTime
            {
                get { return (DateTime)this["AckSentTime"]; }
            }

            public bool IsDeviceNameNull()
            {
                // IsNull is true when the column holds DBNull.Value.
                return IsNull("DeviceName");
            }

            public bool IsObjectNameNull()
            {
                return IsNull("ObjectName");
            }

            public bool IsAckTimeUserNull()
            {
                return IsNull("AckTimeUser");
            }

            public bool IsAckTimeDeviceNull()
            {
                return IsNull("AckTimeDevice");
            }

            public bool IsAckSentTimeNull()
            {
                return IsNull("AckSentTime");
            }
        }

        /// <summary>The parameters of the event an alarm reports (BACnet conditional event parameters).</summary>
        public class ConditionalEventParametersDataTable : DalTable<ConditionalEventParametersRow>
        {
            /// <summary>
            /// Has two string columns and no primary key, so the same Name can appear in more than
            /// one row.
            /// </summary>
            public ConditionalEventParametersDataTable()
                : base("ConditionalEventParameters", b => new ConditionalEventParametersRow(b), "Name", typeof(string), "Value", typeof(string))
            {
            }
        }

        public class ConditionalEventParametersRow : DataRow
        {
            internal ConditionalEventParametersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Name
            {
                // Uses a direct cast, not as, so a DBNull Name or Value throws instead of
                // returning null.
                get { return (string)this["Name"]; }
            }

            public string Value
            {
                get { return (string)this["Value"]; }
            }
        }
    }
}
