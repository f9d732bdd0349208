// The app's database hub (issue 5); its sync and transfer members belong to issue 13.
using System;
using System.IO;
using System.Threading.Tasks;
using SQLite;
using Sql2Json;

namespace MusicReader5_DB
{
    public static class DatabaseAccess
    {
        public static Safe_SQLiteConnection database;
        public static SqliteDataProvider sqlite;

        private static readonly object initLock = new object();
        private static readonly object idLock = new object();
        private const long idEpoch = 1577836800000; // 2020-01-01 UTC
        private static readonly long idNode = Random.Shared.Next(1 << 12);
        private static long lastId;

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

        public static bool synchronize()
        {
            throw new NotImplementedException("issue 13: DatabaseAccess.synchronize");
        }

        public static bool isSyncing()
        {
            throw new NotImplementedException("issue 13: DatabaseAccess.isSyncing");
        }

        public static bool backupDatabase(Action<int> progress)
        {
            throw new NotImplementedException("issue 13: DatabaseAccess.backupDatabase");
        }

        public static Task<bool> checkLoginCredentials()
        {
            throw new NotImplementedException("issue 13: DatabaseAccess.checkLoginCredentials");
        }

        public static bool requiresUpdateTransfers()
        {
            throw new NotImplementedException("issue 13: DatabaseAccess.requiresUpdateTransfers");
        }

        public static void doUpdateTransfers()
        {
            throw new NotImplementedException("issue 13: DatabaseAccess.doUpdateTransfers");
        }

        public static int getTransferProcessPercentage()
        {
            throw new NotImplementedException("issue 13: DatabaseAccess.getTransferProcessPercentage");
        }
    }
}
