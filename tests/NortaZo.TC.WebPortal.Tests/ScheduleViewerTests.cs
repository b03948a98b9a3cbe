/*
 * Drives the schedule viewer page against schedules kept in DeviceModel.Current and against the
 * virtual_schedule and schedule_object rows the tests add. Open re-inserts these rows before each
 * GET, and the inserts use ON CONFLICT DO NOTHING so they can run any number of times in any test
 * order. Post chains responses into postbacks. Link, Rows, Nodes, Day and Selected read event
 * targets, time-value rows, tree nodes, KMD time slots and selected calendar days out of the
 * response. A test that changes a BACnet object's properties or a KMD schedule saves the old value
 * first and restores it in finally. Several tests act in a second session partway through and
 * check that the first session's pages are unaffected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using NortaZo.TC.KMDGlobals;
using TordavexService;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>
    /// The schedule viewer on the schedules of the stand-in's device model: virtual schedule 11 is BACnet schedule 1 of
    /// AHU-1, 12 the weekly and 13 the annual time schedule of KMD controller 1 (PANEL1); each test puts back what it changes.
    /// </summary>
    public class ScheduleViewerTests
    {
        private const string Control = "ctl00$ContentPlaceHolder1$";

        private static void Schedules()
        {
            // Schedule 14 gets no schedule_object and 13 has no category, which the tree test
            // relies on. The schedule_user_group row pairing 15 with Administrators is what the
            // tests expect to keep 'Chiller Occupancy' from an admin session.
            Portal.Sql("INSERT INTO schedule_category (id, name) VALUES (11, 'Plant') ON CONFLICT DO NOTHING; "
                + "INSERT INTO virtual_schedule (id, name, category_id, schedule_type) VALUES (11, 'Supply Air', 11, 0), (12, 'Boiler Occupancy', 11, 1), "
                + "(13, 'Boiler Holidays', NULL, 2), (14, 'Spare', 11, 0), (15, 'Chiller Occupancy', 11, 1) ON CONFLICT DO NOTHING; "
                + "INSERT INTO schedule_object (virtual_schedule_id, master, service_id, device_id, object_id, object_name, network) VALUES "
                + "(11, true, 2, 1001, 1, 'Supply Air Setpoint Schedule', 0), (12, true, 3, 1, 1, 'Boiler Occupancy', 1), (13, true, 3, 1, 2, 'Boiler Holidays', 1), "
                + "(15, true, 3, 2, 1, 'Chiller Occupancy', 1) ON CONFLICT DO NOTHING; "
                + "INSERT INTO schedule_user_group SELECT 15, id FROM web_group WHERE name = 'Administrators' ON CONFLICT DO NOTHING");
        }

        private static PortalResponse Open(int virtualScheduleId)
        {
            Schedules();
            // The VirtualScheduleId query opens that schedule directly, without going through the
            // tree.
            return Portal.Host.Get("ScheduleViewer.aspx", "VirtualScheduleId=" + virtualScheduleId, Portal.AdminSession());
        }

        private static PortalResponse Post(PortalResponse page, Dictionary<string, string> fields, string eventTarget = null, string eventArgument = "")
        {
            // Always sets __EVENTARGUMENT, empty by default, on the caller's dictionary, which is
            // changed in place.
            fields["__EVENTARGUMENT"] = eventArgument;
            return Portal.Host.Post("ScheduleViewer.aspx", page, fields, eventTarget);
        }

        // The target of the first postback link whose target ends with the name.
        private static string Link(PortalResponse page, string name)
        {
            // Quotes in the rendered onclick are HTML-encoded as &#39;. The capture is the full
            // control path ending in $name, such as
            // ctl00$ContentPlaceHolder1$bacnetUC$...$btnEditTimeValue. It is empty when no link
            // matches.
            return Regex.Match(page.Body, "__doPostBack\\(&#39;([^&]*\\$" + Regex.Escape(name) + ")&#39;").Groups[1].Value;
        }

        // The rows (time and value) of a day's time-value table of the BACnet control.
        private static List<string> Rows(PortalResponse page, string table)
        {
            // Singleline lets . cross line breaks, and the lazy match stops at the first </table>
            // after the grid's id, so only that day's grid is searched.
            string grid = Regex.Match(page.Body, "id=\"ctl00_ContentPlaceHolder1_bacnetUC_" + table + "_timeValueGrid\".*?</table>", RegexOptions.Singleline).Value;
            // The cell titled "(click to edit)" holds the time and the next cell the value. Both
            // are trimmed, joined with a space and HTML-decoded, giving rows such as "7:00 AM 55".
            return Regex.Matches(grid, "<td title=\"\\s*\\(click to edit\\)\">([^<]*)</td><td[^>]*>([^<]*)</td>").Cast<Match>()
                .Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value.Trim() + " " + m.Groups[2].Value.Trim())).ToList();
        }

        // The schedules the tree lists under a category.
        private static List<string> Nodes(PortalResponse page, string category)
        {
            // Takes the first <ul> after the category's link and lists the link texts inside it.
            string nodes = Regex.Match(page.Body, ">" + category + "</a><ul>(.*?)</ul>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(nodes, ">([^<]+)</a>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        // The on and off times of a day of the KMD weekly control, slots 1 to 4.
        private static string Day(PortalResponse page, string day)
        {
            Dictionary<string, string> fields = page.Fields();
            // Field names carry 12, the id of the weekly schedule opened. An empty slot gives "-",
            // so a day with only slot 1 set reads "06:00-18:00 - - -".
            return string.Join(" ", Enumerable.Range(1, 4).Select(slot => fields[Control + "12$TextBox" + day + "On" + slot] + "-" + fields[Control + "12$TextBox" + day + "Off" + slot]));
        }

        // The dates the KMD annual control's calendars show selected (their links give the days since 1/1/2000).
        private static List<DateTime> Selected(PortalResponse page)
        {
            // The dates are sorted so the comparisons do not depend on the order the calendars are
            // rendered in.
            return Regex.Matches(page.Body, "class=\"kmdSelectedDay\"[^>]*><a href=\"javascript:__doPostBack\\('[^']*','(\\d+)'\\)").Cast<Match>()
                .Select(m => new DateTime(2000, 1, 1).AddDays(int.Parse(m.Groups[1].Value))).OrderBy(d => d).ToList();
        }

        // The day of the year on or after the first of this month.
        private static DateTime Next(int month, int day)
        {
            // If this month is May, Next(1, 1) falls in next year and Next(7, 4) in this year. A
            // day earlier in the current month still counts as this year.
            return new DateTime(month >= DateTime.Today.Month ? DateTime.Today.Year : DateTime.Today.Year + 1, month, day);
        }

        private static KmdSchedule KmdSchedule(uint instance)
        {
            // Controller 1 on service 3 matches the schedule_object rows of schedules 12 and 13.
            // Instance 1 is the weekly schedule and instance 2 the annual one.
            return DeviceModel.Current.KmdControllers.First(c => c.ServiceID == 3 && c.Instance == 1).Schedules.First(s => s.Instance == instance);
        }

        [Fact]
        public void TreeListsTheSchedulesByCategoryAndOpensTheOneClicked()
        {
            Schedules();
            PortalResponse page = Portal.Host.Get("ScheduleViewer.aspx", session: Portal.AdminSession());

            // The expected order is by name, while insert order puts Supply Air first.
            Assert.Equal(new[] { "Boiler Occupancy", "Supply Air" }, Nodes(page, "Plant"));
            Assert.Contains("Boiler Holidays", Nodes(page, "Unassigned"));
            Assert.DoesNotContain("Spare", page.Body);
            Assert.DoesNotContain("Chiller Occupancy", page.Body);
            Assert.Contains("Please select a schedule.", page.Body);

            // The tree node's postback argument, digits and colons, is read from the Boiler
            // Occupancy link and posted back to open that schedule.
            string node = Regex.Match(page.Body, "schViewerTreeView&#39;,&#39;([\\d:]+)&#39;\\)\">Boiler Occupancy<").Groups[1].Value;
            PortalResponse clicked = Post(page, new Dictionary<string, string>(), Control + "schViewerTreeView", node);
            Assert.Equal("Boiler Occupancy", clicked.Text("ContentPlaceHolder1_lsName"));
            Assert.Equal("06:00-18:00 - - -", Day(clicked, "Mon"));

            // Posting with session values loggedin false and RefID null is expected to redirect to
            // Default.aspx and show no schedule.
            PortalResponse loggedOff = Portal.Host.Post("ScheduleViewer.aspx", page, new Dictionary<string, string> { { "__EVENTARGUMENT", node } }, Control + "schViewerTreeView",
                new Dictionary<string, object> { { "loggedin", false }, { "RefID", null } });
            Assert.Contains("Default.aspx?typ=", loggedOff.Location);
            Assert.Empty(loggedOff.Text("ContentPlaceHolder1_lsName"));
        }

        [Fact]
        public void ScheduleHiddenFromTheUsersGroupIsRefusedByLink()
        {
            PortalResponse page = Open(15);

            // Asking for schedule 15 by id still yields no name and no weekly fields for a group
            // it is hidden from.
            Assert.Equal(string.Empty, page.Text("ContentPlaceHolder1_lsName"));
            Assert.DoesNotContain("Chiller Occupancy", page.Body);
            Assert.DoesNotContain("TextBoxMonOn1", page.Body);
        }

        [Fact]
        public void BacnetScheduleShowsItsPeriodWeekAndExceptionsAndAWeeklyEditReadsBackFromTheDevice()
        {
            BacnetObject schedule = DeviceModel.Current.BacnetDevices.First(d => d.Instance == 1001).Schedules.First();
            // Saved so the finally block can put the device's weekly schedule back after the
            // submit below.
            string week = schedule.Properties["WEEKLY_SCHEDULE"];
            try
            {
                PortalResponse page = Open(11);
                Assert.Equal("Supply Air", page.Text("ContentPlaceHolder1_lsName"));
                Assert.Equal("1/1/2024 to */*/*", page.Text("ContentPlaceHolder1_bacnetUC_lblEffectivePeriod"));
                Assert.Equal("60", page.Text("ContentPlaceHolder1_bacnetUC_lblDefaultValue"));
                Assert.Equal(new[] { "7:00 AM 55", "6:00 PM 60" }, Rows(page, "WeeklyScheduleTVMonday"));
                Assert.Empty(Rows(page, "WeeklyScheduleTVSaturday"));
                Assert.Matches("<td[^>]*>1</td><td[^>]*>12/25/\\*</td>", page.Body);

                Post(Open(11), new Dictionary<string, string> { { Control + "bacnetUC$btnExceptionSchedules", "Exception Schedules" } }); // another session turns to its exceptions
                PortalResponse editing = Post(page, new Dictionary<string, string>(), Link(page, "WeeklyScheduleTVMonday$timeValueGrid$ctl00$r0$btnEditTimeValue"));
                string form = Control + "bacnetUC$WeeklyScheduleTVMonday$timeValueGrid$ctl00$e0$EditFormControl$";
                Assert.Equal("7", editing.Fields()[form + "cmbHour"]);
                Assert.Matches("WeeklyTVTables\" style=\"display:block;[^>]*>", editing.Body);
                // Changes Monday's first row from 7:00 to 6:30 and from 55 to 54.5. The row is
                // re-sorted and shown before anything is written to the device.
                PortalResponse edited = Post(editing, new Dictionary<string, string> { { form + "cmbHour", "6" }, { form + "cmbMinute", "30" }, { form + "txtValue", "54.5" }, { form + "btnSubmit", "OK" } });
                Assert.Equal(new[] { "6:30 AM 54.5", "6:00 PM 60" }, Rows(edited, "WeeklyScheduleTVMonday"));

                PortalResponse saved = Post(edited, new Dictionary<string, string> { { Control + "bacnetUC$btnWeeklySubmit", "Submit" } });
                Assert.Equal("Weekly Schedules Configuration Summary", saved.Text("ContentPlaceHolder1_bacnetUC_lblScheduleSaveTitle"));
                Assert.Contains(">Completed!</td>", saved.Body);

                // Reopening reads the device again: Monday holds the change and Tuesday keeps its
                // original row.
                Assert.Equal(new[] { "6:30 AM 54.5", "6:00 PM 60" }, Rows(Open(11), "WeeklyScheduleTVMonday"));
                Assert.Equal(new[] { "7:00 AM 55", "6:00 PM 60" }, Rows(Open(11), "WeeklyScheduleTVTuesday"));
            }
            finally
            {
                schedule.Properties["WEEKLY_SCHEDULE"] = week;
            }
        }

        [Fact]
        public void BinaryScheduleShowsItsEnumeratedValuesAndSavesANewDefault()
        {
            // Object instance 2 of device 1001 is the binary schedule that virtual schedule 16
            // points at.
            BacnetObject schedule = DeviceModel.Current.BacnetDevices.First(d => d.Instance == 1001).Schedules.First(s => s.Identifier.ObjectInstance == 2);
            Portal.Sql("INSERT INTO virtual_schedule (id, name, schedule_type) VALUES (16, 'Supply Fan', 0) ON CONFLICT DO NOTHING; "
                + "INSERT INTO schedule_object (virtual_schedule_id, master, service_id, device_id, object_id, object_name, network) VALUES (16, true, 2, 1001, 2, 'Supply Fan Schedule', 0) ON CONFLICT DO NOTHING");
            try
            {
                PortalResponse page = Open(16);
                Assert.Equal("Inactive", page.Text("ContentPlaceHolder1_bacnetUC_lblDefaultValue"));
                Assert.Equal(new[] { "7:00 AM Active", "6:00 PM Inactive" }, Rows(page, "WeeklyScheduleTVMonday"));

                // An image button posts its click coordinates as .x and .y, and those fields are
                // what raise its event.
                PortalResponse dialog = Post(page, new Dictionary<string, string> { { Control + "bacnetUC$btnEditValue.x", "1" }, { Control + "bacnetUC$btnEditValue.y", "1" } });
                PortalResponse saved = Post(dialog, new Dictionary<string, string> { { Control + "bacnetUC$ddlDefaultValueEnumerated", "Active" }, { Control + "bacnetUC$btnEffectivePeriodSubmit", "OK" } });
                Assert.Contains(">Completed!</td>", saved.Body);
                // The device is expected to hold the value in lower case, "active".
                Assert.Equal("active", schedule.Properties["SCHEDULE_DEFAULT"]);
            }
            finally
            {
                schedule.Properties["SCHEDULE_DEFAULT"] = "inactive";
            }
        }

        [Fact]
        public void EveryMonthPeriodOpensAsAnyAndSavesANewDefaultButNoDateThatDoesNotExist()
        {
            BacnetObject schedule = DeviceModel.Current.BacnetDevices.First(d => d.Instance == 1002).Schedules.First();
            Portal.Sql("INSERT INTO virtual_schedule (id, name, schedule_type) VALUES (17, 'Damper', 0) ON CONFLICT DO NOTHING; "
                + "INSERT INTO schedule_object (virtual_schedule_id, master, service_id, device_id, object_id, object_name, network) VALUES (17, true, 2, 1002, 1, 'Damper Schedule', 0) ON CONFLICT DO NOTHING");
            // Keeps the device's default so that both the refused save and the finally block can
            // be checked against it.
            string dialogControl = Control + "bacnetUC$", before = schedule.Properties["SCHEDULE_DEFAULT"];
            try
            {
                PortalResponse page = Open(17);
                Open(11); // another session opens another schedule meanwhile
                PortalResponse dialog = Post(page, new Dictionary<string, string> { { dialogControl + "btnEditPeriod.x", "1" }, { dialogControl + "btnEditPeriod.y", "1" } });
                Dictionary<string, string> fields = dialog.Fields();
                // An effective period with wildcards opens with "Every" in each field the test
                // reads.
                Assert.Equal(new[] { "Every Month", "Every Day", "Every Year", "Every Month" },
                    new[] { fields[dialogControl + "ddlStartMonth"], fields[dialogControl + "ddlStartDay"], fields[dialogControl + "cmbStartYear"], fields[dialogControl + "ddlEndMonth"] });
                Assert.Equal(page.Text("ContentPlaceHolder1_bacnetUC_lblDefaultValue"), fields[dialogControl + "txtDefaultValueText"]);

                // February 30 of 2027 is not a date, so the save is refused and the device's
                // default must stay as it was.
                PortalResponse refused = Post(dialog, new Dictionary<string, string> { { dialogControl + "ddlStartMonth", "February" }, { dialogControl + "ddlStartDay", "30" },
                    { dialogControl + "cmbStartYear", "2027" }, { dialogControl + "txtDefaultValueText", "45" }, { dialogControl + "btnEffectivePeriodSubmit", "OK" } });
                Assert.Contains("Invalid start date: 2/30/2027 is not a date.", refused.Body);
                Assert.Equal(before, schedule.Properties["SCHEDULE_DEFAULT"]);

                // Posts from the same dialog response with only the default changed, so the
                // wildcard period is saved unchanged.
                PortalResponse saved = Post(dialog, new Dictionary<string, string> { { dialogControl + "txtDefaultValueText", "45" }, { dialogControl + "btnEffectivePeriodSubmit", "OK" } });
                Assert.Contains(">Completed!</td>", saved.Body);
                Assert.Equal("*/*/* to */*/*", schedule.Properties["EFFECTIVE_PERIOD"]);
                PortalResponse reopened = Open(17);
                Assert.Equal("*/*/* to */*/*", reopened.Text("ContentPlaceHolder1_bacnetUC_lblEffectivePeriod"));
                Assert.Equal("45", reopened.Text("ContentPlaceHolder1_bacnetUC_lblDefaultValue"));
            }
            finally
            {
                schedule.Properties["SCHEDULE_DEFAULT"] = before;
                schedule.Properties["EFFECTIVE_PERIOD"] = "*/*/* to */*/*";
            }
        }

        [Fact]
        public void BacnetExceptionFromMidnightIsEditedAsTwelveAmAndSavedToTheDevice()
        {
            BacnetObject schedule = DeviceModel.Current.BacnetDevices.First(d => d.Instance == 1001).Schedules.First();
            string exceptions = schedule.Properties["EXCEPTION_SCHEDULE"];
            try
            {
                // RowClick$0 opens the first exception, December 25, whose only time is midnight.
                PortalResponse dialog = Post(Open(11), new Dictionary<string, string>(), Control + "bacnetUC$exceptionSummaryGrid", "RowClick$0");
                Assert.Equal(new[] { "12:00 AM 60" }, Rows(dialog, "TimeValues"));
                Assert.Equal("December", dialog.Fields()[Control + "bacnetUC$cmbExceptionSingleMonth"]);

                PortalResponse editing = Post(dialog, new Dictionary<string, string>(), Link(dialog, "TimeValues$timeValueGrid$ctl00$r0$btnEditTimeValue"));
                string form = Control + "bacnetUC$TimeValues$timeValueGrid$ctl00$e0$EditFormControl$";
                // Midnight is edited as hour 12 with AM, and hour 1 then gives 1:00 AM.
                Assert.Equal("12", editing.Fields()[form + "cmbHour"]);
                Assert.Equal("AM", editing.Fields()[form + "cmbAmPm"]);
                PortalResponse edited = Post(editing, new Dictionary<string, string> { { form + "cmbHour", "1" }, { form + "btnSubmit", "OK" } });
                Assert.Equal(new[] { "1:00 AM 60" }, Rows(edited, "TimeValues"));
                PortalResponse other = Open(11);
                // The other session starts a new exception, and the save below must still store
                // this session's edited exception.
                Post(other, new Dictionary<string, string>(), Link(other, "btnAddException")); // another session starts a new exception meanwhile

                PortalResponse changed = Post(edited, new Dictionary<string, string> { { Control + "bacnetUC$cmbExceptionSingleMonth", "Every Month" }, { Control + "bacnetUC$btnEditExceptionSubmit", "OK" } });
                PortalResponse saved = Post(changed, new Dictionary<string, string> { { Control + "bacnetUC$btnExceptionSubmit", "Submit" } });
                Assert.Equal("Exception Schedules Configuration Summary", saved.Text("ContentPlaceHolder1_bacnetUC_lblScheduleSaveTitle"));
                Assert.Contains("<Date>*/25/*</Date><TimeValue Time=\"01:00:00\" Type=\"REAL\">60</TimeValue>", schedule.Properties["EXCEPTION_SCHEDULE"]);
                PortalResponse reopened = Post(Open(11), new Dictionary<string, string>(), Control + "bacnetUC$exceptionSummaryGrid", "RowClick$0");
                Assert.Equal("Every Month", reopened.Fields()[Control + "bacnetUC$cmbExceptionSingleMonth"]);
            }
            finally
            {
                schedule.Properties["EXCEPTION_SCHEDULE"] = exceptions;
            }
        }

        [Fact]
        public void WeekAndDayExceptionReopensOnItsWeekAndOddMonthsAndIsSavedAsItWas()
        {
            BacnetObject schedule = DeviceModel.Current.BacnetDevices.First(d => d.Instance == 1001).Schedules.First();
            string exceptions = schedule.Properties["EXCEPTION_SCHEDULE"], dialogControl = Control + "bacnetUC$";
            // In BACnet's WeekNDay, month 13 means odd months, week 6 the last seven days and day
            // 1 Monday, which the dialog is expected to show as "Last", "Monday", "Odd Months".
            schedule.Properties["EXCEPTION_SCHEDULE"] = "<ExceptionSchedule><SpecialEvent Priority=\"10\"><WeekNDay Month=\"13\" Week=\"6\" Day=\"1\" />"
                + "<TimeValue Time=\"06:00:00\" Type=\"REAL\">55</TimeValue></SpecialEvent></ExceptionSchedule>";
            try
            {
                PortalResponse dialog = Post(Open(11), new Dictionary<string, string>(), dialogControl + "exceptionSummaryGrid", "RowClick$0");
                Dictionary<string, string> fields = dialog.Fields();
                Assert.Equal(new[] { "Last", "Monday", "Odd Months" },
                    new[] { fields[dialogControl + "cmbExceptionOccurrence"], fields[dialogControl + "cmbExceptionWeekday"], fields[dialogControl + "cmbExceptionMonth"] });

                PortalResponse changed = Post(dialog, new Dictionary<string, string> { { dialogControl + "btnEditExceptionSubmit", "OK" } });
                Post(changed, new Dictionary<string, string> { { dialogControl + "btnExceptionSubmit", "Submit" } });
                // Submitting without changes must write the same WeekNDay back.
                Assert.Contains("<WeekNDay Month=\"13\" Week=\"6\" Day=\"1\" />", schedule.Properties["EXCEPTION_SCHEDULE"]);
            }
            finally
            {
                schedule.Properties["EXCEPTION_SCHEDULE"] = exceptions;
            }
        }

        [Fact]
        public void KmdWeeklyScheduleShowsSavesErasesAndRefreshes()
        {
            KmdSchedule schedule = KmdSchedule(1);
            // The array is kept so the finally block can assign it back once the saves below have
            // replaced it.
            KMDDayOfWeek[] week = schedule.Week;
            try
            {
                PortalResponse page = Open(12);
                Assert.Equal("Boiler plant occupied hours", page.Fields()[Control + "12$TextBoxDescriptionwk"]);
                Assert.Equal("06:00-18:00 - - -", Day(page, "Mon"));
                Assert.Equal("08:00-12:00 - - -", Day(page, "Sat"));
                Assert.Equal("07:00-15:00 - - -", Day(page, "Ovr1"));
                Assert.Equal("PANEL1VARIABLE1", page.Fields()[Control + "12$TextBoxOverride1"]);

                // The form accepts 24-hour and 12-hour entries: 7:30 is shown as 07:30 and 8:00 PM
                // as 20:00.
                PortalResponse saved = Post(page, new Dictionary<string, string> { { Control + "12$TextBoxMonOn1", "7:30" }, { Control + "12$TextBoxMonOn2", "8:00 PM" },
                    { Control + "12$TextBoxMonOff2", "22:00" }, { Control + "12$ButtonSave", "Save" } });
                Assert.Equal("The scheduled times successfully saved", saved.Text("ContentPlaceHolder1_12_LabelError"));
                Assert.Equal("07:30-18:00 20:00-22:00 - -", Day(saved, "Mon"));
                // The test takes Week[0] as Monday, and checks that slot 2's on time reached the
                // device.
                Assert.Equal(new TimeSpan(20, 0, 0), schedule.Week[0].Scheds.First(s => s.Slot == 2).OnTime.TimeOfDay);

                // Erase clears only the form. Refresh then reloads the saved times from the
                // device.
                PortalResponse erased = Post(saved, new Dictionary<string, string> { { Control + "12$ButtonErase", "Erase" } });
                Assert.Equal("- - - -", Day(erased, "Mon"));
                PortalResponse refreshed = Post(erased, new Dictionary<string, string> { { Control + "12$btnRefresh", "Refresh" } });
                Assert.Equal("07:30-18:00 20:00-22:00 - -", Day(refreshed, "Mon"));

                // Erasing and then saving is expected to leave every day of the device's week
                // empty.
                PortalResponse erasedAndSaved = Post(Post(refreshed, new Dictionary<string, string> { { Control + "12$ButtonErase", "Erase" } }),
                    new Dictionary<string, string> { { Control + "12$ButtonSave", "Save" } });
                Assert.Equal("- - - -", Day(erasedAndSaved, "Sat"));
                Assert.All(schedule.Week, day => Assert.Empty(day.Scheds));
            }
            finally
            {
                schedule.Week = week;
            }
        }

        [Fact]
        public void KmdWeeklyTimesThatAreInvalidOrOutOfOrderAreMarkedAndNotSaved()
        {
            KmdSchedule schedule = KmdSchedule(1);
            KMDDayOfWeek[] week = schedule.Week;
            PortalResponse page = Open(12);

            // A slot 2 on time of 07:00 is expected to fall out of order with the Tuesday times
            // already shown.
            PortalResponse unordered = Post(page, new Dictionary<string, string> { { Control + "12$TextBoxTueOn2", "07:00" }, { Control + "12$ButtonSave", "Save" } });
            Assert.Equal("Schedule time is not in order.", unordered.Text("ContentPlaceHolder1_12_LabelError"));
            // Posts from the original page rather than from the refused one, so only 25:00
            // differs.
            PortalResponse invalid = Post(page, new Dictionary<string, string> { { Control + "12$TextBoxTueOn2", "25:00" }, { Control + "12$ButtonSave", "Save" } });
            Assert.Equal("One or more scheduling time is invalid .", invalid.Text("ContentPlaceHolder1_12_LabelError"));
            Assert.Contains("background-color:OrangeRed", Regex.Match(invalid.Body, "<input[^>]*TextBoxTueOn2[^>]*>").Value);
            // Assert.Same passes only if no new week array was assigned, so neither refused save
            // reached the schedule, and no restore is needed.
            Assert.Same(week, schedule.Week);
        }

        [Fact]
        public void KmdAnnualScheduleShowsItsYearAndSavesAChangedDay()
        {
            KmdSchedule schedule = KmdSchedule(2);
            List<int> days = schedule.Days;
            try
            {
                PortalResponse page = Open(13);
                Assert.Equal("Boiler plant holidays", page.Fields()[Control + "13$TextBoxDescription"]);
                // Next places January 1, July 4 and December 25 within the twelve months shown,
                // counted from this month.
                Assert.Equal(new[] { Next(1, 1), Next(7, 4), Next(12, 25) }.OrderBy(d => d), Selected(page));
                DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                for (int i = 0; i < 12; i++)
                {
                    // Calendar1 shows this month and Calendar12 the eleventh month after it. For
                    // example, if this month is May, Calendar12 is April of next year. Each
                    // calendar must link the 15th of its month by days since 1/1/2000.
                    Assert.Contains("__doPostBack('ctl00$ContentPlaceHolder1$13$Calendar" + (i + 1) + "','" + (first.AddMonths(i).AddDays(14) - new DateTime(2000, 1, 1)).Days + "')", page.Body);
                }

                DateTime added = first.AddMonths(1).AddDays(14);
                // Posting Calendar2's postback with the 15th of next month toggles that day on.
                PortalResponse toggled = Post(page, new Dictionary<string, string>(), Control + "13$Calendar2", (added - new DateTime(2000, 1, 1)).Days.ToString());
                Assert.Contains(added, Selected(toggled));
                PortalResponse saved = Post(toggled, new Dictionary<string, string> { { Control + "13$ButtonSave", "Save" } });
                Assert.Equal("The scheduled dates successfully saved", saved.Text("ContentPlaceHolder1_13_LabelError"));

                // Reopening reads the device, which now holds the added day along with the three
                // existing ones.
                Assert.Equal(new[] { Next(1, 1), Next(7, 4), Next(12, 25), added }.OrderBy(d => d), Selected(Open(13)));
            }
            finally
            {
                schedule.Days = days;
            }
        }

        [Fact]
        public void KmdAnnualRefreshShowsThatTheDeviceNoLongerHasAnyDate()
        {
            KmdSchedule schedule = KmdSchedule(2);
            List<int> days = schedule.Days;
            try
            {
                PortalResponse page = Open(13);
                Assert.NotEmpty(Selected(page));

                // Clears the device's days behind the open page. Refresh must read the device
                // again instead of keeping the page's dates.
                schedule.Days = new List<int>();
                PortalResponse refreshed = Post(page, new Dictionary<string, string> { { Control + "13$ButtonRefresh", "Refresh" } });
                Assert.Empty(Selected(refreshed));
            }
            finally
            {
                schedule.Days = days;
            }
        }
    }
}
