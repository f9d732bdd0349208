// Stand-in for Java.IO (part of Mono.Android): files on the real file system.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/File", DoNotGenerateAcw = true)]
    public class File : Java.Lang.Object
    {
        static readonly List<string> deleteOnExit = new List<string>();

        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        protected File(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public string AbsolutePath { get; }

        /// <summary>
        /// Path gives the full path here, unlike Java, where getPath returns the path as it was
        /// given.
        /// </summary>
        public string Path => AbsolutePath;

        public string Name => System.IO.Path.GetFileName(AbsolutePath);

        /// <summary>
        /// There is no check that prefix has at least three characters, which Java requires.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + (suffix ?? ".tmp"));
            System.IO.File.Create(path).Dispose();
            return new File(path);
        }

        public bool CreateNewFile()
        {
            try
            {
                new System.IO.FileStream(AbsolutePath, System.IO.FileMode.CreateNew).Dispose();
                return true;
            }
            catch (System.IO.IOException) when (System.IO.File.Exists(AbsolutePath))
            {
                return false;
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message);
            }
        }

        public bool Mkdir()
        {
            if (System.IO.Directory.Exists(AbsolutePath) || !System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(AbsolutePath)))
                return false;
            System.IO.Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public bool Mkdirs()
        {
            if (System.IO.Directory.Exists(AbsolutePath))
                return false;
            System.IO.Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public void DeleteOnExit()
        {
            lock (deleteOnExit)
            {
                if (deleteOnExit.Count == 0)
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => deleteOnExit.ForEach(p => System.IO.File.Delete(p));
                deleteOnExit.Add(AbsolutePath);
            }
        }
    }
}
