// Tests of the account jobs from the app's start, with the outside servers stand-in (stubs/Servers) on a free loopback port: sign-in, CHECKLOGIN, background login, MAIL_NAME, LOGOUT, module store, log and database upload.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Android.Webkit;
using Microsoft.Data.Sqlite;
using MusicReader_Common.COMMON.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Servers;
using Xunit;

namespace MusicReader5.Tests
{
    /// <summary>
    /// Runs the account jobs against the started program the way its pages drive them: through
    /// bridge calls, requests to the embedded server on its port, and reflection into members that
    /// are not public. Each test then checks what lands in Settings, in bridge replies and in
    /// uploaded zip files. A shared Lazy starts the program once, and every test constructor waits
    /// on it, so whichever test runs first pays the whole startup wait. Most tests begin with
    /// signIn, which logs out first and waits for a fresh website session, so a test does not
    /// depend on which account an earlier test left signed in.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Asked for while nobody is signed in, this answers 404 yet is expected to start a
        /// sign-in; once the session setting is filled, the same request answers 200.
        /// </summary>
        const string Page = "/CHECKLOGIN/?page=PAGES/account_settings/screen.htm&action=sync";
        /// <summary>
        /// Uploaded zips collect here across uploads, which is why newestUpload picks one by write
        /// time.
        /// </summary>
        static readonly string uploads = Path.Combine(TestHome.Folder, "uploads");
        /// <summary>
        /// Shared by all tests; every request blocks on .Result, so a hung request fails after 60 s
        /// instead of stalling the run.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        /// <summary>
        /// The start runs once however many test instances are built; Lazy's default thread-safe
        /// mode makes concurrent constructors block until the first one finishes.
        /// </summary>
        static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            Host.Program.Start(null);
            // Started once the homepage has come from the embedded server (on the port it settled on).
            waitFor(() =>
            {
                // MRActivity.instance is checked first so the browser is not asked for before the
                // activity exists; until then the condition is false and is retried.
                object browser = MRActivity.instance is MRActivity ? BrowserWindow.Instance().GetBrowser() : null;
                // The WebView sits in a field named w of the browser object; GetField gives null
                // if that field is missing, and calling GetValue on that null throws.
                var webView = (WebView)browser?.GetType().GetField("w").GetValue(browser);
                // Ready only when the page came from this program's own server and has fully
                // loaded (Progress 100), not merely begun loading.
                return webView?.Url != null && webView.Url.StartsWith(local("/")) && webView.Progress == 100;
            }, 120);
            return true;
        });

        /// <summary>
        /// Touching Value makes each test wait for the start before its body runs.
        /// </summary>
        public AccountTests() => _ = started.Value;

        /// <summary>
        /// ServerStarter.port is read on every call, so requests go to the port the server settled
        /// on.
        /// </summary>
        static string local(string path) => "http://127.0.0.1:" + ServerStarter.port + path;

        static (int status, string body) get(string path)
        {
            // A status that is not a success does not throw; it is returned for the test to check.
            HttpResponseMessage r = http.GetAsync(local(path)).Result;
            return ((int)r.StatusCode, r.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The true argument makes a missing type throw at once instead of giving null.
        /// </summary>
        static Type appType(string name) => typeof(ServerStarter).Assembly.GetType(name, true);

        static void waitFor(Func<bool> condition, int seconds = 60) => TestHome.waitUntil(condition, seconds, "timed out");

        /// <summary>
        /// Unset keys read as "", which the checks here treat as not set.
        /// </summary>
        static string setting(string key) => Settings.getString(key, "");

        /// <summary>Parses JSON as page script would, keeping dates as the strings they are.</summary>
        static JObject json(string text) => JObject.Load(new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None });

        /// <summary>Signs out, then in through /STARTLOGIN/ (the sign-in stand-in signs in whoever asks).</summary>
        internal static void signIn(string email)
        {
            // A person signs in once no other sign-in is under way.
            waitFor(() => !(bool)appType("MusicReader5.AuthenticationHandler").GetMethod("authInProgress").Invoke(null, null));
            // Logging out first empties website_session, so the wait below sees the new sign-in
            // rather than a session an earlier test left behind.
            Assert.Equal("DONE", BridgeTests.bridge("LOGOUT"));
            // The email goes into a query value, so it is escaped; its at sign becomes %40.
            string start = "/STARTLOGIN/?page=PAGES/account_settings/screen.htm&action=signed_in&loginType=email&accountAction=create_account&email=" + Uri.EscapeDataString(email);
            // A 200 only means the request was taken; the session appears later, hence the wait
            // that follows.
            Assert.Equal(200, get(start).status);
            waitFor(() => setting(Settings.website_session) != "");
            Assert.Equal(email, setting(Settings.user_email_string));
        }

        /// <summary>
        /// Throws when no zip with the prefix exists; with several, the ascending sort leaves the
        /// newest, this test's upload, last.
        /// </summary>
        static string newestUpload(string prefix) => Directory.GetFiles(uploads, prefix + "*.zip").OrderBy(File.GetLastWriteTimeUtc).Last();

        static string text(ZipArchiveEntry e)
        {
            // Reads the whole entry as text with StreamReader's default UTF-8 decoding.
            using (var reader = new StreamReader(e.Open()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void SignInStoresCredentialsAndAwsConfigReportsThem()
        {
            signIn("anna@example.org");
            string identity = setting(Settings.aws_identityId_string);
            // Only the form is checked: the identity must carry the eu-west-1: prefix.
            Assert.StartsWith("eu-west-1:", identity);
            // The credentials must stay valid for more than half an hour from now.
            Assert.True(DateTime.Parse(setting(Settings.aws_expireTime_string)) > DateTime.Now.AddMinutes(30));

            // Parsed with json() so expiration stays the exact stored string and can equal the
            // setting below.
            JObject config = json(BridgeTests.bridge("AUTH?function=AWS_CONFIG"));
            Assert.Equal("testing", (string)config["awsAccessKeyId"]);
            Assert.Equal("testing", (string)config["awsSecretAccessKey"]);
            Assert.StartsWith("token-", (string)config["token"]);
            Assert.Equal(setting(Settings.aws_sessionToken_string), (string)config["token"]);
            Assert.Equal(identity, (string)config["user_id"]);
            Assert.Equal(setting(Settings.aws_expireTime_string), (string)config["expiration"]);
            Assert.Equal("email", (string)config["loginType"]);
            // The expected name is the part of the email before the at sign.
            Assert.Equal("anna", (string)config["name"]);
            Assert.Equal("anna@example.org", (string)config["email"]);
        }

        [Fact]
        public void CheckLoginStartsSignInThenAnswers200()
        {
            Assert.Equal("DONE", BridgeTests.bridge("LOGOUT"));
            // The first request finds no session and answers 404, yet it starts the sign-in whose
            // end the wait below observes.
            Assert.Equal(404, get(Page).status);
            waitFor(() => setting(Settings.website_session) != "");
            Assert.Equal(200, get(Page).status);
        }

        [Fact]
        public void BackgroundLoginRenewsExpiredCredentials()
        {
            signIn("ben@example.org");
            string token = setting(Settings.aws_sessionToken_string);
            // A device where the app ran before: background sign-ins wait for the first start to pass.
            FieldInfo firstStart = typeof(Settings).GetField("firstStart", BindingFlags.NonPublic | BindingFlags.Static);
            object wasFirstStart = firstStart.GetValue(null);
            firstStart.SetValue(null, false);
            // The pages clear the module update request once they have updated the modules (no page script runs here).
            int updateModules = Settings.getInt(Settings.update_modules_now, 0);
            // The old value is saved and restored in finally.
            Settings.setInt(Settings.update_modules_now, 0);
            try
            {
                // The credentials run out, as a sign-in that gave an expiry in the past would leave them.
                appType("MusicReader5.AuthenticationHandler").GetMethod("handleConfig").Invoke(null, new object[] { "expireTime=2020-01-01T00%3A00%3A00.000Z" });
                // The token changes only once a new sign-in has stored one, and then the expiry
                // must again lie more than 30 minutes ahead.
                waitFor(() => setting(Settings.aws_sessionToken_string) != token);
                waitFor(() => DateTime.Parse(setting(Settings.aws_expireTime_string)) > DateTime.Now.AddMinutes(30));
                // The renewal keeps the same account and the access key testing.
                Assert.Equal("ben@example.org", setting(Settings.user_email_string));
                Assert.Equal("testing", setting(Settings.aws_accessKeyId_string));
            }
            finally
            {
                // Later tests sign in by hand: no background sign-in may run beside them.
                Settings.setInt(Settings.update_modules_now, updateModules);
                firstStart.SetValue(null, wasFirstStart);
            }
        }

        [Fact]
        public void MailNameComesFromTheAccount()
        {
            signIn("cara@example.org");
            JObject info = json(BridgeTests.bridge("AUTH?function=MAIL_NAME"));
            // As in AWS_CONFIG, the name is the email's part before the at sign.
            Assert.Equal("cara@example.org", (string)info["email"]);
            Assert.Equal("cara", (string)info["name"]);
        }

        [Fact]
        public void LogoutClearsCredentials()
        {
            signIn("dan@example.org");
            Assert.Equal("DONE", BridgeTests.bridge("LOGOUT"));
            // Every credential and identity setting, and the website session, must read as unset
            // after LOGOUT.
            foreach (string key in new[] { Settings.aws_accessKeyId_string, Settings.aws_secretAccessKey_string, Settings.aws_sessionToken_string,
                Settings.aws_identityId_string, Settings.aws_expireTime_string, Settings.aws_loginCredentials_string,
                Settings.user_email_string, Settings.user_name_string, Settings.website_session })
                Assert.Equal("", setting(key));
            // AWS_CONFIG still answers after logout; a key that is missing casts to null, so
            // IsNullOrEmpty accepts either a missing or an empty value.
            JObject config = json(BridgeTests.bridge("AUTH?function=AWS_CONFIG"));
            Assert.True(string.IsNullOrEmpty((string)config["awsAccessKeyId"]));
            Assert.True(string.IsNullOrEmpty((string)config["user_id"]));
        }

        [Fact]
        public void StoreListsModulesAndRefusesUnpaidDownload()
        {
            signIn("eve@example.org");
            var (status, list) = get("/LIST_STORE_MODULES/");
            Assert.Equal(200, status);
            Assert.Contains(JArray.Parse(list), m => (string)m["id"] == "PENSUPPORT");

            // Before any purchase the download answers with granted false.
            JObject refused = JObject.Parse(get("/DOWNLOAD_MODULE/PENSUPPORT").body);
            Assert.False((bool)refused["granted"]);

            // After SetBought for this account's identity id, PENSUPPORT is granted while
            // MUSICPLAYER stays refused, so grants go module by module.
            Store.SetBought(setting(Settings.aws_identityId_string), "PENSUPPORT");
            Assert.True((bool)JObject.Parse(get("/DOWNLOAD_MODULE/PENSUPPORT").body)["granted"]);
            Assert.False((bool)JObject.Parse(get("/DOWNLOAD_MODULE/MUSICPLAYER").body)["granted"]);
        }

        [Fact]
        public void SendLogFilesUploadsZipOfLogs()
        {
            // The identification holds a space, so it is escaped into the query.
            Assert.Equal("OK", BridgeTests.bridge("SEND_LOG_FILES?identification=" + Uri.EscapeDataString("test device")));
            // The newest Logs zip must hold a .log entry that contains a LOG DATE: line.
            using (ZipArchive zip = ZipFile.OpenRead(newestUpload("Logs")))
                Assert.Contains(zip.Entries, e => e.Name.EndsWith(".log") && text(e).Contains("LOG DATE:"));
        }

        [Fact]
        public void SendDatabaseUploadsZipOfDatabase()
        {
            // A probe written just before the upload shows that the zip holds the current
            // settings.
            Settings.setString("upload probe", "in the database");
            Assert.Equal("OK", BridgeTests.bridge("SEND_DATABASE?identification=" + Uri.EscapeDataString("test device")));
            string db = Path.Combine(TestHome.Folder, "uploaded.db");
            using (ZipArchive zip = ZipFile.OpenRead(newestUpload("Database")))
                zip.GetEntry("db_adonet2.db").ExtractToFile(db, true);
            // Pooling=False makes disposing the connection close the file; otherwise
            // Microsoft.Data.Sqlite keeps it open in its pool, and a later extraction could not
            // overwrite it.
            using (var connection = new SqliteConnection("Data Source=" + db + ";Pooling=False"))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "SELECT string_value FROM settings WHERE name = 'upload probe'";
                Assert.Equal("in the database", command.ExecuteScalar());
            }
        }
    }
}
