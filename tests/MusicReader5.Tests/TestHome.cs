using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The app keeps static state (database, settings, server), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MusicReader5.Tests
{
    /// <summary>Points HOME (the documents folder follows it) at a fresh folder before any test runs.</summary>
    static class TestHome
    {
        public static string Folder { get; private set; }

        [ModuleInitializer]
        internal static void init()
        {
            Folder = Path.Combine(Path.GetTempPath(), "musicreader-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Folder);
        }

        /// <summary>Polls condition every 100 ms for up to seconds, then asserts it.</summary>
        internal static void waitUntil(Func<bool> condition, int seconds, string what)
        {
            for (int i = 0; i < seconds * 10 && !condition(); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(condition(), what);
        }
    }
}
