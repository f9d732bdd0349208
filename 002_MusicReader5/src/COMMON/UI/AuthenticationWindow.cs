/*
 * Holds one lazily created window that shows an embedded browser in the rectangle a display mode
 * yields. It either loads the given URL there or hides the browser when the mode gives an empty
 * rectangle, and updateDisplayMode reapplies the stored mode.
 */
using System.Threading.Tasks;
using Cocos2D;
using Microsoft.Xna.Framework.Input;
using MusicReader5;
using Android.Views.InputMethods;

namespace COMMON.UI
{
    class AuthenticationWindow : AbstractBrowserWindow
    {
        private static AuthenticationWindow instance_;

        public static AuthenticationWindow Instance()
        {
            if (instance_ == null)
                instance_ = new AuthenticationWindow();
            return instance_;
        }

		public async Task changeDisplayMode(int mode, string url = null)
		{
            var oldBrowser = browser;

			await createBrowserObject();

            // The touch action is attached only when no browser existed before this call, so later
            // mode changes do not attach it again.
            if (oldBrowser == null)
			{
                ((global::COMMON.UI.Browser.AndroidBrowser)browser).setTouchAction(() => {
                    if (MusicReader5.AuthenticationHandler.suspendAuthentication)
                    {
                        Android.Webkit.WebView webView = ((global::COMMON.UI.Browser.AndroidBrowser)BrowserWindow.Instance().GetBrowser()).getWebView();
                        // Turning focusability off and back on, then hiding the soft keyboard,
                        // takes keyboard input away from the web view while authentication is
                        // suspended.
                        webView.Focusable = false;
                        webView.FocusableInTouchMode = false;

                        webView.Focusable = true;
                        webView.FocusableInTouchMode = true;

                        InputMethodManager imm = (InputMethodManager)MRActivity.instance.GetSystemService(Android.Content.Context.InputMethodService);
                        imm.HideSoftInputFromWindow(webView.WindowToken, HideSoftInputFlags.None);
                    }
				});
            }

			CCRect rect = setDisplayMode(mode);
			if (rect.Equals(CCRect.Zero))
			{
				doHideBrowser();
				return;
			}

			await browser.showBrowserURL(url, rect, false);
        }

		public void updateDisplayMode()
		{
			changeDisplayMode(currentDisplayMode);
        }
	}
}
