/*
 * Defines two report tables on DalTable. The first is one trend's samples, with a time, a text
 * value and a raw value. The second lays up to eight trends side by side. The second is keyed on
 * (RowNumber, TimeStamp) so that rows can be found by time. Its RowNumber defaults to 1, so rows
 * for one time must be given different RowNumbers to coexist.
 */
using System;
using System.Data;

namespace NortaZo.TC.DAL
{
    public partial class ReportingDataset
    {
        /// <summary>
        /// One trend's samples as the trend report reads them: Value as text, RawValue as stored.
        /// </summary>
        public class BACnet_TrendDataTable : DalTable<BACnet_TrendRow>
        {
            /// <summary>
            /// Has no primary key, so several samples may share a timestamp.
            /// </summary>
            public BACnet_TrendDataTable()
                : base("BACnet_Trend", b => new BACnet_TrendRow(b), "TimeStamp", typeof(DateTime), "Value", typeof(string), "RawValue", typeof(string))
            {
            }

            /// <summary>
            /// Counts every row in Rows.
            /// </summary>
            public int Count
            {
                get { return Rows.Count; }
            }

            public BACnet_TrendRow NewBACnet_TrendRow()
            {
                // Returns a detached row, whose columns are DBNull until set.
                return (BACnet_TrendRow)NewRow();
            }

            public void AddBACnet_TrendRow(BACnet_TrendRow row)
            {
                Rows.Add(row);
            }
        }

        public class BACnet_TrendRow : DataRow
        {
            internal BACnet_TrendRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime TimeStamp
            {
                get { return (DateTime)this["TimeStamp"]; }
                // Reading TimeStamp throws if it was never set, because the getter casts directly.
                set { this["TimeStamp"] = value; }
            }

            public string Value
            {
                get { return this["Value"] as string; }
                set { this["Value"] = value; }
            }
        }

        /// <summary>
        /// Up to eight trends side by side: column 0 the time, columns 1 to 8 the trends' values (Value1..Value8).
        /// Rows of one time are told apart by RowNumber (1 for the report's interval rows).
        /// </summary>
        public class BACnet_TrendsDataTable : DalTable<BACnet_TrendsRow>
        {
            /// <summary>
            /// Eleven columns: the time, Value1 to Value8, then RowNumber and Display_TimeStamp.
            /// </summary>
            public BACnet_TrendsDataTable()
                : base("BACnet_Trends", b => new BACnet_TrendsRow(b), "TimeStamp", typeof(DateTime), "Value1", typeof(string), "Value2", typeof(string),
                       "Value3", typeof(string), "Value4", typeof(string), "Value5", typeof(string), "Value6", typeof(string), "Value7", typeof(string),
                       "Value8", typeof(string), "RowNumber", typeof(int), "Display_TimeStamp", typeof(DateTime))
            {
                // A new row gets RowNumber 1 unless a caller sets another value.
                Columns["RowNumber"].DefaultValue = 1;
                // The key order is RowNumber, then TimeStamp. For example, two rows at 08:00 can
                // coexist only with different RowNumbers, such as 1 and 2. Adding a second row
                // with both equal throws a ConstraintException.
                PrimaryKey = new[] { Columns["RowNumber"], Columns["TimeStamp"] };
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public BACnet_TrendsRow NewBACnet_TrendsRow()
            {
                return (BACnet_TrendsRow)NewRow();
            }

            public void AddBACnet_TrendsRow(BACnet_TrendsRow row)
            {
                Rows.Add(row);
            }

            public BACnet_TrendsRow FindByRowNumberTimeStamp(int rowNumber, DateTime timeStamp)
            {
                // The values are passed in key order, rowNumber first and then timeStamp. Returns
                // null when no row matches.
                return (BACnet_TrendsRow)Rows.Find(new object[] { rowNumber, timeStamp });
            }
        }

        public class BACnet_TrendsRow : DataRow
        {
            internal BACnet_TrendsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime TimeStamp
            {
                get { return (DateTime)this["TimeStamp"]; }
                set { this["TimeStamp"] = value; }
            }

            public string Value1
            {
                // Value2 to Value8 have no properties and are reached through the row's indexer.
                get { return this["Value1"] as string; }
                set { this["Value1"] = value; }
            }

            public int RowNumber
            {
                get { return (int)this["RowNumber"]; }
                set { this["RowNumber"] = value; }
            }

            public DateTime Display_TimeStamp
            {
                // Display_TimeStamp is separate from TimeStamp and has no default, so it throws if
                // read before being set.
                get { return (DateTime)this["Display_TimeStamp"]; }
                set { this["Display_TimeStamp"] = value; }
            }
        }
    }
}
