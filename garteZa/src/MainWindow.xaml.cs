/*
 * A window that lists the catalog's publications and acts on the one selected in lstApps. The
 * catalog is downloaded once in the constructor and fills the list. Choosing an entry creates a
 * fresh Subscription for it, which the Weekly control edits and the subscribe button saves, while
 * print now and samples act on the selected app directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using braleLix;
using garteZa.controls;
using garteZa.dialogs;

namespace garteZa
{
    /// <summary>
    /// The catalog's publications; for the chosen one: print now, its print samples, subscribe; and the settings.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One Catalog for the window's lifetime, shared by the constructor's download and the
        /// subscribe button's save.
        /// </summary>
        private readonly Catalog _catalog = new Catalog();
        /// <summary>
        /// Replaced on every selection, so day choices for one publication are dropped when another
        /// is chosen. It is null until the first selection, which makes the subscribe button do
        /// nothing.
        /// </summary>
        private Subscription _sub;

        public MainWindow()
        {
            InitializeComponent();
            _catalog.DownloadCatalog("");
            lstApps.ItemsSource = _catalog.getAllApps().printApps;
        }

        private PrintApp SelectedApp { get { return lstApps.SelectedItem as PrintApp; } }

        private void lstApps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection keeps the last Subscription and Weekly control.
            if (SelectedApp == null) return;
            _sub = new Subscription(SelectedApp.printApp_ID);
            weeklyHost.Content = new Weekly(_sub);
        }

        private void btnPrintNow_Click(object sender, RoutedEventArgs e)
        {
            PrintApp app = SelectedApp;
            if (app == null) return;
            busyHost.Content = new Loading();
            // Printing opens the print dialog, so it runs on this thread once the Loading control is shown.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // Passes null as the status callback, so no progress is reported while printing.
                PrintJob_Status status = app.printNow(null);
                busyHost.Content = null;
                string message = status.status == Status.ERROR
                    ? app.title + " " + Utilities.GetResourceString("ERR_AppPrintFailed") + ": " + status.serrmsg
                    : app.title + ": " + status.numPagesPrinted + " pages printed on " + status.PrinterName;
                PopupWinHelper.ShowPopUp(this, null, 160, 360, null, message, new Thickness(10));
            }));
        }

        private void btnSamples_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedApp == null) return;
            new PrintSamples(SelectedApp.Print_Samples) { Owner = this }.ShowDialog();
        }

        private void btnSubscribe_Click(object sender, RoutedEventArgs e)
        {
            if (_sub == null) return;
            // A subscription with no days is not saved; the NoDays dialog shows instead.
            if (_sub.days.Count == 0)
            {
                new NoDays("Choose the day of the week for your delivery.") { Owner = this }.ShowDialog();
                return;
            }
            string message = _sub.save(_catalog)
                ? SelectedApp.title + ": delivered " + _sub.days.ToString_longNames(true) + " at " + _sub.print_time
                : SelectedApp.title + ": the subscription could not be saved";
            PopupWinHelper.ShowPopUp(this, null, 160, 360, null, message, new Thickness(10));
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            new garteZa.dialogs.Settings { Owner = this }.ShowDialog();
        }
    }
}
