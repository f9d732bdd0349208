// The JSON reply {"Result":...} of a statement that returns no table.
namespace Sql2Json
{
    public class SqlResultInfo
    {
        public string Result { get; set; }
    }
}
