/*
 * Kinds of SqlResult outcome: a table, success, failure or error.
 */
namespace Sql2Json
{
    public enum SqlResultType
    {
        TABLE, SUCCESS, FAIL, ERROR
    }
}
