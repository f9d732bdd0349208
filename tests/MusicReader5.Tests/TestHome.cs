using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Xunit;

// The app keeps static state (database, settings, server), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MusicReader5.Tests
{
    /// <summary>
    /// Before the app's first use: points HOME (the documents folder follows it) at a fresh folder, and the outside
    /// servers and S3 at their local stand-ins (stubs/Servers and moto), so that no test calls an outside address.
    /// </summary>
    static class TestHome
    {
        public static string Folder { get; private set; }

        [ModuleInitializer]
        internal static void init()
        {
            Folder = Path.Combine(Path.GetTempPath(), "musicreader-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.SetEnvironmentVariable("MUSICREADER_SERVERS", Servers.OutsideServers.Start(0, Path.Combine(Folder, "uploads")));
            Environment.SetEnvironmentVariable("MUSICREADER_S3", startMoto());
        }

        /// <summary>Starts moto_server on a free loopback port, ended with the tests, and gives its URL once it answers.</summary>
        static string startMoto()
        {
            int port;
            using (TcpListener probe = new TcpListener(IPAddress.Loopback, 0))
            {
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            var start = new ProcessStartInfo("moto_server", "-H 127.0.0.1 -p " + port) { RedirectStandardOutput = true, RedirectStandardError = true };
            Process moto;
            try
            {
                moto = Process.Start(start);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                start.FileName = "python3";
                start.Arguments = "-m moto.server " + start.Arguments;
                moto = Process.Start(start);
            }
            moto.BeginOutputReadLine();
            moto.BeginErrorReadLine();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => moto.Kill(true);
            string url = "http://127.0.0.1:" + port;
            using var http = new HttpClient();
            waitUntil(() => { try { return http.GetAsync(url).Result.IsSuccessStatusCode; } catch (Exception) { return false; } }, 60, "moto_server answers");
            return url;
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
