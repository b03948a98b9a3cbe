// Stand-in for the TORDAVEX services: the listening and the dispatch of requests to the handlers of each service.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;

namespace TordavexService
{
    /// <summary>
    /// Listens on the 127.0.0.1 ports of the settings ("Ports") and answers each request with the handler registered
    /// for its type, whichever port it came on; pushes events to the connections subscribed for them.
    /// </summary>
    public class TordavexServer
    {
        private readonly Dictionary<Type, Func<Request, TORDAVEXResponse>> m_Handlers = new Dictionary<Type, Func<Request, TORDAVEXResponse>>();
        private readonly List<TcpListener> m_Listeners = new List<TcpListener>();
        private readonly List<Connection> m_Connections = new List<Connection>();

        public TordavexServer(NameValueCollection settings)
        {
            Settings = settings;
            SystemMonitor.AddHandlers(this);
            Trends.AddHandlers(this);
            AllPointReports.AddHandlers(this);
            AuditLog.AddHandlers(this);
            ProtocolData.AddHandlers(this);
            ProtocolGateway.AddHandlers(this);
            Notification.AddHandlers(this);
            KmdSchedules.AddHandlers(this);
        }

        public NameValueCollection Settings { get; }

        /// <summary>Answers requests of type T with handler.</summary>
        public void Handle<T>(Func<T, TORDAVEXResponse> handler) where T : Request
        {
            m_Handlers[typeof(T)] = request => handler((T)request);
        }

        /// <summary>The handler answering requests of type T so far (for a later handler to pass on what it leaves).</summary>
        public Func<Request, TORDAVEXResponse> Handler<T>() where T : Request
        {
            return m_Handlers[typeof(T)];
        }

        public void Start()
        {
            foreach (string port in Settings["Ports"].Split(','))
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(port));
                listener.Start();
                m_Listeners.Add(listener);
                new Thread(() => accept(listener)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            m_Listeners.ForEach(listener => listener.Stop());
            lock (m_Connections)
            {
                m_Connections.ForEach(connection => connection.Client.Close());
            }
        }

        /// <summary>Sends the event to every connection subscribed for its type.</summary>
        public void Push(Event serviceEvent)
        {
            lock (m_Connections)
            {
                foreach (Connection connection in m_Connections)
                {
                    try
                    {
                        if (connection.Subscriptions.Contains(serviceEvent.GetType().FullName))
                        {
                            connection.Send(serviceEvent);
                        }
                    }
                    catch (Exception)
                    {
                        // That client went away; its connection closes.
                    }
                }
            }
        }

        private void accept(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void serve(TcpClient client)
        {
            Connection connection = new Connection(client);
            lock (m_Connections)
            {
                m_Connections.Add(connection);
            }
            try
            {
                Request request;
                while ((request = ServiceWire.Read(client.GetStream()) as Request) != null)
                {
                    TORDAVEXResponse response = answer(connection, request);
                    Console.WriteLine(DateTime.Now + " port " + ((IPEndPoint)client.Client.LocalEndPoint).Port + ": " + request.GetType().Name + " -> " + response);
                    connection.Send(response);
                }
            }
            catch (Exception)
            {
                // The client went away.
            }
            lock (m_Connections)
            {
                m_Connections.Remove(connection);
            }
            client.Close();
        }

        private TORDAVEXResponse answer(Connection connection, Request request)
        {
            RequestSubscribeEvent subscription = request as RequestSubscribeEvent;
            if (subscription != null)
            {
                lock (m_Connections)
                {
                    connection.Subscriptions.Add(subscription.EventTypeName);
                }
                return new TORDAVEXResponseSuccess(request);
            }
            Func<Request, TORDAVEXResponse> handler;
            if (!m_Handlers.TryGetValue(request.GetType(), out handler))
            {
                return new TORDAVEXErrorResponse(request, "The TORDAVEX services stand-in does not handle " + request.GetType().Name + ".");
            }
            try
            {
                return handler(request);
            }
            catch (Exception ex)
            {
                return new TORDAVEXErrorResponse(request, ex.Message);
            }
        }

        private class Connection
        {
            public Connection(TcpClient client)
            {
                Client = client;
            }

            public TcpClient Client { get; }

            public HashSet<string> Subscriptions { get; } = new HashSet<string>();

            public void Send(object message)
            {
                lock (this)
                {
                    ServiceWire.Write(Client.GetStream(), message);
                }
            }
        }
    }
}
