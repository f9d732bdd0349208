// Stand-in for Android.OS (part of Mono.Android).
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Handler", DoNotGenerateAcw = true)]
    public class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        protected Handler(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [Register("android/os/HandlerThread", DoNotGenerateAcw = true)]
    public class HandlerThread : Java.Lang.Thread
    {
        protected HandlerThread(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
