/*
 * Checks the arguments, logs in as Admin on the local site database, opens the site through the
 * AlarmsAggregator and prints the active count and current alarms. Then it either shows one
 * alarm's dialog or runs each action group in turn, and closes the site. countsReported ties the
 * count event handler to the action loop: it is reset before each action, set by the handler and
 * waited on for up to ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NortaZo.TC;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;

// Opens the site (database totalcontrol on 127.0.0.1 and the services it registers) through the AlarmsAggregator as the
// site's administrator, prints the active count and the current alarms, then acknowledges, dismisses and archives the
// alarms given, printing the counts as the aggregator's events report them, and closes the site.
// Usage: mono AlarmViewerExample.exe [ack ID...] [dismiss ID...] [archive ID...]
//        mono AlarmViewerExample.exe --form ID      (shows the details dialog of alarm ID; needs a display)
class Program
{
    private static readonly ManualResetEvent countsReported = new ManualResetEvent(false);

    static int Main(string[] args)
    {
        int id;
        bool form = args.Length > 0 && args[0] == "--form";
        // Form mode needs exactly one integer ID. Otherwise a leading number, or any argument that
        // is neither an action word nor an integer, is rejected: ack 3 4 dismiss 5 passes, 3 ack
        // fails, and no arguments only lists the alarms.
        if (form ? args.Length != 2 || !int.TryParse(args[1], out id)
            : args.Length > 0 && int.TryParse(args[0], out id) || args.Any(arg => arg != "ack" && arg != "dismiss" && arg != "archive" && !int.TryParse(arg, out id)))
        {
            Console.Error.WriteLine("usage: AlarmViewerExample [ack ID...] [dismiss ID...] [archive ID...] | --form ID");
            return 1;
        }
        SqlServerData2005 dal = new SqlServerData2005("127.0.0.1", "totalcontrol");
        string error;
        try
        {
            SecurityUser.CurrentUser = new SecurityUser(dal.getUserID("Admin"), "Admin");
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("The site database can't be read: " + ex.Message);
            return 1;
        }
        AlarmsAggregator alarms = AlarmsAggregator.Instance;
        int total = 0;
        // Subscribing before OpenSite lets events raised while the site opens reach the handlers
        // too; total holds the latest full count for the count line.
        alarms.AllAlarmsDataRefreshed += (sender, e) => total = e.AlarmsData.Count;
        alarms.ActiveAlarmsCountChanged += (sender, e) =>
        {
            Console.WriteLine("counts: " + e.ActiveAlarmsCount + " active, " + e.CurrentAlarmCount + " current, " + total + " in all");
            countsReported.Set();
        };
        if (!alarms.OpenSite(dal, new SiteServiceManager(dal), out error))
        {
            Console.Error.WriteLine("The site could not be opened: " + error);
            return 1;
        }
        Console.WriteLine("Active alarms: " + AlarmsAggregator.ActiveAlarmCount);
        foreach (AlarmViewerDataSet.AlarmQuickViewRow alarm in AlarmsAggregator.CurrentNotificationsTable)
        {
            Console.WriteLine("  " + alarm.ID + "  " + alarm.BACTimeStamp + "  " + alarm.DeviceNameAndMnemonic + "  " + alarm.ObjectNameAndMnemonic + "  "
                              + alarm.Message + (alarm.AckRequired ? "  (acknowledgement required)" : string.Empty));
        }
        if (form)
        {
            AlarmViewerDataSet.AlarmQuickViewRow alarm = alarms.AllAlarmsTable.FindByID(int.Parse(args[1]));
            if (alarm == null)
            {
                Console.Error.WriteLine("No alarm " + args[1] + ".");
            }
            else
            {
                Application.Run(new AlarmDetailsDialog(alarm));
            }
        }
        // Each pass takes an action word and the integers after it, so ack 3 4 dismiss 5 gives ack
        // [3, 4] and then dismiss [5].
        for (int i = 0; i < args.Length && !form; )
        {
            string action = args[i++];
            List<int> ids = new List<int>();
            for (; i < args.Length && int.TryParse(args[i], out id); i++)
            {
                ids.Add(id);
            }
            Console.WriteLine(action + " " + string.Join(", ", ids));
            // Reset so that a signal left by the previous action can't end this wait early.
            countsReported.Reset();
            bool sent;
            // ArchiveAlarm returns no error text, so this text is printed when it fails; the other
            // two actions overwrite it.
            error = "No Notification service to archive the alarms.";
            if (action == "ack")
            {
                sent = alarms.AcknowledgeAlarms(ids, out error);
            }
            else if (action == "dismiss")
            {
                sent = alarms.DismissAlarms(new HashSet<int>(ids), out error);
            }
            else
            {
                sent = alarms.ArchiveAlarm(ids);
            }
            // A send that succeeds waits up to 10,000 ms for a count event; a timeout is reported
            // and the loop carries on.
            if (!sent)
            {
                Console.Error.WriteLine(error);
            }
            else if (!countsReported.WaitOne(10000))
            {
                Console.Error.WriteLine("The Notification service reported no change.");
            }
        }
        alarms.CloseSite(out error);
        Console.WriteLine("Site closed.");
        return 0;
    }
}
