// Stand-in for Android.OS (part of Mono.Android): the device build, storage folders and file descriptors.
using System;
using System.IO;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Bundle", DoNotGenerateAcw = true)]
    public sealed class Bundle : Java.Lang.Object
    {
    }

    [Register("android/os/Message", DoNotGenerateAcw = true)]
    public sealed class Message : Java.Lang.Object
    {
    }

    [Register("android/os/IBinder", DoNotGenerateAcw = true)]
    public interface IBinder : IJavaObject
    {
    }

    [Register("android/os/Build", DoNotGenerateAcw = true)]
    public class Build : Java.Lang.Object
    {
        public static string Manufacturer => "Generic";

        public static string Model => "Generic Host";

        [Register("android/os/Build$VERSION", DoNotGenerateAcw = true)]
        public class VERSION : Java.Lang.Object
        {
            /// <summary>
            /// This is fixed at API level 33, so code that checks the version sees 33 on every
            /// host.
            /// </summary>
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)33;
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        O = 26,
    }

    [Register("android/os/Environment", DoNotGenerateAcw = true)]
    public class Environment : Java.Lang.Object
    {
        public static string DirectoryDocuments => "Documents";

        /// <summary>The public folder of that type: a folder of the user's home.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), type));
    }

    [Flags]
    public enum ParcelFileMode
    {
        ReadOnly = 0x10000000,
    }

    [Register("android/os/ParcelFileDescriptor", DoNotGenerateAcw = true)]
    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(string path)
        {
            FileDescriptor = new Java.IO.FileDescriptor(path);
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        {
            // The mode is ignored and the file is only checked to exist, not held open, so a file
            // removed afterwards fails only when first used.
            if (!System.IO.File.Exists(file.AbsolutePath))
                throw new Java.IO.FileNotFoundException(file.AbsolutePath);
            return new ParcelFileDescriptor(file.AbsolutePath);
        }
    }

    [Register("android/os/CancellationSignal", DoNotGenerateAcw = true)]
    public sealed class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; internal set; }
    }
}
