using NortaZo.TC.Globals;

namespace NortaZo.TC.HAL
{
    /// <summary>
    /// Builds the requests of the protocol data services and reads their responses.
    /// </summary>
    public static partial class ProtocolAdapter
    {
        /// <summary>Whether the response is an error (or missing).</summary>
        public static bool IsError(Response response)
        {
            return response == null || response is TORDAVEXErrorResponse;
        }

        /// <summary>The error's message (an error response tells it by its text).</summary>
        public static string GetErrorMsg(Response response)
        {
            return response == null ? "No response." : response.ToString();
        }
    }
}
