/*
 * Runs the weekly schedule popup on the schedule manager page in one of two modes, chosen by which
 * ScheduleDialogInitilize overload is called: editing an existing weekly entry, or adding one over
 * a selected time slot. Both overloads record the mode, allowed values and data type in
 * Session-backed properties, then set the day dropdowns and time pickers. Each also ticks the
 * weekday checkbox for the entry's start day, stores that day in the days list and refreshes the
 * dialog's update panel. Editing keeps a separate copy of the entry as it was, while adding builds
 * a one-week recurrence rule and renumbers the link ids of existing weekly items for that day.
 * Errors go to the shared error popup through a one-shot client script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using NortaZo.TC.IntegrationGlobals;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
         /// <summary>
         /// Weekdays chosen for the entry; each overload replaces this with a one-item list.
         /// </summary>
         List<RecurrenceDay> days
        {
            get
            {
                return Session["recurrenceDays"] as List<RecurrenceDay>;
            }
            set
            {
                Session["recurrenceDays"] = value;
            }
        }

        /// <summary>
        /// A copy of the edited entry's ids, type, value and times, taken when editing starts; the
        /// add overload does not set it.
        /// </summary>
        ScheduleAppointmentWeekly _ScheduleDialogoldAppointment
        {
            get
            {
                return (Session["oldScheduleDialogAppointment"] as ScheduleAppointmentWeekly);
            }
            set
            {
                Session["oldScheduleDialogAppointment"] = value;
            }
        }
        /// <summary>
        /// The working entry, shared across postbacks through Session.
        /// </summary>
        ScheduleAppointmentWeekly _ScheduleDialogAppointment
        {
            get
            {
                return (Session["ScheduleDialogAppointment"] as ScheduleAppointmentWeekly);
            }
            set
            {
                Session["ScheduleDialogAppointment"] = value;
            }
        }
        /// <summary>
        /// The mode is held as the enum name, and the getter and setter must use the same Session
        /// key text. Reading it before either overload sets it passes null to Enum.Parse, which
        /// throws.
        /// </summary>
        WeeklyDialogOperation _ScheduleDialogdlgOperation
        {
            get
            {
                string tmp = Session["ScheduleDailogOperatoin"] as string;
                WeeklyDialogOperation operation = (WeeklyDialogOperation)(Enum.Parse(typeof(WeeklyDialogOperation), tmp));
                return operation;
            }
            set
            {
                string tmp = value.ToString();
                Session["ScheduleDailogOperatoin"] = tmp;
            }
        }
        SortedDictionary<string, string> _allowedValues
        {
            get
            {
                return (Session["ScheduleDialogAllowedValues"] as SortedDictionary<string, string>);
            }
            set
            {
                Session["ScheduleDialogAllowedValues"] = value;
            }
        }
        string _dataTypeString
        {
            get
            {
                return (Session["ScheduleDialogDataTypeString"] as string);
            }
            set
            {
                Session["ScheduleDialogDataTypeString"] = value;
            }
        }

        /// <summary>
        /// Stored as the enum itself but read back through its name. An unset key throws on
        /// ToString, and a name that fails to parse yields the enum's default value.
        /// </summary>
        RecurrenceDay orignalDayofWeek
        {
            get
            {
                string tmp = Session["orignalDayofWeek"].ToString();
                RecurrenceDay recurrance;
                Enum.TryParse(tmp, out recurrance);
                return recurrance;
            }
            set
            {
                Session["orignalDayofWeek"] = value;
            }
        }
        /// <summary>
        /// Bool kept as text; reading it before it is set throws in bool.Parse.
        /// </summary>
        Boolean isOneDay
        {
            get
            {
                string tmp = Session["isOneDay"] as string;
                return bool.Parse(tmp);
            }
            set
            {
                Session["isOneDay"] = value.ToString();
            }
        }
        /// <summary>
        /// Edit mode: the passed entry becomes the working appointment, so later dialog changes
        /// apply to it directly.
        /// </summary>
        public void ScheduleDialogInitilize(ScheduleAppointmentWeekly appointmentEdit, string dataTypeString, SortedDictionary<string, string> allowedValues, TORDAVEXScheduleType scheduleType)
        {
            try
            {
                this._ScheduleDialogdlgOperation = WeeklyDialogOperation.WeeklySchedule_Editing;
                this.ScheduleDialogWindow.Title = "Edit Weekly Schedule";
                this._ScheduleDialogscheduleType = scheduleType;
                this._allowedValues = allowedValues;
                this._dataTypeString = dataTypeString;
                this._ScheduleDialogAppointment = appointmentEdit;
                // A new object with fields copied one by one, so it keeps the values from opening
                // time after the working entry changes.
                this._ScheduleDialogoldAppointment = new ScheduleAppointmentWeekly(_ScheduleDialogAppointment.ScheduleID);
                _ScheduleDialogoldAppointment.LinkId = _ScheduleDialogAppointment.LinkId;
                _ScheduleDialogoldAppointment.AppmtId = _ScheduleDialogAppointment.AppmtId;
                _ScheduleDialogoldAppointment.appmtTyp = _ScheduleDialogAppointment.appmtTyp;
                _ScheduleDialogoldAppointment.ScheduleValue = _ScheduleDialogAppointment.ScheduleValue;
                this._ScheduleDialogoldAppointment.Start = _ScheduleDialogAppointment.Start;
                this._ScheduleDialogoldAppointment.End = _ScheduleDialogAppointment.End;

                // Here one day means the same day of the month, so Mon 08:00 to Tue 08:00 gives
                // false; the add overload instead tests whether the span is under 24 hours.
                if (_ScheduleDialogAppointment.Start.Day == _ScheduleDialogAppointment.End.Day)
                {
                    this.isOneDay = true;
                }
                else
                {
                    this.isOneDay = false;
                }
                this.sdddlStartDay.SelectedValue = this._ScheduleDialogAppointment.Start.DayOfWeek.ToString();
                this.sdddlStopDay.SelectedValue = this._ScheduleDialogAppointment.End.DayOfWeek.ToString();

                this.SetOperationStatus();
                sddtpStartDate.SelectedTime = _ScheduleDialogAppointment.Start.TimeOfDay;
                sddtpStopDate.SelectedTime = _ScheduleDialogAppointment.End.TimeOfDay;
                
                days = new List<RecurrenceDay>();

                // Only the start's weekday goes into days and orignalDayofWeek, and only its
                // checkbox is ticked. DayOfWeek has exactly these seven values, so the default
                // branch is not reached for a real date.
                switch (_ScheduleDialogAppointment.Start.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        {
                            days.Add(RecurrenceDay.Monday);
                            orignalDayofWeek = RecurrenceDay.Monday;
                            this.sdcbxMonday.Checked = true;
                        }
                        break;
                    case DayOfWeek.Tuesday:
                        {
                            days.Add(RecurrenceDay.Tuesday);
                            orignalDayofWeek = RecurrenceDay.Tuesday;
                            this.sdcbxTuesday.Checked = true;
                        }
                        break;
                    case DayOfWeek.Wednesday:
                        {
                            days.Add(RecurrenceDay.Wednesday);
                            orignalDayofWeek = RecurrenceDay.Wednesday;
                            this.sdcbxWednesday.Checked = true;
                        }
                        break;
                    case DayOfWeek.Thursday:
                        {
                            days.Add(RecurrenceDay.Thursday);
                            orignalDayofWeek = RecurrenceDay.Thursday;
                            this.sdcbxThursday.Checked = true;
                        }
                        break;
                    case DayOfWeek.Friday:
                        {
                            days.Add(RecurrenceDay.Friday);
                            orignalDayofWeek = RecurrenceDay.Friday;
                            this.sdcbxFriday.Checked = true;
                        }
                        break;
                    case DayOfWeek.Saturday:
                        {
                            days.Add(RecurrenceDay.Saturday);
                            orignalDayofWeek = RecurrenceDay.Saturday;
                            this.sdcbxSaturday.Checked = true;
                        }
                        break;
                    case DayOfWeek.Sunday:
                        {
                            days.Add(RecurrenceDay.Sunday);
                            orignalDayofWeek = RecurrenceDay.Sunday;
                            this.sdcbxSunday.Checked = true;
                        }
                        break;
                    default: break;
                }
                udpScheduleDialogPanel.Update();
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
        /// Add mode: builds a new entry over the selected slot with a weekly recurrence on the
        /// slot's weekday.
        /// </summary>
        public void ScheduleDialogInitilize(int scheduleID, DateTime selectedStartDate, DateTime selectedEndDate, string dataTypeString, SortedDictionary<string, string> allowedValues, TORDAVEXScheduleType scheduleType)
        {
            try
            {
                this._ScheduleDialogdlgOperation = WeeklyDialogOperation.WeeklySchedule_Adding;
                this.ScheduleDialogWindow.Title = _menuItemWeekly;
                this._ScheduleDialogscheduleType = scheduleType;
                this._allowedValues = allowedValues;
                this._dataTypeString = dataTypeString;
                this._ScheduleDialogAppointment = new ScheduleAppointmentWeekly(scheduleID);
                // The value defaults to the first allowed key in sort order, or None when there
                // are none.
                this._ScheduleDialogAppointment.ScheduleValue = allowedValues.Count > 0 ? allowedValues.ElementAt(0).Key : "None";

                this._ScheduleDialogAppointment.Start = selectedStartDate;
                this._ScheduleDialogAppointment.End = selectedEndDate; 
                RecurrenceDay selectedDay;
                // RecurrenceDay shares the DayOfWeek names, so parsing the name converts the
                // weekday, for example Wednesday to RecurrenceDay.Wednesday.
                Enum.TryParse(_ScheduleDialogAppointment.Start.DayOfWeek.ToString(), out selectedDay);
                RecurrenceRange repeatForLen  = new RecurrenceRange();
                repeatForLen.Start = _ScheduleDialogAppointment.Start;
                // The duration is the selected span; for example, 22:00 to 06:00 the next day
                // gives 8 hours. The rule repeats it every week on that day and is stored on the
                // entry in string form.
                repeatForLen.EventDuration = _ScheduleDialogAppointment.End - _ScheduleDialogAppointment.Start;

                WeeklyRecurrenceRule _recurrence = new WeeklyRecurrenceRule(1, selectedDay, repeatForLen);
                this._ScheduleDialogAppointment.RecurrenceRule = _recurrence.ToString();

                // Under 24 hours counts as one day, so that 8-hour overnight span gives true while
                // an exact 24-hour span gives false.
                if ((_ScheduleDialogAppointment.End - _ScheduleDialogAppointment.Start).TotalDays < 1)
                {
                    this.isOneDay = true;
                }
                else
                {
                    this.isOneDay = false;
                }
                this.sdddlStartDay.SelectedValue = this._ScheduleDialogAppointment.Start.DayOfWeek.ToString();
                this.sdddlStopDay.SelectedValue = this._ScheduleDialogAppointment.End.DayOfWeek.ToString();

                this.SetOperationStatus();
                 sddtpStartDate.SelectedTime = _ScheduleDialogAppointment.Start.TimeOfDay;
                 // A stop time that is not after the start shows 23:59:59 instead, as in the 22:00
                 // to 06:00 case.
                 sddtpStopDate.SelectedTime = _ScheduleDialogAppointment.End.TimeOfDay > _ScheduleDialogAppointment.Start.TimeOfDay ? _ScheduleDialogAppointment.End.TimeOfDay : new TimeSpan(23, 59, 59);
                days = new List<RecurrenceDay>();
                days.Add(_recurrence.DaysOfWeekMask);
                // Existing weekly items whose link id contains wk and this day's name are
                // renumbered wk.<day>.0, 1, 2 in list order, and the new entry takes the next
                // number. For example, two Monday items become wk.Monday.0 and wk.Monday.1, and
                // the new entry gets wk.Monday.2.
                int index = 0;
                foreach (SchedulerTordavexWeeklyAppointment item in m_weeklyScheduleItems)
                {
                    if (item.linkId.Contains("wk") && item.linkId.Contains(days.ElementAt(0).ToString()))
                    {
                        item.linkId = "wk." + days.ElementAt(0).ToString() + "." + index.ToString();
                        index++;
                    }
                }
                ScheduleDialogAppointment.LinkId = "wk." + days.ElementAt(0).ToString() + "." + index.ToString(); 

                // Ticks the checkbox of each weekday whose flag is set in the stored mask.
                if ((days.ElementAt(0) & RecurrenceDay.Monday) == RecurrenceDay.Monday)
                {
                    sdcbxMonday.Checked = true;
                }
                if ((days.ElementAt(0) & RecurrenceDay.Tuesday) == RecurrenceDay.Tuesday)
                {
                    sdcbxTuesday.Checked = true;
                }
                if ((days.ElementAt(0) & RecurrenceDay.Wednesday) == RecurrenceDay.Wednesday)
                {
                    sdcbxWednesday.Checked = true;
                }
                if ((days.ElementAt(0) & RecurrenceDay.Thursday) == RecurrenceDay.Thursday)
                {
                    sdcbxThursday.Checked = true;
                }
                if ((days.ElementAt(0) & RecurrenceDay.Friday) == RecurrenceDay.Friday)
                {
                    sdcbxFriday.Checked = true;
                }
                if ((days.ElementAt(0) & RecurrenceDay.Saturday) == RecurrenceDay.Saturday)
                {
                    sdcbxSaturday.Checked = true;
                }
                if ((days.ElementAt(0) & RecurrenceDay.Sunday) == RecurrenceDay.Sunday)
                {
                    sdcbxSunday.Checked = true;
                }
                udpScheduleDialogPanel.Update();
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
    }
}
