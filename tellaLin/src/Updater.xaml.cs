/*
 * Runs the update prompt window. It shows the print app and a status line taken from a Catalog,
 * then offers three answers. Later saves a postponed flag and schedules the next check after the
 * postponed frequency. No records the refusal and schedules the next check after the normal
 * frequency. Yes disables the buttons and runs DownloadUpdate on a worker thread; a non-empty path
 * then goes to runupdater, which records the update, schedules the next check, starts the
 * downloaded file and closes the window. Download progress arrives through UIstatusCallback, which
 * moves the text onto the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using braleLix;
using bpwResources;
using System.Net.NetworkInformation;
using System.Diagnostics;

namespace tellaLin
{
    /// <summary>
    /// Matches DownloadUpdate so that it can be run asynchronously through the delegate's
    /// BeginInvoke and EndInvoke; the string returned is the downloaded updater's path.
    /// </summary>
    public delegate string Run_Updater_Delegate(UpdateUI_Delegate UIstatusCallback);

    public partial class Updater : Window
    {
        /// <summary>
        /// The window's shared Catalog: the heading binding, the status text, both frequencies, the
        /// settings updates and the download all use it. The app shown in gridSplash comes from a
        /// second Catalog made in the constructor.
        /// </summary>
        Catalog cat = new Catalog();
        public Updater()
        {
            
            InitializeComponent();
            Settings settings = new Settings("");
            PrintApp displayApp = new Catalog().getApp(settings.Rover_PrintAppID);

            gridSplash.DataContext = displayApp;
            HeadingGrid.DataContext = cat;
            initUpdaterTextStatus();
        }

        private void initUpdaterTextStatus()
        {
            // An empty message from the Catalog falls back to the stock "updates ready" resource
            // text.
            if (cat.update_Message == "")
            {
                updates_are_ready.Text = Resource.updates_ready;
            }
            else
            {
                updates_are_ready.Text = cat.update_Message;
            }
        }

        /// When later is clicked in updater : marks the update as postponed and
        /// schedules the next check after the postponed frequency
        private void btnLater_Click(object sender, RoutedEventArgs e)
        {
            Settings objSetting = new Settings("");
            objSetting.Update_Postponed = true;
            objSetting.SaveSettings();

            //create the trial scheduler to fire after the postponed frequency
            string next_update_freq = cat.update_postponed_frequency;
            WindowsScheduler ws = new WindowsScheduler();                        
            ws.CreateWindowsScheduleForUpdater(next_update_freq);
            Close();
        }
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            // false records that the update was refused; runupdater passes true once a download
            // succeeds.
            cat.Updater_UpdateSettings(false);//do not update

            //create the trial scheduler to fire after to check again for next update
            string next_update_freq = cat.update_Frequency;
            WindowsScheduler ws = new WindowsScheduler();
            ws.CreateWindowsScheduleForUpdater(next_update_freq);
            Close();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            string updaterPath = "";
            this.Cursor = Cursors.Wait;
            // Disabled for the whole download so that a second click cannot start another download
            // or another schedule.
            btnYes.IsEnabled = btnNo.IsEnabled = btnLater.IsEnabled = false;
            try
            {
                Run_Updater_Delegate objdelegate = DownloadUpdate;
                // BeginInvoke runs DownloadUpdate on a thread-pool thread; the anonymous method is
                // the completion callback and runs on that worker thread. Any control work from it
                // must therefore go through the Dispatcher, as the re-enable step below does.
                objdelegate.BeginInvoke(UIstatusCallback, delegate(IAsyncResult asyncResult)
                {
                    try
                    {
                        // EndInvoke yields DownloadUpdate's return value. DownloadUpdate returns
                        // an empty string when the download throws, so nothing is started then.
                        // Exceptions raised by runupdater land in the catches below.
                        updaterPath = objdelegate.EndInvoke(asyncResult);
                        if (updaterPath != "")
                                runupdater(updaterPath);
                       
                    }
                    catch (AppTrac_Exception appex)
                    {
                        Utilities.LogException("Print Call back Exception", appex) ;
                        // Safe to call from the worker thread because UIstatusCallback posts its
                        // text changes to the dispatcher itself.
                        UIstatusCallback(appex.Message);
                    }
                    catch (Exception ex)
                    {
                        Utilities.LogException("Print Call back Exception", ex);
                        UIstatusCallback(ex.Message);
                    }
                    // The buttons come back once the download has ended, not while it runs.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                    {
                        btnYes.IsEnabled = btnNo.IsEnabled = btnLater.IsEnabled = true;
                        this.Cursor = Cursors.Arrow;
                    }));
                }, null);                
            }
            catch (AppTrac_Exception appex)
            {
                // These outer catches only cover starting the asynchronous call. If it fails, the
                // completion callback never runs, so the buttons and cursor are restored here.
                Utilities.LogException("Run_PrintSubscription", appex);
                btnYes.IsEnabled = btnNo.IsEnabled = btnLater.IsEnabled = true;
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
                btnYes.IsEnabled = btnNo.IsEnabled = btnLater.IsEnabled = true;
                this.Cursor = Cursors.Arrow;
            }
        }



        //Parameter : 
        //UIstatusCallback receives the download status messages
        //Returns : path of the downloaded updater, empty on failure
        private string DownloadUpdate(UpdateUI_Delegate UIstatusCallback = null)
        {

            // Stays empty when Updater_DownloadUpdater throws; the exception is only logged, and
            // the empty result tells the caller that nothing was downloaded.
            string updaterPath = "";
            try
            {
                updaterPath = cat.Updater_DownloadUpdater(UIstatusCallback);
            }
            catch (Exception e)
            {
                Utilities.LogException("RunUpdate", e);
            }
            return updaterPath;
        }

        private void runupdater(string updaterPath)
        {
            //Update Saves
            cat.Updater_UpdateSettings(true);

            //create the trial scheduler to fire
            string next_update_freq = cat.update_Frequency;
            WindowsScheduler ws = new WindowsScheduler();
            ws.CreateWindowsScheduleForUpdater(next_update_freq);

            ProcessStartInfo start = new ProcessStartInfo();

            // Enter the executable to run, including the complete path
            start.FileName = updaterPath;

            var process = new Process();
            process.StartInfo = start;
            //Start updater
            process.Start();
            // Dispose frees only this Process object's handle; the started updater keeps running.
            process.Dispose();

            // runupdater runs on the worker thread, so closing the window has to be posted to the
            // UI dispatcher.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                Close();
            }));
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }




        #region Updating UI Section

        //this function is a call back for the update download
        //[sMsg] for UI updation
        public void UIstatusCallback(string sMsg, bool AllProcessed = false, ROVER_RESULT networkconnectionStatus = null, bool HasExpired = false)
        {
            // A finished run closes the window and ignores sMsg.
            if (AllProcessed == true)//all processed : close the updater
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                {
                    Close();
                }));
                return;
            }

            // A missing status counts as connected, so only an explicit non-OK result swaps the
            // text.
            if (networkconnectionStatus == null)
                networkconnectionStatus = ROVER_RESULT.OK;

            // Both posts below use Send priority and run in the order queued. When the status is
            // not OK, the network message therefore overwrites sMsg: "Downloading 40%" with no
            // connection ends up showing err_no_network.
            updates_are_ready.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, (System.Action)(() =>
            {
                updates_are_ready.Text = sMsg;
                updates_are_ready.InvalidateVisual();
                this.InvalidateVisual();
            }));

            if (networkconnectionStatus != ROVER_RESULT.OK)
            { 
                //not connected to internet then show user friendly string rather HRESULT values
                updates_are_ready.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, (System.Action)(() =>
                {
                    updates_are_ready.Text = Resource.err_no_network;
                }));
            }

        }

        #endregion // Updating UI Section



        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called during a left-button press, so the window can be dragged from any
            // point that raises this event.
            DragMove();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The URL is started as if it were a program, which needs shell execution (the .NET
            // Framework default for Process); a failure is only logged.
            string launchURL = Resource.support_URL_Updater;

            
            try
            {
                Process prcs = new Process();
                prcs.StartInfo.FileName = launchURL;
                prcs.EnableRaisingEvents = false;
                prcs.Start();
            }
            catch (Exception e1)
            {
                Utilities.LogException("Mainwindow.xaml.cs : refresh()", e1);
            }
        }
    }
}
