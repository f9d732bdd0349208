/*
 * Provides a small in-memory table (rows of positional values with a shared name-to-position map)
 * and a Json.NET-based serializer that turns such tables, row dictionaries or other objects into
 * JSON text and reads JSON back. A table owns one column-name dictionary and hands that same
 * object to every row it adds, so column edits on the table change how all of its rows resolve
 * names. Query results reach JSON through Sql2Json, which runs the SQL on a provider, then
 * SerializeSqlResult, which picks a table or a status object by result type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Bson;
namespace Sql2Json
{
    /// <summary>
    /// Holds a row's values by position; name lookups go through a dictionary that is normally the
    /// owning table's, so the row sees that table's column changes.
    /// </summary>
    public class DataRow
    {
        /// <summary>
        /// Null until SetDictIndex is called, so name-based access and the dictionary-based
        /// converters need the row to have been added to a table or given a map first.
        /// </summary>
        private Dictionary<string, int> DictIndex;
        private List<object> Values;

        public DataRow() { }
        public DataRow(DataRow row)
        {
            // The new list holds the same value references; the name map is not carried over and
            // must be set separately, as the table copy constructor does.
            Values = new List<object>(row.Values);
        }
        public List<object> ItemArray { get { return Values; } }
        public Dictionary<string, int> GetDictIndex() { return DictIndex; }
        public void SetDictIndex(Dictionary<string, int> dict) { DictIndex = dict; }
        public void SetValues(List<object> values) { Values = values; }
        public int Count { get { return Values.Count; } }
        public object this[int i]
        {
            get
            {
                return Values[i];
            }
            set
            {
                Values[i] = value;
            }
        }

        /// <summary>
        /// Resolves the name to a position through DictIndex, so an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public object this[string col]
        {
            get
            {
                return Values[DictIndex[col]];
            }
            set
            {
                Values[DictIndex[col]] = value;
            }
        }
    }

    public class DataTable
    {
        public DataTable()
        {
            Rows = new LinkedList<DataRow>();
            Columns = new List<string>();
            DictIndex = new Dictionary<string, int>();
        }
        public DataTable(int column_count)
        {
            Rows = new LinkedList<DataRow>();
            Columns = new List<string>(column_count);
            DictIndex= new Dictionary<string, int>();
        }
        /// <summary>
        /// Rows are copied and all pointed at this table's new dictionary, so later column changes
        /// to the copy do not affect the source table's rows.
        /// </summary>
        public DataTable(DataTable dataTable)
        {
            Columns = new List<string>(dataTable.Columns);
            DictIndex = new Dictionary<string, int>(dataTable.DictIndex);
            Rows = new LinkedList<DataRow>();
            foreach (var row in dataTable.Rows)
            {
                var newRow = new DataRow(row);
                newRow.SetDictIndex(DictIndex);
                Rows.AddLast(newRow);
            }
        }
        public LinkedList<DataRow> Rows { get; set; }
        public List<string> Columns { get; set; }
        public Dictionary<string,int> DictIndex { get; set; }
        /// <summary>
        /// Example: columns a,b,c mapped 0,1,2; RemoveColumn(1) drops position 1 from every row,
        /// removes "b", and shifts c from 2 down to 1 so names still match positions.
        /// </summary>
        public void RemoveColumn(int index)
        {
            int removedIndex = DictIndex[Columns[index]];
            foreach (var row in Rows) {
                 row.ItemArray.RemoveAt(removedIndex);
            }
            DictIndex.Remove(Columns[index]);
            Columns.RemoveAt(index);
            // Keys are copied to a list first because assigning dictionary entries while
            // enumerating its Keys would invalidate the enumerator.
            foreach (var key in DictIndex.Keys.ToList())
            {
                if (DictIndex[key] > removedIndex)
                {
                    DictIndex[key] = DictIndex[key] - 1;
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a name already present, so column names stay unique; each
        /// existing row gets a null in the new last slot to keep its value count equal to the
        /// column count.
        /// </summary>
        public void AddColumn(string name)
        {
            Columns.Add(name);
            DictIndex.Add(name, Columns.Count - 1);
            foreach (var row in Rows)
            {
                row.ItemArray.Add(null);
            }
        }

        /// <summary>
        /// The row receives the table's own dictionary object, not a copy, so RemoveColumn and
        /// AddColumn update its name lookups too.
        /// </summary>
        public void AddRow (DataRow row)
        {
            Rows.AddLast(row);
            row.SetDictIndex(DictIndex);
        }
    }
    
    /// <summary>
    /// Extension methods for the linked lists used as row storage.
    /// </summary>
    public static class TableUtil
    {
        public static void RemoveAll<T>(this LinkedList<T> list,
                                       Func<T, bool> predicate)
        {
            var node = list.First;
            while (node != null)
            {
                if (predicate(node.Value))
                {
                    var removeNode = node;
                    // The next node is taken before removal because a removed LinkedListNode no
                    // longer links to its neighbours.
                    node = node.Next;
                    list.Remove(removeNode);
                }
                else
                {
                    node = node.Next;
                }
            }
        }

    }

    public class Sql2JsonSerializer
    {
        private string jsonStr;
        private JsonSerializer json;
        private bool compact;
        /// <summary>
        /// Json.NET settings here apply only to the general serializer path: null properties are
        /// left out, collections are replaced rather than filled, unknown JSON members are skipped
        /// and reference loops are not followed.
        /// </summary>
        public Sql2JsonSerializer(bool _compact = true)
        {
            compact = _compact;
            json = JsonSerializer.CreateDefault();
            json.NullValueHandling = NullValueHandling.Ignore;
            json.ObjectCreationHandling = ObjectCreationHandling.Replace;
            json.MissingMemberHandling = MissingMemberHandling.Ignore;
            json.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
        }

        /// <summary>
        /// Keys follow the table's Columns order, one dictionary per row.
        /// </summary>
        private static LinkedList<Dictionary<string, object>> ConvertTableToJsonDictionary(DataTable table)
        {
            LinkedList<Dictionary<string, object>> jsonDictionaryRows = new LinkedList<Dictionary<string, object>>();
            foreach (DataRow row in table.Rows)
            {
                Dictionary<string, object> jsonDictionary = new Dictionary<string, object>();
                foreach (string col_name in table.Columns) {
                    jsonDictionary.Add(col_name, row[col_name]);
                }
                jsonDictionaryRows.AddLast(jsonDictionary);
            }
               return jsonDictionaryRows;
        }

        public static LinkedList<Dictionary<string, object>> ConvertTableToJsonDictionary(LinkedList<DataRow> rows)
        {
            LinkedList<Dictionary<string, object>> jsonDictionaryRows = new LinkedList<Dictionary<string, object>>();
            foreach (DataRow row in rows)
            {
                Dictionary<string, object> jsonDictionary = new Dictionary<string, object>();
                // Keys come from the row's name map rather than a column list, so every row must
                // have had its map set.
                foreach (string col_name in row.GetDictIndex().Keys)
                {
                    jsonDictionary.Add(col_name, row[col_name]);
                }
                jsonDictionaryRows.AddLast(jsonDictionary);
            }
            return jsonDictionaryRows;
        }
        public static Dictionary<string, object> ConvertDataRowToJsonDictionary(DataRow row)
        {
            Dictionary<string, object> jsonDictionary = new Dictionary<string, object>();
            foreach (string col_name in row.GetDictIndex().Keys)
            {
                jsonDictionary.Add(col_name, row[col_name]);
            }
            return jsonDictionary;
        }

        static public string Sql2Json(string sql, IDataProvider provider, bool compact = false)
        {
            return SerializeSqlResult(provider.ExecQuery(sql), compact);
        }
        /// <summary>
        /// Each result type maps to one output: table rows, a Result of SUCCESS or FAILED, or an
        /// Error carrying the message; any other type yields an empty string.
        /// </summary>
        static public string SerializeSqlResult(SqlResult result, bool compact = false)
        {
            string res;
            Sql2JsonSerializer serializer = new Sql2JsonSerializer(compact);
            switch (result.ResultType)
            {
                case SqlResultType.TABLE:
                    res =serializer.Serialize(result.TableResult);
                    break;
                case SqlResultType.SUCCESS:
                    SqlResultInfo info = new SqlResultInfo();
                    info.Result = "SUCCESS";
                    res = serializer.Serialize(info);
                    break;
                case SqlResultType.FAIL:
                    SqlResultInfo info1 = new SqlResultInfo();
                    info1.Result = "FAILED";
                    res = serializer.Serialize(info1);
                    break;
                case SqlResultType.ERROR:
                    SqlErrorInfo info2 = new SqlErrorInfo();
                    info2.Error = result.Message;
                    res = serializer.Serialize(info2);
                    break;
                default:
                    res = "";
                    break;
            }
            return res;
        }
        /// <summary>
        /// Only an object whose exact runtime type is LinkedList of Dictionary&lt;string,
        /// object&gt; is written by hand as an array of objects; everything else, including null,
        /// goes through the configured JsonSerializer.
        /// </summary>
        public string Serialize(object obj)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            JsonTextWriter jw = new JsonTextWriter(sw);
            if (!compact)
            {
                jw.Formatting = Formatting.Indented;
            }
            jw.QuoteChar = '"';
            if (obj != null && obj.GetType() == typeof(LinkedList<Dictionary<string, object>>)) {
                LinkedList<Dictionary<string, object>> jsonDictionaryRows = (LinkedList<Dictionary<string, object>>)obj;
                // Reserves about 30 characters per row, e.g. 100 rows reserve 3000, to cut down
                // buffer growth.
                sb.EnsureCapacity(jsonDictionaryRows.Count * 30);
                jw.WriteStartArray();
                foreach (var jsonDictionary in jsonDictionaryRows)
                {
                    jw.WriteStartObject();
                    foreach (var kv in jsonDictionary)
                    {
                        jw.WritePropertyName(kv.Key);
                        // This hand-written path bypasses the serializer settings, so null values
                        // are written as JSON null instead of being omitted.
                        jw.WriteValue(kv.Value);
                    }
                    jw.WriteEndObject();
                }
                jw.WriteEndArray();
            } else
            {
                json.Serialize(jw, obj);
            }

            
            
            string jsonAsString = sb.ToString();
            jw.Close();
            sw.Close();
            return jsonAsString;
        }
        /// <summary>
        /// Pairs the i-th column name with the row's i-th value, so it relies on each row's value
        /// positions matching the Columns order.
        /// </summary>
        public string Serialize(DataTable table)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            JsonTextWriter jw = new JsonTextWriter(sw);
            if (!compact)
            {
                jw.Formatting = Formatting.Indented;
            }
            jw.QuoteChar = '"';


            int cols_num = table.Columns.Count;
            List<string> column_names = table.Columns;
            // Example: 10 rows of 5 columns reserve 1000 characters before writing.
            sb.EnsureCapacity(table.Rows.Count * table.Columns.Count * 20);
            jw.WriteStartArray();
            foreach (DataRow row in table.Rows)
            {
                jw.WriteStartObject();
                for (int i = 0; i < cols_num; i++)
                {
                    jw.WritePropertyName(column_names[i]);
                    jw.WriteValue(row[i]);
                }
                jw.WriteEndObject();
            }
            jw.WriteEndArray();
            // The text is read from the builder before the writers are closed; the JsonTextWriter
            // writes straight into the StringWriter over this builder.
            string jsonAsString = sb.ToString();
            jw.Close();
            sw.Close();
            return jsonAsString;
        }

        public T Deserialize<T> (string jsonstr)
        {
            StringReader reader = new StringReader(jsonstr);
            JsonTextReader json_reader = new JsonTextReader(reader);
            T deserializedObject = json.Deserialize<T>(json_reader);
            json_reader.Close();
            reader.Close();
            return deserializedObject;
        }
        /// <summary>
        /// The reader is not closed here, so the caller keeps ownership of the stream.
        /// </summary>
        public T Deserialize<T>(StreamReader jsonstr)
        {
            JsonTextReader json_reader = new JsonTextReader(jsonstr);
            return json.Deserialize<T>(json_reader);
        }

        public void SetCompact(bool compact)
        {
        }
    }
}
