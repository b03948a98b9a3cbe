/*
 * Hands the alarm viewer the services the site database registers and a connected client for each
 * one. GetServiceInfoList collects the services of every service type into one list and turns any
 * exception into false with its message. GetServiceClient creates one ServiceClient per service ID
 * on the first request, keeps it in m_Clients under a lock and connects it on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaZo.TC.DAL;
using NortaZo.TC.DesignStudioGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;

/// <summary>
/// The part of Design Studio that hands the alarm viewer its services: the TORDAVEX services the site database registers,
/// each reached through one <see cref="ServiceClient"/> for the current user.
/// </summary>
public class SiteServiceManager : ITordavexServiceManager
{
    private readonly ITcData m_Dal;
    /// <summary>
    /// Entries are never removed, so a client that fails to connect stays cached and is retried on
    /// the next request.
    /// </summary>
    private readonly Dictionary<int, ServiceClient> m_Clients = new Dictionary<int, ServiceClient>();

    public SiteServiceManager(ITcData dal)
    {
        m_Dal = dal;
    }

    // The site database's services don't change while the example runs: these are never raised.
    public event ServiceAddedEventHandler ServiceAdded;

    public event ServiceRemovedEventHandler ServiceRemoved;

    public bool GetServiceInfoList(ref List<ServiceInfo> servicesInfoList, ref string errorMessage)
    {
        try
        {
            List<ServiceInfo> services = new List<ServiceInfo>();
            // Distinct is needed because Enum.GetValues repeats a value that several names share,
            // which would list that type's services twice.
            foreach (TORDAVEXServiceType serviceType in Enum.GetValues(typeof(TORDAVEXServiceType)).Cast<TORDAVEXServiceType>().Distinct())
            {
                TotalControlDBStructure.ServiceDataTable table;
                m_Dal.GetServicesByType(serviceType, out table);
                services.AddRange(table.Select(service => new ServiceInfo(service.ServiceID, service.ServiceType)));
            }
            // The caller's list is replaced only after every service type has been read.
            servicesInfoList = services;
            return true;
        }
        catch (Exception ex)
        {
            errorMessage = ex.Message;
            return false;
        }
    }

    public bool GetServiceClient(int serviceId, ref IKMCServiceClient serviceClient, ref string errorMessage)
    {
        lock (m_Clients)
        {
            ServiceClient client;
            TotalControlDBStructure.ServiceRow service;
            if (!m_Clients.TryGetValue(serviceId, out client))
            {
                if (!m_Dal.GetServiceById(serviceId, out service))
                {
                    errorMessage = "Service " + serviceId + " is not registered in the site database.";
                    return false;
                }
                // SecurityUser.CurrentUser must be set before the first request for a service.
                client = new ServiceClient(serviceId, service.IPAddress, service.Port, SecurityUser.CurrentUser.UserName) { ServiceType = service.ServiceType };
                m_Clients.Add(serviceId, client);
            }
            // Connect runs on each request, for cached clients as well as new ones.
            if (!client.Connect())
            {
                errorMessage = "Could not connect to service " + serviceId + " at " + client.Address + ":" + client.Port + ".";
                return false;
            }
            serviceClient = client;
            return true;
        }
    }
}
