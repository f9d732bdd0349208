// Stand-in for the Android system side that runs the app's activities (ActivityThread and the activity
// manager): intents resolved by the app's [Activity]/[IntentFilter] attributes, launch modes, a back stack,
// and every lifecycle call on the main thread; web links go to the browser, the file picker and the permission
// dialog wait for the host's answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Uri = Android.Net.Uri;

namespace Android.App
{
    internal static class ActivityThread
    {
        const int Destroyed = 0, Created = 1, Started = 2, Resumed = 3;

        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>The app's assembly, whose activities the intents are resolved to.</summary>
        internal static Assembly App;

        internal static Activity Top => stack.LastOrDefault();

        internal static void startActivity(Intent intent) => Looper.post(() => start(intent));

        internal static void finish(Activity activity) => Looper.post(() => finishNow(activity));

        /// <summary>Main thread: starts the activity the intent names or resolves to, as its launch mode says.</summary>
        internal static void start(Intent intent)
        {
            Type type = intent.activityType ?? resolve(intent);
            if (type == null)
            {
                if (intent.Action == Intent.ActionView && (intent.Data?.Scheme == "http" || intent.Data?.Scheme == "https"))
                    Logcat.Write("Browser", "opens " + intent.Data);
                else
                    Logcat.Write("ActivityManager", "No activity of the app handles " + intent + "; it goes to another app");
                return;
            }
            ActivityAttribute attr = type.GetCustomAttribute<ActivityAttribute>();
            Activity prev = Top;
            Activity target = stack.FirstOrDefault(a => a.GetType() == type && !a.IsFinishing);
            bool singleTop = attr?.LaunchMode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop);
            if (target != null && !(attr?.LaunchMode == LaunchMode.SingleInstance || intent.Flags.HasFlag(ActivityFlags.ClearTop) || singleTop && target == prev))
                target = null;
            Logcat.Write("ActivityManager", (target == null ? "Start " : "New intent to ") + type.FullName + ": " + intent);
            if (prev != null && prev != target)
                moveTo(prev, Started);
            if (target != null)
            {
                if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
                    foreach (Activity above in stack.Skip(stack.IndexOf(target) + 1).Reverse().ToList())
                    {
                        stack.Remove(above);
                        moveTo(above, Destroyed);
                    }
                if (target.state == Resumed)
                    moveTo(target, Started);
                target.OnNewIntent(intent);
                stack.Remove(target);
            }
            else
            {
                target = (Activity)Activator.CreateInstance(type);
                target.Intent = intent;
            }
            stack.Add(target);
            moveTo(target, Resumed);
            if (prev != null && prev != target && stack.Contains(prev))
                moveTo(prev, Created);
        }

        static Type resolve(Intent intent)
        {
            string scheme = intent.Data?.Scheme;
            string mime = scheme == "file" || scheme == "content" ? mimeOf(intent.Data.Path) : null;
            foreach (Type type in App?.GetTypes() ?? new Type[0])
                foreach (IntentFilterAttribute filter in type.GetCustomAttributes<IntentFilterAttribute>())
                {
                    if (!filter.Actions.Contains(intent.Action))
                        continue;
                    if (filter.DataSchemes != null ? filter.DataSchemes.Contains(scheme) && (filter.DataPath == null || filter.DataPath == intent.Data.Path)
                        : mime != null && filter.DataMimeType != null && (filter.DataMimeType == mime || filter.DataMimeType.EndsWith("/*") && mime.StartsWith(filter.DataMimeType.TrimEnd('*'))))
                        return type;
                }
            return null;
        }

        static string mimeOf(string path)
        {
            switch (System.IO.Path.GetExtension(path ?? "").ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".mp3": return "audio/mpeg";
                case ".wav": return "audio/x-wav";
                default: return null;
            }
        }

        /// <summary>Runs the lifecycle calls that bring the activity to the state, in Android's order.</summary>
        static void moveTo(Activity a, int state)
        {
            while (a.state < state && !(a.IsFinishing && a.state >= Created))
            {
                switch (a.state)
                {
                    case Destroyed: a.OnCreate(null); break;
                    case Created: a.OnStart(); a.Window.Shown = true; break;
                    case Started: a.OnResume(); break;
                }
                a.state++;
            }
            while (a.state > state)
            {
                switch (a.state)
                {
                    case Resumed: a.OnPause(); break;
                    case Started: a.Window.Shown = false; a.OnStop(); break;
                    case Created: a.OnDestroy(); break;
                }
                a.state--;
            }
        }

        static void finishNow(Activity a)
        {
            bool top = a == Top;
            if (!stack.Remove(a))
                return;
            moveTo(a, Started);
            if (top && Top != null)
                moveTo(Top, Resumed);
            moveTo(a, Destroyed);
        }

        static (Activity activity, int code, bool multiple) picker;
        static (Activity activity, int code, string[] permissions) dialog;
        internal static readonly HashSet<string> Granted = new HashSet<string>();

        /// <summary>StartActivityForResult: the app asks another app for files (the file picker, answered by the host's pick).</summary>
        internal static void startForResult(Activity activity, Intent intent, int requestCode) => Looper.post(() =>
        {
            Intent target = intent.extras.GetValueOrDefault(Intent.ExtraIntent) as Intent ?? intent;
            picker = (activity, requestCode, target.extras.GetValueOrDefault(Intent.ExtraAllowMultiple) is true);
            Logcat.Write("DocumentsUI", "picks " + (picker.multiple ? "files" : "a file") + " for " + target + " (answer: pick PATH... or pick cancel)");
        });

        /// <summary>Main thread: the picker returns the files (several as ClipData, one as Data), or is cancelled (null).</summary>
        internal static void pick(Uri[] uris)
        {
            var (activity, code, multiple) = picker;
            if (activity == null)
                throw new InvalidOperationException("no file picker is open");
            if (uris != null && (uris.Length == 0 || uris.Length > 1 && !multiple))
                throw new ArgumentException(multiple ? "pick PATH... or pick cancel" : "this picker takes one file");
            picker = default;
            Intent data = uris == null ? null : uris.Length == 1 ? new Intent(null, uris[0]) : new Intent { ClipData = new ClipData(uris) };
            activity.OnActivityResult(code, data == null ? Result.Canceled : Result.Ok, data);
        }

        /// <summary>ActivityCompat.RequestPermissions: granted ones are answered at once, else the permission dialog waits for the host's
        /// grant or deny; while it is shown another request gets empty results, as on Android.</summary>
        internal static void requestPermissions(Activity activity, string[] permissions, int requestCode) => Looper.post(() =>
        {
            bool granted;
            lock (Granted)
                granted = permissions.All(Granted.Contains);
            if (granted || dialog.activity != null)
            {
                activity.OnRequestPermissionsResult(requestCode, granted ? permissions : new string[0], granted ? permissions.Select(p => Permission.Granted).ToArray() : new Permission[0]);
                return;
            }
            dialog = (activity, requestCode, permissions);
            Logcat.Write("PermissionController", "asks for " + string.Join(", ", permissions) + " (answer: grant or deny)");
        });

        /// <summary>Main thread: the permission dialog is answered.</summary>
        internal static void answerPermissions(bool grant)
        {
            var (activity, code, permissions) = dialog;
            if (activity == null)
                throw new InvalidOperationException("no permission is asked");
            dialog = default;
            if (grant)
                lock (Granted)
                    Granted.UnionWith(permissions);
            activity.OnRequestPermissionsResult(code, permissions, permissions.Select(p => grant ? Permission.Granted : Permission.Denied).ToArray());
        }

        /// <summary>The back key: the top activity decides (by default it finishes).</summary>
        internal static void back() => Top?.OnBackPressed();

        /// <summary>A new display size; activities that declare they handle it get OnConfigurationChanged.</summary>
        internal static void rotate(int width, int height)
        {
            Android.Views.Display.Default.width = width;
            Android.Views.Display.Default.height = height;
            foreach (Activity a in stack.ToList())
                if (a.GetType().GetCustomAttribute<ActivityAttribute>()?.ConfigurationChanges.HasFlag(ConfigChanges.ScreenSize) == true)
                    a.OnConfigurationChanged(new Android.Content.Res.Configuration());
        }

        /// <summary>The device leaves the app (home key) or comes back to it.</summary>
        internal static void background(bool leave)
        {
            if (Top != null)
                moveTo(Top, leave ? Created : Resumed);
        }

        /// <summary>The task is closed: every activity, top first, is finished.</summary>
        internal static void finishAll()
        {
            foreach (Activity a in Enumerable.Reverse(stack).ToList())
            {
                stack.Remove(a);
                moveTo(a, Destroyed);
            }
        }
    }
}
