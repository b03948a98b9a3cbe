/*
 * Handles the weekly schedule dialog's day controls and its submit button, keeping the day
 * checkboxes and the start and stop day dropdowns in step and writing the edited appointment back
 * into the week. The checkbox handlers move both dropdowns to the earliest checked day. The
 * dropdown handlers set the shared isOneDay flag and enable or disable the checkboxes.
 * sdSubmitWeeklyEdit reads isOneDay, the days collection and the dialog's time pickers to refill
 * _ScheduleDialogAppointment, then hands it to dlgWeekly_OK_Click once for a span across days, or
 * once for the original day and once per other selected day. Dropdown indexes follow DayOfWeek
 * numbering, with Sunday at 0 through Saturday at 6.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Telerik.Web.UI.Scheduler.Transformation;
using Telerik.Web.UI;
using System.Linq.Expressions;

using NortaZo.TC.WebPortal.TordavexService;

using NortaZo.TC.IntegrationGlobals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Globals;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        #region "Events"

        #region Weekly Schedule EVENTS

        /// <summary>
        /// Checking Thursday moves both dropdowns to index 4 only when no earlier day from Sunday
        /// to Wednesday is checked, so the dropdowns keep pointing at the earliest checked day.
        /// Unchecking it moves them to whatever getFirstCheckedDay returns, and a result of 7
        /// leaves them where they are.
        /// </summary>
        public void sdcbxThursday_CheckedChanged(object sender, EventArgs e)
        {
            if (this.sdcbxThursday.Checked == true)
            {
                if (this.sdcbxSunday.Checked == false && this.sdcbxMonday.Checked == false && this.sdcbxTuesday.Checked == false &&
                    this.sdcbxWednesday.Checked == false)
                {
                    sdddlStartDay.SelectedIndex = 4;
                    sdddlStopDay.SelectedIndex = 4;
                }
            }
            else
            {
                int tempday = getFirstCheckedDay();
                if (tempday != 7)
                {
                    sdddlStartDay.SelectedIndex = tempday;
                    sdddlStopDay.SelectedIndex = tempday;
                }
            }
        }

        /// <summary>
        /// Same rule as Thursday with index 5: Friday is taken only when Sunday through Thursday
        /// are all unchecked.
        /// </summary>
        public void sdcbxFriday_CheckedChanged(object sender, EventArgs e)
        {
            if (this.sdcbxFriday.Checked == true)
            {
                if (this.sdcbxSunday.Checked == false && this.sdcbxMonday.Checked == false && this.sdcbxTuesday.Checked == false &&
                    this.sdcbxWednesday.Checked == false && this.sdcbxThursday.Checked == false)
                {
                    sdddlStartDay.SelectedIndex = 5;
                    sdddlStopDay.SelectedIndex = 5;
                }
            }
            else
            {
                int tempday = getFirstCheckedDay();
                if (tempday != 7)
                {
                    sdddlStartDay.SelectedIndex = tempday;
                    sdddlStopDay.SelectedIndex = tempday;
                }
            }
        }

        /// <summary>
        /// Saturday, index 6, is the last day, so it becomes the dropdown day only when no other
        /// day is checked.
        /// </summary>
        public void sdcbxSaturday_CheckedChanged(object sender, EventArgs e)
        {
            if (this.sdcbxSaturday.Checked == true)
            {
                if (this.sdcbxSunday.Checked == false && this.sdcbxMonday.Checked == false && this.sdcbxTuesday.Checked == false &&
                    this.sdcbxWednesday.Checked == false && this.sdcbxThursday.Checked == false && this.sdcbxFriday.Checked == false)
                {
                    sdddlStartDay.SelectedIndex = 6;
                    sdddlStopDay.SelectedIndex = 6;
                }
            }
            else
            {
                int tempday = getFirstCheckedDay();
                if (tempday != 7)
                {
                    sdddlStartDay.SelectedIndex = tempday;
                    sdddlStopDay.SelectedIndex = tempday;
                }
            }
        }

        /// <summary>
        /// Sunday is index 0 and the first day, so checking it always moves both dropdowns without
        /// looking at the other boxes.
        /// </summary>
        public void sdcbxSunday_CheckedChanged(object sender, EventArgs e)
        {
            if (this.sdcbxSunday.Checked == true)
            {
                sdddlStartDay.SelectedIndex = 0;
                sdddlStopDay.SelectedIndex = 0;
            }
            else
            {
                int tempday = getFirstCheckedDay();
                if (tempday != 7)
                {
                    sdddlStartDay.SelectedIndex = tempday;
                    sdddlStopDay.SelectedIndex = tempday;
                }
            }
        }


        /// <summary>
        /// A stop day different from the start day makes the entry a span across days: isOneDay
        /// goes false and all seven checkboxes are disabled, because a span is defined by its start
        /// and stop rather than by a set of days. Matching days restore single-day mode with the
        /// checkboxes enabled.
        /// </summary>
        public void sdddlStopDay_SelectedIndexChanged(object sender, DropDownListEventArgs e)
        {
            if (sdddlStartDay.SelectedValue != sdddlStopDay.SelectedValue)
            {
                isOneDay = false;
                sdcbxMonday.Enabled = false;
                sdcbxTuesday.Enabled = false;
                sdcbxWednesday.Enabled = false;
                sdcbxThursday.Enabled = false;
                sdcbxFriday.Enabled = false;
                sdcbxSaturday.Enabled = false;
                sdcbxSunday.Enabled = false;
            }
            else
            {
                isOneDay = true;
                sdcbxMonday.Enabled = true;
                sdcbxTuesday.Enabled = true;
                sdcbxWednesday.Enabled = true;
                sdcbxThursday.Enabled = true;
                sdcbxFriday.Enabled = true;
                sdcbxSaturday.Enabled = true;
                sdcbxSunday.Enabled = true;
            }
        }

        /// <summary>
        /// Resets the checkboxes so only the new start day is checked, then applies the same
        /// single-day or span rule as the stop dropdown handler.
        /// </summary>
        public void sdddlStartDay_SelectedIndexChanged(object sender, DropDownListEventArgs e)
        {
            sdcbxMonday.Checked = false;
            sdcbxTuesday.Checked = false;
            sdcbxWednesday.Checked = false;
            sdcbxThursday.Checked = false;
            sdcbxFriday.Checked = false;
            sdcbxSaturday.Checked = false;
            sdcbxSunday.Checked = false;
            // Values are compared as day names, so the dropdown values must be DayOfWeek names;
            // the submit handler also parses the stop value with Enum.Parse.
            if (sdddlStartDay.SelectedValue == "Monday")
            {
                sdcbxMonday.Checked = true;
            }
            else if (sdddlStartDay.SelectedValue == "Tuesday")
            {
                sdcbxTuesday.Checked = true;
            }
            else if (sdddlStartDay.SelectedValue == "Wednesday")
            {
                sdcbxWednesday.Checked = true;
            }
            else if (sdddlStartDay.SelectedValue == "Thursday")
            {
                sdcbxThursday.Checked = true;
            }
            else if (sdddlStartDay.SelectedValue == "Friday")
            {
                sdcbxFriday.Checked = true;
            }
            else if (sdddlStartDay.SelectedValue == "Saturday")
            {
                sdcbxSaturday.Checked = true;
            }
            else if (sdddlStartDay.SelectedValue == "Sunday")
            {
                sdcbxSunday.Checked = true;
            }

            // For the Weekly schedule type the stop dropdown is forced to the start day's index
            // before the single-day check runs.
            if (ScheduleType == TORDAVEXScheduleType.Weekly)
            {
                sdddlStopDay.SelectedIndex = sdddlStartDay.SelectedIndex;
            }
            if (sdddlStartDay.SelectedValue != sdddlStopDay.SelectedValue)
            {
                isOneDay = false;
                sdcbxMonday.Enabled = false;
                sdcbxTuesday.Enabled = false;
                sdcbxWednesday.Enabled = false;
                sdcbxThursday.Enabled = false;
                sdcbxFriday.Enabled = false;
                sdcbxSaturday.Enabled = false;
                sdcbxSunday.Enabled = false;
            }
            else
            {
                isOneDay = true;
                sdcbxMonday.Enabled = true;
                sdcbxTuesday.Enabled = true;
                sdcbxWednesday.Enabled = true;
                sdcbxThursday.Enabled = true;
                sdcbxFriday.Enabled = true;
                sdcbxSaturday.Enabled = true;
                sdcbxSunday.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the result from the dialog controls: a span across days becomes one appointment,
        /// while single-day mode updates the original day and then adds an entry for each other
        /// selected day.
        /// </summary>
        protected void sdSubmitWeeklyEdit(object sender, EventArgs e)
        {
            this.DialogResult = true;
            bool validValue = true;

            DateTime today = DateTime.Today;
            // Sunday of the current week: DayOfWeek counts Sunday as 0, so a Wednesday (3) goes
            // back three days. New per-day entries below are placed in this week, not in the
            // appointment's week.
            DateTime sunday = today.AddDays(-(Int32)today.DayOfWeek);

            if (!isOneDay)
            {
                // Unlike the per-day path, a span is anchored in the week the appointment already
                // occupies.
                DateTime orignalSunday = _ScheduleDialogAppointment.Start.AddDays(-(Int32)_ScheduleDialogAppointment.Start.DayOfWeek);
                DateTime ZeroDateStart = new DateTime();
                DateTime ZeroDateEnd = new DateTime();
                TimeSpan time;

                time = sddtpStartDate.SelectedTime.Value;
                // The dropdown index is the offset from Sunday, so Tuesday (index 2) gives Sunday
                // plus two days; the picked start time then replaces the time of day.
                ZeroDateStart = orignalSunday.AddDays(sdddlStartDay.SelectedIndex);
                ZeroDateStart = new DateTime(ZeroDateStart.Year, ZeroDateStart.Month, ZeroDateStart.Day, time.Hours, time.Minutes, time.Seconds);
                // When the stop day is later in the same week, the end is the start plus the index
                // difference, e.g. Monday (1) to Thursday (4) adds three days.
                if (sdddlStartDay.SelectedIndex < sdddlStopDay.SelectedIndex)
                {
                    ZeroDateEnd = ZeroDateStart.AddDays(sdddlStopDay.SelectedIndex - sdddlStartDay.SelectedIndex);
                    time = sddtpStopDate.SelectedTime.Value;
                    ZeroDateEnd = new DateTime(ZeroDateEnd.Year, ZeroDateEnd.Month, ZeroDateEnd.Day, time.Hours, time.Minutes, time.Seconds);
                }
                else
                {
                    ZeroDateEnd = ZeroDateStart;
                    // A stop day at or before the start day wraps into the next week: the loop
                    // steps forward until the weekday matches, so Friday to Monday walks Saturday,
                    // Sunday and Monday and ends three days later. Enum.Parse throws if the stop
                    // value is not a DayOfWeek name.
                    DayOfWeek stopDay = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), sdddlStopDay.SelectedValue);
                    while (ZeroDateEnd.DayOfWeek != stopDay)
                    {
                        ZeroDateEnd = ZeroDateEnd.AddDays(1);
                    }
                    time = sddtpStopDate.SelectedTime.Value;
                    ZeroDateEnd = new DateTime(ZeroDateEnd.Year, ZeroDateEnd.Month, ZeroDateEnd.Day, time.Hours, time.Minutes, time.Seconds);
                }

                // Stores the entered value; validValue reports whether it passed and chooses the
                // value text in the tooltip below.
                _ScheduleDialogAppointment.SetSubjectString(sdScheduleValue.Value, _dataTypeString, _allowedValues, invalidMessage, out validValue);
                _ScheduleDialogAppointment.Start = new DateTime(ZeroDateStart.Year, ZeroDateStart.Month, ZeroDateStart.Day,
                    sddtpStartDate.SelectedTime.Value.Hours, sddtpStartDate.SelectedTime.Value.Minutes, sddtpStartDate.SelectedTime.Value.Seconds);
                _ScheduleDialogAppointment.End = new DateTime(ZeroDateEnd.Year, ZeroDateEnd.Month, ZeroDateEnd.Day,
                    sddtpStopDate.SelectedTime.Value.Hours, sddtpStopDate.SelectedTime.Value.Minutes, sddtpStopDate.SelectedTime.Value.Seconds);
                // An appointment whose start and end fall on different days of the month shows
                // full dates and times in the tooltip, otherwise only the times. An invalid value
                // is shown raw with invalidToolTipMessage appended.
                if (_ScheduleDialogAppointment.Start.Day != _ScheduleDialogAppointment.End.Day)
                {
                    _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.ToString() + " - " + _ScheduleDialogAppointment.End.ToString() + 
                        "\nValue: " + (validValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + this.invalidToolTipMessage);
                }
                else
                {
                    _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.TimeOfDay.ToString() + " - " + _ScheduleDialogAppointment.End.TimeOfDay.ToString() +
                        "\nValue: " + (validValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + this.invalidToolTipMessage);
                }

                this.DialogResult = true;
                // The span is saved as a single appointment and the method returns, skipping the
                // per-day handling below.
                this.dlgWeekly_OK_Click(sender, e);
                return;
            }
            // Single-day mode: if the day the appointment was opened on is still selected, that
            // appointment keeps its date and only gets the new times and value.
            if (days.Contains(orignalDayofWeek))
            {
                _ScheduleDialogAppointment.SetSubjectString(sdScheduleValue.Value, _dataTypeString, _allowedValues, invalidMessage, out validValue);
                _ScheduleDialogAppointment.Start = new DateTime(_ScheduleDialogAppointment.Start.Year, _ScheduleDialogAppointment.Start.Month, _ScheduleDialogAppointment.Start.Day,
                    sddtpStartDate.SelectedTime.Value.Hours, sddtpStartDate.SelectedTime.Value.Minutes, sddtpStartDate.SelectedTime.Value.Seconds);
                // End takes Start's just-updated date, so both fall on the same day.
                _ScheduleDialogAppointment.End = new DateTime(_ScheduleDialogAppointment.Start.Year, _ScheduleDialogAppointment.Start.Month, _ScheduleDialogAppointment.Start.Day,
                    sddtpStopDate.SelectedTime.Value.Hours, sddtpStopDate.SelectedTime.Value.Minutes, sddtpStopDate.SelectedTime.Value.Seconds);
                if (_ScheduleDialogAppointment.Start.Day != _ScheduleDialogAppointment.End.Day)
                {
                    _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.ToString() + " - " + _ScheduleDialogAppointment.End.ToString() +
                        "\nValue: " + (validValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + this.invalidToolTipMessage);
                }
                else
                {
                    _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.TimeOfDay.ToString() + " - " + _ScheduleDialogAppointment.End.TimeOfDay.ToString() +
                        "\nValue: " + (validValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + this.invalidToolTipMessage);
                }
                this.dlgWeekly_OK_Click(sender, e);
                // Removing the original day from days keeps the loop below from adding a second
                // entry for it.
                days.Remove(orignalDayofWeek);
            }
            else
            {

                // The original day was unchecked, so every item and appointment sharing the old
                // LinkId is dropped from both weekly lists.
                string linkID = this.ScheduleDialogOldAppointment.LinkId;
                // ToList takes a snapshot first, so the removals below do not change the sequence
                // being enumerated.
                var objectToUpdate = this.m_weeklyScheduleItems.Where(x => x.linkId.ToString() == linkID).ToList<SchedulerTordavexWeeklyAppointment>();

                foreach (SchedulerTordavexWeeklyAppointment weeklyItem in objectToUpdate)
                {
                    this.m_weeklyScheduleItems.Remove(weeklyItem);
                }
                var objectToUpdate2 = this.m_weeklyScheduleAppointments.Where(x => x.LinkId.ToString() == linkID).ToList<ScheduleAppointmentWeekly>();

                foreach (ScheduleAppointmentWeekly weeklyAppointment in objectToUpdate2)
                {
                    this.m_weeklyScheduleAppointments.Remove(weeklyAppointment);
                }

            }
            // Everything from here adds new entries, one for each day still in days.
            this._ScheduleDialogdlgOperation = WeeklyDialogOperation.WeeklySchedule_Adding;
            DateTime tempdate = sunday;
            // Walks Sunday through Saturday of the current week; a day is used only if its name,
            // parsed as a RecurrenceDay, is in days.
            for (int dayIndex = 0; dayIndex <= 6; dayIndex++)
            {
                if (days.Contains((RecurrenceDay)Enum.Parse(typeof(RecurrenceDay), tempdate.DayOfWeek.ToString())))
                {
                    // Renumbers that day's existing entries whose linkId holds "wk" and the day
                    // name, in list order from 0, and gives the new entry the next number, e.g.
                    // Monday entries ending .0 and .3 become .0 and .1 and the new entry gets
                    // wk.Monday.2.
                    int i = 0;
                    foreach (SchedulerTordavexWeeklyAppointment swk in this.m_weeklyScheduleItems)
                    {
                        if (swk.linkId.Contains("wk") && swk.linkId.Contains(tempdate.DayOfWeek.ToString()))
                        {
                            swk.linkId = "wk." + tempdate.DayOfWeek.ToString() + "." + i.ToString();
                            i++;
                        }
                    }
                    _ScheduleDialogAppointment.LinkId = "wk." + tempdate.DayOfWeek.ToString() + "." + i.ToString();
                    _ScheduleDialogAppointment.SetSubjectString(sdScheduleValue.Value, _dataTypeString, _allowedValues, invalidMessage, out validValue);
                    // Dates come from tempdate, so each added entry lands on its own weekday with
                    // the same start and stop times.
                    _ScheduleDialogAppointment.Start = new DateTime(tempdate.Year, tempdate.Month, tempdate.Day,
                        sddtpStartDate.SelectedTime.Value.Hours, sddtpStartDate.SelectedTime.Value.Minutes, sddtpStartDate.SelectedTime.Value.Seconds);
                    _ScheduleDialogAppointment.End = new DateTime(tempdate.Year, tempdate.Month, tempdate.Day,
                        sddtpStopDate.SelectedTime.Value.Hours, sddtpStopDate.SelectedTime.Value.Minutes, sddtpStopDate.SelectedTime.Value.Seconds);
                    if (_ScheduleDialogAppointment.Start.Day != _ScheduleDialogAppointment.End.Day)
                    {
                        _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.ToString() + " - " + _ScheduleDialogAppointment.End.ToString() +
                            "\nValue: " + (validValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + this.invalidToolTipMessage);
                    }
                    else
                    {
                        _ScheduleDialogAppointment.TooltipString = _ScheduleDialogAppointment.Start.TimeOfDay.ToString() + " - " + _ScheduleDialogAppointment.End.TimeOfDay.ToString() +
                            "\nValue: " + (validValue ? _ScheduleDialogAppointment.Subject : sdScheduleValue.Value + " " + this.invalidToolTipMessage);
                    }
                    // Called once per selected day with the same appointment object, which is
                    // refilled on each pass.
                    this.dlgWeekly_OK_Click(sender, e);
                }
                tempdate = tempdate.AddDays(1);
            }
        }


        #endregion

        #endregion
    }
}
