// Tests of what the app hands to other parts of the device, through the calls its pages make: a served PDF printed, the
// page's file input answered by the picker, a share, an e-mail, the external browser and the page's camera permission.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MusicReader_Common.COMMON.UTILS;
using PdfSharp.Pdf;
using Xunit;

namespace MusicReader5.Tests
{
    /// <summary>
    /// Checks what the app hands to the device's print, share, mail, browser, file picker and
    /// permission paths. Pages are opened and answered with host commands, and bridge calls go
    /// through BridgeTests.bridge. Results come back two ways: as lines the host writes to
    /// BridgeTests.output, and as job description files written into an outbox folder named by an
    /// environment variable. Each test instance clears the shared output and gets a fresh outbox,
    /// so every wait matches only what that test caused.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own outbox and counts
        /// only its own jobs.
        /// </summary>
        readonly string outbox = Path.Combine(TestHome.Folder, "outbox-" + Guid.NewGuid().ToString("N"));

        public DeviceTests()
        {
            // The output buffer is shared with other test classes and the host, so it is cleared
            // under its lock.
            lock (BridgeTests.output)
                BridgeTests.output.Clear();
            waitFor(() => MusicReaderGame.instance?.isInitialized() ?? false);
            Environment.SetEnvironmentVariable("MUSICREADER_OUTBOX", outbox);
        }

        static void waitFor(Func<bool> condition) => TestHome.waitUntil(condition, 60, null);

        static string pdf(string path, int pages)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var document = new PdfDocument();
            for (int i = 0; i < pages; i++)
                document.AddPage();
            document.Save(path);
            return path;
        }

        /// <summary>A PDF, and its URL on a loopback web server that serves it.</summary>
        static (string path, string url) served(string name, int pages)
        {
            string file = pdf(Path.Combine(TestHome.Folder, "served", name), pages);
            // Port 0 lets the system pick a free loopback port. The probe is stopped at once so
            // HttpListener can take that port for its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/files/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            Task.Run(() =>
            {
                // Every request, whatever its path, gets the whole file as a PDF, so the name in
                // the URL doesn't choose the content.
                while (server.IsListening)
                {
                    // GetContext blocks this background task until a request arrives.
                    HttpListenerContext context = server.GetContext();
                    context.Response.ContentType = "application/pdf";
                    context.Response.OutputStream.Write(File.ReadAllBytes(file));
                    context.Response.Close();
                }
            });
            return (file, url + name);
        }

        /// <summary>The description of the one job of that kind in the outbox.</summary>
        string[] job(string kind)
        {
            // Waits until exactly one job file of the kind exists; a second job of that kind would
            // keep this waiting until the timeout.
            waitFor(() => Directory.Exists(outbox) && Directory.GetFiles(outbox, "*-" + kind + ".txt").Length == 1);
            return File.ReadAllLines(Directory.GetFiles(outbox, "*-" + kind + ".txt").Single());
        }

        /// <summary>
        /// Finds the line "key: value" and returns what follows the colon and space, e.g. "pages:
        /// 4" gives "4". Single throws if the key is on no line or on several.
        /// </summary>
        static string field(string[] job, string key) => job.Single(l => l.StartsWith(key + ": ")).Substring(key.Length + 2);

        [Fact]
        public void PrintUrlPrintsTheServedPdf()
        {
            var (file, url) = served("print.pdf", 4);
            Assert.Equal("called", BridgeTests.bridge("PRINT_URL?url=" + Uri.EscapeDataString(url)));
            string[] printed = job("print");
            // The served PDF has four pages, so the print job reports all four and points at a
            // file with the same bytes.
            Assert.Equal("4", field(printed, "pages"));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(field(printed, "file")));
        }

        [Fact]
        public void FileInputGetsPickedFilesOrNothingOnCancel()
        {
            string onDrive = pdf(Path.Combine(TestHome.Folder, "Drive", "drive.pdf"), 2), local = pdf(Path.Combine(TestHome.Folder, "local.pdf"), 1);
            Assert.True(Host.Program.Execute("page file"));
            // The picker answers with two documents: a content URI whose path names
            // Drive/drive.pdf, and a local path in quotes so it stays one argument.
            Assert.True(Host.Program.Execute("pick content://com.google.android.apps.docs.storage/document/Drive%2Fdrive.pdf \"" + local + "\""));
            BridgeTests.waitForOutput("the file input gets ");
            string got;
            lock (BridgeTests.output)
                got = BridgeTests.output.ToString().Split('\n').Single(l => l.Contains("the file input gets ")).Trim();
            // The content document is expected as a copy in the app's temp folder, while the local
            // file is passed on as it is.
            string copy = Path.Combine(FolderConfig.getTempFolder(), "drive.pdf");
            Assert.EndsWith("the file input gets file://" + copy + " file://" + local, got);
            Assert.Equal(File.ReadAllBytes(onDrive), File.ReadAllBytes(copy));

            Assert.True(Host.Program.Execute("page file"));
            // A cancelled pick still answers the page's file input, with nothing.
            Assert.True(Host.Program.Execute("pick cancel"));
            BridgeTests.waitForOutput("the file input gets nothing");
        }

        [Fact]
        public void ShareMailBrowserAndCameraLeaveTheApp()
        {
            var (file, url) = served("share.pdf", 2);
            Assert.Equal("called", BridgeTests.bridge("SHARE_FILE?url=" + Uri.EscapeDataString(url)));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(field(job("share"), "file")));

            Assert.Equal("called", BridgeTests.bridge("EMAIL_URL?url=" + Uri.EscapeDataString("https://files.example/score.pdf")));
            string[] mail = job("mail");
            Assert.Equal("PDF File from MusicReader", field(mail, "subject"));
            // The mail's body ends with the URL on its last line.
            Assert.Equal("https://files.example/score.pdf", mail.Last().Trim());

            Assert.Equal("called", BridgeTests.bridge("BROWSER_EXTERNAL?path=" + Uri.EscapeDataString("https://www.example.org/help")));
            BridgeTests.waitForOutput("Browser: opens https://www.example.org/help");

            // The page asks for the camera: the app asks the user, and the page gets the answer.
            Assert.True(Host.Program.Execute("page camera"));
            BridgeTests.waitForOutput("asks for android.permission.CAMERA");
            Assert.True(Host.Program.Execute("deny"));
            BridgeTests.waitForOutput("the page is denied android.webkit.resource.VIDEO_CAPTURE");
            Assert.True(Host.Program.Execute("page camera"));
            // Splitting on the phrase gives three parts once it appears twice, so the second page
            // load asked again after the denial.
            waitFor(() => { lock (BridgeTests.output) return BridgeTests.output.ToString().Split("asks for android.permission.CAMERA").Length == 3; });
            Assert.True(Host.Program.Execute("grant"));
            BridgeTests.waitForOutput("the page may use android.webkit.resource.VIDEO_CAPTURE");
        }
    }
}
