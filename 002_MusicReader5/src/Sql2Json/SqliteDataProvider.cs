// Raw SQL on the app's database, every cell as a string: issue 5 fills it.
using System;
using Mono.Data.Sqlite;

namespace Sql2Json
{
    public class SqliteDataProvider : IDataProvider
    {
        public SqliteDataProvider(string dbPath)
        {
            throw new NotImplementedException("issue 5: SqliteDataProvider");
        }

        public SqlResult ExecQuery(string sql)
        {
            throw new NotImplementedException("issue 5: SqliteDataProvider.ExecQuery");
        }

        public SqlResult ExecQuery(string sql, SqliteParameter[] parameters)
        {
            throw new NotImplementedException("issue 5: SqliteDataProvider.ExecQuery");
        }

        public SqlResult ExecNonQuery(string sql)
        {
            throw new NotImplementedException("issue 5: SqliteDataProvider.ExecNonQuery");
        }

        public SqlResult ExecNonQuery(string sql, SqliteParameter[] parameters)
        {
            throw new NotImplementedException("issue 5: SqliteDataProvider.ExecNonQuery");
        }
    }
}
