// Tests of the sync: the running app (device A, signed in against the servers stand-in, synced by its Sync Library action)
// and a second device (a database with the app's schema and its own sync client) through the sync server stand-in, register
// and online insert replies, and the S3 file sync against the local S3 (moto).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5_DB;
using Sql2Json;
using SqlSync;
using Xunit;

namespace MusicReader5.Tests
{
    /// <summary>
    /// Each test starts the program, waits for it, and creates the sync bucket on the S3 endpoint
    /// given in MUSICREADER_S3 before any sync runs.
    /// </summary>
    public class SyncTests
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        /// <summary>
        /// SyncClient is reached by reflection. Passing true makes a missing type throw here rather
        /// than fail later with null.
        /// </summary>
        static readonly Type clientType = typeof(SqliteDbSyncProvider).Assembly.GetType("SqlSync.SyncClient", true);
        static readonly string s3 = Environment.GetEnvironmentVariable("MUSICREADER_S3");

        public SyncTests()
        {
            Host.Program.Start(null);
            waitFor(() => MusicReaderGame.instance?.isInitialized() ?? false, "the program runs");
            // The sync's bucket, as its owner made it on Amazon's S3.
            http.PutAsync(s3 + "/musicreader-sync-eu1", null).Wait();
        }

        /// <summary>
        /// The identity is the account, so the app and any Device created with the same account
        /// sync through the same rows.
        /// </summary>
        static string serviceUrl(string account) => FolderConfig.getOutsideURL("https://www.sync-server.example/mrsync/sync.php?identityId=" + account);

        /// <summary>
        /// Syncs and S3 calls can take a while, so waits here allow 60 seconds.
        /// </summary>
        static void waitFor(Func<bool> condition, string what) => TestHome.waitUntil(condition, 60, what);

        /// <summary>A device beside the app: its own database file with the app's schema (as DatabaseAccess makes it), and its sync client.</summary>
        class Device
        {
            public readonly SqliteDataProvider db;
            public readonly SqliteDbSyncProvider provider;
            /// <summary>
            /// Kept as object because SyncClient is only reachable by reflection, so all calls go
            /// through call().
            /// </summary>
            readonly object client;

            public Device(string account)
            {
                // A new file per Device means devices never share a database, even with the same
                // account.
                string path = Path.Combine(TestHome.Folder, "device-" + Guid.NewGuid().ToString("N") + ".db");
                using (var connection = new SQLite.SQLiteConnection(path))
                {
                    // Creates a table for every type in the app's database assembly marked with
                    // SQLite's TableAttribute. folder is added by hand because no such type
                    // creates it.
                    foreach (Type type in typeof(DatabaseAccess).Assembly.GetTypes())
                        if (type.IsDefined(typeof(SQLite.TableAttribute), false))
                            connection.CreateTable(type);
                    connection.Execute("CREATE TABLE IF NOT EXISTS folder (id bigint PRIMARY KEY NOT NULL, name varchar(255), parent_id bigint, current integer DEFAULT 0)");
                }
                db = new SqliteDataProvider(path);
                provider = new SqliteDbSyncProvider(db);
                // The client is built over this device's provider, so it syncs this database file.
                client = Activator.CreateInstance(clientType, provider);
                clientType.GetProperty("ServiceUrl").SetValue(client, serviceUrl(account));
            }

            /// <summary>
            /// A failed statement fails the test right here instead of showing up later as a
            /// missing row.
            /// </summary>
            public void sql(string statement) => Assert.NotEqual(SqlResultType.ERROR, db.ExecQuery(statement).ResultType);

            /// <summary>
            /// Returns the first column of the first row, or null when the query gives no rows.
            /// Values come back as strings, as with "0" from count(*).
            /// </summary>
            public string value(string query) => (string)db.ExecQuery(query).TableResult.Rows.First?.Value[0];

            /// <summary>
            /// Errors thrown inside the client arrive wrapped in TargetInvocationException.
            /// </summary>
            public object call(string method, params object[] args) => clientType.GetMethod(method).Invoke(client, args);

            /// <summary>Changes of the current second wait for the next sync, so a second passes first.</summary>
            public void sync()
            {
                // The sync skips changes made in the current second, so waiting 1.1 seconds lets
                // the latest changes go along.
                Thread.Sleep(1100);
                call("DoSync");
                // DoSync returns while the sync is still running, so isSyncing is polled until it
                // ends.
                waitFor(() => !(bool)call("isSyncing"), "the sync ends");
            }
        }

        /// <summary>Signs the app in as the account tests do; gives the account.</summary>
        static string signIn(string email)
        {
            AccountTests.signIn(email);
            // The sync is addressed by this identity id, which is stored once sign-in finishes.
            return Settings.getString(Settings.aws_identityId_string, "");
        }

        /// <summary>The app's Sync Library, as the sync page starts it; waits for its end.</summary>
        static void syncApp()
        {
            Thread.Sleep(1100);
            // Clearing the progress text keeps an earlier run's "Synchronization Completed" from
            // ending the wait too early.
            Settings.setString(Settings.sync_progress_string, "");
            // The sync is started the way the page starts it, through the bridge action. "called"
            // only means it began, hence the wait below.
            Assert.Equal("called", BridgeTests.bridge("ACTION?name=Sync%20Library"));
            waitFor(() => Settings.getString(Settings.sync_progress_string, "").Contains("Synchronization Completed"), "Sync Library completes");
        }

        static string appValue(string query) => (string)DatabaseAccess.sqlite.ExecQuery(query).TableResult.Rows.First?.Value[0];

        [Fact]
        public void RowsAndDeletionsGoBetweenTheAppAndAnotherDevice()
        {
            string account = signIn("sync-" + Guid.NewGuid().ToString("N") + "@example.org");
            long piece = DatabaseAccess.generateUniqueID(), first = DatabaseAccess.generateUniqueID(), second = DatabaseAccess.generateUniqueID();
            // The doubled quote escapes the apostrophe in SQL, and the accented letter checks the
            // text encoding on both sides.
            BridgeTests.bridge("INSERT INTO bookmark (id, name, piece_id, page, x) VALUES (" + first + ", 'Sonata ''Pathétique''', " + piece + ", 3, 0.25)", "sqlQuery");
            BridgeTests.bridge("INSERT INTO bookmark (id, name, piece_id, page, x) VALUES (" + second + ", 'Coda', " + piece + ", 9, 0.5)", "sqlQuery");
            syncApp();

            // Device B uses the same account, so its first sync pulls the app's rows.
            Device b = new Device(account);
            b.sync();
            Assert.Equal("Sonata 'Pathétique'|3|0.25", b.value("SELECT name || '|' || page || '|' || x FROM bookmark WHERE id=" + first));
            // The settings row for the user's email stays on the app's device and does not reach
            // B.
            Assert.Null(b.value("SELECT name FROM settings WHERE name='" + Settings.user_email_string + "'"));
            // Each database has its own NodeId, so the two devices are told apart.
            Assert.NotEqual(new SqliteDbSyncProvider(DatabaseAccess.sqlite).GetDbSyncSetting("NodeId"), b.provider.GetDbSyncSetting("NodeId"));

            b.sql("DELETE FROM bookmark WHERE id=" + second);
            b.sql("UPDATE bookmark SET page=4 WHERE id=" + first);
            // B sends its delete and update first. The app's next sync then applies them.
            b.sync();
            syncApp();
            Assert.Null(appValue("SELECT name FROM bookmark WHERE id=" + second));
            Assert.Equal("4", appValue("SELECT page FROM bookmark WHERE id=" + first));
            // Nothing applied goes back: the next sync carries no change.
            syncApp();
            b.sync();
            // B's bookmark_changes table holds its unsent bookmark changes, and it is empty once
            // both sides have synced.
            Assert.Equal("0", b.value("SELECT count(*) FROM bookmark_changes"));
            Assert.Equal("4", b.value("SELECT page FROM bookmark WHERE id=" + first));
        }

        [Fact]
        public void RegisterGivesNodeIdsAndOnlineInsertTheServersKeys()
        {
            // Both devices start on their own random accounts, but the next line points both at
            // the same online account.
            Device a = new Device("eu-west-1:" + Guid.NewGuid()), b = new Device("eu-west-1:" + Guid.NewGuid());
            foreach (Device d in new[] { a, b })
            {
                // Setting ServiceUrl in the database's sync settings gives both devices the same
                // online account for Register and OnlineInsert.
                d.provider.SetDbSyncSetting("ServiceUrl", serviceUrl("eu-west-1:online"));
                d.call("Register", "device");
                // Register finishes in the background, and a positive NodeId shows the server has
                // answered.
                waitFor(() => int.TryParse(d.provider.GetDbSyncSetting("NodeId"), out int node) && node > 0, "a node id");
                // With OnlineInsert, the server chooses a playlist row's key.
                Assert.True(d.provider.AddTableToSync("playlist", TableSync.OnlineInsert));
            }
            Assert.NotEqual(a.provider.GetDbSyncSetting("NodeId"), b.provider.GetDbSyncSetting("NodeId"));

            // The row appears only once the server's reply has been applied, hence the wait.
            a.call("OnlineInsert", "playlist", "name='Evening'");
            waitFor(() => a.value("SELECT name FROM playlist") == "Evening", "the row of the online insert");
            b.call("OnlineInsert", "playlist", "name='Morning'");
            waitFor(() => b.value("SELECT name FROM playlist") == "Morning", "the row of the online insert");
            // Keys go up on the server across devices: the first insert got 1 and the other
            // device's insert got 2, recorded in B's playlist_changes.
            Assert.Equal("1", a.value("SELECT id FROM playlist"));
            Assert.Equal("2", b.value("SELECT id FROM playlist"));
            Assert.Equal("2", b.value("SELECT id FROM playlist_changes"));
        }

        [Fact]
        public void FilesGoToS3AndComeBackAndRemovedFilesAreDeleted()
        {
            string account = signIn("files-" + Guid.NewGuid().ToString("N") + "@example.org");
            // S3FileSync is reached by reflection, and passing true makes a missing type throw
            // here.
            Type s3Sync = typeof(SqliteDbSyncProvider).Assembly.GetType("AWS.S3FileSync", true);
            Assert.True((bool)s3Sync.GetMethod("configureClient").Invoke(null, null));
            // SyncToS3 returns a Task<bool>, and .Result blocks until one whole file sync has
            // finished.
            Func<bool> syncToS3 = () => ((System.Threading.Tasks.Task<bool>)s3Sync.GetMethod("SyncToS3").Invoke(null, null)).Result;

            string local = FolderConfig.getAbsolutePath("Sheet Music/s3 test.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            // New random bytes on every run keep a file from an earlier run from passing the
            // comparisons.
            byte[] content = Guid.NewGuid().ToByteArray();
            File.WriteAllBytes(local, content);
            // The record registers the file for the file sync, and its id is used to read the
            // record back at the end.
            FileRecord record = new FileRecord("Sheet Music/s3 test.pdf", "pdf");
            // The client reads the same bucket directly, with path-style addresses so that bucket
            // names work against the local endpoint.
            var bucket = new AmazonS3Client(new BasicAWSCredentials("testing", "testing"), new AmazonS3Config { ServiceURL = s3, ForcePathStyle = true, AuthenticationRegion = "eu-west-1" });
            Func<byte[]> remote = () =>
            {
                try
                {
                    // Objects are stored under users/<account>/Files/ followed by the file's path
                    // in the documents folder.
                    using (GetObjectResponse o = bucket.GetObjectAsync("musicreader-sync-eu1", "users/" + account + "/Files/Sheet Music/s3 test.pdf").Result)
                    using (MemoryStream m = new MemoryStream())
                    {
                        o.ResponseStream.CopyTo(m);
                        return m.ToArray();
                    }
                }
                catch (AggregateException e) when (e.InnerException is AmazonS3Exception s3e && s3e.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }
            };

            Assert.True(syncToS3());
            Assert.Equal(content, remote());
            // The record is not marked removed, so the next sync downloads the deleted local file
            // again from S3.
            File.Delete(local);
            Assert.True(syncToS3());
            Assert.Equal(content, File.ReadAllBytes(local));

            // A removed value of 1 marks the file for deletion on the next sync.
            record.removed = 1;
            record.update();
            Assert.True(syncToS3());
            Assert.False(File.Exists(local));
            // After the sync the local file is deleted and removed becomes 2, so the deletion is
            // not carried out again.
            Assert.Equal(2, FileRecord.getFile(record.id).removed);
            // The S3 object may be deleted after SyncToS3 returns, so the test polls until the
            // read gives 404.
            waitFor(() => remote() == null, "the file is gone from S3");
        }
    }
}
