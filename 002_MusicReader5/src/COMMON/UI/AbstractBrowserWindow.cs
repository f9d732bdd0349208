/*
 * Wraps one lazily created AbstractBrowser and tracks which display mode it is in: hidden, top
 * menu, bottom menu, centred window, full screen, or full screen below the top menu. Each mode is
 * turned into a screen rectangle. setDisplayMode stores the mode and its rectangle and flags the
 * middle and full-screen modes as shown on top. getLocation(int, bool) recomputes a rectangle
 * without storing it, so isLocationCorrect can tell whether the stored one is stale.
 * createBrowserObject must have run before any member that dereferences browser without a null
 * check.
 */
using System;
using Cocos2D;
using COMMON.UI;
using System.Threading.Tasks;

using MusicReader5;
using COMMON.UI.Browser;
using System.Net.Http;
using MusicReader_Common;
using MusicReader5_DB;
using COMMON.COMMON.UTILS;
using Xamarin.Essentials;

namespace COMMON.UI
{
	public class AbstractBrowserWindow
	{
		/// <summary>
		/// Mode codes are compared by value in setDisplayMode, getLocation and isMode;
		/// display_hidden always maps to a zero rectangle.
		/// </summary>
		public static readonly int display_hidden = 0;
		public static readonly int display_menu = 1;
		public static readonly int display_middle = 2;
		public static readonly int display_fullscreen = 3;
		public static readonly int display_menu_bottom = 4;
		public static readonly int display_fullscreen_minus_topmenu = 5;

		protected AbstractBrowser browser;
		protected int currentDisplayMode;
		/// <summary>
		/// Mode applied by hideBrowser. The default is hidden, so hiding removes the view unless
		/// setCloseDisplayMode picked a visible mode.
		/// </summary>
		protected int closeDisplayMode = display_hidden;
		protected CCRect currentLocation = CCRect.Zero;
		/// <summary>
		/// Height in units of an 800-unit shorter screen side; getBottomMenuLocation scales it to
		/// real pixels.
		/// </summary>
		private int bottomMenuHeight = 59;
		protected bool visibleOnTop = false;

		/// <summary>
		/// Uses unscaled sizes. Hidden returns zero without touching currentLocation, so the
		/// previous rectangle stays stored. An unknown mode logs and returns zero, leaving
		/// currentDisplayMode as it was.
		/// </summary>
		protected CCRect setDisplayMode(int mode)
		{
			CCRect rect = CCRect.Zero;
			visibleOnTop = false;

			if (mode == display_hidden)
			{
				currentDisplayMode = mode;
				return CCRect.Zero;
			}
			
			if(mode == display_menu)
			{
				rect = browser.calculateMenuLocation(false);
			}
			else if (mode == display_menu_bottom)
			{
				rect = getBottomMenuLocation(false);
			}
			else if (mode == display_middle)
			{
				rect = browser.calculateWindowLocation(false);
				visibleOnTop = true;
			}
			else if (mode == display_fullscreen)
			{
				CCSize size = calculateScreenSize(false);
				// With two screens the browser spans only half the width.
				if (ScreenUtils.usesTwoScreens()) size.Width = size.Width / 2;

				rect = new CCRect(0, 0, size.Width, size.Height);

				visibleOnTop = true;
			}
			else if (mode == display_fullscreen_minus_topmenu)
			{
				rect = browser.calculateMenuLocation(false);
				CCSize size = calculateScreenSize(false);
				if (ScreenUtils.usesTwoScreens()) size.Width = size.Width / 2;
				// Example: a 1080x1920 screen and an 80-high menu give the rectangle (0, 80, 1080,
				// 1840).
				rect = new CCRect(0, rect.Size.Height, size.Width, size.Height - rect.Size.Height);

				visibleOnTop = true;
			}
			else
			{
				DebugPrinter.printToConsole("PROBLEM - INCORRECT BROWSER DISPLAY MODE");
				return CCRect.Zero;
			}

			currentDisplayMode = mode;

			currentLocation = rect;

			return rect;
		}

		/// <summary>
		/// Same mapping as setDisplayMode, but the scale flag is passed on and no state changes.
		/// Hidden and unknown modes give CCRect.Zero.
		/// </summary>
		public CCRect getLocation(int mode, bool scale = false)
		{
			CCRect rect = CCRect.Zero;

			if (mode == display_menu)
			{
				rect = browser.calculateMenuLocation(scale);
			}
			else if (mode == display_menu_bottom)
			{
				rect = getBottomMenuLocation(scale);
			}
			else if (mode == display_middle)
			{
				rect = browser.calculateWindowLocation(scale);
			}
			else if (mode == display_fullscreen)
			{
				CCSize size = calculateScreenSize(scale);
				if (ScreenUtils.usesTwoScreens()) size.Width = size.Width / 2;

				rect = new CCRect(0, 0, size.Width, size.Height);
			}
			else if (mode == display_fullscreen_minus_topmenu)
			{
				rect = browser.calculateMenuLocation(scale);
				CCSize size = calculateScreenSize(scale);
				if (ScreenUtils.usesTwoScreens()) size.Width = size.Width / 2;
				rect = new CCRect(0, rect.Size.Height, size.Width, size.Height - rect.Size.Height);
			}

			return rect;
		}

		/// <summary>
		/// Recomputes the current mode's rectangle and compares it with the stored one, so a screen
		/// size change since the last setDisplayMode makes this false.
		/// </summary>
		public bool isLocationCorrect()
		{
			CCRect rect = getLocation(currentDisplayMode, false);
			return currentLocation.Equals(rect);

		}

		/// <summary>
		/// The scale argument is ignored; this returns whatever setDisplayMode stored last.
		/// </summary>
		public CCRect getLocation(bool scale)
		{
			return currentLocation;
		}

		public void setCloseDisplayMode(int mode)
		{
			closeDisplayMode = mode;		
		}

		public bool isCloseDisplayMode(int mode)
		{
			return closeDisplayMode == mode;
		}

		public int getDisplayMode()
		{
			return currentDisplayMode;
		}

		public bool hasInitialized()
		{
			return browser.hasInitialized();
		}

		public async Task openURL(string url)
		{
			await createBrowserObject();
			browser.openURL(url);
		}


		// -------------------------

		public async Task createBrowserObject()
		{
			// Only the first call creates and initialises the browser; later calls reuse it.
			if (browser == null)
			{
				browser = await AbstractBrowser.createNew();
			}
		}

		public void focus()
		{
			browser.focus();
		}

		public CCSize calculateScreenSize(bool scaleSize)
		{
			return browser.calculateScreenSize(scaleSize);
		}

		public async Task doJavascript(string js)
		{
			await browser.doJavascript(js);
		}

		/// <summary>
		/// Does nothing before a browser exists. A zero rectangle from the close mode (hidden or
		/// unknown) hides the view. Otherwise it is reshown at the new bounds with no page and not
		/// closeable.
		/// </summary>
		public async Task hideBrowser()
		{
			if (browser == null) return;
			CCRect bounds = setDisplayMode(closeDisplayMode);
			if (bounds.Equals(CCRect.Zero))
			{
				doHideBrowser();
			}
			else
			{
				await browser.showBrowserPage(null, bounds, false);
			}
		}

		protected virtual void doHideBrowser()
		{
			if (browser == null) return;
			browser.hideBrowserView();
		}

		public bool isMode(int mode)
		{
			// Hidden mode matches even when the browser is null or invisible; every other mode
			// also needs a visible browser.
			return ((browser != null && browser.isVisible()) || currentDisplayMode == display_hidden) && mode == currentDisplayMode;
		}

		public bool isMode(int[] modes)
		{
			// Dereferences browser directly, so the browser must already have been created.
			if (!browser.isVisible()) return false;
			foreach (int i in modes)
			{
				if (i == currentDisplayMode)
				{
					return true;
				}
			}
			return false;
		}

		public bool isVisibleOnTop()
		{
			return visibleOnTop;
		}

		public String getCurrentURL()
		{
			if (browser == null) return null;
			return browser.getCurrentURL();
		}

		public bool CheckWebViewCache(bool forceClear)
		{
			return browser.CheckWebViewCache(forceClear);
		}

		/// <summary>
		/// Example: on a 1080x1920 display the height is 59*1080/800 = 79.65, so y = 1840.35.
		/// Unlike the other modes, the width is not halved for two screens, and scale is ignored.
		/// </summary>
		public CCRect getBottomMenuLocation(bool scale)
		{
			var display = MRActivity.instance.WindowManager.DefaultDisplay;
			var point = new Android.Graphics.Point();
			display.GetSize(point);

			CCSize size = new CCSize(point.X, point.Y);
			float width = size.Width;
			float minSize = Math.Min(size.Height, size.Width);
			float height = ((float)bottomMenuHeight * minSize) / 800f;


			float y = size.Height - height;

			return new CCRect(0, (float)y, (float)width, (float)height);
		}

		public AbstractBrowser GetBrowser() {
			return browser;	
		}
	}
}
