/*
 * Holds trend configuration, groups and samples in ten typed tables that the constructor adds in a
 * fixed order. A shared abstract table gives every trend table a row Count. A shared abstract
 * sample row gives the four sample rows their TrendID and TimeStamp, and each sample row adds a
 * Value of its own type: double for analog, int for enumerated and integer, and string for bit
 * strings. Most getters unbox their column directly and so throw on DBNull, while most string
 * getters use as and return null; tsGroupTrendRow adds null checks for its optional axis fields.
 * Only the sample fields other than the bit-string Value, and Color and ValueType of
 * tsGroupTrend_Custom1Row, can be set through the typed rows.
 */
using System;
using System.Data;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Typed DataSet of the trends: their configuration, the trend groups and categories, the trends assigned to a group,
    /// the groups hidden from security groups and the stored samples (analog, enumerated, integer and bit-string data).
    /// </summary>
    public class TrendDS : DataSet
    {
        public TrendDS()
        {
            // Ten tables are added in this order, which fixes their Tables indexes; samples of
            // each kind go to their own table, split by the type of the Value column.
            DataSetName = "TrendDS";
            Tables.Add(new tsTrendConfigDataTable());
            Tables.Add(new tsGroupCategoryDataTable());
            Tables.Add(new tsGroupDataTable());
            Tables.Add(new tsGroupTrendDataTable());
            Tables.Add(new tsGroupTrend_Custom1DataTable());
            Tables.Add(new tsTrendUserGroupDataTable());
            Tables.Add(new tsDataAnalogDataTable());
            Tables.Add(new tsDataEnumDataTable());
            Tables.Add(new tsDataIntegerDataTable());
            Tables.Add(new tsDataDataDataTable());
        }

        /// <summary>
        /// A trend table; Count is the number of its rows.
        /// </summary>
        public abstract class TrendTable<TRow> : DalTable<TRow> where TRow : DataRow
        {
            /// <summary>
            /// The columns array alternates a name and its type, as each derived constructor passes
            /// it, and goes to the base unchanged.
            /// </summary>
            protected TrendTable(string tableName, Func<DataRowBuilder, TRow> newRow, params object[] columns)
                : base(tableName, newRow, columns)
            {
            }

            public int Count
            {
                // Counts every entry of Rows, including rows marked Deleted that are not yet
                // accepted, so after a delete it can exceed the rows a caller sees.
                get { return Rows.Count; }
            }
        }

        public class tsTrendConfigDataTable : TrendTable<tsTrendConfigRow>
        {
            /// <summary>
            /// Nine columns; TrendType is declared short here, while tsGroupTrend_Custom1 declares
            /// its TrendType as uint, so each row's getter casts to its own table's type.
            /// </summary>
            public tsTrendConfigDataTable()
                : base("tsTrendConfig", b => new tsTrendConfigRow(b), "TrendID", typeof(int), "Name", typeof(string), "ServiceID", typeof(int),
                       "DeviceID", typeof(uint), "DeviceTrendDeviceID", typeof(int), "DeviceTrendObjectID", typeof(int), "TrendType", typeof(short),
                       "PropertyType", typeof(int), "Enabled", typeof(bool))
            {
            }
        }

        public class tsTrendConfigRow : DataRow
        {
            internal tsTrendConfigRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int TrendID
            {
                // Unboxing getters like this one throw InvalidCastException when the column holds
                // DBNull; the string getters in this row use as and return null instead.
                get { return (int)this["TrendID"]; }
            }

            public string Name
            {
                get { return this["Name"] as string; }
            }

            public int ServiceID
            {
                get { return (int)this["ServiceID"]; }
            }

            /// <summary>The device of the trended object.</summary>
            public uint DeviceID
            {
                // DeviceID is a uint column while the two DeviceTrend columns are int, so each
                // getter unboxes its own exact type; reading DeviceID as int would throw even for
                // small values.
                get { return (uint)this["DeviceID"]; }
            }

            /// <summary>The device that logs the trend, for the trends logged in a device.</summary>
            public int DeviceTrendDeviceID
            {
                get { return (int)this["DeviceTrendDeviceID"]; }
            }

            /// <summary>The trend log object in that device.</summary>
            public int DeviceTrendObjectID
            {
                get { return (int)this["DeviceTrendObjectID"]; }
            }

            /// <summary>TORDAVEXTrendType.</summary>
            public short TrendType
            {
                // Returns the raw short; converting it to TORDAVEXTrendType is left to the caller.
                get { return (short)this["TrendType"]; }
            }

            /// <summary>BACstac_Property_ID of the trended property.</summary>
            public int PropertyType
            {
                get { return (int)this["PropertyType"]; }
            }

            public bool Enabled
            {
                // Throws InvalidCastException if Enabled is DBNull, as this row has no null check
                // for it.
                get { return (bool)this["Enabled"]; }
            }
        }

        public class tsGroupCategoryDataTable : TrendTable<tsGroupCategoryRow>
        {
            public tsGroupCategoryDataTable()
                : base("tsGroupCategory", b => new tsGroupCategoryRow(b), "Id", typeof(int), "CategoryName", typeof(string))
            {
            }
        }

        public class tsGroupCategoryRow : DataRow
        {
            internal tsGroupCategoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id
            {
                get { return (int)this["Id"]; }
            }

            public string CategoryName
            {
                get { return this["CategoryName"] as string; }
            }
        }

        public class tsGroupDataTable : TrendTable<tsGroupRow>
        {
            /// <summary>
            /// Six columns; CatId has no typed getter in tsGroupRow and is read by name as
            /// row["CatId"].
            /// </summary>
            public tsGroupDataTable()
                : base("tsGroup", b => new tsGroupRow(b), "GroupID", typeof(int), "Name", typeof(string), "Title", typeof(string),
                       "HighValue", typeof(double), "LowValue", typeof(double), "CatId", typeof(int))
            {
            }
        }

        /// <summary>A trend group: its trends share the y axis from LowValue to HighValue titled Title (equal values: fitted to the data).</summary>
        public class tsGroupRow : DataRow
        {
            internal tsGroupRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int GroupID
            {
                get { return (int)this["GroupID"]; }
            }

            public string Name
            {
                get { return this["Name"] as string; }
            }

            public string Title
            {
                get { return this["Title"] as string; }
            }

            public double HighValue
            {
                // This row offers no null check for either bound, so a DBNull HighValue or
                // LowValue throws here.
                get { return (double)this["HighValue"]; }
            }

            public double LowValue
            {
                get { return (double)this["LowValue"]; }
            }
        }

        public class tsGroupTrendDataTable : TrendTable<tsGroupTrendRow>
        {
            /// <summary>
            /// GroupID is a column, but tsGroupTrendRow has no getter for it, so a row's group is
            /// read by name.
            /// </summary>
            public tsGroupTrendDataTable()
                : base("tsGroupTrend", b => new tsGroupTrendRow(b), "GroupID", typeof(int), "TrendID", typeof(int), "Color", typeof(int),
                       "UseCustomY", typeof(bool), "Title", typeof(string), "HighValue", typeof(double), "LowValue", typeof(double))
            {
            }
        }

        /// <summary>A trend assigned to a group, drawn in Color (ARGB); with UseCustomY it has a y axis of its own.</summary>
        public class tsGroupTrendRow : DataRow
        {
            internal tsGroupTrendRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int TrendID
            {
                get { return (int)this["TrendID"]; }
            }

            public int Color
            {
                // Color holds the ARGB bits as a signed int: opaque red, 0xFFFF0000, reads back as
                // -65536 because the alpha byte sets the sign bit.
                get { return (int)this["Color"]; }
            }

            public bool UseCustomY
            {
                get { return (bool)this["UseCustomY"]; }
            }

            public string Title
            {
                // This uses a direct cast, so a DBNull title throws; call IsTitleNull first, and
                // guard HighValue and LowValue with their own checks below in the same way.
                get { return (string)this["Title"]; }
            }

            public double HighValue
            {
                get { return (double)this["HighValue"]; }
            }

            public double LowValue
            {
                get { return (double)this["LowValue"]; }
            }

            public bool IsTitleNull()
            {
                // IsNull looks the column up by name on each call; it returns true for DBNull, and
                // a misspelt name throws ArgumentException rather than returning false.
                return IsNull("Title");
            }

            public bool IsHighValueNull()
            {
                return IsNull("HighValue");
            }

            public bool IsLowValueNull()
            {
                return IsNull("LowValue");
            }
        }

        public class tsGroupTrend_Custom1DataTable : TrendTable<tsGroupTrend_Custom1Row>
        {
            /// <summary>
            /// Twelve columns that join a group's trend assignment with that trend's configuration;
            /// ValueType and TrendType are uint here.
            /// </summary>
            public tsGroupTrend_Custom1DataTable()
                : base("tsGroupTrend_Custom1", b => new tsGroupTrend_Custom1Row(b), "TrendID", typeof(int), "GroupID", typeof(int), "Name", typeof(string),
                       "Title", typeof(string), "Color", typeof(int), "HighValue", typeof(double), "LowValue", typeof(double), "UseCustomY", typeof(bool),
                       "StoreCOV", typeof(bool), "ValueType", typeof(uint), "TrendType", typeof(uint), "Enabled", typeof(bool))
            {
            }
        }

        /// <summary>A trend assigned to a group with its configuration; HighValue and LowValue are 0 without a custom y axis.</summary>
        public class tsGroupTrend_Custom1Row : DataRow
        {
            internal tsGroupTrend_Custom1Row(DataRowBuilder builder) : base(builder)
            {
            }

            public int TrendID
            {
                get { return (int)this["TrendID"]; }
            }

            public string Name
            {
                get { return this["Name"] as string; }
            }

            public string Title
            {
                // Title uses as, so a DBNull title gives null here, whereas tsGroupTrendRow.Title
                // throws.
                get { return this["Title"] as string; }
            }

            public int Color
            {
                get { return (int)this["Color"]; }
                // Color and ValueType are the only settable fields of this row; setting either
                // changes the row in memory and turns an attached Unchanged row into Modified.
                set { this["Color"] = value; }
            }

            public double HighValue
            {
                get { return (double)this["HighValue"]; }
            }

            public double LowValue
            {
                get { return (double)this["LowValue"]; }
            }

            public bool UseCustomY
            {
                get { return (bool)this["UseCustomY"]; }
            }

            /// <summary>The trend stores changes of value only.</summary>
            public bool StoreCOV
            {
                get { return (bool)this["StoreCOV"]; }
            }

            /// <summary>BACstac_Data_Type of the samples (0: not set).</summary>
            public uint ValueType
            {
                get { return (uint)this["ValueType"]; }
                // The value is stored as uint to match the column, and setting 0 returns the type
                // to not set.
                set { this["ValueType"] = value; }
            }

            public uint TrendType
            {
                get { return (uint)this["TrendType"]; }
            }

            public bool Enabled
            {
                get { return (bool)this["Enabled"]; }
            }
        }

        public class tsTrendUserGroupDataTable : TrendTable<tsTrendUserGroupRow>
        {
            /// <summary>
            /// One column only; no key is declared here, so the same trendGroupId can occur in
            /// several rows.
            /// </summary>
            public tsTrendUserGroupDataTable()
                : base("tsTrendUserGroup", b => new tsTrendUserGroupRow(b), "trendGroupId", typeof(int))
            {
            }
        }

        /// <summary>A trend group hidden from one of the user's security groups.</summary>
        public class tsTrendUserGroupRow : DataRow
        {
            internal tsTrendUserGroupRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int trendGroupId
            {
                get { return (int)this["trendGroupId"]; }
            }
        }

        /// <summary>A sample of a trend: the trend and when it was taken; each kind of sample adds its Value.</summary>
        public abstract class TrendSampleRow : DataRow
        {
            /// <summary>
            /// Abstract, so only the four sample rows derive from it; because TrendID and TimeStamp
            /// live here, code can read either from any sample row without knowing the type of its
            /// Value.
            /// </summary>
            protected TrendSampleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int TrendID
            {
                get { return (int)this["TrendID"]; }
                set { this["TrendID"] = value; }
            }

            public DateTime TimeStamp
            {
                get { return (DateTime)this["TimeStamp"]; }
                set { this["TimeStamp"] = value; }
            }
        }

        public class tsDataAnalogDataTable : TrendTable<tsDataAnalogRow>
        {
            /// <summary>
            /// Analog samples keep their Value as double, the only sample table that does.
            /// </summary>
            public tsDataAnalogDataTable()
                : base("tsDataAnalog", b => new tsDataAnalogRow(b), "TrendID", typeof(int), "TimeStamp", typeof(DateTime), "Value", typeof(double))
            {
            }

            public tsDataAnalogRow NewtsDataAnalogRow()
            {
                // NewRow gives a detached row with this table's columns. The caller fills TrendID,
                // TimeStamp and Value and then adds the row with Rows.Add, because a detached row
                // is not yet in the table.
                return (tsDataAnalogRow)NewRow();
            }
        }

        public class tsDataAnalogRow : TrendSampleRow
        {
            internal tsDataAnalogRow(DataRowBuilder builder) : base(builder)
            {
            }

            public double Value
            {
                get { return (double)this["Value"]; }
                set { this["Value"] = value; }
            }
        }

        public class tsDataEnumDataTable : TrendTable<tsDataEnumRow>
        {
            public tsDataEnumDataTable()
                : base("tsDataEnum", b => new tsDataEnumRow(b), "TrendID", typeof(int), "TimeStamp", typeof(DateTime), "Value", typeof(int))
            {
            }
        }

        /// <summary>A sample of an enumerated or binary trend: the state's number.</summary>
        public class tsDataEnumRow : TrendSampleRow
        {
            internal tsDataEnumRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Value
            {
                get { return (int)this["Value"]; }
                set { this["Value"] = value; }
            }
        }

        public class tsDataIntegerDataTable : TrendTable<tsDataIntegerRow>
        {
            public tsDataIntegerDataTable()
                : base("tsDataInteger", b => new tsDataIntegerRow(b), "TrendID", typeof(int), "TimeStamp", typeof(DateTime), "Value", typeof(int))
            {
            }
        }

        public class tsDataIntegerRow : TrendSampleRow
        {
            internal tsDataIntegerRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Value
            {
                get { return (int)this["Value"]; }
                set { this["Value"] = value; }
            }
        }

        public class tsDataDataDataTable : TrendTable<tsDataDataRow>
        {
            /// <summary>
            /// Bit-string samples keep their Value as text, so this table declares a string column.
            /// </summary>
            public tsDataDataDataTable()
                : base("tsDataData", b => new tsDataDataRow(b), "TrendID", typeof(int), "TimeStamp", typeof(DateTime), "Value", typeof(string))
            {
            }
        }

        /// <summary>A sample of a bit-string trend: its bits as "1,0,0,1".</summary>
        public class tsDataDataRow : TrendSampleRow
        {
            internal tsDataDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Value
            {
                // Returns null for DBNull through as; splitting on ',' turns "1,0,0,1" into four
                // bits, the first of which is 1.
                get { return this["Value"] as string; }
            }
        }
    }
}
