// Stand-in for the field devices the protocol data services reach: a small device model loaded from devices.xml beside
// the program. BACnet devices hold objects with their properties (by the BACnet property's name: PRESENT_VALUE,
// OUT_OF_SERVICE, ELAPSED_ACTIVE_TIME, ...) and priority arrays, and trend logs; KMD controllers hold points and time schedules.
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
            Schedules = device.Elements("schedule").Select(o => new BacnetObject(o)).ToList();
            TrendLogs = device.Elements("trendLog").Select(log => new BacnetTrendLog(log)).ToList();
        }

        public int ServiceID { get; }

        public uint Instance { get; }

        public string Name { get; }

        public List<BacnetObject> Objects { get; }

        /// <summary>The schedule objects (no points: the all-point snapshot leaves them out).</summary>
        public List<BacnetObject> Schedules { get; }

        public List<BacnetTrendLog> TrendLogs { get; }
    }

    /// <summary>
    /// A trend log object of a BACnet device: its buffer's values, oldest first, logged every Interval; the newest at the
    /// last whole interval before now.
    /// </summary>
    public class BacnetTrendLog
    {
        internal BacnetTrendLog(XElement log)
        {
            Instance = (uint)log.Attribute("instance");
            Interval = TimeSpan.FromSeconds((int)log.Attribute("interval"));
            Values = log.Elements("record").Select(record => record.Value).ToList();
        }

        public uint Instance { get; }

        public TimeSpan Interval { get; }

        public List<string> Values { get; }

        /// <summary>The buffer's records: time and value.</summary>
        public IEnumerable<KeyValuePair<DateTime, string>> Records()
        {
            long now = DateTime.Now.Ticks;
            DateTime newest = new DateTime(now - now % Interval.Ticks);
            return Values.Select((value, i) => new KeyValuePair<DateTime, string>(newest - TimeSpan.FromTicks(Interval.Ticks * (Values.Count - 1 - i)), value));
        }
    }

    public class BacnetObject
    {
        internal BacnetObject(XElement o)
        {
            Identifier = new BACObjectIdentifier((BACstac_Object_Type)Enum.Parse(typeof(BACstac_Object_Type), (string)o.Attribute("type")), (uint)o.Attribute("instance"));
            Name = (string)o.Attribute("name");
            foreach (XElement property in o.Elements("property"))
            {
                Properties[(string)property.Attribute("id")] = property.HasElements ? string.Concat(property.Nodes()) : property.Value;
            }
            foreach (XElement priority in o.Elements("priority"))
            {
                PriorityArray[(int)priority.Attribute("level") - 1] = priority.Value;
            }
        }

        public BACObjectIdentifier Identifier { get; }

        public string Name { get; }

        /// <summary>The property values by the property's name (a structured value, e.g. a weekly schedule, as its XML).</summary>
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
            Schedules = controller.Elements("schedule").Select(schedule => new KmdSchedule(schedule)).ToList();
        }

        public int ServiceID { get; }

        public uint Instance { get; }

        public string Name { get; }

        public List<KmdPoint> Points { get; }

        /// <summary>The time schedules (KmdSchedules.cs).</summary>
        public List<KmdSchedule> Schedules { get; }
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

        public string Value { get; set; }

        public string Units { get; }

        public bool Manual { get; set; }

        public bool Decommissioned { get; }
    }
}
