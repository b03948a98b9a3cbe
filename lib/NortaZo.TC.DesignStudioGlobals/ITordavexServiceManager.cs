using System;
using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DesignStudioGlobals
{
    public delegate void ServiceAddedEventHandler(object sender, ServiceAddedEventArgs e);

    public delegate void ServiceRemovedEventHandler(object sender, ServiceRemovedEventArgs e);

    /// <summary>
    /// The TORDAVEX services of the open site, as the program that hosts the Design Studio components keeps them:
    /// it lists them, hands out one client for each, and tells when a service comes or goes.
    /// </summary>
    public interface ITordavexServiceManager
    {
        event ServiceAddedEventHandler ServiceAdded;

        event ServiceRemovedEventHandler ServiceRemoved;

        bool GetServiceInfoList(ref List<ServiceInfo> servicesInfoList, ref string errorMessage);

        bool GetServiceClient(int serviceId, ref IKMCServiceClient serviceClient, ref string errorMessage);
    }

    public class ServiceAddedEventArgs : EventArgs
    {
        public ServiceAddedEventArgs(int serviceId, TORDAVEXServiceType serviceType)
        {
            ServiceId = serviceId;
            ServiceType = serviceType;
        }

        public int ServiceId { get; }

        public TORDAVEXServiceType ServiceType { get; }
    }

    public class ServiceRemovedEventArgs : EventArgs
    {
        public ServiceRemovedEventArgs(int serviceId)
        {
            ServiceId = serviceId;
        }

        public int ServiceId { get; }
    }
}
