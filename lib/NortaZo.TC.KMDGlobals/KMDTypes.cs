/*
 * Defines the numbering of KMD controller object types, property IDs and data types as enums in
 * which several spellings share one value, and small serializable identifiers built on them.
 * KMDObjectID pairs a type with an instance, compares by both, and builds mnemonics from a name
 * table filled once by reflection over the type enum. KMDDeviceID names a controller,
 * KMDDeviceAndObjectID joins a controller and an object, and its indexed subclass adds an index
 * and units. NetSensorButton bundles one sensor button's point and settings, and SystemGroupPoints
 * derives a system group's size from a firmware revision string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NortaZo.TC.Globals;

namespace NortaZo.TC.KMDGlobals
{
    /// <summary>
    /// The object types of KMD controllers; files from different versions spell a type differently, aliases share one number.
    /// </summary>
    public enum KMDObjectType
    {
        INPUT = 35,
        /// <summary>
        /// Parsing any alias gives the same number as the first name, so INPUTOBJECT and
        /// ANALOG_INPUT both compare equal to INPUT.
        /// </summary>
        INPUTOBJECT = INPUT,
        ANALOG_INPUT = INPUT,
        OUTPUT = 36,
        OUTPUTOBJECT = OUTPUT,
        ANALOG_OUTPUT = OUTPUT,
        VARIABLE = 37,
        VARIABLEOBJECT = VARIABLE,
        ANALOG_VALUE = VARIABLE,
        PROGRAM = 38,
        PROGRAMOBJECT = PROGRAM,
        TABLE = 39,
        TABLEOBJECT = TABLE,
        HISTORICAL_TABLE = 40,
        PID_CONTROLLER = 41,
        PIDCONTROLLEROBJECT = PID_CONTROLLER,
        WEEKLY_SCHEDULE = 42,
        WEEKLYSCHEDULEOBJECT = WEEKLY_SCHEDULE,
        KMD_SCHEDULE = WEEKLY_SCHEDULE,
        BACnetSchedule = WEEKLY_SCHEDULE,
        ANNUAL_SCHEDULE = 43,
        ANNUALSCHEDULEOBJECT = ANNUAL_SCHEDULE,
        KMD_ANNUAL_SCHEDULE = ANNUAL_SCHEDULE,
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
        KMDDEVICE = DEVICE,
        INTER_PROTOCOL = 50
    }

    public enum KMDPropertyID
    {
        PROP_OBJECT_NAME = 77,
        PROP_DESCRIPTION = 28,
        PROP_PRESENT_VALUE = 85,
        PROP_OUT_OF_SERVICE = 81,
        PROP_MODEL_NAME = 70,
        PROP_FIRMWARE_REVISION = 44,
        PROP_OBJECT_INFO = 304,
        PROP_OBJECT_IS_BINARY = 305,
        Binary = PROP_OBJECT_IS_BINARY,
        LINK_PROPERTY_REFERENCE = 306,
        TLog_ReferencePointList = 307,
        LogInterval = 308,
        LogOverride = 309,
        ObjectDescription = PROP_DESCRIPTION,
        KMD_DESCRIPTION = PROP_DESCRIPTION,
        PresentValue = PROP_PRESENT_VALUE,
        KMD_PRESENT_VALUE = PROP_PRESENT_VALUE,
        LocalOperation = 310,
        KMD_AUTO_MANUAL = LocalOperation,
        WeekScheduleDetail = 311,
        KMD_WEEKLY_SCHED = WeekScheduleDetail,
        KMD_EXCEPT_SCHEDULE = 312,
        KMD_SELECTED_DATES = KMD_EXCEPT_SCHEDULE,
        Exception1StateObjectName = 313,
        Exception1State = 314,
        Exception2StateObjectName = 315,
        Exception2State = 316,
        Exception1StateLabel = 317,
        KMD_SCHEDULE_OUTPUT_LABEL = Exception1StateLabel
    }

    /// <summary>
    /// Data types, numbered as the BACnet ones where they match (boolean 0x10, character string 0x70, enumerated 0x90).
    /// </summary>
    public enum KMDDataType
    {
        OBJECT_ID = 15,
        BOOLEAN = 0x10,
        BOOL = BOOLEAN,
        UNSIGNED = 0x20,
        BYTE = 0x21,
        WORD = 0x22,
        INT = 0x30,
        DOUBLE = 0x50,
        CHARACTER_STRING = 0x70,
        STRING = CHARACTER_STRING,
        ENUM = 0x90,
        BINARY = 0x91,
        DATE = 0xA0,
        TIME = 0xB0,
        DATETIME = 0x100,
        KMD_WEEKLY_SCHED = 0x110,
        KMDDayOfWeekArray = KMD_WEEKLY_SCHED,
        KMD_E_SCHEDULE = 0x111,
        KMD_DATATYPE_DATES = KMD_E_SCHEDULE
    }

    [Serializable]
    public partial class KMDObjectID
    {
        /// <summary>
        /// Leaves ObjectType at 0, which no declared type has, and ObjectInstance at 0; the
        /// mnemonic of such an ID is "00", since typeNames has no entry for 0 and the enum's
        /// ToString gives the bare number.
        /// </summary>
        public KMDObjectID()
        {
        }

        public KMDObjectID(KMDObjectType objectType, uint objectInstance)
        {
            ObjectType = objectType;
            ObjectInstance = objectInstance;
        }

        /// <summary>
        /// The number is cast without a check, so an unknown type stays as a plain value whose
        /// mnemonic begins with that number.
        /// </summary>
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
            string name;
            // Going through typeNames makes every alias give the same text:
            // ToMnemonic(VARIABLEOBJECT, 3) looks up value 37, finds VARIABLE and returns
            // "VARIABLE3".
            return (typeNames.TryGetValue(objectType, out name) ? name : objectType.ToString()) + objectInstance.ToString();
        }

        // The KMD name of each type: the first declared of its names (Mono's ToString gives any of them).
        private static readonly Dictionary<KMDObjectType, string> typeNames = typeof(KMDObjectType).GetFields(BindingFlags.Public | BindingFlags.Static)
            .GroupBy(field => (KMDObjectType)field.GetValue(null)).ToDictionary(group => group.Key, group => group.First().Name);

        /// <summary>
        /// Equality and GetHashCode read the settable properties, so changing ObjectType or
        /// ObjectInstance of an ID already used as a dictionary or set key leaves it under the old
        /// hash.
        /// </summary>
        public override bool Equals(object obj)
        {
            KMDObjectID other = obj as KMDObjectID;
            return other != null && other.ObjectType == ObjectType && other.ObjectInstance == ObjectInstance;
        }

        public override int GetHashCode()
        {
            // The type fills the upper 16 bits and the instance the lower ones: VARIABLE (37)
            // instance 3 gives 37 << 16 = 2424832, XOR 3 = 2424835. Instances of 65536 or more
            // reach into the type's bits, so different IDs can share a hash; Equals still tells
            // them apart.
            return ((int)ObjectType << 16) ^ (int)ObjectInstance;
        }
    }

    /// <summary>
    /// A KMD controller; instance 0 is the main panel of its network.
    /// </summary>
    [Serializable]
    public partial class KMDDeviceID
    {
        public KMDDeviceID(uint deviceInstance)
        {
            DeviceInstance = deviceInstance;
        }

        public uint DeviceInstance { get; }

        public bool IsMainPanel
        {
            // Instance 0 is the only one treated as the main panel.
            get { return DeviceInstance == 0; }
        }

        public string Mnemonic
        {
            get { return ToMnemonic(DeviceInstance); }
        }

        /// <summary>
        /// The short name of a controller: PANEL and the instance, e.g. PANEL3.
        /// </summary>
        public static string ToMnemonic(uint deviceInstance)
        {
            // The main panel's mnemonic is therefore PANEL0.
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
        /// <summary>
        /// Index and units are stored as given, with no range check.
        /// </summary>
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
        /// <summary>
        /// All values are stored unchanged; Type and KmdAccess are kept as raw numbers.
        /// </summary>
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

    public static partial class KMDDeviceKnowledgeBase
    {
        /// <summary>
        /// The points a system group holds: 8 before firmware 2, 16 from then on.
        /// </summary>
        public static int SystemGroupPoints(string firmwareRevision)
        {
            Version version;
            // Only a revision that parses with a major below 2 gives 8: "1.5" gives 8 and "2.0"
            // gives 16. Version.TryParse needs at least major and minor, so "1", an empty string
            // or null fail to parse and also give 16.
            return Version.TryParse(firmwareRevision, out version) && version.Major < 2 ? 8 : 16;
        }
    }
}
