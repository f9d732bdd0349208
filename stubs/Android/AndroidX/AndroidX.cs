// Stand-in for the AndroidX libraries the app calls (Xamarin.AndroidX.*): night mode, permissions and
// custom tabs. Permissions start refused; the device host answers the dialog that asks for them (grant, deny).
using System;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    [Register("androidx/appcompat/app/AppCompatDelegate", DoNotGenerateAcw = true)]
    public abstract class AppCompatDelegate : Java.Lang.Object
    {
        public const int ModeNightNo = 1;

        /// <summary>
        /// Setting this only stores the number; unlike AndroidX, it applies no night mode to any
        /// activity.
        /// </summary>
        public static int DefaultNightMode { get; set; } = -1;
    }
}

namespace AndroidX.Core.App
{
    [Register("androidx/core/app/ActivityCompat", DoNotGenerateAcw = true)]
    public class ActivityCompat : Java.Lang.Object
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            Android.App.ActivityThread.requestPermissions(activity, permissions, requestCode);

        [Register("androidx/core/app/ActivityCompat$OnRequestPermissionsResultCallback", DoNotGenerateAcw = true)]
        public interface IOnRequestPermissionsResultCallback : IJavaObject
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults);
        }
    }
}

namespace AndroidX.Core.Content
{
    [Register("androidx/core/content/ContextCompat", DoNotGenerateAcw = true)]
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>
        /// Ignores the context and reads one process-wide Granted set, unlike AndroidX, which asks
        /// the platform about that context's package.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            lock (Android.App.ActivityThread.Granted)
                return Android.App.ActivityThread.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace AndroidX.Browser.CustomTabs
{
    [Register("androidx/browser/customtabs/CustomTabsIntent", DoNotGenerateAcw = true)]
    public sealed class CustomTabsIntent : Java.Lang.Object
    {
        CustomTabsIntent()
        {
        }

        /// <summary>Opens the URL as a VIEW intent, as custom tabs do in the browser.</summary>
        public void LaunchUrl(Context context, Android.Net.Uri url) => context.StartActivity(new Intent(Intent.ActionView, url));

        [Register("androidx/browser/customtabs/CustomTabsIntent$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            public CustomTabsIntent Build() => new CustomTabsIntent();
        }
    }
}
