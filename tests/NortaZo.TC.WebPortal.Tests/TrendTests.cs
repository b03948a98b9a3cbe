/*
 * Runs the trend viewer, trend report and trend group configuration pages through the test host as
 * an administrator, checking results both in the rendered HTML and through a data-access object
 * that reads the database directly. xUnit creates a new instance for each test, so the constructor
 * seeds a category, a group and one trend in it before every test, and Dispose deletes them and
 * resets the trend export flags afterwards. Post prefixes the field names and sets the event
 * target, Click submits a button by posting its name, and Select finds a tree node's postback
 * argument before posting it. Points and ReportRows parse chart rows and report rows back out of
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NortaZo.TC.DAL;
using NortaZo.TC.Tests;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>
    /// Trends: the trend viewer (chart, data table, CSV, upload from the device), the trend report and the trend group
    /// configuration. Each test starts with trend 100 "Zone Temp" (analog) in group 100 "Zones" of category 100 "Building A".
    /// </summary>
    public class TrendTests : IDisposable
    {
        /// <summary>
        /// Naming-container prefix the helpers put in front of field names and event targets;
        /// rendered ids use underscores instead.
        /// </summary>
        private const string PREFIX = "ctl00$ContentPlaceHolder1$";
        /// <summary>
        /// Date formats with en-US so its output is in the same month/day and AM/PM form the page
        /// renders and compares against.
        /// </summary>
        private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");
        /// <summary>
        /// Taken once per test so every sample time and range bound is built from the same instant.
        /// </summary>
        private readonly DateTime now = DateTime.Now;

        public TrendTests()
        {
            // Group 100 holds trend 100 with use_custom_y false; the tests that add trends put
            // them in this same group.
            Portal.Sql("INSERT INTO ts_trend (trend_id, name, service_id, trend_type, value_type) VALUES (100, 'Zone Temp', 2, 1, 64);"
                + "INSERT INTO ts_group_category (id, category_name) VALUES (100, 'Building A');"
                + "INSERT INTO ts_group (group_id, name, title, high_value, low_value, cat_id) VALUES (100, 'Zones', 'deg F', 0, 0, 100);"
                + "INSERT INTO ts_group_trend (group_id, trend_id, color, use_custom_y) VALUES (100, 100, -65536, false);");
        }

        public void Dispose()
        {
            // Resets the export flags to 23, the value the CSV test changes to 7, so the next test
            // sees export enabled again.
            Portal.Sql("DELETE FROM ts_group_category; DELETE FROM ts_trend; DELETE FROM device; UPDATE report_export SET flags = 23 WHERE report = 'Trend'");
        }

        /// <summary>
        /// A new data-access object on every read, pointed at the portal's test database.
        /// </summary>
        private static SqlServerData2005 Dal
        {
            get { return new SqlServerData2005(TestDatabase.Server, Portal.DbName); }
        }

        /// <summary>Adds an analog trend to group 100; a trend of type 2 is logged in trend log logObject of device 1001.</summary>
        private static void Trend(int id, string name, int trendType = 1, int logObject = 0)
        {
            // The trend's id is used as its group color as well; trends of type 1 get log object 0
            // by default.
            Portal.Sql(string.Format("INSERT INTO ts_trend (trend_id, name, service_id, trend_type, value_type, device_trend_device_id, device_trend_object_id) "
                + "VALUES ({0}, '{1}', 2, {2}, 64, 1001, {3}); INSERT INTO ts_group_trend (group_id, trend_id, color, use_custom_y) VALUES (100, {0}, {0}, false)",
                id, name, trendType, logObject));
        }

        private static void Sample(int trendId, DateTime time, double value)
        {
            // InvariantCulture keeps the decimal point as "." and the timestamp in ISO-like order
            // whatever the thread culture is.
            Portal.Sql(string.Format(CultureInfo.InvariantCulture, "INSERT INTO ts_data_analog VALUES ({0}, '{1:yyyy-MM-dd HH:mm:ss}', {2})", trendId, time, value));
        }

        private static string Date(DateTime time)
        {
            return time.ToString("M/d/yyyy h:mm:ss tt", English);
        }

        private static PortalResponse Open(string page, string query = "")
        {
            return Portal.Host.Get(page, query, Portal.AdminSession());
        }

        /// <summary>Posts the page back with the field values given (names without the content's prefix), raising the event of the control.</summary>
        private static PortalResponse Post(string page, PortalResponse previous, string control, string argument = "", params string[] fieldsAndValues)
        {
            // Names and values alternate in fieldsAndValues; an odd count makes i + 1 run past the
            // end and throw.
            Dictionary<string, string> values = new Dictionary<string, string> { { "__EVENTARGUMENT", argument } };
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                values[PREFIX + fieldsAndValues[i]] = fieldsAndValues[i + 1];
            }
            // A null control leaves no event target, as for a plain submit button.
            return Portal.Host.Post(page, previous, values, control == null ? null : PREFIX + control, Portal.AdminSession());
        }

        private static PortalResponse Click(string page, PortalResponse previous, string button, params string[] fieldsAndValues)
        {
            // A button counts as clicked when its name is among the posted fields, so it is added
            // with any value and no event target.
            return Post(page, previous, null, "", fieldsAndValues.Concat(new[] { button, "x" }).ToArray());
        }

        /// <summary>Clicks the node of the tree view that shows the text.</summary>
        private static PortalResponse Select(string page, PortalResponse previous, string tree, string text)
        {
            // Tree node arguments start with "sel|" and go on with digits and underscores; the
            // node text must follow the link directly, so the match is on the exact label.
            Match node = Regex.Match(previous.Body, "__doPostBack\\(&#39;" + Regex.Escape(PREFIX + tree) + "&#39;,&#39;(sel\\|[0-9_]+)&#39;\\)\">" + Regex.Escape(text) + "<");
            Assert.True(node.Success, text + " is not in " + tree);
            return Post(page, previous, tree, node.Groups[1].Value);
        }

        /// <summary>The chart's points (series, value) as the chart stand-in lists them.</summary>
        private static List<string> Points(PortalResponse page)
        {
            // Reads three-cell rows and keeps the first and third cells, giving "series value"
            // strings such as "Zone Temp 70.5".
            return Regex.Matches(page.Body, "<tr><td>([^<]*)</td><td>[^<]*</td><td>([^<]*)</td></tr>").Cast<Match>()
                .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToList();
        }

        /// <summary>The rows of the trend report's data: time, Value1..Value8, row number, display time.</summary>
        private static List<string[]> ReportRows(PortalResponse page)
        {
            // The data table is found by its BACnet_Trends caption; without Singleline the pattern
            // cannot cross line breaks.
            string table = Regex.Match(page.Body, "<caption>BACnet_Trends</caption>(.*?)</table>").Groups[1].Value;
            // Only rows that open with a td cell are kept, so header rows made of th cells are
            // skipped; in each row index 1 is Value1.
            return Regex.Matches(table, "<tr>(<td>.*?)</tr>").Cast<Match>()
                .Select(row => Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>().Select(cell => cell.Groups[1].Value).ToArray()).ToList();
        }

        [Fact]
        public void ViewerListsTheTrendGroupsNotHiddenFromTheUsersGroups()
        {
            // Group 101 is granted to the administrators' group and must then be missing from the
            // viewer's tree, while group 100 with no grant is shown.
            Portal.Sql("INSERT INTO ts_group (group_id, name, title, high_value, low_value, cat_id) VALUES (101, 'Plant', 'deg F', 0, 0, 100);"
                + "INSERT INTO ts_group_trend (group_id, trend_id, color, use_custom_y) VALUES (101, 100, 0, false);"
                + "INSERT INTO ts_trend_user_group SELECT 101, id FROM web_group WHERE name = 'Administrators'");

            PortalResponse page = Open("TrendViewer.aspx");

            Assert.Contains(">Building A<", page.Body);
            Assert.Contains(">Zones<", page.Body);
            Assert.DoesNotContain(">Plant<", page.Body);
        }

        [Fact]
        public void ViewerPlotsATrendsSamplesOfTheQuickViewsTimeFrame()
        {
            // One sample is two hours old and one three days old, so the default view shows only
            // the first.
            Sample(100, now.AddHours(-2), 70.5);
            Sample(100, now.AddDays(-3), 68.25);

            PortalResponse day = Select("TrendViewer.aspx", Open("TrendViewer.aspx"), "TreeView1", "Zone Temp");
            Assert.Equal(new[] { "Zone Temp 70.5" }, Points(day));

            // QuickViewList1 set to 168 hours, a week, and posted as its own event target, brings
            // in the older sample as well, listed first.
            PortalResponse week = Post("TrendViewer.aspx", day, "QuickViewList1", "", "QuickViewList1", "168");
            Assert.Equal(new[] { "Zone Temp 68.25", "Zone Temp 70.5" }, Points(week));
        }

        [Fact]
        public void ViewerPlotsAGroupsTrendsOverACustomRange()
        {
            Trend(101, "Outside Air");
            Sample(100, now.AddDays(-3), 68.25);
            Sample(101, now.AddDays(-3).AddHours(1), 41.5);
            Sample(100, now.AddDays(-5), 66);

            PortalResponse group = Select("TrendViewer.aspx", Open("TrendViewer.aspx"), "TreeView1", "Zones");
            // Quick view "0" switches to a custom range, so the start and end dates posted with
            // bUpdate take effect.
            PortalResponse custom = Post("TrendViewer.aspx", group, "QuickViewList1", "", "QuickViewList1", "0");
            // The range runs from four to two days ago: it takes the samples at minus three days
            // and minus three days plus one hour, and leaves out the one at minus five days.
            PortalResponse range = Click("TrendViewer.aspx", custom, "bUpdate", "TVStartDateCalendar", Date(now.AddDays(-4)), "TVEndDateCalendar", Date(now.AddDays(-2)));

            Assert.Equal(new[] { "Zone Temp 68.25", "Outside Air 41.5" }, Points(range));

            // Each invalid range is posted from the valid one and answered with its own message.
            PortalResponse backwards = Click("TrendViewer.aspx", range, "bUpdate", "TVStartDateCalendar", Date(now.AddDays(-2)), "TVEndDateCalendar", Date(now.AddDays(-4)));
            Assert.Contains(">End date should be greater than start date.<", backwards.Body);
            PortalResponse unreadable = Click("TrendViewer.aspx", range, "bUpdate", "TVStartDateCalendar", "soon", "TVEndDateCalendar", Date(now.AddDays(-4)));
            Assert.Contains(">Invalid start date ('soon'). Please enter a correct date.<", unreadable.Body);
        }

        [Fact]
        public void ViewerOpenedByLinkDrawsTheLinkedTrendOnce()
        {
            Trend(101, "Outside Air");
            Sample(101, now.AddHours(-2), 41.5);

            // The query string names both the trend and its group; the trend must be plotted
            // exactly once.
            Assert.Equal(new[] { "Outside Air 41.5" }, Points(Open("TrendViewer.aspx", "TrendId=101&TrendGroupId=100")));
        }

        [Fact]
        public void ViewerShowsTheSamplesAsADataTable()
        {
            Sample(100, now.AddHours(-2), 70.5);

            PortalResponse chart = Select("TrendViewer.aspx", Open("TrendViewer.aspx"), "TreeView1", "Zone Temp");
            // The same button toggles between chart and table, so once the table is shown its
            // caption reads "View Trend Graph".
            PortalResponse data = Click("TrendViewer.aspx", chart, "btnViewReport");

            Assert.Contains("<th scope=\"col\">Zone Temp Value</th>", data.Body);
            Assert.Contains("<td>" + Date(now.AddHours(-2)) + "</td><td>70.5</td>", data.Body);
            Assert.Equal("View Trend Graph", Regex.Match(data.Body, "value=\"([^\"]*)\" id=\"ctl00_ContentPlaceHolder1_btnViewReport\"").Groups[1].Value);
        }

        [Fact]
        public void ViewerCarriesAChangeOfValueTrendsValueIntoTheLaterRowsOfTheDataTable()
        {
            // With change-of-value storage, trend 100's last value is repeated in rows where it
            // has no new sample.
            Portal.Sql("UPDATE ts_trend SET store_cov = true WHERE trend_id = 100");
            Trend(101, "Outside Air");
            Sample(100, now.AddHours(-3), 70.5);
            Sample(101, now.AddHours(-2), 41.5);

            PortalResponse group = Select("TrendViewer.aspx", Open("TrendViewer.aspx"), "TreeView1", "Zones");
            PortalResponse data = Click("TrendViewer.aspx", group, "btnViewReport");

            // The carried value is marked with a trailing "*" in the row of trend 101's sample,
            // one hour after trend 100's.
            Assert.Contains("<td>" + Date(now.AddHours(-2)) + "</td><td>70.5*</td><td>41.5</td>", data.Body);
        }

        [Fact]
        public void ViewerOpenedByLinkShowsNoDataOfATrendOutsideTheLinkedGroup()
        {
            // Trend 102 belongs only to group 101, which is kept from the administrator.
            Portal.Sql("INSERT INTO ts_group (group_id, name, title, high_value, low_value, cat_id) VALUES (101, 'Plant', 'deg F', 0, 0, 100);"
                + "INSERT INTO ts_trend (trend_id, name, service_id, trend_type, value_type) VALUES (102, 'Boiler Temp', 2, 1, 64);"
                + "INSERT INTO ts_group_trend (group_id, trend_id, color, use_custom_y) VALUES (101, 102, 0, false);"
                + "INSERT INTO ts_trend_user_group SELECT 101, id FROM web_group WHERE name = 'Administrators'");
            Sample(102, now.AddHours(-2), 180.5);

            // Links that pair it with a group it is not in, or with a group that does not exist,
            // must both show nothing of it.
            foreach (string query in new[] { "TrendId=102&TrendGroupId=100", "TrendId=102&TrendGroupId=999" })
            {
                // The query is posted again with the postback so the page keeps the linked ids
                // while building its table.
                PortalResponse data = Portal.Host.Post("TrendViewer.aspx", Open("TrendViewer.aspx", query), new Dictionary<string, string> { { PREFIX + "btnViewReport", "x" } },
                    session: Portal.AdminSession(), query: query);
                Assert.DoesNotContain("180.5", data.Body);
                Assert.DoesNotContain("Boiler Temp Value", data.Body);
            }
        }

        [Fact]
        public void ViewerExportsTheSamplesAsCsv()
        {
            Sample(100, now.AddHours(-2), 70.5);

            PortalResponse chart = Select("TrendViewer.aspx", Open("TrendViewer.aspx"), "TreeView1", "Zone Temp");
            PortalResponse csv = Click("TrendViewer.aspx", chart, "btnExportCSV");

            // The CSV has a quoted header and one quoted row per sample, each ending in CRLF, with
            // the time in Date's format.
            Assert.Equal("\"TimeStamp\",\"Value\"\r\n\"" + Date(now.AddHours(-2)) + "\",\"70.5\"\r\n", csv.Body);
        }

        [Fact]
        public void CsvExportIsDisabledWhenTheSiteDoesNotAllowIt()
        {
            // Flags 7 turns CSV export off for trends; Dispose puts back 23.
            Portal.Sql("UPDATE report_export SET flags = 7 WHERE report = 'Trend'");

            PortalResponse page = Open("TrendViewer.aspx");

            string button = Regex.Match(page.Body, "<input[^>]*btnExportCSV[^>]*>").Value;
            Assert.Contains("disabled=\"disabled\"", button);
            Assert.Contains("title=\"Export to CSV is disabled\"", button);
        }

        [Fact]
        public void ViewerFetchesTheTrendLogFromTheDeviceAndPlotsIt()
        {
            // A type 2 trend reads trend log 1 of device 1001; until it is fetched the database
            // has no samples and the chart is empty.
            Trend(101, "Supply Air Log", 2, 1);

            PortalResponse log = Select("TrendViewer.aspx", Open("TrendViewer.aspx"), "TreeView1", "Supply Air Log");
            Assert.Empty(Points(log));
            // Posting lTrendRetrieve fetches the log from the device, plots its four records and
            // stores them.
            PortalResponse fetched = Post("TrendViewer.aspx", log, "lTrendRetrieve");

            Assert.Equal(new[] { "Supply Air Log 55.1", "Supply Air Log 55.6", "Supply Air Log 56.2", "Supply Air Log 55.4" }, Points(fetched));
            TrendDS.tsDataAnalogDataTable stored = new TrendDS.tsDataAnalogDataTable();
            Dal.ReadTrendDataAnalog(stored, 101, now.AddDays(-1), DateTime.Now);
            // The same four records are in the analog data table within the last day.
            Assert.Equal(4, stored.Count);
        }

        [Fact]
        public void FetchFromADeviceWithoutTheTrendLogIsTold()
        {
            // Log object 9 does not exist on device 1001, and the error label says so.
            Trend(101, "Supply Air Log", 2, 9);

            PortalResponse log = Select("TrendViewer.aspx", Open("TrendViewer.aspx"), "TreeView1", "Supply Air Log");
            PortalResponse fetched = Post("TrendViewer.aspx", log, "lTrendRetrieve");

            Assert.Equal("Device 1001 has no trend log 9.", fetched.Text("ContentPlaceHolder1_lErrorMessage"));
        }

        [Fact]
        public void TrendReportPlacesOneTrendsSamplesIntoTheIntervalsOfTheRange()
        {
            // Starts at 08:00 yesterday; with a three-hour range and a one-hour interval the
            // report has four rows: 08:00, 09:00, 10:00 and 11:00. The samples at 08:10 and 10:30
            // fall into the first and third rows, and the others stay empty.
            DateTime start = now.Date.AddDays(-1).AddHours(8);
            Sample(100, start.AddMinutes(10), 70.5);
            Sample(100, start.AddMinutes(150), 72);

            PortalResponse page = Open("TrendReportViewer.aspx");
            PortalResponse report = Click("TrendReportViewer.aspx", page, "btnViewTrendReport", "tStartDate", Date(start), "tEndDate", Date(start.AddHours(3)),
                "tTimeInterval", "01:00", "ddTrend", "100");

            Assert.Equal(new[] { "70.5", "", "72", "" }, ReportRows(report).Select(row => row[1]));
            Assert.Contains("<th>paramTrendName1</th><td>Zone Temp</td>", report.Body);

            // An interval of 00:00 is refused with a format message and produces no rows.
            PortalResponse refused = Click("TrendReportViewer.aspx", Open("TrendReportViewer.aspx"), "btnViewTrendReport", "tStartDate", Date(start), "tEndDate", Date(start.AddHours(3)),
                "tTimeInterval", "00:00", "ddTrend", "100");
            Assert.Contains("The interval requires hours and minutes: hh:mm.", refused.Body);
            Assert.Empty(ReportRows(refused));
        }

        [Fact]
        public void TrendReportCarriesAChangeOfValueTrendsValueToTheLastInterval()
        {
            // With change-of-value storage, the single sample in the first interval is repeated
            // with a "*" in each of the three later intervals.
            Portal.Sql("UPDATE ts_trend SET store_cov = true WHERE trend_id = 100");
            DateTime start = now.Date.AddDays(-1).AddHours(8);
            Sample(100, start, 70.5);

            PortalResponse page = Open("TrendReportViewer.aspx");
            PortalResponse report = Click("TrendReportViewer.aspx", page, "btnViewTrendReport", "tStartDate", Date(start), "tEndDate", Date(start.AddHours(3)),
                "tTimeInterval", "01:00", "ddTrend", "100");

            Assert.Equal(new[] { "70.5", "70.5*", "70.5*", "70.5*" }, ReportRows(report).Select(row => row[1]));
        }

        [Fact]
        public void GroupReportShowsTheGroupsTrendsSideBySide()
        {
            Trend(101, "Outside Air");
            DateTime start = now.Date.AddDays(-1).AddHours(8);
            Sample(100, start, 70.5);
            Sample(101, start.AddMinutes(5), 41.5);

            // The group report shows one row per interval with each trend in its own column:
            // Value1 is trend 100, Value2 is trend 101 and Value3 is empty.
            string[] first = ReportRows(Click("TrendReportViewer.aspx", Open("TrendReportViewer.aspx"), "btnViewGroupReport", "tStartDate", Date(start), "tEndDate", Date(start.AddHours(1)),
                "tTimeInterval", "01:00", "ddTrendGroup", "100"))[0];
            Assert.Equal(new[] { "70.5", "41.5", "" }, first.Skip(1).Take(3));
        }

        [Fact]
        public void GroupReportShowsTheFirstEightTrendsOfALargerGroup()
        {
            // With trend 100 the group now holds nine trends; only the first eight fill
            // paramTrendName1 to 8, and the eighth is Trend 107.
            for (int id = 101; id <= 108; id++)
            {
                Trend(id, "Trend " + id);
            }

            // groupID in the query opens the group's report without a postback.
            PortalResponse report = Open("TrendReportViewer.aspx", "groupID=100");

            Assert.Contains("<th>paramTrendName8</th><td>Trend 107</td>", report.Body);
            Assert.DoesNotContain("Trend 108", Regex.Match(report.Body, "reportParameters.*?</table>").Value);
        }

        [Fact]
        public void ConfigurationAddsACategoryAndAGroupInIt()
        {
            // A prompt cancelled first leaves nothing behind.
            PortalResponse page = Click("TrendGroupConfig.aspx", Click("TrendGroupConfig.aspx", Open("TrendGroupConfig.aspx"), "btnAddGroup"), "bCancelInput");
            PortalResponse prompt = Click("TrendGroupConfig.aspx", page, "btnAddGroup");
            // With nothing selected the add prompt creates a category; with a category selected it
            // creates a group in it.
            Assert.Equal("Add Category", prompt.Text("ContentPlaceHolder1_lblPromptHeader"));
            PortalResponse category = Click("TrendGroupConfig.aspx", prompt, "bSubmit", "InputData", "Building B");

            PortalResponse selected = Select("TrendGroupConfig.aspx", category, "TreeViewGroups", "Building B");
            prompt = Click("TrendGroupConfig.aspx", selected, "btnAddGroup");
            Assert.Equal("Add Group", prompt.Text("ContentPlaceHolder1_lblPromptHeader"));
            Click("TrendGroupConfig.aspx", prompt, "bSubmit", "InputData", "Chillers");

            TrendDS.tsGroupCategoryDataTable categories = new TrendDS.tsGroupCategoryDataTable();
            Dal.ReadTSGroupCategory(categories);
            TrendDS.tsGroupDataTable groups = new TrendDS.tsGroupDataTable();
            Dal.ReadTSGroups(groups);
            Assert.Equal(new[] { "Building A", "Building B" }, categories.Select(c => c.CategoryName).OrderBy(n => n));
            int building = categories.Single(c => c.CategoryName == "Building B").Id;
            // CatId is read through the row's indexer by column name, which gives an object that
            // is cast to int.
            Assert.Equal(building, (int)groups.Single(g => g.Name == "Chillers")["CatId"]);
        }

        [Fact]
        public void CategoryWhoseNameIsTakenIsRefused()
        {
            PortalResponse prompt = Click("TrendGroupConfig.aspx", Open("TrendGroupConfig.aspx"), "btnAddGroup");
            PortalResponse refused = Click("TrendGroupConfig.aspx", prompt, "bSubmit", "InputData", "Building A");

            Assert.Equal("The Category name provided already exists, please try another name.", refused.Text("ContentPlaceHolder1_lblError"));
        }

        [Fact]
        public void ConfigurationAssignsEditsAndRemovesATrend()
        {
            // The trend is linked to a device row, so the trend tree labels the device with its
            // name, instance and service id.
            Portal.Sql("INSERT INTO device (service_id, instance_id, name) VALUES (2, 1001, 'AHU-1');"
                + "INSERT INTO ts_trend (trend_id, name, service_id, device_id, trend_type, value_type) VALUES (101, 'Outside Air', 2, 1001, 1, 64)");
            PortalResponse page = Open("TrendGroupConfig.aspx");
            Assert.Matches(">AHU-1 \\[1001\\] [^<]*\\(Service ID 2\\)<", page.Body);

            // A trend and then a group must be selected before Assign; its dialog's submit stores
            // the link.
            PortalResponse trend = Select("TrendGroupConfig.aspx", page, "TreeViewTrends", "Outside Air");
            PortalResponse group = Select("TrendGroupConfig.aspx", trend, "TreeViewGroups", "Zones");
            PortalResponse assign = Click("TrendGroupConfig.aspx", group, "btnAssignTrend");
            PortalResponse assigned = Click("TrendGroupConfig.aspx", assign, "bSubmitTrend");
            TrendDS.tsGroupTrendDataTable groupTrends = null;
            Dal.ReadGroupTrendByGroupID(100, ref groupTrends);
            // A newly assigned trend gets the Lime color.
            Assert.Equal(System.Drawing.Color.Lime.ToArgb(), groupTrends.Single(t => t.TrendID == 101).Color);

            PortalResponse edit = Click("TrendGroupConfig.aspx", Select("TrendGroupConfig.aspx", assigned, "TreeViewGroups", "Outside Air"), "btnEditTrend");
            // Checking cbCustom posts back on its own, which makes the custom axis fields
            // available before they are submitted.
            PortalResponse custom = Post("TrendGroupConfig.aspx", edit, "cbCustom", "", "cbCustom", "on");
            PortalResponse updated = Click("TrendGroupConfig.aspx", custom, "bSubmitTrend", "tbMinY", "-10", "tbMaxY", "110", "tbYTitle", "deg C", "ColorSelector", "Blue");
            Dal.ReadGroupTrendByGroupID(100, ref groupTrends);
            TrendDS.tsGroupTrendRow edited = groupTrends.Single(t => t.TrendID == 101);
            // The custom axis flag, limits, title and chosen color are all stored on the
            // group-trend row.
            Assert.Equal(new object[] { true, -10.0, 110.0, "deg C", System.Drawing.Color.Blue.ToArgb() },
                new object[] { edited.UseCustomY, edited.LowValue, edited.HighValue, edited.Title, edited.Color });

            // With a trend selected in the group tree, btnRemoveTrend removes that trend from the
            // group.
            Click("TrendGroupConfig.aspx", Select("TrendGroupConfig.aspx", updated, "TreeViewGroups", "Outside Air"), "btnRemoveTrend");
            Assert.False(Dal.ReadTSGroupTrendCustomExists(100, 101));
        }

        [Fact]
        public void NinthTrendIsNotAssignedToAGroup()
        {
            // Seven added trends plus trend 100 fill group 100 with eight; trend 108 is not in any
            // group.
            for (int id = 101; id <= 107; id++)
            {
                Trend(id, "Trend " + id);
            }
            Portal.Sql("INSERT INTO ts_trend (trend_id, name, service_id, trend_type, value_type) VALUES (108, 'Outside Air', 2, 1, 64)");

            PortalResponse page = Open("TrendGroupConfig.aspx");
            PortalResponse group = Select("TrendGroupConfig.aspx", Select("TrendGroupConfig.aspx", page, "TreeViewTrends", "Outside Air"), "TreeViewGroups", "Zones");
            // Assigning a ninth trend is refused with a message, and the group's count stays at
            // eight.
            PortalResponse refused = Click("TrendGroupConfig.aspx", group, "btnAssignTrend");

            Assert.Equal("You already have 8 trends inside this group. Please remove a trend before trying to add a new one.", refused.Text("ContentPlaceHolder1_lblError"));
            Assert.Equal(8, Dal.ReadTrendToGroupCount(100));
        }

        [Fact]
        public void ConfigurationDeletesAGroupAndACategory()
        {
            // A second group, Plant, is added to the same category so the two deletions can be
            // told apart.
            Portal.Sql("INSERT INTO ts_group (group_id, name, title, high_value, low_value, cat_id) VALUES (101, 'Plant', 'deg F', 0, 0, 100)");
            PortalResponse page = Open("TrendGroupConfig.aspx");

            // With a group selected, btnRemoveTrend deletes the group and leaves its category in
            // place.
            PortalResponse group = Click("TrendGroupConfig.aspx", Select("TrendGroupConfig.aspx", page, "TreeViewGroups", "Zones"), "btnRemoveTrend");
            Assert.Equal(new[] { "Plant" }, Dal.GetTrendGroupNames().Values);
            Assert.True(Dal.TsGroupCategoryExist("Building A"));

            // Deleting the category also removes the groups it still holds, so no group names
            // remain.
            Click("TrendGroupConfig.aspx", Select("TrendGroupConfig.aspx", group, "TreeViewGroups", "Building A"), "btnRemoveTrend");
            Assert.False(Dal.TsGroupCategoryExist("Building A"));
            Assert.Empty(Dal.GetTrendGroupNames());
        }
    }
}
