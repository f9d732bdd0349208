/*
 * Defines how tables or a whole database are enrolled for synchronisation and the kinds of sync
 * request. It also defines a provider contract that keeps local and remote version times and
 * key-value settings, writes sync actions to a writer, applies incoming actions and clears the log
 * for a sync window.
 */
using System;


namespace SqlSync
{
    /// <summary>
    /// Per-table mode passed to AddTableToSync.
    /// </summary>
    public enum TableSync
    {
        Nature,
        KeyNode,
        OnlineInsert,
        UUIDKey
    }

    enum SyncRequestType
    {
        RegisterNode,
        OnlineInsert,
        DoSync,
        None
    }

    public interface IDbSyncProvider
    {
        bool AddTableToSync(string table, TableSync sync);
        bool AddDbToSync();
        bool AddAllTableToSync();
        void GetDbSyncAction(DateTime time, System.IO.TextWriter writer);
        string GetErrorMessage();
        void checkChangesTables();
        void SetDbVersionTimeLocal(DateTime time);
        DateTime GetDbVersionTimeLocal();
        void SetFileVersionTimeLocal(DateTime time);
        DateTime GetFileVersionTimeLocal();
        void SetDbVersionTimeRemote(DateTime time);
        DateTime GetDbVersionTimeRemote();
        void SetDbSyncSetting(string key, string value);
        string GetDbSyncSetting(string key);
        bool ApplySyncDbAction(object cmd);
        void ClearLogAfterSync(DateTime beginSync, DateTime endSync);
        /// <summary>
        /// Hands the primary-key field, inserted value and table back to the caller through its ref
        /// parameters.
        /// </summary>
        bool ApplyOnlineInsertAction(String json, ref string pkField, ref string insertValue, ref string table);
        bool ApplyNodeId(String json);
    }
}
