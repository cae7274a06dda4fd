/*
 * Checks that uninstalling the CustomInstaller assembly through installutil removes the scheduled
 * task files and the app's storage folder. A saved Monday subscription to news-daily creates the
 * tasks first.
 */
using System;
using System.IO;
using Xunit;

namespace braleLix.Tests
{
    public class InstallerTests : ServiceHome
    {
        // As the installer tool runs `installutil /u CustomInstaller.dll`.
        private static void Uninstall()
        {
            // CodeBase is a file URI; LocalPath turns it into the file-system path that
            // installutil expects.
            string assembly = new Uri(typeof(CustomInstaller.CustomInstaller).Assembly.CodeBase).LocalPath;
            installutil.Program.Run(typeof(CustomInstaller.CustomInstaller).Assembly, assembly, true);
        }

        [Fact]
        public void UninstallRemovesTheAppsTasksAndStorage()
        {
            WriteSettings(Rover.BaseUrl, "<Rover_PrintAppID>news-daily</Rover_PrintAppID>");
            Catalog catalog = new Catalog();
            catalog.DownloadCatalog("");
            Subscription sub = new Subscription("news-daily");
            sub.days.Add(new Day(DayOfWeek.Monday));
            sub.print_time = "7:30";
            Assert.True(sub.save(catalog));
            string tasks = Path.Combine(Home, "tasks");
            // Saving the one subscription must leave four task files in the tasks folder.
            Assert.Equal(4, Directory.GetFiles(tasks).Length);

            Uninstall();

            Assert.Empty(Directory.GetFiles(tasks));
            Assert.False(Directory.Exists(Path.Combine(Home, "Velvito Calmelix", "garteZa")));
            // A second uninstall, with nothing left to remove, must also finish without throwing.
            Uninstall();
        }
    }
}
