/*
 * Keeps the page's in-memory appointment collections consistent when a user adds or edits a weekly
 * override entry, a PC-based exception entry, a weekly entry or an exception schedule. The two
 * overlap routines follow the same order of steps, each on its own collection. On an edit they
 * first drop the old slot, and if the exact new slot already exists they only update its value.
 * Otherwise they split an entry that fully encloses the new slot, trim entries that straddle its
 * end or start, delete entries lying inside it and add it. The Add/Update wrappers pair each
 * routine with the recalculation or calendar refresh that follows it, and a button handler opens
 * the schedule properties dialog through a client startup script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Telerik.Web.UI;
using Telerik.Web.UI.Calendar;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.BACnetSchedule;
using System.Collections.ObjectModel;
using NortaZo.TC.IntegrationGlobals;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {


        /// <summary>
        /// Reconciles _kmdOverrideWeeklyScheduleItems with one added or edited override;
        /// oldAppointment is read only when adding is false. Entries are matched by the
        /// StartDayOfWeek string taken from OverrideString, and start and end are compared only as
        /// times of day.
        /// </summary>
        private void CheckForKMDOverrideOverlap(ScheduleAppointmentWeeklyKMDOverride oldAppointment, ScheduleAppointmentWeeklyKMDOverride appointment, bool adding)
        {

            // On an edit the old slot is found by day string plus exact start and end times of
            // day, and every entry matching it is removed whatever its value.
            if (!adding)
            {
                //Remove the old one
                SchedulerTordavexWeeklyAppointment removeApp = new SchedulerTordavexWeeklyAppointment();
                removeApp.StartDayOfWeek = oldAppointment.OverrideString;
                removeApp.StartTime = oldAppointment.Start;
                // A negative span means the slot runs past midnight, so a day is added: 22:00 to
                // 02:00 gives -20h, then 4h.
                removeApp.TimeSpan = oldAppointment.End.TimeOfDay - oldAppointment.Start.TimeOfDay;
                if (removeApp.TimeSpan < System.TimeSpan.Zero) { removeApp.TimeSpan = removeApp.TimeSpan.Add(System.TimeSpan.FromDays(1)); }
                removeApp.Value = oldAppointment.ScheduleValue;

                // The end is rebuilt as start plus span, the same way stored items' ends are
                // derived in the query, so the time-of-day comparison lines up.
                DateTime removeEndTime = removeApp.StartTime.Add(removeApp.TimeSpan);
                var removeQuery = from c in _kmdOverrideWeeklyScheduleItems
                                  where c.StartDayOfWeek == removeApp.StartDayOfWeek
                                  && (c.StartTime.TimeOfDay == removeApp.StartTime.TimeOfDay)
                                  && (c.StartTime.Add(c.TimeSpan).TimeOfDay == removeEndTime.TimeOfDay)
                                  orderby c.StartTime
                                  select c;
                foreach (SchedulerTordavexWeeklyAppointment toRemove in removeQuery)
                {
                    _kmdOverrideWeeklyScheduleItems.Remove(toRemove);
                }
            }

            //Now add the new changed one
            SchedulerTordavexWeeklyAppointment newApp = new SchedulerTordavexWeeklyAppointment();
            newApp.StartDayOfWeek = appointment.OverrideString;
            newApp.StartTime = appointment.Start;
            newApp.TimeSpan = appointment.End.TimeOfDay - appointment.Start.TimeOfDay;
            if (newApp.TimeSpan < System.TimeSpan.Zero) { newApp.TimeSpan = newApp.TimeSpan.Add(System.TimeSpan.FromDays(1)); }
            newApp.Value = appointment.ScheduleValue;

            DateTime newEndTime = newApp.StartTime.Add(newApp.TimeSpan);
            // Looks for an entry with exactly the same day, start and end as the new slot.
            var existingAppQuery = from c in _kmdOverrideWeeklyScheduleItems
                                   where c.StartDayOfWeek == newApp.StartDayOfWeek
                                   && (c.StartTime.TimeOfDay == newApp.StartTime.TimeOfDay)
                                   && (c.StartTime.Add(c.TimeSpan).TimeOfDay == newEndTime.TimeOfDay)
                                   orderby c.StartTime
                                   select c;
            if (existingAppQuery != null)
            {
                // If at least one exact match was found, only its Value is overwritten and the
                // method ends without splitting, trimming or adding; with no match the flag stays
                // false and the overlap steps run.
                bool hasUpdated = false;
                foreach (SchedulerTordavexWeeklyAppointment updateApp in existingAppQuery)
                {
                    updateApp.Value = newApp.Value;
                    hasUpdated = true;
                }
                if (hasUpdated)
                {
                    return;
                }
            }
            // Selects entries that begin before the new slot and end after it, that is, entries
            // which fully enclose it.
            var startQuery = from c in _kmdOverrideWeeklyScheduleItems
                             where c.StartDayOfWeek == newApp.StartDayOfWeek
                             && c.StartTime.TimeOfDay < newApp.StartTime.TimeOfDay
                             && (c.StartTime.TimeOfDay < newEndTime.TimeOfDay)
                             && (c.StartTime.Add(c.TimeSpan).TimeOfDay > newApp.StartTime.TimeOfDay)
                             && (c.StartTime.Add(c.TimeSpan).TimeOfDay > newEndTime.TimeOfDay)
                             orderby c.StartTime
                             select c;
            bool p1createdPattern = false;
            // Each enclosing entry is split around the new slot. Existing 08:00-18:00 value A with
            // new 10:00-12:00 value B: a tail 12:00-18:00 A is added (span 18:00 - 12:00 = 6h) and
            // the original shrinks to 08:00-10:00 (span 2h).
            foreach (SchedulerTordavexWeeklyAppointment newPattern in startQuery)
            {
                SchedulerTordavexWeeklyAppointment startPattern = new SchedulerTordavexWeeklyAppointment();
                startPattern.StartTime = newEndTime;
                startPattern.TimeSpan = newPattern.StartTime.Add(newPattern.TimeSpan).TimeOfDay - newEndTime.TimeOfDay;
                startPattern.Value = newPattern.Value;
                startPattern.StartDayOfWeek = newApp.StartDayOfWeek;
                _kmdOverrideWeeklyScheduleItems.Add(startPattern);
                p1createdPattern = true;
                newPattern.TimeSpan = newApp.StartTime.TimeOfDay - newPattern.StartTime.TimeOfDay;
            }
            // After a split the new slot is added and the trimming and deletion steps below are
            // skipped.
            if (p1createdPattern) { _kmdOverrideWeeklyScheduleItems.Add(newApp); return; }

            // Selects entries that start before the new end and run past it, so they straddle the
            // new slot's end.
            var midQuery = from c in _kmdOverrideWeeklyScheduleItems
                           where c.StartDayOfWeek == newApp.StartDayOfWeek
                           && (c.StartTime.TimeOfDay < newEndTime.TimeOfDay)
                           && (c.StartTime.Add(c.TimeSpan).TimeOfDay > newEndTime.TimeOfDay)
                           orderby c.StartTime
                           select c;
            foreach (SchedulerTordavexWeeklyAppointment pattern in midQuery)
            {
                // Moves the straddling entry's start to the new end and shortens it by the
                // overlap: existing 11:00-14:00 with new 10:00-12:00 gives 3h - 1h = 2h starting
                // 12:00, i.e. 12:00-14:00.
                pattern.TimeSpan = pattern.TimeSpan - (newEndTime.TimeOfDay - pattern.StartTime.TimeOfDay);
                pattern.StartTime = newEndTime;
            }

            // Selects entries that start before the new start and end after it. Enclosing entries
            // already returned above, and entries trimmed just before now start at the new end, so
            // these end inside the new slot.
            var endQuery = from c in _kmdOverrideWeeklyScheduleItems
                           where c.StartDayOfWeek == newApp.StartDayOfWeek
                           && (c.StartTime.TimeOfDay < newApp.StartTime.TimeOfDay)
                           && (c.StartTime.Add(c.TimeSpan).TimeOfDay > newApp.StartTime.TimeOfDay)
                           orderby c.StartTime
                           select c;
            foreach (SchedulerTordavexWeeklyAppointment pattern in endQuery)
            {
                // Cuts the entry back so it ends at the new start: existing 09:00-11:00 with new
                // 10:00-12:00 loses 11:00 - 10:00 = 1h and becomes 09:00-10:00.
                pattern.TimeSpan = pattern.TimeSpan - (pattern.StartTime.Add(pattern.TimeSpan).TimeOfDay - newApp.StartTime.TimeOfDay);
            }

            // Selects entries lying inside the new slot, touching at most one of its boundaries
            // (the identical slot was handled earlier). Trimmed neighbours now end exactly at the
            // new start or start exactly at the new end, so they are not matched and survive.
            var overlapQuery = from c in _kmdOverrideWeeklyScheduleItems
                               where c.StartDayOfWeek == newApp.StartDayOfWeek&&( ( c.StartTime.TimeOfDay >= newApp.StartTime.TimeOfDay &&( c.StartTime.Add(c.TimeSpan).TimeOfDay < newEndTime.TimeOfDay ))|| (c.StartTime.TimeOfDay > newApp.StartTime.TimeOfDay && c.StartTime.Add(c.TimeSpan).TimeOfDay <= newEndTime.TimeOfDay ))
                               orderby c.StartTime
                               select c;
            foreach (SchedulerTordavexWeeklyAppointment pattern in overlapQuery)
            {
                _kmdOverrideWeeklyScheduleItems.Remove(pattern);
            }
            // The new slot is added only after every overlapping piece has been trimmed or
            // removed.
            _kmdOverrideWeeklyScheduleItems.Add(newApp);
        }
        /// <summary>
        /// Same reconciliation as the override routine, but for
        /// m_ExceptionScheduleScheduleAppointmentsPcBased with full Start/End values; the day is
        /// matched by DayOfYear only, and times are compared by time of day.
        /// </summary>
        private void CheckForPCBasedOverlap(ScheduleAppointmentExceptionPcBased oldAppointment, ScheduleAppointmentExceptionPcBased appointment, bool adding)
        {
            if (!adding)
            {
                //Remove the old one
                IEnumerable<ScheduleAppointmentExceptionPcBased> removeQuery = from c in m_ExceptionScheduleScheduleAppointmentsPcBased
                                                              where (c.Start.DayOfYear == oldAppointment.Start.DayOfYear)
                                                              && (c.Start.TimeOfDay == oldAppointment.Start.TimeOfDay)
                                                              && (c.End.TimeOfDay == oldAppointment.End.TimeOfDay)
                                                              orderby c.Start
                                                              select c;
                foreach (ScheduleAppointmentExceptionPcBased toRemove in removeQuery)
                {
                    m_ExceptionScheduleScheduleAppointmentsPcBased.Remove(toRemove);
                }
            }

            //Now add the new changed one
            var existingAppQuery = from c in m_ExceptionScheduleScheduleAppointmentsPcBased
                                   where (c.Start.DayOfYear == appointment.Start.DayOfYear)
                                   && (c.Start.TimeOfDay == appointment.Start.TimeOfDay)
                                   && (c.End.TimeOfDay == appointment.End.TimeOfDay)
                                   orderby c.Start
                                   select c;
            if (existingAppQuery != null)
            {
                // An exact match only has its ScheduleValue replaced; its Subject, TooltipString
                // and IDs are left as they were, and the method returns.
                bool hasUpdated = false;
                foreach (ScheduleAppointmentExceptionPcBased updateApp in existingAppQuery)
                {
                    updateApp.ScheduleValue = appointment.ScheduleValue;
                    hasUpdated = true;
                }
                if (hasUpdated) { return; }
            }

            // Selects entries that enclose the new slot on the same day of year.
            var startQuery = from c in m_ExceptionScheduleScheduleAppointmentsPcBased
                             where (c.Start.DayOfYear == appointment.Start.DayOfYear)
                             && (c.Start.TimeOfDay < appointment.Start.TimeOfDay)
                             && (c.Start.TimeOfDay < appointment.End.TimeOfDay)
                             && (c.End.TimeOfDay > appointment.Start.TimeOfDay)
                             && (c.End.TimeOfDay > appointment.End.TimeOfDay)
                             orderby c.Start
                             select c;

            bool pCreatedPattern = false;
            foreach (ScheduleAppointmentExceptionPcBased newPattern in startQuery)
            {
                // The tail piece runs from the new end to the enclosing entry's end and carries
                // the enclosing value. The tooltip shows Subject when isValid comes back true,
                // otherwise the raw value followed by invalidToolTipMessage.
                ScheduleAppointmentExceptionPcBased startPattern = new ScheduleAppointmentExceptionPcBased(appointment.ScheduleID);
                startPattern.Start = appointment.End;
                startPattern.End = newPattern.End;

                bool isValid = true;
                startPattern.SetSubjectString(newPattern.ScheduleValue, ScheduleDataTypeString, m_AllowedValues, invalidMessage, out isValid);

                // Day is the day of month, so a tail that ends on another day shows full
                // date-times, and one within a day shows times only.
                if (startPattern.Start.Day != startPattern.End.Day)
                {
                    startPattern.TooltipString = startPattern.Start.ToString() + " - " + startPattern.End.ToString() + "\nValue: " + (isValid ? startPattern.Subject : newPattern.ScheduleValue + " " + invalidToolTipMessage);
                }
                else
                {
                    startPattern.TooltipString = startPattern.Start.TimeOfDay.ToString() + " - " + startPattern.End.TimeOfDay.ToString() + "\nValue: " + (isValid ? startPattern.Subject : newPattern.ScheduleValue + " " + invalidToolTipMessage);
                }
                m_ExceptionScheduleScheduleAppointmentsPcBased.Add(startPattern);
                pCreatedPattern = true;
                // The enclosing entry is cut back to end where the new slot starts.
                newPattern.End = appointment.Start;
            }
            // This path adds the appointment and returns before the appmtTyp and ID assignment at
            // the end, so those stay as they were for every entry.
            if (pCreatedPattern)
            {
                m_ExceptionScheduleScheduleAppointmentsPcBased.Add(appointment);
                return;
            }

            var midQuery = from c in m_ExceptionScheduleScheduleAppointmentsPcBased
                           where (c.Start.DayOfYear == appointment.Start.DayOfYear)
                           && (c.Start.TimeOfDay < appointment.End.TimeOfDay)
                           && (c.End.TimeOfDay > appointment.End.TimeOfDay)
                           orderby c.Start
                           select c;
            // Entries straddling the new end keep their End and get their Start moved to the new
            // end.
            foreach (ScheduleAppointmentExceptionPcBased pattern in midQuery)
            {
                pattern.Start = appointment.End;
            }

            var endQuery = from c in m_ExceptionScheduleScheduleAppointmentsPcBased
                           where (c.Start.DayOfYear == appointment.Start.DayOfYear)
                           && (c.Start.TimeOfDay < appointment.Start.TimeOfDay)
                           && (c.End.TimeOfDay > appointment.Start.TimeOfDay)
                           orderby c.Start
                           select c;
            // Entries straddling the new start keep their Start and get their End moved to the new
            // start.
            foreach (ScheduleAppointmentExceptionPcBased pattern in endQuery)
            {
                pattern.End = appointment.Start;
            }

            // Removes entries lying inside the new slot; the trimmed neighbours touch its
            // boundaries and do not match.
            var overlapQuery = from c in m_ExceptionScheduleScheduleAppointmentsPcBased
                               where (c.Start.DayOfYear == appointment.Start.DayOfYear) && ((((c.Start.TimeOfDay >= appointment.Start.TimeOfDay) && (c.End.TimeOfDay < appointment.End.TimeOfDay))
                                   || ((c.Start.TimeOfDay > appointment.Start.TimeOfDay) && (c.End.TimeOfDay <= appointment.End.TimeOfDay))))
                               orderby c.Start
                               select c;
            foreach (ScheduleAppointmentExceptionPcBased pattern in overlapQuery)
            {
                m_ExceptionScheduleScheduleAppointmentsPcBased.Remove(pattern);
            }

            appointment.appmtTyp = "PCBased";

            var j = 0;
            // Renumbers the remaining entries by list position: each gets AppmtId j and LinkId
            // "PC.<StartDayOfWeek>.<j>".
            foreach (ScheduleAppointmentExceptionPcBased k in m_ExceptionScheduleScheduleAppointmentsPcBased)
            {
                k.appmtTyp = "PCBased";
                k.LinkId = "PC." + k.StartDayOfWeek + "." + j.ToString();
                k.AppmtId = j.ToString();
                j++;
            }

            // The appointment takes the next index, set before Add so Count does not yet include
            // it: three remaining entries get 0, 1 and 2, and the new one gets 3.
            appointment.AppmtId = (m_ExceptionScheduleScheduleAppointmentsPcBased.Count).ToString();
            appointment.LinkId = "PC." + appointment.StartDayOfWeek + "." + (m_ExceptionScheduleScheduleAppointmentsPcBased.Count).ToString();
            //------
            m_ExceptionScheduleScheduleAppointmentsPcBased.Add(appointment);
        }
        private void AddWeeklyScheduleAppointment(ScheduleAppointmentWeekly appointment)
        {
            // Null is passed as the old appointment together with adding=true, then the weekly
            // appointments are recalculated from the changed data.
            this.CheckForOverlap(null, appointment, true);
            //Recalculate the appointments!
            this.CalculateWeeklyAppointments();
        }

        private void UpdateWeeklyScheduleAppointment(ScheduleAppointmentWeekly oldAppointment, ScheduleAppointmentWeekly newAppointment)
        {
            CheckForOverlap(oldAppointment, newAppointment, false);
            //Recalculate the appointments!
            this.CalculateWeeklyAppointments();
        }

        //======================================================================
        private void AddExceptionScheduleAppointment(ExceptionSchedule newExceptionSchedule)
        {
            // Exception schedules are keyed by Number; a new one whose Number already exists is
            // ignored, and no recalculation happens.
            if (!m_ExceptionScheduleSchedules.ContainsKey(newExceptionSchedule.Number))
            {
                m_ExceptionScheduleSchedules.Add(newExceptionSchedule.Number, newExceptionSchedule);
                //Recalculate the appointments!
                this.CalculateExceptionAppointments();
            }
        }

        private void UpdateExceptionScheduleAppointment(ExceptionSchedule updatedExceptionSchedule)
        {
            // An update for a Number that is not stored is ignored, and no recalculation happens.
            if (m_ExceptionScheduleSchedules.ContainsKey(updatedExceptionSchedule.Number))
            {
                m_ExceptionScheduleSchedules[updatedExceptionSchedule.Number] = updatedExceptionSchedule;

                //Recalculate the appointments!
                this.CalculateExceptionAppointments();
            }
        }
        //==========================================================
        private void AddKMDWeeklyOverrideScheduleAppointment(ScheduleAppointmentWeeklyKMDOverride newKMDOverrideSchedule)
        {
            // Null is passed as the old appointment because CheckForKMDOverrideOverlap reads
            // oldAppointment only when adding is false.
            this.CheckForKMDOverrideOverlap(null, newKMDOverrideSchedule, true);
            //Recalculate the appointments!
            this.KMDOverrideCalculateWeeklyAppointments();
        }

        private void UpdateKMDWeeklyOverrideScheduleAppointment(ScheduleAppointmentWeeklyKMDOverride OldKMDOverrideSchedule, ScheduleAppointmentWeeklyKMDOverride updatedKMDOverrideSchedule)
        {
            CheckForKMDOverrideOverlap(OldKMDOverrideSchedule, updatedKMDOverrideSchedule, false);
            //Recalculate the appointments!
            this.KMDOverrideCalculateWeeklyAppointments();
        }
        //=================================================================
        private void AddPCBasedScheduleAppointment(ScheduleAppointmentExceptionPcBased appointment)
        {
            // _PCBasedoldAppointment is passed, but with adding=true CheckForPCBasedOverlap never
            // reads it.
            this.CheckForPCBasedOverlap(_PCBasedoldAppointment, appointment, true);
            // The calendar is refreshed after the collection has been changed.
            this.updateCalendarAppointments();
        }

        private void UpdatePCBasedExceptionSchedule(ScheduleAppointmentExceptionPcBased oldAppointment, ScheduleAppointmentExceptionPcBased newAppointment)
        {
            CheckForPCBasedOverlap(oldAppointment, newAppointment, false);
            this.updateCalendarAppointments();
        }
        //======================================================================================================================================================



        protected void grdSidePanelExceptions_OnDataBinding(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Click handler that resets the session timeout, prepares the properties dialog with the
        /// current schedule settings and queues client script to show it.
        /// </summary>
        public void btnSidePanelProperties_OnClick(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            //shows the dialog
            SchedulePropertiesDialogInitilize(ScheduleType, m_effectivePeriodProp, ScheduleDataTypeString, m_AllowedValues, m_scheduleDefaultProp.DataTypeString, m_scheduleDefaultProp.Value);
            // RegisterStartupScript skips a script whose type and key are already registered, so
            // bumping KeyAddOn gives each click a fresh key and the dialog opens every time.
            KeyAddOn += 1;
            // On the client load event the script finds the dialog's client object by ClientID and
            // shows it, then removes its own handler so later partial-page loads do not reopen it.
            string script = "function JSScheduleProperties(){$find(\"" + SchedulePropertiesDialogWindow.ClientID + "\").show(); Sys.Application.remove_load(JSScheduleProperties);}Sys.Application.add_load(JSScheduleProperties);";
            // The last argument true makes ASP.NET wrap the code in script tags.
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), showSchedulePropertiesKey + KeyAddOn, script, true);
        }
    }

}
