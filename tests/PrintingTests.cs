/*
 * Tests printing a publication's PDFs: printNow through the print dialog, waiting for content the
 * service is still making, printFile on good and broken files, a ContentURL folder used instead of
 * the service, prefetched subscription content printed at its scheduled time, and a stopped
 * service. A WinForms timer acts as the user, accepting each print dialog and counting them.
 * Assertions check page counts, the job-status posted to the service, the event log and the
 * cleanup of the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace braleLix.Tests
{
    /// <summary>
    /// PDFs printed on CUPS's virtual printer PDF, through the PDF-XChange stand-in and the gdi32 stand-in.
    /// </summary>
    public class PrintingTests : ServiceHome
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this count starts at zero in every test.
        /// </summary>
        private int _dialogsAnswered;

        // A person at the print dialog: OK on the printer it offers (the PDF printer).
        private Timer AnswerPrintDialogs()
        {
            // A WinForms timer ticks through the message loop that a modal dialog runs, so the
            // handler fires while the print call is blocked in ShowDialog.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // ToList copies the matching forms before any click, because accepting a dialog
                // closes it and changes Application.OpenForms during the loop. Only modal forms
                // that have an AcceptButton are clicked.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.AcceptButton != null).ToList())
                {
                    _dialogsAnswered++;
                    dialog.AcceptButton.PerformClick();
                }
            };
            // The caller's using block disposes the timer when the print call returns, which stops
            // it.
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Builds a PDF of blank A4 pages with PdfPig, so the expected page count is known.
        /// </summary>
        private string WritePdf(string name, int pages)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            for (int i = 0; i < pages; i++)
                builder.AddPage(PageSize.A4);
            string path = Path.Combine(Home, name);
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        /// <summary>
        /// Each call downloads the catalog again and casts the result, because getApp returns the
        /// base type.
        /// </summary>
        private RoverPrintApp DownloadedApp(string id)
        {
            Catalog catalog = new Catalog();
            catalog.DownloadCatalog("");
            return (RoverPrintApp)catalog.getApp(id);
        }

        [Fact]
        public void PrintNowPrintsEveryPageOfTheJobAndReportsIt()
        {
            RoverPrintApp app = DownloadedApp("news-daily");
            PrintJob_Status status;
            using (AnswerPrintDialogs())
                status = app.printNow();

            Assert.Equal(Status.SUCCESS, status.status);
            Assert.Equal(1, _dialogsAnswered);
            Assert.Equal("PDF", status.PrinterName);
            Assert.Equal(3, status.numPagesPrinted);
            // Exactly one job-status is posted to the service, with status successful and three
            // pages, and no PDFs may remain in the temp folder.
            XElement posted = Rover.Recorded.Single(x => x.Name == "job-status");
            Assert.Equal("successful", (string)posted.Descendants("status").Single());
            Assert.Equal("3", (string)posted.Descendants("number-of-pages").Single());
            Assert.Equal(PrintAppEvent.PRINT, new PrintEvent().getLastEvent().appEvent);
            Assert.Empty(Directory.GetFiles(Utilities.GetTempLocation(), "*.pdf"));
        }

        [Fact]
        public void PrintNowWaitsForContentTheServiceIsStillMaking()
        {
            RoverPrintApp app = DownloadedApp("news-daily");
            // The service takes a second before the job is ready, so printNow must wait for it and
            // still print all three pages.
            Rover.JobReadySeconds = 1;
            PrintJob_Status status;
            using (AnswerPrintDialogs())
                status = app.printNow();

            Assert.True(Status.SUCCESS == status.status, status.serrmsg);
            Assert.Equal(3, status.numPagesPrinted);
        }

        [Fact]
        public void PrintFilePrintsALocalPdf()
        {
            PrintJob_Status status;
            using (AnswerPrintDialogs())
                status = DownloadedApp("news-daily").printFile(WritePdf("two.pdf", 2));

            Assert.True(Status.SUCCESS == status.status, status.serrmsg);
            Assert.Equal(2, status.numPagesPrinted);

            // A file that only contains text must fail with an error saying it could not be
            // opened.
            string broken = Path.Combine(Home, "broken.pdf");
            File.WriteAllText(broken, "not a PDF");
            using (AnswerPrintDialogs())
                status = DownloadedApp("news-daily").printFile(broken);
            Assert.Equal(Status.ERROR, status.status);
            Assert.Contains("could not be opened", status.serrmsg);
        }

        [Fact]
        public void TheContentFolderOptionPrintsEveryPdfInItInsteadOfTheService()
        {
            // The folder holds two PDFs, of one and two pages. Each file gets its own dialog,
            // which gives two answers, and because the service is not used, no job-status is
            // posted.
            string folder = Directory.CreateDirectory(Path.Combine(Home, "content")).FullName;
            File.Move(WritePdf("a.pdf", 1), Path.Combine(folder, "a.pdf"));
            File.Move(WritePdf("b.pdf", 2), Path.Combine(folder, "b.pdf"));
            WriteSettings(Rover.BaseUrl, "<ContentURL>" + folder + "</ContentURL>");
            RoverPrintApp app = DownloadedApp("news-daily");

            using (AnswerPrintDialogs())
                app.printNow();

            Assert.Equal(2, _dialogsAnswered);
            Assert.DoesNotContain(Rover.Recorded, x => x.Name == "job-status");
        }

        [Fact]
        public void APrefetchedPdfIsPrintedAtTheScheduledTimeWithoutFetchingAgain()
        {
            // Prefetching returns the job ID and the local PDF path by ref. The scheduled print
            // must use that file: the job-status it posts carries the same job ID, and the file is
            // deleted afterwards.
            Subscription sub = SaveMissedSubscription("news-daily");
            RoverPrintApp app = (RoverPrintApp)new Catalog().getApp("news-daily");
            string jobId = "", pdf = "";
            Assert.True(app.PreFetchSubscriptionContent(sub, ref jobId, ref pdf));

            PrintJob_Status status = app.printScheduled(sub, "PDF");

            Assert.Equal(Status.SUCCESS, status.status);
            Assert.Equal(3, status.numPagesPrinted);
            XElement posted = Rover.Recorded.Single(x => x.Name == "job-status");
            Assert.Equal(jobId, (string)posted.Descendants("job-id").Single());
            Assert.False(File.Exists(pdf));
        }

        [Fact]
        public void WithTheServiceStoppedPrintNowReportsAnErrorAndPrintsNothing()
        {
            RoverPrintApp app = DownloadedApp("news-daily");
            // Once the service stops, printNow must report its error through the callback as well
            // as in the status; the error message must not be empty, and no dialog may be shown.
            Rover.Stop();
            List<string> messages = new List<string>();
            PrintJob_Status status;
            using (AnswerPrintDialogs())
                status = app.printNow((message, allProcessed, result, expired) => messages.Add(message));

            Assert.Equal(Status.ERROR, status.status);
            Assert.Equal(0, _dialogsAnswered);
            Assert.Equal(0, status.numPagesPrinted);
            Assert.Contains(messages, m => m.Contains(status.serrmsg) && status.serrmsg != "");
        }
    }
}
