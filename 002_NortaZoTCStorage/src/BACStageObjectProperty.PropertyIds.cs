/*
 * Converts a property's text name into an identifier and, in the same pass, turns the object's
 * value text m_Value into a typed value. One long chain of case-sensitive equality tests picks a
 * branch. Each branch fills m_TORDAVEXPropertyId, m_DataType and m_PropertyValue, and some also
 * set m_PropertyWriteMode to READ_WRITE. The method returns a BACstac_Property_ID, which the
 * RawLine setter in the other part of the class stores in m_PropertyId after calling getValue.
 * Branches that store a TORDAVEX-prefixed member as the id leave the return value at its
 * PID_ACCEPTED_MODES default, except RelinquishDefault.
 */
using System;
using NortaZo.TC.Globals;
using NortaZo.TC.CodeCompiler;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageObjectProperty : System.IComparable
    {
        /// <summary>
        /// Returns the BACstac_Property_ID for propertyId and, as a side effect, rewrites the id,
        /// data type and value fields (and sometimes the write mode) from m_Value. Matching uses
        /// ==, which is ordinal and case-sensitive, so "activetext" matches nothing and "ActiveText
        /// " with a trailing space matches nothing either. A null propertyId fails every equality
        /// test and falls through to the IsTabelXValue, IsTabelYValue and IsControlBasicCode calls.
        /// If no branch matches, no field changes and PID_ACCEPTED_MODES is returned. Fields that a
        /// branch does not assign keep their earlier contents, so the object's final state depends
        /// on earlier calls as well as on this one.
        /// </summary>
        public BACstac_Property_ID getPropertyIdFromString(string propertyId)
        {
            // PID_ACCEPTED_MODES is the fallback result. It comes back for unmatched names, for
            // the empty branches (AutoRun, DataType, ObjectVersion, State), for branches whose
            // parse fails before the id is assigned, and for every branch that stores only a local
            // TORDAVEX id. A returned PID_ACCEPTED_MODES on its own therefore does not show which
            // of these cases happened.
            BACstac_Property_ID val_property_id = BACstac_Property_ID.PID_ACCEPTED_MODES;

            // The outer try covers the whole chain. An exception from a converter or helper in a
            // branch without its own try lands in the final catch and is logged. The method then
            // still returns val_property_id as it stood at the throw. Assignments already made in
            // that branch keep their new values. For example, if ConvertUint throws in
            // APDUTimeout, the id and data type are already updated, m_PropertyValue keeps its old
            // value, and PID_APDU_TIMEOUT is returned.
            try
            {

                // Branches are tried top to bottom and the first equal name wins, so no later
                // branch is examined. Exact matching also keeps "ActiveText" apart from the
                // numbered "ActiveText1" to "ActiveText8" handled near the end of the chain.
                if (propertyId == "ActiveText")
                {
                    // Plain text property: the raw m_Value is stored untrimmed as a
                    // BACNET_CHARACTER_STRING. The same BACstac id is both returned and placed,
                    // boxed, in m_TORDAVEXPropertyId. Value ordering puts ActiveText at 10 and the
                    // general table puts it at 26.
                    val_property_id = BACstac_Property_ID.PID_ACTIVE_TEXT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "AutoCalculateDst")
                {
                    // The conversion runs before any field is written. If ConvertBoolean2 throws,
                    // the empty catch leaves m_TORDAVEXPropertyId, m_DataType and m_PropertyValue
                    // exactly as they were, and nothing is logged. No line here assigns
                    // val_property_id, so AutoCalculateDst returns PID_ACCEPTED_MODES whether or
                    // not the value converts.
                    try
                    {
                        bool autoCal_vall = ConvertBoolean2(m_Value);
                        // The id is a TORDAVEXPropertyIdentifier member rather than a
                        // BACstac_Property_ID. m_TORDAVEXPropertyId can hold either family because
                        // it is declared as object, so code reading it has to check the runtime
                        // type.
                        m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_AUTO_CALCULATE_DST;
                        m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                        m_PropertyValue = autoCal_vall;
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "EnableDst")
                {
                    // Same shape as AutoCalculateDst: convert first, then write the three fields,
                    // with an empty catch so an unconvertible value changes nothing. The result is
                    // PID_ACCEPTED_MODES whether or not the value converts. getSequenceNumber
                    // orders EnableDst at 65, right after AutoCalculateDst at 64.
                    try
                    {
                        bool enable_vall = ConvertBoolean2(m_Value);
                        m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_ENABLE_DST;
                        m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                        m_PropertyValue = enable_vall;
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "RunOnColdStart")
                {
                    // Unlike the two DST flags above, this value goes through ConvertBoolean
                    // rather than ConvertBoolean2, so the accepted spellings follow that helper.
                    // The conversion still comes first, so a throw is swallowed before any field
                    // changes. getSequenceNumber places RunOnColdStart at 74.
                    try
                    {
                        bool _RunOnColdStart_val = ConvertBoolean(m_Value);
                        m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_RUN_ON_COLD_START;
                        m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                        m_PropertyValue = _RunOnColdStart_val;
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "AckRequired")
                {
                    // The bit string comes from getAckRequired applied to the raw text. If that
                    // helper throws, the id and data type set just above stay in place and
                    // m_PropertyValue keeps its old value. The outer catch then logs the exception
                    // and the method returns PID_ACK_REQUIRED, because val_property_id was already
                    // assigned.
                    val_property_id = BACstac_Property_ID.PID_ACK_REQUIRED;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BIT_STRING;
                    m_PropertyValue = getAckRequired(m_Value);
                }
                else if (propertyId == "AlarmValue")
                {
                    // Typed BACNET_UNSIGNED_INTEGER, with the stored value produced by
                    // getAlarmValue rather than ConvertUint. FeedbackValue further down uses the
                    // same helper, so both names accept the same text form. Both the value and
                    // general tables order AlarmValue at 35.
                    val_property_id = BACstac_Property_ID.PID_ALARM_VALUE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = getAlarmValue(m_Value);
                }
                else if (propertyId == "APDUTimeout")
                {
                    // Numeric branch: ConvertUint's result is stored with no range check. Baud,
                    // BackupFailureTimeout and MaxSegment instead compare their result with
                    // INVALIDUINT before storing it. getSequenceNumber puts APDUTimeout at 10,
                    // before NumberOfAPDURetries at 11.
                    val_property_id = BACstac_Property_ID.PID_APDU_TIMEOUT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "AppSoftwareVersion")
                {
                    // Stored as raw text. getSequenceNumber gives this name 53, the same number as
                    // MaxAPDULength. Because Equals and CompareTo use only that number, the two
                    // properties compare equal and their order after sorting is not fixed.
                    val_property_id = BACstac_Property_ID.PID_APPLICATION_SOFTWARE_VERSION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;

                }

                else if (propertyId == "DescriptionOfHalt")
                {
                    // Besides the text value, this branch marks the property READ_WRITE. Branches
                    // that never touch m_PropertyWriteMode leave whatever mode the object already
                    // had, so the mode a caller sees can come from an earlier call.
                    // getSequenceNumber orders DescriptionOfHalt at 75.
                    val_property_id = BACstac_Property_ID.PID_DESCRIPTION_OF_HALT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_PropertyValue = m_Value;

                }

                else if (propertyId == "AutoRun")
                {
                }
                else if (propertyId == "Baud")
                {
                    // The AutoRun branch just above is empty: that name changes no field and
                    // returns PID_ACCEPTED_MODES, although getSequenceNumber still orders it at
                    // 45. For Baud, only a converted value below INVALIDUINT is stored. A result
                    // equal to or above INVALIDUINT leaves every field untouched. val_property_id
                    // is never set here, so Baud returns the default in both cases.
                    uint _baud_val = ConvertUint(m_Value);
                    if (_baud_val < INVALIDUINT)
                    {
                        // The id is the local TORDAVEXPropertyIdentifier.PID_BAUD, and the stored
                        // value is the uint that passed the guard, boxed as uint.
                        m_TORDAVEXPropertyId =TORDAVEXPropertyIdentifier.PID_BAUD;
                        m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                        m_PropertyValue = _baud_val;
                    }

                }
                else if (propertyId == "BackupFailureTimeout")
                {
                    // The return id is assigned only inside the guard. A converted result of
                    // INVALIDUINT or more returns PID_ACCEPTED_MODES and leaves the fields alone,
                    // while an accepted value returns PID_BACKUP_FAILURE_TIMEOUT with the uint
                    // stored. getSequenceNumber orders this name at 63.
                    uint backupVal = ConvertUint(m_Value);
                    if (backupVal < INVALIDUINT)
                    {
                        val_property_id = BACstac_Property_ID.PID_BACKUP_FAILURE_TIMEOUT;
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                        m_PropertyValue = backupVal;
                    }

                }
                else if (propertyId == "Bias")
                {
                    // Stored as a signed integer from ConvertInt with no range check. Loop
                    // ordering puts Bias at 35, between DerivativeConstantUnits at 34 and
                    // MaximumOutput at 36.
                    val_property_id = BACstac_Property_ID.PID_BIAS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ControlledVariableReference")
                {
                    // The id is fixed before the emptiness test, so even an empty value returns
                    // PID_CONTROLLED_VARIABLE_REFERENCE. A null m_Value would throw on Trim after
                    // these two assignments. The outer catch then logs it, and the old data type
                    // and value remain.
                    val_property_id = BACstac_Property_ID.PID_CONTROLLED_VARIABLE_REFERENCE;
                    m_TORDAVEXPropertyId = val_property_id;
                    // Whitespace counts as empty: "   " trims to length 0 and takes the
                    // BACNET_NULL path, while any visible character sends the text to
                    // getObjectPropRef. Trim is used only for the test; the untrimmed text is what
                    // getObjectPropRef receives.
                    if (m_Value.Trim().Length > 0)
                    {
                        m_DataType = BACstac_Data_Type.BACNET_OBJECT_PROPERTY_REFERENCE;
                        // getObjectPropRef receives the text and PID_PRESENT_VALUE as its second
                        // argument. The resulting reference object is stored and typed
                        // BACNET_OBJECT_PROPERTY_REFERENCE.
                        m_PropertyValue = this.getObjectPropRef(m_Value, BACstac_Property_ID.PID_PRESENT_VALUE);
                    }
                    else
                    {
                        m_DataType = BACstac_Data_Type.BACNET_NULL;
                        // For an empty reference, the value is a one-element uint array, whose
                        // single element is 0 by default, paired with BACNET_NULL. Code that reads
                        // m_PropertyValue must therefore handle a uint[] as well as a reference
                        // object for this property.
                        m_PropertyValue = new uint[1];
                    }
                }
                else if (propertyId == "ControlledVariableUnits")
                {
                    // The units text is resolved by getEngineering_Units and stored as
                    // BACNET_UNSIGNED_INTEGER. The Units branch further down uses the same helper
                    // but types its result BACNET_ENUMERATED. Loop ordering puts this at 17, after
                    // ControlledVariableReference at 16.
                    val_property_id = BACstac_Property_ID.PID_CONTROLLED_VARIABLE_UNITS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = this.getEngineering_Units(m_Value);
                }
                else if (propertyId == "COVIncrement")
                {
                    // Only the return value is set. m_TORDAVEXPropertyId, m_DataType and
                    // m_PropertyValue keep whatever they held from an earlier call. PresentValue
                    // and Resolution further down behave the same way.
                    val_property_id = BACstac_Property_ID.PID_COV_INCREMENT;
                }
                else if (propertyId == "DatabaseRevision")
                {
                    // Unsigned integer via ConvertUint with no range check. getSequenceNumber
                    // orders it at 12, between NumberOfAPDURetries at 11 and MaxMaster at 13.
                    val_property_id = BACstac_Property_ID.PID_DATABASE_REVISION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "EventState")
                {
                    // Here the id, data type and write mode are all written before the conversion.
                    // If ConvertUint throws, the empty catch leaves those three updated while
                    // m_PropertyValue keeps its earlier value, and the method returns
                    // PID_EVENT_STATE without logging.
                    try
                    {
                        val_property_id = BACstac_Property_ID.PID_EVENT_STATE;
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_ENUMERATED;
                        m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                        // The uint is cast to int and then to BACstac_Event_State. C# enum casts
                        // accept any int, so a number with no matching member is stored as-is.
                        // Outside a checked context, a value above int.MaxValue wraps to a
                        // negative int first; for example 4294967295 becomes -1.
                        BACstac_Event_State _event_State_val = (BACstac_Event_State)(int)ConvertUint(m_Value);
                        m_PropertyValue = _event_State_val;

                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "DataType")
                {
                }
                else if (propertyId == "DeadBand")
                {
                    // The DataType branch just above is empty and returns PID_ACCEPTED_MODES
                    // without touching any field. DeadBand is stored as a signed integer from
                    // ConvertInt. Both the value and general tables order it at 31.
                    val_property_id = BACstac_Property_ID.PID_DEADBAND;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "RecordCount")
                {
                    // RecordCount, LastNotifyRecord, RecordSinceNotification and TotalRecordCount
                    // share one pattern: a signed integer from ConvertInt and READ_WRITE mode. The
                    // write mode is set before the conversion, so if ConvertInt throws, the mode
                    // is still changed and the outer catch logs the exception.
                    val_property_id = BACstac_Property_ID.PID_RECORD_COUNT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "LastNotifyRecord")
                {
                    // getSequenceNumber orders LastNotifyRecord at 81, after
                    // RecordSinceNotification at 80 and before BufferSize at 82.
                    val_property_id = BACstac_Property_ID.PID_LAST_NOTIFY_RECORD;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "RecordSinceNotification")
                {
                    // The name is RecordSinceNotification with "Record" in the singular, and only
                    // that exact spelling matches. It maps to PID_RECORDS_SINCE_NOTIFICATION with
                    // READ_WRITE mode.
                    val_property_id = BACstac_Property_ID.PID_RECORDS_SINCE_NOTIFICATION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "TotalRecordCount")
                {
                    // In this branch the write mode is assigned before the data type, but all four
                    // assignments still come before the conversion. getSequenceNumber gives
                    // TotalRecordCount 79; no name in that table has 78.
                    val_property_id = BACstac_Property_ID.PID_TOTAL_RECORD_COUNT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DaylightSavingStatus")
                {
                    // Boolean via ConvertBoolean2 with READ_WRITE mode. The id, mode and type are
                    // written before the conversion, so an exception leaves them set, logs through
                    // the outer catch, and returns PID_DAYLIGHT_SAVINGS_STATUS. getSequenceNumber
                    // orders this at 60.
                    val_property_id = BACstac_Property_ID.PID_DAYLIGHT_SAVINGS_STATUS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean2(m_Value);
                }
                else if (propertyId == "DstStart")
                {
                    // BACDateTime.Parse runs first, so an unparsable value leaves every field,
                    // including the write mode, unchanged, and nothing is logged. The branch never
                    // sets val_property_id, so DstStart returns PID_ACCEPTED_MODES even when the
                    // parse succeeds.
                    try
                    {
                        BACDateTime dstStart_val = BACDateTime.Parse(m_Value);
                        m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_DST_START;
                        m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                        m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                        // The parsed BACDateTime is stored as the value. Its type BACNET_DATE_TIME
                        // and the READ_WRITE mode are set only once parsing has succeeded.
                        m_PropertyValue = dstStart_val;
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "DstEnd")
                {
                    try
                    {
                        // Mirrors DstStart with PID_DST_END: parse first, then id, READ_WRITE,
                        // BACNET_DATE_TIME and the parsed value. A failure is swallowed with no
                        // field change, and the return is always PID_ACCEPTED_MODES.
                        // getSequenceNumber gives 67, after DstStart at 66.
                        BACDateTime dstEnd_val = BACDateTime.Parse(m_Value);
                        m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_DST_END;
                        m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                        m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                        m_PropertyValue = dstEnd_val;
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "TimeSyncInterval")
                {
                    // Stored as a signed integer under PID_TIME_SYNCHRONIZATION_INTERVAL with no
                    // range check. getSequenceNumber gives it 68.
                    val_property_id = BACstac_Property_ID.PID_TIME_SYNCHRONIZATION_INTERVAL;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "IntervalOffset")
                {
                    // getSequenceNumber gives IntervalOffset 69, the same number as AlignInterval.
                    // The two compare equal, so CompareTo does not fix their relative order after
                    // sorting.
                    val_property_id = BACstac_Property_ID.PID_INTERVAL_OFFSET;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "AlignInterval")
                {
                    // The name AlignInterval, singular, maps to PID_ALIGN_INTERVALS and is read
                    // with ConvertBoolean2, the same helper as DaylightSavingStatus.
                    val_property_id = BACstac_Property_ID.PID_ALIGN_INTERVALS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean2(m_Value);
                }
                else if (propertyId == "UTCOffset")
                {
                    // Signed integer via ConvertInt, so a negative offset can be held, provided
                    // ConvertInt accepts the text. getSequenceNumber orders UTCOffset at 59, after
                    // LocalTime at 58.
                    val_property_id = BACstac_Property_ID.PID_UTC_OFFSET;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DerivativeConstant")
                {
                    // The three loop constants, Proportional, Integral and Derivative, are all
                    // stored as signed integers from ConvertInt. Each matching Units name goes
                    // through getEngineering_Units. Loop ordering gives DerivativeConstant 33.
                    val_property_id = BACstac_Property_ID.PID_DERIVATIVE_CONSTANT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DerivativeConstantUnits")
                {
                    // Units for the derivative term, ordered 34 in the loop table, right after
                    // DerivativeConstant.
                    val_property_id = BACstac_Property_ID.PID_DERIVATIVE_CONSTANT_UNITS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = this.getEngineering_Units(m_Value);
                }
                else if (propertyId == "Description")
                {
                    // Stored as untrimmed text. Description appears in all four ordering tables,
                    // at 6 each time.
                    val_property_id = BACstac_Property_ID.PID_DESCRIPTION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "DeviceInstance")
                {
                    // DeviceInstance is reported as PID_OBJECT_IDENTIFIER rather than a property
                    // of its own. The stored value is a BACObjectIdentifier whose type is always
                    // OT_DEVICE and whose instance number is the converted m_Value. It is first in
                    // getSequenceNumber, at 1.
                    val_property_id = BACstac_Property_ID.PID_OBJECT_IDENTIFIER;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_OBJECT_IDENTIFIER;
                    BACObjectIdentifier deviceInst_val = new BACObjectIdentifier();
                    deviceInst_val.ObjectType = BACstac_Object_Type.OT_DEVICE;
                    // No range check is made on the instance number here; whatever ConvertUint
                    // returns goes straight into ObjectInstance.
                    deviceInst_val.ObjectInstance = ConvertUint(m_Value);
                    m_PropertyValue = deviceInst_val;
                }
                else if (propertyId == "DeviceMode")
                {
                    // Local KPID_DEVICE_MODE id with a ConvertBoolean value. No BACstac id is
                    // assigned, so the return is PID_ACCEPTED_MODES. getSequenceNumber orders
                    // DeviceMode at 15.
                    m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.KPID_DEVICE_MODE;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "DeviceType")
                {
                    // Typed as a character string, but the stored object is whatever getDeviceType
                    // returns for the text, not m_Value itself.
                    val_property_id = BACstac_Property_ID.PID_DEVICE_TYPE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = getDeviceType(m_Value);
                }
                else if (propertyId == "EndDate")
                {
                    // The same TORDAVEXLocalDateTime member is written both as the id and as
                    // m_DataType, which accepts it because m_DataType is an object. The value
                    // stays raw text. EndTime, StartDate and StartTime follow the same rule, and
                    // all four return PID_ACCEPTED_MODES.
                    m_TORDAVEXPropertyId = TORDAVEXLocalDateTime.EndDate;
                    m_DataType = TORDAVEXLocalDateTime.EndDate;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "EndTime")
                {
                    // Trend ordering places the four window names as StartDate 14, StartTime 15,
                    // EndDate 16 and EndTime 17.
                    m_TORDAVEXPropertyId = TORDAVEXLocalDateTime.EndTime;
                    m_DataType = TORDAVEXLocalDateTime.EndTime;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ErrorLimit")
                {
                    // Signed integer via ConvertInt. Loop ordering gives ErrorLimit 40, after
                    // TimeDelay at 39.
                    val_property_id = BACstac_Property_ID.PID_ERROR_LIMIT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "EventEnable")
                {
                    // The bit string comes from getEventEnable. STATUSFLAGS and ACKEDTRANSITIONS
                    // below instead build theirs with getBitStringTypeFromValueString and an enum
                    // type. EventEnable's position differs by table: 41 in the loop table, 12 in
                    // trend, 20 in value and 21 in the general table.
                    val_property_id = BACstac_Property_ID.PID_EVENT_ENABLE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BIT_STRING;
                    m_PropertyValue = getEventEnable(m_Value);
                }
                else if (propertyId == "STATUSFLAGS")
                {
                    // The id, data type and READ_WRITE are set before the bit string is built.
                    // getBitStringTypeFromValueString returns null instead of throwing when it
                    // fails, so m_PropertyValue can end up null while the data type still says
                    // BACNET_BIT_STRING. The name must be the exact upper-case STATUSFLAGS.
                    try
                    {
                        val_property_id = BACstac_Property_ID.PID_STATUS_FLAGS;
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_BIT_STRING;
                        m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                        Type bitStringType = typeof(BACnet_Status_Flag_Bits);
                        // Each character of m_Value sets one flag by position. With an enum of
                        // four names, "0101" gives bits [0,1,0,1]. Characters past the fourth are
                        // ignored, and any character other than '1' counts as 0.
                        BACnetBitString status_flags_val = getBitStringTypeFromValueString(m_Value, bitStringType);
                        m_PropertyValue = status_flags_val;

                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "ReasonForHalt")
                {
                    try
                    {
                        // Stored as a raw uint under BACNET_ENUMERATED rather than cast to an enum
                        // type as EventState is. The id, type and mode precede the conversion, so
                        // they stick if ConvertUint throws inside this inner try, which swallows
                        // the exception without logging.
                        val_property_id = BACstac_Property_ID.PID_REASON_FOR_HALT;  
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_ENUMERATED;
                        m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                        m_PropertyValue = ConvertUint(m_Value);
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "ACKEDTRANSITIONS")
                {
                    try
                    {
                        // Same handling as STATUSFLAGS, but the bit count comes from
                        // BACnet_Event_Transition_Bits. Only the exact upper-case name
                        // ACKEDTRANSITIONS matches, and getSequenceNumber orders it at 73.
                        val_property_id = BACstac_Property_ID.PID_ACKED_TRANSITIONS;
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_BIT_STRING;
                        m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                        Type bitStringType = typeof(BACnet_Event_Transition_Bits);
                        BACnetBitString acked_transitions_val = getBitStringTypeFromValueString(m_Value, bitStringType);
                        m_PropertyValue = acked_transitions_val;

                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "FeedbackValue")
                {
                    // Shares getAlarmValue with AlarmValue. In both the value and general tables
                    // it sits at 36, right after AlarmValue at 35.
                    val_property_id = BACstac_Property_ID.PID_FEEDBACK_VALUE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = this.getAlarmValue(m_Value);
                }
                else if (propertyId == "FilterWeight")
                {
                    // Local TORDAVEXPropertyIdentifier.PID_FILTER_WEIGHT id with an unsigned
                    // value. No BACstac id is returned, and getSequenceNumber orders it at 32.
                    m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_FILTER_WEIGHT;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "HighLimit")
                {
                    // High and low limits are typed BACNET_REAL and converted with ConvertDouble.
                    // The value and general tables both put HighLimit at 29 and LowLimit at 30.
                    val_property_id = BACstac_Property_ID.PID_HIGH_LIMIT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_REAL;
                    m_PropertyValue = ConvertDouble(m_Value);
                }
                else if (propertyId == "InactiveText")
                {
                    // Plain text paired with ActiveText. The value table orders InactiveText 9 and
                    // ActiveText 10, and the general table orders them 25 and 26.
                    val_property_id = BACstac_Property_ID.PID_INACTIVE_TEXT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "IntegralConstant")
                {
                    // Signed integer via ConvertInt. Loop ordering gives IntegralConstant 30 and
                    // its units 31.
                    val_property_id = BACstac_Property_ID.PID_INTEGRAL_CONSTANT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "IntegralConstantUnits")
                {
                    val_property_id = BACstac_Property_ID.PID_INTEGRAL_CONSTANT_UNITS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    // Integral units are resolved by getEngineering_Units and typed
                    // BACNET_UNSIGNED_INTEGER, like the other loop units.
                    m_PropertyValue = this.getEngineering_Units(m_Value);
                }
                else if (propertyId == "LimitEnable")
                {
                    // The bit string is built by getLimitEnable from the raw text. Both the value
                    // and general tables order LimitEnable at 33.
                    val_property_id = BACstac_Property_ID.PID_LIMIT_ENABLE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BIT_STRING;
                    m_PropertyValue = this.getLimitEnable(m_Value);
                }
                else if (propertyId == "LastRestoreTime")
                {
                    // _retVal records whether one of the three timestamp forms parsed. An empty or
                    // whitespace-only value skips everything inside the check below, so the branch
                    // sets nothing and returns PID_ACCEPTED_MODES. A null m_Value throws on Trim
                    // and is logged by the outer catch.
                    bool _retVal = false;
                    if (m_Value.Trim().Length > 0)
                    {
                        // The attempts run in a fixed order: sequence number, then date-time, then
                        // time. A text such as "42" parses with UInt16.Parse and becomes a
                        // sequence timestamp, and the later forms are never tried. "70000"
                        // overflows ushort, so its exception is swallowed and BACDateTime.Parse
                        // gets the text next.
                        try
                        {
                            // Only the sequence argument carries the parsed number. The time and
                            // date-time arguments are filled with the current clock reading from
                            // DateTime.Now.
                            BACTimeStamp lastRestoreTimeStampSeq = new BACTimeStamp(BACstac_Time_Stamp_Type.BACNET_TIMESTAMP_SEQUENCE, new BACTime(DateTime.Now), (ushort)UInt16.Parse(m_Value), new BACDateTime(DateTime.Now));
                            m_PropertyValue = lastRestoreTimeStampSeq;
                            _retVal = true;
                        }
                        catch (Exception ex)
                        {

                        }
                        // Reached only when the sequence parse failed. Each later attempt runs
                        // only while _retVal is still false, so the first form that parses is the
                        // one kept.
                        if (!_retVal)
                        {
                            try
                            {
                                // Second attempt: the text becomes the date-time part, with 0 as
                                // the sequence and the current time in the time part.
                                BACTimeStamp lastRestoreTimeStampDateTime = new BACTimeStamp(BACstac_Time_Stamp_Type.BACNET_TIMESTAMP_DATETIME, new BACTime(DateTime.Now), 0, BACDateTime.Parse(m_Value));
                                m_PropertyValue = lastRestoreTimeStampDateTime;
                                _retVal = true;
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        if (!_retVal)
                        {
                            try
                            {
                                // Third attempt: the text is parsed as a time of day, and the
                                // current date-time fills the unused date-time part.
                                BACTimeStamp lastRestoreTimeStampTime = new BACTimeStamp(BACstac_Time_Stamp_Type.BACNET_TIMESTAMP_TIME, BACTime.Parse(m_Value), 0, new BACDateTime(DateTime.Now));
                                m_PropertyValue = lastRestoreTimeStampTime;
                                _retVal = true;
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        // After a successful parse, the property is typed BACNET_TIMESTAMP.
                        // m_PropertyValue already holds the BACTimeStamp set inside the attempt
                        // that succeeded.
                        if (_retVal)
                        {
                            val_property_id = BACstac_Property_ID.PID_LAST_RESTORE_TIME;
                            m_TORDAVEXPropertyId = val_property_id;
                            m_DataType = BACstac_Data_Type.BACNET_TIMESTAMP;
                        }
                        else
                        {
                            //add as string
                            val_property_id = BACstac_Property_ID.PID_LAST_RESTORE_TIME;
                            // If no form parsed, the untrimmed text is stored as a character
                            // string. The return is still PID_LAST_RESTORE_TIME, so callers must
                            // check m_DataType to know which form they got.
                            m_PropertyValue = m_Value;
                            m_TORDAVEXPropertyId = val_property_id;
                            m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;

                        }
                    }
                }
                else if (propertyId == "LimitMonitoringInterval")
                {
                    // Unsigned integer with no range check. getSequenceNumber orders
                    // LimitMonitoringInterval at 41.
                    val_property_id = BACstac_Property_ID.PID_LIMIT_MONITORING_INTERVAL;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "Location")
                {
                    // Raw text. getSequenceNumber orders Location at 9, between Version at 8 and
                    // APDUTimeout at 10.
                    val_property_id = BACstac_Property_ID.PID_LOCATION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "LocalDate")
                {
                    try
                    {
                        // The date is parsed before val_property_id is assigned. On a parse
                        // failure, the empty catch leaves every field unchanged and the method
                        // returns PID_ACCEPTED_MODES rather than PID_LOCAL_DATE.
                        BACDate localDate_val = BACDate.Parse(m_Value);
                        val_property_id = BACstac_Property_ID.PID_LOCAL_DATE;
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_DATE;
                        m_PropertyValue = localDate_val;
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "LocalTime")
                {
                    try
                    {
                        // Same order as LocalDate: BACTime.Parse runs first, and PID_LOCAL_TIME is
                        // returned only if parsing succeeds. Otherwise no field changes and
                        // nothing is logged.
                        BACTime localTime_val = BACTime.Parse(m_Value);
                        val_property_id = BACstac_Property_ID.PID_LOCAL_TIME;
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_TIME;
                        m_PropertyValue = localTime_val;
                    }
                    catch (Exception ex) { }
                }
                else if (propertyId == "LogEnable")
                {
                    // Boolean via ConvertBoolean. Trend ordering puts LogEnable at 10, after
                    // StopWhenFull at 9.
                    val_property_id = BACstac_Property_ID.PID_LOG_ENABLE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "LogObject")
                {
                    // The name LogObject maps to PID_LOG_DEVICE_OBJECT_PROPERTY, typed
                    // BACNET_OBJECT_PROPERTY_REFERENCE. The value comes from getDeviceObjectRef,
                    // with no blank-text test before the call. Trend ordering gives LogObject 8.
                    val_property_id = BACstac_Property_ID.PID_LOG_DEVICE_OBJECT_PROPERTY;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_OBJECT_PROPERTY_REFERENCE;
                    m_PropertyValue = this.getDeviceObjectRef(m_Value);
                }
                else if (propertyId == "LogInterval")
                {
                    // The interval is produced by getLogInterval rather than ConvertUint, so any
                    // unit handling follows that helper. Trend ordering places it at 18.
                    val_property_id = BACstac_Property_ID.PID_LOG_INTERVAL;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = getLogInterval(m_Value);
                }
                else if (propertyId == "LoopAction")
                {
                    // The name LoopAction maps to PID_ACTION, with the stored value produced by
                    // getLoopAction. Loop ordering gives it 20.
                    val_property_id = BACstac_Property_ID.PID_ACTION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = getLoopAction(m_Value);
                }
                else if (propertyId == "LowLimit")
                {
                    // Same handling as HighLimit. getSequenceNumber also lists LowLimitUINT at 43
                    // and HighLimitUINT at 44, but no equality test in this chain names them, so
                    // those names reach only the predicate calls near the end.
                    val_property_id = BACstac_Property_ID.PID_LOW_LIMIT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_REAL;
                    m_PropertyValue = ConvertDouble(m_Value);
                }
                else if (propertyId == "MACAddress")
                {
                    // KPID_MAC_ADDRESS serves as both the id and the data type, and getMacAddress
                    // turns the text into the stored value. getBacStageMacAddress in the other
                    // part of the class prints a byte array back as dotted decimals. No BACstac id
                    // is returned.
                    m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.KPID_MAC_ADDRESS;
                    m_DataType = TORDAVEXPropertyIdentifier.KPID_MAC_ADDRESS;
                    m_PropertyValue = getMacAddress(m_Value);
                }
                else if (propertyId == "ManipulatedVariableReference")
                {
                    // Same split as ControlledVariableReference: whitespace-only text gives
                    // BACNET_NULL with a one-element uint array, otherwise getObjectPropRef with
                    // PID_PRESENT_VALUE. The id is set before Trim, so a null m_Value is logged by
                    // the outer catch with the id already stored.
                    val_property_id = BACstac_Property_ID.PID_MANIPULATED_VARIABLE_REFERENCE;
                    m_TORDAVEXPropertyId = val_property_id;
                    if (m_Value.Trim().Length > 0)
                    {
                        m_DataType = BACstac_Data_Type.BACNET_OBJECT_PROPERTY_REFERENCE;
                        m_PropertyValue = this.getObjectPropRef(m_Value, BACstac_Property_ID.PID_PRESENT_VALUE);
                    }
                    else
                    {
                        m_DataType = BACstac_Data_Type.BACNET_NULL;
                        m_PropertyValue = new uint[1];
                    }
                }
                else if (propertyId == "MaxInfoFrames")
                {
                    // Unsigned, with no range check. getSequenceNumber orders MaxInfoFrames at 14,
                    // just after MaxMaster at 13.
                    val_property_id = BACstac_Property_ID.PID_MAX_INFO_FRAMES;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "MaxAPDULength")
                {
                    // Maps to PID_MAX_APDU_LENGTH_ACCEPTED with no range check on the converted
                    // value. getSequenceNumber gives this name 53, shared with AppSoftwareVersion.
                    val_property_id = BACstac_Property_ID.PID_MAX_APDU_LENGTH_ACCEPTED;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "MaximumOutput")
                {
                    // Signed integer via ConvertInt. Loop ordering gives MaximumOutput 36,
                    // followed by MinimumOutput at 37.
                    val_property_id = BACstac_Property_ID.PID_MAXIMUM_OUTPUT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "MaxMaster")
                {
                    // Unsigned with no range check. getSequenceNumber places MaxMaster at 13.
                    val_property_id = BACstac_Property_ID.PID_MAX_MASTER;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "MaxPresValue")
                {
                    // MaxPresValue and MaxPresValueUINT below produce identical fields and both
                    // return PID_MAX_PRES_VALUE. They differ only in getSequenceNumber: 28 for
                    // MaxPresValue and 42 for MaxPresValueUINT.
                    val_property_id = BACstac_Property_ID.PID_MAX_PRES_VALUE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "MaxPresValueUINT")
                {
                    val_property_id = BACstac_Property_ID.PID_MAX_PRES_VALUE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "BufferSize")
                {
                    // Unsigned buffer size with no range check. It is the last entry in
                    // getSequenceNumber, at 82.
                    val_property_id = BACstac_Property_ID.PID_BUFFER_SIZE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "MaxSegment")
                {
                    // Guarded like Baud: only a converted value below INVALIDUINT is stored, and
                    // only then is PID_MAX_SEGMENTS_ACCEPTED returned. Otherwise the fields stay
                    // as they were and the default id comes back.
                    uint _maxSegment = ConvertUint(m_Value);
                    if (_maxSegment < INVALIDUINT)
                    {
                        val_property_id = BACstac_Property_ID.PID_MAX_SEGMENTS_ACCEPTED;
                        m_TORDAVEXPropertyId = val_property_id;
                        m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                        m_PropertyValue = _maxSegment;
                    }

                }
                else if (propertyId == "MinimumOutput")
                {
                    // Signed integer; the loop-table counterpart of MaximumOutput.
                    val_property_id = BACstac_Property_ID.PID_MINIMUM_OUTPUT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "MinPresValue")
                {
                    // Stored as a signed integer via ConvertInt, while MaxPresValue above uses the
                    // unsigned ConvertUint. getSequenceNumber orders MinPresValue at 27.
                    val_property_id = BACstac_Property_ID.PID_MIN_PRES_VALUE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ModelName")
                {
                    // ModelName and the upper-case MODEL further down both map to PID_MODEL_NAME
                    // with raw text. Only ModelName has a slot in getSequenceNumber, at 51.
                    val_property_id = BACstac_Property_ID.PID_MODEL_NAME;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Multiplier")
                {
                    // Local PID_MULTIPLIER id with an unsigned value. It returns
                    // PID_ACCEPTED_MODES, and getSequenceNumber orders it at 37.
                    m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_MULTIPLIER;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "Name" || propertyId == "ObjectName")
                {
                    // Either spelling maps to PID_OBJECT_NAME with raw text. In getSequenceNumber
                    // both get 7, but the loop and value tables give ObjectName 7 and Name 8, and
                    // the trend table lists only Name.
                    val_property_id = BACstac_Property_ID.PID_OBJECT_NAME;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Network")
                {
                    // The write mode becomes READ_WRITE before anything else, so it sticks even if
                    // ConvertUint throws afterwards. The id is the local KPID_NETWORK_ADDRESS, and
                    // the return is PID_ACCEPTED_MODES.
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.KPID_NETWORK_ADDRESS;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "NotificationThresholdUINT")
                {
                    // Only the UINT-suffixed name is recognised for PID_NOTIFICATION_THRESHOLD.
                    // Trend ordering places it at 19, the last trend entry before STATUSFLAGS at
                    // 71.
                    val_property_id = BACstac_Property_ID.PID_NOTIFICATION_THRESHOLD;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "NotificationClass")
                {
                    // Unsigned. Its position differs by table: 42 in the loop table, 11 in trend,
                    // 19 in value and 20 in the general table.
                    val_property_id = BACstac_Property_ID.PID_NOTIFICATION_CLASS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "NotifyType")
                {
                    // The notify type is produced by getNotificationType from the text and typed
                    // BACNET_UNSIGNED_INTEGER.
                    val_property_id = BACstac_Property_ID.PID_NOTIFY_TYPE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = getNotificationType(m_Value);
                }
                else if (propertyId == "NumberOfAPDURetries")
                {
                    // Unsigned, with no range check. getSequenceNumber places it at 11.
                    val_property_id = BACstac_Property_ID.PID_NUMBER_OF_APDU_RETRIES;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ObjectVersion")
                {
                }
                else if (propertyId == "Offset")
                {
                    // The ObjectVersion branch above is empty, so that name returns
                    // PID_ACCEPTED_MODES and changes nothing. Offset is kept as raw text under the
                    // local PID_OFFSET id, and getSequenceNumber orders it at 38.
                    m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PID_OFFSET;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OutOfService")
                {
                    // Boolean via ConvertBoolean. OutOfService is ordered 9 in the loop table, 16
                    // in value and 17 in the general table.
                    val_property_id = BACstac_Property_ID.PID_OUT_OF_SERVICE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = this.ConvertBoolean(m_Value);
                }
                else if (propertyId == "OutputUnits")
                {
                    // Output units go through getEngineering_Units and are typed
                    // BACNET_UNSIGNED_INTEGER. Loop ordering gives 10.
                    val_property_id = BACstac_Property_ID.PID_OUTPUT_UNITS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = this.getEngineering_Units(m_Value);
                }
                else if (propertyId == "Polarity")
                {
                    // getPolarity converts the text. Both the value and general tables order
                    // Polarity at 34.
                    val_property_id = BACstac_Property_ID.PID_POLARITY;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = this.getPolarity(m_Value);
                }
                else if (propertyId == "PresentValue")
                {
                    // Only the return value is set; the id, data type and value fields keep what
                    // they held before this call.
                    val_property_id = BACstac_Property_ID.PID_PRESENT_VALUE;
                }
                else if (propertyId == "PriorityForWriting")
                {
                    // Unsigned with no range check here. Loop ordering gives PriorityForWriting
                    // 38.
                    val_property_id = BACstac_Property_ID.PID_PRIORITY_FOR_WRITING;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ProgramChange")
                {
                    // The value comes from getProgChange and is typed BACNET_UNSIGNED_INTEGER.
                    // getSequenceNumber orders ProgramChange at 46.
                    val_property_id = BACstac_Property_ID.PID_PROGRAM_CHANGE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = this.getProgChange(m_Value);
                }
                else if (propertyId == "ProgramState")
                {
                    // Enumerated value from getProgState, with READ_WRITE mode set before the
                    // helper runs. getSequenceNumber gives 47.
                    val_property_id = BACstac_Property_ID.PID_PROGRAM_STATE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_ENUMERATED;
                    m_PropertyWriteMode = PropertyWriteMode.READ_WRITE;
                    m_PropertyValue = this.getProgState(m_Value);
                }
                else if (propertyId == "ProtSERVICESSupported")
                {
                    // The bit array has one slot per name in BACnet_Services_Bits and starts with
                    // every slot at 0. The loop below sets slot i to 1 where character i of
                    // m_Value is '1'.
                    val_property_id = BACstac_Property_ID.PID_PROTOCOL_SERVICES_SUPPORTED;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BIT_STRING;
                    Type enumType = typeof(BACnet_Services_Bits);
                    String[] names = Enum.GetNames(enumType);
                    byte[] val_boolean_string = new byte[names.Length];
                    for (int i = 0; i < val_boolean_string.Length; i++)
                    {
                        val_boolean_string[i] = 0;
                    }

                    // Worked example with a five-name enum: "1101" yields [1,1,0,1,0], with the
                    // missing fifth slot left at 0, and "1111111" yields [1,1,1,1,1] because
                    // positions past the array are skipped. A null m_Value throws here and the
                    // outer catch logs it after the id and type have been set.
                    for (int i = 0; i < m_Value.Length; i++)
                    {
                        if (i < val_boolean_string.Length)
                        {
                            if (m_Value[i] == '1')
                            {
                                val_boolean_string[i] = 1;
                            }
                        }
                    }
                    // The bytes are handed to the BACnetServices constructor without the enum
                    // type, and that object becomes the stored value. getSequenceNumber orders
                    // this name at 70.
                    BACnetServices prot_services_supported_val = new BACnetServices(val_boolean_string);
                    m_PropertyValue = prot_services_supported_val;
                }
                else if (propertyId == "ProtObjTypesSupported")
                {
                    // The same character-to-bit loop as the services branch, but over the names of
                    // BACnet_Object_Type_Bits. getSequenceNumber gives 55.
                    val_property_id = BACstac_Property_ID.PID_PROTOCOL_OBJECT_TYPES_SUPPORTED;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BIT_STRING;
                    Type enumType = typeof(BACnet_Object_Type_Bits);
                    String[] names = Enum.GetNames(enumType);
                    byte[] val_boolean_string = new byte[names.Length];
                    for (int i = 0; i < val_boolean_string.Length; i++)
                    {
                        val_boolean_string[i] = 0;
                    }

                    for (int i = 0; i < m_Value.Length; i++)
                    {
                        if (i < val_boolean_string.Length)
                        {
                            if (m_Value[i] == '1')
                            {
                                val_boolean_string[i] = 1;
                            }
                        }
                    }
                    // Here the enum type is passed to BACnetBitString along with the bits.
                    // getBitStringTypeFromValueString passes only the bits.
                    BACnetBitString prot_obj_types_supported_val = new BACnetBitString(val_boolean_string, enumType);
                    m_PropertyValue = prot_obj_types_supported_val;
                }
                else if (propertyId == "ProportionalConstant")
                {
                    // Signed integer via ConvertInt. Loop ordering puts ProportionalConstant at 21
                    // and its units at 29.
                    val_property_id = BACstac_Property_ID.PID_PROPORTIONAL_CONSTANT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ProportionalConstantUnits")
                {
                    // Proportional units use getEngineering_Units, typed BACNET_UNSIGNED_INTEGER.
                    val_property_id = BACstac_Property_ID.PID_PROPORTIONAL_CONSTANT_UNITS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = this.getEngineering_Units(m_Value);
                }
                else if (propertyId == "ProtVersion")
                {
                    // Unsigned protocol version. getSequenceNumber orders it at 48.
                    val_property_id = BACstac_Property_ID.PID_PROTOCOL_VERSION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ProtReversion")
                {
                    // The name is spelled ProtReversion and maps to PID_PROTOCOL_REVISION; only
                    // that exact spelling matches. getSequenceNumber orders it at 49.
                    val_property_id = BACstac_Property_ID.PID_PROTOCOL_REVISION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "RelinquishDefault")
                {
                    // The returned id is PID_RELINQUISH_DEFAULT, but m_TORDAVEXPropertyId receives
                    // TORDAVEXLocalProperty.RelinquishDefault. The value is stored as raw text
                    // under a signed-integer type. It is the only branch whose returned id and
                    // stored id come from different families.
                    val_property_id = BACstac_Property_ID.PID_RELINQUISH_DEFAULT;
                    m_TORDAVEXPropertyId = TORDAVEXLocalProperty.RelinquishDefault;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Resolution")
                {
                    // Sets only the return value, like COVIncrement and PresentValue; every field
                    // stays as it was.
                    val_property_id = BACstac_Property_ID.PID_RESOLUTION;
                }
                else if (propertyId == "Scale")
                {
                    // Scale is typed BACNET_REAL and converted with ConvertDouble.
                    // getSequenceNumber gives 40.
                    val_property_id = BACstac_Property_ID.PID_SCALE;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_REAL;
                    m_PropertyValue = ConvertDouble(m_Value);
                }
                else if (propertyId == "SegmentationSupported")
                {
                    // Enumerated type holding a raw uint, with no range check. getSequenceNumber
                    // orders it at 54.
                    val_property_id = BACstac_Property_ID.PID_SEGMENTATION_SUPPORTED;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_ENUMERATED;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "SetpointReference")
                {
                    // Same blank-text split as the other reference properties: blank text gives
                    // BACNET_NULL and a one-element uint array. Otherwise the getObjectPropRef
                    // result with PID_PRESENT_VALUE is stored under BACNET_OPTIONAL_REAL. Loop
                    // ordering gives 18.
                    val_property_id = BACstac_Property_ID.PID_SETPOINT_REFERENCE;
                    m_TORDAVEXPropertyId = val_property_id;
                    if (m_Value.Trim().Length > 0)
                    {
                        m_DataType = BACstac_Data_Type.BACNET_OPTIONAL_REAL;
                        m_PropertyValue = this.getObjectPropRef(m_Value, BACstac_Property_ID.PID_PRESENT_VALUE);
                    }
                    else
                    {
                        m_DataType = BACstac_Data_Type.BACNET_NULL;
                        m_PropertyValue = new uint[1];
                    }
                }
                else if (propertyId == "SetpointValue")
                {
                    // The name SetpointValue maps to PID_SETPOINT as a signed integer. Loop
                    // ordering places it at 19, after SetpointReference.
                    val_property_id = BACstac_Property_ID.PID_SETPOINT;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "StartDate")
                {
                    // Same id and data-type pairing as EndDate, with the raw text kept as the
                    // value.
                    m_TORDAVEXPropertyId = TORDAVEXLocalDateTime.StartDate;
                    m_DataType = TORDAVEXLocalDateTime.StartDate;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "StartTime")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalDateTime.StartTime;
                    m_DataType = TORDAVEXLocalDateTime.StartTime;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "State")
                {
                }
                else if (propertyId == "StopWhenFull")
                {
                    // The State branch just above is empty, yet getSequenceNumber still gives
                    // State 23. StopWhenFull is a ConvertBoolean flag under PID_STOP_WHEN_FULL,
                    // and trend ordering places it at 9.
                    val_property_id = BACstac_Property_ID.PID_STOP_WHEN_FULL;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "TableIndex")
                {
                    // Local KPID_TABLE_INDEX with raw text. getSequenceNumber orders it at 39.
                    m_TORDAVEXPropertyId = TORDAVEXPropertyIdentifier.KPID_TABLE_INDEX;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "TimeDelay")
                {
                    // Unsigned delay with no range check. TimeDelay is ordered 39 in the loop
                    // table, 18 in value and 19 in the general table.
                    val_property_id = BACstac_Property_ID.PID_TIME_DELAY;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ToOffNormalPriority")
                {
                    // The two priority names map to members of TORDAVEXLocalPriorityState, each
                    // holding an unsigned value. Neither sets a BACstac id, so both return
                    // PID_ACCEPTED_MODES.
                    m_TORDAVEXPropertyId = TORDAVEXLocalPriorityState.ToOffNormalPriority;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ToNormalPriority")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalPriorityState.ToNormalPriority;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "Units")
                {
                    // Units goes through getEngineering_Units like the other unit names but is
                    // typed BACNET_ENUMERATED. The value table orders it at 11 and the general
                    // table at 24.
                    val_property_id = BACstac_Property_ID.PID_UNITS;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_ENUMERATED;
                    m_PropertyValue = this.getEngineering_Units(m_Value);
                }
                else if (propertyId == "Version")
                {
                    // Version maps to PID_FIRMWARE_REVISION with raw text. AppSoftwareVersion is
                    // the name that maps to PID_APPLICATION_SOFTWARE_VERSION. getSequenceNumber
                    // orders Version at 8.
                    val_property_id = BACstac_Property_ID.PID_FIRMWARE_REVISION;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ValidDays1")
                {
                    // From here, names ending in 1 to 4 fill four parallel
                    // notification-destination entries. Each suffix maps to its own
                    // TORDAVEXLocalNotificationDestination member, so the entry number is carried
                    // by the id, not by the value. ValidDays is unsigned via ConvertUint, and none
                    // of these names return a BACstac id.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ValidDays1;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ValidDays2")
                {
                    // Second entry's ValidDays, converted the same way. A text that ConvertUint
                    // rejects is handled as the helper decides, with the id and type already set.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ValidDays2;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ValidDays3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ValidDays3;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ValidDays4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ValidDays4;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "Transitions1")
                {
                    // Transitions values are kept as raw text, not converted to bit strings as
                    // ACKEDTRANSITIONS is.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.Transitions1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Transitions2")
                {
                    // Entry 2 of the transitions text, kept as written.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.Transitions2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Transitions3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.Transitions3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Transitions4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.Transitions4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "FromTimeHr1")
                {
                    // FromTimeHr, ToTimeHr, FromTimeMin and ToTimeMin each have four numbered
                    // variants. Every one is a signed integer from ConvertInt with no range check
                    // here.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeHr1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "FromTimeHr2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeHr2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "FromTimeHr3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeHr3;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "FromTimeHr4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeHr4;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeHr1")
                {
                    // The ToTimeHr variants follow the same signed-integer rule as FromTimeHr, one
                    // per entry.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeHr1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeHr2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeHr2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeHr3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeHr3;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeHr4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeHr4;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "FromTimeMin1")
                {
                    // The minute-named variants use the same conversion and type as the hour-named
                    // ones, again one id per entry.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeMin1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "FromTimeMin2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeMin2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "FromTimeMin3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeMin3;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "FromTimeMin4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.FromTimeMin4;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeMin1")
                {
                    // ToTimeMin1 to ToTimeMin4 finish the time fields of the four entries.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeMin1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeMin2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeMin2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeMin3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeMin3;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ToTimeMin4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ToTimeMin4;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "ProcessIdentifier1")
                {
                    // Process identifiers are unsigned values from ConvertUint, one per entry.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ProcessIdentifier1;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ProcessIdentifier2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ProcessIdentifier2;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ProcessIdentifier3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ProcessIdentifier3;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "ProcessIdentifier4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.ProcessIdentifier4;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "NetworkNumber1")
                {
                    // NetworkNumber values come from ConvertUShort while the data type still says
                    // BACNET_UNSIGNED_INTEGER. The boxed value therefore has whatever type
                    // ConvertUShort returns, which can differ from the uint stored by the other
                    // unsigned branches.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.NetworkNumber1;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUShort(m_Value);
                }
                else if (propertyId == "NetworkNumber2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.NetworkNumber2;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUShort(m_Value);
                }
                else if (propertyId == "NetworkNumber3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.NetworkNumber3;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUShort(m_Value);
                }
                else if (propertyId == "NetworkNumber4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.NetworkNumber4;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUShort(m_Value);
                }
                else if (propertyId == "IssueConfirmedNotifications1")
                {
                    // IssueConfirmedNotifications is a ConvertBoolean flag for each of the four
                    // entries.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications1;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "IssueConfirmedNotifications2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications2;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "IssueConfirmedNotifications3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications3;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "IssueConfirmedNotifications4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications4;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "DeviceInstance1")
                {
                    // Unlike DeviceInstance, these numbered variants store a plain unsigned
                    // number, not a BACObjectIdentifier, and return PID_ACCEPTED_MODES.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.DeviceInstance1;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "DeviceInstance2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.DeviceInstance2;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "DeviceInstance3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.DeviceInstance3;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "DeviceInstance4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalNotificationDestination.DeviceInstance4;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "DateList1Date")
                {
                    // Calendar names: four numbered date lists, each with Date, StartDate,
                    // EndDate, Week, Day, Month and CalendarChoice names mapped to
                    // TORDAVEXLocalCalendarChoice members. The three date names go through
                    // ConvertDateTime and are typed BACNET_DATE.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList1Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList2Date")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList2Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList3Date")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList3Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList4Date")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList4Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList1StartDate")
                {
                    // Start of the date range for list 1, converted and typed like the single date
                    // above.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList1StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList2StartDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList2StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList3StartDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList3StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList4StartDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList4StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList1EndDate")
                {
                    // End of the date range for list 1, using the same ConvertDateTime and
                    // BACNET_DATE pairing.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList1EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList2EndDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList2EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList3EndDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList3EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList4EndDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList4EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "DateList1Week")
                {
                    // The Week, Day and Month parts of each list are signed integers from
                    // ConvertInt, with no range check here.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList1Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList2Week")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList2Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList3Week")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList3Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList4Week")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList4Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList1Day")
                {
                    // Day parts of lists 1 to 4, each a signed integer.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList1Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList2Day")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList2Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList3Day")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList3Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList4Day")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList4Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList1Month")
                {
                    // Month parts of lists 1 to 4, each a signed integer.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList1Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList2Month")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList2Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList3Month")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList3Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList4Month")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList4Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "DateList1CalendarChoice")
                {
                    // CalendarChoice is also kept as a signed integer; this chain does not check
                    // it against a set of choices.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList1CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList2CalendarChoice")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList2CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList3CalendarChoice")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList3CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "DateList4CalendarChoice")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.DateList4CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1Month1")
                {
                    // The Any names combine an entry number 1 to 4 with a field (Month, OddMonth,
                    // EvenMonth, Day, LastDoM, Year) and a trailing 1 or 2. That gives 24 names
                    // per trailing digit, all signed integers under their own
                    // TORDAVEXLocalCalendarChoice member.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2Month1")
                {
                    // Entry 2 of the first Any set, same six fields and conversion.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3Month1")
                {
                    // Entry 3 of the first Any set.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4Month1")
                {
                    // Entry 4 of the first Any set, ending the names with trailing digit 1.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1Month2")
                {
                    // The second set, ending in 2, repeats the same six fields for each of the
                    // four entries, again as signed integers.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any1Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any1Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2Month2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any2Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any2Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3Month2")
                {
                    // Entry 3 of the second Any set.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any3Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any3Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4Month2")
                {
                    // Entry 4 of the second Any set; after it the chain moves on to scheduler
                    // names.
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Any4Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalCalendarChoice.Any4Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Object1")
                {
                    // Scheduler names map to TORDAVEXLocalScheduler members and all return
                    // PID_ACCEPTED_MODES. Object1 to Object4 are kept as raw text with no parsing.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Object1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Object2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Object2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Object3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Object3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Object4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Object4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
               
                else if (propertyId == "ScheduleDefault")
                {
                    try
                    {
                        // ScheduleDefault is kept as raw text, so how the default value is typed
                        // is not decided here.
                        m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ScheduleDefault;
                        m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                        m_PropertyValue = m_Value;
                    }
                    catch (Exception ex)
                    {
                    }
                }


                else if (propertyId == "Time1Monday" )
                {
                    // Each weekday has six numbered Time and Value pairs: 7 days × 6 pairs × 2
                    // names gives 84 names. Every one is stored as untrimmed text with no parsing,
                    // so any text, well-formed or not, is kept unchanged.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time1Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value1Monday")
                {
                    // Value1Monday pairs with Time1Monday; the two are separate names and separate
                    // ids.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value1Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time2Monday")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time2Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value2Monday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value2Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time3Monday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time3Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value3Monday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value3Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time4Monday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time4Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value4Monday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value4Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time5Monday"  )
                {
                    // Pairs 5 and 6 of Monday use the same text storage as pairs 1 to 4.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time5Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value5Monday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value5Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time6Monday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time6Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value6Monday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value6Monday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time1Tuesday"  )
                {
                    // Tuesday's six pairs follow the Monday pattern, each with its own
                    // TORDAVEXLocalScheduler member.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time1Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value1Tuesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value1Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time2Tuesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time2Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value2Tuesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value2Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time3Tuesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time3Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value3Tuesday")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value3Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time4Tuesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time4Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value4Tuesday")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value4Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time5Tuesday"  )
                {
                    // The later Tuesday pairs, again raw text.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time5Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value5Tuesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value5Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time6Tuesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time6Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value6Tuesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value6Tuesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time1Wednesday" )
                {
                    // Wednesday's six pairs, stored the same way.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time1Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value1Wednesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value1Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time2Wednesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time2Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value2Wednesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value2Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time3Wednesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time3Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value3Wednesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value3Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time4Wednesday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time4Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value4Wednesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value4Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time5Wednesday" )
                {
                    // Wednesday pairs 5 and 6.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time5Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value5Wednesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value5Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time6Wednesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time6Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value6Wednesday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value6Wednesday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

              

                else if (propertyId == "Time1Thursday"  )
                {
                    // Thursday's six pairs, stored the same way.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time1Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value1Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value1Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time2Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time2Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value2Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value2Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time3Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time3Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value3Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value3Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time4Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time4Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value4Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value4Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time5Thursday" )
                {
                    // Thursday pairs 5 and 6.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time5Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value5Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value5Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time6Thursday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time6Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value6Thursday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value6Thursday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time1Friday" )
                {
                    // Friday's six pairs, stored the same way.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time1Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value1Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value1Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time2Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time2Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value2Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value2Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time3Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time3Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value3Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value3Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time4Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time4Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value4Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value4Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time5Friday" )
                {
                    // Friday pairs 5 and 6.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time5Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value5Friday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value5Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time6Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time6Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value6Friday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value6Friday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }


                else if (propertyId == "Time1Saturday"  )
                {
                    // Saturday's six pairs, stored the same way.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time1Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value1Saturday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value1Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time2Saturday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time2Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value2Saturday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value2Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time3Saturday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time3Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value3Saturday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value3Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time4Saturday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time4Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value4Saturday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value4Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time5Saturday"  )
                {
                    // Saturday pairs 5 and 6.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time5Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value5Saturday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value5Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time6Saturday")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time6Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value6Saturday")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value6Saturday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

               

                else if (propertyId == "Time1Sunday")
                {
                    // Sunday's six pairs close the weekly set, stored the same way.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time1Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value1Sunday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value1Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time2Sunday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time2Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value2Sunday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value2Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time3Sunday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time3Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value3Sunday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value3Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time4Sunday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time4Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value4Sunday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value4Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time5Sunday"  )
                {
                    // Sunday pairs 5 and 6.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time5Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value5Sunday" )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value5Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Time6Sunday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Time6Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Value6Sunday"  )
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Value6Sunday;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

             

                else if (propertyId == "Exception1Time1")
                {
                    // Exception schedules 1 to 4 each have six Time and Value pairs, also kept as
                    // raw text under their own TORDAVEXLocalScheduler member.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Time1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Value1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Value1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Time2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Time2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Value2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Value2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Time3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Time3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Value3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Value3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Time4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Time4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Value4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Value4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Time5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Time5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Value5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Value5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Time6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Time6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception1Value6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Value6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Time1")
                {
                    // Exception 2's pairs, stored like exception 1.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Time1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Value1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Value1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Time2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Time2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Value2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Value2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Time3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Time3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Value3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Value3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Time4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Time4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Value4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Value4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Time5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Time5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Value5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Value5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Time6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Time6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception2Value6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Value6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Time1")
                {
                    // Exception 3's pairs, stored the same way.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Time1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Value1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Value1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Time2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Time2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Value2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Value2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Time3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Time3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Value3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Value3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Time4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Time4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Value4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Value4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Time5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Time5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Value5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Value5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Time6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Time6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception3Value6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Value6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Time1")
                {
                    // Exception 4's pairs, the last of the exception time and value names.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Time1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Value1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Value1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Time2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Time2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Value2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Value2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Time3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Time3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Value3")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Value3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Time4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Time4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Value4")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Value4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Time5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Time5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Value5")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Value5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Time6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Time6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "Exception4Value6")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Value6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                
                else if (propertyId == "Exception1Date")
                {
                    // An exception's date fields go through ConvertDateTime but are typed
                    // BACNET_DATE_TIME. The calendar DateList dates use the same converter with
                    // BACNET_DATE.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception1StartDate")
                {
                    // Start of the date range for exception 1, with the same converter and type as
                    // its single date.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception1EndDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception1Week")
                {
                    // Week, Day, Month and CalendarChoice of an exception are signed integers from
                    // ConvertInt.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception1Day")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception1Month")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception1Object")
                {
                    // The object of an exception is kept as raw text; it is not resolved to an
                    // identifier here.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Object;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Exception1CalendarChoice")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception1Priority")
                {
                    // Priority is the only unsigned field of an exception entry and has no range
                    // check here.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception1Priority;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }

                 else if (propertyId == "Exception2Date")
                {
                    // Exception 2's date fields, converted as for exception 1.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception2StartDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception2EndDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception2Week")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception2Day")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception2Month")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception2Object")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Object;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Exception2CalendarChoice")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception2Priority")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception2Priority;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }

                else if (propertyId == "Exception3Date")
                {
                    // Exception 3's date fields.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception3StartDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception3EndDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception3Week")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception3Day")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception3Month")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception3Object")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Object;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Exception3CalendarChoice")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception3Priority")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception3Priority;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }


                else if (propertyId == "Exception4Date")
                {
                    // Exception 4's date fields.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Date;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception4StartDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4StartDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception4EndDate")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4EndDate;
                    m_DataType = BACstac_Data_Type.BACNET_DATE_TIME;
                    m_PropertyValue = ConvertDateTime(m_Value);
                }
                else if (propertyId == "Exception4Week")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Week;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception4Day")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Day;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception4Month")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Month;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "Exception4Object")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Object;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "Exception4CalendarChoice")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4CalendarChoice;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "Exception4Priority")
                {
                    // Exception 4's priority, unsigned like the other three.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.Exception4Priority;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }



                else if (propertyId == "ExAny1Month1")
                {
                    // The ExAny names mirror the calendar Any set for scheduler exceptions: four
                    // entries, six fields and two trailing variants, all signed integers under
                    // TORDAVEXLocalScheduler members.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "ExAny1OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny1EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny1Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny1LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny1Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2Month1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny2EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3Month1")
                {
                    // Entry 3 of the first ExAny set.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny3EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4Month1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4Month1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4OddMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4OddMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny4EvenMonth1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4EvenMonth1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4Day1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4Day1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4LastDoM1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4LastDoM1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4Year1")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4Year1;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "ExAny1Month2")
                {
                    // The ExAny set ending in 2, same fields and conversion.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (propertyId == "ExAny1OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny1EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny1Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny1LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny1Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny1Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2Month2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny2EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny2Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny2Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3Month2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny3EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny3Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny3Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4Month2")
                {
                    // Entry 4 of the second ExAny set, the last exact scheduler name before the
                    // predicate tests.
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4Month2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4OddMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4OddMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);

                }
                else if (propertyId == "ExAny4EvenMonth2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4EvenMonth2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4Day2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4Day2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4LastDoM2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4LastDoM2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }
                else if (propertyId == "ExAny4Year2")
                {
                    m_TORDAVEXPropertyId = TORDAVEXLocalScheduler.ExAny4Year2;
                    m_DataType = BACstac_Data_Type.BACNET_SIGNED_INTEGER;
                    m_PropertyValue = ConvertInt(m_Value);
                }

                else if (IsTabelXValue(propertyId)) {

                    // The predicate tests run after every exact name above, so an exact match
                    // always wins over them. Any name they accept never reaches the NetSensor,
                    // SW_VERSION, MODEL or Vendor branches below. Every name accepted as an X
                    // value gets the same input_Table_XValue id, so the id alone does not tell
                    // table entries apart.
                    m_TORDAVEXPropertyId = TORDAVEXLocalInputTableType.input_Table_XValue;

                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (IsTabelYValue(propertyId))
                {

                    // Y values mirror X values and share input_Table_YValue, with the text stored
                    // as-is.
                    m_TORDAVEXPropertyId = TORDAVEXLocalInputTableType.input_Table_YValue;

                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (IsControlBasicCode(propertyId))
                {
                    // Names accepted by IsControlBasicCode store their text under the ControlBasic
                    // member of TORDAVEXLocalObjectType, so the stored id is an object-type member
                    // rather than a property member.
                    m_TORDAVEXPropertyId = TORDAVEXLocalObjectType.ControlBasic;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorCalibration") {


                    // Net sensor names map to TORDAVEXLocalNetSensorEntry members and return
                    // PID_ACCEPTED_MODES. Calibration stays raw text.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorCalibration;

                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorAutoBlank") {

                    // AutoBlank is the one boolean among the net sensor names, converted with
                    // ConvertBoolean.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorAutoBlank;
                    m_DataType = BACstac_Data_Type.BACNET_BOOLEAN;
                    m_PropertyValue = ConvertBoolean(m_Value);
                }
                else if (propertyId == "NetSensorBinding1") {

                    // Eight numbered bindings each carry Binding, Range, ReadWrite, InactiveText,
                    // ActiveText and OCVFlag names, all raw text. InactiveText1 and ActiveText1
                    // are separate from the unnumbered InactiveText and ActiveText near the top.
                    m_TORDAVEXPropertyId =TORDAVEXLocalNetSensorEntry.NetSensorBinding1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange1") {

                    m_TORDAVEXPropertyId =TORDAVEXLocalNetSensorEntry.NetSensorRange1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite1") {

                    m_TORDAVEXPropertyId =TORDAVEXLocalNetSensorEntry.NetSensorReadWrite1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText1") {

                    // InactiveText1 is matched exactly and stored as text, unlike the unnumbered
                    // InactiveText, which returns PID_INACTIVE_TEXT.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText1") {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.ActiveText1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag1")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag1;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorBinding2")
                {

                    // Binding 2 fields, all raw text.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorBinding2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange2")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorRange2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite2")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorReadWrite2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText2")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText2")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.ActiveText2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag2")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag2;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorBinding3")
                {

                    // Binding 3 fields.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorBinding3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange3")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorRange3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite3")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorReadWrite3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText3")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText3")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.ActiveText3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag3")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag3;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorBinding4")
                {

                    // Binding 4 fields.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorBinding4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange4")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorRange4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite4")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorReadWrite4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText4")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText4")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.ActiveText4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag4")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag4;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorBinding5")
                {

                    // Binding 5 fields.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorBinding5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange5")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorRange5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite5")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorReadWrite5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText5")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText5")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.ActiveText5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag5")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag5;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorBinding6")
                {

                    // Binding 6 fields.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorBinding6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange6")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorRange6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite6")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorReadWrite6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText6")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText6")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.ActiveText6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag6")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag6;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorBinding7")
                {

                    // Binding 7 fields.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorBinding7;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange7")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorRange7;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite7")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorReadWrite7;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText7")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText7;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText7")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.ActiveText7;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag7")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag7;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorBinding8")
                {

                    // Binding 8 fields, the last numbered net sensor entry.
                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorBinding8;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorRange8")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorRange8;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "NetSensorReadWrite8")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.NetSensorReadWrite8;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "InactiveText8")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.InactiveText8;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "ActiveText8")
                {

                    m_TORDAVEXPropertyId =TORDAVEXLocalNetSensorEntry.ActiveText8;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "OCVFlag8")
                {

                    m_TORDAVEXPropertyId = TORDAVEXLocalNetSensorEntry.OCVFlag8;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }

                else if (propertyId == "SW_VERSION")
                {

                    // SW_VERSION maps to a local status member and returns PID_ACCEPTED_MODES,
                    // unlike Version and AppSoftwareVersion, which return BACstac ids.
                    m_TORDAVEXPropertyId = TORDAVEXLocalStatusType.SW_VERSION;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "MODEL")
                {

                    // The upper-case MODEL gives the same fields and return value as ModelName.
                    val_property_id = BACstac_Property_ID.PID_MODEL_NAME;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
                else if (propertyId == "VendorIdentifier")
                {

                    // Unsigned vendor identifier with no range check. getSequenceNumber orders it
                    // at 50.
                    val_property_id = BACstac_Property_ID.PID_VENDOR_IDENTIFIER;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_UNSIGNED_INTEGER;
                    m_PropertyValue = ConvertUint(m_Value);
                }
                else if (propertyId == "VendorName")
                {

                    // Raw text vendor name. getSequenceNumber orders it at 52.
                    val_property_id = BACstac_Property_ID.PID_VENDOR_NAME;
                    m_TORDAVEXPropertyId = val_property_id;
                    m_DataType = BACstac_Data_Type.BACNET_CHARACTER_STRING;
                    m_PropertyValue = m_Value;
                }
               
                

            }
            catch (Exception ex)
            {
                // The log entry carries the exception message and stack trace. After logging, the
                // method returns whatever val_property_id held at the throw, and any fields set
                // before the throw remain changed.
                NortaZo.TC.Globals.TCLogger.Write(ex.Message + " " + ex.StackTrace, "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "BACStageObjectProperty.getPropertyIdFromString ();  ");
            }
            // Returns the branch's BACstac id when one was set, otherwise PID_ACCEPTED_MODES.
            return val_property_id;
        }
    }
}
