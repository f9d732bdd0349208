namespace Sql2Json
{
    /// <summary>
    /// The outcome of one SQL statement: a table, or success, failure or an error message.
    /// </summary>
    public class SqlResult
    {
        public SqlResultType ResultType { get; set; }
        public DataTable TableResult { get; set; }
        public string Message { get; set; }
    }
}
