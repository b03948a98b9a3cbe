using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using NortaZo.TC.Tests;
using TordavexService;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>
    /// The portal as the tests run it: a fresh site database, the TORDAVEX stand-in on a free port that the database's
    /// service rows point at, and the site hosted in its own ASP.NET runtime.
    /// </summary>
    public static class Portal
    {
        /// <summary>The test run's own site database.</summary>
        public static readonly string DbName = "tc_web_tests_" + System.Diagnostics.Process.GetCurrentProcess().Id;
        /// <summary>Where the Notification stand-in writes the alarms it archives.</summary>
        public static readonly string AlarmArchiveFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), DbName + "_alarm_archive");
        private static PortalHost host;

        public static PortalHost Host
        {
            get
            {
                if (host == null)
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    TestDatabase.Create(DbName);
                    // WITH (FORCE) drops the database even while the portal still holds
                    // connections.
                    AppDomain.CurrentDomain.ProcessExit += (sender, e) => TestDatabase.Execute("postgres", "DROP DATABASE \"" + DbName + "\" WITH (FORCE)");
                    TestDatabase.Execute(DbName, "UPDATE service SET port = " + port + "; UPDATE site SET site_name = 'Web Test Site'");
                    // Started before the host, so the first page already finds the service.
                    new TordavexServer(new NameValueCollection { { "SiteName", string.Empty }, { "Ports", port.ToString() }, { "dbServer", TestDatabase.Server }, { "dbName", DbName },
                        { "AlarmArchiveFolder", AlarmArchiveFolder } }).Start();
                    host = PortalHost.For(DbName);
                }
                return host;
            }
        }

        public static void Sql(string sql)
        {
            // Reading Host creates the database first, so the SQL never runs before it exists.
            Host.ToString();
            TestDatabase.Execute(DbName, sql);
        }

        /// <summary>What a successful log-in of the site's administrator leaves in the session.</summary>
        public static Dictionary<string, object> AdminSession()
        {
            // PortalHost copies these into the request's session after ASP.NET acquires it.
            return new Dictionary<string, object> { { "loggedin", true }, { "RefID", 1 }, { "rk", 3 }, { "Grp", new ArrayList { 1 } }, { "User", "Admin" } };
        }
    }
}
