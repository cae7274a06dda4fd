/*
 * Prints single content items through Contents.print_WithoutDialog on the PDF queue. An image must
 * succeed. An unknown file type, a missing file and a remote file that cannot be downloaded must
 * each give an error. Each Office type must finish converting within a time limit and report why
 * it failed.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace braleLix.Tests
{
    /// <summary>
    /// Contents that are local files, printed without a dialog as a scheduled print does.
    /// </summary>
    public class LocalContentTests : TestHome
    {
        private PrintJob_Status PrintScheduled(string file)
        {
            Contents contents = new Contents();
            // Each call wraps one file as LOCAL content belonging to the recipes publication and
            // prints it on PDF.
            contents.Add(new Content(eContentType.PDF, Path.GetFileName(file), file, eContentLocationType.LOCAL, "recipes"));
            return contents.print_WithoutDialog("PDF");
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(Home, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void AnImagePrintsOnTheGivenPrinter()
        {
            string png = Path.Combine(Home, "picture.png");
            // A 40 by 30 blank bitmap saved as PNG gives a valid image to print.
            using (Bitmap bitmap = new Bitmap(40, 30))
                bitmap.Save(png, ImageFormat.Png);

            PrintJob_Status status = PrintScheduled(png);

            Assert.Equal(Status.SUCCESS, status.status);
            Assert.Equal("PDF", status.PrinterName);
        }

        [Fact]
        public void AnUnknownFileTypeOrAMissingFileGivesAnErrorStatus()
        {
            // An unknown extension fails, a missing local file fails with a "Not found" message,
            // and a remote URL with no listener fails with "Download failed".
            Assert.Equal(Status.ERROR, PrintScheduled(Write("notes.abc", "text")).status);
            PrintJob_Status missing = PrintScheduled(Path.Combine(Home, "gone.png"));
            Assert.Equal(Status.ERROR, missing.status);
            Assert.Contains("Not found", missing.serrmsg);
            Contents remote = new Contents();
            remote.Add(new Content(eContentType.PDF, "gone", "http://127.0.0.1:1/gone.pdf", eContentLocationType.REMOTE, "recipes"));
            Assert.Contains("Download failed", remote.print_WithoutDialog("PDF").serrmsg);
        }

        // Under Mono the conversion stops where it asks System.Printing (WPF) for the default printer;
        // every Office type must still finish and report why.
        [Fact]
        public async Task AnOfficeFileConversionFinishesAndReportsItsError()
        {
            foreach (string name in new[] { "letter.docx", "sheet.xlsx", "slides.pptx" })
            {
                // Each conversion runs on a worker task and races a 20-second delay. If the delay
                // finishes first, the assertion fails and names the file instead of leaving the
                // test hung.
                Task<PrintJob_Status> print = Task.Run(() => PrintScheduled(Write(name, "content")));
                Assert.True(print == await Task.WhenAny(print, Task.Delay(20000)), name + " never finished converting");
                // The task has already finished here, so awaiting it only fetches its result.
                PrintJob_Status status = await print;
                Assert.Equal(Status.ERROR, status.status);
                Assert.NotEqual("", status.serrmsg);
            }
        }
    }
}
