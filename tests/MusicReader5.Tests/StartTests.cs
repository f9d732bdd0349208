// Tests of the start: the device host launches LauncherActivity, which starts the embedded server and
// MRActivity with its browser and scene; a second VIEW intent to the running launcher opens the new file.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using Android.OS;
using Android.Webkit;
using Cocos2D;
using MusicReader_Common.COMMON.UTILS;
using Xunit;

namespace MusicReader5.Tests
{
    public class StartTests
    {
        public StartTests() => Host.Program.Start(null);

        static void waitFor(string what, Func<bool> condition, int seconds = 90)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                if (condition())
                    return;
                Thread.Sleep(100);
            }
            Assert.Fail("Timed out waiting until " + what);
        }

        /// <summary>Waits until the game loop has run what it was given in two later frames.</summary>
        static void twoFrames()
        {
            int frames = 0;
            MainThreadScheduler.schedule(() =>
            {
                frames++;
                MainThreadScheduler.schedule(() => frames++);
            });
            waitFor("two frames ran", () => frames == 2, 30);
        }

        [Fact]
        public void StartsWithHomepageFromEmbeddedServerAndRunningScene()
        {
            waitFor("MRActivity runs", () => MRActivity.instance is MRActivity && BrowserWindow.Instance().GetBrowser() != null);
            object browser = BrowserWindow.Instance().GetBrowser();
            var webView = (WebView)browser.GetType().GetField("w").GetValue(browser);
            string home = "http://127.0.0.1:" + ServerStarter.port + "/?screen_side=";
            waitFor("the homepage is loaded", () => webView.Url != null && webView.Url.StartsWith(home) && webView.Progress == 100);
            Assert.Contains("&page=", webView.Url);
            Assert.False((bool)typeof(ServerStarter).Assembly.GetType("EmbeddedWebServer.EmbeddedServer").GetMethod("hasStopped").Invoke(null, null));
            Assert.True(new HttpClient().GetStringAsync(webView.Url).Result.Length > 200);

            waitFor("the scene runs", () => CCDirector.SharedDirector.RunningScene != null);
            twoFrames();

            var resources = MRActivity.instance.Resources;
            string package = MRActivity.instance.PackageName;
            Assert.Equal("com.ralnetro.musicreader5", package);
            foreach (var (name, type) in new[] { ("updatescreen", "layout"), ("launcher_normal", "drawable"), ("icon", "drawable"), ("Theme.Splash", "style"), ("NoAnimation", "style") })
                Assert.NotEqual(0, resources.GetIdentifier(name, type, package));
        }

        /// <summary>The debug export copies the documents folder into the app's own folder, not into shared storage.</summary>
        [Fact]
        public void DebugExportCopiesTheDocumentsToTheAppsOwnFolder()
        {
            waitFor("MRActivity runs", () => MRActivity.instance is MRActivity);
            string own = MRActivity.instance.GetExternalFilesDir(Android.OS.Environment.DirectoryDocuments).AbsolutePath;
            string shared = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath;
            Assert.True(Host.Program.Execute("url mr.debug.app:/command?action=export"));
            waitFor("the export is made", () => Directory.GetDirectories(own, "MusicReader Export *").Length == 1);
            Assert.True(File.Exists(Path.Combine(Directory.GetDirectories(own)[0], "db_adonet2.db")));
            Assert.Empty(Directory.GetDirectories(shared, "MusicReader Export *"));
        }

        [Fact]
        public void SecondViewIntentOpensTheNewFile()
        {
            waitFor("MRActivity runs", () => MRActivity.instance is MRActivity);
            twoFrames(); // the launcher of the start has finished
            string first = Path.Combine(TestHome.Folder, "first piece.pdf"), second = Path.Combine(TestHome.Folder, "second piece.pdf");
            File.WriteAllBytes(first, new byte[] { 1 });
            File.WriteAllBytes(second, new byte[] { 2 });

            // Both intents in one turn of the main thread: the launcher the first one creates (its Intent holds the first
            // file) is still running when the second one comes, so it gets that through OnNewIntent (SingleInstance).
            var done = new ManualResetEventSlim();
            new Handler(Looper.MainLooper).Post(() =>
            {
                Host.Program.Execute("open \"" + first + "\"");
                Host.Program.Execute("open \"" + second + "\"");
                done.Set();
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(90)));

            Assert.Equal(new[] { "second piece.pdf" }, Settings.getStringArray(Settings.open_file_list_command, new string[0]));
            Assert.Equal(new byte[] { 2 }, new BinaryReader(MusicReaderApp.opened_files["second piece.pdf"]).ReadBytes(10));
            Assert.Single(MusicReaderApp.opened_files);
        }
    }
}
