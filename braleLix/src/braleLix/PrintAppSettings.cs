/*
 * One print app's settings, serialized as a printApp element.
 */
using System;
using System.Xml.Serialization;

namespace braleLix
{
    /// <summary>
    /// A user's settings for one print app, kept in settings.xml under printApps.
    /// </summary>
    [XmlRoot(ElementName = "printApp", Namespace = "")]
    public class PrintAppSettings
    {
        public string printApp_ID { get; set; }
        public bool isFavourite { get; set; }
        public bool has_subscription { get; set; }
        public bool isSubscriptionOn { get; set; }
        public DateTime last_printdate { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It sets an empty ID, not favourite,
        /// no subscription, subscription on, and DateTime.MinValue as the last print date.
        /// </summary>
        public PrintAppSettings()
            : this("", false, false, true, DateTime.MinValue)
        {
        }

        public PrintAppSettings(string printApp_ID, bool isFavourite, bool has_subscription, bool isSubscriptionOn, DateTime last_printdate)
        {
            this.printApp_ID = printApp_ID;
            this.isFavourite = isFavourite;
            this.has_subscription = has_subscription;
            this.isSubscriptionOn = isSubscriptionOn;
            this.last_printdate = last_printdate;
        }
    }
}
