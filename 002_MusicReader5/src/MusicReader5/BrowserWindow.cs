/*
 * Singleton main in-app browser that maps display modes to pages and shows or hides the underlying
 * browser view. changeDisplayMode creates the browser object, gets the mode's screen rectangle
 * from the base class, and either hides the view for an empty rectangle or shows the mode's page,
 * skipping a reload when that page is already displayed. Hiding and entering the menu resume the
 * app and call Actions.PageReload.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using COMMON.COMMON;
using COMMON.UI;
using MusicReader5;
using MusicReader5_DB;
using System.Net.Http;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Android.Net;
using Xamarin.Essentials;
using PdfSharp.Pdf;
using Android.Graphics;
using Android.Content.PM;
using Android.Webkit;
using AndroidX.AppCompat.App;
using Cocos2D;

namespace MusicReader5
{
    public class BrowserWindow : AbstractBrowserWindow
    {
        private static BrowserWindow instance_;
        /// <summary>
        /// Indexed by display-mode constant, so mode values must be below 4. Only the menu slot is
        /// preset; the others stay null until setPage.
        /// </summary>
        public readonly String[] currentPages = getCurrentPages();
        /// <summary>
        /// Forces a reload on the next changeDisplayMode even if the page is unchanged. It starts
        /// true, so the first show always loads.
        /// </summary>
        public bool refreshOnNextShow = true;
        public static bool blockFullScreenChange = false;
        private string currentDisplayPage = "";

        /// <summary>
        /// Creates the instance on first call, without locking.
        /// </summary>
        public static BrowserWindow Instance()
        {
            if (instance_ == null)
            {
                instance_ = new BrowserWindow();
            }
            return instance_;
        }

        public static bool hasInstance()
        {
            return instance_ != null;
        }

        private static string[] getCurrentPages()
        {
            string[] pages = new string[4];
            pages[display_menu] = "menu/menu.htm";
            return pages;
        }

        public async Task changeDisplayMode(int mode, String page = null)
        {

            int oldMode = currentDisplayMode;
            await createBrowserObject();

            if (page != null)
            {
                setPage(mode, page);
            }

            CCRect rect = setDisplayMode(mode);
            if (rect.Equals(CCRect.Zero))
            {
                doHideBrowser();
                return;
            }

            String followingPage = currentPages[mode];
            // Example: showing menu mode twice with refreshOnNextShow false passes null to
            // showBrowserPage, so the current page is kept rather than reloaded.
            if ((followingPage != null) && (followingPage.Equals(currentDisplayPage)) && (!refreshOnNextShow))
            {
                followingPage = null;
            }
            else
            {
                currentDisplayPage = followingPage;
            }

            refreshOnNextShow = false;
            bool modal = mode == display_middle;

            // setDisplayMode has already updated currentDisplayMode, so this is true only when
            // entering the menu from a different mode.
            bool switchToMenu = currentDisplayMode==display_menu && oldMode!=mode;

            await browser.showBrowserPage(followingPage, rect, modal);
            if (switchToMenu)
            {
                Actions.PageReload.action();
            }
        }

        public async Task updateDisplayMode()
        {
            // While a show is still pending, the update is retried later on the main thread
            // instead of overlapping it.
            if (browser.IsPendingShowNow())
            {
                MainThreadScheduler.schedule(async () =>
                {
                    await updateDisplayMode();
                });
                return;
            }

            DebugPrinter.printToConsole("updateDisplayMode()");

            await changeDisplayMode(currentDisplayMode);

            // A one-shot 500 ms timer fires on a pool thread, so scheduleRefresh moves the
            // refreshMenu() call back to the main thread.
            System.Timers.Timer updateRefresher = new System.Timers.Timer(500);

            updateRefresher.Elapsed += this.scheduleRefresh;
            updateRefresher.AutoReset = false;
            updateRefresher.Enabled = true;
        }

        private void scheduleRefresh(Object source, ElapsedEventArgs e)
        {
            MainThreadScheduler.schedule(async () =>
            {
                await doJavascript("refreshMenu()");
            });
        }

        public async Task clearLoadedPage()
        {
            // Emptying currentDisplayPage makes the next changeDisplayMode reload even the same
            // page.
            currentDisplayPage = "";
            await doJavascript("unloadContentPage()");
        }

        public void setPage(int mode, String page)
        {
            currentPages[mode] = page;
        }

        public void reload()
        {
            browser.openURL(FolderConfig.getBrowserHomepage());
        }

        public void showErrorInBrowser(String error)
        {
            // The error text is URL-encoded into the message query parameter; the display change
            // is not awaited.
            String url = "error_message/screen.htm?message=" + WebUtility.UrlEncode(error);
            this.changeDisplayMode(display_middle, url);
        }

        public async Task hideBrowser()
        {
            // Switches to the base class's closeDisplayMode. If that mode has a rectangle, its
            // page is shown non-modal instead of hiding.
            CCRect rect = setDisplayMode(closeDisplayMode);
            if (rect.Equals(CCRect.Zero))
            {
                doHideBrowser();
                return;
            }

            await browser.showBrowserPage(currentPages[currentDisplayMode], rect, false);
            currentDisplayPage = currentPages[currentDisplayMode];

            if (currentDisplayMode == display_menu)
            {
                AppControl.resumeFor(AppControl.resumeTime);
                Actions.PageReload.action();
            }
        }

        /// <summary>
        /// Returns silently if no browser has been created yet. Screen updates resume only when no
        /// piece is loaded (loadPieceID negative).
        /// </summary>
        protected override void doHideBrowser()
        {
            if (browser == null)
            {
                return;
            }

            AppControl.resumeFor(AppControl.resumeTime);
            if (DisplayMode.loadPieceID < 0)
            { // no piece displayed in game
                MusicReaderGame.processScreenUpdate = true;
            }

            Actions.PageReload.action();
            browser.hideBrowserView();
        }
    }
}
