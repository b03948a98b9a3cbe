/*
 * Holds BACnet objects as in-memory property tables built from stored property rows, not read from
 * a live device. The base class keeps a dictionary of property entries keyed by property ID. It
 * seeds that dictionary with the object identifier and then fills it from the rows. Typed
 * properties such as name, vendor, model and firmware read from the dictionary first, then from
 * the parent device object, then from local fields. Bulk property reads hand out the stored
 * entries and raise PropertiesChanged, while saving, type conversion, COV subscription and program
 * control report failure. Small subclasses each fix the BACnet object type for one interface, and
 * the file-based ones share a READ_ONLY property.
 */
using System;
using System.Collections.Generic;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.Globals.Utilities;
using NortaZo.TC.BACGlobals;
using System.Resources;
using NortaZo.TC.BACnetSchedulePeriod;
using NortaZo.TC.CodeCompiler;

namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        #region Supporting Classes
        /// <summary>
        /// Storage-backed IBACnetObject whose state lives in m_propertyList plus a few fallback
        /// fields. The OBJECT_IDENTIFIER entry in that dictionary is the single source of
        /// ObjectType and ObjectInstance.
        /// </summary>
        protected class TCStorageBACnetObject : IBACnetObject
        {
            /// <summary>
            /// Read by DeviceInstance only when this is not a device object and no parent device
            /// object is set. For a device object, both the DeviceInstance and ObjectInstance
            /// setters also copy the instance here.
            /// </summary>
            protected uint m_deviceInstance;
            /// <summary>
            /// Optional parent device. When set, it supplies DeviceInstance, DeviceName, and
            /// VendorID, ModelName and FirmwareRevision whenever the property list holds no value
            /// for them.
            /// </summary>
            protected IBACnetDeviceObject m_deviceObject;

            /// <summary>
            /// Builds the property table in a fixed order: fallback field defaults first, then the
            /// OBJECT_IDENTIFIER entry from the arguments, then one entry per property row.
            /// </summary>
            public TCStorageBACnetObject(BACstac_Object_Type objectType, uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
            {
                m_propertyList = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
                // Fixed fallback vendor ID. VendorID returns it only when neither the property
                // list nor a parent device gives one.
                m_vendorID = 28;
                m_modelName = "Unknown";
                m_firmwareRevision = "0";
                // PRESENT_VALUE stays the DefaultBindProperty until a caller assigns another.
                m_defaultBindProperty = BACstac_Property_ID.PRESENT_VALUE;
                m_deviceObject = deviceObject;
                // This entry is added before the rows so that it wins. The ContainsKey check below
                // skips any row carrying OBJECT_IDENTIFIER, so the identifier always matches the
                // objectType and objectInstance arguments, and it is marked non-writable.
                m_propertyList.Add(BACstac_Property_ID.OBJECT_IDENTIFIER, new TORDAVEXPropertyEntry(PropertySupport.SUPPORTED, PropertyWriteMode.NOWRITE, PropertyState.Valid, new BACObjectIdentifier(objectType, objectInstance), BACstac_Data_Type.BACstac_Data_Type_OBJECT_ID));
                
                // propertyRows must not be null. An empty array leaves only the identifier entry.
                for (int i = 0; i < propertyRows.Length; i++)
                {
                    // When rows repeat a property ID, the first row's entry is kept and later ones
                    // are dropped without error.
                    if (m_propertyList.ContainsKey(propertyRows[i].PropertyID) == false)
                    {
                        // Database nulls become a null value and a null data type, so the typed
                        // getters treat such a property as absent and use their fallbacks. Support
                        // and write mode are stored as numbers and cast to the enums.
                        m_propertyList.Add(propertyRows[i].PropertyID, new TORDAVEXPropertyEntry((PropertySupport)propertyRows[i].PropertySupport, (PropertyWriteMode)propertyRows[i].WriteMode, PropertyState.Valid,
                                                           (propertyRows[i].PropertyValue == DBNull.Value ? null : propertyRows[i].PropertyValue),
                                                           (propertyRows[i].DataType == DBNull.Value ? null : propertyRows[i].DataType)));
                    }
                }
            }

            /// <summary>
            /// Keys are boxed property IDs, and boxed enums compare equal only to the same enum
            /// type and value. Lookups must therefore box a BACstac_Property_ID to find entries
            /// stored under that type.
            /// </summary>
            protected Dictionary<ValueType, TORDAVEXPropertyEntry> m_propertyList;
            /// <summary>
            /// Fallbacks for VendorID, ModelName and FirmwareRevision. Their setters write only
            /// these fields, so a set value is visible only while the property list has no value
            /// for it and no parent device is attached.
            /// </summary>
            protected uint m_vendorID;
            protected string m_modelName;
            protected string m_firmwareRevision;
            /// <summary>
            /// Returned and replaced as-is by DefaultBindProperty. No check is made on what is
            /// assigned.
            /// </summary>
            protected object m_defaultBindProperty;

            /// <summary>
            /// Storage objects belong to no service, so the ID is 0 and the type is None.
            /// </summary>
            public int ServiceID { get { return 0; } }

            public TORDAVEXServiceType ServiceType { get { return TORDAVEXServiceType.None; } }

            /// <summary>
            /// Resolved in order: the object's own instance if it is a device object, then the
            /// parent device's instance, then m_deviceInstance.
            /// </summary>
            public uint DeviceInstance
            {
                get
                {
                    if (this.ObjectType == BACstac_Object_Type.BACstac_Object_Type_DEVICE)
                    {
                        return this.ObjectInstance;
                    }
                    else
                    {
                        if (m_deviceObject != null) return m_deviceObject.DeviceInstance;
                        else return m_deviceInstance;
                    }
                }
                // For a device object, the value becomes the object instance and is also stored in
                // m_deviceInstance. For another object with a parent device, the value is ignored
                // because the parent supplies it. Otherwise it is kept in m_deviceInstance.
                set
                {
                    if (this.ObjectIdentifier.ObjectType == BACstac_Object_Type.BACstac_Object_Type_DEVICE)
                    {
                        this.ObjectInstance = value;
                    }
                    else if (m_deviceObject != null) { return; }
                    m_deviceInstance = value;
                }
            }

            public IBACnetDeviceObject DeviceObject
            {
                get { return m_deviceObject; }
                set { m_deviceObject = value; }
            }

            /// <summary>
            /// Looks in the property list first, then the parent device, then m_vendorID. A stored
            /// VENDOR_IDENTIFIER value is unboxed straight to uint, so it must be a boxed uint or
            /// the cast throws InvalidCastException.
            /// </summary>
            public uint VendorID
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.VENDOR_IDENTIFIER, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return (uint)propEntry.PropValue;
                    }
                    else
                    {
                        if (m_deviceObject != null)
                        {
                            return m_deviceObject.VendorID;
                        }
                        else
                        {
                            return m_vendorID;
                        }
                    }
                }
                set
                {
                    m_vendorID = value;
                }
            }

            /// <summary>
            /// Returns the stored BACObjectIdentifier instance itself. The ObjectType and
            /// ObjectInstance setters change that instance, so their changes show up here. The
            /// result is null only when the entry or its value is missing.
            /// </summary>
            public BACObjectIdentifier ObjectIdentifier
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.OBJECT_IDENTIFIER, out propEntry);

                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return (BACObjectIdentifier)propEntry.PropValue;
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            /// <summary>
            /// Reads the instance from the identifier and reports 0 when there is none.
            /// </summary>
            public uint ObjectInstance
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.OBJECT_IDENTIFIER, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return ((BACObjectIdentifier)propEntry.PropValue).ObjectInstance;
                    }
                    return 0;
                }
                // Changes the shared identifier in place. For a device object, the value also goes
                // to m_deviceInstance so the two stay equal.
                set
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.OBJECT_IDENTIFIER, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        ((BACObjectIdentifier)propEntry.PropValue).ObjectInstance = value;
                    }

                    if (this.ObjectIdentifier.ObjectType == BACstac_Object_Type.BACstac_Object_Type_DEVICE)
                    {
                        m_deviceInstance = value;
                    }
                }
            }

            /// <summary>
            /// With no identifier, this reports DEVICE. DeviceInstance and DeviceName then treat
            /// the object as a device.
            /// </summary>
            public BACstac_Object_Type ObjectType
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.OBJECT_IDENTIFIER, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return ((BACObjectIdentifier)propEntry.PropValue).ObjectType;
                    }
                    else
                    {
                        return BACstac_Object_Type.BACstac_Object_Type_DEVICE;
                    }
                }
                // Changes the type inside the shared identifier. If there is no identifier, the
                // call does nothing.
                set
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.OBJECT_IDENTIFIER, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        ((BACObjectIdentifier)propEntry.PropValue).ObjectType = value;
                    }
                }
            }

            /// <summary>
            /// A missing OBJECT_NAME entry, or one with a null value, falls back to the
            /// identifier's mnemonic. Name, ConfigurationFormTitle and ToString build on this
            /// getter and share that fallback.
            /// </summary>
            public string ObjectName
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.OBJECT_NAME, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return (string)propEntry.PropValue;
                    }
                    else
                    {
                        return ObjectIdentifier.ToMnemonic();
                    }
                }
                // Overwrites an existing entry's value in place, null included, which brings back
                // the mnemonic fallback. Otherwise it adds a supported, non-writable
                // character-string entry.
                set
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.OBJECT_NAME, out propEntry);
                    if (propEntry != null)
                    {
                        propEntry.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.OBJECT_NAME, new TORDAVEXPropertyEntry(PropertySupport.SUPPORTED, PropertyWriteMode.NOWRITE, PropertyState.Valid, value, BACstac_Data_Type.BACstac_Data_Type_CHARACTER_STRING));
                    }
                }
            }

            /// <summary>
            /// Uses the same fallback as ObjectName: with no description, the mnemonic is returned
            /// rather than an empty string.
            /// </summary>
            public string Description
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.DESCRIPTION, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return (string)propEntry.PropValue;
                    }
                    else
                    {
                        return ObjectIdentifier.ToMnemonic();
                    }
                }
                // Uses the same in-place update or add as the ObjectName setter, keyed by
                // DESCRIPTION.
                set
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.DESCRIPTION, out propEntry);
                    if (propEntry != null)
                    {
                        propEntry.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.DESCRIPTION, new TORDAVEXPropertyEntry(PropertySupport.SUPPORTED, PropertyWriteMode.NOWRITE, PropertyState.Valid, value, BACstac_Data_Type.BACstac_Data_Type_CHARACTER_STRING));
                    }
                }
            }

            /// <summary>
            /// Looks in the property list first, then the parent device, then m_modelName, which
            /// starts as "Unknown".
            /// </summary>
            public string ModelName
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.MODEL_NAME, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return (string)propEntry.PropValue;
                    }
                    else
                    {
                        if (m_deviceObject != null)
                        {
                            return m_deviceObject.ModelName;
                        }
                        else
                        {
                            return m_modelName;
                        }

                    }
                }
                set
                {
                    m_modelName = value;
                }
            }

            /// <summary>
            /// Looks in the property list first, then the parent device, then m_firmwareRevision,
            /// which starts as "0".
            /// </summary>
            public string FirmwareRevision
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.FIRMWARE_REVISION, out propEntry);
                    if (propEntry != null && propEntry.PropValue != null)
                    {
                        return (string)propEntry.PropValue;
                    }
                    else
                    {
                        if (m_deviceObject != null)
                        {
                            return m_deviceObject.FirmwareRevision;
                        }
                        else
                        {
                            return m_firmwareRevision;
                        }
                    }
                }
                set
                {
                    m_firmwareRevision = value;
                }
            }

            /// <summary>
            /// Gets a copy of the properties held by this storage object.
            /// Throws if the properties cannot be retrieved.
            /// </summary>
            public Dictionary<ValueType, TORDAVEXPropertyEntry> PropertyList
            {
                // Each read builds a new dictionary through GetPropertyValues and so also raises
                // PropertiesChanged. The dictionary is new, but its values are the stored entry
                // objects, so changing an entry's PropValue changes this object.
                get
                {
                    Dictionary<ValueType, TORDAVEXPropertyEntry> props = null;
                    string errorMessage = "";
                    if (!this.GetPropertyValues(out props, out errorMessage))
                    {
                        throw new Exception(errorMessage);
                    }
                    return props;
                }
            }

            public string ConfigurationFormTitle
            {
                get
                {
                    return this.ObjectName;
                }
            }
            #region IKMCGfxElementDropParams Members

            public virtual object DefaultBindProperty
            {
                get
                {
                    return m_defaultBindProperty;
                }
                set
                {
                    m_defaultBindProperty = value;
                }
            }

            /// <summary>
            /// No configuration form is provided. Assignments are discarded, so the getter keeps
            /// returning null.
            /// </summary>
            public IConfigurationForm ConfigurationForm
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }

            /// <summary>
            /// Never null here. It carries DeviceInstance with its device, parent and local
            /// fallback order.
            /// </summary>
            public virtual uint? DeviceNumber
            {
                get { return this.DeviceInstance; }
            }

            /// <summary>
            /// Needs the identifier. It shares the mnemonic that ObjectName and Description fall
            /// back to.
            /// </summary>
            public virtual string ObjectMnemonic
            {
                get { return this.ObjectIdentifier.ToMnemonic(); }
            }

            public virtual string Name
            {
                get { return this.ObjectName; }
            }

            /// <summary>
            /// A device object returns its own name. Other objects take the parent device's
            /// ObjectName, and without a parent the result is null rather than the mnemonic
            /// fallback that ObjectName uses.
            /// </summary>
            public virtual string DeviceName
            {
                get
                {
                    if (this.ObjectType == BACstac_Object_Type.BACstac_Object_Type_DEVICE)
                    {
                        return this.ObjectName;
                    }
                    else
                    {
                        if (m_deviceObject != null)
                        {
                            return m_deviceObject.ObjectName;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }

            /// <summary>
            /// Storage objects report neither input nor output. Only the two legacy checks below
            /// look at the object type.
            /// </summary>
            public virtual bool IsInput { get { return false; } }

            public virtual bool IsOutput { get { return false; } }

            /// <summary>
            /// ObjectType reports DEVICE when the identifier is missing, so both legacy checks are
            /// false in that case.
            /// </summary>
            public virtual bool IsLegacyTORDAVEXInput
            {
                get
                {
                    return this.ObjectType == BACstac_Object_Type.BACstac_Object_Type_ANALOG_INPUT ||
                           this.ObjectType == BACstac_Object_Type.BACstac_Object_Type_BINARY_INPUT ||
                           this.ObjectType == BACstac_Object_Type.BACstac_Object_Type_ACCUMULATOR;
                }
            }

            public virtual bool IsLegacyTORDAVEXOutput
            {
                get
                {
                    return this.ObjectType == BACstac_Object_Type.BACstac_Object_Type_ANALOG_OUTPUT ||
                           this.ObjectType == BACstac_Object_Type.BACstac_Object_Type_BINARY_OUTPUT;
                }
            }
            #endregion

            #region IKMCSystemObject Members

            /// <summary>
            /// Raised through OnPropertiesChanged by the bulk GetPropertyValues overloads only.
            /// Single-property reads and the property setters do not raise it.
            /// </summary>
            public virtual event NortaZo.TC.Globals.PropertiesChangedEventHandler PropertiesChanged;

            /// <summary>
            /// Type conversion is not offered. The object is left unchanged and the result is
            /// false.
            /// </summary>
            public bool ConvertTo(BACstac_Object_Type objectType)
            {
                return false;
            }

            /// <summary>
            /// Nothing is saved. The properties and timeout arguments are not read, and the result
            /// is false.
            /// </summary>
            public bool SavePropertyValues(Dictionary<ValueType, TORDAVEXPropertyEntry> properties, int timeout = 60000)
            {
                return false;
            }

            /// <summary>
            /// The timeout is not used because the data is local. It copies the whole table, raises
            /// PropertiesChanged with the copy, and succeeds with an empty error message.
            /// </summary>
            public bool GetPropertyValues(int timeout, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                errorMessage = "";
                propertyValues = new Dictionary<ValueType, TORDAVEXPropertyEntry>(m_propertyList);
                this.OnPropertiesChanged(propertyValues);
                return true;
            }

            /// <summary>
            /// Supplies 60000 as the default timeout to the overload above.
            /// </summary>
            public bool GetPropertyValues(out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                return this.GetPropertyValues(60000, out propertyValues, out errorMessage);
            }

            /// <summary>
            /// Returns one entry per requested ID and still reports success when some IDs are
            /// unknown. For example, asking for OBJECT_NAME and an unstored ID gives two entries:
            /// the stored name entry and a new NOT_SUPPORTED, READ_ONLY entry in the Error state. A
            /// repeated ID in propertyIds makes Dictionary.Add throw ArgumentException.
            /// </summary>
            public bool GetPropertyValues(int timeout, List<ValueType> propertyIds, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                errorMessage = "";
                propertyValues = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
                foreach (ValueType propID in propertyIds)
                {
                    if (m_propertyList.ContainsKey(propID))
                    {
                        // The stored entry goes out by reference, not as a copy.
                        propertyValues.Add(propID, m_propertyList[propID]);
                    }
                    else
                    {
                        // Placeholder entry with a null value and a null data type. It exists only
                        // in the returned dictionary and is never added to m_propertyList.
                        TORDAVEXPropertyEntry tempEntry = new TORDAVEXPropertyEntry(PropertySupport.NOT_SUPPORTED, PropertyWriteMode.READ_ONLY,
                                                            PropertyState.Error, null, null);
                        tempEntry.ErrorMessage = "ServerAddress not found.";
                        propertyValues.Add(propID, tempEntry);
                    }
                }
                // Raised for the whole result, error placeholders included.
                this.OnPropertiesChanged(propertyValues);
                return true;
            }

            public bool GetPropertyValues(List<ValueType> propertyIds, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                return this.GetPropertyValues(60000, propertyIds, out propertyValues, out errorMessage);
            }

            /// <summary>
            /// Unlike the bulk reads, this raises no event. When the property is absent, it returns
            /// false with a message built from the ID and ToString.
            /// </summary>
            public virtual bool GetPropertyValue(ValueType propertyID, int timeout, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
            {
                errorMessage = string.Empty;
                if (m_propertyList.GetPropertyEntry(propertyID, out propertyValue)) { return true; }
                else
                {
                    errorMessage = "Property ID " + propertyID + " not found on " + this;
                    return false;
                }
            }

            public virtual bool GetPropertyValue(ValueType propertyID, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
            {
                return this.GetPropertyValue(propertyID, 60000, out propertyValue, out errorMessage);
            }

            /// <summary>
            /// Forwards with a 60000 value for maxStaleness.
            /// </summary>
            public virtual bool GetPropertyValueAsync(ValueType propertyId, Action<IBACnetObject, ValueType, TORDAVEXPropertyEntry> callback, out string errorMessage)
            {
                return this.GetPropertyValueAsync(propertyId, 60000, callback, out errorMessage);
            }

            /// <summary>
            /// Forwards with fixed staleness and timeout values.
            /// </summary>
            public virtual bool GetPropertyValueAsync(ValueType propertyId, int maxStaleness, Action<IBACnetObject, ValueType, TORDAVEXPropertyEntry> callback, out string errorMessage)
            {
                return this.GetPropertyValueAsync(propertyId, 30, 60000, callback, out errorMessage);
            }

            /// <summary>
            /// Staleness and timeout are not used. The callback runs on the caller's thread before
            /// this method returns, and only when the property is stored. For a missing ID, it is
            /// never called and the result is false.
            /// </summary>
            public virtual bool GetPropertyValueAsync(ValueType propertyId, int maxStaleness, int timeout, Action<IBACnetObject, ValueType, TORDAVEXPropertyEntry> callback, out string errorMessage)
            {
                errorMessage = string.Empty;
                TORDAVEXPropertyEntry returnFromLocal = null;
                if (!m_propertyList.TryGetValue(propertyId, out returnFromLocal))
                {
                    errorMessage = "Property ID " + propertyId + " not found on " + this.ToString();
                    return false;
                }

                // This storage object already has the propertyID and the exact value
                callback(this, propertyId, returnFromLocal);
                return true;
            }
            #endregion

            /// <summary>
            /// Produces "[" + mnemonic + "] " + name. Without an OBJECT_NAME entry, the name is
            /// itself the mnemonic, so the mnemonic appears twice.
            /// </summary>
            public override string ToString()
            {
                return "[" + this.ObjectMnemonic + "] " + this.ObjectName;
            }

            #region IKMCSystemObject Events
            /// <summary>
            /// Copies the delegate to a local first so that a handler removed on another thread
            /// between the null check and the call cannot lead to invoking null.
            /// </summary>
            public virtual void OnPropertiesChanged(Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues)
            {
                NortaZo.TC.Globals.PropertiesChangedEventHandler propChangedHandler = this.PropertiesChanged;
                if (propChangedHandler != null)
                {
                    propChangedHandler(this, new PropertiesChangedEventArgs(propertyValues));
                }
            }
            #endregion


            #region COV SUBSCRIBE
            /// <summary>
            /// COV is not offered. Both subscribe methods return false with an explanatory message,
            /// and both unsubscribe methods return false.
            /// </summary>
            public virtual bool SubscribeCOV(bool confirmedCOV, bool perpetual, bool synchronous, out string errorMessage)
            {
                errorMessage = "Subscribe COV is not supported by this storage object.";
                return false;
            }

            public virtual bool UnsubscribeCOV()
            {
                return false;
            }

            public virtual bool SubscribeCOVProperty(PropertyReference propRef, double increment, uint lifeTime, bool confirmedCOV, bool perpetual, bool synchronous, out string errorMessage)
            {
                errorMessage = "Subscribe COVP is not supported by this storage object.";
                return false;
            }

            public virtual bool UnsubscribeCOVProperty(PropertyReference propRef, double increment)
            {
                return false;
            }
            #endregion
        }

        /// <summary>
        /// Each plain subclass only fixes the object type passed to the base constructor. Because
        /// the identifier entry is added first, no property row can change that type.
        /// </summary>
        protected class TCStorageBACnetAccessCredentialObject : TCStorageBACnetObject, IBACnetAccessCredentialObject
        {
            public TCStorageBACnetAccessCredentialObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_ACCESS_CREDENTIAL, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetAccessDoorObject : TCStorageBACnetObject, IBACnetAccessDoorObject
        {
            public TCStorageBACnetAccessDoorObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_ACCESS_DOOR, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetAccessPointObject : TCStorageBACnetObject, IBACnetAccessPointObject
        {
            public TCStorageBACnetAccessPointObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_ACCESS_POINT, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetAccessRightsObject : TCStorageBACnetObject, IBACnetAccessRightsObject
        {
            public TCStorageBACnetAccessRightsObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_ACCESS_RIGHTS, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetAccessUserObject : TCStorageBACnetObject, IBACnetAccessUserObject
        {
            public TCStorageBACnetAccessUserObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_ACCESS_USER, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetAccessZoneObject : TCStorageBACnetObject, IBACnetAccessZoneObject
        {
            public TCStorageBACnetAccessZoneObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_ACCESS_ZONE, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetAlertEnrollmentObject : TCStorageBACnetObject, IBacnetAlertEnrollmentObject
        {
            public TCStorageBACnetAlertEnrollmentObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_ALERT_ENROLLMENT, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetBinaryLightingOutputObject : TCStorageBACnetObject, IBacnetBinaryLightingOutputObject
        {
            public TCStorageBACnetBinaryLightingOutputObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_BINARY_LIGHTING_OUTPUT, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected class TCStorageBACnetChannelObject : TCStorageBACnetObject, IBacnetChannelObject
        {
            public TCStorageBACnetChannelObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_CHANNEL, objectInstance, deviceObject, propertyRows)
            {

            }
        }

        /// <summary>
        /// Base for file-like storage objects. It and its three subclasses below all report
        /// ObjectType FILE, because they all pass through this constructor.
        /// </summary>
        protected class TCStorageBACnetFileObject : TCStorageBACnetObject, IBACnetFileObject
        {
            public TCStorageBACnetFileObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.BACstac_Object_Type_FILE, objectInstance, deviceObject, propertyRows)
            {

            }

            /// <summary>
            /// An absent entry, or one with a null value, reads as false. A stored value must be a
            /// boxed bool for the cast to succeed.
            /// </summary>
            public bool ReadOnly
            {
                get
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.READ_ONLY, out propEntry);
                    return ((propEntry != null && propEntry.PropValue != null) ? ((bool)propEntry.PropValue) : false);
                }
                // Updates the entry in place, or adds a supported, non-writable boolean entry.
                set
                {
                    TORDAVEXPropertyEntry propEntry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.READ_ONLY, out propEntry);
                    if (propEntry != null)
                    {
                        propEntry.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.READ_ONLY, new TORDAVEXPropertyEntry(PropertySupport.SUPPORTED, PropertyWriteMode.NOWRITE, PropertyState.Valid, value, BACstac_Data_Type.BACstac_Data_Type_BOOLEAN));
                    }
                }
            }
        }

        /// <summary>
        /// Program control is not offered: Run, Halt and Unload each return false. Model and
        /// FirmwareVersion reuse the ModelName and FirmwareRevision fallback chains.
        /// </summary>
        protected class TCStorageBACnetControlBASICFileObject : TCStorageBACnetFileObject, IBACnetControlBASICFileObject
        {
            public TCStorageBACnetControlBASICFileObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(objectInstance, deviceObject, propertyRows)
            {

            }

            #region IBACnetBASICProject Members

            public bool Run()
            {
                return false;
            }

            public bool Halt()
            {
                return false;
            }

            public bool Unload()
            {
                return false;
            }

            #endregion

            #region IKMCControlBASICProgram Members

            public string Model
            {
                get { return ModelName; }
            }

            public string FirmwareVersion
            {
                get { return FirmwareRevision; }
            }

            /// <summary>
            /// Always an empty path.
            /// </summary>
            public string ObjectNamesFilePath
            {
                get { return ""; }
            }

            #endregion
        }

        /// <summary>
        /// Adds only its interface to the file object, including the shared READ_ONLY handling.
        /// </summary>
        protected class TCStorageBACnetNetSensorObject : TCStorageBACnetFileObject, IBACnetNetSensorObject
        {
            public TCStorageBACnetNetSensorObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(objectInstance, deviceObject, propertyRows)
            {

            }
        }

        protected partial class TCStorageBACnetInputTableObject : TCStorageBACnetFileObject, IBACnetInputTableObject
        {
            /// <summary>
            /// Forwards to the file-object constructor, so this object's type is FILE and its
            /// ReadOnly defaults to false.
            /// </summary>
            public TCStorageBACnetInputTableObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(objectInstance, deviceObject, propertyRows)
            {

            }
        }
        #endregion

    }
}
