/*
 * Models one device-configuration object built from a text description. Setting its raw line fills
 * in the name, object type and instance number, and its properties are kept in an ArrayList. Every
 * read of BACStacObjectType re-derives the type from a "State" property, so the type ranks,
 * titles, section names and property conversions all follow that reclassification. Objects order
 * and compare by a type rank, then by instance number. GetOutputPropertyList appends fixed output
 * properties, renames or blanks others and sorts the list. The remaining helpers translate between
 * text and numeric codes for schedule times, display formats, acknowledgement flags and valid-day
 * bitmasks.
 */
using System;
using System.Collections;
using System.Text;
using System.Diagnostics;

namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : IComparable
    {
        /// <summary>
        /// Ranks the object by section, so that inputs of any kind share 1 and outputs share 2. A
        /// type matching no branch keeps 0, the same rank as DEVICE. For PRIVATE_TRANSFER_EX the
        /// local object type decides the rank; a local type outside the four handled ones also
        /// falls back to 0.
        /// </summary>
        protected int getObjectDataSeq()
        {
            int seqOrder = 0;

            if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.DEVICE)
                seqOrder = 0;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_INPUT)
                seqOrder = 1;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_INPUT)
                seqOrder = 1;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ACCUMULATOR)
                seqOrder = 1;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_OUTPUT)
                seqOrder = 2;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_OUTPUT)
                seqOrder = 2;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_VALUE)
                seqOrder = 3;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_VALUE)
                seqOrder = 4;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PID)
                seqOrder = 5;
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PROGRAM)
                seqOrder = 6;
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.PRIVATE_TRANSFER_EX)
            {
                // The sub-ranks 7, 8 and 9 fit between PROGRAM (6) and NOTIFICATION_CLASS (10).
                // ControlBasic is offset by its instance, so instance 0 gives 11 and instance 3
                // gives 14. Those values share the range used by SCHEDULE, CALENDAR and TREND_LOG.
                if (localObjectType == TORDAVEXLocalObjectType.Status) // NETSENSOR data
                    seqOrder = 7;
                else if (localObjectType == TORDAVEXLocalObjectType.InputTable)
                    seqOrder = 9;
                else if (localObjectType == TORDAVEXLocalObjectType.ControlBasic)
                    seqOrder = 11 + (int)this.InstanceNumber;
                else if (localObjectType == TORDAVEXLocalObjectType.ProgramSource)
                    seqOrder = 8;
            }
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.NOTIFICATION_CLASS)
                seqOrder = 10;
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.SCHEDULE)
                seqOrder = 11;
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.CALENDAR)
                seqOrder = 12;
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.TREND_LOG)
                seqOrder = 13;

            return seqOrder;
        }
        
        /// <summary>
        /// Exposes the section rank from getObjectDataSeq. CompareTo, Equals and GetHashCode do not
        /// use this value; they use ObjectSeqNumber.
        /// </summary>
        public int ObjectDataSequence
        {
            get
            {
                int seqOrder=getObjectDataSeq();
                return seqOrder;
            }
        }

        /// <summary>
        /// The ordering and equality key, taken from getObjectTypeSeq rather than from
        /// getObjectDataSeq.
        /// </summary>
        public int ObjectSeqNumber
        {
            get
            {
                int seqOrder=this.getObjectTypeSeq();
                return seqOrder;
            }
        }

        /// <summary>
        /// Orders by ObjectSeqNumber first and breaks ties with InstanceNumber. A null argument or
        /// one of a different runtime type compares as 0, so a sort treats it as equal instead of
        /// throwing.
        /// </summary>
        public int CompareTo(object obj)
        {
            if(obj == null)
                return 0;
            // The exact runtime type is checked, so a derived class instance never compares
            // against a base instance.
            if(this.GetType() != obj.GetType()) 
                return 0;

            int result = 0;
            // The cast cannot fail here, because the runtime types matched on the line above.
            BACStageDeviceObject aBACStageDeviceObject = (BACStageDeviceObject)obj;
            result = this.ObjectSeqNumber.CompareTo(aBACStageDeviceObject.ObjectSeqNumber);

            // They are the same object type instance Number will get compare
            if (result == 0)
                result = this.InstanceNumber.CompareTo(aBACStageDeviceObject.InstanceNumber);

            return result;
        }

        /// <summary>
        /// Uses the same two keys as CompareTo. Two objects that compare as 0 are therefore equal,
        /// except for the null and mismatched-type cases, which are unequal here.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            BACStageDeviceObject aBACStageDeviceObject = (BACStageDeviceObject)obj;
            if (aBACStageDeviceObject.ObjectSeqNumber != this.ObjectSeqNumber)
                return false;
            if (aBACStageDeviceObject.InstanceNumber != this.InstanceNumber)
                return false;

            return true;
        }

        /// <summary>
        /// XOR of the two equality keys, so objects that are equal always hash alike. For example,
        /// rank 2 with instance 2 hashes to 0, as does rank 0 with instance 0.
        /// </summary>
        public override int GetHashCode()
        {
     	     return this.ObjectSeqNumber.GetHashCode() ^ this.InstanceNumber.GetHashCode();
        }

        /// <summary>
        /// Returns the plural section heading for the type. Tables and program code get their
        /// instance appended, so InputTable instance 3 gives "TABLE_3". ControlBasic and any
        /// unlisted type return an empty string.
        /// </summary>
        public string ObjectTypeToString()
        {
            string sResult = "";

            if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.DEVICE)
                sResult = "DEVICE";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_INPUT)
                sResult = "INPUTS";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_INPUT)
                sResult = "INPUTS";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ACCUMULATOR)
                sResult = "INPUTS";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_OUTPUT)
                sResult = "OUTPUTS";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_OUTPUT)
                sResult = "OUTPUTS";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_VALUE)
                sResult = "ANALOG_VALUES";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_VALUE)
                sResult = "BINARY_VALUES";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PID)
                sResult = "LOOPS";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PROGRAM)
                sResult = "PROGRAMS";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.PRIVATE_TRANSFER_EX)
            {
                if (localObjectType == TORDAVEXLocalObjectType.Status) // NETSENSOR data
                    sResult = "NETSENSOR";
                else if (localObjectType == TORDAVEXLocalObjectType.InputTable)
                    sResult = "TABLE_" + this.InstanceNumber;
                else if (localObjectType == TORDAVEXLocalObjectType.ProgramSource)
                    sResult = "PROGRAM_CODE_" + this.InstanceNumber;
            }
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.NOTIFICATION_CLASS)
                sResult = "NOTIFICATION_CLASSES";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.SCHEDULE)
                sResult = "SCHEDULES";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.CALENDAR)
                sResult = "CALENDARS";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.TREND_LOG)
                sResult = "TRENDS";

            return sResult;
        }

        /// <summary>
        /// Builds a bracketed header from ObjectTypeTitle. For example, ANALOG_INPUT instance 4
        /// gives "[INPUT_4]". DEVICE gives "[DEVICE]" and the Status local type gives
        /// "[NETSENSOR]", both without an instance. When the title is empty the result is also
        /// empty rather than "[]".
        /// </summary>
        public string BacStageObjectTitle
        {
            get
            {
                if (this.ObjectTypeTitle() == string.Empty)
                    return string.Empty;
                // The Status test reads localObjectType directly, so it applies whatever
                // BACStacObjectType currently reports.
                if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.DEVICE || this.localObjectType == TORDAVEXLocalObjectType.Status)
                    return "[" + this.ObjectTypeTitle() + "]";

                return "[" + this.ObjectTypeTitle() + "_" + this.InstanceNumber + "]";
            }
        }

        /// <summary>
        /// Returns the singular type word used inside section headers. Unlike ObjectTypeToString,
        /// ControlBasic and ProgramSource both map to "PROGRAM_CODE". Any unmatched type yields
        /// String.Empty.
        /// </summary>
        public string ObjectTypeTitle()
        {
            string sResult = String.Empty;

            if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.DEVICE)
                sResult = "DEVICE";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_INPUT)
                sResult = "INPUT";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_INPUT)
                sResult = "INPUT";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ACCUMULATOR)
                sResult = "INPUT";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_OUTPUT)
                sResult = "OUTPUT";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_OUTPUT)
                sResult = "OUTPUT";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_VALUE)
                sResult = "VALUE_ANALOG";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_VALUE)
                sResult = "VALUE_BINARY";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PID)
                sResult = "LOOP";
            else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PROGRAM)
                sResult = "PROGRAM";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.PRIVATE_TRANSFER_EX)
            {
                if (localObjectType == TORDAVEXLocalObjectType.Status) // NETSENSOR data
                    sResult = "NETSENSOR";
                else if (localObjectType == TORDAVEXLocalObjectType.InputTable)
                    sResult = "TABLE";
                else if (localObjectType == TORDAVEXLocalObjectType.ControlBasic) // ControlBasic data
                    sResult = "PROGRAM_CODE";
                else if (localObjectType == TORDAVEXLocalObjectType.ProgramSource) // Programming Source
                    sResult = "PROGRAM_CODE";
            }
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.NOTIFICATION_CLASS)
                sResult = "NOTIFICATION_CLASS";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.SCHEDULE)
                sResult = "SCHEDULE";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.CALENDAR)
                sResult = "CALENDAR";
            else if (BACStacObjectType == BACGlobals.BACstac_Object_Type.TREND_LOG)
                sResult = "TREND";

            return sResult;
        }


        /// <summary>
        /// File instance of a table object. The PropertyList getter compares it with 0x7E to choose
        /// between input-table and control-basic-table conversion.
        /// </summary>
        public uint FileInstance
        {
            get {return m_FileInstance; }
            set {m_FileInstance = value; }
        }

        public TORDAVEXLocalInputTableType InputTableType
        {
            get { return m_TableType; }
            set { m_TableType = value; }
        }

        /// <summary>
        /// Parses "h:m:s" or "h:m:s AM|PM" text into a BACTime with hundredths 0. Any text
        /// containing "--" returns null, and so does text that does not split into exactly three
        /// colon parts with a non-blank hour. A conversion error also returns null, because the
        /// catch is empty.
        /// </summary>
        protected BACGlobals.BACTime getScheduleTime(string strTime)
        {
            BACGlobals.BACTime bacTime = null;
            try
            {
                if (strTime.IndexOf("--") == -1)
                {
                    string[] tempTimes = strTime.Split(':');
                    if (tempTimes.Length == 3 && tempTimes[0].Trim().Length>0)
                    {
                        byte tmpHour = Convert.ToByte(tempTimes[0]);
                        byte tmpMinute = Convert.ToByte(tempTimes[1]);
                        // Seconds are read only when a second token follows a space; plain
                        // "13:45:20" splits into one token, so seconds stay 0. "1:30:15 PM" sets
                        // hour 13 and seconds 15, and "12:05:00 AM" maps hour 12 to 0.
                        string[] tempSecond = tempTimes[2].Split(' ');
                        byte tmpSecond = 0;
                        if (tempSecond.Length == 2)
                        {
                            tmpSecond = Convert.ToByte(tempSecond[0]);
                            // Any suffix other than PM, case-insensitively, takes the AM path,
                            // which turns hour 12 into 0. A PM hour of 12 or more is left as it
                            // is.
                            if (tempSecond[1].ToUpper() == "PM")
                            {
                                if (tmpHour < 12)
                                    tmpHour = (byte)(tmpHour + 12);
                            }
                            else
                            {
                                if (tmpHour == 12)
                                    tmpHour = 0;
                            }
                        }
                        bacTime = new BACGlobals.BACTime(tmpHour, tmpMinute, tmpSecond, 0);
                    }
                }
            }
            catch (System.Exception ) { }
            return bacTime;

        }


        /// <summary>
        /// Fills the active and inactive labels for the binary display codes 1, 3 and 5. Any other
        /// code leaves both ref strings as the caller passed them, so the caller's defaults
        /// survive.
        /// </summary>
        public void getBacStageNetSensorBinaryText(uint tempUint, ref string active, ref string inactive)
        {
            if (tempUint == 1)
            {
                active = "On";
                inactive = "Off";
            }
            else if (tempUint == 3)
            {
                active = "High";
                inactive = "Low";
            }
            else if (tempUint == 5)
            {
                active = "Heat";
                inactive = "Cool";
            }
            return;
        }

        /// <summary>
        /// Maps a numeric display-format code to its label; getNetSensorDisplayFormat performs the
        /// reverse mapping. Codes that are not listed return an empty string.
        /// </summary>
        public string getBacStageNetSensorDisplayFormat(uint tempUint)
        {
            string sFormat = "";

            try
            {
                if (tempUint == 2)
                    sFormat = "°F";
                else if (tempUint == 0)
                    sFormat = "°C";
                else if (tempUint == 7)
                    sFormat = "Off/Low/High";
                else if (tempUint == 4)
                    sFormat = "0";
                else if (tempUint == 6)
                    sFormat = "0.0";
                else if (tempUint == 8)
                    sFormat = "0.00";
                else if (tempUint == 10)
                    sFormat = "Time";
                else if (tempUint == 14)
                    sFormat = "System Time";
                else if (tempUint == 12)
                    sFormat = "Day Of Week";
                else if (tempUint == 1)
                    sFormat = "Off/On";
                else if (tempUint == 3)
                    sFormat = "Low/High";
                else if (tempUint == 5)
                    sFormat = "Cool/Heat";
                else if (tempUint == 9)
                    sFormat = "Off/On1/2/3";
            }
            catch (System.Exception ) { }
            return sFormat;
        }

        /// <summary>
        /// Reverse of getBacStageNetSensorDisplayFormat: for example "0.0" gives 0x06 and "Time"
        /// gives 0x0A. Unknown text returns 0, which is the same code as "°C". Two other literal
        /// strings are checked first with the same results.
        /// </summary>
        protected uint getNetSensorDisplayFormat(string strFormat)
        {
            uint iResult = 0;
            try
            {
                if (strFormat == "�F")
                    iResult = 0x02;
                else if (strFormat == "�C")
                    iResult = 0x0;


                // This chain is a separate if, but a string matched above cannot match here, so an
                // earlier result is kept.
                if (strFormat == "°F")
                    iResult = 0x02;
                else if (strFormat == "°C")
                    iResult = 0x0;
                else if (strFormat == "Off/Low/High")
                    iResult = 0x07;
                else if (strFormat == "0")
                    iResult = 0x04;
                else if (strFormat == "0.0")
                    iResult = 0x06;
                else if (strFormat == "0.00")
                    iResult = 0x08;
                else if (strFormat == "Time")
                    iResult = 0x0A;
                else if (strFormat == "System Time")
                    iResult = 0x0E;
                else if (strFormat == "Day Of Week")
                    iResult = 0x0C;
                else if (strFormat == "Off/On")
                    iResult = 0x01;
                else if (strFormat == "Low/High")
                    iResult = 0x03;
                else if (strFormat == "Cool/Heat")
                    iResult = 0x05;
                else if (strFormat == "Off/On1/2/3")
                    iResult = 0x09;
            }
            catch (System.Exception ) { }
            return iResult;
        }

        /// <summary>
        /// Reads the instance as the text after the last underscore, once brackets are removed. For
        /// example, "[INPUT_12]" gives 12 and "[VALUE_ANALOG_5]" gives 5. A name with no
        /// underscore, such as "[DEVICE]", returns 0. A non-numeric or out-of-range tail is logged
        /// and also returns 0.
        /// </summary>
        protected uint getInstanceNumber(string strInstance)
        {
            uint uInstance = 0;
            strInstance = strInstance.Replace("[", "");
            strInstance = strInstance.Replace("]", "");

            try
            {
                string[] tempstr = strInstance.Split('_');
                if (tempstr.Length > 1)
                    uInstance = Convert.ToUInt32(tempstr[tempstr.Length-1]);
            }
            catch (System.Exception ex)
            {
                Globals.TCLogger.Write(
                    ex.Message + " " + ex.StackTrace,
                    "Error",
                    1,
                    1,
                    TraceEventType.Error,
                    "BACStageDeviceObject.getInstanceNumber(); Failed to get Object Instance Number from: " + strInstance,
                    null);
            }

            return uInstance;
        }

        /// <summary>
        /// Concatenates every property's raw line in list order, with no separator added between
        /// them.
        /// </summary>
        public string dumpProperty()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (BACStageObjectProperty theProperty in this.m_PropertyList)
            {
                stringBuilder.Append(theProperty.RawLine);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Linear search that returns the first property with a matching BACstac id, or null when
        /// none matches.
        /// </summary>
        public BACStageObjectProperty findAProperty(BACGlobals.BACstac_Property_ID propertyId)
        {
            foreach (BACStageObjectProperty theProperty in this.m_PropertyList)
            {
                if (propertyId == theProperty.PropertyId)
                    return theProperty;
            }

            return null;
        }

        /// <summary>
        /// Overload that matches on the TORDAVEX id. The type test before the cast skips properties
        /// whose id holds some other type, so they neither match nor throw. It returns null when
        /// nothing matches.
        /// </summary>
        public BACStageObjectProperty findAProperty(Globals.TORDAVEXPropertyIdentifier propertyId)
        {
            foreach (BACStageObjectProperty theProperty in this.m_PropertyList)
            {
                if (theProperty.TheTORDAVEXPropertyId is Globals.TORDAVEXPropertyIdentifier && 
                    propertyId == (Globals.TORDAVEXPropertyIdentifier)theProperty.TheTORDAVEXPropertyId)
                    return theProperty;
            }

            return null;
        }

        /// <summary>
        /// Parses the entire bracket-stripped text as the device instance; for example, "[1234]"
        /// gives 1234. Text that is not a whole unsigned number is logged and yields 0.
        /// </summary>
        public uint getDeviceInstanceNumber(string strInstance)
        {
            uint uInstance = 0;
            strInstance = strInstance.Replace("[", "");
            strInstance = strInstance.Replace("]", "");
            try
            {
                uInstance = Convert.ToUInt32(strInstance);
            }
            catch (System.Exception ex)
            {
                Globals.TCLogger.Write(
                     ex.Message + " " + ex.StackTrace,
                     "Error",
                     1,
                     1,
                     TraceEventType.Error,
                     "BACStageDeviceObject.getDeviceInstanceNumber(); Failed to get Object Instance Number from: " + strInstance,
                     null);
             }

            return uInstance;
        }

        /// <summary>
        /// Setting the raw line re-derives the other identity fields in a fixed order: name, then
        /// object type, then instance number. The instance is parsed from Name, so getName must run
        /// before it. Name's getter also reads the type, which is why the type is assigned before
        /// that call.
        /// </summary>
        public string RawLine
        {
            get { return m_RawLine; }
            set 
            { 
                m_RawLine = value;
                getName();
                this.m_BacObjectType = getBACstacObjectType(this.m_RawLine);
                m_InstanceNumber = getInstanceNumber(this.Name);
            }
        }

        /// <summary>
        /// Refines a generic input or output type from a "State" property. For ANALOG_INPUT,
        /// "Accumulator" gives ACCUMULATOR and "Binary" gives BINARY_INPUT; for ANALOG_OUTPUT,
        /// "Binary" gives BINARY_OUTPUT. All other types, and lists with no State property, return
        /// the argument unchanged. When several State properties exist they are applied in list
        /// order.
        /// </summary>
        public BACGlobals.BACstac_Object_Type FindObjectType(BACGlobals.BACstac_Object_Type theInputObjectType)
        {
            foreach (BACStageObjectProperty theProperty in this.m_PropertyList)
            {
                if (theProperty.Name.Trim() == "State")
                {
                    if (theInputObjectType == BACGlobals.BACstac_Object_Type.ANALOG_INPUT)
                    {
                        if (theProperty.Value.Trim() == " ")
                            theInputObjectType = BACGlobals.BACstac_Object_Type.ACCUMULATOR;
                        else if (theProperty.Value.Trim() == "Accumulator")
                            theInputObjectType = BACGlobals.BACstac_Object_Type.ACCUMULATOR;
                        else if (theProperty.Value.Trim() == "Binary")
                            theInputObjectType = BACGlobals.BACstac_Object_Type.BINARY_INPUT;

                    }
                    else if (theInputObjectType == BACGlobals.BACstac_Object_Type.ANALOG_OUTPUT)
                    {
                        if (theProperty.Value.Trim() == "Binary")
                            theInputObjectType = BACGlobals.BACstac_Object_Type.BINARY_OUTPUT;
                    }
                }
            }

            return theInputObjectType;

        }

        /// <summary>
        /// Returns the model-name property only for the Status local type. The last matching
        /// property wins, and the result is "" otherwise.
        /// </summary>
        public string getMyModelName()
        {
            string strResult = "";
            if (localObjectType == TORDAVEXLocalObjectType.Status)
                foreach (BACStageObjectProperty theProperty in this.m_PropertyList)
                {
                    if (theProperty.PropertyId == BACGlobals.BACstac_Property_ID.PROP_MODEL_NAME)
                        strResult = theProperty.Value;

                }
            return strResult;
        }

        /// <summary>
        /// Tests the backing field rather than BACStacObjectType, so this check does not trigger a
        /// State rescan. The last firmware-revision property wins, and the result is "" when there
        /// is none or the object is not a DEVICE.
        /// </summary>
        public string getMyFirmwareVersion()
        {
            string strResult = "";
            if (this.m_BacObjectType == BACGlobals.BACstac_Object_Type.DEVICE)
                foreach (BACStageObjectProperty theProperty in this.m_PropertyList)
                {
                    if (theProperty.PropertyId == BACGlobals.BACstac_Property_ID.PROP_FIRMWARE_REVISION)
                        strResult = theProperty.Value;

                }
            return strResult;
        }

        /// <summary>
        /// A DEVICE takes its name from its object-name property, the last one found. Every other
        /// type, or a device without that property, gets back the name passed in.
        /// </summary>
        public string getMyName(string objName)
        {
            if (this.m_BacObjectType == BACGlobals.BACstac_Object_Type.DEVICE)
                foreach (BACStageObjectProperty theProperty in this.m_PropertyList)
                {
                    if (theProperty.PropertyId == BACGlobals.BACstac_Property_ID.PROP_OBJECT_NAME)
                        objName = theProperty.Value; ;

                }
            return objName;
        }

        /// <summary>
        /// Reading this property is not side-effect free. Every get rescans the property list
        /// through FindObjectType and stores any reclassification, for example ANALOG_INPUT
        /// becoming BINARY_INPUT once a State "Binary" property is present.
        /// </summary>
        public BACGlobals.BACstac_Object_Type BACStacObjectType
        {
            get { this.m_BacObjectType = this.FindObjectType(this.m_BacObjectType); return m_BacObjectType; }
            set { m_BacObjectType = value; }
        }

        public uint InstanceNumber
        {
            get { return m_InstanceNumber; }
            set { m_InstanceNumber = value; }
        }

        /// <summary>
        /// The getter can overwrite the stored name for DEVICE objects through getMyName, so a
        /// value given to the setter may not be what a later get returns.
        /// </summary>
        public string Name
        {
            get { m_Name = this.getMyName(m_Name); return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// Appends the property without checking for duplicates or ordering the list.
        /// </summary>
        public void AddPropertyList(BACStageObjectProperty objectProp)
        {
            this.m_PropertyList.Add(objectProp);
        }

       /// <summary>
       /// Each read replaces the backing list with the output of a type-specific converter, so the
       /// conversion runs again on every access. Use BacStageOutputPropertyList for the unconverted
       /// list. The branch order matters: the four BACstac types are tested before the local types,
       /// and the local types before the remaining BACstac types. DEVICE, PROGRAM, ACCUMULATOR and
       /// any unmatched type get the list back unchanged.
       /// </summary>
       public ArrayList PropertyList
        {
           get
           {
               if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.NOTIFICATION_CLASS)
                   m_PropertyList = getNotificationClassProperty(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.TREND_LOG)
                   m_PropertyList = getTrendLogProperty(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.CALENDAR)
                   m_PropertyList = getCalendarEntryProperty(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.SCHEDULE)
                   m_PropertyList = getScheduleEntryProperty(m_PropertyList);
               else if (this.localObjectType == TORDAVEXLocalObjectType.InputTable)
               {
                   // The two tests are complements: a FileInstance of 125 uses the input-table
                   // converter and 126 (0x7E) or higher uses the control-basic-table converter, so
                   // one of them always runs.
                   if (this.FileInstance < 0x7E)
                       m_PropertyList = getInputTableEntryProperty(m_PropertyList);
                   else if (this.FileInstance >= 0x7E)
                       m_PropertyList = getControllBasicTableEntryProperty(m_PropertyList);
               }
               else if (this.localObjectType == TORDAVEXLocalObjectType.ControlBasic)
                   m_PropertyList = getControlBasicEntryProperty(m_PropertyList);
               else if (this.localObjectType == TORDAVEXLocalObjectType.Status)
                   m_PropertyList = getNetSensorEntryProperty(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PID)
                   m_PropertyList = getLoopProperty(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_INPUT)
                   m_PropertyList = getAnalogPropertyEntry(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_INPUT)
                   m_PropertyList = getBinaryPropertyEntry(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_VALUE)
                   m_PropertyList = getAnalogValuePropertyEntry(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_VALUE)
                   m_PropertyList = getBinaryValuePropertyEntry(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_OUTPUT)
                   m_PropertyList = getBinaryValuePropertyEntry(m_PropertyList);
               else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_OUTPUT)
                   m_PropertyList = getAnalogValuePropertyEntry(m_PropertyList);

               return m_PropertyList;
            }
            set
            {
                m_PropertyList=value;
            }

        }

        /// <summary>
        /// Returns the backing list directly, without the conversion the PropertyList getter
        /// applies, and has no setter.
        /// </summary>
        public ArrayList BacStageOutputPropertyList
        {
            get { return m_PropertyList; }
        }

        /// <summary>
        /// Prepares the list for output in three steps. It appends ObjectVersion "1" for every
        /// type, then appends type-specific defaults, then renames or blanks entries through
        /// adjustBacStagePropertyList. Each call appends again, so calling it twice duplicates
        /// these entries. An exception is swallowed and can leave the list partly appended and
        /// unsorted.
        /// </summary>
        public void GetOutputPropertyList()
        {
            try
            {
                // ObjectVersion is always 1
                BACStageObjectProperty bacStageProperty = new BACStageObjectProperty();
                bacStageProperty.MyBacStageDataValue.Name = "ObjectVersion";
                bacStageProperty.MyBacStageDataValue.Value = "1";
                m_PropertyList.Add(bacStageProperty);

                // A DEVICE gets AutoBaud "0" and its own instance number, and skips
                // adjustBacStagePropertyList. That method ignores devices anyway.
                if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.DEVICE)
                {
                    BACStageObjectProperty AutoBaud = new BACStageObjectProperty();
                    AutoBaud.MyBacStageDataValue.Name = "AutoBaud";
                    AutoBaud.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(AutoBaud);
                    BACStageObjectProperty bacDeviceProperty = new BACStageObjectProperty();
                    bacDeviceProperty.MyBacStageDataValue.Name = "DeviceInstance";
                    bacDeviceProperty.MyBacStageDataValue.Value = this.InstanceNumber.ToString();
                    m_PropertyList.Add(bacDeviceProperty);
                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_INPUT)
                {
                    // The State value written here is what FindObjectType reads on later type
                    // reads. Analog, Binary and Accumulator inputs each get matching State text
                    // plus zero low and high limits.
                    BACStageObjectProperty bacAnalogInputProperty = new BACStageObjectProperty();
                    bacAnalogInputProperty.MyBacStageDataValue.Name = "State";
                    bacAnalogInputProperty.MyBacStageDataValue.Value = "Analog";
                    m_PropertyList.Add(bacAnalogInputProperty);
                    BACStageObjectProperty bacLowLimitProperty = new BACStageObjectProperty();
                    bacLowLimitProperty.MyBacStageDataValue.Name = "LowLimitUINT";
                    bacLowLimitProperty.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(bacLowLimitProperty);
                    BACStageObjectProperty bacHighLimitProperty = new BACStageObjectProperty();
                    bacHighLimitProperty.MyBacStageDataValue.Name = "HighLimitUINT";
                    bacHighLimitProperty.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(bacHighLimitProperty);
                    adjustBacStagePropertyList(ref this.m_PropertyList);

                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_INPUT)
                {
                    BACStageObjectProperty bacBinaryInputProperty = new BACStageObjectProperty();
                    bacBinaryInputProperty.MyBacStageDataValue.Name = "State";
                    bacBinaryInputProperty.MyBacStageDataValue.Value = "Binary";
                    m_PropertyList.Add(bacBinaryInputProperty);
                    BACStageObjectProperty bacLowLimitProperty = new BACStageObjectProperty();
                    bacLowLimitProperty.MyBacStageDataValue.Name = "LowLimitUINT";
                    bacLowLimitProperty.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(bacLowLimitProperty);
                    BACStageObjectProperty bacHighLimitProperty = new BACStageObjectProperty();
                    bacHighLimitProperty.MyBacStageDataValue.Name = "HighLimitUINT";
                    bacHighLimitProperty.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(bacHighLimitProperty);
                    this.adjustBacStagePropertyList(ref this.m_PropertyList);
                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ACCUMULATOR)
                {
                    BACStageObjectProperty bacBinaryInputProperty = new BACStageObjectProperty();
                    bacBinaryInputProperty.MyBacStageDataValue.Name = "State";
                    bacBinaryInputProperty.MyBacStageDataValue.Value = "Accumulator";
                    m_PropertyList.Add(bacBinaryInputProperty);
                    BACStageObjectProperty bacLowLimitProperty = new BACStageObjectProperty();
                    bacLowLimitProperty.MyBacStageDataValue.Name = "LowLimitUINT";
                    bacLowLimitProperty.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(bacLowLimitProperty);
                    BACStageObjectProperty bacHighLimitProperty = new BACStageObjectProperty();
                    bacHighLimitProperty.MyBacStageDataValue.Name = "HighLimitUINT";
                    bacHighLimitProperty.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(bacHighLimitProperty);
                    this.adjustBacStagePropertyList(ref this.m_PropertyList);
                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_OUTPUT)
                {
                    // Outputs get only a State entry before adjustment; they get no limit entries.
                    BACStageObjectProperty bacStageProp = new BACStageObjectProperty();
                    bacStageProp.MyBacStageDataValue.Name = "State";
                    bacStageProp.MyBacStageDataValue.Value = "Analog";
                    m_PropertyList.Add(bacStageProp);
                    this.adjustBacStagePropertyList(ref this.m_PropertyList);

                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_OUTPUT)
                {
                    BACStageObjectProperty bacStageProp = new BACStageObjectProperty();
                    bacStageProp.MyBacStageDataValue.Name = "State";
                    bacStageProp.MyBacStageDataValue.Value = "Binary";
                    m_PropertyList.Add(bacStageProp);
                    this.adjustBacStagePropertyList(ref this.m_PropertyList);
                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_VALUE ||
                        this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_VALUE)
                {
                    this.adjustBacStagePropertyList(ref this.m_PropertyList);
                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PID)
                {
                    this.adjustBacStagePropertyList(ref this.m_PropertyList);
                }
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PROGRAM)
                {
                    // PROGRAM gets AutoRun "0". In the adjustment step, its ObjectName entry is
                    // kept instead of being renamed to "Name".
                    BACStageObjectProperty bacStageProp = new BACStageObjectProperty();
                    bacStageProp.MyBacStageDataValue.Name = "AutoRun";
                    bacStageProp.MyBacStageDataValue.Value = "0";
                    m_PropertyList.Add(bacStageProp);
                    this.adjustBacStagePropertyList(ref this.m_PropertyList);
                }

                // Put BacStageView nice after they are add
                if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_VALUE ||
                    this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_VALUE)
                    m_PropertyList.Sort(new ObjectValuePropertySort());
                else if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.PID)
                    m_PropertyList.Sort(new ObjectLoopPropertySort());
                else
                    m_PropertyList.Sort();
            }
            catch (System.Exception ex)
            {   
                string errMsg = ex.Message;
            }
        }

        /// <summary>
        /// Rewrites entries in place for any type other than DEVICE. Each entry is replaced with a
        /// new property object instead of being removed, so the count and the loop index stay valid
        /// during the walk. Exceptions, such as an element that is not a BACStageObjectProperty,
        /// are swallowed and leave the earlier replacements in place.
        /// </summary>
        protected void adjustBacStagePropertyList(ref ArrayList minputArrayList)
        {
            try
            {
                bool IsPropertyChanged = minputArrayList.IsReadOnly;
                if (this.BACStacObjectType != BACGlobals.BACstac_Object_Type.DEVICE)
                {
                    for (int i = 0; i < minputArrayList.Count; i++)
                    {
                        if (((BACStageObjectProperty)minputArrayList[i]).MyBacStageDataValue.Name == "DeviceInstance")
                        {
                            // DeviceInstance is blanked with an empty property rather than
                            // removed, keeping the position in the list.
                            BACStageObjectProperty bacStageObjProp = new BACStageObjectProperty();
                            minputArrayList[i] = bacStageObjProp;
                        }
                        else if (((BACStageObjectProperty)minputArrayList[i]).MyBacStageDataValue.Name == "ObjectName")
                        {
                            // Renames ObjectName to "Name" and keeps its value, except for PROGRAM
                            // objects.
                            if (BACStacObjectType != BACGlobals.BACstac_Object_Type.PROGRAM)
                            {
                                BactStageDataValuePair tmpNameVPair = new BactStageDataValuePair();
                                tmpNameVPair.Name = "Name";
                                tmpNameVPair.Value = ((BACStageObjectProperty)minputArrayList[i]).MyBacStageDataValue.Value;
                                BACStageObjectProperty bacStageObjProp = new BACStageObjectProperty();
                                bacStageObjProp.MyBacStageDataValue = tmpNameVPair;
                                minputArrayList[i] = bacStageObjProp;
                            }
                        }
                        else if (((BACStageObjectProperty)minputArrayList[i]).MyBacStageDataValue.Name == "MaxPresValue")
                        {
                            // For the three input types MaxPresValue becomes MaxPresValueUINT with
                            // the same value; every other type keeps it unchanged.
                            if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ANALOG_INPUT ||
                                this.BACStacObjectType == BACGlobals.BACstac_Object_Type.ACCUMULATOR ||
                                this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_INPUT)
                            {
                                BactStageDataValuePair tmpNameVPair = new BactStageDataValuePair();
                                tmpNameVPair.Name = "MaxPresValueUINT";
                                tmpNameVPair.Value = ((BACStageObjectProperty)minputArrayList[i]).MyBacStageDataValue.Value;
                                BACStageObjectProperty bacStageObjProp = new BACStageObjectProperty();
                                bacStageObjProp.MyBacStageDataValue = tmpNameVPair;
                                minputArrayList[i] = bacStageObjProp;
                            }
                        }
                        else if (((BACStageObjectProperty)minputArrayList[i]).MyBacStageDataValue.Name == "Units")
                        {
                            // Current Engineerunit system will not support BinaryOutput, Input, Value
                            if (this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_INPUT ||
                                 this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_OUTPUT ||
                                 this.BACStacObjectType == BACGlobals.BACstac_Object_Type.BINARY_VALUE)
                            {
                                // Binary objects have their Units value replaced by
                                // getBacStageBinaryUnit's result rather than keeping the value
                                // that was read.
                                BactStageDataValuePair tmpNameVPair = new BactStageDataValuePair();
                                tmpNameVPair.Name = "Units";
                                tmpNameVPair.Value = this.getBacStageBinaryUnit();
                                BACStageObjectProperty bacStageObjProp = new BACStageObjectProperty();
                                bacStageObjProp.MyBacStageDataValue = tmpNameVPair;
                                minputArrayList[i] = bacStageObjProp;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                string errMsg = ex.Message;
            }
        }

        /// <summary>
        /// Converts a 3-byte acknowledgement flag set, where only bytes 0 and 2 are read. For
        /// example, {1,0,1} gives "Normal/OffNormal", {0,0,1} gives "Normal" and {1,1,0} gives
        /// "OffNormal". Null, a length other than 3, or no flag set yields "Disabled".
        /// </summary>
        protected string getBacStageAcRequired(byte[] byteList)
        {
            string sResult = "Disabled";
            if (byteList != null && byteList.Length == 3) 
            {
                if (byteList[0] == 0x01 && byteList[2] == 0x01)
                    sResult = "Normal/OffNormal";
                else if (byteList[2] == 0x01)
                    sResult = "Normal";
                else if (byteList[0] == 0x01)
                    sResult = "OffNormal";
            }
            return sResult;
        }

        /// <summary>
        /// Same mapping as the byte-array overload, using the bytes of a BACnetBitString. An
        /// argument of any other type makes the cast throw InvalidCastException to the caller.
        /// </summary>
        protected string getBacStageAcRequired(object ackObj)
        {
            BACGlobals.BACnetBitString ackBit = (BACGlobals.BACnetBitString)ackObj;
            string sResult = "Disabled";
            byte[] byteList = ackBit.Bytes;
            if (byteList != null && byteList.Length == 3)
            {
                if (byteList[0] == 0x01 && byteList[2] == 0x01)
                    sResult = "Normal/OffNormal";
                else if (byteList[2] == 0x01)
                    sResult = "Normal";
                else if (byteList[0] == 0x01)
                    sResult = "OffNormal";
            }
            return sResult;
        }

        /// <summary>
        /// Packs the day bytes into a bitmask in which any nonzero byte i sets bit i. For example,
        /// {1,0,1,1,0,0,0} gives 1+4+8 = 13, returned as "13". An empty array returns "0".
        /// </summary>
        protected string getBacStageValidDay(byte[] byteList)
        {
            int decValidDay = 0;
            for (int i = 0; i < byteList.Length; i++)
            {
                int y = 1;
                if (byteList[i] > 0)
                {
                    decValidDay = decValidDay | y << i;
                }
            }
            return decValidDay.ToString();
        }
    }
}
