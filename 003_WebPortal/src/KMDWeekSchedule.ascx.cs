/*
 * Shows and edits the weekly schedule of one BACnet schedule object in a web user control. The
 * control's own ID is parsed as a database object id, and the data layer resolves it to a device,
 * object and parent service; a SynchronousServiceClient then sends requests to that service's IP
 * address and port. On each load, LoadData reads the object's description, manual flag, output,
 * two override object names, their states and a label into protected fields, and GetData copies
 * those fields into the controls; LoadWeeklyScheduleData then fills a grid of time text boxes. On
 * save, SaveTimeData parses the boxes and checks their order per day and slot, and
 * SaveDataToDevice writes the resulting nine-entry array back.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.DAL;
using System.Collections.Generic;
namespace NortaZo.TC.WebPortal
{
    public partial class KMDWeekSchedule : UserControl
    {
        //BACSched Data
        protected bool m_autoManual = false;
        /// <summary>
        /// Output of the schedule as read by LoadData from PresentValue; GetData shows true as "ON"
        /// (index 0) and false as "OFF" (index 1).
        /// </summary>
        protected bool m_presentValue = false;
        /// <summary>
        /// States of the two override (exception) entries, read by LoadData and shown by GetData in
        /// DropDownListState1 and DropDownListState2 with the same ON/OFF index mapping.
        /// </summary>
        protected bool m_State1;
        protected bool m_State2;
        /// <summary>
        /// Data layer built from the dbServer and dbName app settings each time the control is
        /// created; it resolves object ids to schedule rows and service ids to service rows.
        /// </summary>
        private ITcData m_Dal = new SqlServerData2005(System.Configuration.ConfigurationManager.AppSettings["dbServer"], System.Configuration.ConfigurationManager.AppSettings["dbName"]);	 


        /// <summary>
        /// Threshold for a time that holds a value: empty slots are stored as 1 Jan year 1, and
        /// parsed times carry today's date, so only real times compare greater than this.
        /// </summary>
        private DateTime MINDATE = new DateTime(1900, 1, 1);
        /// <summary>
        /// Nine day keys, seven weekdays then two overrides, used to build text box names such as
        /// "TextBoxMonOn1" or "TextBoxOvr2Off4"; index j matches KMDDayOfWeek.Day j + 1.
        /// </summary>
        private string[] wkDayName = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun", "Ovr1", "Ovr2" };

        /// <summary>
        /// Values read from the device by LoadData; they only reach the page when GetData copies
        /// them into the controls.
        /// </summary>
        protected string m_descriptionText = "";
        protected string m_Label = "";
        protected string m_Override1 = "";
        protected string m_Override2 = "";
        /// <summary>
        /// Name of the signed-in user taken from the session, passed to every service client this
        /// control creates.
        /// </summary>
        public string UserName
        {
            get
            {
                return PageBase.GetUserName(Session);
            }
        }

        /// <summary>
        /// Runs before Page_Load on every request: it fills the ON/OFF lists first, so clearData
        /// can set index 0 on them.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            LoadDropDown();
            clearData();
        }
        /// <summary>
        /// Each list gets "ON" at index 0 and "OFF" at index 1; GetData and clearData rely on that
        /// order.
        /// </summary>
        protected void LoadDropDown()
        {
            DropDownListWkOutput.Items.Clear();
            DropDownListState1.Items.Clear();
            DropDownListState2.Items.Clear();
            DropDownListWkOutput.Items.Add("ON");
            DropDownListState1.Items.Add("ON");
            DropDownListState2.Items.Add("ON");
            DropDownListWkOutput.Items.Add("OFF");
            DropDownListState1.Items.Add("OFF");
            DropDownListState2.Items.Add("OFF");
            DropDownListWkOutput.SelectedIndex = 0;
            DropDownListState1.SelectedIndex = 0;
            DropDownListState2.SelectedIndex = 0;

        }
        /// <summary>
        /// Runs on every request, postbacks included, and before the click handlers: the object's
        /// properties are read first, then the weekly times.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            LoadData();

            LoadWeeklyScheduleData();
        }
        /// <summary>
        /// Reads the schedule object's properties over a synchronous read-object request and pushes
        /// them into the controls. Any exception, including a non-numeric ID or an unknown service,
        /// ends up as the text of LabelError, which is then made visible.
        /// </summary>
        public void LoadData()
        {
            try
            {
                // Drops any cached entry stored under this key before the values are read again.
                Context.Cache.Remove("TextBoxDescriptionwk");
                if (ID != null)
                {
                    // Retrieve device information

                    int objectId = System.Convert.ToInt32(ID);
                    WebScheduleDataSet.ScheduleObjectPlusDataTable objTableSet = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                    // The object id is looked up as a master schedule; only the first returned row
                    // is used, and with no rows nothing is read and the fields keep their
                    // defaults.
                    m_Dal.getMasterSchedulePlus(objectId, objTableSet);

                    if (objTableSet.Rows.Count > 0)
                    {
                        WebScheduleDataSet.ScheduleObjectPlusRow rowItem = (WebScheduleDataSet.ScheduleObjectPlusRow)objTableSet.Rows[0];

                        uint deviceId = rowItem.DeviceID;
                        uint rowObjectId = rowItem.ObjectID;
                        int svcId = rowItem.ServiceID;

                        // load configuration 
                        int parentSvcId = rowItem.ParentServiceID;
                        TotalControlDBStructure.ServiceRow service;

                        m_Dal.GetServiceById(parentSvcId, out service);
                        if (service == null)
                        {
                            throw new Exception("Invalid ServiceID: " + parentSvcId);
                        }
                        // A new client is created per call, addressed by the parent service row
                        // and tagged with the current user's name.
                        SynchronousServiceClient ssc = new SynchronousServiceClient(parentSvcId, service.IPAddress, service.Port, UserName);

                        
                        KMDRequestReadObject req = new KMDRequestReadObject(parentSvcId, svcId,
                                    new KMDDeviceID(deviceId), KMDObjectType.BACnetSchedule, rowObjectId);
                        // Waits with a timeout argument of -1, unlike the 60000 used for the
                        // week-schedule read; any response that is not a read-object response is
                        // ignored.
                        Response resp = ssc.ExecuteSynchronousRequest(req, -1);

                        if (resp is KMDResponseReadObject)
                        {
                            KMDResponseReadObject readResp = (KMDResponseReadObject)resp;

                            KMDProperty prop = readResp.PropertyList[KMDPropertyID.ObjectDescription];
                            if (prop != null)
                            {
                                 m_descriptionText = prop.DataValue.ToString();
                            }

                            // get local:operation to support Reset Schedule
                            prop = readResp.PropertyList[KMDPropertyID.LocalOperation];
                            if (prop != null)
                            {
                                // Each property is optional: when the response lacks it, the
                                // matching field keeps its previous value.
                                m_autoManual = (bool)(prop.DataValue);
                            }

                            // get local:output to support Exception Schedule Output
                            prop = readResp.PropertyList[KMDPropertyID.PresentValue];
                            if (prop != null)
                            {
                                // The output can arrive as a schedule status, an int, a bool or a
                                // string; each form maps to true or false, e.g. SCHD_ON, 3, true
                                // or "active" give true, and 0 or "INACTIVE" give false. Any other
                                // type leaves m_presentValue unchanged.
                                if (prop.DataValue is KMDScheduleStatus)
                                {
                                    KMDScheduleStatus schedOutput = (KMDScheduleStatus)prop.DataValue;
                                    if (schedOutput == KMDScheduleStatus.SCHD_ON)
                                    {
                                        m_presentValue = true;
                                    }
                                    else
                                    {
                                        m_presentValue = false;
                                    }
                                }
                                else if (prop.DataValue is int)
                                {
                                    int schedOutput = (int)prop.DataValue;
                                    if (schedOutput > 0)
                                    {
                                        m_presentValue = true;
                                    }
                                    else
                                    {
                                        m_presentValue = false;
                                    }
                                }
								else if (prop.DataValue is bool)
								{
									m_presentValue = (bool)prop.DataValue;
								}
                                else if (prop.DataValue is string)
                                {
                                    string outValue = (string)prop.DataValue;
                                    if (outValue.ToUpper() == "ACTIVE")
                                    {
                                        m_presentValue = true;
                                    }
                                    else
                                    {
                                        m_presentValue = false;
                                    }
                                }
                            }

                            // Get Override1 value
 
                            prop = readResp.PropertyList[KMDPropertyID.Exception1StateObjectName];

                            if (prop != null)
                            {
                                // The override name shown is the device mnemonic followed directly
                                // by the object mnemonic, with no separator.
                                KMDDeviceAndObjectID mo = (NortaZo.TC.KMDGlobals.KMDDeviceAndObjectID)prop.DataValue ;
                                m_Override1 = mo.DeviceID.Mnemonic + (mo.ObjectID.Mnemonic);
                            }

                            // Get Override1 State value

                            prop = readResp.PropertyList[KMDPropertyID.Exception1State];

                            if (prop != null)
                            {
                                m_State1 = (bool)prop.DataValue;
                            }

                            // Get Override2 value

                            prop = readResp.PropertyList[KMDPropertyID.Exception2StateObjectName];

                            if (prop != null)
                            {
                                KMDDeviceAndObjectID mo = (NortaZo.TC.KMDGlobals.KMDDeviceAndObjectID)prop.DataValue;
                                m_Override2 = mo.DeviceID.Mnemonic + (mo.ObjectID.Mnemonic);
                            }
                            // Get Override2 State value

                            prop = readResp.PropertyList[KMDPropertyID.Exception2State];

                            if (prop != null)
                            {
                                m_State2 = (bool)prop.DataValue;
                            }

                            // Get Label value

                            prop = readResp.PropertyList[KMDPropertyID.Exception1StateLabel];

                            if (prop != null)
                            {
                                m_Label = prop.DataValue.ToString();
                            }

                            // Only reached when the read succeeded, so the controls are filled
                            // only with values from a valid response.
                            GetData();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is shown as is; the controls keep whatever clearData set during
                // Page_Init.
                string errmsg = ex.Message;
                LabelError.Text = errmsg;
                LabelError.Visible = true;
            }
        }

  
        /// <summary>
        /// Resets the display controls and disables all of them, so description, manual flag,
        /// output, overrides and label are read-only on the page; GetData sets their values but
        /// never enables them again.
        /// </summary>
        private void clearData()
        {
            DropDownListWkOutput.SelectedIndex = 0;
            DropDownListState1.SelectedIndex = 0;
            DropDownListState2.SelectedIndex = 0;
            TextBoxDescriptionwk.Text = "";
            CheckBoxManualwk.Checked = false;
            TextBoxOverride1.Text = "";
            TextBoxOverride2.Text = "";
            TextBoxLabelwk.Text = "";
            TextBoxOverride1.Enabled = false;
            TextBoxOverride2.Enabled = false;

            TextBoxLabelwk.Enabled = false;
            TextBoxDescriptionwk.Enabled = false;
            DropDownListWkOutput.Enabled = false;
            DropDownListState1.Enabled = false;
            DropDownListState2.Enabled = false;
            CheckBoxManualwk.Enabled = false;

        }

        /// <summary>
        /// Blanks the display controls and then all 72 time boxes (9 days × 4 slots × on/off);
        /// nothing is sent to the device.
        /// </summary>
        protected void EraseClick(object sender, EventArgs e)
        {
            clearData();
            clearAll();
        }
        /// <summary>
        /// Copies the fields read by LoadData into the controls. Booleans map to list indexes: true
        /// selects "ON" (0) and false selects "OFF" (1).
        /// </summary>
        protected void GetData()
        {
            TextBoxDescriptionwk.Text = m_descriptionText;
            CheckBoxManualwk.Checked = m_autoManual;
			if (m_presentValue)
			{
				DropDownListWkOutput.SelectedIndex = 0;
			}
			else
			{
				DropDownListWkOutput.SelectedIndex = 1;
			}
            
            TextBoxOverride1.Text = m_Override1;

            if (m_State1)
            {
                DropDownListState1.SelectedIndex = 0;
            }
            else
            {
                DropDownListState1.SelectedIndex = 1;
            }

            TextBoxOverride2.Text = m_Override2;

            if (m_State2)
            {
                DropDownListState2.SelectedIndex = 0;
            }
            else
            {
                DropDownListState2.SelectedIndex = 1;
            }

            TextBoxLabelwk.Text = m_Label;

        }
        /// <summary>
        /// Click events run after Page_Load, so GetData reuses the fields LoadData filled during
        /// this same request, and the weekly times are then read from the device once more.
        /// </summary>
        protected void Refresh_Click(object sender, EventArgs e)
        {
            GetData();
            LoadWeeklyScheduleData();
        }
        /// <summary>
        /// Builds a KMDDayOfWeek for each of the 9 day keys from its 4 on/off text box pairs and
        /// writes them to the device only if every box parsed and the times on each day are in
        /// order. Bad boxes are coloured OrangeRed and LabelError explains why.
        /// </summary>
        protected void SaveTimeData()
        {
            try
            {
                bool isSaveable = false, isInvalidTime = false;
                // The device format needs exactly nine entries: seven weekdays and two overrides,
                // in wkDayName order.
                KMDDayOfWeek[] kmdDayOfWks = new KMDDayOfWeek[9];
                for (int j = 0; j < 9; j++)
                {
                    // 1) save day of week local:day
                    KMDDayOfWeek kmdDayOfWk = new KMDDayOfWeek();
                    // Days are numbered from 1, so Mon is 1, Sun is 7, Ovr1 is 8 and Ovr2 is 9.
                    kmdDayOfWk.Day = j + 1;
                    kmdDayOfWks[j] = kmdDayOfWk;
                    // Last accepted time of day in this day's slots; each new time is compared
                    // against it, and it restarts at midnight for each day.
                    TimeSpan onTimeSpan = new TimeSpan(0, 0, 0);
                    bool savedTimeEmpty = true;
                    // 2) save time
                    for (int slotNum = 1; slotNum < 5; slotNum++)
                    {
                        // Boxes are found by name; if one is missing, reading its Text throws
                        // inside GetKmdSchedTime and the pair counts as invalid.
                        TextBox onTxtBx = FindControl("TextBox" + wkDayName[j] + "On" + slotNum) as TextBox;
                        TextBox offTxtBx = FindControl("TextBox" + wkDayName[j] + "Off" + slotNum) as TextBox;
                        KMDSchedTime kmdSchedTime = null;
                        // False means a box held text that failed to parse. True with a null
                        // result means both boxes were empty or held nothing usable, so the slot
                        // is left out of the day.
                        if (GetKmdSchedTime(onTxtBx, offTxtBx, out kmdSchedTime))
                        {
                            if (kmdSchedTime != null)
                            {
                                kmdSchedTime.Slot = slotNum;
                                kmdDayOfWk.Scheds.Add(kmdSchedTime);
                                // check time sequence
                                if (kmdSchedTime.OnTime > MINDATE)
                                {
                                    // An on time may equal the previous time but may not be
                                    // earlier; e.g. slot 1 ending at 12:00 and slot 2 starting at
                                    // 11:00 marks slot 2's on box.
                                    if (kmdSchedTime.OnTime.TimeOfDay >= onTimeSpan)
                                    {
                                        onTimeSpan = kmdSchedTime.OnTime.TimeOfDay;
                                        savedTimeEmpty = false;
                                    }
                                    else
                                    {
                                        isInvalidTime = true;
                                        onTxtBx.BackColor = Color.OrangeRed;
                                    }
                                }

                                if (kmdSchedTime.OffTime > MINDATE)
                                {
                                    // An off time must be later than the previous time, except
                                    // when it is the first time of the day and equals midnight.
                                    // For example, on 08:00 then off 08:00 fails, while on 08:00
                                    // then off 17:00 moves the mark to 17:00.
                                    if (kmdSchedTime.OffTime.TimeOfDay > onTimeSpan || 
                                        (savedTimeEmpty && (kmdSchedTime.OffTime.TimeOfDay == onTimeSpan)))
                                    {
                                        onTimeSpan = kmdSchedTime.OffTime.TimeOfDay;
                                        savedTimeEmpty = false;
                                    }
                                    else
                                    {
                                        isInvalidTime = true;
                                        offTxtBx.BackColor = Color.OrangeRed;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Set when any box failed to parse; together with isInvalidTime this
                            // decides the message below.
                            isSaveable = true;
                        }
                    }
                }

                // With both problems the text reads "One or more scheduling time is invalid  and
                // Schedule time is not in order."; with only a parse failure it ends after
                // "invalid ." and nothing is saved.
                if (isSaveable || isInvalidTime)
                {
                    LabelError.Text = (isSaveable ? "One or more scheduling time is invalid " + (isInvalidTime ? " and " : ".") : "") 
                        + (isInvalidTime ? "Schedule time is not in order." : "");
                    LabelError.ForeColor = System.Drawing.Color.OrangeRed;
                }
                else
                {
                    LabelError.Text = "";
                    LabelError.ForeColor = System.Drawing.Color.Black;
                    // Only reached with every box parsed and every day in order; the whole
                    // nine-day array is sent in one write.
                    SaveDataToDevice(kmdDayOfWks);
                   
                }

            }
            catch (Exception ex)
            {
                LabelError.Text = ex.Message;
            }
        }
        /// <summary>
        /// Writes the week schedule to every row returned for the object id, one write-property
        /// request per row. An error response throws, which stops the remaining rows and shows its
        /// message in LabelError.
        /// </summary>
        protected void SaveDataToDevice(KMDDayOfWeek[] kmdDayOfWks)
        {
            try
            {
                LabelError.Text = "";
                if (ID != null)
                {
                    // Retrieve device information

                    int objectId = System.Convert.ToInt32(ID);
                    WebScheduleDataSet.ScheduleObjectPlusDataTable objTableSet = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                    // This lookup uses getScheduleObjectPlus, not the master lookup used for
                    // reading, and may return several rows; all of them get the same array.
                    m_Dal.getScheduleObjectPlus(objectId, objTableSet);
                    
                    if (objTableSet.Rows.Count > 0)
                    {
                        foreach (WebScheduleDataSet.ScheduleObjectPlusRow rowItem in objTableSet.Rows)
                        {

                            uint deviceId = rowItem.DeviceID;
                            uint rowObjectId = rowItem.ObjectID;
                            int svcId = rowItem.ServiceID;

                            // load configuration 
                            int parentSvcId = rowItem.ParentServiceID;
                            TotalControlDBStructure.ServiceRow service;

                            m_Dal.GetServiceById(parentSvcId, out service);
                            if (service == null)
                            {
                                throw new Exception("Invalid ServiceID: " + parentSvcId);
                            }
                            SynchronousServiceClient ssc = new SynchronousServiceClient(parentSvcId, service.IPAddress, service.Port, UserName);
                            // The array is sent as the WeekScheduleDetail property with the
                            // day-of-week-array data type.
                            KMDRequestWriteProperty req = new KMDRequestWriteProperty(parentSvcId, svcId,
                                        new KMDDeviceID(deviceId), new KMDObject( KMDObjectType.BACnetSchedule, 
                                            rowObjectId), KMDPropertyID.WeekScheduleDetail, kmdDayOfWks, KMDDataType.KMDDayOfWeekArray);
                            Response resp = ssc.ExecuteSynchronousRequest(req, -1);

                            // Only this error type is treated as a failure; any other response
                            // counts as success.
                            if (resp is TORDAVEXErrorResponse)
                            {
                                TORDAVEXErrorResponse tordavexErrResp = (TORDAVEXErrorResponse)resp;
                                throw new Exception(tordavexErrResp.ErrorMessage);
                            }
                            else
                            {
								// Set again for each row, so after several successful writes a
								// single message remains.
								LabelError.Text = "The scheduled times successfully saved";
                            }
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errmsg = ex.Message;
                LabelError.Text = errmsg;
            }
        }
        /// <summary>
        /// Parses one on/off pair into a KMDSchedTime. It returns false if either non-blank box
        /// fails to parse or an exception occurs. kmdSched is set only when at least one box
        /// parsed; a blank box gets the year-1 default.
        /// </summary>
        protected bool GetKmdSchedTime(TextBox onTxtBx, TextBox offTxtBx, out KMDSchedTime kmdSched)
        {
            bool invalidData = false;
            bool validOnOffFlag = false;
            KMDSchedTime kmdTemp = new KMDSchedTime(); ;
            kmdSched = null;

            try
            {

                // Blank or whitespace-only boxes count as empty slots, not as errors.
                if (!String.IsNullOrWhiteSpace(onTxtBx.Text))
                {
                    // validate and save
                    DateTime tempDate;
                    if (getValidDate(onTxtBx.Text, out tempDate))
                    {
                        validOnOffFlag = true;
                        kmdTemp.OnTime = tempDate;
                        // A valid entry is rewritten in the short time format, so "8:30pm" shows
                        // as the culture's form of 20:30, and the error colour is cleared.
                        onTxtBx.Text = tempDate.ToString("t");
                        onTxtBx.BackColor = Color.White;
                    }
                    else
                    {
                        invalidData = true;
                        onTxtBx.BackColor = Color.OrangeRed;
                        
                    }
                }
                else
                {
                    // empty set to defult value
                    kmdTemp.OnTime = new DateTime(1, 1, 1);
                    // Year 1 is below MINDATE, so empty times are skipped by the order check and
                    // by the loader.
                    onTxtBx.BackColor = Color.White;
                }
                if (!String.IsNullOrWhiteSpace(offTxtBx.Text))
                {
                    // validate and save
                    DateTime tempDate;
                    if (getValidDate(offTxtBx.Text, out tempDate))
                    {
                        validOnOffFlag = true;
                        kmdTemp.OffTime = tempDate;
                        offTxtBx.Text = tempDate.ToString("t");
                        offTxtBx.BackColor = Color.White;
                    }
                    else
                    {
                        invalidData = true;
                        offTxtBx.BackColor = Color.OrangeRed;
                        
                    }
                }
                else
                {
                    // empty set to defult value
                    kmdTemp.OffTime = new DateTime(1, 1, 1);
                    offTxtBx.BackColor = Color.White;
                }
                // If only one box parsed, the result still carries the other box's value, either
                // the year-1 default or an unset time if that box failed.
                if (validOnOffFlag)
                {
                    kmdSched = kmdTemp;
                }
                

            }
            catch (Exception)
            {
                // Any exception, for example a missing text box, marks the pair as invalid.
                return false;
            }

            // A pair with one valid and one unparseable box still returns false, even though
            // kmdSched has been set.
            return !invalidData;
        }

        /// <summary>
        /// Parses "h:mm" in 24-hour form or with an am/pm suffix after the minutes into today's
        /// date at that time. Returns false on any format or range error.
        /// </summary>
        protected bool getValidDate(String tempDateString, out DateTime theValidDate)
        {
            // Today's date is used, so every parsed time is later than MINDATE.
            theValidDate = System.DateTime.Today;
            try
            {
                int hour, minutes;
                String[] hourMinuteParts = tempDateString.Split(':');
                // Exactly one colon is required, and the hour must be a non-negative integer; "8",
                // "8:30:00" and "x:30" fail.
                if ((hourMinuteParts.Length != 2) || !int.TryParse(hourMinuteParts[0], out hour) || hour < 0)
                {
                    return false;
                }
                String minuteStr = hourMinuteParts[1].ToLower();
                // "pm" is searched first; only when it is missing is "am" looked for, and the
                // match is case-insensitive because of ToLower.
                int suffixIdx = minuteStr.IndexOf("pm");
                if (suffixIdx == -1)
                {
                    suffixIdx = minuteStr.IndexOf("am");
                    // not validated as 12 hour am/pm nor 24 hour clock format
                    if (suffixIdx != -1)
                    {
                        // With "am" the hour must be 1 to 12, and 12 becomes 0, so "12:15am" is
                        // 00:15 and "0:15am" fails.
                        if ((hour > 12) || (hour == 0))
                        {
                            return false;
                        }
                        // handle the 12:##AM being invalid case and converting AM value to 24 hour.
                        if (hour == 12)
                        {
                            hour = 0;
                        }
                    }
                }
                else
                {
                    // convert PM value to 24 hour
                    if (hour != 12)
                    {
                        // With "pm" any hour except 12 gets 12 added: "1:30pm" gives 13:30 and
                        // "12:30pm" stays 12:30; "13:00pm" becomes 25 and is rejected by the hour
                        // check below.
                        hour += 12;
                    }
                }
                // remove the AM/PM suffix from numeric data
                if (suffixIdx != -1)
                {
                    // After removing the suffix, any space left around the number is allowed by
                    // int.TryParse, so "8:30 pm" gives minutes 30 and hour 20.
                    minuteStr = minuteStr.Remove(suffixIdx, 2);
                }
                // Final range check: minutes 0 to 59 and hour 0 to 23, which also rejects "24:00"
                // in 24-hour form.
                if (!int.TryParse(minuteStr, out minutes) || minutes < 0 || minutes > 59 || hour > 23)
                {
                    return false;
                }
                DateTime tempTime = new DateTime(theValidDate.Year, theValidDate.Month, theValidDate.Day, hour, minutes, 0);
                theValidDate = tempTime;
                return true;

            }
            catch (Exception)
            {

            }

            // Reached only when an exception was swallowed above.
            return false;
        }
        // load Data 
        private void LoadWeeklyScheduleTimeBySlot(KMDDayOfWeek[] kmdDayOfWks)
        {
            // Fills the time boxes from a nine-entry array read from the device, using each
            // entry's Slot to pick the box. Boxes whose slot has no time, or whose name is not
            // found, are left as they are.
            try
            {
                for (int i = 0; i < 9; i++)
                {
                    if (kmdDayOfWks[i] != null)
                    {
                        for (int j = 0; j < kmdDayOfWks[i].Scheds.Count; j++)
                        {
                            KMDSchedTime kmdSched = kmdDayOfWks[i].Scheds[j];
                            // Times at or before MINDATE are the empty defaults and are not
                            // written, so those boxes keep their current text.
                            if (kmdSched.OnTime > MINDATE)
                            {
                                TextBox onTxtBx = FindControl("TextBox" + wkDayName[i] + "On" + kmdSched.Slot) as TextBox;
                                if (onTxtBx != null)
                                {
                                    onTxtBx.Text = kmdSched.OnTime.ToString("t");
                                }
                            }
                            if (kmdSched.OffTime > MINDATE)
                            {
                                TextBox offTxtBx = FindControl("TextBox" + wkDayName[i] + "Off" + kmdSched.Slot) as TextBox;
                                if (offTxtBx != null)
                                {
                                    offTxtBx.Text = kmdSched.OffTime.ToString("t");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errmsg = ex.Message;
                LabelError.Text = errmsg;
            }
        }
        #region Save and Exit
        /// <summary>
        /// Validation and the device write both happen inside SaveTimeData; nothing is saved when
        /// any box fails.
        /// </summary>
        protected void SaveClick(object sender, EventArgs e)
        {
            SaveTimeData();
        }
        #endregion

        /// <summary>
        /// Reads the WeekScheduleDetail property of the master schedule row and loads it into the
        /// time boxes. An error response is turned into an exception, and its message ends up in
        /// LabelError.
        /// </summary>
        protected void LoadWeeklyScheduleData()
        {
            try
            {
                LabelError.Text = "";
                if (ID != null)
                {
                    // Retrieve device information

                    int objectId = System.Convert.ToInt32(ID);
                    WebScheduleDataSet.ScheduleObjectPlusDataTable objTableSet = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                    m_Dal.getMasterSchedulePlus(objectId, objTableSet);
                    if (objTableSet.Rows.Count > 0)
                    {
                        WebScheduleDataSet.ScheduleObjectPlusRow rowItem = (WebScheduleDataSet.ScheduleObjectPlusRow)objTableSet.Rows[0];

                        uint deviceId = rowItem.DeviceID;
                        uint rowObjectId = rowItem.ObjectID;
                        int svcId = rowItem.ServiceID;
                        
                        // load configuration 
                        int parentSvcId = rowItem.ParentServiceID;
                        TotalControlDBStructure.ServiceRow service;

                        m_Dal.GetServiceById(parentSvcId, out service);
                        if (service == null)
                        {
                            throw new Exception("Invalid ServiceID: " + parentSvcId);
                        }
                        SynchronousServiceClient ssc = new SynchronousServiceClient(parentSvcId, service.IPAddress, service.Port, UserName);
                        KMDRequestReadProperty req = new KMDRequestReadProperty(parentSvcId, svcId,
                                    new KMDDeviceID(deviceId), KMDObjectType.BACnetSchedule, rowObjectId, 
                                            KMDPropertyID.WeekScheduleDetail);
                        // This read uses a timeout argument of 60000, unlike the -1 used by
                        // LoadData.
                        Response resp = ssc.ExecuteSynchronousRequest(req, 60000);

                        if (resp is KMDResponseReadProperty)
                        {
                            KMDResponseReadProperty readResp = (KMDResponseReadProperty)resp;
                            if (readResp.DataType == KMDDataType.KMDDayOfWeekArray)
                            {
                                KMDDayOfWeek[] kmdDayOfWks = (KMDDayOfWeek[])readResp.DataValue;
                                // Anything other than a nine-entry day-of-week array is silently
                                // ignored and leaves the boxes untouched.
                                if (kmdDayOfWks.Length == 9)
                                {
                                    LoadWeeklyScheduleTimeBySlot(kmdDayOfWks);
                                }
                            }
                        }
                        else if (resp is KMDErrorResponse)
                        {
                            // Only this response type raises an error; other unexpected responses
                            // are ignored.
                            KMDErrorResponse errorResp = (KMDErrorResponse)resp;
                            throw new Exception(errorResp.ErrorMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errmsg = ex.Message;
                LabelError.Text = errmsg;
            }
        }
        /// <summary>
        /// Blanks the text of every on and off box for all nine days and four slots, skipping names
        /// that are not found; the boxes' colours are not reset.
        /// </summary>
        protected void clearAll()
        {

            for (int j = 0; j < 9; j++)
            {
                for (int i = 1; i < 5; i++)
                {
                    TextBox onTxtBx = FindControl("TextBox" + wkDayName[j] + "On" + i) as TextBox;
                    if (onTxtBx != null)
                    {
                        onTxtBx.Text = "";
                    }
                    TextBox offTxtBx = FindControl("TextBox" + wkDayName[j] + "Off" + i) as TextBox;
                    if (offTxtBx != null)
                    {
                        offTxtBx.Text = "";
                    }

                }
            }
        }
    }
}
