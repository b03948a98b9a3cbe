using System;
using System.Data;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005
    {
        private const string GROUP_COLUMNS = "g.id AS \"ID\", g.name AS \"Name\", g.rank AS \"RoleTypeID\"";

        public bool setPwdExpirationDate(string userName, DateTime expirationDate)
        {
            return get("UPDATE web_user SET pwd_expires = @p1 WHERE user_name = @p0 RETURNING true", false, literal(userName), expirationDate.Date);
        }

        public bool userExist(string userName)
        {
            return get("SELECT EXISTS(SELECT 1 FROM web_user WHERE user_name = @p0)", false, userName);
        }

        /// <summary>
        /// The number of groups the user belongs to.
        /// </summary>
        public int getAssignCount(int userId)
        {
            return get("SELECT count(*)::integer FROM user_group WHERE user_id = @p0", 0, userId);
        }

        /// <summary>
        /// Whether the administrator may change the user: an administrator (rank 3) any user, a web administrator
        /// the users of the groups permitted to one of its groups.
        /// </summary>
        public bool checkPermissions(int adminId, int userId)
        {
            return getLoginRank(adminId) >= 3
                || get("SELECT EXISTS(SELECT 1 FROM user_group a JOIN permitted_group p ON p.group_id = a.group_id " +
                       "JOIN user_group u ON u.group_id = p.permitted_group_id WHERE a.user_id = @p0 AND u.user_id = @p1)", false, adminId, userId);
        }

        /// <summary>
        /// Appends the user's row: FirstName, LastName, UserName, QuestionID (null without a security question).
        /// </summary>
        public void getUser(string userName, DataTable user)
        {
            fill(user, "SELECT first_name AS \"FirstName\", last_name AS \"LastName\", user_name AS \"UserName\", question_id AS \"QuestionID\" " +
                       "FROM web_user WHERE user_name = @p0", userName);
        }

        /// <summary>
        /// Appends the users of the group: ID, UserName, FirstName, LastName.
        /// </summary>
        public void getUserList(DataTable users, int groupId)
        {
            fill(users, "SELECT u.id AS \"ID\", u.user_name AS \"UserName\", coalesce(u.first_name, '') AS \"FirstName\", coalesce(u.last_name, '') AS \"LastName\" " +
                        "FROM web_user u JOIN user_group ug ON ug.user_id = u.id WHERE ug.group_id = @p0 ORDER BY u.user_name", groupId);
        }

        /// <summary>
        /// Adds the user; its password never expires until setPwdExpirationDate says otherwise.
        /// </summary>
        public void createUser(string firstName, string lastName, string userName, byte[] passwordHash, int? questionId, byte[] answerHash, int defaultPage, string modifiedBy, TordavexModule module)
        {
            scalar("INSERT INTO web_user (first_name, last_name, user_name, pwd_hash, pwd_expires, question_id, answer_hash, default_page) " +
                   "VALUES (@p0, @p1, @p2, @p3, '9999-12-31', @p4, @p5, @p6)", literal(firstName), literal(lastName), literal(userName),
                   SqlServerSecurityData.StoredHash(passwordHash), questionId, SqlServerSecurityData.StoredHash(answerHash), defaultPage);
            audit(module, modifiedBy, "Added user '" + literal(userName) + "'.");
        }

        public void editUser(string oldUserName, string firstName, string lastName, string userName, string modifiedBy, TordavexModule module)
        {
            editUser(oldUserName, firstName, lastName, userName, null, false, null, null, modifiedBy, module);
        }

        public void editUser(string oldUserName, string firstName, string lastName, string userName, byte[] passwordHash, string modifiedBy, TordavexModule module)
        {
            editUser(oldUserName, firstName, lastName, userName, passwordHash, false, null, null, modifiedBy, module);
        }

        public void editUser(string oldUserName, string firstName, string lastName, string userName, int? questionId, byte[] answerHash, string modifiedBy, TordavexModule module)
        {
            editUser(oldUserName, firstName, lastName, userName, null, true, questionId, answerHash, modifiedBy, module);
        }

        public void editUser(string oldUserName, string firstName, string lastName, string userName, byte[] passwordHash, int? questionId, byte[] answerHash, string modifiedBy, TordavexModule module)
        {
            editUser(oldUserName, firstName, lastName, userName, passwordHash, true, questionId, answerHash, modifiedBy, module);
        }

        // Names always; the password when given; the security question (none when null) when setQuestion.
        private void editUser(string oldUserName, string firstName, string lastName, string userName, byte[] passwordHash, bool setQuestion, int? questionId, byte[] answerHash, string modifiedBy, TordavexModule module)
        {
            scalar("UPDATE web_user SET first_name = @p1, last_name = @p2, user_name = @p3, pwd_hash = coalesce(@p4, pwd_hash), " +
                   "question_id = CASE WHEN @p5 THEN @p6 ELSE question_id END, answer_hash = CASE WHEN @p5 THEN @p7 ELSE answer_hash END WHERE user_name = @p0",
                   literal(oldUserName), literal(firstName), literal(lastName), literal(userName), SqlServerSecurityData.StoredHash(passwordHash), setQuestion, questionId,
                   SqlServerSecurityData.StoredHash(answerHash));
            audit(module, modifiedBy, "Edited user '" + literal(userName) + "'.");
        }

        public void removeUser(string userName, string modifiedBy, TordavexModule module)
        {
            scalar("DELETE FROM web_user WHERE user_name = @p0", userName);
            audit(module, modifiedBy, "Deleted user '" + userName + "'.");
        }

        public void attachUsers(int groupId, int userId, string modifiedBy, TordavexModule module)
        {
            scalar("INSERT INTO user_group VALUES (@p1, @p0) ON CONFLICT DO NOTHING", groupId, userId);
            audit(module, modifiedBy, "Added user '" + getUserName(userId) + "' to group '" + groupName(groupId) + "'.");
        }

        public void unattachUsers(int groupId, int userId, string modifiedBy, TordavexModule module)
        {
            scalar("DELETE FROM user_group WHERE group_id = @p0 AND user_id = @p1", groupId, userId);
            audit(module, modifiedBy, "Removed user '" + getUserName(userId) + "' from group '" + groupName(groupId) + "'.");
        }

        public void getAllGroups(DataTable groups)
        {
            fill(groups, "SELECT " + GROUP_COLUMNS + " FROM web_group g ORDER BY g.name");
        }

        /// <summary>
        /// Every group but the one anonymous visitors get.
        /// </summary>
        public void GetAllGroupsAssignableFromWebAdmin(DataTable groups)
        {
            fill(groups, "SELECT " + GROUP_COLUMNS + " FROM web_group g WHERE g.name <> 'Anonymous' ORDER BY g.name");
        }

        /// <summary>
        /// The groups permitted to the user's groups: those whose users it may manage.
        /// </summary>
        public void getPermittedGroups(DataTable groups, int userId)
        {
            fill(groups, "SELECT DISTINCT " + GROUP_COLUMNS + " FROM web_group g JOIN permitted_group p ON p.permitted_group_id = g.id " +
                         "JOIN user_group ug ON ug.group_id = p.group_id WHERE ug.user_id = @p0 ORDER BY 2", userId);
        }

        /// <summary>
        /// Appends the pages and folders granted to the group, as getUserAllowedPages does for a user.
        /// </summary>
        public void getGroupAllowedPages(int groupId, string dbName, NavigationDS.NavigationDataTable pages)
        {
            fill(pages, "SELECT p.id AS \"ID\", p.title AS \"Title\", CASE WHEN p.folder THEN NULL ELSE '~/sites/' || @p1 || '/' || p.id || '.aspx' END AS \"Url\", " +
                        "p.parent_id AS \"Parent\" FROM page p JOIN group_page gp ON gp.page_id = p.id WHERE gp.group_id = @p0 ORDER BY 1", groupId, dbName);
        }

        /// <summary>
        /// The user's home page, 0 for the site default.
        /// </summary>
        public int getDefaultPage(string userName)
        {
            return get("SELECT default_page FROM web_user WHERE user_name = @p0", 0, userName);
        }

        public void setDefaultPage(string userName, int pageId)
        {
            scalar("UPDATE web_user SET default_page = @p1 WHERE user_name = @p0", literal(userName), pageId);
        }

        // The user pages hand names as SQL literal text, each quote doubled ("O''Brien"): the name is the text it stands for.
        private static string literal(string text)
        {
            return text?.Replace("''", "'");
        }

        private string groupName(int groupId)
        {
            return get("SELECT name FROM web_group WHERE id = @p0", string.Empty, groupId);
        }

        // Records the change in the audit log as made by modifiedBy.
        private void audit(TordavexModule module, string modifiedBy, string message)
        {
            string errorMessage = string.Empty;
            CreateAuditLogAction(DateTime.Now, module, modifiedBy, message, ref errorMessage);
        }
    }
}
