/*
 * Describes EnOcean sensors for a device. A profile configuration names a sensor and its profile
 * and lists its point configurations. Each point configuration carries its profile, data and case
 * byte, plus a reference to the BACnet object property it writes to. Everything except the
 * reference's three properties is set once in a constructor.
 */
using System;
using System.Collections.Generic;

namespace NortaZo.TC.BACGlobals.Enocean
{
    /// <summary>
    /// The object property (and priority) an EnOcean point writes to.
    /// </summary>
    [Serializable]
    public class BacnetObjectPropertyPriorityReference
    {
        /// <summary>
        /// A new reference defaults to a new identifier, PRESENT_VALUE and priority 16, BACnet's
        /// lowest. A reference left unset therefore commands at the least priority.
        /// </summary>
        public BACObjectIdentifier ObjectID { get; set; } = new BACObjectIdentifier();

        public BACstac_Property_ID PropertyID { get; set; } = BACstac_Property_ID.PRESENT_VALUE;

        public uint Priority { get; set; } = 16;
    }

    [Serializable]
    public class EnoceanPointConfiguration
    {
        public EnoceanPointConfiguration(string profile, string data, byte dataCase, BacnetObjectPropertyPriorityReference reference)
        {
            Profile = profile;
            Data = data;
            // The case byte is stored as given, with no range check.
            Case = dataCase;
            Reference = reference;
        }

        public string Profile { get; }

        public string Data { get; }

        public byte Case { get; }

        public BacnetObjectPropertyPriorityReference Reference { get; }
    }

    [Serializable]
    public class EnoceanProfileConfiguration
    {
        public EnoceanProfileConfiguration(string location, BACObjectIdentifier rssiMap, BACObjectIdentifier lastUpdateMap, string name, string profile, uint sensorId, List<EnoceanPointConfiguration> pointConfigurations)
        {
            Location = location;
            RSSIMap = rssiMap;
            LastUpdateMap = lastUpdateMap;
            Name = name;
            Profile = profile;
            SensorId = sensorId;
            // The list is stored by reference, not copied, so later changes the caller makes to it
            // show here.
            PointConfigurations = pointConfigurations;
        }

        public string Location { get; }

        public BACObjectIdentifier RSSIMap { get; }

        public BACObjectIdentifier LastUpdateMap { get; }

        public string Name { get; }

        public string Profile { get; }

        public uint SensorId { get; }

        public List<EnoceanPointConfiguration> PointConfigurations { get; }
    }
}
