using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using braleLix;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Diagnostics;
using bpwResources;
using hpScheduleAPI;
using garteZa.dialogs;



namespace pelneTix
{
	/// <summary>
	/// Interaction logic for Scheduler.xaml
	/// </summary>
	public partial class Scheduler : Window
	{
		private Catalog _catalog;
		private braleLix.Settings _settings;
		private ScheduledSubcriptions _missedsubs = new ScheduledSubcriptions();
		private ScheduledSubcriptions _prefetch_subs = new ScheduledSubcriptions();
		public Scheduler()
		{
			InitializeComponent();
			init();
			txtStatus.DataContextChanged += new DependencyPropertyChangedEventHandler(txtStatus_DataContextChanged);

		}



		private void init()
		{
			Utilities.CheckForNewSplashImages();   // check if new splash images are present

			_bAllPrintsProcessed = false;
			_bAllPrefetchsProcessed = false;

			_settings = new braleLix.Settings("");
			string sPrintAppID = _settings.Rover_PrintAppID;
			Catalog catalog = new Catalog();
			PrintApp papp = catalog.getApp(sPrintAppID);
			garteZa_SchedulerWindow.DataContext = papp;

			//Run prefetches upon load
			doPrefetches();

			//Attach to Powerevent to check when computer is suspended from sleep
			SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
			initCountdownTimer();
		}

		//Frequency timer
		DispatcherTimer _frequencyTimer;

		//Countdown timer
		DispatcherTimer _countdownTimer;

		private void startTimer(object sender, EventArgs e)
		{
			try
			{
				ScheduledDelivery();
				if (_frequencyTimer != null)
				{
					// The first time Timer_Tick is called is after 60 minutes, because the countdown timer handled the other 60 minutes
					// Hence initialize the timer to 60 minutes after the countdown timer has stopped
					_frequencyTimer.Stop();
					_frequencyTimer = null;
				}

				_frequencyTimer = new DispatcherTimer();
				_frequencyTimer.Tick += new EventHandler(startTimer);
				_frequencyTimer.Interval = getHourTimeSpan();
				_frequencyTimer.Start();



				_countdownTimer.Stop();
			}
			catch (Exception x)
			{

				Utilities.LogException("Scheduler.xaml.cs:startTimer()", x, "");
			}
		}
		private void initCountdownTimer()
		{
			try
			{
				TimeSpan tsTillHour = getTimeToHour();

				if (_countdownTimer != null)
				{
					// Call StopTimer() after Computer is resumed from Sleep: This leaks memory and leaves behind an undisposed Timer() object
					_countdownTimer.Stop();
					_countdownTimer = null;
					GC.Collect();
				}
				_countdownTimer = new DispatcherTimer();
				_countdownTimer.Tick += new EventHandler(startTimer);
				_countdownTimer.Interval = tsTillHour;
				_countdownTimer.Start();
			}
			catch (Exception x)
			{
				MessageBox.Show(x.TargetSite + " " + x.InnerException.Message);
			}
		}
		private TimeSpan getHourTimeSpan()
		{
			// Returns 1 Hour to help consolidate prints from multiple subscriptions to the SAME hour
			TimeSpan tsMainTimeSpan;
			int miliseconds;
			miliseconds = 60 * 1000 * 60;
			tsMainTimeSpan = TimeSpan.FromMilliseconds(miliseconds);

			return tsMainTimeSpan;
		}

		private TimeSpan getTimeToHour()
		{
			//Calculate minutes left to hour
			TimeSpan tsTillHour, tsCurr;
			int miliseconds;
			DateTime dtNow = DateTime.Now;
			tsCurr = new TimeSpan(dtNow.Hour, DateTime.Now.Minute, DateTime.Now.Second);
			/*Get total minutes to next hour*/
			miliseconds = (60 - tsCurr.Minutes) * 1000 * 60;
			tsTillHour = TimeSpan.FromMilliseconds(miliseconds);
			return tsTillHour;
		}

		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			try
			{
				if (e.Mode == PowerModes.Resume)
				{   /**
						* Need to determine the time left until next node
						* First call to powermode change always has no previous event info
						* Number of minutes to next hour
						*/
					initCountdownTimer();   // restart the countdown timer with new scheduler initial interval
				}
				if (e.Mode == PowerModes.Suspend)
				{
					/* 
			* Stop all timers when the machine goes to standby mode
			* This prevents  memory leak.
			*/

					stopTimers();
				}

			}
			catch (Exception x)
			{
				Utilities.LogException("Scheduler.xaml.cs:SystemEvents_PowerModeChanged()", x, "");
				x = null;
			}

		}
		private void stopTimers()
		{
			if (_countdownTimer != null)
			{
				_countdownTimer.Stop();
				_countdownTimer = null;
				GC.Collect();
			}
			if (_frequencyTimer != null)
			{
				_frequencyTimer.Stop();
				_frequencyTimer = null;
				GC.Collect();
			}
		}

		private bool _bAllPrintsProcessed = false;
		private bool _bAllPrefetchsProcessed = false;
		private void doPrefetches()
		{
			_bAllPrefetchsProcessed = false;
			ScheduledSubcriptions prefetch_subs = new ScheduledSubcriptions();
			int iNumPrefetchSubs = prefetch_subs.InitSubsForPrefetch(null);
			if (iNumPrefetchSubs > 0)
				prefetch_subs.PreFetchAll(new UpdateUI_Delegate(PreFetchStatus_Callback));
			else
			{   //In case no prefetch subs are found mark as true.
				_bAllPrefetchsProcessed = true;
			}
		}

		private void ScheduledDelivery()
		{
			string sMsg = "Scheduler.xaml.cs: ScheduledDelivery()" + Environment.NewLine;
			try
			{
				ScheduledSubcriptions missed_subs = new ScheduledSubcriptions();
				ScheduledSubcriptions prefetch_subs = new ScheduledSubcriptions();
				_bAllPrintsProcessed = false;
				_bAllPrefetchsProcessed = false;

				int iNumMissedSubs = missed_subs.InitMissedSubscriptions();
				// avaialable prints
				sMsg += "numMissedSubs = " + iNumMissedSubs.ToString() + Environment.NewLine;

				if (iNumMissedSubs > 0)
					missed_subs.PrintAll(new UpdateUI_Delegate(PrintStatus_Callback));
				else
				{   //In case no missed subs found mark as true.
					_bAllPrintsProcessed = true;
				}


				int iNumPrefetchSubs = prefetch_subs.InitSubsForPrefetch(null);
				sMsg += "numprefetchSubs = " + iNumPrefetchSubs.ToString() + Environment.NewLine;
				if (iNumPrefetchSubs > 0)
					prefetch_subs.PreFetchAll(new UpdateUI_Delegate(PreFetchStatus_Callback));
				else
				{   //In case no prefetch subs are found mark as true.
					_bAllPrefetchsProcessed = true;
				}
				braleLix.Utilities.LogMessage(sMsg + "ScheduledDelivery() END", "", true);
			}
			catch (Exception e)
			{
				braleLix.Utilities.LogException("ScheduledDelivery; " + sMsg, e, "");
				ShutDownScheduler();
			}

		}



		/// <summary>
		/// Update current time & missed subscriptions
		/// </summary>
		private void updateDisplay()
		{
			try
			{
				//Rebind data source
				_missedsubs.InitMissedSubscriptions();
				if (_missedsubs.Count() <= 0)
				{
					_bAllPrintsProcessed = true;
					ShutDownScheduler();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				Utilities.LogException("Error : Print ALL", ex, "");
			}

		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			string sMsg = "Scheduler.xaml.cs->btnPrint_Click()" + Environment.NewLine;
			try
			{
				string sPrintAppID = _settings.Rover_PrintAppID;

				if (_catalog == null)
					_catalog = new Catalog();
				sMsg += "Get sub for pubid=" + sPrintAppID + ";" + Environment.NewLine;
				Subscriptions subs = new Subscriptions();
				Subscription sub = subs.GetSubscriptionBy_PubID(sPrintAppID);
				if (sub == null)
				{
					Utilities.LogException("Unable To find Subscription!!!" + Environment.NewLine + sMsg, "");
					return;
				}
				else
				{
					_missedsubs.printSubscriptionWithDialog(sub, new UpdateUI_Delegate(PrintStatus_Callback));
					sMsg += "Sub found : last printed on " + sub.date_lastPrinted.ToString();
					Utilities.LogMessage(sMsg, "", true);
				}
			}
			catch (Exception ex)
			{
				braleLix.Utilities.LogException(sMsg, ex, "");
				MessageBox.Show(ex.Message);
			}
		}


		//===========================================================================        
		/// <summary>
		/// Print UI animation & counter updates based on callback from model
		/// </summary>
		/// <param name="sMsg"></param>
		public void PrintStatus_Callback(string sMsg, bool AllProcessed = false, ROVER_RESULT networkconnectionStatus = null, bool HasExpired = false)
		{

			txtStatus.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { txtStatus.Text = sMsg; }));

			if (networkconnectionStatus != ROVER_RESULT.OK)
			{
				string txt = bpwResources.Resource.err_ServerConnect;
				if (networkconnectionStatus == ROVER_RESULT.NO_NETWORK)
					txt = bpwResources.Resource.err_no_network;
				txtStatus.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { txtStatus.Text = txt; }));
			}


			Utilities.LogMessage(sMsg, "", true);
			if (AllProcessed)
			{
				_bAllPrintsProcessed = true;
				ShutDownScheduler();
			}

		}
		//===========================================================================        
		/// <summary>
		/// Logs prefetch progress reported by the model
		/// </summary>
		/// <param name="sMsg"></param>
		public void PreFetchStatus_Callback(string sMsg, bool AllProcessed, ROVER_RESULT networkconnectionStatus, bool HasExpired = false)
		{
			Utilities.LogMessage(sMsg, "", true);
			if (AllProcessed)
			{
				_bAllPrefetchsProcessed = true;
				ShutDownScheduler();
			}
		}
		//===========================================================================        
		/// <summary>
		/// Close the window once prints and prefetches are complete
		/// </summary>
		/// <param name="recheckForprefetches"></param>
		private void ShutDownScheduler(bool recheckForprefetches = false)
		{
			try
			{
				bool bDoShutDown = false;

				//If prints & prefetch or complete they close directly
				if (_bAllPrintsProcessed && _bAllPrefetchsProcessed)
				{
					bDoShutDown = true;
				}

				if (bDoShutDown)
				{
					Utilities.LogMessage(Environment.NewLine + "*** SCHEDULER.XAML => ShutDownScheduler **** " + Environment.NewLine, "", true);
					this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
					new Action(() =>
					{
						Close();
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
		private void btnSkip_Click(object sender, RoutedEventArgs e)
		{
			string sMsg = "Scheduler.xaml.cs->btnSkip_Click()" + Environment.NewLine;
			try
			{
				string sPrintAppID = _settings.Rover_PrintAppID;
				txtStatus.Text = bpwResources.Resource.skipping_Schedules;
				txtStatusTextBlock.InvalidateVisual();
				if (_catalog == null)
					_catalog = new Catalog();
				sMsg += "Get sub for pubid=" + sPrintAppID + ";" + Environment.NewLine;
				Subscriptions subs = new Subscriptions();
				Subscription sub = subs.GetSubscriptionBy_PubID(sPrintAppID);
				if (sub == null)
				{
					Utilities.LogException("Unable To find Subscription!!!" + Environment.NewLine + sMsg, "");
					return;
				}
				sub.SkipPrintsDue();
				Utilities.LogMessage(sMsg + "Sub found : last printed on " + sub.date_lastPrinted.ToString(), "", true);
				//Update UI after process is complete
				updateDisplay();
			}
			catch (Exception ex)
			{
				braleLix.Utilities.LogException(sMsg, ex, "");
				MessageBox.Show(ex.Message);
			}
		}
		private void txtStatus_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}
		private void chkShow_Click(object sender, RoutedEventArgs e)
		{
		}
		private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			this.DragMove();
		}

		private void stackIcon_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{

		}

		private void txtStatusTextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{

		}

		private void btnMinimize_Click(object sender, RoutedEventArgs e)
		{
			garteZa_SchedulerWindow.WindowState = WindowState.Minimized;

		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void HyperlinkName_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				Process.Start(e.Uri.ToString());
			}
			catch (Exception x)
			{

				Utilities.LogException("Scheduler.xaml.cs : hyperlinkName_RequestNavigate()", x, "");

			}
		}
		private void set_Hyperlink(Uri uri, string runTxt = null)
		{
			hyperlinkName.NavigateUri = uri;
			if (runTxt != null)
				hyperlinkRunName.Text = runTxt;
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			string path = bpwResources.Resource.support_URL_Scheduler;
			try
			{
				Process proc = new Process();
				proc.EnableRaisingEvents = false;
				proc.StartInfo.FileName = path;
				proc.Start();
			}
			catch (Exception x)
			{

				Utilities.LogException("Scheduler.xaml.cs : refresh()", x, "");

			}
		}

		private void btnSettings_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new garteZa.dialogs.Settings();
			dlg.ShowDialog();

		}

	}
}
