/*
 * Describes one property of an object as a service or a file gives it: how far it was retrieved,
 * whether it is supported, how it may be written, and its value and data type. Each enum gives
 * several names to one number, and names sharing a number are the same member.
 */
using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// Valid, Retrieved and CURRENT are all 1, so a switch may list only one of them; a second
    /// gives a duplicate-case compile error.
    /// </summary>
    public enum PropertyState
    {
        PROP_STATE_INITIALIZED = 0,
        None = PROP_STATE_INITIALIZED,
        Valid = 1,
        Retrieved = Valid,
        CURRENT = Valid,
        UnSupported = 2,
        Error = 3,
        UnableToRetrieveFromControlNetwork = 4,
        ValueAndErrorCodeReceived = 5,
        PROP_WRITABLE = 6
    }

    /// <summary>
    /// PROP_SUPPORTED, Supported and SUPPORTED all equal Included (0), and PROP_NOT_SUPPORTED and
    /// PropertyNotAvailable equal NOT_SUPPORTED (5).
    /// </summary>
    public enum PropertySupport
    {
        Included = 0,
        Supported = Included,
        SUPPORTED = Included,
        Ignored = 1,
        PresentValueOnly = 2,
        PropertyWritable = 3,
        REVIEW = 4,
        NOT_SUPPORTED = 5,
        PROP_NOT_SUPPORTED = NOT_SUPPORTED,
        PropertyNotAvailable = NOT_SUPPORTED,
        NOT_ACCESSIBLE = 6,
        PROP_SUPPORTED = Included
    }

    /// <summary>
    /// PROP_NON_PRIVILEGED is ReadWrite (0), and READ_ONLY, PROP_READ_ONLY and NOWRITE are ReadOnly
    /// (1).
    /// </summary>
    public enum PropertyWriteMode
    {
        ReadWrite = 0,
        READ_WRITE = ReadWrite,
        ReadOnly = 1,
        READ_ONLY = ReadOnly,
        PROP_READ_ONLY = ReadOnly,
        NOWRITE = ReadOnly,
        AlwaysReadOnly = 2,
        UpdateNow = 3,
        WritePropertyDefault = 4,
        QUABEZOWrite = 5,
        VALUE = 6,
        VALUE_OVERRIDDEN = 7,
        WriteProperty = 8,
        PROP_NON_PRIVILEGED = ReadWrite
    }

    /// <summary>
    /// One property of an object as a service or a file gives it: its value, data type, support, write mode and state.
    /// </summary>
    [Serializable]
    public class TORDAVEXPropertyEntry
    {
        /// <summary>
        /// An entry made here has the 0 members Included, ReadWrite and PROP_STATE_INITIALIZED, and
        /// a null value and data type.
        /// </summary>
        public TORDAVEXPropertyEntry()
        {
        }

        public TORDAVEXPropertyEntry(PropertySupport support, PropertyWriteMode writeMode, PropertyState state, object propValue, object dataType)
        {
            Support = support;
            WriteMode = writeMode;
            State = state;
            PropValue = propValue;
            DataType = dataType;
        }

        public PropertySupport Support { get; set; }

        public PropertyWriteMode WriteMode { get; set; }

        public PropertyState State { get; set; }

        public object PropValue { get; set; }

        public object DataType { get; set; }

        /// <summary>
        /// Neither constructor sets it, so it is null until assigned.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
