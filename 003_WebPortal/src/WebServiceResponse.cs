/*
 * Defines plain data shapes for web service replies and requests. WebServiceResponse carries an
 * error flag and message, and two subclasses add a data type or per-priority strings.
 * WebServiceRequestEx defines value equality, so identical requests compare equal and share a hash
 * code.
 */
namespace NortaZo.TC.WebPortal
{
    public class WebServiceResponse
    {
        public bool Error;
        public string Message;

        /// <summary>
        /// Default constructor
        /// </summary>
        public WebServiceResponse()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="error">Did an error occur?</param>
        /// <param name="message">If there an error, message is the error message.</param>
        public WebServiceResponse(bool error, string message)
        {
            this.Error = error;
            this.Message = message;
        }
    }

    /// <summary>
    /// Adds only DataType to the base reply. It has no two-argument constructor, so Error and
    /// Message are assigned directly.
    /// </summary>
    public class WebServiceResponseEx : WebServiceResponse
    {
        public string DataType;

        /// <summary>
        /// Default constructor
        /// </summary>
        public WebServiceResponseEx()
        {
        }
    }

    public class WebServiceRequestEx
    {
        public NortaZo.TC.Globals.TORDAVEXServiceType ServiceType;
        public int ServiceID;
        public string VersionString;
        public string RequestParams;
        public uint MaxStaleness = 0;
        public string Format;
        public string DataType;
        public string ReadStyle;

        public override bool Equals(object obj)
        {
            if (!(obj is WebServiceRequestEx))
                return false;

            WebServiceRequestEx that = (WebServiceRequestEx)obj;
            // DataType is left out of this comparison, so two requests that differ only in
            // DataType are equal.
            if (that.ServiceType == this.ServiceType &&
                that.ServiceID == this.ServiceID &&
                that.VersionString == this.VersionString &&
                that.RequestParams == this.RequestParams &&
                that.ReadStyle == this.ReadStyle &&
                that.Format == this.Format &&
                that.MaxStaleness == this.MaxStaleness)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Sums the member hashes, leaving out DataType to match Equals. VersionString,
            // RequestParams, ReadStyle and Format must be non-null here, because GetHashCode is
            // called on each of them.
            return ServiceType.GetHashCode() +
                        ServiceID.GetHashCode() +
                        VersionString.GetHashCode() +
                        RequestParams.GetHashCode() +
                        ReadStyle.GetHashCode() +
                        Format.GetHashCode() +
                        MaxStaleness.GetHashCode();
        }
    }

    /// <summary>
    /// P1 through P16 hold one string per priority level. L and H are two further strings, sent
    /// alongside the base Error and Message.
    /// </summary>
    public class WebServicePriorities : WebServiceResponse
    {
        public string P1;
        public string P2;
        public string P3;
        public string P4;
        public string P5;
        public string P6;
        public string P7;
        public string P8;
        public string P9;
        public string P10;
        public string P11;
        public string P12;
        public string P13;
        public string P14;
        public string P15;
        public string P16;
        public string L;
        public string H;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WebServicePriorities()
        {
        }
    }
}
