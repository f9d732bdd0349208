/*
 * Serves as the app's entry point and as the target for opened PDF and audio files and
 * debug-scheme links. On a cold start it registers itself as MRActivity.instance and runs
 * database, PDF library and server setup on a background thread while the UI thread polls for
 * completion. It then records any requested files and hands control to MRActivity, optionally
 * first recopying menu pages behind an update screen. When an MRActivity instance already exists,
 * it skips all setup and only forwards the intent's files before restarting MRActivity.
 * handleFileOpening passes file names through Settings and open streams through
 * MusicReaderApp.opened_files for MRActivity to read after it starts.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.IO;
using System.Threading;
using Xamarin.Essentials;
using AndroidX.Core.App;
using AndroidX.Activity;
using AndroidX.AppCompat.App;
using MusicReader_Common.COMMON.UTILS;
using Android.Database;
using MusicReader_Common.MEDIA;
using COMMON.UI;
using COMMON.UI.Browser;
using Android.Nfc;
using MusicReader_Common_UWP.COMMON;
using Android.Runtime;
using Android.Bluetooth;
using AndroidX.Core.Content;
using Android.Util;
using static Android.Provider.DocumentsContract;
using Android.Bluetooth.LE;
using MusicReader5;
using MusicReader5_DB;
using COMMON;
using Java.Util.Concurrent.Atomic;
using System.Security.Cryptography.X509Certificates;
using AndroidX.AppCompat.Widget;
using System.Text;

namespace MiraLix
{
    /// <summary>
    /// With SingleInstance launch mode, a repeat launch reaches OnNewIntent instead of creating a
    /// new activity; the intent filters route PDF and audio view/edit/send actions and
    /// mr.debug.app:/command links here.
    /// </summary>
    [Activity(
       LaunchMode = Android.Content.PM.LaunchMode.SingleInstance,
        Label = "MusicReader"
        , Theme = "@style/Theme.Splash"
        , MainLauncher = true
        , HardwareAccelerated = false
        , Icon = "@drawable/icon"
        , AlwaysRetainTaskState = true
        , ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Sensor
        , ExcludeFromRecents = true
        )]
    [MetaData("WindowManagerPreference:FreeformWindowSize", Value = "tablet")]
    [IntentFilter(
            new string[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit, Android.Content.Intent.ActionSend },
            Categories = new string[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
            DataMimeType = @"application/pdf")]
    [IntentFilter(
            new string[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit, Android.Content.Intent.ActionSend },
            Categories = new string[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
            DataMimeType = @"audio/*")]
    [IntentFilter(new string[] { Intent.ActionView },
      Categories = new string[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
      DataSchemes = new string[] { "mr.debug.app" },
      DataPath = "/command")]
    public class LauncherActivity : Activity
    {
        // Set in OnPause and cleared in OnResume; while true, OnCreate leaves forwarding to
        // OnResume, so a return from the background while MRActivity runs forwards the intent and
        // restarts MRActivity once.
        private bool pause = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);


            // A non-null instance means setup has already run, so the intent is only forwarded and
            // the method returns before any initialisation.
            if (MRActivity.instance != null)
            {
                if (!pause)
                {
                    handleSpecialInstructions(Intent);
                    handleFileOpening(Intent);
                    DebugPrinter.printToConsole("Already running - opening existing 1.");
                    StartMusicReader();
                }
                return;
            } else
            {
                // On a cold start only debug commands run here; file opening waits until the
                // background setup has finished.
                handleSpecialInstructions(Intent);
            }

            AppCompatDelegate.DefaultNightMode = (AppCompatDelegate.ModeNightNo);

            long start = DatabaseAccess.currentTimeMillis();
            // From here on, any later OnCreate or OnResume treats the app as running and skips
            // initialisation.
            MRActivity.instance = this;

            

            // Set by the background thread only after all three setup steps finish, including the
            // awaited server start; the loop below polls it.
            bool threadFinished = false;

            new Java.Lang.Thread(new Action(async () =>
            {
                DatabaseAccess.init();
                Com.Lormevik.Pdf.Global.Init(this, 0, "Example Vendor", "licensing@vendor.example", "YOUR_PDF_LICENSE_KEY");
                await ServerStarter.startServer();
                threadFinished = true;
            })).Start();

            // Let a thread start to clear the web cache
            // Also, check whether all menu html-pages are copied to the resource path and overwrite them if not.
            bool doUpdates = AndroidBrowser.CheckWebViewCacheNow(false);
            // Records in Settings that modules must be updated when the web view cache check asks
            // for it.
            if(doUpdates)
            {
                Settings.setInt(Settings.update_modules_now, 1);
            }


            Metronome.instance(); // Forces a load of the Metronome class
            // Blocks the UI thread in 10 ms steps, so file opening and the MRActivity start below
            // happen only after background setup.
            while (!threadFinished)
            {
                Thread.Sleep(10);
            }

            handleFileOpening(Intent);
            long startup_time = DatabaseAccess.currentTimeMillis();

            if (doUpdates)
            {
                DebugPrinter.printToConsole("DO APP UPDATE");
                // The update layout is looked up by name and shown while pages are recopied on
                // another thread; StartMusicReader is called only after every asset page has been
                // handled.
                int resID = Resources.GetIdentifier("updatescreen", "layout", PackageName);
                var view = LayoutInflater.Inflate(resID, null);
                SetContentView(view);

                new Java.Lang.Thread(new Action(() =>
                {
                    // Wipe the modules from the resources folder and copy them to there again.
                    MenuConfig.getMenuConfigJSON("screen", true);

                    // Get the list of all files in de match route
                    var paths = FileManagerUtils.getFilePathsFromAssets(MenuConfig.pages_pathname);
                    foreach (string path in paths)
                    {
                        // Copy files from the assets directory to the resources path if and only if the files do not exist already.
                        FileManagerUtils.openFileFromAssets(MenuConfig.pages_pathname + "/" + path); 
                    }
                    // FileManagerUtils.openFileFromAssets(path) will already wait if the file should be copied into the resource path.

                    StartMusicReader();

                })).Start();              
            }
            else
            {
                StartMusicReader();
            }
        }

        // Reads the action after the first "action=" up to the next "&", or to the end. For
        // example, mr.debug.app:/command?action=export&x=1 gives "export". Without "action=",
        // IndexOf returns -1, the substring starts at index 6, and the result matches neither
        // action.
        private void handleSpecialInstructions(Intent intent)
        {
            if(intent.Data == null)
            {
                return;
            }
            
            string uri = intent.Data.ToString();
            if (uri.StartsWith("mr.debug.app"))
            {
                //mr.debug.app:/command?action=export
                string toSearch = "action=";
                string toEnd = "&";
                uri = uri.Substring(uri.IndexOf(toSearch) + toSearch.Length);
                int endIndex = uri.IndexOf(toEnd);
                string action = endIndex < 0 ? uri : uri.Substring(0, endIndex);

                if (action == "export")
                {
                    // Each export goes into a new folder named with the current milliseconds, so
                    // repeated exports do not collide; any failure is only logged.
                    string sourceDirectory = FolderConfig.getRootDocumentFolder();
                    string destDirectory = Path.Combine(GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).AbsolutePath, "MusicReader Export " + DatabaseAccess.currentTimeMillis() );
                    try
                    {
                        if (!Directory.Exists(destDirectory))
                        {
                            Directory.CreateDirectory(destDirectory);
                        }
                        CopyFilesRecursively(sourceDirectory, destDirectory);
                    }
                    catch (Exception e)
                    {
                        DebugPrinter.printToConsole($"An error occurred: {e.Message}");
                    }
                }
                else if (action == "externallog")
                {
                    // Switches log storage to external and starts a new log file.
                    DebugPrinter.store_external = true;
                    DebugPrinter.toNewLog();
                }
            }
        }

        // Starts MRActivity from a background thread, then schedules Finish on the main thread so
        // this launcher closes after the handoff; it is called from both the UI thread and the
        // update thread.
        private void StartMusicReader()
        {
            new Java.Lang.Thread(new Action(() =>
            {
                StartActivity(typeof(MRActivity));
                MainThreadScheduler.schedule(() =>
                {
                    Finish();
                });

            })).Start();
        }

        // Copies depth-first: files at each level first, then each subdirectory via a recursive
        // call. For example, src/a.pdf and src/sub/b.pdf become dest/a.pdf and then
        // dest/sub/b.pdf. A missing source throws DirectoryNotFoundException, and because
        // overwrite is false an existing destination file makes CopyTo throw IOException.
        public static void CopyFilesRecursively(string sourceDirectoryPath, string destinationDirectoryPath)
        {
            var sourceDirectory = new DirectoryInfo(sourceDirectoryPath);

            if (!sourceDirectory.Exists)
            {
                throw new DirectoryNotFoundException(
                    $"Source directory does not exist or could not be found: {sourceDirectoryPath}");
            }

            var directories = sourceDirectory.GetDirectories();

            if (!Directory.Exists(destinationDirectoryPath))
            {
                Directory.CreateDirectory(destinationDirectoryPath);
            }

            foreach (var file in sourceDirectory.GetFiles())
            {
                string destFilePath = Path.Combine(destinationDirectoryPath, file.Name);
                file.CopyTo(destFilePath, overwrite: false);
            }

            foreach (var directory in directories)
            {
                string destDirPath = Path.Combine(destinationDirectoryPath, directory.Name);
                CopyFilesRecursively(directory.FullName, destDirPath);
            }
        }

        // Has three cases. A single Data URI is accepted only if its name ends in .pdf or .mp3
        // (case-insensitive); otherwise the list is cleared. Every ClipData item is accepted
        // regardless of extension. With neither, the list is cleared. Each accepted file gets a
        // ContentResolver stream keyed by its name, and the whole opened_files dictionary is
        // replaced.
        private void handleFileOpening(Intent intent)
        {
            

            if (intent.Data != null)
            {
                string fullName = getFileName(intent.Data);

                if(!(fullName.ToLower().EndsWith(".pdf") || fullName.ToLower().EndsWith(".mp3"))) { 
                    Settings.setStringArray(Settings.open_file_list_command, new string[] { });
                    return;
                }
                System.Collections.Generic.List<string> paths = new();
                paths.Add(fullName);
                Settings.setStringArray(Settings.open_file_list_command, paths.ToArray());
                MusicReaderApp.opened_files = new System.Collections.Generic.Dictionary<string, System.IO.Stream>();
                MusicReaderApp.opened_files.Add(fullName, ContentResolver.OpenInputStream(intent.Data));
                // A browser window exists only once the app is running; its middle display is
                // switched to preload/screen.htm, and on a cold start this step is skipped.
                if (BrowserWindow.hasInstance())
                {
                    BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_middle, "preload/screen.htm");
                }
            }
            else if (intent.ClipData != null && intent.ClipData.ItemCount > 0)
            {
                System.Collections.Generic.List<string> paths = new();
                MusicReaderApp.opened_files = new System.Collections.Generic.Dictionary<string, System.IO.Stream>();
                for (int i = 0; i < intent.ClipData.ItemCount; i++)
                {
                    // This should be a pdf file
                    global::Android.Net.Uri uri = intent.ClipData.GetItemAt(i).Uri;
                    string fullName = getFileName(uri);
                    paths.Add(fullName);
                    // Dictionary.Add throws ArgumentException if two clip items resolve to the
                    // same file name.
                    MusicReaderApp.opened_files.Add(fullName, ContentResolver.OpenInputStream(uri));
                }
                Settings.setStringArray(Settings.open_file_list_command, paths.ToArray());

                if (BrowserWindow.hasInstance())
                {
                    BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_middle, "preload/screen.htm");
                }
            }
            else
            {
                Settings.setStringArray(Settings.open_file_list_command, new string[] { });
            }
        }


        public string getFileName(global::Android.Net.Uri uri)
        {
            string result = null;
            if (uri.Scheme.Equals("content"))
            {
                ICursor cursor = ContentResolver.Query(uri, null, null, null, null);
                try
                {
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        result = cursor.GetString(cursor.GetColumnIndex("_display_name"));
                    }
                }
                finally
                {
                    // Closes the cursor even if reading the column throws.
                    cursor?.Close();
                }
            }
            if (result == null)
            {
                result = uri.Path;
                int cut = result.LastIndexOf('/');
                if (cut != -1)
                {
                    result = result.Substring(cut + 1);
                }
            }

            return result;
        }


        // Forwards files on resume only when the intent has Data; ClipData-only intents are not
        // re-read here. StartMusicReader then runs and pause is cleared. Without an MRActivity
        // instance, only the flag is cleared.
        protected override void OnResume()
        {
            base.OnResume();
            

            if (MRActivity.instance != null)
            {
                if (pause)
                {
                    if (Intent.Data != null)
                    {
                        // Pause director is handled in OnStart. If the application is already created, the directory will not be handled in OnStart.
                        // Therefore, handle it here.
                        handleFileOpening(Intent);
                    }
                    DebugPrinter.printToConsole("Already running - opening existing 2.");
                    StartMusicReader();
                    pause = false;
                }
            } 
            else
            {
                pause = false;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            pause = true;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Replacing Intent lets the next OnResume see this launch's data; the file list is
            // also stored right away.
            Intent = intent;
            handleFileOpening(intent);
        }
    }
}
