/*
 * Starts the embedded web server on the loopback address and confirms it by downloading the
 * homepage over HTTP. If two checks fail, the port is raised by one and the start is repeated, up
 * to port 8089. The static port and ipAddress keep the values of the last attempt for other code
 * to read.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Net;
using MusicReader5_DB;
using COMMON;
using MusicReader_Common.COMMON.UTILS;
using static System.Net.WebRequestMethods;
using System.Net.Http;
using File = System.IO.File;

namespace MusicReader5
{
    public class ServerStarter
    {
        public static int port = 8080;
        public static string ipAddress = "127.0.0.1";

        /// <summary>
        /// Does nothing while the server is still running, so repeated calls start it only once.
        /// </summary>
        public static async Task startServer()
        {
            if (!EmbeddedWebServer.EmbeddedServer.hasStopped())
            {
                return;
            }
            await startServer_();
        }


        private static async Task startServer_()
        {
            long start = DatabaseAccess.currentTimeMillis();
            EmbeddedWebServer.MyRequestHandler _serverHandle = new EmbeddedWebServer.MyRequestHandler();
            try
            {
                DebugPrinter.printToConsole("Start Server on " + ipAddress + ":" + port);
                long started = DatabaseAccess.currentTimeMillis();
                IPAddress ipAddress_p = IPAddress.Parse(ipAddress);
                EmbeddedWebServer.EmbeddedServer.createInstance(port, ipAddress_p, _serverHandle);
                ipAddress = ipAddress_p.ToString();
                long port_set = DatabaseAccess.currentTimeMillis();
                DebugPrinter.printToConsole("Start Server:" + (started - start) + "-" + (port_set - started));

                if (await checkServerAvailability())
                {
                    DebugPrinter.printToConsole("Valid Server1");
                    return;
                }
                else
                {
                    if (await checkServerAvailability())
                    {
                        DebugPrinter.printToConsole("Valid Server2");
                        return;
                    }

                    // Example: failed checks on 8080 lead to a retry on 8081. After 8089 fails,
                    // port is left at 8090 and no further attempt is made.
                    port++;
                    DebugPrinter.printToConsole("Restart Server on port:" + port);
                    if (port < 8090)
                    {
                        await startServer_();
                    }
                }

            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Could not create Server " + e);
            }
        }

        /// <summary>
        /// A homepage longer than 200 characters counts as served; errors and timeouts count as
        /// unavailable.
        /// </summary>
        public static async Task<bool> checkServerAvailability()
        {

            string page = FolderConfig.getHomepage(false);
            try
            {
                return (await downloadTextFile(page)).Length > 200;
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Server Available Error:" + e.Message + " - " +page);
                return false;
            }
        }

        public static async Task<string> downloadTextFile(string url)
        {
            // Each download uses its own HttpClient with a 3 second timeout.
            return await new HttpClient() { Timeout = TimeSpan.FromSeconds(3) }.GetStringAsync(url);
        }
    }
}
