using System;

namespace NortaZo.TC.WebPortal
{
    public class ParseAndIncrementDateTimeResponse
    {
        /// <summary>
        /// The '/' and ':' in a custom format string are replaced by the current culture's date and
        /// time separators. 'H' gives a 24-hour hour with no leading zero.
        /// </summary>
        public const string DATE_TIME_FORMAT = "H:mm:ss yyyy/MM/dd";

        public bool Error;
        public string ErrorMessage = String.Empty;
        public string DateTime = String.Empty;

        /// <summary>
        /// Default constructor.  Intended for serialization only.
        /// </summary>
        public ParseAndIncrementDateTimeResponse()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="error">Was there an error while parsing or incrementing?</param>
        /// <param name="errorMessage">Error message if error=true</param>
        /// <param name="dateTime">If error=false, the new date time</param>
        public ParseAndIncrementDateTimeResponse(bool error, string errorMessage, System.DateTime dateTime)
        {
            this.Error = error;
            this.ErrorMessage = errorMessage;
            this.ParseDateTime = dateTime;
        }

        /// <summary>
        /// This property is write-only. Setting it only fills the DateTime string, so callers read
        /// the formatted text and never a System.DateTime.
        /// </summary>
        public System.DateTime ParseDateTime
        {
            set
            {
                this.DateTime = value.ToString(DATE_TIME_FORMAT);
            }
        }
    }
}
