/*
 * Keeps a change log per synced table in a companion "<table>_changes" table, which holds the key
 * columns and created, modified and deleted times in Unix seconds. GetDbSyncAction reads that log
 * into the JSON sync request, ApplySyncDbAction writes the server's commands into the tables, and
 * ClearLogAfterSync then drops what was sent. The field readLogAt links these calls: the read sets
 * it, and the clear uses it as its bound and resets it to -1. Node id and version times live as
 * text in SyncSetting. errorMessage records this class's own failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sql2Json;

namespace SqlSync
{
    /// <summary>
    /// The sync provider over the app's SQLite database: change tables and triggers, local changes as the sync
    /// request's param, the sync server's commands applied.
    /// A command of the wire is a JSON text: {"put":{column:value,...}} (the whole row) or {"delete":{key column:value}}.
    /// Values travel as the text SQLite gives; the columns' affinity turns them back on the other device.
    /// </summary>
    public class SqliteDbSyncProvider : IDbSyncProvider
    {
        /// <summary>
        /// Kept on each device: its settings (credentials, sync progress) and the sync's own settings.
        /// </summary>
        static readonly string[] localTables = { "settings", "SyncSetting" };

        /// <summary>
        /// Runs queries that return a SqlResult; helper runs statements that return a bool and
        /// keeps its own last error.
        /// </summary>
        readonly SqliteDataProvider sqlite;
        readonly SqliteDbHelper helper;
        /// <summary>
        /// Set on failures in this class; GetErrorMessage prefers it to the helper's last error.
        /// </summary>
        string errorMessage;
        /// <summary>
        /// The second at which the last sync request read the change log: it sends what was logged before it (the
        /// rest of that second waits for the next sync), and ClearLogAfterSync drops just that.
        /// </summary>
        long readLogAt = -1;

        public SqliteDbSyncProvider(SqliteDataProvider provider)
        {
            sqlite = provider;
            helper = new SqliteDbHelper(provider);
            // Made at construction so that the setting getters and setters work before any table
            // is added; IF NOT EXISTS makes later runs a no-op.
            helper.ExecNonQuery("CREATE TABLE IF NOT EXISTS SyncSetting (KeyText varchar primary key not null, ValueText varchar)");
        }

        /// <summary>
        /// Nature and UUIDKey tables keep their own key (the same on every device); a table tracked for the first time
        /// logs its rows as changed at the last sync, so the next sync sends them.
        /// </summary>
        public bool AddTableToSync(string table, TableSync sync)
        {
            // Checked before the strategy runs, so a table whose change table appears during this
            // call counts as newly tracked and gets its rows logged below.
            bool tracked = exists(table + "_changes");
            bool done;
            // Only KeyNode needs the device's node id; every other TableSync value, including
            // Nature, takes the default branch.
            switch (sync)
            {
                case TableSync.KeyNode:
                    done = KeyNodeTableSqliteSync.AddTableToSync(table, helper, nodeId());
                    break;
                case TableSync.OnlineInsert:
                    done = OnlineInsertTableSqliteSync.AddTableToSync(table, helper);
                    break;
                default:
                    done = NatureKeyTableSqliteSync.AddTableToSync(table, helper);
                    break;
            }
            if (done && !tracked)
            {
                // For a composite key such as (a,b) this gives "a,b", so the insert lists "a,b,
                // createdTime".
                string keys = string.Join(",", keyColumns(table));
                // OR IGNORE keeps any entry already logged for a key. The time is the last local
                // sync second, so a read starting from that second includes these rows, because
                // its lower bound is inclusive.
                done = helper.ExecNonQueryParams("INSERT OR IGNORE INTO " + table + "_changes (" + keys + ", createdTime) SELECT " + keys + ", @time FROM " + table,
                    new[] { new SqliteParameter("@time", Sql2Json.Utility.DateTimeToUnixTimestamp(GetDbVersionTimeLocal())) });
            }
            if (!done)
            {
                // Captured here so that GetErrorMessage reports this failure.
                errorMessage = helper.GetErrorMessage();
            }
            return done;
        }

        public bool AddDbToSync()
        {
            return AddAllTableToSync();
        }

        public bool AddAllTableToSync()
        {
            // All stops at the first table that fails, so later tables are not added; with no app
            // tables the result is true.
            return userTables().All(table => AddTableToSync(table, TableSync.Nature));
        }

        /// <summary>
        /// Writes {"nodeid":n,"action":[{"table","cmd_time","command"},...]}: every row logged from the given time to the last second.
        /// </summary>
        public void GetDbSyncAction(DateTime time, TextWriter writer)
        {
            // Rows logged during the current second fail the "< @now" test and wait for the next
            // sync; ClearLogAfterSync uses the same value as its bound.
            readLogAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // CloseOutput false leaves the caller's writer open after the JSON is written.
            JsonTextWriter json = new JsonTextWriter(writer) { CloseOutput = false };
            json.WriteStartObject();
            json.WritePropertyName("nodeid");
            json.WriteValue(nodeId());
            json.WritePropertyName("action");
            json.WriteStartArray();
            foreach (string table in trackedTables())
            {
                List<string> keys = keyColumns(table);
                // The latest of the three times, with null taken as 0. For example, created 100,
                // modified 250 and deleted null give 250.
                const string changed = "max(ifnull(c.createdTime,0),ifnull(c.modifiedTime,0),ifnull(c.deletedTime,0))";
                // The keys are aliased as _key_ so their values survive when the LEFT JOIN finds
                // no row, which is the case for a deleted row. Columns come in this order: key
                // aliases, _time_, then the table's own columns.
                SqlResult rows = sqlite.ExecQuery("SELECT " + string.Join(",", keys.Select(k => "c." + k + " AS _key_" + k)) + "," + changed + " AS _time_, t.* FROM " + table + "_changes c LEFT JOIN " + table + " t ON "
                    + string.Join(" AND ", keys.Select(k => "t." + k + "=c." + k)) + " WHERE " + changed + ">=@since AND " + changed + "<@now",
                    new[] { new SqliteParameter("@since", Sql2Json.Utility.DateTimeToUnixTimestamp(time)), new SqliteParameter("@now", readLogAt) });
                // A failed read aborts the whole request; the message is also kept for
                // GetErrorMessage.
                if (rows.ResultType != SqlResultType.TABLE)
                {
                    throw new InvalidOperationException(errorMessage = "Reading the changes of " + table + ": " + rows.Message);
                }
                List<string> columns = rows.TableResult.Columns;
                foreach (DataRow row in rows.TableResult.Rows)
                {
                    JObject command = new JObject();
                    // No joined row means the row no longer exists, so a delete carrying only the
                    // logged key is sent; only the first key column is tested.
                    if (row[keys[0]] == null)
                    {
                        command["delete"] = new JObject(keys.Select(k => new JProperty(k, row["_key_" + k])));
                    }
                    else
                    {
                        // Skipping the key aliases and _time_ leaves the table's own columns. For
                        // example, [_key_id,_time_,id,name] with one key skips 2 and leaves id and
                        // name, the whole row.
                        command["put"] = new JObject(columns.Skip(keys.Count + 1).Select(c => new JProperty(c, row[c])));
                    }
                    json.WriteStartObject();
                    json.WritePropertyName("table");
                    json.WriteValue(table);
                    json.WritePropertyName("cmd_time");
                    // Values arrive as text, so the time is parsed from its string.
                    json.WriteValue(long.Parse((string)row["_time_"]));
                    json.WritePropertyName("command");
                    // The command is written as a JSON string inside the action, not as a nested
                    // object.
                    json.WriteValue(command.ToString(Formatting.None));
                    json.WriteEndObject();
                }
            }
            json.WriteEndArray();
            json.WriteEndObject();
            json.Flush();
        }

        public string GetErrorMessage()
        {
            return errorMessage ?? helper.GetErrorMessage();
        }

        /// <summary>
        /// Tables made since the last sync get their change table; tracked ones stay as they are.
        /// </summary>
        public void checkChangesTables()
        {
            // Each strategy runs again on every app table; a failure turns into an exception that
            // carries the first error.
            if (!AddAllTableToSync())
            {
                throw new InvalidOperationException("Preparing the tables for sync: " + GetErrorMessage());
            }
        }

        public virtual void SetDbVersionTimeLocal(DateTime time)
        {
            setTime("DbVersionTimeLocal", time);
        }

        public DateTime GetDbVersionTimeLocal()
        {
            return getTime("DbVersionTimeLocal");
        }

        public void SetFileVersionTimeLocal(DateTime time)
        {
            setTime("FileVersionTimeLocal", time);
        }

        public DateTime GetFileVersionTimeLocal()
        {
            return getTime("FileVersionTimeLocal");
        }

        public virtual void SetDbVersionTimeRemote(DateTime time)
        {
            setTime("DbVersionTimeRemote", time);
        }

        public DateTime GetDbVersionTimeRemote()
        {
            return getTime("DbVersionTimeRemote");
        }

        public virtual void SetDbSyncSetting(string key, string value)
        {
            // KeyText is the primary key, so OR REPLACE overwrites an existing setting; a null
            // value is stored as NULL.
            sqlite.ExecNonQuery("INSERT OR REPLACE INTO SyncSetting (KeyText, ValueText) VALUES (@key, @value)",
                new[] { new SqliteParameter("@key", key), new SqliteParameter("@value", (object)value ?? DBNull.Value) });
        }

        public string GetDbSyncSetting(string key)
        {
            SqlResult result = sqlite.ExecQuery("SELECT ValueText FROM SyncSetting WHERE KeyText=@key", new[] { new SqliteParameter("@key", key) });
            // Null when the query fails or the key is absent.
            return result.ResultType == SqlResultType.TABLE && result.TableResult.Rows.Count > 0 ? (string)result.TableResult.Rows.First.Value[0] : null;
        }

        /// <summary>
        /// Applies the sync server's reply (a StreamReader or a string): its node id, its commands and its time.
        /// </summary>
        public bool ApplySyncDbAction(object cmd)
        {
            Sql2JsonSerializer serializer = new Sql2JsonSerializer();
            // A StreamReader is read directly; any other argument is cast to string.
            QuerySyncResponse response = cmd is StreamReader reader ? serializer.Deserialize<QuerySyncResponse>(reader) : serializer.Deserialize<QuerySyncResponse>((string)cmd);
            if (response == null)
            {
                throw new InvalidDataException(errorMessage = "The sync server sent no reply.");
            }
            // A reply id that is missing, zero or negative leaves the stored id as it is, and an
            // unchanged id is not rewritten.
            if (response.nodeid > 0 && response.nodeid != nodeId())
            {
                SetDbSyncSetting("NodeId", response.nodeid.ToString());
            }
            AWS.S3FileSync.setProgress("{{Applying Database changes}}...", 8, false);
            // A missing action list counts as empty, so the server time below is still recorded.
            processCommands(response.action ?? new List<TableCommand>());
            // The server's Unix seconds become DbVersionTimeRemote.
            SetDbVersionTimeRemote(Sql2Json.Utility.UnixTimeStampToDateTime(response.time));
            return true;
        }

        /// <summary>
        /// Drops the change log the last request sent; a row changed again since then stays.
        /// </summary>
        public virtual void ClearLogAfterSync(DateTime beginSync, DateTime endSync)
        {
            // -1 means no request has been read since the last clear, so neither the log nor
            // DbVersionTimeLocal changes.
            if (readLogAt < 0)
            {
                return;
            }
            foreach (string table in trackedTables())
            {
                // The bound is the same as the read's upper bound, so an entry whose latest time
                // is at or after readLogAt stays for the next sync.
                sqlite.ExecNonQuery("DELETE FROM " + table + "_changes WHERE max(ifnull(createdTime,0),ifnull(modifiedTime,0),ifnull(deletedTime,0))<@before",
                    new[] { new SqliteParameter("@before", readLogAt) });
            }
            // The next read starts at the first second not yet sent. For example, readLogAt 500
            // means this request covered times below 500, and the next one starts at 500.
            setTime("DbVersionTimeLocal", Sql2Json.Utility.UnixTimeStampToDateTime(readLogAt));
            readLogAt = -1;
        }

        /// <summary>
        /// The reply {"table":t,"value":key} gives the key the server chose: the row is made with it, for the caller's UPDATE.
        /// </summary>
        public bool ApplyOnlineInsertAction(string json, ref string pkField, ref string insertValue, ref string table)
        {
            // DateParseHandling.None keeps date-like values as the text that was sent.
            JObject reply = parse(json);
            table = (string)reply["table"];
            insertValue = (string)reply["value"];
            // A table that is not an app table, such as a local settings table, gets no keys and
            // fails.
            List<string> keys = userTables().Contains(table) ? keyColumns(table) : new List<string>();
            if (keys.Count == 0 || insertValue == null)
            {
                errorMessage = "Online insert: no key for " + json;
                return false;
            }
            // Only the first primary-key column is filled.
            pkField = keys[0];
            // OR IGNORE leaves an existing row with that key as it is; the other columns take
            // their defaults until the caller's UPDATE.
            return helper.ExecNonQueryParams("INSERT OR IGNORE INTO " + table + " (" + pkField + ") VALUES (@value)", new[] { new SqliteParameter("@value", insertValue) });
        }

        public bool ApplyNodeId(string json)
        {
            // A missing nodeid reads as 0 and is rejected.
            int node = (int?)parse(json)["nodeid"] ?? 0;
            if (node <= 0)
            {
                errorMessage = "Register: no node id in " + json;
                return false;
            }
            SetDbSyncSetting("NodeId", node.ToString());
            return true;
        }

        public SqliteDbHelper GetDbHelper()
        {
            return helper;
        }

        /// <summary>
        /// A row changed here since the last sync keeps the local change: it reached the server after these commands.
        /// Applying logs the row as changed; that entry is dropped, so the row is not sent back.
        /// </summary>
        protected virtual void processCommands(List<TableCommand> commands)
        {
            // Commands for tables that are not tracked on this device are skipped.
            HashSet<string> tables = new HashSet<string>(trackedTables());
            Dictionary<string, List<string>> columns = new Dictionary<string, List<string>>();
            foreach (TableCommand command in commands)
            {
                string table = command.table;
                if (!tables.Contains(table))
                {
                    continue;
                }
                if (!columns.ContainsKey(table))
                {
                    // Column names are cached per table for the whole batch; field 1 of each row
                    // is taken as the name.
                    columns[table] = helper.GetColumns(table).Rows.Select(c => (string)c[1]).ToList();
                }
                JObject body = parse(command.command);
                JObject row = body["put"] as JObject;
                // A put carries its key inside the row, while a delete carries only the key.
                JObject key = row ?? (JObject)body["delete"];
                List<string> keys = keyColumns(table);
                // For keys (a,b) this gives " WHERE a=@k0 AND b=@k1".
                string where = " WHERE " + string.Join(" AND ", keys.Select((k, i) => k + "=@k" + i));
                // A factory, because each of the three statements below gets its own parameter
                // objects.
                Func<SqliteParameter[]> keyValues = () => keys.Select((k, i) => value("@k" + i, key[k])).ToArray();
                SqlResult logged = sqlite.ExecQuery("SELECT 1 FROM " + table + "_changes" + where, keyValues());
                // An entry in the log means a local change has not been sent yet; the local row
                // wins and the command is dropped.
                if (logged.ResultType == SqlResultType.TABLE && logged.TableResult.Rows.Count > 0)
                {
                    continue;
                }
                bool done;
                if (row != null)
                {
                    // Only columns known both to the table and to the command are written. REPLACE
                    // removes the old row, so any column the command omits takes its default.
                    List<string> given = columns[table].Where(c => row.ContainsKey(c)).ToList();
                    done = helper.ExecNonQueryParams("INSERT OR REPLACE INTO " + table + " (" + string.Join(",", given) + ") VALUES (" + string.Join(",", given.Select((c, i) => "@v" + i)) + ")",
                        given.Select((c, i) => value("@v" + i, row[c])).ToArray());
                }
                else
                {
                    done = helper.ExecNonQueryParams("DELETE FROM " + table + where, keyValues());
                }
                // Removes the log entry that the apply itself created. A failure throws and stops
                // the remaining commands, while those already applied stay.
                if (!done || !helper.ExecNonQueryParams("DELETE FROM " + table + "_changes" + where, keyValues()))
                {
                    throw new InvalidOperationException(errorMessage = "Applying a change of " + table + ": " + helper.GetErrorMessage());
                }
            }
        }

        static SqliteParameter value(string name, JToken token)
        {
            // A missing value or a JSON null becomes SQL NULL; any other value is passed as text.
            return new SqliteParameter(name, token == null || token.Type == JTokenType.Null ? DBNull.Value : (object)(string)token);
        }

        static JObject parse(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return JObject.Load(reader);
            }
        }

        int nodeId()
        {
            // A missing or unparsable id gives 0.
            int.TryParse(GetDbSyncSetting("NodeId"), out int node);
            return node;
        }

        void setTime(string key, DateTime time)
        {
            SetDbSyncSetting(key, Sql2Json.Utility.DateTimeToUnixTimestamp(time).ToString());
        }

        DateTime getTime(string key)
        {
            // A missing setting gives 0 seconds, which is 1970-01-01 UTC in local time.
            long.TryParse(GetDbSyncSetting(key), out long seconds);
            return Sql2Json.Utility.UnixTimeStampToDateTime(seconds);
        }

        bool exists(string table)
        {
            return column("SELECT name FROM sqlite_master WHERE type='table' AND name=@name", new SqliteParameter("@name", table)).Count > 0;
        }

        /// <summary>
        /// The app's tables, without SQLite's, the sync's and those kept on each device.
        /// </summary>
        List<string> userTables()
        {
            // Leaves out SQLite's own tables, change tables, the "_changes_old" and "_temp_sync"
            // tables, and the per-device tables.
            return column("SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%' AND name NOT GLOB '*_changes' AND name NOT GLOB '*_changes_old' AND name NOT GLOB '*_temp_sync'")
                .Except(localTables).ToList();
        }

        List<string> trackedTables()
        {
            HashSet<string> all = new HashSet<string>(column("SELECT name FROM sqlite_master WHERE type='table'"));
            // An app table counts as tracked only when its "_changes" table exists.
            return userTables().Where(t => all.Contains(t + "_changes")).ToList();
        }

        List<string> keyColumns(string table)
        {
            DataTable keys = helper.GetPrimaryKey(table);
            // A null key result gives an empty list.
            return keys == null ? new List<string>() : keys.Rows.Select(k => (string)k[1]).ToList();
        }

        List<string> column(string query, params SqliteParameter[] parameters)
        {
            SqlResult result = sqlite.ExecQuery(query, parameters);
            // A failed query gives an empty list, so exists returns false and the table lists come
            // back empty.
            return result.ResultType == SqlResultType.TABLE ? result.TableResult.Rows.Select(r => (string)r[0]).ToList() : new List<string>();
        }
    }
}
