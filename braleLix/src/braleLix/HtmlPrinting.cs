/*
 * Prints HTML pages through the WinForms WebBrowser control in three ways, nested inside
 * HtmlPrinting, which has no behaviour of its own. HTMLPrinter blocks the caller by pumping
 * messages until the page has loaded, then prints. HTMLBrowserPrint and MyWebBrowser return at
 * once after starting navigation, and print later from their DocumentCompleted handlers. Whenever
 * a named printer is targeted, each of them first records the current system default printer,
 * makes the target the default, and restores the recorded one after printing.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.Management;

namespace braleLix
{
    class HtmlPrinting
    {
        public HtmlPrinting()
        {

        }
        /// <summary>
        ///  This class is used to print to page
        /// </summary>
        public class HTMLPrinter
        {
            /// <summary>
            /// Set by the DocumentCompleted handler and polled by Print's wait loop; the two
            /// communicate only through this field.
            /// </summary>
            private bool documentLoaded = false;
            private bool documentPrinted = false;
            private int _numpages = 0;
            private void ie_DocumentComplete(object pDisp, ref object URL)
            {
                documentLoaded = true;
            }

            private void ie_PrintTemplateTeardown(object pDisp)
            {
                documentPrinted = true;
            }

            /// <summary>
            /// Prints a web page or HTML file on the given printer: the browser prints to the default
            /// printer, so that printer is made the default while the page prints.
            /// </summary>
            public void Print(string url, string printerName)
            {
                // Reset so the wait loop waits for this navigation rather than returning at once
                // because an earlier call on the same instance left the flag true.
                documentLoaded = false;
                documentPrinted = false;
                // Read before the default is changed so the same printer can be put back once the
                // page has printed.
                string defaultPrinter = new PrinterSettings().PrinterName;
                Printing.ResetDefaultPrinter(printerName);
                using (WebBrowser ie = new WebBrowser())
                {
                    // The lambda copies e.Url into a local only because ie_DocumentComplete takes
                    // a ref object; all the handler does is set documentLoaded.
                    ie.DocumentCompleted += (sender, e) => { object loadedUrl = e.Url; ie_DocumentComplete(ie, ref loadedUrl); };
                    ie.Navigate(url);
                    // DoEvents pumps this thread's messages so the browser can load the page and
                    // raise DocumentCompleted. The loop ends only once that event has fired, so
                    // Print blocks its caller until then.
                    while (!documentLoaded)
                        Application.DoEvents();
                    ie.Print();
                    // WebBrowser.Print returns once the print template has been torn down.
                    ie_PrintTemplateTeardown(ie);
                }
                Printing.ResetDefaultPrinter(defaultPrinter);
            }
            /// <summary>
            /// Open printer preferences
            /// </summary>
            /// <param name="printerSettings"></param>
            private void OpenPrinterPropertiesDialog(PrinterSettings printerSettings) {
                // Reads the printer's DEVMODE handle from printerSettings, sizes and fills a
                // second buffer through DocumentProperties, then applies that buffer to both the
                // printer settings and their default page settings. Both native blocks are freed
                // at the end.
                try
                {
                    IntPtr hWnd = Utilities.GetDesktopWindow();
                    IntPtr hDevMode = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);
                    IntPtr pDevMode = Utilities.GlobalLock(hDevMode);
                    // This first call, with mode 0, is used only for its return value, which sizes
                    // the pTemp allocation below.
                    int iRetLength = Utilities.DocumentProperties(hWnd, IntPtr.Zero, printerSettings.PrinterName, pDevMode, pDevMode, 0);
                    IntPtr pTemp = Marshal.AllocHGlobal(iRetLength);

                    // This second call reads from pDevMode and writes the result into pTemp, under
                    // the same printer name and with the desktop window as owner.
                    Utilities.DocumentProperties(hWnd, IntPtr.Zero, printerSettings.PrinterName, pTemp, pDevMode, 14);
                    Utilities.GlobalUnlock(hDevMode);


                    // pTemp is applied to the printer settings and to their default page settings
                    // alike, so both carry the same values afterwards.
                    printerSettings.SetHdevmode(pTemp);
                    printerSettings.DefaultPageSettings.SetHdevmode(pTemp);

                    // Both blocks are freed only after the two SetHdevmode calls have used pTemp.
                    Utilities.GlobalFree(hDevMode);
                    Marshal.FreeHGlobal(pTemp);
                }
                catch (Exception e)
                {
                    // Failures are logged and not rethrown; printerSettings keeps whatever the
                    // steps before the failure left in it.
                    Utilities.LogException("HTMLPrinter.OpenPrinterPropertiesDialog", e, "");
                }
            }
        }
        public class HTMLBrowserPrint
        {
            /// <summary>
            /// These fields carry state from Print to the PrintDocument handler. A second Print on
            /// the same instance before the first page completes overwrites them, including the
            /// recorded default printer.
            /// </summary>
            private WebBrowser webBrowserForPrinting;
            bool bShowPrintDialog = false;
            bool bPrintfinished = false;
            PrintJob_Status ret_printed_Status;
            String sPrinterName = "";
            String sDefaultPrinter = "";

            /// <summary>
            /// Returns right after navigation starts. The printing, the restoring of the default
            /// printer and the setting of the status fields all happen later in PrintDocument, when
            /// DocumentCompleted is raised on the message loop.
            /// </summary>
            public PrintJob_Status Print(String htmlFilename, String Printername)
            {

                ret_printed_Status = new PrintJob_Status(PrintCategory.PRINTAPP);
                bPrintfinished = false;
                bShowPrintDialog = false;
                sPrinterName = Printername;
                // An empty name selects the dialog route. The system default printer is left
                // alone, and sDefaultPrinter keeps whatever an earlier call stored.
                if (Printername == "")
                {
                    bShowPrintDialog = true;
                }
                else
                {
                    // The browser prints on the default printer: the one named is the default
                    // until the page has printed.
                    sDefaultPrinter = new PrinterSettings().PrinterName;
                    Printing.ResetDefaultPrinter(Printername);
                }
                webBrowserForPrinting = new WebBrowser();
                webBrowserForPrinting.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(PrintDocument);
                webBrowserForPrinting.ProgressChanged += new WebBrowserProgressChangedEventHandler(webBrowserForPrinting_ProgressChanged);
                // Assigning Url starts navigation. htmlFilename must parse as an absolute URI or a
                // full file path, otherwise the Uri constructor throws out of Print before
                // anything prints.
                webBrowserForPrinting.Url = new System.Uri(htmlFilename);


                return ret_printed_Status;
            }

            private void webBrowserForPrinting_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0} = {1}", "CurrentProgress", e.CurrentProgress); sb.AppendLine();
                sb.AppendFormat("{0} = {1}", "MaximumProgress", e.MaximumProgress); sb.AppendLine();
            }
            
            void printed(object sender, PaintEventArgs p)
            {
                bPrintfinished = true;
            }

            /// <summary>
            /// On the dialog route it only shows the print dialog and leaves the status fields
            /// unset. Otherwise it prints, restores the recorded default and fills in the status.
            /// Either way the browser is disposed, so each Print call creates a fresh one.
            /// </summary>
            private void PrintDocument(object sender,
            WebBrowserDocumentCompletedEventArgs e)
            {
                WebBrowser wb = (WebBrowser)sender;
                if (bShowPrintDialog)
                {
                    wb.ShowPrintDialog();
                }
                else
                {
                    wb.Print();
                    Printing.ResetDefaultPrinter(sDefaultPrinter);
                    // The status handed back by Print is the one that tells the outcome.
                    ret_printed_Status.status = Status.SUCCESS;
                    ret_printed_Status.PrinterName = sPrinterName;
                    ret_printed_Status.printEvent = PrintAppEvent.PRINT;
                }
                wb.Dispose();
            }

        }



        public class MyWebBrowser : WebBrowser
        {
            /// <summary>
            /// Kept in a field because it is recorded in Print and only restored later, in the
            /// DocumentCompleted handler.
            /// </summary>
            private String previousDefaultPrinter = "";

            /// <summary>
            /// Order matters here: the current default is recorded, ps's printer is made the
            /// default, the user edits ps's properties, and then navigation starts. The actual
            /// printing waits for DocumentCompleted.
            /// </summary>
            public void Print(PrinterSettings ps, String htmlfile)
            {

                PrinterSettings cleanUpPs = new PrinterSettings();
                previousDefaultPrinter = cleanUpPs.PrinterName;
                SetAsDefaultPrinter(ps.PrinterName);
                OpenPrinterPropertiesDialog(ps);
                this.Url = new System.Uri(htmlfile);
                // Removing before adding keeps exactly one subscription even when Print is called
                // repeatedly on the same instance, so each completed load prints once. Removal
                // with a new delegate works because delegates to the same method and target
                // compare equal.
                this.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(PrintDocument);
                this.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(PrintDocument);
            }
            private void PrintDocument(object sender, WebBrowserDocumentCompletedEventArgs e)
            {
                base.Print();
                // The page printed on ps's printer; the earlier default comes back now.
                SetAsDefaultPrinter(previousDefaultPrinter);
            }

            /// <summary>
            /// Same DEVMODE round trip as HTMLPrinter's version. The edited values are written back
            /// into the PrinterSettings object the caller passed in, so the caller's object sees
            /// them.
            /// </summary>
            private void OpenPrinterPropertiesDialog(PrinterSettings printerSettings)
            {
                try
                {
                    IntPtr hWnd = Utilities.GetDesktopWindow();
                    //Define Win32 function parameter 
                    IntPtr hDevMode = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);
                    //Assign specify memory block to pointer
                    IntPtr pDevMode = Utilities.GlobalLock(hDevMode);
                    //Get buffer size need for allocate memory
                    int iRetLength = Utilities.DocumentProperties(hWnd, IntPtr.Zero, printerSettings.PrinterName, pDevMode, pDevMode, 0);
                    IntPtr pTemp = Marshal.AllocHGlobal(iRetLength);
                    Utilities.DocumentProperties(hWnd, IntPtr.Zero, printerSettings.PrinterName, pTemp, pDevMode, 14);
                    Utilities.GlobalUnlock(hDevMode);
                    //Copy new properties
                    printerSettings.SetHdevmode(pTemp);
                    printerSettings.DefaultPageSettings.SetHdevmode(pTemp);

                    //Don't forget to free memory!
                    Utilities.GlobalFree(hDevMode);
                    Marshal.FreeHGlobal(pTemp);
                }
                catch (Exception e)
                {
                    Utilities.LogException("MyWebBrowser.OpenPrinterPropertiesDialog", e, "");
                }
            }

            /// <summary>
            /// Makes the named printer the system default through WMI by invoking SetDefaultPrinter
            /// on the Win32_Printer instance whose DeviceId matches. Both callers ignore the
            /// returned code.
            /// </summary>
            private static int SetAsDefaultPrinter(String printerDevice)
            {
                int retVal = 0;
                // Escapes backslashes and quotes so the name stays inside the quoted key. For
                // example, a null name becomes "", and \\srv\Lab becomes \\\\srv\\Lab, giving
                // win32_printer.DeviceId='\\\\srv\\Lab'.
                String escapedDevice = (printerDevice ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
                String printerName = "win32_printer.DeviceId='" + escapedDevice + "'";
                using (ManagementObject manageObj = new ManagementObject(printerName))
                {
                    ManagementBaseObject inParam = null;
                    // SetDefaultPrinter takes no input arguments, so a null parameter object is
                    // passed.
                    ManagementBaseObject outParam = manageObj.InvokeMethod("SetDefaultPrinter", inParam, null);
                    // ReturnValue arrives boxed as a uint. It must be unboxed to uint before
                    // converting to int, because unboxing straight to int throws
                    // InvalidCastException.
                    retVal = (int)(uint)outParam.Properties["ReturnValue"].Value;
                }

                return retVal;
            }

        }

    }
}
