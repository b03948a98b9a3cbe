using System;
using System.Collections.Generic;
using System.Security;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Lightweight datatype to encapsulate all the information necessary to represent a read binding response.
    /// </summary>
    public class ReadBindingResponse
    {
        public int BindingIndex;
        public bool ReadOnly = true;
        public bool Error;
        public bool Wait;
        public string DataType = String.Empty;
        public List<string> ValueStrings = new List<String>();
        public uint ValueTimeStampHigh;
        public uint ValueTimeStampLow;
        public string PropertyOverride = String.Empty;
        /// <summary>
        /// This stays null when the default constructor is used.
        /// </summary>
        public TimedOverrideData TimedOverrideData;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReadBindingResponse()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bindingIndex">The binding index</param>
        /// <param name="readOnly">Is the value read only?  false implies that is is writable.</param>
        /// <param name="error">Was there an error?</param>
        /// <param name="dataType">The data type</param>
        /// <param name="valueStrings">The value associated with the bindings</param>
        /// <param name="valueTimeStamp">The data timestamp</param>
        public ReadBindingResponse(int bindingIndex, bool readOnly, bool error, bool wait, string dataType, List<String> valueStrings, DateTime valueTimeStamp, string propertyOverride)
        {
            this.BindingIndex = bindingIndex;
            this.ReadOnly = readOnly;
            this.Error = error;
            this.Wait = wait;
            this.DataType = dataType;

            // Escape as appropriate
            for (int i = 0; i < valueStrings.Count; ++i)
                valueStrings[i] = SecurityElement.Escape(valueStrings[i]);
            // The loop escapes the caller's list in place and then keeps that same list, so the
            // caller sees the escaped strings too. A null valueStrings throws before any field
            // after DataType is set.
            this.ValueStrings = valueStrings;

            // Set the time stamp
            this.ValueTimeStampHigh = (uint)(valueTimeStamp.Ticks >> 32);
            // The 64-bit tick count is split into two 32-bit halves, with the low half kept by
            // truncation. For example, Ticks 0x100000002 gives High 1 and Low 2; rebuild it as
            // (High << 32) | Low. DateTime ticks stay below 2^62, so the high half always fits in
            // a uint.
            this.ValueTimeStampLow = (uint)valueTimeStamp.Ticks;
            this.PropertyOverride = propertyOverride;

            // Instantiate an empty timed override data object
            this.TimedOverrideData = new TimedOverrideData();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bindingIndex">The binding index</param>
        /// <param name="readOnly">Is the value read only?  false implies that is is writable.</param>
        /// <param name="error">Was there an error?</param>
        /// <param name="dataType">The data type</param>
        /// <param name="valueStrings">The value associated with the bindings</param>
        /// <param name="valueTimeStamp">The data timestamp</param>
        /// <param name="timedOverrideData">The timed override specific portion of the response.</param>
        public ReadBindingResponse(int bindingIndex, bool readOnly, bool error, bool wait, string dataType, List<String> valueStrings, DateTime valueTimeStamp, string propertyOverride, TimedOverrideData timedOverrideData)
            : this(bindingIndex, readOnly, error, wait, dataType, valueStrings, valueTimeStamp, propertyOverride)
        {
            // This replaces the empty TimedOverrideData that the chained constructor created.
            this.TimedOverrideData = timedOverrideData;
        }
    }
}
