// Tests of the embedded server's endpoints: plugins, uploads, symbols, captions and downloads, each sent over
// HTTP to EmbeddedServer + MyRequestHandler of the started program.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5_DB;
using Xunit;

namespace MusicReader5.Tests
{
    public class ServerTests
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. The
        /// null-conditional and ?? false keep the poll returning false, instead of throwing, while
        /// MusicReaderGame.instance is still null.
        /// </summary>
        public ServerTests()
        {
            Host.Program.Start(null);
            waitFor(() => MusicReaderGame.instance?.isInitialized() ?? false, "the program runs");
        }

        static string local(string path) => "http://127.0.0.1:" + ServerStarter.port + path;

        /// <summary>
        /// Polls every 100 ms for up to 30 seconds through TestHome.waitUntil, then asserts the
        /// condition with the given message.
        /// </summary>
        static void waitFor(Func<bool> condition, string what) => TestHome.waitUntil(condition, 30, what);

        /// <summary>
        /// Blocks on .Result and sends the bytes as the raw request body, with no form encoding.
        /// </summary>
        static HttpResponseMessage post(string path, byte[] body) => http.PostAsync(local(path), new ByteArrayContent(body)).Result;

        [Fact]
        public void PluginsAreServedWithTheirTypeAndListedAsModuleFiles()
        {
            // The folder name has a space, so requests below escape it as %20 while the module
            // listing shows it decoded.
            string plugin = FolderConfig.getAbsolutePath("PLUGINS/server test");
            Directory.CreateDirectory(plugin);
            try
            {
                File.WriteAllText(Path.Combine(plugin, "info.json"), "{\"id\":\"SERVERTEST\",\"name\":\"Server test\"}");
                File.WriteAllText(Path.Combine(plugin, "icon.svg"), "<svg xmlns=\"http://www.w3.org/2000/svg\"/>");
                File.WriteAllText(Path.Combine(plugin, "style.css"), "body{}");
                HttpResponseMessage svg = http.GetAsync(local("/PLUGINS/server%20test/icon.svg")).Result;
                Assert.Equal(HttpStatusCode.OK, svg.StatusCode);
                Assert.Equal("image/svg+xml", svg.Content.Headers.ContentType.MediaType);
                Assert.Equal("<svg xmlns=\"http://www.w3.org/2000/svg\"/>", svg.Content.ReadAsStringAsync().Result);
                Assert.Equal("text/css", http.GetAsync(local("/PLUGINS/server%20test/style.css")).Result.Content.Headers.ContentType.MediaType);
                // A missing file inside an existing plugin folder must give 404.
                Assert.Equal(HttpStatusCode.NotFound, http.GetAsync(local("/PLUGINS/server%20test/none.js")).Result.StatusCode);
                var conditional = new HttpRequestMessage(HttpMethod.Get, local("/PLUGINS/server%20test/icon.svg"));
                conditional.Headers.TryAddWithoutValidation("If-Modified-Since", "Mon, 01 Jan 2024 00:00:00 GMT");
                Assert.Equal(HttpStatusCode.NotModified, http.SendAsync(conditional).Result.StatusCode);

                // The listing's order is not relied on: it is sorted ordinally before comparing.
                // Paths are relative to the documents root, include info.json, and carry the
                // decoded space.
                Assert.Equal(new[] { "PLUGINS/server test/icon.svg", "PLUGINS/server test/info.json", "PLUGINS/server test/style.css" },
                    Newtonsoft.Json.Linq.JArray.Parse(http.GetStringAsync(local("/INSTALLED_MODULE_FILES/SERVERTEST")).Result).Select(f => (string)f).OrderBy(f => f, StringComparer.Ordinal));
                // An unknown module id answers with an empty JSON array rather than an error
                // status.
                Assert.Equal("[]", http.GetStringAsync(local("/INSTALLED_MODULE_FILES/NOSUCHMODULE")).Result);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests never see this plugin.
                Directory.Delete(plugin, true);
            }
        }

        [Fact]
        public void UploadWritesAndReplacesAFileAndDeleteRemovesIt()
        {
            string target = FolderConfig.getAbsolutePath("server upload/a file.bin");
            Assert.Equal(HttpStatusCode.OK, post("/UPLOAD/server%20upload/a%20file.bin", new byte[] { 1, 2, 3 }).StatusCode);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(target));
            // 400000 bytes of (byte)(i * 7), for example i = 37 gives 259, which wraps to 3. The
            // body is much larger than the first, so the replaced file must grow and hold the
            // whole body.
            byte[] second = Enumerable.Range(0, 400000).Select(i => (byte)(i * 7)).ToArray();
            Assert.Equal(HttpStatusCode.OK, post("/UPLOAD/server%20upload/a%20file.bin", second).StatusCode);
            Assert.Equal(second, File.ReadAllBytes(target));

            // Deletion is requested with a plain GET.
            Assert.Equal(HttpStatusCode.OK, http.GetAsync(local("/DELETE/server%20upload/a%20file.bin")).Result.StatusCode);
            Assert.False(File.Exists(target));
            // An escaped "../" that climbs above the documents root must be refused with 404.
            Assert.Equal(HttpStatusCode.NotFound, http.GetAsync(local("/DELETE/..%2Fserver-test-outside")).Result.StatusCode);
        }

        [Fact]
        public void GetFileAndTheBridgeReadTheDocumentsFolderAndTheAssets()
        {
            byte[] pdf = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "Dummy.pdf"));
            // The PDF goes in through the upload endpoint, so the reads below check the round trip
            // of the same bytes.
            Assert.Equal(HttpStatusCode.OK, post("/UPLOAD/Sheet%20Music/server%20get.pdf", pdf).StatusCode);
            Assert.Equal(pdf, http.GetByteArrayAsync(local("/GET_FILE/Sheet%20Music/server%20get.pdf")).Result);
            // The bridge takes the path escaped once, with a leading slash, and answers with the
            // file's Base64 text.
            Assert.Equal(Convert.ToBase64String(pdf), BridgeTests.bridge("GETBASE64FILE?uri=" + Uri.EscapeDataString("/Sheet Music/server get.pdf")));
            // Written straight to disk, so the text bridge is checked apart from uploads.
            File.WriteAllText(FolderConfig.getAbsolutePath("Temp/server get.txt"), "a text file");
            Assert.Equal("a text file", BridgeTests.bridge("/Temp/server get.txt", "getTextFile"));
            // A path without a command prefix is served from the Assets folder of the build
            // output.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "menu", "menu.htm")), http.GetByteArrayAsync(local("/menu/menu.htm")).Result);

            Assert.Equal(HttpStatusCode.NotFound, http.GetAsync(local("/GET_FILE/Temp/none.pdf")).Result.StatusCode);
            // A real file is written one level above the documents root, so the 404 below comes
            // from refusing the path, not from the file being absent.
            File.WriteAllText(Path.Combine(FolderConfig.getRootDocumentFolder(), "..", "server-test-outside"), "outside");
            Assert.Equal(HttpStatusCode.NotFound, http.GetAsync(local("/GET_FILE/..%2Fserver-test-outside")).Result.StatusCode);
            // On missing files the Base64 bridge gives null while the text bridge gives an empty
            // string.
            Assert.Null(BridgeTests.bridge("GETBASE64FILE?uri=/Temp/none.pdf"));
            Assert.Equal("", BridgeTests.bridge("/Temp/none.txt", "getTextFile"));
        }

        [Fact]
        public void SymbolsAreSetListedSelectedAndDeleted()
        {
            byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "images", "png_icons", "edit.png"));
            string dataUrl = "data:image/png;base64," + Convert.ToBase64String(png);
            // The symbol name has no extension; the body is the PNG as an ASCII data URL.
            Assert.Equal(HttpStatusCode.OK, post("/SETSYMBOL/Server%20Tests/mark", System.Text.Encoding.ASCII.GetBytes(dataUrl)).StatusCode);
            // This body is escaped twice, and the saved file must still equal the PNG bytes. The
            // server therefore undoes both escapes and the Base64 before writing twice.png.
            Assert.Equal(HttpStatusCode.OK, post("/SETSYMBOL/Server%20Tests/twice.png",
                System.Text.Encoding.ASCII.GetBytes(Uri.EscapeDataString(Uri.EscapeDataString(dataUrl)))).StatusCode);
            Assert.Equal(png, File.ReadAllBytes(Path.Combine(FolderConfig.getSymbolFolder(), "Server Tests", "twice.png")));
            // The listing is newline-separated, with names relative to the symbol folder and
            // without ".png".
            string[] listed = http.GetStringAsync(local("/SYMBOLS/")).Result.Split('\n');
            Assert.Contains("Server Tests/mark", listed);
            Assert.Contains("Server Tests/twice", listed);
            // The bundled symbols, copied and registered on the first start.
            Assert.Contains("dynamics/forte", listed);
            Assert.NotNull(FileRecord.getFile("Symbols/dynamics/forte.png"));
            // GETSYMBOL takes the same extensionless name and returns the decoded PNG bytes.
            Assert.Equal(png, http.GetByteArrayAsync(local("/GETSYMBOL/Server%20Tests/mark")).Result);

            // Selecting stores a FileRecord id in annotation_symbol_id_long. That record points at
            // a copy under InsertedSymbols/ whose bytes equal the source.
            Assert.Equal(HttpStatusCode.OK, http.GetAsync(local("/SELECTSYMBOL/Server%20Tests/mark")).Result.StatusCode);
            FileRecord inserted = FileRecord.getFile(Settings.getLong(Settings.annotation_symbol_id_long, 0));
            Assert.StartsWith("InsertedSymbols/", inserted.path);
            Assert.Equal(png, File.ReadAllBytes(FolderConfig.getAbsolutePath(inserted.path)));
            // The inserted copy is reachable by its relative path with ".png" removed, like any
            // other symbol.
            Assert.Equal(png, http.GetByteArrayAsync(local("/GETSYMBOL/" + inserted.path.Replace(".png", ""))).Result);

            // After deletion the name leaves the listing and GETSYMBOL answers 404.
            Assert.Equal(HttpStatusCode.OK, http.GetAsync(local("/DELETESYMBOL/Server%20Tests/mark")).Result.StatusCode);
            Assert.DoesNotContain("Server Tests/mark", http.GetStringAsync(local("/SYMBOLS/")).Result.Split('\n'));
            Assert.Equal(HttpStatusCode.NotFound, http.GetAsync(local("/GETSYMBOL/Server%20Tests/mark")).Result.StatusCode);
        }

        [Fact]
        public void CaptionsAreStoredAndServedByTheirId()
        {
            // Holds a non-ASCII letter, "&", "%" and a comma, so any escaping step the server
            // skipped or repeated would change the text served back.
            string vtt = "WEBVTT\n\n00:00.000 --> 00:02.000\nÉtude & scales, 100%";
            // The caption is escaped twice. The body returned is the id, which is appended
            // unescaped on the next request.
            string key = http.GetStringAsync(local("/functions/help_video_webvtt_cacher.php?webvtt_data=" + Uri.EscapeDataString(Uri.EscapeDataString(vtt)))).Result;
            Assert.StartsWith("VTT_ID", key);
            HttpResponseMessage served = http.GetAsync(local("/functions/help_video_webvtt_cacher.php?webvtt_id=" + key)).Result;
            Assert.Equal("text/vtt", served.Content.Headers.ContentType.MediaType);
            Assert.Equal(vtt, served.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void DownloadsAreStreamedBackOrSavedAndListedForOpening()
        {
            // 250000 bytes of i % 251, for example i = 251 gives 0 again.
            byte[] file = Enumerable.Range(0, 250000).Select(i => (byte)(i % 251)).ToArray();
            // Binding to port 0 and stopping at once yields a free loopback port for the
            // HttpListener below.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var remote = new HttpListener();
            remote.Prefixes.Add("http://127.0.0.1:" + port + "/");
            remote.Start();
            // Answers every request with the same PDF bytes and a Content-Disposition name chosen
            // from the request path. The loop ends once the listener is stopped in the finally
            // block.
            Task.Run(() =>
            {
                while (remote.IsListening)
                {
                    HttpListenerContext context = remote.GetContext();
                    context.Response.ContentType = "application/pdf";
                    // A name with a folder part is saved under its file name alone.
                    string name = context.Request.Url.LocalPath.EndsWith("/in folder.pdf") ? "scores/in folder.pdf" : "server test.pdf";
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + name + "\"");
                    context.Response.ContentLength64 = file.Length;
                    context.Response.OutputStream.Write(file);
                    context.Response.Close();
                }
            });
            // The open-file list is changed by the downloads, so it is restored in finally.
            string[] before = Settings.getStringArray(Settings.open_file_list_command, new string[0]);
            try
            {
                // The whole remote URL is escaped once so it travels as a single path segment.
                string url = Uri.EscapeDataString("http://127.0.0.1:" + port + "/files/score.pdf");
                // DOWNLOAD_URL streams the remote answer back, keeping its content type and
                // attachment name.
                HttpResponseMessage streamed = http.GetAsync(local("/DOWNLOAD_URL/" + url)).Result;
                Assert.Equal("application/pdf", streamed.Content.Headers.ContentType.MediaType);
                // The quotes of the quoted filename are trimmed before comparing.
                Assert.Equal("server test.pdf", streamed.Content.Headers.ContentDisposition.FileName.Trim('"'));
                Assert.Equal(file, streamed.Content.ReadAsByteArrayAsync().Result);

                string saved = Path.Combine(FolderConfig.getTempFolder(), "server test.pdf");
                // Removes any earlier copy so the bytes checked below come from this download.
                File.Delete(saved);
                // The saving happens after the OK, so the test polls the open-file list for the
                // saved path.
                Assert.Equal(HttpStatusCode.OK, http.GetAsync(local("/BROWSER_DOWNLOAD_URL/" + url)).Result.StatusCode);
                waitFor(() => Settings.getStringArray(Settings.open_file_list_command, new string[0]).Contains(saved), "the saved file is listed for opening");
                Assert.Equal(file, File.ReadAllBytes(saved));
                // The remote name "scores/in folder.pdf" must end up as "in folder.pdf" directly
                // in the temp folder.
                saved = Path.Combine(FolderConfig.getTempFolder(), "in folder.pdf");
                Assert.Equal(HttpStatusCode.OK, http.GetAsync(local("/BROWSER_DOWNLOAD_URL/" + Uri.EscapeDataString("http://127.0.0.1:" + port + "/files/in folder.pdf"))).Result.StatusCode);
                waitFor(() => Settings.getStringArray(Settings.open_file_list_command, new string[0]).Contains(saved), "the file is saved in the temp folder");
            }
            finally
            {
                remote.Stop();
                // Puts back the open-file list saved before the test, whatever the downloads
                // added.
                Settings.setStringArray(Settings.open_file_list_command, before);
            }
        }
    }
}
