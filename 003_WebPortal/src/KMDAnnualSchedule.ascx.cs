/*
 * Shows and edits the exception-date list of one remote schedule object as twelve fixed month
 * calendars, starting with the current month, next to read-only fields for the object's
 * description, auto/manual flag, output state and label. LoadData and LoadAnnualData look up the
 * device, object and service ids in the database, then send synchronous read requests through a
 * SynchronousServiceClient. The date list lives in Session under a per-schedule key, so it
 * survives postbacks. Calendar clicks and Erase change only that session list, and SaveClick
 * writes it back to every matching schedule row. InitializeControl must set the schedule id before
 * Page_Load, because ScheduleID throws while it is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.ServiceClients;
using System.Configuration;
using System.Collections;

#region NameSpaces
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

#endregion

namespace NortaZo.TC.WebPortal
{
    public partial class KMDAnnualSchedule : System.Web.UI.UserControl
    {
        /// <summary>
        /// Each control instance gets its own data access object, built from the "dbServer" and
        /// "dbName" app settings, and every database lookup below goes through it.
        /// </summary>
        private ITcData m_Dal = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Suffix for the session key; it is appended to ScheduleID so each schedule keeps its own
        /// list, e.g. schedule "42" uses "42.KMDANNUALSCHVIEWERSELECTEDDATES".
        /// </summary>
        private const string SELECTEDDATESESSIONNAME = ".KMDANNUALSCHVIEWERSELECTEDDATES";
        /// <summary>
        /// LoadData fills these from the object's properties and GetData copies them into the text
        /// boxes.
        /// </summary>
        protected string m_descriptionText = "";
        protected string m_labelText = "";
        /// <summary>
        /// Set through InitializeControl; it is a plain field, so it starts empty on every request
        /// until the host calls InitializeControl again.
        /// </summary>
        private String _scheduleId = String.Empty;

        /// <summary>
        /// m_presentValue chooses the drop-down entry in GetData: true selects index 0 ("ON"),
        /// false selects index 1 ("OFF").
        /// </summary>
        protected bool m_autoManual = false, m_presentValue = false;

        /// <summary>
        /// Working copy of the selected dates, each boxed as a DateTime; handlers replace it with
        /// the session list before they change anything.
        /// </summary>
        protected ArrayList m_selectDateList = new ArrayList();

        public string UserName { get { return PageBase.GetUserName(Session); } }
        /// <summary>
        /// Reading the id before InitializeControl has run throws, and the handlers below catch
        /// that and show the message in LabelError.
        /// </summary>
        public string ScheduleID { get { if (String.IsNullOrEmpty(_scheduleId)) throw new Exception("_scheduleId is empty"); return _scheduleId; } private set { _scheduleId = value; } }

        /// <summary>
        /// LoadDropDown runs before clearData so that the indexes set there and in GetData refer to
        /// the "ON" and "OFF" items; SetCalendar runs on every request, so the twelve months are
        /// recomputed from today each time.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            LabelError.Visible = true;
            LoadDropDown();
            clearData();
            SetCalendar();
        }

        /// <summary>
        /// The list always holds two items, so index 0 means ON and index 1 means OFF for the rest
        /// of the control.
        /// </summary>
        protected void LoadDropDown()
        {
            DropDownListOutput.Items.Clear();
            DropDownListOutput.Items.Add("ON");
            DropDownListOutput.Items.Add("OFF");
            DropDownListOutput.SelectedIndex = 0;
        }

        /// <summary>
        /// Set only through InitializeControl and cleared in Page_Load once the device data has
        /// been read, so that read happens at most once per request.
        /// </summary>
        private bool _initialize = false;

        /// <summary>
        /// Both fields change only when no id is stored yet or the id differs, so a second call
        /// with the same id in one request leaves the flag as the first call set it. The host must
        /// call this before this control's Page_Load for the flag to take effect.
        /// </summary>
        public void InitializeControl(String scheduleId, Boolean initialize)
        {
            if (String.IsNullOrEmpty(_scheduleId) || _scheduleId != scheduleId)
            {
                _scheduleId = scheduleId;
                _initialize = initialize;
            }
        }

        /// <summary>
        /// Reset to the heading text on each load; the event handlers, which run after Page_Load,
        /// replace it with a status or error message.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            LabelError.Text = "KMD Annual Schedule";
            // On an initializing request both the properties and the date list are read from the
            // device; on any other request the calendars are redrawn only from the session list,
            // so unsaved clicks survive postbacks.
            if (_initialize)
            {
                this.LoadData();
                _initialize = false;
                this.LoadAnnualData();
            }
            else
            {
                if (Session[ScheduleID + SELECTEDDATESESSIONNAME] != null)
                {
                    m_selectDateList = (ArrayList)Session[ScheduleID + SELECTEDDATESESSIONNAME];
                    populateCalendar(m_selectDateList);
                }
            }
        }

        #region Control Properties

        /// <summary>
        /// This loads the current values into the web controls
        /// </summary>
        public void LoadData()
        {
            try
            {
                // The fields are cleared and disabled before the read, so a failed or unexpected
                // response leaves them blank.
                clearData();
                if (this.ID != null)
                {
                    // The lookup key is the control's own ID parsed as an integer; a non-numeric
                    // ID throws a FormatException here, which the catch below shows in LabelError.
                    int scheduleID = Convert.ToInt32(this.ID);
                    WebScheduleDataSet.ScheduleObjectPlusDataTable dt = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                    m_Dal.getMasterSchedulePlus(scheduleID, dt);
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first matching row is used to address the device.
                        WebScheduleDataSet.ScheduleObjectPlusRow dr = (WebScheduleDataSet.ScheduleObjectPlusRow)dt.Rows[0];
                        uint deviceID = dr.DeviceID;
                        uint objectID = dr.ObjectID;
                        int serviceID = dr.ServiceID;
                        int parentServiceID = dr.ParentServiceID;
                        TotalControlDBStructure.ServiceRow sr;
                        m_Dal.GetServiceById(parentServiceID, out sr);

                        // The parent service row supplies the IP address and port the request is
                        // sent to.
                        SynchronousServiceClient client = new SynchronousServiceClient(parentServiceID, sr.IPAddress, sr.Port, UserName);

                        KMDRequestReadObject kmdRR = new KMDRequestReadObject(parentServiceID, serviceID, new KMDDeviceID((System.UInt32)deviceID), KMDObjectType.KMD_SCHEDULE, (System.UInt32)objectID);
                        // Reads the whole schedule object in one request; any response other than
                        // KMDResponseReadObject leaves the fields as clearData set them.
                        Response rLocal = client.ExecuteSynchronousRequest(kmdRR, -1);
                        KMDResponseReadObject rp;

                        if (rLocal is KMDResponseReadObject)
                        {
                            rp = (KMDResponseReadObject)rLocal;

                            // Each property is optional: a missing entry leaves its field at the
                            // value it already had.
                            KMDProperty propOutOfService = rp.PropertyList[KMDPropertyID.KMD_DESCRIPTION];
                            if (propOutOfService != null)
                            {
                                m_descriptionText = propOutOfService.DataValue.ToString();
                            }

                            KMDProperty propAutoManual = rp.PropertyList[KMDPropertyID.KMD_AUTO_MANUAL];
                            if (propAutoManual != null)
                            {
                                m_autoManual = (bool)propAutoManual.DataValue;
                            }

                            KMDProperty propSchedulePresentValue = rp.PropertyList[KMDPropertyID.KMD_PRESENT_VALUE];
                            if (propSchedulePresentValue != null)
                            {
                                // The present value can arrive as a schedule status, an integer, a
                                // boolean or a string. ACTIVE status, an integer above zero, true,
                                // or "ACTIVE" in any letter case gives true, e.g. 3 gives true and
                                // 0 gives false. A value of any other type leaves m_presentValue
                                // unchanged.
                                if (propSchedulePresentValue.DataValue is KMDScheduleStatus)
                                {
                                    KMDScheduleStatus stat = (KMDScheduleStatus)propSchedulePresentValue.DataValue;
                                    if (stat == KMDScheduleStatus.KMD_SCHEDULE_STATUS_ACTIVE)
                                    {
                                        m_presentValue = true;
                                    }
                                    else
                                    {
                                        m_presentValue = false;
                                    }
                                }
                                else if (propSchedulePresentValue.DataValue as Int32? != null)
                                {
                                    Int32 status = (Int32)propSchedulePresentValue.DataValue;
                                    if (status > 0)
                                    {
                                        m_presentValue = true;
                                    }
                                    else
                                    {
                                        m_presentValue = false;
                                    }
                                }
                                else if (propSchedulePresentValue.DataValue as Boolean? != null)
                                {
                                    m_presentValue = (Boolean)propSchedulePresentValue.DataValue;
                                }
                                else if (propSchedulePresentValue.DataValue as string != null)
                                {
                                    String status = (string)propSchedulePresentValue.DataValue;
                                    if (status.ToUpper() == "ACTIVE")
                                        m_presentValue = true;
                                    else
                                        m_presentValue = false;
                                }
                            }

                            // The output label is stored with ToString, so a non-string value
                            // shows its string form.
                            KMDProperty propLabel = rp.PropertyList[KMDPropertyID.KMD_SCHEDULE_OUTPUT_LABEL];
                            if (propLabel != null)
                            {
                                m_labelText = propLabel.DataValue.ToString();
                            }

                            // Copies the fields into the controls only after all properties are
                            // read.
                            GetData();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during the lookup or the request ends up here and is shown in place
                // of the heading.
                string msg = ex.Message;
                LabelError.Text = msg;
            }
        }

        /// <summary>
        /// Resets every field to empty and OFF-free defaults and disables editing; index 0 relies
        /// on LoadDropDown having run first.
        /// </summary>
        private void clearData()
        {
            TextBoxLabel.Text = "";
            CheckBoxManual.Checked = false;
            TextBoxDescription.Text = "";
            DropDownListOutput.SelectedIndex = 0;

            // All four inputs stay disabled in every path, so the user can only read them; only
            // the dates can be edited and saved.
            TextBoxDescription.Enabled = false;
            TextBoxLabel.Enabled = false;
            DropDownListOutput.Enabled = false;
            CheckBoxManual.Enabled = false;  // this data is not modifiable from our software

        }

        /// <summary>
        /// Copies the values LoadData gathered into the disabled inputs.
        /// </summary>
        protected void GetData()
        {
            TextBoxDescription.Text = m_descriptionText;
            CheckBoxManual.Checked = m_autoManual;
            if (m_presentValue)
            {
                DropDownListOutput.SelectedIndex = 0;
            }
            else
            {
                DropDownListOutput.SelectedIndex = 1;
            }
            TextBoxLabel.Text = m_labelText;
        }
		
        #endregion
		
        #region Methods and Events

        /// <summary>
        /// Both reads go back to the device, so a successful refresh replaces the session list and
        /// drops any unsaved date changes.
        /// </summary>
        protected void RefreshClick(Object sender, EventArgs e)
        {
            this.LoadData();
            this.LoadAnnualData();
        }

        /// <summary>
        /// Pins Calendar1 to Calendar12 to the current month and the next eleven by setting
        /// TodaysDate, which an ASP.NET Calendar also uses as the shown month while VisibleDate is
        /// unset. Hiding the previous and next links keeps each calendar on its month, which
        /// populateCalendar and Calendar_SelectionChanged rely on.
        /// </summary>
        protected void SetCalendar()
        {
            DateTime mblDate = DateTime.Today;
            Calendar1.ShowNextPrevMonth = false;
            Calendar1.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar1.TodaysDate = mblDate;

            Calendar2.ShowNextPrevMonth = false;
            Calendar2.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            // AddMonths keeps the day where possible and clamps it otherwise, e.g. on 31 January
            // Calendar2 gets 28 or 29 February; only month and year matter later.
            Calendar2.TodaysDate = mblDate.AddMonths(1);

            Calendar3.ShowNextPrevMonth = false;
            Calendar3.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar3.TodaysDate = mblDate.AddMonths(2);

            Calendar4.ShowNextPrevMonth = false;
            Calendar4.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar4.TodaysDate = mblDate.AddMonths(3);

            Calendar5.ShowNextPrevMonth = false;
            Calendar5.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar5.TodaysDate = mblDate.AddMonths(4);

            Calendar6.ShowNextPrevMonth = false;
            Calendar6.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar6.TodaysDate = mblDate.AddMonths(5);

            Calendar7.ShowNextPrevMonth = false;
            Calendar7.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar7.TodaysDate = mblDate.AddMonths(6);

            Calendar8.ShowNextPrevMonth = false;
            Calendar8.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar8.TodaysDate = mblDate.AddMonths(7);

            Calendar9.ShowNextPrevMonth = false;
            Calendar9.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar9.TodaysDate = mblDate.AddMonths(8);


            Calendar10.ShowNextPrevMonth = false;
            Calendar10.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar10.TodaysDate = mblDate.AddMonths(9);

            Calendar11.ShowNextPrevMonth = false;
            Calendar11.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar11.TodaysDate = mblDate.AddMonths(10);

            Calendar12.ShowNextPrevMonth = false;
            Calendar12.OtherMonthDayStyle.ForeColor = System.Drawing.Color.White; //set it to white if you don't want to view the other month's day
            Calendar12.TodaysDate = mblDate.AddMonths(11);
        }

        /// <summary>
        /// Reads only the exception-schedule property from the device and rebuilds the session list
        /// from it. The date list is cleared first, so a failed read leaves an empty working list,
        /// although the session copy is then left as it was.
        /// </summary>
        protected void LoadAnnualData()
        {
            try
            {
                m_selectDateList.Clear();

                if (this.ID != null)
                {
                    // As in LoadData, the control's ID, not ScheduleID, is the database key.
                    int scheduleID = Convert.ToInt32(this.ID);
                    WebScheduleDataSet.ScheduleObjectPlusDataTable dt = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                    m_Dal.getMasterSchedulePlus(scheduleID, dt);
                    if (dt.Rows.Count > 0)
                    {
                        WebScheduleDataSet.ScheduleObjectPlusRow dr = (WebScheduleDataSet.ScheduleObjectPlusRow)dt.Rows[0];
                        uint deviceID = dr.DeviceID;
                        uint objectID = dr.ObjectID;
                        int serviceID = dr.ServiceID;
                        int parentServiceID = dr.ParentServiceID;
                        TotalControlDBStructure.ServiceRow sr;
                        m_Dal.GetServiceById(parentServiceID, out sr);
                        // A missing service row is reported as an error rather than failing later
                        // on a null row.
                        if (sr == null)
                        {
                            throw new Exception("Invalid Service: ServiceId= " + parentServiceID);
                        }

                        SynchronousServiceClient client = new SynchronousServiceClient(parentServiceID, sr.IPAddress, sr.Port, UserName);

                        // Reads only the exception-schedule property, which comes back as an array
                        // of dates.
                        KMDRequestReadProperty kmdRR = new KMDRequestReadProperty(parentServiceID, serviceID, new KMDDeviceID((uint)deviceID), KMDObjectType.KMD_SCHEDULE, (uint)objectID, KMDPropertyID.KMD_EXCEPT_SCHEDULE);
                        Response respLocal = client.ExecuteSynchronousRequest(kmdRR, -1);
                        if (respLocal is KMDResponseReadProperty)
                        {
                            KMDResponseReadProperty kmdRRP = (KMDResponseReadProperty)respLocal;
                            // A response with any other data type is ignored, leaving the session
                            // list untouched.
                            if (kmdRRP.DataType == KMDDataType.KMD_E_SCHEDULE)
                            {
                                // A null array skips both the session update and the redraw; an
                                // empty array stores an empty list.
                                DateTime[] eventList = (DateTime[])kmdRRP.DataValue;
                                if (eventList != null)
                                {
                                    if (eventList.Length > 0)
                                    {
                                        for (Int32 i = 0; i < eventList.Length; i++)
                                        {
                                            // Duplicate dates from the device are added only once,
                                            // e.g. {5 May, 5 May, 9 May} becomes {5 May, 9 May}.
                                            if (!m_selectDateList.Contains(eventList[i]))
                                            {
                                                m_selectDateList.Add(eventList[i]);
                                            }
                                        }
                                    }

                                    // The list is stored under the per-schedule key so Page_Load
                                    // and the click handlers can restore it on later postbacks.
                                    Session[ScheduleID + SELECTEDDATESESSIONNAME] = m_selectDateList;
                                    populateCalendar(m_selectDateList);
                                }
                            }
                        }
                        else if (respLocal is TORDAVEXErrorResponse)
                        {
                            // Error responses are turned into exceptions so the catch below shows
                            // their message.
                            TORDAVEXErrorResponse tordavexER = (TORDAVEXErrorResponse)respLocal;
                            throw new Exception(tordavexER.ErrorMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                LabelError.Text = msg;
            }
        }

        /// <summary>
        /// Writes the session date list back to the device as the exception-schedule property.
        /// Nothing is sent unless the control has an ID and a session list exists. This path uses
        /// getScheduleObjectPlus, not the getMasterSchedulePlus lookup used for reading, and writes
        /// to each row it returns.
        /// </summary>
        protected void SaveClick(object sender, System.EventArgs e)
        {
            try
            {
                if ((this.ID != null) && (Session[ScheduleID + SELECTEDDATESESSIONNAME] != null))
                {
                    int scheduleID = Convert.ToInt32(this.ID);
                    WebScheduleDataSet.ScheduleObjectPlusDataTable dt = new WebScheduleDataSet.ScheduleObjectPlusDataTable();
                    m_Dal.getScheduleObjectPlus(scheduleID, dt);
                    if (dt.Rows.Count > 0)
                    {
                        m_selectDateList = (ArrayList)Session[ScheduleID + SELECTEDDATESESSIONNAME];

                        // The ArrayList is copied into a DateTime array because the write request
                        // carries the value with the date-array data type; an empty list writes an
                        // empty array, which is how Erase takes effect on the device.
                        DateTime[] revisedEventList = new DateTime[m_selectDateList.Count];
                        for (Int32 i = 0; i < m_selectDateList.Count; i++)
                        {
                            revisedEventList[i] = (DateTime)m_selectDateList[i];
                        }

                        object OBJValue = revisedEventList;

                        // The same array goes to each row's device in turn, each through its own
                        // service client.
                        foreach (WebScheduleDataSet.ScheduleObjectPlusRow row in dt.Rows)
                        {
                            uint deviceID = row.DeviceID;
                            uint scheduleObjectID = row.ObjectID;
                            int serviceID = row.ServiceID;
                            int parentServiceID = row.ParentServiceID;
                            TotalControlDBStructure.ServiceRow sr;
                            m_Dal.GetServiceById(parentServiceID, out sr);
                            if (sr == null)
                            {
                                throw new Exception("Invalid ServiceID: " + parentServiceID);
                            }

                            SynchronousServiceClient client = new SynchronousServiceClient(parentServiceID, sr.IPAddress, sr.Port, UserName);
                            KMDObjectID objectID = new KMDObjectID(KMDObjectType.KMD_SCHEDULE, scheduleObjectID);

                            KMDRequestWriteProperty kmdRW = new KMDRequestWriteProperty(parentServiceID, serviceID, new KMDDeviceID(deviceID), objectID, KMDPropertyID.KMD_EXCEPT_SCHEDULE, OBJValue, KMDDataType.KMD_E_SCHEDULE);
                            Response respLocal = client.ExecuteSynchronousRequest(kmdRW, -1);

                            // The first error response throws and stops the loop, so rows handled
                            // before it keep the new dates and later rows are not written.
                            if (respLocal is TORDAVEXErrorResponse)
                            {
                                TORDAVEXErrorResponse tordavexER = (TORDAVEXErrorResponse)respLocal;
                                throw new Exception(tordavexER.ErrorMessage);
                            }
                            else
                            {
                                // Set again for each successful row; the redraw shows the list
                                // that was just written.
                                LabelError.Text = "The scheduled dates successfully saved";
                                populateCalendar(m_selectDateList);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                LabelError.Text = msg;
            }
        }

        /// <summary>
        /// Empties only the session list and redraws; the device keeps its dates until SaveClick
        /// writes the now empty list. Without a session list nothing happens.
        /// </summary>
        protected void EraseClick(object sender, System.EventArgs e)
        {
            try
            {
                LabelError.Text = "";
                if (Session[ScheduleID + SELECTEDDATESESSIONNAME] != null)
                {
                    m_selectDateList = (ArrayList)Session[ScheduleID + SELECTEDDATESESSIONNAME];
                    // The list object from Session is cleared and stored back under the same key.
                    m_selectDateList.Clear();
                    Session[ScheduleID + SELECTEDDATESESSIONNAME] = m_selectDateList;
                    populateCalendar(m_selectDateList);
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                LabelError.Text = msg;
            }
        }

        /// <summary>
        /// Shows the given dates across the twelve calendars. Every calendar's selection is cleared
        /// first, so the display always matches the list exactly.
        /// </summary>
        protected void populateCalendar(ArrayList mmonthlist)
        {
            Calendar1.SelectedDates.Clear();
            Calendar2.SelectedDates.Clear();
            Calendar3.SelectedDates.Clear();
            Calendar4.SelectedDates.Clear();
            Calendar5.SelectedDates.Clear();
            Calendar6.SelectedDates.Clear();
            Calendar7.SelectedDates.Clear();
            Calendar8.SelectedDates.Clear();
            Calendar9.SelectedDates.Clear();
            Calendar10.SelectedDates.Clear();
            Calendar11.SelectedDates.Clear();
            Calendar12.SelectedDates.Clear();

            // The twelve calendars cover twelve consecutive months, so their month numbers are all
            // different and each date can match the month of at most one calendar.
            foreach (DateTime date in mmonthlist)
            {
                // A date whose month matches but whose year does not is left out, e.g. with
                // Calendar1 on March 2024, 10 March 2025 is not shown. Dates outside the
                // twelve-month window stay in the list and are still saved, but are not displayed.
                if (date.Month == Calendar1.TodaysDate.Month)
                {
                    if (date.Year == Calendar1.TodaysDate.Year)
                    {
                        Calendar1.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar2.TodaysDate.Month)
                {
                    if (date.Year == Calendar2.TodaysDate.Year)
                    {
                        Calendar2.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar3.TodaysDate.Month)
                {
                    if (date.Year == Calendar3.TodaysDate.Year)
                    {
                        Calendar3.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar4.TodaysDate.Month)
                {
                    if (date.Year == Calendar4.TodaysDate.Year)
                    {
                        Calendar4.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar5.TodaysDate.Month)
                {
                    if (date.Year == Calendar5.TodaysDate.Year)
                    {
                        Calendar5.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar6.TodaysDate.Month)
                {
                    if (date.Year == Calendar6.TodaysDate.Year)
                    {
                        Calendar6.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar7.TodaysDate.Month)
                {
                    if (date.Year == Calendar7.TodaysDate.Year)
                    {
                        Calendar7.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar8.TodaysDate.Month)
                {
                    if (date.Year == Calendar8.TodaysDate.Year)
                    {
                        Calendar8.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar9.TodaysDate.Month)
                {
                    if (date.Year == Calendar9.TodaysDate.Year)
                    {
                        Calendar9.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar10.TodaysDate.Month)
                {
                    if (date.Year == Calendar10.TodaysDate.Year)
                    {
                        Calendar10.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar11.TodaysDate.Month)
                {
                    if (date.Year == Calendar11.TodaysDate.Year)
                    {
                        Calendar11.SelectedDates.Add(date);
                    }
                }
                else if (date.Month == Calendar12.TodaysDate.Month)
                {
                    if (date.Year == Calendar12.TodaysDate.Year)
                    {
                        Calendar12.SelectedDates.Add(date);
                    }
                }
            }

            // Works around a problem in the calendar control: if there is only one selected date then we
            // add one date from the previous month.  This seems to fix the rendering problem
            if (Calendar1.SelectedDates.Count == 1)
            {
                // The added date is the first of the previous month with the same year, so for a
                // single January date it is 1 December of that year. It goes only into the
                // calendar's SelectedDates, never into the list or Session, so it is never saved.
                Calendar1.SelectedDates.Add(new DateTime(Calendar1.SelectedDates[0].Year, ((Calendar1.SelectedDates[0].Month == 1) ? (12) : (((Calendar1.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar2.SelectedDates.Count == 1)
            {
                Calendar2.SelectedDates.Add(new DateTime(Calendar2.SelectedDates[0].Year, ((Calendar2.SelectedDates[0].Month == 1) ? (12) : (((Calendar2.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar3.SelectedDates.Count == 1)
            {
                Calendar3.SelectedDates.Add(new DateTime(Calendar3.SelectedDates[0].Year, ((Calendar3.SelectedDates[0].Month == 1) ? (12) : (((Calendar3.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar4.SelectedDates.Count == 1)
            {
                Calendar4.SelectedDates.Add(new DateTime(Calendar4.SelectedDates[0].Year, ((Calendar4.SelectedDates[0].Month == 1) ? (12) : (((Calendar4.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar5.SelectedDates.Count == 1)
            {
                Calendar5.SelectedDates.Add(new DateTime(Calendar5.SelectedDates[0].Year, ((Calendar5.SelectedDates[0].Month == 1) ? (12) : (((Calendar5.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar6.SelectedDates.Count == 1)
            {
                Calendar6.SelectedDates.Add(new DateTime(Calendar6.SelectedDates[0].Year, ((Calendar6.SelectedDates[0].Month == 1) ? (12) : (((Calendar6.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar7.SelectedDates.Count == 1)
            {
                Calendar7.SelectedDates.Add(new DateTime(Calendar7.SelectedDates[0].Year, ((Calendar7.SelectedDates[0].Month == 1) ? (12) : (((Calendar7.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar8.SelectedDates.Count == 1)
            {
                Calendar8.SelectedDates.Add(new DateTime(Calendar8.SelectedDates[0].Year, ((Calendar8.SelectedDates[0].Month == 1) ? (12) : (((Calendar8.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar9.SelectedDates.Count == 1)
            {
                Calendar9.SelectedDates.Add(new DateTime(Calendar9.SelectedDates[0].Year, ((Calendar9.SelectedDates[0].Month == 1) ? (12) : (((Calendar9.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar10.SelectedDates.Count == 1)
            {
                Calendar10.SelectedDates.Add(new DateTime(Calendar10.SelectedDates[0].Year, ((Calendar10.SelectedDates[0].Month == 1) ? (12) : (((Calendar10.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar11.SelectedDates.Count == 1)
            {
                Calendar11.SelectedDates.Add(new DateTime(Calendar11.SelectedDates[0].Year, ((Calendar11.SelectedDates[0].Month == 1) ? (12) : (((Calendar11.SelectedDates[0].Month) - 1))), 1));
            }
            if (Calendar12.SelectedDates.Count == 1)
            {
                Calendar12.SelectedDates.Add(new DateTime(Calendar12.SelectedDates[0].Year, ((Calendar12.SelectedDates[0].Month == 1) ? (12) : (((Calendar12.SelectedDates[0].Month) - 1))), 1));
            }
        }



        /// <summary>
        /// This method clears the days on the calendar that is not in the current month
        /// </summary>
        /// <param name="currentDate">The date in the correct calendar display</param>
        /// <param name="selectDateList">The list of dates that have been selected</param>
        protected void ClearSelectDate(DateTime currentDate, ArrayList selectDateList)
        {
            // Handles a click on a day from a neighbouring month: if exactly one listed date falls
            // in the calendar's own month, it is removed and the session list is updated; with
            // zero or several such dates nothing changes.
            ArrayList removeDateList = new ArrayList();
            removeDateList.Clear();
            foreach (DateTime selectDate in selectDateList)
            {
                // Only the month is compared, not the year, so a listed date from the same month
                // in another year also counts.
                if ((selectDate.Month == currentDate.Month))
                {
                    removeDateList.Add(selectDate);
                }
            }
            if (removeDateList.Count == 1)  // ==1 rather than >0, which was removing all dates
            {
                // For example, with 5 May and 12 June listed, a click on a neighbouring day in the
                // May calendar removes 5 May. With 5 May and 9 May listed, nothing is removed.
                DateTime removeDate = (DateTime)(removeDateList[0]);
                selectDateList.Remove(removeDate);
                Session[ScheduleID + SELECTEDDATESESSIONNAME] = selectDateList;
            }
        }

        /// <summary>
        /// Shared click handler for all twelve calendars; it turns a single-day click into adding
        /// or removing that date in the session list. It then redraws from the list, because after
        /// a click the control itself would show only the clicked day.
        /// </summary>
        protected void Calendar_SelectionChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Without a session list the click starts from the list already in
                // m_selectDateList.
                if (Session[ScheduleID + SELECTEDDATESESSIONNAME] != null)
                {
                    m_selectDateList = (ArrayList)Session[ScheduleID + SELECTEDDATESESSIONNAME];
                }

                Calendar Sender = sender as Calendar;

                if (Sender != null)
                {
                    // After a day click the calendar's selection is just that day, so SelectedDate
                    // is the clicked date.
                    DateTime selectDate = Sender.SelectedDate;

                    // Days shown from a neighbouring month fail this test and go to
                    // ClearSelectDate instead of being added.
                    if (selectDate.Month == Sender.TodaysDate.Month)
                    {
                        // Clicking a listed date removes it and clicking an unlisted one adds it,
                        // so two clicks on the same day restore the list.
                        if (m_selectDateList.Contains(selectDate))
                        {
                            m_selectDateList.Remove(selectDate);
                        }
                        else
                        {
                            m_selectDateList.Add(selectDate);
                        }

                        Session[ScheduleID + SELECTEDDATESESSIONNAME] = m_selectDateList;
                    }
                    else
                    {
                        // The calendar's TodaysDate gives its own month, which is the month
                        // ClearSelectDate checks.
                        ClearSelectDate(Sender.TodaysDate, m_selectDateList);
                    }

                    // Redraws all twelve calendars, since the list may hold dates for every month.
                    populateCalendar(m_selectDateList);

                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                LabelError.Text = msg;
            }
        }

        #endregion
		
    }
}
