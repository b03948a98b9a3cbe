/*
 * Binders that steer the deserialization of older stored TC data to the right types, then swap the
 * legacy objects they produce for current ones. The concrete binders form one inheritance chain,
 * from DeserializationBinderTC45119 down to DeserializationBinderTC1300. Each override runs its
 * base first, so the deepest binder applies every rule of the binders above it, in order from
 * 45119 downward. BindToType rewrites assembly and type names, often onto "…NNNN" holder types,
 * and resolves them. The holder instances this produces are what convertObject recognizes, so
 * property rows keep legacy objects until ConvertObjects runs over their table. The file also
 * holds two KMD object-group classes and an archive-processing delegate signature.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Serialization;
using System.Reflection;

using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.BACGlobals.Enocean;
using NortaZo.TC.KMDGlobals;

#endregion // Imports

namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        /// <summary>
        /// Signature for an archive-processing callback: it receives the BACnet objects, a match
        /// flag, an export path, a storage method and a progress indicator, and returns success as
        /// a bool with any error text in errorMessage.
        /// </summary>
        public delegate bool ProcessArchiveDelegate(List<IBACnetObject> bacnetObjectList, bool propertiesMatchFileData,
            String exportPath, StorageMethod storageMethod, IProgressIndicator progressIndicator, out string errorMessage);

        /// <summary>
        /// Useful when storing a set of as a group of KMDObjects.  Not usable with IKMCGfxElements.
        /// </summary>
        public class TCStorageKMDVariableObjectGroup : TCStorageKMDObjectGroup, IKMDVariableObjectGroup
        {
            #region Construction and Destruction

            /// <summary>
            /// Adds nothing to the base group; the type exists so the group can be exposed as
            /// IKMDVariableObjectGroup.
            /// </summary>
            public TCStorageKMDVariableObjectGroup(IKMDObject[] objectList)
                : base(objectList)
            {
            }
            #endregion // Construction and Destruction
        }


        /// <summary>
        /// Useful when storing a set of as a group of KMDObjects.  Not usable with IKMCGfxElements.
        /// </summary>
        public class TCStorageKMDWeeklyScheduleObjectGroup : TCStorageKMDObjectGroup, IKMDWeeklyScheduleObjectGroup
        {
            #region Construction and Destruction

            public TCStorageKMDWeeklyScheduleObjectGroup(IKMDObject[] objectList)
                : base(objectList)
            {
            }

            #endregion // Construction and Destruction

            #region IKMDWeeklyScheduleObjectGroup

            /// <summary>
            /// Builds a new typed array on every read, so changing the returned array never alters
            /// the group's own Objects array, though both arrays reference the same elements.
            /// </summary>
            public IKMDWeeklyScheduleObject[] WeeklySchedules
            {
                get
                {
                    IKMDWeeklyScheduleObject[] weeklyScheduleArray = new IKMDWeeklyScheduleObject[this.Objects.Length];
                    // Array.CopyTo casts each element to IKMDWeeklyScheduleObject and throws
                    // InvalidCastException if the group holds any other kind of object, so the
                    // group should only be built from weekly schedule objects.
                    this.Objects.CopyTo(weeklyScheduleArray, 0);
                    return weeklyScheduleArray;
                }
            }

            #endregion
        }

        /// <summary>
        /// Template for the version binders: BindToType and ConvertObjects hold the fixed
        /// algorithm, and derived classes change only the convertTypes and convertObject hooks.
        /// With the defaults below, the only renaming this base applies itself is the alias lookup.
        /// </summary>
        protected abstract class DeserializationBinderTC : SerializationBinder
        {
            #region Serialize Methods

            /// <summary>
            /// Order matters: the alias table is applied first, then the convertTypes chain, then
            /// ObjectListTypeBinder.CheckType, and only then Type.GetType on the combined
            /// "typeName, assemblyName" string. Each stage sees the names as left by the one before
            /// it.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                string errorMessage = string.Empty;

                //determine if the type was renamed.  If so, use the new name
                if (_aliasTypes.ContainsKey(typeName))
                {
                    // Because the alias is applied before convertTypes, the derived rename rules
                    // must match the aliased name, not the name as stored.
                    typeName = _aliasTypes[typeName];
                }

                // A failed conversion is only logged; binding goes on with whatever names
                // convertTypes left in place.
                if (!convertTypes(ref assemblyName, ref typeName, out errorMessage))
                {
                    TCLogger.Write(errorMessage, "Error", 1, 1, TraceEventType.Error,
                        "DeserializationBinderTC.BindToType()", (IDictionary<string, object>)null);
                }

                // CheckType is given the fully converted names, so it sees the type that will
                // actually be loaded, not the stored one.
                ObjectListTypeBinder.CheckType(assemblyName, typeName);

                //Get the type using the typeName and assemblyName
                Type typeToDeserialize = Type.GetType(String.Format("{0}, {1}",
                    typeName, assemblyName));

                // Type.GetType returns null when the name cannot be resolved; that null is logged
                // and then returned to the formatter as is.
                if (typeToDeserialize == null)
                {
                    TCLogger.Write(string.Format(CultureInfo.InvariantCulture, "DeserializationBinderTC.BindToType:Could not get type info for type {0}", typeName),
                        "Error", 1, 1, TraceEventType.Error, "DeserializationBinderTC.BindToType()", (IDictionary<string, object>)null);
                }
                return typeToDeserialize;
            }

            /// <summary>
            /// Second phase for a KMD device dataset: each row's PropertyValue goes through the
            /// convertObject chain, and a row is overwritten only when the chain reports a change.
            /// bChanged ends true if any row was replaced. An empty table returns true with
            /// bChanged false.
            /// </summary>
            public virtual bool ConvertObjects(KMDDeviceDS.ObjectPropertyDataTable propertyTable, out bool bChanged, out string errorMessage)
            {
                bChanged = false;
                errorMessage = string.Empty;

                try
                {
                    bool bObjectChanged;
                    object objectValue;
                    foreach (KMDDeviceDS.ObjectPropertyRow propertyRow in propertyTable)
                    {
                        bObjectChanged = false;
                        objectValue = null;
                        // errorMessage is overwritten on each row, so after a failure it holds the
                        // message from the row that failed.
                        if (convertObject(propertyRow.PropertyValue, out objectValue, out bObjectChanged, out errorMessage))
                        {
                            if (bObjectChanged)
                            {
                                propertyRow.PropertyValue = objectValue;
                                bChanged = true;
                            }
                        }
                        else
                        {
                            // Stops at the first failing row. Rows already rewritten stay changed
                            // in the table, because the rows are updated in place.
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by convertObject overrides, such as a bad cast in a
                    // conversion that has no try block of its own, end up here and are reported as
                    // a false result.
                    errorMessage = ex.ToString();
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Same algorithm as the KMD overload, applied to a BACnet device dataset's property
            /// rows: rows are rewritten in place, the first failure stops the walk, and bChanged
            /// tells whether anything was replaced.
            /// </summary>
            public virtual bool ConvertObjects(BACnetDeviceDS.ObjectPropertyDataTable propertyTable, out bool bChanged, out string errorMessage)
            {
                bChanged = false;
                errorMessage = string.Empty;

                try
                {
                    bool bObjectChanged;
                    object objectValue;
                    foreach (BACnetDeviceDS.ObjectPropertyRow propertyRow in propertyTable)
                    {
                        bObjectChanged = false;
                        objectValue = null;
                        if (convertObject(propertyRow.PropertyValue, out objectValue, out bObjectChanged, out errorMessage))
                        {
                            if (bObjectChanged)
                            {
                                propertyRow.PropertyValue = objectValue;
                                bChanged = true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.ToString();
                    return false;
                }
                return true;
            }
            #region Protected Methods

            /// <summary>
            /// provides a base class method that converts types such as names that have change.
            /// override this method in a derived class to provide additional conversion
            /// </summary>
            /// <param name="assemblyName"></param>
            /// <param name="typeName"></param>
            /// <param name="errorMessage"></param>
            /// <returns></returns>
            protected virtual bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
            {
                // Default rule: leave both names unchanged and report success. Every override
                // calls this first.
                errorMessage = string.Empty;
                return true;
            }

            protected virtual bool convertObject(object value, out object newValue, out bool bChanged, out string erroMessage)
            {
                // Default is the identity: the value is passed through unchanged and bChanged is
                // false. Derived overrides start from this and replace newValue only for types
                // they recognize.
                newValue = value;
                bChanged = false;
                erroMessage = string.Empty;
                return true;
            }
            #endregion // Protected Methods

            #endregion // Serialize Methods
        }
        /// <summary>
        /// Newest rule set in the chain: it maps the Enocean point and profile configuration types
        /// onto holder types and rebuilds current objects from them. Every deeper binder inherits
        /// these rules and applies them first.
        /// </summary>
        protected class DeserializationBinderTC45119 : DeserializationBinderTC
        {
            protected override bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
            {
                errorMessage = string.Empty;
                if (!base.convertTypes(ref assemblyName, ref typeName, out errorMessage))
                {
                    return false;
                }

                // Contains also matches generic names that embed the type. For example,
                // "NortaZo.TC.BACGlobals.Enocean.EnoceanPointConfiguration" first becomes
                // "NortaZo.TC.Storage.Enocean.EnoceanPointConfiguration" and then
                // "NortaZo.TC.Storage.EnoceanPointConfiguration45119". The Replace of
                // ".BACGlobals" in typeName also rewrites any assembly name embedded in a generic
                // argument.
                if (typeName.Contains("NortaZo.TC.BACGlobals.Enocean.EnoceanPointConfiguration"))
                {
                    assemblyName = assemblyName.Replace(".BACGlobals", ".Storage");
                    typeName = typeName.Replace(".BACGlobals", ".Storage");
                    typeName = typeName.Replace(".Enocean.EnoceanPointConfiguration", ".EnoceanPointConfiguration45119");
                }
                else if (typeName.Contains("NortaZo.TC.BACGlobals.Enocean.EnoceanProfileConfiguration"))
                {
                    assemblyName = assemblyName.Replace(".BACGlobals", ".Storage");
                    typeName = typeName.Replace(".BACGlobals", ".Storage");
                    typeName = typeName.Replace(".Enocean.EnoceanProfileConfiguration", ".EnoceanProfileConfiguration45119");
                }
                return true;
            }
            /// <summary>
            /// The base result is kept unless value matches one of the four holder shapes below; a
            /// match overwrites newValue and sets bChanged. Only the original value is tested, not
            /// the base's output.
            /// </summary>
            protected override bool convertObject(object value, out object newValue, out bool bChanged, out string errorMessage)
            {
                if (!base.convertObject(value, out newValue, out bChanged, out errorMessage))
                {
                    return false;
                }
                
                if (value is EnoceanPointConfiguration45119)
                {
                    if (!convertEnoceanPointConfiguration45119(value as EnoceanPointConfiguration45119, out newValue, out errorMessage))
                    {
                        return false;
                    }

                    bChanged = true;
                }
                else if (value is List<EnoceanPointConfiguration45119>)
                {
                    if (!convertListOfEnoceanPointConfiguration45119(value as List<EnoceanPointConfiguration45119>, out newValue, out errorMessage))
                    {
                        return false;
                    }

                    bChanged = true;
                }
                else if (value is EnoceanProfileConfiguration45119)
                {
                    if (!convertEnoceanProfileConfiguration45119(value as EnoceanProfileConfiguration45119, out newValue, out errorMessage))
                    {
                        return false;
                    }

                    bChanged = true;
                }
                else if (value is List<EnoceanProfileConfiguration45119>)
                {
                    if (!convertListOfEnoceanProfileConfiguration45119(value as List<EnoceanProfileConfiguration45119>, out newValue, out errorMessage))
                    {
                        return false;
                    }

                    bChanged = true;
                }
                return true;
            }
            protected bool convertEnoceanPointConfiguration45119(EnoceanPointConfiguration45119 oldValue, out object newValue, out string errorMessage)
            {
                try
                {
                    // Copies Profile, Data, Case and Reference into a new current
                    // EnoceanPointConfiguration. A constructor exception is caught and returned as
                    // false with a null newValue.
                    newValue = new EnoceanPointConfiguration(oldValue.Profile, oldValue.Data, oldValue.Case, oldValue.Reference);
                    errorMessage = string.Empty;
                    return true;
                }
                catch (Exception ex)
                {
                    newValue = null;
                    errorMessage = ex.ToString();
                    return false;
                }
            }
            protected bool convertListOfEnoceanPointConfiguration45119(List<EnoceanPointConfiguration45119> oldValueList, 
                out object newValue, out string errorMessage)
            {
                try
                {
                    // Keeps the order of the old list and returns a
                    // List<EnoceanPointConfiguration> boxed as object. An empty list converts to
                    // an empty list.
                    List<EnoceanPointConfiguration> newValueList = new List<EnoceanPointConfiguration>();
                    
                    foreach (EnoceanPointConfiguration45119 oldValue in oldValueList)
                    {
                        newValueList.Add(new EnoceanPointConfiguration(oldValue.Profile, oldValue.Data, oldValue.Case, oldValue.Reference));
                    }
                    newValue = newValueList;
                    errorMessage = string.Empty;
                    return true;
                }
                catch (Exception ex)
                {
                    newValue = null;
                    errorMessage = ex.ToString();
                    return false;
                }
            }
            protected bool convertEnoceanProfileConfiguration45119(EnoceanProfileConfiguration45119 oldValue, out object newValue, out string errorMessage)
            {
                try
                {
                    object newPoints = null;
                    // The nested point list is converted first, and its failure message is passed
                    // straight to the caller. A null PointConfigurations makes the foreach throw;
                    // the exception is caught by the inner method and comes back as false.
                    if (!convertListOfEnoceanPointConfiguration45119(oldValue.PointConfigurations, out newPoints, out errorMessage))
                    {
                        newValue = null;
                        return false;
                    }

                    // The as cast yields the List<EnoceanPointConfiguration> built above. The
                    // remaining fields are passed to the new object unchanged.
                    newValue = new EnoceanProfileConfiguration(oldValue.Location, oldValue.RSSIMap, oldValue.LastUpdateMap, oldValue.Name,
                        oldValue.Profile, oldValue.SensorId, newPoints as List<EnoceanPointConfiguration>);
                    errorMessage = string.Empty;
                    return true;
                }
                catch (Exception ex)
                {
                    newValue = null;
                    errorMessage = ex.ToString();
                    return false;
                }
            }
            /// <summary>
            /// Each profile goes through convertEnoceanProfileConfiguration45119, so its points are
            /// converted too. The first failing profile aborts the whole list with a null result.
            /// </summary>
            protected bool convertListOfEnoceanProfileConfiguration45119(List<EnoceanProfileConfiguration45119> oldValueList, out object newValue, out string errorMessage)
            {
                try
                {
                    List<EnoceanProfileConfiguration> newValueList = new List<EnoceanProfileConfiguration>();
                    foreach (EnoceanProfileConfiguration45119 oldValue in oldValueList)
                    {
                        object value = null;
                        if (!convertEnoceanProfileConfiguration45119(oldValue, out value, out errorMessage))
                        {
                            newValue = null;
                            return false;
                        }

                        newValueList.Add(value as EnoceanProfileConfiguration);
                    }
                    newValue = newValueList;
                    errorMessage = string.Empty;
                    return true;
                }
                catch (Exception ex)
                {
                    newValue = null;
                    errorMessage = ex.ToString();
                    return false;
                }
            }
        }

        #region Special DeserializationBinderTC Classes
        /// <summary>
        /// Binder used to convert objects serialized pre 3377 revision (internal revision) to the correct
        /// location in the TC code base.  It looks up the moved type info and converts the assemblyName and
        /// typeName to the new location based on the new code base. 
        /// 
        /// The "45119" version of the converter is used to convert the objects serialized with a version number
        /// before the "4.5.2.119" release.  So for example it more specificially converts the "EnoceanPointConfiguration"
        /// object stored in BACnetProject version 4.5.1.3850 or lower.
        /// </summary>
        protected class DeserializationBinderTC3377 : DeserializationBinderTC45119
        {
            /// <summary>
            /// Runs the 45119 renames, then maps three KMD status data types onto "3377" holders in
            /// Storage. KMDAnalogUnits only changes namespace and keeps its assembly.
            /// </summary>
            protected override bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
            {
                errorMessage = string.Empty;
                if (!base.convertTypes(ref assemblyName, ref typeName, out errorMessage))
                {
                    return false;
                }

                // Example: "NortaZo.TC.KMDGlobals.KMDDeviceStatusData" becomes
                // "NortaZo.TC.Storage.KMDDeviceStatusData3377", and the KMDGlobals part of the
                // assembly name becomes Storage.
                if (typeName.Contains("NortaZo.TC.KMDGlobals.KMDDeviceStatusData"))
                {
                    assemblyName = assemblyName.Replace("KMDGlobals", "Storage");
                    typeName = typeName.Replace("KMDGlobals.KMDDeviceStatusData", "Storage.KMDDeviceStatusData3377");
                }
                else if (typeName.Contains("NortaZo.TC.KMDGlobals.KMDTier1StatusData"))
                {
                    assemblyName = assemblyName.Replace("KMDGlobals", "Storage");
                    typeName = typeName.Replace("KMDGlobals.KMDTier1StatusData", "Storage.KMDTier1StatusData3377");
                }
                else if (typeName.Contains("NortaZo.TC.KMDGlobals.KMDTier2StatusData"))
                {
                    assemblyName = assemblyName.Replace("KMDGlobals", "Storage");
                    typeName = typeName.Replace("KMDGlobals.KMDTier2StatusData", "Storage.KMDTier2StatusData3377");
                }
                else if (typeName.Contains("NortaZo.TC.KMDGlobals.KMDAnalogUnits"))
                {
                    // Only the namespace segment Enumerations is inserted. The assembly name is
                    // left untouched because the enum stays in the same assembly.
                    typeName = typeName.Replace("KMDGlobals.KMDAnalogUnits", "KMDGlobals.Enumerations.KMDAnalogUnits");
                }
                return true;
            }

            /// <summary>
            /// No object conversions of its own; the result is whatever the 45119 conversions
            /// produce.
            /// </summary>
            protected override bool convertObject(object value, out object newValue, out bool bChanged, out string erroMessage)
            {
                if (!base.convertObject(value, out newValue, out bChanged, out erroMessage))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Adds no rules: both overrides only defer to DeserializationBinderTC3377, so this binder
        /// behaves exactly like it.
        /// </summary>
        protected class DeserializationBinderTC3371 : DeserializationBinderTC3377
        {
            #region Serialize Methods
            protected override bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
            {
                errorMessage = string.Empty;
                if (!base.convertTypes(ref assemblyName, ref typeName, out errorMessage))
                {
                    return false;
                }

                return true;
            }

            protected override bool convertObject(object value, out object newValue, out bool bChanged, out string erroMessage)
            {
                if (!base.convertObject(value, out newValue, out bChanged, out erroMessage))
                {
                    return false;
                }

                return true;
            }

            #endregion // Serialize Methods
        }

        protected class DeserializationBinderTC3341 : DeserializationBinderTC3371
        {
            #region Serialize Methods
            /// <summary>
            /// After the newer rules, maps BACLogRecord and BACOutOfRangeEventCfgParameter from
            /// BACGlobals onto "3341" holder types in Storage.
            /// </summary>
            protected override bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
            {
                if (!base.convertTypes(ref assemblyName, ref typeName, out errorMessage))
                {
                    return false;
                }

                if (typeName.Contains("NortaZo.TC.BACGlobals.BACLogRecord"))
                {
                    assemblyName = assemblyName.Replace("BACGlobals", "Storage");
                    typeName = typeName.Replace("BACGlobals.BACLogRecord", "Storage.BACLogRecord3341");
                }
                else if (typeName.Contains("NortaZo.TC.BACGlobals.BACOutOfRangeEventCfgParameter"))
                {
                    assemblyName = assemblyName.Replace("BACGlobals", "Storage");
                    typeName = typeName.Replace("BACGlobals.BACOutOfRangeEventCfgParameter", "Storage.BACOutOfRangeEventCfgParameter3341");
                }
                return true;
            }

            /// <summary>
            /// Handles single log records, arrays of log records, single out-of-range parameters,
            /// and parameter arrays that may hold such holders.
            /// </summary>
            protected override bool convertObject(object value, out object newValue, out bool bChanged, out string errorMessage)
            {
                if (!base.convertObject(value, out newValue, out bChanged, out errorMessage))
                {
                    return false;
                }
                
                if (value is BACLogRecord3341)
                {
                    BACLogRecord3341 oldValue = value as BACLogRecord3341;
                    if (!convertBACLogRecord3341(oldValue, out newValue, out errorMessage))
                    {
                        return false;
                    }
                    bChanged = true;
                }
                else if (value is BACLogRecord3341[])
                {
                    // newValue serves as scratch output in the loop and is replaced by the
                    // finished array afterwards. The result is a BACnetLogRecordBase[] in the
                    // original order, and the first failing record aborts the conversion.
                    BACLogRecord3341[] oldValue = value as BACLogRecord3341[];
                    List<BACnetLogRecordBase> newValue1 = new List<BACnetLogRecordBase>();

                    foreach( BACLogRecord3341 oldRecordValue in oldValue )
                    {
                        if (!convertBACLogRecord3341(oldRecordValue, out newValue, out errorMessage))
                        {
                            return false;
                        }

                        newValue1.Add(newValue as BACnetLogRecordBase);
                    }

                    newValue = newValue1.ToArray();
                    bChanged = true;
                }
                else if (value is BACOutOfRangeEventCfgParameter3341)
                {
                    BACOutOfRangeEventCfgParameter3341 oldValue = value as BACOutOfRangeEventCfgParameter3341;
                    // The limits and deadband are cast to float for the current constructor.
                    // TimeDelay is passed unchanged.
                    newValue = new BACOutOfRangeEventCfgParameter(oldValue.TimeDelay, (float)oldValue.LowLimit, (float)oldValue.HighLimit, (float)oldValue.Deadband);
                    bChanged = true;
                }
                else if (value is BACEventCfgParameter[])
                {
                    // Any BACEventCfgParameter[] is rebuilt and reported as changed, even when it
                    // holds no holder elements. Other elements are copied by reference in the same
                    // order.
                    BACEventCfgParameter[] oldValue = value as BACEventCfgParameter[];
                    List<BACEventCfgParameter> newParameterList = new List<BACEventCfgParameter>();
                    foreach (BACEventCfgParameter oldParameter in oldValue)
                    {
                        // Going through object lets the type test compile however the holder type
                        // relates to BACEventCfgParameter.
                        if ((object)oldParameter is BACOutOfRangeEventCfgParameter3341)
                        {
                            BACOutOfRangeEventCfgParameter3341 oldOutOfRangeParameter = (object)oldParameter as BACOutOfRangeEventCfgParameter3341;
                            newParameterList.Add(new BACOutOfRangeEventCfgParameter(oldOutOfRangeParameter.TimeDelay, (float)oldOutOfRangeParameter.LowLimit,
                                                                                    (float)oldOutOfRangeParameter.HighLimit, (float)oldOutOfRangeParameter.Deadband));

                        }
                        else
                            newParameterList.Add(oldParameter);
                    }
                    newValue = newParameterList.ToArray();
                    bChanged = true;
                }
                return true;
            }

            /// <summary>
            /// Picks the current log record subclass from m_recordValueType and gives each one a
            /// BACnetObjectStatus built from the, possibly padded, status flags. A null statusFlags
            /// or a bad cast throws, and the catch turns that into false with the exception text.
            /// </summary>
            protected bool convertBACLogRecord3341(BACLogRecord3341 oldValue, out object newValue, out string errorMessage)
            {
                newValue = null;
                errorMessage = string.Empty;

                try
                {
                    // Get the current number of status flag types
                    int statusFlagSize = Enum.GetValues(typeof(BACnet_Status_Flag_Bits)).Length;
                    // statusFlagSize is the number of values Enum.GetValues reports for
                    // BACnet_Status_Flag_Bits.
                    byte[] oldStatusFlags = oldValue.statusFlags;

                    // If new status flag types have been added, we need to create a new byte array with the 
                    // the proper length
                    if (oldStatusFlags.Length < statusFlagSize)
                    {
                        // Example: a 3-byte stored array with a 4-value enum is copied into a new
                        // 4-byte array whose last byte is 0. Arrays that are already long enough,
                        // or longer, are kept as they are.
                        byte[] newStatusFlags = new byte[statusFlagSize];

                        Array.Copy(oldStatusFlags, newStatusFlags, oldStatusFlags.Length);
                        oldStatusFlags = newStatusFlags;
                    }

                    switch (oldValue.m_recordValueType)
                    {
                        case BACstac_Log_Record_Type.logStatus:
                            newValue = new BACnetLogRecordStatus(oldValue.m_timeStamp, oldValue.m_recordValue,
                                                                 new BACnetObjectStatus(oldStatusFlags));
                            break;

                        case BACstac_Log_Record_Type.logFailure:
                            // The as cast gives null when the stored value is not a
                            // BACnetErrorType.
                            newValue = new BACnetLogRecordFailure(oldValue.m_timeStamp, oldValue.m_recordValue as BACnetErrorType,
                                                                  new BACnetObjectStatus(oldStatusFlags));
                            break;

                        case BACstac_Log_Record_Type.logTimeChange:
                            // Unboxing with (float) throws InvalidCastException unless the stored
                            // value is a boxed float. The catch below reports that as a failure.
                            newValue = new BACnetLogRecordTimeChange(oldValue.m_timeStamp, (float)oldValue.m_recordValue,
                                                                     new BACnetObjectStatus(oldStatusFlags));
                            break;

                        case BACstac_Log_Record_Type.logBoolean:
                        case BACstac_Log_Record_Type.logDouble:
                        case BACstac_Log_Record_Type.logEnum:
                        case BACstac_Log_Record_Type.logSigned:
                        case BACstac_Log_Record_Type.logString:
                        case BACstac_Log_Record_Type.logUnknown:
                        case BACstac_Log_Record_Type.logUnsigned:
                        // The listed types and any other record type all end up in
                        // BACnetLogRecordValue, which receives the original record type and value.
                        default:
                            newValue = new BACnetLogRecordValue(oldValue.m_timeStamp, oldValue.m_recordValueType, oldValue.m_recordValue,
                                                                new BACnetObjectStatus(oldStatusFlags));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.ToString();
                    return false;
                }
                return true;
            }
            #endregion // Serialize Methods
        }

         protected class DeserializationBinderTC3013 : DeserializationBinderTC3341
        {
            #region Serialize Methods
             /// <summary>
             /// Moves the listed schedule-related BACGlobals types to the BACnetSchedulePeriod
             /// assembly. Only assemblyName changes, so the namespace-qualified type names stay the
             /// same. No convertObject override exists, so objects of these types need no
             /// rebuilding.
             /// </summary>
             protected override bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
             {
                 if (!base.convertTypes(ref assemblyName, ref typeName, out errorMessage))
                 {
                     return false;
                 }

                 if (typeName.Contains("NortaZo.TC.BACGlobals.BACstac_Object_Type")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACnetObjectMnemonic")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACstac_Month")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACstac_Day_Of_Week")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACstac_Week_Of_Month")
                     || typeName.Contains("NortaZo.TC.BACGlobals.IBACnetPeriodEntry")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACDate")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACnetDateRange")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACnetWeekNDay")
                     || typeName.Contains("NortaZo.TC.BACGlobals.BACObjectIdentifier")
                     )
                 {
                     // For a generic type such as a List, assemblyName is the generic type's own
                     // assembly and usually does not contain BACGlobals, so this Replace has no
                     // effect on it.
                     assemblyName = assemblyName.Replace("BACGlobals", "BACnetSchedulePeriod");
                 }
                 return true;
             }
            #endregion // Serialize Methods
        }

        protected class DeserializationBinderTC2023 : DeserializationBinderTC3013
        {
            /// <summary>
            /// Maps KMDDeviceAndObjectID, KMDIndexedDeviceAndObjectID and NetSensorButton onto
            /// "2023" holders in Storage, after all newer rules have run.
            /// </summary>
            protected override bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
            {
                if (!base.convertTypes(ref assemblyName, ref typeName, out errorMessage))
                {
                    return false;
                }

                if( typeName.Contains("NortaZo.TC.KMDGlobals.KMDDeviceAndObjectID"))
                {
                    assemblyName = assemblyName.Replace("KMDGlobals", "Storage");
                    typeName = typeName.Replace("KMDGlobals.KMDDeviceAndObjectID", "Storage.KMDDeviceAndObjectID2023");
                }
                else if (typeName.Contains("NortaZo.TC.KMDGlobals.KMDIndexedDeviceAndObjectID"))
                {
                    assemblyName = assemblyName.Replace("KMDGlobals", "Storage");
                    typeName = typeName.Replace("KMDGlobals.KMDIndexedDeviceAndObjectID", "Storage.KMDIndexedDeviceAndObjectID2023");
                }
                else if (typeName.Contains("NortaZo.TC.KMDGlobals.NetSensorButton"))
                {
                    // Every "KMDGlobals" in typeName is replaced, including assembly names
                    // embedded in generic arguments. Example:
                    // List`1[[NortaZo.TC.KMDGlobals.NetSensorButton, NortaZo.TC.KMDGlobals…]]
                    // becomes List`1[[NortaZo.TC.Storage.NetSensorButton2023,
                    // NortaZo.TC.Storage…]], which is the List<NetSensorButton2023> that
                    // convertObject expects.
                    assemblyName = assemblyName.Replace("KMDGlobals", "Storage");
                    typeName = typeName.Replace("KMDGlobals", "Storage");
                    typeName = typeName.Replace("NetSensorButton", "NetSensorButton2023");
                }

                return true;
            }

            /// <summary>
            /// There is no try block here, so an exception thrown while rebuilding objects
            /// propagates to ConvertObjects, which reports it as a failure.
            /// </summary>
            protected override bool convertObject(object value, out object newValue, out bool bChanged, out string errorMessage)
            {
                if (!base.convertObject(value, out newValue, out bChanged, out errorMessage))
                {
                    return false;
                }

                if (value is KMDDeviceAndObjectID2023)
                {
                    KMDDeviceAndObjectID2023 oldValue = value as KMDDeviceAndObjectID2023;
                    newValue = new KMDDeviceAndObjectID(oldValue.DeviceID, oldValue.ObjectID);
                    bChanged = true;
                }
                else if (value is KMDIndexedDeviceAndObjectID2023[])
                {
                    KMDIndexedDeviceAndObjectID2023[] oldValue = value as KMDIndexedDeviceAndObjectID2023[];
                    // The new array has the same length as the old one, and index i maps to index
                    // i, carrying Index, Units, DeviceID and ObjectID.
                    KMDIndexedDeviceAndObjectID[] newIndexedDeviceAndObjectValue = new KMDIndexedDeviceAndObjectID[oldValue.Length];

                    for (int i = 0; i < oldValue.Length; i++)
                    {
                        newIndexedDeviceAndObjectValue[i] = new KMDIndexedDeviceAndObjectID(oldValue[i].Index, oldValue[i].Units, oldValue[i].DeviceID, oldValue[i].ObjectID);
                    }
                    newValue = newIndexedDeviceAndObjectValue;
                    bChanged = true;
                }
                else if (value is List<NetSensorButton2023>)
                {
                    List<NetSensorButton2023> oldValue = value as List<NetSensorButton2023>;

                    List<NetSensorButton> newSensorButtonList = new List<NetSensorButton>();
                    foreach( NetSensorButton2023 oldSensorButton in oldValue )
                    {
                        // Each button's DeviceAndObject is rebuilt as a current
                        // KMDDeviceAndObjectID; a null DeviceAndObject throws
                        // NullReferenceException. Order and every other field are kept.
                        newSensorButtonList.Add(new NetSensorButton(oldSensorButton.SensorNumber,
                            new KMDDeviceAndObjectID(oldSensorButton.DeviceAndObject.DeviceID, oldSensorButton.DeviceAndObject.ObjectID),
                            oldSensorButton.Type, oldSensorButton.KmdAccess, oldSensorButton.Value, oldSensorButton.Range));
                    }
                    newValue = newSensorButtonList;
                    bChanged = true;
                }
                

                return true;
            }
        }

        protected class DeserializationBinderTC1300 : DeserializationBinderTC2023
        {
            /// <summary>
            /// The oldest rule set: it runs every newer rule, then sends the pre-generic
            /// BACnetDailySchedule to the Storage "1300" holder.
            /// </summary>
            protected override bool convertTypes(ref string assemblyName, ref string typeName, out string errorMessage)
            {
                if (!base.convertTypes(ref assemblyName, ref typeName, out errorMessage))
                {
                    return false;
                }

                //the BACnetDailySchedule object is defined in multiple versions.  The latest version 
                //uses generics.  This code fixes the problem with the older version that isn't located
                //correctly.
                if (typeName.Contains("NortaZo.TC.BACGlobals.BACnetDailySchedule") &&
                   !typeName.Contains("NortaZo.TC.BACGlobals.BACnetDailySchedule1300"))
                {
                    // The exclusion above stops a name that already says BACnetDailySchedule1300
                    // from being renamed a second time, which would produce
                    // "Storage.BACnetDailySchedule13001300".
                    assemblyName = assemblyName.Replace("BACGlobals", "Storage");
                    typeName = typeName.Replace("BACGlobals.BACnetDailySchedule", "Storage.BACnetDailySchedule1300");
                }
                
                return true;
            }

            /// <summary>
            /// Only arrays of the 1300 holder are converted; a single BACnetDailySchedule1300 value
            /// falls through unchanged.
            /// </summary>
            protected override bool convertObject(object value, out object newValue, out bool bChanged, out string errorMessage)
            {
                if (!base.convertObject(value, out newValue, out bChanged, out errorMessage))
                {
                    return false;
                }
                
                if (value is BACnetDailySchedule1300[])
                {
                    BACnetDailySchedule1300[] oldValue = value as BACnetDailySchedule1300[];
                    // The result always has seven slots. With fewer old entries, the trailing
                    // slots stay null. An eighth old entry throws IndexOutOfRangeException, which
                    // ConvertObjects catches and reports as a failure.
                    BACnetDailySchedule[] newDailyScheduleArray = new BACnetDailySchedule[7];

                    for (int i = 0; i < oldValue.Length; i++)
                    {
                        // The day comes from the position: index 0 becomes enum value 1, index 6
                        // becomes enum value 7. The schedule items are passed over as stored.
                        newDailyScheduleArray[i] = new BACnetDailySchedule((BACstac_Day_Of_Week)(i + 1), oldValue[i].ScheduleItems);
                    }

                    newValue = newDailyScheduleArray;
                    bChanged = true;
                }
                
                return true;
            }
        }
        #endregion // Special DeserializationBinderTC classes

    }
}
