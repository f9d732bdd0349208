// Stand-in for the outside servers: runs them on loopback until stopped (port from the first argument, else from MUSICREADER_SERVERS, else 9090; 0 = a free port).
using System;

namespace Servers
{
    static class Program
    {
        static void Main(string[] args)
        {
            string servers = Environment.GetEnvironmentVariable("MUSICREADER_SERVERS");
            int port = args.Length > 0 ? int.Parse(args[0]) : string.IsNullOrEmpty(servers) ? 9090 : new Uri(servers).Port;
            string url = OutsideServers.Start(port);
            Console.WriteLine("Outside servers at " + url + " (set MUSICREADER_SERVERS=" + url + "), uploads kept in " + OutsideServers.UploadFolder);
            OutsideServers.WaitForShutdown();
        }
    }
}
