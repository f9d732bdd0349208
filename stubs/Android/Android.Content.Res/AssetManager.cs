// Stand-in for Android.Content.Res (part of Mono.Android): assets are the files of the Assets folder
// beside the program; resources are those of the Resources folder beside it, numbered by type and name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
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

        /// <summary>
        /// StartOffset is always 0 here, since the descriptor names the asset's own file; Android's
        /// gives where the asset starts inside the package file.
        /// </summary>
        public long StartOffset => 0;

        public long Length { get; }

        /// <summary>Nothing is held open: the descriptor names the asset's file.</summary>
        public void Close()
        {
        }
    }

    [Register("android/content/res/Resources", DoNotGenerateAcw = true)]
    public class Resources : Java.Lang.Object
    {
        internal static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static Dictionary<string, int> ids;
        static readonly Dictionary<int, string> files = new Dictionary<int, string>();

        internal Resources()
        {
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>The id of a resource of the app's Resources folder, 0 when there is none; ids are numbered as aapt
        /// does (0x7fTTEEEE, types and names in order), so a name keeps its id while the folder stays the same.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            lock (files)
            {
                if (ids == null)
                    load();
                // defPackage is ignored and name is looked up only as a bare entry here; Android's
                // GetIdentifier also accepts a full package:type/entry name and searches
                // defPackage.
                return ids.TryGetValue(defType + "/" + name, out int id) ? id : 0;
            }
        }

        /// <summary>The file of a file resource (a layout, a drawable).</summary>
        internal static string fileOf(int id)
        {
            lock (files)
                return files.TryGetValue(id, out string file) ? file : throw new Java.Lang.RuntimeException("Resource ID #0x" + id.ToString("x"));
        }

        static void load()
        {
            var entries = new List<(string type, string name, string file)>();
            foreach (string dir in Directory.Exists(Root) ? Directory.GetDirectories(Root) : new string[0])
            {
                string type = Path.GetFileName(dir).Split('-')[0];
                foreach (string file in Directory.GetFiles(dir))
                    if (type != "values")
                        entries.Add((type, Path.GetFileName(file).Split('.')[0], file));
                    else
                        foreach (XElement e in XDocument.Load(file).Root.Elements().Where(e => e.Attribute("name") != null))
                            entries.Add((e.Name.LocalName, e.Attribute("name").Value, null));
            }
            ids = new Dictionary<string, int>();
            var types = entries.GroupBy(e => e.type).OrderBy(g => g.Key, StringComparer.Ordinal).ToList();
            for (int t = 0; t < types.Count; t++)
            {
                var names = types[t].GroupBy(e => e.name).Select(g => g.First()).OrderBy(e => e.name, StringComparer.Ordinal).ToList();
                for (int n = 0; n < names.Count; n++)
                {
                    int id = 0x7f000000 | (t + 1) << 16 | n;
                    ids[names[n].type + "/" + names[n].name] = id;
                    if (names[n].file != null)
                        files[id] = names[n].file;
                }
            }
        }
    }

    [Register("android/content/res/Configuration", DoNotGenerateAcw = true)]
    public class Configuration : Java.Lang.Object
    {
    }
}
