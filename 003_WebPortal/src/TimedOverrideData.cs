/*
 * Carries the timed-override state of one bound value to the page. ReadBindingResponse holds one
 * of these: its shorter constructor creates an empty one, and its longer constructor accepts one
 * from the caller. The full constructor copies its arguments into public fields, with two
 * conversions. It stores the override type enum as its name, and it turns the start time into text
 * through OverrideStartDateTime.
 */
using System;
using System.Collections.Generic;

using NortaZo.TC.DAL;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Lightweight datatype containing information necessary to represent a timed override.  In essence this data is a subset of the data at the EditTimedOverrideDetails dialog but is meant
    /// to be sent to hide at the detail level on overridden data (see ui_* controls).
    /// </summary>
    public class TimedOverrideData
    {
        /// <summary>
        /// H prints the hour without a leading zero, so nine in the morning becomes 9:00:00 ahead
        /// of the yyyy/MM/dd part.
        /// </summary>
        public const string DATE_TIME_FORMAT = "H:mm:ss yyyy/MM/dd";
        public const string IMMEDIATE = "Immediate";
        public const string SCHEDULED = "Scheduled";

        public bool Overridable;
        public bool Overridden;
        public bool InProgress;
        public bool ShowPriorities;
        public bool ShowRestoreValue;
        public int OverrideId;
        public int ServiceId;
        public string ServiceType = String.Empty;
        public string BindingString = String.Empty;
        public string VersionString = String.Empty;
        public string OverrideValue = String.Empty;
        public List<string> FormatStrings = new List<string>();
        public List<string> FormattedValueStrings = new List<string>();
        public string RestoreValue = String.Empty;
        public string DataType = String.Empty;
        /// <summary>
        /// IMMEDIATE is only the default; the full constructor replaces it with the enum name of
        /// its overrideType argument.
        /// </summary>
        public string OverrideType = IMMEDIATE;
        public string OverrideStart = String.Empty;
        /// <summary>
        /// The duration is kept as text, zero by default, in 00:00:00 form.
        /// </summary>
        public string OverrideDuration = "00:00:00";
        /// <summary>
        /// Priority 8 applies only to the parameterless constructor; the full constructor
        /// overwrites it.
        /// </summary>
        public byte OverridePriority = 8;
        public string Tooltip = String.Empty;
        public bool Error;
        public string ErrorMessage = String.Empty;
        public string DisabledMessage = String.Empty;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TimedOverrideData()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TimedOverrideData(
            bool overridable,
            bool overridden,
            bool inProgress,
            bool showPriorities,
            bool showRestoreValue,
            int overrideId,
            int serviceId,
            string serviceType,
            string bindingString,
            string overrideValue,
            List<string> formatStrings,
            List<string> formattedValueStrings,
            string restoreValue,
            string dataType,
            OverrideType overrideType,
            DateTime overrideStart,
            string overrideDuration,
            byte overridePriority,
            string tooltip)
        {
            this.Overridable = overridable;
            this.Overridden = overridden;
            this.InProgress = inProgress;
            this.ShowPriorities = showPriorities;
            this.ShowRestoreValue = showRestoreValue;
            this.OverrideId = overrideId;
            this.ServiceId = serviceId;
            this.ServiceType = serviceType;
            this.BindingString = bindingString;
            this.OverrideValue = overrideValue;
            // Both lists store the caller's references, replacing the empty lists created by the
            // field initializers.
            this.FormatStrings = formatStrings;
            this.FormattedValueStrings = formattedValueStrings;
            this.RestoreValue = restoreValue;
            this.DataType = dataType;
            this.OverrideType = overrideType.ToString();
            // This assignment goes through the set-only property, so the DateTime is stored as
            // text in DATE_TIME_FORMAT.
            this.OverrideStartDateTime = overrideStart;
            this.OverrideDuration = overrideDuration;
            this.OverridePriority = overridePriority;
            this.Tooltip = tooltip;
        }

        /// <summary>
        /// Set only.  Set the OverrideStart with a string date time representation of the input parameter.
        /// </summary>
        public DateTime OverrideStartDateTime
        {
            // The property has no getter, so the start time can be read back only as the
            // OverrideStart string. Inside the custom format, ':' and '/' become the current
            // culture's time and date separators.
            set
            {
                this.OverrideStart = value.ToString(DATE_TIME_FORMAT);
            }
        }
    }
}
