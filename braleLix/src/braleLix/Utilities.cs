/*
 * Gathers the static helpers used across the library and its programs. Every stored file sits
 * under getBaseStoragePath, which builds its folder from the application name file beside the
 * assembly and so rereads that file on each call. The data files are created on first request with
 * an encoding line and an empty root, so later loads never find them missing. A small record file
 * in the temp folder links a PDF fetched ahead of time to its later print. Logging goes through
 * LogMessage entries, and dates are read as UTC but written at second precision.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using braleLixResources;

namespace braleLix
{
    /// <summary>
    /// Helpers shared by the library and the programs: logging, dates and days, storage paths,
    /// identity and versions, files and web downloads, XML and resource strings.
    /// </summary>
    public static class Utilities
    {
        // The production service; Settings.RoverURL overrides it.
        private const string RoverProductionURL = "https://rover.invalid/api";
        private const string StorageCompanyFolder = "Velvito Calmelix";
        private const string ApplicationNameFile = "application.name";

        #region Win32
        /// <summary>
        /// GetDesktopWindow is public because GetParentWindowforADialog and possibly other callers
        /// use its handle.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalFree(IntPtr hMem);

        /// <summary>
        /// With SetLastError, Marshal.GetLastWin32Error gives the reason for a failed call.
        /// CharSet.Auto selects the wide-character export on Windows NT systems.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int DocumentProperties(IntPtr hWnd, IntPtr hPrinter, string pDeviceName,
            IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);
        #endregion

        #region logging
        public static void LogException(string message, string printAppID = "")
        {
            new LogMessage().WriteEntry(eLogMessageType.Error, message, printAppID);
        }

        public static void LogException(string message, Exception e, string printAppID = "")
        {
            // A null exception still logs the message followed by " : ".
            LogException(message + " : " + (e == null ? "" : e.ToString()), printAppID);
        }

        /// <summary>
        /// Logs a message; a debug message is written only while debug logging is on.
        /// </summary>
        public static void LogMessage(string message, string printAppID = "", bool isDebug = false)
        {
            if (isDebug)
                new LogMessage().WriteDebugEntry(message, printAppID);
            else
                new LogMessage().WriteEntry(eLogMessageType.Info, message, printAppID);
        }

        public static void LogBanner(string programName)
        {
            // This reads the application name file and throws if that file is missing both here
            // and beside the assembly.
            LogMessage("==================== " + programName + " started (" + getApplicationName() + ") ====================");
        }

        public static void DEBUG_MESSAGE(string message)
        {
            LogMessage(message, "", true);
        }
        #endregion

        #region dates and days
        /// <summary>
        /// Now, to the second, as it is written to and read back from the XML files.
        /// </summary>
        public static DateTime Date_Now_Formatted()
        {
            DateTime now = DateTime.Now;
            // The constructor drops everything below a second, so 10:15:30.742 becomes 10:15:30
            // with Kind Local.
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Local);
        }

        /// <summary>
        /// Reads an XML (ISO 8601) date as UTC; an empty or unreadable value gives defaultValue.
        /// </summary>
        public static DateTime XMLDateToDateTime(string xmlDate, DateTime defaultValue = default(DateTime))
        {
            DateTime result;
            // AssumeUniversal treats a value without an offset as UTC, and AdjustToUniversal
            // converts a value with an offset, so the result always has Kind Utc. Null, empty and
            // malformed input all fail TryParse and fall through to defaultValue.
            if (DateTime.TryParse(xmlDate, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
                return result;
            return defaultValue;
        }

        public static string DateTimeToXMLDate(DateTime date)
        {
            // Utc mode converts a Local value to UTC before writing it with a trailing Z.
            return XmlConvert.ToString(date, XmlDateTimeSerializationMode.Utc);
        }

        public static string ToString_withDay(DateTime date)
        {
            return date.ToString("ddd dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static Day GetDayFromDate(DateTime date)
        {
            return new Day(date.DayOfWeek);
        }

        /// <summary>
        /// Today at a print time given as "9", "16:15" or "16:15:00".
        /// </summary>
        public static DateTime GetDatetimeFromTimeString(string time)
        {
            // A value without a colon is taken as whole hours: "9" becomes "9:00:00", which is
            // 09:00. "16:15" is parsed as hours and minutes. A malformed value makes
            // TimeSpan.Parse throw.
            TimeSpan ts = time.Contains(":") ? TimeSpan.Parse(time) : TimeSpan.Parse(time + ":00:00");
            return DateTime.Today + ts;
        }

        public static string Get_tzTimezone()
        {
            return TimeZoneInfo.Local.Id;
        }

        /// <summary>
        /// Rover day name (sun, mon ... sat, or a longer name starting so) to 0 (Sunday) ... 6 (Saturday); -1 if none.
        /// </summary>
        public static int convertRoverDayToNumber(string dayName)
        {
            // Null becomes "", which matches no member and gives -1.
            string name = (dayName ?? "").Trim().ToLower();
            foreach (eDayNames day in Enum.GetValues(typeof(eDayNames)))
            {
                // Matching is by prefix against each eDayNames member name in declaration order,
                // and the first match wins.
                if (name.StartsWith(day.ToString()))
                    return (int)day;
            }
            return -1;
        }

        public static eDayNames convertDayNumberToDay(int dayNumber)
        {
            // This wraps any integer into 0–6: -1 gives ((−1 % 7) + 7) % 7 = 6, and 9 gives 2.
            return (eDayNames)(((dayNumber % 7) + 7) % 7);
        }

        /// <summary>
        /// How long before its print time a subscription's content is fetched.
        /// </summary>
        public static TimeSpan GetSubscription_PrefetchTime()
        {
            return TimeSpan.FromHours(1);
        }
        #endregion

        #region storage paths
        /// <summary>
        /// The application's name, from the file that ships beside the built assemblies.
        /// </summary>
        public static string getApplicationName(string installFolder = "")
        {
            // The empty default means the assembly folder is used.
            if (installFolder == "")
                installFolder = AssemblyFolder();
            string nameFile = Path.Combine(installFolder, ApplicationNameFile);
            // This falls back to the assembly folder when the given folder has no name file.
            if (!File.Exists(nameFile))
                nameFile = Path.Combine(AssemblyFolder(), ApplicationNameFile);
            // File.ReadAllText throws if the file is in neither folder; Trim removes a trailing
            // newline so it cannot end up in folder names.
            return File.ReadAllText(nameFile).Trim();
        }

        /// <summary>
        /// ApplicationData/"Velvito Calmelix"/application name, created when missing.
        /// </summary>
        public static string getBaseStoragePath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                StorageCompanyFolder, getApplicationName());
            // CreateDirectory does nothing when the folder already exists, so this is safe on
            // every call.
            Directory.CreateDirectory(path);
            return path;
        }

        public static string getSettingsFileName()
        {
            return "settings.xml";
        }

        public static string getSettingsFilePath()
        {
            return getDataFile(getSettingsFileName(), "<settings><GlobalSettings/></settings>");
        }

        public static string getCatalogPath()
        {
            // Unlike the data files below, this file is not created when missing.
            return Path.Combine(getBaseStoragePath(), "catalog.xml");
        }

        public static string getSubscriptionPath()
        {
            return getDataFile("subscriptions.xml", "<subscriptions/>");
        }

        public static string getEventLogPath()
        {
            return getDataFile("events.xml", "<events/>");
        }

        public static string getCRMFilePath()
        {
            return getDataFile("crm.xml", "<CRM/>");
        }

        public static string getRoverLogFilePath(string printAppID)
        {
            // Every publication id maps to the same roverlog.xml file.
            return getDataFile("roverlog.xml", "<logs></logs>");
        }

        // A data file that is loaded before it is written, created in its plainest empty form.
        private static string getDataFile(string fileName, string emptyContent)
        {
            string path = Path.Combine(getBaseStoragePath(), fileName);
            if (!File.Exists(path))
                File.WriteAllText(path, GLOBAL_VALS.XML_ENCODING_NODE + emptyContent);
            return path;
        }

        public static string GetTempLocation()
        {
            string path = Path.Combine(getBaseStoragePath(), "temp");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Where a publication's content PDF is downloaded to; unique adds a time stamp.
        /// </summary>
        public static string getTempPDFPath(string printAppID, bool bUnique, bool bDeleteExisting)
        {
            // The stamp adds 17 digits down to milliseconds, so two calls in the same millisecond
            // get the same name.
            string name = printAppID + (bUnique ? "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") : "") + ".pdf";
            string path = Path.Combine(GetTempLocation(), name);
            // Without bDeleteExisting, an existing file at this path is left for the caller.
            if (bDeleteExisting && File.Exists(path))
                File.Delete(path);
            return path;
        }

        public static string GetUpdater_LocalPath()
        {
            string path = Path.Combine(getBaseStoragePath(), "updater");
            Directory.CreateDirectory(path);
            // The trailing separator lets callers append a file name directly.
            return path + Path.DirectorySeparatorChar;
        }
        #endregion

        // The folder this library was installed in (not a shadow copy of it).
        private static string AssemblyFolder()
        {
            // Uri.LocalPath turns the file: URI from CodeBase into an ordinary path.
            return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        #region identity and versions
        public static string GetApplicationGUID()
        {
            return new Settings("").ApplicationGUID;
        }

        public static string Get_CurrentAppVersion(Settings settings)
        {
            // A non-empty stored Version_Current takes precedence over the assembly's own version.
            if (settings != null && !string.IsNullOrEmpty(settings.Version_Current))
                return settings.Version_Current;
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string Get_LastCheckedAppVersion()
        {
            return new Settings("").Version_LastChecked;
        }

        public static string GetRoverBaseURL(Settings settings)
        {
            if (settings == null)
                settings = new Settings("");
            // A configured RoverURL overrides the built-in address and is trimmed of surrounding
            // whitespace.
            string url = string.IsNullOrEmpty(settings.RoverURL) ? RoverProductionURL : settings.RoverURL.Trim();
            // Trailing slashes are removed so callers can append "/" and a path without doubling
            // it.
            return url.TrimEnd('/');
        }

        public static string GetRoveServerShortName(Settings settings)
        {
            // Throws UriFormatException if the base URL is not an absolute address.
            return new Uri(GetRoverBaseURL(settings)).Host;
        }

        public static string Get_Scheduler_Path()
        {
            return Get_EXE_Path("pelneTix");
        }

        /// <summary>
        /// Path of one of the programs: beside this library when installed, or in its own build folder.
        /// </summary>
        public static string Get_EXE_Path(string programName)
        {
            string here = AssemblyFolder();
            // The first candidate is the installed layout beside this library; the second is a
            // sibling build folder named after the program.
            foreach (string path in new[] { Path.Combine(here, programName + ".exe"),
                                            Path.Combine(here, "..", programName, programName + ".exe") })
            {
                if (File.Exists(path))
                    return Path.GetFullPath(path);
            }
            // An empty string, not null, means the program was found in neither place.
            return "";
        }
        #endregion

        #region files and web
        public static bool doesFileExist(string path)
        {
            return File.Exists(path);
        }

        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
                // This is also true when the file did not exist.
                return true;
            }
            catch (Exception e)
            {
                LogException("DeleteFile " + path, e);
                return false;
            }
        }

        public static string GetFileExtension(string path)
        {
            return Path.GetExtension(path);
        }

        /// <summary>
        /// The file name at the end of a URL or path.
        /// </summary>
        public static string StripOffPrependedDirectory(string url)
        {
            // LastIndexOfAny returns -1 when there is no separator, which gives 0 and the whole
            // string; "a/b\c.png" gives "c.png". A null argument throws.
            return url.Substring(url.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }

        public static void WriteStreamToFile(Stream stream, string path)
        {
            using (FileStream file = File.Create(path))
                stream.CopyTo(file);
        }

        /// <summary>
        /// Downloads a web address (or a file: address or local path) to a local file.
        /// </summary>
        public static bool DownloadWebFile_ToLocalFile(string url, string localFile, bool useCredentials = false,
            string user = "", string password = "", UpdateUI_Delegate UIstatusCallback = null)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (useCredentials)
                        client.Credentials = new NetworkCredential(user, password);
                    // WebClient also handles file: URIs, and new Uri(...) turns an absolute local
                    // path into one.
                    client.DownloadFile(new Uri(url), localFile);
                }
                return true;
            }
            catch (Exception e)
            {
                LogException("DownloadWebFile_ToLocalFile " + url, e);
                // Errors are logged and reported to the optional callback as UNKNOWN_ERROR; the
                // method returns false rather than throwing.
                if (UIstatusCallback != null)
                    UIstatusCallback.Invoke(e.Message, false, ROVER_RESULT.UNKNOWN_ERROR, false);
                return false;
            }
        }

        // The record of a subscription's PDF fetched ahead of its print: date, job id and file.
        private static string DownloadRecordPath(string printAppID)
        {
            return Path.Combine(GetTempLocation(), printAppID + ".downloaded");
        }

        public static void RecordPDFWasDownloaded(string printAppID, string jobID, string pdfPath)
        {
            // The three lines are today's date, the job id and the PDF path;
            // WasPdfAlreadyDownloaded_Today relies on this order.
            File.WriteAllLines(DownloadRecordPath(printAppID),
                new[] { DateTime.Today.ToString("yyyy-MM-dd"), jobID, pdfPath });
        }

        public static void UnRecordPDFWasDownloaded(string printAppID)
        {
            DeleteFile(DownloadRecordPath(printAppID));
        }

        /// <summary>
        /// True, with its job id and file, when the PDF was fetched today and is still there.
        /// </summary>
        public static bool WasPdfAlreadyDownloaded_Today(string printAppID, ref string jobID, ref string pdfPath)
        {
            string record = DownloadRecordPath(printAppID);
            if (!File.Exists(record))
                return false;
            string[] lines = File.ReadAllLines(record);
            // The record is ignored, leaving jobID and pdfPath unchanged, when it has fewer than
            // three lines, was written on an earlier day, or names a PDF that is gone.
            if (lines.Length < 3 || lines[0] != DateTime.Today.ToString("yyyy-MM-dd") || !File.Exists(lines[2]))
                return false;
            jobID = lines[1];
            pdfPath = lines[2];
            return true;
        }
        #endregion

        #region XML
        public static object GetObjectFromXElement(XElement element, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            // The element's name must match the root name XmlSerializer expects for the type, or
            // Deserialize throws InvalidOperationException.
            using (XmlReader reader = element.CreateReader())
                return serializer.Deserialize(reader);
        }

        /// <summary>
        /// Serializes an object to a plain element of the given name, without namespaces.
        /// </summary>
        public static XElement createElement(object value, string elementName)
        {
            XmlSerializer serializer = new XmlSerializer(value.GetType(), new XmlRootAttribute(elementName) { Namespace = "" });
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
            // default xsi and xsd declarations.
            namespaces.Add("", "");
            XDocument doc = new XDocument();
            using (XmlWriter writer = doc.CreateWriter())
                serializer.Serialize(writer, value, namespaces);
            return doc.Root;
        }
        #endregion

        #region resources and regional settings
        /// <summary>
        /// A string resource by key; a key that has none is given back as it is.
        /// </summary>
        public static string GetResourceString(string key)
        {
            // ResourceManager.GetString returns null for an unknown key, and that null is replaced
            // by the key itself.
            return ResourceAppTrac.ResourceManager.GetString(key, ResourceAppTrac.Culture) ?? key;
        }

        public static string GetResourceString(ROVER_RESULT result)
        {
            if (result == ROVER_RESULT.NO_NETWORK)
                return ResourceAppTrac.rover_NoNetwork;
            if (result == ROVER_RESULT.BAD_CERTIFICATE)
                return ResourceAppTrac.rover_BadCertificate;
            // Any result other than the two above uses the generic server error text with the
            // result passed as its format argument.
            return string.Format(ResourceAppTrac.rover_ServerError, result);
        }

        public static string GetRegionalLanguage()
        {
            string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // "iv" is the invariant culture's two-letter code, and it is reported as English.
            return language == "iv" ? "en" : language;
        }

        public static string GetRegionalCountry()
        {
            // A neutral or invariant culture has no region, and RegionInfo would throw for it, so
            // "US" is returned instead.
            return CultureInfo.CurrentCulture.IsNeutralCulture || CultureInfo.CurrentCulture.Name == ""
                ? "US" : new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName;
        }
        #endregion

        #region misc
        public static bool IsNumeric(string value, out int number)
        {
            // Uses the current culture, so "12.5" and values beyond the int range give false with
            // number set to 0.
            return int.TryParse(value, out number);
        }

        public static int ConvertToInches(double value, ContentSettings.ImageSizeMeasure measure)
        {
            // Math.Round uses banker's rounding here, so 2.5 inches becomes 2. For example, 50.8
            // mm gives 2, 7 cm gives 2.756 which rounds to 3, and 300 pixels at 96 per inch gives
            // 3.125 which rounds to 3.
            switch (measure)
            {
                case ContentSettings.ImageSizeMeasure.mm: return (int)Math.Round(value / 25.4);
                case ContentSettings.ImageSizeMeasure.cm: return (int)Math.Round(value / 2.54);
                case ContentSettings.ImageSizeMeasure.pixels: return (int)Math.Round(value / 96);
                // Any other measure is taken as already being in inches and is only rounded.
                default: return (int)Math.Round(value);
            }
        }

        /// <summary>
        /// Fetches the publications' splash images that are not stored yet.
        /// </summary>
        public static void CheckForNewSplashImages()
        {
            new Catalog().getAllApps().PreLoadSplashimages();
        }

        /// <summary>
        /// Another running instance of this program, or null.
        /// </summary>
        public static Process PriorProcess()
        {
            Process current = Process.GetCurrentProcess();
            // Matching is by process name, excluding this process's id; if several match, the
            // first one returned is used.
            return Process.GetProcessesByName(current.ProcessName).FirstOrDefault(p => p.Id != current.Id);
        }

        public static void ActivateProcess(Process process)
        {
            const int SW_RESTORE = 9;
            // Restoring first brings a minimized window back before it is made the foreground
            // window.
            ShowWindow(process.MainWindowHandle, SW_RESTORE);
            SetForegroundWindow(process.MainWindowHandle);
        }

        public static WindowWrapper GetParentWindowforADialog()
        {
            // The desktop window handle serves as the owner for dialogs.
            return new WindowWrapper(GetDesktopWindow());
        }
        #endregion
    }
}
