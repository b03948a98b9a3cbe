using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using NortaZo.TC.Globals;

namespace NortaZo.TC.ServiceClients
{
    public interface IKMCSynchronousServiceClient
    {
        /// <summary>Sends the request and waits up to timeout milliseconds (-1: the default) for the answer.</summary>
        TORDAVEXResponse ExecuteSynchronousRequest(Request request, int timeout);
    }

    /// <summary>
    /// Sends one request at a time to a TORDAVEX service, each on a connection of its own, and waits for the answer.
    /// </summary>
    public class SynchronousServiceClient : IKMCSynchronousServiceClient
    {
        /// <summary>Milliseconds a request waits for its answer when the caller gives -1.</summary>
        public const int DEFAULT_TIMEOUT = 30000;

        /// <param name="userName">the user the requests are made for (requests that need it carry it themselves)</param>
        public SynchronousServiceClient(int serviceID, string address, int port, string userName)
        {
            ServiceID = serviceID;
            Address = address;
            Port = port;
        }

        public int ServiceID { get; }

        public string Address { get; }

        public int Port { get; }

        /// <summary>
        /// The service's answer; a <see cref="TORDAVEXErrorResponseServiceConnectionFailed"/> when the service can't be reached,
        /// a <see cref="TORDAVEXErrorResponseSyncTimeout"/> when it does not answer in time.
        /// </summary>
        public TORDAVEXResponse ExecuteSynchronousRequest(Request request, int timeout)
        {
            int wait = timeout == -1 ? DEFAULT_TIMEOUT : timeout;
            TcpClient connection = new TcpClient();
            try
            {
                Task<TORDAVEXResponse> exchange = Task.Run(() => this.exchange(connection, request));
                if (exchange.Wait(wait))
                {
                    return exchange.Result;
                }
                return new TORDAVEXErrorResponseSyncTimeout(request, "The service at " + Address + ":" + Port + " did not answer within " + wait + " ms.");
            }
            finally
            {
                connection.Close();
            }
        }

        private TORDAVEXResponse exchange(TcpClient connection, Request request)
        {
            try
            {
                connection.Connect(Address, Port);
            }
            catch (SocketException ex)
            {
                return new TORDAVEXErrorResponseServiceConnectionFailed(request,
                    "Could not connect to the service at " + Address + ":" + Port + ": " + ex.Message);
            }
            try
            {
                ServiceWire.Write(connection.GetStream(), request);
                return ServiceWire.Read(connection.GetStream()) as TORDAVEXResponse
                    ?? new TORDAVEXErrorResponse(request, "The service at " + Address + ":" + Port + " closed the connection without answering.");
            }
            catch (Exception ex)
            {
                return new TORDAVEXErrorResponse(request, "The exchange with the service at " + Address + ":" + Port + " failed: " + ex.Message);
            }
        }
    }
}
