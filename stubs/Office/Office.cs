// Stand-in for Microsoft Office (Word, Excel and PowerPoint interop, Office.Core), a host program that
// these machines lack and no registry serves. Only the members braleLix's DocConveter calls; a print-out
// writes the requested output file so that a conversion completes. Nothing is rendered.
using System.IO;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
}

namespace Microsoft.Office.Interop
{
    internal static class PrintToFile
    {
        // What a printer driver set to print to a file does: the job lands in the named file.
        internal static void Write(string outputFile, string source)
        {
            File.WriteAllText(outputFile, "print-out of " + source);
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

    public class ApplicationClass
    {
        public ApplicationClass() { Documents = new Documents(this); }
        public bool Visible { get; set; }
        public string ActivePrinter { get; set; }
        public Documents Documents { get; private set; }
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        /// <summary>
        /// Quit does nothing in this stub, unlike Word, where it closes the application.
        /// </summary>
        public void Quit() { }

        internal void Closing(Document doc)
        {
            bool cancel = false;
            // A handler that sets Cancel to true changes nothing in this stub; in Word it keeps
            // the document open.
            if (DocumentBeforeClose != null) DocumentBeforeClose(doc, ref cancel);
        }
    }

    public class Documents
    {
        private readonly ApplicationClass _app;
        internal Documents(ApplicationClass app) { _app = app; }
        public Document Open(string FileName) { return new Document(_app, FileName); }
    }

    public class Document
    {
        private readonly ApplicationClass _app;
        private readonly string _file;
        internal Document(ApplicationClass app, string file) { _app = app; _file = file; }
        public void PrintOut(string OutputFileName) { PrintToFile.Write(OutputFileName, _file); }
        public void Close() { _app.Closing(this); }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public class ApplicationClass
    {
        public ApplicationClass() { Workbooks = new Workbooks(); }
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; private set; }
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename) { return new Workbook(Filename); }
    }

    public class Workbook
    {
        private readonly string _file;
        internal Workbook(string file) { _file = file; }
        /// <summary>
        /// ActivePrinter is ignored in this stub, unlike Excel, which prints on the printer it
        /// names.
        /// </summary>
        public void PrintOut(string ActivePrinter, string PrToFileName) { PrintToFile.Write(PrToFileName, _file); }
        public void Close() { }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public class ApplicationClass
    {
        public ApplicationClass() { Presentations = new Presentations(); }
        public Microsoft.Office.Core.MsoTriState Visible { get; set; }
        public Presentations Presentations { get; private set; }
        public void Quit() { }
    }

    public class Presentations
    {
        public _Presentation Open(string FileName, Microsoft.Office.Core.MsoTriState ReadOnly,
            Microsoft.Office.Core.MsoTriState Untitled, Microsoft.Office.Core.MsoTriState WithWindow)
        {
            return new _Presentation(FileName);
        }
    }

    public class _Presentation
    {
        private readonly string _file;
        internal _Presentation(string file) { _file = file; PrintOptions = new PrintOptions(); Slides = new Slides(); }
        public PrintOptions PrintOptions { get; private set; }
        public Slides Slides { get; private set; }
        public void PrintOut(int From, int To, string PrintToFile, int Copies, Microsoft.Office.Core.MsoTriState Collate)
        {
            Microsoft.Office.Interop.PrintToFile.Write(PrintToFile, _file);
        }
        public void Close() { }
    }

    public class PrintOptions
    {
        public string ActivePrinter { get; set; }
        public Microsoft.Office.Core.MsoTriState FitToPage { get; set; }
    }

    public class Slides
    {
        /// <summary>
        /// Always 1 in this stub, unlike PowerPoint, where Count is the number of slides in the
        /// presentation.
        /// </summary>
        public int Count { get { return 1; } }
    }
}
