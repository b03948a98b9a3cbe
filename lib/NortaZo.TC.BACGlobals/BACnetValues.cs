/*
 * Holds the BACnet value types: object identifiers, dates and times whose parts may be wildcards,
 * date-time pairs, time stamps, schedule entries, bit strings, and reference and recipient
 * records. BACDateTime.Parse splits text at its first space and hands the halves to BACDate.Parse
 * and BACTime.Parse. The ToString methods write the same month/day/year and HH:mm:ss forms, with
 * "*" for wildcard parts. Each bit-string subclass fixes the enumeration that its Flags list uses
 * to name set bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// A BACnet object identifier: object type and instance.
    /// </summary>
    [Serializable]
    public partial class BACObjectIdentifier
    {
        /// <summary>
        /// Object types missing from this table fall back to the numeric "type:instance" form in
        /// ToMnemonic.
        /// </summary>
        private static readonly Dictionary<BACstac_Object_Type, string> mnemonics = new Dictionary<BACstac_Object_Type, string>
        {
            { BACstac_Object_Type.ANALOG_INPUT, "AI" }, { BACstac_Object_Type.ANALOG_OUTPUT, "AO" }, { BACstac_Object_Type.ANALOG_VALUE, "AV" },
            { BACstac_Object_Type.BINARY_INPUT, "BI" }, { BACstac_Object_Type.BINARY_OUTPUT, "BO" }, { BACstac_Object_Type.BINARY_VALUE, "BV" },
            { BACstac_Object_Type.CALENDAR, "CAL" }, { BACstac_Object_Type.DEVICE, "DEV" }, { BACstac_Object_Type.FILE, "FILE" },
            { BACstac_Object_Type.LOOP, "LOOP" }, { BACstac_Object_Type.MULTISTATE_INPUT, "MI" }, { BACstac_Object_Type.MULTISTATE_OUTPUT, "MO" },
            { BACstac_Object_Type.MULTISTATE_VALUE, "MV" }, { BACstac_Object_Type.NOTIFICATION_CLASS, "NC" }, { BACstac_Object_Type.PROGRAM, "PG" },
            { BACstac_Object_Type.SCHEDULE, "SCH" }, { BACstac_Object_Type.TREND_LOG, "TL" }
        };

        public BACObjectIdentifier()
        {
        }

        public BACObjectIdentifier(BACstac_Object_Type objectType, uint objectInstance)
        {
            ObjectType = objectType;
            ObjectInstance = objectInstance;
        }

        /// <summary>
        /// The cast does no range check, so any number becomes an object type, including values the
        /// enumeration does not name.
        /// </summary>
        public BACObjectIdentifier(uint objectType, uint objectInstance)
            : this((BACstac_Object_Type)objectType, objectInstance)
        {
        }

        public BACstac_Object_Type ObjectType { get; set; }

        public uint ObjectInstance { get; set; }

        /// <summary>
        /// The short name BACstage files use, e.g. AV3; types without one give their number, e.g. 130:1.
        /// </summary>
        public string ToMnemonic()
        {
            string prefix;
            // Example: ANALOG_VALUE with instance 3 gives "AV3". An unlisted type whose value is
            // 130, with instance 1, gives "130:1".
            return mnemonics.TryGetValue(ObjectType, out prefix) ? prefix + ObjectInstance : (int)ObjectType + ":" + ObjectInstance;
        }

        public override bool Equals(object obj)
        {
            BACObjectIdentifier other = obj as BACObjectIdentifier;
            // The as cast turns null and objects of other classes into a false result. Two
            // identifiers are equal only when both the type and the instance match.
            return other != null && other.ObjectType == ObjectType && other.ObjectInstance == ObjectInstance;
        }

        public override int GetHashCode()
        {
            // The type is shifted above the 22 instance bits and XORed with the instance. For
            // instances below 2^22 this equals BACnet's packed identifier, so a type value of 2
            // with instance 3 gives 8388611. Equal identifiers always hash the same.
            return ((int)ObjectType << 22) ^ (int)ObjectInstance;
        }

        public override string ToString()
        {
            // Prints the enumeration name when the type has one, such as "DEVICE 0". An unnamed
            // type prints as its number.
            return ObjectType + " " + ObjectInstance;
        }
    }

    /// <summary>
    /// A BACnet date; BACYear 65535, BACMonth ANY (or 0, the dialogs' Every Month)/ODD/EVEN, BACDay 255 (any) or 32
    /// (last day of month) are wildcards.
    /// </summary>
    [Serializable]
    public partial class BACDate
    {
        /// <summary>
        /// The default is today's date, so a new date has no wildcard parts.
        /// </summary>
        public BACDate()
            : this(DateTime.Today)
        {
        }

        public BACDate(DateTime date)
        {
            Date = date;
        }

        public ushort BACYear { get; set; }

        public BACstac_Month BACMonth { get; set; }

        public byte BACDay { get; set; }

        /// <summary>
        /// These int views cast without checks, so in the default unchecked context an out-of-range
        /// value wraps: Year = 70000 stores 4464.
        /// </summary>
        public int Year { get { return BACYear; } set { BACYear = (ushort)value; } }

        public int Month { get { return (int)BACMonth; } set { BACMonth = (BACstac_Month)value; } }

        public int Day { get { return BACDay; } set { BACDay = (byte)value; } }

        /// <summary>
        /// The date; reading it throws while a part is a wildcard.
        /// </summary>
        public DateTime Date
        {
            // The DateTime constructor throws ArgumentOutOfRangeException for year 65535 and for
            // day 255 or 32. This is why wildcard dates can't be read as a DateTime.
            get { return new DateTime(BACYear, (int)BACMonth, BACDay); }
            set
            {
                BACYear = (ushort)value.Year;
                BACMonth = (BACstac_Month)value.Month;
                BACDay = (byte)value.Day;
            }
        }

        /// <summary>
        /// Reads "*" (any date) or a month/day/year date whose parts may each be "*".
        /// </summary>
        public static BACDate Parse(string text)
        {
            BACDate date = new BACDate();
            // Both '/' and '-' separate parts, so "12-25-2024" reads the same as "12/25/2024".
            string[] parts = text.Trim().Split('/', '-');
            if (parts.Length == 1 && parts[0] == "*")
            {
                // A lone "*" expands to three wildcard parts, giving any month, day 255 and year
                // 65535.
                parts = new[] { "*", "*", "*" };
            }
            if (parts.Length != 3)
            {
                // Text that doesn't split into three parts is read by DateTime.Parse with the
                // invariant culture. It throws FormatException when the text can't be read.
                date.Date = DateTime.Parse(text, CultureInfo.InvariantCulture);
                return date;
            }
            date.BACMonth = parts[0] == "*" ? BACstac_Month.ANY : (BACstac_Month)int.Parse(parts[0]);
            date.BACDay = parts[1] == "*" ? (byte)255 : byte.Parse(parts[1]);
            date.BACYear = parts[2] == "*" ? (ushort)65535 : ushort.Parse(parts[2]);
            return date;
        }

        public override string ToString()
        {
            // Both ANY and 0 print as "*". Day 32, last day of month, prints as "32", so it is not
            // shown as a wildcard.
            return (BACMonth == BACstac_Month.ANY || BACMonth == 0 ? "*" : ((int)BACMonth).ToString()) + "/" + (BACDay == 255 ? "*" : BACDay.ToString()) + "/" + (BACYear == 65535 ? "*" : BACYear.ToString());
        }
    }

    /// <summary>
    /// A BACnet time; 255 in a part is a wildcard.
    /// </summary>
    [Serializable]
    public partial class BACTime
    {
        public BACTime()
        {
        }

        /// <summary>
        /// Integer division drops the last millisecond digit: 999 ms becomes 99 hundredths.
        /// </summary>
        public BACTime(DateTime time)
            : this((byte)time.Hour, (byte)time.Minute, (byte)time.Second, time.Millisecond / 10)
        {
        }

        /// <summary>
        /// Hundredths is taken as an int with no range check. Wildcards are marked by 255 in a
        /// part.
        /// </summary>
        public BACTime(byte hour, byte minute, byte second, int hundredths)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
            Hundredths = hundredths;
        }

        public int Hour { get; set; }

        public int Minute { get; set; }

        public int Second { get; set; }

        public int Hundredths { get; set; }

        /// <summary>
        /// The time of day on 1/1/2000; wildcards read as 0.
        /// </summary>
        public DateTime Time
        {
            // Each part above its largest valid value reads as 0. A time with a wildcard minute
            // therefore gives :00, and hundredths are turned into milliseconds by multiplying by
            // 10.
            get { return new DateTime(2000, 1, 1, Hour > 23 ? 0 : Hour, Minute > 59 ? 0 : Minute, Second > 59 ? 0 : Second, Hundredths > 99 ? 0 : Hundredths * 10); }
        }

        /// <summary>
        /// Reads "*" (any time) or a time such as 08:30:00, 8:30 PM or 08:30:00.50.
        /// </summary>
        public static BACTime Parse(string text)
        {
            text = text.Trim();
            if (text == "*")
            {
                // "*" sets all four parts to the wildcard 255.
                return new BACTime(255, 255, 255, 255);
            }
            // DateTime.Parse accepts forms such as "8:30 PM" or "08:30:00.50" and ignores any date
            // part. It throws FormatException on unreadable text.
            DateTime time = DateTime.Parse(text, CultureInfo.InvariantCulture);
            return new BACTime(time);
        }

        public override string ToString()
        {
            // Only the hour is checked. A wildcard hour prints "*" even when other parts are set,
            // while wildcard minutes or seconds print as 00.
            if (Hour > 23)
            {
                return "*";
            }
            string text = Time.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            // Hundredths from 1 to 99 are appended with two digits, so 5 gives "08:30:00.05". Zero
            // and wildcard values are left out.
            return Hundredths > 0 && Hundredths < 100 ? text + "." + Hundredths.ToString("00", CultureInfo.InvariantCulture) : text;
        }
    }

    [Serializable]
    public class BACDateTime
    {
        public BACDateTime(DateTime dateTime)
            : this(new BACDate(dateTime), new BACTime(dateTime))
        {
        }

        public BACDateTime(BACDate date, BACTime time)
        {
            BACDate = date;
            BACTime = time;
        }

        public BACDate BACDate { get; set; }

        public BACTime BACTime { get; set; }

        /// <summary>
        /// Reads a date and a time separated by a space, or "*" for any date and time.
        /// </summary>
        public static BACDateTime Parse(string text)
        {
            text = text.Trim();
            // Only the first space splits the text, so "1/2/2024 8:30 PM" gives the date
            // "1/2/2024" and the time "8:30 PM".
            int space = text.IndexOf(' ');
            if (space < 0)
            {
                // Text without a space is read as a date only, with any time.
                return new BACDateTime(BACDate.Parse(text), BACTime.Parse("*"));
            }
            return new BACDateTime(BACDate.Parse(text.Substring(0, space)), BACTime.Parse(text.Substring(space + 1)));
        }

        public override string ToString()
        {
            // Writes the date, a space and the time, which is the form Parse reads.
            return BACDate + " " + BACTime;
        }
    }

    [Serializable]
    public class BACTimeStamp
    {
        public BACTimeStamp(BACstac_Time_Stamp_Type type, BACTime time, ushort sequenceNumber, BACDateTime dateTime)
        {
            Type = type;
            Time = time;
            SequenceNumber = sequenceNumber;
            DateTime = dateTime;
        }

        public BACstac_Time_Stamp_Type Type { get; }

        public BACTime Time { get; }

        public ushort SequenceNumber { get; }

        public BACDateTime DateTime { get; }
    }

    [Serializable]
    public partial class BACnetDateRange
    {
        public BACDate startDate;
        public BACDate endDate;

        public BACnetDateRange()
            : this(DateTime.Today, DateTime.Today)
        {
        }

        public BACnetDateRange(DateTime start, DateTime end)
        {
            // Both ends default to the given days, so the range has no wildcard parts unless they
            // are set later.
            startDate = new BACDate(start);
            endDate = new BACDate(end);
        }
    }

    [Serializable]
    public partial class BACnetWeekNDay
    {
        /// <summary>
        /// Every field starts as a wildcard: any month, unspecified week and day of week 255.
        /// </summary>
        public BACstac_Month month = BACstac_Month.ANY;
        public BACstac_Week_Of_Month weekOfMonth = BACstac_Week_Of_Month.UNSPECIFIED;
        public BACstac_Day_Of_Week dayOfWeek = (BACstac_Day_Of_Week)255;
    }

    [Serializable]
    public class BACnetTimeValue : BACnetDailyScheduleItem
    {
        public BACnetTimeValue()
        {
        }

        public BACnetTimeValue(BACTime time, BACstac_Data_Type dataType, object dataValue)
            : base(time, dataType, dataValue)
        {
        }
    }

    /// <summary>
    /// The time-value pairs of one day of a weekly schedule.
    /// </summary>
    [Serializable]
    public partial class BACnetDailySchedule
    {
        public BACnetDailySchedule(BACstac_Day_Of_Week day, BACnetDailyScheduleItem[] scheduleItems)
        {
            Day = day;
            // A null list becomes an empty array, so readers of a daily schedule can iterate
            // without a null check. The special event constructor does not do this.
            ScheduleItems = scheduleItems ?? new BACnetDailyScheduleItem[0];
        }

        public BACstac_Day_Of_Week Day { get; set; }

        public BACnetDailyScheduleItem[] ScheduleItems { get; set; }
    }

    /// <summary>
    /// An exception-schedule entry: a date, date range, week-n-day or calendar object, its time-value pairs and priority.
    /// </summary>
    [Serializable]
    public partial class BACnetSpecialEvent
    {
        public BACnetSpecialEvent(object periodEntry, BACnetDailyScheduleItem[] scheduleItems, uint eventPriority)
        {
            PeriodEntry = periodEntry;
            ScheduleItems = scheduleItems;
            // The priority is cast to ushort, so values above 65535 wrap.
            EventPriority = (ushort)eventPriority;
        }

        public object PeriodEntry { get; set; }

        public BACnetDailyScheduleItem[] ScheduleItems { get; set; }

        public ushort EventPriority { get; set; }
    }

    /// <summary>
    /// A BACnet bit string, one byte (0 or 1) per bit; the set bits are named by the bit enumeration when there is one.
    /// </summary>
    [Serializable]
    public class BACnetBitString
    {
        /// <summary>
        /// When this is null, Flags names set bits by their index number.
        /// </summary>
        private readonly Type bitType;

        public BACnetBitString(byte[] bits)
            : this(bits, null)
        {
        }

        public BACnetBitString(byte[] bits, Type bitType)
        {
            Bytes = bits;
            this.bitType = bitType;
        }

        public byte[] Bytes { get; }

        public List<DictionaryEntry> Flags
        {
            get
            {
                List<DictionaryEntry> flags = new List<DictionaryEntry>();
                // Each byte is one bit. Any nonzero byte counts as set, and cleared bits are left
                // out of the list.
                for (int i = 0; i < Bytes.Length; i++)
                {
                    if (Bytes[i] != 0)
                    {
                        // Example: bytes {0, 1, 1} with no enumeration give entries for 1u and 2u,
                        // each mapped to true. With an enumeration, Enum.ToObject turns each index
                        // into its member, even when no member has that value.
                        flags.Add(new DictionaryEntry(bitType == null ? (object)(uint)i : Enum.ToObject(bitType, (uint)i), true));
                    }
                }
                return flags;
            }
        }
    }

    [Serializable]
    public class BACnetServices : BACnetBitString
    {
        /// <summary>
        /// One cleared byte is made per member of the enumeration, so the string covers every named
        /// service.
        /// </summary>
        public BACnetServices()
            : this(new byte[Enum.GetValues(typeof(BACnet_Services_Bits)).Length])
        {
        }

        public BACnetServices(byte[] bits)
            : base(bits, typeof(BACnet_Services_Bits))
        {
        }
    }

    [Serializable]
    public class BACnetObjectTypes : BACnetBitString
    {
        /// <summary>
        /// One cleared byte is made per member of the object-type enumeration.
        /// </summary>
        public BACnetObjectTypes()
            : this(new byte[Enum.GetValues(typeof(BACnet_Object_Type_Bits)).Length])
        {
        }

        public BACnetObjectTypes(byte[] bits)
            : base(bits, typeof(BACnet_Object_Type_Bits))
        {
        }
    }

    [Serializable]
    public class BACnetDaysOfWeek : BACnetBitString
    {
        /// <summary>
        /// No bit enumeration is given, so set days are named by their index.
        /// </summary>
        public BACnetDaysOfWeek(byte[] bits)
            : base(bits)
        {
        }
    }

    [Serializable]
    public class BACnetEventTransitions : BACnetBitString
    {
        /// <summary>
        /// Starts with three cleared transition bits.
        /// </summary>
        public BACnetEventTransitions()
            : this(new byte[3])
        {
        }

        public BACnetEventTransitions(byte[] bits)
            : base(bits, typeof(BACnet_Event_Transition_Bits))
        {
        }
    }

    [Serializable]
    public class BACnetObjectStatus : BACnetBitString
    {
        public BACnetObjectStatus(byte[] bits)
            : base(bits, typeof(BACnet_Status_Flag_Bits))
        {
        }
    }

    [Serializable]
    public class BACnetObjectPropertyReference
    {
        /// <summary>
        /// Defaults to a new identifier, so the reference is never null until it is set to null.
        /// </summary>
        public BACObjectIdentifier ObjectID { get; set; } = new BACObjectIdentifier();

        public BACstac_Property_ID PropertyID { get; set; }
    }

    [Serializable]
    public class BACnetDeviceAndObjectPropertyReference
    {
        public BACObjectIdentifier ObjectID { get; set; } = new BACObjectIdentifier();

        public BACstac_Property_ID PropertyID { get; set; }
    }

    [Serializable]
    public class BACnetSetpointReference
    {
        public BACObjectIdentifier ObjectIdentifier { get; set; } = new BACObjectIdentifier();

        public BACstac_Property_ID PropertyID { get; set; }
    }

    [Serializable]
    public class BACRecipient
    {
        public BACstac_Recipient_Type Type { get; set; }

        /// <summary>
        /// Defaults to device instance 0.
        /// </summary>
        public BACObjectIdentifier DeviceObject { get; set; } = new BACObjectIdentifier(BACstac_Object_Type.DEVICE, 0);

        public ushort NetworkID { get; set; }
    }

    /// <summary>
    /// One entry of a notification class's recipient list.
    /// </summary>
    [Serializable]
    public class BACnetDestination
    {
        public object ValidDays { get; set; }

        public BACTime FromTime { get; set; }

        public BACTime ToTime { get; set; }

        public BACRecipient Recipient { get; set; } = new BACRecipient();

        public uint ProcessID { get; set; }

        public bool IssueConfirmedNotification { get; set; }

        public object Transitions { get; set; }
    }

    /// <summary>
    /// One button of a net sensor: the object it shows, how, and whether the user may change it.
    /// </summary>
    [Serializable]
    public class BACnetNetSensorButton
    {
        /// <summary>
        /// Unlike the reference classes, this has no default and is null until set.
        /// </summary>
        public BACObjectIdentifier ObjectID { get; set; }

        public uint DisplayFormat { get; set; }

        public uint Permission { get; set; }

        public bool RetainChanges { get; set; }

        public double Calibration { get; set; }
    }
}
