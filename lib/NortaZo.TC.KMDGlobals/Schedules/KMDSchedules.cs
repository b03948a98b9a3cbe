using System;
using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.KMDGlobals
{
    /// <summary>The output of a KMD schedule: on while a time slot (or an override) is active.</summary>
    public enum KMDScheduleStatus
    {
        SCHD_OFF = 0,
        SCHD_ON = 1,
        KMD_SCHEDULE_STATUS_ACTIVE = SCHD_ON
    }

    /// <summary>
    /// One day of a KMD weekly schedule (Day 1-7 Monday to Sunday, 8 and 9 the two overrides) and its on/off time
    /// slots (1-4); an unused on or off time is 1/1/0001.
    /// </summary>
    [Serializable]
    public class KMDDayOfWeek
    {
        public KMDDayOfWeek()
            : this(0, new List<KMDSchedTime>())
        {
        }

        public KMDDayOfWeek(int day, List<KMDSchedTime> scheds)
        {
            Day = day;
            Scheds = scheds;
        }

        public int Day { get; set; }

        public List<KMDSchedTime> Scheds { get; }
    }

    [Serializable]
    public class KMDSchedTime
    {
        public KMDSchedTime()
        {
        }

        public KMDSchedTime(int slot, DateTime onTime, DateTime offTime)
        {
            Slot = slot;
            OnTime = onTime;
            OffTime = offTime;
        }

        public int Slot { get; set; }

        public DateTime OnTime { get; set; }

        public DateTime OffTime { get; set; }
    }

    /// <summary>The object of a KMD controller (another name of <see cref="KMDObjectID"/>).</summary>
    [Serializable]
    public class KMDObject : KMDObjectID
    {
        public KMDObject(KMDObjectType objectType, uint objectInstance)
            : base(objectType, objectInstance)
        {
        }
    }

    public partial class KMDObjectID
    {
        public string Mnemonic
        {
            get { return ToMnemonic(); }
        }
    }

    /// <summary>Reads every property of an object of a KMD controller on a network of the KMD protocol data service.</summary>
    [Serializable]
    public class KMDRequestReadObject : Request
    {
        public KMDRequestReadObject(int serviceID, int networkID, KMDDeviceID deviceID, KMDObjectType objectType, uint objectInstance)
            : base(serviceID)
        {
            NetworkID = networkID;
            DeviceID = deviceID;
            ObjectType = objectType;
            ObjectInstance = objectInstance;
        }

        public int NetworkID { get; }

        public KMDDeviceID DeviceID { get; }

        public KMDObjectType ObjectType { get; }

        public uint ObjectInstance { get; }
    }

    [Serializable]
    public class KMDResponseReadObject : TORDAVEXResponse
    {
        public KMDResponseReadObject(KMDRequestReadObject request, KMDPropertyList propertyList)
            : base(request)
        {
            PropertyList = propertyList;
        }

        public KMDPropertyList PropertyList { get; }
    }

    /// <summary>The properties an object has, by property; a property it doesn't have is null.</summary>
    [Serializable]
    public class KMDPropertyList
    {
        private readonly Dictionary<KMDPropertyID, KMDProperty> m_Properties = new Dictionary<KMDPropertyID, KMDProperty>();

        public KMDProperty this[KMDPropertyID propertyID]
        {
            get
            {
                KMDProperty property;
                return m_Properties.TryGetValue(propertyID, out property) ? property : null;
            }
            set { m_Properties[propertyID] = value; }
        }
    }

    [Serializable]
    public class KMDProperty
    {
        public KMDProperty(object dataValue)
        {
            DataValue = dataValue;
        }

        public object DataValue { get; }
    }
}
