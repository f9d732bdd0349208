// Stand-in for Java.IO streams and exceptions (part of Mono.Android): streams over real files.
using System;
using System.IO;
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/IOException", DoNotGenerateAcw = true)]
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    [Register("java/io/FileNotFoundException", DoNotGenerateAcw = true)]
    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>An open file's descriptor: here, the file's path.</summary>
    [Register("java/io/FileDescriptor", DoNotGenerateAcw = true)]
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal readonly string path;

        internal FileDescriptor(string path)
        {
            this.path = path;
        }
    }

    [Register("java/io/InputStream", DoNotGenerateAcw = true)]
    public abstract class InputStream : Java.Lang.Object
    {
        internal Stream stream;

        /// <summary>Reads into buffer; -1 at the end of the stream.</summary>
        public int Read(byte[] b)
        {
            // On a closed stream this throws ObjectDisposedException from .NET, where Java throws
            // IOException; OutputStream's Write does the same.
            int read = stream.Read(b, 0, b.Length);
            return read == 0 && b.Length > 0 ? -1 : read;
        }

        public void Close() => stream.Dispose();

        protected override void Dispose(bool disposing)
        {
            stream?.Dispose();
            base.Dispose(disposing);
        }
    }

    [Register("java/io/OutputStream", DoNotGenerateAcw = true)]
    public abstract class OutputStream : Java.Lang.Object
    {
        internal Stream stream;

        public void Write(byte[] b, int off, int len) => stream.Write(b, off, len);

        public void Flush() => stream.Flush();

        public void Close() => stream.Dispose();

        protected override void Dispose(bool disposing)
        {
            stream?.Dispose();
            base.Dispose(disposing);
        }
    }

    [Register("java/io/FileInputStream", DoNotGenerateAcw = true)]
    public class FileInputStream : InputStream
    {
        public FileInputStream(File file)
        {
            if (!System.IO.File.Exists(file.AbsolutePath))
                throw new FileNotFoundException(file.AbsolutePath + " (No such file or directory)");
            stream = System.IO.File.OpenRead(file.AbsolutePath);
        }
    }

    [Register("java/io/FileOutputStream", DoNotGenerateAcw = true)]
    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(File file) : this(file.AbsolutePath)
        {
        }

        /// <summary>
        /// Reopens the descriptor's path and truncates the file, unlike Java, which writes through
        /// the already open descriptor without truncating.
        /// </summary>
        public FileOutputStream(FileDescriptor fd) : this(fd.path)
        {
        }

        FileOutputStream(string path)
        {
            try
            {
                stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            }
            catch (System.Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                throw new FileNotFoundException(path + " (" + e.Message + ")");
            }
        }
    }
}
