// Stand-in for Android.Webkit (part of Mono.Android): a WebView that keeps its settings, clients, URL and
// JavaScript interfaces; it loads and runs nothing yet.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Webkit
{
    [Register("android/webkit/WebView", DoNotGenerateAcw = true)]
    public class WebView : ViewGroup
    {
        internal WebViewClient webViewClient;
        internal WebChromeClient webChromeClient;
        internal readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client) => webViewClient = client;

        public void SetWebChromeClient(WebChromeClient client) => webChromeClient = client;

        public void AddJavascriptInterface(Java.Lang.Object @object, string name) => javascriptInterfaces[name] = @object;

        public void LoadUrl(string url) => Url = url;

        /// <summary>No script runs: the callback gets "null", as for a script without a result.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(new Java.Lang.String("null"));

        public void ClearCache(bool includeDiskFiles)
        {
        }

        public void StopLoading()
        {
        }

        public void GoBack()
        {
        }

        public void GoForward()
        {
        }

        public void SetInitialScale(int scaleInPercent)
        {
        }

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
        CookieManager()
        {
        }

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptCookie(bool accept)
        {
        }

        public void SetAcceptThirdPartyCookies(WebView webview, bool accept)
        {
        }

        public void RemoveAllCookie()
        {
        }

        public void RemoveSessionCookie()
        {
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
