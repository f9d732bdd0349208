/*
 * Keeps the local document folder and a per-user S3 prefix in step, using the database file
 * records and the time of the last complete pass to decide, file by file, whether to upload,
 * download or skip. configureClient must run first: it loads saved session credentials from
 * Settings, builds the bucket key prefixes and creates the shared static client that every request
 * here uses. SyncToS3 then walks the records, starting transfers in four size-bounded task queues
 * and adding each finished key to processed_paths, which is written to a JSON file so a run cut
 * short by token expiry can skip those paths next time. After a successful pass it stores a new
 * sync time, deletes remote objects for removed records and removes matching local files. Progress
 * and errors go through setProgress into Settings, and handled errors also clear the saved
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using MusicReader5;
using MusicReader5_DB;
using MimeMapping;
using System.Threading;
using System.Net;
using Newtonsoft.Json;
using System.Linq;
using MusicReader_Common.COMMON.UTILS;
using SqlSync;

namespace AWS
{
    /// <summary>
    /// All members are static, so the process has one shared client, one credential set, one
    /// processed list and one set of transfer queues.
    /// </summary>
    class S3FileSync
    {
        /// <summary>
        /// Stays null until configureClient succeeds; createNewClient disposes and replaces it each
        /// time credentials are reloaded.
        /// </summary>
        static Amazon.S3.IAmazonS3 client = null;

        /// <summary>
        /// Evaluated once when the type initialises; every relative key is resolved against this
        /// root for reading, writing and the outside-root check.
        /// </summary>
        static string strLocalPath = FolderConfig.getRootDocumentFolder();
        /// <summary>
        /// Set by configureClient; the three values below are combined into every object key.
        /// </summary>
        static string bucket = null;
        static string path_config = null;
        /// <summary>
        /// Prefix under which each synced file is stored as path_files + "/" + relative key.
        /// </summary>
        static string path_files = null;
        /// <summary>
        /// Copies of the saved credentials, kept so getAWSCredentials can hand them out and
        /// createNewClient can build session credentials.
        /// </summary>
        static string awsAccessKeyId;
        static string awsSecretAccessKey;
        static string token;
        static string user_id;
        static string expiration;
        /// <summary>
        /// Written only inside the action that setProgress runs; progress is also read by
        /// setProgress to throttle repeated updates.
        /// </summary>
        static string status;
        static int progress;
        static bool finished;
        /// <summary>
        /// Starts at the current time, so isTokenValid is false until configureClient parses a real
        /// expiry.
        /// </summary>
        static DateTime expirationTime = DateTime.Now;

        /// <summary>
        /// Relative keys transferred successfully in the current, possibly resumed, pass; transfer
        /// tasks add to it concurrently, so access goes through processed_paths_lock.
        /// </summary>
        static List<string> processed_paths = new List<string>();
        static readonly object processed_paths_lock = new object();
        /// <summary>
        /// Holds processed_paths as a JSON string array; read at the start of SyncToS3 when the
        /// list is empty and deleted after a full pass.
        /// </summary>
        static string processed_paths_log_file = Path.Combine(FolderConfig.getTempFolder(), "processed_paths_log_file");

        /// <summary>
        /// The four queues hold running uploads above and at or below 100 000 bytes, then downloads
        /// above and at or below 100 000 bytes; waitTaskQueue keeps each one short.
        /// </summary>
        static List<Task<bool>> tasks_upload_small = new List<Task<bool>>();
        static List<Task<bool>> tasks_upload_large = new List<Task<bool>>();
        static List<Task<bool>> tasks_small = new List<Task<bool>>();
        static List<Task<bool>> tasks_large = new List<Task<bool>>();
        static Task progressTask = null;
        /// <summary>
        /// Time in milliseconds of the last setProgress call that passed the throttle.
        /// </summary>
        static long lastUpdate = DatabaseAccess.currentTimeMillis();
        /// <summary>
        /// Starts below any percentage used here, so the first progress value is always written to
        /// Settings.
        /// </summary>
        static int last_progress_percentage = -10;

        /// <summary>
        /// Reads all five saved values, derives the key prefixes and parses the expiry before
        /// building the client; DateTime.Parse throws on an empty or malformed expiry, and with no
        /// try here that exception reaches the caller.
        /// </summary>
        public static bool configureClient()
        {
            String aws_ak = Settings.getString(Settings.aws_accessKeyId_string, "");
            String aws_sk = Settings.getString(Settings.aws_secretAccessKey_string, "");
            String aws_session = Settings.getString(Settings.aws_sessionToken_string, "");
            // This local shadows the static field of the same name, which is why the next lines
            // assign S3FileSync.user_id explicitly.
            String user_id = Settings.getString(Settings.aws_identityId_string, "");
            String expire = Settings.getString(Settings.aws_expireTime_string, "");

            awsAccessKeyId = aws_ak;
            awsSecretAccessKey = aws_sk;
            token = aws_session;
            S3FileSync.user_id = user_id;
            expiration = expire;
            DebugPrinter.printToConsole("Configering Client:" + aws_ak);

            // Keys take the form users/<id>/config/... for configuration and users/<id>/Files/...
            // for synced files.
            bucket = "musicreader-sync-eu1";
            path_config = "users/" + user_id + "/config";
            path_files = "users/" + user_id + "/Files";
            expirationTime = DateTime.Parse(expire);

            // Returns false when client creation fails; the fields above stay set either way.
            return createNewClient();
        }

        static bool createNewClient()
        {
            try
            {
                // ServicePointManager settings are process-wide, so the raised connection limit
                // and TCP keep-alive (5000 ms idle, 1000 ms probe interval) apply to all HTTP
                // traffic in the process.
                System.Net.ServicePointManager.DefaultConnectionLimit = 1000;
                System.Net.ServicePointManager.SetTcpKeepAlive(true, 5000, 1000);

                AmazonS3Config conf = new AmazonS3Config();
                conf.RegionEndpoint = RegionEndpoint.EUWest1;
                // MUSICREADER_S3 names a local S3 (e.g. moto_server at http://127.0.0.1:5000) that takes the place of AWS.
                string localS3 = Environment.GetEnvironmentVariable("MUSICREADER_S3");
                // A custom endpoint needs path-style addressing and a fixed signing region, since
                // requests no longer go through the regional endpoint set above.
                if (!string.IsNullOrEmpty(localS3))
                {
                    conf.ServiceURL = localS3;
                    conf.ForcePathStyle = true;
                    conf.AuthenticationRegion = "eu-west-1";
                }
                // The SDK retries failed requests internally; putObjectAsync and downloadFileAsync
                // add their own attempts on top of this.
                conf.MaxErrorRetry = 4;
                // One-hour limits let a single large upload or download finish without a timeout.
                conf.Timeout = TimeSpan.FromHours(1);
                conf.ReadWriteTimeout = TimeSpan.FromHours(1);
                conf.CacheHttpClient = true;
                // Session credentials need the token together with the key pair; whether they are
                // still fresh is checked separately through expirationTime.
                SessionAWSCredentials awsCredentials = new SessionAWSCredentials(awsAccessKeyId, awsSecretAccessKey, token);

                // The previous client is disposed before being replaced, so each reload of
                // credentials leaves only one live client.
                if (client != null) {
                    client.Dispose();
                    client = null;
                    GC.Collect();
                }

                client = new AmazonS3Client(awsCredentials, conf);
                 
                DebugPrinter.printToConsole("AWS configureClient"+client?.ToString());
                // On this path the client was just assigned, so the method returns true; false
                // comes only from the catch block.
                return client != null;
            }
            catch (Exception e)
            {
                handleException(e);
                DebugPrinter.printToConsole("AWS configureClient ERROR:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a query string of the current credentials and expiry; each value is URL-encoded,
        /// so a secret containing '/' or '+' arrives as %2F or %2B.
        /// </summary>
        public static string getAWSCredentials()
        {
            return "accessKeyId=" + WebUtility.UrlEncode(awsAccessKeyId) + "&secretAccessKey=" + WebUtility.UrlEncode(awsSecretAccessKey)
                + "&sessionToken=" + WebUtility.UrlEncode(token) + "&user_id=" + WebUtility.UrlEncode(user_id) + "&expirationTime=" + WebUtility.UrlEncode(expiration);
                
        }

        /// <summary>
        /// Blocks until the object under the config prefix is fetched and returns its whole body as
        /// text; on any failure it returns null after handleException has cleared the saved
        /// credentials.
        /// </summary>
        public static string getDBConfig()
        {
            GetObjectRequest request = new GetObjectRequest
            {
                BucketName = bucket,
                Key = path_config + "/db.conf"
            };

            Task<GetObjectResponse> task = client.GetObjectAsync(request);
            try
            {
                task.Wait();
            }
            catch (Exception e)
            {
                handleException(e);
                return null;
            }

            StreamReader stream = new StreamReader(task.Result.ResponseStream);
            return stream.ReadToEnd();
        }

        /// <summary>
        /// Same blocking read as getDBConfig, but the caller supplies the full key, so path_files
        /// is not prepended.
        /// </summary>
        public static string getTextFileFromS3(string path_full)
        {
            GetObjectRequest request = new GetObjectRequest
            {
                BucketName = bucket,
                Key = path_full
            };

            Task<GetObjectResponse> task = client.GetObjectAsync(request);
            try
            {
                task.Wait();
            }
            catch (Exception e)
            {
                handleException(e);
                return null;
            }

            StreamReader stream = new StreamReader(task.Result.ResponseStream);

            return stream.ReadToEnd();
        }


        /// <summary>
        /// Returns true only after every record is compared, all queued transfers have completed
        /// successfully and the removed-record pass is done; it returns false at once if the token
        /// expires within eight minutes.
        /// </summary>
        public static async Task<bool> SyncToS3()
        {
            if (!isTokenValid())
            {
                return false;
            }

            // Clearing the finished flag lets setProgress write non-final status again, because it
            // only writes while this flag is 0 or the update is final.
            Settings.setInt(Settings.sync_finished_boolean, 0);
            setProgress("{{Preparing File Sync}} ...", 10, false);

            long annotation_image_id = Settings.getLong(Settings.annotation_symbol_id_long, -1);
            // Inserted symbols that no annotation image references, other than the saved
            // annotation symbol, are flagged removed here so the removed-record pass at the end
            // deletes them.
            String remove_unused_symbols = "UPDATE file SET removed=1 WHERE path LIKE 'InsertedSymbols/%' AND id!=" + annotation_image_id + " AND removed<1 AND id NOT IN (SELECT file_id FROM annotation_image);";
            DatabaseAccess.sqlite.ExecNonQuery(remove_unused_symbols);


            SortedDictionary<string, string> localFiles = new SortedDictionary<string, string>();
            // retrieveLocalFiles contains no await, so the whole directory walk runs synchronously
            // here and returns a completed task.
            Task progressTask = retrieveLocalFiles(localFiles);

            List<FileRecord> dbObjects = new List<FileRecord>();
            retrieveRemoteFiles(dbObjects);
            await progressTask;

            // The log is loaded only when the list is empty, as on the first run in a process
            // after an interrupted one; if reading or parsing fails, the list stays empty.
            if(processed_paths.Count == 0 && File.Exists(processed_paths_log_file))
            {
                try
                {
                    processed_paths = new List<String>(JsonConvert.DeserializeObject<String[]>(new StreamReader(File.Open(processed_paths_log_file, FileMode.Open, FileAccess.Read)).ReadToEnd()));
                }
                catch (Exception e) { }
            }

            DebugPrinter.toNewLog();

            long startTime = DatabaseAccess.currentTimeMillis();
            int totalCount = dbObjects.Count;
            int count = 0;

            // lastSync is the local time of the last complete pass; only records updated after it
            // are compared in detail.
            Safe_SqliteDbSyncProvider prov = new Safe_SqliteDbSyncProvider(DatabaseAccess.sqlite);
            DateTime lastSync = prov.GetFileVersionTimeLocal();
            DebugPrinter.printToConsole("Last File Sync Date2:" + lastSync.ToString() + "---" + DateTime.Now.ToString());

            int downloadedFileCount = 0;

            // Tasks left over from an earlier run are dropped so this pass's success checks only
            // see its own transfers.
            tasks_upload_large.Clear();
            tasks_upload_small.Clear();
            tasks_large.Clear();
            tasks_small.Clear();

            lock (processed_paths_lock) { processed_paths.Sort(); }
            // Every record that matches a local file removes its path from this copy, so the
            // removed-record pass can tell which local paths no record claimed.
            List<string> localKeys = localFiles.Keys.ToList();
            localKeys.Sort();

            try
            {
                foreach (FileRecord dbObject in dbObjects)
                {
                    count++;
                    // Stored paths must not start with '/', because local keys have no leading
                    // separator; the record is corrected and saved so later passes match.
                    if(dbObject.path != null && dbObject.path.StartsWith("/"))
                    {
                        dbObject.path = dbObject.path.Substring(1);
                        dbObject.update();
                    }
                    string path = FileManagerUtils.convertToLocal(dbObject.path);
                    
                    bool doDownload = false;
                    bool doUpload = false;

                    // compare lastmodified - and ask for exact date on column to make sure it is the same
                    DateTime lastRemoteUpdate = dbObject.lastupdate;
                    DateTime lastRemoteUpdateLocal = lastRemoteUpdate.ToLocalTime();

                    // Records changed since the last pass are compared against the local file;
                    // older records only trigger a download when the file is missing locally, and
                    // in both branches a matched path is removed from localKeys.
                    if (lastRemoteUpdateLocal > lastSync)
                    {
                        // Files under TEMP and the database file are matched but never
                        // transferred.
                        if (localKeys.Remove(path))
                        {
                            if (!path.StartsWith("TEMP", StringComparison.OrdinalIgnoreCase) && !path.Equals("db_adonet2.db"))
                            {
                                DateTime lastFileUpdate = getLocalLastModified(path);
                                long lastFileSize = getLocalFileSize(path);
                                double minutesDiff = Math.Abs((lastFileUpdate - lastRemoteUpdateLocal).TotalMinutes);

                                // Equal sizes and timestamps within five minutes, or a local file
                                // newer than the record, mean the local copy wins; for example
                                // record 10:00, local 09:57, same size gives a 3-minute gap and an
                                // upload.
                                if (dbObject.filesize == lastFileSize && (minutesDiff < 5 || lastRemoteUpdateLocal < lastFileUpdate))
                                {
                                    doUpload = true;
                                }
                                else if (dbObject.filesize != lastFileSize && lastFileUpdate < lastRemoteUpdateLocal && minutesDiff > 5)
                                {
                                    // A different size with the local file more than five minutes
                                    // older means the remote copy wins; for example record 10:00
                                    // with 2000 bytes against local 09:00 with 1500 bytes.
                                    doDownload = true;
                                }
                                else if(!isProcessed(path))
                                {
                                    // do extra request to confirm DB entry is really newer or of different size
                                    GetObjectRequest request = new GetObjectRequest();
                                    request.BucketName = bucket;
                                    request.Key = FileManagerUtils.convertToRemote(path_files + "/" + path);
                                    // The inclusive range 0–1 fetches only two bytes, enough to
                                    // read the object's LastModified without downloading it; this
                                    // covers cases such as different sizes with the local file
                                    // newer.
                                    request.ByteRange = new ByteRange(0, 1);
                                    try
                                    {
                                        // An unchanged local file keeps the remote copy only if S3
                                        // reports a strictly later modification time.
                                        GetObjectResponse response = await sendGetObjectRequestAsync(request);
                                        lastRemoteUpdate = response.LastModified;
                                        if (lastRemoteUpdate.ToLocalTime() <= lastFileUpdate)
                                        {
                                            doUpload = true;
                                        }
                                        else
                                        {
                                            doDownload = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Any failure of the range request, such as a missing
                                        // object, makes the local copy the one to upload.
                                        doUpload = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A changed record with no local file is always downloaded.
                            doDownload = true;
                        }
                    }
                    else if (!localKeys.Remove(path))
                    {
                        // An older record whose path is missing locally is downloaded as well.
                        doDownload = true;
                    }
                    
                    // make sure first check if file has already been processed
                    if((doDownload || doUpload) && isProcessed(path))
                    {
                        // Paths already in processed_paths are skipped, which is what lets a
                        // resumed run avoid repeating transfers.
                        doDownload = false;
                        doUpload = false;
                    }

                    if (doUpload)
                    {
                        // On expiry every queue is drained with limit 0 and the processed list is
                        // saved before returning false, so the next run can resume from here.
                        if (!isTokenValid())
                        {
                            // Try to wait for send tasks to complete
                            await waitTaskQueue(tasks_small, 0);
                            await waitTaskQueue(tasks_large, 0);
                            await waitTaskQueue(tasks_upload_large, 0);
                            await waitTaskQueue(tasks_upload_small, 0);
                            writeProcessedToLog();
                            return false;
                        }

                        // Progress runs from 15 to 95 as 15 + 80*count/totalCount in integer
                        // maths; 500 of 1000 gives 55, and an empty record list never reaches this
                        // line.
                        setProgress(count + "/" + totalCount + " {{Upload File}}:" + path, 15 +( 80 * count) / totalCount, false);
                        if (!await uploadFile(localFiles, path))
                        {
                            return false;
                        }
                    }

                    // The token is rechecked before the first download and every tenth one after
                    // it, not on every file.
                    if (doDownload && !path.EndsWith(".log") && !path.Equals("Dummy.pdf") && !path.StartsWith("Logs/"))
                    {
                        // we do not download .log scans, as these files are too big and uploaded again an dagain
                        
                        if(downloadedFileCount % 10 == 0 && !isTokenValid())
                        {
                            // Try to wait for send tasks to complete
                            await waitTaskQueue(tasks_small, 0);
                            await waitTaskQueue(tasks_large, 0);
                            await waitTaskQueue(tasks_upload_large, 0);
                            await waitTaskQueue(tasks_upload_small, 0);
                            writeProcessedToLog();
                            return false;
                        }

                        setProgress(count + "/" + totalCount + " {{Download File}}:" + path, 15 + (80 * count) / totalCount, false);
                        if (!await downloadFile(dbObject, path, localFiles))
                        {
                            return false;
                        }

                        // The counter only rises for downloads that were queued, so the token
                        // check and the GC call both follow its multiples of ten.
                        downloadedFileCount++;
                        if (downloadedFileCount % 10 == 0)
                        {
                            // trigger GC
                            GC.Collect();
                        }
                    }

                    // The processed list is saved every 1000 records so an unexpected stop loses
                    // at most that much progress.
                    if ((count % 1000) == 0)
                    {
                        writeProcessedToLog();
                    }

                    // A "comparing" message every 10000 records keeps the status moving through
                    // long runs of unchanged files.
                    if ((count % 10000) == 0)
                    {
                        setProgress(count + "/" + totalCount + " {{Comparing Files}} ...", 15 + (80 * count)/ totalCount, false);
                    }
                }

                // areQueuesSuccessfull blocks on every transfer still running, so the pass is only
                // treated as complete after all uploads and downloads have finished.
                if (!areQueuesSuccessfull())
                {
                    setProgress("{{File Transfer Error}} - {{Please Try Again}}", 0, true);
                    return false;
                }
               
            }
            catch (Exception e)
            {
                handleException(e);
                return false;
            }

            // The new sync time is stored only after a full successful pass; the processed list
            // and its log are then cleared, because the next pass selects work by time again.
            prov.SetFileVersionTimeLocal(DateTime.Now);
            processed_paths.Clear();
            try
            {
                if (File.Exists(processed_paths_log_file))
                {
                    File.Delete(processed_paths_log_file);
                }
            }
            catch (Exception e)
            {
            }

            GC.Collect();

            setProgress("{{Waiting for removed files sync}}...", 95, false);

            // Delete remote files, which have not been stored locally
            List<FileRecord> removedRecords = FileRecord.getRemoved().ToList();
            // Records flagged 1 get a delete request and are set to 2 so the request is not sent
            // again; records at 1 or 2 also delete the local file if no record in the main pass
            // claimed that path.
            foreach (FileRecord removed in removedRecords)
            {
                if (removed.removed == 1)
                {
                    try
                    {
                        DeleteObjectRequest request = new DeleteObjectRequest();
                        request.BucketName = bucket;
                        request.Key = path_files + "/" + FileManagerUtils.convertToRemote(removed.path);
                        client.DeleteObjectAsync(request);
                        removed.removed = 2;
                        removed.update();
                    }
                    catch (Exception e)
                    {
                        handleException(e);
                    }
                }
                // A local path still present in localKeys belongs to no available record, so the
                // file is deleted under the document root.
                string path = FileManagerUtils.convertToLocal(removed.path);
                if (localKeys.Remove(path))
                {
                    // Delete local file
                    File.Delete(Path.Combine(FolderConfig.getRootDocumentFolder(), path));
                }
            }

            setProgress("{{Waiting for database sync to complete}}...", 97, false);

            long endTime = DatabaseAccess.currentTimeMillis();
            DebugPrinter.printToConsole("S3 File Transfer:" + (endTime - startTime));

            return true;
        }
        
        /// <summary>
        /// Serialises the list under the lock and writes it outside the lock; FileMode.Create
        /// truncates the old log, and any error leaves the previous file as it was.
        /// </summary>
        private static void writeProcessedToLog()
        {
            try
            {
                string json;
                // The lock keeps transfer tasks from adding keys while the list is being
                // serialised.
                lock (processed_paths_lock) { json = JsonConvert.SerializeObject(processed_paths); }
                if (json != null && json.Length > 0)
                {
                    Stream processed_paths_file = File.Open(processed_paths_log_file, FileMode.Create, FileAccess.Write);
                    TextWriter tw = new StreamWriter(processed_paths_file);
                    tw.Write(json);
                    tw.Close();
                    processed_paths_file.Close();
                    json = null;
                    GC.Collect();
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// A linear search of the shared list, done under the same lock the transfer tasks use when
        /// adding.
        /// </summary>
        private static bool isProcessed(string path)
        {
            lock (processed_paths_lock) { return processed_paths.Contains(path); }
        }

        /// <summary>
        /// Copies every record that FileRecord.getAllAvailableFiles returns into the caller's list.
        /// </summary>
        private static void retrieveRemoteFiles(List<FileRecord> remoteObjects)
        {
            List<FileRecord> records = FileRecord.getAllAvailableFiles().ToList();
            foreach (FileRecord record in records)
            {
                remoteObjects.Add(record);
            }
        }

        /// <summary>
        /// Reports progress and fills localFiles by walking strLocalPath recursively; it has no
        /// await, so all the work happens before the task is returned.
        /// </summary>
        private static async Task retrieveLocalFiles(SortedDictionary<string, string> localFiles)
        {
            setProgress("{{Making local file list}} ...", 13, false);
            addAllFiles(strLocalPath, strLocalPath, localFiles);
        }

        /// <summary>
        /// Writes the body to a temporary sibling file and only then replaces the target, so a
        /// broken transfer never overwrites the existing file; a key resolving outside the root is
        /// skipped and returns true so the sync goes on.
        /// </summary>
        private static async Task<bool> saveResponse(GetObjectResponse response, string key)
        {
            string file = "";
            try
            {
                string responseKey = key;
                file = strLocalPath + "/" + FileManagerUtils.convertToRemote(responseKey);
                // Path.GetFullPath resolves ".." segments, so a key that climbs out of the
                // document folder is rejected here.
                if (!isInsideLocalRoot(file))
                {
                    DebugPrinter.printToConsole("Sync skipped file outside document folder:" + key);
                    response.Dispose();
                    file = "";
                    return true;
                }
                // The parent folder is taken up to the last '/', since the path is built with '/'
                // after the root, and is created if missing.
                int lastIndex = file.LastIndexOf('/');
                Directory.CreateDirectory(file.Substring(0, lastIndex));

                string temp_post_fix = "_temp123";
                string temp_file = file + temp_post_fix;

                // delete old temp file
                int k = 0;
                // If a stale temp file cannot be deleted, "1" is appended to the suffix and the
                // loop tries again; the sixth failure rethrows, so at most six suffixes are tried.
                while (temp_post_fix != null)
                {
                    try
                    {
                        temp_file = file + temp_post_fix;
                        if (File.Exists(temp_file))
                        {
                            File.Delete(temp_file);
                        }
                        temp_post_fix = null;
                    }
                    catch (Exception e)
                    {
                        DebugPrinter.printToConsole("Sync Error Temp file:" + e.Message);
                        temp_post_fix += "1";
                        k++;
                        if (k > 5)
                        {
                            throw e;
                        }
                    }
                }

                // The stream is copied and flushed, then the old file is deleted before the move,
                // because File.Move without an overwrite flag throws if the target already exists.
                using (FileStream fs = File.Create(temp_file))
                {
                    await response.ResponseStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                    fs.Close();
                    fs.Dispose();

                    File.Delete(file);
                    File.Move(temp_file, file);
                }

                long fileRecordSize = response.ContentLength;
                response.Dispose();
                response = null;

                // trigger garbage collection every 10 MB
                if(fileRecordSize > 10*1024*1024)
                { 
                    // Only responses larger than 10 MB trigger a collection after being written.
                    GC.Collect();
                }
                return true;
            }
            catch (Exception e)
            {
                // On failure the response is released and the target path is deleted, so a
                // half-written file is not left in place; the sync sees false.
                response.Dispose();

                handleException(e);
                try
                {
                    File.Delete(file);
                }
                catch (Exception B)
                {

                }
                return false;
            }
        }

        /// <summary>
        /// The root gets exactly one trailing separator, so a root of Docs does not accept Docs2/x,
        /// and an empty root falls back to "/".
        /// </summary>
        private static bool isInsideLocalRoot(string file)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(strLocalPath) ? "/" : strLocalPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(file);
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Walks the tree depth first and maps each relative key to its full path; files ending in
        /// .db are left out.
        /// </summary>
        private static void addAllFiles(string path, string strLocalPath, SortedDictionary<string, string> localFiles)
        {
            string[] files = Directory.GetFiles(path);
            string rootLocal = FileManagerUtils.convertToLocal(strLocalPath);
            
            foreach (string filePath in files)
            {
                if(!filePath.EndsWith(".db"))
                { 
                    string localPath = FileManagerUtils.convertToLocal(filePath);
                    // The converted root is cut from the converted path and Substring(1) drops the
                    // separator left at the front, giving a key such as A/b.pdf relative to the
                    // root.
                    string addPath = localPath.Replace(rootLocal, "").Substring(1);
                    // TryAdd keeps the first full path seen if two files produce the same key.
                    localFiles.TryAdd(addPath, filePath);
                }
            }

            string[] folders = Directory.GetDirectories(path);
            foreach (string folderPath in folders)
            {
                addAllFiles(folderPath, strLocalPath, localFiles);
            }
        }

        /// <summary>
        /// Returns true without uploading when the key is not in localFiles; otherwise it starts
        /// the upload and places it in a queue chosen by the local file size.
        /// </summary>
        public static async Task<bool> uploadFile(SortedDictionary<string, string> localFiles, string key)
        {
            if(!localFiles.ContainsKey(key))
            {
                return true; // file has been deleted
            }

            PutObjectRequest request = new PutObjectRequest();
            request.BucketName = bucket;
            
            request.Key = path_files + "/" + FileManagerUtils.convertToRemote(key);
            request.StorageClass = S3StorageClass.StandardInfrequentAccess;
            if (localFiles.ContainsKey(key))
            {
                request.FilePath = localFiles[key];
                request.ContentType = MimeUtility.GetMimeMapping(localFiles[key]);
            }
            long filesize = getLocalFileSize(key);
            // The upload starts here, before the size tier is chosen, so it is already running
            // while the queues below drain.
            Task<bool> task = putObjectAsync(request, key);
            // Above 25 MB (26214400 bytes) all queued uploads are drained first and this upload is
            // awaited, so such files finish one after another.
            if(filesize > 26214400) // more than 25MB file
            { 
                // Only start upload of multipart sequential if all small files are uploaded
                await waitTaskQueue(tasks_upload_large, 0);
                await waitTaskQueue(tasks_upload_small, 0);
                if (!await task)
                {
                    return false;
                }
            }
            else if(filesize > 100000) // more than 100KB
            { 
                // Uploads of 100 000 bytes or less go to the small queue; larger ones up to 25 MB
                // go to this one.
                tasks_upload_large.Add(task);
            }
            else
            { 
                tasks_upload_small.Add(task);
            }
            DebugPrinter.printToConsole("Upload File:" + key);
            // After adding, the caller waits until at most one large and at most four small
            // uploads are still pending, which limits parallel uploads.
            bool success1 = await waitTaskQueue(tasks_upload_large, 2);
            bool success2 = await waitTaskQueue(tasks_upload_small, 5);

            if(!success1 || !success2)
            {
                return false;
            }

            GC.Collect();
            return true;
        }

        /// <summary>
        /// Returns once fewer than file_upload_limit tasks remain, pruning completed ones and
        /// awaiting the oldest while the queue is full; with limit 0 it drains the whole queue, and
        /// with limit 2 it returns with at most one pending.
        /// </summary>
        static async Task<bool> waitTaskQueue(List<Task<bool>> tasks, int file_upload_limit)
        {
            if (tasks.Count >= file_upload_limit)
            {
                for (int k = 0; k < tasks.Count; k++)
                {
                    if (tasks[k].IsCompleted)
                    {
                        // The first completed task that returned false makes this return false at
                        // once, and that task stays in the list, so checkSuccessful will also
                        // report failure.
                        if (!tasks[k].Result)
                        {
                            return false;
                        }
                        tasks[k].Dispose();
                        tasks.RemoveAt(k);
                        k--;
                    }
                }
                if (tasks.Count >= file_upload_limit)
                {
                    if (tasks.Count > 0)
                    {
                        // Awaiting only the oldest task and then rescanning frees a slot as soon
                        // as any task has finished.
                        await tasks[0];
                        return await waitTaskQueue(tasks, file_upload_limit);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Starts the retry chain at attempt 1.
        /// </summary>
        public static async Task<bool> putObjectAsync(PutObjectRequest r, string key)
        {
            return await putObjectAsync(r, key, 1);
        }

        /// <summary>
        /// Retries up to four attempts in total; a 200 response adds the key to processed_paths,
        /// and a final failure reports an error, clears the credentials and sets the error flag.
        /// </summary>
        public static async Task<bool> putObjectAsync(PutObjectRequest r, string key, int attempt)
        {
            // Resetting the stream position lets a retry send the body from the start.
            r.AutoResetStreamPosition = true;

            if (attempt > 1)
            {
                // The backoff grows with the square of the retry number: 500 ms before attempt 2,
                // 2000 ms before attempt 3 and 4500 ms before attempt 4.
                int miliseconds = (attempt - 1) * (attempt - 1) * 500;
                await Task.Delay(miliseconds);
            }
            bool lastAttempt = attempt >= 4;

            try
            {
                PutObjectResponse resp = await client.PutObjectAsync(r);
                HttpStatusCode StatusCode = resp.HttpStatusCode;

                if ((int)StatusCode == 200)
                {
                    lock (processed_paths_lock) { processed_paths.Add(key); }

                    disposeRequest(r);
                    resp = null;

                    return true;
                }
                else
                {
                    DebugPrinter.printToConsole("uploadObjectAsync Error Code " + attempt + ":" + resp.HttpStatusCode);
                    // Before the last attempt a non-200 status falls through to the retry at the
                    // end.
                    if (lastAttempt)
                    {
                        disposeRequest(r);

                        setProgress("{{Upload error}} " + StatusCode + " {{occurred with}} " + key + ".", 0, true);
                        resetSavedAWSCredentials();
                        Settings.setInt(Settings.sync_finished_error_int, 1);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Upload Exception " + attempt + " for " + key);
                DebugPrinter.printToConsole("uploadObjectAsync Exception - Attempt " + attempt + " - " + getErrorFromException(e));

                // Exceptions on earlier attempts are only logged, and the call is retried with the
                // next attempt number.
                if (lastAttempt)
                {
                    disposeRequest(r);

                    handleException(e);
                    return false;
                }
            }


            return await putObjectAsync(r, key, attempt + 1);
        }

        /// <summary>
        /// Closes and disposes the request's input stream, if there is one; any error while doing
        /// so is ignored.
        /// </summary>
        private static void disposeRequest(PutObjectRequest r)
        {
            try
            {
                r.AutoCloseStream = true;
                if (r.InputStream != null)
                {
                    r.InputStream.Close();
                    r.InputStream.Dispose();
                }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Starts the download and queues it by the record's size; above 100 000 bytes at most two
        /// stay pending after the wait, below that at most seven.
        /// </summary>
        public static async Task<bool> downloadFile(FileRecord obj, string key, SortedDictionary<string, string> localFiles)
        {
            Task<bool> t = downloadFileAsync(obj, key, localFiles);
            if (obj.filesize > 100000)
            {
                tasks_large.Add(t);

                if (!await waitTaskQueue(tasks_large, 3))
                {
                    return false;
                }
            }
            else
            {
                tasks_small.Add(t);

                if (!await waitTaskQueue(tasks_small, 8))
                {
                    return false;
                }
            }

            // Downloads larger than 50 MB are awaited here, so the next record is not handled
            // until they finish.
            if (obj.filesize > 50 * 1024 * 1024)
            {
                await t;
            }

            return true;
        }

        /// <summary>
        /// All four queues are checked, each in turn, and the result is true only if every task in
        /// every queue returned true.
        /// </summary>
        public static bool areQueuesSuccessfull()
        {
            bool uploadu1 = checkSuccessful(tasks_upload_large);
            bool uploads1 = checkSuccessful(tasks_upload_small);
            bool download1 = checkSuccessful(tasks_large);
            bool downloads1 = checkSuccessful(tasks_small);
            return uploadu1 && uploads1 && download1 && downloads1;
        }

        /// <summary>
        /// Blocks on each unfinished task and then looks at the same index again; completed
        /// successful tasks are removed, and the first one that returned false ends the check with
        /// false.
        /// </summary>
        static bool checkSuccessful(List<Task<bool>> tasks)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                if(tasks[i].IsCompleted)
                {
                    if (!tasks[i].Result)
                    {
                        return false;
                    }
                    tasks.RemoveAt(i);
                    i--;
                }
                else {
                    tasks[i].Wait();
                    i--;
                }
            }
            return true;
        }

        public static async Task<bool> downloadFileAsync(FileRecord obj, string key, SortedDictionary<string, string> localFiles)
        {
            return await downloadFileAsync(obj, key, localFiles, 1);
        }

        /// <summary>
        /// Same retry count and backoff as putObjectAsync; after a successful fetch the body is
        /// written by saveResponse and the key is added to processed_paths.
        /// </summary>
        public static async Task<bool> downloadFileAsync(FileRecord obj, string key, SortedDictionary<string, string> localFiles, int attempt)
        {
            if(attempt > 1)
            {
                int miliseconds = (attempt-1)*(attempt-1)*500;
                await Task.Delay(miliseconds);
            }
            bool lastAttempt = attempt >= 4;

            // Local keys are turned into object keys under the user's Files prefix.
            string remoteKey = FileManagerUtils.convertToRemote(path_files + "/" + key);

            GetObjectRequest request = new GetObjectRequest();
            request.BucketName = bucket;
            request.Key = remoteKey;
            GetObjectResponse response = null;
            try
            {
                response = await sendGetObjectRequestAsync(request);
            }
            catch (Exception e)
            {
                // A missing object is recognised by its error message; the local copy is uploaded
                // if it exists, otherwise the record is marked 2, and either way the download
                // counts as successful.
                if (e.Message.Equals("The specified key does not exist."))
                {
                    // file not existing on the backend, upload it if it exists locally
                    if (File.Exists(strLocalPath + "/" + FileManagerUtils.convertToRemote(key)))
                    {
                        await uploadFile(localFiles, key);
                    }
                    else {
                        obj.removed = 2;
                        obj.update();
                    }
                    return true;
                }
                DebugPrinter.printToConsole("Exception " + attempt + " for " + key);
                DebugPrinter.printToConsole("downloadFileAsync Exception - " + attempt + " - " + getErrorFromException(e));
                if(lastAttempt)
                {
                    handleException(e);
                    return false;
                }
                return await downloadFileAsync(obj, key, localFiles, attempt + 1);
            }
            // saveResponse disposes the response on every path, so it is not used after this call.
            Task<bool> t = saveResponse(response, key);
            await t;
            bool success = t.Result;
            t.Dispose();

            lock (processed_paths_lock) { processed_paths.Add(key); }

            return success;
        }

        /// <summary>
        /// Awaits the SDK call and returns its response; exceptions reach the caller.
        /// </summary>
        private static async Task<GetObjectResponse> sendGetObjectRequestAsync(GetObjectRequest r)
        {
            Task<GetObjectResponse> responseTask = client.GetObjectAsync(r);
            await responseTask;
            GetObjectResponse resp = responseTask.Result;
            return resp;
        }
        
        /// <summary>
        /// Joins the root and relative path with a backslash and normalises it with convertToLocal;
        /// FileInfo.Length throws if the file does not exist.
        /// </summary>
        public static long getLocalFileSize(string path_relative)
        {
            return new FileInfo(FileManagerUtils.convertToLocal(strLocalPath + "\\" + path_relative)).Length;
        }

        public static DateTime getLocalLastModified(string path_relative)
        {
            // Uses the same path form as getLocalFileSize; File.GetLastWriteTime returns local
            // time, which is why it is compared with ToLocalTime values.
            return File.GetLastWriteTime(FileManagerUtils.convertToLocal(strLocalPath + "\\" + path_relative));
        }

        /// <summary>
        /// Walks the InnerException chain and joins the message and stack trace at each level into
        /// one line.
        /// </summary>
        private static string getErrorFromException (Exception e)
        {
            string n = "AWS ERROR: " + e.Message + " - " + e.StackTrace;
            while (e.InnerException != null)
            {
                e = e.InnerException;
                n += "-> INNER: " + e.Message + " - " + e.StackTrace;
            }
            return n;
        }

        /// <summary>
        /// Sets a final error status, clears the saved credentials and sets the error flag; every
        /// failure handled in this class passes through here or a similar block.
        /// </summary>
        public static void handleException(Exception e)
        {
            String errorMessage = getErrorFromException(e);
            setProgress("{{Sync Connection Error Occured}} - {{Please Try Again}} - {{When it happens again then contact support}}. (" + errorMessage + ")", 0, true);
            DebugPrinter.printToConsole(getErrorFromException(e));
            resetSavedAWSCredentials();
            Settings.setInt(Settings.sync_finished_error_int, 1);
        }

        /// <summary>
        /// The identity id is kept; only the key pair, session token and expiry are cleared.
        /// </summary>
        public static void resetSavedAWSCredentials()
        {
            Settings.setString(Settings.aws_accessKeyId_string, "");
            Settings.setString(Settings.aws_secretAccessKey_string, "");
            Settings.setString(Settings.aws_sessionToken_string, "");
            Settings.setString(Settings.aws_expireTime_string, "");
        }

        /// <summary>
        /// Each call is logged, but Settings are only written if 500 ms have passed, the percentage
        /// changed or the update is final; two calls 200 ms apart both at 55 keep only the first.
        /// </summary>
        public static void setProgress(string status_, int progress_, bool finished_)
        {
            DebugPrinter.printToConsole(DatabaseAccess.currentTimeMillis() + " - Sync Progress:" + status_);

            if (DatabaseAccess.currentTimeMillis() - lastUpdate < 500 && progress == progress_ && !finished_)
            {
                // do not update too often - does not change the view anyway
                return;
            }
            lastUpdate = DatabaseAccess.currentTimeMillis();

            // The action runs on the database scheduler, and performActionAndWait blocks the
            // caller until it has finished.
            Action a = () => {
                status = status_;
                progress = progress_;
                finished = finished_;

                try
                {
                    // After a final update sets the finished flag, later non-final calls no longer
                    // overwrite its message until SyncToS3 resets the flag.
                    if (finished || Settings.getInt(Settings.sync_finished_boolean, 0) == 0)
                    {
                        Settings.setString(Settings.sync_progress_string, status);
                        // The percentage setting is only written when it differs from the last
                        // value stored.
                        if (last_progress_percentage != progress)
                        {
                            Settings.setInt(Settings.sync_progress_percentage_int, progress);
                            last_progress_percentage = progress;
                        }
                    }
                    if (finished)
                    {
                        Settings.setInt(Settings.sync_finished_boolean, 1);
                    }
                }
                catch (Exception E)
                {
                    DebugPrinter.printToConsole("setProgress Error:" + E.Message + " - " + E.StackTrace);
                }
            };

            DatabaseActionScheduler.instance().performActionAndWait(a);
        }

        /// <summary>
        /// True only when the expiry is more than eight minutes away; with expiry 12:10 and now
        /// 12:03, now plus eight is 12:11, so the result is false.
        /// </summary>
        public static bool isTokenValid()
        {
            DateTime plus8Minutes = DateTime.Now.AddMinutes(8);// Refresh token 8 Minutes before expiration
            return (expirationTime.CompareTo(plus8Minutes) > 0);
        }
        
        // File uploaded to one specific account - for folder exchange
        public static bool sendFileToAccount(string file_path, string remote_path, Action<int> progress_callback)
        {
            // Blocking single upload under the configured user's Files prefix; unlike uploadFile
            // it uses no queue, no retry and does not touch processed_paths.
            PutObjectRequest request = new PutObjectRequest();
            request.BucketName = bucket;

            request.Key = path_files + "/" + FileManagerUtils.convertToRemote(remote_path);
            request.StorageClass = S3StorageClass.StandardInfrequentAccess;
            request.FilePath = file_path;
            request.ContentType = MimeUtility.GetMimeMapping(file_path);
            
            // The SDK's percentage done is passed to the callback on each progress event.
            request.StreamTransferProgress += (s,e) => {
                progress_callback.Invoke(e.PercentDone);
            };

            try
            {
                Task<PutObjectResponse> responseTask = client.PutObjectAsync(request);
                responseTask.Wait();
                System.Net.HttpStatusCode StatusCode = responseTask.Result.HttpStatusCode;
                // True only for a 200 OK response; any exception goes through handleException and
                // returns false.
                return StatusCode.Equals(System.Net.HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                handleException(e);
                return false;
            }
        }
    }
}
