using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Sql2Json;

namespace SqlSync
{
    public class SqliteDbHelper
    {
        SqliteDataProvider sqlite;
        String errorMessage;

        /// <summary>
        /// Primary-key results per table name. Entries are never removed, so a later schema change
        /// to a cached table is not reflected.
        /// </summary>
        Dictionary<String, DataTable> pkCache = new Dictionary<string, DataTable>();

        public SqliteDbHelper(SqliteDataProvider pProvider)
        {
            sqlite = pProvider;
        }

        /// <summary>
        /// Used as a RemoveAll predicate: it returns true for rows to drop, keeping only rows whose
        /// last column is non-zero.
        /// </summary>
        public static bool CheckPk(DataRow row)
        {
            bool isPk = (Convert.ToInt16(row[row.Count - 1]) != 0);
            return !isPk;
        }


        public DataTable GetPrimaryKey(String tableName)
        {
            if (pkCache.ContainsKey(tableName))
            {
                // Returns the cached DataTable itself, so a caller that modifies it changes what
                // later calls see.
                return pkCache[tableName];
            }

            DataTable result = null;
            string query = "PRAGMA table_info(" + tableName + ");";
            SqlResult ret = sqlite.ExecQuery(query);
            if (ret.ResultType == SqlResultType.TABLE)
            {
                result = ret.TableResult;
                
                result.Rows.RemoveAll(CheckPk);

                pkCache.Add(tableName,result);
            }

            return result;
        }

        public bool ExecNonQuery(String query)
        {
            SqlResult ret = sqlite.ExecQuery(query);
            if (ret.ResultType == SqlResultType.ERROR)
            {
                // Holds the failed query followed directly by the error text, with no separator.
                // Each failure overwrites it, and success does not clear it.
                errorMessage = query;
                errorMessage += ret.Message;
                return false;
            }
            return true;
        }

        /**
         * Execute a query using the SQLite database
         * @param query the SQL query
         * @return the result of the query
         */
        public SqlResult ExecQuery(String query)
        {
            return sqlite.ExecQuery(query);
        }



        /**
         * Execute a query using the SQLite database and a parameter list
         * @param query the SQL query
         * @param paramList the parameters, in the order they appear in the query
         * @return the result of the query
         */
        public SqlResult ExecQueryParams(String query, SqliteParameter[] paramList)
        {
            return sqlite.ExecQuery(query, paramList);
        }


        /**
         * Execute a statement using the SQLite database and a parameter list
         * @param query the SQL query
         * @param paramList the parameters, in the order they appear in the query
         * @return true if the exec was successful
         * @return false if something went wrong
         */
        public bool ExecNonQueryParams(String query, SqliteParameter[] paramList)
        {
            SqlResult ret = sqlite.ExecNonQuery(query, paramList);
            if (ret.ResultType == SqlResultType.ERROR)
            {
                errorMessage = query;
                errorMessage += ret.Message;
                return false;
            }
            return true;
        }


        /**
         * Returns the column descriptions of a table, or null if the
         * query failed
         * @param tableName the table name to execute the operation on
         * @return the columns of that table
         */
        public DataTable GetColumns(String tableName)
        {
            // Not cached, unlike GetPrimaryKey. Returns null when the query fails.
            string columnquery = "PRAGMA table_info(" + tableName + ")";
            SqlResult ret = sqlite.ExecQuery(columnquery);
            DataTable columns = null;
            if (ret.ResultType == SqlResultType.TABLE)
            {
                columns = ret.TableResult;
            }
            return columns;
        }

        public String GetErrorMessage()
        {
            return errorMessage;
        }

        /// <summary>
        /// SQL expression inserted into trigger text. It yields Unix epoch seconds as text,
        /// evaluated when each trigger fires.
        /// </summary>
        public static String SQLITE_DATETIME_NOW = "strftime('%s','now')";
    }
}
