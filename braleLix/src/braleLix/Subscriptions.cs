using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace braleLix
{
    /// <summary>
    /// The stored subscriptions, and those among them that are due.
    /// </summary>
    public class Subscriptions : Collection<Subscription>
    {
        /// <summary>
        /// Stored subscriptions whose print time has passed and that are on and not suspended.
        /// </summary>
        public Subscriptions GetMissedPrintableSubscriptions()
        {
            return Select(SubscriptionsDAC.getSubscriptions().Where(s => s.IsOverDueAndReadyForScheduledPrinting()));
        }

        /// <summary>
        /// Stored subscriptions within the prefetch time of their next print, less those in exclude.
        /// </summary>
        public Subscriptions GetPrefetchable_Subscriptions(Subscriptions exclude)
        {
            TimeSpan prefetchTime = Utilities.GetSubscription_PrefetchTime();
            return Select(SubscriptionsDAC.getSubscriptions().Where(s =>
                (exclude == null || !exclude.Any(x => x.subscription_ID == s.subscription_ID))
                && s.IsPrefetchable_AndReadyForScheduledPrinting(prefetchTime)));
        }

        public void SkipSubscriptions()
        {
            foreach (Subscription sub in this)
                sub.SkipPrintsDue();
        }

        public Subscription GetSubscriptionBy_PubID(string printApp_ID)
        {
            return SubscriptionsDAC.getSubscriptionby_PrintAppID(printApp_ID);
        }

        private static Subscriptions Select(System.Collections.Generic.IEnumerable<Subscription> subs)
        {
            Subscriptions result = new Subscriptions();
            foreach (Subscription sub in subs)
                result.Add(sub);
            return result;
        }
    }

    /// <summary>
    /// The sections a subscription asks for, serialized as sections/section.
    /// </summary>
    public class Sections : Collection<Section>
    {
    }

    public class Section
    {
        public Section() { }

        public Section(string name)
        {
            this.name = name;
        }

        [XmlText]
        public string name { get; set; }
    }
}
