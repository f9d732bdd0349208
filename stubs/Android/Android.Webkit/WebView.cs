// Stand-in for Android.Webkit (part of Mono.Android): a WebView that fetches the pages it loads over HTTP
// and reports them to its client on the main thread; it runs no script, and the device host calls its
// JavaScript interfaces as page script would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    [Register("android/webkit/WebView", DoNotGenerateAcw = true)]
    public class WebView : ViewGroup
    {
        static readonly List<WebView> withInterfaces = new List<WebView>();
        static long loads;

        internal WebViewClient webViewClient;
        internal WebChromeClient webChromeClient;
        internal readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        long load;

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        /// <summary>100 once the page has finished loading.</summary>
        public int Progress { get; private set; } = 100;

        public void SetWebViewClient(WebViewClient client) => webViewClient = client;

        public void SetWebChromeClient(WebChromeClient client) => webChromeClient = client;

        public void AddJavascriptInterface(Java.Lang.Object @object, string name)
        {
            lock (withInterfaces)
            {
                javascriptInterfaces[name] = @object;
                withInterfaces.Remove(this);
                withInterfaces.Add(this);
            }
        }

        /// <summary>Fetches the page (with the cookies of CookieManager, following redirects, whose target becomes the Url);
        /// OnPageStarted, then OnPageFinished or OnReceivedError and OnPageFinished, come on the main thread.</summary>
        public void LoadUrl(string url)
        {
            long current = load = Interlocked.Increment(ref loads);
            Url = url;
            // Progress goes straight from 10 to 100 here, without the steps Android reports.
            Progress = 10;
            // The favicon is always null here.
            Looper.post(() => webViewClient?.OnPageStarted(this, url, null));
            ThreadPool.QueueUserWorkItem(async _ =>
            {
                string error = null, shown = url;
                try
                {
                    shown = await fetch(url);
                }
                catch (Exception e)
                {
                    error = e.Message;
                    Logcat.Write("WebView", "error loading " + url + ": " + error);
                }
                Looper.post(() =>
                {
                    if (current != load)
                        return;
                    if (error != null)
                        webViewClient?.OnReceivedError(this, ClientError.Unknown, error, url);
                    Url = shown;
                    Progress = 100;
                    webViewClient?.OnPageFinished(this, shown);
                });
            });
        }

        /// <summary>The URL shown once the page is fetched: the target of the redirects, if any; about: pages are empty.</summary>
        static async Task<string> fetch(string url)
        {
            if (url.StartsWith("about:"))
                return url;
            // Settings.UserAgentString is not sent with the request here, unlike Android.
            using var client = new HttpClient(new HttpClientHandler { CookieContainer = CookieManager.Instance.cookies, UseCookies = CookieManager.Instance.accept }) { Timeout = TimeSpan.FromSeconds(30) };
            var asked = new System.Uri(url);
            using HttpResponseMessage response = await client.GetAsync(asked);
            byte[] page = await response.Content.ReadAsByteArrayAsync();
            string shown = response.RequestMessage.RequestUri == asked ? url : response.RequestMessage.RequestUri.AbsoluteUri;
            Logcat.Write("WebView", (response.IsSuccessStatusCode ? "loaded " : "HTTP " + (int)response.StatusCode + " ") + shown + " (" + page.Length + " bytes)");
            return shown;
        }

        /// <summary>No script runs: the callback gets "null" on the main thread, as for a script without a result.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Logcat.Write("WebView", "script " + script);
            if (resultCallback != null)
                Looper.post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
        }

        /// <summary>True once a WebView with the JavaScript interface has finished loading a page, so page script could run.</summary>
        internal static bool pageLoaded(string name)
        {
            // Settings.JavaScriptEnabled is not checked here or in callInterface, though on
            // Android no page script, and so no interface call, runs without it.
            lock (withInterfaces)
                return withInterfaces.Any(w => w.Url != null && w.Progress == 100 && w.javascriptInterfaces.ContainsKey(name));
        }

        /// <summary>Calls METHOD of the JavaScript interface NAME of the shown (else last loaded) WebView that has it,
        /// as page script would: only [JavascriptInterface] methods, string arguments converted to the parameters.</summary>
        internal static object callInterface(string name, string method, string[] args)
        {
            Java.Lang.Object target;
            lock (withInterfaces)
                target = withInterfaces.OrderByDescending(w => w.IsShown).ThenByDescending(w => w.load).FirstOrDefault(w => w.javascriptInterfaces.ContainsKey(name))?.javascriptInterfaces[name];
            if (target == null)
                throw new InvalidOperationException(name + " is not defined");
            MethodInfo m = target.GetType().GetMethods().FirstOrDefault(i => i.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                && (i.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? i.Name) == method && i.GetParameters().Length == args.Length)
                ?? throw new InvalidOperationException(name + "." + method + " is not a function");
            object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            try
            {
                return m.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Main thread: the shown page asks as its script would: "file" (a file input is clicked: the chrome client's
        /// OnShowFileChooser) or "camera" (getUserMedia: OnPermissionRequest); the page's answer is logged.</summary>
        internal static void pageAsks(string what)
        {
            WebView view;
            lock (withInterfaces)
                view = withInterfaces.OrderByDescending(w => w.IsShown).ThenByDescending(w => w.load).FirstOrDefault(w => w.webChromeClient != null);
            if (view == null)
                throw new InvalidOperationException("no page is shown");
            if (what == "camera")
                view.webChromeClient.OnPermissionRequest(new PermissionRequest(new[] { PermissionRequest.ResourceVideoCapture }));
            else if (what != "file")
                throw new ArgumentException("page file or page camera");
            else if (!view.webChromeClient.OnShowFileChooser(view, new PageFileInput(), new PageFileChooserParams()))
                Logcat.Write("WebView", "the file input opens no chooser");
        }

        /// <summary>
        /// Only makes the pending callbacks of LoadUrl be skipped; the fetch still runs and
        /// Progress stays below 100 until the next load, where Android stops the load.
        /// </summary>
        public void StopLoading() => load = 0;

        public void ClearCache(bool includeDiskFiles)
        {
        }

        /// <summary>
        /// No history is kept here, so GoBack and GoForward do nothing.
        /// </summary>
        public void GoBack()
        {
        }

        public void GoForward()
        {
        }

        public void SetInitialScale(int scaleInPercent)
        {
        }

        /// <summary>
        /// The result is new with Extra null; Android describes the element last touched.
        /// </summary>
        public HitTestResult GetHitTestResult() => new HitTestResult();

        [Register("android/webkit/WebView$HitTestResult", DoNotGenerateAcw = true)]
        public class HitTestResult : Java.Lang.Object
        {
            internal HitTestResult()
            {
            }

            public string Extra { get; internal set; }
        }
    }

    [Register("android/webkit/WebSettings", DoNotGenerateAcw = true)]
    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/120.0.0.0 Safari/537.36";
        public bool JavaScriptEnabled { get; set; }
        public CacheModes CacheMode { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool SaveFormData { get; set; }
        public bool SavePassword { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool LightTouchEnabled { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public bool PluginsEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }

        public void SetRenderPriority(RenderPriority priority)
        {
        }

        public void SetPluginState(PluginState state)
        {
        }

        public void SetSupportZoom(bool support)
        {
        }

        public void SetSupportMultipleWindows(bool support)
        {
        }

        public void SetNeedInitialFocus(bool flag)
        {
        }

        public enum RenderPriority
        {
            High = 1,
        }

        public enum PluginState
        {
            On = 0,
        }
    }

    public enum CacheModes
    {
        CacheElseNetwork = 1,
    }

    [Register("android/webkit/ValueCallback", DoNotGenerateAcw = true)]
    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    [Register("android/webkit/CookieManager", DoNotGenerateAcw = true)]
    public class CookieManager : Java.Lang.Object
    {
        internal CookieContainer cookies = new CookieContainer();
        internal bool accept = true;

        CookieManager()
        {
        }

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptCookie(bool accept) => this.accept = accept;

        /// <summary>
        /// Ignored here: every cookie follows SetAcceptCookie.
        /// </summary>
        public void SetAcceptThirdPartyCookies(WebView webview, bool accept)
        {
        }

        public void RemoveAllCookie() => cookies = new CookieContainer();

        /// <summary>Drops the cookies without an expiry date.</summary>
        public void RemoveSessionCookie()
        {
            var kept = new CookieContainer();
            foreach (Cookie c in cookies.GetAllCookies())
                if (c.Expires != DateTime.MinValue)
                    kept.Add(c);
            cookies = kept;
        }
    }

    [Register("android/webkit/CookieSyncManager", DoNotGenerateAcw = true)]
    public sealed class CookieSyncManager : Java.Lang.Object
    {
        static readonly CookieSyncManager instance = new CookieSyncManager();

        CookieSyncManager()
        {
        }

        public static CookieSyncManager CreateInstance(Context context) => instance;

        public void StartSync()
        {
        }

        public void StopSync()
        {
        }

        public void Sync()
        {
        }
    }
}
