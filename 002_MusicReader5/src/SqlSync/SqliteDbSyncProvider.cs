// The sync provider over the app's SQLite database: issue 13 fills it.
using System;
using System.Collections.Generic;
using System.IO;
using Sql2Json;

namespace SqlSync
{
    public class SqliteDbSyncProvider : IDbSyncProvider
    {
        public SqliteDbSyncProvider(SqliteDataProvider provider)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider");
        }

        public bool AddTableToSync(string table, TableSync sync)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.AddTableToSync");
        }

        public bool AddDbToSync()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.AddDbToSync");
        }

        public bool AddAllTableToSync()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.AddAllTableToSync");
        }

        public void GetDbSyncAction(DateTime time, TextWriter writer)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.GetDbSyncAction");
        }

        public string GetErrorMessage()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.GetErrorMessage");
        }

        public void checkChangesTables()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.checkChangesTables");
        }

        public virtual void SetDbVersionTimeLocal(DateTime time)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.SetDbVersionTimeLocal");
        }

        public DateTime GetDbVersionTimeLocal()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.GetDbVersionTimeLocal");
        }

        public void SetFileVersionTimeLocal(DateTime time)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.SetFileVersionTimeLocal");
        }

        public DateTime GetFileVersionTimeLocal()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.GetFileVersionTimeLocal");
        }

        public virtual void SetDbVersionTimeRemote(DateTime time)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.SetDbVersionTimeRemote");
        }

        public DateTime GetDbVersionTimeRemote()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.GetDbVersionTimeRemote");
        }

        public virtual void SetDbSyncSetting(string key, string value)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.SetDbSyncSetting");
        }

        public string GetDbSyncSetting(string key)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.GetDbSyncSetting");
        }

        public bool ApplySyncDbAction(object cmd)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.ApplySyncDbAction");
        }

        public virtual void ClearLogAfterSync(DateTime beginSync, DateTime endSync)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.ClearLogAfterSync");
        }

        public bool ApplyOnlineInsertAction(string json, ref string pkField, ref string insertValue, ref string table)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.ApplyOnlineInsertAction");
        }

        public bool ApplyNodeId(string json)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.ApplyNodeId");
        }

        public SqliteDbHelper GetDbHelper()
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.GetDbHelper");
        }

        protected virtual void processCommands(List<TableCommand> commands)
        {
            throw new NotImplementedException("issue 13: SqliteDbSyncProvider.processCommands");
        }
    }
}
