/*
 * Follows one delivery from start to finish. A saved missed subscription is found, printed through
 * its catalog publication on the printer the subscription names, reported to the service as
 * successful and logged as a print event, and is then no longer returned as missed.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace braleLix.Tests
{
    public class DeliveryTests : ServiceHome
    {
        [Fact]
        public void AMissedSubscriptionPrintsOnItsPrinterAndIsNoLongerMissed()
        {
            SaveMissedSubscription("puzzles");

            Subscription missed = new Subscriptions().GetMissedPrintableSubscriptions().Single();
            // getApp is looked up from the Subscription itself, and the printer is taken from its
            // printer_name.
            PrintJob_Status status = new Catalog().getApp(missed).printScheduled(missed, missed.printer_name);

            Assert.Equal(Status.SUCCESS, status.status);
            Assert.Equal("PDF", status.PrinterName);
            Assert.Empty(new Subscriptions().GetMissedPrintableSubscriptions());
            XElement posted = Rover.Recorded.Single(x => x.Name == "job-status");
            Assert.Equal("successful", (string)posted.Descendants("status").Single());
            Assert.Equal(PrintAppEvent.PRINT, new PrintEvent().getLastEvent().appEvent);
        }
    }
}
