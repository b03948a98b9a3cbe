/*
 * Drives the pop-up dialog that adds or edits schedule appointments, mainly KMD override entries
 * in the OR1 and OR2 groups. Each initializer first sets the shared dialog state: the mode in
 * _ScheduleDialogdlgOperation, the appointment in _ScheduleDialogAppointment, _allowedValues,
 * _dataTypeString and isOneDay. It then fills the override-number dropdown and calls
 * SetOperationStatus, which lays out the controls and hands off to SetScheduleValueUI. The submit
 * handler reads that same state back, so an initializer must run first. Submit and cancel both
 * close the window with a client startup script, and failures appear in the error pop-up.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using KMDVariablesDB;
using BACnetTypes;
using BACnetTypes.Remote;
using System.Data;
using System.Data.SqlClient;
using NortaZo.TC.KMDGlobals;
using Telerik.Web.UI;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit.HTMLEditor;
using NortaZo.TC.IntegrationGlobals;
using Task = System.Threading.Tasks.Task;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        #region Schedule Dialog

        /// <summary>
        /// Initilizes the Dialog window for creating a new schedule.
        /// </summary>
        /// <param name="scheduleID">The ID of the schedule for the new appointment.</param>
        public void ScheduleDialogInitilize( int scheduleID, int countOR1, int countOR2, DateTime selectedStartTime, DateTime selectedStopTime)
        {
            // Any exception in setup is caught below and shown in the error pop-up rather than
            // thrown to the page.
            try
            {
                // The weekly schedule type is stored for the dialog, but SetOperationStatus and
                // SetScheduleValueUI choose their layout from the ScheduleType member, not from
                // this field.
                _ScheduleDialogscheduleType = TORDAVEXScheduleType.TORDAVEXScheduleWeekly;
                // A new empty dictionary is made on each call, so a KMCBACnetSchedule value editor
                // bound to it in SetScheduleValueUI offers no predefined values for overrides.
                _allowedValues = new SortedDictionary<string, string>();
                _dataTypeString = "KMDOverride";

                // Create a new Weekly Appointment Dialog
                string KeyAddOn = string.Empty;
                isOneDay = true;
                // The mode must be set before SetOperationStatus runs, because its switch picks
                // the title and layout from this value.
                _ScheduleDialogdlgOperation = WeeklyDialogOperation.KMDOverride_Adding; //Adding

                //Rest controls values to default then start populating

                //Clear placeholder
                sdcmbKMDOverrideNumber.Items.Clear();

                // Each override group counts as full at 4 or more entries; with a count of 3 the
                // plain "OR1" item is added and selected.
                if (countOR1 < 4) {
                    // The group picked here is passed to the appointment constructor below, so a
                    // new override goes to OR1 unless OR1 is full.
                    KeyAddOn = "OR1";
                    sdcmbKMDOverrideNumber.Items.Add("OR1");
                    sdcmbKMDOverrideNumber.SelectedIndex = 0;
                } else {
                    KeyAddOn = "OR2";
                    // The full group still gets an item, so the dropdown always has two entries
                    // and OR2 stays at index 1.
                    sdcmbKMDOverrideNumber.Items.Add("OR1 (Full)");
                    DropDownListItem item1 = (DropDownListItem)sdcmbKMDOverrideNumber.Items[0];
                    // Marking the item disabled in both the client attributes and the server-side
                    // Enabled flag keeps users from choosing a full group.
                    item1.Attributes.Add("disabled", "disabled");
                    item1.Enabled = false;
                    // With no valid selection, the dropdown shows DefaultMessage as its
                    // placeholder.
                    sdcmbKMDOverrideNumber.SelectedIndex = -1;
                    sdcmbKMDOverrideNumber.DefaultMessage = "OR1 (Full)";
                }

                // Worked cases: with countOR1=2 and countOR2=2, OR1 stays selected at index 0;
                // with countOR1=4 and countOR2=1, index 1 (OR2) is chosen; with both at 4, nothing
                // is selected and DefaultMessage becomes "OR1 (Full) OR2 (Full)".
                if (countOR2 < 4) {
                    sdcmbKMDOverrideNumber.Items.Add("OR2");
                    // Only moves the selection to OR2 when OR1 was not already selected.
                    if (sdcmbKMDOverrideNumber.SelectedIndex != 0)
                        sdcmbKMDOverrideNumber.SelectedIndex = 1;
                } else {
                    sdcmbKMDOverrideNumber.Items.Add("OR2 (Full)");
                    DropDownListItem item1 = (DropDownListItem)sdcmbKMDOverrideNumber.Items[1];
                    item1.Attributes.Add("disabled", "disabled");
                    item1.Enabled = false;
                    if (sdcmbKMDOverrideNumber.SelectedIndex != 0)
                        sdcmbKMDOverrideNumber.SelectedIndex = -1;
                    // Appends to whatever DefaultMessage already holds, so the placeholder names
                    // every full group.
                    sdcmbKMDOverrideNumber.DefaultMessage += " OR2 (Full)";
                }


                // Builds the new override appointment for the given schedule, filed under the
                // group chosen above.
                _ScheduleDialogAppointment = new ScheduleAppointmentWeeklyKMDOverride(scheduleID, KeyAddOn);	// Instantiate the schedule appointment
                // The value starts as "None"; SetScheduleValueUI later replaces the editor value
                // with "ON" unless the schedule type is KMCBACnetSchedule.
                _ScheduleDialogAppointment.ScheduleValue = "None";
                _ScheduleDialogAppointment.Start = selectedStartTime;   // Set the starting time of the schedule appointment
                _ScheduleDialogAppointment.End = selectedStopTime;     // Set the stoping time of the schedule appointment
                _ScheduleDialogAppointment.appmtTyp = "KMDOverride";
                _ScheduleDialogAppointment.AppmtId = scheduleID.ToString();

                // Builds a weekly rule from the appointment's start weekday: interval 1, starting
                // at Start, lasting End minus Start. For example, 08:00 to 17:00 gives a 9-hour
                // event.
                RecurrenceDay recurrenceDay = new RecurrenceDay();
                // If StartDayOfWeek does not parse as a RecurrenceDay name, TryParse leaves
                // recurrenceDay at the enum's default value and raises no error.
                Enum.TryParse(_ScheduleDialogAppointment.StartDayOfWeek, out recurrenceDay);
                RecurrenceRange recurrenceRange = new RecurrenceRange();
                recurrenceRange.Start = _ScheduleDialogAppointment.Start;
                recurrenceRange.EventDuration = (_ScheduleDialogAppointment.End - _ScheduleDialogAppointment.Start);
                WeeklyRecurrenceRule weeklyRecurrenceRule = new WeeklyRecurrenceRule(1, recurrenceDay, recurrenceRange);
                _ScheduleDialogAppointment.RecurrenceRule = weeklyRecurrenceRule.ToString();
                // Selects the dropdown item whose value equals the appointment's OverrideString.
                sdcmbKMDOverrideNumber.SelectedValue = (_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString;
                // Must come after the mode and isOneDay are set, since it reads both to lay out
                // the dialog.
                SetOperationStatus();
                sddtpStartDate.SelectedTime = _ScheduleDialogAppointment.Start.TimeOfDay;
                
                // When the stop time of day is not after the start time, as with 22:00 to 02:00 or
                // equal times, the stop picker is capped at 23:59:59 to keep the override inside
                // one day.
                if (_ScheduleDialogAppointment.End.TimeOfDay > _ScheduleDialogAppointment.Start.TimeOfDay)
                    sddtpStopDate.SelectedTime = _ScheduleDialogAppointment.End.TimeOfDay;
                else
                    sddtpStopDate.SelectedTime = new TimeSpan(23, 59, 59);

                // Refreshes the dialog's update panel so the new control values reach the browser
                // on this async postback.
                udpScheduleDialogPanel.Update();
            } catch (Exception error) {
                // Puts the full exception text, including its stack trace, into the error label.
                lblemErrorMessage.Text = error.ToString();
                udpErrorMessage.Update();
                // This is the page-level KeyAddOn, since the local one exists only inside the try
                // block. Bumping it gives each startup script a key not used before, because
                // ASP.NET registers only one script per type and key.
                KeyAddOn += 1;
                // The client script shows the error window once the page loads, then removes its
                // own load handler so it does not fire again on later partial loads.
                string showErrorMessageString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID
                    + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn,
                   showErrorMessageString, true);
            }
        }
        /// <summary>
        /// Sets up the dialog to edit an existing override appointment. The selectedStartTime and
        /// selectedStopTime parameters are not read; the times shown come from the appointment
        /// itself.
        /// </summary>
        public void ScheduleDialogInitilize(ScheduleAppointmentWeekly appointmentEdit, int scheduleID, int countOR1, int countOR2, DateTime selectedStartTime, DateTime selectedStopTime)
        {
            try
            {
				_ScheduleDialogscheduleType = TORDAVEXScheduleType.TORDAVEXScheduleWeekly;
                _ScheduleDialogdlgOperation = WeeklyDialogOperation.KMDOverride_Editing;
                _allowedValues = new SortedDictionary<string, string>();
                _dataTypeString = "KMDOverride";
                // If appointmentEdit is not a KMD override appointment, the as-cast gives null and
                // the next line throws; the catch block then shows that error.
                _ScheduleDialogAppointment = appointmentEdit as ScheduleAppointmentWeeklyKMDOverride;
                // Takes a snapshot of the schedule ID, override group and times before the dialog
                // changes the appointment, keeping the values it had before editing.
                _ScheduleDialogoldAppointment = new ScheduleAppointmentWeeklyKMDOverride(_ScheduleDialogAppointment.ScheduleID, (_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString);
                _ScheduleDialogoldAppointment.Start = _ScheduleDialogAppointment.Start;
                _ScheduleDialogoldAppointment.End = _ScheduleDialogAppointment.End;

                // Rebuilds the two items the same way as the add overload, but leaves selection to
                // the checks below, which depend on the appointment's current group.
                sdcmbKMDOverrideNumber.Items.Clear();

                if (countOR1 < 4) {
                    sdcmbKMDOverrideNumber.Items.Add("OR1");
                } else {
                    sdcmbKMDOverrideNumber.Items.Add("OR1 (Full)");
                    DropDownListItem item1 = (DropDownListItem)sdcmbKMDOverrideNumber.Items[0];
                    item1.Attributes.Add("disabled", "disabled");
                    item1.Enabled = false;
                }

                if (countOR2 < 4) {
                    sdcmbKMDOverrideNumber.Items.Add("OR2");
                } else {
                    sdcmbKMDOverrideNumber.Items.Add("OR2 (Full)");
                    DropDownListItem item1 = (DropDownListItem)sdcmbKMDOverrideNumber.Items[1];
                    item1.Attributes.Add("disabled", "disabled");
                    item1.Enabled = false;
                }

                // If the appointment's own group is full (4 or more), nothing is selected and the
                // placeholder reports it. For example, an OR1 entry with countOR1=4 shows "OR1
                // (Full)" with no selection.
                if ((_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString == "OR1" && countOR1 >= 4) {
                    sdcmbKMDOverrideNumber.SelectedIndex = -1;
                    sdcmbKMDOverrideNumber.DefaultMessage = "OR1 (Full)";
                } else if ((_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString == "OR1" && countOR1 < 4) {
                    sdcmbKMDOverrideNumber.SelectedIndex = 0;
                }

                // Same rule for OR2, selecting index 1 when there is room; the text is appended to
                // DefaultMessage as in the add path.
                if ((_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString == "OR2" && countOR2 >= 4) {
                    sdcmbKMDOverrideNumber.SelectedIndex = -1;
                    sdcmbKMDOverrideNumber.DefaultMessage += " OR2 (Full)";
                } else if ((_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString == "OR2" && countOR2 < 4) {
                    sdcmbKMDOverrideNumber.SelectedIndex = 1;
                }

                // Must be set before SetOperationStatus, which enables the day checkboxes only
                // when isOneDay is true.
                isOneDay = true;
                SetOperationStatus();
                sddtpStartDate.SelectedTime = _ScheduleDialogAppointment.Start.TimeOfDay;

                // Unlike the add path, the stop time is used as stored, with no 23:59:59 cap.
                sddtpStopDate.SelectedTime = _ScheduleDialogAppointment.End.TimeOfDay;

                // Shows the current group as read-only label text next to the dropdown.
                sdlblKMDOverrideNumber.Text = (_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString;
                udpScheduleDialogPanel.Update();
            } catch (Exception error) {
                lblemErrorMessage.Text = error.ToString();
                udpErrorMessage.Update();
                KeyAddOn += 1;
                string showErrorMessageString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID
                    + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn,
                   showErrorMessageString, true);
            }
        }

        /// <summary>
        /// Sets the operation status.
        /// </summary>
        private void SetOperationStatus()
        {
            // Unchecked all the days before changes
            sdcbxMonday.Checked = false;
            // All seven day boxes are cleared on each call, so ticks from an earlier opening of
            // the dialog never carry over.
            sdcbxTuesday.Checked = false;
            sdcbxWednesday.Checked = false;
            sdcbxThursday.Checked = false;
            sdcbxFriday.Checked = false;
            sdcbxSaturday.Checked = false;
            sdcbxSunday.Checked = false;

            // Both initializers above set isOneDay to true before calling here, so on their paths
            // the day boxes end up enabled.
            if (!isOneDay) {
                sdcbxMonday.Enabled = false;
                sdcbxTuesday.Enabled = false;
                sdcbxWednesday.Enabled = false;
                sdcbxThursday.Enabled = false;
                sdcbxFriday.Enabled = false;
                sdcbxSaturday.Enabled = false;
                sdcbxSunday.Enabled = false;
            } else {
                sdcbxMonday.Enabled = true;
                sdcbxTuesday.Enabled = true;
                sdcbxWednesday.Enabled = true;
                sdcbxThursday.Enabled = true;
                sdcbxFriday.Enabled = true;
                sdcbxSaturday.Enabled = true;
                sdcbxSunday.Enabled = true;
            }

            // Sets the title and layout for the current mode. The weekly modes show start and stop
            // day dropdowns next to the time pickers. The override modes hide all day controls and
            // widen the time pickers to full width.
            switch (_ScheduleDialogdlgOperation) {
                case WeeklyDialogOperation.WeeklySchedule_Adding:
                    this.Title = _menuItemWeekly;
                    sdddlStartDay.Style["display"] = "inline-block";
                    sdddlStopDay.Style["display"] = "inline-block";
                    sdddlStartDay.Style["width"] = "45%";
                    sdddlStopDay.Style["width"] = "45%";
                    sddtpStartDate.Style["width"] = "50%";
                    sddtpStopDate.Style["width"] = "50%";

                    // A KMCBACnetSchedule lets the stop day differ from the start day and hides
                    // the fixed KMD value label.
                    if (ScheduleType == TORDAVEXScheduleType.KMCBACnetSchedule) {
                        sdlblDaysOfTheWeek.Visible = true;
                        sdtdivDaysOfTheWeek.Style["display"] = "block";
                        sdtblDaysOfTheWeek.Visible = true;
                        sdOverrideDiv.Style["display"] = "none";
                        sddivKMDOverride.Style["display"] = "none";
                        sdddlStopDay.Enabled = true;
                        sdtblKMDOverride.Visible = false;
                        sdKMDValue.Visible = false;
                    } else if (ScheduleType == TORDAVEXScheduleType.TORDAVEXScheduleWeekly) {
                        sdlblDaysOfTheWeek.Visible = true;
                        sdtdivDaysOfTheWeek.Style["display"] = "block";
                        sdtblDaysOfTheWeek.Visible = true;
                        sdScheduleValue.Visible = false;
                        sdKMDValue.Visible = true;
                        sdOverrideDiv.Style["display"] = "none";
                        sddivKMDOverride.Style["display"] = "none";
                        sdddlStopDay.Enabled = false;
                        sdtblKMDOverride.Visible = false;
                        // Setting isOneDay here happens after the checkbox enabling above, so it
                        // affects only code that reads the field later.
                        isOneDay = true;
                        sdKMDValue.Text = "ON";
                    }
                    break;
                case WeeklyDialogOperation.WeeklySchedule_Editing:
                    this.Title = "Edit Weekly Schedule";
                    sdddlStartDay.Style["display"] = "inline-block";
                    sdddlStopDay.Style["display"] = "inline-block";
                    sdddlStartDay.Style["width"] = "45%";
                    sdddlStopDay.Style["width"] = "45%";
                    sddtpStartDate.Style["width"] = "50%";
                    sddtpStopDate.Style["width"] = "50%";

                    if (ScheduleType == TORDAVEXScheduleType.KMCBACnetSchedule) {
                        sdlblDaysOfTheWeek.Visible = true;
                        sdtdivDaysOfTheWeek.Style["display"] = "block";
                        sdtblDaysOfTheWeek.Visible = true;
                        sdOverrideDiv.Style["display"] = "none";
                        sddivKMDOverride.Style["display"] = "none";
                        sdddlStopDay.Enabled = true;
                        sdtblKMDOverride.Visible = false;
                        sdKMDValue.Visible = false;
                    } else if (ScheduleType == TORDAVEXScheduleType.TORDAVEXScheduleWeekly) {
                        sdlblDaysOfTheWeek.Visible = true;
                        sdtdivDaysOfTheWeek.Style["display"] = "block";
                        sdtblDaysOfTheWeek.Visible = true;
                        sdScheduleValue.Visible = false;
                        sdKMDValue.Visible = true;
                        sdddlStopDay.Enabled = false;
                        sdOverrideDiv.Style["display"] = "none";
                        sddivKMDOverride.Style["display"] = "none";
                        sdtblKMDOverride.Visible = false;
                        isOneDay = true;
                        sdKMDValue.Text = "ON";
                    }
                    break;
                case WeeklyDialogOperation.KMDOverride_Adding:
                    // Override modes hide the day-of-week table and show the override block, with
                    // the group dropdown and the KMD value label.
                    this.Title = "Add Override Schedule";
                    sdddlStartDay.Style["display"] = "none";
                    sdddlStopDay.Style["display"] = "none";
                    sddtpStartDate.Style["width"] = "100%";
                    sddtpStopDate.Style["width"] = "100%";
                    sdlblDaysOfTheWeek.Visible = false;
                    sdtdivDaysOfTheWeek.Style["display"] = "none";
                    sdtblDaysOfTheWeek.Visible = false;
                    sdOverrideDiv.Style["display"] = "block";
                    sddivKMDOverride.Style["display"] = "block";
                    sdtblKMDOverride.Visible = true;
                    sdKMDValue.Visible = true;
                    isOneDay = true;
                    break;
                case WeeklyDialogOperation.KMDOverride_Editing:
                    this.Title = "Edit Override Schedule";
                    sdddlStartDay.Style["display"] = "none";
                    sdddlStopDay.Style["display"] = "none";
                    sddtpStartDate.Style["width"] = "100%";
                    sddtpStopDate.Style["width"] = "100%";
                    sdlblDaysOfTheWeek.Visible = false;
                    sdtdivDaysOfTheWeek.Style["display"] = "none";
                    sdtblDaysOfTheWeek.Visible = false;
                    sdOverrideDiv.Style["display"] = "block";
                    sddivKMDOverride.Style["display"] = "block";
                    sdtblKMDOverride.Visible = true;
                    sdKMDValue.Visible = true;
                    isOneDay = true;
                    // The label text holds a literal "</br>" tag, so the group and the value
                    // appear on two lines.
                    sdKMDValue.Text = "Override Number: "+ (_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString + "</br>KMD Override Value: ON";
                    break;
            }
            // Runs last, because it can change the visibility of labels and the value editor
            // already set in the switch.
            SetScheduleValueUI();
        }

        /// <summary>
        /// Sets the schedule value UI.
        /// </summary>
        private void SetScheduleValueUI()
        {   // Enable objectGenericPanel; Fill the data if objectID matches
            // For KMCBACnetSchedule, the value editor is bound to _allowedValues and
            // _dataTypeString and loaded with the appointment's current value, so the initializers
            // must set those fields first.
            if (ScheduleType == TORDAVEXScheduleType.KMCBACnetSchedule) {
                sdlblScheduleValue.Visible = true;
                sddivScheduleValue.Style["display"] = "block";
                sdScheduleValue.Visible = true;
                sdScheduleValue.DataList = _allowedValues;
                sdScheduleValue.DataType = _dataTypeString;
                sdScheduleValue.Value = _ScheduleDialogAppointment.ScheduleValue;
            } else if (ScheduleType == TORDAVEXScheduleType.TORDAVEXScheduleWeekly) {
                // In the weekly modes the day area is shown. In every other case it is hidden; the
                // value editor is hidden and its value forced to "ON".
                if (_ScheduleDialogdlgOperation == WeeklyDialogOperation.WeeklySchedule_Adding || _ScheduleDialogdlgOperation == WeeklyDialogOperation.WeeklySchedule_Editing) {
                    sdlblScheduleValue.Visible = false;
                    sdlblDaysOfTheWeek.Visible = true;
                    // The schedule-value label ends up visible: the later assignment replaces the
                    // false set two lines above.
                    sdlblScheduleValue.Visible = true;
                    sdtdivDaysOfTheWeek.Style["display"] = "block";
                    sdScheduleValue.Visible = false;
                    sdScheduleValue.Value = "ON";
                } else {
                    sdlblScheduleValue.Visible = false;
                    sdlblDaysOfTheWeek.Visible = false;
                    sdlblScheduleValue.Visible = true;
                    sdtdivDaysOfTheWeek.Style["display"] = "none";
                    sdScheduleValue.Visible = false;
                    sdScheduleValue.Value = "ON";
                }
            } else {
                // Schedule types that are neither BACnet nor TORDAVEX weekly get the same fixed
                // "ON" layout as the override modes.
                sdlblScheduleValue.Visible = false;
                sdlblDaysOfTheWeek.Visible = false;
                sdlblScheduleValue.Visible = true;
                sdtdivDaysOfTheWeek.Style["display"] = "none";
                sdScheduleValue.Visible = false;
                sdScheduleValue.Value = "ON";
            }
        }

        /// <summary>
        /// Submit the sd appointment and close the dialog.
        /// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        public void sdbtnSubmit_OK_Click(object sender, EventArgs e)
        {
            // Any exception in submission is caught below, which shows the error pop-up and sets
            // DialogResult to false.
            try {
                int counter = 0;
                // Only the weekly modes read the day checkboxes; override submissions skip the day
                // check.
                if (_ScheduleDialogdlgOperation != WeeklyDialogOperation.KMDOverride_Adding && _ScheduleDialogdlgOperation != WeeklyDialogOperation.KMDOverride_Editing) {
                    // The page-level days list is rebuilt from the boxes each time, in
                    // Monday-to-Sunday order.
                    days.Clear();

                    // Change Weekly Recurrence Rule
                    if (sdcbxMonday.Checked == true) {
                        days.Add(RecurrenceDay.Monday);
                        counter++;
                    }

                    if (sdcbxTuesday.Checked == true) {
                        days.Add(RecurrenceDay.Tuesday);
                        counter++;
                    }

                    if (sdcbxWednesday.Checked == true) {
                        days.Add(RecurrenceDay.Wednesday);
                        counter++;
                    }

                    if (sdcbxThursday.Checked == true) {
                        days.Add(RecurrenceDay.Thursday);
                        counter++;
                    }

                    if (sdcbxFriday.Checked == true) {
                        days.Add(RecurrenceDay.Friday);
                        counter++;
                    }

                    if (sdcbxSaturday.Checked == true) {
                        days.Add(RecurrenceDay.Saturday);
                        counter++;
                    }

                    if (sdcbxSunday.Checked == true) {
                        days.Add(RecurrenceDay.Sunday);
                        counter++;
                    }

                    // With no day ticked, the error pop-up is shown and the method returns before
                    // the close script runs, so the dialog stays open and the appointment is left
                    // unchanged.
                    if (counter == 0) {
                        lblemErrorMessage.Text = "You must have at least one day selected.";
                        udpErrorMessage.Update();
                        KeyAddOn += 1;
                        string showErrorMessageString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID
                            + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                            "Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn,
                           showErrorMessageString, true);
                        return;
                    }
                }

                // Weekly edits and adds go to sdSubmitWeeklyEdit and sdSubmitWeeklyAdd; the
                // override modes are handled in the else branch.
                if (_ScheduleDialogdlgOperation == WeeklyDialogOperation.WeeklySchedule_Editing) {
                    sdSubmitWeeklyEdit(sender, e);
                } else if (_ScheduleDialogdlgOperation == WeeklyDialogOperation.WeeklySchedule_Adding) {
                    sdSubmitWeeklyAdd(sender, e);
                } else {                // Others operation
                    // Judge if the input string is valid. Set background color to violet if it is not
                    bool isValidValue = true;
                    // Checks the editor's text against _dataTypeString and _allowedValues and
                    // stores the result in Subject; isValidValue reports whether the text was
                    // accepted.
                    _ScheduleDialogAppointment.SetSubjectString(sdScheduleValue.Value, _dataTypeString, _allowedValues, invalidMessage, out isValidValue);

                    // Keeps the appointment's date and replaces only the time with the picker's
                    // value. If either picker has no time, SelectedTime.Value throws and the catch
                    // block reports it.
                    _ScheduleDialogAppointment.Start = new DateTime(_ScheduleDialogAppointment.Start.Year, _ScheduleDialogAppointment.Start.Month, _ScheduleDialogAppointment.Start.Day, sddtpStartDate.SelectedTime.Value.Hours, sddtpStartDate.SelectedTime.Value.Minutes, sddtpStartDate.SelectedTime.Value.Seconds);
                    _ScheduleDialogAppointment.End = new DateTime(_ScheduleDialogAppointment.End.Year, _ScheduleDialogAppointment.End.Month, _ScheduleDialogAppointment.End.Day, sddtpStopDate.SelectedTime.Value.Hours, sddtpStopDate.SelectedTime.Value.Minutes, sddtpStopDate.SelectedTime.Value.Seconds);

                    // Compares only the day of the month. When the days differ, the tooltip shows
                    // full date-times; when they match, only times, such as "08:00:00 - 17:30:00".
                    // A rejected value is shown as the raw text followed by invalidToolTipMessage.
                    if (_ScheduleDialogAppointment.Start.Day != _ScheduleDialogAppointment.End.Day) // It is one day event
                        _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.ToString()
                            + " - " + _ScheduleDialogAppointment.End.ToString() + "\nValue: " + (isValidValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + invalidToolTipMessage);
                    else
                        _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.TimeOfDay.ToString()
                            + " - " + _ScheduleDialogAppointment.End.TimeOfDay.ToString() + "\nValue: " + (isValidValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + invalidToolTipMessage);

                    DialogResult = true; // If form was valid	
                    // Passes the edited appointment on to dlgWeekly_OK_Click, the shared handler
                    // for the dialog's OK action.
                    dlgWeekly_OK_Click(sender, e);
                }

                // Reached after any successful path: the close script is registered under a newly
                // incremented key so it is not dropped as a duplicate.
                KeyAddOn += 1;
                string hideScheduleDialogString = "function JSScheduleDialogPopup(){$find(\"" + ScheduleDialogWindow.ClientID
                    + "\").close(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                    "Sys.Application.add_load(JSScheduleDialogPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), hideSchdeuleDialogKey + KeyAddOn,
                   hideScheduleDialogString, true);
                // Changes are not saved yet; the Save button is enabled and a warning shown until
                // the user saves.
                btnSaveSchedule.Enabled = true;
                lblunsavedChanges.Text = "Unsaved changes. Must click Save for changes to take effect.";
                lblunsavedChanges.Visible = true;
                udpUnsavedControls.Update();
            } catch (Exception error) {
                lblemErrorMessage.Text = error.ToString();
                udpErrorMessage.Update();
                KeyAddOn += 1;
                string showErrorMessageString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID
                    + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn,
                   showErrorMessageString, true);
                DialogResult = false;
            }
        }

        /// <summary>
        /// Cancel the Dialog
        /// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        public void sdbtnCancel_Cancel_Click(object sender, EventArgs e)
        {
            // Closes the dialog with the same load-once client script as submit, leaving the
            // appointment and the days list untouched.
            KeyAddOn += 1;
            string hideScheduleDialogString = "function JSScheduleDialogPopup(){$find(\"" + ScheduleDialogWindow.ClientID
                    + "\").close(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                    "Sys.Application.add_load(JSScheduleDialogPopup);";
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), hideSchdeuleDialogKey + KeyAddOn,
               hideScheduleDialogString, true);
            DialogResult = false;
        }

        public void sddtpStartDate_SelectedTimeChanged(object sender, EventArgs e)
        {

        }

        public void sddtpStopDate_SelectedTimeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the chosen item's display text into the appointment's override group, so the
        /// value submitted is whatever is selected at that moment.
        /// </summary>
        public void cmbOverrideNumber_SelectionChanged(object sender, DropDownListEventArgs e)
        {
            (_ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride).OverrideString = sdcmbKMDOverrideNumber.SelectedText;
        }

        public void sdcbxMonday_CheckedChanged(object sender, EventArgs e)
        {
            // Moves both day dropdowns to index 1 when Monday is ticked and Sunday is not, so the
            // dropdowns follow the earliest ticked day with Sunday counted first.
            if (sdcbxMonday.Checked == true && sdcbxSunday.Checked == false) {
                sdddlStartDay.SelectedIndex = 1;
                sdddlStopDay.SelectedIndex = 1;
            } else if (sdcbxMonday.Checked == true) {
                // If Sunday is also ticked it comes earlier, so the dropdowns are left as they
                // are.
                return;
            } else {
                // On untick, the dropdowns move to the index from getFirstCheckedDay; a return of
                // 7 leaves both unchanged.
                int returnValue = getFirstCheckedDay();
                if (returnValue != 7) {
                    sdddlStartDay.SelectedIndex = returnValue;
                    sdddlStopDay.SelectedIndex = returnValue;
                }
            }
        }

        public void sdcbxTuesday_CheckedChanged(object sender, EventArgs e)
        {
            // Tuesday maps to index 2 only when neither Sunday nor Monday is ticked. For example,
            // with Monday ticked, ticking Tuesday changes nothing.
            if (sdcbxTuesday.Checked == true && sdcbxSunday.Checked == false && sdcbxMonday.Checked == false) {
                sdddlStartDay.SelectedIndex = 2;
                sdddlStopDay.SelectedIndex = 2;
            } else if (sdcbxTuesday.Checked == true) {
                return;
            } else {
                int returnValue = getFirstCheckedDay();
                if (returnValue != 7) {
                    sdddlStartDay.SelectedIndex = returnValue;
                    sdddlStopDay.SelectedIndex = returnValue;
                }
            }
        }

        public void sdcbxWednesday_CheckedChanged(object sender, EventArgs e)
        {
            // Wednesday maps to index 3 only when Sunday, Monday and Tuesday are all unticked,
            // following the same earliest-day rule.
            if (sdcbxWednesday.Checked == true && sdcbxSunday.Checked == false && sdcbxMonday.Checked == false && sdcbxTuesday.Checked == false) {
                sdddlStartDay.SelectedIndex = 3;
                sdddlStopDay.SelectedIndex = 3;
            } else if (sdcbxWednesday.Checked == true) {
                return;
            } else {
                // The untick path is the same as for the other days: getFirstCheckedDay decides
                // the index, and 7 means no change.
                int returnValue = getFirstCheckedDay();
                if (returnValue != 7) {
                    sdddlStartDay.SelectedIndex = returnValue;
                    sdddlStopDay.SelectedIndex = returnValue;
                }
            }

        }

        #endregion //Schedule Dialog
    }
}
