// Stand-in for the apps that take what the app hands out (print spooler, share sheet, mail app): each job is written
// to the outbox folder MUSICREADER_OUTBOX names (else $HOME/Outbox) and reported in the device log.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Android.Util
{
    internal static class Outbox
    {
        static int count;

        /// <summary>The path (without extension) of a new job of that kind in the outbox: "yyyyMMdd-HHmmss-fff-N-KIND".</summary>
        internal static string job(string kind)
        {
            string folder = Environment.GetEnvironmentVariable("MUSICREADER_OUTBOX");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Outbox");
            Directory.CreateDirectory(folder);
            return Path.Combine(Path.GetFullPath(folder), DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref count) + "-" + kind);
        }

        /// <summary>Writes the job's description ("key: value" lines) to JOB.txt and logs it.</summary>
        internal static void describe(string job, params (string key, object value)[] lines)
        {
            File.WriteAllLines(job + ".txt", lines.Select(l => l.key + ": " + l.value));
            Logcat.Write("Outbox", string.Join(", ", lines.Select(l => l.key + "=" + l.value)).ReplaceLineEndings(" ") + " -> " + job + ".txt");
        }
    }
}
