/*
 * Runs an SQL string and returns the outcome as an SqlResult.
 */
namespace Sql2Json
{
    public interface IDataProvider
    {
        SqlResult ExecQuery(string sql);
    }
}
