/*
 * Decides at startup whether the update window opens. Application_Startup asks the Catalog whether
 * the software should be updated and reads the print app's expiry date. If no update is due or the
 * app has expired, the application shuts down; otherwise runUpdater points StartupUri at
 * Updater.xaml. runUpdater also closes this instance when the application GUID is empty or another
 * process already owns the named mutex built from it. Every shutdown path goes through
 * ShutDownUpdater, which queues Shutdown on the dispatcher rather than calling it directly.
 */
using System;
using System.Linq;
using System.Windows;
using braleLix;
using bpwResources;
using System.Threading;
using System.Net.NetworkInformation;
using System.Windows.Controls;
namespace tellaLin
{
    public partial class App : Application
    {
        private string _sStartUpType = "";
        private string _sAppID = "";
        /// <summary>
        /// Held in a field so the named mutex stays open, and owned, for as long as this instance
        /// runs; while it is owned, a second instance's WaitOne(0) returns false.
        /// </summary>
        private System.Threading.Mutex _singleInstanceMutex;

        protected void runUpdater()
        {
            DEBUG_MESSAGE("bShow == true :newer update found => Load Updater.xaml");
            // Set inside the Startup handler, so WPF loads this window once startup completes; the
            // early-return paths in Application_Startup never set it, so no window opens there.
            this.StartupUri = new Uri("/tellaLin;component/Updater.xaml", UriKind.Relative);

            //get app GUID from AppTrac
            string GUID = braleLix.Utilities.GetApplicationGUID();
            if (GUID == "")
            {
                //this happens during firsttime else wise we have exception
                MessageBox.Show("Error starting Northwind Print Updater");
                ShutDownUpdater();
                return;
            }
            //If updater NOT running continue
            System.Threading.Thread.CurrentThread.Name = "Thread_AppTrackScheduler";
            // The Global\ prefix puts the name in the machine-wide namespace, so one instance can
            // run across all user sessions. WaitOne(0, false) tests without waiting: true means
            // this instance now owns the mutex.
            _singleInstanceMutex = new System.Threading.Mutex(false, @"Global\" + GUID);
            if (!_singleInstanceMutex.WaitOne(0, false))
            {
                DEBUG_MESSAGE("******  Found updater running already  *********");
                ShutDownUpdater();
                return;
            }

            DEBUG_MESSAGE("OnStartup() : End of function");
        }
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Utilities.LogBanner("GARTEZA_Updater");

            Catalog cat = new Catalog();
            bool checkUpdate = cat.Updater_ShouldIUpdateSoftware();
            Settings settings = new Settings("");
            PrintApp app = cat.getApp(settings.Rover_PrintAppID);

            // Both sides are converted to UTC so the local offset cancels out; an expiry one
            // second before now shuts the app down just as declining the update does.
            if (!checkUpdate || app.ExpiryDate.ToUniversalTime() < System.DateTime.Now.ToUniversalTime())
            {

                ShutDownUpdater();
                return;
            }
            runUpdater();         

        }
        public void DEBUG_MESSAGE(string mess)
        {
            string sMess = "APPTRAC SCHEDULER : ";
            // With _sStartUpType "X", logging "go" writes "APPTRAC SCHEDULER : [sStartUpType=X]
            // go"; an empty startup type adds no bracket.
            if (_sStartUpType != "")
                sMess += "[sStartUpType=" + _sStartUpType + "] ";
            sMess += mess;

            LogMessage objLogger = new LogMessage();
            objLogger.WriteDebugEntry(sMess, _sAppID);
        }

        private void ShutDownUpdater(bool recheckForUpdates = false)
        {
            try
            {
                DEBUG_MESSAGE("Call Updater.Shutdown()");
                bool updaterShutdown =  true;
                if (updaterShutdown)
                {
                    // Queued rather than called, so Shutdown runs after the current Startup
                    // handler has returned instead of inside it.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { Shutdown(); }));
                }
                
            }
            catch (Exception ex)
            {
                Utilities.LogException("ShutDownUpdater Exception", ex);
                throw (ex);
            }

        }
        
    }
}
