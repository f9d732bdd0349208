namespace Sql2Json
{
    /// <summary>
    /// The JSON reply {"Result":...} of a statement that returns no table.
    /// </summary>
    public class SqlResultInfo
    {
        public string Result { get; set; }
    }
}
