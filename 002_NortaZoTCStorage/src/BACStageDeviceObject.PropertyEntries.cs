/*
 * Turns the parsed entries of an object's text record into ready-to-write device properties, and
 * derives a name and a binary unit label from the object's own state. Most builders take the
 * caller's ArrayList of BACStageObjectProperty, scan it for entries keyed by local enum ids,
 * convert their string values, and append one or two new UpdateNow properties to that same list
 * before returning it. The appended entries land after the inputs, so the caller sees inputs and
 * results together in one list. String conversion goes through the tolerant Convert helpers at the
 * end, which fall back to 0 or false instead of throwing. getName reads m_RawLine into m_Name,
 * getBacStageBinaryUnit reads m_PropertyList, and getBinaryValuePropertyEntry depends on
 * m_BacObjectType.
 */
using System;
using System.Text;
using NortaZo.TC.BACGlobals;
using System.Diagnostics;
using NortaZo.TC.Globals;
using System.Collections;

namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : IComparable
    {
        #region Methods
        /// <summary>
        /// Builds an "inactive/active" unit label from the InactiveText and ActiveText data values
        /// in m_PropertyList. Only the inactive text selects the pair, and the returned pair is
        /// always a fixed literal rather than the stored active text. For example, inactive "Off"
        /// with active "Running" still returns "Off/On". The active text matters only when the
        /// inactive text is "Normal". Any unrecognised inactive text, or none at all, leaves the
        /// "Closed/Open" default.
        /// </summary>
        protected string getBacStageBinaryUnit()
        {
            string inactiveText = "Closed";
            string activeText = "Open";
            string retUnit = "Closed/Open";

            // Every property is checked and nothing breaks out of the loop, so if a name appears
            // twice, the later value overwrites the earlier one.
            foreach (BACStageObjectProperty tmpProp in m_PropertyList)
            {
                if (tmpProp.MyBacStageDataValue.Name == "InactiveText")
                {
                    inactiveText = tmpProp.MyBacStageDataValue.Value;
                }
                if (tmpProp.MyBacStageDataValue.Name == "ActiveText")
                {
                    activeText = tmpProp.MyBacStageDataValue.Value;
                }
            }
            // The comparisons are exact and case-sensitive, so "closed" or "Stop " with a trailing
            // space falls through to the default label.
            if (inactiveText == "Closed")
            {
                retUnit = "Closed/Open";
            }
            else if (inactiveText == "Stop")
            {
                retUnit = "Stop/Start";
            }
            else if (inactiveText == "Disabled")
            {
                retUnit = "Disabled/Enabled";
            }
            else if (inactiveText == "Normal")
            {
                // With "Normal" as the inactive text, an active text other than Alarm, Low or High
                // keeps retUnit at its initial "Closed/Open".
                if (activeText == "Alarm")
                {
                    retUnit = "Normal/Alarm";
                }
                else if (activeText == "Low")
                {
                    retUnit = "Normal/Low";
                }
                else if (activeText == "High")
                {
                    retUnit = "Normal/High";
                }
            }
            else if (inactiveText == "No")
            {
                retUnit = "No/Yes";
            }
            else if (inactiveText == "Cool")
            {
                retUnit = "Cool/Heat";
            }
            else if (inactiveText == "Unocc.")
            {
                retUnit = "Unocc./Occupied";
            }
            else if (inactiveText == "Low")
            {
                retUnit = "Low/High";
            }
            else if (inactiveText == "Inactive")
            {
                retUnit = "Inactive/Active";
            }
            else if (inactiveText == "Off")
            {
                retUnit = "Off/On";
            }

            return retUnit;
        }
        /// <summary>
        /// Sets m_Name to the text between the first '[' and the first ']' of m_RawLine. For
        /// example, "[AHU1] rest" gives "AHU1", and "[]" gives an empty string because the length
        /// works out to 0. With no '[', or when the first ']' comes before it, as in "]x[y]",
        /// m_Name is left as it was.
        /// </summary>
        protected void getName()
        {
            int startPos = m_RawLine.IndexOf('[');
            if (startPos >= 0)
            {
                int endPos = m_RawLine.IndexOf(']');
                if (endPos > startPos)
                {
                    m_Name = m_RawLine.Substring(startPos + 1, endPos - startPos - 1);
                }
            }
        }

        /// <summary>
        /// Collects settings for eight net sensor buttons from entries numbered 1 to 8, where entry
        /// number n fills slot n-1. Binding, Range, ReadWrite and OCVFlag each set one field of
        /// that slot's button. It then appends an auto-calibration flag property and a list
        /// property holding all eight buttons. Entries are applied in list order, so a repeated
        /// entry overwrites the earlier one.
        /// </summary>
        protected ArrayList getNetSensorEntryProperty(ArrayList inArrayList)
        {
            try
            {
                // All eight slots are created up front, so a slot never mentioned in the input
                // still produces a default button in the output.
                LocalNetSensorObject[] netSensors = new LocalNetSensorObject[8];
                for (int i = 0; i < 8; i++)
                {
                    netSensors[i] = new LocalNetSensorObject();
                }

                // With no calibration or auto-blank entry, the defaults 0.0 and false are what
                // gets written.
                double inNetSensorAutoBlank = 0.0;
                bool outNetSensorAutoBlank = false;
                // The input list is only read inside this loop, and the new entries are added
                // after it ends, so the foreach is never invalidated by a change to the collection
                // it is enumerating.
                foreach (BACStageObjectProperty tmpProp in inArrayList)
                {
                    // The "is" test lets entries whose id belongs to another enum type pass
                    // through untouched. The (string) casts on values throw if a value is not a
                    // string, which jumps to the catch before either property is appended.
                    if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (int)(TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == (int)TORDAVEXLocalNetSensorEntry.NetSensorCalibration)
                    {
                        // The NetSensorCalibration value is stored in inNetSensorAutoBlank and
                        // later copied into every button's Calibration field. Unparseable text
                        // gives 0.0.
                        inNetSensorAutoBlank = ConvertDouble((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorAutoBlank)
                    {
                        // Unlike the other entries, this value is unboxed directly as bool. A
                        // string value here throws, and the method returns without the two
                        // appended properties.
                        outNetSensorAutoBlank = (bool)tmpProp.ThePropertyValue;
                    }

                    else if(tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding1)
                    {
                        // A binding that resolves to null leaves the slot with IsValid false and
                        // its default ObjectID. The button is still included in the output array.
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[0].IsValid = true;
                            netSensors[0].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange1)
                    {
                        // The range text is turned into a display format code by
                        // getNetSensorDisplayFormat and stored on the same slot's button.
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[0].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite1)
                    {
                        // ConvertUint gives 0 for text that is empty, negative or out of range.
                        netSensors[0].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag1)
                    {
                        // Only the exact text "1" sets RetainChanges to true; anything else,
                        // including "true", sets it false.
                        netSensors[0].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding2)
                    {
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[1].IsValid = true;
                            netSensors[1].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange2)
                    {
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[1].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite2)
                    {
                        netSensors[1].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag2)
                    {
                        netSensors[1].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding3)
                    {
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[2].IsValid = true;
                            netSensors[2].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange3)
                    {
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[2].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite3)
                    {
                        netSensors[2].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag3)
                    {
                        netSensors[2].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding4)
                    {
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[3].IsValid = true;
                            netSensors[3].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange4)
                    {
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[3].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite4)
                    {
                        netSensors[3].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag4)
                    {
                        netSensors[3].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding5)
                    {
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[4].IsValid = true;
                            netSensors[4].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange5)
                    {
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[4].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite5)
                    {
                        netSensors[4].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag5)
                    {
                        netSensors[4].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding6)
                    {
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[5].IsValid = true;
                            netSensors[5].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange6)
                    {
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[5].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite6)
                    {
                        netSensors[5].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag6)
                    {
                        netSensors[5].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding7)
                    {
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[6].IsValid = true;
                            netSensors[6].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange7)
                    {
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[6].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite7)
                    {
                        netSensors[6].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag7)
                    {
                        netSensors[6].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorBinding8)
                    {
                        BACObjectIdentifier objId = getObjectIdentifier((string)tmpProp.ThePropertyValue);
                        if (objId != null)
                        {
                            netSensors[7].IsValid = true;
                            netSensors[7].MySensorButton.ObjectID = objId;
                        }
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorRange8)
                    {
                        uint displayFormat = getNetSensorDisplayFormat((string)tmpProp.ThePropertyValue);
                        netSensors[7].MySensorButton.DisplayFormat = displayFormat;
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.NetSensorReadWrite8)
                    {
                        netSensors[7].MySensorButton.Permission = ConvertUint((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalNetSensorEntry && (TORDAVEXLocalNetSensorEntry)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalNetSensorEntry.OCVFlag8)
                    {
                        netSensors[7].MySensorButton.RetainChanges = ConvertBoolean((string)tmpProp.ThePropertyValue);
                    }
                }
                // Every button gets the same single calibration value, regardless of slot.
                ArrayList tmpList = new ArrayList();
                for (int i = 0; i < 8; i++)
                {
                    netSensors[i].MySensorButton.Calibration = inNetSensorAutoBlank;
                    tmpList.Add(netSensors[i].MySensorButton);
                }
                // Copies the eight buttons into a typed array, which is the form stored as the
                // value of the net sensor list property. IsValid is not checked here, so all eight
                // slots go out.
                BACnetNetSensorButton[] validNetSensorButtons = new BACnetNetSensorButton[tmpList.Count];
                {
                    int i = 0;
                    foreach (BACnetNetSensorButton tmpSensor in tmpList)
                    {
                        validNetSensorButtons[i] = tmpSensor;
                        i++;
                    }
                }
                // Wraps the auto-blank flag collected above as a boolean auto-calibration
                // property.
                BACStageObjectProperty tmpAutoCalib = new BACStageObjectProperty();
                tmpAutoCalib.TheTORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PROP_KMD_NET_SENSOR_AUTO_CALIBRATION;
                tmpAutoCalib.TheDataType = BACstac_Data_Type.BDT_BOOLEAN;
                tmpAutoCalib.ThePropertyValue = outNetSensorAutoBlank;
                tmpAutoCalib.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
                // Both new properties are added to the caller's list after its existing entries,
                // and the same list instance is returned.
                inArrayList.Add(tmpAutoCalib);

                BACStageObjectProperty tmpNetSensors = new BACStageObjectProperty();
                tmpNetSensors.TheTORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PROP_KMD_NET_SENSOR_LIST;
                tmpNetSensors.TheDataType = BACstac_Data_Type.BDT_CONSTRUCTED_DATA_NETSENSOR;
                tmpNetSensors.ThePropertyValue = validNetSensorButtons;
                tmpNetSensors.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
                inArrayList.Add(tmpNetSensors);

            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so the caller still gets the list back,
                // possibly without the appended properties.
                TCLogger.Write(e.Message + " " + e.StackTrace, "Error", 1, 1, TraceEventType.Error, "BACStageDeviceObject.getNetSensorEntryProperty: ");
            }
            return inArrayList;
        }
        

        /// <summary>
        /// Takes the last local Value entry, parses it as uint and appends it as the relinquish
        /// default. The enum data type is the binary-PV variant when m_BacObjectType is analog
        /// output, and plain enum otherwise. There is no try block, so a Value entry that is not a
        /// string throws to the caller.
        /// </summary>
        protected ArrayList getBinaryValuePropertyEntry(ArrayList inArrayList)
        {
            uint inBinaryValue = 0;
            foreach (BACStageObjectProperty tmpProp in inArrayList)
            {
                // Compares the ids as ints after confirming the enum type, so only
                // TORDAVEXLocalProperty.Value matches.
                if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalProperty && (int)(TORDAVEXLocalProperty)tmpProp.TheTORDAVEXPropertyId == (int)TORDAVEXLocalProperty.Value)
                {
                    // For example, "1" gives 1u, while "-1" or "abc" gives 0 through ConvertUint.
                    inBinaryValue = ConvertUint((string)tmpProp.ThePropertyValue);
                }
            }
            BACStageObjectProperty tmpValue = new BACStageObjectProperty();
            tmpValue.TheTORDAVEXPropertyId = BACGlobals.BACstac_Property_ID.PROP_RELINQUISH_DEFAULT;
            if (m_BacObjectType == BACstac_Object_Type.OBJECT_ANALOG_OUTPUT)
            {
                tmpValue.TheDataType = BACGlobals.BACstac_Data_Type.BDT_ENUM_BINARY_PV;
            }
            else
            {
                tmpValue.TheDataType = BACGlobals.BACstac_Data_Type.BDT_ENUM;
            }
            tmpValue.ThePropertyValue = inBinaryValue;
            tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
            inArrayList.Add(tmpValue);

            return inArrayList;
        }
        /// <summary>
        /// Appends a present-value enum property set to 0 without reading any input entries.
        /// </summary>
        protected ArrayList getBinaryPropertyEntry(ArrayList inArrayList)
        {
            BACStageObjectProperty tmpValue = new BACStageObjectProperty();
            tmpValue.TheTORDAVEXPropertyId = BACGlobals.BACstac_Property_ID.PROP_PRESENT_VALUE;
            tmpValue.TheDataType = BACGlobals.BACstac_Data_Type.BDT_ENUM;
            // The value is a boxed int 0, whereas the relinquish-default builder above stores a
            // uint.
            tmpValue.ThePropertyValue = 0;
            tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
            inArrayList.Add(tmpValue);
            return inArrayList;
        }
        /// <summary>
        /// Like getBinaryValuePropertyEntry but for reals: the last Value entry is parsed with
        /// ConvertFloat and appended as a relinquish default with the real data type. With no Value
        /// entry, 0 is written.
        /// </summary>
        protected ArrayList getAnalogValuePropertyEntry(ArrayList inArrayList)
        {
            float inAnalogValue = 0;
            foreach (BACStageObjectProperty tmpProp in inArrayList)
            {
                if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalProperty && (int)(TORDAVEXLocalProperty)tmpProp.TheTORDAVEXPropertyId == (int)TORDAVEXLocalProperty.Value)
                {
                    inAnalogValue = ConvertFloat((string)tmpProp.ThePropertyValue);
                }
            }
            BACStageObjectProperty tmpValue = new BACStageObjectProperty();
            tmpValue.TheTORDAVEXPropertyId = BACGlobals.BACstac_Property_ID.PROP_RELINQUISH_DEFAULT;
            tmpValue.TheDataType = BACGlobals.BACstac_Data_Type.BDT_REAL;
            tmpValue.ThePropertyValue = inAnalogValue;
            tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
            inArrayList.Add(tmpValue);

            return inArrayList;
        }
        /// <summary>
        /// Appends a real present value of 0 without reading the input. The stored value is a boxed
        /// int, not a float.
        /// </summary>
        protected ArrayList getAnalogPropertyEntry(ArrayList inArrayList)
        {
            BACStageObjectProperty tmpValue = new BACStageObjectProperty();
            tmpValue.TheTORDAVEXPropertyId = BACGlobals.BACstac_Property_ID.PROP_PRESENT_VALUE;
            tmpValue.TheDataType = BACGlobals.BACstac_Data_Type.BDT_REAL;
            tmpValue.ThePropertyValue = 0;
            tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
            inArrayList.Add(tmpValue);
            return inArrayList;
        }
        /// <summary>
        /// Builds the same real present-value entry of 0 as getAnalogPropertyEntry, and also
        /// ignores the input entries.
        /// </summary>
        protected ArrayList getLoopProperty(ArrayList inArrayList)
        {
            BACStageObjectProperty tmpValue = new BACStageObjectProperty();
            tmpValue.TheTORDAVEXPropertyId = BACGlobals.BACstac_Property_ID.PROP_PRESENT_VALUE;
            tmpValue.TheDataType = BACGlobals.BACstac_Data_Type.BDT_REAL;
            tmpValue.ThePropertyValue = 0;
            tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
            inArrayList.Add(tmpValue);
            return inArrayList;
        }

        /// <summary>
        /// Joins every ControlBasic text line, in list order, into one editor-text property, ending
        /// each line with "\n". Any line containing "&lt;EOF&gt;" is dropped, but lines after it
        /// are still added. For example, "A", "&lt;EOF&gt;", "B" gives "A\nB\n". With no lines, an
        /// empty string is still appended.
        /// </summary>
        protected ArrayList getControlBasicEntryProperty(ArrayList inArrayList)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                foreach (BACStageObjectProperty tmpProp in inArrayList)
                {
                    if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalObjectType && (TORDAVEXLocalObjectType)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalObjectType.ControlBasic)
                    {
                        // A null value makes IndexOf throw, which is caught and logged, and no
                        // text property is added.
                        string txtLine = (string)tmpProp.ThePropertyValue;
                        if (txtLine.IndexOf("<EOF>") == -1)
                        {
                            // A newline follows the last kept line too, so non-empty text always
                            // ends with "\n".
                            builder.Append((string)tmpProp.ThePropertyValue + "\n");
                        }
                    }
                }

                BACStageObjectProperty tmpValue = new BACStageObjectProperty();
                tmpValue.TheTORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PROP_KMD_CONTROL_BASIC;
                tmpValue.TheDataType = BACstac_Data_Type.BDT_EDITOR_TEXT;
                tmpValue.ThePropertyValue = builder.ToString();
                tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
                inArrayList.Add(tmpValue);
            }
            catch (Exception e)
            {
                TCLogger.Write(e.ToString(), "Error", 1, 1, TraceEventType.Error, "BACStageDeviceObject.getInputTableEntryProperty: ");
            }
            return inArrayList;
        }

        /// <summary>
        /// Gathers every input-table X value, in list order, into a float array and appends it as
        /// one property. Unparseable values become 0 rather than being skipped. With no X entries,
        /// an empty array is still appended.
        /// </summary>
        protected ArrayList getInputTableEntryProperty(ArrayList inArrayList)
        {
            try
            {
                ArrayList xValueList = new ArrayList();
                foreach (BACStageObjectProperty tmpProp in inArrayList)
                {
                    if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalInputTableType && (TORDAVEXLocalInputTableType)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalInputTableType.input_Table_XValue)
                    {
                        xValueList.Add(ConvertFloat((string)tmpProp.ThePropertyValue));
                    }
                }
                // The array length is the number of X entries found, so index i matches the i-th X
                // entry in the list.
                float[] inputXValue = new float[xValueList.Count];
                {
                    int i = 0;
                    foreach (float row in xValueList)
                    {
                        inputXValue[i] = row;
                        i++;
                    }
                }
                BACStageObjectProperty tmpValue = new BACStageObjectProperty();
                tmpValue.TheTORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PROP_KMD_INPUT_TABLE_X_VALUE;
                tmpValue.TheDataType = BACstac_Data_Type.BDT_INPUT_TABLE_TYPE;
                tmpValue.ThePropertyValue = inputXValue;
                tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
                inArrayList.Add(tmpValue);
            }
            catch (Exception e)
            {
                TCLogger.Write(e.Message + " " + e.StackTrace, "Error", 1, 1, TraceEventType.Error, "BACStageDeviceObject.getInputTableEntryProperty: ");
            }
            return inArrayList;
        }

        /// <summary>
        /// Pairs X and Y input-table values by position into a two-column float array, with X in
        /// column 0 and Y in column 1. The row count is the smaller of the two counts. For example,
        /// 3 X and 2 Y values give 2 rows, and the third X is dropped.
        /// </summary>
        protected ArrayList getControllBasicTableEntryProperty(ArrayList inArrayList)
        {
            try
            {
                ArrayList xValueList = new ArrayList();
                ArrayList yValueList = new ArrayList();
                foreach (BACStageObjectProperty tmpProp in inArrayList)
                {
                    if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalInputTableType && (TORDAVEXLocalInputTableType)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalInputTableType.input_Table_XValue)
                    {
                        xValueList.Add(ConvertFloat((string)tmpProp.ThePropertyValue));
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalInputTableType && (TORDAVEXLocalInputTableType)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalInputTableType.input_Table_YValue)
                    {
                        yValueList.Add(ConvertFloat((string)tmpProp.ThePropertyValue));
                    }
                }
                // Taking the shorter count keeps every row fully filled and the index within
                // bounds for both columns.
                int structLength = xValueList.Count;
                if (yValueList.Count < structLength)
                {
                    structLength = yValueList.Count;
                }
                float[,] inputXYValue = new float[structLength, 2];
                {
                    int i = 0;
                    foreach (float row in xValueList)
                    {
                        // Stops copying once the row count is reached, so extra entries from the
                        // longer list are ignored.
                        if (i >= structLength)
                        {
                            break;
                        }
                        inputXYValue[i, 0] = row;
                        i++;
                    }
                    // The index is reset so the Y values are written from row 0, in their own list
                    // order.
                    i = 0;
                    foreach (float row in yValueList)
                    {
                        if (i >= structLength)
                        {
                            break;
                        }
                        inputXYValue[i, 1] = row;
                        i++;
                    }
                }
                BACStageObjectProperty tmpValue = new BACStageObjectProperty();
                tmpValue.TheTORDAVEXPropertyId = TORDAVEXPropertyIdentifier.PROP_KMD_INPUT_TABLE_X_Y_VALUE;
                tmpValue.TheDataType = BACstac_Data_Type.BDT_INPUT_TABLE_TYPE;
                tmpValue.ThePropertyValue = inputXYValue;
                tmpValue.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
                inArrayList.Add(tmpValue);
            }
            catch (Exception e)
            {
                TCLogger.Write(e.Message + " " + e.StackTrace, "Error", 1, 1, TraceEventType.Error, "BACStageDeviceObject.getControllBasicTableEntryProperty: ");
            }
            return inArrayList;
        }

        /// <summary>
        /// Builds start and stop date-time properties for a trend log. Both begin at today, and
        /// StartDate, EndDate, StartTime and EndTime entries replace their parts. Date and time are
        /// set independently, so a missing time entry keeps whatever time the BACDateTime was built
        /// with.
        /// </summary>
        protected ArrayList getTrendLogProperty(ArrayList inArrayList)
        {

            try
            {
                BACDateTime inStartDateAndTime = new BACDateTime(DateTime.Today);
                BACDateTime inEndDateAndTime = new BACDateTime(DateTime.Today);
                foreach (BACStageObjectProperty tmpProp in inArrayList)
                {
                    if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalDateTime && (int)(TORDAVEXLocalDateTime)tmpProp.TheTORDAVEXPropertyId == (int)TORDAVEXLocalDateTime.StartDate)
                    {
                        // Uses the string overload of getDate, which falls back to today when the
                        // text cannot be read.
                        inStartDateAndTime.BACDate.Date = getDate((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalDateTime && (TORDAVEXLocalDateTime)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalDateTime.EndDate)
                    {
                        inEndDateAndTime.BACDate.Date = getDate((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalDateTime && (TORDAVEXLocalDateTime)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalDateTime.StartTime)
                    {
                        // getTime returns a fresh BACTime, so text not in "H:M" form replaces the
                        // time with an unset BACTime rather than keeping the old one.
                        inStartDateAndTime.BACTime = getTime((string)tmpProp.ThePropertyValue);
                    }
                    else if (tmpProp.TheTORDAVEXPropertyId is TORDAVEXLocalDateTime && (TORDAVEXLocalDateTime)tmpProp.TheTORDAVEXPropertyId == TORDAVEXLocalDateTime.EndTime)
                    {
                        inEndDateAndTime.BACTime = getTime((string)tmpProp.ThePropertyValue);
                    }
                }
                BACStageObjectProperty inPropStartTime = new BACStageObjectProperty();
                inPropStartTime.TheTORDAVEXPropertyId = BACGlobals.BACstac_Property_ID.PROP_START_TIME;
                inPropStartTime.TheDataType = BACGlobals.BACstac_Data_Type.BDT_CONSTRUCTED_DATA_DATE;
                inPropStartTime.ThePropertyValue = inStartDateAndTime;
                inPropStartTime.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
                // The start property is added before the stop property, both after the input
                // entries.
                inArrayList.Add(inPropStartTime);

                BACStageObjectProperty inPropStopTime = new BACStageObjectProperty();
                inPropStopTime.TheTORDAVEXPropertyId = BACGlobals.BACstac_Property_ID.PROP_STOP_TIME;
                inPropStopTime.TheDataType = BACGlobals.BACstac_Data_Type.BDT_CONSTRUCTED_DATA_DATE;
                inPropStopTime.ThePropertyWriteMode = PropertyWriteMode.UpdateNow;
                inPropStopTime.ThePropertyValue = inEndDateAndTime;
                inArrayList.Add(inPropStopTime);

            }
            catch (Exception e)
            {
                // Logged and swallowed. If getTime threw on a null value, neither property is
                // added.
                TCLogger.Write(e.Message + " " + e.StackTrace, "Error", 1, 1, TraceEventType.Error, "BACStageDeviceObject.getTrendLogProperty: ");
            }
            return inArrayList;
        }
        /// <summary>
        /// Converts a BACDate to a DateTime, keeping today's part wherever a field does not give a
        /// concrete value. A month of 0, odd or even keeps today's month. A day of 255 or 32 keeps
        /// today's day, and a year of 65535 keeps today's year. For example, an odd month with day
        /// 255 and a real year gives today's month and day in that year.
        /// </summary>
        protected DateTime getDate(BACDate d)
        {
            DateTime tmpNow = DateTime.Today;
            int tempYear = tmpNow.Year;
            int tempMonth = tmpNow.Month;
            int tempDay = tmpNow.Day;

            // Any exception while reading the fields is swallowed, and fields already copied keep
            // their values.
            try
            {
                if (d.BACMonth != 0 && d.BACMonth != BACstac_Month.BACM_ODD && d.BACMonth != BACstac_Month.BACM_EVEN)
                {
                    tempMonth = d.Month;
                }
                if (d.BACDay != 255 && d.BACDay != 32)
                {
                    tempDay = d.Day;
                }
                if (d.BACYear != 65535)
                {
                    tempYear = d.Year;
                }
            }
            catch (Exception)
            { }

            // This constructor sits outside the try, so an impossible mix, such as a day of 31
            // kept with a 30-day month, throws ArgumentOutOfRangeException to the caller.
            return new DateTime(tempYear, tempMonth, tempDay);
        }

        /// <summary>
        /// Parses a date string, first with Convert.ToDateTime using the current culture, then as
        /// "month/day/year" split on '/'. If both fail, it returns today. A null string gives
        /// DateTime.MinValue from Convert.ToDateTime rather than today.
        /// </summary>
        protected DateTime getDate(string strD)
        {
            DateTime dateValue = DateTime.Today;
            try
            {
                dateValue = Convert.ToDateTime(strD);
            }
            catch (Exception)
            {
                try
                {
                    string[] arrD = strD.Split('/');
                    if (arrD.Length == 3)
                    {
                        // The three parts are read in month, day, year order: arrD[0] is the
                        // month, arrD[1] the day and arrD[2] the year. An invalid part throws
                        // inside the inner try, leaving today.
                        dateValue = new DateTime(Convert.ToInt32(arrD[2]), Convert.ToInt32(arrD[0]), Convert.ToInt32(arrD[1]));
                    }
                }
                catch
                { }
            }
            return dateValue;
        }

        /// <summary>
        /// Reads "H:M" into a new BACTime. Only exactly two parts are accepted, so "8:30" sets hour
        /// 8 and minute 30, while "8:30:00" or "830" leaves the BACTime unset. Non-numeric parts
        /// become 0, and a null string throws from Split.
        /// </summary>
        protected BACTime getTime(string strD)
        {
            BACTime t = new BACTime();
            string[] arrT = strD.Split(':');
            if (arrT.Length == 2)
            {
                t.Hour = ConvertInt(arrT[0]);
                t.Minute = ConvertInt(arrT[1]);
            }
            return t;
        }

        
        /// <summary>
        /// Returns 0 for text that is not a valid int, including values beyond Int32 range, so a
        /// failure and a genuine "0" look the same to the caller.
        /// </summary>
        protected int ConvertInt(string intStr)
        {
            int retVal = 0;
            try
            {
                retVal = Convert.ToInt32(intStr);
            }
            catch (Exception)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Only the exact text "1" gives true; "0", "true", " 1" and null all give false.
        /// </summary>
        protected bool ConvertBoolean(string intStr)
        {
            bool retVal = false;
            try
            {
                if (intStr == "1")
                {
                    retVal = true;
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Parses as double and narrows to float. Unparseable text gives 0, and a double outside
        /// float range becomes infinity after the cast.
        /// </summary>
        protected float ConvertFloat(string intStr)
        {
            float retVal = 0;
            try
            {
                retVal = (float)Convert.ToDouble(intStr);
            }
            catch (Exception)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Uses the current culture like ConvertFloat, and returns 0 on any failure.
        /// </summary>
        protected double ConvertDouble(string intStr)
        {
            double retVal = 0;
            try
            {
                retVal = Convert.ToDouble(intStr);
            }
            catch (Exception)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Encodes a bool as 1 or 0, the same form ConvertBoolean reads back as "1".
        /// </summary>
        public int ConvertBoolToBacStageData(bool indata)
        {
            if (indata)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 for text that Convert.ToUInt32 rejects. For example, "-5" and "4294967296"
        /// both overflow, and the exception is caught, giving 0.
        /// </summary>
        protected uint ConvertUint(string uintStr)
        {
            uint retVal = 0;
            try
            {
                retVal = Convert.ToUInt32(uintStr);
            }
            catch (Exception)
            {
            }
            return retVal;
        }
        #endregion
    }
}
