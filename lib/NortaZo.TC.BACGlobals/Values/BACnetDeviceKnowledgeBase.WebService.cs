using System;
using System.Collections.Generic;
using System.Linq;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// The data types, property lists and enumerations of the standard objects, and which controllers take configuration files.
    /// </summary>
    public static partial class BACnetDeviceKnowledgeBase
    {
        private static readonly BACstac_Object_Type[] analog = { BACstac_Object_Type.ANALOG_INPUT, BACstac_Object_Type.ANALOG_OUTPUT, BACstac_Object_Type.ANALOG_VALUE };
        private static readonly BACstac_Object_Type[] binary = { BACstac_Object_Type.BINARY_INPUT, BACstac_Object_Type.BINARY_OUTPUT, BACstac_Object_Type.BINARY_VALUE };
        private static readonly BACstac_Object_Type[] multistate = { BACstac_Object_Type.MULTISTATE_INPUT, BACstac_Object_Type.MULTISTATE_OUTPUT, BACstac_Object_Type.MULTISTATE_VALUE };

        /// <summary>The folder the knowledge base files are kept in.</summary>
        public static string XmlFolder { get; private set; }

        public static bool SetXmlFolder(string folder, ref string errorMessage)
        {
            XmlFolder = folder;
            return true;
        }

        /// <summary>
        /// The data type of a property of an object type: a present value (also relinquish default and the priority array's
        /// entries) is REAL for analog, ENUMERATED for binary and UNSIGNED_INTEGER for multi-state objects.
        /// </summary>
        public static bool GetDataType(uint vendorID, BACstac_Object_Type objectType, ValueType propertyID, ref BACstac_Data_Type dataType, ref string errorMessage)
        {
            switch ((BACstac_Property_ID)propertyID)
            {
                case BACstac_Property_ID.PROP_PRESENT_VALUE:
                case BACstac_Property_ID.PROP_RELINQUISH_DEFAULT:
                case BACstac_Property_ID.PRIORITY_ARRAY:
                    if (analog.Contains(objectType))
                    {
                        dataType = BACstac_Data_Type.BACNET_REAL;
                        return true;
                    }
                    if (binary.Contains(objectType))
                    {
                        dataType = BACstac_Data_Type.BACNET_ENUMERATED;
                        return true;
                    }
                    if (multistate.Contains(objectType))
                    {
                        dataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                        return true;
                    }
                    break;
                case BACstac_Property_ID.PROP_OUT_OF_SERVICE:
                    dataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    return true;
                case BACstac_Property_ID.PROP_OBJECT_NAME:
                case BACstac_Property_ID.PROP_DESCRIPTION:
                case BACstac_Property_ID.PROP_MODEL_NAME:
                case BACstac_Property_ID.PROP_FIRMWARE_REVISION:
                    dataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    return true;
                case BACstac_Property_ID.PROP_VENDOR_IDENTIFIER:
                    dataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    return true;
                case BACstac_Property_ID.EFFECTIVE_PERIOD:
                    dataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_DATERANGE;
                    return true;
                case BACstac_Property_ID.WEEKLY_SCHEDULE:
                    dataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_DAILY_SCHEDULE;
                    return true;
                case BACstac_Property_ID.EXCEPTION_SCHEDULE:
                    dataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_SPECIAL_EVENT;
                    return true;
            }
            errorMessage = "The data type of property " + (int)(BACstac_Property_ID)propertyID + " of object type " + (int)objectType + " is not known.";
            return false;
        }

        /// <summary>
        /// The properties of an input, output or value object; outputs and values are commanded through a priority array
        /// and fall back to their relinquish default.
        /// </summary>
        public static bool GetObjectPropertyList(uint vendorID, string modelName, string firmwareRevision, BACstac_Object_Type objectType, uint objectInstance,
            ref Dictionary<ValueType, TORDAVEXPropertyEntry> properties, ref string errorMessage)
        {
            BACstac_Data_Type valueType = BACstac_Data_Type.BACNET_NULL;
            if (!GetDataType(vendorID, objectType, BACstac_Property_ID.PROP_PRESENT_VALUE, ref valueType, ref errorMessage))
            {
                return false;
            }
            properties = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
            add(properties, BACstac_Property_ID.PROP_OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING);
            add(properties, BACstac_Property_ID.PROP_PRESENT_VALUE, valueType);
            add(properties, BACstac_Property_ID.PROP_OUT_OF_SERVICE, BACstac_Data_Type.BACNET_BOOLEAN);
            BACObjectIdentifier objectID = new BACObjectIdentifier(objectType, objectInstance);
            if (objectID.IsOutput || objectID.IsValue)
            {
                add(properties, BACstac_Property_ID.PRIORITY_ARRAY, valueType);
                add(properties, BACstac_Property_ID.PROP_RELINQUISH_DEFAULT, valueType);
            }
            return true;
        }

        /// <summary>The enumeration of an enumerated property: the binary objects' present value (and relinquish default, priority array).</summary>
        public static Type GetEnumType(BACstac_Object_Type objectType, BACstac_Property_ID propertyID)
        {
            BACstac_Data_Type dataType = BACstac_Data_Type.BACNET_NULL;
            string errorMessage = string.Empty;
            if (binary.Contains(objectType) && GetDataType(0, objectType, propertyID, ref dataType, ref errorMessage) && dataType == BACstac_Data_Type.BACNET_ENUMERATED)
            {
                return typeof(BACstac_Binary_PV);
            }
            throw new ArgumentException("Property " + (int)propertyID + " of object type " + (int)objectType + " has no enumeration.");
        }

        /// <summary>
        /// Whether the controller takes its properties in configuration files where it refuses writes: the controllers
        /// this knowledge base describes take every write directly, so none does.
        /// </summary>
        public static bool SupportsConfigurationFiles(uint vendorID, string modelName, string firmwareRevision)
        {
            return false;
        }

        /// <summary>Whether an exception schedule longer than the controller takes by writes must go in a configuration file.</summary>
        public static bool ExceptionScheduleRequiresWriteFile(uint vendorID, string modelName, string firmwareRevision, BACnetSpecialEvent[] exceptionSchedule)
        {
            return SupportsConfigurationFiles(vendorID, modelName, firmwareRevision)
                && exceptionSchedule.Length > GetExceptionScheduleCount(vendorID, modelName, firmwareRevision);
        }
    }
}
