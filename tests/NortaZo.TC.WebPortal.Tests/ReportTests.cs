/*
 * Drives the portal's report pages and its snapshot settings page through Portal.Host with an
 * admin session, over rows each test seeds itself. The constructor runs CLEAR and then inserts
 * services 97 and 98, the report dates of services 2 and 3, and their BACnet and KMD point rows;
 * Dispose runs CLEAR again, so no test sees another's rows. Tests read the rendered HTML back
 * through Points, Parameter and Status, all regex scrapes, and compare it with the seeded rows.
 * Tests that change rows outside CLEAR, such as report_export or web_user, put them back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>
    /// The all-point report family over the snapshot rows each test starts with (BACnet service 2, KMD service 3, and a
    /// second service of each kind whose rows no report of 2 or 3 may show), and the snapshot settings page.
    /// </summary>
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// Rows of services 97 and 98 are deleted along with the point tables, so re-inserting them
        /// in the next constructor cannot clash on their ids.
        /// </summary>
        private const string CLEAR = "DELETE FROM bacnet_all_point; DELETE FROM kmd_all_point; DELETE FROM all_point_report; DELETE FROM service WHERE id IN (97, 98);";

        public ReportTests()
        {
            // The nine-column BACnet rows give, in order, service, device id, device name, object,
            // point name, value, an out-of-service flag, a priority array and a runtime; the
            // service-97 row matches every BACnet report filter, so any report that shows it has
            // leaked another service's rows.
            Portal.Sql(CLEAR
                + "INSERT INTO service VALUES (97, 'Second BACnet service', 1, '127.0.0.1', 1), (98, 'Second KMD service', 2, '127.0.0.1', 1);"
                + "INSERT INTO all_point_report (service_id, state, report_date) VALUES (2, 4, '2024-03-05 14:30'), (3, 4, '2024-03-06 08:00');"
                + "INSERT INTO bacnet_all_point VALUES "
                + "(2, 1001, 'AHU-1', 'AI1', 'Supply Air Temp', '55.4', false, NULL, NULL), (2, 1001, 'AHU-1', 'AI2', 'Return Air Temp', '71.0', true, NULL, NULL), "
                + "(2, 1001, 'AHU-1', 'AV1', 'Supply Air Setpoint', '55.0', false, " + Commanded(8, "55.0") + ", NULL), "
                + "(2, 1001, 'AHU-1', 'BO1', 'Supply Fan', 'active', false, " + Commanded(16, "active") + ", 1857600), "
                + "(2, 1002, 'VAV-101', 'AO1', 'Damper Position', '100.0', false, " + Commanded(5, "100.0") + ", NULL), "
                + "(97, 2001, 'Other Device', 'AI1', 'Other Temp', '60.0', true, " + Commanded(8, "60.0") + ", 3600);"
                + "INSERT INTO kmd_all_point VALUES "
                + "(3, 1, 'Boiler Plant', 35, 'INPUT1', 'Outside Air Temp', '41.3', 'deg F', false, false), (3, 1, 'Boiler Plant', 35, 'INPUT2', 'Spare Input', '0', NULL, false, true), "
                + "(3, 1, 'Boiler Plant', 36, 'OUTPUT1', 'Boiler Enable', '1', 'On/Off', true, false), (3, 1, 'Boiler Plant', 37, 'VARIABLE1', 'Heating Setpoint', '180', 'deg F', false, false), "
                + "(3, 2, 'Chiller Plant', 35, 'INPUT1', 'Chilled Water Temp', '44.8', 'deg F', false, false), "
                + "(98, 9, 'Other Panel', 36, 'OUTPUT1', 'Other Output', '1', 'On/Off', true, true)");
        }

        public void Dispose()
        {
            Portal.Sql(CLEAR);
        }

        // A priority array with value commanded at the priority given.
        private static string Commanded(int priority, string value)
        {
            // Builds a 16-slot Postgres array literal; Commanded(5, "100.0") gives
            // '{NULL,NULL,NULL,NULL,100.0,NULL,…}' with eleven more NULLs, the value sitting only
            // in slot 5.
            return "'{" + string.Join(",", Enumerable.Range(1, 16).Select(p => p == priority ? value : "NULL")) + "}'";
        }

        private static PortalResponse Get(string page, string query = "")
        {
            return Portal.Host.Get(page, query, Portal.AdminSession());
        }

        private static PortalResponse Post(string page, string query, PortalResponse previous, Dictionary<string, string> fields)
        {
            return Portal.Host.Post(page, previous, fields, session: Portal.AdminSession(), query: query);
        }

        // The report rows' cells of the column given; column 3 of the all-point tables is the point's name.
        private static List<string> Points(PortalResponse report, int column = 3)
        {
            // Only the first reportData table is scraped; the lazy match stops at its own closing
            // tag.
            string table = Regex.Match(report.Body, "<table class=\"reportData\">.*?</table>", RegexOptions.Singleline).Value;
            // Rows made only of td cells are kept, which skips header rows built from th; column
            // is zero-based through ElementAt, so the default 3 is the fourth cell.
            return Regex.Matches(table, "<tr>((?:<td>.*?</td>)+)</tr>").Cast<Match>()
                .Select(row => Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>().ElementAt(column).Groups[1].Value).ToList();
        }

        private static string Parameter(PortalResponse report, string name)
        {
            // The th label picks the report parameter; HtmlDecode turns entities such as &#39;
            // back into quotes so titles compare as plain text.
            return HttpUtility.HtmlDecode(Regex.Match(report.Body, "<th>" + name + "</th><td>(.*?)</td>").Groups[1].Value);
        }

        [Fact]
        public void AllPointReportShowsTheServicesPointsWithSiteNameDateAndDevices()
        {
            PortalResponse report = Get("RptAllPoint.aspx", "serviceID=2");

            // The expected order is by device and then by point name within each device, as the
            // AHU-1 names come out alphabetical ahead of VAV-101's.
            Assert.Equal(new[] { "Return Air Temp", "Supply Air Setpoint", "Supply Air Temp", "Supply Fan", "Damper Position" }, Points(report));
            Assert.Equal("Web Test Site", Parameter(report, "SiteName"));
            // Only the date part is checked, in month/day/year form taken from service 2's
            // report_date, because the time part depends on formatting.
            Assert.StartsWith("3/5/2024 ", Parameter(report, "ReportDate"));
            Assert.Equal("All Point Report for all devices", Parameter(report, "ReportTitle"));
            Assert.Contains("<option value=\"AHU-1 (1001)\">", report.Body);
            Assert.Contains("<option value=\"VAV-101 (1002)\">", report.Body);
            Assert.Contains("RptOverride.aspx?serviceID=2", report.Body);
        }

        [Fact]
        public void AllPointReportFiltersByTheChosenDeviceOrTypedNameAndByObject()
        {
            PortalResponse page = Get("RptAllPoint.aspx", "serviceID=2");

            // Field names carry the ASP.NET naming-container prefix; the device list takes either
            // a listed "name (id)" value or a typed pattern, and "supply*" matches both Supply
            // points regardless of case.
            PortalResponse chosen = Post("RptAllPoint.aspx", "serviceID=2", page, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$radDeviceList", "AHU-1 (1001)" }, { "ctl00$ContentPlaceHolder1$radObject", "supply*" }, { "ctl00$ContentPlaceHolder1$bView", "View Report" } });
            Assert.Equal(new[] { "Supply Air Setpoint", "Supply Air Temp", "Supply Fan" }, Points(chosen));
            Assert.Equal("All Point Report for devices matching 'AHU-1 (1001)' and objects matching 'supply*'", Parameter(chosen, "ReportTitle"));

            PortalResponse typed = Post("RptAllPoint.aspx", "serviceID=2", page, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$radDeviceList", "VAV*" }, { "ctl00$ContentPlaceHolder1$bView", "View Report" } });
            Assert.Equal(new[] { "Damper Position" }, Points(typed));
            // The trailing space in the expected title is the text the page gives when no object
            // filter is set.
            Assert.Equal("All Point Report for devices matching 'VAV*' ", Parameter(typed, "ReportTitle"));
        }

        [Fact]
        public void OutOfServiceReportShowsOnlyPointsOutOfService()
        {
            // Of service 2's rows only Return Air Temp has the out-of-service flag set; the
            // service-97 row also has it but belongs to another service.
            Assert.Equal(new[] { "Return Air Temp" }, Points(Get("RptOutOfService.aspx", "serviceID=2")));
        }

        [Fact]
        public void OverrideReportShowsThePointsCommandedAtThePriorityChosen()
        {
            PortalResponse report = Get("RptOverride.aspx", "serviceID=2");
            // With no priority posted, only the row commanded at priority 8 is listed, so Supply
            // Fan at 16 and Damper Position at 5 are left out.
            Assert.Equal(new[] { "Supply Air Setpoint" }, Points(report));

            PortalResponse priority5 = Post("RptOverride.aspx", "serviceID=2", report, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$radOverride", "5" }, { "ctl00$ContentPlaceHolder1$bView", "View Report" } });
            Assert.Equal(new[] { "Damper Position" }, Points(priority5));
            // Column 5 of the override report holds the priority the point is commanded at.
            Assert.Equal(new[] { "5" }, Points(priority5, 5));
        }

        [Fact]
        public void RuntimeReportShowsThePointsKeepingRunTimeInHours()
        {
            PortalResponse report = Get("RptRuntime.aspx", "serviceID=2");

            Assert.Equal(new[] { "Supply Fan" }, Points(report));
            // Supply Fan is the only service-2 row with a runtime; the stored 1857600 is shown as
            // 516, which is 1857600 / 3600, seconds turned into hours.
            Assert.Equal(new[] { "516" }, Points(report, 7));
        }

        [Fact]
        public void KmdAllPointReportShowsTheControllersAndFiltersByController()
        {
            PortalResponse report = Get("rptKmdAllPoint.aspx", "serviceID=3");
            // Order is by controller and then by point name, as for BACnet; service 98's row must
            // not appear.
            Assert.Equal(new[] { "Boiler Enable", "Heating Setpoint", "Outside Air Temp", "Spare Input", "Chilled Water Temp" }, Points(report));
            // The option text pairs the controller name with PANEL and its number, while its value
            // is the bare number that the filter post sends.
            Assert.Contains("<option value=\"2\">Chiller Plant (PANEL2)</option>", report.Body);
            Assert.Contains("rptKmdDecom.aspx?serviceID=3", report.Body);

            PortalResponse chiller = Post("rptKmdAllPoint.aspx", "serviceID=3", report, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$ddlDeviceList", "2" }, { "ctl00$ContentPlaceHolder1$bView", "View Report" } });
            Assert.Equal(new[] { "Chilled Water Temp" }, Points(chiller));
            Assert.Equal("All Point Report for Chiller Plant (PANEL2)", Parameter(chiller, "ReportTitle"));
        }

        [Fact]
        public void KmdDecommissionReportShowsOnlyDecommissionedPoints()
        {
            // The last KMD column is the decommission flag, set only on Spare Input among service
            // 3's rows.
            Assert.Equal(new[] { "Spare Input" }, Points(Get("rptKmdDecom.aspx", "serviceID=3")));
        }

        [Fact]
        public void KmdManualReportShowsOnlyPointsInManual()
        {
            // The second-to-last KMD column is the manual flag, set only on Boiler Enable among
            // service 3's rows.
            Assert.Equal(new[] { "Boiler Enable" }, Points(Get("rptKmdManual.aspx", "serviceID=3")));
        }

        [Fact]
        public void CommissionReportListsEveryPointLongAndTheInputsAndOutputsShort()
        {
            PortalResponse report = Get("RptCommission.aspx", "serviceID=3");
            // The commission report puts the point name in column 2, not 3.
            Assert.Equal(new[] { "Boiler Enable", "Heating Setpoint", "Outside Air Temp", "Spare Input", "Chilled Water Temp" }, Points(report, 2));
            Assert.Equal(new[] { "Manual", "Auto", "Auto", "Auto", "Auto" }, Points(report, 5));
            // Index 3 is Spare Input, in the order checked two lines above.
            Assert.Equal("Decommissioned", Points(report, 6)[3]);

            // The short form drops Heating Setpoint, the one VARIABLE point, leaving the INPUT and
            // OUTPUT points.
            PortalResponse shortReport = Post("RptCommission.aspx", "serviceID=3", report, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$ddlReportTypeList", "Short" } });
            Assert.Equal(new[] { "Boiler Enable", "Outside Air Temp", "Spare Input", "Chilled Water Temp" }, Points(shortReport, 2));
        }

        [Fact]
        public void CommissionListReportFiltersByController()
        {
            PortalResponse report = Get("RptCommissionList.aspx", "serviceID=3");
            Assert.Equal(5, Points(report, 2).Count);

            // No bView field is posted; choosing a controller is enough for this page to refill.
            PortalResponse boiler = Post("RptCommissionList.aspx", "serviceID=3", report, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$ddlDeviceList", "1" } });
            Assert.Equal(new[] { "Boiler Enable", "Heating Setpoint", "Outside Air Temp", "Spare Input" }, Points(boiler, 2));
            Assert.Equal("Commission Report for Boiler Plant (PANEL1)", Parameter(boiler, "ReportTitle"));
        }

        [Fact]
        public void ReportOffersOnlyTheExportFormatsItsSettingsAllow()
        {
            Assert.Contains("Export: Excel, PDF, WORD", Get("rptKmdManual.aspx", "serviceID=3").Body);
            // flags is changed in place and not cleared by CLEAR, so the finally block restores 7,
            // the value under which the check two lines above lists all three formats.
            Portal.Sql("UPDATE report_export SET flags = 2 WHERE report = 'KMD Manual'");
            try
            {
                // The "<" pins the list end, so PDF must be the only format left.
                Assert.Contains("Export: PDF<", Get("rptKmdManual.aspx", "serviceID=3").Body);
            }
            finally
            {
                Portal.Sql("UPDATE report_export SET flags = 7 WHERE report = 'KMD Manual'");
            }
        }

        // Runs the test with the session of a user (guest, id 90) whose only group is Anonymous, which has no reports module.
        private static void AsGuest(Action<Dictionary<string, object>> test)
        {
            // Adds user 90 and puts it in every group named Anonymous; AdminSession is copied and
            // only RefID is switched, so the session otherwise looks logged in.
            Portal.Sql("INSERT INTO web_user (id, user_name, pwd_hash, pwd_expires) VALUES (90, 'guest', '', '2099-12-31'); INSERT INTO user_group SELECT 90, id FROM web_group WHERE name = 'Anonymous'");
            try
            {
                Dictionary<string, object> session = Portal.AdminSession();
                session["RefID"] = 90;
                test(session);
            }
            finally
            {
                // The delete runs even when the test throws, so a later AsGuest can insert id 90
                // again.
                Portal.Sql("DELETE FROM web_user WHERE id = 90");
            }
        }

        [Fact]
        public void ReportIsRefusedToAUserWithoutTheReportsModule()
        {
            AsGuest(session =>
            {
                PortalResponse report = Portal.Host.Get("RptAllPoint.aspx", "serviceID=2", session);

                // Neither the report table nor any device name may leak to the refused user.
                Assert.DoesNotContain("reportData", report.Body);
                Assert.DoesNotContain("AHU-1", report.Body);
            });
        }

        /// <summary>
        /// One row per report page, each with the service whose points it reports.
        /// </summary>
        [Theory]
        [InlineData("RptAllPoint.aspx", "serviceID=2")]
        [InlineData("RptOutOfService.aspx", "serviceID=2")]
        [InlineData("RptOverride.aspx", "serviceID=2")]
        [InlineData("RptRuntime.aspx", "serviceID=2")]
        [InlineData("rptKmdAllPoint.aspx", "serviceID=3")]
        [InlineData("rptKmdDecom.aspx", "serviceID=3")]
        [InlineData("rptKmdManual.aspx", "serviceID=3")]
        [InlineData("RptCommission.aspx", "serviceID=3")]
        [InlineData("RptCommissionList.aspx", "serviceID=3")]
        public void ReportIsNotRefilledForAPostbackOfAUserWithoutTheReportsModule(string page, string query)
        {
            // The page is fetched as admin before Late Point is inserted, so its form state cannot
            // hold the new row.
            PortalResponse report = Get(page, query);
            // Both Late Point rows set every flag each report filters on (out of service, priority
            // 8, a runtime, manual, decommissioned), so every page listed would show them on a
            // refill; CLEAR removes them afterward.
            Portal.Sql("INSERT INTO bacnet_all_point VALUES (2, 1001, 'AHU-1', 'AV9', 'Late Point', '1.0', true, " + Commanded(8, "1.0") + ", 3600);"
                + "INSERT INTO kmd_all_point VALUES (3, 1, 'Boiler Plant', 36, 'OUTPUT9', 'Late Point', '1', 'On/Off', true, true)");
            Dictionary<string, string> view = new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$bView", "View Report" } };
            AsGuest(session =>
            {
                // The guest posts the admin's form state back; a 302 with no Late Point shows the
                // page did not refill for it.
                PortalResponse refused = Portal.Host.Post(page, report, view, session: session, query: query);

                Assert.Equal(302, refused.Status);
                Assert.DoesNotContain("Late Point", refused.Body);
                // The same post under the admin session does show Late Point, which proves the
                // postback rereads the rows and that the guest's empty answer was a refusal.
                Assert.Contains("Late Point", Post(page, query, report, view).Body);
            });
        }

        // The status text of the service on the snapshot settings page.
        private static string Status(int serviceId)
        {
            PortalResponse page = Get("AllPointReportConfig.aspx");
            // The match is anchored on the man= link of the service, so it returns that service's
            // status and schedule block; it is empty when no block is followed by that link.
            return Regex.Match(page.Body, "<div class=\"status\">(.*?)</div>\\s*<div class=\"schedule\">(.*?)</div>\\s*<a href=\"AllPointReportConfig.aspx\\?man=" + serviceId + "\"",
                RegexOptions.Singleline).Value;
        }

        [Fact]
        public void SnapshotSettingsShowEachServicesStatusAndSchedule()
        {
            // Putting service 3 in progress at 40 percent is what the page shows as "Snapshot In
            // Progress 40% Complete".
            Portal.Sql("UPDATE all_point_report SET state = 2, percent = 40 WHERE service_id = 3");

            string bacnet = Status(2);
            Assert.Contains("This report is complete.<br><i>Snapshot taken at: 3/5/2024 ", bacnet);
            Assert.Contains("RptAllPoint.aspx?serviceID=2", bacnet);
            Assert.Contains("No Schedule Set", bacnet);
            Assert.Contains("Snapshot In Progress 40% Complete", Status(3));
            // Service 97 has no all_point_report row, which the page shows as having no snapshot.
            Assert.Contains("There is no snapshot available.", Status(97));
        }

        [Fact]
        public void SnapshotTakenNowReplacesTheReportWithTheDevicesPoints()
        {
            PortalResponse confirm = Get("AllPointReportConfig.aspx", "man=2");
            // Continue on the confirmation form starts the snapshot and redirects back to the
            // settings page.
            PortalResponse taken = Post("AllPointReportConfig.aspx", "man=2", confirm, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$bManualContinue", "Continue" } });
            Assert.Equal(302, taken.Status);
            Assert.EndsWith("AllPointReportConfig.aspx", taken.Location);

            // The snapshot finishes in the background; this polls at most 50 times 200 ms, about
            // ten seconds, and the checks below fail if it has not finished.
            for (int i = 0; i < 50 && !Status(2).Contains("This report is complete."); i++)
            {
                Thread.Sleep(200);
            }
            // The fixture's report date must be gone once the new snapshot is stamped.
            Assert.DoesNotContain("3/5/2024", Status(2));
            // Occupied and Zone Temp were not inserted by the constructor, so seeing them shows
            // the rows were retaken from the devices; the five seeded points are taken again.
            Assert.Equal(new[] { "Return Air Temp", "Supply Air Setpoint", "Supply Air Temp", "Supply Fan", "Damper Position", "Occupied", "Zone Temp" }, Points(Get("RptAllPoint.aspx", "serviceID=2")));
            // The snapshot of service 2 leaves service 97's rows alone.
            Assert.Equal(new[] { "Other Temp" }, Points(Get("RptAllPoint.aspx", "serviceID=97")));
        }

        [Fact]
        public void SnapshotInProgressIsCancelled()
        {
            Portal.Sql("UPDATE all_point_report SET state = 2, percent = 40 WHERE service_id = 3");

            PortalResponse confirm = Get("AllPointReportConfig.aspx", "cancel=3");
            PortalResponse cancelled = Post("AllPointReportConfig.aspx", "cancel=3", confirm, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$bCancelContinue", "Continue" } });

            Assert.EndsWith("AllPointReportConfig.aspx", cancelled.Location);
            // The cancelled snapshot keeps the date of the one before it, and its five rows stay
            // in the report.
            Assert.Contains("The snapshot was cancelled.<br><i>Snapshot taken at: 3/6/2024 ", Status(3));
            Assert.Equal(5, Points(Get("rptKmdAllPoint.aspx", "serviceID=3")).Count);
        }

        private static void Schedule(int serviceId, Dictionary<string, string> fields)
        {
            // fields is changed in place to add the submit button, then posted against the form
            // just fetched; a redirect back to the settings page means it was accepted.
            PortalResponse form = Get("AllPointReportConfig.aspx", "sch=" + serviceId);
            fields["ctl00$ContentPlaceHolder1$bScheduleSubmit"] = "Submit";
            Assert.EndsWith("AllPointReportConfig.aspx", Post("AllPointReportConfig.aspx", "sch=" + serviceId, form, fields).Location);
        }

        [Fact]
        public void WeeklyScheduleAtNoonIsTakenAtTwelve()
        {
            // Week value 1 is shown as Monday; 12 PM stays 12 on the 24-hour clock, hence 12:30.
            Schedule(2, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$ddlWeek", "1" }, { "ctl00$ContentPlaceHolder1$ddlHour", "12" }, { "ctl00$ContentPlaceHolder1$ddlMinute", "30" }, { "ctl00$ContentPlaceHolder1$ddlAMPM", "PM" } });

            Assert.Contains("Snapshot will be taken every Monday at 12:30", Status(2));
        }

        [Fact]
        public void MonthlyScheduleAtMidnightIsTakenAtZero()
        {
            // 12 AM becomes hour 0, hence 0:05; the double space after "22nd" is part of the
            // page's text.
            Schedule(3, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$Schedule", "rbSchedMonthly" }, { "ctl00$ContentPlaceHolder1$ddlMonth", "22" }, { "ctl00$ContentPlaceHolder1$ddlHour", "12" }, { "ctl00$ContentPlaceHolder1$ddlMinute", "5" }, { "ctl00$ContentPlaceHolder1$ddlAMPM", "AM" } });

            Assert.Contains("Snapshot will be taken on the 22nd  of every month at 0:05", Status(3));
        }

        [Fact]
        public void NoScheduleClearsTheSchedule()
        {
            // Day 5 in the row is shown as Friday, so the clearing below is checked against a
            // schedule that was really set.
            Portal.Sql("UPDATE all_point_report SET schedule_weekly = true, schedule_day = 5, schedule_hour = 7, schedule_minute = 0 WHERE service_id = 2");
            Assert.Contains("Snapshot will be taken every Friday at 7:00", Status(2));

            Schedule(2, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$Schedule", "rbNoSched" } });

            Assert.Contains("No Schedule Set", Status(2));
        }
    }
}
