/*
 * Keeps a registry of named commands that the app can run from anywhere, each pairing a display
 * name with a parameterless delegate. Each static readonly MyAction field registers itself in
 * Actions.all as it is constructed, so the list holds the actions in declaration order.
 * getJavascriptArray turns that list into object-literal text that maps camel-case keys to the
 * names. The delegates mostly forward to singletons: the current DisplayMode for paging and
 * redraws, BrowserWindow and AuthenticationWindow for which HTML screen is shown in which slot,
 * the edit views, the media tools and the library sync. Several delegates hand work to
 * MainThreadScheduler or CCTask, and the async ones are async lambdas converted to Action, so
 * invoking them returns before their awaited steps complete.
 */
using System;
using MusicReader5;
using Commons.Music.Midi;

using COMMON.COMMON;
using COMMON.UTILS;
using COMMON.UI.Browser;
using COMMON.VIEW.DisplayMode.Controllers;
using MusicReader5_DB;

using Settings = MusicReader_Common.COMMON.UTILS.Settings;
using COMMON.UI;
using MusicReader_Common.COMMON;
using MusicReader_Common.MEDIA;

using Cocos2D;

namespace MusicReader5
{
	public class Actions
	{
		/// <summary>
		/// Must stay declared above every MyAction field. Static initializers run in text order and
		/// each MyAction constructor appends to this list, so a later initialization would leave
		/// the constructors with a null list. Entries keep declaration order, and repeated names
		/// are not checked.
		/// </summary>
		public static System.Collections.Generic.List<MyAction> all = new System.Collections.Generic.List<MyAction>();


        /// <summary>
        /// Builds the text of a JavaScript object literal, not an array. Each action adds key:
        /// 'Name', where the key is the name with spaces removed and its first letter lowercased.
        /// For example, "Page Next Full Turn" gives pageNextFullTurn: 'Page Next Full Turn'
        /// followed by a comma and newline. Every entry, the last one included, keeps that trailing
        /// comma, and an empty list yields just {}.
        /// </summary>
        public static string getJavascriptArray()
        {
            string result = "{";
            foreach(MyAction action in all)
            {
                result = result + firstLower(action.name.Replace(" ","")) + ": \'" + action.name + "\',\n";
            }
            result = result + "}";
            return result;
        }
        /// <summary>
        /// Lowercases only the first character and keeps the rest, so "PageNext" gives "pageNext".
        /// The string needs at least one character, because Substring(0, 1) throws on an empty
        /// string.
        /// </summary>
        public static string firstLower(string v)
        {
            return v.Substring(0, 1).ToLower() + v.Substring(1);
        }
        /// <summary>
        /// Starts true so that the very first Page Reload only reschedules itself. It is static, so
        /// this happens once per process, not once per file.
        /// </summary>
        private static bool fistPageReload = true;
        /*Viewer*/

        public static readonly MyAction resumeAppControl = new MyAction("AppControl Resume", () => {
            AppControl.resumeFor(AppControl.resumeTime);
        });

        /// <summary>
        /// The first call clears the flag, hands this same delegate to MainThreadScheduler and
        /// returns, and the rescheduled run then does the real reload. Referring to PageReload
        /// inside its own lambda works because the body only runs after the field has been
        /// assigned.
        /// </summary>
        public static readonly MyAction PageReload = new MyAction("Page Reload", () => {
            if (fistPageReload)
            {
                fistPageReload = false;
                MainThreadScheduler.schedule(PageReload.action);
                return;
            }
            // Raises the game's screen-update flag before the cache reset, and queues the redraw
            // on the main thread instead of running it here.
            MusicReaderGame.processScreenUpdate = true;
            PlayListManager.getCurrentFile().resetCache(false,true);
            MainThreadScheduler.schedule(() =>
            {
                DisplayMode.currentMode().update();
            });
        });

        /// <summary>
        /// Unlike Page Reload, this passes true as the first resetCache argument and calls update
        /// directly on whichever thread invoked the action, with no deferral and no screen-update
        /// flag.
        /// </summary>
        public static readonly MyAction FileReload = new MyAction("File Reload", () => {
            PlayListManager.getCurrentFile().resetCache(true,true);
            DisplayMode.currentMode().update();
        });





        /*Viewer: Page Navigation*/
        public static readonly MyAction PageNext = new MyAction("Page Next", () => {
            DisplayMode.currentMode().nextPage();
        });

        /// <summary>
        /// Both jumps ask the current mode for its own boundary page, so the target depends on
        /// which display mode is active at call time.
        /// </summary>
        public static readonly MyAction PageFirst = new MyAction("Page First", () => {
            DisplayMode.currentMode().toPage(DisplayMode.currentMode().getStartPage());
        });

        public static readonly MyAction PageLast = new MyAction("Page Last", () => {
            DisplayMode.currentMode().toPage(DisplayMode.currentMode().getEndPage());
        });

        public static readonly MyAction PageNextFullTurn = new MyAction("Page Next Full Turn", () => {
            DisplayMode.currentMode().nextFullPage();
        });

        public static readonly MyAction PagePrevious = new MyAction("Page Previous", () => {
            DisplayMode.currentMode().previousPage();
        });

        /*Menu*/
        public static readonly MyAction FullMenuOpen = new MyAction("Full Menu Open", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "menu/screen.htm");
        });

        /// <summary>
        /// The drawings, text and symbols views take two booleans and are switched on with true,
        /// true and off with false, false, while the bookmark and setting views take one.
        /// </summary>
        public static readonly MyAction AnnotationsEditOn = new MyAction("Annotations Edit On", () => {
            DrawingsView.enableEdit(true, true);
        });

        public static readonly MyAction AnnotationsEditOff = new MyAction("Annotations Edit Off", () => {
            DrawingsView.enableEdit(false, false);
        });

        public static readonly MyAction TextEditOn = new MyAction("Text Edit On", () => {
            TextView.enableEdit(true, true);
        });

        public static readonly MyAction TextEditOff = new MyAction("Text Edit Off", () => {
            TextView.enableEdit(false,false);
        });

        public static readonly MyAction SymbolEditOn = new MyAction("Symbol Edit On", () => {
            SymbolsView.enableEdit(true, true);
        });

        public static readonly MyAction SymbolEditOff = new MyAction("Symbol Edit Off", () => {
            SymbolsView.enableEdit(false, false);
        });

        public static readonly MyAction BookmarkEditOn = new MyAction("Bookmark Edit On", () => {
            BookmarksView.enableEdit(true);
        });

        public static readonly MyAction BookmarkEditOff = new MyAction("Bookmark Edit Off", () => {

            BookmarksView.enableEdit(false);
        });

        public static readonly MyAction SettingEditOn = new MyAction("Setting Edit On", () => {
            SettingView.enableEdit(true);
        });

        public static readonly MyAction SettingEditOff = new MyAction("Setting Edit Off", () => {
            SettingView.enableEdit(false);
        });

        /// <summary>
        /// Switches off all five edit modes with the same arguments as the individual Off actions,
        /// so it can be used without knowing which editor was active.
        /// </summary>
        public static readonly MyAction AllEditOff = new MyAction("All Edit Off", () => {

            BookmarksView.enableEdit(false);
            SymbolsView.enableEdit(false, false);
            TextView.enableEdit(false, false);
            DrawingsView.enableEdit(false, false);
            SettingView.enableEdit(false);
        });
        

        public static readonly MyAction AnnotationsShowMenu = new MyAction("Annotations Show Menu", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_menu, "annotations/menu.htm");
        });

        /// <summary>
        /// Uses the same name and page as ShowMainMenu below, so the list holds two separate
        /// entries with identical names.
        /// </summary>
        public static readonly MyAction MainMenuShow = new MyAction("Show Main Menu", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_menu, "menu/menu.htm");
        });
        
        public static readonly MyAction ShowMainMenu = new MyAction("Show Main Menu", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_menu, "menu/menu.htm");
        });

        /*Annotations*/
        public static readonly MyAction AnnotationsUndo = new MyAction("Annotations Undo", () => {

            // The piece id comes from the current playlist file and the page from the drawings
            // view touched last. With no touched view the undo does nothing, but the current file
            // is still read first.
            long piece_id = PlayListManager.getCurrentFile().piece_id;
            DrawingsView parent = DrawingsView.getLastTouchedView();
            if (parent != null)
            {
                int page = parent.getPage();
                AnnStroke.undoRevision(piece_id, page);
                // Redraws only that view after its stored revision for the page has been stepped
                // back.
                parent.update();
            }
        });

        public static readonly MyAction AnnotationsRedo = new MyAction("Annotations Redo", () => {

            // Mirrors Annotations Undo: same piece and page lookup and same null guard, but it
            // steps the revision forward.
            long piece_id = PlayListManager.getCurrentFile().piece_id;
            DrawingsView parent = DrawingsView.getLastTouchedView();
            if (parent != null)
            {
                int page = parent.getPage();
                AnnStroke.redoRevision(piece_id, page);
                parent.update();
            }
        });

        /*Bookmarks:*/
        public static readonly MyAction BookmarksShowMenu = new MyAction("Bookmarks Show Menu", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_menu, "PLUGINS/bookmarks/menu.htm");
        });

        /*Settings*/
        public static readonly MyAction SettingsOpen = new MyAction("Settings Open", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "settings/screen.htm");
        });

        /*Library*/
        public static readonly MyAction LibraryOpen = new MyAction("Library Open", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "library/screen.htm");
        });

        public static readonly MyAction PagesOpen = new MyAction("Pages Open", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "pages_overview/screen.htm");
        });

        public static readonly MyAction DisplayModeOpen = new MyAction("Display Mode Open", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "display_mode/screen.htm");
        });
        public static readonly MyAction PlaylistOpen = new MyAction("Playlist Open", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "playlist/screen.htm");
        });

        /// <summary>
        /// Hides both the menu browser and the authentication browser, and the console lines
        /// bracket the two hide calls in the log.
        /// </summary>
        public static readonly MyAction browserHide = new MyAction("Browser Hide", () => {
            DebugPrinter.printToConsole("Browser Hide1");
            BrowserWindow.Instance().hideBrowser();
            AuthenticationWindow.Instance().hideBrowser();
            DebugPrinter.printToConsole("Browser Hide2");
        });

        public static readonly MyAction clearBrowserCache = new MyAction("Clear Browser Cache", () => {
            BrowserWindow.Instance().CheckWebViewCache(true);
        });

        /// <summary>
        /// clean runs before resetCache, and the same pair is queued after the fullscreen browser
        /// opens.
        /// </summary>
        public static readonly MyAction clearPageCache = new MyAction("Clear Page Cache", () => {
            DisplayMode.currentMode().clean();
            DisplayMode.currentMode().resetCache();
        });

        public static readonly MyAction showAccountSettings = new MyAction("ShowAccountSettings", () =>
        {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "PAGES/account_settings/screen.htm");
            
        });

        /// <summary>
        /// Because this is an async lambda converted to Action, invoking it returns at the first
        /// await, and the caller never sees errors raised after that point. The main browser view
        /// is hidden before the account URL is built and shown in the authentication window.
        /// </summary>
        public static readonly MyAction showAccountSettingsNow = new MyAction("ShowAccountSettingsNow", async () =>
        {
            await BrowserWindow.Instance().GetBrowser().hideBrowserView();

            // The stored website session, or an empty string if none is stored, is appended to the
            // URL. The result goes through FolderConfig.getOutsideURL before the screen size is
            // added.
            string authSession = Settings.getString(Settings.website_session, "");
            string accountSettingsURL = FolderConfig.getOutsideURL("https://auth.scoreapp.example/account/?local=yes&AUTHSESSION_ID=" + authSession);

            var screenSize = BrowserWindow.Instance().calculateScreenSize(false);
            // Uses the shorter screen side, rounded, so a 1280 by 800 screen adds
            // &screen_side=800.
            var screenSide = Math.Min(screenSize.Width, screenSize.Height);
            accountSettingsURL += "&screen_side=" + (Math.Round(screenSide)).ToString();

            // The authentication browser object is created before its window location is
            // calculated and its URL is shown, since both later calls go through GetBrowser on
            // that object.
            await AuthenticationWindow.Instance().createBrowserObject();
            var authLocation = AuthenticationWindow.Instance().GetBrowser().calculateWindowLocation(false);
            await AuthenticationWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, null);
            await AuthenticationWindow.Instance().GetBrowser().showBrowserURL(accountSettingsURL, authLocation, true);

        });

        public static readonly MyAction openFullscreenBrowser = new MyAction("Open Fullscreen Browser", () =>
        {

            // Authentication handling stays suspended until one of the two Close Fullscreen
            // Browser actions clears this flag, so opening without a matching close leaves it
            // suspended.
            AuthenticationHandler.suspendAuthentication = true;
            // Points at the redirect page on the app's own local server, built from
            // ServerStarter's address and port.
            string localHomepage = "http://" + ServerStarter.ipAddress
                        + ":" + ServerStarter.port + "/PAGES/browser/redirect.html";

            // The main browser switches its menu slot to the browser toolbar page, while the
            // authentication window shows the local page across the screen below the top menu.
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_menu, "browser/menu.htm");
            AuthenticationWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_fullscreen_minus_topmenu, localHomepage);


            // The page cache is dropped on the main thread, after both windows have been switched.
            MainThreadScheduler.schedule(() =>
            {

                DisplayMode.currentMode().clean();
                DisplayMode.currentMode().resetCache();
            });
        });
        /// <summary>
        /// Hides the fullscreen browser first, then restores the main menu, and only then resumes
        /// authentication.
        /// </summary>
        public static readonly MyAction closeFullscreenBrowser = new MyAction("Close Fullscreen Browser", async () =>
        {
            await AuthenticationWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_hidden, null);
            await BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_menu, "menu/menu.htm");
            AuthenticationHandler.suspendAuthentication = false;
        });
        /// <summary>
        /// Shuts down the fullscreen browser like Close Fullscreen Browser, but sets the menu page
        /// without showing it and opens the add-files screen in the middle slot instead.
        /// </summary>
        public static readonly MyAction closeFullscreenBrowserToAdd = new MyAction("Close Fullscreen Browser To Add", async () =>
        {
            await AuthenticationWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_hidden, null);
            BrowserWindow.Instance().setPage(COMMON.UI.AbstractBrowserWindow.display_menu, "menu/menu.htm");
            await BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_middle, "/PAGES/add_files/screen.htm");
            AuthenticationHandler.suspendAuthentication = false;
        });

        public static readonly MyAction browserPageLoaded = new MyAction("Browser Page Loaded", () => {
            BrowserWindow.Instance().GetBrowser().showWindowNow();
        });

        /// <summary>
        /// Runs the whole library sync inside CCTask.RunAsync, so the action itself returns right
        /// away. The order is: configure the S3 client, sync the database, sync the files, then the
        /// follow-up checks. A rerun invokes this action again and starts from the top.
        /// </summary>
        public static readonly MyAction syncLibrary = new MyAction("Sync Library", () => {

            CCTask.RunAsync(async () => {
                DebugPrinter.updateLogsList();


                // Snapshot of the credential and login settings, taken before the database sync so
                // the values can be written back if the sync changes them.
                string awsAccessKeyId = Settings.getString(Settings.aws_accessKeyId_string, "");
                string awsSecretAccessKey = Settings.getString(Settings.aws_secretAccessKey_string, "");
                string token = Settings.getString(Settings.aws_sessionToken_string, "");
                string user_id = Settings.getString(Settings.aws_identityId_string, "");
                string expiration = Settings.getString(Settings.aws_expireTime_string, "");
                string loginCredentials = Settings.getString(Settings.aws_loginCredentials_string, "");
                string loginType = Settings.getString(Settings.login_type_string, "");
                string loginTypeParams = Settings.getString(Settings.login_type_params_string, "");

                bool success = AWS.S3FileSync.configureClient();
                // Clears the error flag before any step, so a 1 read later must come from this
                // run.
                Settings.setInt(Settings.sync_finished_error_int, 0);
                if (success)
                {
                    try
                    {
                        //database must be synchronized first. 
                        //Or Access-keys / logindata must be preserved.
                        FileRecord.removeDuplicates();
                        // synchronize can return while work is still running, so the loop polls
                        // isSyncing once a second until it ends.
                        success = DatabaseAccess.synchronize();
                        while (DatabaseAccess.isSyncing())
                            await System.Threading.Tasks.Task.Delay(1000);

                        // Runs a second duplicate pass after the sync, and if it removed records
                        // the sync starts over and this run stops. Otherwise, a failed sync or an
                        // error flag set during it drops the saved AWS credentials, and a clean
                        // sync writes the snapshot back.
                        if (success && FileRecord.removeDuplicates() > 0)
                        {
                            DebugPrinter.printToConsole("Duplicate Files removed - sync again!");
                            syncLibrary.action.Invoke();
                            return;

                        }
                        else if (!success || Settings.getInt(Settings.sync_finished_error_int, 0) == 1)
                        {
                            AWS.S3FileSync.resetSavedAWSCredentials();
                            return;
                        }
                        else
                        {
                            Settings.setString(Settings.aws_accessKeyId_string, awsAccessKeyId);
                            Settings.setString(Settings.aws_secretAccessKey_string, awsSecretAccessKey);
                            Settings.setString(Settings.aws_sessionToken_string, token);
                            // Restores the identity id only when it is longer than five
                            // characters, so an empty or short value never replaces the one the
                            // sync stored.
                            if (user_id != null && user_id.Length > 5)
                                Settings.setString(Settings.aws_identityId_string, user_id);
                            Settings.setString(Settings.aws_expireTime_string, expiration);
                            Settings.setString(Settings.aws_loginCredentials_string, loginCredentials);
                            Settings.setString(Settings.login_type_string, loginType);
                            Settings.setString(Settings.login_type_params_string, loginTypeParams);
                        }
                    }
                    catch (Exception e)
                    {

                        // A database-sync exception is shown as finished progress at 100, sets the
                        // error flag and drops the saved credentials, and the file sync is
                        // skipped.
                        string progressval = "DB SYNC ERROR:" + e.Message + "-" + e.StackTrace;
                        AWS.S3FileSync.setProgress(progressval, 100, true);
                        Settings.setInt(Settings.sync_finished_error_int, 1);
                        DebugPrinter.printToConsole(progressval);
                        AWS.S3FileSync.resetSavedAWSCredentials();
                        return;

                    }
                    try
                    {
                        // The file sync is reached only after the database step succeeded without
                        // an exception.
                        success = await AWS.S3FileSync.SyncToS3();
                        if (success)
                        {
                            // If the symbols folder is not initialized yet, it is set up and the
                            // whole sync runs again, and this run stops without reporting
                            // completion.
                            if (!FolderConfig.symbolsFolderInitialized())
                            {
                                FolderConfig.initSymbolFolder();
                                syncLibrary.action.Invoke();
                                return;
                            }
                            AWS.S3FileSync.setProgress("{{Synchronization Completed}}.", 100, true);

                            
                            COMMON.COMMON.AppDetails.registerAppWithAccount();
                            // The stroke-format checks are skipped on the app's first start.
                            // needsToUpdateStrokeFormat is always called here, but the sync
                            // client's updateStrokeFormat flag takes priority: it is cleared, and
                            // the page asks about syncing other systems instead of asking for a
                            // database update.
                            if (!MusicReaderApp.isFirstStart)//after first sync
                            {
                                //check for marker-version:
                                bool needsUpdate = AnnStroke.needsToUpdateStrokeFormat();
                                if (SqlSync.SyncClient.updateStrokeFormat)
                                {
                                    SqlSync.SyncClient.updateStrokeFormat = false;
                                    MainThreadScheduler.schedule(() =>
                                    {
                                        BrowserWindow.Instance().doJavascript("askToSyncOtherSystems()");
                                    });
                                }
                                else if (needsUpdate)
                                {
                                    MainThreadScheduler.schedule(() =>
                                    {
                                        BrowserWindow.Instance().doJavascript("askForDatabaseUpdate()");
                                    });
                                }
                            }
                        }
                        else
                        {
                            // When the file sync fails, an invalid token makes the page restart
                            // the sync, while a valid token only records the failure in the error
                            // flag.
                            if (!AWS.S3FileSync.isTokenValid())
                                MainThreadScheduler.schedule(() =>
                                {
                                    BrowserWindow.Instance().doJavascript("restartSync()");
                                });
                            else
                                Settings.setInt(Settings.sync_finished_error_int, 1);
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the file sync are only logged, and the error flag and
                        // credentials are left as they are.
                        DebugPrinter.printToConsole("S3 SYNC ERROR:" + e.Message + "-" + e.StackTrace);
                    }


                }
                else
                {
                    // When the client cannot be configured, the progress shows an error at 0 and
                    // the access key, secret key, session token and expiry are blanked. The
                    // identity and login settings are kept.
                    AWS.S3FileSync.setProgress("{{ERROR: Couldn't connect}}", 0, true);
                    Settings.setString(Settings.aws_accessKeyId_string, "");
                    Settings.setString(Settings.aws_secretAccessKey_string, "");
                    Settings.setString(Settings.aws_sessionToken_string, "");
                    Settings.setString(Settings.aws_expireTime_string, "");
                }

            });
        });

        
        public static readonly MyAction displayMode = new MyAction("Update Display Mode", () => {
            DisplayMode.currentMode().update();
        });

        /// <summary>
        /// Ends the zoom with false and then redraws the current mode. Zoom As Crop passes true and
        /// does not call update itself.
        /// </summary>
        public static readonly MyAction zoomRevert = new MyAction("Zoom Revert", () => {
            MainInterfaceScene.sharedInstance.zoomEnd(false);
            DisplayMode.currentMode().update();


        });

        public static readonly MyAction zoomAsCrop = new MyAction("Zoom As Crop", () => {

            MainInterfaceScene.sharedInstance.zoomEnd(true);
        });

        public static readonly MyAction symbolsClearSelection = new MyAction("Symbols Clear Selection", () => {

            SymbolsView.clearSelection();
        });

        public static readonly MyAction textClearSelection = new MyAction("Text Clear Selection", () => {

            TextView.clearSelection();
        });

        public static readonly MyAction musicplayerPlayPause = new MyAction("Musicplayer Play-Pause", () => {
            MusicPlayer.getInstance().playPause();
        });

        public static readonly MyAction musicplayerStop = new MyAction("Musicplayer Stop", () => {
            MusicPlayer.getInstance().stop();
        });

        public static readonly MyAction soundrecorderRecord = new MyAction("Soundrecorder Record", () => {
            SoundRecorder.getInstance().Record();
        });

        public static readonly MyAction soundrecorderStop = new MyAction("Soundrecorder Stop", () => {
            SoundRecorder.getInstance().Stop();
        });

        public static readonly MyAction metronomeStart = new MyAction("Metronome Start", () => {
            Metronome.instance().start();
        });

        public static readonly MyAction metronomeStop = new MyAction("Metronome Stop", () => {
            Metronome.instance().stop();
        });

        public static readonly MyAction metronomeUpdate = new MyAction("Metronome Update", () => {
            Metronome.instance().updateMetronomeSettings();
        });

        public static readonly MyAction tunerListenStart = new MyAction("Tuner Listen Start", () => {
            Tuner.instance().Start();
        });

        public static readonly MyAction tunerListenStop = new MyAction("Tuner Listen", () => {
            Tuner.instance().Stop();
        });

        public static readonly MyAction automaticTurnStart = new MyAction("Automatic Turn Start", () => {

            AutomaticPageTurn.instance().start();
        });

        public static readonly MyAction automaticTurnStop = new MyAction("Automatic Turn Stop", () => {
            AutomaticPageTurn.instance().stop();
        });

        public static readonly MyAction automaticTurnPause = new MyAction("Automatic Turn Pause", () => {
            AutomaticPageTurn.instance().pause();
        });

        public static readonly MyAction automaticTurnPlayRecording = new MyAction("Automatic Turn Play Recording", () => {
            AutomaticPageTurn.instance().playRecordingFromCurrentPage();
        });



        public static readonly MyAction menuTopHide = new MyAction("Menu Top Hide", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_hidden, null);
        });

        public static readonly MyAction switchToFullScreenWithoutMenu = new MyAction("Switch To FullScreen Without Menu", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_hidden, null);
            Settings.setInt(Settings.open_app_fullscreen_int, 2);
        });

        /// <summary>
        /// Only sets BrowserWindow's refreshOnNextShow flag; the action itself reloads nothing.
        /// </summary>
        public static readonly MyAction menuReloadNextShow = new MyAction("Menu Reload Next Show", () => {
            BrowserWindow.Instance().refreshOnNextShow = true;
        });

        /// <summary>
        /// Passes null as the page, so the menu slot is shown without a new page path.
        /// </summary>
        public static readonly MyAction menuTopShow = new MyAction("Menu Top Show", () => {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_menu, null);
        });

        /// <summary>
        /// Gives focus only when the browser is currently in menu mode; otherwise the action does
        /// nothing.
        /// </summary>
        public static readonly MyAction menuTopFocus = new MyAction("Menu Top Focus", () => {
            if (BrowserWindow.Instance().isMode(COMMON.UI.AbstractBrowserWindow.display_menu))
                BrowserWindow.Instance().focus();
        });

        public static readonly MyAction reloadActionListener = new MyAction("Reload Action Listener", () => {
            COMMON.COMMON.ActionListener.reload();
        });

        /// <summary>
        /// The body is empty, so invoking it does nothing, but it still registers its name in the
        /// list.
        /// </summary>
        public static readonly MyAction browserTest = new MyAction("Browser Test", () =>
        {
        });

        public static readonly MyAction loadPreloadPage = new MyAction("loadPreloadPage", () =>
        {
            BrowserWindow.Instance().changeDisplayMode(COMMON.UI.AbstractBrowserWindow.display_fullscreen, "preload/screen.htm");

        });
        /// <summary>
        /// Opens FolderConfig's browser homepage in the main browser window.
        /// </summary>
        public static readonly MyAction openPreloadBrowserPage = new MyAction("Open Preload Browser", () =>
        {
            BrowserWindow.Instance().openURL(FolderConfig.getBrowserHomepage());
        });
        /// <summary>
        /// Back and forward are queued on the main thread and cast the authentication browser to
        /// AndroidBrowser, which throws InvalidCastException for any other browser type.
        /// </summary>
        public static readonly MyAction androidBrowserBack = new MyAction("Android Browser Back", () =>
        {
            MainThreadScheduler.schedule(() =>
            {
                ((AndroidBrowser)AuthenticationWindow.Instance().GetBrowser()).goBack();
            });
        });

        public static readonly MyAction androidBrowserForward = new MyAction("Android Browser Forward", () =>
        {
            MainThreadScheduler.schedule(() =>
            {
                ((AndroidBrowser)AuthenticationWindow.Instance().GetBrowser()).goForward();
            });
        });

        /// <summary>
        /// Uses the same cast but runs on the calling thread. The web view is invalidated and
        /// forced to lay out only when its w field is set.
        /// </summary>
        public static readonly MyAction invalidateWebView = new MyAction("Invalidate Android Webview", () =>
        {
            DebugPrinter.printToConsole("!!!Invalidate Android Webview!!!");
            var b = (AndroidBrowser)AuthenticationWindow.Instance().GetBrowser();
            if (b.w != null)
            {
                b.w.Invalidate();
                b.w.ForceLayout();
            }
        });

    }



    /// <summary>
    /// Pairs a display name with a delegate. Both are fixed at construction and exposed read-only.
    /// </summary>
    public class MyAction
    {
        private string _name;
        private Action _action;

        public string name { get { return _name; } }
        public Action action { get { return _action; } }

        public MyAction(string name, Action action)
        {
            this._name = name;
            this._action = action;
            // Constructing a MyAction always appends it to Actions.all, so an instance made
            // anywhere also shows up in getJavascriptArray, and nothing stops two actions from
            // sharing a name.
            Actions.all.Add(this);
        }
    }
}
