// Tests of the cloud drives through CloudStorage and the stand-ins (Dropbox.Api, Open.GoogleDrive, stubs/Servers) serving
// local folders: link by the browser and the redirect, list, download, token refresh after expiry, unlink.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using Servers;
using Xunit;

namespace MusicReader5.Tests
{
    /// <summary>
    /// Every test shares one started host: the constructor forces the static lazy start, so the
    /// drive folders and environment variables are in place before Host.Program.Start runs, and it
    /// runs once per process.
    /// </summary>
    public class CloudTests
    {
        static readonly string pdf = Path.Combine(AppContext.BaseDirectory, "Assets", "Dummy.pdf");
        /// <summary>
        /// Found by name, throwing if absent, so the tests can read its non-public oauth_state and
        /// settings fields by reflection.
        /// </summary>
        static readonly Type cloud = typeof(ServerStarter).Assembly.GetType("COMMON.FUNCTION.CLOUD.CloudStorage", true);
        static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            foreach (string drive in new[] { "DROPBOX", "GOOGLEDRIVE", "ONEDRIVE" })
            {
                string root = Path.Combine(TestHome.Folder, "drives", drive);
                // For ONEDRIVE the files go into a Documents subfolder of the root the environment
                // variable names; for the other drives, Combine with an empty string leaves the
                // root itself.
                string content = Path.Combine(root, drive == "ONEDRIVE" ? "Documents" : "");
                Directory.CreateDirectory(Path.Combine(content, "Scores", "Bach"));
                // Overwrite is on so that copying over a file already in the folder does not
                // throw.
                File.Copy(pdf, Path.Combine(content, "Scores", "Song one.pdf"), true);
                File.WriteAllText(Path.Combine(content, "notes.txt"), "notes");
                // Sets MUSICREADER_DROPBOX, MUSICREADER_GOOGLEDRIVE or MUSICREADER_ONEDRIVE to the
                // drive's root before the host starts.
                Environment.SetEnvironmentVariable("MUSICREADER_" + drive, root);
            }
            Host.Program.Start(null);
            // Bridge calls need the app's activity, so this waits up to the default 60 seconds for
            // it.
            waitFor(() => MRActivity.instance != null);
            return true;
        });

        public CloudTests() => _ = started.Value;

        /// <summary>
        /// Sends a CLOUD_STORAGE query through a new JSAPPAccess, as a page would. The path is
        /// escaped, so "/Scores/Song one.pdf" is sent as "%2FScores%2FSong%20one.pdf".
        /// </summary>
        static string bridge(string service, string function, string path = null)
        {
            Type t = typeof(ServerStarter).Assembly.GetType("COMMON.UI.Browser.JSAPPAccess", true);
            string call = "CLOUD_STORAGE?service=" + service + "&function=" + function + (path == null ? "" : "&path=" + Uri.EscapeDataString(path));
            return (string)t.GetMethod("callFunction").Invoke(Activator.CreateInstance(t), new object[] { call });
        }

        static void waitFor(Func<bool> condition, int seconds = 60) => TestHome.waitUntil(condition, seconds, "timed out");

        /// <summary>SETUP opens the browser; the provider's answer comes back to the app as a VIEW intent of the redirect URI.</summary>
        static void link(string service, string redirect)
        {
            // Unlinking first means each test starts unlinked, whatever an earlier test left, and
            // the NO answer confirms it.
            Assert.Equal("done", bridge(service, "UNLINK"));
            Assert.Equal("NO", bridge(service, "HASCONFIGURATION"));
            Assert.Equal("started", bridge(service, "SETUP"));
            // The non-public static state that SETUP left is sent back escaped, with a fresh
            // random code, as the provider's redirect would carry them.
            string state = (string)cloud.GetField("oauth_state", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.True(Host.Program.Execute("url " + redirect + "?code=code-" + Guid.NewGuid().ToString("N") + "&state=" + Uri.EscapeDataString(state)));
            // Polled because the answer only turns YES once the redirect has been handled.
            waitFor(() => bridge(service, "HASCONFIGURATION") == "YES");
        }

        static JObject list(string service, string path)
        {
            // REQUEST starts the listing, and RESPONSE answers an empty string until the JSON is
            // ready.
            Assert.Equal("started", bridge(service, "FILEFOLDERLIST_REQUEST", path));
            string json = null;
            waitFor(() => (json = bridge(service, "FILEFOLDERLIST_RESPONSE", path)) != "");
            return JObject.Parse(json);
        }

        /// <summary>
        /// Entries are either plain strings or objects with a name, so a folderNames of ["Scores"]
        /// and files of [{"name":"notes.txt",…}] give ["Scores"] and ["notes.txt"].
        /// </summary>
        static string[] names(JObject list, string key) => list[key].Select(e => (string)(e.Type == JTokenType.Object ? e["name"] : e)).ToArray();

        /// <summary>
        /// The OneDrive case passes its folder without a leading slash, unlike the other two
        /// drives.
        /// </summary>
        [Theory]
        [InlineData("dropbox", "com.ralnetro.musicreader5:/oauth2callback/Dropbox", "/Scores")]
        [InlineData("googledrive", "com.ralnetro.musicreader5:/oauth2callback/GoogleDrive", "/Scores")]
        [InlineData("onedrive", "msauth.com.musicreader.oauth://auth/", "Scores")]
        public void LinkListDownloadUnlink(string service, string redirect, string folder)
        {
            link(service, redirect);
            JObject root = list(service, "");
            Assert.Equal(new[] { "Scores" }, names(root, "folderNames"));
            Assert.Equal(new[] { "notes.txt" }, names(root, "files"));
            JObject scores = list(service, folder);
            Assert.Equal(new[] { "Bach" }, names(scores, "folderNames"));
            // The only file listed in Scores is the copied Dummy.pdf, so its reported size must
            // equal that file's length.
            Assert.Equal(new FileInfo(pdf).Length, (long)scores["files"].Single()["size"]);

            string file = folder + "/Song one.pdf";
            // A file no longer on the drive is not handed on as downloaded.
            Assert.Equal("started", bridge(service, "DOWNLOAD_REQUEST", folder + "/Gone.pdf"));
            // Both downloads are started before waiting, so the missing file's response is checked
            // after the good one has arrived.
            Assert.Equal("started", bridge(service, "DOWNLOAD_REQUEST", file));
            string local = null;
            waitFor(() => (local = bridge(service, "DOWNLOAD_RESPONSE", file)) != "");
            // The answer is a path under the document root with a leading slash, which
            // Substring(1) drops before getAbsolutePath.
            Assert.Equal("/Temp/Song one.pdf", local);
            Assert.Equal("", bridge(service, "DOWNLOAD_RESPONSE", folder + "/Gone.pdf"));
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(FolderConfig.getAbsolutePath(local.Substring(1))));

            Assert.Equal("done", bridge(service, "UNLINK"));
            Assert.Equal("NO", bridge(service, "HASCONFIGURATION"));
        }

        [Theory]
        [InlineData("dropbox", "com.ralnetro.musicreader5:/oauth2callback/Dropbox")]
        [InlineData("googledrive", "com.ralnetro.musicreader5:/oauth2callback/GoogleDrive")]
        [InlineData("onedrive", "msauth.com.musicreader.oauth://auth/")]
        public void TokenRefreshAfterExpiry(string service, string redirect)
        {
            link(service, redirect);
            object storage = cloud.GetMethod("getCloudStorage").Invoke(null, new object[] { service });
            // The dictionary is held by reference, so the waits below see changes made to it in
            // place.
            var settings = (System.Collections.Generic.Dictionary<string, string>)cloud.GetField("settings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(storage);
            // The expiration key is only written once linking has stored a token, so it is awaited
            // before anything is read.
            waitFor(() => settings.ContainsKey("expiration"));
            string token = settings["token"];
            // Sets the expiry one second into the past, in Unix milliseconds, so the stored token
            // counts as expired.
            cloud.GetMethod("setSetting").Invoke(storage, new object[] { "expiration", (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1000).ToString() });

            Assert.Equal("REFRESH", bridge(service, "HASCONFIGURATION"));
            // Read without asking again: each question while the old expiry stands starts another refresh.
            waitFor(() => long.Parse(settings["expiration"]) > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3000000);
            // Asked only after the wait saw an expiry more than 3,000,000 ms (50 minutes) ahead,
            // so a new token must already be stored.
            Assert.Equal("YES", bridge(service, "HASCONFIGURATION"));
            Assert.NotEqual(token, settings["token"]);
            Assert.Equal(new[] { "Scores" }, names(list(service, ""), "folderNames"));
        }
    }
}
