/*
 * Runs the data layer against a real site database: the class fixture creates the database once,
 * and each test adds its own rows through raw SQL in put before checking what the ITcData calls
 * return. The rows each test adds use names no other test uses, because all tests in the class
 * share the one database and see one another's inserts. The expected administrator, the groups,
 * the services and the site display setting come from the database as TestDatabase.Create leaves
 * it. The tests cover logins and password storage, group ranks, module permissions, page and kiosk
 * lookups, and service registrations. The last test shows that an unreachable database makes a
 * call return false with an error message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.Tests;
using Xunit;

namespace NortaZo.TC.DAL.Tests
{
    /// <summary>
    /// A fresh site database for the tests of this class.
    /// </summary>
    public class SiteDatabase
    {
        public const string Name = "tc_dal_tests";

        /// <summary>
        /// xUnit builds this fixture once for the test class, before the first test instance, so
        /// the database is created only once and is never reset between tests.
        /// </summary>
        public SiteDatabase()
        {
            TestDatabase.Create(Name);
        }
    }

    public class SqlServerData2005Tests : IClassFixture<SiteDatabase>
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets its own data layer
        /// object over the same shared database.
        /// </summary>
        private readonly ITcData m_Dal = new SqlServerData2005(TestDatabase.Server, SiteDatabase.Name);

        public SqlServerData2005Tests(SiteDatabase database)
        {
        }

        /// <summary>
        /// Runs SQL straight against the test database, bypassing the data layer, so a test can set
        /// up rows the layer has no call to write.
        /// </summary>
        private static void put(string sql)
        {
            TestDatabase.Execute(SiteDatabase.Name, sql);
        }

        [Fact]
        public void LogIn_TheNewSitesAdministratorWithTheRightPasswordOnly()
        {
            // login compares against HashText of the password, so callers pass the hash and never
            // the plain text.
            Assert.True(m_Dal.login("Admin", SqlServerSecurityData.HashText("tcadmin")));
            Assert.False(m_Dal.login("Admin", SqlServerSecurityData.HashText("wrong")));

            DateTime expires;
            Assert.True(m_Dal.getPwdExpirationDate("Admin", out expires));
            // A freshly created administrator's password must expire after today, or the login
            // would be due for a change at once.
            Assert.True(expires > DateTime.Today);
            int userId = m_Dal.getUserID("Admin");
            int groupId = -1;
            Assert.True(m_Dal.GetGroupID("Administrators", ref groupId));
            // The administrator belongs to Administrators and to no other group.
            Assert.Equal(new List<int> { groupId }, m_Dal.getUserGroups(userId));
            // The login rank equals the Administrators group's rank, 3, which the group lookup
            // test also reads.
            Assert.Equal(3, m_Dal.getLoginRank(userId));
            Assert.Equal("Site Administrator", m_Dal.getFullName(userId));
        }

        [Fact]
        public void LogIn_UnknownUserIsRefused()
        {
            DateTime expires;
            // An unknown name fails every lookup: login and the expiry date return false, and the
            // id is -1.
            Assert.False(m_Dal.login("nobody", SqlServerSecurityData.HashText("tcadmin")));
            Assert.False(m_Dal.getPwdExpirationDate("nobody", out expires));
            Assert.Equal(-1, m_Dal.getUserID("nobody"));
        }

        [Fact]
        public void LogIn_UsersWithTheSamePasswordAreStoredWithDifferentValues()
        {
            // Both users get the same hashed password, so only per-user storage of the hash can
            // make the stored values differ.
            m_Dal.createUser("First", "User", "same1", SqlServerSecurityData.HashText("secret"), null, null, 0, "Admin", TordavexModule.Web_Administration);
            m_Dal.createUser("Second", "User", "same2", SqlServerSecurityData.HashText("secret"), null, null, 0, "Admin", TordavexModule.Web_Administration);

            Assert.True(m_Dal.login("same1", SqlServerSecurityData.HashText("secret")));
            Assert.True(m_Dal.login("same2", SqlServerSecurityData.HashText("secret")));
            // This reads web_user directly, because the data layer has no call that returns the
            // stored hash.
            using (NpgsqlConnection connection = new NpgsqlConnection(SqlServerData2005.ConnectionString(TestDatabase.Server, SiteDatabase.Name)))
            using (NpgsqlCommand count = new NpgsqlCommand("SELECT count(DISTINCT pwd_hash) FROM web_user WHERE user_name IN ('same1', 'same2')", connection))
            {
                connection.Open();
                // PostgreSQL count returns bigint, which ExecuteScalar boxes as a long, so the
                // expected value is 2L and not 2.
                Assert.Equal(2L, count.ExecuteScalar());
            }
        }

        [Fact]
        public void ModulePermission_GrantedThroughAnyOfTheUsersGroupsRefusedOtherwise_RankIsTheHighest()
        {
            // Only Report readers gets a group_module row; Contributors gets none but has the
            // higher rank, so permission and rank come from different groups.
            put("INSERT INTO web_group (name, rank) VALUES ('Report readers', 0), ('Contributors', 1);" +
                "INSERT INTO group_module SELECT id, 1 FROM web_group WHERE name = 'Report readers';" +
                "INSERT INTO web_user (user_name, pwd_hash, pwd_expires) VALUES ('reporter', '\\x00', '2099-01-01');" +
                "INSERT INTO user_group SELECT u.id, g.id FROM web_user u, web_group g WHERE u.user_name = 'reporter' AND g.name IN ('Report readers', 'Contributors');");
            int userId = m_Dal.getUserID("reporter");

            // Reporting is allowed through the one group holding the module row, even though the
            // user's other group lacks it.
            Assert.True(m_Dal.hasModulePermissions(TCModules.Reporting, userId));
            Assert.False(m_Dal.hasModulePermissions(TCModules.Trend, userId));
            // An id of -1, as getUserID returns for unknown names, holds no permission.
            Assert.False(m_Dal.hasModulePermissions(TCModules.Reporting, -1));
            // The rank is the highest over the user's groups: the ranks are 0 and 1, so the result
            // is 1.
            Assert.Equal(1, m_Dal.getLoginRank(userId));
        }

        [Fact]
        public void GroupLookups_ByName_RefAndOutForms()
        {
            // Calling through ISecurityData reaches the interface's ref and out overloads, and the
            // test checks that both give the same answer.
            ISecurityData security = m_Dal;
            int refId = -1;
            int outId;
            Assert.True(security.GetGroupID("Anonymous", ref refId));
            Assert.True(security.GetGroupID("Anonymous", out outId));
            Assert.Equal(refId, outId);

            int rank = -1;
            string message = string.Empty;
            // The ref form returns the rank through its ref argument and a message through the
            // string, with a bool for success.
            Assert.True(m_Dal.GetGroupRank(refId, ref rank, ref message));
            Assert.Equal(0, rank);
            bool allowed = false;
            // Anonymous may use TrendViewer but not Reporting, as the database starts out.
            Assert.True(m_Dal.DoesGroupHaveModulePermission(refId, TCModules.TrendViewer, ref allowed, ref message));
            Assert.True(allowed);
            Assert.True(m_Dal.DoesGroupHaveModulePermission(refId, TCModules.Reporting, out allowed, out message));
            Assert.False(allowed);

            int adminId;
            Assert.True(m_Dal.GetGroupID("Administrators", out adminId));
            Assert.True(security.GetGroupRank(adminId, out rank, out message));
            Assert.Equal(3, rank);
        }

        [Fact]
        public void GroupLookups_UnknownGroupIsNotFound()
        {
            int groupId;
            // A missing group still sets the out id, to -1, so a caller can rely on it even when
            // the call returns false.
            Assert.False(m_Dal.GetGroupID("No such group", out groupId));
            Assert.Equal(-1, groupId);

            int rank;
            string message;
            Assert.False(m_Dal.GetGroupRank(-1, out rank, out message));
            // A failed rank lookup explains itself in the message and never leaves it empty.
            Assert.NotEmpty(message);
        }

        [Fact]
        public void AllowedPages_AreThoseOfTheUsersGroupsOnce_WithTheirAddressesAndHomePage()
        {
            // Page 101 reaches the user twice, through Plant operators and through Viewers, and
            // page 103 belongs only to Managers, which the user is not in.
            put("INSERT INTO page (id, title, parent_id, folder) VALUES (100, 'Plant', NULL, true), (101, 'Boiler', 100, false), (102, 'Chiller', 100, false), (103, 'Secret', NULL, false);" +
                "INSERT INTO web_group (name, rank) VALUES ('Plant operators', 1), ('Managers', 2);" +
                "INSERT INTO group_page SELECT g.id, p.id FROM web_group g, page p WHERE g.name = 'Plant operators' AND p.id IN (100, 101, 102)" +
                " UNION ALL SELECT g.id, 101 FROM web_group g WHERE g.name = 'Viewers' UNION ALL SELECT g.id, 103 FROM web_group g WHERE g.name = 'Managers';" +
                "INSERT INTO web_user (user_name, pwd_hash, pwd_expires, default_page) VALUES ('operator', '\\x00', '2099-01-01', 102);" +
                "INSERT INTO user_group SELECT u.id, g.id FROM web_user u, web_group g WHERE u.user_name = 'operator' AND g.name IN ('Plant operators', 'Viewers');");
            int userId = m_Dal.getUserID("operator");
            NavigationDS.NavigationDataTable pages = new NavigationDS.NavigationDataTable();

            // The site name given here becomes part of each page's address.
            m_Dal.getUserAllowedPages(userId, "site1", pages);

            // Each page appears once, in id order, and the Managers page is left out.
            Assert.Equal(new[] { 100, 101, 102 }, pages.Select(p => p.ID));
            Assert.Null(pages[0].Url);
            // Page 100 is a folder: it has no address, and as a top-level page its Parent is null.
            Assert.True(pages[0].IsParentNull());
            Assert.Equal("Boiler", pages[1].Title);
            // A page that is not a folder gets the address ~/sites/site1/101.aspx, made from the
            // site name and its id.
            Assert.Equal("~/sites/site1/101.aspx", pages[1].Url);
            Assert.Equal(100, pages[1].Parent);
            Assert.Equal(102, m_Dal.ReadUsersDefaultPageID(userId));
            // A user with no default page returns 0, not -1.
            Assert.Equal(0, m_Dal.ReadUsersDefaultPageID(m_Dal.getUserID("Admin")));
        }

        [Fact]
        public void Kiosk_KnownAddressGivesItsPagesInOrder_UnknownAddressIsNoKiosk()
        {
            // Each kiosk_page row holds the kiosk id, the page id and a third value that orders
            // the pages: 201 has 1 and 200 has 2.
            put("INSERT INTO page (id, title) VALUES (200, 'Lobby'), (201, 'Energy');" +
                "INSERT INTO kiosk (address, display_time) VALUES ('10.0.0.5', 15);" +
                "INSERT INTO kiosk_page SELECT id, 200, 2 FROM kiosk UNION ALL SELECT id, 201, 1 FROM kiosk;");

            int kioskId = m_Dal.getKioskId("10.0.0.5");
            DataTable pages;
            string message;
            Assert.True(m_Dal.getKioskPages(kioskId, out pages, out message));
            // Pages come back sorted by that order value, so 201 comes before 200, whatever order
            // they were inserted in.
            Assert.Equal(new[] { 201, 200 }, pages.AsEnumerable().Select(r => r.Field<int>("PageID")));
            // The display time is the kiosk's display_time, 15.
            Assert.Equal(15, m_Dal.getKioskPageDisplayTime(kioskId));
            Assert.Equal(-1, m_Dal.getKioskId("10.0.0.6"));
        }

        [Fact]
        public void DisplayType_APagesOwnOverridesTheSites()
        {
            put("INSERT INTO page (id, title, display_type) VALUES (300, 'Old graphic', 0);");
            PageDisplayType type = PageDisplayType.PAGE_LEVEL_RENDER_WITH_HTML5;
            string message = string.Empty;

            // Page 300 has its own display_type, so its stored 0 is returned as FLASH whatever
            // value type had on entry.
            Assert.True(m_Dal.GetFinalDisplayTypeForPage(300, ref type, ref message));
            Assert.Equal(PageDisplayType.PAGE_LEVEL_RENDER_WITH_FLASH, type);
            // No page has id 0, so the site-wide setting applies, and type still holds FLASH from
            // the call before; reading HTML5 therefore shows the site value came from the database
            // and not from the ref argument.
            Assert.True(m_Dal.GetFinalDisplayTypeForPage(0, ref type, ref message));
            Assert.Equal(PageDisplayType.PAGE_LEVEL_RENDER_WITH_HTML5, type);
        }

        [Fact]
        public void Services_ByTypeAndById_FromTheRegistrations()
        {
            string address;
            int port, serviceId;
            m_Dal.GetSmeServiceInfo(out address, out port, out serviceId);
            Assert.Equal(Tuple.Create("127.0.0.1", 5101, 1), Tuple.Create(address, port, serviceId));

            TotalControlDBStructure.ServiceDataTable services;
            m_Dal.GetServicesByType(TORDAVEXServiceType.KMCSERVICE_PROTOCOL_GATEWAY_SERVICE, out services);
            // The first protocol gateway service registered has id 6.
            Assert.Equal(6, services[0].ServiceID);

            TotalControlDBStructure.ServiceRow service;
            Assert.True(m_Dal.GetServiceById(5, out service));
            Assert.Equal(TORDAVEXServiceType.TrendSvc, service.ServiceType);
            Assert.Equal(5105, service.Port);
            // An unknown id returns false and sets the out row to null.
            Assert.False(m_Dal.GetServiceById(99, out service));
            Assert.Null(service);
        }

        [Fact]
        public void Settings_AnUnreachableDatabaseAnswersFalseWithTheError()
        {
            // The database name exists nowhere, so every query fails to connect.
            ITcData dal = new SqlServerData2005(TestDatabase.Server, "tc_no_such_database");
            bool allowed;
            string message;

            Assert.False(dal.GetWebAnonymousAccess(out allowed, out message));
            Assert.False(allowed);
            // The error message names the database it could not reach, and the out flag falls back
            // to false.
            Assert.Contains("tc_no_such_database", message);
        }
    }
}
