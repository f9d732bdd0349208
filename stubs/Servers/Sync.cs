// Stand-in for the MRSync database sync server: assigns node ids on register, keeps the commands each device of an account sends, answers each sync with the other devices' commands since the device's time, and online inserts with their keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    /// <summary>
    /// Serves one POST route that reads a JSON body, gunzipped when Content-Encoding is gzip, and
    /// answers according to its action field. It works under one lock shared by all requests, on
    /// static state that lasts as long as the process: a node counter, per-account command lists
    /// stamped with a strictly increasing time, and per-account, per-table key counters.
    /// </summary>
    public static class Sync
    {
        record Command(long Time, int Node, JsonNode Body);

        static readonly object syncLock = new object();
        static readonly Dictionary<string, List<Command>> commands = new Dictionary<string, List<Command>>();
        static readonly Dictionary<string, long> insertKeys = new Dictionary<string, long>();
        static int nodes;
        static long lastTime;

        public static void Map(WebApplication app)
        {
            app.MapPost("/www.sync-server.example/mrsync/sync.php", async (HttpRequest r) =>
            {
                string account = r.Query["identityId"];
                if (string.IsNullOrEmpty(account))
                {
                    return Results.StatusCode(403);
                }
                Stream body = r.Headers.ContentEncoding.ToString() == "gzip" ? new GZipStream(r.Body, CompressionMode.Decompress) : r.Body;
                JsonNode request = await JsonNode.ParseAsync(body);
                JsonNode param = request["param"];
                lock (syncLock)
                {
                    switch ((string)request["action"])
                    {
                        case "register":
                            return Results.Json(new { nodeid = ++nodes });
                        case "onlineinsert":
                            string table = (string)param["table"];
                            long key = insertKeys[account + "/" + table] = insertKeys.GetValueOrDefault(account + "/" + table) + 1;
                            return Results.Json(new { table, value = key });
                        case "sync":
                            int node = (int?)param["nodeid"] ?? 0;
                            if (node <= 0)
                            {
                                node = ++nodes;
                            }
                            long since = (long)request["time"];
                            // Each sync gets a time after every earlier one, so a device's next sync misses nothing stored meanwhile.
                            long time = lastTime = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), lastTime + 1);
                            if (!commands.TryGetValue(account, out List<Command> stored))
                            {
                                stored = commands[account] = new List<Command>();
                            }
                            JsonNode[] reply = stored.Where(c => c.Time > since && c.Node != node).Select(c => c.Body.DeepClone()).ToArray();
                            foreach (JsonNode command in param["action"]?.AsArray() ?? new JsonArray())
                            {
                                stored.Add(new Command(time, node, command.DeepClone()));
                            }
                            return Results.Json(new { nodeid = node, time, total_table_record_count = reply.Length, action = reply });
                        default:
                            return Results.Text("unknown action", statusCode: 400);
                    }
                }
            });
        }
    }
}
