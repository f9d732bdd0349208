/*
 * Android browser built on one WebView, shown either docked in the activity's window layout (not
 * closeable) or inside a dialog (closeable). showBrowserPage waits briefly for an earlier show to
 * finish and records the target location. Then, on the main thread, it creates the view and dialog
 * and places the view. For a new page it clips the view to one pixel until showWindowNow restores
 * the clip and reveals it. hideBrowserView clears last_location so that a show still queued on the
 * main thread aborts. The file also holds the HTTP handler used for the download check and a cache
 * clear keyed on the app version.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Cocos2D;
using MusicReader5_DB;
using Android.Graphics;
using Android.Webkit;
using MusicReader5;
using static Android.Webkit.WebSettings;
using System.Collections;
using Exception = Java.Lang.Exception;
using COMMON.UI;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Point = Android.Graphics.Point;
using Javax.Net.Ssl;
using Java.Security.Cert;

namespace COMMON.UI.Browser
{	

	public class TrustAllCertificatesSSLSocketFactory : SSLSocketFactory
	{
		readonly SSLContext _sslContext;

		public TrustAllCertificatesSSLSocketFactory()
		{
			_sslContext = SSLContext.GetInstance("TLS");
			_sslContext.Init(null, null, null);
		}

		public override string[] GetSupportedCipherSuites()
		{
			return GetDefaultCipherSuites();
		}

		public override string[] GetDefaultCipherSuites()
		{
			return _sslContext.SocketFactory.GetDefaultCipherSuites();
		}

		public override Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose)
		{
			return _sslContext.SocketFactory.CreateSocket(s, host, port, autoClose);
		}

		public override Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port)
		{
			return _sslContext.SocketFactory.CreateSocket(host, port);
		}

		public override Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort)
		{
			return _sslContext.SocketFactory.CreateSocket(address, port, localAddress, localPort);
		}

		public override Java.Net.Socket CreateSocket(string host, int port)
		{
			return _sslContext.SocketFactory.CreateSocket(host, port);
		}

		public override Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort)
		{
			return _sslContext.SocketFactory.CreateSocket(host, port, localHost, localPort);
		}
	}
	public class TrustAllCertificatesManager : Java.Lang.Object, IX509TrustManager
	{
		public void CheckClientTrusted(X509Certificate[] chain, string authType)
		{
		}

		public void CheckServerTrusted(X509Certificate[] chain, string authType)
		{
		}

		public X509Certificate[] GetAcceptedIssuers()
		{
			return new X509Certificate[] { };
		}
	}
	/// <summary>
	/// Handler passed to HttpClient by checkForDownloadableFile for its content-type request.
	/// </summary>
	public class IgnoreInvalidSSLCertificatesHandler : Xamarin.Android.Net.AndroidClientHandler
	{
		protected override SSLSocketFactory ConfigureCustomSSLSocketFactory(HttpsURLConnection connection)
		{

			return new TrustAllCertificatesSSLSocketFactory();
		}
	}
	/// <summary>
	/// waitingToComplete is set when a show starts and cleared by showWindowNow or hideBrowserView.
	/// A zero last_location means a hide was requested.
	/// </summary>
	class AndroidBrowser : AbstractBrowser
	{
		public WebView w;
		public MyDialog dialog;
		private static String version;
		private bool waitingToComplete = false;
		private static bool changeKeyboardInProgress;

		/// <summary>
		/// -1 and -2 are the Android MATCH_PARENT and WRAP_CONTENT sizes; width and height are
		/// overwritten before docking.
		/// </summary>
		public Android.Widget.FrameLayout.LayoutParams p_window = new Android.Widget.FrameLayout.LayoutParams(-1, -2);
		public Android.Views.WindowManagerLayoutParams p_dialog = new Android.Views.WindowManagerLayoutParams(Android.Views.WindowManagerTypes.ApplicationPanel,
			Android.Views.WindowManagerFlags.NotTouchModal, Android.Graphics.Format.Translucent);
		/// <summary>
		/// Compared with the requested page to decide whether content must load while the view
		/// stays clipped.
		/// </summary>
		private String last_loaded_page = "";
		private CCRect last_location = CCRect.Zero;
		private bool last_closeable = false;

		/// <summary>
		/// The visible frame excludes the system bars; scaleSize is ignored.
		/// </summary>
		public override CCSize calculateScreenSize(bool scaleSize)
		{

			Android.Graphics.Rect outRect = new Android.Graphics.Rect();

			MRActivity.instance.Window.DecorView.GetWindowVisibleDisplayFrame(outRect);

			return new CCSize(outRect.Width(), outRect.Height());

		}

		public override bool CheckWebViewCache(bool forceClear)
		{
			return CheckWebViewCacheNow(forceClear);
		}

		/// <summary>
		/// The version string joins the last update time and the version name and is cached
		/// statically. If it differs from the stored one, or forceClear is set, the WebView cache
		/// and the asset cache files are cleared, the new version is stored, and true is returned.
		/// Because Exception is aliased to Java.Lang.Exception in this file, the catch covers only
		/// Java exceptions.
		/// </summary>
		public static bool CheckWebViewCacheNow(bool forceClear)
		{
			try
			{
				string key = "LastVersion";
				ISharedPreferences prefs = MRActivity.instance.GetSharedPreferences(key, FileCreationMode.Private);
				string lastVersion = prefs.GetString(key, "");
				if (version == null)
				{
					PackageInfo p_info = MRActivity.instance.PackageManager.GetPackageInfo(MRActivity.instance.PackageName, 0);
					version = p_info.LastUpdateTime.ToString() + "-" + p_info.VersionName;
				}
				bool updated = !version.Equals(lastVersion);
				if (updated || forceClear)
				{

					DebugPrinter.printToConsole("Clear Webview / Server Caches");

					WebView tempView = new WebView(MRActivity.instance);
					tempView.ClearCache(true);
					IEnumerator enumerator = Directory.EnumerateFiles(FolderConfig.getAssetsCacheFolder()).GetEnumerator();
					while (enumerator.MoveNext())
					{
						File.Delete((string)enumerator.Current);
					}

					ISharedPreferencesEditor editor = prefs.Edit();
					editor.PutString(key, version);
					editor.Commit();
					tempView.Dispose();



					return true;
				}
			}
			catch (Exception)
			{
			}
			return false;

		}

		public bool isEditMode()
		{
			return w.OnCheckIsTextEditor();
		}

		public override String getCurrentURL()
		{
			if (w == null) return null;
			return w.Url;
		}

		public override bool hasInitialized()
		{
			return w != null;
		}

		/// <summary>
		/// Builds the view once, and only when the activity exists; otherwise w stays null and
		/// hasInitialized stays false.
		/// </summary>
		protected override async Task initWebViewOS()
		{

			if (w == null && MRActivity.instance != null)
			{
				w = new MyWebview(MRActivity.instance);

				DebugPrinter.printToConsole("WebView Agent:" + w.Settings.UserAgentString);

				w.Settings.JavaScriptEnabled = true;
				w.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
				w.SetBackgroundColor(new Android.Graphics.Color(255, 255, 255, 255));
				w.Settings.CacheMode = CacheModes.CacheElseNetwork;
				w.SetWebViewClient(new InternalWebViewClient(w));
				w.SetWebChromeClient(new MyWebChromeClient());
				w.SetLayerType(Android.Views.LayerType.Hardware, null);
				w.Settings.SetSupportZoom(false);
				w.Settings.DomStorageEnabled = true;
				w.Settings.DatabaseEnabled = false;
				w.Settings.SaveFormData = false;
				w.Settings.SavePassword = false;
				w.Settings.AllowFileAccess = true;
				w.Settings.SetSupportMultipleWindows(true);
				w.Settings.LightTouchEnabled = true;
				w.Settings.AllowContentAccess = true;
				w.Settings.AllowFileAccessFromFileURLs = true;
				w.Settings.AllowUniversalAccessFromFileURLs = true;
				w.Settings.MediaPlaybackRequiresUserGesture = false;
				w.Settings.SetPluginState(WebSettings.PluginState.On);
				w.Settings.PluginsEnabled = true;
				w.Settings.LoadWithOverviewMode = true;
				w.Settings.UseWideViewPort = false;
				w.Settings.SetNeedInitialFocus(false);
				w.SetInitialScale(100);
				w.LongClickable = false;

				w.Focusable = true;
				w.FocusableInTouchMode = true;
				if((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.O)
				{
					w.FocusedByDefault = true;
				}


				// setForceDark is found by reflection, so it is only called where the method
				// exists; failures are logged.
				try
				{
					Java.Lang.Class[] paramTypes = new Java.Lang.Class[] { Java.Lang.Integer.Type };

					Java.Lang.Reflect.Method get_shadow = w.Settings.Class.GetMethod(
						"setForceDark",
						paramTypes);

					if (get_shadow != null)
					{
						Java.Lang.Object[] p = new Java.Lang.Object[] { Java.Lang.Class.ForName("android.webkit.WebSettings").GetField("FORCE_DARK_OFF").Get(null) };
						get_shadow.Invoke(w.Settings, p);
					}



				}
				catch (Exception ex)
				{
					DebugPrinter.printToConsole(ex.ToString());
				}

				// Page scripts reach the app through the object named mrAppAccess.
				w.AddJavascriptInterface(new JSAPPAccess(), "mrAppAccess");

				// On PC-type devices the user agent gets " CrOS" appended.
				if (MRActivity.instance.PackageManager.HasSystemFeature("android.hardware.type.pc"))
				{
					w.Settings.UserAgentString = w.Settings.UserAgentString + " CrOS";
				}

				// Third-party cookies are enabled only from API 21 on.
				if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
				{
					Android.Webkit.CookieManager.Instance.SetAcceptCookie(true);
					Android.Webkit.CookieManager.Instance.SetAcceptThirdPartyCookies(w, true);
				}
				else
				{
					Android.Webkit.CookieManager.Instance.SetAcceptCookie(true);
				}
			}
		}

		public override bool isVisible()
		{
			return (w != null) && w.IsShown && (w.Parent != null);

		}

		/// <summary>
		/// The load is queued on the main thread, so it happens after this returns; a null view is
		/// skipped.
		/// </summary>
		public override void openURL(string url)
		{
			MainThreadScheduler.schedule(() =>
			{
				if (w != null) w.LoadUrl(url);
			});

		}

		/// <summary>
		/// This override skips the base class's timeout timer.
		/// </summary>
		public override async Task showBrowserURL(String url, CCRect location, bool closeable)
		{
			await showBrowserOS(url,location,closeable);
		}

		public override async Task showBrowserPage(String page, CCRect location, bool closeable)
		{
			// Waits up to 50 × 10 ms for an earlier show to finish, then proceeds anyway.
			int count = 0;
			while (waitingToComplete && count<50)
			{
				count++;
				await Task.Delay(10);
			}
			// Stored before scheduling, so a hideBrowserView that runs in between sets it to zero
			// and the queued work exits.
			last_location = location;
			last_closeable = closeable;

			MainThreadScheduler.schedule(async () =>
			{
				if (last_location.Equals(CCRect.Zero))
				{
					hideBrowserView();
					return;
				}
				waitingToComplete = true;
				await initObjects();

				// Dimming is off while a new page loads; showWindowNow sets 0.3 again for
				// closeable windows.
				if (last_loaded_page != page)
				{
					if(Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
					{
						if(dialog.Window != null)
						{
							dialog.Window.SetDimAmount(0);
						}
					}
				}

				await showBrowserOS(null, location, closeable);
				// A new page is clipped to 1x1 so nothing is visible until showWindowNow;
				// otherwise the full location is shown.
				if (last_loaded_page != page && page!=null)
				{
					w.ClipBounds = new Rect(0,0,1,1);
				}
				else
				{
					w.ClipBounds = new Rect(0, 0, (int)location.Size.Width, (int)location.Size.Height);
				}
				
				if (page != null)
				{
					last_loaded_page = page;					
				}
				await Task.Delay(10);
				if (page != null) await doJavascript("loadContentPage(\"" + page + "\");");

			});
		}

		/// <summary>
		/// Creates the view and dialog lazily. The dialog style is looked up by name, and
		/// GetIdentifier returns 0 when it is not found.
		/// </summary>
		private async Task initObjects()
		{
			if (w==null)
			{
				await initWebViewOS();
			}
			if (dialog == null)
			{				
				string er = "NoAnimation";
				int dlgResIndex = MRActivity.instance.Resources.GetIdentifier(er, "style", MRActivity.instance.PackageName);
				dialog = new MyDialog(MRActivity.instance, dlgResIndex);


				dialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
				dialog.Window.RequestFeature(Android.Views.WindowFeatures.NoTitle);
				dialog.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
			}
		}

		public async Task showBrowserOS_(String url, CCRect location, bool closeable)
		{
			await showBrowserOS(url, location, closeable);
		}

		/// <summary>
		/// First detaches the view from any parent. A non-closeable show dismisses the dialog and
		/// docks the view at the bottom if the origin's Y is above 0, otherwise at the top, using
		/// only the location's size. A closeable show reconfigures and reshows the dialog only when
		/// the size or origin differs or the dialog is not showing.
		/// </summary>
		protected override async Task showBrowserOS(String url, CCRect location, bool closeable)
		{

			await initObjects();
			
			CCSize screensize = calculateScreenSize(false);

			times[1] = DatabaseAccess.currentTimeMillis();

			if (w.Parent != null)
			{
				try
				{
					((Android.Views.ViewGroup)w.Parent).RemoveView(w);
				}
				catch (System.Exception)
				{
					((MRActivity)MRActivity.instance).windowLayout.RemoveView(w);
				}
			}

			if (!closeable)
			{
				dialog.DismissProgrammatic();
				if (location.Origin.Y>0)
				{
					p_window.Gravity = Android.Views.GravityFlags.Bottom;
				}
				else
				{
					p_window.Gravity = Android.Views.GravityFlags.Top;
				}
				p_window.Height = (int)location.Size.Height;
				p_window.Width = (int)location.Size.Width;
				w.LayoutParameters = p_window;
				((MRActivity)MRActivity.instance).windowLayout.AddView(w);
			}
			else if (p_dialog.Height != (int)location.Size.Height || p_dialog.Width != (int)location.Size.Width
					|| p_dialog.Y != (int)location.Origin.Y || p_dialog.X != (int)location.Origin.X || !dialog.IsShowing )
			{
				p_dialog.Height = (int)location.Size.Height;
				p_dialog.Width = (int)location.Size.Width;
				p_dialog.Gravity = Android.Views.GravityFlags.Center;
				// A full-height location makes the dialog wrap its width and fill the height.
				if (location.Size.Height == screensize.Height)
				{
					dialog.Window.SetLayout(-2, -1);
				}
				else
				{
					dialog.Window.SetLayout(-2, -2);
				}

				dialog.Window.SetGravity(Android.Views.GravityFlags.Center);
				dialog.SetContentView(w, p_dialog);
				dialog.Show();
			}

			DebugPrinter.printToConsole("Browser Start11:" + DatabaseAccess.currentTimeMillis());
			DebugPrinter.printToConsole("URL:" + url);

			// Loads only when the URL differs from the one already shown.
			if (url != null)
			{
				String loadedURL = getCurrentURL();
				DebugPrinter.printToConsole("LOADED URL:" + loadedURL);
				if (loadedURL == null || !loadedURL.Equals(url))
				{
					DebugPrinter.printToConsole("URL LOAD1:" + url);
					openURL(url);
				}
				else
				{
					DebugPrinter.printToConsole("SAME URL");
				}
			}
			w.RequestFocus();
			DebugPrinter.printToConsole("Browser Start12:" + DatabaseAccess.currentTimeMillis());

			times[2] = DatabaseAccess.currentTimeMillis();
		}

		/// <summary>
		/// Returns early if the view is not attached. The queued removal aborts if a new show set a
		/// location or waitingToComplete in the meantime. Otherwise it dismisses the dialog,
		/// removes the view from the window layout and sets it as the dialog content again,
		/// ignoring Java exceptions from either step.
		/// </summary>
		public override async Task hideBrowserView()
		{
			await initObjects();
			if (w == null) return;
			if (w.Parent == null) return;
			waitingToComplete = false;
			last_location = CCRect.Zero;
			MainThreadScheduler.schedule(() =>
			{
				if (!last_location.Equals(CCRect.Zero) || waitingToComplete) return;
				dialog.DismissProgrammatic();
				try
				{
					if(w.Parent != null) ((MRActivity)MRActivity.instance).windowLayout.RemoveView(w);


				}
				catch (Java.Lang.Exception)
				{

				}
				try
				{
					dialog.SetContentView(w, p_dialog);
				}
				catch (Java.Lang.Exception)
				{

				}
			});

		}

		/// <summary>
		/// A null script is skipped and the result is ignored; the view must already exist.
		/// </summary>
		public override async Task doJavascript(String javascript)
		{
			
			String js = javascript;

			if (js != null)
			{
				w.EvaluateJavascript(js, null);
			}
		}

		public void goBack()
		{
			w.GoBack();
		}

		public void goForward()
		{
			w.GoForward();
		}

		public override void focus()
		{
			w.RequestFocus();
		}

		/// <summary>
		/// Cancels the timeout first so it cannot call this again. It acts only while a show is
		/// pending: closeable windows reshow the dialog dimmed 0.3 with the full clip, and docked
		/// views are re-added with p_window. It always clears waitingToComplete, so a second call
		/// does nothing.
		/// </summary>
		public override void showWindowNow()
		{

			stopShowNowTimerOut();

			DebugPrinter.printToConsole("showWindowNow:"+waitingToComplete);
			if (waitingToComplete)
			{
				if (last_closeable)
				{
					DebugPrinter.printToConsole("Show b1");
					dialog.DismissProgrammatic();
					if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
					{
						dialog.Window.SetDimAmount(0.3f);
					}
					w.ClipBounds = new Rect(0, 0, (int)last_location.Size.Width, (int)last_location.Size.Height);
					dialog.SetContentView(w, p_dialog);
					dialog.Window.SetGravity(Android.Views.GravityFlags.Center);
					dialog.Show();
					DebugPrinter.printToConsole("Show b1");
				}
				else
				{
					DebugPrinter.printToConsole("Show a0");
					w.ClipBounds = new Rect(0, 0, (int)last_location.Size.Width, (int)last_location.Size.Height);
					DebugPrinter.printToConsole("Show a1");
					((MRActivity)MRActivity.instance).windowLayout.RemoveView(w);
					((MRActivity)MRActivity.instance).windowLayout.AddView(w, p_window);
					DebugPrinter.printToConsole("Show a2");
				}
				w.RequestFocus();

			}
			waitingToComplete = false;
		}

		public WebView getWebView()
		{
			return w;
		}

		/// <summary>
		/// Casts the view to MyWebview, so it must have been created by initWebViewOS.
		/// </summary>
		public void setTouchAction(System.Action action)
		{
			((MyWebview)w).touchAction = action;
		}

		/// <summary>
		/// Shows the soft keyboard for the WebView of AuthenticationWindow.Instance()'s browser,
		/// which is cast to AndroidBrowser.
		/// </summary>
		public static void ForceKeyboard(WebView browser)
		{
			Android.Views.InputMethods.InputMethodManager inputManager =
			(Android.Views.InputMethods.InputMethodManager)(MRActivity.instance.GetSystemService(Context.InputMethodService));
			inputManager.ShowSoftInput((Android.Views.View)((AndroidBrowser)AuthenticationWindow.Instance().GetBrowser()).getWebView(), Android.Views.InputMethods.ShowFlags.Implicit);
		}


	}
}
