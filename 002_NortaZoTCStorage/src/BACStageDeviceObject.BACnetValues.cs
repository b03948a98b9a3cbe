/*
 * Converts between stored integers or text and the BACnet schedule, calendar and object-reference
 * values the device object works with. The integer helpers range-check a week, day, month or
 * selection index before casting it to the matching enum, and fall back to a default value
 * otherwise. getBacStageScheduleDefault renders a schedule default as "Active", "Inactive", a
 * number or "NULL" and reports a data-type code. getScheduleDefault parses that text back into a
 * value and a BACnet data type. The object and calendar parsers take the object type from a letter
 * code in the string and build the instance number from all of the string's digits.
 */
using System;
using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : IComparable
    {

        #region Method Functions
        /// <summary>
        /// Only 1 to 6 are cast directly. Anything else, including 0 and 7, yields UNSPECIFIED, so
        /// 3 becomes (BACstac_Week_Of_Month)3 and 7 becomes UNSPECIFIED.
        /// </summary>
        protected BACstac_Week_Of_Month getBacWeekOfMonth(int weekMonth)
        {
            BACstac_Week_Of_Month tempWeekOfMonth=BACstac_Week_Of_Month.UNSPECIFIED;
            if (weekMonth< 7 && weekMonth>0)
            {
                tempWeekOfMonth= (BACstac_Week_Of_Month)weekMonth;
            }
            return tempWeekOfMonth;
        }

        /// <summary>
        /// Values 1 to 7 are cast directly. Outside that range the result is
        /// default(BACstac_Day_Of_Week), the enum's zero value.
        /// </summary>
        protected BACstac_Day_Of_Week getBacDayOfWeek(int dayWeek)
        {
            BACstac_Day_Of_Week tempBacDayOfWeek = default(BACstac_Day_Of_Week);
            if (dayWeek < 8 && dayWeek > 0)
            {
                tempBacDayOfWeek= (BACstac_Day_Of_Week)dayWeek;
            }
            return tempBacDayOfWeek;
        }

        /// <summary>
        /// The accepted range is 1 to 14, so 13 and 14 are cast through as well. Zero, negative
        /// numbers and anything from 15 up give the enum's zero value.
        /// </summary>
        protected BACstac_Month getBacMonth (int month)
        {
            BACstac_Month tempBacMonth = default(BACstac_Month);
            if (month<15 && month> 0)
            {
                tempBacMonth=(BACstac_Month)month;
            }
            return tempBacMonth;
        }

        /// <summary>
        /// Returns the same code strings that getBacStageScheduleDefault writes into datype: "9"
        /// for the three binary object types and "4" for every other type.
        /// </summary>
        protected string getBacStageScheduleDataType(BACstac_Object_Type bacObjType)
        {
            string temStr = "4";
            if (bacObjType == BACstac_Object_Type.OBJECT_BINARY_INPUT || bacObjType == BACstac_Object_Type.OBJECT_BINARY_OUTPUT || bacObjType == BACstac_Object_Type.OBJECT_BINARY_VALUE)
            {
                temStr = "9";
            }
            return temStr;
        }

        /// <summary>
        /// datype becomes "9" for boolean and enumerated values and "4" for real values. Any other
        /// data type leaves datype untouched and returns "NULL". A null objValue returns "NULL"
        /// before datype is set.
        /// </summary>
        protected string getBacStageScheduleDefault(object objValue, BACstac_Data_Type temBacType, ref string datype)
        {
            string tempStr = "NULL";
            try
            {
                if (objValue == null)
                {
                    return tempStr;
                }
                if (temBacType == BACstac_Data_Type.BAC_BOOLEAN)
                {
                    datype = "9";
                    // For BAC_BOOLEAN only a uint or uint[] is read. Any other object keeps
                    // temlong at 0 and so reports "Inactive", while uint 5 reports "Active".
                    uint temlong = 0;
                    if (objValue is uint)
                    {
                        temlong = (uint)objValue;
                    }
                    else if (objValue is uint[])
                    {
                        // An empty array throws here. The catch then returns "NULL", but datype
                        // has already been set to "9".
                        temlong = ((uint[])objValue)[0];
                    }
                    if (temlong == 0)
                    {
                        tempStr = "Inactive";
                    }
                    else
                    {
                        tempStr = "Active";
                    }
                }
                else if (temBacType == BACstac_Data_Type.BAC_REAL)
                {
                    datype = "4";
                    // ToString uses the current culture, so the decimal separator depends on the
                    // thread's culture. A value of any type other than the four listed leaves
                    // "NULL".
                    if (objValue is double)
                    {
                        tempStr = ((double)objValue).ToString();
                    }
                    else if (objValue is double[])
                    {
                        tempStr = ((double[])objValue)[0].ToString();
                    }
                    else if (objValue is float)
                    {
                        tempStr = ((float)objValue).ToString();
                    }
                    else if (objValue is float[])
                    {
                        tempStr = ((float[])objValue)[0].ToString();
                    }

                }
                else if (temBacType == BACstac_Data_Type.BAC_ENUMERATED)
                {
                    datype = "9";
                    // An enumerated value is read only as a bool or bool[]. An empty array or any
                    // other type leaves the result "NULL".
                    if (objValue is bool)
                    {
                        if ((bool)objValue)
                        {
                            tempStr = "Active";
                        }
                        else
                        {
                            tempStr = "Inactive";
                        }
                    }
                    else if (objValue is bool[])
                    {
                        bool[] temBool = (bool[])objValue;
                        if (temBool != null)
                        {
                            if (temBool.Length > 0)
                            {
                                if (temBool[0])
                                {
                                    tempStr = "Active";
                                }
                                else
                                {
                                    tempStr = "Inactive";
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed, and whatever tempStr held when the failure happened is
                // returned.
                string temStr = ex.Message;
            }
            return tempStr;
        }


        /// <summary>
        /// Sets tempO and tempBacType from the text by case-sensitive substring tests, so "Active"
        /// and "Inactive" map back to boolean uint values.
        /// </summary>
        protected void getScheduleDefault(string intStr, ref object tempO, ref BACstac_Data_Type tempBacType)
        {
            // A null intStr throws at the first IndexOf, and the empty catch leaves both ref
            // arguments as they were passed in.
            try
            {
                uint tempUint = 0;
                // "Inactive" must be tested before "Active" because it contains "Active" as a
                // substring. Reversing the tests would turn every "Inactive" into 1.
                if (intStr.IndexOf("Inactive") != -1)
                {
                    tempBacType = BACstac_Data_Type.BAC_BOOLEAN;
                    // The value is boxed as a uint 0, the same form getBacStageScheduleDefault
                    // reads for BAC_BOOLEAN.
                    tempO = tempUint;
                }
                else if (intStr.IndexOf("Active") != -1)
                {
                    tempBacType = BACstac_Data_Type.BAC_BOOLEAN;
                    tempUint = 1;
                    tempO = tempUint;
                }
                else if (intStr.IndexOf("NULL") != -1)
                {
                    tempBacType = BACstac_Data_Type.BAC_NULL;
                    // For BAC_NULL, tempO holds the original string rather than null.
                    tempO = intStr;
                }
                else
                {
                    tempBacType = BACstac_Data_Type.BAC_REAL;
                    // Any other text, including an empty string, is handed to ConvertDouble as a
                    // real value.
                    tempO = ConvertDouble(intStr);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Always returns a new identifier. Only a string containing "CAL" gets the calendar type
        /// and an instance number. Without "CAL", the identifier keeps whatever its constructor
        /// set.
        /// </summary>
        protected BACObjectIdentifier getCalendarObject(string calStr)
        {
            
            BACObjectIdentifier bacOI = new BACObjectIdentifier();
            if (calStr.IndexOf("CAL") != -1)
            {
                bacOI.ObjectType = BACstac_Object_Type.OBJECT_CALENDAR;
                string temS = "";
                // Every digit in the string is concatenated in order, wherever it appears, so
                // "CAL12" and "CAL1-2" both give the digit string "12".
                for (int i = 0; i < calStr.Length; i++)
                {
                    if (Char.IsDigit(calStr[i]))
                    {
                        temS += calStr[i];
                    }

                }
                bacOI.ObjectInstance = ConvertUint(temS);

            }
            return bacOI;
        }

        /// <summary>
        /// Returns null unless the string contains BV, AV, AO or BO and its digits form a nonzero
        /// number. OBJECT_PERSISTENT serves as the no-match marker.
        /// </summary>
        protected BACnetDeviceAndObjectPropertyReference getDeviceAndObjectPropertyRef(string objS)
        {
            BACnetDeviceAndObjectPropertyReference temINput = null;
            BACstac_Object_Type temObjType = BACstac_Object_Type.OBJECT_PERSISTENT;
            // The codes are tested in this order and the first match wins, so "AVBO3" is read as
            // an analog value.
            if (objS.Contains("BV"))
            {
                temObjType = BACstac_Object_Type.OBJECT_BINARY_VALUE;

            }
            else if(objS.Contains("AV"))
            {
                temObjType = BACstac_Object_Type.OBJECT_ANALOG_VALUE;
            
            }
            else if(objS.Contains("AO"))
            {
                temObjType = BACstac_Object_Type.OBJECT_ANALOG_OUTPUT;
            
            }
            else if (objS.Contains("BO"))
            {
                temObjType = BACstac_Object_Type.OBJECT_BINARY_OUTPUT;

            }
            if(temObjType != BACstac_Object_Type.OBJECT_PERSISTENT)
            {
                string temS = "";
                for(int i =0;i<objS.Length;i++)
                {
                    if( Char.IsDigit(objS[i]))
                    {
                      temS+=objS[i];
                    }

                }
                uint temUint = ConvertUint(temS);
                // An instance of zero, for example from "AV0", is treated as no match, and the
                // method returns null.
                if (temUint > 0)
                {
                    temINput = new BACnetDeviceAndObjectPropertyReference();
                    temINput.ObjectID.ObjectType = temObjType;
                    temINput.ObjectID.ObjectInstance = temUint;

                }
            
            }
            return temINput;

        }

        /// <summary>
        /// Parses the same way as getDeviceAndObjectPropertyRef but adds AI and BI, tested after
        /// the other four codes. It returns a bare identifier, or null. For example, "BI4" gives
        /// binary input 4 and "XY4" gives null.
        /// </summary>
        protected BACObjectIdentifier getObjectIdentifier(string objS)
        {
            BACObjectIdentifier temINput = null;
            BACstac_Object_Type temObjType = BACstac_Object_Type.OBJECT_PERSISTENT;
            if (objS.Contains("BV"))
            {
                temObjType = BACstac_Object_Type.OBJECT_BINARY_VALUE;

            }
            else if (objS.Contains("AV"))
            {
                temObjType = BACstac_Object_Type.OBJECT_ANALOG_VALUE;

            }
            else if (objS.Contains("AO"))
            {
                temObjType = BACstac_Object_Type.OBJECT_ANALOG_OUTPUT;

            }
            else if (objS.Contains("BO"))
            {
                temObjType = BACstac_Object_Type.OBJECT_BINARY_OUTPUT;

            }
            else if (objS.Contains("AI"))
            {
                temObjType = BACstac_Object_Type.OBJECT_ANALOG_INPUT;

            }
            else if (objS.Contains("BI"))
            {
                temObjType = BACstac_Object_Type.OBJECT_BINARY_INPUT;
            }
            if (temObjType != BACstac_Object_Type.OBJECT_PERSISTENT)
            {
                string temS = "";
                for (int i = 0; i < objS.Length; i++)
                {
                    if (Char.IsDigit(objS[i]))
                    {
                        temS += objS[i];
                    }

                }
                uint temUint = ConvertUint(temS);
                if (temUint > 0)
                {
                    temINput = new BACObjectIdentifier();
                    temINput.ObjectType = temObjType;
                    temINput.ObjectInstance = temUint;

                }

            }
            return temINput;

        }

        /// <summary>
        /// Indexes 0 to 3 map to SingleDate, RangeDate, WeekDay and Calendar in that order. Any
        /// other index gives None.
        /// </summary>
        protected TORDAVEXLocalCalendarEntrySelection getCalendarSelection(int intsel)
        {
            TORDAVEXLocalCalendarEntrySelection tempCalSel = TORDAVEXLocalCalendarEntrySelection.None;
            if (intsel == 0)
            {
                tempCalSel = TORDAVEXLocalCalendarEntrySelection.SingleDate;
            }
            else if (intsel == 1)
            {
                tempCalSel = TORDAVEXLocalCalendarEntrySelection.RangeDate;
            }
            else if (intsel == 2)
            {
                tempCalSel = TORDAVEXLocalCalendarEntrySelection.WeekDay;
            }
            else if (intsel == 3)
            {
                tempCalSel = TORDAVEXLocalCalendarEntrySelection.Calendar;
            }
            return tempCalSel;
        }
        #endregion
    }
}
