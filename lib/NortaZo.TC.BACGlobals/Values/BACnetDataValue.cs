using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// The states of a binary object's present value, as BACnet names them.
    /// </summary>
    public enum BACstac_Binary_PV : uint
    {
        inactive = 0,
        active = 1
    }

    /// <summary>
    /// BACnet values as text (bindings, schedule XML, the values a device model keeps): a data type is told by one name
    /// of its own, a value is read from text as its data type takes it.
    /// </summary>
    public static class BACnetDataValue
    {
        private static readonly Dictionary<BACstac_Data_Type, string> names = new[]
        {
            "BACNET_APPLICATION_TAG_NULL", "BOOLEAN", "UNSIGNED_INTEGER", "INTEGER", "REAL", "DOUBLE", "CHARACTER_STRING", "ENUMERATED",
            "BACNET_APPLICATION_TAG_DATE", "BACNET_APPLICATION_TAG_TIME", "BACNET_APPLICATION_TAG_DATETIME", "BACNET_APPLICATION_TAG_DATERANGE",
            "BACNET_APPLICATION_TAG_DAILY_SCHEDULE", "BACNET_APPLICATION_TAG_SPECIAL_EVENT"
        }.ToDictionary(name => ParseType(name));

        /// <summary>The name of the data type (an enum value has several names; this is the one given out).</summary>
        public static string TypeName(BACstac_Data_Type dataType)
        {
            string name;
            return names.TryGetValue(dataType, out name) ? name : dataType.ToString();
        }

        /// <summary>The data type of any of its names (case ignored).</summary>
        public static BACstac_Data_Type ParseType(string name)
        {
            return (BACstac_Data_Type)Enum.Parse(typeof(BACstac_Data_Type), name, true);
        }

        /// <summary>
        /// The value of the text as the data type takes it: a boolean from true/false or a number (above 0 is true);
        /// an enumerated value from its number or, given the enumeration, its name; a date range "from to to"; weekly
        /// and exception schedules from their XML.
        /// </summary>
        public static object Parse(BACstac_Data_Type dataType, string text, Type enumType)
        {
            switch (dataType)
            {
                case BACstac_Data_Type.BACNET_NULL:
                    return null;
                case BACstac_Data_Type.BACNET_BOOLEAN:
                    double number;
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number > 0 : bool.Parse(text);
                case BACstac_Data_Type.BACNET_UNSIGNED_INTEGER:
                    return uint.Parse(text, CultureInfo.InvariantCulture);
                case BACstac_Data_Type.BACNET_SIGNED_INTEGER:
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case BACstac_Data_Type.BACNET_REAL:
                    return float.Parse(text, CultureInfo.InvariantCulture);
                case BACstac_Data_Type.DOUBLE:
                    return double.Parse(text, CultureInfo.InvariantCulture);
                case BACstac_Data_Type.BACNET_CHARACTER_STRING:
                    return text;
                case BACstac_Data_Type.BACNET_ENUMERATED:
                    uint state;
                    if (uint.TryParse(text, out state))
                    {
                        return enumType == null ? (object)state : Enum.ToObject(enumType, state);
                    }
                    if (enumType == null)
                    {
                        throw new FormatException("'" + text + "' is not the number of a state.");
                    }
                    return Enum.Parse(enumType, text, true);
                case BACstac_Data_Type.BACNET_DATE:
                    return BACDate.Parse(text);
                case BACstac_Data_Type.BACNET_TIME:
                    return BACTime.Parse(text);
                case BACstac_Data_Type.BACNET_DATE_TIME:
                    return BACDateTime.Parse(text);
                case BACstac_Data_Type.BACNET_APPLICATION_TAG_DATERANGE:
                    string[] dates = text.Split(new[] { " to " }, StringSplitOptions.None);
                    return new BACnetDateRange(BACDate.Parse(dates[0]), BACDate.Parse(dates[1]));
                case BACstac_Data_Type.BACNET_APPLICATION_TAG_DAILY_SCHEDULE:
                    return BACnetDailySchedule.FromXML(text);
                case BACstac_Data_Type.BACNET_APPLICATION_TAG_SPECIAL_EVENT:
                    return BACnetSpecialEvent.FromXML(text);
                default:
                    throw new FormatException("Values of type " + TypeName(dataType) + " are not read from text.");
            }
        }

        /// <summary>The text of a value as <see cref="Parse"/> reads it back; empty for no value (null).</summary>
        public static string ToText(object value)
        {
            BACnetDateRange range = value as BACnetDateRange;
            if (range != null)
            {
                return range.startDate + " to " + range.endDate;
            }
            if (value is BACnetDailySchedule[])
            {
                return BACnetDailySchedule.ToXML((BACnetDailySchedule[])value);
            }
            if (value is BACnetSpecialEvent[])
            {
                return BACnetSpecialEvent.ToXML((BACnetSpecialEvent[])value);
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is float)
            {
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        // The time-value pairs as <TimeValue Time="08:00:00" Type="REAL">72</TimeValue> elements.
        internal static IEnumerable<XElement> ToXml(BACnetDailyScheduleItem[] items)
        {
            return items.Select(item => new XElement("TimeValue", new XAttribute("Time", item.Time), new XAttribute("Type", TypeName(item.DataType)), ToText(item.DataValue)));
        }

        internal static BACnetTimeValue[] FromXml(XElement parent)
        {
            return parent.Elements("TimeValue").Select(item =>
            {
                BACstac_Data_Type dataType = ParseType((string)item.Attribute("Type"));
                return new BACnetTimeValue(BACTime.Parse((string)item.Attribute("Time")), dataType, Parse(dataType, item.Value, null));
            }).ToArray();
        }
    }
}
