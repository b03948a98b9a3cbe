/*
 * Declares the user administration members of ISecurityData: user lookups, creation, edits and
 * removal, group membership, group lists, the pages a group may open, and a user's default page.
 * Reads and edits address a user by name, while membership and permission checks use ids. Lists
 * are written into DataTables the caller passes.
 */
using System;
using System.Data;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// User administration from the web portal: users, their groups, passwords, security question and home page.
    /// The group tables are filled by column name (ID, Name, RoleTypeID = the group's rank).
    /// </summary>
    public partial interface ISecurityData
    {
        bool setPwdExpirationDate(string userName, DateTime expirationDate);
        bool userExist(string userName);
        int getAssignCount(int userId);
        bool checkPermissions(int adminId, int userId);
        void getUser(string userName, DataTable user);
        void getUserList(DataTable users, int groupId);
        /// <summary>
        /// The password and answer travel only as byte arrays. questionId is nullable, so a user
        /// can be created with no security question.
        /// </summary>
        void createUser(string firstName, string lastName, string userName, byte[] passwordHash, int? questionId, byte[] answerHash, int defaultPage, string modifiedBy, TordavexModule module);
        /// <summary>
        /// The four editUser overloads differ only in which of passwordHash and
        /// questionId/answerHash they carry besides the names.
        /// </summary>
        void editUser(string oldUserName, string firstName, string lastName, string userName, string modifiedBy, TordavexModule module);
        void editUser(string oldUserName, string firstName, string lastName, string userName, byte[] passwordHash, string modifiedBy, TordavexModule module);
        void editUser(string oldUserName, string firstName, string lastName, string userName, int? questionId, byte[] answerHash, string modifiedBy, TordavexModule module);
        void editUser(string oldUserName, string firstName, string lastName, string userName, byte[] passwordHash, int? questionId, byte[] answerHash, string modifiedBy, TordavexModule module);
        void removeUser(string userName, string modifiedBy, TordavexModule module);
        /// <summary>
        /// createUser, editUser, removeUser, attachUsers and unattachUsers each take modifiedBy and
        /// a TordavexModule.
        /// </summary>
        void attachUsers(int groupId, int userId, string modifiedBy, TordavexModule module);
        void unattachUsers(int groupId, int userId, string modifiedBy, TordavexModule module);
        void getAllGroups(DataTable groups);
        void GetAllGroupsAssignableFromWebAdmin(DataTable groups);
        void getPermittedGroups(DataTable groups, int userId);
        void getGroupAllowedPages(int groupId, string dbName, NavigationDS.NavigationDataTable pages);
        int getDefaultPage(string userName);
        void setDefaultPage(string userName, int pageId);
    }
}
