/*
 * Serializable classes with only public fields and no behaviour, shaped so that data serialized in
 * the older forms can be read into them field by field.
 */
using System;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.Storage
{
    // The shapes older versions serialized these values in. The deserialization binders of TCStorage read old files
    // into them and then convert them to the current types.

    [Serializable]
    public class BACLogRecord3341
    {
        public BACDateTime m_timeStamp;
        public BACstac_Log_Record_Type m_recordValueType;
        public object m_recordValue;
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public byte[] statusFlags = new byte[0];
    }

    [Serializable]
    public class BACOutOfRangeEventCfgParameter3341
    {
        public uint TimeDelay;
        public double LowLimit;
        public double HighLimit;
        public double Deadband;
    }

    [Serializable]
    public class BACnetDailySchedule1300
    {
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public BACnetTimeValue[] ScheduleItems = new BACnetTimeValue[0];
    }

    [Serializable]
    public class KMDDeviceAndObjectID2023
    {
        public KMDDeviceID DeviceID;
        public KMDObjectID ObjectID;
    }

    [Serializable]
    public class KMDIndexedDeviceAndObjectID2023
    {
        public int Index;
        public int Units;
        public KMDDeviceID DeviceID;
        public KMDObjectID ObjectID;
    }

    [Serializable]
    public class NetSensorButton2023
    {
        public int SensorNumber;
        /// <summary>
        /// Uses the legacy KMDDeviceAndObjectID2023 type, so an old button and the ids inside it
        /// are read in the same old shape.
        /// </summary>
        public KMDDeviceAndObjectID2023 DeviceAndObject;
        public int Type;
        public int KmdAccess;
        public float Value;
        public float Range;
    }
}
