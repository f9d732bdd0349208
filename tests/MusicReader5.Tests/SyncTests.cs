// Tests of the sync (issue 13): two devices' rows through the provider and the sync server stand-in, register and online
// insert replies, and the S3 file sync against a local S3 (moto_server, started here on a free port).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5_DB;
using Servers;
using Sql2Json;
using SqlSync;
using Xunit;

namespace MusicReader5.Tests
{
    public class SyncTests
    {
        static readonly Lazy<string> servers = new Lazy<string>(() => OutsideServers.Start(0, Path.Combine(TestHome.Folder, "uploads")));
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly Type clientType = typeof(SqliteDbSyncProvider).Assembly.GetType("SqlSync.SyncClient", true);

        public SyncTests() => DatabaseAccess.init();

        static string serviceUrl(string account) => servers.Value + "/www.sync-server.example/mrsync/sync.php?identityId=" + account;

        static void waitFor(Func<bool> condition, string what) => TestHome.waitUntil(condition, 30, what);

        /// <summary>A device: its own database file with a few of the app's tables, and its sync client.</summary>
        class Device
        {
            public readonly SqliteDataProvider db;
            public readonly SqliteDbSyncProvider provider;
            readonly object client;

            public Device(string account)
            {
                db = new SqliteDataProvider(Path.Combine(TestHome.Folder, "device-" + Guid.NewGuid().ToString("N") + ".db"));
                sql("CREATE TABLE piece (id integer primary key not null, title varchar)");
                sql("CREATE TABLE bookmark (id integer primary key not null, piece_id bigint, page integer, x float)");
                sql("CREATE TABLE playlist (id integer primary key not null, name varchar)");
                sql("CREATE TABLE settings (id integer primary key not null, name varchar)");
                provider = new SqliteDbSyncProvider(db);
                client = Activator.CreateInstance(clientType, provider);
                clientType.GetProperty("ServiceUrl").SetValue(client, serviceUrl(account));
            }

            public void sql(string statement) => Assert.NotEqual(SqlResultType.ERROR, db.ExecQuery(statement).ResultType);

            public string value(string query) => (string)db.ExecQuery(query).TableResult.Rows.First?.Value[0];

            public object call(string method, params object[] args) => clientType.GetMethod(method).Invoke(client, args);

            /// <summary>Changes of the current second wait for the next sync, so a second passes first.</summary>
            public void sync()
            {
                Thread.Sleep(1100);
                call("DoSync");
                waitFor(() => !(bool)call("isSyncing"), "the sync ends");
            }
        }

        [Fact]
        public void RowsAndDeletionsGoFromOneDeviceToTheOther()
        {
            string account = "eu-west-1:" + Guid.NewGuid();
            Device a = new Device(account), b = new Device(account);
            // Made before the first sync (no change tables yet): sent all the same.
            a.sql("INSERT INTO piece VALUES (1, 'Sonata ''Pathétique''')");
            a.sync();
            a.sql("INSERT INTO bookmark VALUES (11, 1, 3, 0.25)");
            a.sql("INSERT INTO piece VALUES (2, 'Etude')");
            a.sql("INSERT INTO settings VALUES (5, 'kept on device a')");
            a.sync();
            b.sync();
            Assert.Equal("Sonata 'Pathétique'", b.value("SELECT title FROM piece WHERE id=1"));
            Assert.Equal("3|0.25", b.value("SELECT page || '|' || x FROM bookmark WHERE piece_id=1"));
            Assert.Null(b.value("SELECT name FROM settings"));
            Assert.Null(b.value("SELECT id FROM piece_changes"));
            Assert.NotEqual(a.provider.GetDbSyncSetting("NodeId"), b.provider.GetDbSyncSetting("NodeId"));

            b.sql("DELETE FROM piece WHERE id=2");
            b.sql("UPDATE bookmark SET page=4 WHERE id=11");
            b.sync();
            a.sync();
            Assert.Null(a.value("SELECT title FROM piece WHERE id=2"));
            Assert.Equal("4", a.value("SELECT page FROM bookmark WHERE id=11"));
            Assert.Equal("1", a.value("SELECT count(*) FROM piece"));
            // Nothing applied goes back: the next syncs carry no change.
            a.sync();
            b.sync();
            Assert.Equal("0", b.value("SELECT count(*) FROM bookmark_changes"));
            Assert.Equal("4", b.value("SELECT page FROM bookmark WHERE id=11"));
        }

        [Fact]
        public void RegisterGivesNodeIdsAndOnlineInsertTheServersKeys()
        {
            Device a = new Device("eu-west-1:" + Guid.NewGuid()), b = new Device("eu-west-1:" + Guid.NewGuid());
            foreach (Device d in new[] { a, b })
            {
                d.provider.SetDbSyncSetting("ServiceUrl", serviceUrl("eu-west-1:online"));
                d.call("Register", "device");
                waitFor(() => int.TryParse(d.provider.GetDbSyncSetting("NodeId"), out int node) && node > 0, "a node id");
                Assert.True(d.provider.AddTableToSync("playlist", TableSync.OnlineInsert));
            }
            Assert.NotEqual(a.provider.GetDbSyncSetting("NodeId"), b.provider.GetDbSyncSetting("NodeId"));

            a.call("OnlineInsert", "playlist", "name='Evening'");
            waitFor(() => a.value("SELECT name FROM playlist") == "Evening", "the row of the online insert");
            b.call("OnlineInsert", "playlist", "name='Morning'");
            waitFor(() => b.value("SELECT name FROM playlist") == "Morning", "the row of the online insert");
            Assert.Equal("1", a.value("SELECT id FROM playlist"));
            Assert.Equal("2", b.value("SELECT id FROM playlist"));
            Assert.Equal("2", b.value("SELECT id FROM playlist_changes"));

            string pk = "", key = "", table = "";
            Assert.True(a.provider.ApplyOnlineInsertAction("{\"table\":\"playlist\",\"value\":7}", ref pk, ref key, ref table));
            Assert.Equal(("id", "7", "playlist"), (pk, key, table));
            Assert.False(a.provider.ApplyNodeId("{}"));
        }

        [Fact]
        public void FilesGoToS3AndComeBackAndRemovedFilesAreDeleted()
        {
            int port;
            using (TcpListener probe = new TcpListener(IPAddress.Loopback, 0))
            {
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            using Process moto = startMoto(port);
            try
            {
                string s3 = "http://127.0.0.1:" + port;
                waitFor(() => { try { return http.GetAsync(s3).Result.IsSuccessStatusCode; } catch (Exception) { return false; } }, "moto_server answers");
                Assert.True(http.PutAsync(s3 + "/musicreader-sync-eu1", null).Result.IsSuccessStatusCode);
                Environment.SetEnvironmentVariable("MUSICREADER_S3", s3);
                Settings.setString(Settings.aws_accessKeyId_string, "testing");
                Settings.setString(Settings.aws_secretAccessKey_string, "testing");
                Settings.setString(Settings.aws_sessionToken_string, "token");
                Settings.setString(Settings.aws_identityId_string, "eu-west-1:files");
                Settings.setString(Settings.aws_expireTime_string, DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
                Type s3Sync = typeof(SqliteDbSyncProvider).Assembly.GetType("AWS.S3FileSync", true);
                Assert.True((bool)s3Sync.GetMethod("configureClient").Invoke(null, null));
                Func<bool> syncToS3 = () => ((System.Threading.Tasks.Task<bool>)s3Sync.GetMethod("SyncToS3").Invoke(null, null)).Result;

                string local = FolderConfig.getAbsolutePath("Sheet Music/s3 test.pdf");
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                byte[] content = Guid.NewGuid().ToByteArray();
                File.WriteAllBytes(local, content);
                FileRecord record = new FileRecord("Sheet Music/s3 test.pdf", "pdf");
                var bucket = new AmazonS3Client(new BasicAWSCredentials("testing", "testing"), new AmazonS3Config { ServiceURL = s3, ForcePathStyle = true, AuthenticationRegion = "eu-west-1" });
                Func<byte[]> remote = () =>
                {
                    try
                    {
                        using (GetObjectResponse o = bucket.GetObjectAsync("musicreader-sync-eu1", "users/eu-west-1:files/Files/Sheet Music/s3 test.pdf").Result)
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
                File.Delete(local);
                Assert.True(syncToS3());
                Assert.Equal(content, File.ReadAllBytes(local));

                record.removed = 1;
                record.update();
                Assert.True(syncToS3());
                Assert.False(File.Exists(local));
                Assert.Equal(2, FileRecord.getFile(record.id).removed);
                waitFor(() => remote() == null, "the file is gone from S3");
            }
            finally
            {
                Environment.SetEnvironmentVariable("MUSICREADER_S3", null);
                moto.Kill(true);
            }
        }

        static Process startMoto(int port)
        {
            var start = new ProcessStartInfo("moto_server", "-H 127.0.0.1 -p " + port) { RedirectStandardOutput = true, RedirectStandardError = true };
            Process moto;
            try
            {
                moto = Process.Start(start);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                start.FileName = "python3";
                start.Arguments = "-m moto.server " + start.Arguments;
                moto = Process.Start(start);
            }
            moto.BeginOutputReadLine();
            moto.BeginErrorReadLine();
            return moto;
        }
    }
}
