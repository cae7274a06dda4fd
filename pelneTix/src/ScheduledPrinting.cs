/*
 * Holds one list of subscriptions, either those with missed prints or those ready for prefetch,
 * and runs print or prefetch work for each on thread-pool threads. InitMissedSubscriptions or
 * InitSubsForPrefetch has to run first, because the members that read _subs assume it is set and
 * it starts out null. PrintAll and PreFetchAll queue one delegate call per subscription and count
 * completions with Interlocked. When that count reaches the list size, the status callback gets a
 * final ("", true) call. The other members look up apps through the shared Catalog, build display
 * rows for an observable list, or mark subscriptions as skipped.
 */
using braleLix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using bpwResources;

namespace pelneTix
{
    class ScheduledSubcriptions
    {
        /// <summary>
        /// Created in the constructor and used for every app lookup. getDetails recreates it if it
        /// is null.
        /// </summary>
        private Catalog _catalog;

        /// <summary>
        /// Exposes the current list so another instance can pass it as the exclusion set to
        /// InitSubsForPrefetch.
        /// </summary>
        public Subscriptions Subs
        {
            get { return _subs; }
        }

        /// <summary>
        /// Indexes straight into _subs, so one of the Init methods must have run first.
        /// </summary>
        public Subscription this[int i]
        {
            get { return _subs[i]; }
        }

        Subscriptions _subs;
        public ScheduledSubcriptions()
        {
            _catalog = new Catalog();
        }

        /// <summary>
        /// Replaces _subs with the missed printable subscriptions and returns how many there are.
        /// Any exception is rethrown to the caller.
        /// </summary>
        public int InitMissedSubscriptions()
        {
            int iCount = 0;
            try
            {
                _subs = new Subscriptions().GetMissedPrintableSubscriptions();
                iCount = _subs.Count();
            }
            catch (Exception e)
            {
                throw e;
            }
            return iCount;
        }
        /// <summary>
        /// Replaces _subs with the subscriptions ready for prefetch, leaving out those held by
        /// SchedSubsToExclude. When no instance is given, exclude stays null and is passed on as
        /// null.
        /// </summary>
        public int InitSubsForPrefetch(ScheduledSubcriptions SchedSubsToExclude = null)
        {
            int iCount = 0;
            Subscriptions exclude = null;
            try
            {
                if (SchedSubsToExclude != null)
                {
                    exclude = SchedSubsToExclude.Subs;
                }
                _subs = new Subscriptions().GetPrefetchable_Subscriptions(exclude);
                iCount = _subs.Count();
            }
            catch (Exception e)
            {
                throw e;
            }
            return iCount;
        }

        /// <summary>
        /// Returns once every job is queued, not when printing ends. The end is signalled only
        /// through the callback.
        /// </summary>
        public void PrintAll(UpdateUI_Delegate UIstatusCallback = null)
        {
            PrintJob_Status printedJobstatus = null;
            try
            {
                // The lambdas capture this counter and pool threads share it, so it is only
                // changed through Interlocked.Increment.
                int iSubsProcessed = 0;
                // The total is read once before the loop. Example: with 3 subscriptions and one
                // expired, the loop counts the expired one as 1. The two print completions then
                // take the counter to 2 and 3, and whichever completion reaches 3 sends the final
                // call.
                int iCount_subsToPrint = _subs.Count;
                for (int i = 0; i < iCount_subsToPrint; ++i)
                {
                    Subscription sub = _subs[i];
                    PrintApp app = _catalog.getApp(sub);
                    // Both sides are converted to UTC so that a local-time offset doesn't shift
                    // the expiry comparison.
                    if (app.ExpiryDate.ToUniversalTime() < DateTime.Now.ToUniversalTime())
                    {
                        // The expiry message is sent with its last flag true, while failure
                        // messages from the worker send false.
                        UIstatusCallback?.Invoke(Resource.err_expired, false, null, true);
                        // An expired one is processed too, so the last one processed still reports all done.
                        if (Interlocked.Increment(ref iSubsProcessed) >= iCount_subsToPrint)
                        {
                            UIstatusCallback?.Invoke("", true, null, false);
                        }
                    }
                    else
                    {
                        Run_PrintSubscription_Delegate runSub = new Run_PrintSubscription_Delegate(Run_PrintSubscription);
                        // Each subscription gets its own delegate instance and prints to the
                        // printer name stored on that subscription.
                        runSub.BeginInvoke(app, sub, sub.printer_name, UIstatusCallback,
                                (asyncResult) =>
                                {
                                    try
                                    {
                                        // The counter only moves after EndInvoke has returned the
                                        // print status.
                                        printedJobstatus = runSub.EndInvoke(asyncResult);
                                        if (Interlocked.Increment(ref iSubsProcessed) >= iCount_subsToPrint)
                                        {
                                            UIstatusCallback("", true, null, false);
                                        }
                                    }
                                    catch (AppTrac_Exception ex)
                                    {
                                        Utilities.LogException("Print Call back Exception", ex);
                                    }
                                    catch (Exception ex)
                                    {
                                        Utilities.LogException("Print Call back Exception", ex);
                                    }
                                    return;
                                },
                            null);
                    }
                }
            }
            catch (AppTrac_Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
        }
        /// <summary>
        /// Uses the same completion counting as PrintAll, but with no expiry check, so every
        /// subscription in the list is queued.
        /// </summary>
        public void PreFetchAll(UpdateUI_Delegate UIstatusCallback = null)
        {
            string jobID = null;

            try
            {
                int iSubsProcessed = 0;
                int iCount_subsToPrefetch = _subs.Count;
                for (int i = 0; i < iCount_subsToPrefetch; ++i)
                {
                    Subscription sub = _subs[i];
                    PrintApp app = _catalog.getApp(sub);
                    Run_PrefetchSubscription_Delegate runSub = new Run_PrefetchSubscription_Delegate(Run_PrefetchSubscription);
                    runSub.BeginInvoke(app, sub, UIstatusCallback,
                            (asyncResult) =>
                            {
                                try
                                {
                                    jobID = runSub.EndInvoke(asyncResult);
                                    if (Interlocked.Increment(ref iSubsProcessed) >= iCount_subsToPrefetch)
                                    {
                                        UIstatusCallback("", true, null, false);
                                    }
                                }
                                catch (AppTrac_Exception ex)
                                {
                                    Utilities.LogException("Print Call back Exception", ex);
                                }
                                catch (Exception ex)
                                {
                                    Utilities.LogException("Print Call back Exception", ex);
                                }
                                return;
                            },
                        null);
                }
            }

            catch (AppTrac_Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
        }

        /// <summary>
        /// Prints one subscription and passes "" as the printer name instead of sub.printer_name.
        /// It sends no final ("", true) call.
        /// </summary>
        public void printSubscriptionWithDialog(Subscription sub, UpdateUI_Delegate UIstatusCallback = null)
        {
            PrintJob_Status printedJobstatus = null;
            try
            {
                PrintApp app = _catalog.getApp(sub);
                if (app.ExpiryDate.ToUniversalTime() < DateTime.Now.ToUniversalTime())
                {
                    // An expired app is reported and nothing is queued.
                    UIstatusCallback(Resource.err_expired, false, null, true);
                }
                else
                {
                    Run_PrintSubscription_Delegate runSub = new Run_PrintSubscription_Delegate(Run_PrintSubscription);
                    runSub.BeginInvoke(app, sub, "", UIstatusCallback,
                            (asyncResult) =>
                            {
                                try
                                {
                                    printedJobstatus = runSub.EndInvoke(asyncResult);
                                }
                                catch (AppTrac_Exception ex)
                                {
                                    Utilities.LogException("Print Call back Exception", ex);
                                }
                                catch (Exception ex)
                                {
                                    Utilities.LogException("Print Call back Exception", ex);
                                }
                                return;
                            },
                        null);
                }
            }
            catch (AppTrac_Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
        }
        public delegate PrintJob_Status Run_PrintSubscription_Delegate(PrintApp app, Subscription sub, string sPrinterName, UpdateUI_Delegate UI_statusCallback);
        /// <summary>
        /// Runs on a pool thread and catches every exception, so EndInvoke normally gets a status
        /// back. Failures are reported through the callback when one is given.
        /// </summary>
        private PrintJob_Status Run_PrintSubscription(PrintApp app, Subscription sub, string sPrinterName, UpdateUI_Delegate UIstatusCallback)
        {
            // This status is returned unchanged if printScheduled throws.
            PrintJob_Status printStatus = new PrintJob_Status(PrintCategory.SUBSCRIPTION);

            try
            {
                // A pool thread keeps the name an earlier job gave it, and a name is set only once.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "Thread_Print_" + sub.printApp_ID;
                printStatus = app.printScheduled(sub, sPrinterName, UIstatusCallback);
            }
            catch (AppTrac_Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
                // An AppTrac_Exception shows its own message, while other exceptions show the app
                // title plus the ERR_AppPrintFailed resource text.
                UIstatusCallback?.Invoke(ex.Message, false, null, false);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
                UIstatusCallback?.Invoke(app.title + " " + Utilities.GetResourceString("ERR_AppPrintFailed"), false, null, false);
            }

            return printStatus;
        }

        public delegate string Run_PrefetchSubscription_Delegate(PrintApp app, Subscription sub, UpdateUI_Delegate UIstatusCallback);
        /// <summary>
        /// PreFetchSubscriptionContent fills jobId and tempfileLocation by ref, but only jobId is
        /// returned. If the call throws, the exception is logged and jobId stays "".
        /// </summary>
        private string Run_PrefetchSubscription(PrintApp app, Subscription sub, UpdateUI_Delegate UIstatusCallback)
        {
            string jobId = "";
            string tempfileLocation = "";
            try
            {
                // Follows the same one-time naming rule as the print workers, using the
                // Thread_Prefetch_ prefix.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "Thread_Prefetch_" + sub.printApp_ID;
                app.PreFetchSubscriptionContent(sub, ref jobId, ref tempfileLocation, UIstatusCallback);
            }
            catch (AppTrac_Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }

            return jobId;
        }

        /// <summary>
        /// Looks the app up by publication ID and returns its title. Lookup exceptions are
        /// rethrown.
        /// </summary>
        public string getPublicationTitle(string publication_ID)
        {
            string title = string.Empty;

            try
            {
                PrintApp app = _catalog.getApp(publication_ID);
                title = app.title;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return title;
        }

        /// <summary>
        /// Returns the _subs reference itself, so changes made through it show up in this object.
        /// </summary>
        public Subscriptions getMissedDeliveries()
        {
            return _subs;
        }

        /// <summary>
        /// Builds a new list of subscriptions whose app ID matches after upper-casing and trimming
        /// both sides, so " abc" matches "ABC". The list is empty when nothing matches.
        /// </summary>
        public Subscriptions getMissedDelivery(string sAppID)
        {
            Subscriptions missedDlvry = new Subscriptions();
            try
            {
                Subscriptions missedDlvrys = getMissedDeliveries();
                foreach (Subscription sub in missedDlvrys)
                {
                    if (sub.printApp_ID.ToUpper().Trim() == sAppID.ToUpper().Trim())
                    {
                        missedDlvry.Add(sub);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return missedDlvry;
        }

        /// <summary>
        /// Builds one row per subscription. A row whose app can't be found keeps a null
        /// printApp_ID, because the constructor returns early; that row is logged and left out.
        /// </summary>
        public SubscriptionDetailsList getDetails()
        {
            SubscriptionDetailsList list = new SubscriptionDetailsList();

            if (_catalog == null)
                _catalog = new Catalog();

            foreach (Subscription sub in _subs)
            {
                SubscriptionDetails detail = new SubscriptionDetails(_catalog, sub);

                if (detail.printApp_ID != null)
                {
                    list.Add(detail);
                }
                else
                {
                    Utilities.LogException("FailedToGetSubscriptionDetails_" + sub.printApp_ID);
                }
            }

            return list;
        }

        public void skipAll()
        {
            try
            {
                // SkipSubscriptions is only called when the list has at least one entry.
                if (_subs.Count > 0)
                {
                    _subs.SkipSubscriptions();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A null subscription is ignored.
        /// </summary>
        public void skipSubscription(Subscription sub)
        {
            try
            {
                if (sub != null)
                {
                    sub.SkipPrintsDue();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads _subs, so one of the Init methods must have run first.
        /// </summary>
        public int Count()
        {
            return _subs.Count();
        }

        public PrintApp GetApp(Subscription sub)
        {
            return _catalog.getApp(sub);
        }

    }

    /// <summary>
    /// Display row for one subscription, holding the app ID, title and default icon copied from the
    /// catalog app.
    /// </summary>
    public class SubscriptionDetails
    {
        private string _printApp_id;
        private string _icon;
        private string _title;
        private string _subscription_id;
        private Subscription _sub;

        public SubscriptionDetails(Catalog cat, Subscription sub)
        {
            PrintApp app = cat.getApp(sub.printApp_ID);

            // If the app isn't found, the error is logged and every field stays null. getDetails
            // relies on that to drop the row.
            if (app == null)
            {
                Utilities.LogException("SubscriptionDetails():_CannotRetrievedPublicationForSubscription");
                return;
            }

            _printApp_id = app.printApp_ID;
            _title = app.title;
            _icon = app.default_icon;
            _sub = sub;
            _subscription_id = sub.subscription_ID;
        }
        public string printApp_ID
        {
            get
            {
                return _printApp_id;
            }
            set
            {
                _printApp_id = value;
            }
        }
        public string icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        public string subscription_ID
        {
            get
            {
                return _subscription_id;
            }
            set
            {
                _subscription_id = value;
            }
        }
        public Subscription subscription
        {
            get
            {
                return _sub;
            }
            set
            {
                _sub = value;
            }
        }
    }

    /// <summary>
    /// An observable collection, so bound WPF lists update when rows are added or removed.
    /// </summary>
    public class SubscriptionDetailsList : System.Collections.ObjectModel.ObservableCollection<SubscriptionDetails>
    {
        public SubscriptionDetailsList()
        {
        }

        /// <summary>
        /// Removes only the first row with a matching subscription ID. The break ends the foreach
        /// right after Remove, before the enumerator would step over the changed collection.
        /// </summary>
        public void removeSubscriptionItem(string subscription_id)
        {
            foreach (SubscriptionDetails sd in this)
            {
                if (sd.subscription_ID == subscription_id)
                {
                    this.Remove(sd);
                    break;
                }
            }
        }
        public void removeAllSubscriptionItems()
        {
            // Loops over a ToList snapshot so that Remove can change the collection during the
            // loop.
            foreach (SubscriptionDetails sd in this.ToList())
            {
                this.Remove(sd);
            }
        }


    }
}
