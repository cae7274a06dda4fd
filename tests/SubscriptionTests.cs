/*
 * Runs the subscription workflow against the served sample catalog. Each test saves subscriptions
 * through Subscribe, then reads them back from storage and settings, and reads the .task files
 * that the schtasks tool writes under Home/tasks. The checks cover the print, prefetch, logon and
 * updater tasks created on save, refusal of a subscription with no day, missed and prefetchable
 * lookups that depend on print time relative to now, skipping, and the put and cancel requests
 * that the server records.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace braleLix.Tests
{
    public class SubscriptionTests : ServiceHome
    {
        private readonly Catalog _catalog = new Catalog();

        public SubscriptionTests()
        {
            // xUnit builds a new instance for every test, so each test downloads a fresh catalog
            // after the base constructor has started the server.
            _catalog.DownloadCatalog("");
        }

        private string Task(string name)
        {
            string file = Path.Combine(Home, "tasks", name + ".task");
            // Returns null for an absent task file so tests can assert that no task was created.
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        private Subscription Subscribe(string id, string time, params DayOfWeek[] days)
        {
            Subscription sub = new Subscription(id);
            foreach (DayOfWeek day in days)
                sub.days.Add(new Day(day));
            sub.print_time = time;
            // Asserting here makes a refused save fail the test during setup rather than at a
            // later lookup.
            Assert.True(sub.save(_catalog));
            return sub;
        }

        [Fact]
        public void SavingStoresTheSubscriptionAndCreatesItsFourTasks()
        {
            Subscribe("news-daily", "7:30", DayOfWeek.Thursday, DayOfWeek.Monday);

            Subscription stored = new Subscriptions().GetSubscriptionBy_PubID("news-daily");
            // The days were added Thursday first, yet they are stored in weekday order.
            Assert.Equal("mon,thu", stored.days.ToString());
            Assert.True(new Settings("").hasSubscription("news-daily"));
            // A print time of 7:30 is written zero-padded as 07:30.
            Assert.Contains("Days=MON,THU\nStartTime=07:30\nTaskToRun=\"" , Task("HP_garteZa_news-daily"));
            Assert.Contains("pelneTix.exe\" SCHEDULED news-daily", Task("HP_garteZa_news-daily"));
            // The prefetch task runs an hour ahead of printing: 07:30 gives 06:30.
            Assert.Contains("StartTime=06:30", Task("HP_garteZa_news-daily_PreFetch"));
            Assert.Contains("Schedule=ONLOGON", Task("HP_LOGON_garteZa"));
            Assert.Contains("pelneTix.exe\" LOGIN", Task("HP_LOGON_garteZa"));
            // The updater task repeats every 14 days.
            Assert.Contains("Schedule=DAILY\nModifier=14", Task("HP_garteZa_Updater"));
            Assert.Contains("tellaLin.exe", Task("HP_garteZa_Updater"));
        }

        [Fact]
        public void PostponedUpdatesRunTheUpdaterAtLogon()
        {
            Settings settings = new Settings("");
            // With updates postponed, saving any subscription schedules the updater at logon
            // rather than daily.
            settings.Update_Postponed = true;
            settings.SaveSettings();
            Subscription sub = new Subscription("puzzles");
            sub.days.Add(new Day(DayOfWeek.Sunday));
            Assert.True(sub.save(new Catalog()));
            Assert.Contains("Schedule=ONLOGON", Task("HP_garteZa_Updater"));
        }

        [Fact]
        public void ASubscriptionWithNoDayIsRefusedAndNothingIsStored()
        {
            Subscription sub = new Subscription("news-daily");
            Assert.False(sub.save(_catalog));
            // Asserting an empty list confirms that no subscription was stored.
            Assert.Empty(SubscriptionsDAC_All());
            Assert.False(new Settings("").hasSubscription("news-daily"));
            Assert.Null(Task("HP_garteZa_news-daily"));
        }

        private static Subscriptions SubscriptionsDAC_All()
        {
            // An empty exclusion list means no stored prefetchable subscription is filtered out.
            return new Subscriptions().GetPrefetchable_Subscriptions(new Subscriptions());
        }

        [Fact]
        public void MissedAndPrefetchableSubscriptionsAreFoundFromTheirDates()
        {
            DateTime now = DateTime.Now;
            // Ninety minutes past makes news-daily missed, and forty minutes ahead makes puzzles
            // prefetchable; each day is taken from the shifted time so the lookups still match
            // across midnight.
            Subscription missed = Subscribe("news-daily", now.AddMinutes(-90).ToString("HH:mm"), now.AddMinutes(-90).DayOfWeek);
            Subscription upcoming = Subscribe("puzzles", now.AddMinutes(40).ToString("HH:mm"), now.AddMinutes(40).DayOfWeek);

            Assert.Equal(new[] { "news-daily" }, new Subscriptions().GetMissedPrintableSubscriptions().Select(s => s.printApp_ID));
            Assert.Equal(new[] { "puzzles" }, new Subscriptions().GetPrefetchable_Subscriptions(null).Select(s => s.printApp_ID));
            // Excluding the one prefetchable subscription leaves nothing.
            Subscriptions exclude = new Subscriptions { new Subscriptions().GetSubscriptionBy_PubID("puzzles") };
            Assert.Empty(new Subscriptions().GetPrefetchable_Subscriptions(exclude));

            // After this catalog update, news-daily is no longer returned as missed.
            new Catalog().updatePrintApp_HasSubscription("news-daily", true, false);
            Assert.Empty(new Subscriptions().GetMissedPrintableSubscriptions());
        }

        [Fact]
        public void SkippingMovesTheLastPrintedDateAndLogsASkip()
        {
            DateTime now = DateTime.Now;
            Subscribe("news-daily", now.AddMinutes(-90).ToString("HH:mm"), now.AddMinutes(-90).DayOfWeek);
            new Subscriptions().GetMissedPrintableSubscriptions().SkipSubscriptions();

            Subscription stored = new Subscriptions().GetSubscriptionBy_PubID("news-daily");
            // The one-minute margin allows for the time between saving and checking.
            Assert.True(stored.date_lastPrinted > now.AddMinutes(-1));
            Assert.Equal(Status.CANCELLED, stored.lastrun_status);
            Assert.Empty(new Subscriptions().GetMissedPrintableSubscriptions());
            PrintEvent last = new PrintEvent().getLastEvent();
            Assert.Equal(PrintAppEvent.SKIPPRINT, last.appEvent);
            Assert.Equal("news-daily", last.id);
        }

        [Fact]
        public void SubscriptionPutAndCancelReachTheService()
        {
            Subscribe("news-daily", "7:30", DayOfWeek.Monday, DayOfWeek.Thursday);
            RoverPrintApp app = (RoverPrintApp)new Catalog().getApp("news-daily");
            Assert.True(app.RoverPost_Subscription_Put());
            Assert.True(app.RoverPost_SubscriptionCancel(app.GetSubscription()));

            // Single also proves that exactly one put request reached the server.
            XElement put = Rover.Recorded.Single(x => x.Name == "subscription-put");
            // The sections come from the sample catalog entry for news-daily.
            Assert.Equal(new[] { "headlines", "world", "sport" }, put.Descendants("section").Select(s => s.Value));
            Assert.Equal(new[] { "mon", "thu" }, put.Descendants("day").Select(d => d.Value));
            Assert.Equal("07:30", (string)put.Descendants("delivery-time").Single());
            Assert.Equal("news-daily", (string)Rover.Recorded.Single(x => x.Name == "subscription-cancel").Element("publication-id"));
        }
    }
}
