/*
 * Wraps stored BACnet object data in typed objects, one nested class per object kind, each built
 * on TCStorageBACnetObject. Every constructor passes a fixed object type code to the base along
 * with the instance number, the owning device and the property rows. All accessors read or write
 * the inherited m_propertyList, keyed by BACstac_Property_ID. A getter falls back to a default
 * value whenever the entry is absent or its value is null. The device class's setters either
 * overwrite an existing entry or add a new one, so later reads through the same map see the
 * change.
 */
using System;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        #region TCStorage Object Types

        /// <summary>
        /// Adds no members of its own; what sets it apart is the fixed object type code given to
        /// the base and the interface it implements.
        /// </summary>
        protected class TCStorageBACnetTimeValueObject :
            TCStorageBACnetObject,
            IBACnetTimeValueObject
        {
            public TCStorageBACnetTimeValueObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                    base(BACstac_Object_Type.OBJECT_TIMEVALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// Differs from the value-type wrappers only by its object type code and by forcing
        /// IsOutput to true.
        /// </summary>
        protected class TCStorageBACnetBinaryOutputObject :
            TCStorageBACnetObject,
            IBACnetBinaryOutputObject
        {
            public TCStorageBACnetBinaryOutputObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                    base(BACstac_Object_Type.OBJECT_BINARY_OUTPUT, objectInstance, deviceObject, propertyRows) { }

            /// <summary>
            /// Overrides the base property with a constant, so any code that branches on IsOutput
            /// treats every binary output as an output, whatever its stored properties hold.
            /// </summary>
            public override bool IsOutput
            {
                get { return true; }
            }
        }

        protected class TCStorageBACnetMultistateOutputObject :
            TCStorageBACnetObject,
            IBACnetMultistateOutputObject
        {
            public TCStorageBACnetMultistateOutputObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                base(BACstac_Object_Type.OBJECT_MULTI_STATE_OUTPUT, objectInstance, deviceObject, propertyRows) { }

            /// <summary>
            /// Same constant override as the binary output class, so multistate outputs take the
            /// output branch too.
            /// </summary>
            public override bool IsOutput
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Exposes trend log settings by reading single entries from the property map, and returns
        /// a fallback whenever an entry is missing or holds null.
        /// </summary>
        protected class TCStorageBACnetTrendObject :
            TCStorageBACnetObject,
            IBACnetTrendObject
        {
            public TCStorageBACnetTrendObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                base(BACstac_Object_Type.OBJECT_TREND_LOG, objectInstance, deviceObject, propertyRows) { }

            public bool RetrieveLogBuffer(DateTime referenceTime, short recordCount)
            {
                return false;
            }

            public bool SubscribeForBufferReady()
            {
                return false;
            }

            public bool UnsubscribeForBufferReady()
            {
                return false;
            }

            /// <summary>
            /// Yields true only when the PROP_ENABLE entry exists, its value is non-null and it
            /// unboxes to true; a missing entry counts as disabled. The unboxing cast throws
            /// InvalidCastException if the stored object is not a boxed bool.
            /// </summary>
            public bool GetEnabled()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_ENABLE, out temp);

                return ((temp != null) && (temp.PropValue != null) && ((bool)temp.PropValue));
            }

            /// <summary>
            /// A missing or null entry yields 0. The cast is an unboxing cast, so the stored object
            /// must be a boxed uint: a boxed int of 60, for example, throws InvalidCastException
            /// rather than converting to 60u.
            /// </summary>
            public uint GetLogInterval()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_LOG_INTERVAL, out temp);

                if ((temp != null) && (temp.PropValue != null))
                    return (uint)temp.PropValue;

                return 0;
            }

            /// <summary>
            /// A non-null stored value must be a BACDateTime, or the cast throws. With no value
            /// stored, the result is built by parsing "*" for both the date and the time parts.
            /// </summary>
            public BACDateTime GetStartTime()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_START_TIME, out temp);

                if ((temp != null) && (temp.PropValue != null))
                {
                    return (BACDateTime)temp.PropValue;
                }

                return new BACDateTime(NortaZo.TC.BACGlobals.BACDate.Parse("*"), NortaZo.TC.BACGlobals.BACTime.Parse("*"));
            }

            /// <summary>
            /// Same lookup and fallback as GetStartTime, but reads PROP_STOP_TIME.
            /// </summary>
            public BACDateTime GetStopTime()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_STOP_TIME, out temp);

                if ((temp != null) && (temp.PropValue != null))
                {
                    return (BACDateTime)temp.PropValue;
                }

                return new BACDateTime(NortaZo.TC.BACGlobals.BACDate.Parse("*"), NortaZo.TC.BACGlobals.BACTime.Parse("*"));
            }

            /// <summary>
            /// With no value stored, returns a newly constructed reference rather than null, so
            /// callers cannot tell "not stored" apart from a default reference by checking for
            /// null.
            /// </summary>
            public BACnetDeviceAndObjectPropertyReference GetTrendedDeviceObjectAndProperty()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_LOG_DEVICE_OBJECT_PROPERTY, out temp);

                if ((temp != null) && (temp.PropValue != null))
                {
                    return (BACnetDeviceAndObjectPropertyReference)temp.PropValue;
                }

                return new BACnetDeviceAndObjectPropertyReference();
            }
        }

        /// <summary>
        /// Adds only its object type code and interface to the base; every property access goes
        /// through the base class.
        /// </summary>
        protected class TCStorageBACnetBinaryValueObject :
            TCStorageBACnetObject,
            IBACnetBinaryValueObject
        {
            public TCStorageBACnetBinaryValueObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                    base(BACstac_Object_Type.OBJECT_BINARY_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// Like the other value wrappers here, this class contributes nothing beyond its type code
        /// and interface.
        /// </summary>
        protected class TCStorageBACnetBitStringValueObject :
            TCStorageBACnetObject,
            IBACnetBitStringValueObject
        {
            public TCStorageBACnetBitStringValueObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                    base(BACstac_Object_Type.OBJECT_BITSTRING_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// Carries the multistate value type code; all behaviour comes from TCStorageBACnetObject.
        /// </summary>
        protected class TCStorageBACnetMultistateValueObject :
            TCStorageBACnetObject,
            IBACnetMultistateValueObject
        {
            public TCStorageBACnetMultistateValueObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                    base(BACstac_Object_Type.OBJECT_MULTI_STATE_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// Carries the event log type code; no accessors beyond those of the base.
        /// </summary>
        protected class TCStorageBACnetEventLogObject :
            TCStorageBACnetObject,
            IBACnetEventLogObject
        {
            public TCStorageBACnetEventLogObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                    base(BACstac_Object_Type.OBJECT_EVENT_LOG, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// Repeats the trend log accessors, but returns the logged references as an array so that
        /// one object can name several trended properties.
        /// </summary>
        protected class TCStorageBACnetTrendLogMultipleObject :
            TCStorageBACnetObject,
            IBACnetTrendLogMultipleObject
        {
            public TCStorageBACnetTrendLogMultipleObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                base(BACstac_Object_Type.OBJECT_TREND_LOG_MULTIPLE, objectInstance, deviceObject, propertyRows) { }

            public bool RetrieveLogBuffer(DateTime referenceTime, short recordCount)
            {
                return false;
            }

            public bool SubscribeForBufferReady()
            {
                return false;
            }

            public bool UnsubscribeForBufferReady()
            {
                return false;
            }

            /// <summary>
            /// Same rule as the single trend log: a missing entry, a null value or a stored false
            /// all give false.
            /// </summary>
            public bool GetEnabled()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_ENABLE, out temp);

                return ((temp != null) && (temp.PropValue != null) && ((bool)temp.PropValue));
            }

            /// <summary>
            /// Returns 0 when nothing is stored; a stored value must be a boxed uint, or the
            /// unboxing cast throws.
            /// </summary>
            public uint GetLogInterval()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_LOG_INTERVAL, out temp);

                if ((temp != null) && (temp.PropValue != null))
                    return (uint)temp.PropValue;

                return 0;
            }

            /// <summary>
            /// Falls back to a BACDateTime parsed from "*" for both date and time, as the single
            /// trend log does.
            /// </summary>
            public BACDateTime GetStartTime()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_START_TIME, out temp);

                if ((temp != null) && (temp.PropValue != null))
                {
                    return (BACDateTime)temp.PropValue;
                }

                return new BACDateTime(NortaZo.TC.BACGlobals.BACDate.Parse("*"), NortaZo.TC.BACGlobals.BACTime.Parse("*"));
            }

            /// <summary>
            /// Same as GetStartTime, but reads PROP_STOP_TIME.
            /// </summary>
            public BACDateTime GetStopTime()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_STOP_TIME, out temp);

                if ((temp != null) && (temp.PropValue != null))
                {
                    return (BACDateTime)temp.PropValue;
                }

                return new BACDateTime(NortaZo.TC.BACGlobals.BACDate.Parse("*"), NortaZo.TC.BACGlobals.BACTime.Parse("*"));
            }

            /// <summary>
            /// Accepts the stored value in either of two shapes. An array is returned as is, the
            /// same instance the map holds. A single reference R is wrapped so the caller gets [R].
            /// A missing entry, a null value or a value of any other type gives an empty array, so
            /// the result is never null.
            /// </summary>
            public BACnetDeviceAndObjectPropertyReference[] GetTrendedDeviceObjectAndPropertyList()
            {
                TORDAVEXPropertyEntry temp = null;
                m_propertyList.TryGetValue(BACstac_Property_ID.PROP_LOG_DEVICE_OBJECT_PROPERTY, out temp);

                if ((temp != null) && (temp.PropValue != null))
                {
                    // The array test comes first, and each branch checks with "is" before casting,
                    // so an unexpected type falls through to the empty array instead of throwing.
                    if (temp.PropValue is BACnetDeviceAndObjectPropertyReference[])
                        return (BACnetDeviceAndObjectPropertyReference[])temp.PropValue;
                    else if (temp.PropValue is BACnetDeviceAndObjectPropertyReference)
                        return new BACnetDeviceAndObjectPropertyReference[] { (BACnetDeviceAndObjectPropertyReference)temp.PropValue };
                }

                return new BACnetDeviceAndObjectPropertyReference[0];
            }
        }

        /// <summary>
        /// The type code comes from a separate vendor-proprietary enum and is cast to
        /// BACstac_Object_Type; an enum cast keeps the underlying number, so the base receives that
        /// code unchanged.
        /// </summary>
        protected class TCStorageBacnetConquestNetSensorObject :
            TCStorageBACnetObject,
            IBacnetConquestNetSensorObject
        {
            public TCStorageBacnetConquestNetSensorObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                base((BACstac_Object_Type)BACstac_Object_Type_TridiumVendorProprietary.OBJECT_XP_CNS, objectInstance, deviceObject, propertyRows) { }

        }

        /// <summary>
        /// Adds a calibration capability check that is worked out from the device's vendor, model
        /// and firmware revision and then cached.
        /// </summary>
        protected class TCStorageBacnetEnOceanGatewayObject :
            TCStorageBACnetObject,
            IBacnetEnOceanGatewayObject
        {
            /// <summary>
            /// Cache fields: _firmwareRevision holds the revision that _supportsCalibration was
            /// last computed for, and both are read and written only in SupportsCalibration.
            /// </summary>
            bool _supportsCalibration = false;
            string _firmwareRevision = string.Empty;

            public TCStorageBacnetEnOceanGatewayObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                base((BACstac_Object_Type)BACstac_Object_Type_OrionVendorProprietary.BOT_ENOCEAN_GW, objectInstance, deviceObject, propertyRows) { }

            /// <summary>
            /// Recomputes only when the current FirmwareRevision differs from the cached one.
            /// Example: the first read sees revision "A", stores "A" and asks
            /// BACnetDeviceKnowledgeBase; later reads while the revision is still "A" return the
            /// cached answer; once the revision reads "B", the lookup runs again with "B".
            /// </summary>
            public bool SupportsCalibration
            {
                get
                {
                    if (_firmwareRevision != this.FirmwareRevision)
                    {
                        _firmwareRevision = this.FirmwareRevision;
                        // The cached revision is updated before the lookup runs, so if
                        // SupportsEnoceanCalibration throws, the next read with the same revision
                        // skips the lookup and returns the previous _supportsCalibration.
                        this._supportsCalibration = NortaZo.TC.BACGlobals.BACnetDeviceKnowledgeBase.SupportsEnoceanCalibration(this.VendorID, this.ModelName, _firmwareRevision);
                    }
                    return this._supportsCalibration;
                }
            }

        }

        /// <summary>
        /// Like the gateway, passes a vendor-proprietary code cast into BACstac_Object_Type, but
        /// adds no members.
        /// </summary>
        protected class TCStorageBacnetEnOceanSensorObject :
            TCStorageBACnetObject,
            IBacnetEnOceanSensorObject
        {
            public TCStorageBacnetEnOceanSensorObject(
                uint objectInstance,
                IBACnetDeviceObject deviceObject,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows) :
                base((BACstac_Object_Type)BACstac_Object_Type_OrionVendorProprietary.BOT_ENOCEAN_SENSOR, objectInstance, deviceObject, propertyRows) { }
        }

        protected partial class TCStorageBACnetDeviceObject :
            TCStorageBACnetObject,
            IBACnetDeviceObject
        {
            /// <summary>
            /// Set once by the constructor from its last argument; nothing in these members reads
            /// it.
            /// </summary>
            bool _propertiesMatchFileData = false;

            /// <summary>
            /// The base receives null for the owning device, because a device object has no other
            /// device above it.
            /// </summary>
            public TCStorageBACnetDeviceObject(
                uint deviceInstance,
                BACnetDeviceDS.ObjectPropertyRow[] propertyRows,
                bool propertiesMatchFileData) :
                    base((BACstac_Object_Type)BACnetObjectType.OBJECT_DEVICE, deviceInstance, null, propertyRows)
            {
                // Points the inherited device reference back at this instance, so code that reads
                // m_deviceObject on a device gets the device itself rather than the null given to
                // the base.
                m_deviceObject = this;

                _propertiesMatchFileData = propertiesMatchFileData;
            }

            public BACstac_Device_Status DeviceStatus
            {
                get { return BACstac_Device_Status.DEVICE_STATUS_OPERATIONAL; }
                set { }
            }

            public bool Online
            {
                get { return true; }
            }

            /// <summary>
            /// Sets the pattern every settable device property below follows. The getter returns
            /// the stored value, or a fixed fallback when the entry is missing or null. The setter
            /// overwrites the value of an existing entry, or adds a new entry tagged with a
            /// matching data type. A stored value that is not a string makes the getter's cast
            /// throw.
            /// </summary>
            public string VendorName
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_VENDOR_NAME, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (string)temp.PropValue;
                    }

                    // Missing and null values both read as "Unknown", so callers cannot tell an
                    // unknown vendor from one whose name is stored as "Unknown".
                    return "Unknown";
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_VENDOR_NAME, out temp);

                    // An existing entry keeps its support flag, write mode and state; only its
                    // value changes. Because the check uses TryGetValue first, the Add below never
                    // meets a duplicate key.
                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        // A new entry is marked read-only and initialized and tagged as a
                        // character string, matching the string type the getter casts to.
                        m_propertyList.Add(BACstac_Property_ID.PROP_VENDOR_NAME,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_CHARACTER_STRING));
                    }
                }
            }
            /// <summary>
            /// Same pattern as VendorName: the fallback is "Unknown", and a new entry is tagged as
            /// a character string.
            /// </summary>
            public string ApplicationSoftwareVersion
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_APPLICATION_SOFTWARE_VERSION, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (string)temp.PropValue;
                    }

                    return "Unknown";
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_APPLICATION_SOFTWARE_VERSION, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_APPLICATION_SOFTWARE_VERSION,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_CHARACTER_STRING));
                    }
                }
            }
            /// <summary>
            /// A missing or null value reads as 0. A stored value must be a boxed uint, or the
            /// unboxing cast throws; a new entry is tagged as an unsigned integer.
            /// </summary>
            public uint ProtocolVersion
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_VERSION, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (uint)temp.PropValue;
                    }

                    return 0;
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_VERSION, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_PROTOCOL_VERSION,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_UNSIGNED_INTEGER));
                    }
                }
            }
            /// <summary>
            /// Follows the ProtocolVersion pattern exactly, but uses the PROP_PROTOCOL_REVISION
            /// key.
            /// </summary>
            public uint ProtocolRevision
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_REVISION, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (uint)temp.PropValue;
                    }

                    return 0;
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_REVISION, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_PROTOCOL_REVISION,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_UNSIGNED_INTEGER));
                    }
                }
            }
            /// <summary>
            /// With nothing stored, returns a freshly constructed BACnetServices. A new entry is
            /// tagged with typeof(BACnetServices) rather than a BACstac_Data_Type constant, because
            /// the value is a library object rather than a primitive.
            /// </summary>
            public BACnetServices ProtocolServicesSupported
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_SERVICES_SUPPORTED, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (BACnetServices)temp.PropValue;
                    }

                    return new BACnetServices();
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_SERVICES_SUPPORTED, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_PROTOCOL_SERVICES_SUPPORTED,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 typeof(BACnetServices)));
                    }
                }
            }
            /// <summary>
            /// Mirrors ProtocolServicesSupported: the fallback is a new BACnetObjectTypes, and a
            /// new entry is tagged by its CLR type.
            /// </summary>
            public BACnetObjectTypes ProtocolObjectTypesSupported
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (BACnetObjectTypes)temp.PropValue;
                    }

                    return new BACnetObjectTypes();
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 typeof(BACnetObjectTypes)));
                    }
                }
            }
            /// <summary>
            /// With nothing stored, reports a list holding only this device, so callers always get
            /// at least one entry.
            /// </summary>
            public IBACnetObject[] ObjectList
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_OBJECT_LIST, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (IBACnetObject[])temp.PropValue;
                    }

                    // The fallback array is typed TCStorageBACnetObject[] but returned as
                    // IBACnetObject[] through array covariance. Writing an element that is not a
                    // TCStorageBACnetObject into it throws ArrayTypeMismatchException.
                    return new TCStorageBACnetObject[] { this };
                }
                // The given array reference itself is stored, so later changes to its elements
                // show up in what the getter returns.
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_OBJECT_LIST, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_OBJECT_LIST,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_ARRAY));
                    }
                }
            }
            /// <summary>
            /// Reads PROP_MAX_APDU_LENGTH_ACCEPTED; a missing or null value reads as 0, and a
            /// stored value must be a boxed uint.
            /// </summary>
            public uint MaxAPDU
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_MAX_APDU_LENGTH_ACCEPTED, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (uint)temp.PropValue;
                    }

                    return 0;
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_MAX_APDU_LENGTH_ACCEPTED, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_MAX_APDU_LENGTH_ACCEPTED,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_UNSIGNED_INTEGER));
                    }
                }
            }
            /// <summary>
            /// A missing or null value reads as SEGMENTATION_NONE; a stored value must unbox as
            /// BACstac_Segmentation or its exact underlying type.
            /// </summary>
            public BACstac_Segmentation SegmentationSupported
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_SEGMENTATION_SUPPORTED, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (BACstac_Segmentation)temp.PropValue;
                    }

                    return BACstac_Segmentation.SEGMENTATION_NONE;
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_SEGMENTATION_SUPPORTED, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_SEGMENTATION_SUPPORTED,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_SEGMENTATION));
                    }
                }
            }
            /// <summary>
            /// Follows the unsigned-integer pattern: 0 when nothing is stored, and a new entry is
            /// tagged as an unsigned integer.
            /// </summary>
            public uint APDUTimeout
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_APDU_TIMEOUT, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (uint)temp.PropValue;
                    }

                    return 0;
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_APDU_TIMEOUT, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_APDU_TIMEOUT,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_UNSIGNED_INTEGER));
                    }
                }
            }
            /// <summary>
            /// Reads PROP_NUMBER_OF_APDU_RETRIES; 0 when nothing is stored, and a stored value must
            /// be a boxed uint.
            /// </summary>
            public uint APDURetries
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_NUMBER_OF_APDU_RETRIES, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (uint)temp.PropValue;
                    }

                    return 0;
                }
                set
                {
                    TORDAVEXPropertyEntry temp = null;

                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_NUMBER_OF_APDU_RETRIES, out temp);

                    if (temp != null)
                    {
                        temp.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.PROP_NUMBER_OF_APDU_RETRIES,
                            new TORDAVEXPropertyEntry(PropertySupport.PROP_NOT_SUPPORTED,
                                                 PropertyWriteMode.PROP_READ_ONLY,
                                                 PropertyState.PROP_STATE_INITIALIZED,
                                                 value,
                                                 BACstac_Data_Type.DATATYPE_UNSIGNED_INTEGER));
                    }
                }
            }
            /// <summary>
            /// Getter only, so this class never adds the entry; it can only come from the property
            /// map as already filled. A stored value must be a byte array, or the cast throws.
            /// </summary>
            public byte[] DeviceAddressBinding
            {
                get
                {
                    TORDAVEXPropertyEntry temp = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.PROP_DEVICE_ADDRESS_BINDING, out temp);

                    if ((temp != null) && (temp.PropValue != null))
                    {
                        return (byte[])temp.PropValue;
                    }

                    // The fallback is a one-element array holding a single zero byte, not an empty
                    // array or null.
                    byte[] retVal = new byte[1];
                    return retVal;
                }
            }
        }

        #endregion

    }
}
