/*
 * Reads site-wide settings from the site table and looks up registered services.
 * GetFinalDisplayTypeForPage prefers a page's own display type over the site's. The service
 * lookups share SELECT_SERVICE. serviceInfo goes through GetServicesByType and takes the lowest-id
 * service of a type, throwing when there is none. That is how GetSmeServiceInfo and
 * GetNotificationServiceInfo get their address, port and id.
 */
using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005 : ISiteData
    {
        /// <summary>
        /// Ends with a space so callers can append their own WHERE and ORDER BY.
        /// </summary>
        private const string SELECT_SERVICE = "SELECT id AS \"ServiceID\", ip_address AS \"IPAddress\", port AS \"Port\", service_type AS \"ServiceType\" FROM service ";

        public string getSiteName()
        {
            return get("SELECT site_name FROM site", string.Empty);
        }

        public void GetSmeServiceInfo(out string address, out int port, out int serviceId)
        {
            serviceInfo(TORDAVEXServiceType.SystemMonitor, out address, out port, out serviceId);
        }

        public void GetNotificationServiceInfo(out string address, out int port, out int serviceId)
        {
            serviceInfo(TORDAVEXServiceType.Notification, out address, out port, out serviceId);
        }

        public bool HeaderVisible()
        {
            return get("SELECT header_visible FROM site", true);
        }

        public bool FooterVisible()
        {
            return get("SELECT footer_visible FROM site", true);
        }

        public bool MenuVisible()
        {
            return get("SELECT menu_visible FROM site", true);
        }

        /// <summary>
        /// The page's own display type, else the site's.
        /// </summary>
        public bool GetFinalDisplayTypeForPage(int pageId, ref PageDisplayType displayType, ref string errorMessage)
        {
            // The display type travels through the ref as an int and is cast back afterwards, so
            // the enum is read as its integer value.
            int type = (int)displayType;
            // The subquery gives NULL when page @p0 is missing or has no display_type, and
            // coalesce then falls back to the site's page_display_type. For example, page 7 with a
            // NULL display_type takes the site value.
            bool found = read("SELECT coalesce((SELECT display_type FROM page WHERE id = @p0), page_display_type) FROM site", ref type, ref errorMessage, pageId);
            displayType = (PageDisplayType)type;
            return found;
        }

        public bool GetUserMayOverrideRenderer(ref bool mayOverride, ref string errorMessage)
        {
            return read("SELECT user_may_override_renderer FROM site", ref mayOverride, ref errorMessage);
        }

        public bool ReadShowHelpButton(ref bool show, ref string errorMessage)
        {
            return read("SELECT show_help_button FROM site", ref show, ref errorMessage);
        }

        public bool ReadShowMinimalStatusIcons(ref bool show, ref string errorMessage)
        {
            return read("SELECT show_minimal_status_icons FROM site", ref show, ref errorMessage);
        }

        public bool GetServiceById(int serviceId, out TotalControlDBStructure.ServiceRow service)
        {
            TotalControlDBStructure.ServiceDataTable services = new TotalControlDBStructure.ServiceDataTable();
            fill(services, SELECT_SERVICE + "WHERE id = @p0", serviceId);
            // With no matching row the out value is null, and the method returns false.
            service = services.Rows.Count > 0 ? services[0] : null;
            return service != null;
        }

        public void GetServicesByType(TORDAVEXServiceType serviceType, out TotalControlDBStructure.ServiceDataTable services)
        {
            services = new TotalControlDBStructure.ServiceDataTable();
            // ORDER BY id puts the lowest id first, which is the row serviceInfo takes.
            fill(services, SELECT_SERVICE + "WHERE service_type = @p0 ORDER BY id", (int)serviceType);
        }

        // The first registered service of the type; the site can't work without it.
        private void serviceInfo(TORDAVEXServiceType serviceType, out string address, out int port, out int serviceId)
        {
            TotalControlDBStructure.ServiceDataTable services;
            GetServicesByType(serviceType, out services);
            // An empty result ends the request with an exception rather than handing back empty
            // address and port values.
            if (services.Rows.Count == 0)
            {
                throw new InvalidOperationException("No " + serviceType + " service is registered in the site database.");
            }
            // With ids 3 and 8 of the type, service 3 supplies the address, port and id.
            address = services[0].IPAddress;
            port = services[0].Port;
            serviceId = services[0].ServiceID;
        }
    }
}
