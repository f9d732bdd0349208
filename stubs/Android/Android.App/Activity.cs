// Stand-in for Android.App (part of Mono.Android): an activity with its lifecycle methods, which
// ActivityThread calls on the main thread (they are protected internal, so the app overrides them as protected).
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [Register("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : ContextWrapper
    {
        internal int state;

        public Activity()
        {
            Window = new Window(this);
        }

        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Intent Intent { get; set; }

        public Window Window { get; }

        public IWindowManager WindowManager => Window.WindowManager;

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public bool IsFinishing { get; private set; }

        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);

        public virtual void SetContentView(View view) => Window.SetContentView(view);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityThread.startForResult(this, intent, requestCode);

        public virtual void Finish()
        {
            IsFinishing = true;
            ActivityThread.finish(this);
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnNewIntent(Intent intent)
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [Register("android/app/Dialog", DoNotGenerateAcw = true)]
    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) : this(context, 0)
        {
        }

        /// <summary>
        /// themeResId is ignored here, while Android's Dialog builds its window with that theme.
        /// </summary>
        public Dialog(Context context, int themeResId)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        public virtual void Show()
        {
            if (IsShowing)
                return;
            IsShowing = Window.Shown = true;
            OnStart();
        }

        /// <summary>
        /// Cancel only dismisses here; Android's Dialog.Cancel also calls any listener set with
        /// SetOnCancelListener, which this stub has no way to set.
        /// </summary>
        public virtual void Cancel() => Dismiss();

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = Window.Shown = false;
            OnStop();
        }

        public void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            Window.SetContentView(view);
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnStop()
        {
        }
    }
}
