/*
 * Loads saved device data from disk into typed DataSets. For BACnet devices, a .bac file is parsed
 * through BACStageStorage and its objects and properties are copied row by row into fresh
 * ObjectList and ObjectProperty tables, with missing device properties filled in from the
 * knowledge base. Other BACnet files and KMD files are binary streams. These start with a version
 * string and are then read in a fixed order of header values and two serialized tables, using a
 * SerializationBinder chosen by version range. After loading, the binder's conversion runs,
 * version-gated patches adjust rows, pending changes are accepted, and InitVars is called once
 * both tables are in the dataset.
 */
namespace NortaZo.TC.Storage
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using System.Reflection;
    using NortaZo.TC.Globals;
	using NortaZo.TC.BACGlobals;
	using NortaZo.TC.KMDGlobals;
	using System.Data;
	
	/// <summary>
	/// Provides methods used to serialize object and property objects stored in dataset subclass.
	/// </summary>
	public partial class TCStorage
	{
        #region BAC File (From WebCTRL by Extension)

        /// <summary>
        /// Builds a BACnetDeviceDS from a .bac file. It returns false with a message when the
        /// extension differs, and in that case never opens the file.
        /// </summary>
        public static bool RetrieveObjectsAndPropertiesFromBACFileExtension(string path, out BACnetDeviceDS deviceDataset, out string errorMessage)
        {
            deviceDataset = null;

            // The comparison is on the lowercased extension, so "X.BAC" is accepted.
            if (Path.GetExtension(path).ToLower() != ".bac")
            {
                errorMessage = "File extension is not bac. It is: " + Path.GetExtension(path).ToLower();
                return false;
            }

            try
            {
                // deviceDataset is assigned before any parsing. If an exception occurs later, the
                // method returns false while deviceDataset still refers to this partly built
                // dataset.
                deviceDataset = new BACnetDeviceDS();

                // Both tables are filled on their own and swapped into the dataset only after
                // every object has been processed.
                BACnetDeviceDS.ObjectListDataTable bacObjList = new BACnetDeviceDS.ObjectListDataTable();
                BACnetDeviceDS.ObjectPropertyDataTable bacObjProp = new BACnetDeviceDS.ObjectPropertyDataTable();

                BACStageStorage bacStageObjProp = new BACStageStorage();
                bacStageObjProp.FilePath = path;
                bacStageObjProp.getData(); //gets objects/properties from file but not code

                // These header values from the file are stored on the object list table, not in
                // rows.
                bacObjList.VendorID = bacStageObjProp.VendorID;
                bacObjList.ModelName = bacStageObjProp.ModelName;
                bacObjList.FirmwareRevision = bacStageObjProp.FirmwareVersion;

                //Get program codes from .objs file within .bac file.
                bacStageObjProp.getProgramCodeForProgram();

                foreach (BACStageDeviceObject bacStageDevObj in bacStageObjProp.DeviceObjectList)
                {
                    // Pulse converter objects get neither an object row nor property rows.
                    if (bacStageDevObj.BACStacObjectType == BACstac_Object_Type.PULSE_CONVERTER)
                    {
                        continue;
                    }

                    //Create new object list row:
                    BACnetDeviceDS.ObjectListRow bacObjListRow = bacObjList.NewObjectListRow();
                    
                    if (bacStageDevObj.BACStacObjectType == BACstac_Object_Type.DEVICE)
                    {
                        //Get instance from property list:
                        //Get a property with a specific ID:
                        BACStageObjectProperty bacStageObjProperty = bacStageDevObj.findAProperty(BACstac_Property_ID.OBJECT_IDENTIFIER);
                        if (bacStageObjProperty != null)
                        {
                            // The device instance is parsed from the identifier property's text
                            // Value. Without that property, ObjectInstance keeps the new row's
                            // default.
                            bacObjListRow.ObjectInstance = bacStageDevObj.getDeviceInstanceNumber(bacStageObjProperty.Value);
                        }
                    
                        // The device row always takes the staged object's Name and does not
                        // consult an OBJECT_NAME property.
                        bacObjListRow.ObjectName = bacStageDevObj.Name;

                        #region Add included device properties missing from the file

                        Dictionary<ValueType, TORDAVEXPropertyEntry> propList = null; 
                        string naButtonText = "";
                        BACObjectIdentifier deviceIdToFindProps = null;
                        // The knowledge-base step runs only when the identifier's typed value is a
                        // BACObjectIdentifier. Otherwise no extra device properties are added.
                        if (bacStageObjProperty != null && bacStageObjProperty.ThePropertyValue is BACObjectIdentifier)
                        {
                            deviceIdToFindProps = (BACObjectIdentifier)bacStageObjProperty.ThePropertyValue;
                        }

                        // The knowledge base fills propList for this vendor and device. A false
                        // result skips the whole fill-in step.
                        if (deviceIdToFindProps != null && BACnetDeviceKnowledgeBase.GetAllPossibleObjectProperties(bacStageObjProp.VendorID, deviceIdToFindProps, ref propList, ref naButtonText))
                        {
                            foreach (KeyValuePair<ValueType, TORDAVEXPropertyEntry> entry in propList)
                            {
                                // Keys are either standard property IDs or vendor-specific
                                // identifiers, and each kind has its own branch below. Keys of any
                                // other type are ignored.
                                if (entry.Key is BACstac_Property_ID)
                                {
                                    // A row is added only for properties that the file lacks and
                                    // that the knowledge base marks as Included, so values present
                                    // in the file are never overridden.
                                    if (bacStageDevObj.findAProperty((BACstac_Property_ID)entry.Key) == null && entry.Value.Support == PropertySupport.Included)
                                    {
                                        try
                                        {
                                            BACnetDeviceDS.ObjectPropertyRow row = bacObjProp.NewObjectPropertyRow();

                                            // The synthesized rows attach to the device instance
                                            // set above, which is why this step runs after the
                                            // instance is read.
                                            row.ObjectInstance = bacObjListRow.ObjectInstance;
                                            row.ObjectType = (uint)BACstac_Object_Type.DEVICE;
                                            row.PropertyID = (BACstac_Property_ID)entry.Key;

                                            // Some properties get values built here, and the rest
                                            // take the knowledge-base default from
                                            // entry.Value.PropValue.
                                            switch ((BACstac_Property_ID)entry.Key)
                                            {
                                                case BACstac_Property_ID.APPLICATION_SOFTWARE_VERSION:
                                                    row.PropertyValue = "Application Ver 1.0";
                                                    break;
                                                case BACstac_Property_ID.PROTOCOL_VERSION:
                                                    row.PropertyValue = (uint)1;
                                                    break;
                                                case BACstac_Property_ID.PROTOCOL_REVISION:
                                                    row.PropertyValue = (uint)4;
                                                    break;
                                                case BACstac_Property_ID.VENDOR_NAME:
                                                    row.PropertyValue = "TORDAVEX Controls";
                                                    break;
                                                case BACstac_Property_ID.VENDOR_IDENTIFIER:
                                                    // Vendor and model come from the file header, so
                                                    // these rows agree with the values stored on the
                                                    // object list table.
                                                    row.PropertyValue = bacStageObjProp.VendorID;
                                                    break;
                                                case BACstac_Property_ID.MODEL_NAME:
                                                    row.PropertyValue = bacStageObjProp.ModelName;
                                                    break;
                                                case BACstac_Property_ID.LOCAL_TIME:
                                                    // Local time and date are captured when the file is
                                                    // loaded, so two loads of the same file give
                                                    // different values.
                                                    row.PropertyValue = new BACTime(DateTime.Now);
                                                    break;
                                                case BACstac_Property_ID.LOCAL_DATE:
                                                    row.PropertyValue = new BACDate(DateTime.Today);
                                                    break;
                                                case BACstac_Property_ID.PROTOCOL_SERVICES_SUPPORTED:
                                                    byte[] services = { 1, 0, 0, 1, 0, 0, 1, 1, 0, 0, 0, 0, 1, 0, 1, 1, 1, 1, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1, 0, 1, 1, 1, 1, 0, 0, 0, 1 };
						                            NortaZo.TC.BACGlobals.BACnetServices bacServSupp = new NortaZo.TC.BACGlobals.BACnetServices(services);

                                                    row.PropertyValue = bacServSupp;
                                                    break;
                                                default:
                                                    row.PropertyValue = entry.Value.PropValue;
                                                    break;
                                            }

                                            // Data type, support and write mode come from the
                                            // knowledge-base entry, and the two enums are narrowed
                                            // to byte columns.
                                            row.DataType = entry.Value.DataType;
                                            row.PropertySupport = (byte)entry.Value.Support;
                                            row.WriteMode = (byte)entry.Value.WriteMode;

                                            // If building or adding a single row throws, the
                                            // exception is swallowed, so the remaining properties
                                            // still get their rows.
                                            bacObjProp.AddObjectPropertyRow(row);
                                        }
                                        catch (Exception exc)
                                        {

                                        }
                                    }
                                }
                                else if (entry.Key is TORDAVEXPropertyIdentifier)
                                {
                                    // The vendor-specific branch applies the same
                                    // Included-and-missing rule as the standard branch.
                                    if (entry.Value.Support == PropertySupport.Included)
                                    {
                                        if (bacStageDevObj.findAProperty((TORDAVEXPropertyIdentifier)entry.Key) == null)
                                        {
                                            try
                                            {
                                                BACnetDeviceDS.ObjectPropertyRow row = bacObjProp.NewObjectPropertyRow();

                                                row.ObjectInstance = bacObjListRow.ObjectInstance;
                                                row.ObjectType = (uint)BACstac_Object_Type.DEVICE;
                                                row.PropertyID = (TORDAVEXPropertyIdentifier)entry.Key;

                                                switch ((TORDAVEXPropertyIdentifier)entry.Key)
                                                {
                                                    case TORDAVEXPropertyIdentifier.AutoBackupEditInhibitTime:
                                                        // AutoBackupEditInhibitTime is stored as 15 instead
                                                        // of the knowledge-base default.
                                                        row.PropertyValue = 15;
                                                        break;
                                                    default:
                                                        row.PropertyValue = entry.Value.PropValue;
                                                        break;
                                                }

                                                row.DataType = entry.Value.DataType;
                                                row.PropertySupport = (byte)entry.Value.Support;
                                                row.WriteMode = (byte)entry.Value.WriteMode;

                                                // As in the standard branch, a failing row is
                                                // skipped silently.
                                                bacObjProp.AddObjectPropertyRow(row);
                                            }
                                            catch (Exception exc)
                                            {

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Non-device objects take InstanceNumber, but FILE objects replace it with
                        // FileInstance.
                        bacObjListRow.ObjectInstance = bacStageDevObj.InstanceNumber;
                        if (bacStageDevObj.BACStacObjectType == BACstac_Object_Type.FILE)
                        {
                            bacObjListRow.ObjectInstance = bacStageDevObj.FileInstance;
                        }

                        BACStageObjectProperty bacStageProp = bacStageDevObj.findAProperty(BACstac_Property_ID.OBJECT_NAME);
                        // The staged Name is used unless an OBJECT_NAME property exists, in which
                        // case its Value wins.
                        bacObjListRow.ObjectName = bacStageDevObj.Name;

                        if (bacStageProp != null)
                        {
                            bacObjListRow.ObjectName = bacStageProp.Value;
                        }

                        //Objects without an object identifier property get one built from their type and instance
                        BACStageObjectProperty bacObjIDProp = bacStageDevObj.findAProperty(BACstac_Property_ID.OBJECT_IDENTIFIER);
                        if (bacObjIDProp == null)
                        {
                            //Need to create a new property and prop list row
                            bacObjIDProp = new BACStageObjectProperty();
                            // The synthesized identifier is marked always read-only and typed as
                            // an object-ID tag.
                            bacObjIDProp.TheTORDAVEXPropertyId = BACstac_Property_ID.OBJECT_IDENTIFIER;
                            bacObjIDProp.TheDataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_OBJECT_ID;
                            bacObjIDProp.ThePropertyWriteMode = PropertyWriteMode.AlwaysReadOnly;
                            BACObjectIdentifier newBACObjID = new BACObjectIdentifier();
                            newBACObjID.ObjectType = bacStageDevObj.BACStacObjectType;
                            // ControlBasic and Calendar local types use FileInstance for the
                            // identifier, and all others use InstanceNumber.
                            if ((bacStageDevObj.localObjectType == TORDAVEXLocalObjectType.ControlBasic) || (bacStageDevObj.localObjectType == TORDAVEXLocalObjectType.Calendar))
                            {
                                newBACObjID.ObjectInstance = bacStageDevObj.FileInstance;
                            }
                            else
                            {
                                newBACObjID.ObjectInstance = bacStageDevObj.InstanceNumber;
                            }

                            bacObjIDProp.ThePropertyValue = newBACObjID;
                            // The identifier is added to the staged object's own property list, so
                            // the copy loop below writes it to the table like any property read
                            // from the file.
                            bacStageDevObj.AddPropertyList(bacObjIDProp);
                        }
                    }

                    // The object type is set after both branches, so every object row gets it.
                    bacObjListRow.ObjectType = (uint)bacStageDevObj.BACStacObjectType;

                    // The object row is added before its property rows, which copy its instance
                    // and type.
                    bacObjList.AddObjectListRow(bacObjListRow);

                    foreach (BACStageObjectProperty bacStageProp in bacStageDevObj.PropertyList)
                    {
                        // Only properties whose ID is a standard property ID or a vendor-specific
                        // identifier are copied; others are dropped.
                        if (bacStageProp.TheTORDAVEXPropertyId is BACstac_Property_ID || bacStageProp.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier)
                        {
                            if (bacStageProp.TheTORDAVEXPropertyId != null)
                            {
                                // A FILE object's FileFilename property is not copied to the
                                // table.
                                if (bacStageDevObj.BACStacObjectType == BACstac_Object_Type.FILE && 
                                    bacStageProp.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier && 
                                    (int)((TORDAVEXPropertyIdentifier)bacStageProp.TheTORDAVEXPropertyId) == (int)TORDAVEXPropertyIdentifier.FileFilename)
                                {
                                    //Ignore it
                                }
                                else
                                {
                                    BACnetDeviceDS.ObjectPropertyRow row = bacObjProp.NewObjectPropertyRow();

                                    // Property rows take their instance from the object row. For a
                                    // FILE object, that is the FileInstance set above.
                                    row.ObjectInstance = bacObjListRow.ObjectInstance;
                                    row.ObjectType = bacObjListRow.ObjectType;
                                    row.PropertyID = (ValueType)bacStageProp.TheTORDAVEXPropertyId;
                                    row.PropertyValue = bacStageProp.ThePropertyValue;
                                    row.DataType = bacStageProp.TheDataType;
                                    // Convert.ToByte converts the enum's underlying value and
                                    // throws OverflowException above 255, which the outer catch
                                    // turns into a false result.
                                    row.PropertySupport = Convert.ToByte(bacStageProp.ThePropertySupport);
                                    row.WriteMode = Convert.ToByte(bacStageProp.ThePropertyWriteMode);
                                    bacObjProp.AddObjectPropertyRow(row);
                                }
                            }
                        }
                    }
                }

                // The dataset's own empty tables are removed by name and replaced with the filled
                // ones, which carry the same names.
                deviceDataset.Tables.Remove("ObjectList");
                deviceDataset.Tables.Add(bacObjList);

                deviceDataset.Tables.Remove("ObjectProperty");
                deviceDataset.Tables.Add(bacObjProp);

                //this method must be called after both tables have been added to the deviceDataset!!!!
                deviceDataset.InitVars();

                errorMessage = String.Empty;
                return true;
            }
            catch (Exception exc)
            {
                // The caller receives the full exception text, while the log gets the message and
                // stack trace.
                errorMessage = exc.ToString();
                TCLogger.Write(exc.Message + " " + exc.StackTrace, "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "Storage.RetrieveObjectsAndPropertiesFromBACFileExtension");
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Convenience overload that discards the propertiesMatchFileData flag.
        /// </summary>
        public static bool RetrieveObjectsAndProperties(string path, out BACnetDeviceDS dataSet, out string errorMessage)
        {
            Boolean propertiesMatchFileData = false;
            return RetrieveObjectsAndProperties(path, out dataSet, out propertiesMatchFileData, out errorMessage);
        }

		/// <summary>
		/// Retrieves a bacnet device object and put value into dataset object. TC2.0.2.1 added override
		/// to support propertiesMatchFileData (for absolute value points we might not be able to apply value to device).
		/// </summary>
		/// <param name="path"></param>
		/// <param name="deviceDataset"></param>
		/// <param name="propertiesMatchFileData"></param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		public static bool RetrieveObjectsAndProperties(string path, out BACnetDeviceDS deviceDataset, out Boolean propertiesMatchFileData, out string errorMessage)
		{
            // The outputs are set first because several early returns below leave them untouched.
            deviceDataset = null;
            propertiesMatchFileData = false;

            FileStream fr = null;

			try
			{
                // A .bndx file is refused with a message, and a .bac file is handed to the staging
                // parser. Any other extension is read as a binary stream.
                if (Path.GetExtension(path).ToLower() == ".bndx")
                {
                    errorMessage = "Need to parse the file as XML instead of using a BinaryFormatter";
                    return false;
                }

                //Try to read the .bac file that Web CTRL would spit out
                if (Path.GetExtension(path).ToLower() == ".bac")
                {
                    return RetrieveObjectsAndPropertiesFromBACFileExtension(path, out deviceDataset, out errorMessage);
                }

                //Need to use FileShare.ReadWrite because the matchPropertyValuesToFile routine will already have one object open
                //and attempt to open the file again.
				fr = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                
				// ObjectListTypeBinder is used for the header reads and may be replaced below once
				// the file version is known.
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new BinaryFormatter();
				b.Binder = new ObjectListTypeBinder();

				//set binary format
				b.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.XsdString;
				
				//check to make sure that file being read is of current version
				System.Version firmwareVersionVersion = new System.Version((string)b.Deserialize(fr));
				// Only files newer than the running assembly are refused, so a file of the same
				// version loads.
				if(firmwareVersionVersion > Assembly.GetExecutingAssembly().GetName().Version)
				{
					errorMessage = "This file was created in a newer version (" + firmwareVersionVersion.ToString() + ") of the software and cannot be accessed by this version.";
					return false;
				}

                // These defaults remain when the file predates the stored header values.
                uint vendorID = 0;
                string modelName = "";
                string fwRev = "";

                // Every Deserialize call must match the order in which the file was written.
                // Skipping or reordering a read would hand the wrong object to the next cast.
                if (firmwareVersionVersion >= new System.Version("1.3.1.0"))
                {
                    //v1.3.1.0+ found the need to store Vendor ID, Model Name, Firmware Revision at the file level
                    vendorID = (uint)b.Deserialize(fr);
                    modelName = (string)b.Deserialize(fr);
                    fwRev = (string)b.Deserialize(fr);
                }

                // The stored flag goes straight to the caller's out parameter.
                if (firmwareVersionVersion >= new System.Version("4.0.0.12"))
                {
                    //TC2.0.2.1 added Boolean to dataset to save BACnet values - deviceDataset.propertiesMatchDeviceData
                    propertiesMatchFileData = (Boolean)b.Deserialize(fr);
                }
				
				if( firmwareVersionVersion <= new System.Version("1.3.0.0"))
				{
					b.Binder = new NortaZo.TC.Storage.TCStorage.DeserializationBinderTC1300();
				}
                else if (firmwareVersionVersion <= new System.Version("3.0.1.3"))
                {
                    b.Binder = new NortaZo.TC.Storage.TCStorage.DeserializationBinderTC3013();
                }
                else if (firmwareVersionVersion <= new System.Version("3.3.4.1"))
                {
                    b.Binder = new NortaZo.TC.Storage.TCStorage.DeserializationBinderTC3341();
                }
                else if (firmwareVersionVersion <= new System.Version("3.3.7.1"))
                {
                    b.Binder = new NortaZo.TC.Storage.TCStorage.DeserializationBinderTC3371();
                }
				else if( firmwareVersionVersion <= new System.Version("4.5.1.1000"))
				{
					b.Binder = new NortaZo.TC.Storage.TCStorage.DeserializationBinderTC45119();
				}

                deviceDataset = new BACnetDeviceDS();

				// Vendor, model and firmware are set on the table itself after it is deserialized.
				BACnetDeviceDS.ObjectListDataTable objList = (BACnetDeviceDS.ObjectListDataTable)b.Deserialize(fr);
                objList.VendorID = vendorID;
                objList.ModelName = modelName;
                objList.FirmwareRevision = fwRev;

                deviceDataset.Tables.Remove("ObjectList");
                deviceDataset.Tables.Add(objList);

                BACnetDeviceDS.ObjectPropertyDataTable objProp = (BACnetDeviceDS.ObjectPropertyDataTable)b.Deserialize(fr);

                deviceDataset.Tables.Remove("ObjectProperty");
                deviceDataset.Tables.Add(objProp);

                Boolean bPropertyValueModified = false;
                // Conversion runs only when the selected binder is a DeserializationBinderTC.
                if (b.Binder is DeserializationBinderTC)
                {
                    Boolean bShowObjPropEd = false;
                    // On failure, the binder's message is logged and returned. The finally block
                    // closes the stream, and deviceDataset keeps the partly loaded tables.
                    if (!((DeserializationBinderTC)b.Binder).ConvertObjects(objProp, out bShowObjPropEd, out errorMessage))
                    {
                        TCLogger.Write(errorMessage, "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "Storage.RetrieveObjectsAndProperties()");
                        return false;
                    }
                    if (bShowObjPropEd)
                    {
                        bPropertyValueModified = true;
                    }
                }

                if (firmwareVersionVersion < new System.Version("1.6.0.0"))
                {
                    //change: CW_SEQUENCE to SEQUENCE_NUMBER
                    foreach (BACnetDeviceDS.ObjectPropertyRow propRow in objProp)
                    {
                        // Only the first matching row is renamed, because the loop breaks after
                        // it.
                        if (propRow.PropertyID.Equals(TORDAVEXPropertyIdentifier.CwSequence))
                        {
                            propRow.PropertyID = (TORDAVEXPropertyIdentifier)541; //SEQUENCE_NUMBER
                            break;
                        }
                    }

                    bPropertyValueModified = true;
                }

                if (firmwareVersionVersion < new System.Version("3.1.3.1"))
                {
                    // This patch adds its single fixed row only when the object list contains a
                    // FILE object with instance 13.
                    BACnetDeviceDS.ObjectListRow bacObjListRow = objList.FindByObjectInstanceObjectType(13, (uint)BACstac_Object_Type.FILE);
                    if (bacObjListRow != null)
                    {
                        objProp.AddObjectPropertyRow(bacObjListRow.ObjectInstance, bacObjListRow.ObjectType, (TORDAVEXPropertyIdentifier)513, (BACstac_Data_Type)16, false, (byte)0, (byte)2);
                        bPropertyValueModified = true;
                    }
                }

                if (firmwareVersionVersion < new System.Version("3.1.3.4"))
                {
                    foreach (BACnetDeviceDS.ObjectListRow bacObjListRow in objList)
                    {
                        // Each object gets two rows: one holds a BACObjectIdentifier built from
                        // the row's type and instance, and the other holds its object type.
                        objProp.AddObjectPropertyRow(bacObjListRow.ObjectInstance, bacObjListRow.ObjectType, (BACstac_Property_ID)75, (BACstac_Data_Type)192, new BACObjectIdentifier(bacObjListRow.ObjectType, bacObjListRow.ObjectInstance), (byte)0, (byte)0);
                        objProp.AddObjectPropertyRow(bacObjListRow.ObjectInstance, bacObjListRow.ObjectType, (BACstac_Property_ID)79, (BACstac_Data_Type)144, (BACstac_Object_Type)bacObjListRow.ObjectType, (byte)0, (byte)0);
                        bPropertyValueModified = true;
                    }
                }

                // Five older data-type values are each mapped to one replacement; all other data
                // types are left as they are.
                if (firmwareVersionVersion < new Version("3.2.2.0"))
                {
                    //We need to make sure all the 2-22 and 1-16 data types are changed over to be the corresponding INT_2_22 and UNS_1_16 values
                    foreach (BACnetDeviceDS.ObjectPropertyRow propRow in objProp)
                    {
                        if (propRow.DataType.Equals(BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_RELDEC3))
                        {
                            propRow.DataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_2_22;
                        }
                        else if (propRow.DataType.Equals(BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_RELDEC2))
                        {
                            propRow.DataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_1_16;
                        }
                        else if (propRow.DataType.Equals(BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_RELDEC1))
                        {
                            propRow.DataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_2_16;
                        }
                        else if (propRow.DataType.Equals(BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_ABSDEC1))
                        {
                            propRow.DataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_3_23;
                        }
                        else if (propRow.DataType.Equals(BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_ABSDEC2))
                        {
                            propRow.DataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_REAL_4_24;
                        }
                    }

                    bPropertyValueModified = true;
                }

                //another change since writing to the LOOP_ACTIVE_CUTOUT_HIGH (CW_OP_PARAM_TYPE) breaks either firmware or software from acting right
                foreach (BACnetDeviceDS.ObjectPropertyRow propRow in objProp)
                {
                    // This runs for files of every version, and only the first matching row is
                    // marked Included.
                    if (propRow.PropertyID.Equals((TORDAVEXPropertyIdentifier)28002))
                    {
                        propRow.PropertySupport = (byte)PropertySupport.Included;
                        bPropertyValueModified = true;
                        break;
                    }
                }

                if (bPropertyValueModified)
                {
                    // AcceptChanges marks the patched and added rows as unchanged, so later change
                    // tracking sees only edits made after loading.
                    objProp.AcceptChanges();
                }

                //v2.0.0.7 found the need to call initVars() so that the arrays initialize correctly with indexer support
                deviceDataset.InitVars();

                errorMessage = String.Empty;
				return true;
			}
			catch(Exception excpt)
			{
                errorMessage = excpt.ToString();
                TCLogger.Write(excpt.ToString(), "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "Storage.RetrieveObjectsAndProperties()");
				
                if (fr != null)
                {
                    // When parsing fails, up to 1000 bytes are logged, starting up to 100 bytes
                    // before the failure point.
                    const int bytesToRead = 1000;
                    const int bytesOffset = -100;
                    byte[] byteArray = new byte[bytesToRead];
                    Array.Clear(byteArray, 0, byteArray.Length);
                    // The backward step is capped at the current position. At position 40 the
                    // stream seeks back 40 bytes to 0; at position 5000 it seeks back 100 bytes to
                    // 4900.
                    int offset = (int)Math.Min(Math.Abs(bytesOffset), fr.Position) * -1;
                    fr.Seek(offset, SeekOrigin.Current);
                    // The read stops at the end of the stream. For example, with length 5050 and
                    // position 4900, it reads 150 bytes.
                    int bytesRead = (int)Math.Min(byteArray.Length, fr.Length - fr.Position);
                    fr.Read(byteArray, 0, bytesRead);
                    // The same bytes are logged twice, once decoded as Encoding.Default text and
                    // once as hex without separators.
                    TCLogger.Write("Stream current position: " + fr.Position + Environment.NewLine + 
                        "Stream text (up to " + bytesToRead + " bytes starting " + Math.Abs(bytesOffset) + " bytes prior to stream position if allowed): " + Environment.NewLine + 
                        System.Text.Encoding.Default.GetString(byteArray, 0, bytesRead) + Environment.NewLine + Environment.NewLine + 
                        "Stream bytes (same as above, data shown as hex): " + Environment.NewLine + 
                        BitConverter.ToString(byteArray, 0, bytesRead).Replace("-", string.Empty), 
                        "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "Storage.RetrieveObjectsAndProperties()");
                }
				return false;
			}
			finally
			{
				// Closing here covers every exit after the stream opens, including the early
				// returns for newer versions and failed conversion.
				if (fr != null)
				{
					fr.Close();
				}
			}
		}

		/// <summary>
		/// Retrieve KMD Objects and properties
		/// </summary>
		/// <param name="path"></param>
		/// <param name="deviceDataset"></param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		public static bool RetrieveKMDObjectsAndProperties(string path, out KMDDeviceDS deviceDataset, out string errorMessage)
		{
			// Reads a KMDDeviceDS from a binary stream. It follows the same pattern as the BACnet
			// reader, but without a vendor ID or match flag in the header and with its own binder
			// ranges.
			deviceDataset = null;
			
			FileStream fr = null;

			try
			{
				// This comparison does not lowercase the extension, so only ".kmdx" in exactly
				// that case is refused.
				if (Path.GetExtension(path) == ".kmdx")
				{
					errorMessage = "Need to parse the file as XML instead of using a BinaryFormatter";
					return false;
				}

				//open up binary file for reading
				fr =  new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				BinaryFormatter b = new BinaryFormatter();
				b.Binder = new ObjectListTypeBinder();

				//set binary format
				b.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.XsdString;
				
				//check to make sure that file being read is of current version
				System.Version kmdFWVersion = new System.Version((string)b.Deserialize(fr));
				// Files newer than the running assembly are refused; equal versions load.
				if(kmdFWVersion > Assembly.GetExecutingAssembly().GetName().Version)
				{
					errorMessage = "This file was created in a newer version (" + kmdFWVersion.ToString() + ") of the software and cannot be accessed by this version.";
					return false;
				}

				// The header is the model name followed by the firmware revision, and both are
				// always present regardless of version.
				string modelName = (string)b.Deserialize(fr);
				string fwRev = (string)b.Deserialize(fr);

				// Apr2009: Enabled SerializaionBinder for all TC3 and better versions of save. 
				//   Assumes no significant KMD binder changes are needed for TC3
				
				if(kmdFWVersion <= new System.Version("2.0.2.3"))
				{
					b.Binder = new NortaZo.TC.Storage.TCStorage.DeserializationBinderTC2023();
				}
				else if(kmdFWVersion <= new System.Version("3.3.7.7"))
				{
					b.Binder = new NortaZo.TC.Storage.TCStorage.DeserializationBinderTC3377();
				}

				deviceDataset = new KMDDeviceDS();

				// As in the BACnet reader, the header values are set on the deserialized object
				// list table.
				KMDDeviceDS.ObjectListDataTable objList = (KMDDeviceDS.ObjectListDataTable)b.Deserialize(fr);
				objList.ModelName = modelName;
                objList.FirmwareRevision = fwRev;

				deviceDataset.Tables.Remove("ObjectList");
				deviceDataset.Tables.Add(objList);

				KMDDeviceDS.ObjectPropertyDataTable objProp = (KMDDeviceDS.ObjectPropertyDataTable)b.Deserialize(fr);
				deviceDataset.Tables.Remove("ObjectProperty");
				deviceDataset.Tables.Add(objProp);

				Boolean bPropertyValueModified = false;
				// Binder conversion and its failure handling match the BACnet reader. The failure
				// log entry reuses the BACnet method's name as its source.
				if (b.Binder is DeserializationBinderTC)
				{
					Boolean bShowObjPropEd = false;
					if (!((DeserializationBinderTC)b.Binder).ConvertObjects(objProp, out bShowObjPropEd, out errorMessage))
					{
						TCLogger.Write(errorMessage, "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "Storage.RetrieveObjectsAndProperties()");
						return false;
					}
					if (bShowObjPropEd)
					{
						bPropertyValueModified = true;
					}
				}

				if (kmdFWVersion < new System.Version("3.1.3.4"))
				{
					foreach (KMDDeviceDS.ObjectListRow objListRow in objList)
					{
						// The KMD table's AddObjectPropertyRow takes the type before the instance,
						// which is the reverse of the BACnet table's order. Each object gets an
						// object-ID row and an object-type row.
						objProp.AddObjectPropertyRow(objListRow.ObjectType, objListRow.ObjectInstance, (NortaZo.TC.KMDGlobals.KMDPropertyID)304, (KMDDataType)15, new KMDObjectID(objListRow.ObjectType, objListRow.ObjectInstance), (byte)0, (byte)0);
						objProp.AddObjectPropertyRow(objListRow.ObjectType, objListRow.ObjectInstance, (NortaZo.TC.KMDGlobals.KMDPropertyID)303, (KMDDataType)144, (KMDObjectType)objListRow.ObjectType, (byte)0, (byte)0);
						bPropertyValueModified = true;
					}
				}

				if (bPropertyValueModified)
				{
					// Accepting changes leaves the patched rows unchanged in row state, as in the
					// BACnet reader.
					objProp.AcceptChanges();
				}

				//v2.0.0.7 found the need to call initVars() so that the arrays initialize correctly with indexer support
				deviceDataset.InitVars();

				errorMessage = String.Empty;
				return true;
			}
			catch(Exception excpt)
			{
                errorMessage = excpt.ToString();
                TCLogger.Write(excpt.ToString(), "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "Storage.RetrieveKMDObjectsAndProperties()");

                // The stream dump uses the same 1000-byte window, starting up to 100 bytes back,
                // as the BACnet reader.
                if (fr != null)
                {
                    const int bytesToRead = 1000;
                    const int bytesOffset = -100;
                    byte[] byteArray = new byte[bytesToRead];
                    Array.Clear(byteArray, 0, byteArray.Length);
                    int offset = (int)Math.Min(Math.Abs(bytesOffset), fr.Position) * -1;
                    fr.Seek(offset, SeekOrigin.Current);
                    int bytesRead = (int)Math.Min(byteArray.Length, fr.Length - fr.Position);
                    fr.Read(byteArray, 0, bytesRead);
                    TCLogger.Write("Stream current position: " + fr.Position + Environment.NewLine + 
                        "Stream text (up to " + bytesToRead + " bytes starting " + Math.Abs(bytesOffset) + " bytes prior to stream position if allowed): " + Environment.NewLine + 
                        System.Text.Encoding.Default.GetString(byteArray, 0, bytesRead) + Environment.NewLine + Environment.NewLine +
                        "Stream bytes (same as above, data shown as hex): " + Environment.NewLine +
                        BitConverter.ToString(byteArray, 0, bytesRead).Replace("-", string.Empty), 
                        "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "Storage.RetrieveKMDObjectsAndProperties()");
                }
                return false;
			}
			finally
			{
				if (fr != null)
				{
					fr.Close();
				}
			}
		}

        /// <summary>
        /// Reads only the object list from a .bac file. It builds no property table, does not fetch
        /// program code and does not synthesize identifiers.
        /// </summary>
        public static bool RetrieveObjectsFromBACFileExtension(string path, out BACnetDeviceDS.ObjectListDataTable objectListDataTable, out System.Version tcVersion, out string errorMessage)
        {
            objectListDataTable = null;
            errorMessage = String.Empty;
            tcVersion = new System.Version("3.1.0.0");

            //Try to read the .bac file that Web CTRL would spit out
            if (Path.GetExtension(path).ToLower() != ".bac")
            {
                errorMessage = "File extension is not .BAC. It is: " + Path.GetExtension(path).ToLower();
                return false;
            }

            // The table is created before parsing, so on failure the caller receives it partly
            // filled along with false.
            objectListDataTable = new BACnetDeviceDS.ObjectListDataTable();

            try
            {
                BACStageStorage bacStageObjProp = new BACStageStorage();
                bacStageObjProp.FilePath = path;
                bacStageObjProp.getData(); //gets objects/properties from file but not code

                objectListDataTable.VendorID = bacStageObjProp.VendorID;
                objectListDataTable.ModelName = bacStageObjProp.ModelName;
                objectListDataTable.FirmwareRevision = bacStageObjProp.FirmwareVersion;

                //Parse through each object and add a row to the object list datatable
                foreach (BACStageDeviceObject bacStageDevObj in bacStageObjProp.DeviceObjectList)
                {
                    // Pulse converter objects are skipped here as well.
                    if (bacStageDevObj.BACStacObjectType == BACstac_Object_Type.PULSE_CONVERTER)
                    {
                        continue;
                    }

                    //Create new object list row:
                    BACnetDeviceDS.ObjectListRow bacObjListRow = objectListDataTable.NewObjectListRow();

                    if (bacStageDevObj.BACStacObjectType == BACstac_Object_Type.DEVICE)
                    {
                        //Get instance from property list:
                        //Get a property with a specific ID:
                        BACStageObjectProperty bacStageObjProperty = bacStageDevObj.findAProperty(BACstac_Property_ID.OBJECT_IDENTIFIER);
                        if (bacStageObjProperty != null)
                        {
                            // The device instance comes from the identifier property's text.
                            // Without that property, the row keeps its default instance.
                            bacObjListRow.ObjectInstance = bacStageDevObj.getDeviceInstanceNumber(bacStageObjProperty.Value);
                        }

                        bacObjListRow.ObjectName = bacStageDevObj.Name;
                    }
                    else
                    {
                        // Non-device objects take InstanceNumber, and FILE objects take
                        // FileInstance instead.
                        bacObjListRow.ObjectInstance = bacStageDevObj.InstanceNumber;
                        if (bacStageDevObj.BACStacObjectType == BACstac_Object_Type.FILE)
                        {
                            bacObjListRow.ObjectInstance = bacStageDevObj.FileInstance;
                        }

                        BACStageObjectProperty bacStageProp = bacStageDevObj.findAProperty(BACstac_Property_ID.OBJECT_NAME);
                        // OBJECT_NAME, when present, overrides the staged Name.
                        bacObjListRow.ObjectName = bacStageDevObj.Name;

                        if (bacStageProp != null)
                        {
                            bacObjListRow.ObjectName = bacStageProp.Value;
                        }
                    }

                    bacObjListRow.ObjectType = (uint)bacStageDevObj.BACStacObjectType;

                    objectListDataTable.AddObjectListRow(bacObjListRow);
                }

                // Success leaves errorMessage as the empty string set at entry.
                return true;
            }
            catch (Exception excpt)
            {
                // Unlike the dataset readers, the log entry here names the path that failed to
                // parse.
                errorMessage = excpt.ToString();
                TCLogger.Write("Error parsing " + path + Environment.NewLine + excpt.ToString(), "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "TCStorage.RetrieveObjectsFromBACFileExtension()");
                return false;
            }
        }
	}
}
