using NortaZo.TC.Globals;
using System;
using System.Collections.Generic;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    /// <summary>
    /// TCStorage class
    /// </summary>
    public partial class TCStorage
    {
        /// <summary>
        /// TCStorageBACnetDeviceObject
        /// </summary>
        protected partial class TCStorageBACnetDeviceObject : TCStorageBACnetObject, IBACnetDeviceObject
        {
            #region IBACnetDeviceObject Members

            /// <summary>
            /// Gets or sets the database revision.
            /// </summary>
            /// <value>The database revision.</value>
            public uint DatabaseRevision
            {
                get
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.BAC_PROP_DATABASE_REVISION, out entry);
                    // A missing entry and one holding null both read as 0, so 0 cannot tell an
                    // unset revision from a stored zero.
                    if (entry != null && entry.PropValue != null)
                    {
                        // Unboxing requires the stored object to be exactly a uint. The setter
                        // below stores a uint, but an entry added elsewhere with another numeric
                        // type throws InvalidCastException instead of converting.
                        return (uint)entry.PropValue;
                    }
                    return 0;
                }
                set
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.BAC_PROP_DATABASE_REVISION, out entry);
                    // An existing entry keeps its support, write mode, state and data type; only
                    // the value is replaced. A new entry is created as Ignored, ReadOnly and
                    // Valid.
                    if (entry != null)
                    {
                        entry.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(BACstac_Property_ID.BAC_PROP_DATABASE_REVISION, new TORDAVEXPropertyEntry(PropertySupport.Ignored,
                            PropertyWriteMode.ReadOnly, PropertyState.Valid, value, BACstac_Data_Type.BAC_PDU_TYPE_UNSIGNED_INTEGER));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the network ID.
            /// </summary>
            /// <value>The network ID.</value>
            public ushort NetworkID
            {
                get
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_NETWORK_NUMBER, out entry);
                    if (entry != null && entry.PropValue != null)
                    {
                        // The same exact-type unboxing rule applies here with ushort. A missing or
                        // null entry reads as 0.
                        return (ushort)entry.PropValue;
                    }
                    return (0);
                }
                set
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_NETWORK_NUMBER, out entry);
                    // As with DatabaseRevision, an existing entry keeps everything but its value.
                    if (entry != null)
                    {
                        entry.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_NETWORK_NUMBER, new TORDAVEXPropertyEntry(PropertySupport.Ignored,
                            PropertyWriteMode.ReadOnly, PropertyState.Valid, value, BACstac_Data_Type.BAC_PDU_TYPE_UNSIGNED_INTEGER));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the MAC address.
            /// </summary>
            /// <value>The MAC address.</value>
            public byte[] MACAddress
            {
                get
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_MAC_ADDRESS, out entry);
                    if (entry != null && entry.PropValue != null)
                    {
                        // The stored array itself is returned, so changing its bytes changes the
                        // stored MAC address.
                        return (byte[])entry.PropValue;
                    }
                    // The fallback is a new one-byte array on every call, never null or
                    // zero-length. Writing into it does not reach the property list.
                    byte[] empty = new byte[1];
                    return empty;
                }
                set
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_MAC_ADDRESS, out entry);
                    if (entry != null)
                    {
                        // The array is stored by reference, so the caller's later changes to it
                        // show through.
                        entry.PropValue = value;
                    }
                    else
                    {
                        m_propertyList.Add(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_MAC_ADDRESS, new TORDAVEXPropertyEntry(PropertySupport.Ignored,
                            PropertyWriteMode.ReadOnly, PropertyState.Valid, value, TORDAVEXPropertyIdentifier.TORDAVEX_PROP_MAC_ADDRESS));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the baud rate.
            /// </summary>
            /// <value>The baud rate.</value>
            public TORDAVEXBaudRate BaudRate
            {
                get
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_BAUD_RATE, out entry);
                    if (entry != null && entry.PropValue != null)
                    {
                        // A missing or null entry reads as NotYetSet.
                        return (TORDAVEXBaudRate)entry.PropValue;
                    }
                    return TORDAVEXBaudRate.NotYetSet;
                }
                set
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_BAUD_RATE, out entry);
                    if (entry != null)
                    {
                        entry.PropValue = value;
                    }
                    else
                    {
                        // Unlike DatabaseRevision, NetworkID and MACAddress, a new baud rate entry
                        // is created as Supported.
                        m_propertyList.Add(TORDAVEXPropertyIdentifier.TORDAVEX_PROP_BAUD_RATE, new TORDAVEXPropertyEntry(PropertySupport.Supported,
                            PropertyWriteMode.ReadOnly, PropertyState.Valid, value, BACstac_Data_Type.BAC_PDU_TYPE_ENUMERATED));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the location.
            /// </summary>
            /// <value>The location.</value>
            public string Location
            {
                get
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.BAC_PROP_LOCATION, out entry);
                    if (entry != null && entry.PropValue != null)
                    {
                        // A stored null reads as String.Empty, so this getter never returns null.
                        return (string)entry.PropValue;
                    }
                    return (String.Empty);
                }
                set
                {
                    TORDAVEXPropertyEntry entry = null;
                    m_propertyList.TryGetValue(BACstac_Property_ID.BAC_PROP_LOCATION, out entry);
                    if (entry != null)
                    {
                        entry.PropValue = value;
                    }
                    else
                    {
                        // Like BaudRate, a new Location entry is created as Supported.
                        m_propertyList.Add(BACstac_Property_ID.BAC_PROP_LOCATION, new TORDAVEXPropertyEntry(PropertySupport.Supported,
                            PropertyWriteMode.ReadOnly, PropertyState.Valid, value, BACstac_Data_Type.BAC_PDU_TYPE_CHARACTER_STRING));
                    }
                }
            }

            /// <summary>
            /// Gets a value indicating whether this instance can trend off panel points.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance can trend off panel points; otherwise, <c>false</c>.
            /// </value>
            public bool CanTrendOffPanelPoints
            {
                // Always false for this class.
                get { return false; }
            }

            /// <summary>
            /// Gets a value indicating whether [supports configuration files].
            /// </summary>
            /// <value>
            /// <c>true</c> if [supports configuration files]; otherwise, <c>false</c>.
            /// </value>
            public bool SupportsConfigurationFiles
            {
                get { return false; }
            }

            /// <summary>
            /// Gets the schedules.
            /// </summary>
            /// <value>The schedules.</value>
            public virtual List<IBACnetScheduleObject> Schedules
            {
                get
                {
                    // A new list is built on every call, in ObjectList order. Adding to or
                    // removing from it doesn't change ObjectList. The as-cast adds a null entry
                    // for an object that reports the schedule type but doesn't implement
                    // IBACnetScheduleObject.
                    List<IBACnetScheduleObject> Schedules = new List<IBACnetScheduleObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_SCHEDULE)
                        {
                            Schedules.Add(o as IBACnetScheduleObject);
                        }
                    }
                    return Schedules;
                }
            }

            /// <summary>
            /// Gets the programs.
            /// </summary>
            /// <value>The programs.</value>
            public virtual List<IBACnetProgramObject> Programs
            {
                get
                {
                    // As with Schedules, this is a fresh list in ObjectList order. An object of
                    // the program type that lacks the interface shows up as null.
                    List<IBACnetProgramObject> programs = new List<IBACnetProgramObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_PROGRAM)
                        {
                            programs.Add(o as IBACnetProgramObject);
                        }
                    }
                    return programs;
                }
            }

            /// <summary>
            /// Gets the trends.
            /// </summary>
            /// <value>The trends.</value>
            public virtual List<IBACnetTrendObject> Trends
            {
                get
                {
                    // Filters on the trend log type, the same as TrendLogs below.
                    List<IBACnetTrendObject> trends = new List<IBACnetTrendObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_TREND_LOG)
                        {
                            trends.Add(o as IBACnetTrendObject);
                        }
                    }
                    return trends;
                }
            }

            /// <summary>
            /// Gets the event enrollments.
            /// </summary>
            /// <value>The event enrollments.</value>
            public virtual List<IBACnetEventEnrollmentObject> EventEnrollments
            {
                get
                {
                    List<IBACnetEventEnrollmentObject> eventEnrollments = new List<IBACnetEventEnrollmentObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_EVENT_ENROLLMENT)
                        {
                            eventEnrollments.Add(o as IBACnetEventEnrollmentObject);
                        }
                    }
                    return eventEnrollments;
                }
            }

            /// <summary>
            /// Gets the loops.
            /// </summary>
            /// <value>The loops.</value>
            public virtual List<IBACnetLoopObject> Loops
            {
                get
                {
                    List<IBACnetLoopObject> loops = new List<IBACnetLoopObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_LOOP)
                        {
                            loops.Add(o as IBACnetLoopObject);
                        }
                    }
                    return loops;
                }
            }

            /// <summary>
            /// Gets the accumulators.
            /// </summary>
            /// <value>The accumulators.</value>
            public virtual List<IBACnetAccumulatorObject> Accumulators
            {
                get
                {
                    List<IBACnetAccumulatorObject> accumulators = new List<IBACnetAccumulatorObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_ACCUMULATOR)
                        {
                            accumulators.Add(o as IBACnetAccumulatorObject);
                        }
                    }
                    return accumulators;
                }
            }

            /// <summary>
            /// Gets the trend logs.
            /// </summary>
            /// <value>The trend logs.</value>
            public virtual List<IBACnetTrendObject> TrendLogs
            {
                get
                {
                    // This uses the same filter as Trends, so both return separate lists holding
                    // the same trend log objects.
                    List<IBACnetTrendObject> trends = new List<IBACnetTrendObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_TREND_LOG)
                        {
                            trends.Add(o as IBACnetTrendObject);
                        }
                    }
                    return trends;
                }
            }

            /// <summary>
            /// Gets the files.
            /// </summary>
            /// <value>The files.</value>
            public virtual List<IBACnetFileObject> Files
            {
                get
                {
                    List<IBACnetFileObject> files = new List<IBACnetFileObject>();
                    foreach (IBACnetObject o in ObjectList)
                    {
                        if (o.ObjectType == BACstac_Object_Type.BAC_OBJ_FILE)
                        {
                            files.Add(o as IBACnetFileObject);
                        }
                    }
                    return files;
                }
            }

            /// <summary>
            /// Gets the ows device instance.
            /// </summary>
            /// <value>The ows device instance.</value>
            public virtual uint OwsDeviceInstance
            {
                // Always 0 for this class unless a subclass overrides it.
                get { return 0; }
            }

            /// <summary>
            /// Gets a value indicating whether [properties match file data].
            /// </summary>
            /// <value>
            /// <c>true</c> if [properties match file data]; otherwise, <c>false</c>.
            /// </value>
            public virtual bool PropertiesMatchFileData
            {
                get { return _propertiesMatchFileData; }
            }

            /// <summary>
            /// Reinitializes the device.
            /// </summary>
            /// <param name="bPrompt">if set to <c>true</c> [b prompt].</param>
            /// <param name="reinitializationType">Type of the reinitialization.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool ReinitializeDevice(bool bPrompt, BACstac_Reinit_Type reinitializationType, out string errorMessage)
            {
                // Reports success without doing any work, whatever the arguments. errorMessage is
                // always empty.
                errorMessage = string.Empty;
                return true;
            }

            /// <summary>
            /// Rediscovers the specified b prompt.
            /// </summary>
            /// <param name="bPrompt">if set to <c>true</c> [b prompt].</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool Rediscover(bool bPrompt, out string errorMessage)
            {
                // Reports success without doing any work. errorMessage is always empty.
                errorMessage = string.Empty;
                return true;
            }

            /// <summary>
            /// Replaces the object.
            /// </summary>
            /// <param name="oldObject">The old object.</param>
            /// <param name="newObject">The new object.</param>
            /// <returns></returns>
            public bool ReplaceObject(IBACnetObject oldObject, IBACnetObject newObject)
            {
                // Always false; no object is replaced.
                return false;
            }

            /// <summary>
            /// Sends the file update notification.
            /// </summary>
            /// <param name="bSynchronous">if set to <c>true</c> [b synchronous].</param>
            public void SendFileUpdateNotification(bool bSynchronous)
            {
                // Does nothing, whatever bSynchronous is.
                return;
            }

            /// <summary>
            /// Creates the objects.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            /// <returns></returns>
            public bool CreateObjects(BACObjectIdentifier[] objectList)
            {
                // Always false for any input, including null or empty.
                return false;
            }

            /// <summary>
            /// Deletes the objects.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            /// <returns></returns>
            public bool DeleteObjects(List<BACObjectIdentifier> objectList)
            {
                // Always false; nothing is deleted.
                return false;
            }

            /// <summary>
            /// Deletes the objects.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            /// <param name="displayProgress">if set to <c>true</c> [display progress].</param>
            /// <returns></returns>
            public bool DeleteObjects(List<BACObjectIdentifier> objectList, bool displayProgress)
            {
                // Always false, whatever displayProgress is.
                return false;
            }

            /// <summary>
            /// Deletes the object.
            /// </summary>
            /// <param name="obj">The object identifier.</param>
            /// <returns></returns>
            public bool DeleteObject(BACObjectIdentifier obj)
            {
                // Always false; nothing is deleted.
                return false;
            }

            /// <summary>
            /// Unsubscribes the cov.
            /// </summary>
            /// <param name="objectID">The object identifier.</param>
            /// <param name="processID">The process id.</param>
            /// <returns></returns>
            public virtual bool UnsubscribeCOV(BACObjectIdentifier objectID, uint processID)
            {
                // Always false for any object and process.
                return false;
            }

            /// <summary>
            /// Unsubscribes the COVP.
            /// </summary>
            /// <param name="objectID">The object identifier.</param>
            /// <param name="processID">The process id.</param>
            /// <param name="propRef">The property reference.</param>
            /// <returns></returns>
            public virtual bool UnsubscribeCOVP(BACObjectIdentifier objectID, uint processID, PropertyReference propRef)
            {
                // Always false for any object, process and property reference.
                return false;
            }

            /// <summary>
            /// Saves the objects.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            /// <returns></returns>
            public bool SaveObjects(List<IBACnetObject> objectList)
            {
                // Always false; nothing is saved.
                return false;
            }

            /// <summary>
            /// Saves the objects.
            /// </summary>
            /// <param name="objectsAndProperties">The objects and properties.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <param name="timeout">The timeout, 60 seconds default.</param>
            /// <returns></returns>
            public virtual bool SaveObjects(Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>> objectsAndProperties, 
                out string errorMessage, int timeout = 60000)
            {
                bool requiresReinitialization;
                // This path always displays progress and drops the reinitialization flag. timeout
                // is in milliseconds, 60000 being 60 seconds.
                return SaveObjects(objectsAndProperties, true, out requiresReinitialization, out errorMessage, timeout);
            }

            /// <summary>
            /// Saves the objects and properties.
            /// </summary>
            /// <param name="objectsAndProperties">The objects and properties.</param>
            /// <param name="bDisplayProgress">if set to <c>true</c> [display progress].</param>
            /// <param name="bDeviceRequiresReinialization">if set to <c>true</c> [device requires reinitialization].</param>
            /// <param name="errorMessage">The error message.</param>
            /// <param name="timeout">The timeout, 60 seconds default.</param>
            /// <returns></returns>
            public virtual bool SaveObjects(Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>> objectsAndProperties, bool bDisplayProgress,
                out bool bDeviceRequiresReinialization, out string errorMessage, int timeout = 60000)
            {
                // File update notifications are always off on this path.
                return SaveObjects(objectsAndProperties, bDisplayProgress, false, out bDeviceRequiresReinialization, out errorMessage, timeout);
            }

            /// <summary>
            /// Saves the objects and properties.
            /// </summary>
            /// <param name="objectsAndProperties">The objects and properties.</param>
            /// <param name="bDisplayProgress">if set to <c>true</c> [display progress].</param>
            /// <param name="bSendFileUpdateNotifications">if set to <c>true</c> [b send file update notifications].</param>
            /// <param name="bDeviceRequiresReinialization">if set to <c>true</c> [device requires reinitialization].</param>
            /// <param name="errorMessage">The error message.</param>
            /// <param name="timeout">The timeout, 60 seconds default.</param>
            /// <returns></returns>
            public virtual bool SaveObjects(Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>> objectsAndProperties, bool bDisplayProgress, 
                bool bSendFileUpdateNotifications, out bool bDeviceRequiresReinialization, out string errorMessage, int timeout = 60000)
            {
                bDeviceRequiresReinialization = false;
                // The message is built from the runtime type, so a subclass that doesn't override
                // this names itself. Every call fails here, and the out flag is always false.
                errorMessage = "SaveObjects(Dictionary<...) is not implemented by " + this.GetType().ToString();
                return false;
            }
            
            /// <summary>
            /// Gets the alarm summary.
            /// </summary>
            public void GetAlarmSummary()
            {
               return;
            }

            /// <summary>
            /// Gets the enrollment summary.
            /// </summary>
            public void GetEnrollmentSummary()
            {
                return;
            }

            /// <summary>
            /// Gets the event information.
            /// </summary>
            /// <param name="lastObjectID">The last object ID.</param>
            public void GetEventInformation(BACObjectIdentifier lastObjectID)
            {
                return;
            }

            /// <summary>
            /// Gets the property values.
            /// </summary>
            /// <param name="objectsAndProperties">The objects and properties.</param>
            /// <param name="objectsAndPropertyValues">The objects and property values.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool GetPropertyValues(Dictionary<BACObjectIdentifier, List<System.ValueType>> objectsAndProperties, 
                out Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>> objectsAndPropertyValues, out string errorMessage)
            {
                errorMessage = string.Empty;
                objectsAndPropertyValues = new Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>>();

                try
                {
                    foreach (KeyValuePair<BACObjectIdentifier, List<System.ValueType>> objectAndProperties in objectsAndProperties)
                    {
                        IBACnetObject obj = null;
                        // This is a linear scan per requested object, so a request for n objects
                        // makes n passes over ObjectList. The first match by Equals wins.
                        foreach (IBACnetObject o in this.ObjectList)
                        {
                            if(o.ObjectIdentifier.Equals(objectAndProperties.Key))
                            {
                                obj = o;
                                break;
                            }
                        }
                        Dictionary<System.ValueType, TORDAVEXPropertyEntry> objectPropertyValues = new Dictionary<System.ValueType, TORDAVEXPropertyEntry>();
                        foreach(System.ValueType propID in objectAndProperties.Value)
                        {
                            // The lookup below casts obj to IKMCSystemObject. An object that
                            // doesn't implement it throws InvalidCastException, which ends the
                            // whole call through the catch rather than marking one property.
                            TORDAVEXPropertyEntry propertyValue = null;
                            // An identifier not found in ObjectList still gets one entry per
                            // requested property, each marked ValueAndErrorCodeReceived with
                            // "Unknown Object". A successful result therefore holds every
                            // requested object and property key.
                            if(obj == null)
                            {
                                propertyValue = new TORDAVEXPropertyEntry();
                                propertyValue.State = PropertyState.ValueAndErrorCodeReceived;
                                propertyValue.ErrorMessage = "Unknown Object";
                            }
                            else if (!((IKMCSystemObject)obj).GetPropertyValue(propID, out propertyValue, out errorMessage))
                            {
                                // A failed lookup is recorded as an entry carrying the returned
                                // message instead of failing the call, so the method still returns
                                // true.
                                propertyValue = new TORDAVEXPropertyEntry();
                                propertyValue.State = PropertyState.ValueAndErrorCodeReceived;
                                propertyValue.ErrorMessage = errorMessage;
                            }
                            // A property ID listed twice for the same object makes this Add throw
                            // ArgumentException. The catch below then returns false, and the out
                            // dictionary keeps whatever was gathered before the failure.
                            objectPropertyValues.Add(propID, propertyValue);
                        }
                        objectsAndPropertyValues.Add(objectAndProperties.Key, objectPropertyValues);
                    }
                    // errorMessage is the out argument of every per-property lookup. On success it
                    // holds whatever the last lookup left in it, not a summary of the failures.
                    return true;
                }
                catch (Exception e)
                {
                    // This also covers a null objectsAndProperties. The out dictionary is never
                    // null, but after a failure it may be partly filled.
                    errorMessage = e.ToString();
                    return false;
                }
            }

            /// <summary>
            /// Gets the property values.
            /// </summary>
            /// <param name="objectsAndProperties">The objects and properties.</param>
            /// <param name="objectsAndPropertyValues">The objects and property values.</param>
            /// <param name="timeout">The timeout.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool GetPropertyValues(Dictionary<BACObjectIdentifier, List<System.ValueType>> objectsAndProperties, 
                out Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>> objectsAndPropertyValues, 
                int timeout, out string errorMessage)
            {
                // timeout is not forwarded, so this overload behaves exactly like the one above.
                return GetPropertyValues(objectsAndProperties, out objectsAndPropertyValues, out errorMessage);
            }
            
            /// <summary>
            /// Saves the property values.
            /// </summary>
            /// <param name="objectsAndPropertyValues">The objects and property values.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool SavePropertyValues(Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>> objectsAndPropertyValues, out string errorMessage)
            {
                // 60000 milliseconds matches the default of the other timeout overloads.
                return SavePropertyValues(objectsAndPropertyValues, 60000, out errorMessage);
            }

            /// <summary>
            /// Saves the property values.
            /// </summary>
            /// <param name="objectsAndPropertyValues">The objects and property values.</param>
            /// <param name="timeout">The timeout.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool SavePropertyValues(Dictionary<BACObjectIdentifier, Dictionary<System.ValueType, TORDAVEXPropertyEntry>> objectsAndPropertyValues, int timeout, out string errorMessage)
            {
                // Always false with an empty errorMessage. Nothing is saved, and timeout is
                // ignored.
                errorMessage = string.Empty;
                return false;
            }

            #endregion
        }

        /// <summary>
        /// TCStorageBACnetObjectGroup
        /// </summary>
        protected class TCStorageBACnetObjectGroup : IBACnetObjectGroup, IKMCSystemObjectGroup
        {
            /// <summary>
            /// TCStorageBACnetObjectGroup ctor.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            public TCStorageBACnetObjectGroup(IBACnetObject[] objectList)
            {
                // Stores the caller's array itself, not a copy, so later changes by the caller
                // show through. A null argument replaces the empty default, which leaves Objects
                // null and makes BACnetObjects throw.
                m_objectList = objectList;
            }

            #region ISystemObject Members

            /// <summary>
            /// Gets the service ID.
            /// </summary>
            /// <value>The service ID.</value>
            public int ServiceID
            {
                get { return 0; }
            }

            /// <summary>
            /// Gets the type of the service.
            /// </summary>
            /// <value>The type of the service.</value>
            public TORDAVEXServiceType ServiceType
            {
                get { return TORDAVEXServiceType.BACNET; }
            }

            /// <summary>
            /// Gets the property list.
            /// </summary>
            /// <value>The property list.</value>
            public Dictionary<System.ValueType, TORDAVEXPropertyEntry> PropertyList
            {
                // A new empty dictionary is returned on every call, so anything added to it is
                // lost.
                get { return new Dictionary<System.ValueType, TORDAVEXPropertyEntry>(); }
            }

            /// <summary>
            /// Gets the configuration form.
            /// </summary>
            /// <value>The configuration form.</value>
            public IConfigurationForm ConfigurationForm
            {
                get { return null; }
                // Assignments are discarded; the getter always returns null.
                set { }
            }

            /// <summary>
            /// Gets or sets the tabular configuration form.
            /// </summary>
            /// <value>The tabular configuration form.</value>
            public ITabularConfigForm TabularConfigurationForm
            {
                get { return null; }
                // Assignments are discarded; the getter always returns null.
                set { }
            }

            /// <summary>
            /// Gets the configuration form title.
            /// </summary>
            /// <value>The configuration form title.</value>
            public string ConfigurationFormTitle
            {
                get { return ""; }
            }

            /// <summary>
            /// Gets the child objects.
            /// </summary>
            /// <value>The child objects.</value>
            public IKMCSystemObject[] Objects
            {
                // Returns the stored array itself, not a copy. The field holds an IBACnetObject[]
                // typed as IKMCSystemObject[]. Array covariance therefore makes storing an element
                // that isn't an IBACnetObject throw ArrayTypeMismatchException.
                get { return m_objectList; }
            }

            /// <summary>
            /// Gets the BACnet objects.
            /// </summary>
            /// <value>The BACnet objects.</value>
            public IBACnetObject[] BACnetObjects
            {
                get
                {
                    // Unlike Objects, this returns a copy, so callers can change it without
                    // touching the group. The copy is sized from Objects, which reads the same
                    // field as the source.
                    IBACnetObject[] objectsCopy = new IBACnetObject[Objects.Length];
                    m_objectList.CopyTo(objectsCopy, 0);
                    return objectsCopy;
                }
            }

            /// <summary>
            /// Gets the device object.
            /// </summary>
            /// <value>The device object.</value>
            public IBACnetDeviceObject DeviceObject
            {
                // Always null, so callers must handle a group without a device object.
                get { return null; }
            }

            /// <summary>
            /// Gets or sets the device instance.
            /// </summary>
            /// <value>The device instance.</value>
            public uint DeviceInstance
            {
                get { return m_deviceInstance; }
                set { m_deviceInstance = value; }
            }

            /// <summary>
            /// Gets or sets the vendor ID.
            /// </summary>
            /// <value>The vendor ID.</value>
            public uint VendorID
            {
                get { return m_vendorID; }
                set { m_vendorID = value; }
            }

            /// <summary>
            /// Gets or sets the name of the model.
            /// </summary>
            /// <value>The name of the model.</value>
            public string ModelName
            {
                get { return m_modelName; }
                set { m_modelName = value; }
            }

            /// <summary>
            /// Gets or sets the firmware revision.
            /// </summary>
            /// <value>The firmware revision.</value>
            public string FirmwareRevision
            {
                get { return m_firmwareRevision; }
                set { m_firmwareRevision = value; }
            }

            /// <summary>
            /// Gets the supported object type names.  An empty set is considered by path to 
            /// be the same as specifying all object types
            /// </summary>
            /// <value>The supported object type names.</value>
            public virtual string[] SupportedObjectTypeNames
            {
                get { return new string[0]; }
            }

            /// <summary>
            /// Gets the default bind property.
            /// </summary>
            /// <value>The default bind property.</value>
            public virtual object DefaultBindProperty
            {
                // A boxed int 0, not a uint.
                get { return 0; }
            }

            /// <summary>
            /// Gets the device number.
            /// </summary>
            /// <value>The device number.</value>
            public virtual uint? DeviceNumber
            {
                // Never null. It reads 0xFFFFFFFF until DeviceInstance is assigned.
                get { return DeviceInstance; }
            }

            /// <summary>
            /// Gets the object mnemonic.
            /// </summary>
            /// <value>The object mnemonic.</value>
            public virtual string ObjectMnemonic
            {
                get { return ""; }
            }

            /// <summary>
            /// Gets the name.
            /// </summary>
            /// <value>The name.</value>
            public virtual string Name
            {
                get { return ""; }
            }

            /// <summary>
            /// Gets the name of the device.
            /// </summary>
            /// <value>The name of the device.</value>
            public virtual string DeviceName
            {
                get { return "None"; }
            }

            /// <summary>
            /// Gets a value indicating whether this instance is input group.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance is input group; otherwise, <c>false</c>.
            /// </value>
            public virtual bool IsInputGroup
            {
                get { return false; }
            }
           
            /// <summary>
            /// Gets a value indicating whether this instance is output group.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance is output group; otherwise, <c>false</c>.
            /// </value>
            public virtual bool IsOutputGroup
            {
                get { return false; }
            }
            
            /// <summary>
            /// Occurs when [properties changed].
            /// </summary>
            public virtual event PropertiesChangedEventHandler PropertiesChanged;

            /// <summary>
            /// Saves the property values.
            /// </summary>
            /// <param name="properties">The properties.</param>
            /// <param name="timeout">The timeout.</param>
            /// <returns></returns>
            public bool SavePropertyValues(Dictionary<System.ValueType, TORDAVEXPropertyEntry> properties, int timeout = 60000)
            {
                // Always false; the properties are not saved, and timeout is ignored.
                return false;
            }

            /// <summary>
            /// Gets the property values.
            /// </summary>
            /// <param name="propertyValues">The property values.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool GetPropertyValues(int timeout, out Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                errorMessage = "";
                propertyValues = new Dictionary<System.ValueType, TORDAVEXPropertyEntry>();
                // Subscribers to PropertiesChanged receive the same empty dictionary instance that
                // is handed back here. Anything a handler adds appears in the caller's result.
                // timeout is ignored.
                Changed(propertyValues);
                return true;
            }

            /// <summary>
            /// Gets the property values.
            /// </summary>
            /// <param name="propertyValues">The property values.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool GetPropertyValues(out Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                // 60000 milliseconds is 60 seconds, the same default as the other overloads.
                return GetPropertyValues(60000, out propertyValues, out errorMessage);
            }

            /// <summary>
            /// Gets the property values.
            /// </summary>
            /// <param name="timeout">The timeout, 60 seonds default.</param>
            /// <param name="propertyIds">The property IDs.</param>
            /// <param name="propertyValues">The property values.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool GetPropertyValues(int timeout, List<System.ValueType> propertyIds, out Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                errorMessage = "";
                propertyValues = new Dictionary<System.ValueType, TORDAVEXPropertyEntry>();
                // propertyIds and timeout are ignored. The result is always empty, and it is the
                // same instance passed to PropertiesChanged.
                Changed(propertyValues);
                return true;
            }
            
            /// <summary>
            /// Gets the property values.
            /// </summary>
            /// <param name="propertyIds">The property IDs.</param>
            /// <param name="propertyValues">The property values.</param>
            /// <param name="errorMessage">The error message.</param>
            /// <returns></returns>
            public bool GetPropertyValues(List<System.ValueType> propertyIds, out Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
            {
                return GetPropertyValues(60000, propertyIds, out propertyValues, out errorMessage);
            }

            /// <summary>
            /// Gets the property value.
            /// </summary>
            /// <param name="propertyID">The property ID.</param>
            /// <param name="propertyValue">The property value.</param>
            /// <param name="errorMessage">The error message.</param>
            public virtual bool GetPropertyValue(System.ValueType propertyID, int timeout, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
            {
                // Every call throws, including calls through the two-argument overload below,
                // unless a subclass overrides this method.
                throw new Exception("This call needs to be designed out of the object group interface");
            }

            /// <summary>
            /// Gets the property value.
            /// </summary>
            /// <param name="propertyID">The property ID.</param>
            /// <param name="propertyValue">The property value.</param>
            /// <param name="errorMessage">The error message.</param>
            public virtual bool GetPropertyValue(System.ValueType propertyID, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
            {
                // 60000 milliseconds is 60 seconds, the same default as the other overloads.
                return GetPropertyValue(propertyID, 60000, out propertyValue, out errorMessage);
            }

            /// <summary>
            /// Changeds the specified property values.
            /// </summary>
            /// <param name="propertyValues">The property values.</param>
            public virtual void Changed(Dictionary<System.ValueType, TORDAVEXPropertyEntry>  propertyValues)
            {
                // The event is raised only when at least one handler is attached.
                if (PropertiesChanged != null)
                {
                    PropertiesChanged(this, new PropertiesChangedEventArgs(propertyValues));
                }
            }
            #endregion

            protected uint m_deviceInstance = 0xFFFFFFFF;
            protected uint m_vendorID = 28;
            protected string m_modelName = "Unknown";
            protected string m_firmwareRevision = "0";
            protected IKMCSystemObject[] m_objectList = new IBACnetObject[0];
        }

        /// <summary>
        /// TCStorageBACnetAccessCredentialObjectsGroup
        /// </summary>
        protected class TCStorageBACnetAccessCredentialObjectsGroup : TCStorageBACnetObjectGroup, IBACnetAccessCredentialObjectsGroup
        {
            /// <summary>
            /// TCStorageBACnetAccessCredentialObjectsGroup ctor.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            public TCStorageBACnetAccessCredentialObjectsGroup(IBACnetObject[] objectList)
                : base(objectList) { }
        }

        /// <summary>
        /// TCStorageBACnetAccessDoorObjectsGroup
        /// </summary>
        protected class TCStorageBACnetAccessDoorObjectsGroup : TCStorageBACnetObjectGroup, IBACnetAccessDoorObjectsGroup
        {
            /// <summary>
            /// TCStorageBACnetAccessDoorObjectsGroup ctor.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            public TCStorageBACnetAccessDoorObjectsGroup(IBACnetObject[] objectList)
                : base(objectList) { }
        }

        /// <summary>
        /// TCStorageBACnetAccessPointObjectsGroup
        /// </summary>
        protected class TCStorageBACnetAccessPointObjectsGroup : TCStorageBACnetObjectGroup, IBACnetAccessPointObjectsGroup
        {
            /// <summary>
            /// TCStorageBACnetAccessPointObjectsGroup ctor.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            public TCStorageBACnetAccessPointObjectsGroup(IBACnetObject[] objectList)
                : base(objectList) { }
        }

        /// <summary>
        /// TCStorageBACnetAccessRightsObjectsGroup
        /// </summary>
        protected class TCStorageBACnetAccessRightsObjectsGroup : TCStorageBACnetObjectGroup, IBACnetAccessRightsObjectsGroup
        {
            /// <summary>
            /// TCStorageBACnetAccessRightsObjectsGroup ctor.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            public TCStorageBACnetAccessRightsObjectsGroup(IBACnetObject[] objectList)
                : base(objectList) { }
        }

        /// <summary>
        /// TCStorageBACnetAccessUserObjectsGroup
        /// </summary>
        protected class TCStorageBACnetAccessUserObjectsGroup : TCStorageBACnetObjectGroup, IBACnetAccessUserObjectsGroup
        {
            /// <summary>
            /// TCStorageBACnetAccessUserObjectsGroup ctor.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            public TCStorageBACnetAccessUserObjectsGroup(IBACnetObject[] objectList)
                : base(objectList) { }
        }

        /// <summary>
        /// TCStorageBACnetAccessZoneObjectsGroup
        /// </summary>
        protected class TCStorageBACnetAccessZoneObjectsGroup : TCStorageBACnetObjectGroup, IBACnetAccessZoneObjectsGroup
        {
            /// <summary>
            /// TCStorageBACnetAccessZoneObjectsGroup ctor.
            /// </summary>
            /// <param name="objectList">The object list.</param>
            public TCStorageBACnetAccessZoneObjectsGroup(IBACnetObject[] objectList)
                : base(objectList) { }
        }
    }
}
