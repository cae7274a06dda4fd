/*
 * Converts Word, Excel and PowerPoint files to XPS by driving Office through COM and printing to
 * the XPS Document Writer. ConvertOfficeFileToXPS picks a converter by file extension. The
 * PowerPoint path opens the deck and prints it to the output file. WaitForApp then waits until
 * that file exists and can be opened exclusively, and only after that is the presentation closed.
 * The PowerPoint converter reports failure through its bool result and the serrmsg ref string. The
 * _bFinished flag, read through IsFinished, is raised when that conversion ends and by the Word
 * close handlers.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Excel;

using System.Diagnostics;
using System.Runtime.InteropServices;


using Microsoft.Win32;
using System.Windows.Controls;
using braleLixResources;
using System.Windows.Forms;




namespace braleLix
{
  partial class DocConveter
  {

    private Microsoft.Office.Interop.Word.ApplicationClass _wordapp;
    private Microsoft.Office.Interop.Excel.ApplicationClass _excelapp;
    /// <summary>
    /// Set to true when a conversion ends or a Word document closes; IsFinished exposes it to
    /// callers that poll for completion.
    /// </summary>
    bool _bFinished;

    public bool IsFinished
    { get { return this._bFinished; } }


    public void DocConverter()
    {
      this._bFinished = false;
    }

    public bool ConvertPowerPointToXPS(String sFileName, String sOutputFileName, ref String serrmsg)
    {
      bool bRetVal = true;

      try
      {
        // Captured first so the default printer can be restored once printing is done.
        String sDefaultPrintername = Printing.GetDefaultPrinterName();
        


        // A POWERPNT process with a nonzero main window handle counts as an instance that is
        // already open, and in that case the application is not quit at the end.
        System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName("POWERPNT");
    int length = ps.Count();
    bool bAppAlreadyOpen=false;

    if (length > 0)
    {
      foreach (Process p in ps)
      {
        if (p.MainWindowHandle.ToInt32() != 0)  // Make sure we have a valid window handle
        {
          bAppAlreadyOpen=true;
          break;
        }
      }
    }


        Microsoft.Office.Interop.PowerPoint.ApplicationClass pptApplication = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
        Microsoft.Office.Interop.PowerPoint._Presentation pptPresentation = null;

        Object oMissing = System.Type.Missing;
        pptApplication.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
        Presentations pptPresentations = pptApplication.Presentations;
        pptPresentation = pptPresentations.Open(sFileName, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue);
        pptPresentation.PrintOptions.ActivePrinter = "Microsoft XPS Document Writer";
        pptPresentation.PrintOptions.FitToPage = Microsoft.Office.Core.MsoTriState.msoTrue;

        // Prints slides 1 through the last slide, one collated copy, to the file sOutputFileName.
        // The call can return before the file is written, which is why the wait below is needed.
        pptPresentation.PrintOut(1, pptPresentation.Slides.Count, sOutputFileName, 1, Microsoft.Office.Core.MsoTriState.msoTrue);

        this.WaitForApp(sOutputFileName);


        // Two collect-and-finalize passes release the wrappers for COM objects fetched along the
        // way, such as PrintOptions and Slides, before the presentation is closed.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        GC.WaitForPendingFinalizers();



        pptPresentation.Close();
        Marshal.ReleaseComObject(pptPresentation);


        if (!bAppAlreadyOpen)
        {
          pptApplication.Quit();
          Marshal.ReleaseComObject(pptApplication);
        }

        //if need reset default printers
        Printing.ResetDefaultPrinter(sDefaultPrintername);
      }
      catch (Exception ex)
      {

        // Any failure becomes the message in serrmsg and a false result, including the
        // TimeoutException thrown by WaitForApp. _bFinished is still set below.
        serrmsg = ex.Message;

        bRetVal = false;

      }

      this._bFinished = true;
      return bRetVal;
    }
    /// <summary>
    /// Returns the text between the last backslash and the last dot. For C:\docs\report.pptx, j = 7
    /// and i = 14, so Substring(8, 6) yields report.
    /// </summary>
    private string GetNameOfFile(string sPath)
    {
      string sName = string.Empty;
      int i = sPath.LastIndexOf(".");
      int j = sPath.LastIndexOf("\\");
      sName = sPath.Substring(j + 1, (sPath.Length - j - 1) - (sPath.Length - i));
      return sName;
    }

    private void OnWordQuit()
    {
      this._bFinished = true;
    }

    void app_DocumentBeforeClose(Document d, ref bool b)
    {
      this._bFinished = true;
    }

    public bool ConvertOfficeFileToXPS(String sFileName, String sOutputFileName, ref String serrmsg)
    {
      bool bRetVal = false;


      // Upper-casing and trimming make the match case-insensitive, so report.Docx selects Word. An
      // extension that matches no case leaves the result false and serrmsg unchanged.
      String sExt = Utilities.GetFileExtension(sFileName).ToUpper().Trim();

      switch (sExt)
      {
        case ".DOC":
        case ".DOCX":
          bRetVal = this.ConvertWordToXPS(sFileName, sOutputFileName, ref serrmsg);
          break;
        case ".XLS":
        case ".XLSX":
          bRetVal = this.ConvertExcelToXPS(sFileName, sOutputFileName, ref serrmsg);
          break;
        case ".PPT":
        case ".PPTX":
          bRetVal = this.ConvertPowerPointToXPS(sFileName, sOutputFileName, ref serrmsg);
          break;
      }

      return bRetVal;
    }

    private void WaitForApp(string sOutputFileName)
    {
      // Polls every 500 ms for the output file to appear and gives up after two minutes with a
      // TimeoutException.
      DateTime giveUp = DateTime.Now.AddMinutes(2);
      while (!System.IO.File.Exists(sOutputFileName))
      {
        if (DateTime.Now > giveUp)
          throw new TimeoutException("The converted file did not appear: " + sOutputFileName);
        System.Threading.Thread.Sleep(500);
      }

      bool bLock = true;
      // An exclusive ReadWrite open fails while the file is still held open. Each failure is
      // ignored and the open is retried until it succeeds, followed by a 500 ms pause.
      while (bLock)
      {
        try
        {
          FileStream fs = System.IO.File.Open(sOutputFileName, System.IO.FileMode.Open, FileAccess.ReadWrite, FileShare.None);
          fs.Close();
          //if here then all is well
          System.Threading.Thread.Sleep(500);
          bLock = false;
        }
        catch
        {
        }
      }
    }

  }
}
