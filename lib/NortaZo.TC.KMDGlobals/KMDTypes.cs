using System;
using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.KMDGlobals
{
    /// <summary>
    /// The object types of KMD controllers; files from different versions spell a type differently, aliases share one number.
    /// </summary>
    public enum KMDObjectType
    {
        INPUT = 35,
        INPUTOBJECT = INPUT,
        ANALOG_INPUT = INPUT,
        OUTPUT = 36,
        OUTPUTOBJECT = OUTPUT,
        ANALOG_OUTPUT = OUTPUT,
        VARIABLE = 37,
        VARIABLEOBJECT = VARIABLE,
        PROGRAM = 38,
        PROGRAMOBJECT = PROGRAM,
        TABLE = 39,
        TABLEOBJECT = TABLE,
        HISTORICAL_TABLE = 40,
        PID_CONTROLLER = 41,
        PIDCONTROLLEROBJECT = PID_CONTROLLER,
        WEEKLY_SCHEDULE = 42,
        WEEKLYSCHEDULEOBJECT = WEEKLY_SCHEDULE,
        ANNUAL_SCHEDULE = 43,
        ANNUALSCHEDULEOBJECT = ANNUAL_SCHEDULE,
        TREND_LOG = 44,
        TRENDLOG = TREND_LOG,
        TRENDLOGOBJECT = TREND_LOG,
        RUNTIME_LOG = 45,
        RUNTIMELOGOBJECT = RUNTIME_LOG,
        SYSTEM_GROUP = 46,
        SYSTEMGROUPOBJECT = SYSTEM_GROUP,
        ARRAY = 47,
        ARRAYOBJECT = ARRAY,
        ARRAY_OF_STRINGS = ARRAY,
        NETWORK_SENSOR = 48,
        NETSENSOROBJECT = NETWORK_SENSOR,
        DEVICE = 49,
        DEVICEOBJECT = DEVICE,
        KMDDEVICE = DEVICE
    }

    public enum KMDPropertyID
    {
        PROP_OBJECT_NAME = 77,
        PROP_DESCRIPTION = 28,
        PROP_PRESENT_VALUE = 85,
        PROP_MODEL_NAME = 70,
        PROP_FIRMWARE_REVISION = 44,
        PROP_OBJECT_INFO = 304,
        PROP_OBJECT_IS_BINARY = 305,
        Binary = PROP_OBJECT_IS_BINARY,
        LINK_PROPERTY_REFERENCE = 306,
        TLog_ReferencePointList = 307,
        LogInterval = 308,
        LogOverride = 309
    }

    /// <summary>
    /// Data types, numbered as the BACnet ones where they match (boolean 0x10, character string 0x70, enumerated 0x90).
    /// </summary>
    public enum KMDDataType
    {
        OBJECT_ID = 15,
        BOOLEAN = 0x10,
        CHARACTER_STRING = 0x70,
        BINARY = 0x91
    }

    [Serializable]
    public class KMDObjectID
    {
        public KMDObjectID()
        {
        }

        public KMDObjectID(KMDObjectType objectType, uint objectInstance)
        {
            ObjectType = objectType;
            ObjectInstance = objectInstance;
        }

        public KMDObjectID(uint objectType, uint objectInstance)
            : this((KMDObjectType)objectType, objectInstance)
        {
        }

        public KMDObjectType ObjectType { get; set; }

        public uint ObjectInstance { get; set; }

        /// <summary>
        /// The short name of an object: the type's name and the instance, e.g. VARIABLE3.
        /// </summary>
        public static string ToMnemonic(KMDObjectType objectType, uint objectInstance)
        {
            return objectType + objectInstance.ToString();
        }

        public override bool Equals(object obj)
        {
            KMDObjectID other = obj as KMDObjectID;
            return other != null && other.ObjectType == ObjectType && other.ObjectInstance == ObjectInstance;
        }

        public override int GetHashCode()
        {
            return ((int)ObjectType << 16) ^ (int)ObjectInstance;
        }
    }

    /// <summary>
    /// A KMD controller; instance 0 is the main panel of its network.
    /// </summary>
    [Serializable]
    public class KMDDeviceID
    {
        public KMDDeviceID(uint deviceInstance)
        {
            DeviceInstance = deviceInstance;
        }

        public uint DeviceInstance { get; }

        public bool IsMainPanel
        {
            get { return DeviceInstance == 0; }
        }

        /// <summary>
        /// The short name of a controller: PANEL and the instance, e.g. PANEL3.
        /// </summary>
        public static string ToMnemonic(uint deviceInstance)
        {
            return "PANEL" + deviceInstance;
        }
    }

    [Serializable]
    public class KMDDeviceAndObjectID
    {
        public KMDDeviceAndObjectID(KMDDeviceID deviceID, KMDObjectID objectID)
        {
            DeviceID = deviceID;
            ObjectID = objectID;
        }

        public KMDDeviceID DeviceID { get; }

        public KMDObjectID ObjectID { get; }
    }

    [Serializable]
    public class KMDIndexedDeviceAndObjectID : KMDDeviceAndObjectID
    {
        public KMDIndexedDeviceAndObjectID(int index, int units, KMDDeviceID deviceID, KMDObjectID objectID)
            : base(deviceID, objectID)
        {
            Index = index;
            Units = units;
        }

        public int Index { get; }

        public int Units { get; }
    }

    /// <summary>
    /// One button of a KMD net sensor: the point it shows, how, and the user's access.
    /// </summary>
    [Serializable]
    public class NetSensorButton
    {
        public NetSensorButton(int sensorNumber, KMDDeviceAndObjectID deviceAndObject, int type, int kmdAccess, float value, float range)
        {
            SensorNumber = sensorNumber;
            DeviceAndObject = deviceAndObject;
            Type = type;
            KmdAccess = kmdAccess;
            Value = value;
            Range = range;
        }

        public int SensorNumber { get; }

        public KMDDeviceAndObjectID DeviceAndObject { get; }

        public int Type { get; }

        public int KmdAccess { get; }

        public float Value { get; }

        public float Range { get; }
    }

    public static class KMDDeviceKnowledgeBase
    {
        /// <summary>
        /// The points a system group holds: 8 before firmware 2, 16 from then on.
        /// </summary>
        public static int SystemGroupPoints(string firmwareRevision)
        {
            Version version;
            return Version.TryParse(firmwareRevision, out version) && version.Major < 2 ? 8 : 16;
        }
    }
}
