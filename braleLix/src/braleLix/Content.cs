/*
 * Holds one printable content item (type, title, location, publication id) and prints it through
 * Printing, and gathers items into a collection that prints them in order. A single item chooses
 * its route by checking the content type first and then the location type. HTML goes to the HTML
 * page printer. Remote content is first downloaded to a temp PDF path derived from pub_id, then
 * printed as a file. Local content is printed from its path as is. The collection calls each
 * item's print in turn and returns the last status it received, stopping at the first ERROR.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Management;

namespace braleLix
{
    /// <summary>
    /// This class holds information about a single content. 
    /// It is also responsible for printing the content
    /// It can be printed from any type/ location
    /// </summary>
    public class Content
    {
        /// <summary>
        /// pub_id is passed to every Printing call and also keys the temp PDF path, so two items
        /// with the same pub_id download to the same local file.
        /// </summary>
        public string pub_id { get; set; }
        public String title { get; set; }
        public eContentType content_type { get; set; }
        public String location { get; set; }
        public eContentLocationType location_type { get; set; } 

        /// <summary>
        /// The publication id comes last in the argument list but is stored first; the other four
        /// map one to one onto the properties.
        /// </summary>
        public Content(eContentType content_type, String title, String location, eContentLocationType location_type, String pubID)
        {
            this.pub_id = pubID;
            this.title = title;
            this.content_type = content_type;
            this.location = location;
            this.location_type = location_type;
        }
        public bool DeleteTempfile()
        {
            String fileToDelete = Utilities.getTempPDFPath(pub_id, false, false);
            return true;
        }

        /// <summary>
        /// Print content , show print dialog box
        /// </summary>
        /// <returns></returns>
        public PrintJob_Status print_WithDialog()
        {
            return print(true, "");
        }

        /// <summary>
        /// Print content to the given printer, show print dialog box only if no printer is given
        /// </summary>
        /// <returns></returns>
        public PrintJob_Status print_WithoutDialog(string sPrinterName)
        {
            // An empty printer name falls back to the dialog route, so print_WithoutDialog("")
            // behaves like print_WithDialog(). A null name is not equal to "", so it goes to
            // print(false, null).
            if (sPrinterName == "")
            {
                return print(true,"");
            }
            return print(false, sPrinterName);

        }

        /// <summary>
        /// Picks one route per item: HTML first, then REMOTE, then LOCAL. Whatever happens, it
        /// returns a status rather than throwing, so the collection loop can inspect ret.status.
        /// </summary>
        private PrintJob_Status print(bool bShowdialog, string sPrinterName)
        {
            // This starting status is replaced by the Printing call's result on the print routes.
            // On the download-failure and unknown routes it is kept, and only an error message is
            // set on it.
            PrintJob_Status ret = new PrintJob_Status(PrintCategory.PRINTAPP);
            // Built before the try block so the unknown-type branch and the catch block can both
            // report the content type and printer name.
            String sLogMsg = "";
            sLogMsg += " Content type is " + content_type.ToString();
            sLogMsg += " Printername is " + sPrinterName;
            try
            {
                // Because HTML is tested before location_type, an HTML item is handed to
                // PrintHTMLPage with its raw location whether it is REMOTE or LOCAL.
                if (content_type == eContentType.HTML)
                {
                   // print html page
                    Printing p = new Printing();
                    ret = p.PrintHTMLPage(bShowdialog, location, pub_id, title , PrintCategory.PRINTAPP,sPrinterName);
                    
                }
                // download content and print
                else if (location_type == eContentLocationType.REMOTE)
                {
                    // download from web to local
                    String remoteLocation = location;
                    String localFile = Utilities.getTempPDFPath(pub_id, false, false);
                    // When the download returns false, nothing is sent to the printer and the
                    // failure is logged and recorded on ret with the remote location.
                    bool bDownloaded = Utilities.DownloadWebFile_ToLocalFile(remoteLocation, localFile, false, string.Empty, string.Empty, null);
                    if (bDownloaded == true)
                    {
                        Printing p1 = new Printing();
                        ret = p1.PrintFile(bShowdialog, localFile, pub_id, title, PrintCategory.PRINTAPP, sPrinterName);
                    }
                    else
                    {
                        Utilities.LogException("Content.Print() : Download failed","");
                        ret.SetErrMsg(null, "Content.Print() : Download failed " + location);
                    }
                }
                // print content
                else if (location_type == eContentLocationType.LOCAL)
                {
                    Printing p1 = new Printing();
                    ret = p1.PrintFile(bShowdialog, location, pub_id, title, PrintCategory.PRINTAPP, sPrinterName);
                }
                else
                {
                    // Reached only by a non-HTML item whose location_type is neither REMOTE nor
                    // LOCAL.
                    sLogMsg += "Content.Print() : Unknown : content_type is" + content_type.ToString() + ";  location_type is" + location_type.ToString();
                    Utilities.LogException(sLogMsg,"");
                    ret.SetErrMsg(null, sLogMsg);
                }
            }
            catch (Exception e)
            {
                // Any exception from downloading or printing is logged and folded into the
                // returned status, together with sLogMsg, instead of propagating to the caller.
                Utilities.LogException("Exception:Content.Print()" + e.Message + e.ToString(),"");
                ret.SetErrMsg(e,sLogMsg);
            }
            return ret;
        }

    }

    /// <summary>
    /// A collection of contents
    /// </summary>
    public class Contents : Collection<Content> 
    {

        /// <summary>
        /// Print all content in this collection, show print dialog
        /// </summary>
        public PrintJob_Status print_WithDialog()
        {
            // Distinguishes an empty collection, which is reported as an error, from one whose
            // items were all printed.
            bool bContentFound = false;
            PrintJob_Status ret = new PrintJob_Status(PrintCategory.PRINTAPP);
            try
            {
                // Items print in collection order, and the loop stops at the first ERROR. For
                // example, with three items where the second fails, the third is never attempted
                // and ret is the second item's error status.
                foreach (Content c in this)
                {
                    bContentFound = true;
                    ret = c.print_WithDialog();
                    if (ret.status == Status.ERROR)
                        break;
                }
                if (bContentFound == false)
                {
                    Utilities.LogException("No content Found when attempting to print content ","");
                    ret.SetErrMsg(null, "No content Found when attempting to print content ");
                }
            }
            catch (Exception ex)
            {
                ret.SetErrMsg(ex, "Error occurred while attempting to print");
            }
            return ret;
        }

        /// <summary>
        /// Print all content in this collection ,do not show print dialog
        /// </summary>
        public PrintJob_Status print_WithoutDialog(string sPrinterName)
        {
            bool bContentFound = false;
            // This SUBSCRIPTION-category status survives only when the collection is empty or the
            // loop throws before the first item returns. Otherwise ret is replaced by an item's
            // own status.
            PrintJob_Status ret = new PrintJob_Status(PrintCategory.SUBSCRIPTION);
            try
            {
                foreach (Content c in this)
                {
                    bContentFound = true;
                    // Every item receives the same printer name; an empty name makes each item
                    // open its own print dialog.
                    ret = c.print_WithoutDialog( sPrinterName );
                    if (ret.status == Status.ERROR)
                        break;
                }
                if (bContentFound == false)
                {
                    Utilities.LogException("No content Found when attempting to print " ,"");
                    ret.SetErrMsg(null, "No content Found when attempting to print ");
                }
            }
            catch (Exception ex)
            {
                ret.SetErrMsg(ex, "Error occurred while attempting to print content to " + sPrinterName);
            }
            return ret;
        }
        /// <summary>
        /// Calls DeleteTempfile on every item and ignores the flags they return.
        /// </summary>
        public void DeleteTempfiles()
        {
            foreach (Content c in this)
                c.DeleteTempfile();
        }
    }
}
