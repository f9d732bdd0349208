/*
 * Registers a table for change tracking keyed by a node id, unless a <table>_changes log already
 * exists. A table without a _sync_node_id_ column is first rebuilt with that column added. A log
 * keyed on the primary key columns is then created, rows from <table>_changes_old are copied over,
 * and AFTER INSERT, UPDATE and DELETE triggers are installed that write epoch-second times into
 * the log. The method returns false at the first failed statement, and no step undoes earlier
 * ones.
 */
using Sql2Json;

namespace SqlSync
{
    class KeyNodeTableSqliteSync
    {
        public int NodeID { get; set; }

        private int LoadNodeIdSetting()
        {
            return int.Parse("");
        }

        /// <summary>
        /// Returns true when the table is already registered or every step succeeds. Returns false
        /// for a table with no columns, no declared key or any failed statement.
        /// </summary>
        public static bool AddTableToSync(string table, SqliteDbHelper sqlite, int nodeId)
        {
            /// Check if table has already added for syncing
            if (sqlite.ExecQuery("SELECT name FROM sqlite_master WHERE type='table' AND name='" + table + "_changes';").TableResult.Rows.Count > 0)
            {
                return true;
            }

            /// Check if table contain column named `_sync_node_id_`.
            /// If not, add new column named `_sync_node_id_`
            ///        And, change table schema (new table, primary key contain `_sync_node_id_` column)     
            DataTable columns = sqlite.GetColumns(table);
            if (columns == null || columns.Rows.Count == 0)
            {
                return false;
            }

            bool contain_sync_node_id = false;
            string str_columns = "";
            string str_columns_nondatatype = "";
            bool first = true;
            // Builds the typed list, such as "id INTEGER,title TEXT", and the bare list "id,title"
            // used for the copy. col[1] and col[2] are the name and type fields of table_info.
            foreach (DataRow col in columns.Rows)
            {
                string colname = (string)col[1];
                if (colname == "_sync_node_id_")
                {
                    contain_sync_node_id = true;
                }

                if (!first)
                {
                    str_columns += ",";
                    str_columns_nondatatype += ",";
                }
                str_columns += colname;
                str_columns += " ";

                str_columns_nondatatype += colname;

                string colDatatype = (string)col[2];
                str_columns += colDatatype;

                first = false;
            }
            if (!contain_sync_node_id)
            {
                string temp_query = "";

                temp_query = "";
                // Removes a temporary table left behind by a run that stopped partway, because the
                // CREATE below fails on an existing name.
                temp_query += "DROP TABLE IF EXISTS " + table + "_temp_sync ";
                if (!sqlite.ExecNonQuery(temp_query))
                {
                    return false;
                }

                temp_query = "";
                temp_query += "CREATE TABLE " + table + "_temp_sync ";
                // With nodeId 7 this gives "(id INTEGER,title TEXT, _sync_node_id_ INT DEFAULT 7,
                // PRIMARY KEY (id,title, _sync_node_id_))". The new key is every original column
                // plus the node id.
                temp_query += "(" + str_columns + ", _sync_node_id_ INT DEFAULT " + (nodeId) + ", PRIMARY KEY (" + str_columns_nondatatype + ", _sync_node_id_))";
                if (!sqlite.ExecNonQuery(temp_query))
                {
                    return false;
                }

                temp_query = "";
                // The literal nodeId is selected last to line up with the temporary table, whose
                // node id column comes last.
                temp_query += "INSERT INTO " + table + "_temp_sync SELECT " + str_columns_nondatatype + "," + (nodeId) + " FROM " + table;
                if (!sqlite.ExecNonQuery(temp_query))
                {
                    return false;
                }

                temp_query = "";
                // The original is dropped only after the copy succeeded. The rename then gives the
                // rebuilt table the original name, so the triggers below attach to it.
                temp_query += "DROP TABLE " + table;
                if (!sqlite.ExecNonQuery(temp_query))
                {
                    return false;
                }

                temp_query = "";
                temp_query += "ALTER TABLE " + table + "_temp_sync RENAME TO " + table;
                if (!sqlite.ExecNonQuery(temp_query))
                {
                    return false;
                }
            }

            string str_pk = "";
            string strpk_columns = "";
            string strNew = "";
            string strOldParam = "";
            string strNewFullParam = "";
            string strOldFullParam = "";

            // GetPrimaryKey keeps only table_info rows with a non-zero pk flag, so a table without
            // a declared key returns false here.
            DataTable primary_keys = sqlite.GetPrimaryKey(table);
            if (primary_keys == null || primary_keys.Rows.Count == 0)
            {
                return false;
            }

            first = true;
            // For key (id INTEGER, _sync_node_id_ INT) this gives str_pk "id
            // INTEGER,_sync_node_id_ INT", strNew "NEW.id,NEW._sync_node_id_" and strOldFullParam
            // "id=OLD.id and _sync_node_id_=OLD._sync_node_id_".
            foreach (DataRow col in primary_keys.Rows)
            {
                string colname = (string)col[1];
                string type = (string)col[2];
                if (!first)
                {
                    str_pk += ",";
                    strpk_columns += ",";
                    strOldParam += ",";
                    strNew += ",";
                    strNewFullParam += " and ";
                    strOldFullParam += " and ";
                }

                str_pk += colname;
                str_pk += " ";
                str_pk += type;

                // strNew and strNewFullParam use the same expression, so the log insert and the
                // WHERE of the following UPDATE refer to the same key values. With the node id in
                // the key, rowid is no alias of an INTEGER key column, so the column itself is used.
                string strNewColParam = "NEW." + colname;
                strNew += strNewColParam;
                strNewFullParam += colname;
                strNewFullParam += "=";
                strNewFullParam += strNewColParam;
                strOldParam += "OLD.";
                strOldParam += colname;
                strOldFullParam += colname;
                strOldFullParam += "=OLD.";
                strOldFullParam += colname;

                strpk_columns += colname;
                first = false;
            }

            string query;
            query = "";
            query += "DROP TABLE IF EXISTS " + table + "_changes";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            query = "";
            query += "CREATE TABLE " + table + "_changes(" + str_pk + ", createdTime TIMESTAMP, modifiedTime TIMESTAMP, deletedTime TIMESTAMP,PRIMARY KEY (" + (strpk_columns) + "));";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }

            // Carries old log rows into the new log. The SELECT names an id column plus the three
            // timestamps in that order, so the old table must have those. The old table is dropped
            // only when the copy succeeds.
            if (sqlite.ExecQuery("SELECT name FROM sqlite_master WHERE type='table' AND name='" + table + "_changes_old';").TableResult.Rows.Count > 0)
            {
                // Sync table dump
                if (sqlite.ExecNonQuery("INSERT INTO '" + table + "_changes' SELECT id, createdTime,modifiedTime,deletedTime  FROM '" + table + "_changes_old';"))
                    sqlite.ExecNonQuery("DROP TABLE IF EXISTS '" + table + "_changes_old';");
            }

            // Insert
            query = "";
            // Each trigger is dropped first because CREATE TRIGGER fails when the name exists.
            query += "DROP TRIGGER IF EXISTS " + table + "_insert ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            query = "";
            // On insert the log row is created if missing, stamped with createdTime now, and its
            // other two times are cleared. A key that was deleted and inserted again therefore
            // reads as newly created.
            query += "CREATE TRIGGER " + table + "_insert AFTER INSERT ON " + table + "\n";
            query += " BEGIN ";
            query += " INSERT OR IGNORE INTO " + table + "_changes (" + strpk_columns + ") VALUES (" + strNew + ");";
            query += " UPDATE " + table + "_changes SET createdTime = " + SqliteDbHelper.SQLITE_DATETIME_NOW + ", modifiedTime = null, deletedTime = null WHERE " + strNewFullParam + ";";
            // Fills the node id only in a log row where it is still null.
            query += " UPDATE " + table + "_changes SET _sync_node_id_ = " + (nodeId) + " WHERE " + strNewFullParam + " and _sync_node_id_ IS NULL;";
            query += " END";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }

            // Update
            query = "";
            query += "DROP TRIGGER IF EXISTS " + table + "_update ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            query = "";
            // On update the log row under the NEW key values gets modifiedTime and loses
            // deletedTime, while createdTime is kept. If an update changes key values, the entry
            // under the old values stays as it was.
            query += "CREATE TRIGGER " + table + "_update AFTER UPDATE ON " + table + "\n";
            query += " BEGIN ";
            query += " INSERT OR IGNORE INTO " + table + "_changes (" + strpk_columns + ") VALUES (" + strNew + ");";
            query += " UPDATE " + table + "_changes SET modifiedTime = " + SqliteDbHelper.SQLITE_DATETIME_NOW + ", deletedTime = null WHERE " + strNewFullParam + ";";
            query += " END";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }

            // Delete
            query = "";
            query += "DROP TRIGGER IF EXISTS " + table + "_delete ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            query = "";
            // On delete the OLD key values are used and only deletedTime is set. A row created and
            // deleted between syncs therefore keeps both createdTime and deletedTime.
            query += "CREATE TRIGGER " + table + "_delete AFTER DELETE ON " + table + "\n";
            query += " BEGIN ";
            query += " INSERT OR IGNORE INTO " + table + "_changes (" + strpk_columns + ") VALUES (" + strOldParam + ");";
            query += " UPDATE " + table + "_changes SET deletedTime = " + SqliteDbHelper.SQLITE_DATETIME_NOW + " WHERE " + strOldFullParam + ";";
            query += " END";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            return true;
        }
    }
}
