// Stand-in for Android.Content.PM (part of Mono.Android): the package manager knows only the app's
// own package, from the AndroidManifest.xml beside the program; the device has no optional features.
using System;
using System.IO;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content.PM
{
    [Register("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
    public class PackageManager : Java.Lang.Object
    {
        public const string FeaturePc = "android.hardware.type.pc";

        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly string manifestPath = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
        static readonly XElement manifest = File.Exists(manifestPath) ? XDocument.Load(manifestPath).Root : null;

        /// <summary>The package the app's manifest names.</summary>
        internal static readonly string OwnPackage = manifest?.Attribute("package")?.Value ?? "com.ralnetro.musicreader5";

        internal PackageManager()
        {
        }

        public bool HasSystemFeature(string featureName) => false;

        /// <summary>The app's version as its manifest gives it; the last update is when the app's assembly was built.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != OwnPackage)
                throw new NameNotFoundException(packageName);
            string app = Android.App.ActivityThread.App?.Location;
            return new PackageInfo
            {
                VersionName = manifest?.Attribute(android + "versionName")?.Value,
                LastUpdateTime = string.IsNullOrEmpty(app) ? 0 : new DateTimeOffset(File.GetLastWriteTimeUtc(app)).ToUnixTimeMilliseconds(),
            };
        }

        /// <summary>
        /// flags is ignored here and the returned ApplicationInfo carries no fields, whereas
        /// Android's fills it with the application's details.
        /// </summary>
        public ApplicationInfo GetApplicationInfo(string packageName, int flags)
        {
            if (packageName != OwnPackage)
                throw new NameNotFoundException(packageName);
            return new ApplicationInfo();
        }

        [Register("android/content/pm/PackageManager$NameNotFoundException", DoNotGenerateAcw = true)]
        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    [Register("android/content/pm/PackageInfo", DoNotGenerateAcw = true)]
    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }

        public long LastUpdateTime { get; internal set; }
    }

    [Register("android/content/pm/ApplicationInfo", DoNotGenerateAcw = true)]
    public class ApplicationInfo : Java.Lang.Object
    {
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        SingleTop = 1,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Sensor = 4,
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Navigation = 0x40,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }
}
