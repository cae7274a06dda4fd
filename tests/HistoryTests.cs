/*
 * Tests the print history and the CRM list, read back from their stored files. History titles come
 * from the catalog, so it is downloaded before any events are written.
 */
using System.Linq;
using Xunit;

namespace braleLix.Tests
{
    public class HistoryTests : ServiceHome
    {
        [Fact]
        public void HistoryListsEventsNewestFirstWithTheirTitles()
        {
            new Catalog().DownloadCatalog("");
            PrintEvent events = new PrintEvent();
            events.WriteEntry("news-daily", "PDF", Status.SUCCESS, PrintAppEvent.PRINT, PrintCategory.PRINTAPP);
            events.WriteEntry("puzzles", "PDF", Status.SUCCESS, PrintAppEvent.SKIPPRINT, PrintCategory.SUBSCRIPTION);
            events.WriteEntry("recipes", "PDF", Status.ERROR, PrintAppEvent.PRINT, PrintCategory.SUBSCRIPTION);

            // The events are written in the order news, puzzles, recipes. Newest first, the two
            // most recent of all events are recipes and puzzles. Filtering on PRINT drops the
            // SKIPPRINT puzzles entry and leaves recipes then news.
            Assert.Equal(new[] { "Weekly Recipes", "Brain Puzzles" }, PrintHistory.getMostRecent(2, PrintAppEvent.ALL).Select(h => h.title).ToArray());
            Assert.Equal(new[] { "Weekly Recipes", "Daily News" }, PrintHistory.getAll(PrintAppEvent.PRINT).Select(h => h.title).ToArray());
            // Only the recipes entry has ERROR status, and it was written with the SUBSCRIPTION
            // category, so it counts as a subscribed print.
            PrintHistoryItem failed = PrintHistory.getPrintHistoryByStatus(Status.ERROR).Single();
            Assert.True(failed.isSubscribedPrint);
            // With a count of 1, only the newest successful entry is returned, which is puzzles.
            Assert.Equal(new[] { "Brain Puzzles" }, PrintHistory.getPrintHistoryByStatus(1, Status.SUCCESS).Select(h => h.title).ToArray());
            Assert.Equal("recipes", new PrintEvent().getLastEvent().id);
        }

        [Fact]
        public void CrmItemsAreListedNewestFirst()
        {
            foreach (string printer in new[] { "PDF", "Office" })
            {
                CRMItem crm = new CRMItem();
                crm.InitPrinterDetails(printer);
                crm.WriteCRMData();
            }

            // Office is written after PDF, so newest first gives Office, then PDF.
            Assert.Equal(new[] { "Office", "PDF" }, new CRMList().getCRMItems().Select(c => c.Printername).ToArray());
        }
    }
}
