using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using SQLite;
using Sql2Json;
using SqlSync;
using MusicReader_Common.COMMON.UTILS;

namespace MusicReader5_DB
{
    /// <summary>
    /// The app's database hub with its sync, backup and transfer members.
    /// </summary>
    public static class DatabaseAccess
    {
        public static Safe_SQLiteConnection database;
        public static SqliteDataProvider sqlite;

        private static readonly object initLock = new object();
        private static readonly object idLock = new object();
        private const long idEpoch = 1577836800000; // 2020-01-01 UTC
        private static readonly long idNode = Random.Shared.Next(1 << 12);
        private static long lastId;
        private static SyncClient syncClient;
        private static volatile int transferPercentage;

        /// <summary>
        /// Opens (or creates) db_adonet2.db in the documents folder with both APIs and creates every
        /// table the row classes map, plus folder. Later calls do nothing while database is set.
        /// </summary>
        public static void init()
        {
            if (database != null)
            {
                return;
            }
            lock (initLock)
            {
                if (database != null)
                {
                    return;
                }
                string path = Path.Combine(MusicReader5.FolderConfig.getRootDocumentFolder(), "db_adonet2.db");
                SQLiteConnection connection = new SQLiteConnection(path);
                connection.BusyTimeout = TimeSpan.FromSeconds(10);
                foreach (Type type in typeof(DatabaseAccess).Assembly.GetTypes())
                {
                    if (type.IsDefined(typeof(TableAttribute), false))
                    {
                        connection.CreateTable(type);
                    }
                }
                connection.Execute("CREATE TABLE IF NOT EXISTS folder (id bigint PRIMARY KEY NOT NULL, name varchar(255), parent_id bigint, current integer DEFAULT 0)");
                sqlite = new SqliteDataProvider(path);
                database = new Safe_SQLiteConnection(connection);
            }
        }

        /// <summary>
        /// 41 bits of milliseconds since 2020, 12 bits of a random number per process (so devices
        /// differ), 10 bits of a counter; ids of one process always grow.
        /// </summary>
        public static long generateUniqueID()
        {
            lock (idLock)
            {
                long id = (currentTimeMillis() - idEpoch) << 22 | idNode << 10;
                if (id <= lastId)
                {
                    id = (lastId & 1023) < 1023 ? lastId + 1 : ((lastId >> 22) + 1) << 22 | idNode << 10;
                }
                lastId = id;
                return id;
            }
        }

        public static long currentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Starts the database sync with the sync server of the signed-in account; the reply is applied in the
        /// background, isSyncing tells when it is done.
        /// </summary>
        public static bool synchronize()
        {
            init();
            SyncClient client = new SyncClient(new Safe_SqliteDbSyncProvider(sqlite));
            client.ServiceUrl = MusicReader5.FolderConfig.getOutsideURL("https://www.sync-server.example/mrsync/sync.php?identityId=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_identityId_string, ""))
                + "&accessKeyId=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_accessKeyId_string, "")) + "&sessionToken=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_sessionToken_string, "")));
            syncClient = client;
            client.DoSync();
            return true;
        }

        public static bool isSyncing()
        {
            return syncClient != null && syncClient.isSyncing();
        }

        /// <summary>
        /// Copies the database file to Backup/ in the documents folder (no other database work meanwhile).
        /// </summary>
        public static bool backupDatabase(Action<int> progress)
        {
            init();
            string folder = MusicReader5.FolderConfig.getRootDocumentFolder();
            try
            {
                Directory.CreateDirectory(Path.Combine(folder, "Backup"));
                DatabaseActionScheduler.instance().performActionAndWait(() =>
                {
                    using (FileStream input = File.OpenRead(Path.Combine(folder, "db_adonet2.db")))
                    using (FileStream output = File.Create(Path.Combine(folder, "Backup", "db_adonet2_" + currentTimeMillis() + ".db")))
                    {
                        byte[] buffer = new byte[1 << 20];
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            progress?.Invoke((int)(output.Length * 100 / Math.Max(1, input.Length)));
                        }
                    }
                });
                return true;
            }
            catch (Exception e)
            {
                MusicReader5.DebugPrinter.printToConsole("Database backup failed:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// True while the sign-in has given credentials that have not expired (LOGOUT removes them).
        /// </summary>
        public static Task<bool> checkLoginCredentials()
        {
            return Task.FromResult(Settings.getString(Settings.aws_identityId_string, "").Length > 5 && Settings.getString(Settings.aws_accessKeyId_string, "") != ""
                && DateTime.TryParse(Settings.getString(Settings.aws_expireTime_string, ""), out DateTime expires) && expires > DateTime.Now);
        }

        /// <summary>
        /// The database update the pages offer: strokes kept in the old points format.
        /// </summary>
        public static bool requiresUpdateTransfers()
        {
            init();
            return AnnStroke.needsToUpdateStrokeFormat();
        }

        /// <summary>
        /// Backs up the database, then moves the strokes to the new points format; getTransferProcessPercentage follows it to 100.
        /// </summary>
        public static void doUpdateTransfers()
        {
            transferPercentage = 0;
            if (backupDatabase(percent => transferPercentage = percent / 4))
            {
                int total = Math.Max(1, AnnStroke.countToUpdateStrokeFormat());
                int done = 0;
                int updated;
                do
                {
                    updated = AnnStroke.updateStrokeFormat(5000);
                    done += updated;
                    transferPercentage = Math.Min(95, 25 + done * 70 / total);
                }
                while (updated >= 5000);
                database.Execute("VACUUM;");
            }
            transferPercentage = 100;
        }

        public static int getTransferProcessPercentage()
        {
            return transferPercentage;
        }
    }
}
