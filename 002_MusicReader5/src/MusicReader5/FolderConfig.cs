/*
 * Resolves the app's storage folders under a "docs" directory in the user's documents, and builds
 * the URLs for the website and the local web server. The root folder is computed once and cached.
 * Most folder getters create their folder on demand. On first use, the symbol folder is filled
 * from bundled PNG assets, and then its files are reconciled once per process with their
 * FileRecord entries. The authentication URL is assembled from stored settings, the local server
 * address and the shorter screen side, and it consumes a one-shot create-account flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using AWS;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using Stream = System.IO.Stream;

namespace MusicReader5
{
    public class FolderConfig
    {
        /// <summary>
        /// Static fields initialize in textual order. This field is therefore still null when
        /// symbol_path's initializer calls getRootDocumentFolder, which fills it.
        /// </summary>
        static private string documents = null; 
        static private string symbol_path = Path.Combine(getRootDocumentFolder(), "Symbols"); 
        static private bool symbols_in_db_checked = false;

        public static string getWebsiteDomain()
        {
            return getOutsideURL("https://www.sheetreader.example");
        }

        /// <summary>
        /// With MUSICREADER_SERVERS set (e.g. http://127.0.0.1:9090), an outside address is called at that
        /// base with its host as the first path part; unset, the address stays as it is.
        /// </summary>
        public static string getOutsideURL(string url)
        {
            string servers = System.Environment.GetEnvironmentVariable("MUSICREADER_SERVERS");
            if (string.IsNullOrEmpty(servers))
            {
                return url;
            }
            // Trailing slashes are trimmed from the base, and everything up to and including "://"
            // is removed from the address. The host and path are then appended after a single "/".
            return servers.TrimEnd('/') + "/" + url.Substring(url.IndexOf("://") + 3);
        }

        public static String getRootDocumentFolder()
        {
            if (documents != null)
            {
                return documents;
            }

            // MyDocuments is requested with the Create option, and the "docs" subfolder is created
            // explicitly. The cached path therefore names an existing directory.
            documents = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.Create), "docs");
            Directory.CreateDirectory(documents);
            return documents;
        }

        public static String getAbsolutePath(String relative)
        {
            String seperator = Path.DirectorySeparatorChar.ToString() ?? "";
            // Both slash styles in the root and in the relative part are converted to the platform
            // separator before combining. Under Path.Combine, a rooted relative argument replaces
            // the root.
            return Path.Combine(getRootDocumentFolder().Replace("/", seperator).Replace("\\", seperator), relative.Replace("/", seperator).Replace("\\", seperator));
        }

        public static String getSheetMusicFolder()
        {
            String root = getRootDocumentFolder();
            // Unlike the Recording and Settings getters, this one returns the path without
            // creating the folder.
            return Path.Combine(root, "Sheet Music");
        }

        public static String getRecordingFolder()
        {
            String root = getRootDocumentFolder();
            String path = Path.Combine(root, "Recording");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static String getSettingFolder()
        {
            String root = getRootDocumentFolder();
            String path = Path.Combine(root,"Settings");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        public static string getAssetsCacheFolder()
        {
            // Lives in the activity's cache directory, not under the documents root, so
            // MRActivity.instance must already be set.
            string tempDir = Path.Combine(MRActivity.instance.CacheDir.AbsolutePath, "AssetsTemp");

            Directory.CreateDirectory(tempDir);
            return tempDir;
        }

        public static String getSymbolFolder()
        {
            initSymbolFolder();
            return symbol_path;
        }

        public static String getSymbolUsedFolder()
        {
            String root = getRootDocumentFolder();
            String path = Path.Combine(root, "InsertedSymbols");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }


        /// <summary>
        /// Copying from assets blocks the caller through Wait. The async helper contains no awaits,
        /// so it finishes synchronously.
        /// </summary>
        public static void initSymbolFolder()
        {
            if (!symbolsFolderInitialized())
            {
                initSymbolsFolder().Wait();
            }

            // The database check runs once per process, even if the folder was already there.
            if (symbols_in_db_checked) return;
            symbols_in_db_checked = true;

            // Each local symbol file is mapped to its remote "Symbols/…" name. An unknown file
            // gets a new png FileRecord. A removed record is revived with a UTC timestamp.
            // Otherwise the stored size is updated only when it differs from the size on disk.
            foreach(String sym in FileManagerUtils.getFilePaths(symbol_path))
            {
                String synced = Path.Combine("Symbols", sym);
                synced = FileManagerUtils.convertToRemote(synced);
                FileRecord f = FileRecord.getFile(synced);
                if (f == null)
                {
                    f = new FileRecord(synced, "png");
                }
                else
                {
                    if (f.removed > 0)
                    {
                        f.removed = 0;
                        f.lastupdate = DateTime.Now.ToUniversalTime();
                        f.update();
                    }
                    else
                    {
                        // The local size is narrowed to int before it is compared with the record.
                        int filesize = (int)S3FileSync.getLocalFileSize(synced);
                       if (f.filesize != filesize)
                       {
                           f.filesize = filesize;
                           f.update();
                       }
                    }
                }
            }
        }

       public static String getLogsFolder()
       {
           String root = getRootDocumentFolder();
           String path = Path.Combine(root, "Logs");
           Directory.CreateDirectory(path);

           return path;
       }

       public static String getTempFolder()
       {
           String root = getRootDocumentFolder();
           String path = Path.Combine(root, "Temp");

           Directory.CreateDirectory(path);

           return path;
       }

        public static string auth_end_url = getWebsiteDomain() + "/session.php";


        public static string getAuthURL(string loginType = null, string accountAction = null, string emailAddress=null)
        {
            if (loginType == null)
            {
                // Only this fallback is URL-encoded. A loginType passed by the caller is inserted
                // as given.
                loginType = WebUtility.UrlEncode(Settings.getString(Settings.login_type_string, ""));
            }

             // The localhost parameter carries the local server's address and port, so the page
             // can point back to this app's server.
             String auth_url = FolderConfig.getWebsiteDomain() + "/authenticate.php?local=yes&loginType="+loginType+"&name=" + WebUtility.UrlEncode(Settings.getString(Settings.user_name_string, ""))+
                   "&email="+ WebUtility.UrlEncode(Settings.getString(Settings.user_email_string, ""))+ "&localhost="+ WebUtility.UrlEncode("http://"+ServerStarter.ipAddress+":" + ServerStarter.port)+
                   "&loginTypeParams="+ WebUtility.UrlEncode(Settings.getString(Settings.login_type_params_string, ""))+
                   "&loginCredentials="+ WebUtility.UrlEncode(Settings.getString(Settings.aws_loginCredentials_string, ""))  ; 
             if (accountAction != null)
             {
                 // With an account action, the whole query is replaced. Only the action, login
                 // type, email and local server address are sent, and the name and credential
                 // parameters are dropped.
                 auth_url = FolderConfig.getWebsiteDomain() + "/authenticate.php?local=yes&action="+accountAction+"&action_login_type="+loginType+"&login_email="
                            +WebUtility.UrlEncode(emailAddress)+ "&localhost="+ WebUtility.UrlEncode("http://" + ServerStarter.ipAddress + ":" + ServerStarter.port);
             }

            Cocos2D.CCSize ws = BrowserWindow.Instance().calculateScreenSize(false);
            double side = Math.Min(ws.Width,ws.Height);
             // The shorter screen side is sent rounded. For example, 1920x1080 gives
             // screen_side=1080.
             auth_url = auth_url + "&screen_side=" + Math.Round(side);

             // The create-account flag is consumed here: it is appended at most once and then
             // reset to 0 unconditionally, so only the next call sees it.
             if (Settings.getInt(Settings.auth_create_account_boolean, 0) == 1)
             {
                 auth_url += "&action=create_account";
             }

            Settings.setInt(Settings.auth_create_account_boolean, 0);


             return auth_url;
        }


       public static string getBrowserHomepage()
       {
           string homepage = getHomepage();
           if (Settings.isFirstStart())
           {
               // Appending with "&" relies on getHomepage's default query string.
               // getHomepage(false) ends in "/" and has no query.
               homepage +="&page=setup/screen.htm";
           }
           else
           {
               homepage += "&page=preload/screen.htm"; 
           }
           return homepage;
       }

       public static string getHomepage(bool screensize = true)
       {
           string ip = ServerStarter.ipAddress;
           if (screensize)
           {
               Cocos2D.CCSize ws = BrowserWindow.Instance().calculateScreenSize(false);
               double side = Math.Min(ws.Width, ws.Height);
               return "http://" + ip + ":" + ServerStarter.port + "/?screen_side=" + Math.Round(side);
           }
           return "http://" + ip + ":" + ServerStarter.port + "/";
       }
       public static string getBrowserModuleStartpage()
       {
           return getHomepage() + "&nomenu=yes&page=" + WebUtility.UrlEncode("PAGES/browser/homepage/screen.htm");
       }
       public static string getWaitPage()
       {
           string ip = ServerStarter.ipAddress;
           return "http://" + ip + ":" + ServerStarter.port +"/wait.htm";
       }

       public static string getStartPDF()
       {
           return "Dummy.pdf";
       }

       public static string getErrorPDF()
       {
           return "Error.pdf";
       }

       public static Boolean symbolsFolderInitialized()
       {
           // Any existing file or directory at the path counts as initialized, and copying is then
           // skipped.
           return File.Exists(symbol_path) || Directory.Exists(symbol_path);
       }

       private static async Task initSymbolsFolder()
       {
           if (symbolsFolderInitialized())
           {
               return;
           }

           String rel_folder = symbol_path.Replace(FolderConfig.getRootDocumentFolder(), "");
           if (rel_folder.StartsWith("\\") || rel_folder.StartsWith("/"))
           {
               rel_folder = rel_folder.Substring(1);
           }

           // Creates only the top symbol folder. Subfolders are created while copying.
           new Java.IO.File(symbol_path).Mkdir();

           copyFromAssetsPath(symbol_path, "");
       }

       /// <summary>
       /// Recursively copies the bundled assets under "images/symbols" into symFolder. Any entry
       /// not ending in ".png" is treated as a subfolder and descended into, with path growing by
       /// one segment. For example, an entry "a" leads to currfolder "images/symbols/a" and path
       /// "/a/", and "x.png" in it is written below symFolder at "/a/x.png".
       /// </summary>
       private static void copyFromAssetsPath(String symFolder, String path)
       {
           byte[] buffer = new byte[10 * 1024];
           Stream i = null;
           Java.IO.OutputStream o = null;
           String currfolder = "images/symbols";
           if (path != null && path.Length > 0)
           {
               currfolder += path;
               path += "/";
           }
           else
           {
               path = "/";
           }

           foreach (String file in Microsoft.Xna.Framework.Game.Activity.Assets.List(currfolder))
           {
               if (!file.ToLower().EndsWith(".png"))
               {
                   String nextpath = path + file;
                   copyFromAssetsPath(symFolder, nextpath);
                   continue;
               }
               i = Microsoft.Xna.Framework.Game.Activity.Assets.Open(currfolder + "/" + file);
               String target = symFolder + "/" + path + file;
               new Java.IO.File(symFolder + "/" + path).Mkdirs();
               Java.IO.File tfile = new Java.IO.File(target);
               tfile.CreateNewFile();
               o = new Java.IO.FileOutputStream(tfile);

               int read;
               // Copies in 10 KB chunks until Read returns 0 at the end of the asset stream.
               while ((read = i.Read(buffer, 0, buffer.Length)) != 0)
               {
                   o.Write(buffer, 0, read);
               }

               o.Flush();
               o.Close();
               i.Close();
               i = null;
               o = null;
           }
       }
    }
}
