// The outcome of one SQL statement: a table, or success, failure or an error message.
namespace Sql2Json
{
    public class SqlResult
    {
        public SqlResultType ResultType { get; set; }
        public DataTable TableResult { get; set; }
        public string Message { get; set; }
    }
}
