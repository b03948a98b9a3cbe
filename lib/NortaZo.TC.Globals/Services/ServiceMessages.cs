using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// Something a TORDAVEX service tells its clients without being asked; requests are events too,
    /// as a service passes the requests it executed on to the clients subscribed for them.
    /// </summary>
    [Serializable]
    public class Event
    {
    }

    /// <summary>
    /// A request to the TORDAVEX service <see cref="ServiceID"/>.
    /// </summary>
    [Serializable]
    public abstract class Request : Event
    {
        protected Request(int serviceID)
        {
            ServiceID = serviceID;
        }

        public int ServiceID { get; }
    }

    /// <summary>
    /// A service's answer to <see cref="ClientRequest"/>.
    /// </summary>
    [Serializable]
    public abstract class Response
    {
        protected Response(Request clientRequest)
        {
            ClientRequest = clientRequest;
            TimeStamp = DateTime.Now;
        }

        public Request ClientRequest { get; }

        public DateTime TimeStamp { get; }
    }

    [Serializable]
    public abstract class TORDAVEXResponse : Response
    {
        protected TORDAVEXResponse(Request clientRequest)
            : base(clientRequest)
        {
        }
    }

    [Serializable]
    public class TORDAVEXResponseSuccess : TORDAVEXResponse
    {
        public TORDAVEXResponseSuccess(Request clientRequest)
            : base(clientRequest)
        {
        }
    }

    [Serializable]
    public class TORDAVEXErrorResponse : TORDAVEXResponse
    {
        public TORDAVEXErrorResponse(Request clientRequest, string errorMessage)
            : base(clientRequest)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public override string ToString()
        {
            return ErrorMessage;
        }
    }

    /// <summary>
    /// The client could not connect to the service.
    /// </summary>
    [Serializable]
    public class TORDAVEXErrorResponseServiceConnectionFailed : TORDAVEXErrorResponse
    {
        public TORDAVEXErrorResponseServiceConnectionFailed(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }

    /// <summary>
    /// The service did not answer a synchronous request in time.
    /// </summary>
    [Serializable]
    public class TORDAVEXErrorResponseSyncTimeout : TORDAVEXErrorResponse
    {
        public TORDAVEXErrorResponseSyncTimeout(Request clientRequest, string errorMessage)
            : base(clientRequest, errorMessage)
        {
        }
    }
}
