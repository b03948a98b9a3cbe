/*
 * Wraps KMD objects loaded from stored device property rows as in-memory IKMDObject instances. All
 * state lives in one dictionary of property entries keyed by property ID. Its PROP_OBJECT_INFO
 * entry holds a mutable KMDObjectID that backs the type and instance properties. Named accessors
 * read the dictionary first and then fall back to the attached device object or to local defaults.
 * The property-read methods answer from the dictionary without any device traffic and raise
 * PropertiesChanged. The name and description setters also raise it. Subclasses only fix the
 * object type, and the input and output ones add a binary flag.
 */
using System;
using System.Collections.Generic;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Globals;

namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        protected class TCStorageKMDObject : IKMDObject
        {
            /// <summary>
            /// Builds the property dictionary from the stored rows. The object's own type and
            /// instance are recorded as a PROP_OBJECT_INFO entry, which is added before any row is
            /// read.
            /// </summary>
            public TCStorageKMDObject(KMDObjectType objectType, uint objectInstance, IKMDDeviceObject deviceObject, KMDDeviceDS.ObjectPropertyRow[] propertyRows)
            {
                m_propertyList = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
                m_modelName = "Unknown";
                m_firmwareRevision = "0";
                m_defaultBindProperty = KMDPropertyID.PROP_PRESENT_VALUE;

                m_deviceObject = deviceObject;

                // These two assignments run before PROP_OBJECT_INFO exists. The type setter
                // therefore finds no entry and changes nothing. The instance setter reads
                // ObjectType, which defaults to DEVICE with no entry, so it stores objectInstance
                // in m_deviceInstance whatever the real type is.
                ObjectType = objectType;
                ObjectInstance = objectInstance;

                // From here on this entry is the only source of ObjectType and ObjectInstance. It
                // is marked read-only and already retrieved.
                m_propertyList.Add(KMDPropertyID.PROP_OBJECT_INFO, new TORDAVEXPropertyEntry(0, PropertyWriteMode.ReadOnly, PropertyState.Retrieved, new KMDObjectID(objectType, objectInstance), KMDDataType.OBJECT_ID));
                for (int i = 0; i < propertyRows.Length; i++)
                {
                    // The first entry for a property ID wins. A row repeating an earlier ID, or
                    // one carrying PROP_OBJECT_INFO, is skipped rather than throwing on Add.
                    if (!m_propertyList.ContainsKey(propertyRows[i].PropertyID))
                    {
                        // DBNull values and data types from the rows become null, so the accessors
                        // below treat them as missing and use their fallbacks.
                        m_propertyList.Add(propertyRows[i].PropertyID, new TORDAVEXPropertyEntry((PropertySupport)propertyRows[i].PropertySupport, (PropertyWriteMode)propertyRows[i].WriteMode, PropertyState.Retrieved, propertyRows[i].PropertyValue == DBNull.Value ? null : propertyRows[i].PropertyValue, propertyRows[i].DataType == DBNull.Value ? null : propertyRows[i].DataType));
                    }
                }
            }

            /// <summary>
            /// Holds every property of this object, keyed by boxed property IDs. The PropertyList
            /// getter and the whole-list read hand out this same instance.
            /// </summary>
            protected Dictionary<ValueType, TORDAVEXPropertyEntry> m_propertyList;
            /// <summary>
            /// Used only when this object is not a device and has no attached device object.
            /// </summary>
            protected uint m_deviceInstance;
            protected IKMDDeviceObject m_deviceObject;
            protected string m_modelName;
            protected string m_firmwareRevision;
            protected object m_defaultBindProperty;

            public int ServiceID { get { return 0; } }
            public TORDAVEXServiceType ServiceType { get { return TORDAVEXServiceType.KMD; } }
            public int NetworkID { get { return 0; } }

            /// <summary>
            /// Gives a device its own instance, any other object its attached device's instance,
            /// and otherwise the stored m_deviceInstance.
            /// </summary>
            public uint DeviceInstance
            {
                get
                {
                    if (ObjectType == KMDObjectType.DEVICE)
                        return ObjectInstance;
                    else if (m_deviceObject != null)
                        return m_deviceObject.DeviceInstance;
                    return m_deviceInstance;
                }
                set
                {
                    // For a device there is no return after setting ObjectInstance, so
                    // m_deviceInstance is written as well. For a non-device with an attached
                    // device object, the value is ignored.
                    if (ObjectType == KMDObjectType.DEVICE)
                        ObjectInstance = value;
                    else if (m_deviceObject != null)
                        return;
                    m_deviceInstance = value;
                }
            }

            public IKMDDeviceObject DeviceObject { get { return m_deviceObject; } set { m_deviceObject = value; } }

            /// <summary>
            /// Returns the stored KMDObjectID itself, not a copy. Later changes to ObjectType or
            /// ObjectInstance show through any reference a caller holds.
            /// </summary>
            public KMDObjectID ObjectID
            {
                get
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_INFO, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null)
                        return (KMDObjectID)objInfoPropertyEntry.PropValue;
                    return null;
                }
            }

            /// <summary>
            /// Reads 0 when the object-info entry or its value is missing.
            /// </summary>
            public uint ObjectInstance
            {
                get
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_INFO, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                        return ((KMDObjectID)objInfoPropertyEntry.PropValue).ObjectInstance;
                    return 0;
                }
                set
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_INFO, out objInfoPropertyEntry);
                    // The ID is changed in place. This compiles only because KMDObjectID is a
                    // reference type, so the dictionary entry sees the new instance.
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                    {
                        ((KMDObjectID)objInfoPropertyEntry.PropValue).ObjectInstance = value;
                    }
                    if (ObjectType == KMDObjectType.DEVICE)
                    {
                        m_deviceInstance = value;
                    }
                }
            }

            /// <summary>
            /// Defaults to DEVICE when there is no object-info value. That default also steers
            /// DeviceInstance and DeviceName.
            /// </summary>
            public KMDObjectType ObjectType
            {
                get
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_INFO, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                        return ((KMDObjectID)objInfoPropertyEntry.PropValue).ObjectType;
                    return KMDObjectType.DEVICE;
                }
                // With no object-info value the assignment is dropped silently.
                set
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_INFO, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                        ((KMDObjectID)objInfoPropertyEntry.PropValue).ObjectType = value;
                }
            }

            /// <summary>
            /// Without a name entry it falls back to the type-and-instance mnemonic, so an unnamed
            /// object is still labelled.
            /// </summary>
            public string ObjectName
            {
                get
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_NAME, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                        return (string)objInfoPropertyEntry.PropValue;
                    return KMDObjectID.ToMnemonic(ObjectType, ObjectInstance);
                }
                // Updates the existing entry or creates a read-only string entry. Either way,
                // listeners then get a one-entry change dictionary holding that entry.
                set
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_NAME, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null)
                        objInfoPropertyEntry.PropValue = value;
                    else
                        m_propertyList.Add(KMDPropertyID.PROP_OBJECT_NAME, objInfoPropertyEntry = new TORDAVEXPropertyEntry(0, PropertyWriteMode.ReadOnly, PropertyState.Retrieved, value, KMDDataType.CHARACTER_STRING));
                    // The handler is copied to a local so that a listener removed between the
                    // check and the call cannot cause a null invocation.
                    var propList = PropertiesChanged;
                    if (propList != null)
                    {
                        var changedList = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
                        changedList.Add(KMDPropertyID.PROP_OBJECT_NAME, objInfoPropertyEntry);
                        propList(this, new PropertiesChangedEventArgs(changedList));
                    }
                }
            }

            /// <summary>
            /// Follows the same lookup, fallback and notification rules as ObjectName, but for
            /// PROP_DESCRIPTION.
            /// </summary>
            public string Description
            {
                get
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_DESCRIPTION, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                        return (string)objInfoPropertyEntry.PropValue;
                    return KMDObjectID.ToMnemonic(ObjectType, ObjectInstance);
                }
                set
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_DESCRIPTION, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null)
                        objInfoPropertyEntry.PropValue = value;
                    else
                        m_propertyList.Add(KMDPropertyID.PROP_DESCRIPTION, objInfoPropertyEntry = new TORDAVEXPropertyEntry(0, PropertyWriteMode.ReadOnly, PropertyState.Retrieved, value, KMDDataType.CHARACTER_STRING));
                    var propList = PropertiesChanged;
                    if (propList != null)
                    {
                        var changedList = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
                        changedList.Add(KMDPropertyID.PROP_DESCRIPTION, objInfoPropertyEntry);
                        propList(this, new PropertiesChangedEventArgs(changedList));
                    }
                }
            }

            /// <summary>
            /// Tries the stored PROP_MODEL_NAME entry first, then the attached device, then the
            /// local field, which starts as "Unknown".
            /// </summary>
            public string ModelName
            {
                get
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_MODEL_NAME, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                        return (string)objInfoPropertyEntry.PropValue;
                    if (m_deviceObject != null)
                        return m_deviceObject.ModelName;
                    return m_modelName;
                }
                // Writes only the local field. The value therefore stays hidden while a model-name
                // entry or an attached device object exists.
                set
                {
                    m_modelName = value;
                }
            }

            /// <summary>
            /// Uses the same three-step lookup as ModelName. The local fallback starts as "0", and
            /// its setter is hidden in the same way.
            /// </summary>
            public string FirmwareRevision
            {
                get
                {
                    TORDAVEXPropertyEntry objInfoPropertyEntry = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_FIRMWARE_REVISION, out objInfoPropertyEntry);
                    if (objInfoPropertyEntry != null && objInfoPropertyEntry.PropValue != null)
                        return (string)objInfoPropertyEntry.PropValue;
                    if (m_deviceObject != null)
                        return m_deviceObject.FirmwareRevision;
                    return m_firmwareRevision;
                }
                set
                {
                    m_firmwareRevision = value;
                }
            }

            /// <summary>
            /// Exposes the live dictionary, so entries added or removed by callers change this
            /// object directly.
            /// </summary>
            public Dictionary<ValueType, TORDAVEXPropertyEntry> PropertyList { get { return m_propertyList; } }

            public string ConfigurationFormTitle { get { return ObjectName; } }

            public virtual object DefaultBindProperty { get { return m_defaultBindProperty; } set { m_defaultBindProperty = value; } }
            public IConfigurationForm ConfigurationForm { get { return null; } set { } }


            /// <summary>
            /// Converts DeviceInstance to a nullable value, so this object never reports null here.
            /// </summary>
            public virtual uint? DeviceNumber { get { return DeviceInstance; } }

            public virtual string ObjectMnemonic { get { return KMDObjectID.ToMnemonic(ObjectType, ObjectInstance); } }

            public virtual string Name { get { return ObjectName; } }

            /// <summary>
            /// A device reports its own name. Any other object reports its attached device's name,
            /// or null when none is attached.
            /// </summary>
            public virtual string DeviceName { get { 
                    if (ObjectType == KMDObjectType.DEVICE) return ObjectName; 
                    else if (m_deviceObject != null) return m_deviceObject.ObjectName;
                    return null;

                } }

            /// <summary>
            /// Event that is activated when new properties are retrieved.
            /// </summary>
            public virtual event PropertiesChangedEventHandler PropertiesChanged;

            /// <summary>
            /// Call the PropertiesChanged activator when new properties are retrieved
            /// </summary>
            /// <param name="propertyValues">The dictionary of properties that are recently retrieved.</param>
            public virtual void OnPropertiesChanged(Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues)
            {
                // The handler is copied first so the null check and the call see the same
                // delegate.
                var propList = PropertiesChanged;
                if (propList != null)
                {
                    propList(this, new PropertiesChangedEventArgs(propertyValues));
                }
            }

            public bool SavePropertyValues(Dictionary<ValueType, TORDAVEXPropertyEntry> properties, int timeout = 60000)
            {
                return false;
            }

            /// <summary>
            /// Serves the read from memory and always succeeds. The caller receives the live
            /// dictionary, not a snapshot, and listeners are notified with that same instance.
            /// </summary>
            public bool GetPropertyValues(int timeout, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                errorMessage = "";
                propertyValues = m_propertyList;
                OnPropertiesChanged(propertyValues);
                return true;
            }

            public bool GetPropertyValues(out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                return GetPropertyValues(60000, out propertyValues, out errorMessage);
            }

            /// <summary>
            /// Builds a fresh result dictionary. IDs that are found map to their stored entries,
            /// which are shared and not copied. A repeated ID in propertyIds makes Add throw
            /// ArgumentException.
            /// </summary>
            public bool GetPropertyValues(int timeout, List<ValueType> propertyIds, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                errorMessage = "";
                propertyValues = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
                foreach (ValueType id in propertyIds)
                {
                    if (m_propertyList.ContainsKey(id))
                        propertyValues.Add(id, m_propertyList[id]);
                    else
                    {
                        // A missing ID gets a placeholder entry marked as unable to retrieve, with
                        // no value. The method still returns true, so callers must check each
                        // entry's state.
                        var pe = new TORDAVEXPropertyEntry(PropertySupport.PresentValueOnly, PropertyWriteMode.ReadWrite, PropertyState.UnableToRetrieveFromControlNetwork, null, null);
                        pe.ErrorMessage = "ServerAddress not found.";
                        propertyValues.Add(id, pe);
                    }
                }
                OnPropertiesChanged(propertyValues);
                return true;
            }

            public bool GetPropertyValues(List<ValueType> propertyIds, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                return GetPropertyValues(60000, propertyIds, out propertyValues, out errorMessage);
            }

            /// <summary>
            /// Returns false with a message when the ID is absent. TryGetValue then leaves
            /// propertyValue null.
            /// </summary>
            public virtual bool GetPropertyValue(ValueType propertyID, int timeout, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
            {
                errorMessage = string.Empty;
                m_propertyList.TryGetValue(propertyID, out propertyValue);
                if (propertyValue == null)
                {
                    errorMessage = "ServerAddress ID " + propertyID.ToString() + " not found on " + this.ToString();
                    return false;
                }

                return true;
            }

            public virtual bool GetPropertyValue(ValueType propertyID, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
            {
                return GetPropertyValue(propertyID, 60000, out propertyValue, out errorMessage);
            }

            /// <summary>
            /// Despite the name, this runs synchronously. The callback is invoked on the calling
            /// thread before the method returns, and only when the property exists.
            /// </summary>
            public virtual bool GetPropertyValueAsync(ValueType propertyId, int timeout, Action<IKMDObject, ValueType, TORDAVEXPropertyEntry> callback, out string errorMessage)
            {
                errorMessage = string.Empty;
                TORDAVEXPropertyEntry propValue = null;
                if (!m_propertyList.TryGetValue(propertyId, out propValue))
                {
                    errorMessage = "Property ID " + propertyId.ToString() + " not found on " + this.ToString();
                    return false;
                }
                callback(this, propertyId, propValue);
                return true;
            }

            public virtual bool GetPropertyValueAsync(ValueType propertyId, Action<IKMDObject, ValueType, TORDAVEXPropertyEntry> callback, out string errorMessage)
            {
                return GetPropertyValueAsync(propertyId, 60000, callback, out errorMessage);
            }

            /// <summary>
            /// Because ObjectName falls back to the mnemonic, an unnamed object shows the mnemonic
            /// both inside and after the brackets.
            /// </summary>
            public override string ToString()
            {
                return "[" + ObjectMnemonic + "] " + ObjectName;
            }

        }

        /// <summary>
        /// The subclasses below only fix the KMD object type passed to the base constructor. The
        /// input and output classes also add the IsBinary flag.
        /// </summary>
        protected class TCStorageKMDAnnualScheduleObject : TCStorageKMDObject, IKMDAnnualScheduleObject
        {
            public TCStorageKMDAnnualScheduleObject(uint objectInstance, IKMDDeviceObject deviceObject, KMDDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(KMDObjectType.ANNUAL_SCHEDULE, objectInstance, deviceObject, propertyRows)
            {
            }
        }

        protected class TCStorageKMDArrayObject : TCStorageKMDObject, IKMDArrayObject
        {
            public TCStorageKMDArrayObject(uint objectInstance, IKMDDeviceObject deviceObject, KMDDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(KMDObjectType.ARRAY_OF_STRINGS, objectInstance, deviceObject, propertyRows)
            {
            }
        }

        /// <summary>
        /// The base type is always ANALOG_INPUT. Whether the input is binary is kept as a separate
        /// property entry, not as a different object type.
        /// </summary>
        protected class TCStorageKMDInputObject : TCStorageKMDObject, IKMDInputObject
        {
            public TCStorageKMDInputObject(uint objectInstance, IKMDDeviceObject deviceObject, KMDDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(KMDObjectType.ANALOG_INPUT, objectInstance, deviceObject, propertyRows)
            {
            }

            /// <summary>
            /// Reads false when the flag entry or its value is missing. A stored value that is not
            /// a bool makes the cast throw InvalidCastException.
            /// </summary>
            public bool IsBinary
            {
                get
                {
                    TORDAVEXPropertyEntry prop = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_IS_BINARY, out prop);
                    return prop != null && prop.PropValue != null && (bool)prop.PropValue;
                }
                // Creates a read-only BOOLEAN entry on first use. Unlike the name setter, it
                // raises no PropertiesChanged event.
                set
                {
                    TORDAVEXPropertyEntry prop = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_IS_BINARY, out prop);
                    if (prop != null) prop.PropValue = value;
                    else m_propertyList.Add(KMDPropertyID.PROP_OBJECT_IS_BINARY, new TORDAVEXPropertyEntry(0, PropertyWriteMode.ReadOnly, PropertyState.Retrieved, value, KMDDataType.BOOLEAN));
                }
            }
        }

        protected class TCStorageKMDOutputObject : TCStorageKMDObject, IKMDOutputObject
        {
            public TCStorageKMDOutputObject(uint objectInstance, IKMDDeviceObject deviceObject, KMDDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(KMDObjectType.ANALOG_OUTPUT, objectInstance, deviceObject, propertyRows)
            {
            }

            /// <summary>
            /// Uses the same flag rules as the input object: false when missing, and an entry is
            /// created on first set without any change event.
            /// </summary>
            public bool IsBinary
            {
                get
                {
                    TORDAVEXPropertyEntry prop = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_IS_BINARY, out prop);
                    return prop != null && prop.PropValue != null && (bool)prop.PropValue;
                }
                set
                {
                    TORDAVEXPropertyEntry prop = null;
                    m_propertyList.TryGetValue(KMDPropertyID.PROP_OBJECT_IS_BINARY, out prop);
                    if (prop != null) prop.PropValue = value;
                    else m_propertyList.Add(KMDPropertyID.PROP_OBJECT_IS_BINARY, new TORDAVEXPropertyEntry(0, PropertyWriteMode.ReadOnly, PropertyState.Retrieved, value, KMDDataType.BOOLEAN));
                }
            }
        }

        protected class TCStorageKMDPIDControllerObject : TCStorageKMDObject, IKMDPIDControllerObject
        {
            public TCStorageKMDPIDControllerObject(uint objectInstance, IKMDDeviceObject deviceObject, KMDDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(KMDObjectType.PID_CONTROLLER, objectInstance, deviceObject, propertyRows)
            {
            }
        }
    }
}
