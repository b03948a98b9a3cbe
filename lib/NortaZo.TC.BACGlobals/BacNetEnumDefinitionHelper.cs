using System;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// The enumerations that name the bits of the BACnet bit-string properties.
    /// </summary>
    public static class BacNetEnumDefinitionHelper
    {
        /// <summary>The enumeration of the property's bits, in bit order.</summary>
        public static Type enumType(BACstac_Property_ID property)
        {
            switch (property)
            {
                case BACstac_Property_ID.PROP_STATUS_FLAGS:
                    return typeof(BACnet_Status_Flag_Bits);
                case BACstac_Property_ID.PROP_EVENT_ENABLE:
                case BACstac_Property_ID.PROP_ACKED_TRANSITIONS:
                    return typeof(BACnet_Event_Transition_Bits);
                case BACstac_Property_ID.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED:
                    return typeof(BACnet_Object_Type_Bits);
                case BACstac_Property_ID.PROP_PROTOCOL_SERVICES_SUPPORTED:
                    return typeof(BACnet_Services_Bits);
                default:
                    throw new ArgumentException("Property " + (int)property + " is no bit string.", "property");
            }
        }
    }
}
