/*
 * Holds a PrintApps catalog and the app Settings. Most properties and queries first call
 * LoadLocalCatalog, which reads the catalog from local storage only when none is held or the held
 * one has no apps. They then return a string from bpw_group_data.strings or a filtered, sorted set
 * of apps. DownloadCatalog fetches a catalog from a configured URL or from Rover, falls back to
 * the local copy, flags a changed timestamp, saves the result locally and preloads its images. The
 * Updater_ methods compare the catalog's latest version with the last checked one, download the
 * updater and record versions in settings.
 */
using System;
using System.IO;
using System.Linq;
using braleLixResources;

namespace braleLix
{
    public class Catalog
    {
        #region Constructor


        /// <summary>
        /// Both start null, and the first property or query that needs them fills them in through
        /// LoadLocalCatalog, so a new Catalog touches no files until then.
        /// </summary>
        public Catalog()
        {
            printApps = null;
            appSettings = null;
        }
        #endregion
        #region Properties
        public PrintApps printApps { get; set; }
        //Properties from Settings
        public Settings appSettings { get; set; }

        //Helper properties
        public int NumApps
        {
            // Counts the apps held without loading anything; it gives 0 when either the wrapper or
            // its inner list is null, which LoadLocalCatalog treats as nothing loaded.
            get
            {
                if (printApps != null)
                {
                    if (printApps.printApps != null)
                    { return printApps.printApps.Count; }
                    else
                        return 0;
                }
                return 0;
            }
        }

         /// <summary>
         /// Set only by DownloadCatalog: false at its start, and true when the catalog it ends with
         /// has a different timestamp than the local one read before the download.
         /// </summary>
         public bool IsNewUpdatedCatalog { get; set; } 

        //Properties from PrintApps
        public DateTime last_updated
        {
            get
            {

                // Reading this property loads the local catalog as a side effect, so printApps is
                // filled afterwards.
                LoadLocalCatalog();

                return Utilities.XMLDateToDateTime(printApps.metaData.last_updated_timestamp);
            }
        }

        public string Newest_Application_Version
        {
            get
            {
                LoadLocalCatalog();

                // Each string property below follows this pattern: load, return "" when no catalog
                // is held, otherwise return the matching field of bpw_group_data.strings.
                if (printApps == null)  return "";
                
                    return printApps.bpw_group_data.strings.latest_version;
            }
        }


        public string hpmessage_tooltip
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null)  return "";

                return printApps.bpw_group_data.strings.hpmessage_tooltip;
            }
        }

        public string hpmessage_URL
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null)  return "";
                
                return printApps.bpw_group_data.strings.hpmessage_url;
            }
        }

        public string update_Message
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null)  return "";
                
                return printApps.bpw_group_data.strings.update_message;
            }
        }

        public string update_location
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null)  return "";
                
                return printApps.bpw_group_data.strings.update_location;
            }
        }

        public string update_Frequency
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null)  return "";
                
                return printApps.bpw_group_data.strings.update_frequency;
            }
        }

        public string update_postponed_frequency
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null)  return GLOBAL_VALS.Updater_Login;
                // Unlike the other strings, both a missing catalog and an empty value give
                // GLOBAL_VALS.Updater_Login instead of "".
                if (printApps.bpw_group_data.strings.update_postponed_frequency != "")
                {
                    return  printApps.bpw_group_data.strings.update_postponed_frequency;
                } else {
                    return GLOBAL_VALS.Updater_Login;
                }
            }
        }

        public string bpw_EOL_Message
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null) return "";

                return printApps.bpw_group_data.strings.EOL_Message;
            }
        
        }

        public string bpw_EOL_Link
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null) return "";

                return printApps.bpw_group_data.strings.EOL_Link;
            }

        }

        public string bpw_EOL_LinkText
        {
            get
            {
                LoadLocalCatalog();

                if (printApps == null) return "";

                return printApps.bpw_group_data.strings.EOL_LinkText;
            }

        }

        public bool hpmessage_tooltip_Exists
        {
            get
            {
                // Reads hpmessage_tooltip, which loads the catalog, so an empty value and the
                // no-catalog case both give false.
                if (hpmessage_tooltip.Length <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }

        public bool hpmessage_URL_Exists
        {
            get
            {
                if (hpmessage_URL.Length <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }
        #endregion Properties

        /// <summary>
        /// Set true by DownloadCatalog when no local catalog file existed yet; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool bPromptForPDF { get; set; }

        //Functions from PrintApps
        #region Functions
        public string logCatalogInfo{
            get
            {
                // Each property read here can trigger LoadLocalCatalog; the result has one
                // "name=[value]" line per catalog string, with "[]" for a missing value.
                string strlog = "Newest_Application_Version=[" + Newest_Application_Version + "]" + Environment.NewLine;
                strlog +="hpmessage_tooltip=[" + hpmessage_tooltip + "]" + Environment.NewLine;
                strlog +="hpmessage_URL=[" + hpmessage_URL + "]" + Environment.NewLine;
                strlog +="update_Message=[" + update_Message + "]" + Environment.NewLine;
                strlog +="update_location=[" + update_location + "]" + Environment.NewLine;
                strlog +="update_Frequency=[" + update_Frequency + "]" + Environment.NewLine;
                strlog +="update_postponed_frequency=[" + update_postponed_frequency + "]" + Environment.NewLine;
                strlog += "bpw_EOL_Message=[" + bpw_EOL_Message + "]" + Environment.NewLine;
                strlog += "bpw_EOL_Link=[" + bpw_EOL_Link + "]" + Environment.NewLine;
                strlog += "bpw_EOL_LinkText=[" + bpw_EOL_LinkText + "]"+ Environment.NewLine;

                return strlog;
            }
        }
        public void SetCatalogReference()
        {
            // Gives every app a back reference to this Catalog; it must run whenever printApps is
            // replaced, as LoadLocalCatalog and DownloadCatalog do.
            foreach (PrintApp app in printApps.printApps)
            {
                app.catalog = this;
            }
        }

        public bool DoesLocalCatalogExist()
        {
            bool retVal = false;
            // Only checks that the file exists; its contents are not parsed here.
            string _xmlFile = Utilities.getCatalogPath();

            if (File.Exists(_xmlFile))
            {
                retVal = true;
            }
 
            return retVal;
        }


        /// <summary>
        /// Returns OK or the status the download reported. UNKNOWN_ERROR replaces OK when no apps
        /// came back, and any exception also gives UNKNOWN_ERROR. Afterwards printApps holds the
        /// downloaded catalog, the local one, or null.
        /// </summary>
        public ROVER_RESULT DownloadCatalog(string group, UpdateUI_Delegate UIstatusCallback=null)
        {
            ROVER_RESULT roverresult = ROVER_RESULT.OK;
            try
            {

                bool getCatalogOnStartup = false;


                // Settings are read again on every call and replace any held instance, so the
                // startup flag and CatalogURL are current.
                appSettings = new Settings("");
                if (appSettings.GetRoverCatalogOnStartup)
                {
                    getCatalogOnStartup = true;
                }
                // A missing local file forces a download even when downloading on startup is off,
                // and sets bPromptForPDF.
                if (!DoesLocalCatalogExist())
                {
                    getCatalogOnStartup = true;
                    bPromptForPDF = true;
                }

                DateTime orig_catalog_lastupdated = new DateTime(0);

                //For ROWS datetime stamps in catalog XML are UTC format and p[rinterchecker requires UTC
                //and we need to convert to local format (localtime)
                orig_catalog_lastupdated = last_updated.ToUniversalTime();
                // Reading last_updated just above loads the local catalog into printApps, so when
                // no download happens, that local catalog is the one checked and saved below.
                IsNewUpdatedCatalog = false;  //default = false
                if (getCatalogOnStartup == true)
                {
                    //download a salesforce catalog (IXVEVO Secure launcher) or a rover catalog (BPW)
                    if (appSettings.CatalogURL == "")
                    {
                        // An empty CatalogURL selects the Rover download, which gets the local
                        // timestamp and the UI callback; roverresult is passed by ref so the
                        // download can set its own status.
                        printApps = new RoverPrintApp().RoverGet_Catalog(group, ref roverresult, orig_catalog_lastupdated, UIstatusCallback);

                    }
                    else
                    {
                        // With a CatalogURL set, that URL is tried first, and a null result falls
                        // back to the Rover download with the same arguments.
                        printApps = new PrintApp().DownloadCatalog(appSettings.CatalogURL, out roverresult);
                        if (printApps == null)
                        {
                            printApps = new RoverPrintApp().RoverGet_Catalog(group, ref roverresult, orig_catalog_lastupdated, UIstatusCallback);
                        }

                    }
                }

                // A missing or empty download keeps the download's error code, or turns OK into
                // UNKNOWN_ERROR, and then reloads the local catalog.
                if (printApps == null || NumApps <= 0)
                {
                    if (roverresult == ROVER_RESULT.OK) { roverresult = ROVER_RESULT.UNKNOWN_ERROR; }
                    LoadLocalCatalog();
                }            

                if (printApps != null)
                {

                    //New check If last_updated catalog timestamp is same as the one we have
                    //if yes then we want to open the AppTrac with the catalog from local App Data folder as it means catalog has not been updated
                    //if no then we want to save the latest one in App Data folder and open the app.
                    DateTime dt = orig_catalog_lastupdated.ToUniversalTime();
                    // Any difference, earlier or later, between the local timestamp taken before
                    // the download and the final catalog's timestamp marks the catalog as new;
                    // both sides are compared in UTC.
                    if (dt.CompareTo(printApps.catalog_last_updated_timestamp.ToUniversalTime()) != 0)
                    {
                        IsNewUpdatedCatalog = true;
                    }


                    // Back references are set before saving and preloading images, and these steps
                    // run on the final collection whether it was downloaded or local.
                    SetCatalogReference();
                    printApps.saveLocally();
                    printApps.PreLoadPrintSampleimages();
                    printApps.PreLoadSplashimages();
                }
                else
                {
                    Utilities.LogException("getRoverCatalog() :printApps retrieved==null:  group=" + group);
                }
            }
            catch (Exception ex) { Utilities.LogException("getRoverCatalog", ex); roverresult = ROVER_RESULT.UNKNOWN_ERROR; }

            return roverresult;
        }//end DownloadCatalog()

        /// <summary>
        /// Returns true only when the catalog names a latest version, gives an update_location, and
        /// that version differs from the last checked one after trimming and upper-casing. For
        /// example, "2.1 " against "2.1" means no update, while "2.1" against "2.0" means an
        /// update. Any difference counts, not only a higher version, and exceptions give false.
        /// </summary>
        public bool Updater_ShouldIUpdateSoftware()
        {
            bool bRun = false;
            string strLog = "";
            try
            {
                this.LoadLocalCatalog();
                string newappver = this.Newest_Application_Version;
                string LastChecked_ver = Utilities.Get_LastCheckedAppVersion();
                strLog = strLog + "Updater_ShouldIUpdateSoftware() : Catalog_LatestVersion=["+ newappver +"]" + Environment.NewLine;
                strLog = strLog + "LastCheckedVersion=["+ LastChecked_ver +"]" + Environment.NewLine;
                strLog = strLog + "update_location= ["+ this.update_location +"]" + Environment.NewLine;


                // An empty latest version skips both checks, so only the header lines and
                // RunUpdate=False are logged.
                if (newappver.Length > 0)
                {
                    if (this.update_location.Length > 0)
                    {
                        //compare if this app version is newer than the currenly known version.
                        //If equals 0 then version is currently what we know, if newer then catalog will be different
                        if (newappver.ToUpper().Trim() != LastChecked_ver.ToUpper().Trim())
                        {
                            //The app version is newer in catalog than what we currently have
                            bRun = true;
                        }
                        else
                        {
                            strLog = strLog + "Catalog LatestVersion NOT EQUAL to LastCheckedVersion : Dont run Update" + Environment.NewLine + strLog;
                        }
                    }
                    else
                    {
                        // A version without a download location is logged as an error and never
                        // triggers an update.
                        strLog = strLog + "ERROR : update_location in catalog is blank" + Environment.NewLine + strLog;
                        Utilities.LogException(strLog);
                    }
                }

                strLog = strLog + "RunUpdate=" + bRun.ToString();
                Utilities.LogMessage(strLog);
            }
            catch (Exception ex)
            {
                Utilities.LogException("DoesNewAppVersionExists", ex);
            }
            return bRun;
        }

        /// <summary>
        /// Returns the local path of the downloaded file, or "" when update_location is null or
        /// empty, the download fails, or an exception occurs. The path is
        /// Utilities.GetUpdater_LocalPath followed by the name that
        /// Utilities.StripOffPrependedDirectory leaves from the URL.
        /// </summary>
        public string Updater_DownloadUpdater(UpdateUI_Delegate UIstatusCallback = null)
        {
            //Given the appTracUpdater catalog data to download the Updater exe (this exe)
            //To the catalogue instructured directory

            string local_path_plus_filename = "";
            try
            {
                string remoteurl = update_location;
                if (remoteurl == null) { return local_path_plus_filename; }
                if (remoteurl.Length <= 0) { return local_path_plus_filename; }


                ROVER_RESULT roverresult = ROVER_RESULT.OK;
                string strfilename = Utilities.StripOffPrependedDirectory(remoteurl);

                local_path_plus_filename = Utilities.GetUpdater_LocalPath () + strfilename;

                // The callback is optional and each use is guarded, so a null callback only skips
                // the status updates.
                if (UIstatusCallback != null)
                {
                    UIstatusCallback.Invoke(ResourceAppTrac.status_Updater_DownloadingExe, false, null,false);
                }

                //Download it to a location where it will be found
                if (Utilities.DownloadWebFile_ToLocalFile(remoteurl, local_path_plus_filename,false,"","",UIstatusCallback) == true)
                {
                    if (UIstatusCallback != null)
                    {
                        UIstatusCallback.Invoke(ResourceAppTrac.status_Updater_DownloadedExe, false, null, false);
                    }
                    return local_path_plus_filename;
                }
                else
                {
                    local_path_plus_filename = "";
                    roverresult = ROVER_RESULT.UNKNOWN_ERROR;
                    if (UIstatusCallback != null)
                    {
                        // Only the failure report passes true as the second argument, together
                        // with UNKNOWN_ERROR.
                        UIstatusCallback.Invoke("Failed to Downloaded Software Updater", true, roverresult, false);
                    }

                    return local_path_plus_filename;
                
                }
            }
            catch (Exception ex) {
                Utilities.LogException("Updater_DownloadUpdaterAndRun", ex); 
            }

            return local_path_plus_filename;

        }

        /// <summary>
        /// Records the catalog's latest version as last checked in every case, and also as current
        /// only when the updater ran. The postponed flag is always cleared and the settings are
        /// saved.
        /// </summary>
        public void Updater_UpdateSettings(bool UpdaterRan)
        {
            if (this.appSettings == null) { this.appSettings = new Settings(""); }

            if (UpdaterRan)
            {
                //If we successfully ran the updater, then its ok to set the 'LastChecked and Current' ver to the new app ver
                //as we will check again in update time to see if  the latest newer ver >than. Current => we ran update again
                this.appSettings.Version_LastChecked = this.Newest_Application_Version;
                this.appSettings.Version_Current = this.Newest_Application_Version;
            }
            else
            {
                //Just Update the LastChecked ver as we didnt Run the Updater
                this.appSettings.Version_LastChecked = this.Newest_Application_Version;
            }
            this.appSettings.Update_Postponed = false;
            this.appSettings.SaveSettings();
        }

      

        /// <summary>
        /// A null subscription is logged and gives null; otherwise the lookup uses its printApp_ID.
        /// </summary>
        public PrintApp getApp(Subscription sub)
        {
            PrintApp retVal = null;
            if (sub == null)
            {
                Utilities.LogException("unable to get app as associated subscription = null ");
            }
            else
            {
                try
                {
                    retVal = getApp(sub.printApp_ID);
                }
                catch (Exception ex) { Utilities.LogException("getApp", ex); }
            }
            return retVal;
        }

        /// <summary>
        /// Loads the local catalog if needed, then delegates to PrintApps.getApp; any failure,
        /// including having no catalog, is logged and gives null.
        /// </summary>
        public PrintApp getApp(string printApp_ID)
        {
            PrintApp retVal = null;

            try
            {
                LoadLocalCatalog();
                retVal = printApps.getApp(printApp_ID);
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Sorts the held collection in place and returns that same instance, so the caller shares
        /// it with this Catalog; the default order is by date, ascending.
        /// </summary>
        public PrintApps getAllApps(eOrderBy orderby = eOrderBy.eOrderBy_Date_Asc)
        {
            try
            {
                LoadLocalCatalog();
                printApps.Sort(orderby);
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return printApps;
        }


        /// <summary>
        /// Filtering uses appSettings, which LoadLocalCatalog has just made non-null; a failure
        /// returns null, not an empty collection.
        /// </summary>
        public PrintApps getScheduledApps(eOrderBy orderby)
        {
            PrintApps retVal = null;
            try
            {
                LoadLocalCatalog();
                retVal = printApps.getScheduledApps(appSettings);
                retVal.Sort(orderby);
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return retVal;
        }


        public PrintApps getFavouriteApps(eOrderBy orderby  )
        {
            PrintApps retVal = null;
            try
            {
                LoadLocalCatalog();
                retVal = printApps.getFavouriteApps(appSettings);
                retVal.Sort(orderby);
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return retVal;
        }

        public PrintApps getAppsByAppType(ePrintAppType appType, eOrderBy orderby)
        {
            PrintApps retVal = null;
            try
            {
                LoadLocalCatalog();
                retVal = printApps.getAppsByAppType(appType);
                retVal.Sort(orderby);
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Makes sure appSettings exists, then reads the catalog from local storage only when
        /// nothing, or a collection with no apps, is held, so a filled catalog is not read again.
        /// Callers in this class ignore the returned value.
        /// </summary>
        private bool LoadLocalCatalog()
        {
            bool retVal = false;
            try
            {
                if (appSettings == null)
                {
                    appSettings = new Settings("");
                }
            }
            catch (Exception ex) { Utilities.LogException("xxx", ex); }

            
            if (printApps == null || NumApps <=0 )
            {
                try
                {
                    // A new PrintApps replaces the old one before loading, so a failed load leaves
                    // that new wrapper in place, and back references are set right after a
                    // successful load.
                    printApps = new PrintApps();
                    printApps.LoadLocalCatalog();
                    SetCatalogReference();
                }
                catch (Exception ex) {  Utilities.LogException("xxx", ex); }
            }
            else if (printApps.printApps == null)
            {
                Utilities.DEBUG_MESSAGE("LoadLocalCatalog() ->  printApps.printApps == null");
            }
            return retVal;
        }

        public PrintApps getTaggedApps(string tag)
        {
            PrintApps retVal = null;
            try
            {
                LoadLocalCatalog();
                retVal = printApps.getTaggedApps(tag);
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return retVal;
        }

        public Publication_Tags getAllTags()
        {
            // Starts from an empty Publication_Tags, so a failure gives an empty set rather than
            // null, unlike the app queries.
            Publication_Tags retVal = new Publication_Tags();
            try
            {
                LoadLocalCatalog();
                retVal = printApps.getAllTags();
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return retVal;
       }

        /// <summary>
        /// Does nothing when the id is not found; the subscription-on flag defaults to true.
        /// </summary>
        public void updatePrintApp_HasSubscription(string printApp_ID, bool bHassubscription, bool bSubScriptionOn = true)
        {
            PrintApp app = getApp(printApp_ID);
            if (app != null)
            {
                app.set_HasSubscription(bHassubscription);
                app.set_SubscriptionOn(bSubScriptionOn);
            }
        }

        public void updatePrintApp_IsFavourite(string printApp_ID, bool bIsFavourite)
        {
            PrintApp app = getApp(printApp_ID);
            if (app != null)
            {
                app.SetAsFavourite(bIsFavourite);
            }
        }

        /// <summary>
        /// Calls printNow(null) on every app in alphabetical order and then returns true;
        /// exceptions from the loop are not caught here.
        /// </summary>
        public bool TEST()
        {
            PrintApps appsTest = getAllApps(eOrderBy.eOrderBy_Alphabetically_Asc);
            foreach (PrintApp app in appsTest.printApps)
            {
                app.printNow(null);
            }

            return true;
        }

        #endregion
    }//end class Catalog
}
