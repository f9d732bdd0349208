/*
 * Interprets text commands against one SQLite database. Commands beginning with "sync" mark the
 * database or tables for synchronization, register a node or start a sync, and "onlineinsert"
 * sends an online insert. A query containing $uuid runs with a fresh binary GUID parameter, and
 * any other text runs as SQL whose result is returned as JSON. Every result is returned as text
 * that begins with the echoed command.
 */
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;
using Sql2Json;
using System.IO;
using System.Data.SqlClient;
using System.Collections.Generic;
using MusicReader5;



namespace SqlSync
{
    public class SyncTextHelper
    {
        private SqliteDataProvider sqlite;
        private SqliteDbSyncProvider sync;
        private SyncClient client;

        private string service;
        /// <summary>
        /// Builds the data provider, a sync provider over it and a SyncClient that shares that
        /// provider, with ServiceUrl set to the given service.
        /// </summary>
        public SyncTextHelper(string db, string service)
        {
            sqlite = new SqliteDataProvider(db);
            sync = new SqliteDbSyncProvider(sqlite);
            this.service = service;

            client = new SyncClient(sync);
            client.ServiceUrl = service;
        }

        ~SyncTextHelper()
        {
        }

        private void GetHelp()
        {
            DebugPrinter.printToConsole("Enter 'exit;' to quit our program.");
            DebugPrinter.printToConsole("Enter 'sync database' or 'sync nature <tablename>' to add database or each table to sync.");
            DebugPrinter.printToConsole("Enter a query to run on database.");
            DebugPrinter.printToConsole("Enter 'sync dosync' to synchronize with server.");
        }

        public string ExecSyncQuery(string syncquery)
        {
            string syncquery2 = syncquery.Trim();
            string sqfresult = "Cmd: " + syncquery2 + "\n";
            // Splits on both ';' and space, so repeated separators make empty tokens. For example,
            // "sync  database" gives sync, an empty token and database; the empty action then
            // falls through to the table branch as an unknown command.
            string[] tokens = syncquery2.Split("; ".ToCharArray());
            if ((tokens.Length > 0) && (tokens[0] == "sync"))
            {
                
                string action = "";

                if (tokens.Length > 1)
                {
                    action = tokens[1];
                }
                if (action == "dosync")
                {
                    // DoSync returns once the request is queued, so only what the log holds at
                    // that moment is appended. The server reply is applied later in the
                    // background.
                    Log log = new Log(new StringWriter());
                    client.SetLog(log);
                    client.DoSync();
                    string responseFromServer = ((StringWriter)log.GetStream()).ToString();
                    sqfresult += responseFromServer;
                }
                else if (action == "database")
                {
                    if (sync.AddDbToSync() == false)
                    {
                        sqfresult += "Error:" + sync.GetErrorMessage() + "\n";
                    }
                    else
                    {
                        // Both version times are reset to Unix timestamp 0 and the service URL is
                        // stored, so the next DoSync passes that earliest time to the provider
                        // when collecting changes.
                        DateTime minDateTime = Sql2Json.Utility.UnixTimeStampToDateTime(0);
                        sync.SetDbVersionTimeLocal(minDateTime);
                        sync.SetDbVersionTimeRemote(minDateTime);
                        sync.SetDbSyncSetting("ServiceUrl", service);
                        sqfresult += "Success.\n";
                    }
                }
                else if (action == "all")
                {
                    if (sync.AddAllTableToSync() == false)
                    {
                        sqfresult += "Error:" + sync.GetErrorMessage() + "\n";
                    }
                }
                else if (tokens.Length > 2)
                {
                    string tableSync = tokens[1];
                    string tableName = tokens[2];
                    bool success = false;
                    if (tableSync == "nature")
                    {
                        success = sync.AddTableToSync(tableName, TableSync.Nature);
                    }
                    else if (tableSync == "uuidkey")
                    {
                        success = sync.AddTableToSync(tableName, TableSync.UUIDKey);
                    }
                    else if (tableSync == "keynode")
                    {
                        success = sync.AddTableToSync(tableName, TableSync.KeyNode);                        
                    }
                    else if (tableSync == "onlineinsert")
                    {
                        success = sync.AddTableToSync(tableName, TableSync.OnlineInsert);
                    }
                    else if (tableSync == "register")
                    {
                        Log log = new Log(new StringWriter());
                        client.SetLog(log);
                        // Register returns false, so this path prints the provider's error message
                        // rather than appending Success.
                        success = client.Register(tableName);
                        string responseFromServer = ((StringWriter)log.GetStream()).ToString();
                        sqfresult += responseFromServer;
                    }
                    else
                    {
                        DebugPrinter.printToConsole("Error: Unknown sync command:" + action);
                    }


                    // Errors here go only to the console, not into the returned text.
                    if (success == false)
                    {
                        DebugPrinter.printToConsole("Error:" + sync.GetErrorMessage());
                    }
                    else
                    {
                        sqfresult += "Success.\n";
                    }
                }
                else
                {
                    DebugPrinter.printToConsole("Error: Unknown sync command:" + action);
                }
            }
            else if (syncquery2.StartsWith("onlineinsert"))
            {
                // Example: "onlineinsert song a=1 b=2" sends table song with assignment "a=1 b=2".
                // The tokens after the table are rejoined with single spaces.
                var tokens2 = syncquery2.Split(" ;".ToCharArray());
                if (tokens2.Length >= 2)
                {
                    var tablename = tokens2[1];
                    string assignment = "";
                    for (int i = 2; i < tokens2.Length; i++)
                    {
                        assignment = assignment + (i > 2 ? " " : "") + tokens2[i];
                    }
                    client.OnlineInsert(tablename, assignment);
                }
                else
                {
                    sqfresult += "Wrong query:" + syncquery2 + "\n";
                }

            }
            else if (syncquery2.Contains("$uuid"))
            {

                SqliteDbHelper dbhelper = new SqliteDbHelper(sqlite);
                List<SqliteParameter> list = new List<SqliteParameter>();

                SqliteParameter par = new SqliteParameter();
                par.ParameterName = "$uuid";
                par.DbType = DbType.Binary;
                // A new random GUID is bound as 16 raw bytes and used for every $uuid in the
                // query.
                par.Value = Guid.NewGuid().ToByteArray();
                par.Size = 16;
                list.Add(par);


                SqlResult sqResult = dbhelper.ExecQueryParams(syncquery2, list.ToArray());
                
                sqfresult += Sql2JsonSerializer.SerializeSqlResult(sqResult, false);
                sqfresult += "\n";
            }
            else
            {
                sqfresult += "\n";
                // Any other text is run as SQL, and its result is serialized to JSON.
                sqfresult += Sql2Json.Sql2JsonSerializer.Sql2Json(syncquery2, sqlite, false);
                sqfresult += "\n";
            }
            return sqfresult;
        }

    }
}
