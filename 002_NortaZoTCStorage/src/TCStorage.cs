/*
 * Moves BACnet and KMD device data between in-memory objects and files on disk. For export, the
 * first BACnet Archive overload names the job for messages, checks for cancel, and copies each
 * object's properties into one fresh BACnetDeviceDS. It then hands that dataset to an Archive
 * overload that picks binary, XML or BAC serialization from the StorageMethod. For import,
 * ParseObjects picks a loader from the file extension and rebuilds one of three results from the
 * dataset: a device with its object list, a typed group of objects, or a single object. Failures
 * come back as false with a message instead of as exceptions, except where a caller passes in
 * values that throw outside the try blocks.
 */
namespace NortaZo.TC.Storage {
    using System;
    using NortaZo.TC.BACGlobals;
    using NortaZo.TC.KMDGlobals;
    using NortaZo.TC.Globals;
    using System.Xml.Serialization;
    using System.IO;
    using System.Collections.Generic;

    public partial class TCStorage {
        /// <summary>
        /// Static, so one resolver instance is shared by every caller of this class in the process.
        /// </summary>
        public static IBacnetControlBasicNameResolver NameResolver;

        /// <summary>
        /// Convenience overload that forwards everything and passes true for
        /// propertiesMatchFileData, so callers who omit that flag get the same result as passing
        /// true to the full overload.
        /// </summary>
        public static bool Archive(List<IBACnetObject> bacnetObjectList, bool includeTrendData, string exportPath, StorageMethod storageMethod, IProgressIndicator progressIndicator, out string errorMessage) {
            return Archive(bacnetObjectList, includeTrendData, true, exportPath, storageMethod, progressIndicator, out errorMessage);
        }

        /// <summary>
        /// Returns true only when every object was added to the dataset and the write succeeded. On
        /// any false return, errorMessage holds the reason from whichever step stopped the export.
        /// Any exception inside the try, including a null list or a failed cast, also comes back as
        /// false, with the exception text as the message.
        /// </summary>
        public static bool Archive(List<IBACnetObject> bacnetObjectList, bool includeTrendData, bool propertiesMatchFileData, string exportPath, StorageMethod storageMethod, IProgressIndicator progressIndicator, out string errorMessage) {
            string itemName;
            BACnetDeviceDS tempDS;

            // The try wraps the naming, the dataset fill and the write, so a fault at any step is
            // reported through errorMessage rather than thrown to the caller.
            try {
                // With one object the label is its device and the object joined by a dot. Any
                // other count, including zero, gives a label such as "3 objects". The
                // single-object branch casts to IBACnetDeviceObjectChild, so an object that does
                // not implement it throws and is reported by the catch.
                if (bacnetObjectList.Count == 1) {
                    itemName = ((IBACnetDeviceObjectChild) bacnetObjectList[0]).DeviceObject + "." + bacnetObjectList[0];
                } else {
                    itemName = bacnetObjectList.Count + " objects";
                }

                // The first cancel check runs before any work, so a job canceled ahead of time
                // builds no dataset and writes nothing.
                if (progressIndicator != null && progressIndicator.Canceled) {
                    errorMessage = "Export " + itemName + " was canceled";
                    return false;
                }
                // Every object in the list adds its rows to this one dataset, so a multi-object
                // export produces a single file rather than one file per object.
                tempDS = new BACnetDeviceDS();
                foreach (IBACnetObject bo in bacnetObjectList) {
                    // The loop stops at the first object that fails. That call has already set
                    // errorMessage, so it is returned unchanged, and objects after it are never
                    // added.
                    if (!addPropertiesToDataSet(bo, tempDS, includeTrendData, progressIndicator, out errorMessage)) {
                        return false;
                    }
                }
                // Cancel is checked again after the slow property gathering and before the write,
                // so a cancel during gathering leaves no file behind.
                if (progressIndicator != null && progressIndicator.Canceled) {
                    errorMessage = "Export " + itemName + " was canceled";
                    return false;
                }
                // The progress indicator is optional. Every use of it is guarded against null, so
                // a null argument only removes progress reporting.
                if (progressIndicator != null) {
                    progressIndicator.Step(0, "Writing " + itemName + " to " + exportPath);
                }
                // The write goes through the dataset overload, which chooses the serializer. A
                // false from it keeps that overload's message.
                if (!Archive(tempDS, propertiesMatchFileData, exportPath, storageMethod, out errorMessage)) {
                    return false;
                }
                // The message is cleared only on the success path, so callers can treat an empty
                // string as success.
                errorMessage = string.Empty;
                return true;
            } catch (Exception e) {
                // The full exception text, with its stack trace, is returned as the message, not
                // just the exception's Message property.
                errorMessage = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Selects the serializer for an already filled BACnetDeviceDS. The BAC format call does
        /// not take propertiesMatchFileData, so the flag only affects the binary and XML writes. An
        /// enum value without a case returns false with a message that names the method.
        /// </summary>
        public static bool Archive(BACnetDeviceDS deviceDataset, bool propertiesMatchFileData, string path, StorageMethod method, out string errorMessage) {
            switch (method) {
                case StorageMethod.Binary:
                    return SerializeToBinary(deviceDataset, propertiesMatchFileData, path, out errorMessage);
                case StorageMethod.XML:
                    return SerializeToXml(deviceDataset, propertiesMatchFileData, path, out errorMessage);
                case StorageMethod.BAC:
                    return SerializeToBACFile(deviceDataset, path, out errorMessage);
                default:
                    errorMessage = method + " storage is not supported";
                    return false;
            }
        }

        /// <summary>
        /// KMD counterpart of the dispatcher. It has no errorMessage output and no BAC case, so BAC
        /// or any other unlisted method simply returns false.
        /// </summary>
        public static bool Archive(KMDDeviceDS deviceDataset, string path, StorageMethod method) {
            switch (method) {
                case StorageMethod.Binary:
                    return SerializeToBinary(deviceDataset, path);
                case StorageMethod.XML:
                    return SerializeToXml(deviceDataset, path);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads a BACnet (.bnd/.bndx) or KMD (.kmd/.kmdx) file into value. In each family, the
        /// result shape depends on what the file holds. A device row gives a device whose
        /// ObjectList holds every row. With no device row, more than one row gives a type-specific
        /// group, and exactly one row gives that object alone. Value stays null on every false
        /// return.
        /// </summary>
        public static bool ParseObjects(string path, out object value, out string errorMessage) {
            value = null;
            try {
                // The extension includes its leading dot and is lowercased, so "Site.BNDX" is
                // handled the same as "site.bndx". A path with no extension gives an empty string
                // and falls through to the unrecognized-file message.
                string ext = System.IO.Path.GetExtension(path).ToLower();

                if (ext == ".bnd" || ext == ".bndx") {
                    bool isUTFTable;
                    BACnetDeviceDS deviceDS = null;

                    // The loader also reports whether the file uses the UTF table; the device
                    // object below receives that flag.
                    if (!RetrieveObjectsAndProperties(path, out deviceDS, out isUTFTable, out errorMessage)) {
                        return false;
                    }
                    // Only rows with object type 8 are looked up here. If several match, the first
                    // one becomes the device.
                    BACnetDeviceDS.ObjectListRow[] deviceRow = deviceDS.ObjectList.FindByObjectType(8);
                    if (deviceRow != null && deviceRow.Length > 0) {
                        // The device is built from its own property rows, found by instance and
                        // then type. Note that the KMD lookup further down takes type first and
                        // instance second.
                        TCStorageBACnetDeviceObject device = new TCStorage.TCStorageBACnetDeviceObject(deviceRow[0].ObjectInstance, deviceDS.ObjectProperty.FindByObjectInstanceObjectType(deviceRow[0].ObjectInstance, 8), isUTFTable);
                        
                        // The array is sized to every row, including the device's own row, so
                        // positions in ObjectList follow the dataset's row order one to one.
                        device.ObjectList = new IBACnetObject[deviceDS.ObjectList.Count];
                        int i = 0;
                        foreach (BACnetDeviceDS.ObjectListRow row in deviceDS.ObjectList) {
                            // Putting the already built device into its own slot means the list
                            // refers back to the same instance instead of holding a second copy
                            // built from the same rows.
                            if (row.ObjectType == ((int) BACstac_Object_Type.DEVICE)) { /// handle loops
                                device.ObjectList[i] = device; 
                            } else {
                                // Each child is built with the device as its parent, plus the
                                // list-level vendor ID, model name and firmware revision and its
                                // own property rows.
                                device.ObjectList[i] = TCStorage.CreateStorageObject((BACstac_Object_Type) row.ObjectType, row.ObjectInstance, device, deviceDS.ObjectList.VendorID, deviceDS.ObjectList.ModelName, deviceDS.ObjectList.FirmwareRevision, deviceDS.ObjectProperty.FindByObjectInstanceObjectType(row.ObjectInstance, row.ObjectType));
                            }
                            i++;
                        }
                        value = device;
                        return true;
                    } else if (deviceDS.ObjectList.Count > 1) {
                        IBACnetObject[] objects = new IBACnetObject[deviceDS.ObjectList.Count];
                        int i = 0;
                        foreach (BACnetDeviceDS.ObjectListRow row in deviceDS.ObjectList) {
                            // A null parent is passed because no device object exists for these
                            // rows.
                            objects[i] = TCStorage.CreateStorageObject((BACstac_Object_Type) row.ObjectType, row.ObjectInstance, null, deviceDS.ObjectList.VendorID, deviceDS.ObjectList.ModelName, deviceDS.ObjectList.FirmwareRevision, deviceDS.ObjectProperty.FindByObjectInstanceObjectType(row.ObjectInstance, row.ObjectType));
                            ((IBACnetDeviceObjectChild) objects[i]).VendorID = deviceDS.ObjectList.VendorID;
                            ((IBACnetDeviceObjectChild) objects[i]).ModelName = deviceDS.ObjectList.ModelName;
                            ((IBACnetDeviceObjectChild) objects[i]).FirmwareRevision = deviceDS.ObjectList.FirmwareRevision;
                            i++;
                        }

                        IBACnetObjectGroup objectGroup = null;
                        // The group class is chosen from the first object's type alone, so the
                        // whole array is wrapped in the group that fits objects[0], whatever types
                        // the later rows have.
                        switch (objects[0].ObjectType) {
                            case BACstac_Object_Type.ACCESS_CREDENTIAL:
                                objectGroup = new TCStorageBACnetAccessCredentialObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ACCESS_DOOR:
                                objectGroup = new TCStorageBACnetAccessDoorObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ACCESS_POINT:
                                objectGroup = new TCStorageBACnetAccessPointObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ACCESS_RIGHTS:
                                objectGroup = new TCStorageBACnetAccessRightsObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ACCESS_USER:
                                objectGroup = new TCStorageBACnetAccessUserObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ACCESS_ZONE:
                                objectGroup = new TCStorageBACnetAccessZoneObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ALERT_ENROLLMENT:
                                objectGroup = new TCStorageBACnetAlertEnrollmentObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.BINARY_LIGHTING_OUTPUT:
                                objectGroup = new TCStorageBACnetBinaryLightingOutputObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.CHANNEL:
                                objectGroup = new TCStorageBACnetChannelObjectsGroup(objects);
                                break;
                            // These five input-like types share one group class. The output types
                            // below share another in the same way.
                            case BACstac_Object_Type.ANALOG_INPUT:
                            case BACstac_Object_Type.BINARY_INPUT:
                            case BACstac_Object_Type.MULTISTATE_INPUT:
                            case BACstac_Object_Type.ACCUMULATOR:
                            case BACstac_Object_Type.PULSE_CONVERTER:
                                objectGroup = new TCStorageBACnetInputObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ANALOG_OUTPUT:
                            case BACstac_Object_Type.BINARY_OUTPUT:
                            case BACstac_Object_Type.MULTISTATE_OUTPUT:
                                objectGroup = new TCStorageBACnetOutputObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.ANALOG_VALUE:
                                objectGroup = new TCStorageBacnetAnalogValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.BINARY_VALUE:
                                objectGroup = new TCStorageBacnetBinaryValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.MULTISTATE_VALUE:
                                objectGroup = new TCStorageBacnetMultistateValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.AVERAGING:
                                objectGroup = new TCStorageBACnetAveragingObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.BITSTRING_VALUE:
                                objectGroup = new TCStorageBACnetBitStringValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.CALENDAR:
                                objectGroup = new TCStorageBACnetCalendarObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.CHARACTERSTRING_VALUE:
                                objectGroup = new TCStorageBACnetCharacterStringValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.COMMAND:
                                objectGroup = new TCStorageBACnetCommandObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.CREDENTIAL_DATA_INPUT:
                                objectGroup = new TCStorageBACnetCredentialDataInputObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.DATEPATTERN_VALUE:
                                objectGroup = new TCStorageBACnetDatePatternValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.DATE_VALUE:
                                objectGroup = new TCStorageBACnetDateValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.DATETIMEPATTERN_VALUE:
                                objectGroup = new TCStorageBACnetDateTimePatternValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.DATETIME_VALUE:
                                objectGroup = new TCStorageBACnetDateTimeValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.EVENT_ENROLLMENT:
                                objectGroup = new TCStorageBACnetEventEnrollmentObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.EVENT_LOG:
                                objectGroup = new TCStorageBACnetEventLogObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.FILE:
                                // For file objects the choice depends on the knowledge base,
                                // queried with the first object's vendor ID, model, firmware and
                                // instance number. A Control BASIC table file or an input table
                                // file gets the proprietary group. A NetSensor file gets the
                                // NetSensor group. Any other file gets the plain file group.
                                if (BACnetDeviceKnowledgeBase.IsControlBASICTableFile(((IBACnetDeviceObjectChild) objects[0]).VendorID, ((IBACnetDeviceObjectChild) objects[0]).ModelName, ((IBACnetDeviceObjectChild) objects[0]).FirmwareRevision, objects[0].ObjectInstance) ||
                                    BACnetDeviceKnowledgeBase.IsInputTableFile(((IBACnetDeviceObjectChild) objects[0]).VendorID, ((IBACnetDeviceObjectChild) objects[0]).ModelName, ((IBACnetDeviceObjectChild) objects[0]).FirmwareRevision, objects[0].ObjectInstance)) {
                                    objectGroup = new TCStorageBACnetProprietaryTORDAVEXObjectsGroup(objects);
                                } else if (BACnetDeviceKnowledgeBase.IsNetSensorFile(((IBACnetDeviceObjectChild) objects[0]).VendorID, ((IBACnetDeviceObjectChild) objects[0]).ModelName, ((IBACnetDeviceObjectChild) objects[0]).FirmwareRevision, objects[0].ObjectInstance)) {
                                    objectGroup = new TCStorageBacnetNetSensorObjectsGroup(objects);
                                } else {
                                    objectGroup = new TCStorageBACnetFileObjectsGroup(objects);
                                }
                                break;
                            case BACstac_Object_Type.GLOBAL_GROUP:
                                objectGroup = new TCStorageBACnetGlobalGroupObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.GROUP:
                                objectGroup = new TCStorageBACnetGroupObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.INTEGER_VALUE:
                                objectGroup = new TCStorageBACnetIntegerValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.LARGE_ANALOG_VALUE:
                                objectGroup = new TCStorageBACnetLargeAnalogValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.LIFE_SAFETY_POINT:
                            case BACstac_Object_Type.LIFE_SAFETY_ZONE:
                                objectGroup = new TCStorageBACnetLifeSafetyObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.LIGHTING_OUTPUT:
                                objectGroup = new TCStorageBACnetLightingOutputObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.LOAD_CONTROL:
                                objectGroup = new TCStorageBACnetLoadControlObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.LOOP:
                                objectGroup = new TCStorageBACnetLoopObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.NOTIFICATION_CLASS:
                                objectGroup = new TCStorageBACnetNotificationObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.NOTIFICATION_FORWARDER:
                                objectGroup = new TCStorageBACnetNotificationForwarderObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.OCTETSTRING_VALUE:
                                objectGroup = new TCStorageBACnetOctetStringValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.POSITIVE_INTEGER_VALUE:
                                objectGroup = new TCStorageBACnetPositiveIntegerValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.PROGRAM:
                                objectGroup = new TCStorageBACnetProgramObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.SCHEDULE:
                                objectGroup = new TCStorageBACnetScheduleObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.STRUCTURED_VIEW:
                                objectGroup = new TCStorageBACnetStructuredViewObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.TIMEPATTERN_VALUE:
                                objectGroup = new TCStorageBACnetTimePatternValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.TIME_VALUE:
                                objectGroup = new TCStorageBACnetTimeValueObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.TREND_LOG:
                                objectGroup = new TCStorageBACnetTrendObjectsGroup(objects);
                                break;
                            case BACstac_Object_Type.TREND_LOG_MULTIPLE:
                                objectGroup = new TCStorageBACnetTrendLogMultipleObjectsGroup(objects);
                                break;
                            default:
                                // Types that have no case fall here. Raw type 142 or 149 gets the
                                // NetSensor group, and 150 gets the Enocean sensor group, but only
                                // when the list's vendor ID is 28 or 1020.
                                if (deviceDS.ObjectList.VendorID == 28 || deviceDS.ObjectList.VendorID == 1020) {
                                    if ((int) objects[0].ObjectType == 142 || (int) objects[0].ObjectType == 149) {
                                        objectGroup = new TCStorageBacnetNetSensorObjectsGroup(objects);
                                    } else if ((int) objects[0].ObjectType == 150) {
                                        objectGroup = new TCStorageBacnetEnoceanSensorObjectsGroup(objects);
                                    }
                                }
                                // Anything still unmatched, such as type 142 under another vendor
                                // ID, falls back to the proprietary group, so this branch always
                                // yields a group.
                                if (objectGroup == null) {
                                    objectGroup = new TCStorageBACnetProprietaryTORDAVEXObjectsGroup(objects);
                                }
                                break;
                        }
                        ((IBACnetDeviceObjectChild) objectGroup).VendorID = deviceDS.ObjectList.VendorID;
                        ((IBACnetDeviceObjectChild) objectGroup).ModelName = deviceDS.ObjectList.ModelName;
                        ((IBACnetDeviceObjectChild) objectGroup).FirmwareRevision = deviceDS.ObjectList.FirmwareRevision;
                        // The group gets the same vendor ID, model name and firmware revision as
                        // its members before it is returned.
                        value = objectGroup;
                        return true;
                    } else if (deviceDS.ObjectList.Count == 1) {
                        // The single object is built with a null parent, like the grouped objects,
                        // and its identity fields are copied onto it from the list.
                        IBACnetObject obj = TCStorage.CreateStorageObject((BACstac_Object_Type) deviceDS.ObjectList[0].ObjectType, deviceDS.ObjectList[0].ObjectInstance, null, deviceDS.ObjectList.VendorID, deviceDS.ObjectList.ModelName, deviceDS.ObjectList.FirmwareRevision, deviceDS.ObjectProperty.FindByObjectInstanceObjectType(deviceDS.ObjectList[0].ObjectInstance, deviceDS.ObjectList[0].ObjectType));
                        ((IBACnetDeviceObjectChild) obj).VendorID = deviceDS.ObjectList.VendorID;
                        ((IBACnetDeviceObjectChild) obj).ModelName = deviceDS.ObjectList.ModelName;
                        ((IBACnetDeviceObjectChild) obj).FirmwareRevision = deviceDS.ObjectList.FirmwareRevision;
                        value = obj;
                        return true;
                    }
                } else if (ext == ".kmd" || ext == ".kmdx") {
                    // The KMD branch follows the same three shapes as the BACnet one. KMD children
                    // carry only model name and firmware revision, with no vendor ID, and there is
                    // no UTF table flag.
                    KMDDeviceDS deviceDS = null;

                    // A load failure returns false with the loader's own message, and value stays
                    // null.
                    if (!RetrieveKMDObjectsAndProperties(path, out deviceDS, out errorMessage)) {
                        return false;
                    }
                    // Here the device row is found by object type 49. As in the BACnet branch, the
                    // first match wins.
                    KMDDeviceDS.ObjectListRow[] deviceRow = deviceDS.ObjectList.FindByObjectType(49);
                    if (deviceRow != null && deviceRow.Length > 0) {
                        // This property lookup takes type first and then instance, the reverse of
                        // the BACnet dataset's lookup order.
                        TCStorageKMDDeviceObject device = new TCStorage.TCStorageKMDDeviceObject(deviceRow[0].ObjectInstance, deviceDS.ObjectProperty.FindByObjectTypeAndInstance(49, deviceRow[0].ObjectInstance));

                        // The model name and firmware revision are set on the device directly. The
                        // children below also receive them through the factory.
                        device.ModelName = deviceDS.ObjectList.ModelName;
                        device.FirmwareRevision = deviceDS.ObjectList.FirmwareRevision;
                        device.ObjectList = new IKMDObject[deviceDS.ObjectList.Count];
                        int i = 0;
                        foreach (KMDDeviceDS.ObjectListRow row in deviceDS.ObjectList) {
                            // As in the BACnet branch, the device's own slot holds the same device
                            // instance instead of a newly built copy.
                            if (row.ObjectType == ((int) KMDObjectType.DEVICE)) { /// handle loops
                                device.ObjectList[i] = device; 
                            } else {
                                device.ObjectList[i] = TCStorage.CreateStorageObject((KMDObjectType) row.ObjectType, row.ObjectInstance, device, deviceDS.ObjectList.ModelName, deviceDS.ObjectList.FirmwareRevision, deviceDS.ObjectProperty.FindByObjectTypeAndInstance(row.ObjectType, row.ObjectInstance));
                            }
                            i++;
                        }
                        value = device;
                        // Unlike the BACnet branch, each KMD success path clears errorMessage
                        // itself before returning.
                        errorMessage = string.Empty;
                        return true;
                    } else if (deviceDS.ObjectList.Count > 1) {
                        IKMDObject[] objects = new IKMDObject[deviceDS.ObjectList.Count];
                        int i = 0;
                        foreach (KMDDeviceDS.ObjectListRow row in deviceDS.ObjectList) {
                            // Each object is built with no parent, and the list's model name and
                            // firmware revision are then copied onto it.
                            objects[i] = TCStorage.CreateStorageObject((KMDObjectType) row.ObjectType, row.ObjectInstance, null, deviceDS.ObjectList.ModelName, deviceDS.ObjectList.FirmwareRevision, deviceDS.ObjectProperty.FindByObjectTypeAndInstance(row.ObjectType, row.ObjectInstance));
                            ((IKMDDeviceObjectChild) objects[i]).ModelName = deviceDS.ObjectList.ModelName;
                            ((IKMDDeviceObjectChild) objects[i]).FirmwareRevision = deviceDS.ObjectList.FirmwareRevision;
                            i++;
                        }

                        IKMDObjectGroup objectGroup = null;
                        switch (objects[0].ObjectType) {
                            case KMDObjectType.ANNUAL_SCHEDULE:
                                objectGroup = new TCStorage.TCStorageKMDAnnualScheduleObjectGroup(objects);
                                break;
                            case KMDObjectType.ARRAY:
                                objectGroup = new TCStorage.TCStorageKMDArrayObjectGroup(objects);
                                break;
                            case KMDObjectType.INPUT:
                                objectGroup = new TCStorage.TCStorageKMDInputObjectGroup(objects);
                                break;
                            // Plain tables and historical tables share one group class.
                            case KMDObjectType.TABLE:
                            case KMDObjectType.HISTORICAL_TABLE:
                                objectGroup = new TCStorage.TCStorageKMDTableObjectGroup(objects);
                                break;
                            case KMDObjectType.OUTPUT:
                                objectGroup = new TCStorage.TCStorageKMDOutputObjectGroup(objects);
                                break;
                            case KMDObjectType.PID_CONTROLLER:
                                objectGroup = new TCStorage.TCStorageKMDPIDControllerObjectGroup(objects);
                                break;
                            case KMDObjectType.PROGRAM:
                                objectGroup = new TCStorage.TCStorageKMDProgramObjectGroup(objects);
                                break;
                            case KMDObjectType.RUNTIME_LOG:
                                objectGroup = new TCStorage.TCStorageKMDRuntimeLogObjectGroup(objects);
                                break;
                            case KMDObjectType.SYSTEM_GROUP:
                                objectGroup = new TCStorage.TCStorageKMDSystemGroupObjectGroup(objects);
                                break;
                            case KMDObjectType.TREND_LOG:
                                objectGroup = new TCStorage.TCStorageKMDTrendLogObjectGroup(objects);
                                break;
                            case KMDObjectType.VARIABLE:
                                objectGroup = new TCStorage.TCStorageKMDVariableObjectGroup(objects);
                                break;
                            case KMDObjectType.WEEKLY_SCHEDULE:
                                objectGroup = new TCStorage.TCStorageKMDWeeklyScheduleObjectGroup(objects);
                                break;
                            default:
                                // An unlisted KMD type throws instead of falling back to a default
                                // group. The catch below turns that into a false return with the
                                // exception text, and value stays null.
                                throw new Exception("Unhandled object type " + objects[0].ObjectType.ToString());
                        }
                        ((IKMDDeviceObjectChild) objectGroup).ModelName = deviceDS.ObjectList.ModelName;
                        ((IKMDDeviceObjectChild) objectGroup).FirmwareRevision = deviceDS.ObjectList.FirmwareRevision;
                        // The group is returned only after it receives the list's model name and
                        // firmware revision.
                        value = objectGroup;
                        errorMessage = string.Empty;
                        return true;
                    } else if (deviceDS.ObjectList.Count == 1) {
                        IKMDObject obj = TCStorage.CreateStorageObject((KMDObjectType) deviceDS.ObjectList[0].ObjectType, deviceDS.ObjectList[0].ObjectInstance, null, deviceDS.ObjectList.ModelName, deviceDS.ObjectList.FirmwareRevision, deviceDS.ObjectProperty.FindByObjectTypeAndInstance(deviceDS.ObjectList[0].ObjectType, deviceDS.ObjectList[0].ObjectInstance));
                        ((IKMDDeviceObjectChild) obj).ModelName = deviceDS.ObjectList.ModelName;
                        ((IKMDDeviceObjectChild) obj).FirmwareRevision = deviceDS.ObjectList.FirmwareRevision;
                        value = obj;
                        errorMessage = string.Empty;
                        return true;
                    }
                }
                // Reached for any other extension, and also when a recognized file holds no rows
                // at all, since no branch returned.
                errorMessage = "'" + System.IO.Path.GetFileName(path) + "' is not a recognized file type.";
            } catch (Exception e) {
                // Exceptions from loading, casting or group selection all end here as the full
                // exception text.
                errorMessage = e.ToString();
            }
            // This single false return covers both the unrecognized-file path and the catch path.
            return false;
        }
    }
}
