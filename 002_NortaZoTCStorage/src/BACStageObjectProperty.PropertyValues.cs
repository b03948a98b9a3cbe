/*
 * Converts property values back and forth between the text shown on the BacStage side and the
 * values BAC.NET uses. It covers device type names, schedule and log-interval times, program
 * states and requests, and notification types. It also handles status, event-enable, acknowledge
 * and limit bit arrays, polarity, alarm values, loop action, and object references written as
 * mnemonics. Most converters come in pairs, one for each direction, and input they don't recognise
 * falls back to a fixed default instead of throwing. Every builder of an object reference parses
 * its mnemonic through getBacObj, and no method keeps state between calls.
 */
using System;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageObjectProperty : IComparable
    {
        #region BacStage<-> BAC.NET Property Converter
        /// <summary>
        /// Maps a BacStage display name to its BAC.NET device type token, for example "Volts 0-5"
        /// becomes "Volts_0_to_5". The checks run top to bottom and the first equal string wins, so
        /// a display name listed twice only ever returns its first token. Any name not listed,
        /// including null, comes back unchanged.
        /// </summary>
        protected string getDeviceType(string deviceTypeStr)
        {
            if (deviceTypeStr == "Volts 0-5")
                return "Volts_0_to_5";
            else if (deviceTypeStr == "TORDAVEX10K Type II")
                return "TORDAVEX10K_Type_II";
            else if (deviceTypeStr == "TORDAVEX10K Type III")
                return "TORDAVEX10K_Type_III";
            else if (deviceTypeStr == "Amperes 0-100")
                return "AMPS_0_to_100";
            else if (deviceTypeStr == "mA 0-20")
                return "MA_0_to_20";
            else if (deviceTypeStr == "PSI 0-20")
                return "PSI_0_to_20";
            else if (deviceTypeStr == "Volts 0-100% 0-5")
                return "VOLTS_100%_0_to_5";
            else if (deviceTypeStr == "mA 0-100% 4-20")
                return "MA_100%_4_to_20";
            else if (deviceTypeStr == "FPM 0-3000")
                return "FPM_0_to_3000";
            else if (deviceTypeStr == "Table 4")
                return "TABLE_4";
            else if (deviceTypeStr == "Table 5")
                return "TABLE_5";
            else if (deviceTypeStr == "Custom")
                return "CUSTOM";
            else if (deviceTypeStr == "Pulse")
                return "PULSE";

            else if (deviceTypeStr == "Volts 0-10")
                return "0_10Volts";
            else if (deviceTypeStr == "mA 0-20")
                return "0_20milliamps";
            else if (deviceTypeStr == "PSI 0-20")
                return "0_20Psi";
            else if (deviceTypeStr == "0-100% Open")
                return "0_100%_Open";
            else if (deviceTypeStr == "0-100%")
                return "0-100%";

            else
                return deviceTypeStr;
        }
        #region BAC.NET to BacStage

        /// <summary>
        /// Reverse of getDeviceType, turning a BAC.NET token back into its display name, for
        /// example "TABLE_4" becomes "Table 4". Tokens not listed, and null, come back unchanged.
        /// </summary>
        protected string getbacStageDeviceType(string deviceTypeStr)
        {
            if (deviceTypeStr == "Volts_0_to_5")
                return "Volts 0-5";
            else if (deviceTypeStr == "TORDAVEX10K_Type_II")
                return "TORDAVEX10K Type II";
            else if (deviceTypeStr == "TORDAVEX10K_Type_III")
                return "TORDAVEX10K Type III";
            else if (deviceTypeStr == "AMPS_0_to_100")
                return "Amperes 0-100";
            else if (deviceTypeStr == "MA_0_to_20")
                return "mA 0-20";
            else if (deviceTypeStr == "PSI_0_to_20")
                return "PSI 0-20";
            else if (deviceTypeStr == "VOLTS_100%_0_to_5")
                return "Volts 0-100% 0-5";
            else if (deviceTypeStr == "MA_100%_4_to_20")
                return "mA 0-100% 4-20";
            else if (deviceTypeStr == "FPM_0_to_3000")
                return "FPM 0-3000";
            else if (deviceTypeStr == "TABLE_4")
                return "Table 4";
            else if (deviceTypeStr == "TABLE_5")
                return "Table 5";
            else if (deviceTypeStr == "CUSTOM")
                return "Custom";
            else if (deviceTypeStr == "PULSE")
                return "Pulse";
            else if (deviceTypeStr == "0_10Volts")
                return "Volts 0-10";
            else if (deviceTypeStr == "0_20milliamps")
                return "mA 0-20";
            else if (deviceTypeStr == "0_20Psi")
                return "PSI 0-20";
            else if (deviceTypeStr == "0_100%_Open")
                return "0-100% Open";
            else if (deviceTypeStr == "0-100%")
                return "0-100%";

            else
                return deviceTypeStr;
        }
        #endregion
        #endregion
        #region BAC.NET -> BacStage
        /// <summary>
        /// Parses a schedule time string into a DateTime whose date is always fixed at 2009-12-01,
        /// so callers should only use its time of day.
        /// </summary>
        protected DateTime getScheduleTime(string strTime)
        {
            // Default result: midnight. It is returned for empty, null, unspecified ("--") or
            // malformed input, and when the parsed fields are out of range.
            DateTime tempDt = new DateTime(2009, 12, 1, 0, 0, 0);
            try
            {
                // A string containing "--" counts as an unspecified time and keeps the midnight
                // default.
                if (strTime.IndexOf("--") == -1)
                {
                    string[] splitTime = strTime.Split(':');
                    // Only the three-part "h:mm:ss" form is parsed. Any other number of
                    // colon-separated parts keeps the default.
                    if (splitTime.Length == 3)
                    {
                        if (splitTime[0].Trim().Length > 0)
                        {
                            int hour = ConvertInt(splitTime[0]);
                            int min = ConvertInt(splitTime[1]);
                            // The seconds part may carry an AM/PM suffix after a space. Without
                            // exactly one space, the seconds stay 0 and the hour is taken as
                            // 24-hour.
                            String[] sec = splitTime[2].Split(' ');
                            int second = 0;
                            if (sec.Length == 2)
                            {
                                second = ConvertInt(sec[0]);
                                // 12-hour to 24-hour conversion. "1:30:15 PM" gives 13:30:15,
                                // "12:05:00 AM" gives 00:05:00, and "12:10:00 PM" stays at hour
                                // 12.
                                if (sec[1].ToUpper() == "PM" && hour < 12)
                                    hour += 12;
                                else if (sec[1].ToUpper() == "AM" && hour == 12)
                                    hour = 0;
                            }
                            // Throws for values such as hour 25 or minute 60. The catch below
                            // turns that into the midnight default.
                            tempDt = new DateTime(2009, 12, 1, hour, min, second);
                        }

                    }
                }
            }
            catch { }
            return tempDt;
        }

        /// <summary>
        /// Splits "hh:mm:ss" into a BACTime, for example "08:15:30" gives Hour 8, Minute 15, Second
        /// 30. Any other shape returns a freshly constructed BACTime with its default fields.
        /// </summary>
        protected BACTime getBacTime(string bacStr)
        {
            BACTime bacTim = new BACTime();
            string[] splitTime = bacStr.Split(':');
            if (splitTime.Length == 3)
            {
                bacTim.Hour = ConvertInt(splitTime[0]);
                bacTim.Minute = ConvertInt(splitTime[1]);
                bacTim.Second = ConvertInt(splitTime[2]);
            }
            return bacTim;

        }

        /// <summary>
        /// Converts "hh:mm:ss" into a log interval counted in hundredths of a second. Strings that
        /// are not in three parts give 0.
        /// </summary>
        protected uint getLogInterval(string bacStr)
        {
            uint logIntVal = 0;
            string[] splitTime = bacStr.Split(':');
            if (splitTime.Length == 3)
            {
                // Each unit is scaled to hundredths. For "01:02:03" this gives 360000 + 12000 +
                // 300 = 372300.
                uint hourVal = ConvertUint(splitTime[0]) * 60 * 60 * 100;
                uint minVal = ConvertUint(splitTime[1]) * 60 * 100;
                uint secVal = ConvertUint(splitTime[2]) * 100;
                logIntVal = hourVal + minVal + secVal;
            }
            return logIntVal;
        }
        #endregion
        #region BacStage -> BAC.NET

        /// <summary>
        /// Inverse of getLogInterval: turns hundredths of a second into an "hh:mm:ss" string,
        /// dropping any leftover hundredths.
        /// </summary>
        protected string getBacStageLogInterval(uint hundredthsOfSeconds)
        {
            // Worked example for 372300: hours = 372300 / 360000 = 1, minutes = (372300 % 360000)
            // / 6000 = 12300 / 6000 = 2, seconds = (372300 % 6000) / 100 = 300 / 100 = 3, giving
            // "01:02:03". The value 150 gives "00:00:01".
            uint hours = hundredthsOfSeconds / (60 * 60 * 100);
            uint min = ((hundredthsOfSeconds % (60 * 60 * 100)) / (60 * 100));
            uint sec = ((hundredthsOfSeconds % (60 * 100)) / 100);
            // The "00" format pads to at least two digits but does not cap them, so 100 hours or
            // more prints three or more hour digits.
            string worksStr = hours.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
            return worksStr;
        }

        /// <summary>
        /// Casts the raw number to a program state and returns its display word. A number that
        /// matches none of the six listed states yields an empty string.
        /// </summary>
        protected string getProgState(uint inState)
        {
            BACstac_Program_State pState = (BACstac_Program_State)inState;
            string progState = "";
            if (pState == BACstac_Program_State.ProgramState_IDLE)
                progState = "Idle";
            else if (pState == BACstac_Program_State.ProgramState_LOADING)
                progState = "Loading";
            else if (pState == BACstac_Program_State.ProgramState_RUNNING)
                progState = "Running";
            else if (pState == BACstac_Program_State.ProgramState_WAITING)
                progState = "Waiting";
            else if (pState == BACstac_Program_State.ProgramState_HALT)
                progState = "Halted";
            else if (pState == BACstac_Program_State.ProgramState_UNLOADING)
                progState = "Unloading";

            return progState;
        }


        /// <summary>
        /// Display word back to program state. An unrecognised word yields the enum's default
        /// value, which is numeric zero, rather than an error.
        /// </summary>
        protected BACstac_Program_State getProgState(string progState)
        {
            BACstac_Program_State pState = new BACstac_Program_State();
            if (progState == "Idle")
                pState = BACstac_Program_State.ProgramState_IDLE;
            else if (progState == "Loading")
                pState = BACstac_Program_State.ProgramState_LOADING;
            else if (progState == "Running")
                pState = BACstac_Program_State.ProgramState_RUNNING;
            else if (progState == "Waiting")
                pState = BACstac_Program_State.ProgramState_WAITING;
            else if (progState == "Halted")
                pState = BACstac_Program_State.ProgramState_HALT;
            else if (progState == "Unloading")
                pState = BACstac_Program_State.ProgramState_UNLOADING;
            return pState;
        }

        /// <summary>
        /// Formats the referenced object as its mnemonic, keeping only the object identifier and
        /// not the property id. A null reference gives an empty string.
        /// </summary>
        protected string getBacStageObjectPropRef(BACnetObjectPropertyReference refObj)
        {
            string refStr = "";
            if (refObj != null)
            {
                refStr = refObj.ObjectID.ToMnemonic();
            }
            return refStr;
        }
        /// <summary>
        /// Same as getBacStageObjectPropRef, but for a setpoint reference. The property id is not
        /// included and null gives an empty string.
        /// </summary>
        protected string getBacStageObjectSetPointPropRef(BACnetSetpointReference refObj)
        {
            string refStr = "";
            if (refObj != null)
            {
                refStr = refObj.ObjectIdentifier.ToMnemonic();
            }
            return refStr;
        }
        #endregion

        #region BacStage->BAC.NET
        /// <summary>
        /// Builds a setpoint reference from a mnemonic such as "AV12". getBacObj supplies the
        /// object type and instance, and the caller supplies the property.
        /// </summary>
        protected BACnetSetpointReference getObjectSetPointPropRef(string refStr, BACstac_Property_ID propertyID)
        {
            BACnetSetpointReference refSetObj = new BACnetSetpointReference();
            uint bacInst = 0;
            // Starts at type value 0 so that a mnemonic with no recognised type token leaves the
            // type at 0.
            BACstac_Object_Type objType = 0;
            getBacObj(refStr, ref bacInst, ref objType);
            refSetObj.ObjectIdentifier.ObjectInstance = bacInst;
            refSetObj.ObjectIdentifier.ObjectType = objType;
            refSetObj.PropertyID = propertyID;
            return refSetObj;
        }
        /// <summary>
        /// Same as getObjectSetPointPropRef, but returns an object-property reference. The type
        /// falls back to value 0 when no token is recognised.
        /// </summary>
        protected BACnetObjectPropertyReference getObjectPropRef(string refStr, BACstac_Property_ID propertyID)
        {
            BACnetObjectPropertyReference refObj = new BACnetObjectPropertyReference();
            uint bacInst = 0;
            BACstac_Object_Type objType = 0;
            getBacObj(refStr, ref bacInst, ref objType);
            refObj.ObjectID.ObjectInstance = bacInst;
            refObj.ObjectID.ObjectType = objType;
            refObj.PropertyID = propertyID;
            return refObj;
        }
        #endregion

        #region BacStage<->BAC.NET
        /// <summary>
        /// Casts the raw number to a program change request and returns its verb. Unlisted numbers
        /// give an empty string.
        /// </summary>
        protected string getbacStageProgChange(uint inState)
        {
            BACstac_Program_Request pState = (BACstac_Program_Request)inState;
            string progState = "";
            if (pState == BACstac_Program_Request.ProgramRequest_HALT)
                progState = "Halt";
            else if (pState == BACstac_Program_Request.ProgramRequest_READY)
                progState = "Ready";
            else if (pState == BACstac_Program_Request.ProgramRequest_LOAD)
                progState = "Load";
            else if (pState == BACstac_Program_Request.ProgramRequest_RUN)
                progState = "Run";
            else if (pState == BACstac_Program_Request.ProgramRequest_RESTART)
                progState = "Restart";
            else if (pState == BACstac_Program_Request.ProgramRequest_UNLOAD)
                progState = "Unload";

            return progState;
        }

        /// <summary>
        /// Request verb back to program change request. An unrecognised verb gives the enum's
        /// default, numeric zero.
        /// </summary>
        protected BACstac_Program_Request getProgChange(string progState)
        {
            BACstac_Program_Request pState = new BACstac_Program_Request();
            if (progState == "Halt")
                pState = BACstac_Program_Request.ProgramRequest_HALT;
            else if (progState == "Ready")
                pState = BACstac_Program_Request.ProgramRequest_READY;
            else if (progState == "Load")
                pState = BACstac_Program_Request.ProgramRequest_LOAD;
            else if (progState == "Run")
                pState = BACstac_Program_Request.ProgramRequest_RUN;
            else if (progState == "Restart")
                pState = BACstac_Program_Request.ProgramRequest_RESTART;
            else if (progState == "Unload")
                pState = BACstac_Program_Request.ProgramRequest_UNLOAD;
            return pState;

        }


        /// <summary>
        /// Encoding used here: "Alarm" is 0, "Event" is 1, and any other text, including an empty
        /// string, is 2.
        /// </summary>
        protected uint getNotificationType(string notificationType)
        {
            if (notificationType == "Event")
                return 1;
            else if (notificationType == "Alarm")
                return 0;
            else
                return 2;
        }

        /// <summary>
        /// Inverse of getNotificationType. Only 0 and 1 have names, so the 2 produced for unknown
        /// text comes back as an empty string.
        /// </summary>
        protected string getBACStageNotificationType(uint notificationType)
        {
            if (notificationType == 1) return "Event";
            else if (notificationType == 0) return "Alarm";
            else return string.Empty;
        }
        #endregion

        #region BacStage <-> BAC.NET
        /// <summary>
        /// Turns a four-entry status flag array into text joined with "/". The positions are, in
        /// order, In_Alarm, Fault, Overridden and Out_Of_Service, and only a byte equal to 1 counts
        /// as set.
        /// </summary>
        protected string getStatuesFlagForBACStage(byte[] byteList)
        {
            string[] statusFlag = new string[4];
            string worksStr = "";
            // Null or any length other than 4 gives an empty string.
            if (byteList != null && byteList.Length == 4)
            {
                if (byteList[0] == 1) statusFlag[0] = "In_Alarm";
                if (byteList[1] == 1) statusFlag[1] = "Fault";
                if (byteList[2] == 1) statusFlag[2] = "Overridden";
                if (byteList[3] == 1) statusFlag[3] = "Out_Of_Service";
                int count = 0;
                // Walks the positions in fixed order and puts "/" only between set flags. For
                // example {1,0,0,1} gives "In_Alarm/Out_Of_Service" and all zeros give "".
                for (int i = 0; i < 4; i++)
                {
                    if (byteList[i] == 1)
                    {
                        if (count > 0)
                            worksStr = worksStr + "/";
                        worksStr = worksStr + statusFlag[i];
                        count++;
                    }
                }

            }
            return worksStr;
        }

        /// <summary>
        /// Reads a three-entry event-enable array where index 0 means OffNormal and index 2 means
        /// Normal. Index 1 is never read. {1,0,1} gives "Normal/OffNormal", and null or a wrong
        /// length gives "Disabled".
        /// </summary>
        protected string getBACStageEventEnable(byte[] byteList)
        {
            string worksStr = "Disabled";
            if (byteList != null && byteList.Length == 3)
            {
                if (byteList[0] == 1 && byteList[2] == 1)
                    worksStr = "Normal/OffNormal";
                else if (byteList[2] == 1)
                    worksStr = "Normal";
                else if (byteList[0] == 1)
                    worksStr = "OffNormal";
            }
            return worksStr;
        }

        /// <summary>
        /// Inverse of getBACStageEventEnable. It returns three bytes with index 2 for Normal and
        /// index 0 for OffNormal, and everything else, such as "Disabled", stays all zero.
        /// </summary>
        protected byte[] getEventEnable(string eventEnableString)
        {
            byte[] eventEnable = new byte[3];
            Array.Clear(eventEnable, 0, 3);
            // The slash form is position-sensitive: only "Normal" before the slash and "OffNormal"
            // after it set bits. "OffNormal/Normal" therefore sets neither, and parts after a
            // second slash are ignored. A null string throws here.
            if (eventEnableString.IndexOf('/') != -1)
            {
                string[] splitString = eventEnableString.Split('/');
                if (splitString.Length > 1)
                {
                    if (splitString[0] == "Normal")
                        eventEnable[2] = 1;
                    if (splitString[1] == "OffNormal")
                        eventEnable[0] = 1;
                }
            }
            else if (eventEnableString == "OffNormal")
                eventEnable[0] = 1;
            else if (eventEnableString == "Normal")
                eventEnable[2] = 1;

            return eventEnable;
        }

        /// <summary>
        /// Inverse of getStatuesFlagForBACStage, using substring search. Order and separator don't
        /// matter, so "Fault/Overridden" gives {0,1,1,0}.
        /// </summary>
        protected byte[] getStatusFlags(string statusString)
        {
            byte[] statusFlags = new byte[4];
            Array.Clear(statusFlags, 0, 4);
            if (statusString.IndexOf("In_Alarm") != -1)
                statusFlags[0] = 1;
            if (statusString.IndexOf("Fault") != -1)
                statusFlags[1] = 1;
            if (statusString.IndexOf("Overridden") != -1)
                statusFlags[2] = 1;
            if (statusString.IndexOf("Out_Of_Service") != -1)
                statusFlags[3] = 1;
            return statusFlags;
        }

        /// <summary>
        /// Same layout and parsing rules as getEventEnable: index 2 for Normal, index 0 for
        /// OffNormal, and "Normal" must come before "OffNormal" in the slash form.
        /// </summary>
        protected byte[] getAckRequired(string ackRequiredStr)
        {
            byte[] ackRequired = new byte[3];
            Array.Clear(ackRequired, 0, 3);

            if (ackRequiredStr.IndexOf('/') != -1)
            {
                string[] splitString = ackRequiredStr.Split('/');
                if (splitString.Length > 1)
                {
                    if (splitString[0] == "Normal")
                        ackRequired[2] = 1;
                    if (splitString[1] == "OffNormal")
                        ackRequired[0] = 1;
                }
            }
            else if (ackRequiredStr == "OffNormal")
                ackRequired[0] = 1;
            else if (ackRequiredStr == "Normal")
                ackRequired[2] = 1;

            return ackRequired;
        }

        /// <summary>
        /// Reads a two-entry limit array with index 0 as Low and index 1 as High. {1,1} gives
        /// "Low/High" and any other length gives "Disabled". A null array throws.
        /// </summary>
        protected string getBacStageLimitEnable(byte[] bytelist)
        {
            string limitEnable = "Disabled";
            if (bytelist.Length == 2)
            {
                if (bytelist[0] == 1 && bytelist[1] == 1)
                    limitEnable = "Low/High";
                else if (bytelist[0] == 1)
                    limitEnable = "Low";
                else if (bytelist[1] == 1)
                    limitEnable = "High";
            }
            return limitEnable;
        }

        /// <summary>
        /// Inverse of getBacStageLimitEnable. In the slash form, "Low" must come first and "High"
        /// second, and unrecognised text gives {0,0}.
        /// </summary>
        protected byte[] getLimitEnable(string strLimitEnable)
        {

            byte[] eventEnable = new byte[2];
            Array.Clear(eventEnable, 0, 2);
            if (strLimitEnable.IndexOf('/') != -1)
            {
                string[] splitString = strLimitEnable.Split('/');
                if (splitString.Length > 1)
                {
                    if (splitString[0] == "Low")
                        eventEnable[0] = 1;
                    if (splitString[1] == "High")
                        eventEnable[1] = 1;
                }
            }
            else if (strLimitEnable == "Low")
                eventEnable[0] = 1;
            else if (strLimitEnable == "High")
                eventEnable[1] = 1;

            return eventEnable;

        }

        /// <summary>
        /// Maps 0 to "Normal" and every other value to "Reverse".
        /// </summary>
        protected string getBacStagePolarity(uint tempUint)
        {
            string polarityString = "Reverse";
            if (tempUint == 0)
                polarityString = "Normal";
            return polarityString;
        }

        /// <summary>
        /// Only the exact text "Normal" maps to 0. Anything else, including "Reverse" and unknown
        /// text, maps to 1.
        /// </summary>
        protected uint getPolarity(string strPolarity)
        {
            uint polarity = 1;
            if (strPolarity == "Normal")
                polarity = 0;
            return polarity;
        }

        /// <summary>
        /// Formats an alarm value by its runtime type. A uint reads as Inactive for 0 and Active
        /// otherwise, and a double uses its ToString for the current culture. Any other type, or
        /// null, gives an empty string.
        /// </summary>
        protected string getBacStageAlarmValue(object tempUintObj)
        {
            if (tempUintObj is uint)
            {
                uint tempUint = (uint)tempUintObj;
                string stateFlag = "Active";
                if (tempUint == 0)
                    stateFlag = "Inactive";
                return stateFlag;
            }
            else if (tempUintObj is double)
            {
                double tempDub = (double)tempUintObj;
                return tempDub.ToString();
            }
            return "";
        }

        /// <summary>
        /// Only the exact text "Inactive" maps to 0, and all other text maps to 1. Numeric strings
        /// that getBacStageAlarmValue produced from doubles are therefore not parsed back.
        /// </summary>
        protected uint getAlarmValue(string strAlarm)
        {
            uint alarmValue = 1;
            if (strAlarm == "Inactive")
                alarmValue = 0;
            return alarmValue;
        }

        /// <summary>
        /// Only 1 reads as "Reverse", and every other value reads as "Direct".
        /// </summary>
        protected string getBacStageLoopAction(uint tUint)
        {
            string acString = "Direct";
            if (tUint == 1)
                acString = "Reverse";

            return acString;
        }

        /// <summary>
        /// Only "Reverse" maps to 1, and everything else maps to 0.
        /// </summary>
        protected uint getLoopAction(string strAction)
        {
            uint actVal = 0;
            if (strAction == "Reverse")
                actVal = 1;
            return actVal;
        }

        /// <summary>
        /// Formats the object part of a device-and-object reference as its mnemonic. The device and
        /// property parts are not included, and null gives an empty string.
        /// </summary>
        protected string getBacStageDeviceObjectRef(BACnetDeviceAndObjectPropertyReference deviceObjectPropRef)
        {
            string tempStr = "";
            if (deviceObjectPropRef != null)
            {
                tempStr = deviceObjectPropRef.ObjectID.ToMnemonic();
            }
            return tempStr;
        }

        /// <summary>
        /// Builds a single device-and-object reference for the Present_Value property from one
        /// mnemonic. An empty string, or text containing a comma, returns null, so callers must
        /// check for null and cast the object result.
        /// </summary>
        protected object getDeviceObjectRef(string objList)
        {
            object tempObj = null;
            uint recInst = 0;
            // Default type if getBacObj finds no type token: a mnemonic without one becomes an
            // analog output.
            BACstac_Object_Type recType = BACstac_Object_Type.OBJECT_ANALOG_OUTPUT;
            if (objList.IndexOf(',') == -1 && objList != String.Empty)
            {
                BACnetDeviceAndObjectPropertyReference devObjPR = new BACnetDeviceAndObjectPropertyReference();
                getBacObj(objList, ref recInst, ref recType);
                devObjPR.ObjectID.ObjectType = recType;
                devObjPR.ObjectID.ObjectInstance = recInst;
                devObjPR.PropertyID = BACstac_Property_ID.PROP_PRESENT_VALUE;
                tempObj = devObjPR;
            }
            return tempObj;
        }

        /// <summary>
        /// Parses a mnemonic into an object type and an instance number through the ref parameters.
        /// The type is decided by the first token found anywhere in the text, checked in the order
        /// BV, AV, AI, BI, ACC, AO, BO. If no token matches, bacObjType keeps whatever the caller
        /// passed in.
        /// </summary>
        protected void getBacObj(string objS, ref uint tempU, ref BACstac_Object_Type bacObjType)
        {
            if (objS.Contains("BV"))
            {
                bacObjType = BACstac_Object_Type.OBJECT_BINARY_VALUE;
            }
            else if (objS.Contains("AV"))
            {
                bacObjType = BACstac_Object_Type.OBJECT_ANALOG_VALUE;
            }
            else if (objS.Contains("AI"))
            {
                bacObjType = BACstac_Object_Type.OBJECT_ANALOG_INPUT;
            }
            else if (objS.Contains("BI"))
            {
                bacObjType = BACstac_Object_Type.OBJECT_BINARY_INPUT;
            }
            else if (objS.Contains("ACC"))
            {
                bacObjType = BACstac_Object_Type.OBJECT_ACCUMULATOR;
            }
            else if (objS.Contains("AO"))
            {
                bacObjType = BACstac_Object_Type.OBJECT_ANALOG_OUTPUT;
            }
            else if (objS.Contains("BO"))
            {
                bacObjType = BACstac_Object_Type.OBJECT_BINARY_OUTPUT;
            }
            string worksStr = "";
            // The instance is made by joining every digit in the text, wherever it appears. "AV12"
            // gives 12 and "AI1-5" gives 15.
            for (int i = 0; i < objS.Length; i++)
            {
                if (Char.IsDigit(objS[i]))
                {
                    worksStr = worksStr + objS[i];
                }
            }
            tempU = ConvertUint(worksStr);
        }

        #endregion
    }
}
