/*
 * Data shapes for the sync exchange. TableCommand is a string-keyed dictionary with typed getters,
 * and the request and response classes are plain property bags.
 */
using System;
using System.Collections.Generic;
using Sql2Json;
using Newtonsoft.Json;

namespace SqlSync
{
    public class TableCommand : Dictionary<String, Object>
    {
        /// <summary>
        /// Each getter throws KeyNotFoundException when its key is absent. table and command must
        /// hold strings, while cmd_time goes through Convert.ToInt64 and so accepts any numeric
        /// value.
        /// </summary>
        public string table
        {
            get { return (string)this["table"]; }
        }

        public long cmd_time
        {
            get { return Convert.ToInt64(this["cmd_time"]); }
        }

        public string command
        {
            get { return (string)this["command"]; }
        }
    }

    public class QuerySyncResponseHeader
    {
        public int nodeid { get; set; }
        public int time { get; set; }
        public int total_table_record_count { get; set; }
        public int total_table_record_count_before { get; set; }
    }

    public class QuerySyncResponse
    {
        public int nodeid { get; set; }
        public int time { get; set; }
        public int total_table_record_count { get; set; }
        public List<TableCommand> action { get; set; }
    }

    public class QuerySyncRequest
    {
        public int time { get; set; }
        public TableCommand param { get; set; }
    }
}
