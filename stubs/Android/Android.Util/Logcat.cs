// Stand-in for the device log (logcat): what the platform reports goes to standard output, or where the host points it.
using System;
using System.IO;

namespace Android.Util
{
    internal static class Logcat
    {
        internal static TextWriter Out = TextWriter.Synchronized(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

        internal static void Write(string tag, string message) => Out.WriteLine(tag + ": " + message);
    }
}
