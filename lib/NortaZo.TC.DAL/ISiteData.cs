/*
 * Declares the site lookups: the database name, the site name, the display switches, a page's
 * display type, and the services registered for the site, read by id or by type into
 * TotalControlDBStructure rows.
 */
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The site: its name and display settings and the TORDAVEX services registered for it.
    /// </summary>
    public partial interface ISiteData
    {
        string DBName { get; }
        string getSiteName();
        void GetSmeServiceInfo(out string address, out int port, out int serviceId);
        void GetNotificationServiceInfo(out string address, out int port, out int serviceId);
        bool HeaderVisible();
        bool FooterVisible();
        bool MenuVisible();
        bool GetFinalDisplayTypeForPage(int pageId, ref PageDisplayType displayType, ref string errorMessage);
        bool GetUserMayOverrideRenderer(ref bool mayOverride, ref string errorMessage);
        bool ReadShowHelpButton(ref bool show, ref string errorMessage);
        bool ReadShowMinimalStatusIcons(ref bool show, ref string errorMessage);
        bool GetServiceById(int serviceId, out TotalControlDBStructure.ServiceRow service);
        /// <summary>
        /// The out table is produced by the call, so the caller passes no table in, unlike
        /// getUserAllowedPages.
        /// </summary>
        void GetServicesByType(TORDAVEXServiceType serviceType, out TotalControlDBStructure.ServiceDataTable services);
    }
}
