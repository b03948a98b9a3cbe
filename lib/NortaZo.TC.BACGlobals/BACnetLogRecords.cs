/*
 * Holds the records of a trend log buffer and the parameters of an out-of-range event. Each record
 * kind derives from BACnetLogRecordBase, whose constructor fixes the time stamp and status flags.
 * Subclasses add a logged value, a log status, an error or a time change, each set once in a
 * constructor with no setter afterwards. Every class is marked Serializable, so under binary
 * serialization the runtime objects held in the object-typed members must be serializable as well.
 */
using System;

namespace NortaZo.TC.BACGlobals
{
    [Serializable]
    public class BACnetErrorType
    {
    }

    /// <summary>
    /// One record of a trend log's buffer.
    /// </summary>
    [Serializable]
    public abstract class BACnetLogRecordBase
    {
        /// <summary>
        /// The constructor is protected, so only subclasses create records. The base stays abstract
        /// because a record always carries one of the subclass payloads.
        /// </summary>
        protected BACnetLogRecordBase(BACDateTime timeStamp, BACnetObjectStatus statusFlags)
        {
            TimeStamp = timeStamp;
            StatusFlags = statusFlags;
        }

        public BACDateTime TimeStamp { get; }

        public BACnetObjectStatus StatusFlags { get; }
    }

    [Serializable]
    public class BACnetLogRecordValue : BACnetLogRecordBase
    {
        /// <summary>
        /// Value is typed object, so its contents are fixed only by whoever creates the record;
        /// RecordType is stored beside it.
        /// </summary>
        public BACnetLogRecordValue(BACDateTime timeStamp, BACstac_Log_Record_Type recordType, object value, BACnetObjectStatus statusFlags)
            : base(timeStamp, statusFlags)
        {
            RecordType = recordType;
            Value = value;
        }

        public BACstac_Log_Record_Type RecordType { get; }

        public object Value { get; }
    }

    [Serializable]
    public class BACnetLogRecordStatus : BACnetLogRecordBase
    {
        /// <summary>
        /// LogStatus is untyped as well and is stored exactly as given.
        /// </summary>
        public BACnetLogRecordStatus(BACDateTime timeStamp, object logStatus, BACnetObjectStatus statusFlags)
            : base(timeStamp, statusFlags)
        {
            LogStatus = logStatus;
        }

        public object LogStatus { get; }
    }

    [Serializable]
    public class BACnetLogRecordFailure : BACnetLogRecordBase
    {
        public BACnetLogRecordFailure(BACDateTime timeStamp, BACnetErrorType error, BACnetObjectStatus statusFlags)
            : base(timeStamp, statusFlags)
        {
            Error = error;
        }

        public BACnetErrorType Error { get; }
    }

    [Serializable]
    public class BACnetLogRecordTimeChange : BACnetLogRecordBase
    {
        public BACnetLogRecordTimeChange(BACDateTime timeStamp, float timeChange, BACnetObjectStatus statusFlags)
            : base(timeStamp, statusFlags)
        {
            TimeChange = timeChange;
        }

        public float TimeChange { get; }
    }

    /// <summary>
    /// The base carries no data, so event parameters of any kind can be passed as this one type and
    /// told apart by their subclass.
    /// </summary>
    [Serializable]
    public class BACEventCfgParameter
    {
    }

    [Serializable]
    public class BACOutOfRangeEventCfgParameter : BACEventCfgParameter
    {
        /// <summary>
        /// No check relates the values: a low limit above the high limit, or a negative deadband,
        /// is stored as given.
        /// </summary>
        public BACOutOfRangeEventCfgParameter(uint timeDelay, float lowLimit, float highLimit, float deadband)
        {
            TimeDelay = timeDelay;
            LowLimit = lowLimit;
            HighLimit = highLimit;
            Deadband = deadband;
        }

        public uint TimeDelay { get; }

        public float LowLimit { get; }

        public float HighLimit { get; }

        public float Deadband { get; }
    }
}
