/*
 * Drives the service client classes over TCP against a TordavexServer started in the test process.
 * xUnit makes a new class instance for each test, so every test starts its own server on a port
 * taken from FreePort and Dispose stops it. SynchronousServiceClient and ServiceClient both turn a
 * failed connection or a missing reply into typed error responses instead of throwing.
 * ServiceClient also carries callbacks for answers and for events the server pushes. The last test
 * checks that ServiceWire refuses, on reading, any type outside the allowed message types.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;
using TordavexService;
using Xunit;

namespace NortaZo.TC.ServiceClients.Tests
{
    /// <summary>
    /// The clients against the TORDAVEX services stand-in, started in this process on a free port.
    /// </summary>
    public class ServiceClientTests : IDisposable
    {
        private readonly TordavexServer m_Server;
        private readonly int m_Port = FreePort();

        public ServiceClientTests()
        {
            // The server gets its site name and the port to listen on from this collection, as
            // settings read from a configuration file would look.
            m_Server = new TordavexServer(new NameValueCollection { { "SiteName", "Test Site" }, { "Ports", m_Port.ToString() } });
            m_Server.Start();
        }

        public void Dispose()
        {
            m_Server.Stop();
        }

        [Fact]
        public void SiteInfoComesBackWithTheConfiguredSiteName()
        {
            SynchronousServiceClient client = new SynchronousServiceClient(1, "127.0.0.1", m_Port, "Admin");

            // Each request carries the same number as the client, 1 here; the answer is the
            // configured site name, and its expiry reads "never".
            TORDAVEXSiteInfoResponse response = Assert.IsType<TORDAVEXSiteInfoResponse>(client.ExecuteSynchronousRequest(new TORDAVEXRequestSiteInfo(1), 10000));

            Assert.Equal("Test Site", response.SiteName);
            Assert.Equal("never", response.Expires);
        }

        [Fact]
        public void EveryLicenceRequestIsRefused()
        {
            SynchronousServiceClient client = new SynchronousServiceClient(1, "127.0.0.1", m_Port, "Admin");
            Request[] requests =
            {
                new TORDAVEXRequestCheckWebUser(1, "session", "host", 1200),
                new TORDAVEXRequestLoginWebUser(1, "Admin", "session", "host", 1200),
                new TORDAVEXRequestAttachKiosk(1, 1, "session", "127.0.0.1", -1)
            };

            // All three web licence requests, checking, logging in and attaching a kiosk, return
            // an error that names web licenses instead of a success.
            foreach (Request request in requests)
            {
                TORDAVEXErrorResponse response = Assert.IsType<TORDAVEXErrorResponse>(client.ExecuteSynchronousRequest(request, 10000));
                Assert.Contains("web licenses", response.ToString());
            }
        }

        [Fact]
        public void ExitWebUserSucceeds()
        {
            SynchronousServiceClient client = new SynchronousServiceClient(1, "127.0.0.1", m_Port, "Admin");

            // Exiting needs no licence and returns success, here with -1 as the timeout argument.
            Assert.IsType<TORDAVEXResponseSuccess>(client.ExecuteSynchronousRequest(new TORDAVEXRequestExitWebUser(1, "Admin", "session", "host"), -1));
        }

        [Fact]
        public void AClosedPortAnswersConnectionFailed()
        {
            // FreePort has already closed the listener on this port, so nothing accepts the
            // connection.
            int closedPort = FreePort();

            Assert.IsType<TORDAVEXErrorResponseServiceConnectionFailed>(
                new SynchronousServiceClient(1, "127.0.0.1", closedPort, "Admin").ExecuteSynchronousRequest(new TORDAVEXRequestSiteInfo(1), 10000));
            Assert.IsType<TORDAVEXErrorResponseServiceConnectionFailed>(
                new ServiceClient(1, "127.0.0.1", closedPort, "Admin").ExecuteSynchronousRequest(new TORDAVEXRequestSiteInfo(1), 10000));
        }

        [Fact]
        public void AServiceThatDoesNotAnswerInTimeAnswersSyncTimeout()
        {
            // Port 0 makes the system pick a free port; the listener accepts connections but never
            // reads or answers.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                int port = ((IPEndPoint)silent.LocalEndpoint).Port;

                // A connection that opens but stays silent for the 500 ms timeout gives
                // SyncTimeout, not ConnectionFailed, in both client classes.
                Assert.IsType<TORDAVEXErrorResponseSyncTimeout>(
                    new SynchronousServiceClient(1, "127.0.0.1", port, "Admin").ExecuteSynchronousRequest(new TORDAVEXRequestSiteInfo(1), 500));
                Assert.IsType<TORDAVEXErrorResponseSyncTimeout>(
                    new ServiceClient(1, "127.0.0.1", port, "Admin").ExecuteSynchronousRequest(new TORDAVEXRequestSiteInfo(1), 500));
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void ServiceClientCarriesAnswersAndPushedEvents()
        {
            ServiceClient client = new ServiceClient(4, "127.0.0.1", m_Port, "Admin");
            Response answer = null;
            Event received = null;
            ManualResetEvent answered = new ManualResetEvent(false);
            ManualResetEvent pushed = new ManualResetEvent(false);
            try
            {
                // SendRequest returns as soon as the request is sent; the answer arrives later on
                // the callback, so the test waits up to 10 s for the event before checking it.
                Assert.True(client.SendRequest(new TORDAVEXRequestSiteInfo(4), response => { answer = response; answered.Set(); }));
                Assert.True(answered.WaitOne(10000));
                Assert.Equal("Test Site", Assert.IsType<TORDAVEXSiteInfoResponse>(answer).SiteName);

                // The subscription has to be in place before Push, or the server has no subscriber
                // to send the alarm event to.
                Assert.True(client.SubscribeForEvent(4, typeof(TORDAVEXEventNewAlarmReceived), serviceEvent => { received = serviceEvent; pushed.Set(); }));
                m_Server.Push(new TORDAVEXEventNewAlarmReceived());
                Assert.True(pushed.WaitOne(10000));
                Assert.IsType<TORDAVEXEventNewAlarmReceived>(received);
            }
            finally
            {
                // Disconnect runs even when an assertion fails, so the client's connection does
                // not outlive the test.
                client.Disconnect();
            }
        }

        [Fact]
        public void AMessageOfATypeOutsideTheMessagesIsRefused()
        {
            // The first message is not an Event at all, and the second is an Event type defined
            // only in this test assembly; both are written without trouble and refused only by
            // Read.
            foreach (object message in new object[] { new StringBuilder("text"), new TestEvent() })
            {
                MemoryStream frame = new MemoryStream();
                ServiceWire.Write(frame, message);
                frame.Position = 0;
                // Read throws SerializationException for a type outside the allowed messages, even
                // when that type derives from Event.
                Assert.Throws<SerializationException>(() => ServiceWire.Read(frame));
            }
        }

        /// <summary>
        /// Binding to port 0 lets the system pick an unused port; the listener is stopped before
        /// returning, so the port is left free for the caller.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Serializable]
        private class TestEvent : Event
        {
        }
    }
}
