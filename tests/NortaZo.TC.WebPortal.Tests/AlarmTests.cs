/*
 * Drives the alarm viewer, the bell handler and the alarm report through Portal.Host. The
 * constructor resets and seeds the alarm tables, and Dispose clears them, so every test starts
 * from the same five alarms. Pages are fetched with Get, and clicks are posted against the
 * previous response with the fields or event target a browser would send. Small helpers then pull
 * ids, colours and images out of the returned HTML with regular expressions. The session is an
 * administrator session whose rank a test can override.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>
    /// The alarm viewer, the alarm bell's handler and the alarm report, over the alarms each test starts with: two of
    /// one BACnet object (101 off-normal, 102 back to normal, later), a fan whose acknowledgement failed (103, older but
    /// put in after), one of a notification class hidden from the administrators' group (104), and a KMD alarm (105).
    /// </summary>
    public class AlarmTests : IDisposable
    {
        /// <summary>
        /// Clearing both tables before the seed and again in Dispose leaves no alarms or hidden
        /// classes behind, whatever order the tests run in.
        /// </summary>
        private const string CLEAR = "DELETE FROM alarm; DELETE FROM group_hidden_notification_class;";
        private const string VIEWER = "AlarmViewer.aspx";

        public AlarmTests()
        {
            // The last two columns are ack_required and ack_error. 103 is the only row with
            // ack_error true, and 105 the only one with ack_required false. The hidden-class row
            // pairs group 1 with class 9, which only 104 uses. Event parameters exist only for
            // 102.
            Portal.Sql(CLEAR
                + "INSERT INTO alarm (id, service_id, device_instance, device_name, object_mnemonic, object_name, time_stamp, message, to_state, from_state, "
                + "event_type, notification_class, priority, ack_required, ack_error) VALUES "
                + "(101, 2, 1001, 'AHU-1', 'AI1', 'Supply Air Temp', '2024-03-05 08:00', 'Supply air too hot', 3, 0, 5, 5, 100, true, false), "
                + "(102, 2, 1001, 'AHU-1', 'AI1', 'Supply Air Temp', '2024-03-05 09:00', 'Supply air back to normal', 0, 3, 5, 5, 200, true, false), "
                + "(103, 2, 1002, 'VAV-101', 'BO1', 'Supply Fan', '2024-03-05 07:00', 'Fan <failed>', 1, 0, 1, 5, 100, true, true), "
                + "(104, 2, 1002, 'VAV-101', 'AI2', 'Zone Temp', '2024-03-05 10:00', 'Zone too warm', 3, 0, 5, 9, 100, true, false), "
                + "(105, 3, 2, 'Chiller Plant', 'INPUT1', 'Chilled Water Temp', '2024-03-04 12:00', 'Chilled water warm', 1, 0, 0, 5, 0, false, false);"
                + "INSERT INTO alarm_event_parameter VALUES (102, 'High limit', '75.0'), (102, 'Deadband', '2.0');"
                + "INSERT INTO group_hidden_notification_class VALUES (1, 9)");
        }

        public void Dispose()
        {
            Portal.Sql(CLEAR);
        }

        /// <summary>
        /// Rank defaults to 3; AcknowledgeNeedsAContributorRank passes 0 to get a refusal.
        /// </summary>
        private static Dictionary<string, object> Session(int rank = 3)
        {
            Dictionary<string, object> session = Portal.AdminSession();
            session["rk"] = rank;
            return session;
        }

        private static PortalResponse Viewer(Dictionary<string, object> session = null)
        {
            return Portal.Host.Get(VIEWER, session: session ?? Session());
        }

        // The ids of the listed alarms, in the order shown.
        private static List<int> Listed(PortalResponse page)
        {
            // Matching from the grid's id to the first closing table tag keeps other tables out.
            // Only rows whose first cell is a numeric td are taken, so header rows drop out.
            string grid = Regex.Match(page.Body, "id=\"ctl00_ContentPlaceHolder1_GridView1\".*?</table>", RegexOptions.Singleline).Value;
            return Regex.Matches(grid, "<tr[^>]*>\\s*<td>(\\d+)</td>").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        private static string Row(PortalResponse page, int alarmId)
        {
            // The lazy match stops at the row's own closing tr. An alarm that is not on the page
            // gives an empty string, so the helpers built on this return empty as well.
            return Regex.Match(page.Body, "<tr[^>]*>\\s*<td>" + alarmId + "</td>.*?</tr>", RegexOptions.Singleline).Value;
        }

        private static string Colour(PortalResponse page, int alarmId)
        {
            return Regex.Match(Row(page, alarmId), "background-color:(#\\w+)").Groups[1].Value;
        }

        private static string AckImage(PortalResponse page, int alarmId)
        {
            return Regex.Match(Row(page, alarmId), "src=\"Images/WebGraphics/([^\"]+)\"").Groups[1].Value;
        }

        // A click on the alarm's acknowledge image.
        private static PortalResponse ClickAck(PortalResponse page, int alarmId, Dictionary<string, object> session = null)
        {
            // An image button posts its name with .x and .y click coordinates, and any values mark
            // it clicked. The name ends in $ibAck.
            string name = Regex.Match(Row(page, alarmId), "name=\"([^\"]*\\$ibAck)\"").Groups[1].Value;
            return Portal.Host.Post(VIEWER, page, new Dictionary<string, string> { { name + ".x", "5" }, { name + ".y", "5" } }, session: session ?? Session());
        }

        // A click on a link button (the target found by its id's end in the part of the page given).
        private static PortalResponse ClickLink(PortalResponse page, string part, string id)
        {
            // The postback target sits HTML-encoded in the link, between &#39; quotes, so the
            // pattern matches the encoded form.
            string target = Regex.Match(part, "__doPostBack\\(&#39;([^&]*\\$" + id + ")&#39;").Groups[1].Value;
            return Portal.Host.Post(VIEWER, page, new Dictionary<string, string>(), target, Session());
        }

        private static PortalResponse Report(Dictionary<string, object> session)
        {
            return Portal.Host.Get("RptAlarm.aspx", session: session);
        }

        private static List<int> Reported(PortalResponse report)
        {
            string table = Regex.Match(report.Body, "<table class=\"reportData\">.*?</table>", RegexOptions.Singleline).Value;
            // Report rows start with a plain tr followed directly by the id cell.
            return Regex.Matches(table, "<tr><td>(\\d+)</td>").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        [Fact]
        public void ViewerListsTheUsersAlarmsNewestFirstWithTheirStateColours()
        {
            PortalResponse page = Viewer();

            // 104's class is hidden from the user's group; each row is coloured by its own alarm, not by the one the
            // database gave at that place.
            Assert.Equal(new List<int> { 102, 101, 103, 105 }, Listed(page));
            // 102 went to state 0 and gets its own colour. 101 and 103 are still awaiting
            // acknowledgement and share one colour. 105, which needs no acknowledgement, shows the
            // colour 101 takes once acknowledged.
            Assert.Equal("#E6FFE6", Colour(page, 102));
            Assert.Equal("#FFE6E6", Colour(page, 101));
            Assert.Equal("#FFE6E6", Colour(page, 103));
            Assert.Equal("#FFF2F2", Colour(page, 105));
            // The image follows the acknowledgement state: ack_k awaiting, ack_err where ack_error
            // is set, and ack_d where none is needed.
            Assert.Equal("ack_k.gif", AckImage(page, 101));
            Assert.Equal("ack_err.gif", AckImage(page, 103));
            Assert.Equal("ack_d.gif", AckImage(page, 105));
            // The message is HTML-encoded. The device cell reads as name (DEVinstance) and the
            // object cell as name (mnemonic).
            Assert.Contains("<td>VAV-101 (DEV1002)</td><td>Supply Fan (BO1)</td><td>Fan &lt;failed&gt;</td>", Row(page, 103));
        }

        [Fact]
        public void ViewerAddressedWithDevicesListsOnlyTheirAlarms()
        {
            // The page keeps the address and reloads itself with ?ar=true (the licence check's redirect wins here).
            PortalResponse addressed = Portal.Host.Get(VIEWER, "s=2-0-1002,3-0-2", Session());
            // The s list names 1002 under service 2 and 2 under service 3, matching 103 and 105.
            // 104 is also on 1002, but its class stays hidden. Only the cookie is carried, so the
            // filter reaches this request through the server-side session.
            Assert.Equal(new List<int> { 103, 105 }, Listed(Portal.Host.Get(VIEWER, "ar=true", cookie: addressed.Cookie)));

            // A kept address that names no device lists every alarm of the user.
            Dictionary<string, object> noQuery = Session();
            // The third argument is the session, so no s parameter is sent and only the kept
            // address is consulted.
            noQuery["AlarmsUrl"] = new Uri("http://localhost/AlarmViewer.aspx");
            Assert.Equal(new List<int> { 102, 101, 103, 105 }, Listed(Portal.Host.Get(VIEWER, "ar=true", noQuery)));
        }

        [Fact]
        public void DetailsAndHistoryOfOneAlarm()
        {
            PortalResponse page = Viewer();
            PortalResponse details = ClickLink(page, Row(page, 102), "lbAlarmDetail");

            Assert.Equal(new DateTime(2024, 3, 5, 9, 0, 0), DateTime.Parse(details.Text("ContentPlaceHolder1_lTimeStamp"), CultureInfo.InvariantCulture));
            Assert.Equal("1001", details.Text("ContentPlaceHolder1_lDeviceID"));
            Assert.Equal("AI1", details.Text("ContentPlaceHolder1_lObjectID"));
            // State and type numbers are shown as text. to_state 0 appears as EVENT STATE NORMAL,
            // from_state 3 as EVENT STATE HIGH LIMIT, and event_type 5 as EVENT_OUT_OF_RANGE.
            Assert.Equal("EVENT STATE NORMAL", details.Text("ContentPlaceHolder1_lToState"));
            Assert.Equal("EVENT STATE HIGH LIMIT", details.Text("ContentPlaceHolder1_lFromState"));
            Assert.Equal("EVENT_OUT_OF_RANGE", details.Text("ContentPlaceHolder1_lEventType"));
            Assert.Equal("200", details.Text("ContentPlaceHolder1_lPriority"));
            Assert.Contains("<td>High limit</td><td>75.0</td>", details.Body);

            // The history of 102 lists both alarms of AI1 on device 1001, newest first.
            PortalResponse history = ClickLink(details, details.Body, "lbAlarmHistoryList");
            string grid = Regex.Match(history.Body, "id=\"ctl00_ContentPlaceHolder1_GridView2\".*?</table>", RegexOptions.Singleline).Value;
            Assert.Equal(new[] { "102", "101" }, Regex.Matches(grid, "<tr[^>]*>\\s*<td>(\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value));

            // 105 belongs to service 3. Its details show a panel name built from device instance
            // 2, a plain Alarm state and a hidden priority block.
            PortalResponse kmd = ClickLink(page, Row(page, 105), "lbAlarmDetail");
            Assert.Equal("PANEL2", kmd.Text("ContentPlaceHolder1_lDeviceID"));
            Assert.Equal("Alarm", kmd.Text("ContentPlaceHolder1_lToState"));
            Assert.Contains("id=\"ctl00_ContentPlaceHolder1_dPriority\" style=\"display:none;\"", kmd.Body);
        }

        [Fact]
        public void AcknowledgeMarksTheAlarmAcknowledgedInTheList()
        {
            PortalResponse page = Viewer();
            // Meanwhile another session's viewer lists the alarms of other devices.
            Portal.Host.Get(VIEWER, "ar=true", cookie: Portal.Host.Get(VIEWER, "s=2-0-1002,3-0-2", Session()).Cookie);
            // The click is posted against the page fetched before the other session's request. The
            // returned list must still show 101 and 102 for this session.
            PortalResponse acked = ClickAck(page, 101);

            // Once acknowledged, 101 takes the image and colour 105 had from the start, while 102
            // is unchanged.
            Assert.Equal("ack_d.gif", AckImage(acked, 101));
            Assert.Equal("#FFF2F2", Colour(acked, 101));
            Assert.Equal("ack_k.gif", AckImage(acked, 102));
        }

        [Fact]
        public void AcknowledgeNeedsAContributorRank()
        {
            // Both the page and the click use rank 0. The refusal is a redirect whose Location
            // carries the escaped message.
            PortalResponse refused = ClickAck(Viewer(Session(0)), 101, Session(0));

            Assert.Equal(302, refused.Status);
            Assert.Contains("Permission denied.  A login with a higher group role is required", Uri.UnescapeDataString(refused.Location));
            // A fresh page at the default rank shows that 101 still awaits acknowledgement.
            Assert.Equal("ack_k.gif", AckImage(Viewer(), 101));
        }

        [Fact]
        public void DismissMarksAFailedAcknowledgementHandledByTheUser()
        {
            // 103 has ack_error set, so the same click dismisses it instead. It gets ack_pr, a
            // user-only title, and the acknowledged colour.
            PortalResponse dismissed = ClickAck(Viewer(), 103);

            Assert.Equal("ack_pr.gif", AckImage(dismissed, 103));
            Assert.Contains("title=\"Acknowledged by the user only\"", Row(dismissed, 103));
            Assert.Equal("#FFF2F2", Colour(dismissed, 103));
        }

        [Fact]
        public void ArchiveWritesTheAlarmWithTheOlderOnesOfItsObjectToAFileAndTheListDropsThem()
        {
            try
            {
                PortalResponse page = Viewer();
                // Checked ids travel in the hidden field, and the button's name and text mark
                // which button was clicked.
                PortalResponse archived = Portal.Host.Post(VIEWER, page, new Dictionary<string, string>
                    { { "ctl00$ContentPlaceHolder1$hdnSelectedAlarmViewerIds", "102" }, { "ctl00$ContentPlaceHolder1$btnArchiveQuick", "Archive checked" } }, session: Session());

                // Archiving 102 also removes 101, the older alarm of the same object. 103, a
                // different object, stays listed and out of the file.
                Assert.Equal(new List<int> { 103, 105 }, Listed(archived));
                // Single asserts exactly one file was written. The finally block deletes the
                // folder so the next run starts empty.
                string file = File.ReadAllText(Directory.GetFiles(Portal.AlarmArchiveFolder).Single());
                Assert.Contains("<Message>Supply air too hot</Message>", file);
                Assert.Contains("<Message>Supply air back to normal</Message>", file);
                Assert.DoesNotContain("Fan", file);
            }
            finally
            {
                Directory.Delete(Portal.AlarmArchiveFolder, true);
            }
        }

        // What the master's bell script does every few seconds: the user's active alarm count from the web service,
        // told to the bell's handler; the application values the handler keeps.
        private static string Bell()
        {
            // The web service answers in XML, and stripping every tag leaves the bare count.
            string answer = Portal.Host.Post("TCWebService.asmx/AnyAlarmsByUser", new PortalResponse { Body = string.Empty }, new Dictionary<string, string> { { "userId", "1" } }).Body;
            int count = int.Parse(Regex.Replace(answer, "<[^>]*>", string.Empty));
            PortalResponse told = Portal.Host.Post("AlarmMonitorDataHandler.aspx", new PortalResponse { Body = string.Empty },
                new Dictionary<string, string> { { "alarming", count > 0 ? "true" : "false" }, { "alarmCount", count.ToString() } });
            // The body is used as the failure message so an unexpected handler answer is visible.
            Assert.True("result=success" == told.Body, told.Body);
            return Portal.Host.ApplicationValue("Alarming") + " " + Portal.Host.ApplicationValue("CurrentAlarms");
        }

        [Fact]
        public void AlarmBellRingsWhileTheUserHasAlarmsToAcknowledge()
        {
            // With 102 removed, 101 and 103 are left to acknowledge. 104 is hidden and 105 needs
            // none, which gives the count 2.
            Portal.Sql("DELETE FROM alarm WHERE id = 102");
            Assert.Equal("true 2", Bell());

            // The second click is posted against the page the first click returned. Acknowledging
            // 101 and dismissing 103 leaves nothing to ring for.
            ClickAck(ClickAck(Viewer(), 101), 103);
            Assert.Equal("false 0", Bell());
        }

        [Fact]
        public void AlarmReportForADateRangeListsTheUsersAlarmsInIt()
        {
            PortalResponse page = Report(Session());
            // 103 and 105 fall before the start of the range. 104 falls inside it but its class is
            // hidden, so only 101 and 102 qualify.
            PortalResponse view = Portal.Host.Post("RptAlarm.aspx", page, new Dictionary<string, string>
            {
                { "ctl00$ContentPlaceHolder1$ALRStartDateCalendar", "3/5/2024 7:30 AM" }, { "ctl00$ContentPlaceHolder1$ALREndDateCalendar", "3/5/2024 10:30 AM" },
                { "ctl00$ContentPlaceHolder1$bView", "View Report" }
            }, session: Session());
            // View answers with a redirect. The report is then fetched with the cookie alone, so
            // the chosen range travels in the session tied to it.
            Assert.Equal(302, view.Status);

            PortalResponse report = Portal.Host.Get("RptAlarm.aspx", cookie: view.Cookie);
            // Unlike the viewer, the report lists oldest first.
            Assert.Equal(new List<int> { 101, 102 }, Reported(report));
            Assert.Contains("<th>FromDate</th><td>3/5/2024 7:30 AM</td>", report.Body);
        }

        [Fact]
        public void AlarmReportTellsWhenTheNotificationServiceIsUnreachable()
        {
            // Pointing service 4 at port 1 makes the connection fail. The finally block sets it to
            // service 1's port afterwards.
            Portal.Sql("UPDATE service SET port = 1 WHERE id = 4");
            try
            {
                PortalResponse report = Report(Session());

                Assert.Equal("Could not connect to the Notification Service. Make sure the Notification Service is running.",
                             Regex.Match(report.Body, "<textarea[^>]*TextBoxErrorMessage[^>]*>\\s*(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value);
                // When the error is shown, no report data table is rendered.
                Assert.DoesNotContain("reportData", report.Body);
            }
            finally
            {
                Portal.Sql("UPDATE service SET port = (SELECT port FROM service WHERE id = 1) WHERE id = 4");
            }
        }
    }
}
