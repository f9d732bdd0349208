/*
 * Registers a table for change tracking of updates and deletes only. When no <table>_changes log
 * exists, it creates one keyed on the table's primary key columns, removes any insert trigger, and
 * installs AFTER UPDATE and AFTER DELETE triggers. No older log is carried over. The method
 * returns false at the first failed statement.
 */
using Sql2Json;

namespace SqlSync
{
    class OnlineInsertTableSqliteSync
    {
        /// <summary>
        /// Returns true without changes when the log already exists. Returns false when the table
        /// has no declared primary key or a statement fails.
        /// </summary>
        public static bool AddTableToSync(string table, SqliteDbHelper sqlite)
        {
            /// Check if table has already added for syncing
            if (sqlite.ExecQuery("SELECT name FROM sqlite_master WHERE type='table' AND name='" + table + "_changes';").TableResult.Rows.Count > 0)
            {
                return true;
            }

            DataTable primaryKeys = sqlite.GetPrimaryKey(table);
            if (primaryKeys == null || primaryKeys.Rows.Count == 0)
            {
                return false;
            }

            string str_pk = "";
            string strpk_columns = "";
            string strNew = "";
            string strOldParam = "";
            string strNewFullParam = "";
            string strOldFullParam = "";



            bool first = true;

            // For key (id INTEGER) this gives str_pk "id INTEGER", strNew "NEW.id", strOldParam
            // "OLD.id" and strOldFullParam "id=OLD.id".
            foreach (DataRow col in primaryKeys.Rows)
            {
                if (!first)
                {
                    str_pk += ",";
                    strpk_columns += ",";
                    strOldParam += ",";
                    strNew += ",";
                    strNewFullParam += " and ";
                    strOldFullParam += " and ";
                }
                string colname = (string)col[1];
                str_pk += colname;
                str_pk += " ";

                strNew += "NEW.";
                strNew += colname;

                strNewFullParam += colname;
                strNewFullParam += "=NEW.";
                strNewFullParam += colname;

                strOldParam += "OLD.";
                strOldParam += colname;

                strOldFullParam += colname;
                strOldFullParam += "=OLD.";
                strOldFullParam += colname;

                strpk_columns += colname;

                string colDatatype = (string)col[2];
                str_pk += colDatatype;
                first = false;
            }
            ///
            /// Create sync changes table
            /// 
            string query;
            query = "";
            query += "DROP TABLE IF EXISTS " + table + "_changes";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }

            query = "";
            query += "CREATE TABLE " + table + "_changes(" + str_pk + ", createdTime TIMESTAMP, modifiedTime TIMESTAMP, deletedTime TIMESTAMP,PRIMARY KEY (" + strpk_columns + "));";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }


            /// Insert
            /// Drop trigger if exist
            query = "";
            // The insert trigger is dropped and not recreated, so an insert leaves no log row. The
            // first update of that row creates one through INSERT OR IGNORE, with createdTime left
            // null.
            query += "DROP TRIGGER IF EXISTS " + table + "_insert ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }

            query = "";
            query += "DROP TRIGGER IF EXISTS " + table + "_update ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            query = "";
            // Sets modifiedTime to now and clears deletedTime for the NEW key values, keeping
            // createdTime.
            query += "CREATE TRIGGER " + table + "_update AFTER UPDATE ON " + table + "\n";
            query += "BEGIN ";
            query += "INSERT OR IGNORE INTO " + table + "_changes (" + strpk_columns + ") VALUES (" + strNew + ");";
            query += "UPDATE " + table + "_changes SET modifiedTime = " + SqliteDbHelper.SQLITE_DATETIME_NOW + ", deletedTime = null WHERE " + strNewFullParam + ";";
            query += "END";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            /// Delete
            query = "";
            query += "DROP TRIGGER IF EXISTS " + table + "_delete ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            query = "";
            // Uses the OLD key values and sets deletedTime, keeping modifiedTime, so the log shows
            // both the last change and the removal.
            query += "CREATE TRIGGER " + table + "_delete AFTER DELETE ON " + table + "\n";
            query += "BEGIN ";
            query += "INSERT OR IGNORE INTO " + table + "_changes (" + strpk_columns + ") VALUES (" + strOldParam + ");";
            query += "UPDATE " + table + "_changes SET deletedTime = " + SqliteDbHelper.SQLITE_DATETIME_NOW + " WHERE " + strOldFullParam + ";";
            query += "END";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }

            return true;
        }
    }
}
