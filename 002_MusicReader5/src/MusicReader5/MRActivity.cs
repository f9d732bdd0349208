/*
 * Hosts the music reader's game view and embedded browser in one activity, and connects them to
 * Android lifecycle, permission, result and intent callbacks. OnCreate runs startLoading.
 * startLoading clears cookies, prepares the browser, shows a splash image, then adds the game's
 * render view on top and starts the game. setupRedirectMethods installs callbacks that tie pen,
 * key and touch input to annotation modes and AppControl. Static fields (instance, bundle,
 * camera_request) and MyWebChromeClient's upload callback carry state between the browser code and
 * these callbacks. Incoming intents are checked for cloud-storage OAuth redirects, and each intent
 * is processed once.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using Android.App;
using Android.Webkit;
using Android.Views;
using Android.Widget;
using Android.OS;
using Microsoft.Xna.Framework.Graphics;
using Cocos2D;
using AndroidX.AppCompat.App;
using System.Diagnostics;
using Android.Content;
using Android.Net;
using Android.Graphics;
using Java.Lang;
using MiraLix;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using COMMON.UI;
using COMMON.FUNCTION.CLOUD;
using COMMON.FUNCTION;
using COMMON.UI.Browser;
using MusicReader5;
using Java.IO;
using Android.Runtime;
using Xamarin.Essentials;
using Uri = Android.Net.Uri;

namespace MusicReader5 {

    [Activity(Label = "MusicReader5"
        , Exported = true
        , MainLauncher = false
        , Icon = "@drawable/icon"
        , Theme = "@style/Theme.Splash"
        , AlwaysRetainTaskState = true
        , LaunchMode = Android.Content.PM.LaunchMode.SingleInstance
        , HardwareAccelerated = true
        , SupportsPictureInPicture = false
        , ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Navigation | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize
        , ScreenOrientation = Android.Content.PM.ScreenOrientation.Sensor
        , ResizeableActivity = true
        )]
    [MetaData("WindowManagerPreference:FreeformWindowSize", Value = "maximize")]
    [IntentFilter(new[] { Intent.ActionView }
                , Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }
                , DataSchemes = new[] {
            "com.ralnetro.musicreader5",
            "msauth.com.musicreader.oauth"
            })]
    public class MRActivity : Microsoft.Xna.Framework.AndroidGameActivity, AndroidX.Core.App.ActivityCompat.IOnRequestPermissionsResultCallback {

        // instance is set before base.OnCreate, so code reached during base setup or startLoading
        // can already use MRActivity.instance; loaded only becomes true after startLoading
        // returns, which keeps OnConfigurationChanged from driving the director earlier.
        protected override void OnCreate(Bundle b) {
            RequestWindowFeature(WindowFeatures.NoTitle);
            instance = this;
            bundle = b;         
            base.OnCreate(bundle);
            this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);            
            AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
            startLoading();
            loaded = true;
            EnableImmersiveMode();
        }
        // The flags hide the status and navigation bars, with sticky immersive behaviour;
        // OnWindowFocusChanged calls this again, because the bars can come back after focus is
        // lost.
        public void EnableImmersiveMode() {            
            int flags = (int)(SystemUiFlags.LayoutStable
                        | SystemUiFlags.LayoutFullscreen
                        | SystemUiFlags.Fullscreen
                        | SystemUiFlags.ImmersiveSticky
                        );
            this.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
        }
        // t1, t2 and t3 split the startup time in two: cookie clearing, browser creation and
        // splash setup, then browser navigation and game startup.
        void startLoading() {
            long t1 = DatabaseAccess.currentTimeMillis();
            clearCookiesAndCache(this);
            BrowserWindow.Instance().createBrowserObject().Wait();
            setupRedirectMethods();

            // load splash screen
            int id = Resources.GetIdentifier("launcher_normal", "drawable", PackageName);
            // The splash image is the first child of windowLayout, so the game view added later is
            // drawn above it until removeSplashWhiteScreen takes it out.
            splashView = new ImageView(ApplicationContext);
            splashView.SetBackgroundResource(id);
            splashView.SetBackgroundColor(Color.White);
            windowLayout = new FrameLayout(this);
            windowLayout.AddView(splashView);
            SetContentView(windowLayout); // just splash screen for now
            SetTheme(16974120);  // After the initialization set the normal application theme             
            long t2 = DatabaseAccess.currentTimeMillis();

            DebugPrinter.printToConsole("Loading Test1");

            // Blocking on Wait keeps the browser object ready before openURL loads the configured
            // home page.
            BrowserWindow browser = BrowserWindow.Instance();
            browser.createBrowserObject().Wait();
            browser.openURL(FolderConfig.getBrowserHomepage());


            DebugPrinter.printToConsole("Loading Test2");

            // set up the music reader game
            game = new MusicReaderGame();

            DebugPrinter.printToConsole("Loading Test3");

            // set up XNA integration -- renderer view
            _view = (Android.Views.View)game.Services.GetService(typeof(Android.Views.View));
            _view.SetBackgroundColor(Color.White);

            windowLayout.AddView(_view);

            DebugPrinter.printToConsole("Loading Test4");

            // The nested schedule makes the view turn transparent in a later scheduled pass than
            // the outer callback, so it stays white through the first frames and then lets layers
            // behind it show through.
            MainThreadScheduler.schedule(() => {
                MainThreadScheduler.schedule(() => {
                    _view.SetBackgroundColor(Color.Transparent);
                });            
            });        
            game.Run();
            DebugPrinter.printToConsole("Loading Test5");
            AlteLorDirect.init();

            DebugPrinter.printToConsole("Loading Test6");

            long t3 = DatabaseAccess.currentTimeMillis();
            DebugPrinter.printToConsole("test2");
            System.Console.WriteLine("Startup2 Delay:" + (t2 - t1).ToString() + "-" + (t3 - t2).ToString());
        }

        bool firstResume = true;

        // previousMode is a local shared by the enablePen and disablePen lambdas: -1 means no mode
        // is saved, and any other value is the annotation mode in use before the pen took over.
        void setupRedirectMethods() {

            int previousMode = -1;

            // Pen Activate:                    

            Microsoft.Xna.Framework.Input.Mouse.enablePen = (activateMenu) => {
                AppControl.resumeFor(AppControl.resumeTime);
                // Read before activatePen, which may already switch the mode for the pen.
                int currentModeCode = Settings.getInt(Settings.annotation_mode_int, -1);
                game.activatePen(activateMenu);
                // The mode is switched when activatePen leaves the edit menu closed, or when an
                // eraser arrives while the mode is not yet eraser.
                if (!game.editMenuActivated() || (Microsoft.Xna.Framework.Input.Mouse.isEraser && currentModeCode != Settings.annotation_mode_eraser)) {
                    if (Microsoft.Xna.Framework.Input.Mouse.isEraser) {
                        // Only the first switch saves a mode, so toggling between pen and eraser
                        // keeps the original. Example: mode 3, then pen (previousMode 3, pencil),
                        // then eraser (still 3, eraser), then disablePen restores 3. If the mode
                        // was already the target, nothing is saved and nothing is restored later.
                        if (previousMode == -1 && currentModeCode != Settings.annotation_mode_eraser) previousMode = currentModeCode;
                        Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_eraser);
                    }
                    else {
                        if (previousMode == -1 && currentModeCode != Settings.annotation_mode_pencil) previousMode = currentModeCode;
                        Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
                    }
                }                
            };


            Microsoft.Xna.Framework.Input.Mouse.disablePen = () => {
                // The restore is wrapped in an unstarted Task handed to deactivatePen, so
                // previousMode is restored and reset only when the game runs that task.
                game.deactivatePen(new Task( () => {
                    if (previousMode != -1) {
                        Settings.setInt(Settings.annotation_mode_int, previousMode);
                        previousMode = -1;
                    }
                }));
            };
            Microsoft.Xna.Framework.Game.keyPressAction = () => {
                // Register the key state change
                CCDirector.SharedDirector.KeyboardDispatcher.DispatchKeyboardState();
                AppControl.resumeFor(AppControl.resumeTime);
            };
            Microsoft.Xna.Framework.Game.touchAction = () => {
                AppControl.resumeFor(AppControl.resumeTime);
            }; 
        }

        MusicReaderGame game;


        View _view;

        // Static so browser and other code can reach the running activity and its creation bundle;
        // they are set on each OnCreate.
        public static Android.App.Activity instance = null;
        public static Bundle bundle;
        bool loaded = false;


        // Request code matched in OnRequestPermissionsResult; camera_request must hold the pending
        // web permission request before the result arrives, because both branches use it.
        public static int MY_PERMISSION_REQUEST_CAMERA = 7;
        public static PermissionRequest camera_request;
        View splashView;
        public FrameLayout windowLayout;

        // Safe to call more than once: after the first call splashView is null and nothing is
        // removed.
        public void removeSplashWhiteScreen() {
            if (splashView != null) windowLayout.RemoveView(splashView);
            splashView = null;
        }

        // Downloads the PDF to a temporary file, then hands it to the system print service through
        // PrintDocumentAdapter.
        public async Task printPDFURL(string url) {
            DebugPrinter.printToConsole("printPDFURL1");
            Java.IO.File file = await downloadURL(url);
            DebugPrinter.printToConsole("printPDFURL2");
            Android.Print.PrintManager printManager = (Android.Print.PrintManager)GetSystemService(Context.PrintService);
            string jobName = "application_name Document";
            printManager.Print(jobName, new PrintDocumentAdapter(this, file), null);
            DebugPrinter.printToConsole("printPDFURL3");
        }

        // Only a 200 response produces a file: the whole body is read into memory and written to a
        // temp file whose name ends in music.pdf. Other status codes, timeouts after 15 seconds
        // and exceptions return null.
        private async Task<Java.IO.File> downloadURL(string url) {
            DebugPrinter.printToConsole("DownloadURL:" + url);
            var httpClient = new HttpClient {
                Timeout = TimeSpan.FromSeconds(15)
            };
            try {
                using (var httpResponse = await httpClient.GetAsync(url)) {
                    if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK) {
                        var image = await httpResponse.Content.ReadAsByteArrayAsync();
                        Java.IO.File file = Java.IO.File.CreateTempFile("downloaded", "music.pdf");
                        file.CreateNewFile();
                        FileOutputStream output = new FileOutputStream(file);
                        output.Write(image, 0, image.Length);
                        output.Close();
                        return file;
                    }
                    else return null;
                }
            }
            catch (System.Exception e) {
                DebugPrinter.printToConsole(e.Message + "-" + e.StackTrace);
                return null;
            }
        }
             

        // Only the camera request is handled here; it grants the camera when the web page asked
        // for it, or denies the request when the result is empty or refused. Every other request
        // code goes to Xamarin.Essentials.
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) {
             if (requestCode == MY_PERMISSION_REQUEST_CAMERA) {
                 if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted) {
                     MyWebChromeClient.grantCamera(camera_request);
                 }
                 else {
                     camera_request.Deny();
                 }
             }
             else {
                Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
             }
        }


        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent) {
            // The browser's file-chooser callback must receive exactly one value and then be
            // cleared, or later file inputs will not open; every path below either returns before
            // using it or clears it after use.
            if (requestCode == MyWebChromeClient.FILECHOOSER_RESULTCODE) {
                if (null == MyWebChromeClient.mUploadMessage)
                    return;
                // -1 is Activity.RESULT_OK, so a cancelled result or a missing intent gives a null
                // single result.
                Java.Lang.Object result = intent == null || (int)resultCode != -1 ? null : intent.Data;
                try {
                    // With no single URI and no ClipData there is nothing to upload: the browser
                    // gets null plus the page's cancel hook, and the callback is cleared.
                    if (result == null && (intent == null || intent.ClipData == null)) {
                        MyWebChromeClient.mUploadMessage.OnReceiveValue(result);
                        BrowserWindow.Instance().doJavascript("androidFileChooserCancel()");
                        MyWebChromeClient.mUploadMessage = null;
                        return;
                    }
                    Uri[] uris = { };
                    // ClipData carries multi-selection results and is preferred over intent.Data.
                    // With neither, uris stays empty and an empty array is passed on.
                    if (intent.ClipData != null) {
                        uris = new Uri[intent.ClipData.ItemCount];
                        for (int i = 0; i < intent.ClipData.ItemCount; i++) {
                            uris[i] = intent.ClipData.GetItemAt(i).Uri;
                        }
                    }
                    else if (intent.Data != null) {
                        uris = new Uri[1];
                        uris[0] = intent.Data;
                    }
                    //Find overwrite URIs (Google Drive Legacv does not always work properly for some reason) - change to local file.                            
                    for (int i = 0; i < uris.Length; i++) {
                        Uri uri = uris[i];
                        // URIs from these document-provider authorities are replaced by file URIs
                        // of local copies; if copying fails, getLocalURi returns the original URI
                        // unchanged.
                        if ("com.google.android.apps.docs.storage" == uri.Authority || "com.google.android.apps.docs.storage.legacy" == uri.Authority) {                            
                            uris[i] = getLocalURi(this, uri);                                                        
                        }
                    }

                    MyWebChromeClient.mUploadMessage.OnReceiveValue(uris);


                }
                catch (Java.Lang.Exception e) {
                    // If reading or copying throws, the browser still receives a value (the single
                    // URI or null), so the callback is never left unanswered.
                    MyWebChromeClient.mUploadMessage.OnReceiveValue(result);
                }
                catch (System.Exception e) {
                    MyWebChromeClient.mUploadMessage.OnReceiveValue(result);
                }
                MyWebChromeClient.mUploadMessage = null;
            }
        }

        // Copies a content URI into the app temp folder under the provider's display name and
        // returns a file URI to the copy. Example: a document named score.pdf becomes a file URI
        // for score.pdf in the temp folder. Any Java exception returns the input URI instead.
        public static Uri getLocalURi(Context context, Uri uri) {
            ContentResolver cr = context.ContentResolver;
            try {
                string type = cr.GetType(uri);
                var c = cr.Query(uri, null, null, null, null);
                var nameIndex = c.GetColumnIndex(Android.Provider.OpenableColumns.DisplayName);
                var sizeIndex = c.GetColumnIndex(Android.Provider.OpenableColumns.Size);
                c.MoveToFirst();
                string filename = c.GetString(nameIndex);
                string size = Java.Lang.Long.ToString(c.GetLong(sizeIndex));
                using (var inputStream = cr.OpenInputStream(uri)) {
                    Java.IO.File tempFile = new Java.IO.File(System.IO.Path.Combine(FolderConfig.getTempFolder(), filename));
                    tempFile.CreateNewFile();
                    // The copy is marked for deletion when the VM exits, so temp copies do not
                    // build up across runs.
                    tempFile.DeleteOnExit();

                    using (var outputStream = new FileOutputStream(tempFile)) {
                        CopyStream(inputStream, outputStream);
                        return Uri.FromFile(tempFile);
                    }
                }
            }
            catch (Java.Lang.Exception e) {
                DebugPrinter.printToConsole("urgetLocalURi Error:" + e.Message);
                return uri;
            }
        }

        // Copies in 4096-byte chunks until Read returns 0, then flushes and closes both streams.
        private static void CopyStream(System.IO.Stream istr, FileOutputStream ostr) {
            const int bufferSize = 4096;
            try {
                var buffer = new byte[bufferSize];
                var read = 1;
                while (read > 0) {
                    read = istr.Read(buffer);
                    if (read > 0) ostr.Write(buffer, 0, read);
                }
                ostr.Flush();
                istr.Close();
                ostr.Close();
            }
            catch (Java.Lang.Exception e) {
                DebugPrinter.printToConsole("Copy Steam Error: " + e.Message);
            }

        }       

        // Because the attribute lists orientation, size and layout changes in
        // ConfigurationChanges, Android calls this instead of recreating the activity, so the game
        // has to be given the new display size here.
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) {
            DebugPrinter.printToConsole("OnConfigurationChanged");
            GetDisplaySize(out int width, out int height);

            game.ConfigurationChanged(width, height);
            // Before startup finishes only the game is told the size; afterwards a screen update
            // is forced and the director and display mode are woken and refreshed.
            if (loaded) {
                MusicReaderGame.processScreenUpdate = true;
                Cocos2D.CCDirector.SharedDirector.Resume();
                DisplayMode.currentMode().update();
                AppControl.resumeFor(1000);
            }            
            base.OnConfigurationChanged(newConfig);            
            return;
        }

        protected override void OnResume() {
            AuthenticationHandler.delayAuthentication();
            // The first resume follows OnCreate, which already did the startup work, so logging
            // and the server start are skipped on it.
            if (!firstResume) {
                DebugPrinter.printToConsole("RESUME APP");
                if (!loaded) ServerStarter.startServer();
                DebugPrinter.toNewLog();
            }
            firstResume = false;                    
            AppControl.resumeFor(AppControl.resumeTime);
            base.OnResume();
        }

        // With SingleInstance launch mode, later redirects reach the running activity here rather
        // than creating a new one.
        protected override void OnNewIntent(Intent intent) {
            CheckIntent(intent);
        }

        private void CheckIntent(Intent intent) {
            // The USED_INTENT extra marks a redirect as handled, so OnStart seeing the same launch
            // intent again does not process the OAuth result twice.
            if (intent != null && intent.DataString != null && CloudStorage.isRedirectURL(intent.DataString) && !intent.HasExtra("USED_INTENT")) {
                CloudStorage.processOAuthResultWithService(new System.Uri(intent.DataString));
                intent.PutExtra("USED_INTENT", true);
            }
        }        
 
        protected override void OnStart() {
            base.OnStart();
            CheckIntent(this.Intent);
        }

        // The returned width and height come from GetRectSize; the real display size is only
        // logged.
        public void GetDisplaySize(out int width, out int height) {
            Point screen_coordinates = new Point();
            var tmp_disp = this.WindowManager.DefaultDisplay;
            tmp_disp.GetRealSize(screen_coordinates);
            System.Console.WriteLine("Default Real Size: " + screen_coordinates);
            Android.Graphics.Rect displayRectangle = new Android.Graphics.Rect();
            tmp_disp.GetRectSize(displayRectangle);
            System.Console.WriteLine("Default Rect Size: " + displayRectangle);
            width = displayRectangle.Width();
            height = displayRectangle.Height();
        }

        public override void OnWindowFocusChanged(bool hasFocus) {
            base.OnWindowFocusChanged(hasFocus);
            if (hasFocus) EnableImmersiveMode();
        }

        public void clearCookiesAndCache(Context context) {
            try {
                // All cookies and session cookies are removed before the browser is created, so
                // each launch starts without earlier web logins. Errors are ignored so that
                // startup goes on.
                CookieSyncManager cookieSyncMngr = CookieSyncManager.CreateInstance(context);
                cookieSyncMngr.StartSync();
                CookieManager cookieManager = CookieManager.Instance;
                cookieManager.RemoveAllCookie();
                cookieManager.RemoveSessionCookie();
                cookieSyncMngr.StopSync();
                cookieSyncMngr.Sync();
            }
            catch (System.Exception e) {
            }

        }
                
        protected override void OnPause() {            
            DebugPrinter.printToConsole("PAUSE APP");
            AppControl.pause();
            base.OnPause();
        }

        // The log is rolled over and the app paused before the game exits; base.OnDestroy runs
        // last.
        protected override void OnDestroy() {
            DebugPrinter.printToConsole("CLOSING APP");
            DebugPrinter.toNewLog();
            AppControl.pause();
            game.Exit();
            base.OnDestroy();
        }

        // base.OnBackPressed is never called, so Back does not close the activity. It only steps
        // the browser's display mode down.
        public override void OnBackPressed() {
            DebugPrinter.printToConsole("Blocked Back Button");
            if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_middle)) {
                BrowserWindow.Instance().hideBrowser();
            }
            // This is a separate if rather than else-if, so if hideBrowser leaves the browser in
            // display_hidden, the same press also moves it to display_menu.
            if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_hidden)) {
                BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu, null); // Hides the browser in big screen size
            }
        }
    }
}
