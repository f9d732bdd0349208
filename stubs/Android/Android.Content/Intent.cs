// Stand-in for Android.Content.Intent, ClipData and ContentResolver (part of Mono.Android): an intent
// holds its action, data, categories, flags and extras; file URIs and the content URIs of the external storage
// and Google Drive documents providers are read from the file system.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Database;
using Android.Runtime;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    [Register("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionEdit = "android.intent.action.EDIT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        internal readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        internal readonly HashSet<string> categories = new HashSet<string>();
        internal Type activityType;

        public Intent()
        {
        }

        public Intent(string action) : this(action, null)
        {
        }

        public Intent(string action, Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            activityType = type;
        }

        public string Action { get; private set; }

        public Uri Data { get; private set; }

        public string DataString => Data?.ToString();

        public ClipData ClipData { get; set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public bool HasExtra(string name) => extras.ContainsKey(name);

        public Intent PutExtra(string name, bool value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public override string ToString() => "Intent { " + (Action == null ? "" : "act=" + Action + " ") + (Data == null ? "" : "dat=" + Data + " ")
            + (activityType == null ? "" : "cmp=" + activityType.FullName + " ") + "}";

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras[ExtraIntent] = target;
            chooser.extras[ExtraTitle] = title;
            return chooser;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    [Register("android/content/ClipData", DoNotGenerateAcw = true)]
    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();

        internal ClipData(params Uri[] uris)
        {
            foreach (Uri uri in uris)
                items.Add(new Item(uri));
        }

        public int ItemCount => items.Count;

        public Item GetItemAt(int index) => items[index];

        [Register("android/content/ClipData$Item", DoNotGenerateAcw = true)]
        public class Item : Java.Lang.Object
        {
            internal Item(Uri uri)
            {
                Uri = uri;
            }

            public Uri Uri { get; }
        }
    }

    [Register("android/content/ContentResolver", DoNotGenerateAcw = true)]
    public class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver()
        {
        }

        const string ExternalDocuments = "com.android.externalstorage.documents", PrimaryDocument = "/document/primary:";
        const string DriveDocuments = "com.google.android.apps.docs.storage", DriveDocument = "/document/";

        /// <summary>The file of a file URI, or of a content URI of the external storage documents provider or of Google Drive's
        /// (whose document ids are here paths in the user's home).</summary>
        static string localPath(Uri uri)
        {
            if (uri.Scheme == null || uri.Scheme == "file")
                return uri.Path;
            string home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
            if (uri.Scheme == "content" && uri.Authority == ExternalDocuments && uri.Path != null && uri.Path.StartsWith(PrimaryDocument))
                return Path.Combine(home, uri.Path.Substring(PrimaryDocument.Length));
            if (uri.Scheme == "content" && (uri.Authority == DriveDocuments || uri.Authority == DriveDocuments + ".legacy") && uri.Path != null && uri.Path.StartsWith(DriveDocument))
                return Path.Combine(home, uri.Path.Substring(DriveDocument.Length));
            throw new Java.IO.FileNotFoundException("No content provider: " + uri);
        }

        public Stream OpenInputStream(Uri uri)
        {
            string path = localPath(uri);
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(path);
            return File.OpenRead(path);
        }

        /// <summary>
        /// Always null here; Android's ContentResolver asks the URI's provider for the MIME type.
        /// </summary>
        public string GetType(Uri uri) => null;

        /// <summary>
        /// projection, selection, selectionArgs and sortOrder are ignored, so the cursor always has
        /// just _display_name and _size; Android passes them to the provider, which returns the
        /// columns asked for.
        /// </summary>
        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            FileInfo info;
            try
            {
                info = new FileInfo(localPath(uri));
            }
            catch (Java.IO.FileNotFoundException)
            {
                return null;
            }
            return info.Exists ? new RowCursor(new[] { "_display_name", "_size" }, new object[] { info.Name, info.Length }) : null;
        }
    }
}
