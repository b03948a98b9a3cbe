/*
 * Runs the add/edit popup for PC-based exception entries on the schedule manager page, along with
 * two duplicate checks over the exception schedule's appointments. One of the two public
 * InitilizePCBasedScheduleDialog overloads must run first. Each one wires the control events,
 * stores the working entry and the add/edit flag in Session so they survive the popup's postbacks,
 * and then fills the pickers through PCBasedInitUserControls. The OK handler writes the picker
 * times back onto that stored entry, builds its tooltip and hands off to dlgPCBased_OK_Click,
 * while the two time-changed handlers keep start before stop. Every failure path shows the
 * exception text in the shared error popup through a one-shot client script.
 */
using System;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using NortaZo.TC.IntegrationGlobals;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        /// <summary>
        /// Returns true when at least two appointments are equal under
        /// ScheduleAppointmentException.EqualityComparer, because the list holds only the distinct
        /// entries and is therefore shorter. For example, three appointments with two equal give 2
        /// against 3, so the result is true; an empty list gives 0 against 0, so the result is
        /// false.
        /// </summary>
        private Boolean DuplicateAppointmentsExist()
        {
            List<ScheduleAppointmentException> Duplicates = _ExceptionScheduleSchedule.Appointments.Distinct(new ScheduleAppointmentException.EqualityComparer()).ToList();
            if (Duplicates.Count == _ExceptionScheduleSchedule.Appointments.Count)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Flags back-to-back entries: true as soon as one appointment's start time of day equals
        /// any appointment's end time of day and both have the same ScheduleValue. Only times of
        /// day are compared, never dates. For example, 08:00-12:00 and 12:00-17:00, both with value
        /// 1, return true. The inner search also compares an appointment with itself.
        /// </summary>
        private Boolean ProbableDuplicateEntriesExist()
        {
            foreach (ScheduleAppointmentException current in _ExceptionScheduleSchedule.Appointments)
            {
                if (_ExceptionScheduleSchedule.Appointments.Any(x => current.Start.TimeOfDay.Equals(x.End.TimeOfDay) && current.ScheduleValue.Equals(x.ScheduleValue)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The maximum allowed count is appended only while an exception schedule is being added.
        /// </summary>
        private void SetScheduleNumber()
        {
            if (_ExceptionScheduleaddingExceptionSchedule)
            {
                estxtScheduleNumber.Text = _ExceptionScheduleSchedule.Number + " (Maximum number : " + _ExceptionSchedulemaxExceptionSchedules+ ")";
            }
            else
            {
                estxtScheduleNumber.Text = _ExceptionScheduleSchedule.Number.ToString();
            }
        }

        public Boolean PopupExceptionAddingExceptionSchedule
        {
            get
            {
                return _ExceptionScheduleaddingExceptionSchedule;
            }
        }
        #region PC-Based

        /// <summary>
        /// The working entry lives in Session because page fields are rebuilt on each postback;
        /// PCBasedbuttonOK_Click changes this object in place.
        /// </summary>
        ScheduleAppointmentExceptionPcBased _PCBasedappointment
        {
            get
            {
                return (Session["_PCBasedappointment"] as ScheduleAppointmentExceptionPcBased);
            }
            set
            {
                Session["_PCBasedappointment"] = value;
            }
        }

        /// <summary>
        /// Only the edit overload sets this, so after an add it still holds whatever an earlier
        /// edit stored.
        /// </summary>
        ScheduleAppointmentExceptionPcBased _PCBasedoldAppointment
        {
            get
            {
                return (Session["_PCBasedoldAppointment"] as ScheduleAppointmentExceptionPcBased);
            }
            set
            {
                Session["_PCBasedoldAppointment"] = value;
            }
        }

        /// <summary>
        /// The value is kept as the bool's text; reading it before either overload has set it
        /// passes null to bool.Parse, which throws.
        /// </summary>
        Boolean _PCBasedaddingExceptionSchedule
        {
            get
            {
                string tmp = Session["_PCBasedaddingExceptionSchedule"] as string;
                return bool.Parse(tmp);
            }
            set
            {
                Session["_PCBasedaddingExceptionSchedule"] = value.ToString();
            }
        }

        /// <summary>
        /// Attaches the picker and button handlers; both public overloads call this before doing
        /// anything else.
        /// </summary>
        void InitilizePCBasedScheduleDialog()
        {
            this.pcbstpkStartTime.SelectedDateChanged += new Telerik.Web.UI.Calendar.SelectedDateChangedEventHandler(pcbstpkStartTime_SelectedTimeChanged);
            this.pcbstpkStopTime.SelectedDateChanged += new Telerik.Web.UI.Calendar.SelectedDateChangedEventHandler(pcbstpkStopTime_SelectedTimeChanged);
            this.pcbbtnSubmit.Click += new EventHandler(PCBasedbuttonOK_Click);
            this.pcbbtnCancel.Click += new EventHandler(PCBasedCancelButton_Click);
        }

        public void InitilizePCBasedScheduleDialog(Int32 scheduleID, DateTime selectedStartTime, DateTime endSelectedTime, string dataTypeString, SortedDictionary<string, string> allowedValues, TORDAVEXScheduleType scheduleType)
        {
            InitilizePCBasedScheduleDialog();

            try
            {
                _PCBasedaddingExceptionSchedule = true;
                _PCBasedscheduleType = scheduleType;
                _PCBasedallowedValues = allowedValues;
                _PCBaseddataTypeString = dataTypeString;

                // An entry may not run past midnight: an end on another day is clamped to 23:59:00
                // of the start day. For example, Mon 22:00 to Tue 00:00 becomes Mon 22:00 to Mon
                // 23:59.
                if (endSelectedTime.Day != selectedStartTime.Day)
                {
                    endSelectedTime = new DateTime(selectedStartTime.Year, selectedStartTime.Month, selectedStartTime.Day, 23, 59, 00);
                }

                _PCBasedappointment = new ScheduleAppointmentExceptionPcBased(scheduleID);
                // The subject defaults to the first key in the dictionary's sort order, or None
                // when no values are allowed.
                _PCBasedappointment.Subject = allowedValues.Count > 0 ? allowedValues.ElementAt(0).Key : "None";
                _PCBasedappointment.Start = selectedStartTime;
                _PCBasedappointment.End = endSelectedTime;
                DateTime zeroDate = new DateTime(endSelectedTime.Year, endSelectedTime.Month, endSelectedTime.Day, 0, 0, 0);
                if (endSelectedTime.Equals(zeroDate))
                {
                    _PCBasedappointment.End = endSelectedTime;
                }
                // This reads m_AllowedValues, not the allowedValues argument: the default is 1
                // when it has more than one entry, otherwise 0.
                if (m_AllowedValues.Count > 1)
                {
                    _PCBasedappointment.ScheduleValue = "1";
                }
                else
                {
                    _PCBasedappointment.ScheduleValue = "0";
                }

                PCBasedInitUserControls();
                udpPCBasedScheduleWindow.Update();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                this.udpErrorMessage.Update();

                // KeyAddOn makes each script key unique; ScriptManager emits a script only once
                // per type and key, so a reused key would drop a later popup.
                this.KeyAddOn += 1;
                // The client script shows the error window after the partial load and then unhooks
                // itself, so later loads do not reopen it.
                String jsScript = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, jsScript, true);
            }
        }

        /// <summary>
        /// The passed entry itself becomes the working appointment, so OK changes it directly.
        /// </summary>
        public void InitilizePCBasedScheduleDialog(ScheduleAppointmentExceptionPcBased appointmentEdit, string dataTypeString, SortedDictionary<string, string> allowedValues, TORDAVEXScheduleType scheduleType)
        {
            InitilizePCBasedScheduleDialog();
            try
            {
                _PCBasedaddingExceptionSchedule = false;
                _PCBasedscheduleType = scheduleType;
                _PCBasedallowedValues = allowedValues;
                _PCBaseddataTypeString = dataTypeString;
                _PCBasedappointment = appointmentEdit;
                _PCBasedoldAppointment = appointmentEdit;
                // The old appointment is rebuilt as a separate object holding only the schedule id
                // and the times at opening, so later changes to the working entry's Start and End
                // do not reach it.
                _PCBasedoldAppointment = new ScheduleAppointmentExceptionPcBased(_PCBasedappointment.ScheduleID);
                _PCBasedoldAppointment.Start = _PCBasedappointment.Start;
                _PCBasedoldAppointment.End = _PCBasedappointment.End;
                PCBasedInitUserControls();
                udpPCBasedScheduleWindow.Update();
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                this.udpErrorMessage.Update();
                this.KeyAddOn += 1;                
                String jsScript = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, jsScript, true);
            }
        }

        private void PCBasedInitUserControls()
        {

            if (_PCBasedaddingExceptionSchedule)
            {
                this.Title = "Add PC-Based Schedule";
            }
            else
            {
                this.Title = "Edit PC-Based Schedule";
            }
            this.pcbstpkStartTime.SelectedTime = _PCBasedappointment.Start.TimeOfDay;
            // The stop picker shows the end time only if it falls after the start, otherwise
            // 23:59:59. For example, 22:00 to midnight gives 00:00, which is not after 22:00, so
            // the picker shows 23:59:59.
            this.pcbstpkStopTime.SelectedTime = _PCBasedappointment.End.TimeOfDay > _PCBasedappointment.Start.TimeOfDay ? _PCBasedappointment.End.TimeOfDay : new TimeSpan(23,59,59);
            this.pcbsScheduleValue.DataList = m_AllowedValues;
            this.pcbsScheduleValue.DataType = m_scheduleDataTypeString;
            this.pcbsScheduleValue.Value = _PCBasedappointment.ScheduleValue;
        }

        /// <summary>
        /// Applies the dialog to the stored entry, forwards to dlgPCBased_OK_Click, marks the page
        /// as unsaved and closes the popup. Any exception instead sets DialogResult to false and
        /// shows the error popup.
        /// </summary>
        public void PCBasedbuttonOK_Click(object sender, EventArgs e)
        {
            
            try
            {
                Boolean isValid = true;
                // isValid only affects the tooltip text below; the entry is accepted either way.
                _PCBasedappointment.SetSubjectString(pcbsScheduleValue.Value, m_scheduleDataTypeString, m_AllowedValues, invalidMessage, out isValid);
                // The dates stay as they were and only the time of day comes from the pickers. An
                // empty picker makes SelectedTime.Value throw, and the catch turns that into the
                // error popup.
                _PCBasedappointment.Start = new DateTime(this._PCBasedappointment.Start.Year, this._PCBasedappointment.Start.Month, this._PCBasedappointment.Start.Day, pcbstpkStartTime.SelectedTime.Value.Hours, pcbstpkStartTime.SelectedTime.Value.Minutes, pcbstpkStartTime.SelectedTime.Value.Seconds);
                _PCBasedappointment.End = new DateTime(this._PCBasedappointment.End.Year, this._PCBasedappointment.End.Month, this._PCBasedappointment.End.Day, pcbstpkStopTime.SelectedTime.Value.Hours, pcbstpkStopTime.SelectedTime.Value.Minutes, pcbstpkStopTime.SelectedTime.Value.Seconds);
                // Full dates appear only when start and end fall on different days, otherwise
                // times of day. An invalid value shows the raw input followed by
                // invalidToolTipMessage.
                if (_PCBasedappointment.Start.Day != _PCBasedappointment.End.Day)
                {
                    this._PCBasedappointment.TooltipString = _PCBasedappointment.Start.ToString() + " - " + _PCBasedappointment.End.ToString() + "\nValue: " + (isValid ? _PCBasedappointment.Subject : pcbsScheduleValue.Value + " " + invalidToolTipMessage);
                }
                else
                {
                    this._PCBasedappointment.TooltipString = _PCBasedappointment.Start.TimeOfDay.ToString() + " - " + _PCBasedappointment.End.TimeOfDay.ToString() + "\nValue: " + (isValid ? _PCBasedappointment.Subject : pcbsScheduleValue.Value + " " + invalidToolTipMessage);
                }               
                this.DialogResult = true;
                this.dlgPCBased_OK_Click(sender, e);
                // Nothing is persisted here; the change takes effect only once the user clicks the
                // enabled Save button.
                btnSaveSchedule.Enabled = true;
                this.lblunsavedChanges.Visible = true;
                this.lblunsavedChanges.Text = "Unsaved changes. Must click Save for changes to take effect.";
                this.udpUnsavedControls.Update();
                this.KeyAddOn += 1;
                String jsScript = "function JSPCBasedPopup(){$find(\"" + PCBasedScheduleWindow.ClientID + "\").close(); Sys.Application.remove_load(JSPCBasedPopup);}Sys.Application.add_load(JSPCBasedPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), hidePCBasedDialogKey + this.KeyAddOn, jsScript, true);
            }
            catch (Exception ex)
            {
                this.DialogResult = false;
                lblemErrorMessage.Text = ex.ToString();
                this.udpErrorMessage.Update();
                this.KeyAddOn += 1;
                String jsScript = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, jsScript, true);
            }
        }

        /// <summary>
        /// After the stop changes, start resets to 00:00 if it is at or after the stop, or if
        /// either picker is empty. For example, start 10:00 with stop moved to 09:00 resets start
        /// to 00:00.
        /// </summary>
        public void pcbstpkStopTime_SelectedTimeChanged(Object sender, EventArgs e)
        {
            try
            {
                if (pcbstpkStartTime.SelectedTime.HasValue && pcbstpkStopTime.SelectedTime.HasValue && pcbstpkStartTime.SelectedTime.Value >= pcbstpkStopTime.SelectedTime.Value)
                {
                    this.pcbstpkStartTime.SelectedTime = new TimeSpan(0, 0, 0);
                }
                else if (!pcbstpkStartTime.SelectedTime.HasValue || !pcbstpkStopTime.SelectedTime.HasValue)
                {
                    pcbstpkStartTime.SelectedTime = new TimeSpan(0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                this.udpErrorMessage.Update();
                this.KeyAddOn += 1;
                String jsScript = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, jsScript, true);
            }
        }



        /// <summary>
        /// Mirror of the stop handler: stop moves to 23:59:59 if start reaches or passes it, or if
        /// either picker is empty. For example, stop 09:00 with start moved to 10:00 sets stop to
        /// 23:59:59.
        /// </summary>
        public void pcbstpkStartTime_SelectedTimeChanged(Object sender, EventArgs e)
        {
            try
            {
                if (pcbstpkStartTime.SelectedTime.HasValue && pcbstpkStopTime.SelectedTime.HasValue && pcbstpkStartTime.SelectedTime.Value >= pcbstpkStopTime.SelectedTime.Value)
                {
                    this.pcbstpkStopTime.SelectedTime = new TimeSpan(23, 59, 59);
                }
                else if (!pcbstpkStartTime.SelectedTime.HasValue || !pcbstpkStopTime.SelectedTime.HasValue)
                {
                    pcbstpkStopTime.SelectedTime = new TimeSpan(23, 59, 59);
                }
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                this.udpErrorMessage.Update();
                this.KeyAddOn += 1;
                String jsScript = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, jsScript, true);
            }
        }

        /// <summary>
        /// Closes the popup without touching the Session values; they stay until the next overload
        /// call replaces them.
        /// </summary>
        public void PCBasedCancelButton_Click(object sender, EventArgs e)
        {
            this.KeyAddOn += 1;
            String jsScript = "function JSPCBasedPopup(){$find(\"" + PCBasedScheduleWindow.ClientID + "\").close(); Sys.Application.remove_load(JSPCBasedPopup);}Sys.Application.add_load(JSPCBasedPopup);";
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), hidePCBasedDialogKey + this.KeyAddOn, jsScript, true);
            this.DialogResult = false;
        }

        public Boolean PCBasedAddingExceptionSchedule
        {
            get
            {
                return _PCBasedaddingExceptionSchedule;
            }
        }

        public ScheduleAppointmentExceptionPcBased PCBasedAppointment
        {
            get
            {
                return _PCBasedappointment;
            }
        }

        public ScheduleAppointmentExceptionPcBased PCBasedOldAppointment
        {
            get
            {
                return _PCBasedoldAppointment;
            }
        }
        #endregion
    }
}
