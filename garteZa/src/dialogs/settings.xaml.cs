/*
 * Dialog for viewing and saving application settings. On Loaded, init builds a braleLix.Settings
 * and binds it to the root. It also binds the print app settings found by Rover_PrintAppID to the
 * scheduled delivery grid, and shows any error in a message box. Save stores the radio's checked
 * state as that ID's subscription flag, persists it and closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using braleLix;

namespace garteZa.dialogs
{
    /// <summary>
    /// Interaction logic for settings.xaml
    /// </summary>
    public partial class Settings : Window
    {

        braleLix.Settings _settings;
        PrintAppSettings pAppSettings;

        public Settings()
        {
            this.InitializeComponent();
            try 
            { 
                // Any exception while building the version text is swallowed, keeping whatever was
                // appended so far.
                txtBlock_Version.Text += ": "; 
                txtBlock_Version.Text += Utilities.Get_CurrentAppVersion(_settings);
                txtBlock_Version.Text += Utilities.GetRoveServerShortName(_settings);

            }catch{}
            


        }

        private void subBPW_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e){
           
        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Depends on init having run from Window_Loaded; the flag is set in memory, then
            // persisted, then the window closes.
            string sID = _settings.Rover_PrintAppID;
            _settings.SetSubscriptionOn(sID , scheduledDeliveryRadioOn.IsChecked.Value);
            _settings.SaveSettings();
            this.Close();
        }

        private void init()
        {
            try
            {
                // setup data contexts/bindings
                _settings = new braleLix.Settings("");
                SettingsRoot.DataContext = _settings;

                //  get print app info by ID
                string id = _settings.Rover_PrintAppID;
                // The same ID is what btnSave_Click uses to store the subscription flag.
                pAppSettings = _settings.GetPrintAppSettings(id);
                scheduledDeliveryGrid.DataContext = pAppSettings;

            }
            catch (Exception ex) 
            { 
                MessageBox.Show(ex.Message); 
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// init runs here rather than in the constructor, so the bindings are set once the window
        /// has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.init();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }



    }
}
