/*
 * Holds a publication catalog that XmlSerializer maps from a "publications" document, along with
 * the nested XML types for tags, images, sections, metadata and group data. PrintApps keeps three
 * members together: metadata, group data and the list of PrintApp entries. It can load them from
 * PrintAppDAC, either from local storage or from an XML string, and save them back. Once loaded,
 * the list can be sorted in place with the nested comparers. The filter methods return new
 * PrintApps instances that share the same PrintApp objects but have fresh default metadata. The
 * preload methods read image properties on each unexpired app.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

namespace braleLix
{
    /// <summary>
    /// XmlSerializer root for the whole catalog. The three element names below must match the child
    /// elements of "publications" for deserialization through PrintAppDAC to fill them.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "publications", Namespace = "")]
    public class PrintApps
    {
        [System.Xml.Serialization.XmlElement("meta")]
        public Publication_MetaData metaData { get; set; }

        [System.Xml.Serialization.XmlElement("bpw-group-data")]
        public BPW_Group_data bpw_group_data { get; set; }

        [System.Xml.Serialization.XmlElement("publication")]
        public List<PrintApp> printApps { get; set; }

        /// <summary>
        /// Orders apps by title using string.CompareTo, which compares by the current culture. When
        /// sortAsc is false the two operands are swapped, so the same comparison gives Z to A.
        /// </summary>
        public class NameComparer : System.Collections.Generic.IComparer<PrintApp>
        {
            public bool sortAsc { get; set; }

            public NameComparer(bool bSortAsc)
            {
                sortAsc = bSortAsc;
            }
            /// <summary>
            /// A null title on the left operand throws NullReferenceException. List.Sort wraps that
            /// in InvalidOperationException, and Sort below catches it and logs it.
            /// </summary>
            public int Compare(PrintApp x, PrintApp y)
            {
                string strA = x.title;
                string strB = y.title;

                if (sortAsc)
                {
                    strA = x.title;
                    strB = y.title;
                }
                else
                {
                    strA = y.title;
                    strB = x.title;
                }

                return strA.CompareTo(strB);
            }
        }

        /// <summary>
        /// Orders apps by appCreationDate. With sortAsc true the earlier date comes first; with
        /// false the operands are swapped so the latest comes first.
        /// </summary>
        public class DateComparer : IComparer<PrintApp>
        {
            public bool sortAsc { get; set; }

            public DateComparer(bool bSortAsc)
            {
                sortAsc = bSortAsc;
            }
            public int Compare(PrintApp x, PrintApp y)
            {
                DateTime dateA = x.appCreationDate;
                DateTime dateB = y.appCreationDate;

                if (sortAsc)
                {
                    dateA = x.appCreationDate;
                    dateB = y.appCreationDate;
                }
                else
                {
                    dateA = y.appCreationDate;
                    dateB = x.appCreationDate;
                }

                // Compares the two DateTime values directly and maps the result to -1, 1 or 0.
                // DateTime comparison uses ticks only and ignores Kind, so a local and a UTC value
                // with the same ticks count as equal.
                if (dateA < dateB)
                    return -1;
                else if (dateA > dateB)
                    return 1;
                else
                    return 0;
            }
        }


        /// <summary>
        /// Orders apps by rating_featured parsed as an integer. Any value that Utilities.IsNumeric
        /// rejects counts as 0.
        /// </summary>
        public class FeaturedComparer : IComparer<PrintApp>
        {
            public bool sortAsc { get; set; }

            public FeaturedComparer(bool bSortAsc)
            {
                sortAsc = bSortAsc;
            }

            /// <summary>
            /// Because a lower value returns 1, the higher rating comes first when sortAsc is true.
            /// Example: x has "5" and y has "2", so ratingA=5 and ratingB=2, the method returns -1,
            /// and x sorts before y. With sortAsc false the operands swap and y comes first.
            /// </summary>
            public int Compare(PrintApp x, PrintApp y)
            {
                int ratingA;

                if (!Utilities.IsNumeric(x.rating_featured, out ratingA))
                    ratingA = 0;

                int ratingB;

                if (!Utilities.IsNumeric(y.rating_featured, out ratingB))
                    ratingB = 0;

                if (sortAsc)
                {
                    ratingA = Utilities.IsNumeric(x.rating_featured, out ratingA) ? ratingA : 0;
                    ratingB = Utilities.IsNumeric(y.rating_featured, out ratingB) ? ratingB : 0;
                }
                else
                {
                    ratingA = Utilities.IsNumeric(y.rating_featured, out ratingA) ? ratingA : 0;
                    ratingB = Utilities.IsNumeric(x.rating_featured, out ratingB) ? ratingB : 0;
                }

                // The result is inverted relative to a plain numeric comparison. The direction a
                // caller sees therefore comes from this mapping combined with the operand swap
                // above.
                if (ratingA < ratingB)
                    return 1;
                else if (ratingA > ratingB)
                    return -1;
                else
                    return 0;

            }
        }

        /// <summary>
        /// Orders apps by rating_popular parsed as an integer. Text that Utilities.IsNumeric
        /// rejects is treated as 0, so such apps group with rank 0.
        /// </summary>
        public class PopularComparer : IComparer<PrintApp>
        {
            public bool sortAsc { get; set; }

            public PopularComparer(bool bSortAsc)
            {
                sortAsc = bSortAsc;
            }

            /// <summary>
            /// Same mapping as FeaturedComparer. Example: with sortAsc true, x has "1" and y has
            /// "3", so ratingA=1 and ratingB=3, the method returns 1, and y ("3") sorts before x.
            /// Larger values therefore lead when sortAsc is true.
            /// </summary>
            public int Compare(PrintApp x, PrintApp y)
            {
                int ratingA;

                if (!Utilities.IsNumeric(x.rating_popular, out ratingA))
                    ratingA = 0;

                int ratingB;

                if (!Utilities.IsNumeric(y.rating_popular, out ratingB))
                    ratingB = 0;

                if (sortAsc)
                {
                    ratingA = Utilities.IsNumeric(x.rating_popular, out ratingA) ? ratingA : 0;
                    ratingB = Utilities.IsNumeric(y.rating_popular, out ratingB) ? ratingB : 0;
                }
                else
                {
                    ratingA = Utilities.IsNumeric(y.rating_popular, out ratingA) ? ratingA : 0;
                    ratingB = Utilities.IsNumeric(x.rating_popular, out ratingB) ? ratingB : 0;
                }

                if (ratingA < ratingB)
                    return 1;
                else if (ratingA > ratingB)
                    return -1;
                else
                    return 0;

            }
        }

        /// <summary>
        /// Not serialized. It is computed on each read from the metadata text through
        /// Utilities.XMLDateToDateTime, with DateTime.MinValue passed as the second argument. It
        /// throws NullReferenceException if metaData has been set to null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime catalog_last_updated_timestamp { get { return Utilities.XMLDateToDateTime(this.metaData.last_updated_timestamp, DateTime.MinValue); } }

        /// <summary>
        /// Starts with an empty list and default metadata and group data. Code that reads these
        /// members right after construction, such as the filter results below or Log_AppsInfo,
        /// therefore does not meet a null.
        /// </summary>
        public PrintApps()
        {
            printApps = new List<PrintApp>();
            metaData = new braleLix.Publication_MetaData();
            bpw_group_data = new BPW_Group_data();
        }

       

        /// <summary>
        /// Writes the metadata and group data first, then each app in list order. It stops at the
        /// first app whose own saveLocally returns false: apps after it are not saved, but the
        /// metadata write has already happened.
        /// </summary>
        public bool saveLocally()
        {
            PrintAppDAC.SaveCatalogMetaBPWData(this.metaData, this.bpw_group_data);

            foreach (PrintApp pApp in printApps)
            {
                if (!pApp.saveLocally())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces all three members from the stored catalog. The assignments run only after
        /// getPrintApps returns, so if it throws, this instance keeps its previous contents.
        /// AppTrac_Exception passes through unchanged, and any other exception, including a
        /// NullReferenceException from a null result, is wrapped under the "ERR_GetAppsFailed" key.
        /// </summary>
        public bool LoadLocalCatalog()
        {
            bool returnval = false;
            try
            {
                PrintApps tmpPrintApps;
                tmpPrintApps = PrintAppDAC.getPrintApps();
                this.printApps = tmpPrintApps.printApps;
                this.metaData = tmpPrintApps.metaData;
                this.bpw_group_data = tmpPrintApps.bpw_group_data;
            }
            catch (AppTrac_Exception ex)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new AppTrac_Exception("ERR_GetAppsFailed", ex);
            }
            return returnval;
        }

        /// <summary>
        /// Like LoadLocalCatalog, but only the app list is replaced. metaData and bpw_group_data
        /// keep whatever this instance already held.
        /// </summary>
        public bool LoadAllApps_()
        {
            bool returnval = false;
            try
            {
                PrintApps tmpPrintApps;
                tmpPrintApps = PrintAppDAC.getPrintApps();
                this.printApps = tmpPrintApps.printApps;
            }
            catch (AppTrac_Exception ex)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new AppTrac_Exception("ERR_GetAppsFailed", ex);
            }
            return returnval;
        }

        /// <summary>
        /// Loads the local catalog first if the list is empty, then reads Print_Samples on every
        /// app whose expiry is still in the future. Only the property read is performed; the value
        /// is not kept.
        /// </summary>
        public Boolean DeleteAndReGetPrintSampleimages()
        {
            bool returnval = false;
            try
            {
                if (this.printApps.Count <= 0)
                {
                    this.LoadLocalCatalog();
                }

                foreach (PrintApp printApp in this.printApps)
                {
                    // Both sides are converted to UTC before comparing. An ExpiryDate with Kind
                    // Local or Unspecified is shifted by the local offset, while a UTC one is left
                    // as is. An app that expires exactly now is skipped.
                    if (printApp.ExpiryDate.ToUniversalTime() > DateTime.Now.ToUniversalTime())
                    {
                        // get the print samples
                        var printSamples = printApp.Print_Samples;
                    }
                }
            }
            catch (AppTrac_Exception ex)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new AppTrac_Exception("ERR_PreLoadPrintSampleimages", ex);
            }
            return returnval;
        }

        /// <summary>
        /// Triggers the Print_Samples getter for each unexpired app, loading the local catalog
        /// first when the list is empty. Any work the getter does is the whole effect, because the
        /// returned value is discarded.
        /// </summary>
        public Boolean PreLoadPrintSampleimages()
        {
            bool returnval = false;
            try
            {
                if (this.printApps.Count <= 0)
                {
                    this.LoadLocalCatalog();
                }

                foreach (PrintApp printApp in this.printApps)
                {
                    if (printApp.ExpiryDate.ToUniversalTime() > DateTime.Now.ToUniversalTime())
                    {
                        // get the print samples
                        var printSamples = printApp.Print_Samples;
                    }
                }
            }
            catch (AppTrac_Exception ex)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new AppTrac_Exception("ERR_PreLoadPrintSampleimages", ex);
            }
            return returnval;
        }

        /// <summary>
        /// Reads BPW_Splash1 and BPW_Splash2 on each unexpired app, so that whatever those getters
        /// do happens up front. Both images are discarded right away.
        /// </summary>
        public Boolean PreLoadSplashimages()
        {
            bool returnval = false;
            try
            {
                if (this.printApps.Count <= 0)
                {
                    this.LoadLocalCatalog();
                }

                foreach (PrintApp printApp in this.printApps)
                {
                    if (printApp.ExpiryDate.ToUniversalTime() > DateTime.Now.ToUniversalTime())
                    {
                        // get the splash images
                        Image sampleImage1 = printApp.BPW_Splash1;
                        Image sampleImage2 = printApp.BPW_Splash2;
                    }
                }
            }
            catch (AppTrac_Exception ex)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new AppTrac_Exception("ERR_PreLoadPrintSampleimages", ex);
            }
            return returnval;
        }

        /// <summary>
        /// Parses the given XML through PrintAppDAC and replaces all three members. Unlike
        /// LoadLocalCatalog, failures are logged and not rethrown, and the instance keeps its old
        /// contents because the assignments come after the parse.
        /// </summary>
        public bool LoadAllApps_FromXML(string xml)
        {
            bool returnval = false;
            try
            {
                PrintApps tmpPrintApps;
                tmpPrintApps = PrintAppDAC.getPrintApps(xml);
                this.printApps = tmpPrintApps.printApps;
                this.metaData = tmpPrintApps.metaData;
                this.bpw_group_data = tmpPrintApps.bpw_group_data;
            }
            catch (Exception ex)
            {
                Utilities.LogException("xxx_LoadAllApps_FromXML", ex);
            }
            return returnval;
        }

        /// <summary>
        /// Appends without checking for an existing app with the same printApp_ID. getApp then
        /// returns whichever of the duplicates comes first in the list.
        /// </summary>
        public void Add(PrintApp pApp)
        {
            this.printApps.Add(pApp);
        }

        /// <summary>
        /// Builds a single log entry: a header line, one line for locale and one for schema and
        /// timestamps, then one line per app with its ID and expiry. It is passed to
        /// Utilities.LogMessage in one call. A null metaData or locale throws here, since nothing
        /// catches it.
        /// </summary>
        public void Log_AppsInfo(string logtext)
        {
            String sLogMessage = logtext + " PrintApps found ==} " + Environment.NewLine;

            sLogMessage = sLogMessage + "GroupID=" + this.metaData.locale.group + "; language= " + this.metaData.locale.language + "; country=" + this.metaData.locale.country + "; " + Environment.NewLine;
            sLogMessage = sLogMessage + "schema_version=" + this.metaData.schema_version + "; created_timestamp=" + this.metaData.created_timestamp + "; last_updated_timestamp = " + this.metaData.last_updated_timestamp + "; " + Environment.NewLine;

            foreach (PrintApp pApp in printApps)
            {
                sLogMessage = sLogMessage + "PrintAppId= " +pApp.printApp_ID + "; ExpiryDate= " + pApp.ExpiryDate + Environment.NewLine;
            }

            Utilities.LogMessage(sLogMessage, "", true);
        }

        /// <summary>
        /// Sorts the shared list in place, so every holder of this instance sees the new order.
        /// List.Sort is not stable, so apps with equal keys may change relative order between
        /// calls.
        /// </summary>
        public void Sort(eOrderBy orderby)
        {
            // With no list there is nothing to sort; the call is logged and the order is left as
            // is.
            if (this.printApps == null)
            {
                Utilities.LogException("xxx", "");
                return;
            }

            try
            {
                switch (orderby)
                {
                    case eOrderBy.eOrderBy_Alphabetically_Asc:
                        printApps.Sort(new NameComparer(true));
                        break;
                    case eOrderBy.eOrderBy_Alphabetically_Des:
                        printApps.Sort(new NameComparer(false));
                        break;
                    case eOrderBy.eOrderBy_Date_Asc:
                        printApps.Sort(new DateComparer(true));
                        break;
                    case eOrderBy.eOrderBy_Date_Desc:
                        printApps.Sort(new DateComparer(false));
                        break;
                    case eOrderBy.eOrderBy_Featured_Asc:
                        printApps.Sort(new FeaturedComparer(true));
                        break;
                    case eOrderBy.eOrderBy_Featured_Des:
                        printApps.Sort(new FeaturedComparer(false));
                        break;
                    case eOrderBy.eOrderBy_Popular_Asc:
                        printApps.Sort(new PopularComparer(true));
                        break;
                    case eOrderBy.eOrderBy_Popular_Des:
                        printApps.Sort(new PopularComparer(false));
                        break;
                    // This option and any unlisted enum value leave the list order unchanged.
                    case eOrderBy.eOrderBy_SubscriptionDeliveryTime:
                        Utilities.LogException("xxx", "");
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
        }

        /// <summary>
        /// Linear scan that returns the first app whose printApp_ID equals the argument under
        /// ordinal, case-sensitive string equality, or null when none matches. The returned object
        /// is the same instance held in the list.
        /// </summary>
        public PrintApp getApp(string printApp_ID)
        {
            PrintApp responseApp = null;
            try
            {
                foreach (PrintApp pApp in printApps)
                {
                    if (pApp.printApp_ID == printApp_ID)
                    {
                        Utilities.DEBUG_MESSAGE("Found App " + printApp_ID);
                        responseApp = pApp;
                        break;
                    }
                }
            }
            catch (AppTrac_Exception ex)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new AppTrac_Exception("ERR_GetAppsFailed", ex);
            }

            return responseApp;
        }

        /// <summary>
        /// Returns a new PrintApps containing the apps for which settings.hasSubscription is true,
        /// in catalog order. Its metaData and bpw_group_data are fresh defaults, not copies of this
        /// catalog's. If an exception occurs mid-loop, it is logged and the apps collected so far
        /// are returned.
        /// </summary>
        public PrintApps getScheduledApps(Settings settings)
        {
            PrintApps respApps = new PrintApps();

            try
            {
                // A null settings is replaced by one built from an empty argument, so the loop
                // below can call it without a null check.
                if (settings == null)
                {
                    // crease a new empty settings objects
                    settings = new Settings("");
                }

                foreach (PrintApp papp in printApps)
                {
                    if (settings.hasSubscription(papp.printApp_ID))
                    {
                        respApps.printApps.Add(papp);
                    }
                }
            }
            catch (System.Exception ex)
            {

                Utilities.LogException("getScheduledApps", ex);
            }
            return respApps;
        }

        /// <summary>
        /// Same pattern as getScheduledApps, filtering with settings.isFavourite instead. The
        /// result shares PrintApp instances with this catalog and carries default metadata.
        /// </summary>
        public PrintApps getFavouriteApps(Settings settings)
        {
            PrintApps respApps = new PrintApps();
            try
            {
                if (settings == null)
                {
                    // crease a new empty settings objects
                    settings = new Settings("");
                }

                foreach (PrintApp papp in printApps)
                {
                    if (settings.isFavourite(papp.printApp_ID))
                    {
                        respApps.printApps.Add(papp);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }
            return respApps;
        }

        /// <summary>
        /// Collects apps whose tags include tagName, compared case-insensitively by containsTag. An
        /// app with null tags throws inside the loop; the exception is logged and only the apps
        /// found before it are returned.
        /// </summary>
        public PrintApps getTaggedApps(String tagName)
        {
            PrintApps respApps = new PrintApps();
            try
            {
                foreach (PrintApp app in this.printApps)
                {
                    if (app.tags.containsTag(tagName))
                    {
                        respApps.Add(app);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }

            return respApps;
        }

        /// <summary>
        /// Merges every app's tags into one collection with no repeated names, ignoring case. The
        /// first spelling met in catalog order is the one kept, and the Publication_Tag objects are
        /// shared rather than copied.
        /// </summary>
        public Publication_Tags getAllTags()
        {
            Publication_Tags respTags = new Publication_Tags();
            try
            {
                foreach (PrintApp app in this.printApps)
                {
                    respTags.AddTagsFromPublicationTags(app.tags);                    
                }
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }

            return respTags;
        }

        /// <summary>
        /// Filters by exact enum equality on printAppType. The result has default metadata and
        /// shares the matching app objects.
        /// </summary>
        public PrintApps getAppsByAppType(ePrintAppType appType)
        {
            PrintApps respApps = new PrintApps();
            try
            {
                foreach (PrintApp app in this.printApps)
                {
                    if (app.printAppType == appType)
                    {
                        respApps.printApps.Add(app);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("xxx", ex);
            }

            return respApps;
        }

    }

    /// <summary>
    /// Tag list for one app or for a merged set; Collection&lt;T&gt; supplies indexing and Add.
    /// </summary>
    public class Publication_Tags : System.Collections.ObjectModel.Collection<Publication_Tag>
    {
        public Publication_Tags()
        {
        }
        /// <summary>
        /// Matches by comparing both names after ToUpper, which uses the current culture. Example:
        /// "News" and "NEWS" both become "NEWS" and match. A null tagname or a null stored name
        /// throws NullReferenceException.
        /// </summary>
        public Boolean containsTag(String tagname)
        {         
            foreach (Publication_Tag t in this)
            {
                if (t.name.ToUpper() == tagname.ToUpper()){
                    return true;
                    }
            }
            return false;
    
        }

        /// <summary>
        /// Adds each incoming tag only if no tag with that name is present yet. The check runs
        /// against this collection after every add, so repeats inside pTags are also dropped.
        /// Example: adding "Sport" then "sport" to an empty collection keeps only "Sport". The cost
        /// grows with the product of both sizes.
        /// </summary>
        public void AddTagsFromPublicationTags(Publication_Tags pTags)
        {
            foreach(Publication_Tag pTag in pTags)
            {
                if (!this.containsTag(pTag.name))
                {
                    this.Add(pTag);
                }
            }
        }
      }


    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "tag", Namespace = "")]
    public class Publication_Tag
    {
        /// <summary>
        /// Has no XmlElement attribute, so XmlSerializer maps it to an element called "name". The
        /// parameterless constructor below is what XmlSerializer needs to create instances.
        /// </summary>
        public string name { get; set; }
        public Publication_Tag() { }
        public Publication_Tag(String name)
        {
            this.name = name;
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "description", Namespace = "")]        
    public class Rating_Attributes
    {
        [System.Xml.Serialization.XmlElement("star-rating")]
        public string rating_star { get; set; }
        [System.Xml.Serialization.XmlElement("featured-value")]
        public string rating_featured { get; set; } 
        [System.Xml.Serialization.XmlElement("popular-rank")]
        public string rating_popular { get; set; }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "description", Namespace = "")]
    public class Publication_Description
    {
        [System.Xml.Serialization.XmlElement("short-text")]
        public string short_text { get; set; }
        [System.Xml.Serialization.XmlElement("long-text")]
        public string long_text { get; set; }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "images", Namespace = "")]
    public class Publication_Images
    {
        [XmlElement("icon")]
        public string icon { get; set; }
        [System.Xml.Serialization.XmlElement("rect-icon")]
        public string rect_icon { get; set; }
        [XmlElement("fan")]
        public string fan { get; set; }
        [XmlElement("splash")]
        public string splash { get; set; }
        [System.Xml.Serialization.XmlElement("printer-icon")]
        public string printer_icon { get; set; }
        [System.Xml.Serialization.XmlElement("print-now")]
        public string print_now { get; set; }
        /// <summary>
        /// Serialized as a "print-samples" wrapper element with one "image" child per entry. No
        /// constructor sets this list, so on a newly created instance it is null.
        /// </summary>
        [System.Xml.Serialization.XmlArray("print-samples"), System.Xml.Serialization.XmlArrayItem("image")]
        public List<string> print_samples { get; set; }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "times", Namespace = "")]
    public class Publication_Times
    {
        [System.Xml.Serialization.XmlElement("time-zone")]
        public string time_zone { get; set; }
        [System.Xml.Serialization.XmlElement("embargo-offset")]
        public string embargo_offset { get; set; }
    }


    /// <summary>
    /// Ordered list of sections; it only adds a named type over Collection&lt;T&gt;.
    /// </summary>
    public class Publication_Sections : System.Collections.ObjectModel.Collection<Publication_Section>
    {
        public Publication_Sections()
        {
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "section", Namespace = "")]
    public class Publication_Section
    {
        [System.Xml.Serialization.XmlElement("id")]
        public string section_ID { get; set; }
        public string name { get; set; }
        [System.Xml.Serialization.XmlElement("pages-min")]
        public string pages_min { get; set; }
        [System.Xml.Serialization.XmlElement("pages-max")]
        public string pages_max { get; set; }
        public Publication_Section_Images images { get; set; }
        [System.Xml.Serialization.XmlElement("subscription-default")]
        public string subscription_default { get; set; }
    }

    [Serializable]

    [System.Xml.Serialization.XmlRoot(ElementName = "images", Namespace = "")]
    public class Publication_Section_Images
    {
        [System.Xml.Serialization.XmlElement("icon")]
        public string icon { get; set; }
        /// <summary>
        /// Same wrapper layout as Publication_Images.print_samples: a "print-samples" element with
        /// "image" children. It is also null until assigned.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("image"), System.Xml.Serialization.XmlArray("print-samples")]
        public List<string> print_samples { get; set; }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "meta", Namespace = "")]
    public class Publication_MetaData
    {
        [System.Xml.Serialization.XmlElement("schema-version")]
        public string schema_version { get; set; }
        [System.Xml.Serialization.XmlElement("locale")]
        public Publication_locale locale { get; set; }
        [System.Xml.Serialization.XmlElement("created-timestamp")]
        public string created_timestamp { get; set; }
        [System.Xml.Serialization.XmlElement("last-updated-timestamp")]
        public string last_updated_timestamp { get; set; }

        /// <summary>
        /// Defaults apply whenever an element is missing from the XML, because XmlSerializer runs
        /// this constructor first and only overwrites the properties it finds. Both timestamps
        /// start as DateTime.MinValue in the format Utilities.DateTimeToXMLDate produces.
        /// </summary>
        public Publication_MetaData()
        {
            this.created_timestamp = Utilities.DateTimeToXMLDate(DateTime.MinValue); 
            this.last_updated_timestamp = Utilities.DateTimeToXMLDate(DateTime.MinValue); 
            this.schema_version = "0";
            this.locale = new Publication_locale();
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "locale", Namespace = "")]
    public class Publication_locale
    {
        [System.Xml.Serialization.XmlElement("language")]
        public string language { get; set; }
        [System.Xml.Serialization.XmlElement("available-country")]
        public string country { get; set; }
        [System.Xml.Serialization.XmlElement("group")]
        public string group { get; set; }

        /// <summary>
        /// Default locale of language "en" and country "US". Any of these elements present in the
        /// XML overwrites the matching default during deserialization.
        /// </summary>
        public Publication_locale()
        {
            this.language = "en";
            this.country = "US";
            this.group = "";
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "bpw-group-data", Namespace = "")]
    public class BPW_Group_data
    {
        [System.Xml.Serialization.XmlElement("strings")]
        public BPW_Group_data_strings strings { get; set; }
        [System.Xml.Serialization.XmlElement("images")]
        public BPW_Group_data_images images { get; set; }

        /// <summary>
        /// Both children are created up front so callers can read strings and images without a null
        /// check, even when the XML omits them.
        /// </summary>
        public BPW_Group_data()
        {
            strings = new BPW_Group_data_strings();
            images = new BPW_Group_data_images();
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "strings", Namespace = "")]
    public class BPW_Group_data_strings
    {
        [System.Xml.Serialization.XmlElement("hpmessage-tooltip")]
        public string hpmessage_tooltip { get; set; }
        [System.Xml.Serialization.XmlElement("hpmessage-url")]
        public string hpmessage_url { get; set; }
        [System.Xml.Serialization.XmlElement("latest-version")]
        public string latest_version { get; set; }
        [System.Xml.Serialization.XmlElement("update-message")]
        public string update_message { get; set; }
        [System.Xml.Serialization.XmlElement("update-location")]
        public string update_location { get; set; }
        [System.Xml.Serialization.XmlElement("update-frequency")]
        public string update_frequency { get; set; }
        [System.Xml.Serialization.XmlElement("update-postponed-frequency")]   
        public string update_postponed_frequency { get; set; }
        [System.Xml.Serialization.XmlElement("EOL-Message")]
        public string EOL_Message { get; set; }
        [System.Xml.Serialization.XmlElement("EOL-Link")]
        public string EOL_Link { get; set; }
        [System.Xml.Serialization.XmlElement("EOL-LinkText")]
        public string EOL_LinkText { get; set; }
        [System.Xml.Serialization.XmlElement("support-url")]
        public string support_url { get; set; }

        /// <summary>
        /// Every field starts non-null, so concatenation or length checks on a field whose element
        /// was absent from the XML do not throw.
        /// </summary>
        public BPW_Group_data_strings()
        {
            hpmessage_tooltip = "";
            hpmessage_url = "";
            latest_version = "";
            update_message = "";
            update_location = "";
            update_frequency = "";
            update_postponed_frequency = "";
            EOL_Message = "";
            EOL_Link = "";
            EOL_LinkText = "";
            support_url = "";
        }
    
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "images", Namespace = "")]    
    public class BPW_Group_data_images { }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "bpw-publication-data", Namespace = "")]
    public class BPW_Pub_data
    {
        [System.Xml.Serialization.XmlElement("strings")]
        public BPW_Pub_strings bpw_pub_strings { get; set; }
        [System.Xml.Serialization.XmlElement("images")]
        public BPW_Pub_images bpw_pub_images { get; set; }

        public BPW_Pub_data()
        {
            bpw_pub_strings = new BPW_Pub_strings() ;
            bpw_pub_images = new BPW_Pub_images();
        }
    
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "strings", Namespace = "")]
    public class BPW_Pub_strings{ }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "images", Namespace = "")]    
    public class BPW_Pub_images
    {
        [System.Xml.Serialization.XmlElement("main-ui")]
        public string splash1 { get; set; }
        [System.Xml.Serialization.XmlElement("scheduler-ui")]
        public string splash2 { get; set; }

        public BPW_Pub_images()
        {
            splash1 = "";
            splash2 = "";
        }

    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "content-window", Namespace = "")]
    public class Content_Window
    {
        [System.Xml.Serialization.XmlElement("start-date")]
        public string start_date { get; set; }
        [System.Xml.Serialization.XmlElement("end-date")]
        public string end_date { get; set; }
        /// <summary>
        /// Defaults use DateTime.ToString(), which formats with the current culture. The stored
        /// text therefore differs between machines, unlike the metadata timestamps, which go
        /// through Utilities.DateTimeToXMLDate.
        /// </summary>
        public Content_Window() 
        {
            start_date = DateTime.MinValue.ToString();
            end_date = DateTime.MaxValue.ToString();
        
        }
    
    }


    /// <summary>
    /// Visible only inside this assembly. It declares no members of its own, so it behaves exactly
    /// as PrintApp.
    /// </summary>
    class BrandedPrintApp:PrintApp
    {
    }



    public class Errors
    {
    }
}
