/*
 * Reads and writes the application's XML settings file, mapping the GlobalSettings element onto
 * scalar properties of a Settings object and the printApps and printers elements onto its
 * print-app and printer lists. loadSettings picks the path, parses the file once and passes the
 * same XDocument to three loaders. loadGlobalSettings fills defaults for missing or empty values
 * and then calls save. save re-reads the file from the default path, updates or appends each
 * global element, rebuilds both list elements from the Settings iterators and writes the file
 * back. The loaders and save catch their own exceptions and report failure as false; all but
 * IsLoggingTurnedOn log it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace braleLix
{
    /// <summary>
    /// Holds no fields, so nothing is cached between calls: every load or save goes back to the
    /// file on disk, and the Settings object passed in is the only shared state.
    /// </summary>
    static class SettingsDAC
    {
        /// <summary>
        /// Builds a fresh printApps element with one printApp child per entry from
        /// settings.PrintAppSettingsIterator(), using the serialized form of a default
        /// PrintAppSettings as the template for each child.
        /// </summary>
        private static XElement createXPrintAppsCollection(Settings settings)
        {
            XElement printApps = new XElement("printApps");
            try
            {
                // The template is a default instance, so any child element the loop below does not
                // overwrite keeps the default object's value in every saved entry.
                PrintAppSettings printAppSettings = new PrintAppSettings();
                XmlSerializer mySerializer = new XmlSerializer(typeof(PrintAppSettings));
                StringBuilder sb = new StringBuilder();
                // XmlWriter.Create writes an XML declaration ahead of the element by default; the
                // string surgery below removes it together with the start tag's attributes.
                System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb);
                mySerializer.Serialize(writer, printAppSettings);

                writer.Flush();
                writer.Close();
                string xml = sb.ToString().Trim();
                // IndexOf returns -1 if the text has no "<printApp", and Substring(-1) then
                // throws, which the catch turns into an empty printApps element.
                int itemIndex = xml.IndexOf("<printApp");
                xml = xml.Substring(itemIndex);
                itemIndex = xml.IndexOf(">");
                // Example: the text <?xml version="1.0"?><printApp a="1"><x/></printApp> is cut to
                // start at <printApp, the next '>' closes that start tag, and the result is
                // <printApp><x/></printApp>, with no declaration or attributes.
                xml = "<printApp>" + xml.Substring(itemIndex + 1);

                StringReader stringReader = new StringReader(xml);
                XDocument document = XDocument.Load(stringReader);
                // Element returns the root only when it is named printApp; otherwise itemModel is
                // null and the first SetValue in the loop throws, but only if there is at least
                // one entry to write.
                XElement itemModel = document.Element("printApp");
                // One template element is reused: each pass overwrites the same five children
                // before adding it, so the values set here are the only ones that vary between
                // entries.
                foreach (PrintAppSettings px in settings.PrintAppSettingsIterator())
                {

                    itemModel.Element("printApp_ID").SetValue(px.printApp_ID.ToString());

                    itemModel.Element("isFavourite").SetValue(px.isFavourite.ToString());
                    itemModel.Element("has_subscription").SetValue(px.has_subscription.ToString());


                    itemModel.Element("isSubscriptionOn").SetValue(px.isSubscriptionOn.ToString());
                    // last_printdate is passed as a DateTime rather than through ToString, so
                    // SetValue writes it in XML date form, which the (DateTime) cast in
                    // loadPrintAPPSettings reads back.
                    itemModel.Element("last_printdate").SetValue(px.last_printdate);
                    printApps.Add(itemModel);


                }
            }
            catch (Exception ex)
            {
                // The element is still returned after a failure, holding whatever entries were
                // added before it, and save writes that in place of the list already in the file.
                Utilities.LogException("Error creating print App settings", ex, "");
            }
            return printApps;
        }

        /// <summary>
        /// Same template approach as createXPrintAppsCollection, for the printers list: the
        /// serialized default PrinterModelInfo is trimmed to a bare &lt;printer&gt; element and
        /// filled once per entry from settings.PrinterInfoIterator().
        /// </summary>
        private static XElement createXPrintersCollection(Settings settings)
        {
            XElement printers = new XElement("printers");
            try
            {
                PrinterModelInfo pmodel = new PrinterModelInfo();
                XmlSerializer mySerializer = new XmlSerializer(typeof(PrinterModelInfo));
                StringBuilder sb = new StringBuilder();
                System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb);
                mySerializer.Serialize(writer, pmodel);

                writer.Flush();
                writer.Close();
                string xml = sb.ToString().Trim();
                int itemIndex = xml.IndexOf("<printer");
                xml = xml.Substring(itemIndex);
                itemIndex = xml.IndexOf(">");
                xml = "<printer>" + xml.Substring(itemIndex + 1);

                StringReader stringReader = new StringReader(xml);
                XDocument document = XDocument.Load(stringReader);
                XElement itemModel = document.Element("printer");
                foreach (PrinterModelInfo px in settings.PrinterInfoIterator())
                {
                    // A null name, model, serial_number or manafacturer makes ToString throw; the
                    // catch then returns only the printers added before that entry.
                    itemModel.Element("name").SetValue(px.name.ToString());
                    itemModel.Element("model").SetValue(px.model.ToString());
                    itemModel.Element("serial_number").SetValue(px.serial_number.ToString());
                    itemModel.Element("manafacturer").SetValue(px.manafacturer.ToString());

                    printers.Add(itemModel);
                }
            }
            catch (Exception ex)
            {
                Utilities.LogException("Error creating printer node in settings file", ex, "");
            }
            return printers;
        }
        



        /// <summary>
        /// Loads every section of the settings file into settings and returns false only if an
        /// exception escapes here, mainly when the file cannot be found or parsed.
        /// </summary>
        public static bool loadSettings(Settings settings, string settingsPath="")
        {

            try
            {
                string sPath = "";
                // With no path the default settings file is used; otherwise the folder and file
                // name are joined with a backslash, so "D:\test" becomes "D:\test\" followed by
                // the settings file name.
                if (settingsPath == "")
                {
                    sPath = Utilities.getSettingsFilePath();
                }
                else
                {
                    Utilities.LogMessage("loadSettings() :settingsPath passed in = " + settingsPath, "", true);
                    sPath = settingsPath + @"\" + Utilities.getSettingsFileName();
                }

                // If this throws, none of the loaders run and settings is left as it was.
                XDocument xdocument = XDocument.Load(sPath);
                // The print apps and printers are loaded first: loading the global settings may save them all.
                loadPrintAPPSettings(xdocument, ref settings);
                loadPrinterInfoCollection(xdocument, ref settings);
                // The loaders' bool results are ignored, so loadSettings still returns true when
                // one of them failed. Any save triggered here writes to
                // Utilities.getSettingsFilePath(), not to the folder passed in as settingsPath.
                loadGlobalSettings(xdocument, ref settings);
            }
            catch (Exception ex)
            {
                Utilities.LogException("EXCEPTION : loadSettings() => " + ex.Message + ex.ToString(), "");
                return false;
            }
            return true;
        }



        /// <summary>
        /// Reads only the WriteDebugInfo flag, without touching a Settings object or logging
        /// anything; a missing file, missing element or unreadable value all give false.
        /// </summary>
        public static bool IsLoggingTurnedOn(string settingsPath = "")
        {
            bool res = false;
            try
            {
                string sPath = "";
                if (settingsPath == "")
                {
                    sPath = Utilities.getSettingsFilePath();
                }
                else
                {

                    sPath = settingsPath + @"\" + Utilities.getSettingsFileName();
                }

                XDocument xdocument = XDocument.Load(sPath);
                var gs = xdocument.Descendants("GlobalSettings");

                foreach (var x in gs)
                {
                    // When several GlobalSettings elements exist, the last one that has
                    // WriteDebugInfo decides. A value the bool cast cannot parse throws and the
                    // method returns false.
                    if (x.Element("WriteDebugInfo") != null) res = (bool)x.Element("WriteDebugInfo");

                }
            }
            catch
            {

            }
            return res;
        }
        /// <summary>
        /// Each property is first set to its default and then overwritten from the matching child
        /// element; bSave records whether any element was missing (or empty, for the ID and GUID
        /// values) so the file can be completed by one save at the end.
        /// </summary>
        public static bool loadGlobalSettings(XDocument xdocument, ref Settings settings)
        {

            try
            {
               
                bool bSave = false;
                // With no GlobalSettings element the loop does not run, settings keeps its current
                // values and nothing is saved. With several, each pass overwrites the last, and
                // save then fails on its Single() calls.
                var gs = xdocument.Descendants("GlobalSettings");
                foreach (var x in gs)
                {
                    // A file without the Comments element is saved again so that save can insert
                    // the header; once it exists this check no longer forces a save.
                    if (x.Element("Comments") == null) bSave = true;
             

                    settings.SchedulerStartup_ShowPrintDialog = false;
                    if (x.Element("SchedulerStartup_ShowPrintDialog") != null)
                    {
                        settings.SchedulerStartup_ShowPrintDialog = (bool)x.Element("SchedulerStartup_ShowPrintDialog");
                    }
                    else
                    {
                        bSave = true;
                    }

                    settings.WriteDebugInfo = false;
                    if (x.Element("WriteDebugInfo") != null)
                    {
                        settings.WriteDebugInfo = (bool)x.Element("WriteDebugInfo");
                    }
                    else
                    {
                        bSave = true;
                    }

                    settings.SchedulerStartupDefaultAction = eScheduledDeliveries_DefaultProcessing.Print;
                    if (x.Element("SchedulerStartupDefaultAction") != null)
                    {
                        // Enum.Parse ignores case, but text that names no member throws: the
                        // method returns false, no save happens, and properties after this one
                        // keep whatever values settings already held.
                        settings.SchedulerStartupDefaultAction =   (eScheduledDeliveries_DefaultProcessing)Enum.Parse(typeof(eScheduledDeliveries_DefaultProcessing), x.Element("SchedulerStartupDefaultAction").Value, true);
                    }
                    else
                    {
                        bSave = true;
                    }


                    settings.GetRoverCatalogOnStartup = false;
                    if (x.Element("GetRoverCatalogOnStartup") != null)
                    {
                        settings.GetRoverCatalogOnStartup = (bool)x.Element("GetRoverCatalogOnStartup");
                    }
                    else
                    {
                        bSave = true;
                    }

                    // An empty Rover_GroupID is treated the same as a missing one: the property
                    // stays "" and the file is rewritten.
                    settings.Rover_GroupID = "";
                    if (x.Element("Rover_GroupID") != null)
                    {
                        if ((string)x.Element("Rover_GroupID") != "")
                        {
                            settings.Rover_GroupID = (string)x.Element("Rover_GroupID");
                        }
                        else
                        {
                            bSave = true;
                        }
                    }
                    else
                    {
                        bSave = true;
                    }

                    settings.Rover_PrintAppID = "";
                    if (x.Element("Rover_PrintAppID") != null)
                    {
                        if ((string)x.Element("Rover_PrintAppID") != "")
                        {
                            settings.Rover_PrintAppID = (string)x.Element("Rover_PrintAppID");
                        }
                        else
                        {
                            bSave = true;
                        }
                    }
                    else
                    {
                        bSave = true;
                    }

                    settings.ShowMinutes = false;
                    if (x.Element("ShowMinutes") != null)
                    {
                        settings.ShowMinutes = (bool)x.Element("ShowMinutes");
                    }
                    else
                    {
                        bSave = true;
                    }

                    // A new GUID is generated up front and kept only when the file has none, and
                    // bSave makes it persistent. Example: a file without ApplicationGUID gets a
                    // new value here, save writes it, and the next load reads that same value
                    // back.
                    settings.ApplicationGUID = Guid.NewGuid().ToString();
                    if (x.Element("ApplicationGUID") != null)
                    {
                        if ((string)x.Element("ApplicationGUID") != "")
                        {
                            settings.ApplicationGUID = (string)x.Element("ApplicationGUID");
                        }
                        else
                        {
                            bSave = true;
                        }
                    }
                    else
                    {
                        bSave = true;
                    }


                    settings.OptIn = false;
                    if (x.Element("OptIn") != null)
                    {
                        settings.OptIn = (bool)x.Element("OptIn");
                    }
                    else
                    {
                        bSave = true;
                    }


                    // The back-off minutes are kept as text with "30" as the default; nothing here
                    // checks that the stored value is a number.
                    settings.SchedulingRandomBackOffMins = "30";
                    if (x.Element("SchedulingRandomBackOffMins") != null)
                    {
                        settings.SchedulingRandomBackOffMins = (string)x.Element("SchedulingRandomBackOffMins");

                    }
                    else
                    {
                        bSave = true;
                    }


                    settings.ContentURL = "";
                    if (x.Element("ContentURL") != null)
                    {
                        settings.ContentURL = (string)x.Element("ContentURL");

                    }
                    else
                    {
                        bSave = true;
                    }

                    settings.RoverURL = "";
                    if (x.Element("RoverURL") != null)
                    {
                        settings.RoverURL = (string)x.Element("RoverURL");
                    }
                    else
                    {
                        bSave = true;
                    }


                    settings.CatalogURL = "";
                    if (x.Element("CatalogURL") != null)
                    {
                        settings.CatalogURL = (string)x.Element("CatalogURL");
                    }
                    else
                    {
                        bSave = true;
                    }


                    settings.Version_Current = "";
                    if (x.Element("Version_Current") != null)
                    {
                        settings.Version_Current = (string)x.Element("Version_Current");
                    }
                    else
                    {
                        bSave = true;
                    }

                    settings.Version_LastChecked = "";
                    if (x.Element("Version_LastChecked") != null)
                    {
                        settings.Version_LastChecked = (string)x.Element("Version_LastChecked");

                    }
                    else
                    {
                        bSave = true;
                    }


                    settings.Update_Postponed = false;
                    if (x.Element("Update_Postponed") != null)
                    {
                        settings.Update_Postponed = (bool)x.Element("Update_Postponed");
                    }
                    else
                    {
                        bSave = true;
                    }


                    // This is the one flag that defaults to true when the element is absent.
                    settings.DeleteDownloadedPDF = true;
                    if (x.Element("DeleteDownloadedPDF") != null)
                    {
                        settings.DeleteDownloadedPDF = (bool)x.Element("DeleteDownloadedPDF");
                    }
                    else
                    {
                        bSave = true;
                    }
                }
                // save rewrites the whole file from settings, including both lists, so it writes
                // back the print apps and printers already loaded into settings.
                if (bSave) save(settings);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Exception : SettingsDAC.loadGlobalSettings() ", ex, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one PrintAppSettings to settings for every printApp element found under printApps;
        /// child elements that are missing leave the values a new PrintAppSettings starts with.
        /// </summary>
        public static bool loadPrintAPPSettings(System.Xml.Linq.XDocument xdocument, ref Settings settings)
        {

            try
            {

                // A file without printApps adds nothing and still returns true.
                if (xdocument.Descendants("printApps").Count() > 0)
                {
                    var printApps = xdocument.Descendants("printApps").Descendants("printApp");
                    foreach (var pa in printApps)
                    {
                        PrintAppSettings appSettings = new PrintAppSettings();
                        if (pa.Element("printApp_ID") != null) appSettings.printApp_ID = pa.Element("printApp_ID").Value;
                        if (pa.Element("isFavourite") != null) appSettings.isFavourite = (bool)pa.Element("isFavourite");
                        if (pa.Element("has_subscription") != null) appSettings.has_subscription = (bool)pa.Element("has_subscription");
                        if (pa.Element("isSubscriptionOn") != null) appSettings.isSubscriptionOn = (bool)pa.Element("isSubscriptionOn");
                        // Text that the bool or DateTime casts cannot parse throws here; entries
                        // already passed to settings stay added and the method returns false.
                        if (pa.Element("last_printdate") != null) appSettings.last_printdate = (DateTime)pa.Element("last_printdate");
                        // Entries are appended to settings, so each call adds every entry in the
                        // file once more.
                        settings.AddPrintAppSettings(appSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.LogException("Error loading PrintAPP Settings", ex, "");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds one PrinterModelInfo per printer element under printers. Values are copied as raw
        /// strings, so unlike the print-app loader no child can fail to parse; missing children
        /// leave the object's initial values.
        /// </summary>
        public static bool loadPrinterInfoCollection(System.Xml.Linq.XDocument xdocument, ref Settings settings)
        {

            try
            {

                if (xdocument.Descendants("printers").Count() > 0)
                {
                    var printers = xdocument.Descendants("printers").Descendants("printer");
                    foreach (var pr in printers)
                    {
                        PrinterModelInfo m = new PrinterModelInfo();
                        if (pr.Element("name") != null) m.name = pr.Element("name").Value ;
                        if (pr.Element("model") != null) m.model = pr.Element("model").Value;
                        if (pr.Element("serial_number") != null) m.serial_number = pr.Element("serial_number").Value;
                        if (pr.Element("manafacturer") != null) m.manafacturer = pr.Element("manafacturer").Value;
                        settings.AddPrinterInfo(m);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.LogException("Error loading PrintAPP Settings", ex, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Merges the current settings into the existing file rather than writing a new one. The
        /// file is read from the default path, global elements are updated or appended, both list
        /// elements are replaced, and the document is written only at the end. Any exception before
        /// that leaves the file on disk unchanged and returns false.
        /// </summary>
        public static bool save(Settings settings)
        {
            bool res = false;
            string sDebugInfo="save..";
          
            try
            {
                string sPath = Utilities.getSettingsFilePath();
                // The file must already exist and parse; save never creates one from scratch.
                XDocument xdocument = XDocument.Load(sPath);
                sDebugInfo += "sPath=" + sPath + Environment.NewLine;
                sDebugInfo += "xdocument = " + xdocument.ToString() + Environment.NewLine;

                //Create a comment header 
                sDebugInfo += "Save Comments Header " + Environment.NewLine;

                // Single() throws when there is no GlobalSettings element or more than one, which
                // aborts the save.
                if (xdocument.Descendants("GlobalSettings").Single().Element("Comments") == null)
                {
                    // AddFirst keeps the header ahead of the other settings. The header is stored
                    // as the text of the Comments element, so it is escaped inside that element
                    // rather than written as an XML comment node.
                    xdocument.Descendants("GlobalSettings").Single().AddFirst(new XElement("Comments", BuildCommentHeader()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("Comments").SetValue(BuildCommentHeader());
                }

                //Create (or Update) a node to the settings file
                sDebugInfo += "Save SchedulerStartup_ShowPrintDialog " + Environment.NewLine;
                // Each setting follows the same rule: an existing element is updated in place and
                // keeps its position, and a missing one is appended after the last child of
                // GlobalSettings.
                if (xdocument.Descendants("GlobalSettings").Single().Element("SchedulerStartup_ShowPrintDialog") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("SchedulerStartup_ShowPrintDialog", settings.SchedulerStartup_ShowPrintDialog.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("SchedulerStartup_ShowPrintDialog").SetValue(settings.SchedulerStartup_ShowPrintDialog.ToString());
                }

                //Create (or Update) a node to the settings file
                sDebugInfo += "Save SchedulerStartupDefaultAction " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("SchedulerStartupDefaultAction") == null)
                {
                    // The enum is stored by member name, which the case-insensitive Enum.Parse in
                    // loadGlobalSettings reads back.
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("SchedulerStartupDefaultAction", settings.SchedulerStartupDefaultAction.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("SchedulerStartupDefaultAction").SetValue(settings.SchedulerStartupDefaultAction.ToString());
                }

                //Create (or Update) a node to the settings file
                sDebugInfo += "Save WriteDebugInfo " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("WriteDebugInfo") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("WriteDebugInfo", settings.WriteDebugInfo.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("WriteDebugInfo").SetValue(settings.WriteDebugInfo.ToString());
                }

                //Create (or Update) a node to the settings file
                sDebugInfo += "Save GetRoverCatalogOnStartup " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("GetRoverCatalogOnStartup") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("GetRoverCatalogOnStartup", settings.GetRoverCatalogOnStartup.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("GetRoverCatalogOnStartup").SetValue(settings.GetRoverCatalogOnStartup.ToString());
                }

                //Create (or Update) a node to the settings file
                sDebugInfo += "Save Rover_GroupID " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("Rover_GroupID") == null)
                {
                    // The string properties must be non-null: ToString on a null string throws and
                    // aborts the whole save. After loadGlobalSettings they never are, since it
                    // sets each one to a default or to element text.
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("Rover_GroupID", settings.Rover_GroupID.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("Rover_GroupID").SetValue(settings.Rover_GroupID.ToString());
                }

                //Create (or Update) a node to the settings file
                sDebugInfo += "Save Rover_PrintAppID " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("Rover_PrintAppID") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("Rover_PrintAppID", settings.Rover_PrintAppID.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("Rover_PrintAppID").SetValue(settings.Rover_PrintAppID.ToString());
                }

                sDebugInfo += "Save ShowMinutes " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("ShowMinutes") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("ShowMinutes", settings.ShowMinutes.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("ShowMinutes").SetValue(settings.ShowMinutes.ToString());
                }


                sDebugInfo += "Save ApplicationGUID " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("ApplicationGUID") == null)
                {
                    // Writing the GUID back is what makes one generated in loadGlobalSettings stay
                    // the same on later runs.
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("ApplicationGUID", settings.ApplicationGUID.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("ApplicationGUID").SetValue(settings.ApplicationGUID.ToString());
                }

                sDebugInfo += "Save OptIn " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("OptIn") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("OptIn", settings.OptIn.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("OptIn").SetValue(settings.OptIn.ToString());
                }

                sDebugInfo += "Save SchedulingRandomBackOffMins " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("SchedulingRandomBackOffMins") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("SchedulingRandomBackOffMins", settings.SchedulingRandomBackOffMins.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("SchedulingRandomBackOffMins").SetValue(settings.SchedulingRandomBackOffMins.ToString());
                }


                sDebugInfo += "Save ContentURL " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("ContentURL") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("ContentURL", settings.ContentURL.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("ContentURL").SetValue(settings.ContentURL.ToString());
                }


                sDebugInfo += "Save RoverURL " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("RoverURL") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("RoverURL", settings.RoverURL.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("RoverURL").SetValue(settings.RoverURL.ToString());
                }

                sDebugInfo += "Save CatalogURL " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("CatalogURL") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("CatalogURL", settings.CatalogURL.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("CatalogURL").SetValue(settings.CatalogURL.ToString());
                }


                sDebugInfo += "Save DeleteDownloadedPDF " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("DeleteDownloadedPDF") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("DeleteDownloadedPDF", settings.DeleteDownloadedPDF.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("DeleteDownloadedPDF").SetValue(settings.DeleteDownloadedPDF.ToString());
                }



                sDebugInfo += "Save Version_Current " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("Version_Current") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("Version_Current", settings.Version_Current.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("Version_Current").SetValue(settings.Version_Current.ToString());
                }

                sDebugInfo += "Save Version_LastChecked " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("Version_LastChecked") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("Version_LastChecked", settings.Version_LastChecked.ToString()));
                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("Version_LastChecked").SetValue(settings.Version_LastChecked.ToString());
                }

                sDebugInfo += "Save Update_Postponed " + Environment.NewLine;
                if (xdocument.Descendants("GlobalSettings").Single().Element("Update_Postponed") == null)
                {
                    xdocument.Descendants("GlobalSettings").Single().Add(new XElement("Update_Postponed", settings.Update_Postponed.ToString()));

                }
                else
                {
                    xdocument.Descendants("GlobalSettings").Single().Element("Update_Postponed").SetValue(settings.Update_Postponed.ToString());
                }

                sDebugInfo += "createXPrintAppsCollection:" + Environment.NewLine;
                // The list is rebuilt from settings on every save, so entries that settings no
                // longer holds disappear from the file.
                XElement printApps = createXPrintAppsCollection(settings);
                if (xdocument.Descendants("printApps").Count() > 0)
                {
                    // ReplaceWith swaps the old list element out whole; Single() throws if the
                    // file has more than one printApps element.
                    xdocument.Descendants("printApps").Single().ReplaceWith(printApps);
                }
                else
                {
                    // A file without printApps gets the list appended to a root element named
                    // settings; if there is no such root, Element returns null and the save fails.
                    xdocument.Element("settings").Add(printApps);
                }

                sDebugInfo += "createXPrintersCollection:" + Environment.NewLine;
                XElement printer = createXPrintersCollection(settings);
                if (xdocument.Descendants("printers").Count() > 0)
                {
                    xdocument.Descendants("printers").Single().ReplaceWith(printer);
                }
                else
                {
                    xdocument.Element("settings").Add(printer);
                }

                sDebugInfo += "xdocument.Save(sPath):" + Environment.NewLine;

                // This is the only write to disk, so the file is changed only when every step
                // above has succeeded.
                xdocument.Save(sPath);
                res = true;

              

            }
            catch (Exception ex)
            {
                Utilities.LogException("Exception : SettingsDAC.save() ", ex, "");
                return false;
            }
            return res;
        }

        /// <summary>
        /// Returns the explanatory text that save places in the Comments element. It is wrapped in
        /// &lt;!-- and --&gt; markers and lists the accepted values for the global settings.
        /// </summary>
        public static string BuildCommentHeader()
        {
            string crlf = Environment.NewLine;
            string h = "<!--";
            h = h + " Allowable values are as follows :  " + Environment.NewLine;
            h = h + " (Values can be True or False except where otherwise stated  " + Environment.NewLine;
            h = h + "   SchedulerStartup_ShowPrintDialog : True or false" + crlf;
            h = h + "          | True  : When missed deliveries exist the scheduler window will be displayed as login" + crlf;
            h = h + "          | False : When missed deliveries exist the scheduler window  will be hidden at login" + crlf;
            // The action names come from Enum.GetNames and are joined with commas and no spaces,
            // so the header follows the enum when members are added or renamed.
            h = h + "   SchedulerStartupDefaultAction :" + string.Join(",", Enum.GetNames(typeof(eScheduledDeliveries_DefaultProcessing)))+ crlf;
            h = h + "          | When missed deliveries exist (and if scheduler window is hidden) the missed deliveries will be automatically printed or skipped" + crlf;
            h = h + "   SchedulingRandomBackOffMins :  integer representing minutes  " + crlf;
            h = h + "          | Number of minutes to wait before attempting to download PDF. IF time to print < 30 minutes this value is ignored and the pdf is fetched straight away (therefore this really only applies when prefetching the document  the hour before the print due time)" + crlf;
            h = h + "   RoverURL : Rover URL to use that overrides the production URL hardcoded into the application" + crlf;
            h = h + "   CatalogURL : Alternative LocalFile path to 'Download' catalog from (instead of rover). " + crlf;
            h = h + "   ContentURL : Alternative LocalFile path for downloading content, (instead of rover). " + crlf;
            h = h + "          | This can be set to a local folder : This app will then iterate this folder and print all PDFs found in folder. Useful for testing the printing of multiple PDFs to verify they print correctly" + crlf;


            h = h + "   Version_Current : Current version of installed software  " + crlf;
            h = h + "   Version_LastChecked : LastVersion we checked against  " + crlf;
            h = h + "   Update_Postponed : indicates if the user has postponed a software update (ie if user clicked 'later'  on the updated screen then they have postponed software update  " + crlf;
            h = h + "         | yes : user has postponed update so updater will run every  'catalog.update-postponed-frequency days  " + crlf;
            h = h + "         | no : user has not postponed update so updater will run every  'catalog.update-frequency' days  " + crlf;

            // The text ends with a line break after the closing marker, so it is never empty and
            // always ends with Environment.NewLine.
            h = h + " -->" + crlf;
            return h;


        }





    }
}
