using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using NortaZo.TC.AlarmViewer;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.Tests;
using TordavexService;
using Xunit;

namespace NortaZo.TC.AlarmViewer.Tests
{
    /// <summary>
    /// A fresh site database whose services are the TORDAVEX stand-in, started in this process on a free port.
    /// </summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// The process id keeps runs of different processes on one database server from sharing or
        /// dropping each other's database, and the static archive folder is named after it too.
        /// </summary>
        public static readonly string DbName = "tc_alarm_tests_" + System.Diagnostics.Process.GetCurrentProcess().Id;
        private readonly TordavexServer m_Server;

        public Site()
        {
            TestDatabase.Create(DbName);
            TestDatabase.Execute(DbName, "UPDATE service SET port = " + Port);
            m_Server = new TordavexServer(new NameValueCollection { { "SiteName", "Alarm Test Site" }, { "Ports", Port.ToString() }, { "dbServer", TestDatabase.Server },
                { "dbName", DbName }, { "AlarmArchiveFolder", ArchiveFolder } });
            m_Server.Start();
        }

        public static string ArchiveFolder { get; } = Path.Combine(Path.GetTempPath(), DbName + "_archive");

        public int Port { get; } = FreePort();

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            m_Server.Stop();
            // The drop runs from the postgres maintenance database because a database can't be
            // dropped while connected to it; FORCE ends connections still open on it.
            TestDatabase.Execute("postgres", "DROP DATABASE \"" + DbName + "\" WITH (FORCE)");
            if (Directory.Exists(ArchiveFolder))
            {
                Directory.Delete(ArchiveFolder, true);
            }
        }
    }

    /// <summary>
    /// The alarms aggregator over the site database and the Notification stand-in, as Design Studio opens it.
    /// Alarms 1-5: 1 off-normal awaiting its acknowledgement, 2 an event needing none, 3 acknowledged by its device,
    /// 4 whose acknowledgement failed at the device, 5 dismissed by the user.
    /// </summary>
    public class AlarmsAggregatorTests : IClassFixture<Site>, IDisposable
    {
        /// <summary>
        /// Each test gets a new class instance and so a new DAL, while the aggregator is one shared
        /// instance whose state carries across tests.
        /// </summary>
        private readonly ITcData m_Dal = new SqlServerData2005(TestDatabase.Server, Site.DbName);
        private readonly AlarmsAggregator m_Alarms = AlarmsAggregator.Instance;
        /// <summary>
        /// Counts arrive through the aggregator's event; the queue lets a test wait for the next
        /// one with a timeout.
        /// </summary>
        private readonly BlockingCollection<ActiveAlarmsCountChangedEventArgs> m_Counts = new BlockingCollection<ActiveAlarmsCountChangedEventArgs>();

        public AlarmsAggregatorTests(Site site)
        {
            // Each test starts from these five alarms whatever earlier tests changed;
            // ack_required, ack_error and the two acknowledgement times give each row the state
            // the class summary names.
            TestDatabase.Execute(Site.DbName, "DELETE FROM alarm; INSERT INTO alarm (id, service_id, device_instance, object_mnemonic, time_stamp, message, to_state, "
                + "notification_type, ack_required, ack_error, ack_time_user, ack_time_device) VALUES "
                + "(1, 2, 1001, 'AI1', now(), 'high', 3, 0, true, false, '1753-01-01', '1753-01-01'), "
                + "(2, 2, 1001, 'BI1', now(), 'door opened', 0, 1, false, false, '1753-01-01', '1753-01-01'), "
                + "(3, 2, 1002, 'AI2', now(), 'low', 4, 0, true, false, '1753-01-01', now()), "
                + "(4, 2, 1002, 'BV3', now(), 'fan failed', 2, 0, true, true, '1753-01-01', now()), "
                + "(5, 2, 1002, 'AV4', now(), 'high', 3, 0, true, false, now(), '1753-01-01')");
            SecurityUser.CurrentUser = new SecurityUser(m_Dal.getUserID("Admin"), "Admin");
            m_Alarms.ActiveAlarmsCountChanged += counted;
        }

        public void Dispose()
        {
            string error;
            // Because the aggregator is a singleton, a handler left attached would feed this
            // test's queue during the next test; CloseSite's error is ignored, as a test may never
            // have opened the site.
            m_Alarms.ActiveAlarmsCountChanged -= counted;
            m_Alarms.CloseSite(out error);
        }

        private void counted(object sender, ActiveAlarmsCountChangedEventArgs e)
        {
            m_Counts.Add(e);
        }

        // The aggregator's event loop outlives the test method: it is started outside xunit's context, which would wait for it.
        private void open()
        {
            string error;
            SynchronizationContext.SetSynchronizationContext(null);
            Assert.True(m_Alarms.OpenSite(m_Dal, new SiteServiceManager(m_Dal), out error), error);
            // The count reported on opening is taken here, blocking with no timeout, so nextCounts
            // sees only counts that follow the test's own action.
            m_Counts.Take();
        }

        private ActiveAlarmsCountChangedEventArgs nextCounts()
        {
            ActiveAlarmsCountChangedEventArgs counts;
            // Waits up to 10 s for the next count, so a missing event fails the test instead of
            // hanging it.
            Assert.True(m_Counts.TryTake(out counts, 10000), "no counts reported");
            return counts;
        }

        private static List<int> ids(AlarmViewerDataSet.AlarmQuickViewDataTable alarms)
        {
            // Sorted, so the assertions don't depend on the tables' row order.
            return alarms.Select(alarm => alarm.ID).OrderBy(id => id).ToList();
        }

        [Fact]
        public void OpenSite_LoadsAllAlarmsAndCountsTheCurrentOnesThatNeedAcknowledging()
        {
            open();

            Assert.Equal(new List<int> { 1, 2, 3, 4, 5 }, ids(m_Alarms.AllAlarmsTable));
            // Alarms 3 (acknowledged by its device) and 5 (dismissed) are not current; of 1, 2 and
            // 4, only 1 and 4 need acknowledging because 2 has ack_required false, so the active
            // count is 2.
            Assert.Equal(new List<int> { 1, 2, 4 }, ids(AlarmsAggregator.CurrentNotificationsTable));
            Assert.Equal(2, AlarmsAggregator.ActiveAlarmCount);
        }

        [Fact]
        public void OpenSite_FailsWhenTheDatabaseCantBeRead()
        {
            string error;

            // The aggregator's DAL names a database that doesn't exist, while the service manager
            // still uses the site's DAL; no count is taken, as none is expected.
            Assert.False(m_Alarms.OpenSite(new SqlServerData2005(TestDatabase.Server, "tc_no_such_database"), new SiteServiceManager(m_Dal), out error));
            Assert.Contains("database", error);
        }

        [Fact]
        public void Acknowledge_TheServicesEventBringsTheNewCounts()
        {
            string error;
            open();

            Assert.True(m_Alarms.AcknowledgeAlarm(1, out error), error);

            // The new count comes with the services' event, not with AcknowledgeAlarm's return:
            // alarm 1 leaves the current table and only 4 still needs acknowledging, so the count
            // goes from 2 to 1.
            ActiveAlarmsCountChangedEventArgs counts = nextCounts();
            Assert.Equal(1, counts.ActiveAlarmsCount);
            Assert.Equal(new List<int> { 2, 4 }, ids(AlarmsAggregator.CurrentNotificationsTable));
        }

        [Fact]
        public void Acknowledge_AnAlarmNeedingNoneIsReportedInTheOutputWindow()
        {
            string error;
            StringWriter output = new StringWriter();
            TextWriter console = Console.Error;
            open();
            // Console.Error is redirected only after opening, so the output holds what the
            // acknowledgement writes; it is restored in finally for the tests that follow.
            Console.SetError(output);
            try
            {
                Assert.True(m_Alarms.AcknowledgeAlarm(2, out error), error);

                // AcknowledgeAlarm still returns true for alarm 2, but as it needs no
                // acknowledgement the count stays 2.
                Assert.Equal(2, nextCounts().ActiveAlarmsCount);
                Assert.Contains("Alarms 2: 1 could not be acknowledged", output.ToString());
            }
            finally
            {
                Console.SetError(console);
            }
        }

        [Fact]
        public void Dismiss_TheServicesEventBringsTheNewCounts()
        {
            string error;
            open();

            Assert.True(m_Alarms.DismissAlarms(new HashSet<int> { 1, 4 }, out error), error);

            // Counts are taken until one reaches 0, since the two dismissals may come as more than
            // one count; each take fails the test after 10 s with none.
            while (nextCounts().ActiveAlarmsCount != 0)
            {
            }
            Assert.Equal(new List<int> { 2 }, ids(AlarmsAggregator.CurrentNotificationsTable));
        }

        [Fact]
        public void Archive_RemovesTheAlarmAndTheOlderOnesOfItsObject()
        {
            // Alarm 6 is for the same object as alarm 1 (AI1 of device 1001) and is inserted
            // before opening so it is loaded with the rest.
            TestDatabase.Execute(Site.DbName, "INSERT INTO alarm (id, service_id, device_instance, object_mnemonic, time_stamp, message, ack_required) "
                + "VALUES (6, 2, 1001, 'AI1', now(), 'high again', true)");
            open();

            Assert.True(m_Alarms.ArchiveAlarm(new List<int> { 6 }));

            ActiveAlarmsCountChangedEventArgs counts = nextCounts();
            // Archiving 6 also removes the older alarm 1 of the same object; of those left only 4
            // still needs acknowledging, so the count is 1.
            Assert.Equal(new List<int> { 2, 3, 4, 5 }, ids(m_Alarms.AllAlarmsTable));
            Assert.Equal(1, counts.ActiveAlarmsCount);
        }

        [Fact]
        public void WithoutANotificationServiceNothingIsSent()
        {
            string error;
            // Service 4 is moved to a free port with nothing listening; the errors below show that
            // it is the Notification service.
            TestDatabase.Execute(Site.DbName, "UPDATE service SET port = " + Site.FreePort() + " WHERE id = 4");
            try
            {
                open();

                Assert.False(m_Alarms.AcknowledgeAlarm(1, out error));
                Assert.Contains("Notification Service not found", error);
                Assert.False(m_Alarms.DismissAlarm(1, out error));
                Assert.Contains("Notification Service not found", error);
                Assert.False(m_Alarms.ArchiveAlarm(1));
            }
            finally
            {
                TestDatabase.Execute(Site.DbName, "UPDATE service SET port = (SELECT port FROM service WHERE id = 1) WHERE id = 4");
            }
        }

        [Fact]
        public void Refresh_RereadsTheDatabase()
        {
            open();
            // Alarm 6 is inserted after opening, so only RefreshAllAlarms can bring it in; it
            // needs acknowledging, making 1, 4 and 6 the three active alarms.
            TestDatabase.Execute(Site.DbName, "INSERT INTO alarm (id, service_id, device_instance, object_mnemonic, time_stamp, message, ack_required) "
                + "VALUES (6, 2, 1003, 'AI1', now(), 'high', true)");

            m_Alarms.RefreshAllAlarms();

            Assert.Equal(3, nextCounts().ActiveAlarmsCount);
            Assert.Equal(new List<int> { 1, 2, 4, 6 }, ids(AlarmsAggregator.CurrentNotificationsTable));
        }

        [Fact]
        public void Close_StopsTheEventLoop()
        {
            string error;
            open();

            // After CloseSite the refresh below must report nothing within 3 s, and the static
            // active count keeps the 2 of opening though alarm 6 would make it 3.
            Assert.True(m_Alarms.CloseSite(out error), error);
            TestDatabase.Execute(Site.DbName, "INSERT INTO alarm (id, service_id, device_instance, object_mnemonic, time_stamp, message, ack_required) "
                + "VALUES (6, 2, 1003, 'AI1', now(), 'high', true)");
            m_Alarms.RefreshAllAlarms();

            ActiveAlarmsCountChangedEventArgs counts;
            Assert.False(m_Counts.TryTake(out counts, 3000));
            Assert.Equal(2, AlarmsAggregator.ActiveAlarmCount);
        }

        [Fact]
        public void DetailsForm_LoadsItsFiveImagesFromTheEmbeddedResources()
        {
            ImageList images = DetailsForm.Images();

            Assert.Equal(5, images.Images.Count);
        }

        /// <summary>
        /// Derives from AlarmDetailsForm only to reach its static image setup; the constructor is
        /// never called and exists because a derived class must call a base constructor.
        /// </summary>
        private class DetailsForm : AlarmDetailsForm
        {
            private DetailsForm()
                : base(0)
            {
            }

            public static ImageList Images()
            {
                SetUpImages();
                return _imagesList;
            }
        }
    }
}
