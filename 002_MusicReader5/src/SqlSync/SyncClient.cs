/*
 * Runs the client side of database synchronization with a remote sync service. It repairs local
 * file records and may run a stroke-format conversion instead of a sync. Otherwise it writes local
 * changes as a JSON envelope to a temp file and posts it gzip-compressed on a background task. The
 * reply is streamed to another temp file and then handled according to the request type carried in
 * a UserState, so sync, node registration and online inserts share one send-and-receive path.
 * DoSync sets the syncing flag, and it is cleared when response handling ends or fails; callers
 * read it through isSyncing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MusicReader5;
using MusicReader5_DB;


namespace SqlSync
{
    class SyncClient
    {
        /// <summary>
        /// Set at the start of DoSync and cleared on a worker thread after the response is
        /// processed, after a failed request, or when the backup before a stroke conversion fails.
        /// It stays set while a request is in flight.
        /// </summary>
        private bool syncing;
        public static bool repairSync = false;
        public static bool repairSyncFirst = false;

        /// <summary>
        /// When set, DoSync first asks whether stroke data needs conversion and, if so, runs the
        /// conversion instead of syncing. This class clears it only when the backup before the
        /// conversion fails.
        /// </summary>
        public static bool updateStrokeFormat = false;

        /// <summary>
        /// Shared by every instance and created on the first post, so the handler, buffer limit and
        /// 30-minute timeout are fixed by that first call.
        /// </summary>
        private static HttpClient client = null;

        /// <summary>
        /// Wanted service address. DoSync stores it in the provider settings when it differs, while
        /// Register and OnlineInsert read the stored setting.
        /// </summary>
        public string ServiceUrl { get; set; }
        private string OnlineInsert_pkField;
        private string OnlineInsert_insertValue;

        private DateTime postTime;

        private IDbSyncProvider m_pSyncProvider;
        private Log log;

        public SyncClient(IDbSyncProvider sync)
        {
            m_pSyncProvider = sync;
        }

        /// <summary>
        /// Returns as soon as the request has been handed to a background task, so callers learn of
        /// completion through isSyncing rather than from this call.
        /// </summary>
        public void DoSync()
        {
            syncing = true;
            m_pSyncProvider.checkChangesTables();




            DateTime lastFileSync = m_pSyncProvider.GetFileVersionTimeLocal();
            DebugPrinter.printToConsole("Last File Sync Date1:" + lastFileSync.ToString() + "---" + DateTime.Now.ToString());
            m_pSyncProvider.SetFileVersionTimeLocal(lastFileSync);

            fixFileNames();

            // When a stroke conversion is started, the sync is skipped entirely and the conversion
            // runs on its own task.
            if (doUpdateStrokeFormat())
            {
                return;
            }
            // The local time is passed to the provider to collect changes; the remote time goes
            // into the envelope's time field.
            DateTime localVersionTimeLocal = m_pSyncProvider.GetDbVersionTimeLocal();
            DateTime localVersionTimeRemote = m_pSyncProvider.GetDbVersionTimeRemote();
            DebugPrinter.printToConsole("Local / Remote:" + localVersionTimeLocal.ToString() + " / " + localVersionTimeRemote.ToString());

            // The request body is written to a uniquely named temp file rather than built in
            // memory; PostJsonAsync deletes that file once the server has answered.
            String tempPath = Path.Combine(FolderConfig.getTempFolder(), "file_temp3" + MusicReader5_DB.DatabaseAccess.currentTimeMillis());
            Stream stream = new FileStream(tempPath, FileMode.Create, FileAccess.Write);
            // leaveOpen is true, so the underlying FileStream is closed separately below.
            StreamWriter sw = new StreamWriter(stream, Encoding.UTF8, 5242880, true);
            // Produces {"time":<remote version as a Unix timestamp>,"action":"sync","param":...}.
            // The provider writes the param value, and the closing brace is added after it.
            sw.Write("{\"time\":" + Sql2Json.Utility.DateTimeToUnixTimestamp(localVersionTimeRemote) + ",\"action\":\"sync\",\"param\":");

            m_pSyncProvider.GetDbSyncAction(localVersionTimeLocal, sw);
            sw.Write("}");
            sw.Flush();
            sw.Close();
            stream.Flush();
            stream.Close();
            sw = null;
            GC.Collect();

            AWS.S3FileSync.setProgress("{{Local Database changes located}}...", 3, false);
            string serviceUrl = m_pSyncProvider.GetDbSyncSetting("ServiceUrl");

            // The configured ServiceUrl takes precedence over the stored setting and is persisted,
            // so later Register and OnlineInsert calls use it too.
            if (serviceUrl != ServiceUrl)
            {
                m_pSyncProvider.SetDbSyncSetting("ServiceUrl", ServiceUrl);
                serviceUrl = ServiceUrl;
            }
            // The post time is taken now, in UTC, and later passed to ClearLogAfterSync as the
            // start of the window to clear. The returned flag is always true.
            bool success = PostJsonFile(tempPath, serviceUrl, new UserState(DateTime.Now.ToUniversalTime(), SyncRequestType.DoSync));
        }

        /// <summary>
        /// Makes two passes over the file table. The first shortens names over 90 characters to 80
        /// while keeping an extension; the second strips bidirectional control characters from
        /// names and paths. Files are copied, not moved, to the new path, and the row is updated to
        /// point at the new path.
        /// </summary>
        private void fixFileNames()
        {
            // check files with long names.

            foreach (FileRecord fi in DatabaseAccess.database.Query<FileRecord>("SELECT * FROM file WHERE length(filename) > 90"))
            {
                // Rename.
                string fileName = fi.filename;
                // The extension is the text after the last dot. A name with no dot yields the
                // whole name, which the length test then rejects unless it is short.
                string[] ss = fileName.Split(".");
                string ext = ss[ss.Length - 1];
                // An extension over five characters is not treated as one. The path's last dot
                // segment is tried next, then file_type unless it is "NUL", and otherwise no
                // extension is kept.
                if (ext.Length > 5)
                {
                    string[] ss1 = fi.path.Split(".");
                    ext = ss1[ss1.Length - 1];
                }
                if (ext.Length > 5)
                {
                    if (fi.file_type != "NUL")
                    {
                        ext = fi.file_type;
                    }
                    else
                    {
                        ext = "";
                    }
                }
                // Example: a 100-character name ending in .pdf becomes its first 76 characters
                // plus ".pdf", 80 in total. With no extension, the first 80 characters are kept.
                string filenewName = fileName.Substring(0, 80);
                if (ext.Length > 0)
                {
                    filenewName = fileName.Substring(0, 80 - ext.Length) + "." + ext;
                }

                string pathOld = fi.path;
                // Replace swaps every occurrence of the old name within the path, so the new path
                // keeps the same folders.
                string pathNew = fi.path.Replace(fileName, filenewName);


                string apathOld = FolderConfig.getAbsolutePath(pathOld);
                string apathNew = FolderConfig.getAbsolutePath(pathNew);

                // An unchanged absolute path means there is nothing to move, and the row is left
                // as it is.
                if (apathOld.Equals(apathNew))
                {
                    continue; // not changed
                }
                // Copies only for rows not marked removed whose source exists and whose target
                // does not, so an existing file is never overwritten. The row is updated even when
                // no copy happens.
                if (fi.removed == 0 && File.Exists(apathOld) && File.Exists(apathNew) == false)
                {
                    File.Copy(apathOld, apathNew);
                }
                fi.filename = filenewName;
                fi.path = pathNew;
                fi.lastupdate = DateTime.Now.ToUniversalTime();
                fi.update();
            }

            // Scans every row because the bidi test runs in code, not in SQL.
            foreach (FileRecord fi in DatabaseAccess.database.Query<FileRecord>("SELECT * FROM file"))
            {
                if (HasBidiControlCharacters(fi.filename))
                {
                    string pathOld = fi.path;
                    // Stripping the characters from the whole path also cleans the folder part,
                    // not just the file name.
                    string pathNew = new string(fi.path.Where(c => !IsBidiControlChar(c)).ToArray());

                    // Both paths go through convertToLocal before being resolved, unlike in the
                    // long-name pass.
                    string apathOld = FolderConfig.getAbsolutePath(MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToLocal(pathOld));
                    string apathNew = FolderConfig.getAbsolutePath(MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToLocal(pathNew));

                    if (File.Exists(apathOld))
                    {
                        // File.Copy is called without overwrite, so an existing target raises an
                        // IOException that propagates out of DoSync.
                        File.Copy(apathOld, apathNew);
                    }
                    fi.path = pathNew;
                    fi.filename = new string(fi.filename.Where(c => !IsBidiControlChar(c)).ToArray());
                    fi.update();
                }
            }
        }
        /// <summary>
        /// Returns true only when a conversion task was started, and the caller then skips the
        /// sync. Progress runs 0-25 for the backup and 25-95 for the conversion, then 90 and 99 for
        /// VACUUM and the final synchronize call.
        /// </summary>
        private bool doUpdateStrokeFormat()
        {
            if (updateStrokeFormat == false)
            {
                return false;
            }

            AWS.S3FileSync.setProgress("{{Preparing Database Update}}...", 0, false);
            if (AnnStroke.needsToUpdateStrokeFormat() == false)
            {
                return false;
            }
            Task t = new Task(() =>
            {
                bool success = DatabaseAccess.backupDatabase((percentage) =>
                {
                    // The backup percentage of 0-100 is scaled to 0-25; for example, 60 becomes
                    // 15.
                    AWS.S3FileSync.setProgress("{{Creating Database Backup}}...", percentage/4 , false);
                });

                if (success == false)
                {
                    AWS.S3FileSync.setProgress("{{Database Backup Failed}}...", 100, true);
                    updateStrokeFormat = false;
                    syncing = false;
                    return;
                }

                int totalCount = AnnStroke.countToUpdateStrokeFormat();
                int processCount = 5000;

                int updateCount = processCount;

                int doneCount = 0;
                // Batches of 5000 repeat until one converts fewer rows. For example, 12000 rows
                // take batches of 5000, 5000 and 2000, and the last batch ends the loop. A count
                // that is an exact multiple takes one extra batch that returns 0.
                while (updateCount >= processCount)
                {
                    updateCount = AnnStroke.updateStrokeFormat(processCount);
                    doneCount = doneCount + updateCount;
                    // Maps completed rows onto 25-95: with 20000 rows, 5000 done gives
                    // 5000*70/20000+25 = 42. Values of 95 or more are not reported.
                    int percentage = doneCount * 70 / totalCount + 25;
                    if (percentage < 95)
                    {
                        AWS.S3FileSync.setProgress("{{Updating Database Format}}...", percentage, false);
                    }
                }
                AWS.S3FileSync.setProgress("{{Optimizing Database}}...", 90, false);
                // SQLite VACUUM rebuilds the database file after the bulk rewrite.
                DatabaseAccess.database.Execute("VACUUM;");
                AWS.S3FileSync.setProgress("{{Waiting for Sync}}...", 99, false);
                DatabaseAccess.synchronize();
            });
            t.Start();

            return true;


        }

        /// <summary>
        /// Null or empty input is reported as having no control characters.
        /// </summary>
        public static bool HasBidiControlCharacters(string input)
        {
            if (string.IsNullOrEmpty(input))
                return false;

            foreach (char c in input)
            {
                if (IsBidiControlChar(c))
                    return true;
            }
            return false;
        }

        private static bool IsBidiControlChar(char c)
        {
            // The range test comes first: all seven marks lie in U+200E..U+202E, so most
            // characters are rejected with two comparisons. Characters inside the range, such as
            // U+2010, still need the exact match below.
            if (c < '\u200E' || c > '\u202E') return false;

            return c == '\u200E' || // LRM
                   c == '\u200F' || // RLM
                   c == '\u202A' || // LRE
                   c == '\u202B' || // RLE
                   c == '\u202C' || // PDF
                   c == '\u202D' || // LRO
                   c == '\u202E';   // RLO
        }

        public DateTime getLastCompletedSync()
        {
            DateTime lastFileSync = m_pSyncProvider.GetFileVersionTimeLocal();
            return lastFileSync;
        }

        public bool isSyncing()
        {
            return syncing;
        }

        /// <summary>
        /// Only the table name is sent. The assignment travels in the user state and is applied
        /// locally as an UPDATE once the server's reply supplies the key.
        /// </summary>
        public void OnlineInsert(string table, string assignment)
        {
            DateTime posttime = DateTime.Now.ToUniversalTime();
            string param = "{\"table\":\"" + table + "\"}";
            string json = "{\"time\":" + Sql2Json.Utility.DateTimeToUnixTimestamp(posttime) + ",\"action\":\"onlineinsert\",\"param\":" + param + "}";
            string serviceUrl = m_pSyncProvider.GetDbSyncSetting("ServiceUrl");
            PostJson(json, serviceUrl, new OnlineInsertUserState(DateTime.Now.ToUniversalTime(), SyncRequestType.OnlineInsert, assignment));
        }

        /// <summary>
        /// Sends the node name and returns false at once. The node id is applied later by
        /// ProcessResponse when the reply arrives.
        /// </summary>
        public bool Register(string nodeName)
        {
            DateTime posttime = DateTime.Now.ToUniversalTime();
            string param = "{\"name\":\"" + nodeName + "\"}";
            string json = "{\"time\":" + Sql2Json.Utility.DateTimeToUnixTimestamp(posttime) + ",\"action\":\"register\",\"param\":" + param + "}";
            string serviceUrl = m_pSyncProvider.GetDbSyncSetting("ServiceUrl");
            PostJson(json, serviceUrl, new UserState(DateTime.Now.ToUniversalTime(), SyncRequestType.RegisterNode));
            return false;
        }





        public void SetLog(Log log)
        {
            this.log = log;
        }

        /// <summary>
        /// Carries one request to PostJsonAsync. One of json_text or json_file is expected, and
        /// text takes precedence when both are set.
        /// </summary>
        class JsonRequestContext
        {
            public string url;
            public string json_file;
            public string json_text;
            public object userState;

            public string response;
        }

        /// <summary>
        /// Runs on a task started by PostJson or PostJsonFile. Because it is async void, that task
        /// finishes at the first await and cannot be awaited for the whole exchange.
        /// </summary>
        private async void PostJsonAsync(Object state)
        {
            JsonRequestContext jrc = (JsonRequestContext)state;
            FileStream stream_reader = null;

            // The URL must already carry a query string, because the gzip flag is appended with
            // '&'.
            var url = jrc.url + "&gzip=yes";

            var userState = jrc.userState;

            WebApiContrib.Content.CompressedContent content = null;

            if (jrc.json_text != null)
            {
                DebugPrinter.printToConsole("PostJsonAsync Text:" + jrc.json_text.Length);
                content = new WebApiContrib.Content.CompressedContent(
                    new StringContent(jrc.json_text, Encoding.UTF8, "application/json"),
                    "gzip"
                );
            }
            else if (jrc.json_file != null)
            {
                stream_reader = new FileStream(jrc.json_file, FileMode.Open);
                DebugPrinter.printToConsole("PostJsonAsync Stream:" + stream_reader.Length);
                content = new WebApiContrib.Content.CompressedContent(
                    new StreamContent(stream_reader),
                    "gzip"
                );
            }
            else
            {
                var ioe = new System.IO.IOException("No JSON DATA");
                AWS.S3FileSync.handleException(ioe);
                throw ioe;
            }

            // Replaces any Content-Type set on the compressed content so the body is labeled
            // application/json.
            if (content.Headers.Contains("Content-Type"))
            {
                content.Headers.Remove("Content-Type");
            }
            content.Headers.Add("Content-Type", "application/json");

            

            DebugPrinter.printToConsole("Creating HttpClient...");

            if (client == null)
            {
                client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                client.MaxResponseContentBufferSize = 1879048192;
                client.Timeout = new TimeSpan(0, 30, 0);
            }

            DebugPrinter.printToConsole("PostJsonAsync1");
            GC.Collect();

            var startRequestTime = DatabaseAccess.currentTimeMillis();

            // The response is saved to its own temp file, named by the millisecond clock, before
            // any parsing.
            string full_temp_path = Path.Combine(FolderConfig.getTempFolder(), "file_temp" + MusicReader5_DB.DatabaseAccess.currentTimeMillis());
            try
            {
                using (var responseTask = client.PostAsync(url, content))
                {
                    content = null;
                    GC.Collect();
                        DebugPrinter.printToConsole("PostJsonAsync1b");
                        AWS.S3FileSync.setProgress("{{Changes sent to MRSync Server}}...", 5, false);
                        using (var response = await responseTask)
                        {
                            // The request file is closed and deleted only after the server has
                            // answered.
                            if (jrc.json_file != null)
                            {
                                stream_reader.Close();
                                File.Delete(jrc.json_file);
                            }
                            AWS.S3FileSync.setProgress("{{Receiving from MRSync Server}}...", 6, false);
                            DebugPrinter.printToConsole("PostJsonAsync1c:" + (MusicReader5_DB.DatabaseAccess.currentTimeMillis() - startRequestTime) + "ms");

                            DebugPrinter.printToConsole("PostJsonAsync1c:" + response.IsSuccessStatusCode);
                            using (var content2 = response.Content)
                            {
                                DebugPrinter.printToConsole("PostJsonAsync2:" + (MusicReader5_DB.DatabaseAccess.currentTimeMillis() - startRequestTime) + "ms");



                                FileStream reader_file = new FileStream(full_temp_path, FileMode.Create, FileAccess.Write);

                                var reader_http = await content2.ReadAsStreamAsync();
                                // The body is copied in chunks with a flush after each one, so a
                                // large response is not held whole in memory. The running byte
                                // count is appended to the progress text.
                                var read_buffer = new byte[10485760];
                                int read_count = 0;
                                int total_read = 0;
                                while ((read_count = await reader_http.ReadAsync(read_buffer, 0, read_buffer.Length)) > 0)
                                {
                                    await reader_file.WriteAsync(read_buffer, 0, read_count);
                                    await reader_file.FlushAsync();
                                    total_read = total_read + read_count;
                                    AWS.S3FileSync.setProgress("{{Receiving from MRSync Server}}..." + total_read, 6, false);
                                    GC.Collect();
                                }
                                reader_file.Dispose();
                                reader_file = null;
                                read_buffer = null;

                                DebugPrinter.printToConsole("PostJsonAsync3:" + (MusicReader5_DB.DatabaseAccess.currentTimeMillis() - startRequestTime) + "ms");
                            }
                        }
                }
            }
            catch(Exception e)
            {
                DebugPrinter.printToConsole("PostJsonAsync:" + e.Message);
                AWS.S3FileSync.handleException(e);
                // A failed request clears syncing and skips ProcessResponse, so no change log is
                // cleared.
                syncing = false;
                return;
            }
            GC.Collect();
            int bufferSize = 10485760;
            using (FileStream fstream = new FileStream(full_temp_path, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.Read, bufferSize))
            using (StreamReader reader_text = new StreamReader(fstream, Encoding.Default, true, bufferSize))
            {
                AWS.S3FileSync.setProgress("{{Response from server received}}...", 7, false);

                ProcessResponse(reader_text, userState);
            }
            // ProcessResponse catches its own errors, so the temp file is still deleted when
            // applying the response fails.
            File.Delete(full_temp_path);
            DebugPrinter.printToConsole("Disposing HttpClient...");
        }

        private bool PostJsonFile(string filepath, string url, object userState)
        {
            JsonRequestContext jrc = new JsonRequestContext();
            jrc.userState = userState;
            jrc.json_file = filepath;
            jrc.url = url;

            Task t = new Task(PostJsonAsync, jrc);
            t.Start();

            return true;
        }

        private bool PostJson(string json, string url, object userState)
        {
            JsonRequestContext jrc = new JsonRequestContext();
            jrc.userState = userState;
            jrc.json_text = json;
            jrc.url = url;

            Task t = new Task(PostJsonAsync, jrc);
            t.Start();

            return true;
        }

        /// <summary>
        /// Applies a response according to its UserState. Every path, including failures, ends with
        /// syncing cleared.
        /// </summary>
        private void ProcessResponse(object response, object obj)
        {
            try   
            {
                UserState us = (UserState)obj;
                switch (us.requestType)
                {
                    case SyncRequestType.RegisterNode:
                        m_pSyncProvider.ApplyNodeId(((StreamReader)response).ReadToEnd());
                        break;
                    case SyncRequestType.OnlineInsert:
                        string pkField = "";
                        string insertValue = "";
                        string onlineInsertSQL = "";
                        // The provider fills pkField, insertValue and onlineInsertSQL from the
                        // reply, and onlineInsertSQL is then used as the table in the follow-up
                        // UPDATE.
                        m_pSyncProvider.ApplyOnlineInsertAction(((StreamReader)response).ReadToEnd(), ref pkField, ref insertValue, ref onlineInsertSQL);
                        DateTime localPostTimest1 = DateTime.Now.ToUniversalTime();
                        // The change log is cleared for the window from the send time to now, in
                        // UTC, before the assignment is applied.
                        m_pSyncProvider.ClearLogAfterSync(us.postTime, localPostTimest1);
                        string assignment = ((OnlineInsertUserState)us).Assignment;
                        // Example: table song, key id, value 42 and assignment title='x' give
                        // UPDATE song SET title='x' WHERE id=42.
                        string updateText = "UPDATE " + onlineInsertSQL + " SET " + assignment + " WHERE " + pkField + "=" + insertValue;
                        string sqfresult__ = updateText + "\n";
                        // The provider must be a SqliteDbSyncProvider; any other type makes this
                        // cast throw, which the catch below reports.
                        Sql2Json.SqlResult sqResult__ = ((SqliteDbSyncProvider)m_pSyncProvider).GetDbHelper().ExecQuery(updateText);
                        sqfresult__ += Sql2Json.Sql2JsonSerializer.SerializeSqlResult(sqResult__, false);
                        break;
                    case SyncRequestType.DoSync:
                        {
                            // The provider receives the StreamReader itself and reads the saved
                            // response from it.
                            m_pSyncProvider.ApplySyncDbAction(response);

                            DateTime localPostTimest = DateTime.Now.ToUniversalTime();

                            m_pSyncProvider.ClearLogAfterSync(us.postTime, localPostTimest);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are shown as progress at 100 with the error flag set and are recorded in
                // the sync_finished_error_int setting.
                string error = e.Message + "-" + e.StackTrace;
                DebugPrinter.printToConsole("SyncError:" + error);
                AWS.S3FileSync.setProgress(error, 100, true);
                MusicReader_Common.COMMON.UTILS.Settings.setInt(MusicReader_Common.COMMON.UTILS.Settings.sync_finished_error_int, 1);
            }

            syncing = false;
        }

        /// <summary>
        /// Records the request type and the UTC send time. The type chooses the branch in
        /// ProcessResponse, and the time bounds the log clearing.
        /// </summary>
        public class UserState
        {
            public DateTime postTime;
            public SyncRequestType requestType;

            public UserState(DateTime pt, SyncRequestType t)
            {
                postTime = pt;
                requestType = t;
            }
        }


        /// <summary>
        /// Adds the SET clause for the UPDATE that follows an online insert.
        /// </summary>
        public class OnlineInsertUserState : UserState
        {
            public string Assignment;
            public OnlineInsertUserState(DateTime pt, SyncRequestType t, string assignment) : base(pt, t)
            {
                Assignment = assignment;
            }
        }
    }
}
