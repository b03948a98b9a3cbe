/*
 * Declares the security lookups a data source must supply: sign-in, user and group details, module
 * permissions, allowed and kiosk pages, and the site's access settings. Two styles are mixed. Some
 * methods return a bool for success and pass their results and an error message through out or ref
 * parameters, while others return the value itself.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Users, security groups, module permissions, allowed pages and the site's access settings (anonymous, kiosk, inactivity).
    /// </summary>
    public partial interface ISecurityData
    {
        bool login(string userName, byte[] passwordHash);
        bool getPwdExpirationDate(string userName, out DateTime expirationDate);
        int getUserID(string userName);
        string getUserName(int userId);
        string getFullName(int userId);
        List<int> getUserGroups(int userId);
        int getLoginRank(int userId);
        bool hasModulePermissions(TCModules module, int userId);
        bool GetGroupID(string groupName, ref int groupId);
        bool GetGroupRank(int groupId, ref int rank, ref string errorMessage);
        bool DoesGroupHaveModulePermission(int groupId, TCModules module, ref bool hasPermission, ref string errorMessage);
        /// <summary>
        /// Fills a table the caller supplies instead of returning one, so the caller must create it
        /// first.
        /// </summary>
        void getUserAllowedPages(int userId, string dbName, NavigationDS.NavigationDataTable pages);
        int ReadUsersDefaultPageID(int userId);
        bool GetWebAnonymousAccess(out bool allowed, out string errorMessage);
        bool GetWebPageInactivityTime(out int seconds, out string errorMessage);
        int getKioskId(string clientAddress);
        int getKioskPageDisplayTime(int kioskId);
        bool getKioskPages(int kioskId, out DataTable pages, out string errorMessage);
    }
}
