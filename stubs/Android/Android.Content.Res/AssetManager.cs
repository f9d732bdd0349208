// Stand-in for Android.Content.Res (part of Mono.Android): assets are the files of the Assets folder
// beside the program; resources are numbered by type and name on first lookup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    [Register("android/content/res/AssetManager", DoNotGenerateAcw = true)]
    public sealed class AssetManager : Java.Lang.Object
    {
        internal static string Root = Path.Combine(AppContext.BaseDirectory, "Assets");

        public AssetManager()
        {
        }

        static string pathOf(string fileName)
        {
            string path = Path.Combine(Root, fileName.TrimStart('/'));
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return path;
        }

        public Stream Open(string fileName) => File.OpenRead(pathOf(fileName));

        public string[] List(string path)
        {
            string dir = Path.Combine(Root, path.TrimStart('/'));
            return Directory.Exists(dir) ? Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0];
        }

        public AssetFileDescriptor OpenFd(string fileName)
        {
            string path = pathOf(fileName);
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), new FileInfo(path).Length);
        }
    }

    [Register("android/content/res/AssetFileDescriptor", DoNotGenerateAcw = true)]
    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(Java.IO.FileDescriptor fileDescriptor, long length)
        {
            FileDescriptor = fileDescriptor;
            Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public long StartOffset => 0;

        public long Length { get; }
    }

    [Register("android/content/res/Resources", DoNotGenerateAcw = true)]
    public class Resources : Java.Lang.Object
    {
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        internal Resources()
        {
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            lock (ids)
            {
                string key = defType + "/" + name;
                if (!ids.TryGetValue(key, out int id))
                    ids[key] = id = 0x7f000001 + ids.Count;
                return id;
            }
        }
    }

    [Register("android/content/res/Configuration", DoNotGenerateAcw = true)]
    public class Configuration : Java.Lang.Object
    {
    }
}
