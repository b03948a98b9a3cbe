/*
 * Answers, from the vendor identifier alone, which file instances of a device hold its proprietary
 * data and what schedule limits it has. Every vendor check goes through isTordavex, and each file
 * check adds an inclusive instance range through isFile. Model name and firmware revision are
 * taken as arguments but never read. The schedule limits and the default table values are the same
 * for any device. GetAllPossibleObjectProperties fills a new dictionary through add, with each
 * entry read-only and valid.
 */
using System;
using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// What TORDAVEX controllers hold: the proprietary files of their file objects and the limits of their schedules.
    /// Files 13 (net sensors), 101-120 (Control-BASIC programs), 121-125 (input tables) and 126-130 (Control-BASIC tables)
    /// exist on TORDAVEX (vendor 28) and NMX (vendor 1020) controllers.
    /// </summary>
    public static partial class BACnetDeviceKnowledgeBase
    {
        private const uint TORDAVEX_VENDOR_ID = 28;
        private const uint NMX_VENDOR_ID = 1020;

        /// <summary>
        /// Convert.ToUInt32 turns a null vendor into 0, so null counts as no TORDAVEX vendor. A
        /// negative number or a type that cannot convert throws instead.
        /// </summary>
        private static bool isTordavex(object vendorID)
        {
            uint vendor = Convert.ToUInt32(vendorID);
            return vendor == TORDAVEX_VENDOR_ID || vendor == NMX_VENDOR_ID;
        }

        /// <summary>
        /// Both bounds are inclusive, so first 121 and last 125 accept 121 to 125. The instance is
        /// converted before the vendor test runs, so an instance that cannot convert throws even
        /// for other vendors.
        /// </summary>
        private static bool isFile(object vendorID, object fileInstance, uint first, uint last)
        {
            uint instance = Convert.ToUInt32(fileInstance);
            return isTordavex(vendorID) && instance >= first && instance <= last;
        }

        public static bool IsNetSensorFile(object vendorID, object modelName, object firmwareRevision, object fileInstance)
        {
            // The range has a single value, so only instance 13 passes.
            return isFile(vendorID, fileInstance, 13, 13);
        }

        public static bool IsControlBASICFile(uint vendorID, string modelName, string firmwareRevision, uint fileInstance)
        {
            // Unlike its siblings this takes typed arguments; they are boxed into isFile's object
            // parameters and converted back there.
            return isFile(vendorID, fileInstance, 101, 120);
        }

        public static bool IsInputTableFile(object vendorID, object modelName, object firmwareRevision, object fileInstance)
        {
            return isFile(vendorID, fileInstance, 121, 125);
        }

        public static bool IsControlBASICTableFile(object vendorID, object modelName, object firmwareRevision, object fileInstance)
        {
            return isFile(vendorID, fileInstance, 126, 130);
        }

        /// <summary>
        /// The file that holds the code of a program object; UInt32.MaxValue when the device keeps none.
        /// </summary>
        public static uint GetProgramsCBFileInstance(uint vendorID, string modelName, string firmwareRevision, uint programInstance)
        {
            // Programs 1 to 20 map to files 101 to 120, the range IsControlBASICFile accepts;
            // program 7, for example, gives 107. Program 0 or 21 gives UInt32.MaxValue.
            return isTordavex(vendorID) && programInstance >= 1 && programInstance <= 20 ? 100 + programInstance : UInt32.MaxValue;
        }

        /// <summary>
        /// The X values of a new input table: 0 to 100 in steps of 10.
        /// </summary>
        public static double[] GetDefaultTableValues(uint vendorID, string modelName, string firmwareRevision, uint fileInstance)
        {
            // Eleven points, so both ends are included: i = 10 gives 100. Each call returns a new
            // array, so a caller may change it without affecting later calls.
            double[] values = new double[11];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = i * 10;
            }
            return values;
        }

        /// <summary>
        /// This and the three limits below ignore their arguments and return constants for any
        /// vendor: 6 weekly time-value pairs, 4 exceptions, 6 pairs per exception and 4 object
        /// references.
        /// </summary>
        public static uint GetMaxWeeklyScheduleTimeValuePairs(uint vendorID, string modelName, string firmwareRevision)
        {
            return 6;
        }

        public static uint GetExceptionScheduleCount(uint vendorID, string modelName, string firmwareRevision)
        {
            return 4;
        }

        public static uint GetMaxExceptionScheduleTimeValuePairs(uint vendorID, string modelName, string firmwareRevision)
        {
            return 6;
        }

        public static uint GetMaxScheduleObjectReferenceList(uint vendorID, string modelName, string firmwareRevision)
        {
            return 4;
        }

        public static bool SupportsEnoceanCalibration(uint vendorID, string modelName, string firmwareRevision)
        {
            // Only vendors 28 and 1020 qualify.
            return isTordavex(vendorID);
        }

        /// <summary>
        /// The properties a device object of a TORDAVEX controller must hold; false for other objects and vendors.
        /// </summary>
        public static bool GetAllPossibleObjectProperties(uint vendorID, BACObjectIdentifier objectID, ref Dictionary<ValueType, TORDAVEXPropertyEntry> properties, ref string naButtonText)
        {
            // For other vendors and non-device objects, properties and naButtonText are left as
            // the caller passed them.
            if (!isTordavex(vendorID) || objectID.ObjectType != BACstac_Object_Type.DEVICE)
            {
                return false;
            }
            // This replaces the caller's dictionary through the ref rather than adding to it.
            // naButtonText is never set on any path.
            properties = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
            add(properties, BACstac_Property_ID.APPLICATION_SOFTWARE_VERSION, BACstac_Data_Type.BACNET_CHARACTER_STRING);
            add(properties, BACstac_Property_ID.PROTOCOL_VERSION, BACstac_Data_Type.BACNET_UNSIGNED_INTEGER);
            add(properties, BACstac_Property_ID.PROTOCOL_REVISION, BACstac_Data_Type.BACNET_UNSIGNED_INTEGER);
            add(properties, BACstac_Property_ID.VENDOR_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING);
            add(properties, BACstac_Property_ID.VENDOR_IDENTIFIER, BACstac_Data_Type.BACNET_UNSIGNED_INTEGER);
            add(properties, BACstac_Property_ID.MODEL_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING);
            add(properties, BACstac_Property_ID.LOCAL_TIME, BACstac_Data_Type.BACNET_TIME);
            add(properties, BACstac_Property_ID.LOCAL_DATE, BACstac_Data_Type.BACNET_DATE);
            add(properties, BACstac_Property_ID.PROTOCOL_SERVICES_SUPPORTED, BACstac_Data_Type.BACNET_BIT_STRING);
            return true;
        }

        private static void add(Dictionary<ValueType, TORDAVEXPropertyEntry> properties, BACstac_Property_ID id, BACstac_Data_Type dataType)
        {
            // Dictionary.Add throws on a duplicate key, so each property id may be added only
            // once. Keys are the enum values boxed as ValueType, so lookups must use the same enum
            // type.
            properties.Add(id, new TORDAVEXPropertyEntry(PropertySupport.Included, PropertyWriteMode.ReadOnly, PropertyState.Valid, null, dataType));
        }
    }
}
