/*
 * Loads the catalog XML from the catalog file path or from a supplied string, turns every
 * publication element into a typed print app object, and attaches the optional meta and
 * bpw-group-data blocks, using default instances when they are absent. Saving goes the other way:
 * objects are XML-serialized, reshaped into elements and spliced into a freshly loaded copy of the
 * file, which is then written back to the same path. Because each save reloads the file first, the
 * file and not any cached object holds the current state between calls. Every method catches and
 * logs its own exceptions and returns an empty object, null or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.IO;
using System.Windows.Forms;

namespace braleLix
{
    static class PrintAppDAC
    {

        #region public functions

        /// <summary>
        /// gets all the publications from local MFG catalog.xml
        /// </summary>
        /// <returns></returns>
        public static PrintApps getPrintApps()
        {
            // Starts with an empty collection so callers still get a non-null result when loading
            // or parsing fails.
            PrintApps pApps = new PrintApps();
            try
            {
                // When the file cannot be loaded, getLocalCatalog returns a document with no root,
                // so the parse below finds no publications and yields an empty collection.
                XDocument xdocument = getLocalCatalog();
                pApps = getPrintApps(xdocument);
            }
            catch (Exception ex)
            {
                Utilities.LogException("PrintAppDAC:getPrintApps", ex);
            }
            return pApps;
        }

        public static PrintApps getPrintApps(string strXML)
        {
            PrintApps pApps = new PrintApps();
            try
            {
                // Parses catalog XML held in memory rather than on disk; malformed text throws
                // inside XDocument.Load and is logged here, returning the empty collection.
                StringReader sreader = new StringReader(strXML);
                XDocument xdocument = XDocument.Load(sreader);
                pApps = getPrintApps(xdocument);
            }
            catch (Exception ex)
            {
                Utilities.LogException("PrintAppDAC:getPrintApps", ex);
            }
            return pApps;
        }

        /// <summary>
        /// opens the local catalog file
        /// </summary>
        /// <returns></returns>
        private static XDocument getLocalCatalog()
        {
            // Stays as an empty, rootless document when the path lookup or load throws, so callers
            // never receive null.
            XDocument xDocument = new XDocument();

            string strfilePath = "";
            try
            {
                strfilePath = Utilities.getCatalogPath();
                xDocument = XDocument.Load(strfilePath);
            }
            catch (Exception ex)
            {
                Utilities.LogException("PrintAppDAC:getLocalCatalog Error loading Catalog from " + strfilePath, ex);
            }
            return xDocument;
        }

        /// <summary>
        /// gets All the publications from catalog
        /// </summary>
        /// <param name="xdocument"></param>
        /// <returns></returns>
        private static PrintApps getPrintApps(XDocument xdocument)
        {
            PrintApps printApps = new PrintApps();
            try
            {
                //publications list
                IEnumerable<XElement> xPrintApps = xdocument.Descendants("publication");
                printApps = getPrintAppsFromXlist(xPrintApps);
                // getPrintAppsFromXlist returns null when there are no publications: the catalog is
                // empty, and its meta and bpw-group-data are still read below.
                if (printApps == null)
                {
                    printApps = new PrintApps();
                }
                //load catalog metadata
                if (xdocument.Descendants("meta").Count() <= 0)
                {
                    printApps.metaData = new Publication_MetaData();
                }
                else
                {
                    XElement xpubMetaData = xdocument.Descendants("meta").First();
                    printApps.metaData = (Publication_MetaData)Utilities.GetObjectFromXElement(xpubMetaData, typeof(Publication_MetaData));
                }
                //load BPW-Group-data
                if (xdocument.Descendants("bpw-group-data").Count() <= 0)
                {
                    printApps.bpw_group_data = new BPW_Group_data();
                }
                else
                {
                    XElement xpubBPWData = xdocument.Descendants("bpw-group-data").First();
                    printApps.bpw_group_data = (BPW_Group_data)Utilities.GetObjectFromXElement(xpubBPWData, typeof(BPW_Group_data));
                }


            }
            catch (Exception ex)
            {
                Utilities.LogException("PrintAppDAC:getPrintApps", ex);
            }
            return printApps;

        }

        /// <summary>
        /// Saves Catalog_metaData and Catalog_BPWGroupData
        /// </summary>
        /// <param name="Catalog_metaData"></param>
        /// <param name="Catalog_BPWGroupData"></param>
        /// <returns></returns>
        public static bool SaveCatalogMetaBPWData(Publication_MetaData Catalog_metaData, BPW_Group_data Catalog_BPWGroupData)
        {
            bool retVal = false;
            try
            {
                // The save always rebuilds from the file on disk rather than from an in-memory
                // copy, so the new settings are merged with whatever publications the file holds
                // now.
                XDocument xdocument = null;

                XElement BPWElement = null;
                String strfilePath = Utilities.getCatalogPath();
                if (File.Exists(strfilePath))
                {
                    xdocument = XDocument.Load(strfilePath);
                    XElement xcatalog = xdocument.Element("publications");
                    // A root other than publications means the file cannot be merged; it is
                    // replaced by a new catalog built from the given settings, and any
                    // publications it held are not carried over.
                    if (xcatalog == null)
                    {
                        //catalog file is broken, create a new catalog
                        xdocument = createEmptyCatalog(Catalog_metaData,Catalog_BPWGroupData);
                    }
                    else
                    {
                        //catalog
                       XElement metaElement = Utilities.createElement(Catalog_metaData, "meta");
                        // The existence checks look only at direct children of the root, while the
                        // replacements below use the first match anywhere in the document.
                        if (xcatalog.Element("meta") == null)
                        {
                            xdocument.Element("publications").Add(metaElement);
                        }
                        else
                        {
                            xdocument.Descendants("meta").ElementAt(0).ReplaceWith(metaElement);
                        }
                        //bpw group data
                        BPWElement = Utilities.createElement(Catalog_BPWGroupData, "bpw-group-data");
                        if (xcatalog.Element("bpw-group-data") == null)
                        {
                            // This call always has a first child to work with, because the step
                            // above has just ensured that a meta element exists under the root. A
                            // new bpw-group-data block goes right after that first child, which is
                            // the meta element only if meta was already the first child.
                            xdocument.Element("publications").Elements().First().AddAfterSelf(BPWElement);
                        }
                        else
                        {
                            xdocument.Descendants("bpw-group-data").ElementAt(0).ReplaceWith(BPWElement);
                        }
                    }
                }
                else
                {
                    // With no file present, a fresh catalog is built that carries the given
                    // settings and no publications.
                    xdocument = createEmptyCatalog(Catalog_metaData, Catalog_BPWGroupData);
                }
                xdocument.Save(strfilePath);
                retVal = true;
            }
            catch (Exception ex)
            {
                //save failed
                Utilities.LogException("Error SaveCatalog MetaData", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Saves A Print app
        /// </summary>
        /// <param name="pApp"></param>
        /// <returns></returns>
        public static bool SavePrintApp(PrintApp pApp)
        {
            // Stays false when serialization returns null or any step throws, so false means the
            // file was not written.
            bool retVal = false;
            try
            {
                XDocument xdocument = null;

                //open the catalog
                String strfilePath = Utilities.getCatalogPath();
                // A missing file is replaced by an empty serialized catalog, so the first save
                // creates the file.
                if (File.Exists(strfilePath))
                {
                    xdocument = XDocument.Load(strfilePath);
                }
                else
                {
                    xdocument = createEmptyCatalog();
                }
                XElement pubElement = createPrintApp(pApp);
                if (pubElement != null)
                {
                    //update the old pubElement
                    IEnumerable<XElement> xPrintApps = xdocument.Descendants("publication").Where(x => (string)x.Element("publication-id") == pApp.printApp_ID);
                    if (xPrintApps.Count() > 0)
                    {
                        xdocument.Descendants("publication").Where(x => (string)x.Element("publication-id") == pApp.printApp_ID).Single().ReplaceWith(pubElement);
                    }
                    else
                    {
                        //add a new pub element
                        xdocument.Element("publications").Add(pubElement);
                    }
                    //save it back
                    xdocument.Save(strfilePath);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                //save failed
                Utilities.LogException("Error Saving PrintApp", ex);
            }
            return retVal;
        }

        #endregion

        #region private functions


        /// <summary>
        /// converts print app to an XElement
        /// </summary>
        /// <param name="pApp"></param>
        /// <returns></returns>
        private static XElement createPrintApp(PrintApp pApp)
        {
            XElement xpubapp = null;
            try
            {
                // Serializes the object's runtime type, so a RoverPrintApp keeps its extra members
                // in the output.
                XmlSerializer serializer = new XmlSerializer(pApp.GetType());
                StringBuilder sb = new StringBuilder();
                XmlWriter writer = XmlWriter.Create(sb);
                serializer.Serialize(writer, pApp);
                writer.Flush();
                writer.Close();
                //remove the xmlns the serializer attaches
                string xmlstring = sb.ToString().Trim();
                // Rebuilds the root opening tag as a bare publication tag. For example, the output
                // "<?xml ...?><publication xmlns:xsi=... xmlns:xsd=...><publication-id>..."
                // becomes "<publication><publication-id>...". The XML declaration and every root
                // attribute are dropped, so the element matches the plain publication elements
                // already in the catalog.
                int iIndex = xmlstring.IndexOf("<publication");
                // If the serialized text contains no "<publication", IndexOf returns -1, Substring
                // throws, and the method returns null after logging.
                xmlstring = xmlstring.Substring(iIndex);
                iIndex = xmlstring.IndexOf(">");

                xmlstring = "<publication>" + xmlstring.Substring(iIndex + 1);
                //loading the xml document
                StringReader sreader = new StringReader(xmlstring);
                XDocument xdocument = XDocument.Load(sreader);
                // Returns the element detached from this temporary document's use, ready to be
                // added to or replace an element in the catalog document.
                xpubapp = xdocument.Element("publication");

            }
            catch (Exception ex)
            {
                Utilities.LogException("Error Creating Publication", ex);
            }
            return xpubapp;
        }

        /// <summary>
        /// creates an empty catalog document
        /// </summary>
        /// <returns></returns>
        private static XDocument createEmptyCatalog(Publication_MetaData Catalog_metaData=null,BPW_Group_data Catalog_BPWGroupData=null)
        {
            // Stays null when serialization fails, so callers that then use the document throw and
            // end up in their own catch blocks.
            XDocument xdocument = null;
            try
            {
                PrintApps pApps = new PrintApps();
                // Null arguments keep the defaults created by the PrintApps constructor, so a call
                // with no arguments serializes a catalog with default settings and no entries.
                if (Catalog_metaData != null)
                {
                    pApps.metaData = Catalog_metaData;
                }
                if (Catalog_BPWGroupData != null)
                {
                    pApps.bpw_group_data = Catalog_BPWGroupData;
                }
                XmlSerializer serializer = new XmlSerializer(typeof(PrintApps));
                StringBuilder sb = new StringBuilder();
                XmlWriter writer = XmlWriter.Create(sb);
                serializer.Serialize(writer, pApps);
                writer.Flush();
                writer.Close();
                string xmlstring = sb.ToString().Trim();

                //loading the xml document
                StringReader sreader = new StringReader(xmlstring);
                xdocument = XDocument.Load(sreader);

            }
            catch (Exception ex)
            {
                Utilities.LogException("Error creating empty catalog", ex);
            }
            return xdocument;

        }

        /// <summary>
        /// converts x path results back to print apps
        /// </summary>
        /// <param name="xPrintApps"></param>
        /// <returns></returns>
        private static PrintApps getPrintAppsFromXlist(IEnumerable<XElement> xPrintApps)
        {
            // Null is returned for a null or empty list; getPrintApps then starts an empty catalog.
            PrintApps printApps = null;
            try
            {
                if (xPrintApps != null && xPrintApps.Count() > 0)
                {
                    printApps = new PrintApps();
                    foreach (XElement xPrintApp in xPrintApps)
                    {
                        PrintApp pApp = getPrintAppFromXElement(xPrintApp);
                        // A publication that fails to convert still adds a null entry, because
                        // getPrintAppFromXElement returns null instead of throwing.
                        printApps.Add(pApp);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.LogException("Error Getting printapps from xml list", ex);
            }
            return printApps;
        }

        private static ePrintAppType GetAppType(XElement xPrintApp)
        {
            // A missing PrintAppType element is treated as ROVER.
            ePrintAppType retVal = ePrintAppType.ROVER;
            if (xPrintApp.Element("PrintAppType") != null)
            {
                string strAppType = xPrintApp.Element("PrintAppType").Value;
                // The comparison ignores case, so "rover" and "Rover" both map to ROVER. Any other
                // text, including an empty value, maps to ALL.
                switch (strAppType.ToUpper())
                {
                    case "ROVER":
                        retVal = ePrintAppType.ROVER;
                        break;
                    default:
                        retVal = ePrintAppType.ALL;
                        break;
                }
            }
            else
            {
                retVal = ePrintAppType.ROVER;
            }
            return retVal;
        }
        /// <summary>
        /// converts x element to a print app
        /// </summary>
        /// <param name="xPrintApp"></param>
        /// <returns></returns>
        private static PrintApp getPrintAppFromXElement(XElement xPrintApp)
        {
            PrintApp pApp = null;
            try
            {
                ePrintAppType pAppType = GetAppType(xPrintApp);
                Type pAppObjectType = typeof(PrintApp);

                // Only ROVER entries are deserialized as RoverPrintApp; every other type,
                // including ALL, becomes the base PrintApp.
                if (pAppType == ePrintAppType.ROVER)
                {
                    pAppObjectType = typeof(RoverPrintApp);
                }

                pApp = (PrintApp)Utilities.GetObjectFromXElement(xPrintApp, pAppObjectType);

                //update all the contents
                foreach (Content content in pApp.contents)
                {
                    content.pub_id = pApp.printApp_ID;
                }
            }
            catch(Exception ex)
            {
                // Any failure, including a failed deserialization that leaves nothing to walk in
                // the loop above, is logged here, and the method returns null.
                Utilities.LogException("Error Getting printapp from xml element",ex);
            }
            return pApp;
        }

        #endregion


    }
}
