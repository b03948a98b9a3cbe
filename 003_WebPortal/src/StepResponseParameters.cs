namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Container for the parameters produced by a step response.  A step response occurs when a user has selected
    /// the step graphic towards the left or right of a multi-state value.
    /// </summary>
    public class StepResponseParameters
    {
        #region Public Members

        /// <summary>
        /// true if an error occurred while retrieving the step parameters.
        /// </summary>
        public bool HasError;

        /// <summary>
        /// Contains a human readable error message.  Null if HasError==false.
        /// </summary>
        public string Message;

        /// <summary>
        /// Contains the previous (or possibly an internal) value.  Specifically:
        /// If HasError==false, OldValue contains a value suitable to passing as one of the oldValue parameters in a down step request.
        /// If HasError==true and an "internal" value is enountered, OldValue will contain "Internal:X" where X is the processed value.
        /// </summary>
        public string OldValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public StepResponseParameters()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hasError">true if an error occurred while retrieving the step parameters.</param>
        /// <param name="message">Contains a human readable error message if hasError==true.</param>
        /// <param name="oldValue">Contains a formatted (see description in comments for OldValue) value.  Only valid if hasError==false.</param>
        public StepResponseParameters(bool hasError, string message, string oldValue)
        {
            // The constructor stores the values as given. The documented links between HasError,
            // Message and OldValue hold only if callers keep them. The default constructor leaves
            // HasError false and Message and OldValue null.
            this.HasError = hasError;
            this.Message = message;
            this.OldValue = oldValue;
        }

        #endregion
    }
}
