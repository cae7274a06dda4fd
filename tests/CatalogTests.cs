/*
 * Tests for the catalog: downloading it from the service and storing its images, keeping the
 * stored copy when the service is down, reading a catalog that holds only its meta block, loading
 * it from a file named in settings, ordering and filtering its three publications, and keeping
 * favourites and subscriptions in settings. Most checks read through a newly constructed Catalog
 * after the call under test, so they pass only if the result was persisted and not just held by
 * one object. The service, its catalog copy and the settings helpers come from ServiceHome.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace braleLix.Tests
{
    public class CatalogTests : ServiceHome
    {
        /// <summary>
        /// Reduces a query result to its publication IDs in the order returned, so ordering
        /// assertions can compare plain string arrays.
        /// </summary>
        private static string[] Ids(PrintApps apps)
        {
            return apps.printApps.Select(a => a.printApp_ID).ToArray();
        }

        [Fact]
        public void DownloadsANewCatalogOnlyWhenTheServiceHasANewerOne()
        {
            // With nothing stored yet, the first download counts as new, and the publication
            // images must be saved in the images folder under the storage path.
            Catalog first = new Catalog();
            Assert.Equal(ROVER_RESULT.OK, first.DownloadCatalog(""));
            Assert.True(first.IsNewUpdatedCatalog);
            Assert.Equal(3, first.NumApps);
            string images = Path.Combine(Utilities.getBaseStoragePath(), "images");
            Assert.True(File.Exists(Path.Combine(images, "news-sample2.png")));
            Assert.True(File.Exists(Path.Combine(images, "news-splash1.png")));

            // Downloading the unchanged catalog again must not be reported as new.
            Catalog again = new Catalog();
            Assert.Equal(ROVER_RESULT.OK, again.DownloadCatalog(""));
            Assert.False(again.IsNewUpdatedCatalog);

            // Moving the service copy's last-updated timestamp one day later and renaming a title
            // makes it newer. The download must then report a new catalog and store it, which a
            // separately built Catalog confirms by reading the new title.
            File.WriteAllText(CatalogCopy, File.ReadAllText(CatalogCopy)
                .Replace("2026-12-01T06:00:00Z", "2026-12-02T06:00:00Z").Replace("Daily News", "Evening News"));
            Catalog newer = new Catalog();
            Assert.Equal(ROVER_RESULT.OK, newer.DownloadCatalog(""));
            Assert.True(newer.IsNewUpdatedCatalog);
            Assert.Equal("Evening News", new Catalog().getApp("news-daily").title);
        }

        [Fact]
        public void AnUnreachableServiceGivesAnErrorAndKeepsTheLocalCatalog()
        {
            // One successful download first leaves a stored catalog. After the service stops, the
            // failed download must return a non-OK result while the three stored publications stay
            // readable.
            new Catalog().DownloadCatalog("");
            Rover.Stop();
            Catalog offline = new Catalog();
            ROVER_RESULT result = offline.DownloadCatalog("");
            Assert.NotEqual(ROVER_RESULT.OK, result);
            Assert.Equal(3, offline.NumApps);
        }

        [Fact]
        public void AStoredCatalogWithNoPublicationsKeepsItsMetaData()
        {
            // The stored catalog has a meta block but no publication elements; last_updated must
            // still be read from it. Comparing after ToUniversalTime shows that the trailing Z is
            // taken as UTC.
            File.WriteAllText(Utilities.getCatalogPath(), "<publications><meta><last-updated-timestamp>2026-12-01T06:00:00Z"
                + "</last-updated-timestamp></meta></publications>");
            Assert.Equal(new System.DateTime(2026, 12, 1, 6, 0, 0), new Catalog().last_updated.ToUniversalTime());
        }

        [Fact]
        public void CatalogUrlSettingLoadsALocalCatalogFile()
        {
            // The service address points at a port with no listener and CatalogURL names a local
            // file, so the download can succeed only by reading that file.
            WriteSettings("http://127.0.0.1:1", "<CatalogURL>" + CatalogCopy + "</CatalogURL>");
            Catalog catalog = new Catalog();
            Assert.Equal(ROVER_RESULT.OK, catalog.DownloadCatalog(""));
            Assert.Equal("Brain Puzzles", new Catalog().getApp("puzzles").title);
        }

        [Fact]
        public void QueriesOrderAndFilterThePublications()
        {
            new Catalog().DownloadCatalog("");
            Catalog catalog = new Catalog();
            // Alphabetical order follows titles: Brain Puzzles, Daily News, Weekly Recipes. The
            // date, featured and popular orders follow the values in the catalog copy the service
            // serves.
            Assert.Equal(new[] { "puzzles", "news-daily", "recipes" }, Ids(catalog.getAllApps(eOrderBy.eOrderBy_Alphabetically_Asc)));
            Assert.Equal(new[] { "recipes", "news-daily", "puzzles" }, Ids(catalog.getAllApps(eOrderBy.eOrderBy_Alphabetically_Des)));
            Assert.Equal(new[] { "puzzles", "news-daily", "recipes" }, Ids(catalog.getAllApps(eOrderBy.eOrderBy_Date_Asc)));
            Assert.Equal(new[] { "recipes", "news-daily", "puzzles" }, Ids(catalog.getAllApps(eOrderBy.eOrderBy_Date_Desc)));
            Assert.Equal(new[] { "recipes", "news-daily", "puzzles" }, Ids(catalog.getAllApps(eOrderBy.eOrderBy_Featured_Asc)));
            Assert.Equal(new[] { "recipes", "puzzles", "news-daily" }, Ids(catalog.getAllApps(eOrderBy.eOrderBy_Popular_Asc)));
            Assert.Equal(new[] { "recipes" }, Ids(catalog.getAppsByAppType(ePrintAppType.PERSONAL, eOrderBy.eOrderBy_Date_Asc)));
            Assert.Equal(2, catalog.getAppsByAppType(ePrintAppType.ROVER, eOrderBy.eOrderBy_Date_Asc).printApps.Count);
            // Asking for "DAILY" matches publications tagged "daily", so tag matching ignores
            // case. Results are sorted here because the test does not depend on their order.
            Assert.Equal(new[] { "news-daily", "puzzles" }, Ids(catalog.getTaggedApps("DAILY")).OrderBy(i => i));
            Assert.Equal(new[] { "daily", "food", "news", "puzzles" }, catalog.getAllTags().Select(t => t.name).OrderBy(n => n));
            Assert.Null(catalog.getApp("missing"));
            Assert.True(catalog.getApp("news-daily").ExpiryDate.Year == 2036);
        }

        [Fact]
        public void FavouritesAndSubscriptionsAreKeptInSettings()
        {
            new Catalog().DownloadCatalog("");
            // Each change goes through its own new Catalog, so the lists checked afterwards can
            // only reflect changes that were written to settings.
            new Catalog().updatePrintApp_IsFavourite("puzzles", true);
            new Catalog().updatePrintApp_HasSubscription("recipes", true, false);
            new Settings("");

            Catalog catalog = new Catalog();
            Assert.Equal(new[] { "puzzles" }, Ids(catalog.getFavouriteApps(eOrderBy.eOrderBy_Date_Asc)));
            Assert.Equal(new[] { "recipes" }, Ids(catalog.getScheduledApps(eOrderBy.eOrderBy_Date_Asc)));
            Assert.False(new Settings("").isSubscriptionOn("recipes"));
            Assert.True(new Settings("").isSubscriptionOn("puzzles"));
            // Clearing the favourite flag must leave the favourite list empty.
            new Catalog().updatePrintApp_IsFavourite("puzzles", false);
            Assert.Empty(new Catalog().getFavouriteApps(eOrderBy.eOrderBy_Date_Asc).printApps);
        }
    }
}
