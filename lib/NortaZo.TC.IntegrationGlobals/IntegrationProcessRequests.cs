using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.IntegrationGlobals
{
    /// <summary>
    /// Tells the Protocol Gateway's process agent to (re)load a process (a timed override: its row of the site database)
    /// and run it at its start and stop times; answered by <see cref="IntegrationResponseProcessUpdate"/>.
    /// </summary>
    [Serializable]
    public class IntegrationRequestProcessUpdate : Request
    {
        public IntegrationRequestProcessUpdate(int serviceID, int processID)
            : base(serviceID)
        {
            ProcessID = processID;
        }

        public int ProcessID { get; }
    }

    [Serializable]
    public class IntegrationResponseProcessUpdate : TORDAVEXResponse
    {
        public IntegrationResponseProcessUpdate(Request clientRequest)
            : base(clientRequest)
        {
        }
    }

    /// <summary>
    /// Tells the Protocol Gateway's process agent to stop a process and drop it; answered by <see cref="IntegrationResponseProcessRemove"/>.
    /// </summary>
    [Serializable]
    public class IntegrationRequestProcessRemove : Request
    {
        public IntegrationRequestProcessRemove(int serviceID, int processID)
            : base(serviceID)
        {
            ProcessID = processID;
        }

        public int ProcessID { get; }
    }

    [Serializable]
    public class IntegrationResponseProcessRemove : TORDAVEXResponse
    {
        public IntegrationResponseProcessRemove(Request clientRequest)
            : base(clientRequest)
        {
        }
    }
}
