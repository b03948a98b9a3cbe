using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NortaZo.TC.IntegrationClient;
using Telerik.Web.UI;
using NortaZo.TC.WebPortal.WinServiceClient;
using NortaZo.TC.WebPortal;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : NortaZo.TC.WebPortal.PageBase
    {
        #region Events
        /// <summary>
        /// Called by the scheduler once per bound appointment; besides styling, it can hand out
        /// sequential IDs and record each data item so that a later edit of an exception can find
        /// and update it.
        /// </summary>
        public void RadScheduler1_AppointmentDataBind(object sender, SchedulerEventArgs e)
        {
            //Keep track in order to update when exception being edited is changed
            if (m_ListofScheduleBoundAppointments == null)
            {
                // Created lazily, so the list only exists once at least one appointment has been
                // bound.
                m_ListofScheduleBoundAppointments = new List<ScheduleAppointment>();
            }

            // The data item is used as the base type here; the tooltip on the last line reads it
            // through this reference.
            ScheduleAppointment apt = e.Appointment.DataItem as ScheduleAppointment;

            // Each bound item gets the next number from appIDCount as its AppmtId, e.g. with
            // appIDCount at 5 the item gets "5" and the counter moves to 6.
            if (AllowDataBoundListEdit)
            {
                apt.AppmtId = appIDCount.ToString();
                appIDCount++;
                // The concrete type decides which cast is used when adding to the tracking list;
                // anything not weekly or exception goes down the PC-based cast.
                if (e.Appointment.DataItem is ScheduleAppointmentWeekly)
                {
                    m_ListofScheduleBoundAppointments.Add((e.Appointment.DataItem as ScheduleAppointmentWeekly));
                }
                else if (e.Appointment.DataItem is ScheduleAppointmentException)
                {

                    m_ListofScheduleBoundAppointments.Add((e.Appointment.DataItem as ScheduleAppointmentException));
                }
                else
                {

                    m_ListofScheduleBoundAppointments.Add(e.Appointment.DataItem as ScheduleAppointmentExceptionPcBased);
                }

            }

            // Colour coding: weekly KMD overrides and exceptions are light yellow, plain weekly
            // and PC-based items are light blue, all with black text.
            if (e.Appointment.DataItem is ScheduleAppointmentWeekly)
            {
                // The appmtTyp attribute, not the data type, marks a weekly item as a KMD
                // override.
                if (e.Appointment.Attributes["appmtTyp"] == "KMDOverride")
                {
                    e.Appointment.BackColor = System.Drawing.Color.LightYellow;
                    e.Appointment.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    e.Appointment.BackColor = System.Drawing.Color.LightBlue;
                    e.Appointment.ForeColor = System.Drawing.Color.Black;
                }
            }
            else if (e.Appointment.DataItem is ScheduleAppointmentException)
            {
                e.Appointment.BackColor = System.Drawing.Color.LightYellow;
                e.Appointment.ForeColor = System.Drawing.Color.Black;
            }
            else if (e.Appointment.DataItem is ScheduleAppointmentExceptionPcBased)
            {
                e.Appointment.BackColor = System.Drawing.Color.LightBlue;
                e.Appointment.ForeColor = System.Drawing.Color.Black;
            }

            // Tooltip text comes from the data item's own TooltipString.
            e.Appointment.ToolTip = apt.TooltipString;

        }

        /// <summary>
        /// Intentionally empty handler; clicks on appointments have no effect here.
        /// </summary>
        public void RadScheduler1_AppointmentClicked(object sender, SchedulerEventArgs e)
        {
        }
        /// <summary>
        /// Removes the deleted appointment from whichever local collection its appmtTyp names,
        /// using LinkId as the key, then from the shadow list, and redraws; nothing reaches the
        /// device until Save.
        /// </summary>
        public void RadScheduler1_AppointmentDelete(object sender, SchedulerCancelEventArgs e)
        {
            ((TCPortalMas)(Master)).ResetSessionTimeout();
            // LinkId ties the calendar appointment to its entries in the local collections; all
            // matching below compares strings, so each item's LinkId is turned into a string
            // first.
            string linkID = e.Appointment.Attributes["LinkId"];
            // Expected values handled below are "Weekly", "KMDWeekly", "Exception", "PCBased" and
            // "KMDOverride"; any other value only updates the shadow list and the display.
            string type = e.Appointment.Attributes["appmtTyp"];

            //Remove the changes in shadow
            List<ScheduleAppointment> existing
                = (from x in scheduleAppointments where x.LinkId.ToString() == linkID select x).ToList<ScheduleAppointment>();

            // ToList takes a snapshot of matches before removal, because removing from a List
            // while a live query enumerates it would throw an InvalidOperationException.
            if (type.Equals("Weekly") || type.Equals("KMDWeekly"))
            {
                // Every weekly item sharing the LinkId is removed, so one calendar appointment can
                // account for several stored items.
                List<SchedulerTordavexWeeklyAppointment> sameAppoint
                = (from x in m_weeklyScheduleItems where x.linkId.ToString() == linkID select x
                     ).ToList<SchedulerTordavexWeeklyAppointment>();
                foreach (var singleAppoint in sameAppoint)
                {
                    m_weeklyScheduleItems.Remove(singleAppoint);
                }

                // The weekly calendar appointments with the same LinkId are removed as well,
                // keeping both weekly lists in step.
                List<ScheduleAppointmentWeekly> sameSWAppoint
                = (from x in m_weeklyScheduleAppointments where x.LinkId.ToString() == linkID select x).ToList<ScheduleAppointmentWeekly>();
                foreach (ScheduleAppointmentWeekly singleAppoint in sameSWAppoint)
                {
                    m_weeklyScheduleAppointments.Remove(singleAppoint);
                }
            }
            else if (type.Equals("Exception"))
            {
                // Matches in the flat exception appointment list are collected now and removed
                // after the schedule dictionary has been updated.
                List<ScheduleAppointmentException> sameSWAppoint
                    = (from x in m_ExceptionScheduleScheduleAppointments where x.LinkId.ToString() == linkID select x).ToList();

                // key stays the default pair until a schedule holding the LinkId is found.
                KeyValuePair<int, ExceptionSchedule> key = new KeyValuePair<int, ExceptionSchedule>();
                ScheduleAppointmentException toremove = new ScheduleAppointmentException(-1, -1, "");
                // The break leaves only the inner loop, so the outer loop keeps scanning and the
                // last schedule holding the LinkId is the one kept in key.
                foreach (KeyValuePair<int, ExceptionSchedule> kvp in m_ExceptionScheduleSchedules)
                {
                    foreach (ScheduleAppointmentException appoint in kvp.Value.Appointments)
                    {
                        if (appoint.LinkId.ToString() == linkID)
                        {
                            key = kvp;
                            break;
                        }
                    }
                }

                // Second pass over the chosen schedule picks out the appointment object itself; if
                // more than one matches, the last one is removed.
                foreach (ScheduleAppointmentException appoint in key.Value.Appointments)
                {
                    if (appoint.LinkId.ToString() == linkID)
                    {
                        toremove = appoint;
                    }
                }
                // Only one appointment is taken out of the exception schedule, whatever the count
                // of matches.
                key.Value.Appointments.Remove(toremove);

                //test if we need to remove the exception schedule
                if (key.Value.Appointments.Count == 0)
                {
                    //removes it
                    m_ExceptionScheduleSchedules.Remove(key.Key);

                    //need to renumber all numbers on the grid
                    Dictionary<int, ExceptionSchedule> copy
                        = new Dictionary<int, ExceptionSchedule>();
                    // The remaining schedules are given keys 1..n in the order the dictionary
                    // enumerates them; e.g. schedules 1, 2 and 3 with 2 removed become two entries
                    // keyed 1 and 2.
                    int count = 1;
                    foreach (KeyValuePair<int, ExceptionSchedule> kvp in m_ExceptionScheduleSchedules)
                    {
                        copy.Add(count, kvp.Value);
                        // Number is rewritten along with the key because the side-panel grid shows
                        // Number and btnEditException_Click parses that column back into a
                        // dictionary key.
                        kvp.Value.Number = count;
                        count++;
                    }
                    // The old dictionary is replaced, not edited in place, since it cannot be
                    // changed while it is being enumerated.
                    m_ExceptionScheduleSchedules = copy;

                }
                // Clears the LinkId's matches from the flat exception list that was snapshotted at
                // the start of this branch.
                foreach (ScheduleAppointmentException singleAppoint in sameSWAppoint)
                {
                    m_ExceptionScheduleScheduleAppointments.Remove(singleAppoint);
                }
            }
            else if (type.Equals("PCBased"))
            {
                // PC-based exceptions live in a single flat list, so removing every LinkId match
                // is all that is needed.
                List<ScheduleAppointmentExceptionPcBased> sameSWAppoint
                = (from x in m_ExceptionScheduleScheduleAppointmentsPcBased where x.LinkId.ToString() == linkID select x).ToList();
                foreach (ScheduleAppointmentExceptionPcBased singleAppoint in sameSWAppoint)
                {
                    m_ExceptionScheduleScheduleAppointmentsPcBased.Remove(singleAppoint);
                }
            }
            else if (type.Equals("KMDOverride"))
            {
                //remove it from local calendar
                List<SchedulerTordavexWeeklyAppointment> sameAppoint
                = (from x in _kmdOverrideWeeklyScheduleItems where x.linkId.ToString() == linkID select x
                     ).ToList<SchedulerTordavexWeeklyAppointment>();
                // KMD overrides are removed only from their own item list, kept apart from the
                // plain weekly items until Save merges them.
                foreach (var singleAppoint in sameAppoint)
                {
                    _kmdOverrideWeeklyScheduleItems.Remove(singleAppoint);
                }
            }

            //Need to remove it in the shadow copy
            foreach (ScheduleAppointment x in existing)
            {
                // The shadow list is cleaned last, using the matches captured before any branch
                // ran.
                scheduleAppointments.Remove(x);
            }

            // Any deletion marks the page dirty: the label and an enabled Save button stay until a
            // successful save hides them.
            lblunsavedChanges.Text =
                    "Unsaved changes. Must click Save for changes to take effect.";
            lblunsavedChanges.Visible = true;
            btnSaveSchedule.Visible = true;
            btnSaveSchedule.Enabled = true;

            // The controls sit in an update panel, so it must be refreshed explicitly during a
            // partial postback.
            udpUnsavedControls.Update();
            {
                // Both weekly calculations rebuild the calendar's weekly appointments from the
                // item lists just changed; the KMD override one runs first.
                KMDOverrideCalculateWeeklyAppointments();
                CalculateWeeklyAppointments();
                //exception appointments
                {
                    // The exception grid is rebound from the dictionary values so renumbered
                    // schedules show their new Number.
                    List<ExceptionSchedule> ExceptionGridItemSource
                        = m_ExceptionScheduleSchedules.Values.ToList();
                    grdSidePanelExceptions.DataSource
                        = ExceptionGridItemSource;
                    grdSidePanelExceptions.DataBind();
                }
            }

        }

        /// <summary>
        /// Applies the PC-based exception dialog's result: the adding flag decides between adding a
        /// new appointment and replacing the old one with the edited copy.
        /// </summary>
        private void dlgPCBased_OK_Click(object sender, EventArgs e)
        {
            try
            {
                ((TCPortalMas)(Master)).ResetSessionTimeout();
                // DialogResult false means the user cancelled, so nothing changes.
                if (DialogResult)
                {
                    if (this.PCBasedAddingExceptionSchedule)
                    {
                        AddPCBasedScheduleAppointment(PCBasedAppointment);
                    }
                    else
                    {
                        UpdatePCBasedExceptionSchedule(PCBasedOldAppointment, PCBasedAppointment);
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes into the error label.
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                // RegisterStartupScript ignores a second script with the same type and key, so
                // KeyAddOn is bumped to make each key unique and each error show its popup.
                KeyAddOn++;
                // The script hooks the client load event, finds the popup by its ClientID, shows
                // it and unhooks itself so it runs only once.
                string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
            }
        }

        /// <summary>
        /// Applies the weekly dialog's result according to the operation the dialog was opened for:
        /// weekly add or edit, or KMD override add or edit.
        /// </summary>
        private void dlgWeekly_OK_Click(object sender, EventArgs e)
        {
            try
            {
                ((TCPortalMas)(Master)).ResetSessionTimeout();
                if (DialogResult)
                {
                    // An operation value outside these four cases does nothing.
                    switch (ScheduleDialogDlgOperation)
                    {
                        case WeeklyDialogOperation.WeeklySchedule_Adding:
                            AddWeeklyScheduleAppointment(ScheduleDialogAppointment);
                            break;
                        case WeeklyDialogOperation.WeeklySchedule_Editing:
                            UpdateWeeklyScheduleAppointment(ScheduleDialogOldAppointment, ScheduleDialogAppointment);
                            break;
                        case WeeklyDialogOperation.KMDOverride_Adding:
                            // The dialog's appointment is expected to be a KMD override object
                            // here; its LinkId is built before it is added.
                            ScheduleAppointmentWeeklyKMDOverride weeklytoadd
                                = ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride;
                            // "OR1" overrides get IDs from m_KMDORCount1 and all others from
                            // m_KMDORCount2, one past the current count; e.g. with m_KMDORCount1
                            // at 3 the new LinkId is "wk.OR1.4".
                            if (weeklytoadd.OverrideString.Equals("OR1"))
                            {
                                weeklytoadd.LinkId = "wk.OR1." + (m_KMDORCount1 + 1).ToString();
                            }
                            else
                            {
                                weeklytoadd.LinkId = "wk.OR2." + (m_KMDORCount2 + 1).ToString();
                            }
                            // The counters are not incremented in this handler.
                            AddKMDWeeklyOverrideScheduleAppointment(weeklytoadd);
                            break;
                        case WeeklyDialogOperation.KMDOverride_Editing:
                            // Both old and edited appointments are cast to the KMD override type
                            // before the update.
                            UpdateKMDWeeklyOverrideScheduleAppointment(ScheduleDialogOldAppointment as ScheduleAppointmentWeeklyKMDOverride
                                , ScheduleDialogAppointment as ScheduleAppointmentWeeklyKMDOverride);
                            break;
                    }


                }
            }
            catch (Exception ex)
            {
                // Same error reporting as the other dialog handlers: message in the label, unique
                // script key, one-shot popup.
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;
                string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
            }
        }







        /// <summary>
        /// Grid command handler for the exception side panel: "PopUp" opens the exception dialog
        /// for the clicked row and "Cancel" rebinds the grid.
        /// </summary>
        protected void btnEditException_Click(object sender, GridCommandEventArgs e)
        {
            try
            {
                ((TCPortalMas)(Master)).ResetSessionTimeout();
                if (e.CommandName == "PopUp")
                {
                    GridDataItem item = e.Item as GridDataItem;
                    // The Number cell is the dictionary key; text that is not an integer throws
                    // and ends in the error popup below.
                    int key = int.Parse(item["Number"].Text);

                    ExceptionSchedule oldAppointment;
                    // TryGetValue leaves oldAppointment null when the number is not present, and
                    // then no dialog is shown.
                    m_ExceptionScheduleSchedules.TryGetValue(key, out oldAppointment);

                    // Appointments[0] below needs at least one appointment in the schedule;
                    // deleting the last appointment of a schedule removes the whole schedule from
                    // the dictionary.
                    if (oldAppointment != null)
                    {
                        // The dialog is seeded with the schedule ID of the first appointment, the
                        // schedule's number, the data type string and the allowed values and pair
                        // limit.
                        ExceptionDialogInitilize(oldAppointment.Appointments[0].ScheduleID, oldAppointment.Number,
                            oldAppointment, ScheduleDataTypeString,
                            m_AllowedValues, m_MaxnumberofTimeValuePairs);

                        // A fresh script key per opening so the client-side show script is
                        // registered every time.
                        KeyAddOn++;
                        string strScript_Start1 = "function JSExceptionPopup(){$find(\"" + ExceptionScheduleWindow.ClientID + "\").show(); Sys.Application.remove_load(JSExceptionPopup);}Sys.Application.add_load(JSExceptionPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showExceptionDialogKey + KeyAddOn, strScript_Start1, true);
                    }
                }
                if (e.CommandName == "Cancel")
                {
                    // Rebinding restores the grid to its normal display after a cancelled command.
                    grdSidePanelExceptions.Rebind();
                }
            }
            catch (Exception ex)
            {
                // Any failure above, including parse errors, is shown through the error popup.
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;
                string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
            }
        }








        #endregion

        #region buttons
        /// <summary>
        /// Dailog event handler for when the properties panel indicate 
        /// if the user wants to change the properties
        /// </summary>
        private void _dlgSchedProperties_MySchedulePropertiesChangedEvent(object sender, MySchedulePropertiesChangedEventArgs e)
        {
            ((TCPortalMas)(Master)).ResetSessionTimeout();
            // The new effective period has to be stored before recalculating, since the exception
            // and weekly appointments placed on the calendar follow from it.
            m_effectivePeriodProp = e.EffectivePeriod;
            // Exceptions are recalculated first, then weekly items, and only then is the calendar
            // refreshed with the result.
            CalculateExceptionAppointments();
            CalculateWeeklyAppointments();
            updateCalendarAppointments();

        }

        /// <summary>
        /// Copies the properties dialog's default value and effective period into the page state
        /// and refreshes the properties panel; nothing is saved to the device here.
        /// </summary>
        private void dlgProperties_OK_Click(object sender, EventArgs e)
        {
            try
            {
                ((TCPortalMas)(Master)).ResetSessionTimeout();
                if (DialogResult)
                {
                    // The entered value is stored as text in the default property.
                    m_scheduleDefaultProp.Value = spdScheduleValue.Value;
                    // The word "null" in any case, e.g. "NULL", marks the default as
                    // DATA_TYPE_NULL; every other value takes the schedule's own data type.
                    if (spdScheduleValue.Value.ToLower() == "null")
                    { m_scheduleDefaultProp.DataTypeString = "DATA_TYPE_NULL"; }
                    else { m_scheduleDefaultProp.DataTypeString = ScheduleDataTypeString; }
                    // The effective period comes from the dialog's field, not from the change
                    // event above.
                    m_effectivePeriodProp = _SchedulePropertieseffectivePeriod;
                    // Redraws the properties panel from the values just set.
                    PopulatePanelProperty();
                }
            }
            catch (Exception ex)
            {
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;
                string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
            }
        }

        /// <summary>
        /// Writes the local edits to the selected schedule in the format its type needs, making one
        /// write call per click; only a successful write clears the unsaved state.
        /// </summary>
        public void btnSaveSchedule_Click(object sender, EventArgs e)
        {

            try
            {
                ((TCPortalMas)(Master)).ResetSessionTimeout();
                // With no schedule selected the click is ignored silently.
                if (!ScheduleIsSelected)
                {
                    return;
                }
                // BACnet schedules send the weekly items as they are, plus exception schedules
                // converted to transfer types and the effective period.
                if (ScheduleType == IntegrationGlobals.TORDAVEXScheduleType.KMCSCHED_BACNET)
                {
                    //copy over the weekly schedule - not needed, it's already in this format
                    ObservableCollection<SchedulerTordavexWeeklyAppointment> newWeeklyAppointments
                        = new ObservableCollection<SchedulerTordavexWeeklyAppointment>();

                    //copy over the exception schedule - need to change types
                    ObservableCollection<SchedulerTordavexExceptionSchedule> newExceptionSchedules
                        = new ObservableCollection<SchedulerTordavexExceptionSchedule>();

                    // Each numbered exception schedule becomes one transfer schedule; its
                    // PeriodType string decides how PeriodEntry is converted.
                    foreach (KeyValuePair<int, ExceptionSchedule> sched in m_ExceptionScheduleSchedules)
                    {
                        //convert schedule
                        SchedulerTordavexExceptionSchedule newSchedule = new SchedulerTordavexExceptionSchedule();

                        // The period type string is carried over unchanged, so the receiver can
                        // tell which PeriodEntry shape follows.
                        newSchedule.DatePeriodType = sched.Value.PeriodType;
                        switch (newSchedule.DatePeriodType)
                        {
                            // A single date: year and day of month are copied, month and day of
                            // week cast to uint.
                            case "BACDate":
                                //create new date
                                BACGlobals.BACDate newBACDate =
                                    sched.Value.PeriodEntry as BACGlobals.BACDate;
                                BACGlobals.ScheudleBACnetDate bacdate =
                                    new BACGlobals.ScheudleBACnetDate();

                                bacdate.Year = newBACDate.BACYear;
                                bacdate.Month = (uint)newBACDate.BACMonth;
                                bacdate.DayOfMonth = newBACDate.BACDay;
                                bacdate.DayOfWeek = (uint)newBACDate.BACDayOfWeek;

                                newSchedule.PeriodEntry = bacdate;
                                break;
                            // A date range: start and end dates are converted field by field in
                            // the same way as a single date.
                            case "BACnetDateRange":
                                //create new date range
                                BACGlobals.BACnetDateRange newBACRange =
                                    sched.Value.PeriodEntry as BACGlobals.BACnetDateRange;
                                BACGlobals.ScheudleBACnetDateRange scheduleDaterange =
                                    new BACGlobals.ScheudleBACnetDateRange();

                                scheduleDaterange.StartDate = new BACGlobals.ScheudleBACnetDate();
                                scheduleDaterange.EndDate = new BACGlobals.ScheudleBACnetDate();

                                scheduleDaterange.StartDate.Year = newBACRange.startDate.BACYear;
                                scheduleDaterange.StartDate.Month = (uint)newBACRange.startDate.BACMonth;
                                scheduleDaterange.StartDate.DayOfMonth = newBACRange.startDate.BACDay;
                                scheduleDaterange.StartDate.DayOfWeek = (uint)newBACRange.startDate.BACDayOfWeek;

                                scheduleDaterange.EndDate.Year = newBACRange.endDate.BACYear;
                                scheduleDaterange.EndDate.Month = (uint)newBACRange.endDate.BACMonth;
                                scheduleDaterange.EndDate.DayOfMonth = newBACRange.endDate.BACDay;
                                scheduleDaterange.EndDate.DayOfWeek = (uint)newBACRange.endDate.BACDayOfWeek;

                                newSchedule.PeriodEntry = scheduleDaterange;
                                break;
                            // A week-and-day pattern: month and day of week become uint, week of
                            // month an int.
                            case "BACnetWeekNDay":
                                //create new week n day
                                BACGlobals.BACnetWeekNDay newWeekNDay =
                                    sched.Value.PeriodEntry as BACGlobals.BACnetWeekNDay;
                                BACGlobals.ScheduleBACnetWeekNDay scheduleWeekNDay =
                                    new BACGlobals.ScheduleBACnetWeekNDay();

                                scheduleWeekNDay.Month = (uint)newWeekNDay.month;
                                scheduleWeekNDay.WeekOfMonth = ((int)newWeekNDay.weekOfMonth);
                                scheduleWeekNDay.DayOfWeek = (uint)newWeekNDay.dayOfWeek;

                                newSchedule.PeriodEntry = scheduleWeekNDay;
                                break;
                            // A calendar reference: only the object instance number is carried
                            // over.
                            case "BACObjectIdentifier":
                                //create new BACObjectIdentifier
                                BACGlobals.BACObjectIdentifier newObjectID =
                                    sched.Value.PeriodEntry as BACGlobals.BACObjectIdentifier;

                                BACGlobals.ScheduleBACCalendarID scheduleCalendarID =
                                    new BACGlobals.ScheduleBACCalendarID();
                                scheduleCalendarID.ObjectInstance = newObjectID.ObjectInstance;

                                newSchedule.PeriodEntry = scheduleCalendarID;
                                break;
                        }
                        // A PeriodType matching none of the cases leaves PeriodEntry unset, while
                        // priority and appointments are still copied.
                        newSchedule.Priority = sched.Value.Priority;
                        newSchedule.Appointments = new List<SchedulerTordavexExceptionAppointment>();
                        //convert appointment (only 1)
                        foreach (ScheduleAppointmentException appoint in sched.Value.Appointments)
                        {
                            // Each appointment becomes a start time plus a duration; e.g. 08:00 to
                            // 17:30 gives a TimeSpan of 9 h 30 min.
                            SchedulerTordavexExceptionAppointment newAppointment = new SchedulerTordavexExceptionAppointment();
                            newAppointment.StartTime = appoint.Start;
                            newAppointment.TimeSpan = appoint.End.Subtract(appoint.Start);
                            newAppointment.Value = appoint.ScheduleValue;
                            newSchedule.Appointments.Add(newAppointment);
                        }
                        newExceptionSchedules.Add(newSchedule);
                    }
                    BACGlobals.ScheudleBACnetDateRange effectiveDateRange
                        = new BACGlobals.ScheudleBACnetDateRange();
                    // The effective period's start and end are converted into the transfer date
                    // type for the write.
                    effectiveDateRange.StartDate = BacDate2DtoBacDate(m_effectivePeriodProp.StartDate);
                    effectiveDateRange.EndDate = BacDate2DtoBacDate(m_effectivePeriodProp.EndDate);
                    // An item ending exactly at midnight is pulled back one second, with its
                    // duration reduced to match; e.g. 18:00 to 00:00 (6 h) becomes 18:00 to
                    // 23:59:59 (5 h 59 min 59 s).
                    foreach (SchedulerTordavexWeeklyAppointment sched in m_weeklyScheduleItems)
                    {
                        if (sched.EndTime.TimeOfDay == new TimeSpan(0, 0, 0))
                        {
                            // The items are changed in place, so the adjusted end times remain in
                            // m_weeklyScheduleItems after the save.
                            sched.EndTime
                                = sched.EndTime.AddSeconds(-1);
                            sched.TimeSpan = sched.TimeSpan.Subtract(new TimeSpan(0, 0, 1));
                        }
                    }

                    string retMeg = string.Empty;
                    foreach (SchedulerTordavexWeeklyAppointment sched in m_weeklyScheduleItems)
                    {
                        if (sched.EndTime.TimeOfDay == new TimeSpan(0, 0, 0))
                        {
                            sched.EndTime
                                = sched.EndTime.AddSeconds(-1);
                            sched.TimeSpan = sched.TimeSpan.Subtract(new TimeSpan(0, 0, 1));
                        }
                    }

                    bool retValue;
                    // One call writes the effective range, default value, weekly items, exception
                    // schedules, data type and base index; success and message come back through
                    // the out parameters.
                    scheduleGlobals.WriteSchedule(UserId, m_selectedScheduleID, effectiveDateRange, m_scheduleDefaultProp,
                            m_weeklyScheduleItems.ToList<SchedulerTordavexWeeklyAppointment>(),
                            newExceptionSchedules.ToList<SchedulerTordavexExceptionSchedule>(),
                            m_scheduleDataTypeString,
                            m_baseIndex, out retValue, out retMeg);

                    // Success hides the unsaved-changes label and disables Save; the button stays
                    // visible.
                    if (retValue)
                    {
                        lblunsavedChanges.Text =
                            "Unsaved changes. Must click Save for changes to take effect.";
                        lblunsavedChanges.Visible = false;
                        btnSaveSchedule.Enabled = false;
                        udpUnsavedControls.Update();
                    }
                    else
                    {
                        // The error message returned by the write call is shown in the popup.
                        lblemErrorMessage.Text = retMeg;
                        udpErrorMessage.Update();
                        KeyAddOn++;
                        string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
                    }


                }
                else if (ScheduleType == IntegrationGlobals.TORDAVEXScheduleType.KMCSCHED_KMD)
                {
                    // KMD weekly schedules are saved as a single list: plain weekly items first,
                    // then the KMD override items.
                    ObservableCollection<SchedulerTordavexWeeklyAppointment> newWeeklyAppointments
                        = new ObservableCollection<SchedulerTordavexWeeklyAppointment>();

                    foreach (var x in m_weeklyScheduleItems)
                    {
                        newWeeklyAppointments.Add(x);
                    }

                    foreach (var x in _kmdOverrideWeeklyScheduleItems)
                    {
                        newWeeklyAppointments.Add(x);
                    }
                    string retMsg;
                    // The write call returns success directly and sets retMsg for the error path.
                    if (scheduleGlobals.WriteKMDWeeklySchedule(UserId, m_selectedScheduleID, newWeeklyAppointments.ToList(), out retMsg))
                    {
                        lblunsavedChanges.Text =
                            "Unsaved changes. Must click Save for changes to take effect.";
                        lblunsavedChanges.Visible = false;
                        btnSaveSchedule.Enabled = false;
                        udpUnsavedControls.Update();
                    }
                    else
                    {
                        lblemErrorMessage.Text = retMsg;
                        udpErrorMessage.Update();
                        KeyAddOn++;
                        string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
                    }
                }
                else if (ScheduleType == IntegrationGlobals.TORDAVEXScheduleType.KMCSCHED_KMD_ANNUAL)
                {
                    string retMsg;
                    // KMD annual schedules are saved as the array of dates selected in the year
                    // view.
                    ObservableCollection<DateTime> temp = new ObservableCollection<DateTime>(KMDYearView.allSelectedDates);

                    if (scheduleGlobals.WriteKMDAnnualSchedule(UserId, m_selectedScheduleID, temp.ToArray<DateTime>(), out retMsg))
                    {
                        lblunsavedChanges.Text =
                            "Unsaved changes. Must click Save for changes to take effect.";
                        lblunsavedChanges.Visible = false;
                        btnSaveSchedule.Enabled = false;
                        udpUnsavedControls.Update();
                    }
                    else
                    {
                        lblemErrorMessage.Text = retMsg;
                        udpErrorMessage.Update();
                        KeyAddOn++;
                        string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
                    }
                }
                else if (ScheduleType == IntegrationGlobals.TORDAVEXScheduleType.KMCSCHED_PCBASED)
                {
                    // Create effective period
                    m_effectivePeriodProp = generateWildCardedRange();

                    // PC-based schedules send the flat list of PC-based exception appointments,
                    // each converted by ToDtoTordavexExceptionAppointment.
                    ObservableCollection<SchedulerTordavexExceptionAppointment> newExceptionAppointments
                        = new ObservableCollection<SchedulerTordavexExceptionAppointment>();

                    // Convert all the appointments
                    foreach (ScheduleAppointmentExceptionPcBased appt in m_ExceptionScheduleScheduleAppointmentsPcBased)
                    {
                        SchedulerTordavexExceptionAppointment tranlatePCBasedApp = ToDtoTordavexExceptionAppointment(appt);
                        newExceptionAppointments.Add(tranlatePCBasedApp);
                    }

                    BACGlobals.ScheudleBACnetDateRange effectiveDateRange
                        = new BACGlobals.ScheudleBACnetDateRange();
                    effectiveDateRange.StartDate = BacDate2DtoBacDate(m_effectivePeriodProp.StartDate);
                    effectiveDateRange.EndDate = BacDate2DtoBacDate(m_effectivePeriodProp.EndDate);
                    // The on flag passed to the write call is always true here.
                    bool onFlagCheckValue = true;

                    string retMsg;
                    // Unlike the other branches, this write takes the user name, schedule name,
                    // logic string and protocol type.
                    if(scheduleGlobals.WriteExceptionSchedulesPc(UserName, m_selectedScheduleID, m_scheduleName, onFlagCheckValue,
                                                                m_logicString, m_protocolType, m_scheduleDataTypeString
                                                                , newExceptionAppointments.ToList(), out retMsg))
                    {
                        lblunsavedChanges.Text =
                            "Unsaved changes. Must click Save for changes to take effect.";
                        lblunsavedChanges.Visible = false;
                        btnSaveSchedule.Enabled = false;
                        udpUnsavedControls.Update();
                    }
                    else
                    {
                        lblemErrorMessage.Text = retMsg;
                        udpErrorMessage.Update();
                        KeyAddOn++;
                        string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
                    }
                }
                else
                {
                    // Any schedule type not listed above produces this message and nothing is
                    // written.
                    lblemErrorMessage.Text = "Schedule type is unknown, could not save changes!";
                    udpErrorMessage.Update();
                    KeyAddOn++;
                    string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from conversion or from the write calls end here and are shown with
                // full details in the error popup.
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();
                KeyAddOn++;
                string strScript_Start1 = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, strScript_Start1, true);
            }
        }

        #endregion
    }
}
