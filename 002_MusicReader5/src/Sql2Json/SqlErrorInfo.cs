namespace Sql2Json
{
    /// <summary>
    /// The JSON reply {"Error":...} of a failed statement.
    /// </summary>
    public class SqlErrorInfo
    {
        public string Error { get; set; }
    }
}
