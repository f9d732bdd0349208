/*
 * Registers a table for change tracking keyed on its own primary key columns, with no node id.
 * When no <table>_changes log exists, it creates one from the key columns and three time columns
 * and copies over rows from <table>_changes_old if that table exists. It then installs AFTER
 * INSERT, UPDATE and DELETE triggers that write epoch-second times. The first failed statement
 * makes it return false, with earlier steps left applied.
 */
using System;

using Sql2Json;

namespace SqlSync
{
    class NatureKeyTableSqliteSync
    {

        /// <summary>
        /// Returns true at once for an already registered table, without touching its triggers.
        /// Returns false for a table without a declared primary key or on any failed statement.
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

            String str_pk = "";
            String strpk_columns = "";
            String strNew = "";
            String strOldParam = "";
            String strNewFullParam = "";
            String strOldFullParam = "";

            bool first = true;
            // For key (artist TEXT, title TEXT) this gives str_pk "artist TEXT,title TEXT", strNew
            // "NEW.artist,NEW.title" and strNewFullParam "artist=NEW.artist and title=NEW.title".
            // The type is appended last but still follows its column name.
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

                String pkDatatype = (string)col[2];
                str_pk += pkDatatype;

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
            // Keeps one log row per key value, so repeated changes to the same row update one
            // entry. The times are strftime('%s','now') values, seconds since the Unix epoch.
            query += "CREATE TABLE " + table + "_changes(" + str_pk + ", createdTime TIMESTAMP, modifiedTime TIMESTAMP, deletedTime TIMESTAMP,PRIMARY KEY (" + (strpk_columns) + "));";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }


            // The old log must have an id column followed by the three timestamps, in the new
            // log's column order. The old table is dropped only when the copy succeeds.
            if (sqlite.ExecQuery("SELECT name FROM sqlite_master WHERE type='table' AND name='" + table + "_changes_old';").TableResult.Rows.Count > 0)
            {
                // Sync table dump
                if (sqlite.ExecNonQuery("INSERT INTO '" + table + "_changes' SELECT id, createdTime,modifiedTime,deletedTime  FROM '" + table + "_changes_old';"))
                    sqlite.ExecNonQuery("DROP TABLE IF EXISTS '" + table + "_changes_old';");
            }


            /// Insert
            /// Drop trigger if exist
            query = "";
            // Each trigger is dropped before it is created, since CREATE TRIGGER fails on an
            // existing name.
            query += "DROP TRIGGER IF EXISTS " + table + "_insert ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            /// Create trigger new
            query = "";
            // Insert makes sure the log row exists, marks it created now and clears the other
            // times, so a re-inserted key reads as new.
            query += "CREATE TRIGGER " + table + "_insert AFTER INSERT ON " + table + "\n";
            query += "BEGIN ";
            query += "INSERT OR IGNORE INTO " + table + "_changes (" + strpk_columns + ") VALUES (" + strNew + ");";
            query += "UPDATE " + table + "_changes SET createdTime = " + SqliteDbHelper.SQLITE_DATETIME_NOW + ", modifiedTime = null, deletedTime = null WHERE " + strNewFullParam + ";";
            query += "END";

            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }

            /// Update
            query = "";
            query += "DROP TRIGGER IF EXISTS " + table + "_update ";
            if (!sqlite.ExecNonQuery(query))
            {
                return false;
            }
            query = "";
            // Update keeps createdTime, sets modifiedTime and clears deletedTime for the NEW key
            // values.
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
            // Delete uses the OLD key values and sets only deletedTime, keeping the earlier times.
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
