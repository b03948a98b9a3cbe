/*
 * Shows and edits the time-value list of one BACnet schedule day in a RadGrid that has a modal
 * edit form. The list lives in the session schedule data found by ScheduleID and is keyed by this
 * control's ID, so edits change that shared schedule object directly. timeValueGrid_ItemCommand
 * handles Edit, Update, Delete and Insert. Update reads the form through getTimeValue, checks the
 * value type and duplicate times, then inserts or replaces the pair and re-sorts by time of day.
 * Failures add invalid validators in the "tvValidation" group and cancel the command. The
 * attempted pair and a failure flag are kept in session, so when the form reopens ItemDataBound
 * fills it with the user's input instead of the original row.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

namespace NortaZo.TC.WebPortal.UserControls
{
    using BACGlobals;
    using bsp = BACnetSchedulePeriod;

    public class ScheduleViewerTVtable : System.Web.UI.UserControl
    {
        #region fields
        protected RadAjaxPanel rapTVTable;
        protected RadGrid timeValueGrid;
        protected RadAjaxManager RadAjaxManager1;
        protected RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        bool _isWeekly = false;
        string _dayOfWeek = string.Empty;
        string _scheduleID = string.Empty;
        
        /// <summary>
        /// Kept per user session (keyed by this control) so the values survive between postbacks.
        /// These values initialize the Time Value Pair Modal form on cancelled Edit, Update or Insert
        /// events with failed user input (see setEditFormValues() and timeValueGrid_ItemCommand()).
        /// </summary>
        TimeValuePair updatingTvPair
        {
            get
            {
                // The key includes UniqueID, so several instances on one page (for example one per
                // weekday) keep separate values. When nothing is stored it returns the default
                // value.
                object o = Session["ScheduleViewerTVtable.pair." + UniqueID];
                return o == null ? default(TimeValuePair) : (TimeValuePair)o;
            }
            set { Session["ScheduleViewerTVtable.pair." + UniqueID] = value; }
        }
        bool isValidationFailure
        {
            get
            {
                // A missing session entry reads as false.
                object o = Session["ScheduleViewerTVtable.failed." + UniqueID];
                return o != null && (bool)o;
            }
            set { Session["ScheduleViewerTVtable.failed." + UniqueID] = value; }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Property should be defined prior to this control's PreRender event if using PropertiesIntoUserControl
        /// </summary>
        public string ScheduleID
        {
            get { return _scheduleID; }
            set { _scheduleID = value; }
        }

        /// <summary>
        /// A title for the measured control
        /// </summary>
        public string TvTableTitle
        {
            // The value also becomes the first column header and the modal title suffix, and the
            // value "Time-Values" suppresses that suffix.
            get { return _dayOfWeek; }
            set { _dayOfWeek = value; }
        }

        /// <summary>
        /// Retrieves the TimeValuePairs for the this tvTable UserControl
        /// </summary>
        public ObservableCollection<TimeValuePair> TimeValuePairs
        {
            // Each access fetches from session again and throws with the returned message if the
            // schedule data is missing. A day that has no list yet gets an empty one registered
            // under this.ID.
            get 
            {
                string msg = string.Empty;
                ScheduleViewer.BacnetScheduleData scheduleData = null;
                if (!Session.GetScheduleData(ScheduleID, out scheduleData, out msg))
                    throw new Exception(msg);

                ObservableCollection<TimeValuePair> tvPairs = null;
                if (!scheduleData.WeeklySchedule.TryGetValue(this.ID, out tvPairs))
                {
                    tvPairs = new ObservableCollection<TimeValuePair>();
                    scheduleData.WeeklySchedule.Add(this.ID, tvPairs);
                }

                return tvPairs;
            }
        }

        /// <summary>
        /// Weekly schedules should call the clientside for scrolling back to the top of the table
        /// after successful update, delete or add.  Daily and Exception do not require this.
        /// </summary>
        public bool IsWeekly
        {
            get { return _isWeekly; }
            set { _isWeekly = value; }
        }

        public uint MaxTimeValuePairs 
        {
            get
            {
                return Session.GetScheduleData(ScheduleID).MaxTimeValuePairs;
            }
        }

        public BACstac_Data_Type ScheduleDataType
        {
            get
            {
                return Session.GetScheduleData(ScheduleID).ScheduleDataType;
            }
        }
        #endregion

        #region protected method implementations
        /// <summary>
        /// The grid is bound to the session list on every request, postbacks included, so it always
        /// reflects the current session data.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //update text at the header
            this.timeValueGrid.Columns[0].HeaderText = this.TvTableTitle;
            this.timeValueGrid.Columns[0].HeaderStyle.Wrap = false;

            //Register a script file to the user control.  Only need to do this once.
            const string scriptKey = "tvScriptKey";

            timeValueGrid.MasterTableView.ShowHeadersWhenNoRecords = true;
            this.timeValueGrid.ShowHeader = true;
            timeValueGrid.DataSource = TimeValuePairs;
            RebindTimeValues();

            // The key is shared by every instance on the page, so the script include is emitted
            // once.
            if (!this.Page.ClientScript.IsClientScriptIncludeRegistered(typeof(System.Web.UI.Page), scriptKey))
                this.Page.ClientScript.RegisterClientScriptInclude(typeof(System.Web.UI.Page), scriptKey, this.ResolveClientUrl("~/Scripts/tvpScript.js"));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Above 7 rows the grid gets a fixed 176-pixel scroll height.
            if (TimeValuePairs.Count > 7)
                this.timeValueGrid.ClientSettings.Scrolling.ScrollHeight = Unit.Pixel(176);

            // Double schedules right-align the value column, and other types left-align it.
            if (ScheduleDataType == BACstac_Data_Type.BACstac_Double)
                timeValueGrid.MasterTableView.Columns[1].ItemStyle.HorizontalAlign = HorizontalAlign.Right;
            else
                timeValueGrid.MasterTableView.Columns[1].ItemStyle.HorizontalAlign = HorizontalAlign.Left;
        }

        protected void timeValueGrid_DataBound(object sender, EventArgs e)
        {
            this.updateHeaderText();  // DataBound seems to be a good time to call this....
        }

        protected void timeValueGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem dataItem = (GridDataItem)e.Item;

                string value = dataItem["Value"].Text;
                string time = dataItem["Time"].Text;
                // A null value is rendered as "&nbsp;" or is empty, so it is shown as "Null".
                if (string.IsNullOrWhiteSpace(value) || value.Equals("&nbsp;"))  //value is null
                {
                    value = "Null";
                }
                else 
                {
                    // special lookup for integer values for the eschedule
                    int iVal;
                    // For Period schedules, the stored integers map to labels, for example "1"
                    // becomes "Active"; other integers are shown as they are.
                    if (ScheduleDataType == BACstac_Data_Type.BACstac_Period && int.TryParse(value, out iVal))
                        if (iVal >= 0 && iVal <= 2 )  // 2 value is bogus since there is no Period defined as Null
                        {
                            string[] enumVals = { "Inactive", "Active", "Null" };
                            value = enumVals[iVal];
                        }
                }

                dataItem["Value"].Text = value;
                dataItem["Value"].ToolTip = value + Environment.NewLine + "(click to edit)"; 
                dataItem["Time"].ToolTip = time + Environment.NewLine + "(click to edit)";
            }

            // globals for setting up the TvPair Modal 
            if (e.Item is GridEditFormItem && e.Item.IsInEditMode) 
            {
                System.Web.UI.UserControl userControl;
                string title;

                // An insert starts from a fresh pair, while an edit starts from the row's data
                // item, unless the last attempt failed, in which case the stored attempted pair is
                // kept.
                if (e.Item is GridEditFormInsertItem)
                {
                    GridEditFormInsertItem insertedItem = (GridEditFormInsertItem)e.Item;
                    userControl = insertedItem.FindControl("EditFormControl") as System.Web.UI.UserControl;
                    
                    if (!isValidationFailure)  // on cancelled update in modal -- keep last tvPair
                        updatingTvPair = new TimeValuePair();

                    title = "Adding time-value row " + (TvTableTitle.Equals("Time-Values") ? string.Empty : (" to " + TvTableTitle));
                }
                else
                {
                    GridEditFormItem item = (GridEditFormItem)e.Item;
                    userControl = item.FindControl("EditFormControl") as System.Web.UI.UserControl;

                    if (!isValidationFailure)  // on cancelled update in modal -- keep last tvPair
                        updatingTvPair = (TimeValuePair)e.Item.DataItem;

                    // ItemIndex is zero-based, so editing index 2 of "Monday" gives the title
                    // "Editing row 3 of Monday".
                    title = "Editing row " + (e.Item.ItemIndex + 1) + (TvTableTitle.Equals("Time-Values") ? string.Empty : (" of " + TvTableTitle));
                }

                setEditFormValues(userControl, updatingTvPair, title);
            }
        }

        public void RebindTimeValues()
        {
            timeValueGrid.Rebind();
            timeValueGrid.MasterTableView.Rebind();
        }

        public void timeValueGrid_ItemCommand(object sender, GridCommandEventArgs e)
        {
            // Opening an edit clears the failure flag so the form shows the row's own data.
            if (e.CommandName.Equals("Edit"))
                isValidationFailure = false;

            else if (e.CommandName.Equals("Update"))
            {
                GridEditableItem item = e.Item as GridEditableItem;

                UserControl userControl = (UserControl)e.Item.FindControl("EditFormControl");

                // -1 marks an insert, and isDuplicatedTVPair then compares against every row.
                int itemIndex = -1;
                if (!(item is GridEditFormInsertItem))
                {
                    itemIndex = item.ItemIndex;

                    // The grid index must still point into the session list, or else the update is
                    // refused with a validator message.
                    if (itemIndex < 0 || itemIndex >= TimeValuePairs.Count)
                    {
                        CustomValidator customValidator1 = new CustomValidator();
                        customValidator1.IsValid = false;
                        customValidator1.ErrorMessage = "Cannot find the time-value pair that is being edited.";
                        customValidator1.ValidationGroup = "tvValidation";
                        this.Page.Validators.Add(customValidator1);

                        e.Canceled = true;
                        return;
                    }
                }

                TimeValuePair tValue;
                if (getTimeValue(userControl, itemIndex, out tValue))
                {
                    // indicate an uncommited change to the schedule
                    if (item is GridEditFormInsertItem)
                        TimeValuePairs.Add(tValue);
                    else
                        TimeValuePairs[itemIndex] = tValue;

                    if (IsWeekly)
                        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "keyWklyChg", "WeeklyChanged = true;", true);

                    isValidationFailure = false;

                    // The list is sorted by TimeOfDay and then cleared and refilled, so the same
                    // session collection instance is kept. Inserting 06:00 into [08:00, 17:00]
                    // gives [06:00, 08:00, 17:00].
                    var sortedTVPs = TimeValuePairs.OrderBy(tvp => tvp.Time.TimeOfDay).ToArray<TimeValuePair>();
                    TimeValuePairs.Clear();
                    foreach (TimeValuePair val in sortedTVPs)
                        TimeValuePairs.Add(val);
                }
                else
                {
                    // Cancelling keeps the form open, and ItemDataBound then refills it from this
                    // stored pair because the flag is set.
                    updatingTvPair = tValue;  // a low cost, simple solution to keep the tv in the textbox on validation failure
                    isValidationFailure = true;

                    e.Canceled = true;
                    return;
                }
            }

            else if (e.CommandName.Equals("Delete"))
            {
                int itemIndex = e.Item.ItemIndex;
                // RemoveAt uses the grid's ItemIndex, which matches the list order because the
                // list is kept sorted.
                TimeValuePairs.RemoveAt(itemIndex);

                if (IsWeekly)
                    System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "keyWklyChg", "WeeklyChanged = true;", true);

                var sortedTVPs = TimeValuePairs.OrderBy(tvp => tvp.Time.TimeOfDay).ToArray<TimeValuePair>();
                // This response is bound to a sorted copy, and the next Page_Load binds the
                // session list again.
                timeValueGrid.DataSource = sortedTVPs;
                timeValueGrid.Rebind();
                timeValueGrid.MasterTableView.Rebind();
            }

            else if (e.CommandName.Equals("Insert"))
            {
                isValidationFailure = false;

                // The default insert is cancelled and the insert form is opened by hand, which
                // runs the ItemDataBound setup.
                e.Canceled = true;  // performs edit form manually in the TVTtable
                e.Item.OwnerTableView.InsertItem();
            }
        }

        public void updateHeaderText()
        {
            //This segment updates the Add button visibility in the header item
            GridHeaderItem headerItem = timeValueGrid.MasterTableView.GetItems(GridItemType.Header)[0] as GridHeaderItem;
            // Reaching the limit swaps the Add button for the full-schedule label; with a maximum
            // of 6 and 6 rows, Add is hidden.
            if (this.TimeValuePairs.Count >= this.MaxTimeValuePairs)
            {
                headerItem["buttonTemplateColumn"].FindControl("btnAddTimeValue").Visible = false;
                headerItem["buttonTemplateColumn"].FindControl("lblFullSchedule").Visible = true;
            }
            else  //sets if visible 
            {
                headerItem["buttonTemplateColumn"].FindControl("btnAddTimeValue").Visible = true;
                headerItem["buttonTemplateColumn"].FindControl("lblFullSchedule").Visible = false;
            }
        }
        #endregion

        // see userControl EditFormGrid.ascx
        private void setEditFormValues(UserControl user, TimeValuePair tvPair, string title)
        {
            // Fills the modal form from a pair: it splits the time into 12-hour, minute and AM/PM
            // combos and shows only the value editor that matches the schedule data type.
            RadComboBox cmbHour = (RadComboBox)user.FindControl("cmbHour");
            RadComboBox cmbMinute = (RadComboBox)user.FindControl("cmbMinute");
            RadComboBox cmbAmPm = (RadComboBox)user.FindControl("cmbAmPm");
            RadComboBox cmbValueEnum = (RadComboBox)user.FindControl("cmbValueEnumerated");
            RadComboBox cmbBoolean = (RadComboBox)user.FindControl("cmbValueBoolean");
            RadTextBox txtValue = (RadTextBox)user.FindControl("txtValue");
            HtmlGenericControl divText = user.FindControl("txtValueDiv") as HtmlGenericControl;
            HtmlGenericControl divEnum = user.FindControl("cmbValueEnumeratedDiv") as HtmlGenericControl;
            HtmlGenericControl divBool = user.FindControl("cmbValueBooleanDiv") as HtmlGenericControl;
            HtmlGenericControl modalTitle = user.FindControl("modalTitle") as HtmlGenericControl;

            modalTitle.InnerText = title;

            DateTime date = tvPair.Time;

            // Converts 24-hour time to 12-hour: 0 becomes 12 AM, 12 becomes 12 PM and 17:05
            // becomes 5, "05", PM.
            int hour = date.Hour;
            int pm = 0;
            if (hour >= 12)
            {
                if (hour > 12)
                    hour -= 12;
                pm = 1;
            }
            else if (hour == 0)
                hour = 12;

            string minute = date.Minute.ToString("D2");

            cmbHour.SelectedValue = hour.ToString();

            RadComboBoxItem item = cmbMinute.FindItemByValue(minute);
            // A minute that is not in the list gets a stand-alone item, and setting Text makes the
            // combo show it anyway.
            if (item == null)
            {
                item = new RadComboBoxItem();
                item.Value = minute;
                item.Text = minute;
            }
            item.Selected = true;
            cmbMinute.Text = item.Value;

            // Index 0 is AM and 1 is PM, the same order getTimeValue reads back.
            cmbAmPm.SelectedIndex = pm;
            cmbAmPm.Text = cmbAmPm.SelectedValue;

            // initialize value based on dataType of the sched
            object tVal = tvPair.Value;
            // Index 2 is the Null entry in both the boolean and the Period combos.
            int index = 2; // Null index for all dataTypes
            if (tVal == null || string.IsNullOrWhiteSpace(tVal.ToString()))
            {
                index = 2;  // Null
                tVal = "Null";
            }

            if (ScheduleDataType == BACstac_Data_Type.BACstac_Boolean)
            {
                // toggle value to drop-down list
                divText.Style["display"] = "none";
                divBool.Style["display"] = "inline-block";
                divEnum.Style["display"] = "none";

                string[] vals = { "false", "true", "null" };  // Null does not exist in BACnet, but convenient
                // The match ignores case, so True selects index 1; any unknown value falls back to
                // Null.
                index = Array.IndexOf<string>(vals, tVal.ToString().ToLower());
                if (index < 0) index = 2;

                cmbBoolean.SelectedIndex = index;
            }
            else if (ScheduleDataType == BACstac_Data_Type.BACstac_Period)
            {
                // toggle value to drop-down list
                divText.Style["display"] = "none";
                divBool.Style["display"] = "none";
                divEnum.Style["display"] = "inline-block";

                // A value that is not an integer from 0 to 2, including "Null", selects index 2.
                if (!(int.TryParse(tVal.ToString(), out index) && (index >= 0 && index <= 2)))
                    index = 2;

                cmbValueEnum.SelectedIndex = index;
            }
            else
            {
                // toggle value back to text input allow for floats 
                divText.Style["display"] = "inline-block";
                divBool.Style["display"] = "none";
                divEnum.Style["display"] = "none";

                // Other types edit as text, and a null value shows as "Null".
                txtValue.Text = tVal.ToString();
            }
        }

        /// <summary>
        /// Reads the modal form into a pair, always assigning tValue so a failed attempt can be
        /// shown again. It returns false when the value is invalid or the time is a duplicate, and
        /// each problem adds a validator message.
        /// </summary>
        private bool getTimeValue(UserControl userControl, int tvIndex, out TimeValuePair tValue)
        {
            bool isOK = false;
            string msg = string.Empty;
            try
            {
                //Set Time first
                RadComboBox cmbHour = userControl.FindControl("cmbHour") as RadComboBox;
                RadComboBox cmbMinute = userControl.FindControl("cmbMinute") as RadComboBox;
                RadComboBox cmbAmPm = userControl.FindControl("cmbAmPm") as RadComboBox;

                int hour;
                // Failed parses leave 0.
                Int32.TryParse(cmbHour.SelectedValue, out hour);
                int minute;
                Int32.TryParse(cmbMinute.Text, out minute);
                int pm = cmbAmPm.SelectedIndex;

                // Converts back to 24-hour time: 12 AM becomes 0 and 3 PM becomes 15, while 12 PM
                // stays 12.
                if (hour == 12 && pm == 0)  //12 am = 00 in 24 hour time
                    hour = 0;
                else if (hour < 12 && pm == 1)
                    hour += 12;

                // Only the time of day matters for sorting and duplicate checks, and the date part
                // is today.
                DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, 0);

                // Set Value
                isOK = true;

                
                if (ScheduleDataType == BACstac_Data_Type.BACstac_Boolean)
                {
                    RadComboBox cmbValBool = userControl.FindControl("cmbValueBoolean") as RadComboBox;
                    int index = cmbValBool.SelectedIndex;

                    tValue = new TimeValuePair(date, index);

                    // If no boolean choice was made, the pair holds a null value and an error
                    // message is set.
                    if (index == -1)  // no selection was made for dataType boolean
                    {
                        isOK = false;
                        msg = "Please select a value.";
                        tValue = new TimeValuePair(date, null);
                    }
                    else
                    {
                        bool bval;
                        // The "null" entry fails bool.TryParse, so choosing it gives a null value
                        // that still counts as valid.
                        if ( bool.TryParse(cmbValBool.SelectedValue, out bval))
                            tValue = new TimeValuePair(date, bval);
                        else
                            tValue = new TimeValuePair(date, null);
                    }
                }
                else if (ScheduleDataType == BACstac_Data_Type.BACstac_Period)
                {
                    RadComboBox cmbValEnum = userControl.FindControl("cmbValueEnumerated") as RadComboBox;
                    int index =  cmbValEnum.SelectedIndex;
                    // If nothing is chosen, the stored pair holds -1, which setEditFormValues
                    // shows as Null.
                    if (index == -1)  // no selection was made
                    {
                        isOK = false;
                        msg = "Please select a value.";
                    }

                    if (index == 2)  // Null
                        tValue = new TimeValuePair(date, null);
                    else
                        tValue = new TimeValuePair(date, index);

                }
                else // these datatypes are text input
                {
                    RadTextBox txtValue = userControl.FindControl("txtValue") as RadTextBox;

                    string strVal = txtValue.Text;

                    // "null" in any case means no value; otherwise the text must parse as a
                    // double, or else it is kept as a string so the form shows it again.
                    if (strVal.ToLower().Equals("null"))
                    {
                        tValue = new TimeValuePair(date, null);
                    }
                    else
                    {
                        double fval;
                        if (double.TryParse(txtValue.Text, out fval))
                            tValue = new TimeValuePair(date, fval);
                        else
                        {
                            tValue = new TimeValuePair(date, strVal);
                            isOK = false;
                            msg = "Please enter a valid value.";
                        }
                    }
                }

                // The message is added before the duplicate check, so both the value message and
                // the duplicate message can appear together.
                if (!isOK)  // se we can flag an invalidation in the modal
                    this.setTVPairErrorMessage(msg);

                 // check for a duplicate
                if (isDuplicatedTVPair(tvIndex, date) || !isOK)
                    return false;

                return true;
            }
            catch (Exception e1)
            {
                // Any exception gives an empty pair and reports the exception message.
                tValue = new TimeValuePair();
                this.setTVPairErrorMessage(e1.Message);
                return false;
            } 
        }

        /// <summary>
        /// Compares the time of day with every other row; skipping index keeps an edit that leaves
        /// its own time unchanged from counting as a duplicate.
        /// </summary>
        private bool isDuplicatedTVPair(int index, DateTime date)
        {
            for (int i = 0; i < this.TimeValuePairs.Count; i++)
            {
                if (i != index) //index = -1 good for insert new tvpair
                {
                    if (TimeValuePairs[i].Time.TimeOfDay.Equals(date.TimeOfDay))
                    {
                        this.setTVPairErrorMessage("Time chosen already exists.");
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds an already-failed validator to the page in the "tvValidation" group, which makes
        /// that group invalid and carries the message.
        /// </summary>
        private void setTVPairErrorMessage(string errorMessage)
        {
            CustomValidator customValidator1 = new CustomValidator();
            customValidator1.IsValid = false;
            customValidator1.ErrorMessage = errorMessage;
            customValidator1.ValidationGroup = "tvValidation";
            this.Page.Validators.Add(customValidator1);
        }
    }
}
