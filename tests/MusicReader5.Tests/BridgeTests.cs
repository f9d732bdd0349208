// Tests of the web side of the start: the embedded server's pages and files, and each command group of the
// JavaScript bridge (window.mrAppAccess) called as page script calls it, on the started program.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using COMMON.UI;
using MusicReader_Common.COMMON.UTILS;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf.IO;
using Xunit;

namespace MusicReader5.Tests
{
    /// <summary>
    /// Drives the started program as its pages would: bridge calls made by reflection on one
    /// JSAPPAccess instance, HTTP requests to the embedded server, and raw TCP requests where a
    /// request must go out exactly as written. The static constructor starts the program, waits
    /// until the game reports it is initialized, then wraps the program's output in a Tee so every
    /// later line also lands in the shared output buffer. Tests read that buffer with
    /// waitForOutput, clearing it first where a match must come from their own step. They call
    /// drain so actions queued on the loop thread have run before window modes are read.
    /// </summary>
    public class BridgeTests
    {
        /// <summary>
        /// Every call here blocks on .Result, so a request that hangs fails after 10 s.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        /// <summary>
        /// One bridge object, built with JSAPPAccess's parameterless constructor, serves every
        /// bridge call, including those from AccountTests; throwOnError makes a missing type fail
        /// at once.
        /// </summary>
        static readonly object bridgeObject = Activator.CreateInstance(typeof(ServerStarter).Assembly.GetType("COMMON.UI.Browser.JSAPPAccess", true));
        /// <summary>
        /// Written by Tee and read by waitForOutput; both lock on it.
        /// </summary>
        internal static readonly StringBuilder output = new StringBuilder();

        static BridgeTests()
        {
            Host.Program.Start(null);
            // Waits up to 30 s; a null instance reads as not yet initialized instead of throwing.
            waitFor(() => MusicReaderGame.instance?.isInitialized() ?? false, "the program runs");
            // Only output written after this line is captured; lines printed during the start are
            // not in the buffer.
            Host.Program.Output = new Tee(Host.Program.Output);
        }

        /// <summary>window.mrAppAccess.METHOD(argument), as page script calls it.</summary>
        internal static string bridge(string argument, string method = "callFunction")
        {
            // The method is found by name and given one string argument; a null reply stays null,
            // and a reply of another type makes the cast throw.
            return (string)bridgeObject.GetType().GetMethod(method).Invoke(bridgeObject, new object[] { argument });
        }

        static string local(string path) => "http://127.0.0.1:" + ServerStarter.port + path;

        /// <summary>Sends a request as it is written and gives the reply's status line.</summary>
        static string raw(string request)
        {
            // Each request opens its own connection, which disposing the client closes.
            using var client = new TcpClient("127.0.0.1", ServerStarter.port);
            // The bytes go out unaltered, so percent escapes and a body sent with the headers
            // reach the server exactly as written.
            client.GetStream().Write(Encoding.ASCII.GetBytes(request));
            // Only the status line is read; the rest of the reply is dropped along with the
            // connection.
            return new StreamReader(client.GetStream()).ReadLine();
        }

        static void waitFor(Func<bool> condition, string what) => TestHome.waitUntil(condition, 30, what);

        /// <summary>
        /// Searches everything captured since the last Clear, so text an earlier step printed also
        /// counts.
        /// </summary>
        internal static void waitForOutput(string text) => waitFor(() => { lock (output) return output.ToString().Contains(text); }, "output: " + text);

        /// <summary>Waits until the loop thread has run what was scheduled before.</summary>
        internal static void drain()
        {
            // Two rounds; the second marker is queued only after the first has run.
            for (int i = 0; i < 2; i++)
            {
                var done = new ManualResetEventSlim();
                MainThreadScheduler.schedule(done.Set);
                // A marker that has not run within 60 s fails the test, as the loop thread is then
                // stuck.
                Assert.True(done.Wait(60000), "the loop thread runs scheduled actions");
            }
        }

        /// <summary>Opens a piece of three pages through the bridge, with no browser or sign-in window covering the scene,
        /// and waits until it is the current one.</summary>
        static long openPiece()
        {
            // The browser is hidden first, and drain lets that queued hide run before the piece is
            // added.
            Assert.Equal("called", bridge("ACTION?name=Browser%20Hide"));
            drain();
            // The current ticks make the name unique, so each call adds a new piece.
            long piece = DisplayTests.addPiece("bridge" + DateTime.Now.Ticks, new[] { 0, 1, 2 });
            Assert.Equal("DONE", bridge("OPEN?piece_id=" + piece));
            // CURRENTPIECEPAGE can be null before a piece shows; ?? "" turns that into a non-match
            // instead of an exception.
            waitFor(() => (bridge("CURRENTPIECEPAGE") ?? "").StartsWith(piece + "-"), "the opened piece is current");
            return piece;
        }

        [Fact]
        public void ServerServesTheShellAndEachPageByName()
        {
            string assets = Path.Combine(AppContext.BaseDirectory, "Assets");
            // The root must answer with index.html, byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(assets, "index.html")), http.GetByteArrayAsync(local("/")).Result);
            foreach (string page in new[] { "menu/menu.htm", "menu/screen.htm", "preload/screen.htm", "setup/screen.htm", "settings/screen.htm",
                "library/screen.htm", "pages_overview/screen.htm", "display_mode/screen.htm", "playlist/screen.htm", "crop/screen.htm",
                "error_message/screen.htm", "annotations/menu.htm", "browser/menu.htm", "wait.htm", "PAGES/account_settings/screen.htm",
                "PAGES/browser/redirect.html", "PAGES/add_files/screen.htm", "PAGES/browser/homepage/screen.htm" })
            {
                // The screen_side query must not change the answer: each page comes back as the
                // file's exact bytes with type text/html.
                HttpResponseMessage r = http.GetAsync(local("/" + page + "?screen_side=800")).Result;
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                Assert.Equal("text/html", r.Content.Headers.ContentType.MediaType);
                Assert.Equal(File.ReadAllBytes(Path.Combine(assets, page)), r.Content.ReadAsByteArrayAsync().Result);
            }

            var conditional = new HttpRequestMessage(HttpMethod.Get, local("/menu/menu.htm"));
            // With If-None-Match set to 1, the page must answer 304.
            conditional.Headers.TryAddWithoutValidation("If-None-Match", "1");
            Assert.Equal(HttpStatusCode.NotModified, http.SendAsync(conditional).Result.StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, http.GetAsync(local("/no/such/page.htm")).Result.StatusCode);
            // Percent-encoded dot segments, sent raw, must not reach the dll in the folder above:
            // the answer is 404.
            Assert.StartsWith("HTTP/1.1 404", raw("GET /%2E%2E/MusicReader5.dll HTTP/1.1\r\n\r\n"));
        }

        [Fact]
        public void ServerServesFilesAndKeepsAPostBodyAlreadyRead()
        {
            HttpResponseMessage asset = http.GetAsync(local("/GET_FILE/Dummy.pdf")).Result;
            Assert.Equal("application/pdf", asset.Content.Headers.ContentType.MediaType);
            // Opened in import mode only to count its pages; Dummy.pdf has one.
            Assert.Equal(1, PdfReader.Open(asset.Content.ReadAsStreamAsync().Result, PdfDocumentOpenMode.Import).PageCount);

            // A file opened from outside is streamed after the headers (CombinedStream).
            string opened = Path.Combine(TestHome.Folder, "opened file.pdf");
            // 300000 bytes counting 0 to 255 over and over (the byte cast wraps), so the exact
            // compare catches any lost or shifted bytes.
            File.WriteAllBytes(opened, Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray());
            string[] before = Settings.getStringArray(Settings.open_file_list_command, new string[0]);
            // The file is listed in open_file_list_command before it is asked for; finally puts
            // the old list back.
            Settings.setStringArray(Settings.open_file_list_command, new[] { opened });
            try
            {
                // The full path is escaped into the URL after /GET_FILE/.
                Assert.Equal(File.ReadAllBytes(opened), http.GetByteArrayAsync(local("/GET_FILE/" + Uri.EscapeDataString(opened))).Result);
            }
            finally
            {
                Settings.setStringArray(Settings.open_file_list_command, before);
            }

            // A POST body that came in with the headers (and more after it) reaches the server's temporary file (MyNetworkStream).
            string body = string.Concat(Enumerable.Range(0, 3000).Select(i => i.ToString("D6")));
            // 3000 six-digit counters, 000000 to 002999, make an 18000-character body; it goes out
            // in the same write as the headers, with that length in Content-Length.
            Assert.StartsWith("HTTP/1.1 200", raw("POST /wait.htm HTTP/1.1\r\nContent-Length: " + body.Length + "\r\n\r\n" + body));
            // The temp_storage file written last in the temp folder is taken to be this request's.
            string temp = new DirectoryInfo(FolderConfig.getTempFolder()).GetFiles("temp_storage*").OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
            Assert.Equal(body, File.ReadAllText(temp));
        }

        [Fact]
        public void SqlQueryAndSQLQUERYGiveRowsAsJson()
        {
            // The stored value holds &, = and ?; it must come back unchanged as the single row's
            // string_value, while the sql itself is escaped into the query.
            Settings.setString("bridge probe", "a&b=c?");
            string sql = "SELECT string_value FROM settings WHERE name='bridge probe'";
            string json = bridge("SQLQUERY?sql=" + Uri.EscapeDataString(sql));
            Assert.Equal("a&b=c?", (string)JArray.Parse(json).Single()["string_value"]);
            // sqlQuery takes the bare sql and must return the same JSON text as SQLQUERY.
            Assert.Equal(json, bridge(sql, "sqlQuery"));
        }

        [Fact]
        public void ACTIONShowsEachScreenInItsMode()
        {
            // An unknown action name answers not called rather than throwing.
            Assert.Equal("not called", bridge("ACTION?name=No%20Such%20Action"));
            BrowserWindow window = BrowserWindow.Instance();
            // Each action must leave the browser window in its mode and, where a page is given,
            // load that page; a null page checks only the mode.
            foreach (var (action, mode, page) in new[] {
                ("Full Menu Open", AbstractBrowserWindow.display_middle, "menu/screen.htm"),
                ("Settings Open", AbstractBrowserWindow.display_middle, "settings/screen.htm"),
                ("Library Open", AbstractBrowserWindow.display_middle, "library/screen.htm"),
                ("Pages Open", AbstractBrowserWindow.display_middle, "pages_overview/screen.htm"),
                ("Display Mode Open", AbstractBrowserWindow.display_middle, "display_mode/screen.htm"),
                ("Playlist Open", AbstractBrowserWindow.display_middle, "playlist/screen.htm"),
                ("ShowAccountSettings", AbstractBrowserWindow.display_middle, "PAGES/account_settings/screen.htm"),
                ("Annotations Show Menu", AbstractBrowserWindow.display_menu, "annotations/menu.htm"),
                ("Show Main Menu", AbstractBrowserWindow.display_menu, "menu/menu.htm"),
                ("loadPreloadPage", AbstractBrowserWindow.display_fullscreen, "preload/screen.htm"),
                ("Menu Top Hide", AbstractBrowserWindow.display_hidden, null),
                ("Menu Top Show", AbstractBrowserWindow.display_menu, null) })
            {
                // Cleared for each action so the wait below can match only this action's load.
                lock (output) output.Clear();
                Assert.Equal("called", bridge("ACTION?name=" + Uri.EscapeDataString(action)));
                // drain lets the loop thread run what the action queued before the mode is read.
                drain();
                Assert.Equal(mode, window.getDisplayMode());
                if (page != null)
                    waitForOutput("loadContentPage(\"" + page + "\")");
            }

            // The fullscreen browser covers all but the top menu, which shows the browser's menu, until it closes.
            var browser = (AbstractBrowserWindow)typeof(ServerStarter).Assembly.GetType("COMMON.UI.AuthenticationWindow", true).GetMethod("Instance").Invoke(null, null);
            Assert.Equal("called", bridge("ACTION?name=Open%20Fullscreen%20Browser"));
            drain();
            Assert.Equal(AbstractBrowserWindow.display_fullscreen_minus_topmenu, browser.getDisplayMode());
            waitForOutput("loaded " + local("/PAGES/browser/redirect.html"));
            Assert.Equal("called", bridge("ACTION?name=Close%20Fullscreen%20Browser"));
            // Closing finishes later, so the test waits for both modes instead of checking them
            // once.
            waitFor(() => browser.getDisplayMode() == AbstractBrowserWindow.display_hidden && window.getDisplayMode() == AbstractBrowserWindow.display_menu, "the fullscreen browser closes");
        }

        [Fact]
        public void MENUAndBROWSERShowPagesInTheirModes()
        {
            BrowserWindow window = BrowserWindow.Instance();
            // BROWSER shows a page in the middle mode, on top of the scene.
            Assert.Equal("called", bridge("BROWSER?path=settings%2Fscreen.htm"));
            waitForOutput("loadContentPage(\"settings/screen.htm\")");
            Assert.Equal(AbstractBrowserWindow.display_middle, window.getDisplayMode());
            Assert.True(window.isVisibleOnTop());

            // MENU shows a page in menu mode, not on top.
            Assert.Equal("called", bridge("MENU?path=menu%2Fmenu.htm"));
            waitForOutput("loadContentPage(\"menu/menu.htm\")");
            Assert.Equal(AbstractBrowserWindow.display_menu, window.getDisplayMode());
            Assert.False(window.isVisibleOnTop());

            // A js argument runs script in the page, which the output records as script followed
            // by the code.
            Assert.Equal("called", bridge("BROWSER?js=" + Uri.EscapeDataString("refreshMenu()")));
            waitForOutput("script refreshMenu()");
            // A full URL is loaded as given, not as a content page.
            Assert.Equal("called", bridge("BROWSER?path=" + Uri.EscapeDataString(local("/wait.htm"))));
            waitForOutput("loaded " + local("/wait.htm"));
            // Back to the homepage the program starts with, for the tests after this one.
            Assert.Equal("called", bridge("BROWSER?path=" + Uri.EscapeDataString(FolderConfig.getBrowserHomepage())));
            // Output is not cleared in this test, so an earlier load of the homepage would also
            // satisfy this wait.
            waitForOutput("loaded " + FolderConfig.getBrowserHomepage());
        }

        [Fact]
        public void MENUITEMSAndINSTALLED_MODULESListPagesAndPlugins()
        {
            // One item for each page folder with a screen, built from its info.json.
            string pages = Path.Combine(AppContext.BaseDirectory, "Assets", "PAGES");
            // Expected items come from the files: url_path is the screen's path under PAGES with
            // forward slashes, and the other fields come from info.json; both sides are sorted
            // ordinally, so the bridge's order does not matter.
            var expected = Directory.GetFiles(pages, "screen.htm", SearchOption.AllDirectories).Select(screen =>
            {
                JObject info = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(screen), "info.json")));
                return new[] { "/PAGES/" + Path.GetRelativePath(pages, screen).Replace('\\', '/'), (string)info["id"], (string)info["name"], (string)info["description"], (string)info["category"] };
            }).OrderBy(i => i[0], StringComparer.Ordinal);
            JArray screens = JArray.Parse(bridge("MENUITEMS?type=screen&forceRefresh=true"));
            Assert.Equal(expected, screens.Select(i => new[] { (string)i["url_path"], (string)i["id"], (string)i["name"], (string)i["description"], (string)i["category"] })
                .OrderBy(i => i[0], StringComparer.Ordinal));
            // Every item's image path must be served with 200.
            Assert.All(screens, i => Assert.Equal(HttpStatusCode.OK, http.GetAsync(local((string)i["image"])).Result.StatusCode));

            // A plugin folder made only for this test and deleted in finally.
            string plugin = FolderConfig.getAbsolutePath("PLUGINS/bookmarks");
            Directory.CreateDirectory(plugin);
            try
            {
                File.WriteAllText(Path.Combine(plugin, "info.json"), "{\"id\":\"BOOKMARKS\",\"name\":\"Bookmarks\",\"description\":\"Jump to marked places\"}");
                File.WriteAllText(Path.Combine(plugin, "icon.svg"), "<svg xmlns=\"http://www.w3.org/2000/svg\"/>");
                File.WriteAllText(Path.Combine(plugin, "menu.htm"), "<title>Bookmarks</title>");
                // The id in info.json, BOOKMARKS, is the name under which INSTALLED_MODULES lists
                // the plugin.
                Assert.Contains("BOOKMARKS", JArray.Parse(bridge("INSTALLED_MODULES")).Select(m => (string)m["id"]));
                // Its menu.htm gives a menu item whose url_path lies under /PLUGINS/.
                JToken menu = JArray.Parse(bridge("MENUITEMS?type=menu&forceRefresh=true")).Single(i => (string)i["id"] == "BOOKMARKS");
                Assert.Equal("/PLUGINS/bookmarks/menu.htm", (string)menu["url_path"]);
            }
            finally
            {
                Directory.Delete(plugin, true);
            }
            // Once the folder is deleted, INSTALLED_MODULES no longer lists the plugin.
            Assert.DoesNotContain("BOOKMARKS", JArray.Parse(bridge("INSTALLED_MODULES")).Select(m => (string)m["id"]));
        }

        [Fact]
        public void CURRENTPIECEPAGEAndSCREENSIZEDescribeWhatIsShown()
        {
            Cocos2D.CCSize size = MainInterfaceScene.sharedInstance.ContentSize;
            Assert.True(size.Width > 0 && size.Height > 0);
            // SCREENSIZE is the main scene's content size as width, x, height, each in its default
            // string form.
            Assert.Equal(size.Width + "x" + size.Height, bridge("SCREENSIZE"));

            long piece = openPiece();
            // The piece id comes first, then three numbers, then 3 (openPiece gave the piece three
            // pages), then true or false.
            Assert.Matches("^" + piece + "-\\d+-\\d+-\\d+-3-(true|false)$", bridge("CURRENTPIECEPAGE"));
        }

        [Fact]
        public void APPVERSIONAndLOGINFORMATION()
        {
            Assert.Equal("5.72", bridge("APPVERSION"));
            // LOGINFORMATION replies null and writes the line to the output with #wv# in front.
            Assert.Null(bridge("LOGINFORMATION?line=" + Uri.EscapeDataString("page says hello")));
            waitForOutput("#wv#page says hello");
        }

        [Fact]
        public void KEYPRESSAndKeysRunStoredKeyboardShortcuts()
        {
            // F5 is stored as a shortcut for Menu Reload Next Show, and Reload Action Listener
            // runs after the setting is written.
            Settings.setString("Keyboard Shortcut: F5", "Menu Reload Next Show");
            Assert.Equal("called", bridge("ACTION?name=Reload%20Action%20Listener"));
            bridge("BROWSER?path=settings%2Fscreen.htm");
            drain();
            // While the settings page is shown in the middle, KEYPRESS answers REFUSED.
            Assert.Equal("REFUSED", bridge("KEYPRESS?key=" + (int)Microsoft.Xna.Framework.Input.Keys.F5));

            bridge("MENU?path=menu%2Fmenu.htm");
            drain();
            // The flag is reset so the wait below sees this key press set it.
            BrowserWindow.Instance().refreshOnNextShow = false;
            // With the menu page shown, the same key answers DONE.
            Assert.Equal("DONE", bridge("KEYPRESS?key=" + (int)Microsoft.Xna.Framework.Input.Keys.F5));
            waitFor(() => BrowserWindow.Instance().refreshOnNextShow, "KEYPRESS runs the shortcut's action");

            BrowserWindow.Instance().refreshOnNextShow = false;
            // The key now comes from the device side through Host.Program.Execute, not from the
            // bridge.
            Host.Program.Execute("key F5");
            waitFor(() => BrowserWindow.Instance().refreshOnNextShow, "a key press on the device runs the shortcut's action");
        }

        /// <summary>Passes the device output on and keeps it for the checks.</summary>
        sealed class Tee : TextWriter
        {
            readonly TextWriter next;

            public Tee(TextWriter next) => this.next = next;

            public override Encoding Encoding => next.Encoding;

            /// <summary>
            /// A single char goes through Write(string), so it is captured too.
            /// </summary>
            public override void Write(char value) => Write(value.ToString());

            public override void Write(string value)
            {
                // Passed on first; the lock covers only the buffer, so waitForOutput never reads a
                // string halfway through being appended.
                next.Write(value);
                lock (output)
                {
                    output.Append(value);
                }
            }

            /// <summary>
            /// A line ends with \n in both the buffer and the next writer, whatever the platform's
            /// newline.
            /// </summary>
            public override void WriteLine(string value) => Write(value + "\n");
        }
    }
}
