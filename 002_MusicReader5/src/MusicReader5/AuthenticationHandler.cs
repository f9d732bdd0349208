/*
 * Keeps a short-lived login session alive by checking a stored expiry time and, when less than ten
 * minutes remain, loading an authentication page in the AuthenticationWindow, either hidden in the
 * background or shown to the user. checkAuthentication is the polling entry point and schedules
 * the private startAuthentication on the main thread. That method records the request in shared
 * static fields (page, action, backgroundAuth, inProgress, accountAction_). checkAuthEnding then
 * inspects the window URL, and once it reaches the end URL the config text is downloaded and saved
 * to Settings, the S3 client is reconfigured and the shared state is reset. The expiration field
 * also serves as a retry timer: each scheduled step pushes it forward so later polls do not start
 * a second attempt.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MusicReader5;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using Android.Content;
using Android.OS;
using Java.Util;
using Xamarin.Essentials;
using System.Net;
using COMMON.COMMON;
using COMMON.UI;
using ModernHttpClient;
using AndroidX.Browser.CustomTabs;
using Android.App;

namespace MusicReader5
{
    /// <summary>
    /// All members are static, so the request state below is shared by every caller in the process.
    /// </summary>
    class AuthenticationHandler
    {
        /// <summary>
        /// Page name without query string. It is reopened in the main browser after a foreground
        /// login, or shown when a stalled hidden attempt is abandoned.
        /// </summary>
        private static string page = null;
        private static String action = null;
        private static bool backgroundAuth = false;
        private static bool inProgress = false;
        private static string accountAction_ = null;

        public static bool suspendAuthentication= false;

        /// <summary>
        /// Session expiry. Tick 0 means it has not yet been loaded from Settings. Setting it to now
        /// + 10 minutes + N seconds makes the ten-minute test in checkAuthentication fire again
        /// after about N seconds.
        /// </summary>
        private static DateTime expiration = new DateTime(0);

        public static readonly int OAUTH_REQUEST_CODE = 100555;

        /// <summary>
        /// Postpones the next background attempt by about 30 seconds, but never shortens an expiry
        /// that is already later than that.
        /// </summary>
        public static void delayAuthentication()
        {
            // Example: with expiration at now + 5 minutes, the test is true and expiration becomes
            // now + 10m30s, so checkAuthentication stays quiet for 30 seconds.
            if (expiration.CompareTo(DateTime.Now.AddMinutes(10)) < 0)
            {
                expiration=DateTime.Now.AddMinutes(10).AddSeconds(30);
            }
        }

        public static void checkAuthentication()
        {
            // In quick test mode or while suspended, expiry is pushed 20 minutes out on every
            // call, so no attempt is ever started.
            if (Settings.getInt(Settings.app_quick_test_mode_int, 0) == 1 || suspendAuthentication)
            {
                expiration=DateTime.Now.AddMinutes(20);
                return;
            }
            // First call only: load the stored expiry. If parsing fails, expiration stays at tick
            // 0, which is earlier than now + 10 minutes, so the else branch schedules a start in
            // 60 seconds.
            if (expiration.Ticks == 0)
            {
                try
                {
                    expiration = DateTime.Parse(Settings.getString(Settings.aws_expireTime_string, "2020-06-14T14:25:02.000Z"));
                }
                catch (Exception)
                {
                }
                if ((!Settings.isFirstStart()) && expiration.CompareTo(DateTime.Now.AddMinutes(10)) >= 0)
                {
                    // session was initialized and is up to date.
                    // do nothing
                }
                else
                {
                    // new install or session was not iniitalized. start after 60 seconds
                    expiration = DateTime.Now.AddMinutes(10).AddSeconds(60);
                }
            }

            // A pending module update forces an attempt in about 3 seconds, using the same offset
            // trick.
            if(Settings.getInt(Settings.update_modules_now, 0)==1)
            {
                expiration=DateTime.Now.AddMinutes(10).AddSeconds(3);
            }

            // Expiration is moved 20 seconds ahead before the scheduled work runs, so polls
            // arriving in the meantime do not queue a second attempt.
            if (expiration.CompareTo(DateTime.Now.AddMinutes(10)) < 0)
            {
                expiration = DateTime.Now.AddMinutes(10).AddSeconds(20);
                // no session active. start background authentication 
                MainThreadScheduler.schedule(async () =>
                {

                    // Three cases: a hidden window after first start runs a background session; a
                    // visible window waits for the user; a hidden window on first start only
                    // re-polls and may abandon a stuck hidden attempt.
                    if (AuthenticationWindow.Instance().isMode(AbstractBrowserWindow.display_hidden) && (!Settings.isFirstStart()))
                    {
                        // start complete regular session
                        if (!(await CheckForInternetConnection()))
                        {
                            DebugPrinter.printToConsole("AuthenticationHandler - No INTERNET - Try Again in 5 minutes.");
                            // Without a connection, the next attempt is postponed by 300 seconds.
                            expiration = DateTime.Now.AddMinutes(10).AddSeconds(300);
                            return;
                        }

                        // 150 seconds gives the hidden login time to finish before another poll
                        // could start one.
                        expiration = DateTime.Now.AddMinutes(10).AddSeconds(150);
                        // Passing a bool as the third argument selects the private overload with
                        // backgroundAuth true.
                        startAuthentication("", "", true);
                    }
                    else if (!AuthenticationWindow.Instance().isMode(AbstractBrowserWindow.display_hidden))
                    {
                        // session will start on close
                        expiration = DateTime.Now.AddMinutes(10).AddSeconds(10);
                    }
                    else
                    {
                        expiration = DateTime.Now.AddMinutes(10).AddSeconds(10);
                        // A hidden attempt still flagged in progress is dropped: inProgress is
                        // cleared, and the window is briefly set to the bottom menu with the saved
                        // page or a blank page, then hidden.
                        if (inProgress && backgroundAuth)
                        {
                            // hide browser again. -> make autocancel
                            inProgress = false;
                            if (page != null && page.Length > 0)
                            {
                                // The saved page name goes into the homepage URL as its page query
                                // parameter.
                                String url = FolderConfig.getHomepage(true) + "&page=" + page;

                                await AuthenticationWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu_bottom, url);
                            }
                            else
                            {
                                await AuthenticationWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu_bottom, "about:blank");
                            }

                            await AuthenticationWindow.Instance().hideBrowser();
                        }
                    }
                });
            }
        }

        public static bool authInProgress()
        {
            return inProgress;
        }

        public static bool isBackgroundAuth()
        {
            return backgroundAuth;
        }

        /// <summary>
        /// Reads a small text file through FolderConfig.getOutsideURL with a 2500 timeout. It
        /// returns true only if the body is exactly "OK"; any exception, including a timeout,
        /// returns false.
        /// </summary>
        public static async Task<bool> CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClientWithTimeout(2500))
                using (var stream = await client.OpenReadTaskAsync(FolderConfig.getOutsideURL("http://www.sync-server.example/serverCheck.txt")))
                using (var reader = new StreamReader(stream))
                {
                    string result = reader.ReadToEnd();
                    return result.Equals("OK");
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Public entry for user-started logins. It always runs in the foreground (backgroundAuth
        /// false) and is deferred to the main thread.
        /// </summary>
        public static void startAuthentication(String page, String action, string loginType = null, string accountAction=null, string emailaddress = null)
        {
            MainThreadScheduler.schedule(() =>
            {
                startAuthentication(page, action, false, loginType,accountAction, emailaddress);
            });
        }

        private static void startAuthentication(String page_, String action_, bool backgroundAuth_, string loginType = null, string accountAction = null, string emailaddress = null)
        {
            // after ongoing authentication complete, start a new safe session
            if (inProgress && backgroundAuth_ && !backgroundAuth)
            {
                MainThreadScheduler.schedule(() =>
                {
                    startAuthentication(page_, action_, backgroundAuth_, loginType,accountAction, emailaddress);
                });
                return;
            }

            if (page_ != null)
            {
                // Example: "menu/settings.htm?tab=2" becomes "menu/settings.htm", because
                // openBrowserWindowAgain later appends its own "?action=".
                page_ = page_.Split("?")[0]; // only page name
            }

            // The request is stored before the UI work is scheduled, so checkAuthEnding_ sees
            // these values when the login ends.
            action = action_;
            page = page_;
            backgroundAuth = backgroundAuth_;
            inProgress = true;
            accountAction_ = accountAction;
            DebugPrinter.printToConsole("Start Authentication:" + page + "-" + action + "-" + backgroundAuth.ToString());

            MainThreadScheduler.schedule(async () =>
            {
                if (backgroundAuth)
                {
                    // The hidden attempt loads the auth URL with no login type, account action or
                    // email, then hides the window so the page runs off screen.
                    AppControl.resumeFor(10000);

                    await AuthenticationWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu_bottom, FolderConfig.getAuthURL(null, null, null));
                    await AuthenticationWindow.Instance().hideBrowser();

                    DebugPrinter.printToConsole("Started Background Authentication");
                }
                else
                {
                    // start normally if not silent
                    AppControl.resumeFor(30000);

                    // The middle display is the default; any account action switches to
                    // fullscreen.
                    int displayMode = AbstractBrowserWindow.display_middle;
                    if (accountAction != null)
                    {
                        displayMode = AbstractBrowserWindow.display_fullscreen;
                    }


                    // The flag is held while the main browser is hidden and the auth window is
                    // shown, then cleared.
                    BrowserWindow.blockFullScreenChange = true;
                    await BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_hidden, null);
                    DebugPrinter.printToConsole("Hide Browser1");
                    await AuthenticationWindow.Instance().changeDisplayMode(displayMode, FolderConfig.getAuthURL(loginType, accountAction, emailaddress));

                    BrowserWindow.blockFullScreenChange = false;
                    DebugPrinter.printToConsole("Hide Browser2");
                }
            });
        }

        /// <summary>
        /// Does nothing unless an attempt is in progress; otherwise it passes the auth window's
        /// current URL to checkAuthURL.
        /// </summary>
        public static async Task checkAuthEnding()
        {
            if (!inProgress)
            {
                return;
            }

            string current =AuthenticationWindow.Instance().getCurrentURL();
            checkAuthURL(current);
        }

        static void checkAuthURL(String current)
        {
            if (current!=null && current.StartsWith(FolderConfig.auth_end_url))
            {
                try
                {
                    DebugPrinter.printToConsole(DatabaseAccess.currentTimeMillis()+"Authentication Complete1");

                    // The same URL, with output=hidden replaced by output=get, is downloaded and
                    // handed to handleConfig.
                    String configURL = current.Replace("output=hidden", "output=get");
                    String config = downloadTextFile(configURL);

                    handleConfig(config);
                }
                catch (Exception ex)
                {
                    // Clearing inProgress lets a later poll start a fresh attempt. A failed
                    // download instead returns null, which handleConfig ignores, so inProgress
                    // stays set in that case.
                    inProgress = false;
                }
            }
        }

        public static void handleConfig(String config)
        {
            if (config == null)
            {
                return;
            }

            DebugPrinter.printToConsole(DatabaseAccess.currentTimeMillis() + "Authentication Complete2");


            DebugPrinter.printToConsole(DatabaseAccess.currentTimeMillis() + "Authentication Complete3");
            checkAuthEnding_(config);
            DebugPrinter.printToConsole(DatabaseAccess.currentTimeMillis() + "Authentication Complete4");
        }

        static void checkAuthEnding_(String config)
        {
            // Splits on both '&' and '=', so "a=1&b=2" gives [a,1,b,2] and pairs are read at even
            // indexes. Count - 1 skips a trailing key with no value. Only values are URL-decoded,
            // and unknown keys are ignored.
            string[] cfg = config.Split("&=".ToCharArray());

            int length = cfg.Count() - 1;
            for (int i = 0; i < length; i += 2)
            {
                String key = cfg[i];
                String value = WebUtility.UrlDecode(cfg[i + 1]);
                if (key == "accessKeyId")
                {
                    Settings.setString(Settings.aws_accessKeyId_string, value);
                }
                else if (key == "expireTime")
                {
                    Settings.setString(Settings.aws_expireTime_string, value);
                    // Also updates the in-memory expiry, so the next check measures against the
                    // new session. An unparseable value throws out of this method; when called
                    // from checkAuthURL, that only clears inProgress.
                    expiration = DateTime.Parse(value);
                }
                else if (key == "identityId")
                {
                    // An identityId of 5 characters or fewer is not stored, so the previous one is
                    // kept.
                    if (value != null && value.Length > 5)
                    {
                        Settings.setString(Settings.aws_identityId_string, value);
                    }
                }
                else if (key == "secretAccessKey")
                {
                    Settings.setString(Settings.aws_secretAccessKey_string, value);
                }
                else if (key == "sessionToken")
                {
                    Settings.setString(Settings.aws_sessionToken_string, value);
                }
                else if (key == "loginCredentials")
                {
                    Settings.setString(Settings.aws_loginCredentials_string, value);
                }
                else if (key == "name")
                {
                    Settings.setString(Settings.user_name_string, value);
                }
                else if (key == "email")
                {
                    Settings.setString(Settings.user_email_string, value);

                }
                else if (key == "loginType")
                {
                    Settings.setString(Settings.login_type_string, value);
                }
                else if (key == "loginTypeParams")
                {
                    Settings.setString(Settings.login_type_params_string, value);
                }
                else if (key == "session_id")
                {
                    Settings.setString(Settings.website_session, value);
                }
            }

            // The S3 client is reconfigured only after all received credentials are saved.
            AWS.S3FileSync.configureClient();

            DebugPrinter.printToConsole(DatabaseAccess.currentTimeMillis() + "Authentication Complete5");

            // The main browser is reopened only after a foreground login. The request values are
            // passed before the fields are reset below.
            hideAuthenticationWindow(!backgroundAuth, accountAction_, action, page);
            action = null;
            page = null;
            // backgroundAuth is left true; with inProgress false, the deferral test in
            // startAuthentication no longer matches.
            backgroundAuth = true;
            inProgress = false;
            accountAction_ = null;

            // A valid identity (longer than 5 characters) turns quick test mode off, which
            // re-enables the periodic check in checkAuthentication.
            string id=Settings.getString(Settings.aws_identityId_string, null);
            if(id!=null && id.Length > 5)
            {
                Settings.setInt(Settings.app_quick_test_mode_int, 0);
            }
        }

        /// <summary>
        /// Clears the loaded page, then shows page + "?action=" + action: fullscreen when an
        /// account action was requested, otherwise in the middle display.
        /// </summary>
        private static async Task openBrowserWindowAgain(String accountAction_, String action, String page)
        {
            await BrowserWindow.Instance().clearLoadedPage();
            if (accountAction_ != null)
            {
                await BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_fullscreen, page + "?action=" + action);
            }
            else
            {
                await BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_middle, page + "?action=" + action);
            }
        }

        /// <summary>
        /// Blanks and hides the auth window first, then optionally restores the main browser with
        /// the request that started the login.
        /// </summary>
        private static async Task hideAuthenticationWindow(bool openBrowserAgain,String accountAction_2,String action_2,String page_2)
        {
            String url = "about:blank";
            await AuthenticationWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu_bottom, url);
            await AuthenticationWindow.Instance().hideBrowser();

            if (openBrowserAgain)
            {
                DebugPrinter.printToConsole("Open Browser Again:" + accountAction_2 + "-" + action_2 + "-" + page_2);
                await openBrowserWindowAgain(accountAction_2, action_2, page_2);
            }
            else
            {
                DebugPrinter.printToConsole("Browser Not Reopened");
            }
        }

        /// <summary>
        /// Blocks the caller on .Result until the text arrives. Any error is logged and null is
        /// returned.
        /// </summary>
        public static string downloadTextFile(string url)
        {
            try
            {
                var client = new HttpClient(new NativeMessageHandler());
                var text=client.GetStringAsync(url).Result;

                return text;
            }
            catch (Exception exc)
            {
                DebugPrinter.printToConsole("AuthHandler:"+exc.Message);
            }

            return null;
        }

        /// <summary>
        /// Builds a default Custom Tabs intent and launches the URL over MRActivity.instance;
        /// nothing here waits for or handles the outcome.
        /// </summary>
        public static async void startOAuthAuthentication(String url)
        {

            var builder = new CustomTabsIntent.Builder();
            var customTabsIntent  = builder.Build();
            customTabsIntent.LaunchUrl(MRActivity.instance, Android.Net.Uri.Parse(url));
        }
    }
}
