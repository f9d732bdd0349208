/*
 * Base for the platform browsers: declares the platform hooks, builds the single concrete
 * AndroidBrowser through createNew, and computes menu and window rectangles. showBrowserPage shows
 * the view and starts a two-second one-shot timer, then either asks the page script to load
 * content or reveals the window at once. If nothing reveals the window before the timer fires, the
 * timer calls showWindowNow on the main thread. checkForDownloadableFile decides whether a URL is
 * an MP3 or PDF download and reports it to the page script.
 */
using System;
using Cocos2D;
using System.Threading.Tasks;
using System.Threading;

using MusicReader5;

using MusicReader_Common.COMMON.UTILS;
using System.Net.Http;

using Xamarin.Essentials;
using Point = Android.Graphics.Point;
using Android.Graphics;
using COMMON.COMMON.UTILS;
using MusicReader5_DB;

namespace COMMON.UI.Browser
{
	public abstract class AbstractBrowser
	{
		/// <summary>
		/// Height in units of an 800-unit shorter screen side.
		/// </summary>
		private static int menuHeight = 59;
		public static bool DEBUG = false;

		/// <summary>
		/// Timing slots; AndroidBrowser.showBrowserOS writes indices 1 and 2.
		/// </summary>
		public static double[] times = new double[4];

		protected long browserLastOpened = 0;

		protected bool block_popup_close = false;

		private System.Threading.Timer showNowTimerOut;
		public long startTime;

		public abstract bool hasInitialized();
		protected abstract Task initWebViewOS();
		public abstract void openURL(String url);
		public abstract CCSize calculateScreenSize(bool scaleSize);
		protected abstract Task showBrowserOS(String url, CCRect location, bool closeable);
		public abstract Task doJavascript(String js);
		public abstract bool CheckWebViewCache(bool forceClear);
		public abstract Task hideBrowserView();
		public abstract bool isVisible();
		public abstract void focus();
		public abstract string getCurrentURL();
		public abstract void showWindowNow();

		private static bool enableWebview2 = true;
		private static bool webview2Enabled = false;

		/// <summary>
		/// Skips everything once initialised. When the cache check clears caches (new app version
		/// or forced), update_modules_now is set to 1 before platform initialisation.
		/// </summary>
		protected async Task initWebView()
		{
			if (hasInitialized()) return;
			if (CheckWebViewCache(false))
			{
				Settings.setInt(Settings.update_modules_now, 1);
			}
			await initWebViewOS();
		}


		/// <summary>
		/// Always returns an AndroidBrowser that has been through initWebView.
		/// </summary>
		public static async Task<AbstractBrowser> createNew() {
			AbstractBrowser browser = new AndroidBrowser();
			await browser.initWebView();
			return browser;

		}

		/// <summary>
		/// Uses the raw display size, not the visible frame used by calculateScreenSize, and
		/// ignores scale. Example: a 1080x1920 display gives height 59*1080/800 = 79.65 at y 0.
		/// </summary>
		public CCRect calculateMenuLocation(bool scale)
		{
			var display = MRActivity.instance.WindowManager.DefaultDisplay;
			var point = new Android.Graphics.Point();
			display.GetSize(point);

			CCSize size = new CCSize(point.X, point.Y);

			if (ScreenUtils.usesTwoScreens()) size.Width = size.Width / 2;

			float minSize = Math.Min(size.Height, size.Width);
			DebugPrinter.printToConsole("Menu-Size:" + minSize);
			float height = (menuHeight * minSize) / 800f;
			DebugPrinter.printToConsole("Menu-Height:" + height);
			float y = 0;

			return new CCRect(0, y, (float)size.Width, (float)height);
		}

		/// <summary>
		/// Width is the shorter side, centred horizontally. Portrait uses 5/6 of the height:
		/// 1080x1920 gives (0, 160, 1080, 1600). Landscape gives a square: 1920x1080 gives (420, 0,
		/// 1080, 1080).
		/// </summary>
		public CCRect calculateWindowLocation(bool scale)
		{
			CCSize size = calculateScreenSize(scale);
			if (ScreenUtils.usesTwoScreens()) size.Width = size.Width / 2;

			float minDimension = Math.Min(size.Width, size.Height);
			float xMax = minDimension;
			float yMax = Math.Min(size.Width, size.Height);

			if (size.Height > size.Width)
			{
				yMax = ((5 * size.Height) / 6);
			}

			float x = (size.Width - xMax) / 2;

			float y = (size.Height - yMax) / 2;
			return new CCRect((float)x, (float)y, (float)xMax, (float)yMax);
		}

		public virtual async Task showBrowserPage(String page, CCRect location, bool closeable)
		{
			// Passes no URL; content is chosen through the page script instead.
			await showBrowserOS(null, location, closeable);
			startShowNowTimerOut();

			if (page != null)
			{
				DebugPrinter.printToConsole("LOAD PAGE NOW:"+page);
				// Not awaited; the reveal is left to showWindowNow being called later, or to the
				// timer.
				doJavascript( "loadContentPage(\"" + page + "\");");
			}
			else
			{
				showWindowNow();
			}

		}

		public virtual async Task showBrowserURL(String url, CCRect location, bool closeable)
		{
			await showBrowserOS(url, location, closeable);
			startShowNowTimerOut();
		}

		protected void startShowNowTimerOut()
		{
			// Fires once after 2000 ms. IsPendingShowNow reports true until stopShowNowTimerOut
			// clears the field.
			showNowTimerOut = new System.Threading.Timer(processTimeout, new Object(), 2000, Timeout.Infinite);
		}

		protected void stopShowNowTimerOut()
		{
			if (showNowTimerOut != null)
			{
				showNowTimerOut.Dispose();
				showNowTimerOut = null;
			}
		}

		public bool IsPendingShowNow()
		{
			return showNowTimerOut != null;
		}

		/// <summary>
		/// Runs on a timer thread, so the view work is marshalled to the main thread.
		/// </summary>
		private void processTimeout(object sender)
		{
			MainThreadScheduler.schedule(() =>
			{
				showWindowNow();
			});
		}

		public void setBlockPopupClose(bool on)
		{
			block_popup_close = on;
		}

		/// <summary>
		/// Returns false for a null URL, a URL containing /UPLOAD/ in any case, or one containing
		/// the local server's address. A URL counts as MP3 or PDF by its extension or its media
		/// type. With no media type, the caller blocks on a request until the response headers
		/// arrive. Any failure, or a content type without pdf, mp3, mpeg or audio, gives false. PDF
		/// wins if both match. Example: song.mp3 with an audio/mpeg response reports "mp3" and
		/// returns true.
		/// </summary>
		public static bool checkForDownloadableFile(String url, String mediaType)
		{
			if ((url == null) || url.ToUpper().Contains("/UPLOAD/") || url.Contains(ServerStarter.ipAddress))
			{
				return false;
			}
			bool isMp3 = url.ToLower().EndsWith(".mp3") || ((mediaType != null) && (mediaType.ToLower().Contains("mp3")));
			bool isPDF = url.ToLower().EndsWith(".pdf") || ((mediaType != null) && (mediaType.ToLower().Contains("pdf")));

					
			if (isMp3 || isPDF)
			{
				if (mediaType == null)
				{			
					String content_type;
					try
					{
						Task<HttpResponseMessage> t = (new HttpClient(new IgnoreInvalidSSLCertificatesHandler())).GetAsync(new System.Uri(url), HttpCompletionOption.ResponseHeadersRead);
						t.Wait();
						content_type = t.Result.Content.Headers.ContentType?.ToString();
					}
					catch (Exception)
					{
						return false;
					}
					if ((content_type == null) || ((!content_type.Contains("pdf")) && (!content_type.Contains("mp3")) && (!content_type.Contains("mpeg")) && (!content_type.Contains("audio"))))
					{						
						return false;
					}
				}
				if (isPDF)
				{
					BrowserWindow.Instance().doJavascript("downloadDetected(" + InternalWebViewClient.ToJsStringLiteral(url) + ",\"pdf\")");
				}
				else  if (isMp3)
				{
					BrowserWindow.Instance().doJavascript("downloadDetected(" + InternalWebViewClient.ToJsStringLiteral(url) + ",\"mp3\")");
				}
				return true;
			}

			return false;
		}		


	}
}
