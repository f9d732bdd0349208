// Stand-in for the outside servers: one loopback web server; each route file maps the paths of its outside hosts.
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public static class OutsideServers
    {
        static WebApplication app;

        /// <summary>Where uploaded files (log and database zips) are kept.</summary>
        public static string UploadFolder { get; private set; }

        /// <summary>Starts the servers on 127.0.0.1 (port 0 = a free port) and returns their base URL, the value for MUSICREADER_SERVERS.</summary>
        public static string Start(int port, string uploadFolder = null)
        {
            UploadFolder = uploadFolder ?? Path.Combine(Path.GetTempPath(), "musicreader-servers", "uploads");
            Directory.CreateDirectory(UploadFolder);
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null);
            app = builder.Build();
            Account.Map(app);
            Store.Map(app);
            Sync.Map(app);
            Cloud.Map(app);
            app.StartAsync().Wait();
            return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        }

        public static void WaitForShutdown() => app.WaitForShutdown();
    }
}
