// The app's database hub: issue 5 fills it, issue 13 its sync and transfer members.
using System;
using System.Threading.Tasks;
using Sql2Json;

namespace MusicReader5_DB
{
    public static class DatabaseAccess
    {
        public static Safe_SQLiteConnection database;
        public static SqliteDataProvider sqlite;

        public static void init()
        {
            throw new NotImplementedException("issue 5: DatabaseAccess.init");
        }

        public static long generateUniqueID()
        {
            throw new NotImplementedException("issue 5: DatabaseAccess.generateUniqueID");
        }

        public static long currentTimeMillis()
        {
            throw new NotImplementedException("issue 5: DatabaseAccess.currentTimeMillis");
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
