// Stand-in for the Android.Webkit clients and requests (part of Mono.Android): the defaults of Android; a page's file
// input and camera request log what the app answers them.
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Webkit
{
    [Register("android/webkit/WebViewClient", DoNotGenerateAcw = true)]
    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnLoadResource(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
        }
    }

    public enum ClientError
    {
        Unknown = -1,
    }

    [Register("android/webkit/WebChromeClient", DoNotGenerateAcw = true)]
    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnPermissionRequest(PermissionRequest request) => request.Deny();

        public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) => false;

        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;

        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        [Register("android/webkit/WebChromeClient$FileChooserParams", DoNotGenerateAcw = true)]
        public abstract class FileChooserParams : Java.Lang.Object
        {
            /// <summary>
            /// Abstract on Android; here it gives a get-content intent for openable documents.
            /// </summary>
            public virtual Intent CreateIntent() => new Intent(Intent.ActionGetContent).AddCategory(Intent.CategoryOpenable);
        }
    }

    [Register("android/webkit/PermissionRequest", DoNotGenerateAcw = true)]
    public class PermissionRequest : Java.Lang.Object
    {
        public const string ResourceVideoCapture = "android.webkit.resource.VIDEO_CAPTURE";

        readonly string[] resources;

        internal PermissionRequest(string[] resources)
        {
            this.resources = resources;
        }

        public string[] GetResources() => resources;

        /// <summary>
        /// Grant and Deny only log here, with no effect on the page.
        /// </summary>
        public virtual void Grant(string[] resources) => Logcat.Write("WebView", "the page may use " + string.Join(", ", resources));

        public virtual void Deny() => Logcat.Write("WebView", "the page is denied " + string.Join(", ", resources));
    }

    /// <summary>A page's file input: logs the files it gets.</summary>
    sealed class PageFileInput : Java.Lang.Object, IValueCallback
    {
        public void OnReceiveValue(Java.Lang.Object value) => Logcat.Write("WebView", "the file input gets "
            + (value == null ? "nothing" : Java.Interop.JavaVM.FromHandle(value.Handle) is Android.Net.Uri[] uris ? string.Join(" ", (object[])uris) : value.ToString()));
    }

    sealed class PageFileChooserParams : WebChromeClient.FileChooserParams
    {
    }

    [Register("android/webkit/ConsoleMessage", DoNotGenerateAcw = true)]
    public class ConsoleMessage : Java.Lang.Object
    {
        readonly string message;

        internal ConsoleMessage(string message)
        {
            this.message = message;
        }

        public string Message() => message;
    }
}
