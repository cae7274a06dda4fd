/*
 * Opens a PDF through the PXCV library, prints it through a single reused PrintDocument, and
 * returns a PrintJob_Status describing the job. The two public entry points store the file name,
 * open the document into the m_Doc handle, call PrintPdfFile and always close the handle
 * afterwards. An empty printer name sends PrintPdfFile through a PrintDialog, and any other name
 * prints straight to that printer. Printing is driven by the PrintPage event, which renders one
 * PDF page per call, counts pages in m_PrintedPageCount, and scales each page to fit the printer's
 * printable area while keeping its aspect ratio. The m_Doc handle must be open before PrintPdfFile
 * runs, because both the page count and the rendering read it.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Printing;
using PXCView36;
using System.Windows.Forms;

namespace braleLix
{
    public class PrintPDFXChange
    {

        #region private data
        private String m_FileName = "";
        private String m_title = "";
        /// <summary>
        /// Native document handle filled by PXCV_Init; IntPtr.Zero means no document is open, which
        /// ClosePDF relies on.
        /// </summary>
        IntPtr m_Doc;
        int m_PagesCount;
        double m_PageWidth;
        double m_PageHeight;
        /// <summary>
        /// Total page count read in PrintPdfFile, or the last page of a range chosen in the dialog;
        /// the page handler stops requesting pages once m_PrintedPageCount reaches it.
        /// </summary>
        int m_PagesCountToPrint;
        /// <summary>
        /// Reset to 0 before each job (to the first page of a chosen range, less one) and advanced
        /// once per PrintPage event, so its value minus one is the zero-based page being drawn.
        /// </summary>
        int m_PrintedPageCount;
        /// <summary>
        /// One PrintDocument lives as long as this object, so page settings such as Landscape carry
        /// over from one print call to the next.
        /// </summary>
        System.Drawing.Printing.PrintDocument m_DocToPrint;
        #endregion private data

        #region Application key and code for
        /// <summary>
        /// Passed together with sCode to PXCV_Init every time a document is opened.
        /// </summary>
        private String sKey = "YOUR-PDFXCHANGE-KEY";
        private String sCode = "YOUR-PDFXCHANGE-DEVCODE";
        #endregion Application key and code

        /// <summary>
        /// Used by the page handler to read the printer's physical size, offsets and printable
        /// area, in device units, from the page's HDC.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetDesktopWindow();

        public PrintPDFXChange()
        {
            m_PrintedPageCount = 0;
            m_DocToPrint = new PrintDocument();
            // Handlers are attached once here; each Print() call raises BeginPrint, then PrintPage
            // once per page, then EndPrint.
            m_DocToPrint.PrintPage += new PrintPageEventHandler(this.m_DocToPrint_PrintPage);
            m_DocToPrint.EndPrint += new PrintEventHandler(this.OnPrintEnded);
            m_DocToPrint.BeginPrint += new PrintEventHandler(this.OnPrintBegin);
        }

        ~PrintPDFXChange()
        {
            ;
        }

        private Boolean OpenPDF()
        {
            int ret = 0;

            //5.0 this method will dispose m_Doc and will not generate any error like 0x80200123, mainly solve memory leak issue.
            ClosePDF();

            //5.0 Initialize the library with your key and code.
            ret = PXCV_Lib36.PXCV_Init(out m_Doc, sKey, sCode);
            if (PXCView36.PXCV_Error.IS_DS_FAILED(ret))
            {
                PXCView36.PXCV_Error.ShowDSError(ret);
                return false;
            }

             ret = PXCV_Lib36.PXCV_ReadDocumentW(m_Doc, m_FileName, 0);
            // This one failure code returns without calling ClosePDF, while the other failures
            // below release the handle first.
            if (ret == -2112608339)      // 80200123
            {
                PXCView36.PXCV_Error.ShowDSError(ret);
                return false;
            }
            else if (PXCView36.PXCV_Error.IS_DS_FAILED(ret))
            {
                ClosePDF();
                PXCView36.PXCV_Error.ShowDSError(ret);
                return false;
            }

            // Caches the first page's width and height and the document's page count in the
            // fields.
            GetPageInfo(0);

            return true;
        }

        public PrintJob_Status PrintPDFWithDialog(string FileName, string sTitle)
        {
            PrintJob_Status PJStatus = new PrintJob_Status(PrintCategory.PRINTAPP);
            String sDefaultSetting = "";
            String sDebugMessage = "PDFXChange.PrintPDFWithDialog. ";
            try
            {
                m_FileName = FileName;
                m_title = sTitle;
                m_PrintedPageCount = 0;
                SolteLor.record("Printing PDF : Open PDF", false, "");
                sDebugMessage += "Opening PDF. ";
                if (!OpenPDF())
                    throw new System.IO.IOException("The PDF could not be opened: " + FileName);
                sDebugMessage += "Opened PDF. ";
                SolteLor.record("Printing PDF : Opened PDF", false, "");


                SolteLor.record("Printing PDF : Print PDF", false, "");
                sDebugMessage += "Print PDF. ";
                // Passing the empty sDefaultSetting as the printer name makes PrintPdfFile take
                // its dialog branch.
                PJStatus = PrintPdfFile(sTitle, ref sDefaultSetting);
                sDebugMessage += "Printed PDF. ";
                SolteLor.record("Printing PDF : finished Print PDF", false, "");
            }
            catch (Exception e)
            {
                // PrintPdfFile records the error in its own status and rethrows, so PJStatus here
                // still holds the initial status and receives the message from this catch.
                Utilities.LogException(sDebugMessage, e, "");
                PJStatus.SetErrMsg(e, sDebugMessage);
                e = null;
            }
            // Runs after both success and failure, so the native document is released after every
            // job.
            ClosePDF();

            return PJStatus;
        }

        public PrintJob_Status PrintPDFWithOutDialog(string FileName, string sTitle, string sPrinterName)
        {
            PrintJob_Status PJStatus = new PrintJob_Status(PrintCategory.PRINTAPP);
            String sDebugMessage = "PDFXChange.PrintPDFWithOutDialog. ";
            try
            {
                m_FileName = FileName;
                m_title = sTitle;
                m_PrintedPageCount = 0;
                sDebugMessage += "Opening PDF. ";
                if (!OpenPDF())
                    throw new System.IO.IOException("The PDF could not be opened: " + FileName);
                sDebugMessage += "Opened PDF. ";
                sDebugMessage += "Print PDF. ";

                // A non-empty name prints directly; an empty name here still leads to the dialog
                // branch.
                PJStatus = PrintPdfFile(sTitle, ref sPrinterName);
                sDebugMessage += "Printed PDF. ";
 
           }
            catch (Exception e)
            {
                Utilities.LogException(sDebugMessage, e, "");
                PJStatus.SetErrMsg(e, sDebugMessage);
                e = null;               
            }
            ClosePDF();

            return PJStatus;
        }

        private void GetPageInfo(int page)
        {
            PXCV_Lib36.PXCV_GetPageDimensions(m_Doc, page, out m_PageWidth, out m_PageHeight);
            PXCV_Lib36.PXCV_GetPagesCount(m_Doc, out m_PagesCount);
        }


        private String GetPrintJobInfo()
        {
            String msg = "";

            return msg;
        }

        private void CheckForLandscapePDF()
        {
            double width; double height;
            PXCV_Lib36.PXCV_GetPageDimensions(m_Doc, 0, out width, out height);

            // Both sides get the same factor, so the ratio below equals the ratio of the raw
            // dimensions.
            width = (width / 72) * 100;
            height = (height / 72) * 100;

            double ratio = width / height;
            // Example: 792 by 612 gives 1.29 and switches to landscape, while 612 by 792 gives
            // 0.77 and a square page gives 1.0, both portrait; the shared PrintDocument is set
            // either way, so an earlier landscape PDF does not carry over.
            m_DocToPrint.DefaultPageSettings.Landscape = ratio > 1.2;
        }


        private PrintJob_Status PrintPdfFile(String sTitle, ref String sPrinterName)
        {
            PrintJob_Status PJStatus = new PrintJob_Status(PrintCategory.PRINTAPP);

            String sDuplex = "normal";
            String SDefaultIsDuplex = "false";
            String sPaperSize = "letter";
            String sMonoChrome = "true";
            m_PrintedPageCount = 0;
            String debugMessage = "PDFXchange.PrintPdfFile  ";
            try
            {
                LogMessage log = new LogMessage();
                // Stores the total in m_PagesCountToPrint; on failure an error status with the
                // library's message is returned and nothing is printed.
                int ret = PXCV_Lib36.PXCV_GetPagesCount(m_Doc, out m_PagesCountToPrint);
                if (PXCView36.PXCV_Error.IS_DS_FAILED(ret))
                {
                    string sErr = PXCView36.PXCV_Error.TranslateIntErrorToString(ret);
                    return new PrintJob_Status(Status.ERROR, sPrinterName, PrintAppEvent.UNKNOWN, m_PrintedPageCount,
                        "PDF Error = " + sErr);
                }

                m_DocToPrint.DocumentName = sTitle;
                // Runs before both the dialog and Print, so each sees the detected orientation.
                CheckForLandscapePDF(); // set this from landscape detection
                int nCopies;
                if (sPrinterName.Length <= 0)
                {
                    nCopies = 1;
                    debugMessage += " Printername is " + sPrinterName;
                    log.WriteDebugEntry("PDFXChange.cs: PrintPdfFile() :: sPrinterName=empty ", "");
                    PrintDialog objPD = new PrintDialog();

                    objPD.AllowSomePages = true;
                    objPD.ShowHelp = true;
                    objPD.Document = m_DocToPrint;
                    // The dialog opens with a page range of 1 to 1 and a single copy.
                    objPD.Document.PrinterSettings.FromPage = 1;
                    objPD.Document.PrinterSettings.MinimumPage = 1;
                    objPD.Document.PrinterSettings.ToPage = 1;
                    objPD.Document.PrinterSettings.Copies = 1;
                    WindowWrapper mainWindow;

                    mainWindow = Utilities.GetParentWindowforADialog();

                    log.WriteDebugEntry("PDFXChange.cs: PrintPdfFile() :: Show Print dialog ", "");
                    SolteLor.record("Call Open Print Dialog", false, "");
                    // The dialog is owned by the window from GetParentWindowforADialog, so it
                    // stays modal to that window.
                    DialogResult result = objPD.ShowDialog(mainWindow);
                    if (result == DialogResult.OK)
                    {
                        nCopies = objPD.PrinterSettings.Copies;
                        GetPrintJobInfo();
                        // A page range chosen in the dialog starts the page handler at FromPage
                        // and stops it after ToPage.
                        if (objPD.PrinterSettings.PrintRange == PrintRange.SomePages)
                        {
                            m_PrintedPageCount = objPD.PrinterSettings.FromPage - 1;
                            m_PagesCountToPrint = Math.Min(objPD.PrinterSettings.ToPage, m_PagesCountToPrint);
                        }
                        int nFirstPage = m_PrintedPageCount;
                        // Print() raises all PrintPage events before it returns, so the pages
                        // rendered are counted when the status is built; for example 3 pages and
                        // 2 copies are reported as 6.
                        m_DocToPrint.Print();
                        PJStatus = new PrintJob_Status(Status.SUCCESS, objPD.PrinterSettings.PrinterName,
                            PrintAppEvent.PRINT, (m_PrintedPageCount - nFirstPage) * nCopies, "");
                    }
                    else
                    {
                        // Nothing was printed, so m_PrintedPageCount is still 0 from the reset at
                        // the top of this method.
                        PJStatus = new PrintJob_Status(Status.CANCELLED, objPD.PrinterSettings.PrinterName,
                            PrintAppEvent.CANCELPRINT, m_PrintedPageCount, "");
                    }

                    PrinterSettings PS = objPD.Document.PrinterSettings;

                    sDuplex = objPD.Document.DefaultPageSettings.PrinterResolution.Kind.ToString();
                    // Either duplex direction sets SDefaultIsDuplex to "true"; simplex keeps the
                    // "false" default.
                    if (objPD.Document.DefaultPageSettings.PrinterSettings.Duplex == Duplex.Horizontal
                        || objPD.Document.DefaultPageSettings.PrinterSettings.Duplex == Duplex.Vertical)
                    {
                        SDefaultIsDuplex = "true";
                    }
                    sPaperSize = objPD.Document.DefaultPageSettings.PaperSize.PaperName;
                    sMonoChrome = objPD.Document.DefaultPageSettings.Color.ToString();
                    // The dialog's settings are recorded whether the user printed or cancelled.
                    PJStatus.SetPrinterSettings(sDuplex, SDefaultIsDuplex, sPaperSize, sMonoChrome);
                }
                else
                {
                    log.WriteDebugEntry("PDFXChange.cs: PrintPdfFile() :: sPrinterName=" + sPrinterName, "");
                    // Setting PrinterName selects that printer with no dialog, and
                    // InitDefaultPrintSettings then fills the status from that printer.
                    m_DocToPrint.PrinterSettings.PrinterName = sPrinterName;
                    debugMessage += "Default Printername is " + sPrinterName;
                    m_DocToPrint.Print();
                    PJStatus = new PrintJob_Status(Status.SUCCESS, sPrinterName, PrintAppEvent.PRINT, m_PrintedPageCount, "");
                    PJStatus.InitDefaultPrintSettings(sPrinterName);
                }  
             }
           
            catch (Exception e)
            {
                PJStatus.SetErrMsg(e, debugMessage);
                // Rethrown so the public caller logs the error and still closes the document.
                throw e;
            }

            return PJStatus;
        }

        private void ClosePDF()
        {
            // The check and the reset to IntPtr.Zero make repeated calls do nothing, so the same
            // handle is never deleted twice.
            if (m_Doc != IntPtr.Zero)
            {
                PXCV_Lib36.PXCV_Delete(m_Doc);
                m_Doc = IntPtr.Zero;
            }
        }

        private void OnPrintEnded(object sender, PrintEventArgs e)
        {
        }

        private void OnPrintBegin(object sender, PrintEventArgs e)
        {
            GetPrintJobInfo();
        }

        /// <summary>
        /// Called once per printed page by the PrintDocument; draws page m_PrintedPageCount minus
        /// one into the printer's HDC, scaled and centred, and sets HasMorePages to ask for the
        /// next page.
        /// </summary>
        private void m_DocToPrint_PrintPage(object sender, PrintPageEventArgs e)
        {
            IntPtr hDC = IntPtr.Zero;
            PXCView36.PXCV_Lib36.PXV_CommonRenderParameters RP = new PXCView36.PXCV_Lib36.PXV_CommonRenderParameters();
            try
            {
                RP.WholePageRect = IntPtr.Zero;
                RP.DrawRect = IntPtr.Zero;

                // in the your implementation of the same event you 
                // should calculate the ERect for Page rendering 
                // to take into account margins
                // You also should set this rect to desired scale
                hDC = e.Graphics.GetHdc();
                String sDebug = "PDFXChange:m_DocToPrint_PrintPage (isLandscape="
                    + m_DocToPrint.DefaultPageSettings.Landscape.ToString() + ")" + System.Environment.NewLine;

                GetPrintJobInfo();
                // Incremented before drawing, so the first event has count 1 and draws page 0.
                m_PrintedPageCount++;
                int curPageNo = m_PrintedPageCount - 1;

                // Retrieve the page bounding rectangle 
                double width = 0.0;
                double height = 0.0;
                int nRet = 0;
                nRet = PXCView36.PXCV_Lib36.PXCV_GetPageDimensions(m_Doc, curPageNo, out width, out height);
                // Returning here leaves HasMorePages at its default of false, so the job ends
                // after this page.
                if (PXCView36.PXCV_Error.IS_DS_FAILED(nRet))
                {
                    PXCView36.PXCV_Error.ShowDSError(nRet);
                    return;
                }

                // # to get the physical size
                Size pPhysicalSize = new Size();
                Size pMarginSize = new Size();
                Size pPrintableAreaSize = new Size();

                // GetDeviceCaps gives device pixels: the whole sheet size, the offset of the
                // printable area from the sheet edge, and the printable area size.
                pPhysicalSize.Width = GetDeviceCaps(hDC, (int)DeviceCap.PHYSICALWIDTH);
                pPhysicalSize.Height = GetDeviceCaps(hDC, (int)DeviceCap.PHYSICALHEIGHT);
                pMarginSize.Width = GetDeviceCaps(hDC, (int)DeviceCap.PHYSICALOFFSETX);
                pMarginSize.Height = GetDeviceCaps(hDC, (int)DeviceCap.PHYSICALOFFSETY);
                pPrintableAreaSize.Width = GetDeviceCaps(hDC, (int)DeviceCap.HORZRES);
                pPrintableAreaSize.Height = GetDeviceCaps(hDC, (int)DeviceCap.VERTRES);
                sDebug = sDebug + "Physical(width=" + pPhysicalSize.Width.ToString() + " height=" +
                    pPhysicalSize.Height.ToString() + ")";
                sDebug = sDebug + "margin (width=" + pMarginSize.Width.ToString() + " height=" +
                pMarginSize.Height.ToString() + ")";
                sDebug = sDebug + "PrintableArea (width=" + pPrintableAreaSize.Width.ToString() + " height=" +
                   pPrintableAreaSize.Height.ToString() + ")" + System.Environment.NewLine;


                Rectangle OriginalPaintableRect = new Rectangle();
                // The rectangle starts at the printable offset rather than at the sheet corner.
                OriginalPaintableRect.X = pMarginSize.Width;
                OriginalPaintableRect.Y = pMarginSize.Height;
                OriginalPaintableRect.Width = pPrintableAreaSize.Width;
                OriginalPaintableRect.Height = pPrintableAreaSize.Height;
                sDebug = sDebug + "or_prect(x=" + OriginalPaintableRect.X.ToString() + ", y=" +
                   OriginalPaintableRect.Y.ToString() + "; Width=" + OriginalPaintableRect.Width.ToString()
                   + ", Height=" + OriginalPaintableRect.Height.ToString() + ")";

                RP.Flags = (int)(PXCView36.PXCV_Lib36.PXV_CommonRenderParameters_Flags.pxvrf_ApplyPrinterExtents |
                    PXCView36.PXCV_Lib36.PXV_CommonRenderParameters_Flags.pxvrf_ApplyPageBound
                    );
                RP.RenderTarget = PXCView36.PXCV_Lib36.PXCV_RenderMode.pxvrm_Printing;
                RP.DrawRect = IntPtr.Zero;
                RP.WholePageRect = IntPtr.Zero;

                int nWidth = 0;
                int nHeight = 0;
                int nRectWidth = 0;
                int nRectHeight = 0;

                // Right minus Left and Bottom minus Top equal the Width and Height assigned above.
                nRectWidth = OriginalPaintableRect.Right - OriginalPaintableRect.Left;
                nRectHeight = OriginalPaintableRect.Bottom - OriginalPaintableRect.Top;
                // MakeProp returns the largest size with the PDF page's aspect ratio that fits
                // inside nRectWidth by nRectHeight.
                MakeProp(ref nWidth, ref nHeight, nRectWidth, nRectHeight, width, height);

               PXCView36.PXCV_Helper.RECT rc = new PXCView36.PXCV_Helper.RECT();
                // Centres the scaled page in the area; with an area of 2400 by 3200 and a 612 by
                // 792 page the result is 2400 by 3106, so left gains 0 and top gains (3200 - 3106)
                // / 2 = 47.
                rc.left  = OriginalPaintableRect.Left + (nRectWidth - nWidth) / 2;
                rc.right = rc.left + nWidth;
                rc.top = OriginalPaintableRect.Top + (nRectHeight - nHeight) / 2;
                rc.bottom = rc.top + nHeight;

                sDebug = sDebug + "TrackerX_pr(left=" + rc.left.ToString() + ", right=" + rc.right.ToString() + 
                    "; Width=" + rc.top.ToString() + ", Height=" + rc.bottom.ToString() + ")";
                Utilities.LogMessage(sDebug, "", true);

                int structsize = Marshal.SizeOf(rc);
                // The library takes the rectangle by pointer, so it is copied into unmanaged
                // memory, passed through WholePageRect, and freed right after drawing.
                RP.WholePageRect = Marshal.AllocHGlobal(structsize);
                Marshal.StructureToPtr(rc, RP.WholePageRect, false);

                nRet = PXCView36.PXCV_Lib36.PXCV_DrawPageToDC(m_Doc, curPageNo, hDC, ref RP);

                Marshal.FreeHGlobal(RP.WholePageRect);
                
                // For a 3-page document the events give true, true, then false, ending the job
                // after page index 2.
                e.HasMorePages = m_PrintedPageCount < m_PagesCountToPrint;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message);
                // Any exception ends the job after the current page.
                e.HasMorePages = false;
            }
            finally
            {
               // GetHdc must be paired with ReleaseHdc before the Graphics object is used again; a
               // zero hDC means GetHdc never ran, so there is nothing to release.
               if (hDC != IntPtr.Zero)
                {
                    e.Graphics.ReleaseHdc(hDC);
                }
            }
        }

        /// <summary>
        /// The scale is the smaller of ppage_w / dpage_w and ppage_h / dpage_h, and both outputs
        /// use it, so the result fits both sides and keeps the page's shape; for 2400 by 3200 and
        /// 612 by 792 the scales are 3.92 and 4.04, so 3.92 is used.
        /// </summary>
        void MakeProp(ref int w, ref int h, int ppage_w, int ppage_h, double dpage_w, double dpage_h)
        {
            double ratio = ppage_w / dpage_w;
            double heightRatio = ppage_h / dpage_h;
            if (ratio > heightRatio)
            {
                ratio = ppage_h / dpage_h;
            }
            // Convert.ToInt32 rounds to the nearest integer, so 792 times 3.92 gives 3105.88 and
            // becomes 3106.
            w = System.Convert.ToInt32(dpage_w * ratio);
            h = System.Convert.ToInt32(dpage_h * ratio);
        }
    }
}
