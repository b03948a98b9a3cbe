/*
 * Drives the WebAdmin and NewUser pages through Portal.Host, either as the full administrator or
 * with a hand-built session for a restricted one. It seeds users, groups and pages straight into
 * the portal database with Portal.Sql, then checks both the rendered HTML and the rows the pages
 * wrote, using single-value queries. Every postback is built from the PortalResponse before it, so
 * each test's Get and Post calls must run in the order shown. Test users carry ua_ names that
 * differ per test, and the helpers look rows up by those names.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Npgsql;
using NortaZo.TC.DAL;
using NortaZo.TC.Tests;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>User administration behind the licence check: the web admin page (WebAdmin) and the add/edit user page (NewUser).</summary>
    public class UserAdminTests
    {
        /// <summary>
        /// Server-side name prefix of the content controls. Form field keys and event targets are
        /// built by appending a control id, so Page + "bSave" gives
        /// ctl00$ContentPlaceHolder1$bSave, while the rendered element ids use underscores, as in
        /// ContentPlaceHolder1_lError.
        /// </summary>
        private const string Page = "ctl00$ContentPlaceHolder1$";

        // A user with the groups named; its id.
        private static int AddUser(string name, params string[] groups)
        {
            // Two statements run in one call: first the user row, then one user_group row per
            // named group found in web_group through the filtered cross join. With groups
            // Operators and Viewers the IN list becomes ('Operators','Viewers'). A name missing
            // from web_group adds no row.
            Portal.Sql("INSERT INTO web_user (user_name, first_name, last_name, pwd_hash, pwd_expires) VALUES ('" + name + "', 'First', 'Last', '\\x00', '2099-12-31');" +
                       "INSERT INTO user_group SELECT u.id, g.id FROM web_user u, web_group g WHERE u.user_name = '" + name + "' AND g.name IN ('" + string.Join("','", groups) + "')");
            // The id is read back by user name, so the name must be unique in web_user. If no row
            // is found, Query returns null and int.Parse throws.
            return int.Parse(Query("SELECT id FROM web_user WHERE user_name = '" + name + "'"));
        }

        /// <summary>
        /// Opens its own connection for each call and returns the first column of the first row as
        /// text. No row gives null, and a SQL NULL comes back as DBNull, whose ToString is an empty
        /// string.
        /// </summary>
        private static string Query(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(SqlServerData2005.ConnectionString(TestDatabase.Server, Portal.DbName)))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar()?.ToString();
            }
        }

        private static string GroupsOf(string user)
        {
            // string_agg, sorted by name, yields a comma list such as "Operators,Viewers" for a
            // user in both groups. A user with no groups gives SQL NULL, which Query turns into an
            // empty string.
            return Query("SELECT string_agg(g.name, ',' ORDER BY g.name) FROM user_group ug JOIN web_group g ON g.id = ug.group_id JOIN web_user u ON u.id = ug.user_id WHERE u.user_name = '" + user + "'");
        }

        private static string GroupId(string group)
        {
            // The id stays text because it is only used as a query string value or a form field
            // value.
            return Query("SELECT id FROM web_group WHERE name = '" + group + "'");
        }

        // The __doPostBack target of the link with the given text in the row of the given text.
        private static string LinkTarget(PortalResponse page, string row, string link)
        {
            // Finds the cell whose text is exactly row. From there it lazily finds, without
            // crossing a </tr>, the first __doPostBack anchor whose text is link. The &#39; pieces
            // match the HTML-encoded quotes of the rendered href, group 1 captures the target up
            // to the next &, and Singleline lets the dot span line breaks within the row.
            Match match = Regex.Match(page.Body, ">" + Regex.Escape(row) + "</td>(?:(?!</tr>).)*?__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">" + link + "<", RegexOptions.Singleline);
            // Fails with a message naming the link and the row, instead of returning an empty
            // target that would post nothing useful.
            Assert.True(match.Success, link + " of " + row);
            return match.Groups[1].Value;
        }

        [Fact]
        public void WebAdminListsTheUsersOfTheChosenGroup()
        {
            AddUser("ua_list_op", "Operators");
            AddUser("ua_list_view", "Viewers");

            // With no group chosen, the list shows users of every group except the Admin account,
            // and offers no Remove from Group link.
            PortalResponse all = Portal.Host.Get("WebAdmin.aspx", session: Portal.AdminSession());
            Assert.Contains(">ua_list_op<", all.Body);
            Assert.Contains(">ua_list_view<", all.Body);
            Assert.DoesNotContain(">Admin<", all.Body);
            Assert.DoesNotContain("Remove from Group", all.Body);

            // Picking Viewers in DD_GROUPS, posted as the event target, narrows the list to that
            // group's users and adds the per-group remove link.
            PortalResponse viewers = Portal.Host.Post("WebAdmin.aspx", all, new Dictionary<string, string> { { Page + "DD_GROUPS", GroupId("Viewers") } }, Page + "DD_GROUPS");
            Assert.DoesNotContain(">ua_list_op<", viewers.Body);
            Assert.Contains(">ua_list_view<", viewers.Body);
            Assert.Contains("Remove from Group", viewers.Body);
        }

        [Fact]
        public void WebAdminRemovesAUserFromAGroupButNotFromItsLastOne()
        {
            int id = AddUser("ua_rem", "Operators", "Viewers");

            // rem and grp in the query string remove the user from one group on a plain GET.
            // Removing Viewers leaves Operators and no error text.
            PortalResponse removed = Portal.Host.Get("WebAdmin.aspx", "rem=" + id + "&grp=" + GroupId("Viewers"), Portal.AdminSession());
            Assert.Equal("Operators", GroupsOf("ua_rem"));
            Assert.Equal("", removed.Text("ContentPlaceHolder1_lError"));
            Assert.Contains(">ua_rem<", removed.Body);

            // Removing the user's only remaining group is refused, and the membership stays as it
            // was.
            PortalResponse refused = Portal.Host.Get("WebAdmin.aspx", "rem=" + id + "&grp=" + GroupId("Operators"), Portal.AdminSession());
            Assert.Equal("Operators", GroupsOf("ua_rem"));
            Assert.StartsWith("The user must belong to atleast 1 group", refused.Text("ContentPlaceHolder1_lError"));
        }

        [Fact]
        public void WebAdminDeletesAUserAfterConfirmation()
        {
            int id = AddUser("ua_del", "Operators");

            // del alone only shows the confirmation, and the user's row is not listed while it is
            // shown.
            PortalResponse confirm = Portal.Host.Get("WebAdmin.aspx", "del=" + id, Portal.AdminSession());
            Assert.Contains("Do you really want to delete this user?", confirm.Body);
            Assert.DoesNotContain(">ua_del<", confirm.Body);

            // The Delete button post repeats the same del query. It removes the row, logs the
            // deletion under the acting account (Admin here), then redirects back to the list.
            PortalResponse deleted = Portal.Host.Post("WebAdmin.aspx", confirm, new Dictionary<string, string> { { Page + "btnDel", "Delete" } }, query: "del=" + id);
            Assert.Equal(302, deleted.Status);
            Assert.EndsWith("/WebAdmin.aspx", deleted.Location);
            Assert.Equal("0", Query("SELECT count(*) FROM web_user WHERE user_name = 'ua_del'"));
            Assert.Equal("Admin", Query("SELECT user_name FROM audit_log WHERE message = 'Deleted user ''ua_del''.'"));
        }

        [Fact]
        public void WebAdminRefusesToRemoveOrDeleteTheAdminAccount()
        {
            string id = Query("SELECT id FROM web_user WHERE user_name = 'Admin'");
            // The remove and delete paths both reject the Admin account by its id, so its single
            // Administrators membership survives both attempts.
            PortalResponse removed = Portal.Host.Get("WebAdmin.aspx", "rem=" + id + "&grp=" + GroupId("Administrators"), Portal.AdminSession());
            Assert.Equal("You cannot edit the Admin Account.", removed.Text("ContentPlaceHolder1_lError"));

            PortalResponse confirm = Portal.Host.Get("WebAdmin.aspx", "del=" + id, Portal.AdminSession());
            PortalResponse deleted = Portal.Host.Post("WebAdmin.aspx", confirm, new Dictionary<string, string> { { Page + "btnDel", "Delete" } }, query: "del=" + id);
            Assert.Equal("You cannot delete the Admin Account.", deleted.Text("ContentPlaceHolder1_lError"));
            Assert.Equal("Administrators", GroupsOf("Admin"));
        }

        // The add page with the group chosen (which enables saving), then saved with the fields given (after what happens meanwhile).
        private static PortalResponse SaveNewUser(string user, string password, string confirm, System.Action meanwhile = null)
        {
            // Makes three requests: the empty add page, a DD_GROUPS postback choosing Operators,
            // and the Save post with the names and both password fields. The meanwhile action runs
            // between the second and the third.
            PortalResponse page = Portal.Host.Get("NewUser.aspx", session: Portal.AdminSession());
            Assert.Equal("Add User", page.Text("ContentPlaceHolder1_lblHeader"));
            page = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string> { { Page + "DD_GROUPS", GroupId("Operators") } }, Page + "DD_GROUPS");
            meanwhile?.Invoke();
            // The last name O'Brien carries a quote, so the tests can check how it is stored and
            // how it is displayed.
            return Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string>
            {
                { Page + "txtFirstName", "Ann" }, { Page + "txtLastName", "O'Brien" }, { Page + "txtUserName", user },
                { Page + "txtPass1", password }, { Page + "txtPass2", confirm }, { Page + "bSave", "Save" }
            });
        }

        [Fact]
        public void NewUserAddsAUserToTheChosenGroup()
        {
            PortalResponse saved = SaveNewUser("ua_new", "secret1", "secret1");

            // O''Brien is the SQL escape of the quote, so this query finds the row only if the
            // last name was stored as O'Brien.
            string id = Query("SELECT id FROM web_user WHERE user_name = 'ua_new' AND first_name = 'Ann' AND last_name = 'O''Brien'");
            Assert.NotNull(id);
            // Checks the stored password through the DAL's login, called with the HashText of
            // secret1.
            Assert.True(new SqlServerData2005(TestDatabase.Server, Portal.DbName).login("ua_new", SqlServerSecurityData.HashText("secret1")));
            Assert.Equal("Operators", GroupsOf("ua_new"));
            Assert.Equal(302, saved.Status);
            // After saving, the page redirects to its edit mode for the new id with suc=1, which
            // the next request shows as the success message.
            Assert.EndsWith("NewUser.aspx?id=" + id + "&suc=1", saved.Location);

            PortalResponse edit = Portal.Host.Get("NewUser.aspx", "id=" + id + "&suc=1", Portal.AdminSession());
            Assert.StartsWith("User has been added successfully", edit.Text("ContentPlaceHolder1_lSuccess"));
            Assert.Equal("Edit User", edit.Text("ContentPlaceHolder1_lblHeader"));
            Assert.Equal("O'Brien", edit.Fields()[Page + "txtLastName"]);
            // On WebAdmin the same last name appears HTML-encoded.
            Assert.Contains(">O&#39;Brien<", Portal.Host.Get("WebAdmin.aspx", session: Portal.AdminSession()).Body);
        }

        [Fact]
        public void NewUserRefusesATakenNameAndPasswordsThatDiffer()
        {
            // Admin already exists and the two passwords differ, so a single save reports both
            // errors and adds no second Admin row.
            PortalResponse refused = SaveNewUser("Admin", "secret1", "secret2");

            Assert.Contains("The username is already in use, please try another username", refused.Body);
            Assert.Contains("Confirm Password did not match Password, please try again", refused.Body);
            Assert.Equal("1", Query("SELECT count(*) FROM web_user WHERE user_name = 'Admin'"));
        }

        [Fact]
        public void NewUserRefusesABlankPasswordAfterAnotherSessionOpenedAnEditPage()
        {
            int id = AddUser("ua_other", "Operators");
            try
            {
                // The meanwhile step opens ua_other's edit page in another admin session, between
                // choosing the group and saving. The blank password of the new user must still be
                // refused.
                PortalResponse refused = SaveNewUser("ua_blank", string.Empty, string.Empty, () => Portal.Host.Get("NewUser.aspx", "id=" + id, Portal.AdminSession()));

                Assert.Contains("Password cannot be blank.", refused.Body);
                Assert.Equal("0", Query("SELECT count(*) FROM web_user WHERE user_name = 'ua_blank'"));
            }
            finally
            {
                // Removes both users even when an assertion fails; ua_blank would exist here only
                // if the save had gone through.
                Portal.Sql("DELETE FROM web_user WHERE user_name IN ('ua_other', 'ua_blank')");
            }
        }

        [Fact]
        public void NewUserEditsNamePasswordExpiryAndHomePage()
        {
            int id = AddUser("ua_edit", "Operators");
            // Folder 30 (Plant) with child 31 (Boiler), both granted to Operators, give the home
            // page menu entries to pick from.
            Portal.Sql("INSERT INTO page (id, title, folder) VALUES (30, 'Plant', true); INSERT INTO page (id, title, parent_id) VALUES (31, 'Boiler', 30);" +
                       "INSERT INTO group_page SELECT g.id, p.id FROM web_group g, page p WHERE g.name = 'Operators' AND p.id IN (30, 31)");
            PortalResponse page = Portal.Host.Get("NewUser.aspx", "id=" + id, Portal.AdminSession());
            Assert.Equal("ua_edit", page.Fields()[Page + "txtUserName"]);
            // AddUser sets no default_page, and for such a user the home page field reads site
            // default.
            Assert.Equal("site default", page.Fields()[Page + "TextBoxHomePage"]);

            // Switches the expiration choice to Custom Date by postback. The later save then takes
            // pwd_expires from the expirationDateCalendar field.
            page = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string> { { Page + "comboBoxPwdExpiration", "Custom Date" } }, Page + "comboBoxPwdExpiration", query: "id=" + id);
            // The RadMenu1 postback with this argument picks the entry the next assertion shows as
            // the path Plant\Boiler.
            page = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string> { { "__EVENTARGUMENT", "0:1:0" } }, Page + "RadMenu1", query: "id=" + id);
            Assert.Equal("Plant\\Boiler", page.Fields()[Page + "TextBoxHomePage"]);
            PortalResponse saved = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string>
            {
                { Page + "txtFirstName", "Bea" }, { Page + "txtUserName", "ua_edited" }, { Page + "txtPass1", "newpass" }, { Page + "txtPass2", "newpass" },
                { Page + "expirationDateCalendar", "2031-05-20" }, { Page + "bSave", "Save" }
            }, query: "id=" + id);

            Assert.Equal(302, saved.Status);
            Assert.EndsWith("NewUser.aspx?id=" + id + "&suc=2", saved.Location);
            // One concatenated value checks the new user name, first name, expiry and default_page
            // 31, the Boiler page id.
            Assert.Equal("ua_edited|Bea|2031-05-20|31", Query("SELECT user_name || '|' || first_name || '|' || pwd_expires || '|' || default_page FROM web_user WHERE id = " + id));
            Assert.True(new SqlServerData2005(TestDatabase.Server, Portal.DbName).login("ua_edited", SqlServerSecurityData.HashText("newpass")));
            // The audit message names the user by its new name and records the expiry change.
            Assert.Equal("Admin", Query("SELECT user_name FROM audit_log WHERE message = 'Edited user ''ua_edited'': Password Expiration Date was changed.'"));
            PortalResponse edited = Portal.Host.Get("NewUser.aspx", "id=" + id + "&suc=2", Portal.AdminSession());
            Assert.StartsWith("User has been edited successfully", edited.Text("ContentPlaceHolder1_lSuccess"));
            Assert.Equal("Plant\\Boiler", edited.Fields()[Page + "TextBoxHomePage"]);
        }

        [Fact]
        public void NewUserEnablesSaveOnceAFieldChanges()
        {
            int id = AddUser("ua_change", "Operators");
            PortalResponse page = Portal.Host.Get("NewUser.aspx", "id=" + id, Portal.AdminSession());
            // An unchanged edit page renders Save disabled.
            Assert.Matches("<input[^>]*name=\"ctl00\\$ContentPlaceHolder1\\$bSave\"[^>]*disabled", page.Body);
            // The page's script, on any input: the hidden status "true" and Save enabled.
            Assert.Matches("addEventListener\\(\"input\",[^}]*hfBSaveStatus\"\\)\\.value = \"true\";[^}]*bSave\"\\)\\.disabled = false;", page.Body);

            // Any postback then keeps Save enabled.
            page = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string> { { Page + "txtFirstName", "Cleo" }, { Page + "hfBSaveStatus", "true" } }, query: "id=" + id);
            // Posting hfBSaveStatus as true stands in for what the page's script sets on input,
            // and the server then renders Save enabled.
            Assert.DoesNotMatch("<input[^>]*name=\"ctl00\\$ContentPlaceHolder1\\$bSave\"[^>]*disabled", page.Body);
            // This Save post does not send the first name again, yet Cleo is saved, so the value
            // posted one step earlier carries over into the save.
            PortalResponse saved = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string> { { Page + "bSave", "Save" } }, query: "id=" + id);
            Assert.Equal(302, saved.Status);
            Assert.Equal("Cleo", Query("SELECT first_name FROM web_user WHERE id = " + id));
        }

        [Fact]
        public void NewUserAttachesAndDetachesGroups()
        {
            int id = AddUser("ua_groups", "Operators");
            PortalResponse page = Portal.Host.Get("NewUser.aspx", "id=" + id, Portal.AdminSession());

            // The Assign link in the Viewers row is posted as the event target with no extra
            // fields, and the group is attached at once, before any save.
            page = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string>(), LinkTarget(page, "Viewers", "Assign"), query: "id=" + id);
            Assert.Equal("Operators,Viewers", GroupsOf("ua_groups"));

            // Remove in the Operators row detaches that group, leaving only Viewers, and the page
            // still offers Assign.
            page = Portal.Host.Post("NewUser.aspx", page, new Dictionary<string, string>(), LinkTarget(page, "Operators", "Remove"), query: "id=" + id);
            Assert.Equal("Viewers", GroupsOf("ua_groups"));
            Assert.Contains("Assign", page.Body);
        }

        [Fact]
        public void RestrictedAdministratorManagesOnlyTheUsersOfItsPermittedGroups()
        {
            // ua_WebAdmins has rank 2 and, through permitted_group, may manage only the Operators
            // group.
            Portal.Sql("INSERT INTO web_group (name, rank) VALUES ('ua_WebAdmins', 2); INSERT INTO permitted_group SELECT a.id, g.id FROM web_group a, web_group g WHERE a.name = 'ua_WebAdmins' AND g.name = 'Operators'");
            int admin = AddUser("ua_webadmin", "ua_WebAdmins");
            int inside = AddUser("ua_inside", "Operators");
            int outside = AddUser("ua_outside", "Viewers");
            // The session acts as a login by ua_webadmin: loggedin set, its id as RefID, rank 2 in
            // rk, and its user name.
            Dictionary<string, object> session = new Dictionary<string, object> { { "loggedin", true }, { "RefID", admin }, { "rk", 2 }, { "User", "ua_webadmin" } };

            PortalResponse list = Portal.Host.Get("WebAdmin.aspx", session: session);
            Assert.Contains(">ua_inside<", list.Body);
            Assert.DoesNotContain(">ua_outside<", list.Body);

            // A user in a permitted group opens with its name in H_username. A user outside those
            // groups gets no header and no trace of its name.
            Assert.Equal("ua_inside", Portal.Host.Get("NewUser.aspx", "id=" + inside, session).Fields()[Page + "H_username"]);
            PortalResponse refused = Portal.Host.Get("NewUser.aspx", "id=" + outside, session);
            Assert.Equal("", refused.Text("ContentPlaceHolder1_lblHeader"));
            Assert.DoesNotContain("ua_outside", refused.Body);

            // Deleting ua_outside is refused even after confirmation, and its group row remains.
            PortalResponse confirm = Portal.Host.Get("WebAdmin.aspx", "del=" + outside, session);
            PortalResponse delete = Portal.Host.Post("WebAdmin.aspx", confirm, new Dictionary<string, string> { { Page + "btnDel", "Delete" } }, query: "del=" + outside);
            Assert.StartsWith("You do not have permissions to remove this user", delete.Text("ContentPlaceHolder1_lError"));
            Assert.Equal("Viewers", GroupsOf("ua_outside"));

            int both = AddUser("ua_both", "Operators", "Viewers");
            // A user who is also in a permitted group still cannot be removed from the
            // non-permitted one.
            PortalResponse notPermitted = Portal.Host.Get("WebAdmin.aspx", "rem=" + both + "&grp=" + GroupId("Viewers"), session);
            Assert.StartsWith("You do not have permissions to remove this user", notPermitted.Text("ContentPlaceHolder1_lError"));
            Assert.Equal("Operators,Viewers", GroupsOf("ua_both"));
        }
    }
}
