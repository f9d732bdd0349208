// Stand-in for Android.OS Handler and Looper (part of Mono.Android): the main looper runs what is posted
// to it, one after another, on the thread that runs Loop (the device host's main thread).
using System;
using System.Collections.Concurrent;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Handler", DoNotGenerateAcw = true)]
    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler()
        {
        }

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        protected Handler(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public bool Post(Action action) => looper.enqueue(action);
    }

    [Register("android/os/Looper", DoNotGenerateAcw = true)]
    public sealed class Looper : Java.Lang.Object
    {
        internal readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        System.Threading.Thread thread;

        Looper()
        {
        }

        public static Looper MainLooper { get; private set; }

        internal bool IsCurrentThread => thread == System.Threading.Thread.CurrentThread;

        public static void PrepareMainLooper()
        {
            if (MainLooper != null)
                throw new Java.Lang.IllegalStateException("The main Looper has already been prepared.");
            MainLooper = new Looper { thread = System.Threading.Thread.CurrentThread };
        }

        /// <summary>Runs the main looper until Quit; an uncaught exception is logged as Android logs a crash.</summary>
        public static void Loop()
        {
            foreach (Action action in MainLooper.queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Android.Util.Logcat.Write("AndroidRuntime", "FATAL EXCEPTION: main " + e);
                }
            }
        }

        public void Quit() => queue.CompleteAdding();

        internal bool enqueue(Action action)
        {
            try
            {
                return queue.TryAdd(action);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Queues the action for the main thread; without a main looper it runs at once.</summary>
        internal static void post(Action action)
        {
            if (MainLooper == null)
                action();
            else
                MainLooper.enqueue(action);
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
