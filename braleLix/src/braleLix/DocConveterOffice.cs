/*
 * Converts Word and Excel files to XPS. It opens the file in a hidden Office instance, prints it
 * to the Microsoft XPS Document Writer, calls WaitForApp with the output path, then closes the
 * document. Office is quit afterwards only if no windowed instance of it was running beforehand.
 * The default printer name is read first and passed back to Printing.ResetDefaultPrinter at the
 * end. Any exception makes the method return false, with its message in serrmsg.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace braleLix
{
    /// <summary>
    /// Word and Excel documents converted to XPS by printing them to the XPS document writer.
    /// </summary>
    partial class DocConveter
    {
        public bool ConvertWordToXPS(String sFileName, String sOutputFileName, ref String serrmsg)
        {
            bool bRetVal = true;
            try
            {
                String sDefaultPrintername = Printing.GetDefaultPrinterName();
                // The check runs before the new hidden instance is created, so it sees only
                // instances the user already had open.
                bool bAppAlreadyOpen = IsAppOpen("WINWORD");
                _wordapp = new Microsoft.Office.Interop.Word.ApplicationClass();
                _wordapp.Visible = false;
                _wordapp.DocumentBeforeClose += new Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentBeforeCloseEventHandler(app_DocumentBeforeClose);
                Microsoft.Office.Interop.Word.Document wordDocument = _wordapp.Documents.Open(sFileName);
                // Word prints to its active printer, so the writer is selected on the application
                // here; the Excel path instead passes the writer's name to PrintOut.
                _wordapp.ActivePrinter = "Microsoft XPS Document Writer";
                wordDocument.PrintOut(sOutputFileName);
                this.WaitForApp(sOutputFileName);
                // The document is closed only after WaitForApp has returned for the output path.
                wordDocument.Close();
                if (!bAppAlreadyOpen)
                {
                    _wordapp.Quit();
                    OnWordQuit();
                }
                //if need reset default printers
                Printing.ResetDefaultPrinter(sDefaultPrintername);
            }
            catch (Exception ex)
            {
                serrmsg = ex.Message;
                bRetVal = false;
                this._bFinished = true;
            }
            return bRetVal;
        }

        public bool ConvertExcelToXPS(String sFileName, String sOutputFileName, ref String serrmsg)
        {
            bool bRetVal = true;
            try
            {
                String sDefaultPrintername = Printing.GetDefaultPrinterName();
                bool bAppAlreadyOpen = IsAppOpen("EXCEL");
                _excelapp = new Microsoft.Office.Interop.Excel.ApplicationClass();
                _excelapp.Visible = false;
                Microsoft.Office.Interop.Excel.Workbook workbook = _excelapp.Workbooks.Open(sFileName);
                workbook.PrintOut("Microsoft XPS Document Writer", sOutputFileName);
                this.WaitForApp(sOutputFileName);
                workbook.Close();
                if (!bAppAlreadyOpen)
                {
                    _excelapp.Quit();
                }
                //if need reset default printers
                Printing.ResetDefaultPrinter(sDefaultPrintername);
            }
            catch (Exception ex)
            {
                serrmsg = ex.Message;
                bRetVal = false;
            }
            // For Excel the finished flag is set whether the conversion succeeded or failed.
            this._bFinished = true;
            return bRetVal;
        }

        // True when the Office program already runs with a window, so it is left open afterwards.
        private static bool IsAppOpen(string processName)
        {
            return Process.GetProcessesByName(processName).Any(p => p.MainWindowHandle.ToInt32() != 0);
        }
    }
}
