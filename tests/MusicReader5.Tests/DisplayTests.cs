// Tests of the sheet-music display: the program runs as the device host starts it, MainInterfaceScene
// is driven with touches and keys through the engine stand-in, and each check reads the shown page numbers
// and, from the shown page's texture, which page's ink it carries.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Cocos2D;
using COMMON.VIEW.DisplayMode.Controllers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace MusicReader5.Tests
{
    /// <summary>The started program (in landscape, 1280 x 800) and the pieces the display tests open.</summary>
    public class DisplayFixture
    {
        /// <summary>Four pages with ink in slots 0 to 3.</summary>
        public readonly long four;
        /// <summary>Three pages with ink in slots 4 to 6.</summary>
        public readonly long three;

        /// <summary>
        /// Drives the running program's sheet-music display and reads back what it shows. The
        /// fixture starts the program, adds two pieces whose pages carry ink in distinct columns,
        /// and wraps the device output in a Log kept in this static field so the window title can
        /// be read. Tests act through host commands (tap, drag, pinch, key, wheel, rotate, js),
        /// HTTP endpoints and bridge calls, or by setting DisplayMode statics. Every check then
        /// polls shown(), which names each visible view by its virtual page and the ink column
        /// found in its texture, so a wrong piece or page shows up as a wrong slot.
        /// </summary>
        internal static Log log;

        public DisplayFixture()
        {
            Host.Program.Start(null);
            DisplayTests.waitFor(() => MusicReaderGame.instance?.isInitialized() ?? false, "the program runs");
            // The log is wrapped only once per process, so a second fixture doesn't put another
            // Log in front of the first.
            if (log == null)
            {
                Host.Program.Output = log = new Log(Host.Program.Output);
            }
            // Slots 0 to 6 never repeat across the two pieces, so a shown slot tells both the
            // piece and its page: four's page n shows slot n-1, and three's page n shows slot n+3.
            four = DisplayTests.addPiece("four", new[] { 0, 1, 2, 3 });
            three = DisplayTests.addPiece("three", new[] { 4, 5, 6 });
        }

        /// <summary>Brings the scene to reading: no browser page covering it (it closes to its menu bar, and the scene
        /// is laid out again for the smaller area), no zoom, no edit mode.</summary>
        public static void settle()
        {
            // Read before scheduling, since hiding the browser changes the answer and the wait
            // below needs to know whether a relayout follows.
            bool covered = BrowserWindow.Instance().isVisibleOnTop();
            // The three resets run together on the main thread through the scheduler.
            MainThreadScheduler.schedule(() =>
            {
                Actions.AllEditOff.action();
                MainInterfaceScene.sharedInstance.zoomEnd(false);
                if (covered)
                {
                    BrowserWindow.Instance().hideBrowser();
                }
            });
            // Waits at most 50 × 100 ms. It always sleeps at least 2 s after a browser page was
            // hidden (0.2 s otherwise) so the queued work has started. It then keeps waiting while
            // a browser covers the scene, a screen update is pending or a zoom remains; with
            // nothing covered or pending it returns after two sleeps.
            for (int i = 0; i < 50 && (i < (covered ? 20 : 2) || BrowserWindow.Instance().isVisibleOnTop() || MusicReaderGame.processScreenUpdate
                || MainInterfaceScene.sharedInstance.isZoomed()); i++)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>Passes the device's output on and keeps the last window title it reports.</summary>
        internal sealed class Log : TextWriter
        {
            readonly TextWriter next;
            readonly System.Text.StringBuilder line = new System.Text.StringBuilder();

            public Log(TextWriter next) => this.next = next;

            public string Title { get; private set; }

            public override System.Text.Encoding Encoding => next.Encoding;

            public override void Write(char value)
            {
                // Both writes pass the text on first and then scan it, so the device output itself
                // is unchanged.
                next.Write(value);
                take(value);
            }

            public override void Write(string value)
            {
                next.Write(value);
                foreach (char c in value ?? "")
                {
                    take(c);
                }
            }

            /// <summary>
            /// Collects characters into the current line. At each newline it drops a trailing
            /// carriage return, checks the line for a title and starts a new line; a later title
            /// line replaces an earlier one.
            /// </summary>
            void take(char c)
            {
                if (c != '\n')
                {
                    line.Append(c);
                    return;
                }
                string text = line.ToString().TrimEnd('\r');
                if (text.StartsWith("Window: title "))
                {
                    // 14 is the length of "Window: title ", so "Window: title Suite - MusicReader"
                    // gives "Suite - MusicReader".
                    Title = text.Substring(14);
                }
                line.Clear();
            }
        }
    }

    public class DisplayTests : IClassFixture<DisplayFixture>
    {
        /// <summary>
        /// The landscape screen size the fixture runs in. Taps at W*0.75 land in the right half and
        /// turn forward, and taps at W*0.25 turn back, as the tests expect.
        /// </summary>
        const float W = 1280, H = 800;
        readonly DisplayFixture f;

        public DisplayTests(DisplayFixture fixture)
        {
            f = fixture;
            // Each test starts from reading one page in landscape, whatever the previous test
            // left.
            DisplayFixture.settle();
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_one);
        }

        [Fact]
        public void ShowsPiecesInEachDisplayMode()
        {
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_half);
            open(f.four, 1, "1:0");
            // The js command opens the three-page piece at page 2 the way a page script would; its
            // page 2 carries slot 5.
            Host.Program.Execute("js mrAppAccess.callFunction \"OPEN?piece_id=" + f.three + "&page=2\"");
            waitShown("2:5");
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_one);
            open(f.four, 1, "1:0");
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_two);
            // In two-page mode the pages sit side by side, so shown lists them left to right.
            open(f.four, 1, "1:0 2:1");
            tap(W * 0.75f, H / 2);
            waitShown("3:2 4:3");
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_onefullscroll);
            // Full-page scrolling shows the opened page with the next one below it, listed upper
            // first.
            open(f.four, 2, "2:1 3:2");
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_halffullscroll);
            open(f.three, 1, "1:4 2:5");

            // Rotating to 800 x 1280 gives portrait. The finally block rotates back so later tests
            // keep landscape coordinates even if a check fails.
            Host.Program.Execute("rotate 800 1280");
            try
            {
                setMode(Settings.displaymode_portrait_int, Settings.displaymode_onefullscroll);
                open(f.four, 3, "3:2 4:3");
                setMode(Settings.displaymode_portrait_int, Settings.displaymode_one);
                open(f.four, 3, "3:2");
                setMode(Settings.displaymode_portrait_int, Settings.displaymode_two);
                open(f.three, 2, "2:5");
            }
            finally
            {
                Host.Program.Execute("rotate 1280 800");
            }
        }

        [Fact]
        public void TurnsPagesByTapSwipeAndKeys()
        {
            open(f.four, 1, "1:0");
            tap(W * 0.75f, H / 2);
            waitShown("2:1");
            tap(W * 0.25f, H / 2);
            waitShown("1:0");
            drag(W * 0.8f, H / 2, W * 0.2f, H / 2);
            waitShown("2:1");
            drag(W / 2, H * 0.3f, W / 2, H * 0.9f);
            waitShown("1:0");

            // With no block time and two pedals, PageDown and Down each turn one page forward and
            // PageUp one back, as the waits below expect.
            Settings.setInt(Settings.pedals_block_time_int, 0);
            Settings.setInt(Settings.pedals_count_int, 2);
            Host.Program.Execute("key PageDown");
            waitShown("2:1");
            Host.Program.Execute("key Down");
            waitShown("3:2");
            Host.Program.Execute("key PageUp");
            waitShown("2:1");
            // With four pedals, Right from page 2 shows page 4, and Left from there shows page 1.
            Settings.setInt(Settings.pedals_count_int, 4);
            Host.Program.Execute("key Right");
            waitShown("4:3");
            Host.Program.Execute("key Left");
            waitShown("1:0");
        }

        [Fact]
        public void TurnsAndScrollsAutomatically()
        {
            // The first page's turn record is changed before the piece opens; starting the
            // automatic turn then shows page 2 with no input.
            pageTurn(f.four, 1, PageTurn.view_auto_one, t => t.value_int2 = 1);
            open(f.four, 1, "1:0");
            MainThreadScheduler.schedule(Actions.automaticTurnStart.action);
            waitShown("2:1");
            Assert.True(AutomaticPageTurn.instance().isRunning());
            MainThreadScheduler.schedule(Actions.automaticTurnStop.action);

            // Page 1 of the three-page piece gets the automatic setting, used here with full-page
            // scrolling.
            pageTurn(f.three, 1, PageTurn.view_automatic, t => { t.value_int1 = 0; t.value_int2 = 2; });
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_onefullscroll);
            open(f.three, 1, "1:4 2:5");
            // topOfPage grows as the first view moves up the screen, since node Y grows upward.
            float top = topOfPage();
            MainThreadScheduler.schedule(Actions.automaticTurnStart.action);
            waitFor(() => topOfPage() > top + 50, "the page scrolls up");
            waitShown("2:5 3:6");
            // After the pause, 300 ms let the queued pause take effect. The position is then read
            // twice, 500 ms apart, and equal readings mean the scrolling stopped.
            MainThreadScheduler.schedule(Actions.automaticTurnPause.action);
            Thread.Sleep(300);
            top = topOfPage();
            Thread.Sleep(500);
            Assert.Equal(top, topOfPage());
            MainThreadScheduler.schedule(Actions.automaticTurnStop.action);
        }

        [Fact]
        public void ZoomsPansAndCrops()
        {
            // A fresh two-page piece, so the crop saved here leaves the shared pieces unchanged.
            long piece = addPiece("crop", new[] { 0, 1 });
            open(piece, 1, "1:0");
            CCNode sheet = sheetOf(views()[0]);
            // Two fingers spreading from 200 to 600 pixels apart zoom the sheet past a scale of
            // 1.3.
            pinch(W / 2, H / 2, 200, 600);
            waitFor(() => scene().isZoomed() && sheet.Scale > 1.3f, "a pinch zooms the page in");
            CCPoint at = sheet.Position;
            // Touch y grows downward and node Y upward, so dragging 100 left and 50 down moves the
            // sheet to a lower X and a lower Y.
            drag(W / 2, H / 2, W / 2 - 100, H / 2 + 50);
            waitFor(() => sheet.Position.X < at.X - 90 && sheet.Position.Y < at.Y - 40, "a drag pans the zoomed page");
            // The button at (538, 42) reverts: the zoom ends and the page keeps its full width
            // (crop_w 1).
            tap(538, 42);
            waitFor(() => !scene().isZoomed() && sheet.Scale == 1, "revert ends the zoom");
            Assert.Equal(1, crop(piece).crop_w);

            pinch(W / 2, H / 2, 200, 600);
            waitFor(() => scene().isZoomed(), "a pinch zooms again");
            // The button at (742, 42) saves the zoomed view as the page's crop, which the wait
            // sees as a crop height below 0.9.
            tap(742, 42);
            waitFor(() => !scene().isZoomed() && crop(piece).crop_h < 0.9, "save keeps the crop");
            PageOrder saved = crop(piece);
            // The saved crop keeps the full width and a band that starts 5 to 25 percent down and
            // spans 60 to 80 percent of the height.
            Assert.Equal((0.0, 1.0), (saved.crop_x, saved.crop_w));
            Assert.InRange(saved.crop_y, 0.05, 0.25);
            Assert.InRange(saved.crop_h, 0.6, 0.8);
            // The saved crop leaves out both ink squares, near the top and the bottom of the page.
            waitShown("1:-1");

            // Panned up until its bottom edge shows, the zoomed page's clipped top stays out of the crop.
            long panned = addPiece("cropup", new[] { 0, 1 });
            open(panned, 1, "1:0");
            pinch(W / 2, H / 2, 200, 600);
            waitFor(() => scene().isZoomed(), "a pinch zooms the other page");
            // Dragging 250 pixels up brings the lower part of the zoomed page into view, so the
            // saved crop starts lower, 30 to 45 percent down.
            drag(W / 2, H / 2, W / 2, H / 2 - 250);
            tap(742, 42);
            waitFor(() => !scene().isZoomed() && crop(panned).crop_h < 0.9, "save keeps the crop of the panned page");
            Assert.InRange(crop(panned).crop_y, 0.3, 0.45);

            // Only virtual page 1 carries a crop, so page 2 in half mode still shows slot 1 at the
            // end.
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_half);
            open(piece, 2, "2:1");
            MusicPageView view = views()[0];
            // One notch of the mouse wheel (120) zooms by 40 pinch pixels, and one notch down zooms back out.
            Host.Program.Execute("wheel " + W / 2 + " " + H / 2 + " 120");
            // Here the view itself scales, not its sheet, and one notch gives exactly 1.04.
            waitFor(() => scene().isZoomed() && Math.Abs(view.Scale - 1.04f) < 0.001f, "the mouse wheel zooms the half page in");
            Host.Program.Execute("wheel " + W / 2 + " " + H / 2 + " -120");
            waitFor(() => !scene().isZoomed() && view.Scale == 1, "the mouse wheel zooms the half page back out");
            Host.Program.Execute("wheel " + W / 2 + " " + H / 2 + " 120");
            waitFor(() => scene().isZoomed(), "the mouse wheel zooms the half page in again");
            pinch(W / 2, H / 2, 200, 400);
            waitFor(() => view.Scale > 1.2f, "a pinch zooms the half page further");
            CCPoint viewAt = view.Position;
            // Dragging 80 pixels right moves the zoomed half page right by more than 70.
            drag(W / 2, H / 2, W / 2 + 80, H / 2);
            waitFor(() => view.Position.X > viewAt.X + 70, "a drag pans the half page");
            tap(538, 42);
            waitFor(() => !scene().isZoomed() && view.Scale == 1, "revert ends the zoom of the half page");
            waitShown("2:1");
        }

        [Fact]
        public void ShowsReorderedPiecesAndPageTurns()
        {
            // Real pages 1 and 2 carry slots 0 and 1, and real page 3, from -3, is a 300 x 600
            // page with slot 2. The order 3, 1, 2 makes virtual page 1 the tall page, page 2 slot
            // 0 and page 3 slot 1.
            long piece = addPiece("reordered", new[] { 0, 1, -3 }, new[] { 3, 1, 2 });
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_half);
            open(piece, 1, "1:2");
            Func<float> aspect = () => views()[0].ContentSize.Height / views()[0].ContentSize.Width;
            // In half mode the tall page's view has 600 / 300 = 2 as its height-to-width ratio.
            Assert.Equal(2f, aspect(), 2);
            // A forward tap on the tall page first moves to its lower half, still virtual page 1.
            tap(W * 0.75f, H / 2);
            waitFor(() => DisplayMode.currentMode().isTurnedHalf(), "the lower half");
            waitShown("1:2");
            tap(W * 0.75f, H / 2);
            waitShown("2:0");
            // Virtual page 2 is 300 x 400 points, so the ratio becomes 400 / 300.
            Assert.Equal(4f / 3, aspect(), 2);
            Assert.False(DisplayMode.currentMode().isTurnedHalf());
            // Turning back from page 2 lands on the lower half of page 1.
            tap(W * 0.25f, H / 2);
            waitShown("1:2");
            Assert.True(DisplayMode.currentMode().isTurnedHalf());

            // Virtual page 2 gets a half turn at 0.5. In one-page mode the next tap then shows
            // pages 3 and 2 together as a turned half, with a fill area set.
            pageTurn(piece, 2, PageTurn.view_one, t => { t.value_int1 = PageTurn.view_one_int1_half; t.value_double1 = 0.5; });
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_one);
            open(piece, 2, "2:0");
            tap(W * 0.75f, H / 2);
            waitShown("3:1 2:0");
            Assert.True(DisplayMode.currentMode().isTurnedHalf());
            Assert.NotEqual(CCRect.Zero, scene().fillArea);
            // Another tap completes the turn to page 3 alone; back shows page 2, and forward shows
            // the half turn again.
            tap(W * 0.75f, H / 2);
            waitShown("3:1");
            tap(W * 0.25f, H / 2);
            waitShown("2:0");
            tap(W * 0.75f, H / 2);
            waitShown("3:1 2:0");

            // Switching to scrolling empties the views of the previous mode, the turn bar included.
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_onefullscroll);
            // Running the display mode action applies the new mode, which the waits expect as
            // pages 2 and 3 with no fill area.
            MainThreadScheduler.schedule(Actions.displayMode.action);
            waitShown("2:0 3:1");
            Assert.Equal(CCRect.Zero, scene().fillArea);
        }

        [Fact]
        public void PlaysPlaylistsAndOutsidePieces()
        {
            // The list plays pages 2 to 3 of four (marked current) and then pages 1 to 2 of three.
            // Opening three at page 3 first starts from a page outside the list's ranges.
            var list = new PlayList { name = "display set" };
            lock (DatabaseActionScheduler.sqlLock())
            {
                DatabaseAccess.database.Insert(list);
                DatabaseAccess.database.Insert(new PlayList_Piece { playlist_id = list.id, piece_id = f.four, location = 0, fromPage = 2, toPage = 3, current = 1 });
                DatabaseAccess.database.Insert(new PlayList_Piece { playlist_id = list.id, piece_id = f.three, location = 1, fromPage = 1, toPage = 2 });
            }
            open(f.three, 3, "3:6");
            try
            {
                MainThreadScheduler.schedule(() =>
                {
                    PlayListManager.activateList(null, list.name);
                    // Activating the list and going to its start page shows four's page 2 (slot
                    // 1).
                    DisplayMode.currentMode().toPage(DisplayMode.currentMode().getStartPage());
                });
                waitShown("2:1");
                tap(W * 0.75f, H / 2);
                waitShown("3:2");
                tap(W * 0.75f, H / 2);
                // Past the end of four's range, the turn moves to the next entry, three's page 1
                // (slot 4).
                waitShown("1:4");
                Assert.Equal(f.three, PlayListManager.getCurrentFile().piece_id);
                tap(W * 0.75f, H / 2);
                waitShown("2:5");
                // Forward from the last entry's last page wraps to the first entry, and back from
                // there returns to the last entry's last page.
                tap(W * 0.75f, H / 2);
                waitShown("2:1");
                tap(W * 0.25f, H / 2);
                waitShown("2:5");

                // Opening four at page 4, outside its range of 2 to 3, makes the current range the
                // whole piece, 1 to 4, so back goes to page 3.
                open(f.four, 4, "4:3");
                Assert.Equal(new[] { 1, 4 }, PlayListManager.getPageRangeCurrent());
                tap(W * 0.25f, H / 2);
                waitShown("3:2");
            }
            finally
            {
                // Clearing the current playlist keeps later tests from turning pages within it.
                lock (DatabaseActionScheduler.sqlLock())
                {
                    PlayList.setCurrent(null);
                }
            }
        }

        [Fact]
        public void AppendsAndReplacesPages()
        {
            // A fresh piece with slots 0 and 1, and an extra PDF with slots 4 and 5.
            long piece = addPiece("changed", new[] { 0, 1 });
            string extra = Path.Combine(TestHome.Folder, "extra.pdf");
            writePdf(extra, new[] { 4, 5 });
            open(piece, 2, "2:1");
            // The append sends the extra PDF as the body and answers with an empty body. The piece
            // then has 4 pages, the appended page 4 carrying slot 5, and a backup named _original
            // sits next to it.
            Assert.Equal("", post("/CHANGE_FILE/?piece_id=" + piece + "&action=append", extra));
            Host.Program.Execute("js mrAppAccess.callFunction \"TOPAGE?number=4\"");
            waitShown("4:5");
            Assert.Equal(4, PageOrder.getPageOrderCount(piece, true));
            Assert.True(File.Exists(Path.Combine(FolderConfig.getRootDocumentFolder(), "display/changed_original.pdf")));

            // Replacing page 1 with page 2 of the extra PDF makes page 1 show slot 5, while page 2
            // keeps slot 1.
            Assert.Equal("", post("/CHANGE_FILE/?piece_id=" + piece + "&action=replace&target_page=1&sourcePage=2", extra));
            Host.Program.Execute("js mrAppAccess.callFunction \"TOPAGE?number=1\"");
            waitShown("1:5");
            get("/TOPAGE/2");
            waitShown("2:1");

            // An append that fails keeps the pages of the earlier edits, not the first backup.
            string notPdf = Path.Combine(TestHome.Folder, "notpdf.pdf");
            File.WriteAllText(notPdf, "not a pdf");
            using (var http = new System.Net.Http.HttpClient())
            {
                // The HttpClient is used directly here because post() asserts success.
                Assert.False(http.PostAsync("http://127.0.0.1:" + ServerStarter.port + "/CHANGE_FILE/?piece_id=" + piece + "&action=append", new System.Net.Http.ByteArrayContent(File.ReadAllBytes(notPdf))).Result.IsSuccessStatusCode);
            }
            // Import mode opens the saved file just to count its pages.
            Assert.Equal(4, PdfReader.Open(Path.Combine(FolderConfig.getRootDocumentFolder(), "display/changed.pdf"), PdfDocumentOpenMode.Import).PageCount);
        }

        [Fact]
        public void FollowsEndpointsAndBridgeCommands()
        {
            long piece = addPiece("bridged", new[] { 0, 1, 2 });
            // Two pedals make the PageDown key code sent through KEYPRESS turn one page forward.
            Settings.setInt(Settings.pedals_block_time_int, 0);
            Settings.setInt(Settings.pedals_count_int, 2);
            Assert.Equal("Loaded", get("/OPEN/" + piece + "/2"));
            waitShown("2:1");
            get("/KEYPRESS/" + (int)Keys.PageDown);
            waitShown("3:2");
            Assert.Equal("Loaded", get("/TOPAGE/1"));
            waitShown("1:0");
            Bookmark mark;
            lock (DatabaseActionScheduler.sqlLock())
            {
                // The bookmark is made under the database lock like the other database work here;
                // TOBOOKMARK then shows its page 3.
                mark = new Bookmark("third", piece, 3, 0.1, 0.4, 0.2, 0.1);
            }
            Assert.Equal("Loaded", get("/TOBOOKMARK/" + mark.id));
            waitShown("3:2");

            Assert.Equal("300x400", BridgeTests.bridge("PAGE?function=SIZE&piece=" + piece + "&page=2"));
            // Asked for 150 x 300, the 300 x 400 page comes back 150 x 200, keeping its ratio, at
            // 4 bytes a pixel: 150 * 200 * 4 bytes.
            byte[] image = Convert.FromBase64String(BridgeTests.bridge("PAGE?function=IMAGE&piece=" + piece + "&page=2&width=150&height=300"));
            Assert.Equal(150 * 200 * 4, image.Length);
            // At half scale, page 2's top square (slot 1) spans x 32.5 to 47.5 and y 10 to 25
            // pixels. So pixel (40, 15) is ink, 0 in its first byte, and pixel (20, 15) is blank,
            // 255.
            Assert.Equal(0, image[(15 * 150 + 40) * 4]);
            Assert.Equal(255, image[(15 * 150 + 20) * 4]);
            // The rotation applies to the shown page 3, whose size then reads 400x300 and whose
            // texture turns wider than tall.
            Assert.Equal("DONE", BridgeTests.bridge("PAGE?function=ROTATE&rotation=90"));
            Assert.Equal("400x300", BridgeTests.bridge("PAGE?function=SIZE&piece=" + piece + "&page=3"));
            waitFor(() => views()[0].getVirtualPage() == 3 && texture(views()[0])?.Width > texture(views()[0])?.Height, "the turned page shows");
            Assert.Equal("DONE", BridgeTests.bridge("RELOAD_FILE"));
            // One-page mode steps one page at a time, and two-page mode steps two.
            Assert.Equal("1", BridgeTests.bridge("DISPLAYMODE?function=PAGECOUNTSTEP"));
            setMode(Settings.displaymode_landscape_int, Settings.displaymode_two);
            Assert.Equal("2", BridgeTests.bridge("DISPLAYMODE?function=PAGECOUNTSTEP"));
        }

        [Fact]
        public void ShowsTheWindowTitle()
        {
            long piece = addPiece("titled", new[] { 0, 1, 2 });
            lock (DatabaseActionScheduler.sqlLock())
            {
                // Four metadata values for fields 1 to 4. The title expected below joins Suite and
                // Bach, leaving out the empty value and field 4.
                foreach (var (field, value) in new[] { (1L, "Suite"), (2L, ""), (3L, "Bach"), (4L, "BWV 1007") })
                {
                    var v = new Metadata_Value { id = DatabaseAccess.generateUniqueID(), value = value };
                    DatabaseAccess.database.Insert(v);
                    DatabaseAccess.database.Insert(new Metadata { piece_id = piece, field_id = field, value_id = v.id });
                }
            }
            open(piece, 1, "1:0");
            waitFor(() => title() == "Suite - Bach - Page 1/3 - MusicReader", "the title of page 1", title);
            tap(W * 0.75f, H / 2);
            waitFor(() => title() == "Suite - Bach - Page 2/3 - MusicReader", "the title of page 2", title);

            var list = new PlayList { name = "titled set" };
            lock (DatabaseActionScheduler.sqlLock())
            {
                DatabaseAccess.database.Insert(list);
                DatabaseAccess.database.Insert(new PlayList_Piece { playlist_id = list.id, piece_id = f.three, location = 0, fromPage = 1, toPage = 2 });
                DatabaseAccess.database.Insert(new PlayList_Piece { playlist_id = list.id, piece_id = piece, location = 1, fromPage = 2, toPage = 3, current = 1 });
            }
            try
            {
                MainThreadScheduler.schedule(() =>
                {
                    PlayListManager.activateList(null, list.name);
                    DisplayMode.currentMode().toPage(3);
                });
                // In the list, page 3 is the last of titled's range 2 to 3 and comes after three's
                // two pages, so it counts as 4 of 4.
                waitFor(() => title() == "Suite - Bach - Page 3/3 - Playlist:titled set (4/4) - MusicReader", "the title in the playlist", title);
            }
            finally
            {
                lock (DatabaseActionScheduler.sqlLock())
                {
                    PlayList.setCurrent(null);
                }
            }
        }

        // Helpers: the program, the pieces, input and what the scene shows.

        /// <summary>A piece whose PDF has one page per entry of slots (300 x 400 points, or 300 x 600 for a negative
        /// slot -s-1 meaning slot s on a tall page), with page_order rows in the given order (real pages, 1-based).</summary>
        public static long addPiece(string name, int[] slots, int[] order = null)
        {
            // Pieces live under display/ in the root document folder, and the file record stores
            // that relative path.
            string rel = "display/" + name + ".pdf";
            writePdf(Path.Combine(FolderConfig.getRootDocumentFolder(), rel), slots);
            lock (DatabaseActionScheduler.sqlLock())
            {
                var file = new FileRecord { path = rel, filename = name + ".pdf", file_type = "pdf", lastupdate = DateTime.UtcNow, count = slots.Length, hash_md5 = "" };
                DatabaseAccess.database.Insert(file);
                var piece = new Piece(DateTime.Now, DateTime.Now);
                piece.addPieceFile(file, PieceFile.type_sheetmusic);
                // Each page order row maps the 0-based virtual index i to the 1-based real page
                // order[i]; without an order, the pages keep their sequence.
                order = order ?? Enumerable.Range(1, slots.Length).ToArray();
                for (int i = 0; i < order.Length; i++)
                {
                    new PageOrder(piece.id, i, order[i]);
                }
                return piece.id;
            }
        }

        /// <summary>Each page carries two black squares in its slot's column, one near the top and one near the bottom.</summary>
        public static void writePdf(string path, int[] slots)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var pdf = new PdfDocument();
            foreach (int s in slots)
            {
                PdfPage page = pdf.AddPage();
                // A negative s means slot -s-1 on a 600-point page, e.g. -3 gives slot 2.
                int slot = s < 0 ? -s - 1 : s;
                page.Width = XUnit.FromPoint(300);
                page.Height = XUnit.FromPoint(s < 0 ? 600 : 400);
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                {
                    // Squares are 30 points wide and 45 apart, starting at x 20, so slot 2 spans x
                    // 110 to 140. One square sits 20 points from the top and one 20 points from
                    // the bottom.
                    gfx.DrawRectangle(XBrushes.Black, 20 + 45 * slot, 20, 30, 30);
                    gfx.DrawRectangle(XBrushes.Black, 20 + 45 * slot, page.Height.Point - 50, 30, 30);
                }
            }
            pdf.Save(path);
        }

        static void pageTurn(long piece, int vpage, string view, Action<PageTurn> set)
        {
            lock (DatabaseActionScheduler.sqlLock())
            {
                // vpage is 1-based and the page order index is 0-based. The turn record for the
                // view is changed by the caller's action and then written back.
                PageTurn turn = PageOrder.getPageOrder(piece, vpage - 1, true).getPageTurn(view);
                set(turn);
                turn.update();
            }
        }

        internal static void setMode(string key, int mode)
        {
            // Only stores the setting; the next open or waitShown waits for the display to follow
            // it.
            Settings.setInt(key, mode);
        }

        /// <summary>Opens the piece at the page as the OPEN bridge command does and waits for the pages to show.</summary>
        internal static void open(long piece, int page, string shown)
        {
            // The display reads these two statics to load the piece at the page, as the OPEN
            // bridge command does.
            DisplayMode.switchPageNumber = page;
            DisplayMode.loadPieceID = piece;
            if (BrowserWindow.Instance().isVisibleOnTop())
            {
                // The hide is scheduled from inside a scheduled call, so it runs one main-thread
                // pass later.
                MainThreadScheduler.schedule(() => MainThreadScheduler.schedule(() => BrowserWindow.Instance().hideBrowser()));
            }
            waitShown(shown);
        }

        static void tap(float x, float y)
        {
            // Invariant formatting keeps a decimal point in the command whatever the culture, e.g.
            // "tap 960 400".
            Host.Program.Execute(FormattableString.Invariant($"tap {x} {y}"));
        }

        static void drag(float x1, float y1, float x2, float y2)
        {
            Host.Program.Execute(FormattableString.Invariant($"drag {x1} {y1} {x2} {y2}"));
        }

        /// <summary>Two fingers around (x, y), d1 apart at first and d2 apart at last, in ten steps.</summary>
        static void pinch(float x, float y, float d1, float d2)
        {
            Host.Program.Execute(FormattableString.Invariant($"pinch {x} {y} {d1} {d2}"));
        }

        static MainInterfaceScene scene()
        {
            return MainInterfaceScene.sharedInstance;
        }

        internal static MusicPageView[] views()
        {
            return MainInterfaceScene.sharedInstance.views;
        }

        static CCNode sheetOf(MusicPageView view)
        {
            // Returns the first child that is a SheetMusicView; First throws if a view has none.
            return Enumerable.Range(0, view.ChildrenCount).Select(i => view.Children[i]).First(c => c is SheetMusicView);
        }

        static PageOrder crop(long piece)
        {
            lock (DatabaseActionScheduler.sqlLock())
            {
                // The crop is read from virtual page 1's page order row.
                return PageOrder.getPageOrder(piece, 0, true);
            }
        }

        static string post(string path, string file)
        {
            using var http = new System.Net.Http.HttpClient();
            var response = http.PostAsync("http://127.0.0.1:" + ServerStarter.port + path, new System.Net.Http.ByteArrayContent(File.ReadAllBytes(file))).Result;
            string body = response.Content.ReadAsStringAsync().Result;
            // The assertion message carries the status and the body, so a failing endpoint shows
            // its answer.
            Assert.True(response.IsSuccessStatusCode, path + ": " + response.StatusCode + " " + body);
            return body;
        }

        static string get(string path)
        {
            using var http = new System.Net.Http.HttpClient();
            // GetStringAsync throws on a failure status, so callers that only need the request to
            // succeed ignore the result.
            return http.GetStringAsync("http://127.0.0.1:" + ServerStarter.port + path).Result;
        }

        /// <summary>The window title the device last showed (the device log's "Window: title ..." lines).</summary>
        static string title()
        {
            return DisplayFixture.log.Title;
        }

        static Microsoft.Xna.Framework.Graphics.Texture2D texture(MusicPageView view)
        {
            CCNode sheet = sheetOf(view);
            // The sheet's first child holds the page image as a sprite; no child or no texture
            // gives null.
            return (sheet.ChildrenCount > 0 ? sheet.Children[0] as CCSprite : null)?.Texture?.XNATexture;
        }

        static float topOfPage()
        {
            lock (DatabaseActionScheduler.sqlLock())
            {
                MusicPageView v = MainInterfaceScene.sharedInstance.views[0];
                // Node Y grows upward, so the first view's top edge is its Y plus its height.
                return v.PositionY + v.ContentSize.Height;
            }
        }

        /// <summary>The visible views from left to right and top to bottom as "vpage:slot", slot being the column of
        /// the ink in the view's page texture (-1 without a texture).</summary>
        static string shown()
        {
            lock (DatabaseActionScheduler.sqlLock())
            {
                // Only visible views with a virtual page count. They are listed by x, and at equal
                // x from the upper one down, e.g. "2:1 3:2".
                return string.Join(" ", MainInterfaceScene.sharedInstance.views.Where(v => v.Visible && v.getVirtualPage() > 0)
                    .OrderBy(v => v.PositionX).ThenByDescending(v => v.PositionY).Select(v => v.getVirtualPage() + ":" + inkSlot(v)));
            }
        }

        static int inkSlot(MusicPageView view)
        {
            Microsoft.Xna.Framework.Graphics.Texture2D t = texture(view);
            if (t == null || t.IsDisposed)
            {
                return -1;
            }
            // Copies the texture into memory and takes the mean column of the dark,
            // non-transparent pixels.
            var pixels = new Color[t.Width * t.Height];
            t.GetData(pixels);
            long sum = 0, n = 0;
            for (int i = 0; i < pixels.Length; i++)
            {
                if (pixels[i].R < 100 && pixels[i].A > 0)
                {
                    sum += i % t.Width;
                    n++;
                }
            }
            // The mean column as a share of the width, times 300, gives x in page points.
            // Subtracting 35, the centre of slot 0's square, and dividing by the 45-point spacing
            // gives the slot: slot 1's squares centre at 80, and (80 - 35) / 45 = 1. A page with
            // no dark pixel, such as one cropped clear of its ink, gives -1.
            return n == 0 ? -1 : (int)Math.Round(((double)sum / n / t.Width * 300 - 35) / 45);
        }

        internal static void waitShown(string expected)
        {
            // On timeout the message adds the current mode's class, its page, the pending piece id
            // and each view's visibility, virtual page and sheet child count.
            waitFor(() => shown() == expected, "shown " + expected, () => shown() + " (" + DisplayMode.currentMode().GetType().Name + " page "
                + DisplayMode.currentMode().getPageNumber() + ", load " + DisplayMode.loadPieceID + ", views " + string.Join(" ", views().Select(v =>
                v.Visible + "/" + v.getVirtualPage() + "/" + sheetOf(v).ChildrenCount)) + ")");
            // A person turns pages no faster than this, which leaves the pages prepared in the background to settle.
            Thread.Sleep(200);
        }

        internal static void waitFor(Func<bool> done, string what, Func<string> state = null)
        {
            // Polls up to 300 times at 50 ms, about 15 seconds, then fails with what was awaited
            // and, if given, the current state.
            for (int i = 0; i < 300; i++)
            {
                if (done())
                {
                    return;
                }
                Thread.Sleep(50);
            }
            Assert.Fail("Timed out waiting until " + what + (state == null ? "" : "; now " + state()));
        }
    }
}
