// Stand-in for Android.Content (part of Mono.Android): the app's context, with one shared set of
// assets, resources, package manager and content resolver.
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
    [Register("android/content/Context", DoNotGenerateAcw = true)]
    public abstract class Context : Java.Lang.Object
    {
        public const string PrintService = "print";
        public const string InputMethodService = "input_method";

        static readonly AssetManager assets = new AssetManager();
        static readonly Resources resources = new Resources();
        static readonly PackageManager packageManager = new PackageManager();
        static readonly ContentResolver contentResolver = new ContentResolver();
        static readonly ContextWrapper application = new ContextWrapper();

        protected Context()
        {
        }

        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual AssetManager Assets => assets;

        public virtual Resources Resources => resources;

        public virtual PackageManager PackageManager => packageManager;

        public virtual ContentResolver ContentResolver => contentResolver;

        public virtual Context ApplicationContext => application;

        public virtual string PackageName => PackageManager.OwnPackage;

        public virtual Java.IO.File CacheDir
        {
            get
            {
                var dir = new Java.IO.File(System.IO.Path.Combine(System.IO.Path.GetTempPath(), PackageName, "cache"));
                dir.Mkdirs();
                return dir;
            }
        }

        /// <summary>The app's own folder of that type on the device's storage: $HOME/Android/data/PACKAGE/files/TYPE.</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = new Java.IO.File(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Android", "data", PackageName, "files", type));
            dir.Mkdirs();
            return dir;
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        /// <summary>
        /// Only the print and input-method service names get an object here; any other name gives
        /// null, whereas Android returns its manager for every system service it supports.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case PrintService: return new Android.Print.PrintManager();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => Android.App.ActivityThread.startActivity(intent);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>
        /// This stub ignores the resource id because the body is empty, unlike Android, which
        /// applies that theme to the context.
        /// </summary>
        public virtual void SetTheme(int resid)
        {
        }
    }

    [Register("android/content/ContextWrapper", DoNotGenerateAcw = true)]
    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public enum FileCreationMode
    {
        Private = 0,
    }
}
