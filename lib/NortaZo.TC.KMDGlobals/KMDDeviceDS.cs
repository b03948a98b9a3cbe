/*
 * A typed DataSet holds two tables: ObjectList lists a controller's objects by instance and type,
 * keyed on that pair, and ObjectProperty holds one row per property, tied to its object only by
 * the same two columns, with no relation or key between them. Both constructors add the tables
 * first and then call InitVars, which binds the typed fields by table name. Each table overrides
 * CreateInstance, GetRowType and NewRowFromBuilder so that new, cloned or copied rows come back as
 * the typed row classes. The row properties cast the stored column values directly.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;

namespace NortaZo.TC.KMDGlobals
{
    /// <summary>
    /// The objects of a KMD controller and their properties, as .kmd files and the services carry them.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    public class KMDDeviceDS : DataSet
    {
        /// <summary>
        /// Typed shortcuts to the two entries of Tables; they stay null until InitVars runs and go
        /// stale if Tables is changed without calling it again.
        /// </summary>
        private ObjectListDataTable tableObjectList;
        private ObjectPropertyDataTable tableObjectProperty;

        /// <summary>
        /// The tables must be added before InitVars, which finds them by the names their own
        /// constructors give them.
        /// </summary>
        public KMDDeviceDS()
        {
            DataSetName = "KMDDeviceDS";
            Tables.Add(new ObjectListDataTable());
            Tables.Add(new ObjectPropertyDataTable());
            InitVars();
        }

        /// <summary>
        /// Schema construction is off, so the tables are built here as in the default constructor.
        /// GetSerializationData must come last, because it can only load rows into tables that
        /// already exist.
        /// </summary>
        protected KMDDeviceDS(SerializationInfo info, StreamingContext context)
            : base(info, context, false)
        {
            DataSetName = "KMDDeviceDS";
            Tables.Add(new ObjectListDataTable());
            Tables.Add(new ObjectPropertyDataTable());
            InitVars();
            GetSerializationData(info, context);
        }

        public ObjectListDataTable ObjectList
        {
            get { return tableObjectList; }
        }

        public ObjectPropertyDataTable ObjectProperty
        {
            get { return tableObjectProperty; }
        }

        /// <summary>
        /// Binds the typed tables again after tables were replaced.
        /// </summary>
        public void InitVars()
        {
            // A missing table yields null through the cast, and a plain DataTable under that name
            // throws InvalidCastException.
            tableObjectList = (ObjectListDataTable)Tables["ObjectList"];
            tableObjectProperty = (ObjectPropertyDataTable)Tables["ObjectProperty"];
        }

        [Serializable]
        public class ObjectListDataTable : DataTable, IEnumerable
        {
            public ObjectListDataTable()
                : base("ObjectList")
            {
                Columns.Add("ObjectInstance", typeof(uint));
                Columns.Add("ObjectType", typeof(uint));
                // The composite key makes each instance and type pair unique. Adding a second row
                // with the same pair throws ConstraintException, while the same instance under
                // another type is allowed.
                PrimaryKey = new[] { Columns["ObjectInstance"], Columns["ObjectType"] };
            }

            protected ObjectListDataTable(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// The model and firmware of the controller the objects come from (kept beside the rows, not in them).
            /// </summary>
            public string ModelName { get; set; } = "";

            public string FirmwareRevision { get; set; } = "";

            /// <summary>
            /// Rows.Count includes rows marked Deleted but not yet accepted, unlike
            /// FindByObjectType, which skips them.
            /// </summary>
            public int Count
            {
                get { return Rows.Count; }
            }

            /// <summary>
            /// The index runs from 0 to Count - 1 over all rows, deleted ones included, and reading
            /// a column of a deleted row throws.
            /// </summary>
            public ObjectListRow this[int index]
            {
                get { return (ObjectListRow)Rows[index]; }
            }

            /// <summary>
            /// The int argument and the uint column are both widened to long for the comparison, so
            /// a negative type never matches. Deleted rows are skipped, since reading their values
            /// would throw. Example: with rows (3,37), (4,37) and (1,35), FindByObjectType(37)
            /// returns the first two in row order.
            /// </summary>
            public ObjectListRow[] FindByObjectType(int objectType)
            {
                ArrayList rows = new ArrayList();
                foreach (ObjectListRow row in Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.ObjectType == objectType)
                    {
                        rows.Add(row);
                    }
                }
                return (ObjectListRow[])rows.ToArray(typeof(ObjectListRow));
            }

            /// <summary>
            /// The enumerator yields every DataRow, deleted ones included, so callers looping over
            /// the table must check RowState before reading.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            /// <summary>
            /// These three overrides make Clone, Copy and NewRow build the typed table and rows,
            /// and the casts in the indexer and Find methods rely on them.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ObjectListDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(ObjectListRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ObjectListRow(builder);
            }
        }

        public class ObjectListRow : DataRow
        {
            internal ObjectListRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public uint ObjectInstance
            {
                // The unboxing cast needs the exact uint the column stores.
                get { return (uint)this["ObjectInstance"]; }
                set { this["ObjectInstance"] = value; }
            }

            public uint ObjectType
            {
                get { return (uint)this["ObjectType"]; }
                set { this["ObjectType"] = value; }
            }
        }

        [Serializable]
        public class ObjectPropertyDataTable : DataTable, IEnumerable
        {
            /// <summary>
            /// There is no primary key here, so an object may carry the same property twice.
            /// PropertyID, DataType and PropertyValue are object columns, so the boxed enums passed
            /// in are kept as they are.
            /// </summary>
            public ObjectPropertyDataTable()
                : base("ObjectProperty")
            {
                Columns.Add("ObjectInstance", typeof(uint));
                Columns.Add("ObjectType", typeof(uint));
                Columns.Add("PropertyID", typeof(object));
                Columns.Add("DataType", typeof(object));
                Columns.Add("PropertyValue", typeof(object));
                // The getters unbox these two columns as byte, so a row left with DBNull here
                // throws when they are read.
                Columns.Add("PropertySupport", typeof(byte));
                Columns.Add("WriteMode", typeof(byte));
            }

            protected ObjectPropertyDataTable(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// The parameters come type first, but the columns are instance first. Rows.Add takes
            /// its values in column order, so the swap in this line is what puts each value in its
            /// own column.
            /// </summary>
            public void AddObjectPropertyRow(uint objectType, uint objectInstance, KMDPropertyID propertyID, KMDDataType dataType, object propertyValue, byte propertySupport, byte writeMode)
            {
                Rows.Add(objectInstance, objectType, propertyID, dataType, propertyValue, propertySupport, writeMode);
            }

            /// <summary>
            /// The properties of one object, in the order they were added.
            /// </summary>
            public ObjectPropertyRow[] FindByObjectTypeAndInstance(uint objectType, uint objectInstance)
            {
                // The scan covers the whole table on every call. An object with no properties
                // gives an empty array, never null.
                ArrayList rows = new ArrayList();
                foreach (ObjectPropertyRow row in Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.ObjectInstance == objectInstance && row.ObjectType == objectType)
                    {
                        rows.Add(row);
                    }
                }
                return (ObjectPropertyRow[])rows.ToArray(typeof(ObjectPropertyRow));
            }

            public IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            protected override DataTable CreateInstance()
            {
                return new ObjectPropertyDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(ObjectPropertyRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ObjectPropertyRow(builder);
            }
        }

        public class ObjectPropertyRow : DataRow
        {
            internal ObjectPropertyRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public uint ObjectInstance
            {
                get { return (uint)this["ObjectInstance"]; }
                set { this["ObjectInstance"] = value; }
            }

            public uint ObjectType
            {
                get { return (uint)this["ObjectType"]; }
                set { this["ObjectType"] = value; }
            }

            public ValueType PropertyID
            {
                // The as cast turns DBNull into null, because DBNull is a class rather than a
                // value type. Any other stored value is returned as its boxed enum or number.
                get { return this["PropertyID"] as ValueType; }
                set { this["PropertyID"] = value; }
            }

            /// <summary>The data type; DBNull when the property is not supported.</summary>
            public object DataType
            {
                get { return this["DataType"]; }
                // Null is stored as DBNull, so readers test for DBNull alone and the getter never
                // returns null.
                set { this["DataType"] = value ?? DBNull.Value; }
            }

            /// <summary>The value; DBNull when there is none.</summary>
            public object PropertyValue
            {
                get { return this["PropertyValue"]; }
                set { this["PropertyValue"] = value ?? DBNull.Value; }
            }

            public byte PropertySupport
            {
                // A DBNull in this column throws on reading, because the value is unboxed as byte.
                get { return (byte)this["PropertySupport"]; }
                set { this["PropertySupport"] = value; }
            }

            public byte WriteMode
            {
                get { return (byte)this["WriteMode"]; }
                set { this["WriteMode"] = value; }
            }
        }
    }
}
