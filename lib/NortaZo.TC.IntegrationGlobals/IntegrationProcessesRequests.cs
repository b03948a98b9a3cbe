using System;
using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.IntegrationGlobals
{
    /// <summary>
    /// Tells the Protocol Gateway's process agent that processes (a PC-based schedule's rows of the site database) were
    /// written anew and which were removed; answered by <see cref="IntegrationResponseProcessesUpdateRemove"/>.
    /// </summary>
    [Serializable]
    public class IntegrationRequestProcessesUpdateRemove : Request
    {
        public IntegrationRequestProcessesUpdateRemove(int serviceID, List<int> updatedProcessIDs, List<int> removedProcessIDs)
            : base(serviceID)
        {
            UpdatedProcessIDs = updatedProcessIDs;
            RemovedProcessIDs = removedProcessIDs;
        }

        public List<int> UpdatedProcessIDs { get; }

        public List<int> RemovedProcessIDs { get; }
    }

    [Serializable]
    public class IntegrationResponseProcessesUpdateRemove : TORDAVEXResponse
    {
        public IntegrationResponseProcessesUpdateRemove(Request clientRequest)
            : base(clientRequest)
        {
        }
    }
}
