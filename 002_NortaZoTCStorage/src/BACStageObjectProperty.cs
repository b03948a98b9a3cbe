/*
 * Holds one staged property: its name, a raw line, the mapped identifiers, data type, typed value
 * and write mode, with conversions from stored values back to text. Assigning RawLine drives
 * parsing: getValue runs, then getPropertyIdFromString(Name) fills the typed fields and returns
 * the id kept in m_PropertyId. Ordering comes from four name-to-number tables keyed on
 * MyBacStageDataValue.Name. SeqNumber feeds Equals, GetHashCode and CompareTo, while the loop,
 * trend and value tables are read through their own properties. The helpers print values, MAC
 * addresses and bit strings as text and build bit strings from strings of 0s and 1s.
 */
using System;
using System.Text;
using System.Collections;
using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageObjectProperty : IComparable
    {
        #region Fields
        /// <summary>
        /// Written by the PropertyId setter and by the RawLine setter, which stores the return of
        /// getPropertyIdFromString. For names mapped only to local ids it holds PID_ACCEPTED_MODES.
        /// </summary>
        protected BACstac_Property_ID m_PropertyId;
        /// <summary>
        /// Declared as object because branches store BACstac_Data_Type values as well as local
        /// members such as TORDAVEXLocalDateTime.EndDate or KPID_MAC_ADDRESS.
        /// </summary>
        protected object m_DataType;  

        /// <summary>
        /// The boxed typed value. Depending on the branch it may be a number, bool, string, uint[],
        /// BACnet object, or null after a failed bit-string build.
        /// </summary>
        protected object m_PropertyValue;
        /// <summary>
        /// Holds either a BACstac_Property_ID or a local TORDAVEX member, so readers must check the
        /// runtime type before casting.
        /// </summary>
        protected object m_TORDAVEXPropertyId;
        /// <summary>
        /// The four sequence fields act as caches: each is overwritten with a freshly computed
        /// number every time its property is read.
        /// </summary>
        protected int m_SequenceNumber;
        protected int m_ValueSequenceNumber;
        protected int m_LoopSequenceNumber;
        protected int m_TrendSequenceNumber;
        protected string m_PropertyName;  

        #endregion

        #region Properties

        public object TheDataType
        {
            get {return m_DataType;  }
            set {m_DataType = value;  }
        }

        public object ThePropertyValue
        {
            get {return m_PropertyValue;  }
            set {m_PropertyValue = value;  }
        }

        public object TheTORDAVEXPropertyId
        {
            get {return m_TORDAVEXPropertyId;  }
            set {m_TORDAVEXPropertyId = value;  }
        }
        /// <summary>
        /// getPropertyIdFromString only ever assigns READ_WRITE, and only for some names, so this
        /// mode otherwise stays as the setter or earlier state left it.
        /// </summary>
        public PropertyWriteMode ThePropertyWriteMode
        {
            get  {    return m_PropertyWriteMode;  }
            set  {    m_PropertyWriteMode = value;  }
        }

        public PropertySupport ThePropertySupport
        {
            get {return m_PropertySupport;  }
            set {m_PropertySupport = value;  }
        }

        public BACstac_Property_ID PropertyId
        {
            get { return m_PropertyId; }
            set { m_PropertyId = value;  }
        }

        /// <summary>
        /// getValue runs first, then Name is looked up, which rewrites the id, data type and value
        /// fields. The lookup uses whatever Name holds after getValue returns. The ordering tables
        /// key on MyBacStageDataValue.Name instead.
        /// </summary>
        public string RawLine
        {
            get { return m_RawLine; }
            set 
            {
                m_RawLine = value;
                this.getValue();
                // The return value becomes m_PropertyId. The typed fields are changed as side
                // effects of the same call.
                m_PropertyId = getPropertyIdFromString(Name);
            }
        }
              
        /// <summary>
        /// Each read recomputes the number from getSequenceNumber, so it follows later changes to
        /// the data pair's name. Names not in that table give 0.
        /// </summary>
        public int SeqNumber
        {
            get 
            {
                m_SequenceNumber = this.getSequenceNumber();
                return m_SequenceNumber;
            }
        }

        /// <summary>
        /// Recomputed on every read from the trend table.
        /// </summary>
        public int TrendSeqNumber
        {
            get
            {
                m_TrendSequenceNumber = this.getTrendSequenceNumber();
                return m_TrendSequenceNumber;
            }
        }


        /// <summary>
        /// Recomputed on every read from the value table.
        /// </summary>
        public int ValueSeqNumber
        {
            get
            {
                m_ValueSequenceNumber = this.getValueSequenceNumber();
                return m_ValueSequenceNumber;
            }
        }

        /// <summary>
        /// Recomputed on every read from the loop table.
        /// </summary>
        public int LoopSeqNumber
        {
            get
            {
                m_LoopSequenceNumber = this.getLoopSequenceNumber();
                return m_LoopSequenceNumber;
            }
        }

        /// <summary>
        /// Loop table: ObjectVersion 5, Description 6, ObjectName 7, Name 8, up to NotifyType 43
        /// and STATUSFLAGS 71. The numbers skip some values (11 to 16, 21 to 29, 31 to 33), and any
        /// other name, such as Units, yields 0.
        /// </summary>
        protected int getLoopSequenceNumber()
        {
            int seqNum = 0;
            seqNum = 0;
            // The switch reads MyBacStageDataValue.Name, whose getter calls getBactStageData on
            // every access. Matching is exact and case-sensitive, like the chain in
            // getPropertyIdFromString.
            switch (MyBacStageDataValue.Name)
            {
                case "ObjectVersion":
                    seqNum = 5;
                    break;
                case "Description":
                    seqNum = 6;
                    break;
                case "ObjectName":
                    {
                        seqNum = 7;
                        break;
                    }
                case "Name":
                    {
                        seqNum = 8;
                        break;
                    }                
                case "OutOfService":
                    {
                        seqNum = 9;
                        break;
                    }
                case "OutputUnits":
                    {
                        seqNum = 10;
                        break;
                    }
                case "ManipulatedVariableReference":
                    {
                        seqNum = 11;
                        break;
                    }
                case "ControlledVariableReference":
                    {
                        seqNum = 16;
                        break;
                    }
                case "ControlledVariableUnits":
                    {
                        seqNum = 17;
                        break;
                    }
                case "SetpointReference":
                    {
                        seqNum = 18;
                        break;
                    }
                case "SetpointValue":
                    {
                        seqNum = 19;
                        break;
                    }
                case "LoopAction":
                    {
                        seqNum = 20;
                        break;
                    }
                case "ProportionalConstant":
                    {
                        seqNum = 21;
                        break;
                    }
                case "ProportionalConstantUnits":
                    {
                        seqNum = 29;
                        break;
                    }                
                case "IntegralConstant":
                    {
                        seqNum = 30;
                        break;
                    }
                case "IntegralConstantUnits":
                    {
                        seqNum = 31;
                        break;
                    }
                case "DerivativeConstant":
                    {
                        seqNum = 33;
                        break;
                    }
                case "DerivativeConstantUnits":
                    {
                        seqNum = 34;
                        break;
                    }
                case "Bias":
                    {
                        seqNum = 35;
                        break;
                    }
                case "MaximumOutput":
                    {
                        seqNum = 36;
                        break;
                    }
                case "MinimumOutput":
                    {
                        seqNum = 37;
                        break;
                    }
                case "PriorityForWriting":
                    {
                        seqNum = 38;
                        break;
                    }
                case "TimeDelay":
                    {
                        seqNum = 39;
                        break;
                    }
                case "ErrorLimit":
                    {
                        seqNum = 40;
                        break;
                    }

                case "EventEnable":
                    {
                        seqNum = 41;
                        break;
                    }
                case "NotificationClass":
                    {
                        seqNum = 42;
                        break;
                    }
                case "NotifyType":
                    {
                        seqNum = 43;
                        break;
                    }
                case "STATUSFLAGS":
                    {
                        seqNum = 71;
                        break;
                    }

            }
            return seqNum;
        }

        /// <summary>
        /// Trend table: Name 7, then LogObject 8, StopWhenFull 9, LogEnable 10 and so on up to
        /// NotificationThresholdUINT 19, with STATUSFLAGS at 71. ObjectName is not listed here, so
        /// it gives 0.
        /// </summary>
        protected int getTrendSequenceNumber()
        {
            int seqNum = 0;
            seqNum = 0;
            switch (MyBacStageDataValue.Name)
            {
                case "ObjectVersion":
                    seqNum = 5;
                    break;
                case "Description":
                    seqNum = 6;
                    break;
                case "Name":
                    {
                        seqNum = 7;
                        break;
                    }
                case "LogObject":
                    {
                        seqNum = 8;
                        break;
                    }
                case "StopWhenFull":
                    {
                        seqNum = 9;
                        break;
                    }
                case "LogEnable": 
                    {
                        seqNum = 10;
                        break;
                    }
                case "NotificationClass": 
                    {
                        seqNum = 11;
                        break;
                    }
                case "EventEnable":
                    {                  
                        seqNum = 12;
                        break;
                    }
                case "NotifyType": 
                    {
                        seqNum = 13;
                        break;
                    }
                case "StartDate": 
                    {
                        seqNum = 14;
                        break;
                    }
                case "StartTime":
                    {
                        seqNum = 15;
                        break;
                    }
                case "EndDate":
                    {
                        seqNum = 16;
                        break;
                    }
                case "EndTime": 
                    {
                        seqNum = 17;
                        break;
                    }
                case "LogInterval":
                    {
                        seqNum = 18;
                        break;
                    }
                case "NotificationThresholdUINT":
                    {
                        seqNum = 19;
                        break;
                    }
                case "STATUSFLAGS":
                    {
                        seqNum = 71;
                        break;
                    }


            }
            return seqNum;
        }

        /// <summary>
        /// Value table: text, units and limit names from 5 to 36, plus STATUSFLAGS at 71. For
        /// example HighLimit is 29, LowLimit 30, DeadBand 31, LimitEnable 33; no name has 32.
        /// </summary>
        protected int getValueSequenceNumber()
        {
            int seqNum = 0;
            seqNum = 0;
            switch (MyBacStageDataValue.Name)
            {
                case "ObjectVersion":
                    seqNum = 5;
                    break;
                case "Description":
                    seqNum = 6;
                    break;
                case "ObjectName":
                    {
                        seqNum = 7;
                        break;
                    }
                case "Name":
                    {
                        seqNum = 8;
                        break;
                    }
                case "InactiveText":
                    {
                        seqNum = 9;
                        break;
                    }
                case "ActiveText":
                    {
                        seqNum = 10;
                        break;
                    }
                case "Units":
                    {
                        seqNum = 11;
                        break;
                    }               
                case "OutOfService":
                    {
                        seqNum = 16;
                        break;
                    }
                case "RelinquishDefault":
                    {
                        seqNum = 17;
                        break;
                    }
                case "TimeDelay":
                    {
                        seqNum = 18;
                        break;
                    }
                case "NotificationClass":
                    {
                        seqNum = 19;
                        break;
                    }
                case "EventEnable":
                    {
                        seqNum = 20;
                        break;
                    }
                case "NotifyType":
                    {
                        seqNum = 21;
                        break;
                    }
                case "HighLimit": 
                    {
                        seqNum = 29;
                        break;
                    }
                case "LowLimit":
                    {
                        seqNum = 30;
                        break;
                    }
                case "DeadBand":
                    {
                        seqNum = 31;
                        break;
                    }
                case "LimitEnable":
                    {
                        seqNum = 33;
                        break;
                    }
                case "Polarity":
                    {
                        seqNum = 34;
                        break;
                    }
                case "AlarmValue": 
                    {
                        seqNum = 35;
                        break;
                    }
                case "FeedbackValue":
                    {
                        seqNum = 36;
                        break;
                    }
                case "STATUSFLAGS":
                    {
                        seqNum = 71;
                        break;
                    }


            }
            return seqNum;
        }
  
        /// <summary>
        /// General table, used by SeqNumber and so by Equals, GetHashCode and CompareTo. Some names
        /// share a number: ObjectName and Name 7, AppSoftwareVersion and MaxAPDULength 53,
        /// AlignInterval and IntervalOffset 69. Names not listed, including every scheduler,
        /// calendar and net sensor name, give 0.
        /// </summary>
        protected int getSequenceNumber()
        {
            int seqNum = 0;
            seqNum = 0;
            switch (MyBacStageDataValue.Name)
            {
                case "DeviceInstance":
                    seqNum = 1;
                    break;
                case "MACAddress":
                    seqNum = 2;
                    break;
                case "Baud":
                    {
                        seqNum = 3;
                        break;
                    }
                
                // AutoBaud, LowLimitUINT and HighLimitUINT have numbers here, but
                // getPropertyIdFromString has no equality test for them.
                case "AutoBaud":
                    {
                        seqNum = 4;
                        break;
                    }
                
                case "ObjectVersion":
                    {
                        seqNum = 5;
                        break;
                    }

                case "Description":
                    {
                        seqNum = 6;
                        break;
                    }

                case "ObjectName":
                    {
                        seqNum = 7;
                        break;
                    }

                case "Name":
                    {
                        seqNum = 7;
                        break;
                    }

                case "Version":
                    {
                        seqNum = 8;
                        break;
                    }

                case "Location":
                    {
                        seqNum = 9;
                        break;
                    }

                case "APDUTimeout":
                    {
                        seqNum = 10;
                        break;
                    }

                case "NumberOfAPDURetries":
                    {
                        seqNum = 11;
                        break;
                    }

                case "DatabaseRevision":
                    {
                        seqNum = 12;
                        break;
                    }

                case "MaxMaster":
                    {
                        seqNum = 13;
                        break;
                    }

                case "MaxInfoFrames":
                    {
                        seqNum = 14;
                        break;
                    }

                case "DeviceMode":
                    {
                        seqNum = 15;
                        break;
                    }

                case "DeviceType":
                    {
                        seqNum = 16;
                        break;
                    }

                case "OutOfService":
                    {
                        seqNum = 17;
                        break;
                    }

                case "RelinquishDefault":
                    {
                        seqNum = 18;
                        break;
                    }

                case "TimeDelay":
                    {
                        seqNum = 19;
                        break;
                    }

                case "NotificationClass":
                    {
                        seqNum = 20;
                        break;
                    }

                case "EventEnable":
                    {
                        seqNum = 21;
                        break;
                    }

                case "NotifyType":
                    {
                        seqNum = 22;
                        break;
                    }

                case "State":
                    {
                        seqNum = 23;
                        break;
                    }

                case "Units":
                    {
                        seqNum = 24;
                        break;
                    }

                case "InactiveText":
                    {
                        seqNum = 25;
                        break;
                    }

                case "ActiveText":
                    {
                        seqNum = 26;
                        break;
                    }

                case "MinPresValue":
                    {
                        seqNum = 27;
                        break;
                    }

                case "MaxPresValue":
                    {
                        seqNum = 28;
                        break;
                    }

                case "HighLimit":
                    {
                        seqNum = 29;
                        break;
                    }

                case "LowLimit":
                    {
                        seqNum = 30;
                        break;
                    }

                case "DeadBand":
                    {
                        seqNum = 31;
                        break;
                    }

                case "FilterWeight":
                    {
                        seqNum = 32;
                        break;
                    }

                case "LimitEnable":
                    {
                        seqNum = 33;
                        break;
                    }

                case "Polarity":
                    {
                        seqNum = 34;
                        break;
                    }

                case "AlarmValue":
                    {
                        seqNum = 35;
                        break;
                    }

                case "FeedbackValue":
                    {
                        seqNum = 36;
                        break;
                    }

                case "Multiplier":
                    {
                        seqNum = 37;
                        break;
                    }
               
                case "Offset":
                    {
                        seqNum = 38;
                        break;
                    }

                case "TableIndex":
                    {
                        seqNum = 39;
                        break;
                    }

                case "Scale":
                    {
                        seqNum = 40;
                        break;
                    }

                case "LimitMonitoringInterval":
                    {
                        seqNum = 41;
                        break;
                    }

                case "MaxPresValueUINT":
                    {
                        seqNum = 42;
                        break;
                    }

                case "LowLimitUINT":
                    {
                        seqNum = 43;
                        break;
                    }

                case "HighLimitUINT":
                    {
                        seqNum = 44;
                        break;
                    }

                case "AutoRun":
                    {
                        seqNum = 45;
                        break;
                    }

                case "ProgramChange":
                    {
                        seqNum = 46;
                        break;
                    }

                case "ProgramState":
                    {
                        seqNum = 47;
                        break;
                    }

                case "ProtVersion":
                    {
                        seqNum = 48;
                        break;
                    }

                case "ProtReversion":
                    {
                        seqNum = 49;
                        break;
                    }

                case "VendorIdentifier":
                    {
                        seqNum = 50;
                        break;
                    }

                case "ModelName":
                    {
                        seqNum = 51;
                        break;
                    }

                case "VendorName":
                    {
                        seqNum = 52;
                        break;
                    }

                case "AppSoftwareVersion":
                    {
                        seqNum = 53;
                        break;
                    }

                case "MaxAPDULength":
                    {
                        seqNum = 53;
                        break;
                    }

                case "SegmentationSupported":
                    {
                        seqNum = 54;
                        break;
                    }

                case "ProtObjTypesSupported":
                    {
                        seqNum = 55;
                        break;
                    }

                case "Network":
                    {
                        seqNum = 56;
                        break;
                    }

                case "LocalDate":
                    {
                        seqNum = 57;
                        break;
                    }

                case "LocalTime":
                    {
                        seqNum = 58;
                        break;
                    }

                case "UTCOffset":
                    {
                        seqNum = 59;
                        break;
                    }

                case "DaylightSavingStatus":
                    {
                        seqNum = 60;
                        break;
                    }
                case "MaxSegment":
                    {
                        seqNum = 61;
                        break;
                    }
                case "LastRestoreTime":
                    {
                        seqNum = 62;
                        break;
                    }
                case "BackupFailureTimeout":
                    {
                        seqNum = 63;
                        break;
                    }

                case "AutoCalculateDst":
                    {
                        seqNum = 64;
                        break;
                    }

                case "EnableDst":
                    {
                        seqNum = 65;
                        break;
                    }

                case "DstStart":
                    {
                        seqNum = 66;
                        break;
                    }

                case "DstEnd":
                    {
                        seqNum = 67;
                        break;
                    }

                case "TimeSyncInterval":
                    {
                        seqNum = 68;
                        break;
                    }

                case "AlignInterval":
                    {
                        seqNum = 69;
                        break;
                    }

                case "IntervalOffset":
                    {
                        seqNum = 69;
                        break;
                    }

                case "ProtSERVICESSupported":
                    {
                        seqNum = 70;
                        break;
                    }

                case "STATUSFLAGS":
                    {
                        seqNum = 71;
                        break;
                    }

                case "EventState":
                    {
                        seqNum = 72;
                        break;
                    }

                case "ACKEDTRANSITIONS":
                    {
                        seqNum = 73;
                        break;
                    }

                case "RunOnColdStart":
                    {
                        seqNum = 74;
                        break;
                    }

                case "DescriptionOfHalt":
                    {
                        seqNum = 75;
                        break;
                    }

                case "ReasonForHalt":
                    {
                        seqNum = 76;
                        break;
                    }

                case "RecordCount":
                    {
                        seqNum = 77;
                        break;
                    }

                case "TotalRecordCount":
                    {
                        seqNum = 79;
                        break;
                    }

                case "RecordSinceNotification":
                    {
                        seqNum = 80;
                        break;
                    }

                case "LastNotifyRecord":
                    {
                        seqNum = 81;
                        break;
                    }

                case "BufferSize":
                    {
                        seqNum = 82;
                        break;
                    }
               
            }
            return seqNum;
        }
        #endregion

        #region Operator Overload

        /// <summary>
        /// Equality compares only SeqNumber, not name or value. Two properties whose names are both
        /// missing from getSequenceNumber are equal at 0, and so are ObjectName and Name at 7. The
        /// exact type check means an instance of a derived type never equals a base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }

            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            // The cast cannot fail here, because the type check above guarantees obj has this
            // exact runtime type.
            BACStageObjectProperty p = (BACStageObjectProperty)obj;

            if (p.SeqNumber != this.SeqNumber)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes the same SeqNumber that Equals compares, so equal objects always hash alike.
        /// int.GetHashCode returns the number itself.
        /// </summary>
        public override int GetHashCode()
        {
            return this.SeqNumber.GetHashCode();
        }

        /// <summary>
        /// Sorts ascending by SeqNumber: DeviceInstance (1) before MACAddress (2) before Baud (3).
        /// A null argument or a different runtime type returns 0, so it is treated as equal and no
        /// exception is thrown.
        /// </summary>
        public int CompareTo(object obj)
        {
            // If parameter is null return 0.
            if (Object.ReferenceEquals(obj, null))
            {
                return 0;
            }

            if (this.GetType() != obj.GetType())
            {
                return 0;
            }

            int rvalue = 0;

            BACStageObjectProperty p = (BACStageObjectProperty)obj;

            // Each SeqNumber read calls getSequenceNumber, so a sort evaluates the switch, and
            // getBactStageData, twice per comparison.
            rvalue = this.SeqNumber.CompareTo(p.SeqNumber);

            return rvalue;
        }
        #endregion

        #region Properties.

        public string PropertyName
        {
            get { return m_PropertyName; }
        }
      
        /// <summary>
        /// Each get calls getBactStageData before returning the field, so every ordering method
        /// triggers that call.
        /// </summary>
        public BactStageDataValuePair MyBacStageDataValue
        {
            get { getBactStageData(); return m_BacStageDataValue; }
            set { m_BacStageDataValue = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        #endregion

        /// <summary>
        /// Only enum values produce text: the member name with every underscore removed, so a
        /// member A_B_C becomes ABC. Any other type, including null, gives an empty string.
        /// </summary>
        protected string getBaudBacStageValueData(object propValue)
        {
            string data = "";
            if (propValue is Enum)
            {
                data = ((Enum)propValue).ToString().Replace("_", "");
            }

            return data;
        }

        /// <summary>
        /// Prints a typed value as text by runtime type: numbers use their default ToString,
        /// strings pass through, and any other type, including enums, BACnet objects and null,
        /// gives an empty string.
        /// </summary>
        protected string getBacStageValueData(object propValue)
        {
            string data = "";

            if (propValue is double)
            {
                // double and float use the current culture, so 1.5 may print as "1,5" on a
                // comma-decimal system.
                data = ((double)propValue).ToString();
            }
            else if (propValue is uint)
            {
                data = ((uint)propValue).ToString();
            }
            else if (propValue is int)
            {
                int temp = ((int)propValue);
                data = temp.ToString();
            }
            else if (propValue is bool)
            {
                // A bool is printed through Convert.ToInt32, so true gives "1" and false gives
                // "0".
                data = Convert.ToInt32((bool)propValue).ToString();
            }
            else if (propValue is float)
            {
                data = ((float)propValue).ToString();
            }
            else if (propValue is string)
            {
                data = (string)propValue;
            }

            return data;
        }

        protected string getBacStageMacAddress(object propV)
        {
            string str = string.Empty;

            if (propV is byte[])
            {
                byte[] mac = (byte[])propV;
                if (mac.Length > 0)
                {
                    for (int i = 0; i < mac.Length; i++)
                    {
                        if (i > 0)
                        {
                            // The separator goes before every byte except the first, so no dot
                            // leads or trails.
                            str += ".";
                        }
                        str += mac[i].ToString();
                    }
                }
            }
            else if (propV is byte)
            {
                str = ((byte)propV).ToString();
            }
            else if (propV is uint)
            {
                str = ((uint)propV).ToString();
            }
            else if (propV is string)
            {
                str = (string)propV;
            }

            return str;
        }

        
        /// <summary>
        /// Builds a bit string with one slot per name of tempType: slot i is 1 when character i of
        /// strValue is '1'. With a three-name enum, "101" gives [1,0,1], "1" gives [1,0,0] and
        /// "0111" gives [0,1,1]. tempType only sets the length and is not passed to
        /// BACnetBitString. A null string or a non-enum type throws inside the try, and the method
        /// returns null.
        /// </summary>
        protected BACnetBitString getBitStringTypeFromValueString(string strValue, Type tempType)
        {
            try
            {
                string[] bitNames = Enum.GetNames(tempType);
                byte[] bits = new byte[bitNames.Length];
                for (int i = 0; i < bits.Length; i++)
                {
                    bits[i] = 0;
                }
                for (int i = 0; i < strValue.Length; i++)
                {
                    if (i < bits.Length)
                    {
                        if (strValue[i] == '1')
                        {
                            bits[i] = 1;
                        }
                    }
                }
                return new BACnetBitString(bits);
            }
            catch (Exception)
            {
                
            }
             
            return null; 
        }

        /// <summary>
        /// The reverse of the builder above: one character per value of type, with '1' where
        /// bitStr.Flags holds a key of exactly that enum type whose number indexes the slot. With
        /// four values and keys 0 and 2, the result is "1010". Keys of other types, and numbers at
        /// or past the length, are skipped.
        /// </summary>
        protected string getBitStringTypeValueString(BACnetBitString bitStr, Type type)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                Array names = Enum.GetValues(type);
                byte[] bits = new byte[names.Length];
                for (int i = 0; i < bits.Length; i++)
                {
                    bits[i] = 0;
                }
                foreach (DictionaryEntry d in bitStr.Flags)
                {
                    if (d.Key.GetType() == type)
                    {
                        // This unboxing cast needs the enum's underlying type to be uint. Any
                        // exception thrown before the final loop leaves the builder empty, so the
                        // method returns "".
                        uint bitVal = (uint)d.Key;
                        if (bitVal < bits.Length)
                        {
                            bits[bitVal] = 1;
                        }
                    }
                }
                // Slots are appended in index order, so character i of the result matches the enum
                // value with number i.
                for (int i = 0; i < bits.Length; i++)
                {
                    sb.Append(bits[i].ToString());
                }
            }
            catch (Exception)
            {
                
            }
            return sb.ToString();
        }
    }
}
