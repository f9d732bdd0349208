// Stand-in for the module store (moduleAccess.php): lists the modules for sale and grants a download only for a module bought by that identity; nothing is bought unless a test says so.
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class Store
    {
        record Module(string id, string name, string description, string price);

        static readonly Module[] modules =
        {
            new Module("PENSUPPORT", "Pen support", "Write on the pages with an active pen", "4.99"),
            new Module("MUSICPLAYER", "Music player", "Play recordings beside the score", "2.99"),
        };

        static readonly ConcurrentDictionary<string, bool> bought = new ConcurrentDictionary<string, bool>();

        /// <summary>Marks a module as bought by an identity (only tests call this; the store takes no payment).</summary>
        public static void SetBought(string identityId, string moduleId) => bought[identityId + "/" + moduleId] = true;

        public static void Map(WebApplication app)
        {
            app.MapGet("/modules.example/account/moduleAccess.php", (HttpRequest r) =>
            {
                string action = r.Query["action"];
                if (action == "list")
                {
                    return Results.Json(modules);
                }
                Module module = modules.FirstOrDefault(m => m.id == r.Query["id"]);
                if (action != "download" || module == null)
                {
                    return Results.NotFound();
                }
                if (!bought.ContainsKey(r.Query["identityId"] + "/" + module.id))
                {
                    return Results.Json(new { module.id, granted = false, error = "not purchased" });
                }
                return Results.Json(new { module.id, granted = true, module.name, module.description });
            });
        }
    }
}
