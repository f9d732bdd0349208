// Stand-in for Mono.Data.Sqlite (Mono's ADO.NET SQLite provider): handed on to Microsoft.Data.Sqlite.
using System;
using System.Data.Common;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection()
        {
        }

        public SqliteConnection(string connectionString) : base(connectionString)
        {
        }

        // Mono's "URI=file:x" and "Version=3" become Microsoft's "Data Source=x"; unknown keywords are left out.
        public override string ConnectionString
        {
            get => base.ConnectionString;
            set
            {
                var given = new DbConnectionStringBuilder { ConnectionString = value ?? "" };
                var result = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
                foreach (string key in given.Keys)
                {
                    string v = Convert.ToString(given[key]);
                    if (key.Equals("uri", StringComparison.OrdinalIgnoreCase))
                        result.DataSource = v.StartsWith("file://") ? v.Substring(7) : v.StartsWith("file:") ? v.Substring(5) : v;
                    else if (result.ContainsKey(key))
                        result[key] = v;
                }
                base.ConnectionString = result.ConnectionString;
            }
        }
    }

    public class SqliteCommand : Microsoft.Data.Sqlite.SqliteCommand
    {
        public SqliteCommand()
        {
        }

        public SqliteCommand(string commandText) : base(commandText)
        {
        }

        public SqliteCommand(string commandText, SqliteConnection connection) : base(commandText, connection)
        {
        }
    }

    public class SqliteParameter : Microsoft.Data.Sqlite.SqliteParameter
    {
        public SqliteParameter()
        {
        }

        public SqliteParameter(string parameterName, object value) : base(parameterName, value)
        {
        }
    }
}
