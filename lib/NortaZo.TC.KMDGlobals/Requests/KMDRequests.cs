using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.KMDGlobals
{
    /// <summary>
    /// Reads a property of a point (object) of a KMD controller on a network of the KMD protocol data service.
    /// </summary>
    [Serializable]
    public class KMDRequestReadProperty : Request
    {
        public KMDRequestReadProperty(int serviceID, int networkID, KMDDeviceID deviceID, KMDObjectType objectType, uint objectInstance, KMDPropertyID propertyID)
            : base(serviceID)
        {
            NetworkID = networkID;
            DeviceID = deviceID;
            ObjectType = objectType;
            ObjectInstance = objectInstance;
            PropertyID = propertyID;
        }

        public int NetworkID { get; }

        public KMDDeviceID DeviceID { get; }

        public KMDObjectType ObjectType { get; }

        public uint ObjectInstance { get; }

        public KMDPropertyID PropertyID { get; }
    }

    /// <summary>
    /// Writes a property of a point of a KMD controller.
    /// </summary>
    [Serializable]
    public class KMDRequestWriteProperty : Request
    {
        public KMDRequestWriteProperty(int serviceID, int networkID, KMDDeviceID deviceID, KMDObjectID objectID, KMDPropertyID propertyID, object value, KMDDataType dataType)
            : base(serviceID)
        {
            NetworkID = networkID;
            DeviceID = deviceID;
            Object = objectID;
            PropertyID = propertyID;
            Value = value;
            DataType = dataType;
        }

        public int NetworkID { get; }

        public KMDDeviceID DeviceID { get; }

        public KMDObjectID Object { get; }

        public KMDObjectType ObjectType
        {
            get { return Object.ObjectType; }
        }

        public uint ObjectInstance
        {
            get { return Object.ObjectInstance; }
        }

        public KMDPropertyID PropertyID { get; }

        public object Value { get; }

        public KMDDataType DataType { get; }
    }

    [Serializable]
    public class KMDResponseReadProperty : TORDAVEXResponse
    {
        public KMDResponseReadProperty(KMDRequestReadProperty request, KMDDataType dataType, object dataValue)
            : base(request)
        {
            DataType = dataType;
            DataValue = dataValue;
        }

        public KMDDataType DataType { get; }

        public object DataValue { get; }
    }

    /// <summary>The controller took the value written (<see cref="KMDRequestWriteProperty.Value"/> of the request).</summary>
    [Serializable]
    public class KMDResponseWriteProperty : TORDAVEXResponse
    {
        public KMDResponseWriteProperty(KMDRequestWriteProperty request)
            : base(request)
        {
        }
    }

    /// <summary>The controller (or the service) refused the request; the message tells why.</summary>
    [Serializable]
    public class KMDErrorResponse : TORDAVEXErrorResponse
    {
        public KMDErrorResponse(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }
}
