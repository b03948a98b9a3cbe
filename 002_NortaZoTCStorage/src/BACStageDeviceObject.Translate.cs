/*
 * Holds part of a BACnet stage device object: it derives a program number from the digits in the
 * object's name, checks whether a property ID is in the property list, maps a type string to a
 * BACstac object type (setting the local object type on some matches), and builds trend output as
 * "Name=Value" text lines. The trend builder appends four date and time entries to
 * BacStageOutputPropertyList, adjusts m_PropertyList, sorts the output list and then writes the
 * lines, so a second call works on a list that already holds the earlier additions.
 */
using System;
using System.Collections;
using NortaZo.TC.BACnetSchedulePeriod;
using NortaZo.TC.BACGlobals;
namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : System.IComparable
    {
        #region -- Declerations --
        protected string m_RawLine;
        protected BACstac_Object_Type m_BacObjectType;
        protected uint m_InstanceNumber;
        protected uint m_FileInstance;
        protected TORDAVEXLocalInputTableType m_TableType;
        protected uint m_programNumber;
        public uint VendorID;
        public string ModelName;
        public string FirmwareRevion;
        #endregion

        // In case we need the programNumber internallly in any of the stages we can have it here.
        public uint ProgramNumber
        {
            // Each read recomputes the number from m_Name, so a value assigned through the setter
            // is replaced on the next read unless the conversion throws.
            get
            {
                getProgNumber();
                return m_programNumber;
            }
            set { this.m_programNumber = value; }
        }

        /// <summary>
        /// Gets the Progam Number
        /// Takes the programs Name and finds a number base on it
        /// </summary>
        protected void getProgNumber()
        {
            // Collects every digit of m_Name in order, ignoring other characters, so a name such
            // as "PRG12A3" gives "123".
            string txtNum = "";
            for (int ccRCX = 0; ccRCX < m_Name.Length; ccRCX++)
            {
                if (Char.IsDigit(m_Name[ccRCX]) == true)
                {
                    txtNum += m_Name[ccRCX];
                }
            }

            // If ConvertUint throws, the exception is swallowed and m_programNumber keeps whatever
            // value it held before.
            try
            {
                m_programNumber = ConvertUint(txtNum);
            }
            catch (Exception)
            {

            }
        }
       
        /// <summary>
        /// Goes through the BACnet properties or the Object and detemines if property Exist
        /// </summary>
        public bool DoPropertyExist(BACstac_Property_ID propertyId)
        {
            // Only entries whose ID is a BACstac_Property_ID are compared, and the loop stops at
            // the first match; an empty list returns false.
            bool exist = false;

            foreach (BACStageObjectProperty bacProp in m_PropertyList)
            {
                if (bacProp.TheTORDAVEXPropertyId is BACstac_Property_ID)
                {
                    if ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == propertyId)
                    {
                        exist = true;
                        break;
                    }
                }
            }
            return exist;
        }

        /// <summary>
        /// Converts BAC String Object Type to BACStac type
        /// </summary>
        public BACstac_Object_Type getBACstacObjectType(string BacString)
        {
            // This is the result when no case-sensitive substring below matches, and also for
            // "STATUS", which only sets localObjectType.
            BACstac_Object_Type objType = BACstac_Object_Type.OBJECT_PULSE_CONVERTER;

            // The first match wins, so order matters: "PROGRAM_CODE" is tested before "PROGRAM"
            // because it contains it, and a string holding both "INPUT" and "TABLE" maps to analog
            // input. localObjectType is changed only in the PROGRAM_CODE, TABLE, NETSENSOR and
            // STATUS branches.
            if (BacString.Contains("DEVICE")) objType = BACstac_Object_Type.OBJECT_DEVICE;
            else if (BacString.Contains("INPUT")) objType = BACstac_Object_Type.OBJECT_ANALOG_INPUT;
            else if (BacString.Contains("OUTPUT")) objType = BACstac_Object_Type.OBJECT_ANALOG_OUTPUT;
            else if (BacString.Contains("VALUE_ANALOG")) objType = BACstac_Object_Type.OBJECT_ANALOG_VALUE;
            else if (BacString.Contains("VALUE_BINARY")) objType = BACstac_Object_Type.OBJECT_BINARY_VALUE;
            else if (BacString.Contains("LOOP")) objType = BACstac_Object_Type.OBJECT_LOOP;
            else if (BacString.Contains("PROGRAM_CODE"))
            {
                objType = BACstac_Object_Type.OBJECT_FILE;
                localObjectType = TORDAVEXLocalObjectType.ControlBasic;
            }
            else if (BacString.Contains("PROGRAM")) objType = BACstac_Object_Type.OBJECT_PROGRAM;
            else if (BacString.Contains("TABLE")) 
            {
                objType = BACstac_Object_Type.OBJECT_FILE;
                localObjectType = TORDAVEXLocalObjectType.InputTable;
            }
            else if (BacString.Contains("NOTIFICATION_CLASS"))
                objType = BACstac_Object_Type.OBJECT_NOTIFICATION_CLASS;
            else if (BacString.Contains("NETSENSOR"))
            {
                objType = BACstac_Object_Type.OBJECT_FILE;
                localObjectType = TORDAVEXLocalObjectType.NetSensor;
            }
            else if (BacString.Contains("SCHEDULE"))
                objType = BACstac_Object_Type.OBJECT_SCHEDULE;
            else if (BacString.Contains("CALENDAR"))
                objType = BACstac_Object_Type.OBJECT_CALENDAR;
            else if (BacString.Contains("TREND"))
                objType = BACstac_Object_Type.OBJECT_TRENDLOG;
            else if (BacString.Contains("STATUS"))
            {
                localObjectType = TORDAVEXLocalObjectType.Status;
			}
            return objType;
        }

        /// <summary>
        /// Gets the Trend Back bacnet Line and also adjusts bad trends
        /// One Bad Trend was not position property at the last stop, so it needs to moved
        /// </summary>
        public ArrayList getBacStagetTrendOutput()
        {            
            ArrayList rtnList = new ArrayList();
            try
            {
                // These four are added to the output list even when no START_TIME or STOP_TIME
                // property is found; their empty values are skipped when the lines are written.
                BACStageObjectProperty sDate = new BACStageObjectProperty();
                BACStageObjectProperty sTime = new BACStageObjectProperty();
                BACStageObjectProperty eDate = new BACStageObjectProperty();
                BACStageObjectProperty eTime = new BACStageObjectProperty();

                BACDateTime dtTime;
                BACDateTime dt;
                foreach (BACStageObjectProperty prop in BacStageOutputPropertyList)
                {
                    if (prop.TheTORDAVEXPropertyId is BACstac_Property_ID && ((BACstac_Property_ID)prop.TheTORDAVEXPropertyId == BACstac_Property_ID.START_TIME))
                    {
                        dtTime = (BACDateTime)prop.ThePropertyValue;
                        sDate.MyBacStageDataValue.Name = "StartDate";
                        sDate.MyBacStageDataValue.Value = dtTime.BACDate.Date.ToShortDateString();
                        sTime.MyBacStageDataValue.Name = "StartTime";
                        // "H:mm" gives the hour without a leading zero, so 9:05 in the morning
                        // becomes "StartTime=9:05" and 14:05 becomes "StartTime=14:05". The date
                        // text follows the current culture's short date format.
                        sTime.MyBacStageDataValue.Value = dtTime.BACTime.Time.ToString("H:mm");
                    }
                    else if (prop.TheTORDAVEXPropertyId is BACstac_Property_ID && ((BACstac_Property_ID)prop.TheTORDAVEXPropertyId == BACstac_Property_ID.STOP_TIME))
                    {
                        dt = (BACDateTime)prop.ThePropertyValue;
                        eDate.MyBacStageDataValue.Name = "EndDate";
                        eDate.MyBacStageDataValue.Value = dt.BACDate.Date.ToShortDateString();
                        eTime.MyBacStageDataValue.Name = "EndTime";
                        eTime.MyBacStageDataValue.Value = dt.BACTime.Time.ToString("H:mm");
                    }
                }
                BacStageOutputPropertyList.Add(sDate);
                BacStageOutputPropertyList.Add(sTime);
                BacStageOutputPropertyList.Add(eDate);
                BacStageOutputPropertyList.Add(eTime);

                // The adjustment is made before the sort, so any change it makes to m_PropertyList
                // is already in place when the output order is set.
                adjustBacStagePropertyList(ref m_PropertyList);

                BacStageOutputPropertyList.Sort(new ObjectTrendPropertySort());

                // The version line always comes first, ahead of the sorted property lines.
                rtnList.Add("ObjectVersion=1");

                foreach (BACStageObjectProperty stagePro in BacStageOutputPropertyList)
                {
                    // Properties whose data value reports itself as empty produce no line.
                    if (stagePro.MyBacStageDataValue.IsEmpty()== false)
                    {
                        rtnList.Add(stagePro.MyBacStageDataValue.Name + "=" + stagePro.MyBacStageDataValue.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
            // If any step throws, the exception is discarded and the caller gets the lines added
            // so far, possibly none.
            return rtnList;            
        }
    }
}
