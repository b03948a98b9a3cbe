using System;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// The parameters of a BACnet binding: "device,object type,object instance,property[,index]" (numbers as BACnet's).
    /// </summary>
    [Serializable]
    public class TORDAVEXBacnetParameters
    {
        public int ServiceID;
        public uint DeviceInstance;
        public BACstac_Object_Type ObjectType;
        public uint ObjectInstance;
        public BACstac_Property_ID PropertyId;
        public uint PropertyIndex = BACRequest.ALL;

        /// <summary>The parameters as a binding writes them (the index only when one is given).</summary>
        public string ParameterString
        {
            get
            {
                return DeviceInstance + "," + (int)ObjectType + "," + ObjectInstance + "," + (int)PropertyId + (PropertyIndex == BACRequest.ALL ? string.Empty : "," + PropertyIndex);
            }
        }
    }
}
