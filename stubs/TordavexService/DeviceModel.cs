// Stand-in for the field devices the protocol data services reach: a small device model loaded from devices.xml beside
// the program. BACnet devices hold objects with their properties (by the BACnet property's name: PRESENT_VALUE,
// OUT_OF_SERVICE, ELAPSED_ACTIVE_TIME, ...) and priority arrays; KMD controllers hold points.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.KMDGlobals;

namespace TordavexService
{
    public class DeviceModel
    {
        /// <summary>The devices of devices.xml beside the program.</summary>
        public static DeviceModel Current { get; } = new DeviceModel(XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.xml")).Root);

        private DeviceModel(XElement devices)
        {
            BacnetDevices = devices.Elements("bacnet").Elements("device").Select(device => new BacnetDevice(device)).ToList();
            KmdControllers = devices.Elements("kmd").Elements("controller").Select(controller => new KmdController(controller)).ToList();
        }

        public List<BacnetDevice> BacnetDevices { get; }

        public List<KmdController> KmdControllers { get; }
    }

    /// <summary>A BACnet device, reached through the protocol data service ServiceID.</summary>
    public class BacnetDevice
    {
        internal BacnetDevice(XElement device)
        {
            ServiceID = (int)device.Parent.Attribute("service");
            Instance = (uint)device.Attribute("instance");
            Name = (string)device.Attribute("name");
            Objects = device.Elements("object").Select(o => new BacnetObject(o)).ToList();
        }

        public int ServiceID { get; }

        public uint Instance { get; }

        public string Name { get; }

        public List<BacnetObject> Objects { get; }
    }

    public class BacnetObject
    {
        internal BacnetObject(XElement o)
        {
            Identifier = new BACObjectIdentifier((BACstac_Object_Type)Enum.Parse(typeof(BACstac_Object_Type), (string)o.Attribute("type")), (uint)o.Attribute("instance"));
            Name = (string)o.Attribute("name");
            foreach (XElement property in o.Elements("property"))
            {
                Properties[(string)property.Attribute("id")] = property.Value;
            }
            foreach (XElement priority in o.Elements("priority"))
            {
                PriorityArray[(int)priority.Attribute("level") - 1] = priority.Value;
            }
        }

        public BACObjectIdentifier Identifier { get; }

        public string Name { get; }

        /// <summary>The property values by the property's name.</summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The values commanded at priorities 1-16 (index 0-15); null where relinquished.</summary>
        public string[] PriorityArray { get; } = new string[16];
    }

    /// <summary>A KMD controller, reached through the protocol data service ServiceID.</summary>
    public class KmdController
    {
        internal KmdController(XElement controller)
        {
            ServiceID = (int)controller.Parent.Attribute("service");
            Instance = (uint)controller.Attribute("instance");
            Name = (string)controller.Attribute("name");
            Points = controller.Elements("point").Select(point => new KmdPoint(point)).ToList();
        }

        public int ServiceID { get; }

        public uint Instance { get; }

        public string Name { get; }

        public List<KmdPoint> Points { get; }
    }

    /// <summary>A point of a KMD controller: in manual mode its value is held by the operator; a decommissioned point is out of use.</summary>
    public class KmdPoint
    {
        internal KmdPoint(XElement point)
        {
            Type = (KMDObjectType)Enum.Parse(typeof(KMDObjectType), (string)point.Attribute("type"));
            Instance = (uint)point.Attribute("instance");
            Mnemonic = (string)point.Attribute("type") + Instance;
            Name = (string)point.Attribute("name");
            Value = (string)point.Attribute("value");
            Units = (string)point.Attribute("units");
            Manual = (bool?)point.Attribute("manual") ?? false;
            Decommissioned = (bool?)point.Attribute("decommissioned") ?? false;
        }

        public KMDObjectType Type { get; }

        public uint Instance { get; }

        /// <summary>The point's short name as devices.xml spells its type, e.g. INPUT1.</summary>
        public string Mnemonic { get; }

        public string Name { get; }

        public string Value { get; }

        public string Units { get; }

        public bool Manual { get; }

        public bool Decommissioned { get; }
    }
}
