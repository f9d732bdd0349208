/*
 * Runs the app's MonoGame loop on Android and ties it to the Cocos2D scene and the embedded
 * browser and authentication windows. The constructor sizes the window, registers MusicReaderApp
 * as a component and resets some session settings. Each Update holds the SQL lock, lets AppControl
 * throttle the frame rate, runs queued main-thread actions, and at most every 50 ms does the
 * heavier checks: authentication, title, piece and page loading, and screen-size changes. While
 * the browser covers the screen, most of that work and the scene update are skipped. Pen
 * activation and deactivation coordinate with the drawing views through shared flags and a
 * background wait task.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Cocos2D;
using AndroidX.Core.Content.Resources;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using MusicReader_Common.COMMON;
using COMMON.COMMON;
using COMMON.MEDIA;
using COMMON.COMMON.UTILS;
using COMMON.UI;
using Debug = System.Diagnostics.Debug;

namespace MusicReader5
{

    public class MusicReaderGame : Game
    {
        public GraphicsDeviceManager graphics;
        public static MusicReaderGame instance;
        bool alreadyFullscreen = false;

        /// <summary>
        /// Set from elsewhere to force a full layout pass on the next update, bypassing the 50 ms
        /// throttle. updateScreenSize clears it.
        /// </summary>
        public static bool processScreenUpdate = false;
        bool initialized = false;

        /// <summary>
        /// Time of the last throttled full pass, in milliseconds.
        /// </summary>
        private long lastFullUpdate = 0L;

        public MusicReaderGame()
        {
            instance = this;
            IsMouseVisible = true;

            graphics = new GraphicsDeviceManager(this);

            // Fullscreen is turned off when two portrait screens are present; the window is spread
            // over both screens instead.
            bool fullscreen = isFullScreen();
            if (fullscreen && ScreenUtils.hasTwoPortaitScreens())
            {
                fullscreen = false;
                ScreenUtils.fillTwoScreens();
            }
            
            graphics.IsFullScreen = fullscreen;
            ((MRActivity)MRActivity.instance).GetDisplaySize(out var wi,out var hi);
            // Starts with the back buffer at the display size reported by the activity.
            ConfigurationChanged(wi,hi);

            Content.RootDirectory = "Content";

            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight | DisplayOrientation.Portrait | DisplayOrientation.PortraitUpsideDown;
 
            CCApplication m_pApp = new MusicReaderApp(this, graphics);
            // Adding the application as a component is what lets base.Update drive the Cocos2D
            // director.
            Components.Add(m_pApp);
            graphics.IsFullScreen = fullscreen;

            Settings.setInt(Settings.sync_finished_boolean, 1); //by default a sync has already finished !
            Settings.setInt(Settings.sync_progress_percentage_int, 0); //by default a sync has already finished !

            
            Settings.setString("Library Last Search","");
            Settings.setInt("Library Scroll Top",0);
            
            // Unless the user chose to remember the library folder, every folder's current mark is
            // cleared at startup.
            if (Settings.getInt(Settings.remember_library_selected_folder_int, 0) == 0)
            {
                String stmt = "UPDATE folder SET current = 0;";
                DatabaseAccess.sqlite.ExecNonQuery(stmt);
            }  

            if (ActionListener.hasMIDIActions())
            {
                MIDIFunctions.startMIDIListener();
            }

            ActionListener.reload();

            penModuleInstalled = MusicReader_Common_UWP.COMMON.MenuConfig.isModuleInstalled("PENSUPPORT");

            MusicReaderApp.isFirstStart = Settings.isFirstStart();
    }

    public Boolean isFullScreen()
        {
            // Devices that report the PC hardware feature run windowed, and all others run
            // fullscreen.
            if (MRActivity.instance.PackageManager.HasSystemFeature("android.hardware.type.pc"))
            {
                return false;
            }
            return true;
        }


        protected override void Update(GameTime gameTime)
        {
            ((MRActivity)MRActivity.instance).removeSplashWhiteScreen();
            // Holding the SQL lock for the whole frame keeps database work from other threads out
            // of the middle of a frame. Exceptions are logged so one bad frame does not stop the
            // loop.
            lock (DatabaseActionScheduler.sqlLock())
            {
                try
                {
                    Update_(gameTime);
                }
                catch (Exception e)
                {
                    DebugPrinter.printToConsole("Loop Exception:" + e.Message + "-" + e.StackTrace);

                }
            }
        }

        private void Update_(GameTime gameTime)
        {
            AppControl.checkKeepRunning();

            // The first frame only starts browser setup, which is not awaited, and skips all other
            // work.
            if (!initialized)
            {
                setupBrowserComponents();
                initialized = true;
                return;
            }


            if (!processScreenUpdate)
            {
                // While the browser or authentication window covers the screen and no forced
                // update is pending, only queued actions run. The authentication checks run at
                // most every 50 ms, and the scene is not updated.
                if (BrowserWindow.Instance().isVisibleOnTop() || AuthenticationWindow.Instance().isVisibleOnTop())
                { 
                    MainThreadScheduler.runAction();
                    long now_ = DatabaseAccess.currentTimeMillis();
                    if (now_ > this.lastFullUpdate + 50L)
                    {
                        this.lastFullUpdate = now_;

                        AuthenticationHandler.checkAuthentication();
                        AuthenticationHandler.checkAuthEnding();
                        return;
                    }
                    return;

                }
            }

            AuthenticationHandler.checkAuthEnding();

            if (MainInterfaceScene.sharedInstance.isZoomed())
            {
                MainInterfaceScene.sharedInstance.enableZoomMenu();
            }
            else
            {
                MainInterfaceScene.sharedInstance.hideZoomMenu();
            }

            long now = DatabaseAccess.currentTimeMillis();

            // Heavy checks run once 50 ms have passed since the last pass, or immediately when an
            // update is forced.
            if (now > this.lastFullUpdate + 50L || processScreenUpdate == true)
            {
                this.lastFullUpdate = now;

                if (!BrowserWindow.Instance().isVisibleOnTop())
                {
                    this.updateTitle();
                }

                AuthenticationHandler.checkAuthentication();

                DisplayMode.checkForNewPieceLoad();
                DisplayMode.checkForNewPage();

                CCSize size = BrowserWindow.Instance().calculateScreenSize(true);
                // Sizes are compared as ints, so fractional changes below one pixel do not trigger
                // a resize.
                Boolean changed = ((int)lastScreenSize.Width != (int)size.Width || ((int)lastScreenSize.Height != (int)size.Height));

                // With the browser on top, no size change, no forced update, and both the pending
                // piece and page numbers negative, the frame ends after the queued actions,
                // without base.Update.
                if (BrowserWindow.Instance().isVisibleOnTop() && !changed && !processScreenUpdate
                    && DisplayMode.loadPieceID < 0 &&  DisplayMode.switchPageNumber < 0)
                {
                    MainThreadScheduler.runAction();
                    return;
                }

                if (changed || !initialized || processScreenUpdate)
                {
                    this.updateScreenSize();
                }
                // Saved after a possible resize so the next pass compares against the size just
                // applied.
                lastScreenSize = size;
            }

            // Queued actions run before base.Update, so their changes are visible to the scene in
            // the same frame.
            MainThreadScheduler.runAction();

            try
            {
                if (gameTime != null)
                {
                    base.Update(gameTime);
                }
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Update:" + e.Message );
            }
        }

        /// <summary>
        /// Leaves the menu mode as the mode to return to when the browser closes, switches the
        /// browser to fullscreen, and then keeps the loop at full rate for resumeTimeLong ms.
        /// </summary>
        protected async System.Threading.Tasks.Task setupBrowserComponents()
        {
            BrowserWindow.Instance().setCloseDisplayMode(AbstractBrowserWindow.display_menu);
            await BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_fullscreen);

            AppControl.resumeFor(AppControl.resumeTimeLong);
        }

        private void updateTitle()
        {
            try
            {
                MFile current = PlayListManager.getCurrentFile();

                int currentPage = DisplayMode.currentMode().getPageNumber();

                // Rebuilding is skipped unless the page or the piece has changed.
                if (currentPage == lastPageNumber && current.piece_id == last_piece_id) return;

                last_piece_id = current.piece_id;
                lastPageNumber = currentPage;

                Metadata[] data = MusicReader5_DB.Metadata.getMetaData(current.piece_id);

                String name = "";
                int newLines = 0;
                // Joins at most the first two non-blank metadata values with " - ". The counter
                // counts only values actually used.
                foreach (MusicReader5_DB.Metadata meta in data)
                {
                    if (meta.getValue() != null && meta.getValue().value.Trim().Length > 0)
                    {
                        if (name.Length > 0)
                        {
                            name += " - " + meta.getValue().value;
                        }
                        else
                        {
                            name += meta.getValue().value;
                        }
                                    
                        newLines ++;
                        if (newLines > 1) break;
                    }
                }

                int pageOfPdf = DisplayMode.currentMode().getPageNumber();
                name = name + " - Page " + pageOfPdf + "/" + current.getNumberOfPages();


                PlayList list = MusicReader5_DB.PlayList.getCurrent();
                if (list != null)
                {
                    name = name + " - Playlist:" + list.name;
                    if (list.getCurrentPiece() != null)
                    {
                        int currentPage_ = list.getFirstPageNumberCurrentPiece();
                        // Converts the page in the piece to a position in the playlist. For
                        // example, if the piece starts at playlist page 11, its fromPage is 3 and
                        // the current page is 5, the position is 11 + 5 − 3 = 13.
                        currentPage_ = currentPage_ + DisplayMode.currentMode().getPageNumber() - list.getCurrentPiece().fromPage;

                        int totalPages = list.getTotalPages();
                        name = name + " (" + currentPage_ + "/" + totalPages + ")";
                    }

                }


                name = name + " - MusicReader";
                if (MRActivity.instance != null)
                {
                    MRActivity.instance.Window.SetTitle(name);
                }


            }
            catch (Exception i)
            {
                DebugPrinter.printToConsole(i.ToString());

            }
        }

       public void ConfigurationChanged(int width, int height)
        {
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            graphics.ApplyChanges();
        }

        /// <summary>
        /// The title cache starts at -1 so the first updateTitle call always builds a title.
        /// </summary>
        private long last_piece_id = -1L;
        private Viewport lastViewPort;
        private int lastPageNumber = -1;
        private CCSize lastScreenSize = CCSize.Zero;

        /// <summary>
        /// Reapplies the window, back buffer, touch area, Cocos2D viewport and scene sizes from the
        /// current screen size. reinit is true when the fullscreen state flips. In that case,
        /// browser repositioning and the mode refresh are skipped and AppControl is paused instead.
        /// </summary>
        private void updateScreenSize()
        {
            bool reinit = false;
            bool full = isFullScreen();
            if (full && ScreenUtils.hasTwoPortaitScreens())
            {
                ScreenUtils.fillTwoScreens();
                full = false;
            }
            
            reinit = !(graphics.IsFullScreen == full);

            graphics.IsFullScreen = full;
            CCSize viewport = BrowserWindow.Instance().calculateScreenSize(true);
            
            if (MainInterfaceScene.sharedInstance.isZoomed())
            {
                // An active zoom is reverted before resizing.
                Actions.zoomRevert.action();
            }

            MusicReader5.DebugPrinter.printToConsole(TouchPanel.DisplayWidth +"x"+TouchPanel.DisplayHeight 
                +" -- "+ (int)viewport.Width+"x"+(int)viewport.Height +"--"+ graphics.PreferredBackBufferWidth +"x"+ graphics.PreferredBackBufferHeight);
            long t0 = DatabaseAccess.currentTimeMillis();

            DebugPrinter.printToConsole("Window ClientBounds1:"+Window.ClientBounds.ToString());
            // Touch coordinates are given the same size as the back buffer.
            TouchPanel.DisplayWidth = (int)viewport.Width;
            TouchPanel.DisplayHeight = (int)viewport.Height;

            graphics.IsFullScreen = full;

            graphics.PreferredBackBufferWidth =(int) viewport.Width;
            graphics.PreferredBackBufferHeight =(int) viewport.Height;

            graphics.ApplyChanges();

            DebugPrinter.printToConsole("Window ClientBounds2:" + Window.ClientBounds.ToString());

            CCDrawManager.SetViewPort(0, 0, (int)viewport.Width, (int)viewport.Height);
            CCDrawManager.FrameSize = new CCSize(viewport.Width, viewport.Height);
            CCDrawManager.GraphicsDevice.PresentationParameters.BackBufferHeight = (int)viewport.Height;
            CCDrawManager.GraphicsDevice.PresentationParameters.BackBufferWidth = (int)viewport.Width;
            // An empty begin/end draw pushes the new viewport to the device before the scene is
            // resized.
            CCDrawManager.BeginDraw();
            CCDrawManager.EndDraw();

            MainInterfaceScene.Scene.ContentSize = (new CCSize(viewport.Width, viewport.Height));
            MainInterfaceScene.sharedInstance.ContentSize = (new CCSize(viewport.Width, viewport.Height));
            CCDirector.SharedDirector.SetOpenGlView();

            long t1 = DatabaseAccess.currentTimeMillis();


            // After a forced update with the browser on top, repositioning is delayed by 500 ms
            // through a one-shot timer.
            if (processScreenUpdate && BrowserWindow.Instance().isVisibleOnTop() && !reinit)
            {
                   
                System.Timers.Timer t = new System.Timers.Timer(500);
                t.Elapsed += this.scheduleRepositionBrowser;
                t.AutoReset = false;
                t.Enabled = true;
            }

            long t2 = DatabaseAccess.currentTimeMillis();

            if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_menu) && !BrowserWindow.Instance().isLocationCorrect() && !reinit)
            {
                // Deferred through the scheduler so the browser change runs on the game loop
                // thread.
                MainThreadScheduler.schedule(() => BrowserWindow.Instance().updateDisplayMode());
            }

            if (AuthenticationWindow.Instance().isVisibleOnTop() &&
                !AuthenticationWindow.Instance().isLocationCorrect())
            {
                AuthenticationWindow.Instance().updateDisplayMode();
            }

            if (reinit == false)
            {
                DisplayMode.currentMode().update();
            }
            else
            {
                AppControl.pause();
            }

            long t3 = DatabaseAccess.currentTimeMillis();

            DebugPrinter.printToConsole("Size/Rotation Changed:"+(t1-t0)+"-"+(t2-t1)+"-"+(t3-t2)+"-"+processScreenUpdate);
            
            
            processScreenUpdate = false;
        }

            

        /// <summary>
        /// The timer fires on a pool thread, so the work is handed to the main-thread queue instead
        /// of touching the browser here.
        /// </summary>
        private void scheduleRepositionBrowser(Object source, System.Timers.ElapsedEventArgs e)
        {
            MainThreadScheduler.schedule(() => BrowserWindow.Instance().updateDisplayMode());
        }

        public bool isInitialized()
        {
            return initialized;
        }

        protected override void Draw(GameTime gameTime)
        {
            // With the browser in fullscreen mode, the frame is filled white at back-buffer size,
            // and the scene is not drawn.
            if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_fullscreen))
            {
                graphics.GraphicsDevice.Clear(Color.White);

                CCDrawingPrimitives.Begin();
                CCDrawingPrimitives.DrawSolidRect(new CCPoint(0, 0), new CCPoint(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight), CCColor4B.White);
                CCDrawingPrimitives.End();

                return;
            }
            else
            {
                graphics.GraphicsDevice.Clear(Color.CornflowerBlue);
            }
            base.Draw(gameTime);
        }

        public Boolean isPenActive()
        {
            return penActive ;
        }

        public Boolean isEndingPenActivation()
        {
            return endPenActivation;
        }

        Object lockPenActiv = new Object();
        bool restoreMenuAfterPen = true;
        bool penActive = false;
        bool penModuleInstalled;
        bool endPenActivation = false;

        /// <summary>
        /// Tool and piece saved at the last deactivation, so the same tool is restored when the pen
        /// comes back on the same piece.
        /// </summary>
        int lastPenTool = Settings.annotation_mode_pencil;
        long toolForPieceID = -1;

        /// <summary>
        /// Turns pen drawing on unless the setting disables it, which it does not by default. A
        /// pending deactivation is cancelled by clearing endPenActivation, which ends
        /// deactivatePen's wait. When no edit menu is open, editing is enabled and the restored or
        /// default tool is set. In menu mode, the annotations menu is scheduled if requested.
        /// penActive is set only when the pen module is installed and the browser is not on top.
        /// </summary>
        public void activatePen(Boolean showMenu)
        {
            if (endPenActivation)
            {
                endPenActivation = false;
                if (penActive)
                {
                    //already active now, must not change settings again (could be done if it was requested in the background)
                    return;
                }
            }

            if (Settings.getInt(Settings.direct_pen_drawing_int, 1) == 0) return;

            if (!penModuleInstalled)
            {
                // Checked again here in case the module was installed after startup.
                penModuleInstalled = MusicReader_Common_UWP.COMMON.MenuConfig.isModuleInstalled("PENSUPPORT");
            }

            if (!editMenuActivated())
            {
                restoreMenuAfterPen = false;
                DrawingsView.enableEdit(true);
                
                if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_menu))
                {

                    if (!restoreMenuAfterPen && !penActive)
                    {
                        long currentPiece = PlayListManager.getCurrentFile().piece_id;
                        if (toolForPieceID == currentPiece)
                        {
                            Settings.setInt(Settings.annotation_mode_int, lastPenTool);
                        }
                        else
                        {
                            Settings.setInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
                        }
                    }

                    restoreMenuAfterPen = true;
                    if (showMenu)
                    {
                        if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_menu))
                        {
                            MainThreadScheduler.schedule(() => BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu, "annotations/menu.htm"));
                        }
                        else
                        {
                            MainThreadScheduler.schedule(Actions.AnnotationsShowMenu.action);
                        }
                    }
                    
                }
            }
            // The lock keeps two concurrent activations from both setting penActive.
            lock (lockPenActiv)
            {
                if (penActive || BrowserWindow.Instance().isVisibleOnTop() || !penModuleInstalled) return;
                penActive = true;
                DrawingsView.filterFirstSmall = true;
            }
        }

        /// <summary>
        /// Milliseconds waited so far by the deactivation task. A repeated deactivate request
        /// resets it, which restarts the full wait window.
        /// </summary>
        int waited = 0;
        System.Collections.Generic.List<System.Threading.Tasks.Task> pendingPenCallbacks = new System.Collections.Generic.List<System.Threading.Tasks.Task>();
        /// <summary>
        /// Ends pen mode after a delay, on a background task. A request made while another is
        /// pending only restarts the wait and queues its callback. The task polls every 50 ms for
        /// up to 2 s, or 10 s when the menu should be restored. The wait ends early if editing gets
        /// disabled or activatePen cancels. If the pending flag is still set or editing is already
        /// off, the task cleans up and starts the callback and all queued callbacks. Callbacks must
        /// be unstarted tasks, because Start is called on them.
        /// </summary>
        public void deactivatePen(System.Threading.Tasks.Task callback)
        {
            lock (pendingPenCallbacks)
            {
                if (endPenActivation)
                {
                    waited = 0;
                    if (callback != null) pendingPenCallbacks.Add(callback);
                    return;
                }
                endPenActivation = true;
            }
            System.Threading.Tasks.Task wait = new System.Threading.Tasks.Task(() => {
 
                int maxTimeToWait = 2000;
                if (restoreMenuAfterPen)
                {
                    maxTimeToWait = 10 * 1000;
                }
                waited = 0;
                while (endPenActivation && waited < maxTimeToWait && DrawingsView.hasEnableEdit())
                {
                    System.Threading.Tasks.Task.Delay(50).Wait();
                    waited += 50;
                }
                // A cancelled deactivation, with the flag cleared and editing still on, does
                // nothing here. Queued callbacks stay pending until a later deactivation
                // completes.
                if (endPenActivation || !DrawingsView.hasEnableEdit())
                {
                    // Evaluated before the main menu is scheduled, so it reflects the edit menus
                    // open at that moment.
                    bool disable = !editMenuActivated();
                    if (restoreMenuAfterPen && DrawingsView.hasEnableEdit())
                    {
                        MainThreadScheduler.schedule(Actions.ShowMainMenu.action);
                    }

                    if (disable)
                    {
                        DrawingsView.enableEdit(false);
                    }

                    // Saves the tool and piece that activatePen uses to restore the same tool for
                    // the same piece.
                    lastPenTool = Settings.getInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
                    toolForPieceID = PlayListManager.getCurrentFile().piece_id;

                    penActive = false;
                    if (callback != null) callback.Start();
                    lock (pendingPenCallbacks)
                    {
                        // The flag is cleared under the same lock that deactivatePen uses. A
                        // request arriving during cleanup therefore either joins this batch or
                        // starts a new wait.
                        endPenActivation = false;
                        foreach (System.Threading.Tasks.Task pending in pendingPenCallbacks)
                        {
                            pending.Start();
                        }
                        pendingPenCallbacks.Clear();
                    }
                }
            });
            wait.Start();
       }

        public Boolean editMenuActivated()
        {
            return DrawingsView.editMenuActivated || SymbolsView.editMenuActivated || TextView.editMenuActivated;
        }
    }
}
