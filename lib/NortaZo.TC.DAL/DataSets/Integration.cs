/*
 * Defines three typed tables, each built by DalTable from (name, type) pairs and making its own
 * row class: schedule properties, the processes of a PC-based schedule, and process agent
 * processes. The tables belong to no DataSet and have no primary key, so nothing here stops
 * duplicate rows or supports Rows.Find. The first two tables have read-only rows. The process
 * table has read-write rows plus a NewIntegrationProcessesRow helper for building rows to add.
 * Every getter casts the raw value, so a column still holding DBNull throws InvalidCastException
 * when read.
 */
using System;
using System.Data;

namespace NortaZo.TC.DAL.Integration
{
    /// <summary>
    /// A PC-based schedule's properties: the schedule's name, the protocol (TORDAVEXProtocolType) and data type
    /// (BACstac_Data_Type or KMDDataType) of what it writes, and the logic string the Protocol Gateway writes it by.
    /// </summary>
    public class SchedulePropertiesDataTable : DalTable<SchedulePropertiesRow>
    {
        /// <summary>
        /// ProtocolType and DataTypeEnumValue are stored as plain ints. Which enum they map to is
        /// left to the reader.
        /// </summary>
        public SchedulePropertiesDataTable()
            : base("ScheduleProperties", b => new SchedulePropertiesRow(b), "Name", typeof(string), "ProtocolType", typeof(int), "DataTypeEnumValue", typeof(int),
                   "LogicString", typeof(string))
        {
        }
    }

    public class SchedulePropertiesRow : DataRow
    {
        /// <summary>
        /// Internal, so rows are made only through the table's builder lambda.
        /// </summary>
        internal SchedulePropertiesRow(DataRowBuilder builder) : base(builder)
        {
        }

        public string Name
        {
            get { return (string)this["Name"]; }
        }

        public int ProtocolType
        {
            get { return (int)this["ProtocolType"]; }
        }

        public int DataTypeEnumValue
        {
            get { return (int)this["DataTypeEnumValue"]; }
        }

        public string LogicString
        {
            // A direct cast, so a DBNull LogicString throws instead of giving null.
            get { return (string)this["LogicString"]; }
        }
    }

    /// <summary>
    /// The processes of a PC-based schedule in the order they run: each appointment begins (ScheduleItemType 0) and ends (1).
    /// </summary>
    public class ScheduleProcessPcBasedDataTable : DalTable<ScheduleProcessPcBasedRow>
    {
        /// <summary>
        /// Has no sort or key, so the rows come out in the order they were added.
        /// </summary>
        public ScheduleProcessPcBasedDataTable()
            : base("ScheduleProcessPcBased", b => new ScheduleProcessPcBasedRow(b), "ProcessID", typeof(int), "ScheduleItemType", typeof(int),
                   "ExecuteDateTime", typeof(DateTime), "LogicString", typeof(string))
        {
        }
    }

    public class ScheduleProcessPcBasedRow : DataRow
    {
        internal ScheduleProcessPcBasedRow(DataRowBuilder builder) : base(builder)
        {
        }

        public int ProcessID
        {
            get { return (int)this["ProcessID"]; }
        }

        public int ScheduleItemType
        {
            get { return (int)this["ScheduleItemType"]; }
        }

        /// <summary>
        /// Throws if ExecuteDateTime is DBNull, because the column has no default.
        /// </summary>
        public DateTime ExecuteDateTime
        {
            get { return (DateTime)this["ExecuteDateTime"]; }
        }

        public string LogicString
        {
            get { return (string)this["LogicString"]; }
        }
    }

    /// <summary>
    /// A process of the Protocol Gateway's process agent: at ExecuteDateTime it writes the value of LogicString
    /// ("binding=value").
    /// </summary>
    public class IntegrationProcessesDataTable : DalTable<IntegrationProcessesRow>
    {
        /// <summary>
        /// Has sixteen columns. Period is Int64, and every other numeric column is Int32.
        /// </summary>
        public IntegrationProcessesDataTable()
            : base("IntegrationProcesses", b => new IntegrationProcessesRow(b), "Name", typeof(string), "Enabled", typeof(bool), "StartDate", typeof(DateTime),
                   "EndDate", typeof(DateTime), "ExecuteDateTime", typeof(DateTime), "RetryCountInput", typeof(int), "RetryCountOutput", typeof(int),
                   "TriggerAlarm", typeof(bool), "LogicString", typeof(string), "Period", typeof(long), "PeriodType", typeof(int), "ProcessType", typeof(int),
                   "ScheduleItemType", typeof(int), "ProtocolType", typeof(int), "DataType", typeof(int), "ScheduleID", typeof(int))
        {
        }

        public IntegrationProcessesRow NewIntegrationProcessesRow()
        {
            // The cast holds because DalTable makes rows through the builder lambda. The new row
            // is detached and all of its columns are DBNull, so every column a caller later reads
            // must be set first. The row also has to be added with Rows.Add.
            return (IntegrationProcessesRow)NewRow();
        }
    }

    public class IntegrationProcessesRow : DataRow
    {
        internal IntegrationProcessesRow(DataRowBuilder builder) : base(builder)
        {
        }

        public string Name
        {
            get { return (string)this["Name"]; }
            // Each setter writes straight into the row. Writing to a detached row only changes
            // that row, and a row already in the table raises the table's change events.
            set { this["Name"] = value; }
        }

        public bool Enabled
        {
            get { return (bool)this["Enabled"]; }
            set { this["Enabled"] = value; }
        }

        public DateTime StartDate
        {
            get { return (DateTime)this["StartDate"]; }
            set { this["StartDate"] = value; }
        }

        public DateTime EndDate
        {
            get { return (DateTime)this["EndDate"]; }
            set { this["EndDate"] = value; }
        }

        public DateTime ExecuteDateTime
        {
            get { return (DateTime)this["ExecuteDateTime"]; }
            set { this["ExecuteDateTime"] = value; }
        }

        public int RetryCountInput
        {
            get { return (int)this["RetryCountInput"]; }
            set { this["RetryCountInput"] = value; }
        }

        public int RetryCountOutput
        {
            get { return (int)this["RetryCountOutput"]; }
            set { this["RetryCountOutput"] = value; }
        }

        public bool TriggerAlarm
        {
            get { return (bool)this["TriggerAlarm"]; }
            set { this["TriggerAlarm"] = value; }
        }

        public string LogicString
        {
            get { return (string)this["LogicString"]; }
            set { this["LogicString"] = value; }
        }

        public long Period
        {
            // The column is typed long, so the boxed value is a long and this unboxing cast
            // matches it.
            get { return (long)this["Period"]; }
            set { this["Period"] = value; }
        }

        public int PeriodType
        {
            get { return (int)this["PeriodType"]; }
            set { this["PeriodType"] = value; }
        }

        public int ProcessType
        {
            get { return (int)this["ProcessType"]; }
            set { this["ProcessType"] = value; }
        }

        public int ScheduleItemType
        {
            get { return (int)this["ScheduleItemType"]; }
            set { this["ScheduleItemType"] = value; }
        }

        public int ProtocolType
        {
            get { return (int)this["ProtocolType"]; }
            set { this["ProtocolType"] = value; }
        }

        public int DataType
        {
            get { return (int)this["DataType"]; }
            set { this["DataType"] = value; }
        }

        /// <summary>
        /// ScheduleID, like the other int columns, throws on read if it was never set on a new row.
        /// </summary>
        public int ScheduleID
        {
            get { return (int)this["ScheduleID"]; }
            set { this["ScheduleID"] = value; }
        }
    }
}
