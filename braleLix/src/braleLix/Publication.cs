/*
 * Models one catalog publication as it is read from and written to catalog XML, and prints the
 * contents it holds. The serialized fields map one-to-one onto XML elements, and the derived
 * properties are recomputed from them on every read. Image names are resolved to files in the
 * storage "images" folder, and only a missing file is fetched through a RoverPrintApp. The
 * settings and subscription calls are all keyed by printApp_ID. The printing methods are virtual:
 * the base sends the Contents to a printer, and its fetch methods only report whether Contents
 * already has items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace braleLix
{
    /// <summary>
    /// A publication of the catalog: its catalog fields, its local images, its settings and its printing.
    /// RoverPrintApp gets its content from the Rover service; the base prints the contents it holds.
    /// </summary>
    [XmlRoot("publication", Namespace = "")]
    public class PrintApp
    {
        /// <summary>
        /// XmlSerializer runs this constructor and then sets only the elements present in the XML,
        /// so these members stay non-null when their element is absent. Description, images, times,
        /// rating and created_timestamp get no instance here and stay null unless the XML has them,
        /// which is why the derived getters check for null.
        /// </summary>
        public PrintApp()
        {
            contents = new Contents();
            sections = new Publication_Sections();
            tags = new Publication_Tags();
            content_window = new Content_Window();
            bpw_pub_data = new BPW_Pub_data();
            // A publication whose XML has no PrintAppType element keeps ALL.
            printAppType = ePrintAppType.ALL;
            // Stays OK until a call such as checkConnection records a failure.
            RoverResult = ROVER_RESULT.OK;
        }

        #region catalog fields
        /// <summary>
        /// This id is the key that the settings, subscription lookups, print events and log entries
        /// all use for this publication.
        /// </summary>
        [XmlElement("publication-id")]
        public string printApp_ID { get; set; }

        [XmlElement("PrintAppType")]
        public ePrintAppType printAppType { get; set; }

        [XmlElement("title")]
        public string title { get; set; }

        [XmlElement("description")]
        public Publication_Description description { get; set; }

        [XmlElement("images")]
        public Publication_Images images { get; set; }

        [XmlElement("times")]
        public Publication_Times times { get; set; }

        [XmlArray("sections"), XmlArrayItem("section")]
        public Publication_Sections sections { get; set; }

        [XmlArray("tags"), XmlArrayItem("tag")]
        public Publication_Tags tags { get; set; }

        [XmlElement("rating")]
        public Rating_Attributes rating { get; set; }

        [XmlElement("created-timestamp")]
        public string created_timestamp { get; set; }

        [XmlElement("content-window")]
        public Content_Window content_window { get; set; }

        [XmlElement("bpw-publication-data")]
        public BPW_Pub_data bpw_pub_data { get; set; }
        #endregion

        #region derived values
        /// <summary>
        /// A missing or unreadable timestamp gives DateTime.MinValue, which compares earlier than
        /// any real creation date.
        /// </summary>
        [XmlIgnore]
        public DateTime appCreationDate { get { return Utilities.XMLDateToDateTime(created_timestamp, DateTime.MinValue); } }

        /// <summary>
        /// End of the publication's content window; no end date means it does not expire.
        /// </summary>
        [XmlIgnore]
        public DateTime ExpiryDate
        {
            // A null content_window passes "" to the parser, which fails, so the result falls back
            // to DateTime.MaxValue.
            get { return Utilities.XMLDateToDateTime(content_window == null ? "" : content_window.end_date, DateTime.MaxValue); }
        }

        [XmlIgnore]
        public string rating_featured { get { return rating == null ? "" : rating.rating_featured; } }

        [XmlIgnore]
        public string rating_popular { get { return rating == null ? "" : rating.rating_popular; } }

        [XmlIgnore]
        public string schemaVersion
        {
            // Catalog is never filled from XML, so this is null until the loading code assigns
            // catalog and it holds printApps.
            get { return catalog == null || catalog.printApps == null ? null : catalog.printApps.metaData.schema_version; }
        }

        /// <summary>
        /// The sections a print now asks for: all the publication's sections unless set.
        /// </summary>
        private Publication_Sections _printNowSections;
        [XmlIgnore]
        public Publication_Sections PrintNow_Sections
        {
            // Assigning null restores the default of printing every section.
            get { return _printNowSections ?? sections; }
            set { _printNowSections = value; }
        }

        [XmlIgnore]
        public Catalog catalog { get; set; }

        [XmlIgnore]
        public Contents contents { get; set; }

        private CRMItem _crmDetails;
        [XmlIgnore]
        public CRMItem CRMDetails { get { return _crmDetails ?? (_crmDetails = new CRMItem()); } }

        [XmlIgnore]
        public ROVER_RESULT RoverResult { get; set; }

        [XmlIgnore]
        public UpdateUI_Delegate UpdateUI_Callback { get; set; }

        /// <summary>
        /// Each publication gets its own HTTP_API and Settings instance.
        /// </summary>
        protected HTTP_API Http_API = new HTTP_API();
        protected Settings _settings = new Settings("");
        #endregion

        #region images
        /// <summary>
        /// Local path of the publication's icon.
        /// </summary>
        [XmlIgnore]
        public string default_icon { get { return images == null ? "" : GetLocalImage(images.icon); } }

        /// <summary>
        /// Local paths of the print sample images, fetched from the service when not stored yet.
        /// </summary>
        [XmlIgnore]
        public List<string> Print_Samples
        {
            get
            {
                // Returns an empty list rather than null when there are no images.
                if (images == null || images.print_samples == null) return new List<string>();
                // Each name goes through GetLocalImage, which may download it; a name that cannot
                // be fetched returns "" and is dropped.
                return images.print_samples.Select(GetLocalImage).Where(p => p != "").ToList();
            }
        }

        /// <summary>
        /// Each read loads the file again and returns a new Image; Image.FromFile keeps the file
        /// locked until that Image is disposed.
        /// </summary>
        [XmlIgnore]
        public Image BPW_Splash1 { get { return LoadImage(bpw_pub_data.bpw_pub_images.splash1); } }

        [XmlIgnore]
        public Image BPW_Splash2 { get { return LoadImage(bpw_pub_data.bpw_pub_images.splash2); } }

        private static Image LoadImage(string imageName)
        {
            string path = GetLocalImage(imageName);
            // An unknown or unfetchable image gives null rather than throwing.
            return path == "" ? null : Image.FromFile(path);
        }

        /// <summary>
        /// Names are cached by file name only, so "a/icon.png" and "b/icon.png" share
        /// images\icon.png.
        /// </summary>
        private static string GetLocalImage(string imageName)
        {
            if (string.IsNullOrEmpty(imageName)) return "";
            string folder = Path.Combine(Utilities.getBaseStoragePath(), "images");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, Utilities.StripOffPrependedDirectory(imageName));
            // The download through a new RoverPrintApp runs only when the cached file is absent; a
            // failed download returns "" and leaves no path.
            if (!File.Exists(path) && !new RoverPrintApp().RoverGet_CatalogImage(imageName, path))
                return "";
            return path;
        }
        #endregion

        #region settings
        public bool saveLocally()
        {
            return PrintAppDAC.SavePrintApp(this);
        }

        public void set_HasSubscription(bool hasSubscription)
        {
            _settings.Set_hasSubscription(printApp_ID, hasSubscription);
        }

        public void set_SubscriptionOn(bool subscriptionOn)
        {
            _settings.SetSubscriptionOn(printApp_ID, subscriptionOn);
        }

        public void SetAsFavourite(bool favourite)
        {
            _settings.SetAsFavourite(printApp_ID, favourite);
        }

        public Subscription GetSubscription()
        {
            return SubscriptionsDAC.getSubscriptionby_PrintAppID(printApp_ID);
        }
        #endregion

        #region service and status
        public bool checkConnection()
        {
            // Only a failure changes RoverResult; a good connection leaves any earlier result as
            // it was.
            if (Http_API.CheckConnection())
                return true;
            RoverResult = ROVER_RESULT.NO_NETWORK;
            return false;
        }

        protected void UpdateUI(string message, char progressMark, int progress, ROVER_RESULT networkStatus = null)
        {
            // Nothing is reported when no callback has been set by printNow or printScheduled.
            if (UpdateUI_Callback != null)
                UpdateUI_Callback.Invoke(message, false, networkStatus, false);
        }

        public void InitPrinterDetails(string printerName)
        {
            try
            {
                // Failures are logged with the printer name and the publication id and are not
                // rethrown.
                CRMDetails.InitPrinterDetails(printerName);
            }
            catch (Exception e)
            {
                Utilities.LogException("InitPrinterDetails " + printerName, e, printApp_ID);
            }
        }

        public void UpdatePrintEvents(PrintJob_Status status, PrintCategory category)
        {
            new PrintEvent().WriteEntry(printApp_ID, status.PrinterName, status.status, status.printEvent, category);
        }

        /// <summary>
        /// Loads a catalog from Settings.CatalogURL (a local file or a web address); null when it has none.
        /// </summary>
        public PrintApps DownloadCatalog(string url, out ROVER_RESULT result)
        {
            XDocument xdoc = null;
            result = ROVER_RESULT.UNKNOWN_ERROR;
            try
            {
                // A url naming an existing local file is loaded directly; anything else goes to
                // HTTP_Get, which sets result.
                if (File.Exists(url))
                {
                    xdoc = XDocument.Load(url);
                    result = ROVER_RESULT.OK;
                }
                else
                    result = Http_API.HTTP_Get(url, out xdoc);
            }
            catch (Exception e)
            {
                // An exception leaves result at UNKNOWN_ERROR unless HTTP_Get had already set it,
                // and xdoc is usually still null.
                Utilities.LogException("DownloadCatalog " + url, e);
            }
            if (xdoc == null) return null;
            PrintApps apps = new PrintApps();
            apps.LoadAllApps_FromXML(xdoc.ToString());
            // A document that parses to zero publications gives null even when result is OK.
            return apps.printApps.Count > 0 ? apps : null;
        }
        #endregion

        #region printing
        /// <summary>
        /// True when Settings.ContentURL names a local folder of PDFs to print instead of the service's content.
        /// </summary>
        public bool PrintfolderOptionSet()
        {
            string folder = _settings.GetAlternativeContentDownloadURL();
            // An empty setting or a folder that does not exist turns the option off.
            return folder.Length > 0 && Directory.Exists(folder);
        }

        public void printfolder(UpdateUI_Delegate UI_dlg)
        {
            // Call PrintfolderOptionSet first, because GetFiles throws when the folder is missing.
            // The cast below requires this object to be a RoverPrintApp; files are printed one at
            // a time in the order FileComparer gives.
            FileInfo[] files = new DirectoryInfo(_settings.GetAlternativeContentDownloadURL()).GetFiles("*.pdf");
            Array.Sort(files, new RoverPrintApp.FileComparer());
            foreach (FileInfo file in files)
                ((RoverPrintApp)this).printFile(file.FullName, UI_dlg);
        }

        public virtual PrintJob_Status printNow(UpdateUI_Delegate UI_dlg = null)
        {
            // Stored so that UpdateUI reaches this caller during printing; passing null clears a
            // callback set by an earlier call.
            UpdateUI_Callback = UI_dlg;
            PrintJob_Status status = contents.print_WithDialog();
            status.printEvent = PrintAppEvent.PRINT;
            return status;
        }

        /// <summary>
        /// Prints the contents to the given printer and records the outcome on the subscription.
        /// </summary>
        public virtual PrintJob_Status printScheduled(Subscription sub, string sPrinterName, UpdateUI_Delegate UI_dlg = null)
        {
            UpdateUI_Callback = UI_dlg;
            PrintJob_Status status = contents.print_WithoutDialog(sPrinterName);
            // Marked as a subscription print; printNow leaves the category unset.
            status.printCategory = PrintCategory.SUBSCRIPTION;
            status.printEvent = PrintAppEvent.PRINT;
            // The subscription is updated before returning, so its stored record shows this
            // outcome even if the caller ignores the status.
            sub.Update_PrintedTimeAndStatus(status);
            return status;
        }

        public virtual bool FetchSubscriptionContent(Subscription sub, ref string JobID, ref string tempfileLocation, UpdateUI_Delegate UI_dlg = null)
        {
            // There is nothing to fetch in the base, so this is true only when Contents already
            // has items, and JobID and tempfileLocation are left unchanged.
            return contents.Count > 0;
        }

        public virtual bool PreFetchSubscriptionContent(Subscription sub, ref string JobID, ref string tempfileLocation, UpdateUI_Delegate UI_dlg = null)
        {
            // Same rule as FetchSubscriptionContent: true only if Contents already has items, with
            // both ref arguments unchanged.
            return contents.Count > 0;
        }
        #endregion
    }
}
