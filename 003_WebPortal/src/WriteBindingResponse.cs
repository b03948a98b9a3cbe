using System;
using System.Collections.Generic;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Lightweight datatype to encapsulate all the information necessary to represent a write binding response.
    /// </summary>
    public class WriteBindingResponse
    {
        public int BindingIndex;
        public bool Error;
        public List<string> FormattedValueStrings;
        public uint ValueTimeStampHigh;
        public uint ValueTimeStampLow;
        public int Priority;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WriteBindingResponse()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bindingIndex">The binding index</param>
        /// <param name="error">Was there an error?</param>
        /// <param name="formattedValueStrings">The formatted values associated with the bindings</param>
        /// <param name="valueTimeStamp">The data timestamp</param>
        /// <param name="priority">The write priority</param>
        public WriteBindingResponse(int bindingIndex, bool error, List<string> formattedValueStrings, DateTime valueTimeStamp, int priority)
        {
            this.BindingIndex = bindingIndex;
            this.Error = error;
            // The list is kept by reference. With the default constructor it stays null, and the
            // timestamp halves and Priority stay zero.
            this.FormattedValueStrings = formattedValueStrings;

            // Set the time stamp
            this.ValueTimeStampHigh = (uint)(valueTimeStamp.Ticks >> 32);
            // The 64-bit ticks are split the same way as in ReadBindingResponse: the high half is
            // Ticks >> 32 and the low half is the truncated lower 32 bits.
            this.ValueTimeStampLow = (uint)valueTimeStamp.Ticks;

            // Set the priority
            this.Priority = priority;
        }
    }
}
