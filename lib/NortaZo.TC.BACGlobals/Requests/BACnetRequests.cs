using System;
using System.Collections.Generic;
using System.Linq;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// A request to a BACnet protocol data service about a device it reaches.
    /// </summary>
    [Serializable]
    public abstract class BACRequest : Request
    {
        /// <summary>The property index that asks for the whole value (BACnet's ALL).</summary>
        public const uint ALL = uint.MaxValue;

        protected BACRequest(int serviceID, uint deviceInstance)
            : base(serviceID)
        {
            DeviceInstance = deviceInstance;
        }

        public uint DeviceInstance { get; }
    }

    /// <summary>
    /// Reads a property of an object; of an array property, index 0 reads its length, index n its n-th element.
    /// </summary>
    [Serializable]
    public class BACReadPropertyRequest : BACRequest
    {
        public BACstac_Object_Type m_objectType;
        public uint m_objectInstance;
        public BACstac_Property_ID m_propertyID;
        public uint m_propertyIndex;

        public BACReadPropertyRequest(int serviceID, uint deviceInstance, BACstac_Object_Type objectType, uint objectInstance, BACstac_Property_ID propertyID)
            : this(serviceID, deviceInstance, objectType, objectInstance, propertyID, ALL)
        {
        }

        public BACReadPropertyRequest(int serviceID, uint deviceInstance, BACstac_Object_Type objectType, uint objectInstance, BACstac_Property_ID propertyID, uint propertyIndex)
            : base(serviceID, deviceInstance)
        {
            m_objectType = objectType;
            m_objectInstance = objectInstance;
            m_propertyID = propertyID;
            m_propertyIndex = propertyIndex;
        }

        public BACObjectIdentifier ObjectID
        {
            get { return new BACObjectIdentifier(m_objectType, m_objectInstance); }
        }
    }

    [Serializable]
    public class PropertyReference
    {
        public PropertyReference(BACstac_Property_ID propertyID, uint propertyIndex = BACRequest.ALL)
        {
            PropertyID = propertyID;
            PropertyIndex = propertyIndex;
        }

        public BACstac_Property_ID PropertyID { get; }

        public uint PropertyIndex { get; }
    }

    [Serializable]
    public class ReadPropertyMultipleRequestInfo
    {
        public ReadPropertyMultipleRequestInfo(BACObjectIdentifier objectID, PropertyReference[] propertyReferences)
        {
            ObjectID = objectID;
            PropertyReferences = propertyReferences;
        }

        public BACObjectIdentifier ObjectID { get; }

        public PropertyReference[] PropertyReferences { get; }
    }

    /// <summary>
    /// Reads several properties of several objects of one device in one request.
    /// </summary>
    [Serializable]
    public class BACReadPropertyMultipleRequest : BACRequest
    {
        public BACReadPropertyMultipleRequest(int serviceID, uint deviceInstance, params ReadPropertyMultipleRequestInfo[] requestInfo)
            : base(serviceID, deviceInstance)
        {
            RequestInfo = requestInfo;
        }

        public ReadPropertyMultipleRequestInfo[] RequestInfo { get; }

        /// <summary>The same reads as one read property request each (for devices that don't take this request).</summary>
        public List<BACRequest> Split()
        {
            return RequestInfo.SelectMany(info => info.PropertyReferences.Select(reference => (BACRequest)new BACReadPropertyRequest(ServiceID, DeviceInstance,
                info.ObjectID.ObjectType, info.ObjectID.ObjectInstance, reference.PropertyID, reference.PropertyIndex))).ToList();
        }
    }

    /// <summary>
    /// Writes a property of an object (or, with an index, an element of an array property); a commandable present value
    /// is commanded at the priority (1 highest ... 16 lowest), a null value relinquishes that priority.
    /// </summary>
    [Serializable]
    public class BACWritePropertyRequest : BACRequest
    {
        public BACstac_Object_Type m_objectType;
        public uint m_objectInstance;
        public BACstac_Property_ID m_propertyID;
        public uint m_propertyIndex;
        public BACstac_Data_Type m_dataType;
        public object m_value;
        public int m_priority;

        public BACWritePropertyRequest(int serviceID, uint deviceInstance, BACstac_Object_Type objectType, uint objectInstance, BACstac_Property_ID propertyID,
            BACstac_Data_Type dataType, object value)
            : this(serviceID, deviceInstance, objectType, objectInstance, propertyID, ALL, dataType, value)
        {
        }

        public BACWritePropertyRequest(int serviceID, uint deviceInstance, BACstac_Object_Type objectType, uint objectInstance, BACstac_Property_ID propertyID,
            uint propertyIndex, BACstac_Data_Type dataType, object value, int priority = 16)
            : base(serviceID, deviceInstance)
        {
            m_objectType = objectType;
            m_objectInstance = objectInstance;
            m_propertyID = propertyID;
            m_propertyIndex = propertyIndex;
            m_dataType = dataType;
            m_value = value;
            m_priority = priority;
        }

        public BACObjectIdentifier ObjectID
        {
            get { return new BACObjectIdentifier(m_objectType, m_objectInstance); }
        }
    }

    /// <summary>
    /// Tells the service to load the configuration file written to a device into it.
    /// </summary>
    [Serializable]
    public class BACRequestFileUpdate : BACRequest
    {
        public BACRequestFileUpdate(int serviceID, uint deviceInstance, uint vendorID)
            : base(serviceID, deviceInstance)
        {
            VendorID = vendorID;
        }

        public uint VendorID { get; }
    }
}
