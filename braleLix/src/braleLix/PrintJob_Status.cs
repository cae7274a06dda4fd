/*
 * Collects the outcome of one print job: status, printer, event, page count, error text, network
 * result and the page settings used. Settings come either from InitDefaultPrintSettings, which
 * reads a printer's defaults, or from SetPrinterSettings, which alone sets CRM_Data_Filled.
 * SetErrMsg and setConnectionStatus can force the status to ERROR afterwards.
 */
using System;
using System.Printing;
using System.Printing.Interop;
using System.Management;
using System.Windows;
using braleLixResources;

namespace braleLix
{
    public class PrintJob_Status
    {
        public PrintCategory printCategory { get; set; }
        public Status status { get; set; }
        public string PrinterName { get; set; }
        public PrintAppEvent printEvent { get; set; }
        public string serrmsg { get; set; }
        public int numPagesPrinted { get; set; }
        public string quality { get; set; }
        public string duplex { get; set; }
        public string mediaSize { get; set; }
        public string color { get; set; }
        public ROVER_RESULT networkConnectionStatus { get; set; }
        public bool CRM_Data_Filled { get; set; }

        /// <summary>
        /// Reads the default page settings of the named printer, or of the system default printer
        /// when the name is empty. If the printer is not valid, it returns false and leaves the
        /// four strings as they were. It does not set CRM_Data_Filled.
        /// </summary>
        public bool InitDefaultPrintSettings(string printername = "")
        {
            bool bret = false;
            System.Drawing.Printing.PrinterSettings psn = new System.Drawing.Printing.PrinterSettings();
            if (printername.Length > 0)
            {
                psn.PrinterName = printername;
            }
            if (psn.IsValid)
            {
                this.quality = psn.DefaultPageSettings.PrinterResolution.Kind.ToString();
                this.duplex = psn.DefaultPageSettings.PrinterSettings.Duplex.ToString();
                this.mediaSize = psn.DefaultPageSettings.PaperSize.PaperName;
                this.color = psn.DefaultPageSettings.Color.ToString();
                bret = true;
            }
            return bret;
        }

        public PrintJob_Status(PrintCategory printType = PrintCategory.PRINTAPP)
        {
            this.printCategory = printType;
            // Starts as a failure until a caller records success.
            this.status = Status.ERROR;
            this.PrinterName = "Unknown";
            this.printEvent = PrintAppEvent.UNKNOWN;
            this.serrmsg = "";
            this.numPagesPrinted = 0;
            this.networkConnectionStatus = ROVER_RESULT.OK;
            this.CRM_Data_Filled = false;
            this.quality = this.duplex = this.mediaSize = this.color = "";
        }

        /// <summary>
        /// printCategory is not assigned here and keeps its enum type's default value. An empty
        /// name leaves PrinterName empty instead of Unknown.
        /// </summary>
        public PrintJob_Status(Status status, string PrinterName, PrintAppEvent printEvent, int numPagesPrinted,  string serrmsg = "")
        {
            this.status = status;
            this.PrinterName = "";
            if(PrinterName.Length > 0)
            {
                this.PrinterName = PrinterName;
            }
            this.printEvent = printEvent;
            this.serrmsg = serrmsg;
            this.numPagesPrinted = numPagesPrinted;
            this.networkConnectionStatus = ROVER_RESULT.OK;
            this.CRM_Data_Filled = false;
            this.quality = this.duplex = this.mediaSize = this.color = "";
        }

        public void SetPrinterSettings(string quality, string duplex, string mediaSize, string color)
        {
            this.quality = quality;
            this.duplex = duplex;
            this.mediaSize = mediaSize;
            this.color = color;
            this.CRM_Data_Filled = true;
        }

        /// <summary>
        /// Always marks the job as failed. It appends the exception's message and then the inner
        /// message straight after the given text, with no separator: "Print failed: " plus
        /// "Timeout" gives "Print failed: Timeout".
        /// </summary>
        public void SetErrMsg(System.Exception ex, string message)
        {
            this.status = Status.ERROR;
            this.serrmsg = message;
            // Any exception while reading messages is swallowed, and the text built so far is
            // kept.
            try
            {
                if (ex != null)
                {
                    this.serrmsg += ex.Message;
                    if (ex.InnerException != null && ex.InnerException.Message != null)
                    {
                        this.serrmsg += ex.InnerException.Message.ToString();
                    }
                }
            }
            catch{}
        }

        /// <summary>
        /// Any result other than OK forces ERROR. OK never clears an earlier error.
        /// </summary>
        public void setConnectionStatus(ROVER_RESULT nt)
        {
            this.networkConnectionStatus = nt;
            if (this.networkConnectionStatus != ROVER_RESULT.OK)
                this.status = Status.ERROR;
        }
    }
}
