using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>The BACnet device took the acknowledgement of its alarm.</summary>
    [Serializable]
    public class BACResponseAcknowledgeAlarm : TORDAVEXResponse
    {
        public BACResponseAcknowledgeAlarm(Request clientRequest)
            : base(clientRequest)
        {
        }
    }
}
