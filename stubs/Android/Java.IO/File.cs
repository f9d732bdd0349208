// Stand-in for Java.IO (part of Mono.Android): files on the real file system.
using System;
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/File", DoNotGenerateAcw = true)]
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        protected File(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public string AbsolutePath { get; }

        public string Path => AbsolutePath;

        public string Name => System.IO.Path.GetFileName(AbsolutePath);
    }
}
