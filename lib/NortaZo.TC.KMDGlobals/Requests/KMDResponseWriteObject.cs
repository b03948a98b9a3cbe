using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.KMDGlobals
{
    /// <summary>The KMD controller took the object written (as an alarm's acknowledgement is).</summary>
    [Serializable]
    public class KMDResponseWriteObject : TORDAVEXResponse
    {
        public KMDResponseWriteObject(Request clientRequest)
            : base(clientRequest)
        {
        }
    }
}
