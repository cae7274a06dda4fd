/*
 * Exercises the catalog's updater steps against the served sample catalog, downloading a fresh
 * Catalog for each check so that edits to the served copy take effect. The first test shows that
 * an update is offered until the settings are updated, and that a newer version with no package
 * location is not offered. The second downloads the package and compares it byte for byte with the
 * served file. It then records the version and shows the updater task switching from a 14-day
 * schedule to logon once updates are postponed.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace braleLix.Tests
{
    /// <summary>
    /// The updater's jobs as tellaLin's window runs them, against the sample catalog (latest-version 2.1.0).
    /// </summary>
    public class UpdaterTests : ServiceHome
    {
        private Catalog Download()
        {
            Catalog catalog = new Catalog();
            catalog.DownloadCatalog("");
            return catalog;
        }

        private string Task(string name)
        {
            // Unlike the subscription tests' helper, this throws when the file is missing, so an
            // absent task fails the test.
            return File.ReadAllText(Path.Combine(Home, "tasks", name + ".task"));
        }

        [Fact]
        public void AnUpdateIsOfferedOnlyForANewVersionWithALocation()
        {
            Catalog catalog = Download();
            Assert.True(catalog.Updater_ShouldIUpdateSoftware());

            catalog.Updater_UpdateSettings(false);
            Assert.False(new Catalog().Updater_ShouldIUpdateSoftware());

            // The served copy is edited in place, so the next Download sees a later timestamp and
            // version 2.2.0 with an empty package location.
            File.WriteAllText(CatalogCopy, File.ReadAllText(CatalogCopy)
                .Replace("2026-12-01T06:00:00Z", "2026-12-02T06:00:00Z").Replace("2.1.0", "2.2.0")
                .Replace("{ROVER}/update/tellaLin-update.pkg", ""));
            Assert.False(Download().Updater_ShouldIUpdateSoftware());
        }

        [Fact]
        public void YesDownloadsTheUpdateAndLaterWaitsForTheNextLogon()
        {
            Catalog catalog = Download();
            List<string> messages = new List<string>();
            // The callback receives four values; only the message is kept, and exactly two
            // messages are expected.
            string package = catalog.Updater_DownloadUpdater((message, all, result, expired) => messages.Add(message));

            Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(CatalogCopy), "update", "tellaLin-update.pkg")),
                File.ReadAllBytes(package));
            Assert.Equal(2, messages.Count);
            catalog.Updater_UpdateSettings(true);
            new WindowsScheduler().CreateWindowsScheduleForUpdater(catalog.update_Frequency);
            // Passing true to Updater_UpdateSettings stored the catalog's 2.1.0 as the current
            // version.
            Assert.Equal("2.1.0", new Settings("").Version_Current);
            Assert.Contains("Schedule=DAILY\nModifier=14", Task("HP_garteZa_Updater"));

            Settings settings = new Settings("");
            settings.Update_Postponed = true;
            settings.SaveSettings();
            // Using the postponed frequency replaces the 14-day task with one that runs at logon.
            new WindowsScheduler().CreateWindowsScheduleForUpdater(catalog.update_postponed_frequency);
            Assert.True(new Settings("").Update_Postponed);
            Assert.Contains("Schedule=ONLOGON", Task("HP_garteZa_Updater"));
        }
    }
}
