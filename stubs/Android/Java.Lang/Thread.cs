// Stand-in for Java.Lang.Thread (part of Mono.Android): runs its work on a real thread.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Start runs Run on a background .NET thread, unlike a Java thread, which by default keeps the
    /// process alive.
    /// </summary>
    [Register("java/lang/Thread", DoNotGenerateAcw = true)]
    public class Thread : Object
    {
        readonly Action work;
        System.Threading.Thread thread;

        public Thread()
        {
        }

        public Thread(Action work)
        {
            this.work = work;
        }

        protected Thread(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual void Run()
        {
            work?.Invoke();
        }

        public virtual void Start()
        {
            thread = new System.Threading.Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void Join()
        {
            thread?.Join();
        }
    }
}
