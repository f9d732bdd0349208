// Tests of editing on the page: strokes and the eraser, symbols, texts, bookmarks, setting touches and the
// pen, driven through MainInterfaceScene with the device host's touches and the bridge's actions, as the pages do; each
// check reads the database and the page view's layers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Cocos2D;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using Xunit;

namespace MusicReader5.Tests
{
    public class EditTests : IClassFixture<DisplayFixture>
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so this runs before every test: it waits for
        /// the shared display to settle and puts it in landscape with a single page view, which the
        /// helpers below rely on when they take the first view as the page.
        /// </summary>
        public EditTests(DisplayFixture fixture)
        {
            log();
            DisplayFixture.settle();
            DisplayTests.setMode(Settings.displaymode_landscape_int, Settings.displaymode_one);
        }

        [Fact]
        public void DrawsAndErasesAStrokeAndUndoesAndRedoesItsRevisions()
        {
            long piece = DisplayTests.addPiece("strokes", new[] { 0, 1 });
            DisplayTests.open(piece, 1, "1:0");
            // The pencil's colour is set as four channel strings, and the stored stroke is
            // expected to carry them joined by commas; thickness is a page fraction.
            Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
            Settings.setStringArray(Settings.annotation_color_string_array + Settings.annotation_mode_pencil, new[] { "200", "0", "0", "255" });
            setDouble(Settings.annotation_thickness_double + Settings.annotation_mode_pencil, 0.01);
            action("Annotations Edit On");
            // A horizontal drag across the middle of the page, so every recorded point should sit
            // at y 0.5 and span x from about 0.2 to 0.8.
            Host.Program.Execute("drag " + at(0.2, 0.5) + " " + at(0.8, 0.5));
            drain();
            AnnStroke stroke = Assert.Single(strokes(piece));
            Assert.Equal(("200,0,0,255", 0.01), (stroke.color, stroke.thickness));
            Assert.All(stroke.getPoints(), p => Assert.Equal(0.5, p.Y, 0.01));
            near((0.2, 0.8), (stroke.getPoints().Min(p => p.X), stroke.getPoints().Max(p => p.X)));
            Assert.Equal(new[] { stroke.id }, shownStrokes());

            // A touch more than 3 s after the last one begins a revision.
            Thread.Sleep(3100);
            // The eraser is wider than the pencil and its drag runs past both ends of the stroke
            // (0.1 to 0.9), so it crosses every segment.
            Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_eraser);
            setDouble(Settings.annotation_thickness_double + Settings.annotation_mode_eraser, 0.05);
            Host.Program.Execute("drag " + at(0.1, 0.5) + " " + at(0.9, 0.5));
            drain();
            Assert.Empty(strokes(piece));
            Assert.Empty(shownStrokes());

            // Drawing and erasing are separate revisions, so the first undo brings the stroke back
            // and the second removes it; the two redos replay them in the same order, ending with
            // the stroke erased again.
            action("Annotations Undo");
            Assert.Equal(stroke.points_json, Assert.Single(strokes(piece)).points_json);
            Assert.Single(shownStrokes());
            action("Annotations Undo");
            Assert.Empty(strokes(piece));
            action("Annotations Redo");
            Assert.Equal(stroke.points_json, Assert.Single(strokes(piece)).points_json);
            action("Annotations Redo");
            Assert.Empty(strokes(piece));
            Assert.Empty(shownStrokes());
        }

        [Fact]
        public void PlacesMovesResizesAndDeletesASymbol()
        {
            long piece = DisplayTests.addPiece("symbols", new[] { 0, 1 });
            DisplayTests.open(piece, 1, "1:0");
            long other = DisplayTests.addPiece("symbols elsewhere", new[] { 0 });
            // A current image of another piece in a later revision; the eraser step at the end
            // must leave it alone.
            rows<AnnImage>("INSERT INTO annotation_image (id, piece_id, page, revision, current, file_id) VALUES (?, ?, 1, 5, 1, 1)", DatabaseAccess.generateUniqueID(), other);
            using var http = new HttpClient();
            string server = "http://127.0.0.1:" + ServerStarter.port;
            byte[] png = System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", "images", "png_icons", "edit.png"));
            http.PostAsync(server + "/SETSYMBOL/Edit%20Tests/mark", new StringContent("data:image/png;base64," + Convert.ToBase64String(png))).Result.EnsureSuccessStatusCode();
            http.GetAsync(server + "/SELECTSYMBOL/Edit%20Tests/mark").Result.EnsureSuccessStatusCode();

            action("Symbol Edit On");
            // Dragged for longer than a second, the symbol takes the dragged size.
            Host.Program.Execute("drag " + at(0.2, 0.6) + " " + at(0.5, 0.8) + " 1500");
            drain();
            AnnImage image = Assert.Single(images(piece));
            Assert.Equal(Settings.getLong(Settings.annotation_symbol_id_long, 0), image.file_id);
            near((0.35, 0.7, 0.3, 0.2), (image.x, image.y, image.w, image.h));
            SymbolsView symbols = layer<SymbolsView>();
            // The view's own copy of the image, turned into a screen rectangle, must be 0.3 by 0.2
            // of the view's content size within 2 units.
            CCRect shown = Assert.Single(field<List<AnnImage>>(symbols, "imgs")).onScreenRect(symbols.ContentSize.Width, symbols.ContentSize.Height);
            near((0.3 * symbols.ContentSize.Width, 0.2 * symbols.ContentSize.Height), (shown.Size.Width, shown.Size.Height), 2);
            // Placing the symbol selects it and asks the page to open its edit page.
            waitForLog("showSymbolEdit(" + image.id + ");");

            action("Symbols Clear Selection");
            Assert.Null(field<AnnImage>(symbols, "selected"));
            // With the selection cleared, a plain drag starting on the symbol's centre moves it:
            // the centre goes to (0.55, 0.4) and the size stays 0.3 by 0.2.
            Host.Program.Execute("drag " + at(0.35, 0.7) + " " + at(0.55, 0.4));
            drain();
            image = Assert.Single(images(piece));
            near((0.55, 0.4, 0.3, 0.2), (image.x, image.y, image.w, image.h));

            // The symbol's edit page sets another size and reloads the page.
            Host.Program.Execute("js mrAppAccess.sqlQuery \"UPDATE annotation_image SET w=0.1, h=0.05 WHERE id=" + image.id + "\"");
            action("Page Reload");
            // The reload is not finished when the action returns, so this polls until the view's
            // image has the width written by the query.
            DisplayTests.waitFor(() => field<List<AnnImage>>(layer<SymbolsView>(), "imgs").SingleOrDefault()?.w == 0.1, "the view shows the new size");

            // Symbol editing is switched off and the eraser is used through annotation editing.
            // The drag at y 0.4 from 0.45 to 0.65 crosses the now 0.1 wide symbol, which spans x
            // 0.5 to 0.6.
            action("All Edit Off");
            Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_eraser);
            action("Annotations Edit On");
            Host.Program.Execute("drag " + at(0.45, 0.4) + " " + at(0.65, 0.4));
            drain();
            Assert.Empty(images(piece));
            Assert.Empty(field<List<AnnImage>>(layer<SymbolsView>(), "imgs"));
            Assert.Single(images(other));
        }

        [Fact]
        public void AddsEditsAndDeletesAText()
        {
            long piece = DisplayTests.addPiece("texts", new[] { 0, 1 });
            DisplayTests.open(piece, 1, "1:0");
            // Another piece's text in a later revision (as a sync brings it) stays when this piece gets one.
            long other = DisplayTests.addPiece("texts elsewhere", new[] { 0 });
            rows<AnnText>("INSERT INTO annotation_text (id, piece_id, page, revision, current, text) VALUES (?, ?, 1, 5, 1, 'kept')", DatabaseAccess.generateUniqueID(), other);
            action("Text Edit On");
            // A tap in text mode creates a text with the default "new text" at the tapped point,
            // and the page is asked to open its edit page.
            Host.Program.Execute("tap " + at(0.3, 0.6));
            drain();
            AnnText text = Assert.Single(texts(piece));
            near(("new text", 0.3, 0.6), (text.text, text.x, text.y));
            waitForLog("showTextEdit(" + text.id + ",true);");
            Assert.Equal(new[] { "new text" }, labels(layer<TextView>()));

            // The text's edit page writes the new text and reloads the page.
            Host.Program.Execute("js mrAppAccess.sqlQuery \"UPDATE annotation_text SET text='Allegro' WHERE id=" + text.id + "\"");
            action("Text Clear Selection");
            action("Page Reload");
            DisplayTests.waitFor(() => labels(layer<TextView>()).SequenceEqual(new[] { "Allegro" }), "the view shows the edited text");
            Assert.Equal("Allegro", Assert.Single(texts(piece)).text);

            action("All Edit Off");
            Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_eraser);
            action("Annotations Edit On");
            // A vertical eraser drag at x 0.3 from y 0.5 to 0.7 passes through the text at y 0.6;
            // the other piece's text must survive.
            Host.Program.Execute("drag " + at(0.3, 0.5) + " " + at(0.3, 0.7));
            drain();
            Assert.Empty(texts(piece));
            Assert.Empty(labels(layer<TextView>()));
            Assert.Equal("kept", Assert.Single(texts(other)).text);
        }

        [Fact]
        public void AddsMovesAndLinksBookmarksAndFollowsTheLink()
        {
            long piece = DisplayTests.addPiece("bookmarks", new[] { 0, 1, 2 });
            DisplayTests.open(piece, 1, "1:0");
            action("Bookmark Edit On");
            // A tap in bookmark mode creates a bookmark on the shown page, which gets selected and
            // opens its edit page.
            Host.Program.Execute("tap " + at(0.5, 0.5));
            drain();
            Bookmark mark = Assert.Single(bookmarks(piece));
            waitForLog("showBookmarkEdit(" + mark.id + ");");
            // The bookmark's edit page names it and reloads the page.
            Host.Program.Execute("js mrAppAccess.sqlQuery \"UPDATE bookmark SET name='Coda' WHERE id=" + mark.id + "\"");
            action("Page Reload");
            DisplayTests.waitFor(() => field<Bookmark>(layer<BookmarksView>(), "selected")?.name == "Coda", "the view holds the named bookmark");
            // Dragging from the bookmark's spot moves it on the same page; the view then shows the
            // label "A".
            Host.Program.Execute("drag " + at(0.5, 0.5) + " " + at(0.3, 0.8));
            drain();
            mark = Assert.Single(bookmarks(piece));
            near(("Coda", 1, 0.3, 0.8), (mark.name, mark.page, mark.x, mark.y));
            Assert.Equal(new[] { "A" }, labels(layer<BookmarksView>()));

            // Bookmark editing is still on, so a tap on page 3 creates a second bookmark there,
            // which becomes the link target.
            DisplayTests.open(piece, 3, "3:2");
            Host.Program.Execute("tap " + at(0.5, 0.5));
            drain();
            Bookmark target = Assert.Single(bookmarks(piece), b => b.id != mark.id);
            Assert.Equal(3, target.page);
            Host.Program.Execute("js mrAppAccess.sqlQuery \"UPDATE bookmark SET linkto_bookmark_id=" + target.id + " WHERE id=" + mark.id + "\"");
            action("Bookmark Edit Off");

            DisplayTests.open(piece, 1, "1:0");
            // With editing off, tapping the linked bookmark at its moved position must bring page
            // 3 on screen.
            Host.Program.Execute("tap " + at(0.3, 0.8));
            DisplayTests.waitShown("3:2");
        }

        [Fact]
        public void ASettingEditTouchIsReportedToThePage()
        {
            long piece = DisplayTests.addPiece("settings", new[] { 0, 1 });
            DisplayTests.open(piece, 2, "2:1");
            action("Setting Edit On");
            Host.Program.Execute("tap " + at(0.25, 0.75));
            string call = "settingScreenTouched(" + piece + ", 2, ";
            waitForLog(call);
            // The last log line holding the call is cut after the piece and page; the rest, with
            // ")" and ";" trimmed, splits into the x and y the page was given.
            string[] at_ = log().Split('\n').Last(l => l.Contains(call)).Split(call)[1].TrimEnd(')', ';').Split(", ");
            near((0.25, 0.75), (double.Parse(at_[0]), double.Parse(at_[1])));
            action("Setting Edit Off");
            // Leaving setting editing must leave the scene taking touches again.
            Assert.True(MainInterfaceScene.sharedInstance.TouchEnabled);
        }

        [Fact]
        public void ThePenSwitchesToolsWhileItsModuleIsNotBought()
        {
            long piece = DisplayTests.addPiece("pen", new[] { 0 });
            DisplayTests.open(piece, 1, "1:0");
            // Marker is the tool before the pen touches, so the test can see it come back once the
            // pen is lifted.
            Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_marker);
            // A pen touch turns drawing edit on and switches the tool to the pencil; with "eraser"
            // it switches to the eraser. After the lift, edit mode ends and the earlier tool
            // returns.
            Host.Program.Execute("pen " + at(0.5, 0.5));
            Assert.True(DrawingsView.hasEnableEdit());
            Assert.Equal(Settings.annotation_mode_pencil, Settings.getInt(Settings.annotation_mode_int, -1));
            Host.Program.Execute("pen " + at(0.5, 0.5) + " eraser");
            Assert.Equal(Settings.annotation_mode_eraser, Settings.getInt(Settings.annotation_mode_int, -1));
            Assert.False(MusicReaderGame.instance.isPenActive());
            DisplayTests.waitFor(() => !DrawingsView.hasEnableEdit(), "the lifted pen leaves the edit mode");
            DisplayTests.waitFor(() => Settings.getInt(Settings.annotation_mode_int, -1) == Settings.annotation_mode_marker, "the earlier tool comes back");
        }

        // Helpers: input on the shown page, actions as the pages call them, and what the database and the views hold.

        /// <summary>"X Y" on the screen (y down) of the point at fractions of the first view's page (y up).</summary>
        static string at(double x, double y)
        {
            // The drawings layer covers the page, so its world box maps page fractions to points.
            // Screen y runs down, hence the flip: with MinY 100, height 600 and a frame 800 high,
            // y 0.5 gives 800 - 100 - 300 = 400.
            CCRect box = layer<DrawingsView>().WorldBoundingBox;
            return (box.MinX + x * box.Size.Width) + " " + (CCDrawManager.FrameSize.Height - box.MinY - y * box.Size.Height);
        }

        /// <summary>Runs a named action as the pages do (the bridge's ACTION) and waits until the loop thread ran it.</summary>
        static void action(string name)
        {
            // The action goes through the bridge's script entry, then drain waits for the loop
            // thread to handle it.
            Host.Program.Execute("js mrAppAccess.callFunction \"ACTION?name=" + name + "\"");
            drain();
        }

        /// <summary>Waits until the loop thread has handled the input and actions given before.</summary>
        static void drain()
        {
            // Each round queues a marker on the loop thread and waits for it, which proves
            // everything queued before it has run; three rounds give later queued work further
            // turns. A 60 s wait fails the test instead of hanging it.
            for (int i = 0; i < 3; i++)
            {
                var done = new ManualResetEventSlim();
                MainThreadScheduler.schedule(done.Set);
                Assert.True(done.Wait(60000), "the loop thread runs");
            }
        }

        /// <summary>Writes a number setting as the settings pages do, into the settings table.</summary>
        static void setDouble(string name, double value)
        {
            // The row gets the next free id. The assertion then checks that the settings read
            // returns the new value.
            Host.Program.Execute("js mrAppAccess.sqlQuery \"INSERT INTO settings (id, name, int_value, double_value) SELECT MAX(id) + 1, '"
                + name + "', 0, " + value + " FROM settings\"");
            Assert.Equal(value, Settings.getDouble(name, -1));
        }

        /// <summary>
        /// Returns the first child of type T on the first page view; First throws if the view has
        /// no such layer.
        /// </summary>
        static T layer<T>() where T : CCNode
        {
            MusicPageView view = DisplayTests.views()[0];
            return Enumerable.Range(0, view.ChildrenCount).Select(i => view.Children[i]).OfType<T>().First();
        }

        static T field<T>(object o, string name)
        {
            // Reads a private instance field by reflection; only fields declared on the object's
            // runtime type are found, and a missing name throws on the null field.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>The ids of the strokes the first view shows, without the invisible stroke that keeps a revision.</summary>
        static long[] shownStrokes()
        {
            // Invisible strokes are recognised by points with a negative X, matching the "[[-1.0,"
            // prefix that strokes() filters in the database.
            return field<List<AnnStroke>>(layer<DrawingsView>(), "lines").Where(s => s.getPoints().Any(p => p.X >= 0)).Select(s => s.id).ToArray();
        }

        static string[] labels(CCNode layer)
        {
            // Only CCLabel children count; their texts are trimmed and empty or missing ones are
            // dropped.
            return Enumerable.Range(0, layer.ChildrenCount).Select(i => (layer.Children[i] as CCLabel)?.Text?.Trim()).Where(t => t?.Length > 0).ToArray();
        }

        static List<T> rows<T>(string sql, params object[] args) where T : new()
        {
            // Queries take the lock the database scheduler hands out, so they don't run in the
            // middle of its work.
            lock (DatabaseActionScheduler.sqlLock())
            {
                return DatabaseAccess.database.Query<T>(sql, args);
            }
        }

        /// <summary>The piece's current strokes, without the invisible ones that keep a revision.</summary>
        static List<AnnStroke> strokes(long piece)
        {
            // Strokes count as current here when current is above zero, not only when it equals 1
            // as for images and texts.
            return rows<AnnStroke>("SELECT * FROM annotation_stroke WHERE piece_id=? AND current>0 AND points_json NOT LIKE '[[-1.0,%'", piece);
        }

        static List<AnnImage> images(long piece) => rows<AnnImage>("SELECT * FROM annotation_image WHERE piece_id=? AND current=1", piece);

        static List<AnnText> texts(long piece) => rows<AnnText>("SELECT * FROM annotation_text WHERE piece_id=? AND current=1", piece);

        static List<Bookmark> bookmarks(long piece) => Bookmark.getCurrentBookmarks(piece);

        /// <summary>The device's output since the first test began (BridgeTests keeps it), where the page's scripts show.</summary>
        static string log()
        {
            // The shared output is read under a lock on the buffer itself and returned as one
            // string, so callers search a copy.
            lock (BridgeTests.output)
            {
                return BridgeTests.output.ToString();
            }
        }

        static void waitForLog(string text)
        {
            // Script calls to the page show in the device output with this prefix, so the text is
            // matched as the start of the call.
            DisplayTests.waitFor(() => log().Contains("WebView: script " + text), "the page gets " + text);
        }

        /// <summary>Asserts that the tuples hold the same values, numbers within the tolerance.</summary>
        static void near(ITuple expected, ITuple actual, double tolerance = 0.02)
        {
            // Tuples of unequal length fail. Strings must be equal; other values are compared as
            // doubles, so expecting 0.35 and getting 0.362 passes at the default 0.02.
            Assert.True(expected.Length == actual.Length && Enumerable.Range(0, expected.Length).All(i => expected[i] is string
                ? Equals(expected[i], actual[i]) : Math.Abs(Convert.ToDouble(expected[i]) - Convert.ToDouble(actual[i])) <= tolerance),
                "expected " + expected + ", got " + actual);
        }
    }
}
