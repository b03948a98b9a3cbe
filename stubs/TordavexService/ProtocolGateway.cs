// Stand-in for the Protocol Gateway service: it answers what kind each service is (from the services the site database
// registers, settings dbServer and dbName), and its licence grants no Protocol Gateway: the processes its agent would
// run (timed overrides, PC-based schedules) stay refused.
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.IntegrationGlobals;

namespace TordavexService
{
    internal static class ProtocolGateway
    {
        private const string NOT_LICENSED = "The Protocol Gateway is not licensed.";

        public static void AddHandlers(TordavexServer server)
        {
            server.Handle<TordavexRequestServiceType>(request =>
            {
                TotalControlDBStructure.ServiceRow service;
                return new SqlServerData2005(server.Settings["dbServer"], server.Settings["dbName"]).GetServiceById(request.ServiceID, out service)
                    ? (TORDAVEXResponse)new TordavexResponseServiceType(request, service.ServiceType)
                    : new TORDAVEXErrorResponse(request, "No service " + request.ServiceID + " is registered.");
            });
            server.Handle<TORDAVEXRequestGetLicenseStatus>(request => new PDSResponseLicenseStatus(request, 0));
            server.Handle<IntegrationRequestProcessUpdate>(request => new TORDAVEXErrorResponse(request, NOT_LICENSED));
            server.Handle<IntegrationRequestProcessRemove>(request => new TORDAVEXErrorResponse(request, NOT_LICENSED));
            server.Handle<IntegrationRequestProcessesUpdateRemove>(request => new TORDAVEXErrorResponse(request, NOT_LICENSED));
        }
    }
}
