/*
 * Drives the audit log viewer and the audit report through Portal.Host the way a browser would,
 * posting forms and reading the HTML that comes back with regular expressions. Each test first
 * empties audit_log by SQL and inserts its own rows, either with InsertEntries or an insert of its
 * own. It then chains Open, Click, Post and Tick so that each postback is built from the previous
 * response. Entries and ReportRows turn the grid and the report into ordered lists of messages for
 * the assertions. A test that changes shared state, such as the export time held by the service or
 * the report_export flags, restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.Tests;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>The audit log viewer (search, pages, details, purge, export) and the audit report, on entries the tests insert.</summary>
    public class AuditLogTests
    {
        private const string Page = "AuditLogViewer.aspx";
        /// <summary>
        /// ASP.NET prefixes the names of controls inside the master page's content placeholder with
        /// this, so every posted field name and event target here is built on it.
        /// </summary>
        private const string Control = "ctl00$ContentPlaceHolder1$";

        // Entries (parents) and their details, after the audit log was emptied:
        // id 1 2024-03-01 Admin WebPortal, 2 2024-03-02 operator1 DataPoint with two details on AHU-1,
        // 3 2024-03-03 Admin Web_Administration, 4 2024-03-04 Admin DataPoint on Boiler-2.
        private static void InsertEntries()
        {
            // RESTART IDENTITY gives the four parents ids 1 to 4 in insert order, so the details'
            // parent_id 2 points at 'Wrote setpoints'. The details go in a second INSERT, after
            // their parent exists.
            Portal.Sql("TRUNCATE audit_log RESTART IDENTITY;"
                + "INSERT INTO audit_log (log_time, module, user_name, service_id, device_name, object_name, message) VALUES"
                + " ('2024-03-01 09:00', 1, 'Admin', NULL, NULL, NULL, 'Logged in'),"
                + " ('2024-03-02 09:00', 3, 'operator1', 2, NULL, NULL, 'Wrote setpoints'),"
                + " ('2024-03-03 09:00', 2, 'Admin', NULL, NULL, NULL, 'Edited user operator1'),"
                + " ('2024-03-04 09:00', 3, 'Admin', 2, 'Boiler-2', 'Pump', 'Overrode boiler pump');"
                + "INSERT INTO audit_log (parent_id, log_time, module, user_name, device_name, object_name, message) VALUES"
                + " (2, '2024-03-02 09:00', 3, 'operator1', 'AHU-1', 'Setpoint', 'Present value 72 written'),"
                + " (2, '2024-03-02 09:00', 3, 'operator1', 'AHU-1', 'Fan', 'Present value On written')");
        }

        private static PortalResponse Open()
        {
            // Each test starts here. The response supplies the form fields and cookie that the
            // following posts carry.
            return Portal.Host.Get(Page, session: Portal.AdminSession());
        }

        private static PortalResponse Post(PortalResponse page, string target, Dictionary<string, string> fields = null, string argument = null)
        {
            // The caller's dictionary, when one is given, is changed in place. The target is
            // passed on as the postback's event target.
            Dictionary<string, string> values = fields ?? new Dictionary<string, string>();
            if (argument != null)
            {
                values["__EVENTARGUMENT"] = argument;
            }
            return Portal.Host.Post(Page, page, values, target);
        }

        private static PortalResponse Click(PortalResponse page, string button, Dictionary<string, string> fields = null)
        {
            Dictionary<string, string> values = fields ?? new Dictionary<string, string>();
            // A submit button sends its own name and value instead of an event target, so Click
            // posts with no target.
            values[Control + button] = button;
            return Portal.Host.Post(Page, page, values);
        }

        // The messages of the grid's entries, top to bottom.
        private static List<string> Entries(PortalResponse page)
        {
            // Captures the fourth cell of each row whose id is RadGrid1_ctl00_r followed by
            // digits. The lazy .*? keeps each of the first three cells to a single td.
            return Regex.Matches(page.Body, "RadGrid1_ctl00_r\\d+\">\\s*<td>.*?</td><td>.*?</td><td>.*?</td><td>(.*?)</td>")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        private static PortalResponse Tick(PortalResponse page, string timer, string done)
        {
            // Posts the timer's event up to 50 times, 200 ms apart, until the text appears. It
            // returns the last page either way, so when the text never comes the caller's next
            // assertion is what fails.
            for (int i = 0; i < 50 && !page.Body.Contains(done); i++)
            {
                Thread.Sleep(200);
                page = Post(page, Control + timer);
            }
            return page;
        }

        [Theory]
        [InlineData("cbxUserNameSearch", "comboUserSearch=operator1", "Wrote setpoints")]
        [InlineData("cbxServiceTypeSearch", "comboServiceTypeSearch=Web Administration", "Edited user operator1")]
        [InlineData("cbxLogTimeSearch", "ALSStartDateCalendar=3/2/2024 12:00 AM;ALSEndDateCalendar=3/3/2024 11:00 PM", "Edited user operator1,Wrote setpoints")]
        [InlineData("cbxDeviceObjSearch", "tbDeviceSearch=ahu;tbObjectSearch=fan", "Wrote setpoints")]
        [InlineData("cbxPhraseSearch", "tFreePhrase=BOILER", "Overrode boiler pump")]
        public void SearchShowsOnlyTheMatchingEntries(string criterion, string fields, string expected)
        {
            InsertEntries();
            PortalResponse page = Click(Open(), "btnMenuSearch");
            // Ticking a criterion's checkbox is a postback of its own (target and value "on"), and
            // it comes before the criterion's inputs are filled.
            page = Post(page, Control + criterion, new Dictionary<string, string> { { Control + criterion, "on" } });

            // Turns "a=b;c=d" into two fields named Control + a and Control + b. For example,
            // "tbDeviceSearch=ahu;tbObjectSearch=fan" expects entry 2 to be found through its
            // detail rows, and the lower-case "ahu" and upper-case "BOILER" cases expect matching
            // that ignores case.
            page = Click(page, "btnSearch", fields.Split(';').ToDictionary(f => Control + f.Split('=')[0], f => f.Split('=')[1]));

            // The log time case spans 3/2 00:00 to 3/3 23:00, so it takes entries 2 and 3, newest
            // first.
            Assert.Equal(expected.Split(','), Entries(page));
        }

        [Fact]
        public void EntriesArePagedMostRecentFirstOrOldestFirst()
        {
            // Adds 45 entries an hour apart, with messages Entry 1 to Entry 45, so time order and
            // number order agree.
            Portal.Sql("TRUNCATE audit_log RESTART IDENTITY; INSERT INTO audit_log (log_time, module, user_name, message)"
                + " SELECT timestamp '2024-01-01' + n * interval '1 hour', 1, 'Admin', 'Entry ' || n FROM generate_series(1, 45) n");
            // For example, newestFirst(26, 45) yields Entry 45 down to Entry 26.
            Func<int, int, IEnumerable<string>> newestFirst = (from, to) => Enumerable.Range(from, to - from + 1).Reverse().Select(n => "Entry " + n);

            PortalResponse page = Open();
            // At 20 rows a page, 45 entries make pages of 20, 20 and 5.
            Assert.Equal(newestFirst(26, 45), Entries(page));
            Assert.Contains("Page 1 of 3", page.Body);

            // another user's search meanwhile does not change the pages this one goes through
            PortalResponse other = Post(Click(Open(), "btnMenuSearch"), Control + "cbxPhraseSearch", new Dictionary<string, string> { { Control + "cbxPhraseSearch", "on" } });
            // The phrase "Entry 1" matches Entry 1 and Entry 10 to Entry 19, which is 11 entries.
            Assert.Equal(11, Entries(Click(other, "btnSearch", new Dictionary<string, string> { { Control + "tFreePhrase", "Entry 1" } })).Count);

            // Two Next clicks from page 1 reach page 3, which holds Entry 5 down to Entry 1.
            page = Post(Post(page, Control + "RadGrid1$ctl00$p$btnNext1"), Control + "RadGrid1$ctl00$p$btnNext1");
            Assert.Equal(newestFirst(1, 5), Entries(page));
            Assert.Contains("Page 3 of 3", page.Body);

            page = Post(page, Control + "RadGrid1$ctl00$p$btnBack1");
            Assert.Equal(newestFirst(6, 25), Entries(page));

            // An unchecked checkbox is not posted, so removing cbxRecentFirst from the fields
            // unticks it. The expected result is the first page in oldest-first order, Entry 1 to
            // Entry 20.
            Dictionary<string, string> fields = page.Fields();
            fields.Remove(Control + "cbxRecentFirst");
            page = Portal.Host.Post(Page, new PortalResponse { Body = string.Empty, Cookie = page.Cookie }, fields, Control + "cbxRecentFirst");
            Assert.Equal(Enumerable.Range(1, 20).Select(n => "Entry " + n), Entries(page));
        }

        [Fact]
        public void ExpandingAnEntryShowsItsDetails()
        {
            InsertEntries();
            PortalResponse page = Open();
            Assert.DoesNotContain("Present value 72 written", page.Body);

            // Rows are newest first, so r0 is entry 4, r1 is entry 3 and r2 is entry 2, the only
            // entry with details.
            page = Post(page, Control + "RadGrid1$ctl00$r2$x");

            Assert.Contains("<td>Present value 72 written</td><td>AHU-1</td><td>Setpoint</td>", page.Body);
            Assert.Contains("<td>Present value On written</td><td>AHU-1</td><td>Fan</td>", page.Body);
        }

        [Fact]
        public void PurgeDeletesTheEntriesOlderThanTheDateAndKeepsTheNewer()
        {
            InsertEntries();
            PortalResponse page = Click(Open(), "btnMenuPurge");

            // With a cut-off of 3/3 00:00, entries 1 and 2 are older, giving the count of 2 below.
            // Entries 4 and 3 remain.
            page = Click(page, "btnPurge", new Dictionary<string, string> { { Control + "ALPurgeDateCalendar", "3/3/2024 12:00 AM" } });
            // The purge runs in the background, so the first response only says it has started.
            // Tick then polls purgeTimer.
            Assert.Equal("Purge started..", page.Text("ContentPlaceHolder1_purgeTestText"));
            page = Tick(page, "purgeTimer", "Purge completed.");

            Assert.StartsWith("Purge completed: 2 audit log entries older than", page.Text("ContentPlaceHolder1_lastPurgeStatus"));
            Assert.Equal(new[] { "Overrode boiler pump", "Edited user operator1" }, Entries(Open()));
        }

        [Fact]
        public void ExportZipsTheCsvOfTheEntriesSearched()
        {
            InsertEntries();
            PortalResponse page = Click(Open(), "btnMenuSearch");
            page = Post(page, Control + "cbxUserNameSearch", new Dictionary<string, string> { { Control + "cbxUserNameSearch", "on" } });
            page = Click(page, "btnSearch", new Dictionary<string, string> { { Control + "comboUserSearch", "operator1" } });
            // The export panel repeats the search criteria that were in effect.
            page = Click(page, "btnMenuExport");
            Assert.Contains("Username : operator1", page.Body);

            page = Click(page, "btnExport");
            // doExport starts the export. Tick then waits until the page renders the script that
            // posts doDownload.
            page = Post(page, Control + "btnPostbackDownload", argument: "doExport");
            page = Tick(page, "exportTimer", "doExportPostBack('doDownload')");
            // A separate session that asks for doDownload gets nothing naming a .csv, so the file
            // is only served to the session that exported it.
            Assert.DoesNotContain(".csv", System.Text.Encoding.ASCII.GetString(Post(Open(), Control + "btnPostbackDownload", argument: "doDownload").Data));
            PortalResponse download = Post(page, Control + "btnPostbackDownload", argument: "doDownload");

            using (ZipArchive zip = new ZipArchive(new MemoryStream(download.Data)))
            {
                ZipArchiveEntry csv = Assert.Single(zip.Entries);
                // The 03022024 in the name matches the date of the single entry exported.
                Assert.StartsWith("Web Test Site_03022024", csv.Name);
                // Splitting on both line endings and dropping empty entries makes the comparison
                // independent of the line ending.
                string[] lines = new StreamReader(csv.Open()).ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                // "sep=^" tells spreadsheet programs which delimiter to use. Detail rows leave the
                // ID, time, user, component and service cells empty and fill only the message,
                // device and object. The timestamp is compared in DateTime's current-culture text.
                Assert.Equal(new[] {
                    "sep=^",
                    "ID^ Timestamp^ Message^ User Name^ Component^ Service Name (ID)^ Device^ Object",
                    "2^" + new DateTime(2024, 3, 2, 9, 0, 0) + "^\"Wrote setpoints\"^operator1^DataPoint^BACnet protocol data service (2)^^",
                    "^^\"Present value 72 written\"^^^^AHU-1^Setpoint",
                    "^^\"Present value On written\"^^^^AHU-1^Fan" }, lines);
            }
        }

        [Fact]
        public void ActionThePortalRecordsIsShownFirst()
        {
            InsertEntries();
            string error = string.Empty;
            // Records an action through the data layer, with no page involved. Because it is
            // logged at DateTime.Now, it is newer than every inserted entry and should head the
            // grid.
            Assert.True(((IAuditDal)new SqlServerData2005(TestDatabase.Server, Portal.DbName)).CreateAuditLogAction(DateTime.Now, TordavexModule.Web_Administration, "Admin", "Deleted user guest", ref error));

            PortalResponse page = Open();

            Assert.Equal("Deleted user guest", Entries(page)[0]);
            // Module Web_Administration is displayed as "Web Administration".
            Assert.Contains("<td>Deleted user guest</td><td>Admin</td><td>Web Administration</td>", page.Body);
        }

        [Fact]
        public void PurgeIsRefusedWhileAnotherClientExports()
        {
            InsertEntries();
            string address;
            int port, serviceId;
            new SqlServerData2005(TestDatabase.Server, Portal.DbName).GetSmeServiceInfo(out address, out port, out serviceId);
            SynchronousServiceClient systemMonitor = new SynchronousServiceClient(serviceId, address, port, "other");
            // As a client named "other", asks the service to record an export time, which the
            // purge is expected to treat as an export in progress.
            Assert.IsType<TORDAVEXResponseSuccess>(systemMonitor.ExecuteSynchronousRequest(new TordavexRequestUpdateAuditLogExportTime(serviceId), 10000));
            try
            {
                PortalResponse page = Click(Click(Open(), "btnMenuPurge"), "btnPurge", new Dictionary<string, string> { { Control + "ALPurgeDateCalendar", "1/1/2025 12:00 AM" } });

                Assert.Equal("Purge failed because there is an export in progress. Please wait for it to finish.", page.Text("ContentPlaceHolder1_purgeTestText"));
                // The cut-off of 1/1/2025 is later than all four entries, yet all four remain.
                Assert.Equal(4, Entries(Open()).Count);
            }
            finally
            {
                // Resets the export time even when an assertion fails, so later purge tests are
                // not refused.
                systemMonitor.ExecuteSynchronousRequest(new TordavexRequestResetAuditLogExportTime(serviceId), 10000);
            }
        }

        [Fact]
        public void ExportIsDisabledUnlessTheSiteAllowsTheAuditLogCsv()
        {
            // Flags 7 lacks the bit of value 8 that 15, restored in the finally block, has.
            Portal.Sql("UPDATE report_export SET flags = 7 WHERE report = 'Audit Log'");
            try
            {
                // Finds the export button's input tag by its id so that only its attributes are
                // checked.
                string button = Regex.Match(Open().Body, "<input[^>]*id=\"ctl00_ContentPlaceHolder1_btnMenuExport\"[^>]*>").Value;

                Assert.Contains("disabled=\"disabled\"", button);
                Assert.Contains("title=\"Export to CSV is disabled\"", button);
            }
            finally
            {
                Portal.Sql("UPDATE report_export SET flags = 15 WHERE report = 'Audit Log'");
            }
        }

        // The audit report (RptAuditReport.aspx): the messages of its rows.
        private static List<string> ReportRows(PortalResponse page)
        {
            // Takes the seventh cell of each row of seven plain-text cells.
            return Regex.Matches(page.Body, "<tr><td>(?:[^<]*</td><td>){6}([^<]*)</td></tr>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void AuditReportShowsAllEntriesOrThoseOfTheRangeAsked()
        {
            InsertEntries();
            PortalResponse all = Portal.Host.Get("RptAuditReport.aspx", session: Portal.AdminSession());
            // With no query string, the report lists every entry, newest first.
            Assert.Equal(new[] { "Overrode boiler pump", "Edited user operator1", "Wrote setpoints", "Logged in" }, ReportRows(all));

            // Search=1 shows the date fields. tSearch1 is the start and tEndDate the end, so
            // entries 3 and 2 fall inside.
            PortalResponse search = Portal.Host.Get("RptAuditReport.aspx", "Search=1", Portal.AdminSession());
            PortalResponse range = Portal.Host.Post("RptAuditReport.aspx", search, new Dictionary<string, string> {
                { Control + "tSearch1", "3/2/2024 12:00:00 AM" }, { Control + "tEndDate", "3/3/2024 11:00:00 PM" }, { Control + "btnRefresh", "Search" } });
            Assert.Equal(new[] { "Edited user operator1", "Wrote setpoints" }, ReportRows(range));
        }
    }
}
