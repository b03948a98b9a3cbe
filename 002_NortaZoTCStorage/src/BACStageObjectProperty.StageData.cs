/*
 * Turns one stored property into a name/value pair for export, and parses strings into typed
 * values. getBactStageData reads the property identifier (TheTORDAVEXPropertyId) and the boxed
 * value (m_PropertyValue). It then writes a fixed Name string and a formatted Value into
 * m_BacStageDataValue, either directly through ToString or through a formatter chosen for that
 * identifier. The identifier and value must be set before the call. An inaccessible property, a
 * DBNull value or an unrecognised identifier leaves m_BacStageDataValue exactly as it was. The
 * Convert helpers and the Is checks work the other way, from text to values: they return fixed
 * fallback results instead of throwing when parsing fails.
 */
namespace NortaZo.TC.Storage {
    using System;
    using System.Collections;
    using NortaZo.TC.BACGlobals;
    using NortaZo.TC.Globals;

    public partial class BACStageObjectProperty : System.IComparable {
        /// <summary>
        /// ConvertUint returns this when its input does not parse, so callers can tell a failure
        /// from a parsed 0. Because it is itself a valid uint, the input "1000000000" cannot be
        /// told apart from a failure.
        /// </summary>
        public const uint INVALIDUINT = 1000000000;

        /// <summary>
        /// Fills m_BacStageDataValue for the current property. The branch is chosen by the runtime
        /// type of the boxed identifier: a TORDAVEXPropertyIdentifier goes through an if-chain that
        /// returns on each match, and a BACstac_Property_ID goes through an else-if chain. An
        /// identifier of any other type writes nothing. Many branches cast m_PropertyValue with
        /// (uint) or (string). Such a cast succeeds only if the boxed value has exactly that type;
        /// otherwise an InvalidCastException leaves this method, except in the LogObject branch.
        /// </summary>
        protected void getBactStageData() {
            // Returning here means a NOT_ACCESSIBLE property never overwrites the Name or Value
            // left by an earlier call.
            if(this.ThePropertySupport == NortaZo.TC.Globals.PropertySupport.NOT_ACCESSIBLE) return;
            // TheTORDAVEXPropertyId holds one of two enum types, so the `is` test comes before the
            // cast below it.
            if(this.TheTORDAVEXPropertyId is NortaZo.TC.Globals.TORDAVEXPropertyIdentifier) {
                // A DBNull value means there is nothing to export, so neither Name nor Value is
                // touched.
                if(! (m_PropertyValue is DBNull)) {
                    NortaZo.TC.Globals.TORDAVEXPropertyIdentifier currProperty = (NortaZo.TC.Globals.TORDAVEXPropertyIdentifier)this.TheTORDAVEXPropertyId;
                    // Each matched branch returns at once, so at most one Name/Value pair is
                    // written per call.
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_MAC_ADDRESS) { // 28002
                        m_BacStageDataValue.Name = "MACAddress";
                        // The MAC address has its own formatter instead of ToString, because
                        // m_PropertyValue is passed through unchanged for it to render.
                        m_BacStageDataValue.Value = getBacStageMacAddress(m_PropertyValue);
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_NETWORK) { // 28003
                        m_BacStageDataValue.Name = "Network";
                        // Network is exported as whatever ToString of the boxed value produces,
                        // with no extra formatting.
                        m_BacStageDataValue.Value = m_PropertyValue.ToString();
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_BAUD) { // 28506
                        m_BacStageDataValue.Name = "Baud";
                        // Baud has a dedicated formatter, separate from the generic
                        // getBacStageValueData used by the branches below.
                        m_BacStageDataValue.Value = getBaudBacStageValueData(m_PropertyValue);
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_DEVICE_MODE) { // = 0x0000020C,      //524
                        m_BacStageDataValue.Name = "DeviceMode";
                        // This and the next several identifiers all share the generic formatter
                        // getBacStageValueData; only the Name string differs.
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_FILTER_WEIGHTING) { // = 0x00000219,      //537
                        m_BacStageDataValue.Name = "FilterWeight";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_MULTIPLIER) { // = 0x00000205,          //517
                        m_BacStageDataValue.Name = "Multiplier";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_OFFSET) { // = 0x00000206,              //518
                        m_BacStageDataValue.Name = "Offset";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_LOW_CLAMP) { // = 0x00000214,               //532
                        m_BacStageDataValue.Name = "LowClamp";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_TABLE_INDEX) { // = 0x00000207,          //519
                        m_BacStageDataValue.Name = "TableIndex";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                        return;
                    }
                    // The four DST identifiers use plain ToString. For a boxed bool this gives
                    // "True" or "False", not "1" or "0".
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_AUTO_CALC_DST) { // = 0x00000269,      //617
                        m_BacStageDataValue.Name = "AutoCalculateDst";
                        m_BacStageDataValue.Value = m_PropertyValue.ToString();
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_ENABLE_DST) { // = 0x00000268,          //616
                        m_BacStageDataValue.Name = "EnableDst";
                        m_BacStageDataValue.Value = m_PropertyValue.ToString();
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_DST_START) { // = 0x0000026A,            //618
                        m_BacStageDataValue.Name = "DstStart";
                        m_BacStageDataValue.Value = m_PropertyValue.ToString();
                        return;
                    }
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_DST_END) { // = 0x0000026B,            //619
                        m_BacStageDataValue.Name = "DstEnd";
                        m_BacStageDataValue.Value = m_PropertyValue.ToString();
                        return;
                    }
                    // RunOnColdStart is the last identifier in this chain. Any identifier not
                    // matched above falls out of the method without writing anything.
                    if(currProperty == NortaZo.TC.Globals.TORDAVEXPropertyIdentifier.PROP_RUN_ON_COLD_START) { // = 0x0000021D,  //541
                        m_BacStageDataValue.Name = "RunOnColdStart";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                        return;
                    }
                }
            } else if(this.TheTORDAVEXPropertyId is NortaZo.TC.BACGlobals.BACstac_Property_ID) {
                if(!(m_PropertyValue is DBNull)) {
                    NortaZo.TC.BACGlobals.BACstac_Property_ID currProperty = (NortaZo.TC.BACGlobals.BACstac_Property_ID)this.TheTORDAVEXPropertyId;
                    // The object identifier is matched on purpose so that it writes nothing, which
                    // keeps any earlier Name/Value unchanged.
                    if(currProperty == BACstac_Property_ID.PROP_OBJECT_IDENTIFIER) { // = 75,
                        return;
                    } else if(currProperty == BACstac_Property_ID.PROP_DESCRIPTION) { // = 28,
                        // Each Name is a fixed key string written verbatim. Changing one changes
                        // what every reader of m_BacStageDataValue must look for.
                        m_BacStageDataValue.Name = "Description";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_DESCRIPTION_OF_HALT) { // = 29,
                        m_BacStageDataValue.Name = "DescriptionOfHalt";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_OBJECT_NAME) { // = 77,
                        m_BacStageDataValue.Name = "ObjectName";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_FIRMWARE_REVISION) { // = 44,
                        // The firmware revision is exported under the Name "Version", not under a
                        // name taken from the identifier.
                        m_BacStageDataValue.Name = "Version";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LOCATION) { // = 58,
                        m_BacStageDataValue.Name = "Location";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_APDU_TIMEOUT) { // = 11,
                        m_BacStageDataValue.Name = "APDUTimeout";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_NUMBER_OF_APDU_RETRIES) { // = 73,
                        m_BacStageDataValue.Name = "NumberOfAPDURetries";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_DATABASE_REVISION) { // = 155,
                        m_BacStageDataValue.Name = "DatabaseRevision";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LOCAL_DATE) { // = 56,
                        m_BacStageDataValue.Name = "LocalDate";
						// The date, time, device limits, timing, protocol and vendor entries from
						// here down to AppSoftwareVersion use raw ToString, so their text depends
						// only on the boxed type.
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_LOCAL_TIME) { // = 57,
                        m_BacStageDataValue.Name = "LocalTime";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_MAX_MASTER) { // = 64,
                        m_BacStageDataValue.Name = "MaxMaster";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_MAX_INFO_FRAMES) { // = 63,
                        m_BacStageDataValue.Name = "MaxInfoFrames";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_MAX_APDU_LENGTH_ACCEPTED) { // = 62,
                        // This is exported as raw text, not through getBacStageValueData like the
                        // neighbouring MaxMaster and MaxInfoFrames.
                        m_BacStageDataValue.Name = "MaxAPDULength";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_MAX_SEGMENTS_ACCEPTED) { // = 167,
                        m_BacStageDataValue.Name = "MaxSegment";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_UTC_OFFSET) { // = 119,
                        m_BacStageDataValue.Name = "UTCOffset";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_DAYLIGHT_SAVINGS_STATUS) { // = 24,
                        m_BacStageDataValue.Name = "DaylightSavingStatus";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_TIME_SYNCHRONIZATION_INTERVAL) { // = 204,
                        m_BacStageDataValue.Name = "TimeSyncInterval";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_ALIGN_INTERVALS) { // = 193,
                        m_BacStageDataValue.Name = "AlignInterval";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_INTERVAL_OFFSET) { // = 195,
                        m_BacStageDataValue.Name = "IntervalOffset";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_LAST_RESTORE_TIME) { // = 157,
                        m_BacStageDataValue.Name = "LastRestoreTime";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_BACKUP_FAILURE_TIMEOUT) { // = 153,
                        m_BacStageDataValue.Name = "BackupFailureTimeout";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_PROTOCOL_VERSION) { // = 98,
                        m_BacStageDataValue.Name = "ProtVersion";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_PROTOCOL_REVISION) { // = 139,
                        // The Name is written exactly as spelled here, so it must be matched
                        // character for character.
                        m_BacStageDataValue.Name = "ProtReversion";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_VENDOR_IDENTIFIER) { // = 120,
                        m_BacStageDataValue.Name = "VendorIdentifier";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_SEGMENTATION_SUPPORTED) { // = 107,
                        m_BacStageDataValue.Name = "SegmentationSupported";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_MODEL_NAME) { // = 70,
                        m_BacStageDataValue.Name = "ModelName";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_VENDOR_NAME) { // = 121,
                        m_BacStageDataValue.Name = "VendorName";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_APPLICATION_SOFTWARE_VERSION) { // = 12,
                        m_BacStageDataValue.Name = "AppSoftwareVersion";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED) { // = 96,       PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED
                        // Both Name and Value are set inside this type test. A value that is not a
                        // BACnetBitString leaves the pair completely unchanged.
                        if(m_PropertyValue is BACnetBitString) {
                            BACnetBitString bBitString = (BACnetBitString)m_PropertyValue;
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            // The width is fixed at 48, whatever the number of members in
                            // BACnet_Object_Type_Bits.
                            byte[] bits = new byte[48];
                            for(int i = 0; i < bits.Length; i++) {
                                bits[i] = 0;
                            }
                            // Only the keys of the Flags dictionary are read. A key that is
                            // present counts as set, whatever its entry's value.
                            foreach(DictionaryEntry de in bBitString.Flags) {
                                if(de.Key is BACnet_Object_Type_Bits) {
                                    uint kIndex = (uint)de.Key;
                                    // Positions 48 and above are dropped silently instead of
                                    // growing the array.
                                    if(kIndex < bits.Length) {
                                        bits[kIndex] = 1;
                                    }
                                }
                            }
                            // byte.ToString of 0 or 1 yields a single character, so the output
                            // length always equals bits.Length.
                            for(int i = 0; i < bits.Length; i++) {
                                sb.Append(bits[i].ToString());
                            }
                            m_BacStageDataValue.Name = "ProtObjTypesSupported";
                            m_BacStageDataValue.Value = sb.ToString();
                        }
                    } else if(currProperty == BACstac_Property_ID.PROP_PROTOCOL_SERVICES_SUPPORTED) { // = 97,     PROP_PROTOCOL_SERVICES_SUPPORTED
                        // This works like the object-types string, but its width is the number of
                        // members in BACnet_Services_Bits, as counted by Enum.GetValues. With 40
                        // members the string would be 40 characters long.
                        if(m_PropertyValue is BACnetServices) {
                            BACnetServices bServices = (BACnetServices)m_PropertyValue;
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            Array flags = Enum.GetValues(typeof(BACnet_Services_Bits));
                            byte[] bits = new byte[flags.Length];
                            for(int i = 0; i < bits.Length; i++) {
                                bits[i] = 0;
                            }
                            // The services value is read through its BACnetBitString view to reach
                            // the same Flags dictionary.
                            foreach(DictionaryEntry de in ((BACnetBitString)bServices).Flags) {
                                if(de.Key is BACnet_Services_Bits) {
                                    uint kIndex = (uint)de.Key;
                                    // A service bit whose numeric value is at or above the member
                                    // count has no position and is dropped.
                                    if(kIndex < bits.Length) {
                                        bits[kIndex] = 1;
                                    }
                                }
                            }
                            for(int i = 0; i < bits.Length; i++) {
                                sb.Append(bits[i].ToString());
                            }
                            m_BacStageDataValue.Name = "ProtSERVICESSupported";
                            m_BacStageDataValue.Value = sb.ToString();
                        }
                    }
                    else if(currProperty == BACstac_Property_ID.PROP_DEVICE_TYPE) { // = 31,
                        m_BacStageDataValue.Name = "DeviceType";
						// The device type is cast straight to string, so a non-string value throws
						// here.
						m_BacStageDataValue.Value = getbacStageDeviceType((string)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_OUT_OF_SERVICE) { // = 81,
                        m_BacStageDataValue.Name = "OutOfService";
						// OutOfService and the trend-log counters below all go through the generic
						// formatter.
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_TIME_DELAY) { // = 113,
                        m_BacStageDataValue.Name = "TimeDelay";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_BUFFER_SIZE) { // = 126,
                        m_BacStageDataValue.Name = "BufferSize";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_RECORD_COUNT) { // = 141,
                        m_BacStageDataValue.Name = "RecordCount";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_RECORDS_SINCE_NOTIFICATION) { // = 140,
                        m_BacStageDataValue.Name = "RecordSinceNotification";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LAST_NOTIFY_RECORD) { // = 173,
                        m_BacStageDataValue.Name = "LastNotifyRecord";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_TOTAL_RECORD_COUNT) { // = 145,
                        m_BacStageDataValue.Name = "TotalRecordCount";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_NOTIFICATION_CLASS) { // = 17,
                        m_BacStageDataValue.Name = "NotificationClass";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_EVENT_ENABLE) { // = 35,
                        // Name is set before the type test. A non-bitstring value therefore pairs
                        // "EventEnable" with whatever Value was left from before.
                        m_BacStageDataValue.Name = "EventEnable";
                        if(m_PropertyValue is BACnetBitString) {
                            BACnetBitString eEvent = (BACnetBitString)m_PropertyValue;
                            // The formatter receives the raw Bytes of the bit string, not its
                            // Flags dictionary.
                            m_BacStageDataValue.Value = getBACStageEventEnable(eEvent.Bytes);
                        }
                    } else if(currProperty == BACstac_Property_ID.PROP_STATUS_FLAGS) { // = 111,
                        m_BacStageDataValue.Name = "STATUSFLAGS";
                        // There is no type test here, unlike EventEnable; a value that is not a
                        // BACnetBitString throws InvalidCastException.
                        BACnetBitString bStatusflags = (BACnetBitString)m_PropertyValue;
                        // The flags are rendered against BACnet_Status_Flag_Bits. ACKEDTRANSITIONS
                        // below uses the same helper with the transition enum.
                        m_BacStageDataValue.Value = this.getBitStringTypeValueString(bStatusflags, typeof(BACnet_Status_Flag_Bits));
                    } else if(currProperty == BACstac_Property_ID.PROP_REASON_FOR_HALT) { // = 100,
                        m_BacStageDataValue.Name = "ReasonForHalt";
                        // The value is unboxed as uint and written as decimal digits, with no name
                        // lookup.
                        m_BacStageDataValue.Value = ((uint)m_PropertyValue).ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_ACKED_TRANSITIONS) { // = 0,
                        m_BacStageDataValue.Name = "ACKEDTRANSITIONS";
                        BACnetBitString bTransitions = (BACnetBitString)m_PropertyValue;
                        m_BacStageDataValue.Value = this.getBitStringTypeValueString(bTransitions, typeof(BACnet_Event_Transition_Bits));
                    } else if(currProperty == BACstac_Property_ID.PROP_EVENT_STATE) { // = 36,      //STATE
                        m_BacStageDataValue.Name = "EventState";
						m_BacStageDataValue.Value = m_PropertyValue.ToString();
                    } else if(currProperty == BACstac_Property_ID.PROP_NOTIFY_TYPE) { // = 72,
                        m_BacStageDataValue.Name = "NotifyType";
                        // The numeric notify type is unboxed as uint and turned into text by its
                        // own formatter.
                        m_BacStageDataValue.Value = getBACStageNotificationType((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_UNITS) { // = 117,
                        m_BacStageDataValue.Name = "Units";
                        // Engineering units go through getBACStageEngineering_Units. OutputUnits,
                        // ControlledVariableUnits and the three PID constant units reuse it.
                        m_BacStageDataValue.Value = getBACStageEngineering_Units((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_INACTIVE_TEXT) { // = 46,
                        m_BacStageDataValue.Name = "InactiveText";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_ACTIVE_TEXT) { // = 4,
                        m_BacStageDataValue.Name = "ActiveText";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_HIGH_LIMIT) { // = 45,
                        m_BacStageDataValue.Name = "HighLimit";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LOW_LIMIT) { // = 59,
                        m_BacStageDataValue.Name = "LowLimit";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_DEADBAND) { // = 25,
                        m_BacStageDataValue.Name = "DeadBand";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LIMIT_ENABLE) { // = 52,
                        m_BacStageDataValue.Name = "LimitEnable";
                        // As with EventEnable, a non-bitstring value leaves the Name set and the
                        // Value stale.
                        if(m_PropertyValue is BACnetBitString) {
                            BACnetBitString lBitString = (BACnetBitString)m_PropertyValue;
                            m_BacStageDataValue.Value = getBacStageLimitEnable(lBitString.Bytes);
                        }
                    } else if(currProperty == BACstac_Property_ID.PROP_POLARITY) { // = 84,      //BINARY_INPUT
                        m_BacStageDataValue.Name = "Polarity";
                        // Polarity must be a boxed uint before its formatter sees it.
                        m_BacStageDataValue.Value = getBacStagePolarity((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_ALARM_VALUE) { // = 6,
                        m_BacStageDataValue.Name = "AlarmValue";
                        // The alarm value is passed as the boxed object, so its type is not
                        // constrained here.
                        m_BacStageDataValue.Value = getBacStageAlarmValue(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_SCALE) { // = 187,
                        m_BacStageDataValue.Name = "Scale";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LIMIT_MONITORING_INTERVAL) { // = 182,
                        m_BacStageDataValue.Name = "LimitMonitoringInterval";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_MAX_PRES_VALUE) { // = 65,  //65
                        m_BacStageDataValue.Name = "MaxPresValue";
                        m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_RELINQUISH_DEFAULT) { // = 104,  //VALUE
                        m_BacStageDataValue.Name = "RelinquishDefault";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_MIN_PRES_VALUE) { // = 69,  //VALUE
                        m_BacStageDataValue.Name = "MinPresValue";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_FEEDBACK_VALUE) { // = 40,  //VALUE
                        m_BacStageDataValue.Name = "FeedbackValue";
                        // Unlike AlarmValue, FeedbackValue is unboxed as uint first, so any other
                        // boxed type throws before the formatter is called.
                        m_BacStageDataValue.Value = getBacStageAlarmValue((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_OUTPUT_UNITS) { // = 82,  //OUTPUT
                        m_BacStageDataValue.Name = "OutputUnits";
                        m_BacStageDataValue.Value = getBACStageEngineering_Units((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_MANIPULATED_VARIABLE_REFERENCE) { // = 60,
                        m_BacStageDataValue.Name = "ManipulatedVariableReference";
                        // Both variable references are formatted only when the value really is a
                        // BACnetObjectPropertyReference; otherwise only Name changes.
                        if(m_PropertyValue is BACnetObjectPropertyReference) {
                            m_BacStageDataValue.Value = getBacStageObjectPropRef((BACnetObjectPropertyReference)m_PropertyValue);
                        }
                    } else if(currProperty == BACstac_Property_ID.PROP_CONTROLLED_VARIABLE_REFERENCE) { // = 19,
                        m_BacStageDataValue.Name = "ControlledVariableReference";
                        if(m_PropertyValue is BACnetObjectPropertyReference) {
                            m_BacStageDataValue.Value = getBacStageObjectPropRef((BACnetObjectPropertyReference)m_PropertyValue);
                        }
                    } else if(currProperty == BACstac_Property_ID.PROP_CONTROLLED_VARIABLE_UNITS) { // = 20,
                        m_BacStageDataValue.Name = "ControlledVariableUnits";
                        m_BacStageDataValue.Value = getBACStageEngineering_Units((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_SETPOINT_REFERENCE) { // = 109,
                        m_BacStageDataValue.Name = "SetpointReference";
                        // The setpoint reference follows the same pattern with
                        // BACnetSetpointReference.
                        if(m_PropertyValue is BACnetSetpointReference) {
                            m_BacStageDataValue.Value = getBacStageObjectSetPointPropRef((BACnetSetpointReference)m_PropertyValue);
                        }
                    } else if(currProperty == BACstac_Property_ID.PROP_SETPOINT) { // = 108,
                        m_BacStageDataValue.Name = "SetpointValue";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_ACTION) { // = 2,
                        m_BacStageDataValue.Name = "LoopAction";
                        // The loop action is exported as text by its formatter, with the value
                        // unboxed as uint first.
                        m_BacStageDataValue.Value = getBacStageLoopAction((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_PROPORTIONAL_CONSTANT) { // = 93,
                        m_BacStageDataValue.Name = "ProportionalConstant";
						// The PID constants, bias, output limits, write priority and error limit
						// all use the generic formatter.
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_PROPORTIONAL_CONSTANT_UNITS) { // = 94,
                        m_BacStageDataValue.Name = "ProportionalConstantUnits";
						m_BacStageDataValue.Value = getBACStageEngineering_Units((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_INTEGRAL_CONSTANT) { // = 49,
                        m_BacStageDataValue.Name = "IntegralConstant";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_INTEGRAL_CONSTANT_UNITS) { // = 50,
                        m_BacStageDataValue.Name = "IntegralConstantUnits";
						m_BacStageDataValue.Value = getBACStageEngineering_Units((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_DERIVATIVE_CONSTANT) { // = 26,
                        m_BacStageDataValue.Name = "DerivativeConstant";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_DERIVATIVE_CONSTANT_UNITS) { // = 27,
                        m_BacStageDataValue.Name = "DerivativeConstantUnits";
						m_BacStageDataValue.Value = getBACStageEngineering_Units((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_BIAS) { // = 14,
                        m_BacStageDataValue.Name = "Bias";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_MAXIMUM_OUTPUT) { // = 61,
                        m_BacStageDataValue.Name = "MaximumOutput";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_MINIMUM_OUTPUT) { // = 68,
                        m_BacStageDataValue.Name = "MinimumOutput";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_PRIORITY_FOR_WRITING) { // = 88,
                        m_BacStageDataValue.Name = "PriorityForWriting";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_ERROR_LIMIT) { // = 34,
                        m_BacStageDataValue.Name = "ErrorLimit";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_PROGRAM_CHANGE) { // = 90,
                        m_BacStageDataValue.Name = "ProgramChange";
                        // The program change and program state values are unboxed as uint and
                        // passed to separate formatters.
                        m_BacStageDataValue.Value = getbacStageProgChange((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_PROGRAM_STATE) { // = 92,
                        m_BacStageDataValue.Name = "ProgramState";
                        m_BacStageDataValue.Value = getProgState((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LOG_DEVICE_OBJECT_PROPERTY) { // = 132,                    
                        m_BacStageDataValue.Name = "LogObject";
                        // Any exception from the cast or the formatter is swallowed. Name is
                        // already "LogObject", and Value keeps its earlier content.
                        try {
                            m_BacStageDataValue.Value = getBacStageDeviceObjectRef((BACnetDeviceAndObjectPropertyReference)m_PropertyValue);
                        } catch {  };
                    } else if(currProperty == BACstac_Property_ID.PROP_STOP_WHEN_FULL) { // = 144,
                        m_BacStageDataValue.Name = "StopWhenFull";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LOG_ENABLE) { // = 133,
                        m_BacStageDataValue.Name = "LogEnable";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_LOG_INTERVAL) { // = 134,
                        m_BacStageDataValue.Name = "LogInterval";
                        // The log interval is unboxed as uint before its dedicated formatter runs.
                        m_BacStageDataValue.Value = getBacStageLogInterval((uint)m_PropertyValue);
                    } else if(currProperty == BACstac_Property_ID.PROP_NOTIFICATION_THRESHOLD) { // = 137,
                        // The Name carries a type suffix, unlike the other entries, so readers
                        // must use this exact key.
                        m_BacStageDataValue.Name = "NotificationThresholdUINT";
						m_BacStageDataValue.Value = getBacStageValueData(m_PropertyValue);
                    }
                }
            }
        }
        /// <summary>
        /// A plain accessor over m_Value. It is separate from m_BacStageDataValue.Value, which
        /// getBactStageData writes.
        /// </summary>
        public string Value { 
            get {
                return m_Value;
            }
            set {
                m_Value = value;
            }
        }
        /// <summary>
        /// Accepts only text that bool.TryParse understands: "true" or "false" in any letter case,
        /// with surrounding whitespace allowed. Anything else returns false, so a failure looks the
        /// same as "false".
        /// </summary>
        protected bool ConvertBoolean2(string boolString) {
            bool bResult = false;
            if(!bool.TryParse(boolString, out bResult)) {
                return false;
            }
            return bResult;
        }
        /// <summary>
        /// Treats the text as an integer and returns true only when it is greater than zero. "1"
        /// and "7" give true; "0", "-3" and "true" give false.
        /// </summary>
        protected bool ConvertBoolean(string boolString) {
            int bResult = 0;
            if(!int.TryParse(boolString, out bResult)) {
                return false;
            }
            return (bResult > 0);
        }
        /// <summary>
        /// Returns 0 for unparsable or out-of-range text, so a failure cannot be told from "0".
        /// Parsing uses the current culture.
        /// </summary>
        protected int ConvertInt(string intStr) {
            int iResult = 0;
            if(!int.TryParse(intStr, out iResult)) {
                return 0;
            }
            return iResult;
        }
        /// <summary>
        /// Returns 0.00 on failure. double.TryParse follows the current culture's decimal and group
        /// separators, so the same text can parse differently on different machines.
        /// </summary>
        protected double ConvertDouble(string uintStr) {
            double dResult = 0.00;
            if(!double.TryParse(uintStr, out dResult)) {
                return 0.00;
            }
            return dResult;
        }
        /// <summary>
        /// TryParse overwrites dResult even when it fails, so the explicit return is what produces
        /// the sentinel. "-1", "abc" and "4294967296" all yield INVALIDUINT.
        /// </summary>
        protected uint ConvertUint(string uintStr) {
            uint dResult = INVALIDUINT;
            if(!uint.TryParse(uintStr, out dResult)) {
                return INVALIDUINT;
            }
            return dResult;
        }
        /// <summary>
        /// Maps false to 0 and true to 1.
        /// </summary>
        protected int ConvertInt(bool data) {
            if(!data) return 0;
            return 1;
        }
        protected byte[] getMacAddress(string macAddress) {
            string[] myHexArray = macAddress.Split('.');
            int iHexArrayCount = 0;
            // Split returns at least one element for a non-null string, so this test always
            // passes.
            if(myHexArray.Length > 0) {
                iHexArrayCount = myHexArray.Length;
            }
            // The result has one byte per dot-separated part, with no check on the part count.
            byte[] myMacAddress = new byte[iHexArrayCount];
            for(int i = 0; i < iHexArrayCount; i++) {
                myMacAddress[i] = ConvertByte(myHexArray[i]);
            }
            return myMacAddress;
        }
        /// <summary>
        /// Accepts "0" through "255"; "256", "-1" and non-numeric text all return 0.
        /// </summary>
        protected byte ConvertByte(string byteStr) {
            byte dResult = 0;
            if(!byte.TryParse(byteStr, out dResult)) {
                return 0;
            }
            return dResult;
        }
        /// <summary>
        /// Accepts "0" through "65535"; anything else returns 0, the same result as a real "0".
        /// </summary>
        protected ushort ConvertUShort(string uintStr) {
            ushort dResult = 0;
            if(!ushort.TryParse(uintStr, out dResult)) {
                return 0;
            }
            return dResult;
        }
        /// <summary>
        /// Unparsable text gives today's local date at midnight, not an error. Parsing follows the
        /// current culture's date formats.
        /// </summary>
        protected System.DateTime ConvertDateTime(string strD) {
            System.DateTime dtResult = System.DateTime.Today;
            if(!System.DateTime.TryParse(strD, out dtResult)) {
                return System.DateTime.Today;
            }
            return dtResult;
        }
        /// <summary>
        /// True when the trimmed text starts with an uppercase 'Y' followed by a digit. "Y1" and "
        /// Y12 " pass; "Y", "y1" and "YA" fail.
        /// </summary>
        protected bool IsTabelYValue(string strInput) {
            bool bResult = false;
            strInput = strInput.Trim();
            if(strInput.Length > 1) {
                if(strInput[0] == 'Y' && Char.IsDigit(strInput[1])) {
                    bResult = true;
                }
            }
            return bResult;
        }
        protected bool IsControlBasicCode(string strInput) {
            bool bResult = false;
            strInput = strInput.Trim();
            if(strInput.Length > 4) {
                // IndexOf here is an ordinal, case-sensitive search, so "line5" fails. The digit
                // test looks only at index 4, wherever "Line" was found.
                if(strInput.IndexOf("Line") != -1 && Char.IsDigit(strInput[4])) {
                    bResult = true;
                }
            }
            return bResult;
        }
        /// <summary>
        /// Mirrors IsTabelYValue with an uppercase 'X': "X3" passes, while "x3" and "X" fail.
        /// </summary>
        protected bool IsTabelXValue(string strInput) {
            bool bResult = false;
            strInput = strInput.Trim();
            if(strInput.Length > 1) {
                if(strInput[0] == 'X' && Char.IsDigit(strInput[1])) {
                    bResult = true;
                }
            }
            return bResult;
        }
    }
}
