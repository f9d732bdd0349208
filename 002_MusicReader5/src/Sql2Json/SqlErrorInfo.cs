// The JSON reply {"Error":...} of a failed statement.
namespace Sql2Json
{
    public class SqlErrorInfo
    {
        public string Error { get; set; }
    }
}
