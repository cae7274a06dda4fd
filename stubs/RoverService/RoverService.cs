// Stand-in for the Rover web service (catalog, subscriptions, print jobs), which these machines cannot reach.
// An HttpListener on 127.0.0.1 serving the catalog file it is given (read at each request, so a changed file
// is a new catalog; "{ROVER}" in it becomes this server's address), the images and other files beside it,
// and print jobs whose PDF it generates: one page per section asked for, with the publication's title.
// Subscription puts and cancels and job statuses are recorded: printed on standard output and kept in Recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Writer;

namespace RoverService
{
    public class RoverServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _catalogPath;
        private readonly Dictionary<string, XElement> _jobs = new Dictionary<string, XElement>();
        private readonly Dictionary<string, DateTime> _jobsReady = new Dictionary<string, DateTime>();
        private readonly Dictionary<string, XElement> _subscriptions = new Dictionary<string, XElement>();
        private int _lastJob;

        public string BaseUrl { get; private set; }
        public List<XElement> Recorded { get; private set; }
        // How long a job's content takes to be made; until then /job/get answers 202 Accepted with the seconds left.
        public int JobReadySeconds { get; set; }

        public RoverServer(int port, string catalogPath)
        {
            _catalogPath = Path.GetFullPath(catalogPath);
            BaseUrl = "http://127.0.0.1:" + port;
            Recorded = new List<XElement>();
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: RoverService.exe <port> <catalog.xml>");
                return 2;
            }
            RoverServer server = new RoverServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("Rover stand-in at " + server.BaseUrl + " serving " + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    try { Handle(context); }
                    catch (Exception e) { Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (!_listener.IsListening) return;
            _listener.Stop();
            _listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            XElement body = null;
            if (context.Request.HttpMethod == "POST")
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                    body = XElement.Parse(reader.ReadToEnd());
            }
            switch (path)
            {
                case "/catalog/timestamp/get":
                    XElement meta = LoadCatalog().Element("meta");
                    ReplyXml(context, 200, new XElement("catalog", new XElement("meta", meta.Element("last-updated-timestamp"))));
                    break;
                case "/catalog/get":
                    ReplyXml(context, 200, LoadCatalog());
                    break;
                case "/catalog/image/get":
                    ReplyFile(context, Path.Combine("images", Path.GetFileName(context.Request.QueryString["name"] ?? "")));
                    break;
                case "/subscription/put":
                    _subscriptions[(string)body.Element("publication-id")] = body;
                    Record(context, body, 204);
                    break;
                case "/subscription/cancel":
                    _subscriptions.Remove((string)body.Element("publication-id"));
                    Record(context, body, 204);
                    break;
                case "/job/status":
                    Record(context, body, 200);
                    break;
                case "/job/create":
                    string jobId;
                    lock (_jobs)
                    {
                        jobId = "job-" + (++_lastJob);
                        _jobs[jobId] = body;
                        _jobsReady[jobId] = DateTime.UtcNow.AddSeconds(JobReadySeconds);
                    }
                    ReplyXml(context, 200, new XElement("job-create-response",
                        new XElement("job-id", jobId), new XElement("delay-seconds", 0)));
                    break;
                case "/job/get":
                    XElement job;
                    DateTime ready;
                    lock (_jobs)
                    {
                        _jobs.TryGetValue((string)body.Element("job-id") ?? "", out job);
                        _jobsReady.TryGetValue((string)body.Element("job-id") ?? "", out ready);
                    }
                    if (job == null) Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("no such job"));
                    else if (ready > DateTime.UtcNow)
                        ReplyXml(context, 202, new XElement("job-get-response",
                            new XElement("delay-seconds", (int)Math.Ceiling((ready - DateTime.UtcNow).TotalSeconds))));
                    else Reply(context, 200, "application/pdf", BuildJobPdf(job));
                    break;
                default:
                    ReplyFile(context, path.TrimStart('/'));
                    break;
            }
        }

        private XElement LoadCatalog()
        {
            return XElement.Parse(File.ReadAllText(_catalogPath).Replace("{ROVER}", BaseUrl));
        }

        // One page per section asked for (a scheduled job asks through the subscription put), each with the title.
        private byte[] BuildJobPdf(XElement job)
        {
            string publicationId = (string)job.Element("publication-id");
            XElement subscription;
            List<string> sections = job.Descendants("section").Select(s => s.Value).ToList();
            if (sections.Count == 0 && _subscriptions.TryGetValue(publicationId ?? "", out subscription))
                sections = subscription.Descendants("section").Select(s => s.Value).ToList();
            if (sections.Count == 0)
                sections.Add("");
            XElement publication = LoadCatalog().Elements("publication")
                .FirstOrDefault(p => (string)p.Element("publication-id") == publicationId);
            string title = publication == null ? publicationId : (string)publication.Element("title");

            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
            foreach (string section in sections)
            {
                PdfPageBuilder page = builder.AddPage(PageSize.Letter);
                page.AddText(title ?? "", 24, new UglyToad.PdfPig.Core.PdfPoint(72, 700), font);
                page.AddText("Section " + section, 14, new UglyToad.PdfPig.Core.PdfPoint(72, 660), font);
            }
            return builder.Build();
        }

        private void Record(HttpListenerContext context, XElement body, int status)
        {
            lock (Recorded) Recorded.Add(body);
            Console.WriteLine("RECORDED " + context.Request.Url.AbsolutePath + " " + body.ToString(SaveOptions.DisableFormatting));
            if (status == 204) Reply(context, status, "text/plain", new byte[0]);
            else ReplyXml(context, status, new XElement("result", new XElement("code", 0)));
        }

        private void ReplyFile(HttpListenerContext context, string relativePath)
        {
            string folder = Path.GetDirectoryName(_catalogPath);
            string file = Path.GetFullPath(Path.Combine(folder, relativePath));
            if (file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file))
                Reply(context, 200, "application/octet-stream", File.ReadAllBytes(file));
            else
                Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        private static void ReplyXml(HttpListenerContext context, int status, XElement xml)
        {
            Reply(context, status, "application/xml", Encoding.UTF8.GetBytes(xml.ToString()));
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
