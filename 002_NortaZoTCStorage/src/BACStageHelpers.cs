using System.Collections;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    /// <summary>
    /// One "Name=Value" line of a BACstage (.BAC) file; empty while it has no name.
    /// </summary>
    public class BactStageDataValuePair
    {
        /// <summary>
        /// IsEmpty looks only at this field, so a pair with a Value but no Name still counts as
        /// empty.
        /// </summary>
        public string Name = string.Empty;
        public string Value = string.Empty;

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Name);
        }

        public override string ToString()
        {
            // An empty Name still gives "=Value"; nothing here checks IsEmpty first.
            return Name + "=" + Value;
        }
    }

    /// <summary>
    /// Orders the properties of an analog or binary value object as BACstage lists them.
    /// </summary>
    public class ObjectValuePropertySort : IComparer
    {
        public int Compare(object x, object y)
        {
            // Both arguments must be BACStageObjectProperty, or the cast throws. Equal numbers
            // return 0, so under an unstable sort such as Array.Sort those properties end in no
            // fixed order.
            return ((BACStageObjectProperty)x).ValueSeqNumber.CompareTo(((BACStageObjectProperty)y).ValueSeqNumber);
        }
    }

    /// <summary>
    /// Orders the properties of a loop object as BACstage lists them.
    /// </summary>
    public class ObjectLoopPropertySort : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((BACStageObjectProperty)x).LoopSeqNumber.CompareTo(((BACStageObjectProperty)y).LoopSeqNumber);
        }
    }

    /// <summary>
    /// Orders the properties of a trend log object as BACstage lists them.
    /// </summary>
    public class ObjectTrendPropertySort : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((BACStageObjectProperty)x).TrendSeqNumber.CompareTo(((BACStageObjectProperty)y).TrendSeqNumber);
        }
    }

    /// <summary>
    /// Orders the objects of a device in the order of the sections of a BACstage file, then by instance.
    /// </summary>
    public class ObjectDataSort : IComparer
    {
        public int Compare(object x, object y)
        {
            BACStageDeviceObject a = (BACStageDeviceObject)x;
            BACStageDeviceObject b = (BACStageDeviceObject)y;
            int result = a.ObjectDataSequence.CompareTo(b.ObjectDataSequence);
            // A tie on section falls back to InstanceNumber, so objects within one section come
            // out by instance.
            return result != 0 ? result : a.InstanceNumber.CompareTo(b.InstanceNumber);
        }
    }

    /// <summary>
    /// A calendar date-list entry being read from a BACstage file: a date, a range or a week-n-day, and which of them it is.
    /// </summary>
    public class BacnetCalendarDateEntry
    {
        /// <summary>
        /// All three are get-only and created here, so they exist whatever the selection;
        /// CalendarEntrySelection says which one counts.
        /// </summary>
        public BACDate MyBacDate { get; } = new BACDate();

        public BACnetDateRange MyBacDateRange { get; } = new BACnetDateRange();

        public BACnetWeekNDay BacWeekDay { get; } = new BACnetWeekNDay();

        public TORDAVEXLocalCalendarEntrySelection CalendarEntrySelection { get; set; }
    }

    /// <summary>
    /// A net sensor button being read from a BACstage file, and whether the file bound it to an object.
    /// </summary>
    public class LocalNetSensorObject
    {
        /// <summary>
        /// Defaults to false; MySensorButton exists either way.
        /// </summary>
        public bool IsValid { get; set; }

        public BACnetNetSensorButton MySensorButton { get; } = new BACnetNetSensorButton();
    }
}
