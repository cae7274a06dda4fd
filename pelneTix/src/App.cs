using System;
using System.Linq;
using System.Windows;
using System.Threading;
using braleLix;
using bpwResources;
using System.Diagnostics;
using System.Windows.Threading;

namespace pelneTix
{
    public partial class App : Application
    {
        private string _sStartUpType = "";  // Either NULL or "LOGIN"
        private string _sAppID = "";        // optional appID parameter
        private braleLix.Settings _settings = new braleLix.Settings("");
        private Mutex _mutex;   // single instance guard

        private TimeSpan _prefetchTimespan;

        // used to track the end condition of scheduler
        private bool _bAllPrintsProcessed = false;
        private bool _bAllPrefetchsProcessed = false;
        
        //===========================================================================
        protected override void OnStartup(StartupEventArgs e)
        {
            string appGUID = Utilities.GetApplicationGUID();
            if (appGUID == "")
                MessageBox.Show("Error starting Contoso Print Scheduler");
            else
            {
                Thread.CurrentThread.Name = "Thread_AppTrackScheduler";
                Utilities.LogBanner("SCHEDULER");
                // Held for as long as the scheduler runs: its prints go on after OnStartup returns.
                _mutex = new Mutex(false, "Global\\" + appGUID);
                if (!_mutex.WaitOne(0, false))
                {
                    DEBUG_MESSAGE("******  Found scheduler running already  *********");
                    ShutDownScheduler();
                }
                else
                {

                    // extract runtime parameters passed into the app
                    extractStartUpParams(e);

                    // check for connection to network upon app startup [upon login]
                    braleLix.HTTP_API httpApi = new braleLix.HTTP_API();
                    if (!httpApi.CheckConnection())
                    {
                        DEBUG_MESSAGE("ERROR : Internet connection Not Found : Waiting 1 minute and retrying");
                        Thread.Sleep(new TimeSpan(0, 1, 0));  // blocking call for 1 minutes waiting for network connection to be established
                    }
                    //Also get the fresh catalog
                    getFreshCatalog(_settings.Rover_GroupID);
                    _prefetchTimespan = braleLix.Utilities.GetSubscription_PrefetchTime();
                    processSubscriptions();
                }
            }
            DEBUG_MESSAGE("OnStartup() : End of function");
        }

        //===========================================================================
        /// <summary>
        /// Extracts userdefineds & runtime args to app
        /// </summary>
        /// <param name="e"></param>
        public void extractStartUpParams(StartupEventArgs e)
        {
            string sArglist = "";
            //userdefined
            int iNumArgs = e.Args.Count();
            if (iNumArgs > 0)
            {
                _sStartUpType = e.Args[0];
                sArglist += "_sStartUpType =" + _sStartUpType;
            }
            if (iNumArgs > 1)
            {
                _sAppID = e.Args[1];
                sArglist += "_sAppID =" + _sAppID;
            }
            DEBUG_MESSAGE("Started : Number of args =" + iNumArgs + "; arglist=" + "[" + sArglist + "]");
        }

        //===========================================================================
        /// <summary>
        /// Processes the subscriptions available
        /// </summary>
        /// <returns></returns>
        private bool processSubscriptions()
        {
            bool bRet = true;
            if (_sStartUpType != "")
            {
                if (_sStartUpType == "LOGIN")
                {
                    //Check for missed deliveries & print them
                    DoLogOnCheck();
                }
                else  // else just process scheduled deliveries
                    ScheduledDelivery();
            }
            else
                DEBUG_MESSAGE("Started (NO StartUpType PARAMETER DETECTED!!!");

            return bRet;
        }

        //===========================================================================
        /// <summary>
        /// Gets invoked if login detected
        /// All it does is shows the scheduler dialog if the print icon clicked = ON
        /// </summary>
        private void DoLogOnCheck()
        {
            try
            {
                DEBUG_MESSAGE("DoLogOnCheck() start");
                braleLix.Settings settings = new braleLix.Settings("");
                bool bShow = settings.SchedulerStartup_ShowPrintDialog;
                //Make sure our app has not yet expired
                Catalog catalog = new Catalog();
                braleLix.PrintApp activeApp = catalog.getApp(settings.Rover_PrintAppID);
                if (activeApp.ExpiryDate.ToUniversalTime() < DateTime.Now.ToUniversalTime())
                {
                    ShutDownScheduler();
                    return;
                }

                if (bShow)  // bShow = true, display the small advanced schedule dialog
                {
                    ScheduledSubcriptions missedSubs = new ScheduledSubcriptions();
                    missedSubs.InitMissedSubscriptions();
                    DEBUG_MESSAGE("CONTOSO APPTRAC SCHEDULER : DoLogOnCheck :  CheckMissedDeliveries() => {found " + missedSubs.Count() + "  missed subscriptions }");
                    if (missedSubs.Count() > 0)
                    {
                        DEBUG_MESSAGE("bShow == true :missed subs found => Load Scheduler.xaml");
                        //Process missed subs
                        StartupUri = new Uri("/pelneTix;component/Scheduler.xaml", UriKind.Relative);
                    }
                    else
                    {
                        DEBUG_MESSAGE("bShow == true :missed subs not found =>Call ScheduledDelivery() for prefetching");
                        ScheduledDelivery();
                    }
                }
                else  // bShow = false,
                {
                    DEBUG_MESSAGE("bShow == false :Call ScheduledDelivery()");
                    bool bPrint = (settings.SchedulerStartupDefaultAction == braleLix.eScheduledDeliveries_DefaultProcessing.Print);
                    ScheduledDelivery(bPrint);
                }
            }
            catch (Exception e)
            {
                Utilities.LogException("CheckMissedDeliveries", e, "");
                ShutDownScheduler();

            }
        }

        //===========================================
        //Scehduled Delivery
        //===========================================
        /// <summary>
        /// This method is meant to be invoked only after subscription paramaters have been setup correctly for all subscriptions.
        /// </summary>
        private void ScheduledDelivery(bool bPrintMissedSubs = true)
        {
            try
            {
                DateTime expiryDt = DateTime.MaxValue;
                if (HasAppExpired(out expiryDt) == true)
                {
                    DEBUG_MESSAGE("Application has expired (expiry is" + expiryDt);
                    ShutDownScheduler();
                }


                ScheduledSubcriptions missed_subs = new ScheduledSubcriptions();
                ScheduledSubcriptions prefetch_subs = new ScheduledSubcriptions();

                _bAllPrintsProcessed = false;
                _bAllPrefetchsProcessed = false;

                int iNumMissedSubs = missed_subs.InitMissedSubscriptions();

                DEBUG_MESSAGE("ScheduledDelivery() {Found " + missed_subs.Count() + "  missed subscriptions [bPrintMissedSubs=" + bPrintMissedSubs.ToString() + "}");
                if (iNumMissedSubs > 0)
                {
                    if (bPrintMissedSubs)
                        missed_subs.PrintAll(new UpdateUI_Delegate(PrintStatus_Callback));
                    else  // this setting => skip the prints for missed subscriptions
                    {
                        missed_subs.skipAll();
                        _bAllPrintsProcessed = true;
                    }
                }
                else
                {
                    //In case no missed subs found mark as true.
                    _bAllPrintsProcessed = true;
                }

                int iNumPrefetchSubs = prefetch_subs.InitSubsForPrefetch(missed_subs);
                DEBUG_MESSAGE("ScheduledDelivery() {Found " + prefetch_subs.Count() + "  prefetchable subscriptions }");

                if (iNumPrefetchSubs > 0)
                    prefetch_subs.PreFetchAll(new UpdateUI_Delegate(PreFetchStatus_Callback));
                else
                {
                    //In case no prefetch subs are found mark as true.
                    _bAllPrefetchsProcessed = true;

                }
                //Check if all processes are done by any chance and if
                //yes then trigger an app shutdown
                if (_bAllPrintsProcessed && _bAllPrefetchsProcessed)
                {
                    DEBUG_MESSAGE("No missed/prefetchable subscriptions");
                    ShutDownScheduler();
                }

            }
            catch (Exception ex)
            {
                Utilities.LogException("ScheduledDelivery", ex, "");
                ShutDownScheduler();
            }
        }

        //===========================================================================
        /// <summary>
        /// Determines if App is valid
        /// </summary>
        /// <param name="expiryDate"></param>
        /// <returns></returns>
        private bool HasAppExpired(out DateTime expiryDate)
        {
            bool bHasExpired = false;
            expiryDate = DateTime.MaxValue;
            try
            {
                //Test : just do a getApp() call to get app expiry
                Catalog catalog = new Catalog();
                braleLix.PrintApp activeApp = catalog.getApp(_settings.Rover_PrintAppID);
                if (activeApp != null)
                {
                    if (activeApp.ExpiryDate.ToUniversalTime() < DateTime.Now.ToUniversalTime())
                    {
                        bHasExpired = true;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.LogException("App.xaml.cs: HasAppExpired()", e, "");
            }
            return bHasExpired;
        }

        //===========================================================================
        /// <summary>
        /// Calling this method updates the local xml catalog to the latest version
        /// available from the server.  This method is meant to be called upon OS login
        /// to ensure that newest catalog is immediately available to the app.
        /// [Once the app is started the regular getCatalog() method can be called]
        /// [Note: This method will NOT invoke an event to update the app UI]
        /// </summary>
        /// <param name="group"></param>
        private ROVER_RESULT getFreshCatalog(string group)
        {
            ROVER_RESULT result = ROVER_RESULT.UNKNOWN_ERROR;
            try
            {
                Catalog catalog = new Catalog();
                //this might lead to 2 catalogs being downloaded(one for login and one for actual downloads)
                result = catalog.DownloadCatalog(group, null);
            }
            catch (Exception e)
            {
                Utilities.LogException("App.xaml.cs: getFreshCatalog()", e, "");
            }
            return result;
        }

        //===========================================================================
        /// <summary>
        /// Temporary Callback for Printing
        /// </summary>
        /// <param name="message"></param>
        /// <param name="AllProcessed"></param>
        /// <returns></returns>
        public void PrintStatus_Callback(string message, bool AllProcessed, braleLix.ROVER_RESULT networkconnectionStatus, bool HasExpired = false)
        {
            DEBUG_MESSAGE("PrintStatus_Callback: " + message);
            if (AllProcessed)
            {
                _bAllPrintsProcessed = true;
            }

            if (_bAllPrintsProcessed && _bAllPrefetchsProcessed)
            {
                ShutDownScheduler(true);
            }

        }


        //===========================================================================        
        /// <summary>
        /// Callback for prefetching
        /// </summary>
        /// <param name="message"></param>
        public void PreFetchStatus_Callback(string message, bool AllProcessed, braleLix.ROVER_RESULT networkconnectionStatus, bool Hasexpired = false)
        {
            DEBUG_MESSAGE("PreFetchStatus_Callback: " + message);
            if (AllProcessed)
            {
                _bAllPrefetchsProcessed = true;
            }

            if (_bAllPrintsProcessed && _bAllPrefetchsProcessed)
            {
                ShutDownScheduler(true);
            }
        }

        //===========================================================================          
        private void ShutDownScheduler(bool recheckForScheduledDeliveries = false)
        {
            try
            {
                DEBUG_MESSAGE("Call Scheduler.Shutdown()");
                bool bDoShutDown = true;
                if (bDoShutDown)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                    new Action(() =>
                    {
                        Shutdown();
                    }));

                }
            }
            catch (Exception ex)
            {
                braleLix.Utilities.LogException("ShutDownScheduler Exception", ex, "");
                throw ex;
            }

        }
        //===========================================================================

        public void DEBUG_MESSAGE(string mess)
        {
            string sLog = "APPTRAC SCHEDULER : ";
            if (_sStartUpType != "")
            {
                sLog += "[sStartUpType=" + _sStartUpType + "] ";
            }
            sLog += mess;
            LogMessage logfile = new  braleLix.LogMessage();
           logfile.WriteDebugEntry(sLog, _sAppID);
        }

        //===========================================================================
        /// <summary>
        /// Temporary test method
        /// </summary>
        public void TEST()
        {
            Catalog catalog = new braleLix.Catalog();
            catalog.DownloadCatalog(_settings.Rover_GroupID, null);
        }


    }
}
