/*
 * Runs SQL against one SQLite database file through run. Each call opens a fresh connection,
 * attaches any parameters and executes the given delegate. Any exception becomes an ERROR result
 * carrying its message. ExecQuery reads the result set into a DataTable of string cells, while
 * ExecNonQuery only executes and reports SUCCESS.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace Sql2Json
{
    /// <summary>
    /// Raw SQL on one SQLite file through Mono.Data.Sqlite: every cell comes back as a string, a failure as ERROR.
    /// </summary>
    public class SqliteDataProvider : IDataProvider
    {
        private readonly string connectionString;

        public SqliteDataProvider(string dbPath)
        {
            // DbConnectionStringBuilder quotes the path as needed, so a path containing ; or =
            // stays one Data Source value.
            connectionString = new DbConnectionStringBuilder { { "Data Source", dbPath } }.ConnectionString;
        }

        public SqlResult ExecQuery(string sql)
        {
            return ExecQuery(sql, null);
        }

        /// <summary>
        /// A statement that returns no columns gives SUCCESS; a query gives TABLE, with its columns even without rows.
        /// </summary>
        public SqlResult ExecQuery(string sql, SqliteParameter[] parameters)
        {
            return run(sql, parameters, command =>
            {
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // FieldCount 0 marks a statement without a result set, such as an UPDATE sent
                    // through ExecQuery.
                    if (reader.FieldCount == 0)
                    {
                        return new SqlResult { ResultType = SqlResultType.SUCCESS };
                    }
                    DataTable table = new DataTable(reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.AddColumn(reader.GetName(i));
                    }
                    while (reader.Read())
                    {
                        List<object> values = new List<object>(reader.FieldCount);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // NULL cells stay null; other cells become invariant-culture text, so
                            // a REAL 1.5 reads as "1.5", not "1,5", under a comma-decimal locale.
                            values.Add(reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                        }
                        DataRow row = new DataRow();
                        row.SetValues(values);
                        table.AddRow(row);
                    }
                    return new SqlResult { ResultType = SqlResultType.TABLE, TableResult = table };
                }
            });
        }

        public SqlResult ExecNonQuery(string sql)
        {
            return ExecNonQuery(sql, null);
        }

        public SqlResult ExecNonQuery(string sql, SqliteParameter[] parameters)
        {
            return run(sql, parameters, command =>
            {
                command.ExecuteNonQuery();
                return new SqlResult { ResultType = SqlResultType.SUCCESS };
            });
        }

        private SqlResult run(string sql, SqliteParameter[] parameters, Func<SqliteCommand, SqlResult> execute)
        {
            try
            {
                // The connection and the command are disposed after each call, and ExecQuery's
                // reader is closed before run returns, so nothing stays open between calls.
                using (SqliteConnection connection = new SqliteConnection(connectionString))
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                {
                    connection.Open();
                    if (parameters != null)
                    {
                        // Parameters are bound only when given; the overloads without them pass
                        // null.
                        command.Parameters.AddRange(parameters);
                    }
                    return execute(command);
                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed Open, is returned as data instead of thrown,
                // so callers must check ResultType.
                return new SqlResult { ResultType = SqlResultType.ERROR, Message = e.Message };
            }
        }
    }
}
