using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using NortaZo.TC.Globals;

namespace NortaZo.TC.ServiceClients
{
    /// <summary>
    /// Keeps one connection to a TORDAVEX service open: requests go out without waiting, their answers come back to
    /// the handler given with each, and the events the service pushes go to the handlers subscribed for their type.
    /// </summary>
    public class ServiceClient : IKMCServiceClient, IKMCSynchronousServiceClient
    {
        private readonly object m_Lock = new object();
        private readonly Dictionary<Type, ClientEventDelegate> m_EventHandlers = new Dictionary<Type, ClientEventDelegate>();
        private TcpClient m_Connection;
        private Queue<KeyValuePair<Request, ClientResponseDelegate>> m_Pending;

        /// <param name="userName">the user the requests are made for (requests that need it carry it themselves)</param>
        public ServiceClient(int serviceID, string address, int port, string userName)
        {
            ServiceID = serviceID;
            Address = address;
            Port = port;
        }

        /// <param name="connected">set to whether the service could be reached</param>
        public ServiceClient(int serviceID, string address, int port, string userName, ref bool connected)
            : this(serviceID, address, port, userName)
        {
            connected = Connect();
        }

        public int ServiceID { get; }

        public string Address { get; }

        public int Port { get; }

        /// <summary>The kind of service, as the site registers it (set by whoever creates the client).</summary>
        public TORDAVEXServiceType ServiceType { get; set; }

        /// <summary>Opens the connection unless it is open; false when the service can't be reached.</summary>
        public bool Connect()
        {
            lock (m_Lock)
            {
                if (m_Connection != null)
                {
                    return true;
                }
                TcpClient connection = new TcpClient();
                try
                {
                    connection.Connect(Address, Port);
                }
                catch (SocketException)
                {
                    connection.Close();
                    return false;
                }
                Queue<KeyValuePair<Request, ClientResponseDelegate>> pending = new Queue<KeyValuePair<Request, ClientResponseDelegate>>();
                m_Connection = connection;
                m_Pending = pending;
                new Thread(() => receive(connection, pending)) { IsBackground = true, Name = "ServiceClient " + Address + ":" + Port }.Start();
                return true;
            }
        }

        /// <summary>Closes the connection; requests still waiting are answered with a connection failure.</summary>
        public void Disconnect()
        {
            lock (m_Lock)
            {
                if (m_Connection != null)
                {
                    m_Connection.Close();
                    m_Connection = null;
                }
            }
        }

        /// <summary>Sends the request (connecting first if needed); false when it could not be sent.</summary>
        public bool SendRequest(Request request, ClientResponseDelegate responseHandler)
        {
            lock (m_Lock)
            {
                if (!Connect())
                {
                    return false;
                }
                try
                {
                    ServiceWire.Write(m_Connection.GetStream(), request);
                }
                catch (Exception)
                {
                    Disconnect();
                    return false;
                }
                m_Pending.Enqueue(new KeyValuePair<Request, ClientResponseDelegate>(request, responseHandler));
                return true;
            }
        }

        public TORDAVEXResponse ExecuteSynchronousRequest(Request request, int timeout)
        {
            int wait = timeout == -1 ? SynchronousServiceClient.DEFAULT_TIMEOUT : timeout;
            TORDAVEXResponse answer = null;
            ManualResetEvent answered = new ManualResetEvent(false);
            if (!SendRequest(request, response => { answer = response as TORDAVEXResponse; answered.Set(); }))
            {
                return new TORDAVEXErrorResponseServiceConnectionFailed(request, "Could not connect to the service at " + Address + ":" + Port + ".");
            }
            if (!answered.WaitOne(wait))
            {
                return new TORDAVEXErrorResponseSyncTimeout(request, "The service at " + Address + ":" + Port + " did not answer within " + wait + " ms.");
            }
            return answer;
        }

        /// <summary>Asks the service for its events of eventType and hands each to eventHandler.</summary>
        public bool SubscribeForEvent(int serviceId, Type eventType, ClientEventDelegate eventHandler)
        {
            lock (m_Lock)
            {
                ClientEventDelegate handlers;
                m_EventHandlers.TryGetValue(eventType, out handlers);
                m_EventHandlers[eventType] = handlers + eventHandler;
            }
            return ExecuteSynchronousRequest(new RequestSubscribeEvent(serviceId, eventType.FullName), -1) is TORDAVEXResponseSuccess;
        }

        /// <summary>Stops eventHandler receiving events of eventType (of every type when eventType is null).</summary>
        public bool UnSubscribeForEvent(int serviceId, Type eventType, ClientEventDelegate eventHandler)
        {
            lock (m_Lock)
            {
                foreach (Type type in m_EventHandlers.Keys.Where(type => eventType == null || type == eventType).ToList())
                {
                    m_EventHandlers[type] -= eventHandler;
                }
            }
            return true;
        }

        private void receive(TcpClient connection, Queue<KeyValuePair<Request, ClientResponseDelegate>> pending)
        {
            try
            {
                object message;
                while ((message = ServiceWire.Read(connection.GetStream())) != null)
                {
                    ClientResponseDelegate responseHandler = null;
                    ClientEventDelegate eventHandlers = null;
                    lock (m_Lock)
                    {
                        if (message is Response)
                        {
                            responseHandler = pending.Dequeue().Value;
                        }
                        else
                        {
                            m_EventHandlers.TryGetValue(message.GetType(), out eventHandlers);
                        }
                    }
                    if (responseHandler != null)
                    {
                        responseHandler((Response)message);
                    }
                    else if (eventHandlers != null)
                    {
                        eventHandlers((Event)message);
                    }
                }
            }
            catch (Exception)
            {
                // The connection broke or was closed.
            }
            KeyValuePair<Request, ClientResponseDelegate>[] unanswered;
            lock (m_Lock)
            {
                if (m_Connection == connection)
                {
                    m_Connection = null;
                }
                connection.Close();
                unanswered = pending.ToArray();
                pending.Clear();
            }
            foreach (KeyValuePair<Request, ClientResponseDelegate> request in unanswered)
            {
                request.Value(new TORDAVEXErrorResponseServiceConnectionFailed(request.Key, "The connection to the service at " + Address + ":" + Port + " was lost."));
            }
        }
    }
}
