using System;
using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals.ConfigurationFiles
{
    /// <summary>
    /// Writes properties into a controller's configuration file, for controllers that refuse to take them by writes.
    /// </summary>
    public static class KMCBACnetFiles
    {
        /// <summary>
        /// Writes the properties of the object into the device's configuration file through the service client. No controller
        /// the knowledge base describes takes configuration files (<see cref="BACnetDeviceKnowledgeBase.SupportsConfigurationFiles"/>):
        /// nothing is written and the answer is false.
        /// </summary>
        public static bool WriteProperties(IKMCServiceClient client, uint deviceInstance, BACstac_Object_Type objectType, uint objectInstance,
            Dictionary<ValueType, TORDAVEXPropertyEntry> properties, BACstac_Segmentation segmentation, uint maxApdu, uint vendorID, string modelName,
            string firmwareRevision, object fileData, bool createFile, int timeout, ref bool wroteToFile)
        {
            wroteToFile = false;
            return false;
        }
    }
}
