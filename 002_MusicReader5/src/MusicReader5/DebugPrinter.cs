/*
 * Writes log lines to a per-run file through a queue, so the caller does not wait for the file
 * write. It also registers older log files as database FileRecords and marks expired ones removed.
 * printToConsole adds lines to line_queue under lockObject; the first caller that finds no write
 * running takes the whole queue and drains it in writeToLog, which repeats until the queue is
 * empty. Console output is redirected into a MemoryStream and copied into the log before each
 * batch. toNewLog closes the current file, so the next printToConsole creates a new one named by
 * the current millisecond time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Timers;
using MusicReader5;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Essentials;
using MusicReader5_DB;

namespace MusicReader5
{
	public class DebugPrinter
	{
        /// <summary>
        /// Null means no open log file; printToConsole creates one on demand.
        /// </summary>
        static TextWriter logWriter = null;
        /// <summary>
        /// Receives Console output once createLogWriter redirects it.
        /// </summary>
        static MemoryStream consoleWriter = new MemoryStream();
        static FileStream stream = null;

        public static bool store_external = false; 

        static Object lockObject = new Object();
        static public String relative_log_path = null;

        static public List<String> line_queue = new List<string>(100);
        /// <summary>
        /// True while one drain loop owns logWriter; other callers only enqueue.
        /// </summary>
        public static bool writingInProgress = false;

        public static void toNewLog()
        {
            try
            {
                printToConsole("Switch to new log");

                // Waits a single second for a running drain; it does not loop until the drain
                // finishes.
                if (writingInProgress || line_queue.Count > 0)
                {
                    Task.Delay(1000).Wait();
                }

                lock (lockObject)
                {
                    try
                    {
                        if (logWriter != null)
                        {
                            logWriter.Dispose();
                        }
                        logWriter = null;
                        // If no log was ever created, stream is null and the resulting exception
                        // is swallowed.
                        stream.Close();
                    }
                    catch (System.Exception exc)
                    {
                        // ignore
                    }
                }

                printToConsole("Switched to new log");

            }
            catch (System.Exception ex)
            {
                printToConsole("TpoNewLog Exception:" + ex.Message + "-" + ex.StackTrace);
            }

            GC.Collect();
        }

        /// <summary>
        /// async void, so exceptions never reach the caller. Lines queued during a running drain
        /// are picked up by that drain's next pass.
        /// </summary>
        public static async void printToConsole(String text)
        {
            try
            {
                String[] text_lines = new string[0];
                lock (lockObject)
                {
                    if (logWriter == null)
                    {
                        createLogWriter();
                    }

                    line_queue.Add(text);

                    if (writingInProgress)
                    {
                        return;
                    }
                    // The flag is set inside the lock, so only one caller starts draining.
                    writingInProgress = true;

                    text_lines = line_queue.ToArray();
                    line_queue.Clear();
                }
                try
                {
                    await writeToLog(text_lines);
                }
                catch (System.Exception)
                {
                    // On failure the flag is cleared so the next call can retry; the batch already
                    // taken is lost.
                    writingInProgress = false;
                }

            }
            catch (System.Exception exc)
            {
                // ignore exceptions
            }
        }

        private static async Task writeToLog(String[] text_lines)
        {
            {

                // GetBuffer returns the internal array, which may be longer than the data, so only
                // Length bytes are decoded. SetLength(0) then empties it for the next batch.
                if (consoleWriter.Length > 0)
                {
                    byte[] data = consoleWriter.GetBuffer();
                    String consoleText = Encoding.UTF8.GetString(data, 0, (int)consoleWriter.Length);
                    consoleWriter.SetLength(0);
                    logWriter.Write(consoleText);
                }
                foreach (String text in text_lines)
                {
                    await logWriter.WriteLineAsync(text);
                }
            }
            await logWriter.FlushAsync();
            // Recurses while new lines have arrived; the flag is cleared only when the queue is
            // found empty.
            if (line_queue.Count > 0)
            {
                lock (lockObject)
                {
                    text_lines = line_queue.ToArray();
                    line_queue.Clear();


                }
                await writeToLog(text_lines);
            }
            else
            {
                writingInProgress = false;
            }
        }

        private static void createLogWriter()
        {
            // The name is the millisecond time plus ".log". relative_log_path records
            // "Logs/<name>" so updateLogsList skips the current file. CreateNew throws if the file
            // already exists.
            String log_name = DatabaseAccess.currentTimeMillis() + ".log";
            relative_log_path = System.IO.Path.Combine("Logs", log_name);
            var filename = System.IO.Path.Combine(FolderConfig.getLogsFolder(),log_name);

            if (store_external)
            {
                // External storage writes to the public Documents folder, yet relative_log_path
                // still points at the Logs path.
                string path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath;

                filename = System.IO.Path.Combine(path, log_name);
            }


            stream = new FileStream(filename, System.IO.FileMode.CreateNew);
            logWriter = new StreamWriter(stream);
            logWriter.WriteLine("LOG DATE:"+DateTime.Now.ToString());
            logWriter.WriteLine("APP VERSION:"+MusicReaderApp.version.ToString());

            String manufacturer = Android.OS.Build.Manufacturer;
            String model = Android.OS.Build.Model;

            // Example: manufacturer "Maker" with model "Maker M1" gives "MAKER M1" rather than
            // "MAKER Maker M1".
            String andrname = manufacturer.ToUpper() + " " + model;
            if (model.IndexOf(manufacturer) == 0)
            {
                andrname = model.ToUpper();
            }

            logWriter.WriteLine("ANDROID MODEL:"+andrname);

            try
            {
                // Any failure of this reflection lookup only omits the MACHINE line.
                Java.Lang.Reflect.Method method = Java.Lang.Class.ForName("Android.OS.Build").GetDeclaredMethod("getString", new[] { Java.Lang.Class.ForName("Java.Lang.String") });
                method.Accessible = true;
                String ret = method.Invoke(null, "net.hostname").ToString();

                logWriter.WriteLine("MACHINE:" +ret);
            }
            catch (System.Exception exc)
            {

            }

            // Each new log redirects Console again, into the same MemoryStream.
            Console.SetOut(new StreamWriter(consoleWriter));
        }

        public static void updateLogsList()
        {
            // Not done when logs are stored externally.
            if (store_external)
            {
                return;
            }

            String currentLogRelativePath = MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToRemote(relative_log_path);


            String[] files = System.IO.Directory.GetFiles(FolderConfig.getLogsFolder());

            // add new log files to active list and delete the obsolote ones
           
            String root_path = FolderConfig.getRootDocumentFolder();
            DatabaseActionScheduler.instance().performActionAndWait(() =>
            {

                // log files must be removed after 30 days
                long cutoff = DatabaseAccess.currentTimeMillis() - 1000l * 60 * 60 * 24 * 30;
                long lastdate = 1412899200000L;

                foreach (String log_file in files)
                {
                    // Strips root_path and the leading separator to get a root-relative path
                    // before converting it.
                    String log_file_remote_path = MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToRemote(log_file.Replace(root_path, "").Substring(1));
                    if (!log_file_remote_path.Equals(currentLogRelativePath))
                    {
                        FileRecord f = FileRecord.getFile(log_file_remote_path);
                        if (f == null)
                        {
                            // file not yet in list, create a local empty file so that the webpage read the log as not sync ended
                            try
                            {
                                // log_file is already absolute, so Path.Combine returns it
                                // unchanged.
                                System.IO.Stream stream = new FileStream(System.IO.Path.Combine(FolderConfig.getLogsFolder(), log_file), FileMode.Append);
                                TextWriter tw = new StreamWriter(stream);
                                tw.WriteLine(" ");
                                tw.Flush();
                                tw.Close();
                                stream.Close();
                            }
                            catch (System.Exception exc) { }

                            new FileRecord(log_file_remote_path, "log");
                        }
                        else
                        {
                            // file is on the list, check and see if it is obsolete
                            try
                            {
                                // Reads 13 characters from index 5, which for a path like
                                // Logs/<13-digit ms>.log is the timestamp. Names that do not parse
                                // throw and are skipped. Timestamps at or below lastdate are never
                                // marked.
                                long time_stamp = long.Parse(log_file_remote_path.Substring(5, 13));
                                if ((lastdate < time_stamp) && (time_stamp < cutoff) && (f.filename.EndsWith(".log")))
                                {
                                    f.removed = 1;
                                    f.update();
                                }
                            }
                            catch (System.Exception exc) { }
                        }
                    }
                }

                // A second pass marks any active log record not updated within one month, whether
                // or not its file still exists.
                FileRecord[] active_val = FileRecord.getActiveLogFiles();
                DateTime oneMonthAgo = DateTime.Now.AddMonths(-1);
                foreach (FileRecord fr in active_val)
                {
                    if (fr.lastupdate < oneMonthAgo)
                    {
                        fr.removed = 1;
                        fr.update();
                    }
                }
            });
        }
    }
}
