/*
 * Answers the web application's security questions by querying user, group, page, site and kiosk
 * tables. These cover password checks and expiry, user and group lookups, rank, module rights,
 * allowed pages, site settings and kiosk setup. Values are passed as @p0, @p1 in the order they
 * follow the query text. Lookups through get pass a fallback value; the read-style methods report
 * success as a bool with an error message; getKioskPages catches its own exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005 : ISecurityData
    {
        public bool login(string userName, byte[] passwordHash)
        {
            // Null is passed as the fallback, so a user name with no row hands MatchesStoredHash a
            // null stored hash; that helper does the actual comparison.
            return SqlServerSecurityData.MatchesStoredHash(get<byte[]>("SELECT pwd_hash FROM web_user WHERE user_name = @p0", null, literal(userName)), passwordHash);
        }

        public bool getPwdExpirationDate(string userName, out DateTime expirationDate)
        {
            // A missing row or a NULL column yields no DateTime, so expirationDate becomes
            // DateTime.MinValue. A stored 9999-12-31 equals DateTime.MaxValue.Date and becomes
            // DateTime.MaxValue; any other date passes through unchanged.
            object result = scalar("SELECT pwd_expires FROM web_user WHERE user_name = @p0", literal(userName));
            // "Never" is stored as the last day the column holds; the pages compare it with DateTime.MaxValue.
            expirationDate = result is DateTime ? ((DateTime)result == DateTime.MaxValue.Date ? DateTime.MaxValue : (DateTime)result) : DateTime.MinValue;
            // True only when a date was actually read.
            return result is DateTime;
        }

        public int getUserID(string userName)
        {
            return get("SELECT id FROM web_user WHERE user_name = @p0", -1, literal(userName));
        }

        public string getUserName(int userId)
        {
            return get("SELECT user_name FROM web_user WHERE id = @p0", string.Empty, userId);
        }

        public string getFullName(int userId)
        {
            // concat_ws joins the names with a space and skips NULLs, so a user whose last_name is
            // NULL gets just the first name, with no trailing space.
            return get("SELECT concat_ws(' ', first_name, last_name) FROM web_user WHERE id = @p0", string.Empty, userId);
        }

        public List<int> getUserGroups(int userId)
        {
            DataTable groups = new DataTable();
            fill(groups, "SELECT group_id FROM user_group WHERE user_id = @p0 ORDER BY group_id", userId);
            // Column 0 is group_id; the list comes back in ascending order and is empty for a user
            // in no group.
            return groups.AsEnumerable().Select(r => r.Field<int>(0)).ToList();
        }

        /// <summary>
        /// The highest rank of the user's groups (0 read-only, 1 contributor, 2 web administrator, 3 administrator).
        /// </summary>
        public int getLoginRank(int userId)
        {
            // With no groups, max yields NULL rather than no row; the 0 fallback is the read-only
            // rank.
            return get("SELECT max(g.rank) FROM user_group ug JOIN web_group g ON g.id = ug.group_id WHERE ug.user_id = @p0", 0, userId);
        }

        /// <summary>
        /// Whether one of the user's groups is granted the module.
        /// </summary>
        public bool hasModulePermissions(TCModules module, int userId)
        {
            // EXISTS always returns exactly one boolean row; the module enum is stored as its
            // integer value.
            return get("SELECT EXISTS(SELECT 1 FROM user_group ug JOIN group_module gm ON gm.group_id = ug.group_id WHERE ug.user_id = @p0 AND gm.module = @p1)",
                       false, userId, (int)module);
        }

        public bool GetGroupID(string groupName, ref int groupId)
        {
            string errorMessage = string.Empty;
            // The error text is dropped, so callers learn only whether the read succeeded.
            return read("SELECT id FROM web_group WHERE name = @p0", ref groupId, ref errorMessage, groupName);
        }

        public bool GetGroupRank(int groupId, ref int rank, ref string errorMessage)
        {
            return read("SELECT rank FROM web_group WHERE id = @p0", ref rank, ref errorMessage, groupId);
        }

        public bool DoesGroupHaveModulePermission(int groupId, TCModules module, ref bool hasPermission, ref string errorMessage)
        {
            return read("SELECT EXISTS(SELECT 1 FROM group_module WHERE group_id = @p0 AND module = @p1)", ref hasPermission, ref errorMessage, groupId, (int)module);
        }

        /// <summary>
        /// Appends the pages and folders granted to the user's groups; a page's address is ~/sites/dbName/id.aspx.
        /// </summary>
        public void getUserAllowedPages(int userId, string dbName, NavigationDS.NavigationDataTable pages)
        {
            // DISTINCT removes duplicates when several of the user's groups grant the same page.
            // The quoted aliases match the table's ID, Title, Url and Parent columns. Folders get
            // a NULL Url; user 7 on dbName "main" with page 12 gives ~/sites/main/12.aspx.
            fill(pages, "SELECT DISTINCT p.id AS \"ID\", p.title AS \"Title\", CASE WHEN p.folder THEN NULL ELSE '~/sites/' || @p1 || '/' || p.id || '.aspx' END AS \"Url\", " +
                        "p.parent_id AS \"Parent\" FROM page p JOIN group_page gp ON gp.page_id = p.id JOIN user_group ug ON ug.group_id = gp.group_id " +
                        "WHERE ug.user_id = @p0 ORDER BY 1", userId, dbName);
        }

        /// <summary>
        /// The user's home page, 0 for the site default.
        /// </summary>
        public int ReadUsersDefaultPageID(int userId)
        {
            return get("SELECT default_page FROM web_user WHERE id = @p0", 0, userId);
        }

        public bool GetWebAnonymousAccess(out bool allowed, out string errorMessage)
        {
            // The out parameters must be assigned before they can be passed on by ref to read.
            allowed = false;
            errorMessage = string.Empty;
            return read("SELECT anonymous_access FROM site", ref allowed, ref errorMessage);
        }

        public bool GetWebPageInactivityTime(out int seconds, out string errorMessage)
        {
            // Assigned first for the same reason: read takes them by ref.
            seconds = 0;
            errorMessage = string.Empty;
            return read("SELECT inactivity_seconds FROM site", ref seconds, ref errorMessage);
        }

        /// <summary>
        /// The kiosk at the client's address, -1 when the address is no kiosk.
        /// </summary>
        public int getKioskId(string clientAddress)
        {
            return get("SELECT id FROM kiosk WHERE address = @p0", -1, clientAddress);
        }

        /// <summary>
        /// Seconds each kiosk page is shown.
        /// </summary>
        public int getKioskPageDisplayTime(int kioskId)
        {
            return get("SELECT display_time FROM kiosk WHERE id = @p0", 0, kioskId);
        }

        /// <summary>
        /// The kiosk's pages in display order, in column PageID.
        /// </summary>
        public bool getKioskPages(int kioskId, out DataTable pages, out string errorMessage)
        {
            pages = new DataTable();
            errorMessage = string.Empty;
            try
            {
                // Sorting by page_id after position keeps pages with equal positions in a fixed
                // order.
                fill(pages, "SELECT page_id AS \"PageID\" FROM kiosk_page WHERE kiosk_id = @p0 ORDER BY position, page_id", kioskId);
                return true;
            }
            catch (Exception ex)
            {
                // Failures come back as false with the exception text instead of being thrown;
                // pages is still a non-null table.
                errorMessage = ex.Message;
                return false;
            }
        }
    }
}
