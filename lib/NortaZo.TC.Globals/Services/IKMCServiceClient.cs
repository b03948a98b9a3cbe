using System;

namespace NortaZo.TC.Globals
{
    public delegate void ClientResponseDelegate(Response response);

    public delegate void ClientEventDelegate(Event serviceEvent);

    /// <summary>
    /// A connection to one TORDAVEX service that sends requests without waiting and receives the events the service pushes.
    /// </summary>
    public interface IKMCServiceClient
    {
        int ServiceID { get; }

        TORDAVEXServiceType ServiceType { get; }

        /// <summary>Sends the request; the response is handed to responseHandler when it arrives.</summary>
        bool SendRequest(Request request, ClientResponseDelegate responseHandler);

        /// <summary>Asks the service for its events of eventType; each is handed to eventHandler.</summary>
        bool SubscribeForEvent(int serviceId, Type eventType, ClientEventDelegate eventHandler);

        /// <summary>Stops eventHandler receiving events of eventType (of every type when eventType is null).</summary>
        bool UnSubscribeForEvent(int serviceId, Type eventType, ClientEventDelegate eventHandler);
    }

    /// <summary>
    /// A service registered for the site.
    /// </summary>
    public class ServiceInfo
    {
        public ServiceInfo(int serviceId, TORDAVEXServiceType serviceType)
        {
            ServiceId = serviceId;
            ServiceType = serviceType;
        }

        public int ServiceId { get; }

        public TORDAVEXServiceType ServiceType { get; }
    }
}
