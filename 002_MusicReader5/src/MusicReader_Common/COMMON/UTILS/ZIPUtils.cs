/*
 * Packages the app's log files, or a copy of its database file, into timestamped ZIP archives in
 * the temp folder and uploads them by HTTP POST, returning the server's reply text.
 * mailAllLogFiles and sendDBFile each build their archive with createZipFile and pass its path to
 * sendFile, which posts it through MyWebClient with a long timeout. createGZipFile separately
 * compresses a single file to GZip and reports percent progress to a callback. Errors during
 * compression or upload are logged and returned as false or as an error string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Android.Telecom;
using ICSharpCode.SharpZipLib.Zip;
using MusicReader5;
using MusicReader5_DB;
using SharpCompress;
using SharpCompress.Compressors;
using SharpCompress.Compressors.Deflate;
using SharpCompress.Readers;
using Xamarin.Essentials;

namespace MusicReader_Common.COMMON.UTILS
{
    class ZIPUtils
    {
        public static string mailAllLogFiles(string identification)
        {
            DebugPrinter.toNewLog();
            DebugPrinter.printToConsole("Sending Logs...");
            DebugPrinter.updateLogsList();

            // The archive covers every file listed in the logs folder; the result is either the
            // server's reply or a string starting with "Send Logs Error:".
            string zip_logs = zipAllLogFiles();
            return sendFile(identification, zip_logs);
        }

        public static string sendDBFile(string identification)
        {
            string _dbFile = Path.Combine(FolderConfig.getRootDocumentFolder(), "db_adonet2.db");
            string _dbCopyToFile = Path.Combine(FolderConfig.getTempFolder(), "db_adonet2.db");

            // File.Copy without the overwrite flag throws if the destination already exists, so a
            // copy left over from an earlier call is deleted first.
            if (File.Exists(_dbCopyToFile))
            {
                File.Delete(_dbCopyToFile);
            }

            // The copy is what gets zipped, so the archive is built from the temp-folder copy
            // rather than from the file at its usual location.
            File.Copy(_dbFile, _dbCopyToFile);

            List<string> _copyDBFile = new List<string>();
            _copyDBFile.Add(_dbCopyToFile);

            // The millisecond timestamp in the name gives each call its own archive path.
            string _zipDBFile = Path.Combine(FolderConfig.getTempFolder(), "Database" + DatabaseAccess.currentTimeMillis().ToString() + ".zip");
            createZipFile(_copyDBFile.ToArray(), _zipDBFile);

            FileInfo zipInfo = new FileInfo(_zipDBFile);
            DebugPrinter.printToConsole("ZIP File Size:" + zipInfo.Length.ToString());

            return sendFile(identification, _zipDBFile);
        }

        public static string sendFile(string identification, string sendFile)
        {
            try
            {
                // Any exception from here on, including a failed upload, is turned into a returned
                // string that starts with "Send Logs Error:". Callers can only tell failure from a
                // server reply by that prefix.
                string url = FolderConfig.getOutsideURL("https://logs.example/functions/email/sendLogFiles.php");

                // 1200000 ms is 20 minutes; MyWebClient applies it to both the request timeout and
                // the read/write timeout.
                MyWebClient c1 = new MyWebClient
                {
                    Timeout = 1200000
                };

                c1.Headers.Add("Identification", identification);
                c1.Headers.Add("Authentication", "YOUR_AUTHENTICATION_TOKEN");
                // The response bytes are decoded as ASCII, and the trimmed text is returned.
                var result = Encoding.ASCII.GetString(c1.UploadFile(url, "POST", sendFile));
                return result.Trim();
            }
            catch (Exception ee)
            {
                DebugPrinter.printToConsole("Send Logs Error:" + ee.Message);
                return "Send Logs Error:" + ee.Message;
            }
        }

        public static string zipAllLogFiles()
        {
            string _logsFolder = FolderConfig.getLogsFolder();
            List<string> _logFiles = FileManagerUtils.getFilePaths(_logsFolder);
            List<string> _logPathFiles = new List<string>();

            foreach (string _logFile in _logFiles)
            {
                // The paths from getFilePaths are joined onto the logs folder to make full paths.
                _logPathFiles.Add(Path.Combine(_logsFolder, _logFile));
            }

            string _zipLogFile = Path.Combine(FolderConfig.getTempFolder(), "Logs" + DatabaseAccess.currentTimeMillis().ToString() + ".zip");

            createZipFile(_logPathFiles.ToArray(), _zipLogFile);

            return _zipLogFile;
        }

        public static bool createZipFile(string[] paths, string target_zip)
        {
            FileStream fsOut = new FileStream(target_zip, FileMode.Create);
            ZipOutputStream zipStream = new ZipOutputStream(fsOut);

            foreach (string path in paths)
            {
                try
                {
                    // Only the last path segment becomes the entry name, after backslashes are
                    // normalised, so folder structure is dropped. Two inputs with the same file
                    // name give duplicate entry names.
                    ZipEntry newEntry = new ZipEntry(path.Replace("\\", "/").Split("/").Last());
                    zipStream.PutNextEntry(newEntry);

                    FileStream tempFileHandle = null;
                    try
                    {
                        tempFileHandle = new FileStream(path, FileMode.Open, FileAccess.Read);
                    }
                    catch (Exception ee2)
                    {
                        DebugPrinter.printToConsole("ZIP error1:" + ee2.Message);
                        // The entry was already added, so an unreadable file leaves it with no
                        // data, and the loop moves on to the next path.
                        continue;
                    }

                    // The starting value only has to be positive so the loop runs at least once.
                    // The loop ends when Read returns 0 at end of file.
                    int sourceBytes = 5;
                    byte[] buffer = new byte[50 * 1024 * 1024];//50MB

                    // A 120 MB file is copied in three reads of 50, 50 and 20 MB. A fourth read
                    // returns 0, writes nothing, and ends the loop.
                    while (sourceBytes > 0)
                    {
                        sourceBytes = tempFileHandle.Read(buffer, 0, buffer.Length);
                        zipStream.Write(buffer, 0, sourceBytes);
                    }

                    tempFileHandle.Close();
                }
                catch (Exception ee)
                {
                    DebugPrinter.printToConsole("ZIP error2:" + ee.Message);
                    return false;
                }
            }

            // The ZIP stream is closed before the file stream so the archive can finish writing
            // into it.
            zipStream.Close();
            zipStream.Dispose();
            fsOut.Close();
            fsOut.Dispose();

            zipStream = null;
            fsOut = null;

            return true;
        }

        public static bool createGZipFile(string path, string target_gzip, Action<int> progress_callback)
        {
            long source_file_len = new System.IO.FileInfo(path).Length;

            using (FileStream fsOut = new FileStream(target_gzip, FileMode.Create))
            using (GZipStream zipStream = new GZipStream(fsOut, CompressionMode.Compress, CompressionLevel.Level4, Encoding.Default))
            {
                string zip_file_name = path.Replace("\\", "/").Split("/").Last();

                try
                {
                    using (FileStream tempFileHandle = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        int source_bytes = 5;
                        long source_bytes_processed = 0;
                        byte[] buffer = new byte[50 * 1024 * 1024];//50MB

                        zipStream.FileName = zip_file_name;
                        zipStream.LastModified = DateTime.UtcNow;

                        while (source_bytes > 0)
                        {
                            source_bytes = tempFileHandle.Read(buffer, 0, buffer.Length);
                            source_bytes_processed += source_bytes;
                            // For a 200 MB file the callback receives 25, 50, 75 and 100, then 100
                            // again after the final zero-byte read. An empty file reports 100.
                            progress_callback(source_file_len > 0 ? (int)(100 * source_bytes_processed / source_file_len) : 100);
                            zipStream.Write(buffer, 0, source_bytes);
                        }
                    }
                }
                catch (Exception ee)
                {
                    DebugPrinter.printToConsole("ZIP error3:" + ee.Message);
                    return false;
                }
            }
            return true;
        }
    }

    public class MyWebClient : System.Net.WebClient
    {
        public int Timeout { get; set; }

        /// <summary>
        /// Setting AllowWriteStreamBuffering to false streams the upload body without buffering it
        /// in memory first. The cast assumes the request is an HttpWebRequest.
        /// </summary>
        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            System.Net.WebRequest lWebRequest = base.GetWebRequest(uri);
            lWebRequest.Timeout = Timeout;
            ((System.Net.HttpWebRequest)lWebRequest).ReadWriteTimeout = Timeout;
            ((System.Net.HttpWebRequest)lWebRequest).AllowWriteStreamBuffering = false;
            return lWebRequest;
        }
    }
}
