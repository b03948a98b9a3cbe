// Stand-in for the TORDAVEX services: the System Monitor (SME), Notification, Trend and Protocol Gateway services and the
// BACnet and KMD protocol data services, which command the field devices and can't be had. One plain program listens on
// the 127.0.0.1 ports of its settings (App.config) and answers the requests of NortaZo.TC.ServiceClients.
using System;
using System.Configuration;
using System.Threading;

namespace TordavexService
{
    public static class Program
    {
        public static void Main()
        {
            TordavexServer server = new TordavexServer(ConfigurationManager.AppSettings);
            server.Start();
            Console.WriteLine("TORDAVEX services stand-in listening on 127.0.0.1 ports " + server.Settings["Ports"]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
