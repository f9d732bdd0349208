/*
 * Receives the OAuth redirect through the registered scheme and path and pulls the code value out
 * of the URL. It hands that value to the authentication window's page as a JavaScript string
 * literal. It then brings the main activity back to the front and closes itself.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Xamarin.Essentials;

namespace MiraLix
{
    [Activity(Label = "OAuthActivity", NoHistory = true, ExcludeFromRecents = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
               Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
               DataSchemes = new[] { "mr.auth.result" },
               DataPath = "/oauth2redirect")]
    public class OAuthActivity : Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            string prefix = "code=";
            string suffix = "&";
            String intentUrl = this.Intent.Data.ToString();
            // Keeps the text after the first "code=" and cuts it at the next "&"; for a query
            // code=abc&state=x this leaves abc.
            intentUrl = intentUrl.Substring(intentUrl.IndexOf(prefix) + prefix.Length);
            int suffixIndex = intentUrl.IndexOf(suffix);
            if (suffixIndex >= 0)
                intentUrl = intentUrl.Substring(0, suffixIndex);

            // ToJsStringLiteral makes the code a string argument of finishOAuth rather than raw
            // script text.
            COMMON.UI.AuthenticationWindow.Instance().doJavascript("finishOAuth(" + COMMON.UI.Browser.InternalWebViewClient.ToJsStringLiteral(intentUrl) + ");");

            var intel = new Intent(this, typeof(MusicReader5.MRActivity));
            // ClearTop with SingleTop brings back the running MRActivity instead of stacking a new
            // one.
            intel.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivity(intel);

            this.Finish();
        }
    }
}
