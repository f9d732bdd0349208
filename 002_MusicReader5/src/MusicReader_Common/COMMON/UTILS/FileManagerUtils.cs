using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Android.Content.Res;
using MusicReader5;

namespace MusicReader_Common.COMMON.UTILS
{
    /// <summary>
    /// Web assets (the app's Assets, copied into the assets cache on first use) and path forms of the app's files.
    /// </summary>
    public static class FileManagerUtils
    {
        static readonly object cacheLock = new object();

        /// <summary>
        /// The bytes of the web asset a URL names ("/menu/menu.htm"), else of the file the path names under the
        /// documents folder ("/Temp/a.pdf"), or null when there is none.
        /// </summary>
        public static byte[] getFileContent(string url)
        {
            if (url == null)
            {
                return null;
            }
            int end = url.IndexOfAny(new[] { '?', '#' });
            Stream content = openFileFromAssets(end >= 0 ? url.Substring(0, end) : url);
            if (content == null)
            {
                string root = Path.GetFullPath(FolderConfig.getRootDocumentFolder()) + Path.DirectorySeparatorChar;
                string file = Path.GetFullPath(Path.Combine(root, convertToLocal(url).TrimStart(Path.DirectorySeparatorChar)));
                if (file.StartsWith(root) && File.Exists(file))
                {
                    content = File.OpenRead(file);
                }
            }
            return content == null ? null : ReadToEnd(content);
        }

        public static string getFileContentString(string url)
        {
            byte[] content = getFileContent(url);
            return content == null ? null : Encoding.UTF8.GetString(content);
        }

        public static string getFileContentBase64(string url)
        {
            byte[] content = getFileContent(url);
            return content == null ? null : Convert.ToBase64String(content);
        }

        /// <summary>The files under a folder, recursively, as paths relative to it; none when the folder is absent.</summary>
        public static List<string> getFilePaths(string folder)
        {
            List<string> paths = new List<string>();
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    paths.Add(Path.GetRelativePath(folder, file));
                }
            }
            return paths;
        }

        /// <summary>The asset files under an asset folder, recursively, as paths relative to it.</summary>
        public static List<string> getFilePathsFromAssets(string folder)
        {
            List<string> paths = new List<string>();
            addAssetPaths(assets(), folder.Replace('\\', '/').Trim('/'), "", paths);
            return paths;
        }

        static void addAssetPaths(AssetManager assets, string folder, string relative, List<string> paths)
        {
            foreach (string name in assets.List(folder))
            {
                string child = folder + "/" + name;
                if (assets.List(child).Length == 0)
                {
                    paths.Add(relative + name);
                }
                else
                {
                    addAssetPaths(assets, child, relative + name + "/", paths);
                }
            }
        }

        /// <summary>
        /// The content of an asset, copied into the assets cache folder on first use (one flat file per asset, so
        /// the cache check of a new version clears it); null when the asset is absent.
        /// </summary>
        public static Stream openFileFromAssets(string path)
        {
            path = path.Replace('\\', '/').TrimStart('/');
            if (path.Length == 0 || Array.IndexOf(path.Split('/'), "..") >= 0)
            {
                return null;
            }
            string cached = Path.Combine(FolderConfig.getAssetsCacheFolder(), Uri.EscapeDataString(path));
            lock (cacheLock)
            {
                try
                {
                    return new MemoryStream(File.ReadAllBytes(cached));
                }
                catch (IOException)
                {
                }
                byte[] content;
                try
                {
                    content = ReadToEnd(assets().Open(path));
                }
                catch (Java.IO.IOException)
                {
                    return null;
                }
                File.WriteAllBytes(cached, content);
                return new MemoryStream(content);
            }
        }

        public static string convertToLocal(string path)
        {
            return path?.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        public static string convertToRemote(string path)
        {
            return path?.Replace(Path.DirectorySeparatorChar, '/').Replace('\\', '/');
        }

        public static byte[] ReadToEnd(Stream stream)
        {
            using (stream)
            {
                MemoryStream bytes = new MemoryStream();
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        static AssetManager assets()
        {
            return MRActivity.instance != null ? MRActivity.instance.Assets : Microsoft.Xna.Framework.Game.Activity.Assets;
        }
    }
}
