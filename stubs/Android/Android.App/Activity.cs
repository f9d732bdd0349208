// Stand-in for Android.App (part of Mono.Android).
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Android.App
{
    [Register("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : ContextWrapper
    {
        public Activity()
        {
        }

        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public AssetManager Assets { get; } = new AssetManager();
    }
}
