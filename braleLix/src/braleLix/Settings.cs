/*
 * Holds the application's settings, which are loaded through SettingsDAC when the object is
 * constructed and written back with SaveSettings. Per-print-app flags live in a private
 * collection; the favourite and subscription setters write the file again at once, while the Add
 * methods only change memory. Two properties, SchedulerStartup_ShowPrintDialog and
 * SchedulerStartupDefaultAction, are also exposed as the combined views DefaultIsPrint and
 * MissedDeliverAction. Printer model details are kept in an XML-serializable collection that is
 * looked up by printer name, ignoring case and surrounding spaces.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace braleLix
{
    /// <summary>
    /// Holds settings for application
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Together with SchedulerStartupDefaultAction this encodes the missed-delivery action;
        /// MissedDeliverAction reads and writes both fields as one value.
        /// </summary>
        public bool SchedulerStartup_ShowPrintDialog { get; set; }
        public eScheduledDeliveries_DefaultProcessing SchedulerStartupDefaultAction {get;set;}
        public bool WriteDebugInfo { get; set; }
        public bool GetRoverCatalogOnStartup { get; set; }
        public String Rover_GroupID { get; set; }
        public String Rover_PrintAppID { get; set; }
        public bool ShowMinutes { get; set; }

        public String ApplicationGUID { get; set; }
        public bool OptIn { get; set; }

        /// <summary>
        /// Kept as text; GetSchedulingRandomBackOffMins turns it into minutes and falls back to 0.
        /// </summary>
        public String SchedulingRandomBackOffMins { get; set; }
        public bool DeleteDownloadedPDF { get; set; }
        public String ContentURL { get; set; } // default is empty. This url is to be used if there is an issue with downloading content
        public String RoverURL { get; set; } // web url to get "Get started" info 
        
        public String CatalogURL { get; set; } // url to catalog.xml, for using non-default xml catalog
        public String Version_Current { get; set; }
        public String Version_LastChecked { get; set; }


        public Boolean Update_Postponed { get; set; }

       // Collectio of print_apps
        private PrintAppSettingsCollection printapps_settings { get; set; }
        private PrinterModelInfoCollection printerInfoCollection { get; set; }

        /// <summary>
        /// Both collections are created before LoadSettings so the loader has somewhere to add
        /// entries. If loading throws, the error is logged and construction still completes with
        /// whatever was set.
        /// </summary>
        public Settings(String settingsPath="")
        {
            printapps_settings = new PrintAppSettingsCollection();
            printerInfoCollection = new PrinterModelInfoCollection();
            LoadSettings(settingsPath);
        }

        /// <summary>
        /// Reads true only for Print. Setting false writes Skip, which replaces any other value the
        /// action held.
        /// </summary>
        public bool DefaultIsPrint
        {
            get
            {
                bool retVal = false;
                if (SchedulerStartupDefaultAction == eScheduledDeliveries_DefaultProcessing.Print) retVal = true;
                return retVal;
            }
            set
            {
                if (value) SchedulerStartupDefaultAction = eScheduledDeliveries_DefaultProcessing.Print;
                else SchedulerStartupDefaultAction = eScheduledDeliveries_DefaultProcessing.Skip;
            }
        }

        /// <summary>
        /// set if this printapp is a favourite or not
        /// </summary>
        /// <param name="printApp_ID"></param>
        /// <param name="bFavourite"></param>
        public void SetAsFavourite(String printApp_ID, bool bFavourite)
        {
            // Each of these three setters saves the whole settings file immediately; a failed save
            // is only logged.
            printapps_settings.SetAsFavourite(printApp_ID, bFavourite);
            SaveSettings();
        }

        public void Set_hasSubscription(String printApp_ID, bool hasSubscription)
        {
            printapps_settings.Set_hasSubscription(printApp_ID, hasSubscription);
            SaveSettings();
        }

        public void SetSubscriptionOn(String printApp_ID, bool subscriptionOn)
        {
            printapps_settings.SetSubscriptionOn(printApp_ID, subscriptionOn);
            SaveSettings();
        }


        public Boolean isFavourite(String printApp_ID)
        {
            return printapps_settings.isFavourite(printApp_ID);
        }

        /// <summary>
        /// Check if user has opted for subscription for a given print_app_id
        /// </summary>
        /// <param name="printApp_ID"></param>
        /// <returns></returns>
        public Boolean hasSubscription(String printApp_ID)
        {
            return printapps_settings.hasSubscription(printApp_ID);
        }
        public Boolean isSubscriptionOn(String printApp_ID)
        {
            return printapps_settings.isSubscriptionOn(printApp_ID);
        }

        public PrintAppSettings GetPrintAppSettings(String printApp_ID)
        {
            return printapps_settings.GetPrintAppSettings(printApp_ID);
        }

        /// <summary>
        /// An empty or blank value gives 0, and " 15 " parses to 15. Text such as "abc", or a null
        /// value (which fails on Trim), is caught, logged, and also gives 0.
        /// </summary>
        public int GetSchedulingRandomBackOffMins()
        {
            int i=0;
            try
            {
            if (SchedulingRandomBackOffMins.Trim().Length > 0)
                i=int.Parse(this.SchedulingRandomBackOffMins);
            return i;
            }
            catch
            {
                Utilities.LogException("Get_SchedulingRandomBackOffMins : SchedulingRandomBackOffMins=" + SchedulingRandomBackOffMins,"");
            }
            return i;
        }

        public String GetAlternativeContentDownloadURL()
        {
            // Trims the configured URL. A null ContentURL throws NullReferenceException to the
            // caller, because there is no catch here.
            return ContentURL.Trim();
        }

        /// <summary>
        /// Get and Set current value of MissedDelivery Action
        /// </summary>
        public eMissedDeliveryAction MissedDeliverAction
        {
            get {
                eMissedDeliveryAction retval = eMissedDeliveryAction.PrintAutomatically;
                if (this.SchedulerStartup_ShowPrintDialog == false)
                {
                    if (SchedulerStartupDefaultAction == eScheduledDeliveries_DefaultProcessing.Print)
                        retval = eMissedDeliveryAction.PrintAutomatically;
                    else
                        retval = eMissedDeliveryAction.Skip;
                }
                else
                    retval = eMissedDeliveryAction.PrintWhenPrompted;
                return retval;
            }
            set{
                // Every recognised value writes both fields. A value outside the three handled
                // ones leaves both fields unchanged.
                eMissedDeliveryAction val = value;
                if (val == eMissedDeliveryAction.Skip)
                {
                    this.SchedulerStartup_ShowPrintDialog = false;
                    this.SchedulerStartupDefaultAction = eScheduledDeliveries_DefaultProcessing.Skip;
                }
                else if (val == eMissedDeliveryAction.PrintAutomatically)
                {
                    this.SchedulerStartup_ShowPrintDialog = false;
                    this.SchedulerStartupDefaultAction = eScheduledDeliveries_DefaultProcessing.Print;
                }
                else if (val == eMissedDeliveryAction.PrintWhenPrompted)
                {
                    this.SchedulerStartup_ShowPrintDialog = true;
                    this.SchedulerStartupDefaultAction = eScheduledDeliveries_DefaultProcessing.Print;
                }
            
            }
        }
        
        /// <summary>
        /// Check if "log debug info" is turned on or not
        /// </summary>
        /// <returns></returns>
        static public bool IsLoggingTurnedOn()
        {
            // Static: it asks SettingsDAC with an empty path and does not depend on any loaded
            // instance.
            return SettingsDAC.IsLoggingTurnedOn("");
        }
        /// <summary>
        /// Reads settings.xml file into the settings object
        /// </summary>
        /// <param name="settingsPath"></param>
        /// <returns></returns>
        private bool LoadSettings(String settingsPath="")
        {
            // Returns false on failure, but the constructor ignores the result.
            bool ret = false;
            try
            {
                SettingsDAC.loadSettings(this,settingsPath);
                ret = true;
            }
            catch (Exception e)
            {
                Utilities.LogException("Settings.LoadSettings", e, "");
            }
            return ret;
        }

        /// <summary>
        ///   wrapper for SettingsDAC.save
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                // Errors are logged and swallowed, so callers cannot tell whether the file was
                // written.
                SettingsDAC.save(this);
            }
            catch (Exception e)
            {
                Utilities.LogException("settings.SaveSettings", e,"");
            }
        }
        /// <summary>
        /// Add a print app to user settings
        /// </summary>
        /// <param name="printappsettings"></param>
        public void AddPrintAppSettings(PrintAppSettings printappsettings)
        {
            // No duplicate check and no save here; the entry stays in memory until SaveSettings is
            // called.
            printapps_settings.Add(printappsettings);
        }

        /// <summary>
        /// Add a new printer info
        /// </summary>
        /// <param name="pInfo"></param>
        public void AddPrinterInfo(PrinterModelInfo pInfo)
        {
            // Duplicates are allowed, but GetPrinterInfo returns the first name match, so a later
            // entry for the same printer is never found.
            printerInfoCollection.Add(pInfo);
        }
        public void AddPrinterInfo(String printername, String model, String serial_number, String manafacturer)
        {
            PrinterModelInfo pInfo = new PrinterModelInfo(printername, model, serial_number, manafacturer);
            printerInfoCollection.Add(pInfo);
        }
        public PrinterModelInfo GetPrinterInfo( String printername)
        {
            try
            {
                return printerInfoCollection.GetPrinterInfo(printername);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The three outputs are cleared first, so a miss leaves them all "" and returns false, and
        /// a hit copies the first matching entry's fields and returns true.
        /// </summary>
        public bool GetPrinterInfo( String printername, ref String model, ref String serial_number, ref String manafacturer)
        {
            bool ret = false;
            model = "";
            serial_number = "";
            manafacturer = "";
            PrinterModelInfo pInfo = GetPrinterInfo(printername );
            if (pInfo != null)
            {
                model = pInfo.model;
                serial_number = pInfo.serial_number;
                manafacturer = pInfo.manafacturer;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Iterate through the print apps 
        /// </summary>
        /// <returns></returns>
        public PrintAppSettingsCollection PrintAppSettingsIterator()
        {
            return printapps_settings;
        }

        /// <summary>
        /// Returns the live collection, so Add or Remove on the result changes this settings
        /// object.
        /// </summary>
        public PrinterModelInfoCollection PrinterInfoIterator()
        {
            return printerInfoCollection;
        }
    }

    /// <summary>
    /// The XmlRoot attribute makes the serialized root element "printers" with no namespace.
    /// </summary>
    [XmlRoot("printers", Namespace = "")]
    public class PrinterModelInfoCollection : Collection<PrinterModelInfo>
    {
        /// <summary>
        /// Returns "" when no entry matches the name.
        /// </summary>
        public String GetSerialNumber(String printername)
        {
            String ret ="";
            try
            {

                PrinterModelInfo pInfo = GetPrinterInfo(printername);
                if (pInfo != null)
                    ret = pInfo.serial_number;
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }
        public PrinterModelInfo GetPrinterInfo( String printername)
        {
            PrinterModelInfo ret = null;
            try
            {

                foreach (PrinterModelInfo pInfo in this)
                {
                    // The comparison trims and upper-cases both sides, so " hp laser" matches "HP
                    // LASER ". A null name on either side throws NullReferenceException, which is
                    // rethrown.
                    if (pInfo.name.Trim().ToUpper() == printername.Trim().ToUpper())
                    {
                        ret = pInfo;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;

        }

        public void AddPrinterInfo(String printername, String model, String serial_number, String manafacturer)
        {
            PrinterModelInfo pInfo = new PrinterModelInfo(printername, model, serial_number, manafacturer);
            Add(pInfo);
        }
    }

    [XmlRoot("printer", Namespace = "")]
    public class PrinterModelInfo
    {
        /// <summary>
        /// A parameterless constructor lets XmlSerializer create instances, and it starts every
        /// field as "" rather than null.
        /// </summary>
        public PrinterModelInfo()
            : this("","","","")
        { }
        public String name { get; set; }
        public String model { get; set; }
        public String serial_number { get; set; }
        public String manafacturer { get; set; }
        public PrinterModelInfo( String name, String model, String serial_number, String manafacturer)
        {
            this.name = name;
            this.model = model;
            this.serial_number = serial_number;
            this.manafacturer = manafacturer;
        }
    }
}
