using System;
using System.Collections.Generic;
using System.Linq;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>A property to write: its id, value and data type.</summary>
    [Serializable]
    public class BACPropertyWriteInfo
    {
        public BACPropertyWriteInfo(BACstac_Property_ID propertyID, object value, BACstac_Data_Type dataType)
        {
            PropertyID = propertyID;
            Value = value;
            DataType = dataType;
        }

        public BACstac_Property_ID PropertyID { get; }

        public object Value { get; }

        public BACstac_Data_Type DataType { get; }
    }

    /// <summary>The properties to write of one object.</summary>
    [Serializable]
    public class BACObjectWriteInfo
    {
        public BACObjectWriteInfo(BACstac_Object_Type objectType, uint objectInstance, BACPropertyWriteInfo[] properties)
        {
            ObjectID = new BACObjectIdentifier(objectType, objectInstance);
            Properties = properties;
        }

        public BACObjectIdentifier ObjectID { get; }

        public BACPropertyWriteInfo[] Properties { get; }
    }

    /// <summary>
    /// Writes several properties of an object in one request; answered by <see cref="BACWritePropertyMultipleResponse"/>.
    /// </summary>
    [Serializable]
    public class BACWritePropertyMultipleRequest : BACRequest
    {
        public BACWritePropertyMultipleRequest(int serviceID, uint deviceInstance, BACObjectWriteInfo writeInfo)
            : base(serviceID, deviceInstance)
        {
            WriteInfo = writeInfo;
        }

        public BACObjectWriteInfo WriteInfo { get; }

        /// <summary>The same writes as one write property request each (for devices that don't take this request).</summary>
        public List<BACRequest> SplitRequest()
        {
            return WriteInfo.Properties.Select(p => (BACRequest)new BACWritePropertyRequest(ServiceID, DeviceInstance, WriteInfo.ObjectID.ObjectType,
                WriteInfo.ObjectID.ObjectInstance, p.PropertyID, p.DataType, p.Value)).ToList();
        }
    }

    [Serializable]
    public class BACWritePropertyMultipleResponse : BACSuccessResponse
    {
        public BACWritePropertyMultipleResponse(BACWritePropertyMultipleRequest request)
            : base(request)
        {
        }
    }

    /// <summary>The device did not answer in time.</summary>
    [Serializable]
    public class BACTimeoutResponse : BACErrorResponse
    {
        public BACTimeoutResponse(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }

    /// <summary>The service's licence does not cover BACnet.</summary>
    [Serializable]
    public class BACErrorResponseNoLicense : BACErrorResponse
    {
        public BACErrorResponseNoLicense(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }

    /// <summary>The device is beyond the number of devices the service's licence covers.</summary>
    [Serializable]
    public class BACErrorResponseMaxLicensedDevices : BACErrorResponse
    {
        public BACErrorResponseMaxLicensedDevices(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }
}
