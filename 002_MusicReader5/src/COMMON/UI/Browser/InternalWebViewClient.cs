/*
 * Hooks an Android WebView into the app. The page client checks every URL for downloadable files,
 * intercepts the start-page address, and tells the menu page about navigations through JavaScript.
 * The chrome client sends file pickers, camera permission and console output to the main activity.
 * The WebView subclass resumes the app on touch while authentication is suspended. The dialog
 * tells a dismissal made by code apart from one made by the user.
 */
using System;
using System.Security.Cryptography;
using Android.Content;
using Android.Webkit;
using Android.App;
using Java.Net;

namespace COMMON.UI.Browser
{
	public class InternalWebViewClient : WebViewClient
	{
		/// <summary>
		/// WebView whose cache is cleared whenever a resource URL containing ".s3." loads.
		/// </summary>
		private global::Android.Webkit.WebView w;

		public InternalWebViewClient(global::Android.Webkit.WebView w) : base()
		{
			this.w = w;
		}

		public override void OnPageStarted(WebView view, string url, global::Android.Graphics.Bitmap favicon)
		{   
			// Every URL that starts loading is checked for a download; the result is ignored here.
			AbstractBrowser.checkForDownloadableFile(url, null);

			string menuloc = MusicReader5.BrowserWindow.Instance().currentPages[AbstractBrowserWindow.display_menu];
			// Navigations are only reported while the menu display shows browser/menu.htm; a null
			// entry skips this.
			if (menuloc != null && menuloc.IndexOf("browser/menu.htm") > -1)
			{
				// The start-page address is never loaded: loading stops, the configured start page
				// opens through AuthenticationWindow, and the menu is not told.
				if (url.Contains("startpage.musicreader"))
				{

					view.StopLoading();
					
					url = MusicReader5.FolderConfig.getBrowserModuleStartpage();
					AuthenticationWindow.Instance().openURL(url);

					return;

				}

				// The URL is escaped so that quotes or angle brackets in it cannot end the script
				// string early.
				MusicReader5.BrowserWindow.Instance().doJavascript("browserNavigatedTo(" + ToJsStringLiteral(url) + ")");
			}
		}

		internal static string ToJsStringLiteral(string value)
		{
			value = value ?? "";
			var sb = new System.Text.StringBuilder(value.Length + 2);
			sb.Append('"');
			foreach (char c in value)
			{
				if (c < 0x20 || c == '"' || c == '\'' || c == '\\' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
				{
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				}
				else
				{
					sb.Append(c);
				}
			}
			sb.Append('"');
			return sb.ToString();
		}

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);

			string menuloc = MusicReader5.BrowserWindow.Instance().currentPages[AbstractBrowserWindow.display_menu];
			if (menuloc != null && menuloc.IndexOf("browser/menu.htm") > -1)
			{
				MusicReader5.BrowserWindow.Instance().doJavascript("browserNavigatedTo(" + ToJsStringLiteral(url) + ")");
			}

			// Runs after every finished page, whatever the menu shows.
			MusicReader5.AuthenticationHandler.checkAuthEnding();
		}

		public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
		{
		}

		public override void OnLoadResource(WebView view, string url)
		{
			// The true argument also deletes the disk cache, not only the memory cache.
			if (url.Contains(".s3."))
			{
				w.ClearCache(true);
			}

			AbstractBrowser.checkForDownloadableFile(url, null);
		}
	}

	public class MyWebChromeClient : WebChromeClient
	{
		/// <summary>
		/// Request code handed to StartActivityForResult for the chooser.
		/// </summary>
		public static int FILECHOOSER_RESULTCODE = 1;

		readonly Action<IValueCallback, Java.Lang.String, Java.Lang.String, Intent> callback;
		/// <summary>
		/// Static, so the upload callback outlives this call and this instance; each new request
		/// overwrites it.
		/// </summary>
		public static IValueCallback mUploadMessage;

		public MyWebChromeClient() : base()
		{
			// Shared by all three chooser entry points. When no intent is given, Samsung devices
			// get the manufacturer's picker action and others get a GET_CONTENT for openable
			// files. The intent is always wrapped in a chooser.
			callback = (uploadMsg, acceptType, capture, chooserIntent) =>
			{
				mUploadMessage = uploadMsg;
				Intent i = chooserIntent;
				if (i == null && Android.OS.Build.Manufacturer.ToLower().IndexOf("samsung") > -1)
				{
					i = new Intent("com.sec.android.app.myfiles.PICK_DATA");
					i.PutExtra("CONTENT_TYPE", "*/*");
				}
				else if (i == null)
				{
					i = new Intent(Intent.ActionGetContent);
					i.AddCategory(Intent.CategoryOpenable);
				}

				MusicReader5.MRActivity.instance.StartActivityForResult(
					Intent.CreateChooser(i, "File Chooser"), FILECHOOSER_RESULTCODE);
			};
		}

		public override void OnPermissionRequest(PermissionRequest request)
		{
			// Without the camera permission, the request is parked on the activity and the runtime
			// permission is asked for instead of answering now.
			if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(MusicReader5.MRActivity.instance, global::Android.Manifest.Permission.Camera) != global::Android.Content.PM.Permission.Granted)
			{
				MusicReader5.MRActivity.camera_request = request;
				AndroidX.Core.App.ActivityCompat.RequestPermissions(MusicReader5.MRActivity.instance, new string[] { global::Android.Manifest.Permission.Camera }, MusicReader5.MRActivity.MY_PERMISSION_REQUEST_CAMERA);
			}
			else {
				grantCamera(request);
			}
		}

		/// <summary>Grants the page the camera alone, and only when it asked for it.</summary>
		public static void grantCamera(PermissionRequest request)
		{
			// Only video capture is ever granted, even if other resources were also requested. If
			// video was not requested, the whole request is denied.
			if (Array.IndexOf(request.GetResources(), PermissionRequest.ResourceVideoCapture) > -1)
			{
				request.Grant(new string[] { PermissionRequest.ResourceVideoCapture });
			}
			else
			{
				request.Deny();
			}
		}

		public override bool OnConsoleMessage(ConsoleMessage cm)
		{
			MusicReader5.DebugPrinter.printToConsole("#WV# " + cm.Message());
			// Returning true marks the message as handled.
			return true;
		}

		public override bool OnCreateWindow (global::Android.Webkit.WebView view, bool dialog, bool userGesture, Android.OS.Message resultMsg)
		{
			// Takes the target URL from the element that was hit; with none, no window is created.
			string url = view.GetHitTestResult().Extra;
			if (url == null)
			{
				return false;
			}

			// URLs that are not downloads open in an outside app. The method always returns false,
			// so the WebView never creates a new window.
			if (!AbstractBrowser.checkForDownloadableFile(url, null))
			{
				Context context = view.Context;
				var vintent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
				context.StartActivity(vintent);
			}

			return false;
		}

		/// <summary>
		/// Exported so Java can call this overload by name. It passes no chooser intent, so the
		/// callback builds one.
		/// </summary>
		[Java.Interop.Export]
		public void openFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
		{
			MusicReader5.DebugPrinter.printToConsole("Open File");
			callback(uploadMsg, acceptType, capture, null);
		}

		[Java.Interop.Export]
		public void openFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType)
		{
			callback(uploadMsg, acceptType, new Java.Lang.String(), null);
		}

		[Android.Runtime.Register("onShowFileChooser", "(Landroid/webkit/WebView;Landroid/webkit/ValueCallback;Landroid/webkit/WebChromeClient$FileChooserParams;)Z", "GetOnShowFileChooser_Landroid_webkit_WebView_Landroid_webkit_ValueCallback_Landroid_webkit_WebChromeClient_FileChooserParams_Handler")]
		public override bool OnShowFileChooser(Android.Webkit.WebView webView, IValueCallback uploadMsg, FileChooserParams fileChooserParams)
		{
			try
			{
				// Turns the page's intent into a GET_CONTENT that allows several openable files.
				Intent intent = fileChooserParams.CreateIntent();
				intent.AddCategory(Intent.CategoryOpenable);
				intent.PutExtra(Intent.ExtraAllowMultiple, true);
				intent.SetAction(Intent.ActionGetContent);
				callback(uploadMsg, null, null, intent);
			}
			catch (Java.Lang.Exception)
			{
			}
			catch (Exception)
			{
			}

			// Returning true tells the WebView that the result will come back through uploadMsg.
			bool preventGarbageCollection = true;
			GC.KeepAlive(webView);
			GC.KeepAlive(uploadMsg);
			GC.KeepAlive(fileChooserParams);
			return preventGarbageCollection;
		}
	}

	public class MyWebview : WebView
	{
        public System.Action touchAction = null;

        public MyWebview(Context context) : base(context)
        {
        }

        public override bool DispatchTouchEvent(global::Android.Views.MotionEvent e)
        {
            // The touch is handled first and its result is returned unchanged; the extra actions
            // follow.
            bool ret = base.DispatchTouchEvent(e);

            // While authentication is suspended, each touch forces the keyboard and resumes the
            // app for resumeTime.
            if (MusicReader5.AuthenticationHandler.suspendAuthentication)
            {
                AndroidBrowser.ForceKeyboard(this);
                MusicReader5.AppControl.resumeFor(MusicReader5.AppControl.resumeTime);
            }

            if (touchAction != null)
            {
                touchAction();
            }

            return ret;
		}
	}

	public class MyDialog : Dialog
	{
		public MyDialog(Context context) : base(context)
		{
		}

		public MyDialog(Context context, int id) : base(context, id)
		{
		}

		/// <summary>
		/// Set only by DismissProgrammatic, so that Cancel and OnStop skip hiding the browser.
		/// </summary>
		private bool programmatic = false;

		public override void Show()
		{
			programmatic = false;
			base.Show();
		}

		public void DismissProgrammatic()
		{
			programmatic = true;
			// The flag is set before cancelling so that the following OnStop does not schedule
			// browserHide.
			base.Cancel();
		}

		/// <summary>
		/// This override never dismisses the dialog. A user cancel only schedules browserHide on
		/// the main thread.
		/// </summary>
		public override void Cancel()
		{
			if (!programmatic)
			{
				MusicReader5.MainThreadScheduler.schedule(MusicReader5.Actions.browserHide.action);
			}
		}

		protected override void OnStop()
		{
			if (!programmatic)
			{
				MusicReader5.MainThreadScheduler.schedule(MusicReader5.Actions.browserHide.action);
			}
			// Reset so that the next stop counts as the user's again.
			programmatic = false;
			base.OnStop();
		}

		protected override void OnStart()
		{
			base.OnStart();
		}
	}
}
