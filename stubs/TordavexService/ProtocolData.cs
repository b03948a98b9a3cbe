// Stand-in for the BACnet and KMD protocol data services: they read and write the devices of the device model
// (DeviceModel.cs) as the devices answer. A commandable present value (outputs and values) is the value of the highest
// priority commanded, else the relinquish default; other present values take writes only while out of service. KMD
// points (a KMD service reaches one network): out of service is the point's manual mode, in which an input takes
// written values.
using System;
using System.Linq;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;

namespace TordavexService
{
    internal static class ProtocolData
    {
        public static void AddHandlers(TordavexServer server)
        {
            server.Handle<BACReadPropertyRequest>(request =>
            {
                BACstac_Data_Type dataType;
                object value;
                string error;
                return read(request.ServiceID, request.DeviceInstance, request.ObjectID, request.m_propertyID, request.m_propertyIndex, out dataType, out value, out error)
                    ? (TORDAVEXResponse)new BACReadPropertyResponse(request, dataType, value)
                    : new BACErrorResponse(request, error);
            });
            server.Handle<BACReadPropertyMultipleRequest>(request => new BACReadPropertyMultipleResponse(request, request.RequestInfo.Select(info =>
                new ReadPropertyMultipleResultInfo(info.ObjectID, info.PropertyReferences.Select(reference =>
                {
                    BACstac_Property_ID propertyID = (BACstac_Property_ID)reference.PropertyID;
                    BACstac_Data_Type dataType;
                    object value;
                    string error;
                    return read(request.ServiceID, request.DeviceInstance, info.ObjectID, propertyID, reference.PropertyIndex, out dataType, out value, out error)
                        ? new PropertyResult(propertyID, reference.PropertyIndex, dataType, value)
                        : new PropertyResult(propertyID, reference.PropertyIndex, error);
                }).ToArray())).ToArray()));
            server.Handle<BACWritePropertyRequest>(write);
            server.Handle<KMDRequestReadProperty>(request =>
            {
                string error;
                KmdPoint point = find(request.ServiceID, request.DeviceID, request.ObjectType, request.ObjectInstance, out error);
                if (point == null)
                {
                    return new KMDErrorResponse(request, error);
                }
                lock (point)
                {
                    switch (request.PropertyID)
                    {
                        case KMDPropertyID.PROP_PRESENT_VALUE:
                            return new KMDResponseReadProperty(request, KMDDataType.DOUBLE, double.Parse(point.Value, System.Globalization.CultureInfo.InvariantCulture));
                        case KMDPropertyID.PROP_OUT_OF_SERVICE:
                            return new KMDResponseReadProperty(request, KMDDataType.BOOLEAN, point.Manual);
                        case KMDPropertyID.PROP_OBJECT_NAME:
                            return new KMDResponseReadProperty(request, KMDDataType.CHARACTER_STRING, point.Name);
                        default:
                            return new KMDErrorResponse(request, "KMD points keep no property " + (int)request.PropertyID + ".");
                    }
                }
            });
            server.Handle<KMDRequestWriteProperty>(request =>
            {
                string error;
                KmdPoint point = find(request.ServiceID, request.DeviceID, request.ObjectType, request.ObjectInstance, out error);
                if (point == null)
                {
                    return new KMDErrorResponse(request, error);
                }
                lock (point)
                {
                    if (request.PropertyID == KMDPropertyID.PROP_OUT_OF_SERVICE)
                    {
                        point.Manual = Convert.ToBoolean(request.Value);
                    }
                    else if (request.PropertyID != KMDPropertyID.PROP_PRESENT_VALUE)
                    {
                        return new KMDErrorResponse(request, "Property " + (int)request.PropertyID + " of KMD points is not written.");
                    }
                    else if (point.Type == KMDObjectType.INPUT && !point.Manual)
                    {
                        return new KMDErrorResponse(request, point.Mnemonic + " reads its sensor: put it in manual to write its value.");
                    }
                    else
                    {
                        point.Value = BACnetDataValue.ToText(Convert.ToDouble(request.Value));
                    }
                    return new KMDResponseWriteProperty(request);
                }
            });
        }

        // The property's value (of an array property with an index: its length at 0, else the element) and data type.
        private static bool read(int serviceId, uint deviceInstance, BACObjectIdentifier objectID, BACstac_Property_ID propertyID, uint index,
            out BACstac_Data_Type dataType, out object value, out string error)
        {
            value = null;
            Type enumType;
            BacnetObject o = find(serviceId, deviceInstance, objectID, out error);
            if (o == null || !typeOf(o, propertyID, out dataType, out enumType, out error))
            {
                dataType = BACstac_Data_Type.BACNET_NULL;
                return false;
            }
            lock (o)
            {
                string text;
                if (propertyID == BACstac_Property_ID.PRIORITY_ARRAY && !o.Identifier.IsOutput && !o.Identifier.IsValue)
                {
                    error = "unknown-property: " + o.Identifier.ToMnemonic() + " is not commanded.";
                    return false;
                }
                if (propertyID == BACstac_Property_ID.PRIORITY_ARRAY)
                {
                    BACstac_Data_Type entryType = dataType;
                    value = o.PriorityArray.Select(v => v == null ? null : BACnetDataValue.Parse(entryType, v, enumType)).ToArray();
                }
                else if (propertyID == BACstac_Property_ID.LIST_OF_OBJECT_PROPERTY_REFERENCES)
                {
                    value = references(o);
                }
                else if (!o.Properties.TryGetValue(name(o, propertyID), out text))
                {
                    error = "unknown-property: " + o.Identifier.ToMnemonic() + " has no property " + (int)propertyID + ".";
                    return false;
                }
                else
                {
                    value = text.Length == 0 && dataType != BACstac_Data_Type.BACNET_CHARACTER_STRING ? null : BACnetDataValue.Parse(dataType, text, enumType);
                    // A schedule answers its enumerated values as the numbers its weekly schedule holds.
                    value = value is Enum && o.Identifier.ObjectType == BACstac_Object_Type.SCHEDULE ? Convert.ToUInt32(value) : value;
                }
            }
            Array values = value as Array;
            if (index != BACRequest.ALL)
            {
                // A property whose value is not an array, read with an index, gets
                // invalid-array-index in this stub; a BACnet device answers
                // property-is-not-an-array for it.
                if (values == null || index > values.Length)
                {
                    error = "invalid-array-index: " + o.Identifier.ToMnemonic() + " has no element " + index + " of property " + (int)propertyID + ".";
                    return false;
                }
                value = index == 0 ? (object)(uint)values.Length : values.GetValue(index - 1);
                dataType = index == 0 ? BACstac_Data_Type.BACNET_UNSIGNED_INTEGER : dataType;
            }
            if (value == null)
            {
                dataType = BACstac_Data_Type.BACNET_NULL;
            }
            return true;
        }

        private static TORDAVEXResponse write(BACWritePropertyRequest request)
        {
            string error;
            BACstac_Data_Type dataType;
            Type enumType;
            BacnetObject o = find(request.ServiceID, request.DeviceInstance, request.ObjectID, out error);
            if (o == null || !typeOf(o, request.m_propertyID, out dataType, out enumType, out error))
            {
                return new BACErrorResponse(request, error);
            }
            string mnemonic = o.Identifier.ToMnemonic();
            object value = request.m_value;
            if (value != null && request.m_dataType != dataType)
            {
                return new BACErrorResponse(request, "invalid-data-type: " + mnemonic + " takes " + BACnetDataValue.TypeName(dataType) + " values.");
            }
            if (request.m_propertyIndex != BACRequest.ALL)
            {
                return new BACErrorResponse(request, "The device takes whole values only.");
            }
            string text = BACnetDataValue.ToText(enumType != null && value != null ? Enum.ToObject(enumType, Convert.ToUInt32(value)) : value);
            bool commanded = request.m_propertyID == BACstac_Property_ID.PROP_PRESENT_VALUE && (o.Identifier.IsOutput || o.Identifier.IsValue);
            lock (o)
            {
                string key = name(o, request.m_propertyID);
                string outOfService;
                if (commanded && (request.m_priority < 1 || request.m_priority > 16))
                {
                    return new BACErrorResponse(request, "value-out-of-range: priority " + request.m_priority + ".");
                }
                if (commanded)
                {
                    o.PriorityArray[request.m_priority - 1] = value == null ? null : text;
                }
                else if (value == null && request.m_propertyID != BACstac_Property_ID.SCHEDULE_DEFAULT)
                {
                    return new BACErrorResponse(request, "invalid-data-type: NULL only relinquishes a commanded value.");
                }
                else if (!o.Properties.ContainsKey(key))
                {
                    return new BACErrorResponse(request, "unknown-property: " + mnemonic + " has no property " + (int)request.m_propertyID + ".");
                }
                else if (request.m_propertyID == BACstac_Property_ID.PROP_PRESENT_VALUE && o.Properties.TryGetValue("OUT_OF_SERVICE", out outOfService) && outOfService == "false")
                {
                    return new BACErrorWriteAccessDenied(request, "write-access-denied: " + mnemonic + " is in service.");
                }
                else
                {
                    o.Properties[key] = text;
                }
                if (commanded || request.m_propertyID == BACstac_Property_ID.PROP_RELINQUISH_DEFAULT)
                {
                    string presentValue = o.PriorityArray.FirstOrDefault(v => v != null);
                    if (presentValue != null || o.Properties.TryGetValue("RELINQUISH_DEFAULT", out presentValue))
                    {
                        o.Properties["PRESENT_VALUE"] = presentValue;
                    }
                }
            }
            return new BACWritePropertyResponse(request);
        }

        // The data type of the object's property: a schedule's value is of the type of the objects it commands.
        private static bool typeOf(BacnetObject o, BACstac_Property_ID propertyID, out BACstac_Data_Type dataType, out Type enumType, out string error)
        {
            dataType = BACstac_Data_Type.BACNET_OBJECT_PROPERTY_REFERENCE;
            enumType = null;
            error = string.Empty;
            BACstac_Object_Type objectType = o.Identifier.ObjectType;
            if (propertyID == BACstac_Property_ID.LIST_OF_OBJECT_PROPERTY_REFERENCES)
            {
                return true;
            }
            if (objectType == BACstac_Object_Type.SCHEDULE && (propertyID == BACstac_Property_ID.PROP_PRESENT_VALUE || propertyID == BACstac_Property_ID.SCHEDULE_DEFAULT))
            {
                BACnetDeviceAndObjectPropertyReference commanded = references(o).FirstOrDefault();
                if (commanded == null)
                {
                    error = o.Identifier.ToMnemonic() + " commands no object.";
                    return false;
                }
                objectType = commanded.ObjectID.ObjectType;
                propertyID = commanded.PropertyID;
            }
            if (!BACnetDeviceKnowledgeBase.GetDataType(28, objectType, propertyID, ref dataType, ref error))
            {
                error = "unknown-property: " + error;
                return false;
            }
            if (dataType == BACstac_Data_Type.BACNET_ENUMERATED)
            {
                enumType = BACnetDeviceKnowledgeBase.GetEnumType(objectType, propertyID);
            }
            return true;
        }

        private static BACnetDeviceAndObjectPropertyReference[] references(BacnetObject schedule)
        {
            string list;
            schedule.Properties.TryGetValue("LIST_OF_OBJECT_PROPERTY_REFERENCES", out list);
            return (list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(reference =>
            {
                string[] parts = reference.Trim().Split(' ');
                return new BACnetDeviceAndObjectPropertyReference
                {
                    ObjectID = new BACObjectIdentifier((BACstac_Object_Type)Enum.Parse(typeof(BACstac_Object_Type), parts[0]), uint.Parse(parts[1])),
                    PropertyID = BACstac_Property_ID.PROP_PRESENT_VALUE
                };
            }).ToArray();
        }

        // The name devices.xml keeps the property by (the property has several names).
        private static string name(BacnetObject o, BACstac_Property_ID propertyID)
        {
            BACstac_Property_ID id;
            return o.Properties.Keys.FirstOrDefault(key => Enum.TryParse(key, out id) && id == propertyID) ?? propertyID.ToString();
        }

        private static BacnetObject find(int serviceId, uint deviceInstance, BACObjectIdentifier objectID, out string error)
        {
            BacnetDevice device = DeviceModel.Current.BacnetDevices.FirstOrDefault(d => d.ServiceID == serviceId && d.Instance == deviceInstance);
            BacnetObject o = device == null ? null : device.Objects.Concat(device.Schedules).FirstOrDefault(x => x.Identifier.Equals(objectID));
            error = device == null ? "Device " + deviceInstance + " does not answer." : o == null ? "unknown-object: device " + deviceInstance + " has no " + objectID.ToMnemonic() + "." : string.Empty;
            return o;
        }

        private static KmdPoint find(int serviceId, KMDDeviceID deviceID, KMDObjectType objectType, uint objectInstance, out string error)
        {
            KmdController controller = DeviceModel.Current.KmdControllers.FirstOrDefault(c => c.ServiceID == serviceId && c.Instance == deviceID.DeviceInstance);
            KmdPoint point = controller == null ? null : controller.Points.FirstOrDefault(p => p.Type == objectType && p.Instance == objectInstance);
            error = controller == null ? "Controller " + deviceID.Mnemonic + " does not answer." : point == null ? deviceID.Mnemonic + " has no " + KMDObjectID.ToMnemonic(objectType, objectInstance) + "." : string.Empty;
            return point;
        }
    }
}
