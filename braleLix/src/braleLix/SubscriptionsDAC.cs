/*
 * Reads and writes subscriptions in a single XML file whose path comes from
 * Utilities.getSubscriptionPath(). Reads load the whole file with LINQ to XML, pick the
 * subscription elements, and turn each one back into a Subscription through XmlSerializer. Writes
 * go the other way: one Subscription is serialized to an element, which then replaces or is
 * appended to the file's content before the whole file is saved again. Saves run inside one static
 * lock. Every public method catches and logs its own errors, so callers get an empty collection, a
 * default Subscription or false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.IO;

namespace braleLix
{
    internal static class SubscriptionsDAC
    {
        /// <summary>
        /// Held by saveLocally around its load, change and save sequence, so two saves in this
        /// process cannot interleave and lose one another's change.
        /// </summary>
        static private object ReadWriteLock = new object();
        #region public_methods
        public static Subscriptions getSubscriptions()
        {
            Subscriptions subs = new Subscriptions();

            try
            {
                String subscriptionFilePath = Utilities.getSubscriptionPath();
                XDocument xdoc = XDocument.Load(subscriptionFilePath);
                // Descendants finds subscription elements at any depth, not only direct children
                // of the root.
                IEnumerable<XElement> results = xdoc.Descendants("subscription");
                subs = getSubscriptionsFromXList(results);

            }
            catch (Exception exp)
            {
                // A missing or malformed file ends here, and the empty collection created above is
                // returned.
                Utilities.LogException("xxx", exp, "");
            }

            return subs;
        }

        /// <summary>
        /// Refills the caller's collection in place. The inner getSubscriptions already catches
        /// load errors, so an unreadable file still gives true with an empty collection; false
        /// comes only if Clear or Add throws.
        /// </summary>
        public static bool getSubscriptions(Subscriptions subs)
        {
            bool ret = false;
            try
            {
                Subscriptions localsubs = getSubscriptions();
                subs.Clear();
                foreach (Subscription sub in localsubs)
                {
                    subs.Add(sub);
                }
                ret = true;
            }
            catch (Exception exp)
            {
                Utilities.LogException("xxx", exp, "");
            }
            return ret;
        }

        public static Subscription getSubscriptionby_PrintAppID(string PrintApp_id)
        {
            Subscription sub = new Subscription();

            try
            {
                String subscriptionFilePath = Utilities.getSubscriptionPath();
                XDocument xdoc = XDocument.Load(subscriptionFilePath);
                // An element with no publication-id child makes Element return null and .Value throw,
                // which ends in the catch below.
                IEnumerable<XElement> results = xdoc.Descendants("subscription")
                                                    .Where(x => x.Element("publication-id").Value == PrintApp_id);
                Subscriptions subs = getSubscriptionsFromXList(results);

                // With several matches only the first in document order is returned; with none,
                // the default Subscription created above is returned.
                if (subs != null && subs.Any())
                {
                    sub = subs.ElementAt(0);
                }

                else
                    Utilities.LogException("xxx", "");

            }
            catch (Exception exp)
            {
                Utilities.LogException("xxx", exp, "");
            }

            return sub;

        }

        public static bool SaveSubscription(Subscription subscription)
        {
            bool ret = true;

            string reg_id = subscription.subscription_ID;

            try
            {
                ret = false;
            }
            catch {}

            try
            {
                if (ret == true)
                {
                    subscription.subscription_ID = reg_id;
                    subscription.isUploaded = true;
                }
                else
                {
                    // Only null gets a new GUID. An existing id, even an empty string, is kept, so
                    // saving the same object again replaces its entry rather than adding another.
                    if (reg_id == null)
                        reg_id = Guid.NewGuid().ToString();

                    subscription.subscription_ID = reg_id;
                    subscription.isUploaded = false;
                }

                ret = saveLocally(subscription);
                if (ret == false)
                    Utilities.LogException("XXX_ErrSubscriptionCreate", "");

            }
            catch (Exception exp)
            {
                Utilities.LogException("XXX_ErrCantSaveSubscription", exp, "");
            }
            return ret;
        }
        #endregion


        #region private_methods
        private static bool saveLocally(Subscription subscription)
        {
            string seelog = "SubscriptionDAC:saveLocally() => " + Environment.NewLine;
            bool ret = false;

            string filepath = Utilities.getSubscriptionPath();
            seelog += "Begin Save Subscription (savelocally to " + filepath.ToString() + ") for " + subscription.printApp_ID + Environment.NewLine;
            lock (SubscriptionsDAC.ReadWriteLock)
            {
                seelog += "Save Subscription (savelocally to " + filepath.ToString() + ") for " + subscription.printApp_ID + " -> Entered Locked Code" + Environment.NewLine;
                try
                {
                        // Built before the file is loaded, so serialization work stays separate
                        // from the file read.
                        XElement subscriptionxml = createSubscription(subscription);
                        if (subscriptionxml == null)
                            throw new InvalidOperationException("The subscription could not be serialized");
                        XDocument xdoc = XDocument.Load(filepath);
                        IEnumerable<XElement> results = xdoc.Descendants("subscription").Where(x => x.Element("id").Value == subscription.subscription_ID);
                        // Matching is on the id child against subscription_ID. Single() throws if
                        // two entries share the id, so duplicates make the save fail and return
                        // false without writing the file.
                        if (results.Count() > 0)
                        {
                            xdoc.Descendants("subscription").Where(x => x.Element("id").Value == subscription.subscription_ID).Single().ReplaceWith(subscriptionxml);
                        }
                        else
                        {
                            // New entries go under the root subscriptions element. If the root has
                            // another name, Element returns null and the save fails in the catch.
                            xdoc.Element("subscriptions").Add(subscriptionxml);

                        }

                        // The whole document is rewritten to the same path.
                        xdoc.Save(filepath);
                        ret = true;

                }
                catch (Exception exp)
                {
                    Utilities.LogException("ErrCantSaveSubscription   " + seelog, exp, "");
                }
            }//locked

            seelog += "End Save Subscription  (savelocally) for " + subscription.printApp_ID + Environment.NewLine;
            // The log text collected along the way is written once, after the lock is released.
            Utilities.LogMessage(seelog, "",true);
            return ret;
        }

        private static Subscriptions getSubscriptionsFromXList(IEnumerable<XElement> xSubs)
        {
            Subscriptions subscriptions = new Subscriptions();
            try
            {
                // Count() runs the lazy query, including any Where filter the caller attached, and
                // the foreach below runs it again.
                if (xSubs != null && xSubs.Count() > 0)
                {
                    subscriptions = new Subscriptions();
                    foreach (XElement xsub in xSubs)
                    {
                        // An element that fails to deserialize still yields a default
                        // Subscription, so the count always equals the number of matched elements.
                        Subscription sub = getSubscriptionFromXElement(xsub);
                        subscriptions.Add(sub);
                    }
                }

            }
            catch (Exception exp)
            {
                Utilities.LogException(exp.Message + exp.ToString() + "ErrCantSaveSubscription", "");
            }
            return subscriptions;

        }
        private static Subscription getSubscriptionFromXElement(XElement xSub)
        {
            Subscription sub = new Subscription();
            try
            {
                // The element is turned into text and reparsed into an XmlDocument so that
                // XmlSerializer can read it through an XmlNodeReader. The root element name has to
                // match what the serializer expects for Subscription.
                XmlSerializer deserializer = new XmlSerializer(typeof(Subscription));
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xSub.ToString());
                XmlNodeReader r = new XmlNodeReader(xmldoc);
                sub = (Subscription)deserializer.Deserialize(r);
            }
            catch (Exception exp)
            {
                Utilities.LogException("XXX_getSubscriptionFromXElement", exp, "");
            }
            return sub;

        }
        private static XElement createSubscription(Subscription subscription)
        {
            XElement subscriptionXml = null;
            string seelog = "";
            try
            {
                seelog = seelog + "createSubscription : " + subscription.subscription_ID + Environment.NewLine;
                XmlSerializer serializer = new XmlSerializer(typeof(Subscription));
                StringBuilder stringwriter = new StringBuilder();
                // Writing into a StringBuilder produces an XML declaration with utf-16 encoding,
                // followed by the root element carrying the namespace attributes XmlSerializer
                // adds.
                XmlWriter writer = XmlWriter.Create(stringwriter);
                seelog = seelog + "Call  : {serializer.Serialize(writer, subscription);}";
                serializer.Serialize(writer, subscription);
                writer.Flush();
                writer.Close();
                seelog = seelog + "XML = " + stringwriter.ToString() + Environment.NewLine;
                string nxml = stringwriter.ToString().Trim();
                seelog = seelog + "Find index of subscription" + Environment.NewLine;
                // Cuts off the declaration, then replaces the root's opening tag with a bare one
                // so the namespace attributes are dropped. For example, '<?xml ...?><subscription
                // xmlns:xsi=... xmlns:xsd=...><id>a</id>...' becomes
                // '<subscription><id>a</id>...'. If the root is not named subscription, IndexOf
                // gives -1, Substring throws, and null is returned.
                int index = nxml.IndexOf("<subscription");
                nxml = nxml.Substring(index);
                index = nxml.IndexOf(">");
                nxml = "<subscription>" + nxml.Substring(index + 1);
                seelog = seelog + "Load the xml into an XDocument to create a publication XElement" + Environment.NewLine;
                System.IO.StringReader reader = new System.IO.StringReader(nxml);
                XDocument xdoc = XDocument.Load(reader);
                subscriptionXml = xdoc.Element("subscription");
            }
            catch (Exception exp)
            {
                Utilities.LogException("subscriptionDAC.cs :createSubscription() " + seelog, exp, "");
            }
            return subscriptionXml;

        }
        #endregion
    }
}
