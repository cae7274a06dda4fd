/*
 * Builds on TestHome's per-test folder so each test talks to its own catalog server. The
 * constructor copies every file under the sample folder beside the test assembly into Home/served,
 * keeping relative paths, then starts a RoverServer on a free loopback port for that catalog copy
 * and writes settings.xml pointing the library at it. Derived tests can rewrite those settings
 * with extra elements through WriteSettings, or store a subscription that is already overdue with
 * SaveMissedSubscription. Dispose stops the server before the base class deletes the folder the
 * server reads from.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using RoverService;

namespace braleLix.Tests
{
    /// <summary>
    /// A fresh home whose settings point at a Rover stand-in serving a copy of the sample catalog.
    /// </summary>
    public abstract class ServiceHome : TestHome
    {
        protected static readonly string SampleFolder =
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(ServiceHome).Assembly.CodeBase).LocalPath), "sample");
        protected readonly string CatalogCopy;
        protected readonly RoverServer Rover;

        protected ServiceHome()
        {
            string served = Path.Combine(Home, "served");
            foreach (string file in Directory.GetFiles(SampleFolder, "*", SearchOption.AllDirectories))
            {
                // Cutting off the sample folder and its separator keeps the relative path, so
                // sample/update/x.pkg lands at served/update/x.pkg.
                string target = Path.Combine(served, file.Substring(SampleFolder.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            CatalogCopy = Path.Combine(served, "catalog.xml");
            // Binding port 0 makes the OS choose a free port; the probe is stopped at once so
            // RoverServer can bind that port itself.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Rover = new RoverServer(port, CatalogCopy);
            Rover.Start();
            WriteSettings(Rover.BaseUrl);
        }

        protected void WriteSettings(string roverUrl, string extra = "")
        {
            string folder = Path.Combine(Home, "Velvito Calmelix", "garteZa");
            Directory.CreateDirectory(folder);
            // The extra text goes into GlobalSettings unchanged, so it must be well-formed
            // elements; a zero back-off keeps scheduled work from being randomly delayed.
            File.WriteAllText(Path.Combine(folder, "settings.xml"), "<settings><GlobalSettings><RoverURL>" + roverUrl
                + "</RoverURL><GetRoverCatalogOnStartup>True</GetRoverCatalogOnStartup>"
                + "<SchedulingRandomBackOffMins>0</SchedulingRandomBackOffMins>" + extra + "</GlobalSettings></settings>");
        }

        // A subscription on printer PDF whose print time, today, passed half an hour ago.
        protected Subscription SaveMissedSubscription(string id)
        {
            Catalog catalog = new Catalog();
            catalog.DownloadCatalog("");
            // The day is taken from the shifted time itself, so at 00:10 the subscription is set
            // for 23:40 on the previous weekday and still counts as missed.
            DateTime due = DateTime.Now.AddMinutes(-30);
            Subscription sub = new Subscription(id);
            sub.days.Add(new Day(due.DayOfWeek));
            sub.print_time = due.ToString("HH:mm");
            sub.printer_name = "PDF";
            Xunit.Assert.True(sub.save(catalog));
            return sub;
        }

        public override void Dispose()
        {
            // The server is stopped first because base.Dispose deletes the served folder it reads
            // from.
            Rover.Stop();
            base.Dispose();
        }
    }
}
