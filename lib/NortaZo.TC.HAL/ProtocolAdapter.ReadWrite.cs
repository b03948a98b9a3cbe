using System;
using System.Globalization;
using System.Linq;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.HAL
{
    /// <summary>
    /// The read and write requests of a binding and the values of their responses. A binding's parameters are numbers
    /// separated by commas: BACnet "device,object type,object instance,property[,index]", KMD "network,device,object
    /// type,object instance,property"; a write appends the priority (BACnet; 16 when none is given).
    /// </summary>
    public static partial class ProtocolAdapter
    {
        /// <summary>The read request of a binding; null for services of other protocols.</summary>
        public static Request CreateReadRequest(TORDAVEXServiceType serviceType, int serviceId, Version version, string parameters, int maxStaleness)
        {
            string[] p = parameters.Split(',');
            switch (serviceType)
            {
                case TORDAVEXServiceType.BACnetService:
                    return new BACReadPropertyRequest(serviceId, uint.Parse(p[0]), (BACstac_Object_Type)uint.Parse(p[1]), uint.Parse(p[2]), (BACstac_Property_ID)uint.Parse(p[3]),
                        p.Length > 4 ? index(p[4]) : BACRequest.ALL);
                case TORDAVEXServiceType.KMDService:
                    return new KMDRequestReadProperty(serviceId, int.Parse(p[0]), new KMDDeviceID(uint.Parse(p[1])), (KMDObjectType)uint.Parse(p[2]), uint.Parse(p[3]), (KMDPropertyID)uint.Parse(p[4]));
                default:
                    return null;
            }
        }

        /// <summary>
        /// The read request of a whole property of a BACnet object; null for KMD and OPC services, whose points are read
        /// through their bindings.
        /// </summary>
        public static Request CreateReadRequest(int serviceId, TORDAVEXServiceType serviceType, uint deviceInstance, uint objectType, uint objectInstance, int propertyId, int maxStaleness)
        {
            if (serviceType == TORDAVEXServiceType.KMDService || serviceType == TORDAVEXServiceType.OPCService)
            {
                return null;
            }
            return new BACReadPropertyRequest(serviceId, deviceInstance, (BACstac_Object_Type)objectType, objectInstance, (BACstac_Property_ID)propertyId);
        }

        /// <summary>
        /// The write request of a binding: the value is read as the data type (a name of BACstac_Data_Type or KMDDataType)
        /// takes it; a BACnet NULL relinquishes the priority. Null for services of other protocols.
        /// </summary>
        public static Request CreateWriteRequest(TORDAVEXServiceType serviceType, int serviceId, Version version, string parameters, string value, string dataType)
        {
            string[] p = parameters.Split(',');
            if (serviceType == TORDAVEXServiceType.BACnetService)
            {
                BACstac_Object_Type objectType = (BACstac_Object_Type)uint.Parse(p[1]);
                BACstac_Property_ID propertyId = (BACstac_Property_ID)uint.Parse(p[3]);
                BACstac_Data_Type type = BACnetDataValue.ParseType(dataType);
                uint state;
                Type enumType = type == BACstac_Data_Type.BACNET_ENUMERATED && !uint.TryParse(value, out state) ? BACnetDeviceKnowledgeBase.GetEnumType(objectType, propertyId) : null;
                return new BACWritePropertyRequest(serviceId, uint.Parse(p[0]), objectType, uint.Parse(p[2]), propertyId, p.Length > 4 ? index(p[4]) : BACRequest.ALL, type,
                    BACnetDataValue.Parse(type, value, enumType), p.Length > 5 ? int.Parse(p[5]) : 16);
            }
            if (serviceType == TORDAVEXServiceType.KMDService)
            {
                KMDDataType type = (KMDDataType)Enum.Parse(typeof(KMDDataType), dataType, true);
                return new KMDRequestWriteProperty(serviceId, int.Parse(p[0]), new KMDDeviceID(uint.Parse(p[1])), new KMDObjectID(uint.Parse(p[2]), uint.Parse(p[3])),
                    (KMDPropertyID)uint.Parse(p[4]), kmdValue(type, value), type);
            }
            return null;
        }

        /// <summary>The parameters of a BACnet binding.</summary>
        public static TORDAVEXBacnetParameters CreateTORDAVEXBindParameters(TORDAVEXServiceType serviceType, int serviceId, string parameters)
        {
            BACReadPropertyRequest read = CreateReadRequest(serviceType, serviceId, null, parameters, 0) as BACReadPropertyRequest;
            if (read == null)
            {
                throw new ArgumentException("'" + parameters + "' is no BACnet binding.");
            }
            return new TORDAVEXBacnetParameters
            {
                ServiceID = serviceId,
                DeviceInstance = read.DeviceInstance,
                ObjectType = read.m_objectType,
                ObjectInstance = read.m_objectInstance,
                PropertyId = read.m_propertyID,
                PropertyIndex = read.m_propertyIndex
            };
        }

        public static bool ParseResponse(Response response, ref object value)
        {
            string dataType = string.Empty;
            return ParseResponse(response, ref value, ref dataType);
        }

        /// <summary>
        /// The value of a read response (empty for BACnet's NULL; an array value as its elements one a line, "null" for
        /// none) or the value a write response says was taken, and its data type's name; false for other responses.
        /// </summary>
        public static bool ParseResponse(Response response, ref object value, ref string dataType)
        {
            BACReadPropertyResponse bacRead = response as BACReadPropertyResponse;
            KMDResponseReadProperty kmdRead = response as KMDResponseReadProperty;
            if (bacRead != null)
            {
                Array values = bacRead.DataValue as Array;
                value = values == null ? bacRead.DataValue ?? string.Empty : string.Join("\n", values.Cast<object>().Select(v => v == null ? "null" : BACnetDataValue.ToText(v)));
                dataType = BACnetDataValue.TypeName(bacRead.m_bacDataType);
                return true;
            }
            if (kmdRead != null)
            {
                value = kmdRead.DataValue;
                dataType = kmdTypeName(kmdRead.DataType);
                return true;
            }
            BACWritePropertyRequest bacWrite = response is BACWritePropertyResponse ? (BACWritePropertyRequest)response.ClientRequest : null;
            KMDRequestWriteProperty kmdWrite = response is KMDResponseWriteProperty ? (KMDRequestWriteProperty)response.ClientRequest : null;
            if (bacWrite != null)
            {
                value = bacWrite.m_value ?? "null";
                dataType = BACnetDataValue.TypeName(bacWrite.m_dataType);
                return true;
            }
            if (kmdWrite != null)
            {
                value = kmdWrite.Value;
                dataType = kmdTypeName(kmdWrite.DataType);
                return true;
            }
            return false;
        }

        // An index as a binding gives it; a negative one is the whole value.
        private static uint index(string text)
        {
            long number = long.Parse(text);
            return number < 0 || number > uint.MaxValue ? BACRequest.ALL : (uint)number;
        }

        private static object kmdValue(KMDDataType type, string text)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            double number;
            switch (type)
            {
                case KMDDataType.BOOLEAN:
                    return double.TryParse(text, NumberStyles.Float, invariant, out number) ? number > 0 : bool.Parse(text);
                case KMDDataType.BYTE:
                    return byte.Parse(text, invariant);
                case KMDDataType.INT:
                    return int.Parse(text, invariant);
                case KMDDataType.UNSIGNED:
                case KMDDataType.WORD:
                case KMDDataType.ENUM:
                    return uint.Parse(text, invariant);
                case KMDDataType.DOUBLE:
                    return double.Parse(text, invariant);
                case KMDDataType.CHARACTER_STRING:
                    return text;
                case KMDDataType.TIME:
                case KMDDataType.DATETIME:
                    return DateTime.Parse(text, invariant);
                default:
                    throw new FormatException("KMD values of type " + kmdTypeName(type) + " are not written from text.");
            }
        }

        // The name a KMD data type is told by (BOOLEAN and CHARACTER_STRING have a second name).
        private static string kmdTypeName(KMDDataType type)
        {
            return type == KMDDataType.BOOLEAN ? "BOOL" : type == KMDDataType.CHARACTER_STRING ? "STRING" : type.ToString();
        }
    }
}
