// Stand-in for the TORDAVEX System Monitor service (SME): site info from the settings; it holds no licences, so every
// licence request is refused.
using System;
using NortaZo.TC.Globals;

namespace TordavexService
{
    internal static class SystemMonitor
    {
        private const string NO_WEB_LICENSES = "No web licenses are available.";

        public static void AddHandlers(TordavexServer server)
        {
            server.Handle<TORDAVEXRequestSiteInfo>(request => new TORDAVEXSiteInfoResponse(request, server.Settings["SiteName"], LicenseType.None, String.Empty, "never"));
            server.Handle<TORDAVEXRequestCheckWebUser>(request => new TORDAVEXErrorResponse(request, NO_WEB_LICENSES));
            server.Handle<TORDAVEXRequestLoginWebUser>(request => new TORDAVEXErrorResponse(request, NO_WEB_LICENSES));
            server.Handle<TORDAVEXRequestAttachKiosk>(request => new TORDAVEXErrorResponse(request, NO_WEB_LICENSES));
            server.Handle<TORDAVEXRequestExitWebUser>(request => new TORDAVEXResponseSuccess(request));
        }
    }
}
