/*
 * Defines what a BACnet service returns for requests: read results, successes and errors. Read
 * results keep each value twice, as DataValue and as m_dataValues, where a single value is also
 * stored as a one-element array. A read property multiple response nests per-object results, each
 * holding an array of PropertyResult. Every error type derives from BACErrorResponse, and a device
 * abort writes its reason into the message text.
 */
using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// Why a device aborted a request, as BACnet numbers the reasons.
    /// </summary>
    public enum BACnetDeviceAbortReason
    {
        OTHER = 0,
        BUFFER_OVERFLOW = 1,
        INVALID_APDU_IN_THIS_STATE = 2,
        PREEMPTED_BY_HIGHER_PRIORITY_TASK = 3,
        SEGMENTATION_NOT_SUPPORTED = 4,
        /// <summary>
        /// These aliases share values with the names above. Enum.ToString may return either name
        /// for 1 or 4, so code should compare values, not text.
        /// </summary>
        A_BUFFER_OVERFLOW = BUFFER_OVERFLOW,
        A_SEGMENTATION_NOT_SUPPORTED = SEGMENTATION_NOT_SUPPORTED
    }

    /// <summary>
    /// The value of one property read: <see cref="DataValue"/> is the value, <see cref="m_dataValues"/> the same as an
    /// array (an array value itself, else one element of the value's type; null for NULL).
    /// </summary>
    [Serializable]
    public class PropertyResult
    {
        public bool m_bValid;
        /// <summary>
        /// This stays empty unless the error constructor sets it.
        /// </summary>
        public string m_errorString = string.Empty;
        public BACstac_Property_ID m_propertyID;
        public uint PropertyIndex;
        public BACstac_Data_Type m_bacDataType;
        public object m_dataValues;

        public PropertyResult(BACstac_Property_ID propertyID, uint propertyIndex, BACstac_Data_Type dataType, object value)
        {
            m_bValid = true;
            m_propertyID = propertyID;
            PropertyIndex = propertyIndex;
            m_bacDataType = dataType;
            // Null and arrays are stored unchanged, so a null value leaves m_dataValues null, not
            // an array.
            if (value == null || value is Array)
            {
                m_dataValues = value;
            }
            else
            {
                // The array takes the value's runtime type: 21.5f becomes a float[] holding 21.5f,
                // not an object[].
                Array one = Array.CreateInstance(value.GetType(), 1);
                one.SetValue(value, 0);
                m_dataValues = one;
            }
            DataValue = value;
        }

        /// <summary>
        /// The error constructor leaves m_bValid false, DataValue null and the data type at its
        /// default. Valid therefore reports false only for results built here.
        /// </summary>
        public PropertyResult(BACstac_Property_ID propertyID, uint propertyIndex, string errorMessage)
        {
            m_propertyID = propertyID;
            PropertyIndex = propertyIndex;
            m_errorString = errorMessage;
        }

        public bool Valid
        {
            get { return m_bValid; }
        }

        public object DataValue { get; }
    }

    [Serializable]
    public class ReadPropertyMultipleResultInfo
    {
        public BACObjectIdentifier ObjectID;
        public PropertyResult[] m_propertyResults;

        public ReadPropertyMultipleResultInfo(BACObjectIdentifier objectID, PropertyResult[] propertyResults)
        {
            ObjectID = objectID;
            m_propertyResults = propertyResults;
        }
    }

    [Serializable]
    public class BACReadPropertyResponse : TORDAVEXResponse
    {
        public uint DeviceInstance;
        public BACstac_Object_Type m_objectType;
        public uint m_objectInstance;
        public BACstac_Property_ID m_propertyID;
        public uint m_propertyIndex;
        public BACstac_Data_Type m_bacDataType;
        public object m_dataValues;

        public BACReadPropertyResponse(BACReadPropertyRequest request, BACstac_Data_Type dataType, object value)
            : base(request)
        {
            // The request's fields are copied, so the response still names the object and property
            // read without keeping the request.
            DeviceInstance = request.DeviceInstance;
            m_objectType = request.m_objectType;
            m_objectInstance = request.m_objectInstance;
            m_propertyID = request.m_propertyID;
            m_propertyIndex = request.m_propertyIndex;
            m_bacDataType = dataType;
            // Unlike PropertyResult, a null is wrapped here: null gives an object[] holding one
            // null. A uint 3 gives object[] { 3 }, not uint[].
            m_dataValues = value is Array ? value : new[] { value };
            DataValue = value;
        }

        public object DataValue { get; }
    }

    [Serializable]
    public class BACReadPropertyMultipleResponse : TORDAVEXResponse
    {
        public ReadPropertyMultipleResultInfo[] m_rpmResultInfo;

        public BACReadPropertyMultipleResponse(BACReadPropertyMultipleRequest request, ReadPropertyMultipleResultInfo[] resultInfo)
            : base(request)
        {
            // Results are stored as given. Nothing ties their order or count to the request's
            // RequestInfo.
            m_rpmResultInfo = resultInfo;
        }
    }

    [Serializable]
    public class BACSuccessResponse : TORDAVEXResponseSuccess
    {
        public BACSuccessResponse(Request clientRequest)
            : base(clientRequest)
        {
        }
    }

    /// <summary>The device took the value written (<see cref="BACWritePropertyRequest.m_value"/> of the request).</summary>
    [Serializable]
    public class BACWritePropertyResponse : BACSuccessResponse
    {
        /// <summary>
        /// The response holds nothing beyond the request it answers.
        /// </summary>
        public BACWritePropertyResponse(BACWritePropertyRequest request)
            : base(request)
        {
        }
    }

    [Serializable]
    public class BACResponseFileUpdate : BACSuccessResponse
    {
        public BACResponseFileUpdate(BACRequestFileUpdate request)
            : base(request)
        {
        }
    }

    /// <summary>The device (or the service) refused the request; the message tells why.</summary>
    [Serializable]
    public class BACErrorResponse : TORDAVEXErrorResponse
    {
        public BACErrorResponse(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }

    [Serializable]
    public class BACErrorWriteAccessDenied : BACErrorResponse
    {
        public BACErrorWriteAccessDenied(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }

    [Serializable]
    public class BACErrorRequestTooLong : BACErrorResponse
    {
        public BACErrorRequestTooLong(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }

    [Serializable]
    public class BACDeviceAbortResponse : BACErrorResponse
    {
        /// <summary>
        /// For BUFFER_OVERFLOW the message reads "The device aborted the request: BUFFER_OVERFLOW."
        /// The aliased name A_BUFFER_OVERFLOW may appear instead, since both have the value 1.
        /// </summary>
        public BACDeviceAbortResponse(Request clientRequest, BACnetDeviceAbortReason abortReason)
            : base(clientRequest, "The device aborted the request: " + abortReason + ".")
        {
            // The reason is also kept as a value, so callers can switch on it instead of parsing
            // the message.
            AbortReason = abortReason;
        }

        public BACnetDeviceAbortReason AbortReason { get; }
    }
}
