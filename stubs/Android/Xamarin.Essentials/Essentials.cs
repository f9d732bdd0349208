// Stand-in for Xamarin.Essentials (its Android build): preferences kept in the shared preferences file,
// the device's description; a share or an e-mail goes to the outbox (Android.Util.Outbox).
using System.IO;
using System.Threading.Tasks;
using Android.Util;
using global::Android.Content;
using Activity = global::Android.App.Activity;
using Bundle = global::Android.OS.Bundle;
using Permission = global::Android.Content.PM.Permission;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Does nothing, while the real Init keeps track of the current activity for later calls.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public static class Preferences
    {
        static ISharedPreferences shared => SharedPreferences.Open(global::Android.Content.PM.PackageManager.OwnPackage + ".xamarinessentials");

        public static string Get(string key, string defaultValue) => shared.GetString(key, defaultValue);

        public static void Set(string key, string value) => shared.Edit().PutString(key, value).Commit();
    }

    public static class DeviceInfo
    {
        public static string Model => global::Android.OS.Build.Model;

        public static string Manufacturer => global::Android.OS.Build.Manufacturer;

        /// <summary>
        /// This is the host's machine name, not the device name that the real property reads.
        /// </summary>
        public static string Name => System.Environment.MachineName;

        /// <summary>
        /// This is fixed at "13", while the real property reports the device's Android release.
        /// </summary>
        public static string VersionString => "13";

        public static DevicePlatform Platform => new DevicePlatform("Android");

        /// <summary>
        /// This is fixed at Tablet, while the real property works the idiom out from the device.
        /// </summary>
        public static DeviceIdiom Idiom => new DeviceIdiom("Tablet");
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        internal DevicePlatform(string name)
        {
            this.name = name;
        }

        public override string ToString() => name;
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;

        internal DeviceIdiom(string name)
        {
            this.name = name;
        }

        public override string ToString() => name;
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            string job = Outbox.job("share"), file = job + "-" + Path.GetFileName(request.File.FullPath);
            File.Copy(request.File.FullPath, file);
            Outbox.describe(job, ("title", request.Title), ("shared file", request.File.FullPath), ("bytes", new FileInfo(file).Length), ("file", file));
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareTextRequest request)
        {
            Outbox.describe(Outbox.job("share"), ("title", request.Title), ("uri", request.Uri));
            return Task.CompletedTask;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Uri { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Outbox.describe(Outbox.job("mail"), ("subject", message.Subject), ("body", message.Body));
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }
    }
}
