/*
 * Reads and writes device object lists as BinaryFormatter streams, and builds storage objects from
 * stored property rows. Saving serializes a fixed sequence of records (a version string, device
 * identity fields, a flag, then the object list and property tables) into memory and only then
 * copies it to the file. Loading reads the same sequence back, skips fields that older file
 * versions did not contain, and rejects files written by a newer assembly. A nested binder vets
 * each type the formatter binds while loading. addPropertiesToDataSet fills a dataset from a live
 * object, and the two CreateStorageObject overloads map an object type to its storage class.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;
using System.CodeDom.Compiler;
using System.CodeDom;
using Microsoft.CSharp;
using NortaZo.TC.CodeCompiler;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        /// <summary>
        /// Maps one fully qualified type name to another; both keys and values are full names
        /// including the namespace.
        /// </summary>
        private static readonly IDictionary<string, string> _aliasTypes = new Dictionary<string, string>
            {
                {"NortaZo.TC.BACGlobals.BACstac_Binary_PV", "NortaZo.TC.BACGlobals.BACnetBinaryPV"},
            };

        /// <summary>
        /// Type gate used by both loaders. BinaryFormatter calls BindToType for each type record in
        /// the stream, and a type outside the allowed set aborts the load with a
        /// SerializationException, which the loaders' catch blocks turn into a false return and an
        /// error message.
        /// </summary>
        private sealed class ObjectListTypeBinder : SerializationBinder
        {
            /// <summary>
            /// Prefix of a generic List whose single type argument lies in the product namespace;
            /// the bracket test in CheckType decides the rest of the name.
            /// </summary>
            private const string ListOfProductType = "System.Collections.Generic.List`1[[NortaZo.TC.";

            /// <summary>
            /// Framework types admitted only when their assembly name starts with mscorlib. They
            /// are matched by exact full name, so any other System type is rejected.
            /// </summary>
            private static readonly HashSet<string> _coreTypes = new HashSet<string>
                {
                    "System.Collections.Hashtable",
                    "System.Collections.ArrayList",
                    "System.Collections.BitArray",
                    "System.UnitySerializationHolder",
                    "System.DBNull",
                    "System.UInt32",
                    "System.Boolean",
                    "System.Version",
                };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Throws for a disallowed type before the formatter builds anything from that
                // record.
                CheckType(assemblyName, typeName);
                // Returning null after the check lets the formatter resolve the type from the
                // assembly and type names in the stream, as it would with no binder.
                return null;
            }

            /// <summary>
            /// Admits only the types the device files hold (also for the binders of older versions).
            /// </summary>
            internal static void CheckType(string assemblyName, string typeName)
            {
                // The accepted cases, each matched by ordinal prefix, are: any type in the product
                // namespace from any assembly; a product-typed List from mscorlib; any System.Data
                // type from System.Data; or an exact name in _coreTypes from mscorlib. For the
                // List case the first '[' or ']' after the prefix must be the closing "]]". So
                // "System.Collections.Generic.List`1[[NortaZo.TC.Foo, Asm]]" passes, while a
                // nested argument such as another List brings in more brackets and fails.
                if (typeName.StartsWith("NortaZo.TC.", StringComparison.Ordinal)
                    || (typeName.StartsWith(ListOfProductType, StringComparison.Ordinal) && typeName.EndsWith("]]", StringComparison.Ordinal)
                        && typeName.IndexOfAny(new[] { '[', ']' }, ListOfProductType.Length) == typeName.Length - 2 && assemblyName.StartsWith("mscorlib,", StringComparison.Ordinal))
                    || (typeName.StartsWith("System.Data.", StringComparison.Ordinal) && assemblyName.StartsWith("System.Data,", StringComparison.Ordinal))
                    || (_coreTypes.Contains(typeName) && assemblyName.StartsWith("mscorlib,", StringComparison.Ordinal)))
                {
                    return;
                }
                // Any other name ends deserialization, and the message carries the rejected type
                // name.
                throw new SerializationException("Unexpected type in file: " + typeName);
            }
        }

        /// <summary>
        /// Loads a BACnet object list saved by SerializeToBinary and returns true with the table
        /// and the file version. On failure it returns false with errorMessage set. Outputs hold
        /// whatever was read before the failure, so version may be set even when the file is
        /// rejected as newer.
        /// </summary>
        public static bool RetrieveObjects(string path, out BACnetDeviceDS.ObjectListDataTable objectListDataTable, out System.Version version, out bool propertiesMatchFileData, out string errorMessage)
        {
            // Outputs are set first so that every return path, including the early ones, leaves
            // them defined.
            objectListDataTable = null;
            version = null;
            propertiesMatchFileData = false;
            errorMessage = String.Empty;

            // The extension test is case-insensitive through ToLower, so ".BNDX" and ".Bac" are
            // routed the same way. Any other extension is read as a binary stream.
            if (Path.GetExtension(path).ToLower() == ".bndx")
            {
                errorMessage = "Need to parse the file as XML instead of using a BinaryFormatter";
                return false;
            }
            else if (Path.GetExtension(path).ToLower() == ".bac")
            {
                // .bac files go to a separate reader; propertiesMatchFileData stays false on this
                // path.
                return RetrieveObjectsFromBACFileExtension(path, out objectListDataTable, out version, out errorMessage);
            }

            FileStream fs = null;
            try
            {
                // Makes up to five attempts to open the file for shared reading. After each failed
                // attempt the wait grows: 100, 200, 300, 400 and then 500 ms, about 1.5 s in all.
                // If every attempt fails, fs stays null, the first Deserialize call throws, and
                // the outer catch reports it.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                        break;
                    }
                    catch (IOException)
                    {
                        // Only IOException is retried. UnauthorizedAccessException, for example,
                        // does not derive from it and goes straight to the outer catch.
                        System.Threading.Thread.Sleep((i + 1) * 100);
                    }
                }

                BinaryFormatter deserializer = new BinaryFormatter();
                // The binder must be in place before the first Deserialize so that every record,
                // the header included, is vetted.
                deserializer.Binder = new ObjectListTypeBinder();

                // The first record is the writer's assembly version as a string. Each later
                // Deserialize call reads the next record in the order SerializeToBinary wrote
                // them.
                version = new Version((string)deserializer.Deserialize(fs));
                if (version > Assembly.GetExecutingAssembly().GetName().Version)
                {
                    errorMessage = "This file was created in a newer version (" + version.ToString() + ") of the software and cannot be accessed by this version.";
                    return false;
                }

                UInt32 vendorID = 0;
                string modelName = "";
                string firmwareRevision = "";

                Version v131 = new Version("1.3.1.0");
                if (version >= v131)
                {
                    vendorID = (UInt32)deserializer.Deserialize(fs);
                    modelName = (string)deserializer.Deserialize(fs);
                    firmwareRevision = (string)deserializer.Deserialize(fs);
                }

                Version v4012 = new Version("4.0.0.12");
                if (version >= v4012)
                {
                    propertiesMatchFileData = (bool)deserializer.Deserialize(fs);
                }

                // The object list table follows the header. The ObjectProperty table that
                // SerializeToBinary writes after it is not read in this method. A record of
                // another type throws InvalidCastException, which is handled below.
                objectListDataTable = (BACnetDeviceDS.ObjectListDataTable)deserializer.Deserialize(fs);
                // The identity values from the header records are copied onto the table after it
                // is read.
                objectListDataTable.VendorID = vendorID;
                objectListDataTable.ModelName = modelName;
                objectListDataTable.FirmwareRevision = firmwareRevision;

                return true;
            }
            catch (Exception e)
            {
                // The full exception text, stack trace included, goes both to the caller and to
                // the log.
                errorMessage = e.ToString();
                TCLogger.Write("Error parsing " + path + Environment.NewLine + e.ToString(), "Error", 1, 1, TraceEventType.Error, "TCStorage.RetrieveObjects()");
                return false;
            }
            finally
            {
                // Closes the stream on every path, including the early return for a newer version.
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }


        /// <summary>
        /// KMD counterpart of RetrieveObjects. Its header is fixed: a version string, then the
        /// model name and firmware revision, then the table, with no vendor ID and no
        /// version-dependent fields, matching the KMD SerializeToBinary. There is no extension
        /// dispatch, and the file version is used only for the newer-version check and is not
        /// returned.
        /// </summary>
        public static bool RetrieveKMDObjects(string path, out KMDDeviceDS.ObjectListDataTable objectListTable, out string errorMessage)
        {
            FileStream fs = null;
            objectListTable = null;

            try
            {
                // Same open-with-retry as RetrieveObjects: five attempts with waits growing by 100
                // ms.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                        break;
                    }
                    catch (IOException)
                    {
                        System.Threading.Thread.Sleep((i + 1) * 100);
                    }
                }

                BinaryFormatter deserializer = new BinaryFormatter();
                deserializer.Binder = new ObjectListTypeBinder();

                Version v = new Version((string)deserializer.Deserialize(fs));
                if (v > Assembly.GetExecutingAssembly().GetName().Version)
                {
                    errorMessage = "This file was created in a newer version (" + v.ToString() + ") of the software and cannot be accessed by this version.";
                    return false;
                }

                string modelName = "";
                string firmwareRevision = "";
                // Both strings are read unconditionally, so every KMD file must hold them right
                // after the version record.
                modelName = (string)deserializer.Deserialize(fs);
                firmwareRevision = (string)deserializer.Deserialize(fs);


                // The identity strings are copied onto the table once it is read; a record of
                // another type throws and is reported by the catch below.
                objectListTable = (KMDDeviceDS.ObjectListDataTable)deserializer.Deserialize(fs);
                objectListTable.ModelName = modelName;
                objectListTable.FirmwareRevision = firmwareRevision;
                errorMessage = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                TCLogger.Write("Error parsing " + path + Environment.NewLine + e.ToString(), "Error", 1, 1, TraceEventType.Error, "TCStorage.RetrieveKMDObjects()");
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }

        /// <summary>
        /// Adds one live BACnet object to deviceDataSet: an ObjectList row, then one ObjectProperty
        /// row per kept property. Returns false with a message on cancellation, a failed property
        /// fetch, a property in an error state, or any exception.
        /// </summary>
        protected static bool addPropertiesToDataSet(IBACnetObject bacnetObject, BACnetDeviceDS deviceDataSet, bool includeTrendData, IProgressIndicator progressIndicator, out string errorMessage)
        {
            try
            {
                // Identifier used in messages. The device object uses its own ToString; other
                // objects use the parent device's string, a ".", and their own. The cast means
                // each non-device object must implement IBACnetDeviceObjectChild.
                string objIdentString = (bacnetObject.ObjectType == BACstac_Object_Type.OBJECT_DEVICE ? bacnetObject.ToString() : ((IBACnetDeviceObjectChild)bacnetObject).DeviceObject.ToString() + "." + bacnetObject.ToString());

                if (progressIndicator != null)
                {
                    // Cancellation is checked once per object, before the fetch; a cancel during
                    // the fetch is not seen here.
                    if (progressIndicator.Canceled)
                    {
                        errorMessage = "Export " + objIdentString + " canceled";
                        return false;
                    }
                    progressIndicator.Step(0, "Retrieving properties from " + objIdentString);
                }

                // These table-level identity fields are overwritten on every call, so they end up
                // holding the values of the last object added. The cast applies to the device
                // object too, so it must implement the child interface as well.
                deviceDataSet.ObjectList.VendorID = ((IBACnetDeviceObjectChild)bacnetObject).VendorID;
                deviceDataSet.ObjectList.ModelName = ((IBACnetDeviceObjectChild)bacnetObject).ModelName;
                deviceDataSet.ObjectList.FirmwareRevision = ((IBACnetDeviceObjectChild)bacnetObject).FirmwareRevision;

                // The object row is added before its properties are fetched, so if a later step
                // fails the row stays in the dataset.
                deviceDataSet.ObjectList.AddObjectListRow(bacnetObject.ObjectInstance, (UInt32)bacnetObject.ObjectType, bacnetObject.ObjectName);
                
                Dictionary<ValueType, TORDAVEXPropertyEntry> dictProperties;
                // The errorMessage filled by the fetch is wrapped with the object identifier
                // before it is returned.
                if (!bacnetObject.GetPropertyValues(bacnetObject.ObjectType == BACstac_Object_Type.OBJECT_FILE ? 120000 : 60000 /* 2 minutes : 1 minute */, out dictProperties, out errorMessage))
                {
                    errorMessage = "Failed to retrieve object properties from " + objIdentString + " for the following reason:" + Environment.NewLine + errorMessage;
                    return false;
                }

                TORDAVEXPropertyEntry propEntry = null;
                foreach (KeyValuePair<ValueType, TORDAVEXPropertyEntry> kv in dictProperties)
                {
                    // Null entries are skipped without adding a row or raising an error.
                    if (kv.Value != null)
                    {
                        propEntry = kv.Value;

                        if (kv.Key is TORDAVEXPropertyIdentifier)
                        {
                            switch ((TORDAVEXPropertyIdentifier)kv.Key)
                            {
                                // WriteMode is never stored.
                                case TORDAVEXPropertyIdentifier.TORDAVEXProp_WriteMode:
                                    continue;

                                // DisableGroup is dropped only for objects the knowledge base
                                // classes as ControlBASIC table, input table or NetSensor files by
                                // vendor, model, firmware and instance. Otherwise break leaves the
                                // switch and the entry goes on to the state check.
                                case TORDAVEXPropertyIdentifier.TORDAVEXProp_DisableGroup:
                                    IBACnetDeviceObjectChild childObject = (IBACnetDeviceObjectChild)bacnetObject;
                                    if (BACnetDeviceKnowledgeBase.IsControlBASICTableFile(childObject.VendorID, childObject.ModelName, childObject.FirmwareRevision, bacnetObject.ObjectInstance) || BACnetDeviceKnowledgeBase.IsInputTableFile(childObject.VendorID, childObject.ModelName, childObject.FirmwareRevision, bacnetObject.ObjectInstance) || BACnetDeviceKnowledgeBase.IsNetSensorFile(childObject.VendorID, childObject.ModelName, childObject.FirmwareRevision, bacnetObject.ObjectInstance))
                                    {
                                        continue;
                                    }
                                    break;
                            }
                        }
                        else if (kv.Key is BACstac_Property_ID && ((BACstac_Property_ID)kv.Key == BACstac_Property_ID.PROP_RECORDS || ((BACstac_Property_ID)kv.Key == BACstac_Property_ID.PROP_BUFFER && !includeTrendData)))
                        {
                            // PROP_RECORDS is always dropped, and PROP_BUFFER unless
                            // includeTrendData is set. Keys of other types pass these filters
                            // untouched.
                            continue;
                        }

                        // Only Valid and UnSupported pass. Any other state fails the whole object,
                        // and rows already added for earlier properties remain.
                        if (kv.Value.State != PropertyState.Valid && kv.Value.State != PropertyState.UnSupported)
                        {
                            errorMessage = objIdentString + ": " + kv.Key.ToString() + ": " + kv.Value.ErrorMessage;
                            return false;
                        }

                        // Unsupported properties still get a row, with a null data type. The key
                        // is stored as the boxed value itself, and Support and WriteMode are
                        // narrowed to byte.
                        deviceDataSet.ObjectProperty.AddObjectPropertyRow(bacnetObject.ObjectInstance, (UInt32)bacnetObject.ObjectType, kv.Key, (propEntry.State == PropertyState.UnSupported ? null : (object)propEntry.DataType), (object)propEntry.PropValue, (byte)propEntry.Support, (byte)propEntry.WriteMode);

                    }


                }

                if (progressIndicator != null)
                {
                    // The closing step is reported only after all rows are added; no failure path
                    // reaches it.
                    progressIndicator.Step(1, "");
                }
            }
            catch (Exception exc)
            {
                // The exception text is returned to the caller, not logged here as the loaders do.
                errorMessage = exc.ToString();
                return false;
            }

            errorMessage = String.Empty;
            return true;
        }

        /// <param name="modelName">Only used when objectType = OBJECT_FILE</param>
        /// <param name="firmwareRevision">Only used when objectType = OBJECT_FILE</param>
        protected static IBACnetObject CreateStorageObject(BACstac_Object_Type objectType, UInt32 objectInstance, IBACnetDeviceObject deviceObject, UInt32 vendorID, string modelName, string firmwareRevision, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
        {
            // Vendor IDs for which the default branch recognises the extra object type numbers.
            const UInt32 TORDAVEX_VENDOR_ID = 28;
            const UInt32 NMX_VENDOR_ID = 1020;

            // Maps each listed standard type to its storage class, passing the instance, the
            // parent device and the property rows.
            switch (objectType)
            {
                case BACstac_Object_Type.OBJECT_ACCESS_CREDENTIAL:
                    return new TCStorageBACnetAccessCredentialObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ACCESS_DOOR:
                    return new TCStorageBACnetAccessDoorObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ACCESS_POINT:
                    return new TCStorageBACnetAccessPointObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ACCESS_RIGHTS:
                    return new TCStorageBACnetAccessRightsObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ACCESS_USER:
                    return new TCStorageBACnetAccessUserObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ACCESS_ZONE:
                    return new TCStorageBACnetAccessZoneObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ACCUMULATOR:
                    return new TCStorageBACnetAccumulatorObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ALERT_ENROLLMENT:
                    return new TCStorageBACnetAlertEnrollmentObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ANALOG_INPUT:
                    return new TCStorageBACnetAnalogInputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ANALOG_OUTPUT:
                    return new TCStorageBACnetAnalogOutputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_ANALOG_VALUE:
                    return new TCStorageBACnetAnalogValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_AVERAGING:
                    return new TCStorageBACnetAveragingObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_BINARY_INPUT:
                    return new TCStorageBACnetBinaryInputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_BINARY_LIGHTING_OUTPUT:
                    return new TCStorageBACnetBinaryLightingOutputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_BINARY_OUTPUT:
                    return new TCStorageBACnetBinaryOutputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_BINARY_VALUE:
                    return new TCStorageBACnetBinaryValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_BITSTRING_VALUE:
                    return new TCStorageBACnetBitStringValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_CALENDAR:
                    return new TCStorageBACnetCalendarObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_CHANNEL:
                    return new TCStorageBACnetChannelObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_CHARACTERSTRING_VALUE:
                    return new TCStorageBACnetCharacterStringValueObject(objectInstance, deviceObject, propertyRows);
                    
                case BACstac_Object_Type.OBJECT_COMMAND:
                    return new TCStorageBACnetCommandObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_CREDENTIAL_DATA_INPUT:
                    return new TCStorageBACnetCredentialDataInputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_DATEPATTERN_VALUE:
                    return new TCStorageBACnetDatePatternValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_DATE_VALUE:
                    return new TCStorageBACnetDateValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_DATETIMEPATTERN_VALUE:
                    return new TCStorageBACnetDateTimePatternValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_DATETIME_VALUE:
                    return new TCStorageBACnetDateTimeValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_DEVICE:
                    // The device object is built without a parent but reads
                    // deviceObject.PropertiesMatchFileData, so deviceObject must be non-null even
                    // here.
                    return new TCStorageBACnetDeviceObject(objectInstance, propertyRows, deviceObject.PropertiesMatchFileData);

                case BACstac_Object_Type.OBJECT_EVENT_ENROLLMENT:
                    return new TCStorageBACnetEventEnrollmentObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_EVENT_LOG:
                    return new TCStorageBACnetEventLogObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_FILE:
                    // File objects are classed by the knowledge base, and the first match wins:
                    // ControlBASIC, then NetSensor, then input table, then ControlBASIC table,
                    // else a plain file.
                    if (BACnetDeviceKnowledgeBase.IsControlBASICFile(vendorID, modelName, firmwareRevision, objectInstance))
                    {
                        return new TCStorageBACnetControlBASICFileObject(objectInstance, deviceObject, propertyRows);
                    }
                    else if (BACnetDeviceKnowledgeBase.IsNetSensorFile(vendorID, modelName, firmwareRevision, objectInstance))
                    {
                        return new TCStorageBACnetNetSensorObject(objectInstance, deviceObject, propertyRows);
                    }
                    else if (BACnetDeviceKnowledgeBase.IsInputTableFile(vendorID, modelName, firmwareRevision, objectInstance))
                    {
                        return new TCStorageBACnetInputTableObject(objectInstance, deviceObject, propertyRows);
                    }
                    else if (BACnetDeviceKnowledgeBase.IsControlBASICTableFile(vendorID, modelName, firmwareRevision, objectInstance))
                    {
                        return new TCStorageBACnetCBASICTableObject(objectInstance, deviceObject, propertyRows);
                    }
                    else
                    {
                        return new TCStorageBACnetFileObject(objectInstance, deviceObject, propertyRows);
                    }

                case BACstac_Object_Type.OBJECT_GLOBAL_GROUP:
                    return new TCStorageBACnetGlobalGroupObject(objectInstance, deviceObject, propertyRows);
                  
                case BACstac_Object_Type.OBJECT_GROUP:
                    return new TCStorageBACnetGroupObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_INTEGER_VALUE:
                    return new TCStorageBACnetIntegerValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_LARGE_ANALOG_VALUE:
                    return new TCStorageBACnetLargeAnalogValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_LIFE_SAFETY_POINT:
                    return new TCStorageBACnetLifeSafetyPointObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_LIFE_SAFETY_ZONE:
                    return new TCStorageBACnetLifeSafetyZoneObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_LIGHTING_OUTPUT:
                    return new TCStorageBACnetLightingOutputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_LOAD_CONTROL:
                    return new TCStorageBACnetLoadControlObject(objectInstance, deviceObject, propertyRows);
                    
                case BACstac_Object_Type.OBJECT_LOOP:
                    return new TCStorageBACnetLoopObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_MULTI_STATE_INPUT:
                    return new TCStorageBACnetMultistateInputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_MULTI_STATE_OUTPUT:
                    return new TCStorageBACnetMultistateOutputObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_MULTI_STATE_VALUE:
                    return new TCStorageBACnetMultistateValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_NOTIFICATION_CLASS:
                    return new TCStorageBACnetNotificationClassObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_NOTIFICATION_FORWARDER:
                    return new TCStorageBACnetNotificationForwarderObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_OCTETSTRING_VALUE:
                    return new TCStorageBACnetOctetStringValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_POSITIVE_INTEGER_VALUE:
                    return new TCStorageBACnetPositiveIntegerValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_PROGRAM:
                    return new TCStorageBACnetProgramObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_PULSE_CONVERTER:
                    return new TCStorageBACnetPulseConverterObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_SCHEDULE:
                    return new TCStorageBACnetScheduleObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_STRUCTURED_VIEW:
                    return new TCStorageBACnetStructuredViewObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_TIMEPATTERN_VALUE:
                    return new TCStorageBACnetTimePatternValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_TIME_VALUE:
                    return new TCStorageBACnetTimeValueObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_TREND:
                    return new TCStorageBACnetTrendObject(objectInstance, deviceObject, propertyRows);

                case BACstac_Object_Type.OBJECT_TREND_LOG_MULTIPLE:
                    return new TCStorageBACnetTrendLogMultipleObject(objectInstance, deviceObject, propertyRows);

                default:

                    // For types not listed above, objects from the two vendor IDs with numbers
                    // 142, 149 or 150 get the three classes below. Any other number or vendor
                    // falls through to the generic object.
                    if ((vendorID == TORDAVEX_VENDOR_ID || vendorID == NMX_VENDOR_ID))
                    {
                        if ((int)objectType == 142)
                        {
                            return new TCStorageBacnetConquestNetSensorObject(objectInstance, deviceObject, propertyRows);
                        }
                        else if ((int)objectType == 149)
                        {
                            return new TCStorageBacnetEnOceanGatewayObject(objectInstance, deviceObject, propertyRows);
                        }
                        else if ((int)objectType == 150)
                        {
                            return new TCStorageBacnetEnOceanSensorObject(objectInstance, deviceObject, propertyRows);
                        }
                    }

                    // The generic object keeps objectType, so unlisted types are still represented
                    // with their own type value.
                    return new TCStorageBACnetObject(objectType, objectInstance, deviceObject, propertyRows);

            }
        }

        /// <summary>
        /// KMD counterpart of the BACnet factory. An unknown type throws instead of falling back to
        /// a generic object.
        /// </summary>
        protected static IKMDObject CreateStorageObject(KMDObjectType objectType, UInt32 objectInstance, IKMDDeviceObject deviceObject, string modelName, string firmwareRevision, KMDDeviceDS.ObjectPropertyRow[] propertyRows)
        {
            IKMDObject retObject = null;
            switch (objectType)
            {
                case KMDObjectType.ANNUALSCHEDULEOBJECT:
                    retObject = new TCStorageKMDAnnualScheduleObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.ARRAYOBJECT:
                    retObject = new TCStorageKMDArrayObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.DEVICEOBJECT:
                    // The device object takes no parent.
                    retObject = new TCStorageKMDDeviceObject(objectInstance, propertyRows);
                    break;

                case KMDObjectType.INPUTOBJECT:
                    retObject = new TCStorageKMDInputObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.NETSENSOROBJECT:
                    retObject = new TCStorageKMDNetSensorObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.OUTPUTOBJECT:
                    retObject = new TCStorageKMDOutputObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.PIDCONTROLLEROBJECT:
                    // Returns directly and bypasses the assignment below, so model name and
                    // firmware revision are not set on this object here.
                    return new TCStorageKMDPIDControllerObject(objectInstance, deviceObject, propertyRows);

                case KMDObjectType.PROGRAMOBJECT:
                    retObject = new TCStorageKMDProgramObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.RUNTIMELOGOBJECT:
                    retObject = new TCStorageKMDRuntimeLogObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.SYSTEMGROUPOBJECT:
                    retObject = new TCStorageKMDSystemGroupObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.TABLEOBJECT:
                    retObject = new TCStorageKMDTableObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.TRENDLOGOBJECT:
                    retObject = new TCStorageKMDTrendLogObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.VARIABLEOBJECT:
                    retObject = new TCStorageKMDVariableObject(objectInstance, deviceObject, propertyRows);
                    break;

                case KMDObjectType.WEEKLYSCHEDULEOBJECT:
                    retObject = new TCStorageKMDWeeklyScheduleObject(objectInstance, deviceObject, propertyRows);
                    break;

                default:
                    // The exception propagates to the caller; there is no error-return path.
                    throw new Exception("Unhandled KMD object type:" + objectType.ToString());

                    
            }

            // Each branch that breaks sets model and firmware through IKMDDeviceObjectChild, so
            // each of those classes, the device class included, must implement it.
            if (retObject != null)
            {
                ((IKMDDeviceObjectChild)retObject).ModelName = modelName;
                ((IKMDDeviceObjectChild)retObject).FirmwareRevision = firmwareRevision;
            }

            return retObject;
        }

        /// <summary>
        /// Writes the dataset as a .bac file through BACStageStorage. Failures come back as false
        /// with a message; a writer failure is prefixed with the file type.
        /// </summary>
        protected static bool SerializeToBACFile(BACnetDeviceDS deviceDataset, string path, out string errorMessage)
        {
            try
            {
                // This is a static assignment shared by all BACStageStorage instances. It is made
                // before construction so the writer created next uses this class's resolver.
                BACStageStorage.NameResolver = NameResolver;

                BACStageStorage storageTool = new BACStageStorage(deviceDataset, path);
                if (!storageTool.WriteBACFile(out errorMessage))
                {
                    errorMessage = "Failed to write .BAC file: " + errorMessage;
                    return false;
                }

                errorMessage = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                return false;
            }

        }

        /// <summary>
        /// Writes the BACnet binary file that RetrieveObjects reads. The record order is: version
        /// string, vendor ID, model, firmware, flag, object list table, object property table. The
        /// reader depends on this order and on its version gates, so a new record also needs a
        /// version threshold on the read side.
        /// </summary>
        protected static bool SerializeToBinary(BACnetDeviceDS deviceDataset, bool propertiesMatchFileData, string path, out string errorMessage)
        {
            FileStream fsWrite = null;
            MemoryStream memStream = null;

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.TypeFormat = FormatterTypeStyle.XsdString;

                // The whole content is built in memory first, so the file is created (truncating
                // any existing one) only after serialization succeeds; a failure leaves a previous
                // file as it was.
                memStream = new MemoryStream();
                // AcceptChanges commits pending edits so rows are saved as unchanged. It also
                // changes the row state of the caller's dataset.
                deviceDataset.AcceptChanges();
                // Binary remoting format makes the tables serialize in binary form rather than as
                // XML.
                deviceDataset.RemotingFormat = SerializationFormat.Binary;

                // Write Version to be used in recovery later.
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                version.ToString();
                // The version written is the running assembly's, so files from this build pass the
                // reader's gates for the identity fields and the flag.
                bf.Serialize(memStream, version.ToString());
                bf.Serialize(memStream, deviceDataset.ObjectList.VendorID);
                bf.Serialize(memStream, deviceDataset.ObjectList.ModelName);
                bf.Serialize(memStream, deviceDataset.ObjectList.FirmwareRevision);
                bf.Serialize(memStream, propertiesMatchFileData);
                bf.Serialize(memStream, deviceDataset.ObjectList);
                bf.Serialize(memStream, deviceDataset.ObjectProperty);

                //output the memory stream to the output file.
                fsWrite = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                // WriteTo copies the entire buffer regardless of the stream's position.
                memStream.WriteTo(fsWrite);

                errorMessage = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                // Only the message and stack trace are logged, while errorMessage gets the full
                // exception text.
                TCLogger.Write(e.Message + " " + e.StackTrace, "Error", 1, 1, TraceEventType.Error, "Storage.SerializeToBinary()");
                return false;
            }
            finally
            {
                // Both streams are closed on every path.
                if (memStream != null)
                {
                    memStream.Close();
                }
                if (fsWrite != null)
                {
                    fsWrite.Close();
                }
            }
        }

        /// <summary>
        /// KMD counterpart, with no vendor ID or flag records. Failures are only logged, and the
        /// caller sees just false.
        /// </summary>
        protected static bool SerializeToBinary(KMDDeviceDS deviceDataset, string path)
        {
            bool success = true;
            FileStream fsWrite = null;
            MemoryStream memStream = null;

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.TypeFormat = FormatterTypeStyle.XsdString;

                memStream = new MemoryStream();
                deviceDataset.AcceptChanges();
                deviceDataset.RemotingFormat = SerializationFormat.Binary;

                // Write Version to be used in recovery later.
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                version.ToString();
                // The order must match RetrieveKMDObjects: version, model, firmware, then the
                // tables.
                bf.Serialize(memStream, version.ToString());
                bf.Serialize(memStream, deviceDataset.ObjectList.ModelName);
                bf.Serialize(memStream, deviceDataset.ObjectList.FirmwareRevision);
                bf.Serialize(memStream, deviceDataset.ObjectList);
                bf.Serialize(memStream, deviceDataset.ObjectProperty);

                //output the memory stream to the output file.
                fsWrite = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                memStream.WriteTo(fsWrite);
            }
            catch (Exception e)
            {
                TCLogger.Write(e.Message + " " + e.StackTrace, "Error", 1, 1, TraceEventType.Error, "Storage.SerializeToBinary()");
                success = false;
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Close();
                }
                if (fsWrite != null)
                {
                    fsWrite.Close();
                }
            }
            return success;

        }

        protected static bool SerializeToXml(BACnetDeviceDS deviceDataset, bool propertiesMatchFileData, string path, out string errorMessage)
        {
            // Always throws, so callers get an exception rather than a false return; the KMD
            // overload below behaves the same.
            throw new Exception("XML Serialization is not yet implemented.");
        }

        protected static bool SerializeToXml(KMDDeviceDS deviceDataset, string path)
        {
            throw new Exception("XML Serialization is not yet implemented.");
        }

    }

}
