/*
 * Sends local files and HTML pages to Windows printers and gathers printer information. PrintFile
 * picks a route by file extension. Office files are converted to XPS and then sent to a print
 * queue. PDFs go through PrintPDFXChange, and images are drawn with System.Drawing printing.
 * PrintHTMLPage passes pages to HtmlPrinting.HTMLBrowserPrint and logs the outcome. The public
 * entry points store the job id, file, title, printer and dialog choice in instance fields, and
 * the private helpers read them afterwards. The static members list printers, read the default
 * printer and its driver name, change the default printer, and build print tickets from
 * ContentSettings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Printing;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing.Printing;
using Image = System.Drawing.Image;
using Convert = System.Convert;
using System.Printing.Interop;
using System.Management;



namespace braleLix
{



    /// <summary>
    /// Results are returned as PrintJob_Status objects. A status built only from
    /// PrintCategory.PRINTAPP is the fallback whenever a route does not replace it, for example
    /// when a dialog is cancelled.
    /// </summary>
    public class Printing
    {


        /// <summary>
        /// The job id from the last PrintFile or PrintHTMLPage call. The hidden-dialog XPS path
        /// uses it as the spool job name.
        /// </summary>
        private string _jobid;
        private string _location;
        /// <summary>
        /// Starts as the caller's printer name. The dialog and PDF paths overwrite it with the
        /// printer that was actually used.
        /// </summary>
        private string _printername;
        /// <summary>
        /// Holds the image between PrintImage and the PrintPage/EndPrint handlers, because those
        /// handlers receive only the PrintDocument as sender.
        /// </summary>
        private Image _img;
        private string _title;
        /// <summary>
        /// Is forced to true by the entry points when no printer name was given, so the user picks
        /// a printer.
        /// </summary>
        private Boolean _bShowDialog;
       

        /// <summary>
        /// Runs the browser-based printer, the printer properties dialog and CRM logging in
        /// sequence against one PrinterSettings. The last two HTML printers run whether or not the
        /// settings are valid.
        /// </summary>
        public  void TEST(string sFileName ,string printerName)
        {
            CRMItem crm = new CRMItem();
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);

            PrinterSettings ps = new PrinterSettings();
            // An empty name leaves PrinterSettings on the system default printer.
            if (printerName.Length > 0)
            {
                ps.PrinterName = printerName;
            }

            // IsValid is false when the assigned name does not match an installed printer. In that
            // case only the two HTML printers below run.
            if (ps.IsValid)
            {
                // Normal Printing
                HtmlPrinting.MyWebBrowser wb = new HtmlPrinting.MyWebBrowser();
                sFileName = "http://www.microsoft.com";
                wb.Print(ps, sFileName);
                // Opened after the browser print, so any edits made in the properties dialog do
                // not affect that job.
                OpenPrinterPropertiesDialog(ps);
                crm = new CRMItem();
                crm.WriteCRMData();
            }
            HtmlPrinting.HTMLPrinter newhtmlprinter = new HtmlPrinting.HTMLPrinter();
            newhtmlprinter.Print("http://www.microsoft.com", ps.PrinterName);


            HtmlPrinting.HTMLBrowserPrint bpprint = new HtmlPrinting.HTMLBrowserPrint();
            bpprint.Print("http://www.microsoft.com", ps.PrinterName);            
        }
        /// <summary>
        /// Returns the status of whichever route ran. An unknown extension returns the default
        /// PRINTAPP status without printing anything. Any exception, including one from a null
        /// printer name, is caught and recorded with a message that contains the category and job
        /// id.
        /// </summary>
        public PrintJob_Status PrintFile(Boolean bShowDialog, string sFileName, string ID,string sTitle, PrintCategory printCategory, string printerName)
        {
            Boolean isXPSReady = false;
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);

            String strLogDebug = "PrintFile (" + printCategory.ToString() + ") : JobID is " + ID ;
            LogMessage lm = new LogMessage();

            lm.WriteDebugEntry("Printing Class : Call PrintFile [" + sFileName + "]");

            try
            {
                _bShowDialog = bShowDialog;
                _jobid = ID;
                _printername = printerName;
                // A blank printer name cannot drive a silent print, so the dialog route is chosen
                // instead.
                if (_printername.Length <= 0)
                {
                    _bShowDialog = true;
                }
                _location = sFileName;
                _title = sTitle;

                // The file's presence is checked before the extension switch, so a missing file is
                // reported as not found rather than as an unsupported type.
                if (Utilities.doesFileExist(sFileName))
                {
                    // The comparison uses the upper-cased extension, so ".docx" and ".DOCX" take
                    // the same route. Extensions are matched exactly, so ".jpeg" or ".tiff" fall
                    // to the default case.
                    string sExt = Utilities.GetFileExtension(sFileName).ToUpper().Trim();
                    switch (sExt)
                    {
                        case ".DOC":
                        case ".DOCX":
                        case ".XLSX":
                        case ".XLS":
                        case ".PPT":
                        case ".PPTX":
                            // Printing is not possible with the original but is possible with the XPS
                            DocConveter docconverter = new DocConveter();
                            // The XPS name includes the source file's last-write time. A cached
                            // conversion is therefore reused only while the source is unchanged,
                            // and editing the source produces a new name and a fresh conversion.
                            string sOutputFilename = GetOutputFilename(_location, ".xps");
                            if (!File.Exists(sOutputFilename))
                            {
                                string serrmsg = "";
                                // The call's return value decides whether to print. The loop below
                                // then blocks this thread, polling every 500 ms, until the
                                // converter reports that it has finished.
                                isXPSReady = docconverter.ConvertOfficeFileToXPS(_location, sOutputFilename, ref serrmsg);
                                while (!docconverter.IsFinished)
                                {

                                    System.Threading.Thread.Sleep(500);

                                }
                                // The converter's error text is copied into the status. A later
                                // print call replaces pjstatus entirely, so this message survives
                                // only if printing is skipped.
                                pjstatus.serrmsg = serrmsg;
                            }
                            else
                            {
                                // An existing XPS with the same name is treated as a completed
                                // conversion of the current source.
                                isXPSReady = true;
                            }

                            if (isXPSReady)
                            {
                                if (_bShowDialog)
                                {
                                    pjstatus = PrintXPSFile_ShowPrintDialog(sOutputFilename);
                                }
                                else
                                {
                                    pjstatus = PrintXPSFile_HidePrintDialog(sOutputFilename);
                                }
                            }
                            break;
                        case ".PDF":
                            if (_bShowDialog)
                            {
                                pjstatus = PrintPDF_ShowPrintDialog(_location);
                            }
                            else
                            {
                                pjstatus = PrintPDF_HidePrintDialog(_location);
                            }
                            break;

                        case ".JPG":
                        case ".BMP":
                        case ".TIF":
                        case ".PNG":
                            // Images ignore the dialog choice at this level; PrintImage reads
                            // _bShowDialog itself.
                            pjstatus = PrintImage(_location);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    Utilities.LogException("Printing Class :  File To Print Not Found [" + sFileName + "]");
                    // The not-found text is appended to the debug prefix and passed with a null
                    // exception, so the status carries only this message.
                    strLogDebug = strLogDebug + "File to print Not found ";
                    pjstatus.SetErrMsg(null, strLogDebug);
                }
            }
            catch (Exception ex)
            {
                pjstatus.SetErrMsg(ex, strLogDebug);
            }
            return pjstatus;
        }

        /// <summary>
        /// Stores the same shared fields as PrintFile, prints through HTMLBrowserPrint, then writes
        /// a PrintEvent from the returned status. If Print throws, the event is not written and
        /// only the error status is returned.
        /// </summary>
        public PrintJob_Status PrintHTMLPage(Boolean bShowDialog, string htmlFilename, string ID, string sTitle, PrintCategory printCategory, string printerName)
        {
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);

            try
            {
                _bShowDialog = bShowDialog;
                _jobid = ID;
                _printername = printerName;
                if (_printername.Length <= 0)
                {
                    _bShowDialog = true;
                }
                _location = htmlFilename;
                _title = sTitle;

                /* Using HTMLBrowserPrint method*/
                HtmlPrinting.HTMLBrowserPrint htmlprint = new HtmlPrinting.HTMLBrowserPrint();
                // When the dialog route is in effect, an empty printer name is passed instead of
                // the stored one.
                pjstatus = htmlprint.Print(_location, _bShowDialog ? "" : _printername);

                PrintEvent pe = new PrintEvent();
                // The printer name recorded here comes from the returned status, not from the name
                // the caller gave.
                pe.WriteEntry(ID, pjstatus.PrinterName, pjstatus.status, pjstatus.printEvent, printCategory);

            }
            catch (Exception ex)
            {
                pjstatus.SetErrMsg(ex, "PrintHTMLPage");
            }
            return pjstatus;
        }

        

        /// <summary>
        /// Spools the XPS file straight into the queue named by _printername, using _jobid as the
        /// job name. Success means the job was added, not that it finished printing. A bad queue
        /// name throws and is turned into an error status.
        /// </summary>
        private PrintJob_Status PrintXPSFile_HidePrintDialog(string sFilename)
        {
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);
            int iError = -1;


            try
            {
                PrintServer ps = new PrintServer();
                PrintQueue pq = ps.GetPrintQueue(_printername);
                // The file path is handed to the spooler and the document is not opened here. The
                // false argument selects the non-fast-copy form of AddJob.
                pq.AddJob(_jobid, sFilename, false);
                pq.Dispose();
                ps.Dispose();
                pjstatus = new PrintJob_Status(Status.SUCCESS, _printername, PrintAppEvent.PRINT, iError, "");

            }
            catch (Exception ex)
            {
                pjstatus.SetErrMsg(ex, "PrintXPSFile_HidePrintDialog Error");
            }
            return pjstatus;
        }

        /// <summary>
        /// Shows the WPF print dialog, and prints the XPS only if the user confirms. It then
        /// reports the queue that was actually chosen along with its resolution, duplex, media size
        /// and colour settings. A cancel returns the default PRINTAPP status.
        /// </summary>
        private PrintJob_Status PrintXPSFile_ShowPrintDialog(string sFilename)
        {
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);

            int iError = -1;
            try
            {
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                printDialog.PageRangeSelection = System.Windows.Controls.PageRangeSelection.AllPages;

                Nullable<bool> print = printDialog.ShowDialog();
                // ShowDialog returns a nullable bool. Only an explicit true counts as
                // confirmation, so both cancel and null skip printing.
                if (print.GetValueOrDefault() == true && print.HasValue == true)
                {
                    XpsDocument doc = new XpsDocument(sFilename, System.IO.FileAccess.Read);
                    FixedDocumentSequence fixedDocSeq = doc.GetFixedDocumentSequence();

                    // NB : If need to retrieve current Print Settings 
                    //      Use  printDialog.PrintQueue.CurrentJobSettings.CurrentPrintTicket;
                    printDialog.PrintDocument(fixedDocSeq.DocumentPaginator, _title);
                    // FullName is used here, while other methods in this class report the short
                    // queue Name.
                    _printername = printDialog.PrintQueue.FullName;

                    pjstatus = new PrintJob_Status(Status.SUCCESS, _printername, PrintAppEvent.PRINT, iError, "");

                    // The settings are read after PrintDocument, so they reflect the ticket the
                    // user confirmed in the dialog.
                    PrintTicket pt = printDialog.PrintQueue.CurrentJobSettings.CurrentPrintTicket;
                    pjstatus.SetPrinterSettings(pt.PageResolution.ToString(), pt.Duplexing.ToString(), pt.PageMediaSize.ToString(), pt.OutputColor.ToString());
                    // The document is closed only on the success path. If an exception occurs
                    // after it opens, it is left to the garbage collector.
                    doc.Close();
                }
            }
            catch (System.Exception ex)
            {
                pjstatus.SetErrMsg(ex, "PrintXPSFile_ShowPrintDialog Error");
                // Errors are explicitly marked as ERROR here, in addition to what SetErrMsg
                // records.
                pjstatus.status = Status.ERROR;
            }
            return pjstatus;

        }

        /// <summary>
        /// Delegates the whole dialog and print to PrintPDFXChange with the stored title. Its
        /// status is returned unchanged unless it throws.
        /// </summary>
        private PrintJob_Status PrintPDF_ShowPrintDialog(string FileName)
        {
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);

            try
            {
                
                PrintPDFXChange pdf = new PrintPDFXChange();
                pjstatus = pdf.PrintPDFWithDialog(FileName, _title);

            }
            catch (Exception ex)
            {
                Utilities.LogException("PrintPDF_ShowPrintDialog", ex);
                pjstatus.SetErrMsg(ex, "PrintPDF_ShowPrintDialog");
            }
            return pjstatus;
        }

        /// <summary>
        /// Prints silently to _printername when one is set, otherwise through the dialog. It then
        /// stores the printer named in the returned status as the one used.
        /// </summary>
        private PrintJob_Status PrintPDF_HidePrintDialog(string FileName)
        {
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);

            try
            {
                PrintPDFXChange pdf = new PrintPDFXChange();
                if (_printername == string.Empty)
                {
                    pjstatus = pdf.PrintPDFWithDialog(FileName, _title);
                }
                else
                {
                    pjstatus = pdf.PrintPDFWithOutDialog(FileName, _title, _printername);
                }
                _printername = pjstatus.PrinterName;
            }
            catch (Exception ex)
            {
                Utilities.LogException("PrintPDF_HidePrintDialog", ex);
                pjstatus.SetErrMsg(ex, "PrintPDF_HidePrintDialog");
            }
            return pjstatus;
        }


        /// <summary>
        /// Loads the image into _img, wires the page and end handlers, and prints either through a
        /// WinForms dialog or silently to _printername. Printing is synchronous, so the handlers
        /// run inside pd.Print.
        /// </summary>
        private PrintJob_Status PrintImage(string FileName)
        {
            PrintJob_Status pjstatus = new PrintJob_Status(PrintCategory.PRINTAPP);
            int iError = -1;

            try
            {
                _img = Image.FromFile(FileName);
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                // The document name is the file name without folder or extension, which is the
                // name shown in the print queue.
                pd.DocumentName = GetNameOfFile(FileName);
                pd.PrintPage += new PrintPageEventHandler(OnPrintImage);
                // The image is released in EndPrint, after the page has been drawn.
                pd.EndPrint += new PrintEventHandler(OnPrintImageEnded);
                if (_bShowDialog)
                {
                    System.Windows.Forms.PrintDialog p = new System.Windows.Forms.PrintDialog();
                    p.AllowSomePages = true;
                    p.ShowHelp = true;
                    p.Document = pd;
                    // An image always prints as one page, so the page range and copies are preset
                    // to 1.
                    p.Document.PrinterSettings.FromPage = 1;
                    p.Document.PrinterSettings.MinimumPage = 1;
                    p.Document.PrinterSettings.ToPage = 1;
                    p.Document.PrinterSettings.Copies = 1;

                    // The dialog is parented to the desktop window through WindowWrapper, so it
                    // has an owner even without an application window.
                    WindowWrapper wr = new WindowWrapper(Utilities.GetDesktopWindow());
                    DialogResult result = p.ShowDialog(wr);
                    if (result == DialogResult.OK)
                    {
                        pd.Print();
                        _printername = p.PrinterSettings.PrinterName;
                        pjstatus = new PrintJob_Status(Status.SUCCESS, p.PrinterSettings.PrinterName, PrintAppEvent.PRINT, iError, "");
                    }

                }
                else
                {
                    // Setting a printer name that does not exist leaves the settings invalid, and
                    // Print then throws. That exception is caught below.
                    pd.PrinterSettings.PrinterName = _printername;
                    pd.Print();
                    pjstatus = new PrintJob_Status(Status.SUCCESS, _printername, PrintAppEvent.PRINT, iError, "");
                }
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("XXX_ErrCantPrintPDF", ex);
                pjstatus.SetErrMsg(ex, "PrintImage ");
            }
            return pjstatus;
        }

        /// <summary>
        /// Frees the image loaded by PrintImage when the print job ends. It relies on _img still
        /// referring to that image.
        /// </summary>
        private void OnPrintImageEnded(Object sender, PrintEventArgs pea)
        {
            _img.Dispose();
        }

        /// <summary>
        /// Draws _img once at the top-left hard-margin corner, keeping its physical size unless
        /// that would overflow the page. No further pages are requested, so the job is one page.
        /// </summary>
        private void OnPrintImage(Object sender, PrintPageEventArgs ppea)
        {

            System.Drawing.Graphics g = ppea.Graphics;
            System.Drawing.Printing.PrintDocument pd = (System.Drawing.Printing.PrintDocument)sender;

            int marginX;
            int marginY;

            // Hard margins are the printer's unprintable edges, in hundredths of an inch. They are
            // rounded to whole units and used on both sides of each axis.
            marginX = Convert.ToInt32(pd.DefaultPageSettings.HardMarginX);
            marginY = Convert.ToInt32(pd.DefaultPageSettings.HardMarginY);

            // The image's own size (hundredths of an inch), made smaller where the page within its hard margins needs it.
            float fWidth = _img.Width / _img.HorizontalResolution * 100;
            float fHeight = _img.Height / _img.VerticalResolution * 100;
            // For example, 3000 by 4500 pixels at 300 dpi gives 1000 by 1500. On a page of 850 by
            // 1100 with margins of 25, the ratios are 800/1000 = 0.8 and 1050/1500 = 0.7, so the
            // image is drawn at 700 by 1050. A smaller image gets a ratio above 1, which is capped
            // at 1, so it is never enlarged.
            float fScale = Math.Min(1, Math.Min((ppea.PageBounds.Width - 2 * marginX) / fWidth, (ppea.PageBounds.Height - 2 * marginY) / fHeight));
            g.DrawImage(_img, marginX, marginY, fWidth * fScale, fHeight * fScale);

        }

        /// <summary>
        /// Returns the short names of the queues reported by a PrintServer built with no arguments,
        /// in the order the server lists them.
        /// </summary>
        public List<string> GetListOfPrinters()
        {
            List<string> lstPrinters = new List<string>();
            PrintServer objServer = new PrintServer();

            PrintQueueCollection queues = objServer.GetPrintQueues();

            foreach (PrintQueue queue in queues)
            {
                lstPrinters.Add(queue.Name);
            }

            return lstPrinters;
        }

        /// <summary>
        /// Returns the short Name of the local default queue, which is the form GetPrinterModel and
        /// the combo boxes use.
        /// </summary>
        public static string GetDefaultPrinterName()
        {
            LocalPrintServer localPrintServer = new LocalPrintServer();
            // Get the default print queue.
            PrintQueue pq = localPrintServer.DefaultPrintQueue;

            return pq.Name;
        }

        /// <summary>
        /// An empty argument means the default printer. If no driver name can be found, the printer
        /// name itself is returned as the model.
        /// </summary>
        public static string GetPrinterModel(string printername="")
        {
            string model = "";
            if (printername == "")
            {
                printername = GetDefaultPrinterName();
            }

            PrinterConfiguration pc = new PrinterConfiguration(); 
            model = pc.GetPrinterDriverName(printername);  
            if (model.Length <= 0)
            {
                model = printername;
            }
          

           return model;
           
            
        }

        /// <summary>
        /// Clears the combo box first, so calling this again replaces the list rather than
        /// appending to it.
        /// </summary>
        public static void InitPrinterCombo(System.Windows.Controls.ComboBox cmbPrinter)
        {
            cmbPrinter.Items.Clear();
            PrintServer objServer = new PrintServer();
            PrintQueueCollection queues = objServer.GetPrintQueues();

            foreach (PrintQueue queue in queues)
            {
                cmbPrinter.Items.Add(queue.Name);
            }
        }

        /// <summary>
        /// Lists printers through WMI by their Caption instead of through the print spooler API.
        /// The combo box is not cleared, but names already present are skipped, so this can add to
        /// a list filled by InitPrinterCombo without creating duplicates.
        /// </summary>
        public static void InitPrinterCombo_UsingMMI(System.Windows.Controls.ComboBox cmbPrinter)
        {
            // Find all printers
            System.Management.SelectQuery query = new System.Management.SelectQuery("select caption from win32_printer");
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            {
                foreach (ManagementObject printer in searcher.Get())
                {
                    //get the name of a printer
                    string printerName = printer["Caption"].ToString();

                    // add to the combobox
                    if (!cmbPrinter.Items.Contains(printerName))
                    {
                        cmbPrinter.Items.Add(printerName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the local print server returns a queue by this name. Any
        /// exception from the lookup, such as an unknown name, leaves the result false.
        /// </summary>
        public static Boolean IsLocalPrinter( string PrinterName)
        {
            Boolean isLocalPrinter = false;
            
            try 
	        {
                LocalPrintServer localPrintServer = new LocalPrintServer();
                PrintQueue pq = localPrintServer.GetPrintQueue(PrinterName);
                if (pq != null)
                {
                    isLocalPrinter = true;
                }
	        }
	        catch
	        {
	        }
            return isLocalPrinter;
        }

        /// <summary>
        /// Changes the system default printer through the late-bound COM ProgID WScript.Network.
        /// Any failure, including a missing ProgID or an unknown printer, is silently ignored, and
        /// the caller receives no result.
        /// </summary>
        public static void ResetDefaultPrinter(string Printername)
        {
            try
            {
                Type net = Type.GetTypeFromProgID("WScript.Network");
                object wshNetwork = Activator.CreateInstance(net);

                net.InvokeMember("SetDefaultPrinter", System.Reflection.BindingFlags.InvokeMethod, null, wshNetwork, new object[] { Printername });
            }
            catch
            { 
            }
        }
        
        /// <summary>
        /// Builds a ticket from the queue's default ticket, applies the ContentSettings, and
        /// assigns it as the queue's UserPrintTicket. A null cs just resets the user ticket to the
        /// defaults. On failure it returns false with the inner exception's message when there is
        /// one, and the user ticket is left as it was because the assignment comes last.
        /// </summary>
        private static Boolean GetPrintTicket(ref PrintQueue pq, ref ContentSettings cs, ref string serrmsg)
        {
            Boolean EverythingWorkedOK=true;
            PrintTicket pt = pq.DefaultPrintTicket;  // Get default values
            if (cs == null)
            {
                pq.UserPrintTicket = pt;
                return true;
            }
            try
            {
                
                // Set Landscape/Portrait
                // ----------------------
                PageOrientation po = System.Printing.PageOrientation.Landscape;
                if (cs.IsLandscape == false)
                {
                    po = System.Printing.PageOrientation.Portrait;
                }
               

                // Set Colour/Black and White
                // --------------------------
                OutputColor oc = System.Printing.OutputColor.Color;
                if (cs.IsColour == false)
                {
                    oc = System.Printing.OutputColor.Monochrome;
                }
               

               
                //**** get print capabilities
                PrintCapabilities capabilities = pq.GetPrintCapabilities();

                // set the Orientation if supported
                if (capabilities.PageOrientationCapability.Contains(PageOrientation.Landscape))
                {
                    pt.PageOrientation = po;
                }

                // set the Color if supported
                if (capabilities.OutputColorCapability.Contains(OutputColor.Color))
                {
                    pt.OutputColor = oc;
                }

                // Set Paper size from infoPaper 
                if (cs.Paper != null && cs.Paper.Height != 0 && cs.Paper.Width != 0)
                {
                    int heightInches = Utilities.ConvertToInches(cs.Paper.Height, cs.HeightMeasure);
                    int widthInches = Utilities.ConvertToInches(cs.Paper.Width, cs.WidthMeasure);
                    // This is integer arithmetic before conversion to double. For example, 850
                    // becomes 850 * 96 / 100 = 816, and 851 also gives 816 because the division
                    // truncates.
                    double width = widthInches * 96 / 100;
                    double height = heightInches * 96 / 100;
                    PageMediaSize pms = new PageMediaSize(width, height);       // width and height are in inches * 96 (or 100)
                    pt.PageMediaSize = pms;
                }

                // Set Duplex
                // ----------
                switch (cs.Duplex)
                {
                    case ContentSettings.DuplexOptions.none:
                        if (capabilities.DuplexingCapability.Contains(Duplexing.OneSided))
                        {
                            pt.Duplexing = Duplexing.OneSided;
                        }
                        break;
                    case ContentSettings.DuplexOptions.flipup:
                        if (capabilities.DuplexingCapability.Contains(Duplexing.TwoSidedShortEdge))
                        {
                            pt.Duplexing = Duplexing.TwoSidedShortEdge;
                        }
                        break;
                    case ContentSettings.DuplexOptions.flipover:
                        if (capabilities.DuplexingCapability.Contains(Duplexing.TwoSidedLongEdge))
                        {
                            pt.Duplexing = Duplexing.TwoSidedLongEdge;
                        }
                        break;
                }


                pq.UserPrintTicket = pt;
            }
            catch (Exception ex)
            {
                serrmsg = ex.InnerException != null ? ex.InnerException.Message.ToString() : ex.Message; 
                EverythingWorkedOK = false;
            }
            return EverythingWorkedOK;
        }

        /// <summary>
        /// Returns the text between the last backslash and the last dot. For example, C:\a\rep.pdf
        /// has its backslash at index 4 and its dot at index 8, giving Substring(5, 3) = "rep". A
        /// path with no dot gives a negative length, and Substring throws.
        /// </summary>
        private static string GetNameOfFile(string sPath)
        {
            string name = string.Empty;
            int iEnd = sPath.LastIndexOf(".");
            int iStart = sPath.LastIndexOf("\\");
            // The length expression reduces to iEnd - iStart - 1. A path with no backslash has
            // iStart = -1, so the name then starts at index 0.
            name = sPath.Substring(iStart+1, sPath.Length - iStart-1- (sPath.Length-iEnd));
            return name;
        }


        /// <summary>
        /// Builds the path of the temporary converted file from the temp folder, the bare file
        /// name, the source's last-write time as a FILETIME number, and the new extension. For a
        /// missing source, the time part is omitted.
        /// </summary>
        private static string GetOutputFilename( string Filename, string sExt)
        {
            string sOutput = string.Empty;
            string sTempLoc = Utilities.GetTempLocation();
            string name = GetNameOfFile(Filename);
            if (File.Exists(Filename))
            {
                DateTime fileLastWriteDT = File.GetLastWriteTime(Filename);
                name += fileLastWriteDT.ToFileTime().ToString();
            }
            sOutput = sTempLoc + "\\" + name + sExt;

            return sOutput;

        }

        /// <summary>
        /// Shows the driver's document properties dialog for printerSettings and loads the edited
        /// DEVMODE back into both the printer settings and its default page settings. Failures at
        /// any step are swallowed.
        /// </summary>
        private void OpenPrinterPropertiesDialog(System.Drawing.Printing.PrinterSettings printerSettings)
        {
            try
            {
                IntPtr hWnd = Utilities.GetDesktopWindow();
                IntPtr hDevMode = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);
                IntPtr pDevMode = Utilities.GlobalLock(hDevMode);
                // With mode 0 this call only returns the byte size needed for the DEVMODE, which
                // is used to allocate the output block.
                int iNeeded = Utilities.DocumentProperties(hWnd, System.IntPtr.Zero, printerSettings.PrinterName, pDevMode, pDevMode, 0);
                IntPtr hDevModeNew = System.Runtime.InteropServices.Marshal.AllocHGlobal(iNeeded); 
                // The current DEVMODE is passed as input and the new block as output. The edited
                // result is written into hDevModeNew.
                Utilities.DocumentProperties(hWnd, System.IntPtr.Zero, printerSettings.PrinterName, hDevModeNew, pDevMode, 14); 
                Utilities.GlobalUnlock(hDevMode);
                // SetHdevmode copies from the handle, so both global blocks can be freed
                // afterwards.
                printerSettings.SetHdevmode(hDevModeNew);
                printerSettings.DefaultPageSettings.SetHdevmode(hDevModeNew);
                Utilities.GlobalFree(hDevMode);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(hDevModeNew);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Converts the default queue's current ticket to a DEVMODE byte array, shows the driver
        /// dialog editing that array in place, and converts the array back into a ticket.
        /// </summary>
        private void OpenPrinterPropertiesDialog2()
        {
            try
            {
                PrintQueue pq = DefaultPrintQueue();
                PrintTicket pt = DefaultPrintTicket(pq);
                PrintTicketConverter ptc = new PrintTicketConverter(pq.Name, pq.ClientPrintSchemaVersion); 
                IntPtr hWnd = Utilities.GetDesktopWindow();

                byte[] baDevMode = ptc.ConvertPrintTicketToDevMode(pt, BaseDevModeType.UserDefault); 
                // The array is pinned so its address stays fixed while native code writes into it.
                // The handle is freed after the conversion back.
                GCHandle hDevMode = GCHandle.Alloc(baDevMode, GCHandleType.Pinned); 
                IntPtr pDevMode = hDevMode.AddrOfPinnedObject();
                Utilities.DocumentProperties(hWnd, System.IntPtr.Zero, pq.Name, pDevMode, pDevMode, 14); 
                pt = ptc.ConvertDevModeToPrintTicket(baDevMode);
                hDevMode.Free();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Returns the local default queue, or null if the print system throws. The asserted
        /// permission is always reverted in finally, on success and on failure.
        /// </summary>
        private PrintQueue DefaultPrintQueue()
         {
             new PrintingPermission(PrintingPermissionLevel.DefaultPrinting).Assert(); 
             PrintQueue pq = null; 
             try { 
                pq = new LocalPrintServer().DefaultPrintQueue; 
                 } 
             catch (PrintSystemException) 
                { pq = null; 
                } 
                finally { 
                    CodeAccessPermission.RevertAssert(); 
                } 
            return pq;
         }


        /// <summary>
        /// Prefers the queue's user ticket and then its default ticket. If both are unavailable, or
        /// the print system throws, it returns a new empty PrintTicket, so the result is never
        /// null.
        /// </summary>
        private PrintTicket DefaultPrintTicket(PrintQueue pq)
        {
             new PrintingPermission(PrintingPermissionLevel.DefaultPrinting).Assert(); 
             PrintTicket pt = null; 
             try
             { 
                 pt = pq.UserPrintTicket; 
                 if (pt == null) 
                 { 
                     pt = pq.DefaultPrintTicket; 
                 } 
             } 
             catch (PrintSystemException) 
             { 
                 pt = null;
             } 
             finally 
             { 
                 CodeAccessPermission.RevertAssert(); 
             } 
             if (pt == null) 
             { 
                 pt = new PrintTicket();
             } 
             return pt; 
        }

        /// <summary>
        /// Only the model is looked up, through GetPrinterModel. The other two ref values are set
        /// to empty strings, and the method returns false.
        /// </summary>
        public Boolean GetPrinterSerialAndModel(string strPrinterName, ref string manafacturer, ref string PrinterModelName, ref string PrinterSerialNumber)
        { 
            Boolean sucess = false;
            manafacturer="";
            PrinterModelName = Printing.GetPrinterModel(strPrinterName);
            PrinterSerialNumber = "";
            return sucess;
        }

        /// <summary>
        /// Searches USB device entries under HKLM for a value containing the printer name with the
        /// maker and SERIES words removed. It then extracts the VID and PID from the matching key's
        /// path and returns the first subkey name of that device made only of letters and digits.
        /// It returns an empty string if any step finds nothing.
        /// </summary>
        private string FindHPPrinterSerialNumberFromRegistry(string printerName)
        {
            String searchKey = @"SYSTEM\CurrentControlSet\Enum\USB";
            RegistryKey searchKeyItem = Registry.LocalMachine.OpenSubKey(searchKey);
            string hpseriesname = printerName.ToUpper();
            hpseriesname = hpseriesname.Replace("HP", ""); 
            // The search text stays upper case because FindAttributeContainingString upper-cases
            // the registry values before comparing.
            hpseriesname = hpseriesname.Replace("SERIES", "").Trim();
            RegistryKey skey = FindAttributeContainingString(searchKeyItem, hpseriesname);
            if (skey != null)
            { 
                Match m1 = Regex.Match(skey.ToString(), @"VID_([A-Za-z0-9]+)&", RegexOptions.IgnoreCase);
                Match m2 = Regex.Match(skey.ToString(), @"PID_([A-Za-z0-9]+)[&\\]", RegexOptions.IgnoreCase);
                // The match text includes its prefix, so for a path containing
                // VID_1111&PID_2222&MI_00, the values become VID_1111 and PID_2222 once the
                // ampersands are removed.
                string VID = m1.ToString().Replace("&","");
                string PID = m2.ToString().Replace("&", "");
                if (VID.Length > 0 && PID.Length > 0)
                {
                    RegistryKey finalKey = Registry.LocalMachine.OpenSubKey(searchKey + @"\" + VID + "&" + PID);
                    if (finalKey != null)
                    {
                        foreach (String kName in finalKey.GetSubKeyNames())
                        {
                            Regex r = new Regex("[^a-zA-Z0-9]");
                            // Any character outside A–Z, a–z and 0–9 disqualifies a subkey name,
                            // so names with & or _ are skipped.
                            if (r.IsMatch(kName) == false) // only Serial numbers are Alphanumeric
                            {
                                return kName;
                            }  
                        }
                    }           
                }
            }
            return "";
        }

        /// <summary>
        /// Performs a depth-first search that returns the first key, starting with key itself,
        /// having any value whose text contains Search after upper-casing. Subkeys that cannot be
        /// opened or searched are skipped. It returns null when nothing matches.
        /// </summary>
        private RegistryKey FindAttributeContainingString(RegistryKey key, string Search)
        {
            foreach (String valueName in key.GetValueNames())
            {
                // A value with no data reads as a single space, so it can match only a search text
                // containing a space.
                String value = key.GetValue(valueName, " ").ToString(); 
                value = value.ToUpper();
                if (value.Contains(Search)) {return key; } 
            }
 
            foreach (String subKeyName in key.GetSubKeyNames()) 
            { 
                try 
                {
                    RegistryKey subKey = key.OpenSubKey(subKeyName);
                    RegistryKey found = FindAttributeContainingString(subKey, Search);
                    if(found != null)
                    {
                        return found; 
                    } 
                }
                catch 
                {
                    continue; 
                } 
            } 
                return null;
        }

      
    }

    /// <summary>
    /// Both methods have empty bodies, so calling either does nothing.
    /// </summary>
    public class PrintXPS
    {
        public void print_HideDialog()
        {
        }

        public void print_ShowDialog()
        {
        }
     
    }
   
}
