/*
 * Exercises the schedule manager page by following its postback links and submitting its dialogs,
 * checking the appointments, labels and errors it renders. The Schedules fixture inserts one
 * category of five schedules once for the whole class and deletes them afterward, timing the
 * PC-based processes on the current week's Friday so that they fall in the calendar shown. Click
 * finds a __doPostBack anchor by text, argument or target and replays it with the previous page's
 * form state; Open starts each flow with a fresh admin GET followed by a tree click. Slot and Day
 * compute the ticks of current-week time slots, which the calendar links carry as their arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>
    /// The schedule manager: the schedule tree, the four kinds of schedule in the calendar (BACnet weekly with exceptions,
    /// KMD weekly with overrides, KMD annual, PC-based), their dialogs and their saving. The schedules are the stand-in's
    /// (VAV-101's schedule 1, the Chiller Plant's schedules 1 and 2) and PC-based ones in the database; the calendar shows
    /// the current week. Each test leaves what it saved: the others look only at what it does not change.
    /// </summary>
    public class ScheduleManagerTests : IClassFixture<ScheduleManagerTests.Schedules>
    {
        /// <summary>
        /// Every postback in this class goes to this one page.
        /// </summary>
        private const string PAGE = "ScheduleManager.aspx";
        /// <summary>
        /// Prefix of the server control names inside the content placeholder, joined to dialog
        /// field and button names.
        /// </summary>
        private const string P = "ctl00$ContentPlaceHolder1$";

        /// <summary>The tests' schedules in the database (a category of their own), removed when the tests are done.</summary>
        public class Schedules : IDisposable
        {
            public Schedules()
            {
                // Friday of the current week at midnight, so the processes' 14:00 and 16:00 times
                // land in the calendar the page opens on.
                DateTime friday = Day(DayOfWeek.Friday);
                // The three device-backed schedules are tied through schedule_object to service
                // 2's device 1002 and service 3's controller 2; the two Lobby Fans processes
                // differ only in time and schedule_item_type, and the page joins them into one
                // 14:00-16:00 appointment of value 60.
                Portal.Sql("INSERT INTO schedule_category (id, name) VALUES (140, 'Manager Tests');"
                    + "INSERT INTO virtual_schedule (id, name, category_id, num_tv, num_exc, schedule_type) VALUES (1401, 'Damper', 140, 6, 4, 0), "
                    + "(1402, 'Chiller Week', 140, 4, 0, 1), (1403, 'Chiller Year', 140, 0, 0, 2), (1404, 'Lobby Lights', 140, 0, 0, 3), (1405, 'Lobby Fans', 140, 0, 0, 3);"
                    + "INSERT INTO schedule_object (virtual_schedule_id, master, service_id, device_id, object_id, object_name) VALUES (1401, true, 2, 1002, 1, 'Damper Schedule'), "
                    + "(1402, true, 3, 2, 1, 'Chiller Occupancy'), (1403, true, 3, 2, 2, 'Chiller Holidays');"
                    + "INSERT INTO pc_schedule VALUES (1404, 3, 64, 'Lobby.Lights'), (1405, 3, 64, 'Lobby.Fans');"
                    + "INSERT INTO integration_process (name, enabled, start_date, end_date, execute_time, retry_count_input, retry_count_output, trigger_alarm, logic_string, "
                    + "period, period_type, process_type, schedule_item_type, protocol_type, data_type, schedule_id) VALUES "
                    + "('#Lobby Fans#', true, '" + Sql(friday.AddDays(-1)) + "', '" + Sql(friday.AddDays(1)) + "', '" + Sql(friday.AddHours(14)) + "', 2, 2, true, 'Lobby.Fans=60', 0, 7, 2, 0, 3, 64, 1405), "
                    + "('#Lobby Fans#', true, '" + Sql(friday.AddDays(-1)) + "', '" + Sql(friday.AddDays(1)) + "', '" + Sql(friday.AddHours(16)) + "', 2, 2, true, 'Lobby.Fans=60', 0, 7, 2, 1, 3, 64, 1405);");
            }

            public void Dispose()
            {
                // Only the virtual schedules and the category are deleted; whatever hangs off them
                // is left to the database.
                Portal.Sql("DELETE FROM virtual_schedule WHERE id BETWEEN 1401 AND 1405; DELETE FROM schedule_category WHERE id = 140;");
            }
        }

        private static string Sql(DateTime time)
        {
            // Timestamp form written into the SQL literals; it carries no zone.
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static DateTime Day(DayOfWeek day)
        {
            // Weeks run from Sunday, since DayOfWeek.Sunday is 0: on a Wednesday (3), Day(Friday)
            // is today plus 2 and Day(Monday) is today minus 2.
            return DateTime.Today.AddDays((int)day - (int)DateTime.Today.DayOfWeek);
        }

        // The argument of a link in a time slot of the week view: the hour of the current week's day, with its menu item.
        private static string Slot(DayOfWeek day, int hour, int menuItem, int week = 0)
        {
            DateTime start = Day(day).AddDays(7 * week).AddHours(hour);
            // A one-hour slot argument: the start and end ticks with the menu item, which is 0 for
            // a weekly entry and 1 for an exception or override in these tests.
            return "ts$" + start.Ticks + "$" + start.AddHours(1).Ticks + "$" + menuItem;
        }

        // Follows the postback link whose text or argument is given: a tree node, a calendar day, a scheduler link.
        private static PortalResponse Click(PortalResponse page, string text, string argument = null, string target = "", Dictionary<string, object> session = null)
        {
            // Quotes inside the href are HTML-encoded as &#39;; group 1 is the event target, group
            // 2 the argument, group 3 the link text.
            foreach (Match link in Regex.Matches(page.Body, "<a href=\"javascript:__doPostBack\\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\\)\"[^>]*>(.*?)</a>"))
            {
                // A null text or argument matches any link, and the default empty target matches
                // every target through Contains, so the first link passing all three checks wins.
                if ((text == null || HttpUtility.HtmlDecode(link.Groups[3].Value) == text) && (argument == null || link.Groups[2].Value == argument) && link.Groups[1].Value.Contains(target))
                {
                    // Only __EVENTARGUMENT is set here; the target goes to Host.Post, which builds
                    // the postback from the previous page's form state.
                    return Portal.Host.Post(PAGE, page, new Dictionary<string, string> { { "__EVENTARGUMENT", link.Groups[2].Value } }, link.Groups[1].Value, session);
                }
            }
            // Failing loudly keeps a wrong text or argument from passing as an empty page.
            throw new InvalidOperationException("No link " + text + " " + argument);
        }

        // Follows a link of the first appointment shown as "start-end subject": edit or del (delete).
        private static PortalResponse ClickAppointment(PortalResponse page, string shown, string action)
        {
            // The first rsApt block whose appointment text matches is used, so with repeated
            // entries the earliest one in the markup is edited or deleted.
            Match appointment = Regex.Matches(page.Body, "<div class=\"rsApt\".*?</div>", RegexOptions.Singleline).Cast<Match>().First(a => Appointments(a.Value).Contains(shown));
            // Pulls the action argument, such as edit$ followed by digits, out of that block and
            // clicks it by argument alone.
            return Click(page, null, Regex.Match(appointment.Value, "&#39;(" + action + "\\$\\d+)&#39;").Groups[1].Value);
        }

        private static PortalResponse Submit(PortalResponse page, string button, Dictionary<string, string> fields = null)
        {
            // A given dictionary is changed in place to carry the button.
            Dictionary<string, string> values = fields ?? new Dictionary<string, string>();
            // The button's value is irrelevant; its name being present is what fires the button's
            // click.
            values[P + button] = "OK";
            return Portal.Host.Post(PAGE, page, values);
        }

        private static PortalResponse Open(string schedule)
        {
            return Click(Portal.Host.Get(PAGE, session: Portal.AdminSession()), schedule);
        }

        // The appointments the calendar shows, as "start-end subject".
        private static List<string> Appointments(string body)
        {
            // Only the text inside each rsApt anchor is read and decoded; a block without that
            // anchor is skipped.
            return Regex.Matches(body, "<div class=\"rsApt\"[^>]*><a [^>]*>([^<]*)</a>").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }

        private static string Error(PortalResponse page)
        {
            // Empty when the save or dialog raised no error.
            return page.Text("ContentPlaceHolder1_lblemErrorMessage");
        }

        [Fact]
        public void OpensWithTheScheduleTree()
        {
            PortalResponse page = Portal.Host.Get(PAGE, session: Portal.AdminSession());

            // The tree lists this category's schedules in alphabetical order.
            Assert.Matches(">Manager Tests</a><ul>.*>Chiller Week</a>.*>Chiller Year</a>.*>Damper</a>.*>Lobby Fans</a>.*>Lobby Lights</a></li></ul>", page.Body);
        }

        [Fact]
        public void APostbackOfAUserNoLongerLoggedOnIsSentToTheLogOnAndShownNoSchedule()
        {
            PortalResponse page = Portal.Host.Get(PAGE, session: Portal.AdminSession());
            // The session is logged out with no RefID, so the click must not act on the schedule.
            PortalResponse clicked = Click(page, "Damper", session: new Dictionary<string, object> { { "loggedin", false }, { "RefID", null } });

            // The postback is redirected to the logon page and its body shows no appointments.
            Assert.Contains("Default.aspx?typ=", clicked.Location);
            Assert.Empty(Appointments(clicked.Body));
        }

        [Fact]
        public void ShowsABacnetScheduleWithItsWeekExceptionsAndProperties()
        {
            PortalResponse page = Open("Damper");

            Assert.Equal("Schedule Name: Damper", page.Text("ContentPlaceHolder1_lblScheduleName"));
            // The weekly 08:00-17:00 entry appears twice in the week and the 12:00-13:00 one on
            // all seven days.
            Assert.Equal(2, Appointments(page.Body).Count(a => a == "08:00-17:00 80"));
            Assert.Equal(7, Appointments(page.Body).Count(a => a == "12:00-13:00 50"));
            // The exceptions table's first row has the fully wildcarded date.
            Assert.Contains("<td>1</td><td>*/*/*</td>", page.Body);
            Assert.Equal("*/*/*", page.Text("ContentPlaceHolder1_schedulerSidePanels_i2_txtSidePanelPropertiesStartDate"));
            Assert.Empty(Error(page));
        }

        [Fact]
        public void ShowsAKmdWeeklyScheduleWithItsOverride()
        {
            // The weekly ON entry shows twice and the OR1 override on all seven days.
            List<string> shown = Appointments(Open("Chiller Week").Body);

            Assert.Equal(2, shown.Count(a => a == "07:00-19:00 ON"));
            Assert.Equal(7, shown.Count(a => a == "10:00-14:00 OR1 ON"));
        }

        [Fact]
        public void ShowsAKmdAnnualScheduleInTheYearView()
        {
            PortalResponse page = Open("Chiller Year");

            Assert.Contains("YearViewTable\" style=\"display:table;\"", page.Body);
            Assert.Contains("class=\"rcSelected\"><a href=\"javascript:__doPostBack(&#39;" + P + "KMDYearView$Cal", page.Body);
            // The year view carries a link for 1 May, of next year when today is past May and of
            // this year otherwise: in July it is next year's, in March this year's.
            Assert.Matches("&#39;" + new DateTime(DateTime.Today.Month > 5 ? DateTime.Today.Year + 1 : DateTime.Today.Year, 5, 1).ToString("yyyyMMdd") + "&#39;", page.Body);
            // An annual schedule shows no week appointments.
            Assert.Empty(Appointments(page.Body));
        }

        [Fact]
        public void ShowsAPcBasedScheduleFromItsProcesses()
        {
            Assert.Equal(new[] { "14:00-16:00 60" }, Appointments(Open("Lobby Fans").Body));
        }

        [Fact]
        public void NavigatesToTheNextWeek()
        {
            // The ">" link moves the calendar on a week.
            PortalResponse page = Click(Open("Damper"), ">");

            // Week 1 slot links replace the current week's, while the weekly entry still appears
            // twice.
            Assert.Contains(Slot(DayOfWeek.Monday, 9, 0, 1), page.Body);
            Assert.DoesNotContain(Slot(DayOfWeek.Monday, 9, 0), page.Body);
            Assert.Equal(2, Appointments(page.Body).Count(a => a == "08:00-17:00 80"));
        }

        [Fact]
        public void AddsAWeeklyEntryAndSavesItToTheDevice()
        {
            // Clicking an empty Wednesday 9:00 slot with menu item 0 opens the weekly entry
            // dialog, its start preset to the slot.
            PortalResponse page = Click(Open("Damper"), null, Slot(DayOfWeek.Wednesday, 9, 0));
            Assert.Equal("09:00:00", page.Fields()[P + "sddtpStartDate"]);

            page = Submit(page, "sdbtnSubmit", new Dictionary<string, string> { { P + "sddtpStopDate", "10:30" }, { P + "sdScheduleValue$txtBoxValue", "65" } });
            Assert.Contains("09:00-10:30 65", Appointments(page.Body));
            // The entry stays only on the page until btnSaveSchedule is posted.
            Assert.Equal("Unsaved changes. Must click Save for changes to take effect.", page.Text("ContentPlaceHolder1_lblunsavedChanges"));

            page = Submit(page, "btnSaveSchedule");
            Assert.Empty(Error(page));
            // Reopening from a fresh GET shows the entry was written to the device.
            Assert.Contains("09:00-10:30 65", Appointments(Open("Damper").Body));
        }

        [Fact]
        public void EditsAWeeklyEntryTrimsWhatANewOneOverlapsAndDeletes()
        {
            // The first 08:00-17:00 block is Monday's, which the overlap step below relies on.
            PortalResponse page = ClickAppointment(Open("Damper"), "08:00-17:00 80", "edit");
            page = Submit(page, "sdbtnSubmit", new Dictionary<string, string> { { P + "sddtpStopDate", "16:00" } });
            Assert.Contains("08:00-16:00 80", Appointments(page.Body));
            // Only the other day's copy keeps the old end time.
            Assert.Single(Appointments(page.Body), a => a == "08:00-17:00 80");

            page = Click(page, null, Slot(DayOfWeek.Monday, 7, 0));
            // A new Monday 07:00-09:00 entry overlaps the edited 08:00-16:00 one, which is trimmed
            // to begin at 09:00.
            page = Submit(page, "sdbtnSubmit", new Dictionary<string, string> { { P + "sddtpStopDate", "09:00" }, { P + "sdScheduleValue$txtBoxValue", "70" } });
            Assert.Contains("07:00-09:00 70", Appointments(page.Body));
            Assert.Contains("09:00-16:00 80", Appointments(page.Body));

            // Nothing here is saved, so the shared Damper week stays as the other tests expect.
            page = ClickAppointment(page, "07:00-09:00 70", "del");
            Assert.DoesNotContain("07:00-09:00 70", Appointments(page.Body));
        }

        [Fact]
        public void AValueTheDeviceCannotTakeIsToldOnSave()
        {
            PortalResponse page = Click(Open("Damper"), null, Slot(DayOfWeek.Saturday, 9, 0));
            // The dialog accepts any text; the value is parsed only when saving to the device.
            page = Submit(page, "sdbtnSubmit", new Dictionary<string, string> { { P + "sdScheduleValue$txtBoxValue", "high" } });

            Assert.Equal("'high' could not be parsed into a valid float value", Error(Submit(page, "btnSaveSchedule")));
        }

        [Fact]
        public void RefusesExceptionEntriesThatWouldRepeatInTheDevice()
        {
            // Menu item 1 on a Thursday slot opens the exception dialog.
            PortalResponse page = Click(Open("Damper"), null, Slot(DayOfWeek.Thursday, 9, 1));
            // Adding a time-value pair on top of the slot's own is what the accept step refuses as
            // duplicate entries in the device.
            page = Submit(page, "esbtnTimeValuePairsAdd");

            Assert.StartsWith("Schedule appointments found, which could result in duplicate schedule entries in the device.", Error(Submit(page, "esdbtnAccept")));
        }

        [Fact]
        public void AddsAnExceptionAndSavesItToTheDevice()
        {
            PortalResponse page = Click(Open("Damper"), null, Slot(DayOfWeek.Thursday, 9, 1));
            // Accepting the slot alone adds a one-hour exception whose appointment shows the value
            // 1.
            page = Submit(page, "esdbtnAccept");
            Assert.Contains("09:00-10:00 1", Appointments(page.Body));

            Assert.Empty(Error(Submit(page, "btnSaveSchedule")));
            page = Open("Damper");
            Assert.Contains("09:00-10:00 1", Appointments(page.Body));
            // After the save, the exceptions table gains a second row dated this week's Thursday
            // in M/d/yyyy form.
            Assert.Contains("<td>2</td><td>" + new DateTime(Day(DayOfWeek.Thursday).Ticks).ToString("M/d/yyyy") + "</td>", page.Body);
        }

        [Fact]
        public void AddsAKmdOverrideAndSavesItToTheController()
        {
            // On a KMD weekly schedule, menu item 1 opens an override entry.
            PortalResponse page = Click(Open("Chiller Week"), null, Slot(DayOfWeek.Thursday, 15, 1));
            page = Submit(page, "sdbtnSubmit", new Dictionary<string, string> { { P + "sddtpStopDate", "16:00" } });
            Assert.Contains("15:00-16:00 OR1 ON", Appointments(page.Body));

            Assert.Empty(Error(Submit(page, "btnSaveSchedule")));
            // The saved override is read back on all seven days.
            Assert.Equal(7, Appointments(Open("Chiller Week").Body).Count(a => a == "15:00-16:00 OR1 ON"));
        }

        [Fact]
        public void SavesAPcBasedAppointmentToTheDatabaseWhoseGatewayIsNotLicensed()
        {
            PortalResponse page = Click(Open("Lobby Lights"), null, Slot(DayOfWeek.Friday, 9, 0));
            page = Submit(page, "pcbbtnSubmit", new Dictionary<string, string> { { P + "pcbsScheduleValue$txtBoxValue", "75" } });
            Assert.Equal(new[] { "09:00-10:00 75" }, Appointments(page.Body));

            // The save reports the unlicensed gateway, yet reopening still shows the entry, so it
            // reached the database anyway.
            Assert.Equal("The Protocol Gateway is not licensed.", Error(Submit(page, "btnSaveSchedule")));
            Assert.Equal(new[] { "09:00-10:00 75" }, Appointments(Open("Lobby Lights").Body));
        }

        [Fact]
        public void EditsTheDefaultValueAndSavesIt()
        {
            // Posts the side panel's Edit Properties button directly to open the properties
            // dialog.
            PortalResponse page = Portal.Host.Post(PAGE, Open("Damper"), new Dictionary<string, string> { { P + "schedulerSidePanels$i2$btnSidePanelProperties", "Edit Properties" } });
            page = Submit(page, "spdbtnSubmit", new Dictionary<string, string> { { P + "spdScheduleValue$txtBoxValue", "40" } });
            // The side panel shows the new default before it is saved.
            Assert.Equal("40", page.Text("ContentPlaceHolder1_schedulerSidePanels_i2_txtSidePanelPropertiesDefaultValue"));

            Assert.Empty(Error(Submit(page, "btnSaveSchedule")));
            Assert.Equal("40", Open("Damper").Text("ContentPlaceHolder1_schedulerSidePanels_i2_txtSidePanelPropertiesDefaultValue"));
        }

        [Fact]
        public void SavesADayAddedToAKmdAnnualSchedule()
        {
            // The 15th of the current month as the yyyyMMdd argument the year view's day links
            // carry.
            string day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 15).ToString("yyyyMMdd");
            // The target filter picks the Cal1 calendar, in case the same day argument appears in
            // another calendar's links.
            PortalResponse page = Click(Open("Chiller Year"), null, day, "KMDYearView$Cal1");
            Assert.Equal("Unsaved changes. Must click Save for changes to take effect.", page.Text("ContentPlaceHolder1_lblunsavedChanges"));

            Assert.Empty(Error(Submit(page, "btnSaveSchedule")));
            // After a fresh open, the day's cell is marked selected, so the save reached the
            // controller.
            Assert.Contains("class=\"rcSelected\"><a href=\"javascript:__doPostBack(&#39;" + P + "KMDYearView$Cal1&#39;,&#39;" + day + "&#39;)", Open("Chiller Year").Body);
        }
    }
}
