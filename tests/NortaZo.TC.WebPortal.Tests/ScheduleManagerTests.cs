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
    /// KMD weekly with overrides, KMD annual, PC-based), their dialogs and their saving. Schedules are the stand-in's
    /// (VAV-101's schedule 1, the Chiller Plant's schedules 1 and 2) and a PC-based one in the database.
    /// </summary>
    public class ScheduleManagerTests
    {
        private const string PAGE = "ScheduleManager.aspx";
        private const string P = "ctl00$ContentPlaceHolder1$";

        static ScheduleManagerTests()
        {
            Portal.Sql("INSERT INTO schedule_category (id, name) VALUES (140, 'Manager Tests');"
                + "INSERT INTO virtual_schedule (id, name, category_id, num_tv, num_exc, schedule_type) VALUES (1401, 'Damper', 140, 6, 4, 0), "
                + "(1402, 'Chiller Week', 140, 4, 0, 1), (1403, 'Chiller Year', 140, 0, 0, 2), (1404, 'Lobby Lights', 140, 0, 0, 3);"
                + "INSERT INTO schedule_object (virtual_schedule_id, master, service_id, device_id, object_id, object_name) VALUES (1401, true, 2, 1002, 1, 'Damper Schedule'), "
                + "(1402, true, 3, 2, 1, 'Chiller Occupancy'), (1403, true, 3, 2, 2, 'Chiller Holidays');"
                + "INSERT INTO pc_schedule VALUES (1404, 3, 64, 'Lobby.Lights');");
        }

        // Follows the postback link whose text (or argument) is given: a click on a tree node, a scheduler link or menu item.
        private static PortalResponse Click(PortalResponse page, string text, string argument = null)
        {
            foreach (Match link in Regex.Matches(page.Body, "<a href=\"javascript:__doPostBack\\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\\)\"[^>]*>(.*?)</a>"))
            {
                if ((text == null || HttpUtility.HtmlDecode(link.Groups[3].Value) == text) && (argument == null || link.Groups[2].Value == argument))
                {
                    return Portal.Host.Post(PAGE, page, new Dictionary<string, string> { { "__EVENTARGUMENT", link.Groups[2].Value } }, link.Groups[1].Value);
                }
            }
            throw new InvalidOperationException("No link " + text + " " + argument);
        }

        private static PortalResponse Open(string schedule)
        {
            return Click(Portal.Host.Get(PAGE, session: Portal.AdminSession()), schedule);
        }

        [Fact]
        public void OpensWithTheScheduleTree()
        {
            PortalResponse page = Portal.Host.Get(PAGE, session: Portal.AdminSession());

            Assert.Contains(">Manager Tests</a><ul><li><a", page.Body);
            Assert.Contains(">Damper</a>", page.Body);
        }
    
        [Fact]
        public void ScratchBacnet()
        {
            PortalResponse page = Open("Damper");
            System.IO.File.WriteAllText("/tmp/smbuild/bac.html", page.Body);
        }
    }
}
