// Stand-in for the cloud drives' servers: the OAuth token endpoints of Dropbox, Google and Microsoft (sign-in is not rebuilt: any code is taken) and their file services (Dropbox API v2, Google Drive v3, Microsoft Graph), each serving the folder MUSICREADER_DROPBOX, MUSICREADER_GOOGLEDRIVE or MUSICREADER_ONEDRIVE names as the drive's content.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.WebUtilities;

namespace Servers
{
    public static class Cloud
    {
        record Token(string Drive, DateTime Expires, bool Refresh);

        static readonly ConcurrentDictionary<string, Token> tokens = new ConcurrentDictionary<string, Token>();
        static readonly FileExtensionContentTypeProvider types = new FileExtensionContentTypeProvider();
        const int PageSize = 100;

        public static void Map(WebApplication app)
        {
            foreach (string host in new[] { "api.dropboxapi.com", "api.dropbox.com" })
                app.MapPost("/" + host + "/oauth2/token", (HttpRequest r) => token(r, "dropbox", 14400));
            app.MapPost("/www.googleapis.com/oauth2/v4/token", (HttpRequest r) => token(r, "googledrive", 3599));
            app.MapPost("/login.microsoftonline.com/common/oauth2/v2.0/token", (HttpRequest r) => token(r, "onedrive", 3599));

            app.MapPost("/api.dropboxapi.com/2/files/list_folder", async (HttpRequest r) =>
            {
                string root = folder(r, "dropbox");
                JsonElement arg = await r.ReadFromJsonAsync<JsonElement>();
                return root == null ? unauthorized() : dropboxPage(root, arg.GetProperty("path").GetString(), 0);
            });
            app.MapPost("/api.dropboxapi.com/2/files/list_folder/continue", async (HttpRequest r) =>
            {
                string root = folder(r, "dropbox");
                JsonElement arg = await r.ReadFromJsonAsync<JsonElement>();
                string[] cursor = Encoding.UTF8.GetString(Convert.FromHexString(arg.GetProperty("cursor").GetString())).Split('\n');
                return root == null ? unauthorized() : dropboxPage(root, cursor[0], int.Parse(cursor[1]));
            });
            app.MapPost("/content.dropboxapi.com/2/files/download", (HttpRequest r) =>
            {
                string root = folder(r, "dropbox");
                if (root == null)
                    return unauthorized();
                string file = local(root, JsonDocument.Parse(r.Headers["Dropbox-API-Arg"].ToString()).RootElement.GetProperty("path").GetString());
                // A successful download here carries no Dropbox-API-Result header with the file's
                // metadata, which Dropbox sends.
                return File.Exists(file) ? Results.File(file, "application/octet-stream") : Results.Json(new { error_summary = "path/not_found/" }, statusCode: 409);
            });

            app.MapGet("/www.googleapis.com/drive/v3/files", (HttpRequest r) =>
            {
                string root = folder(r, "googledrive");
                if (root == null)
                    return unauthorized();
                // Only an "'id' in parents" clause is read from q; other terms such as trashed or
                // mimeType conditions are ignored, and a query without one gives 404 where Drive
                // would list matching files.
                Match parent = Regex.Match(r.Query["q"].ToString(), "'([^']+)' in parents");
                string dir = parent.Success ? googlePath(root, parent.Groups[1].Value) : null;
                if (!Directory.Exists(dir))
                    return notFound();
                int size = int.TryParse(r.Query["pageSize"], out int s) ? Math.Clamp(s, 1, 1000) : PageSize;
                int from = int.TryParse(r.Query["pageToken"], out int t) ? t : 0;
                FileSystemInfo[] all = entries(dir);
                // The fields parameter is never read: every file carries id, name, modifiedTime,
                // mimeType and size, while Drive by default returns only kind, id, name and
                // mimeType.
                return Results.Json(new { files = all.Skip(from).Take(size).Select(e => googleFile(root, e)), nextPageToken = from + size < all.Length ? (from + size).ToString() : null });
            });
            app.MapGet("/www.googleapis.com/drive/v3/files/{id}", (HttpRequest r, string id) =>
            {
                string root = folder(r, "googledrive");
                if (root == null)
                    return unauthorized();
                string path = googlePath(root, id);
                if (r.Query["alt"] == "media")
                    return File.Exists(path) ? Results.File(path, mime(new FileInfo(path))) : notFound();
                return File.Exists(path) ? Results.Json(googleFile(root, new FileInfo(path)))
                    : Directory.Exists(path) ? Results.Json(googleFile(root, new DirectoryInfo(path))) : notFound();
            });

            app.MapGet("/graph.microsoft.com/v1.0/me/drive", (HttpRequest r) =>
            {
                string root = folder(r, "onedrive");
                return root == null ? unauthorized() : Results.Json(new { id = driveId(root), driveType = "personal" });
            });
            app.MapGet("/graph.microsoft.com/v1.0/drives/{drive}/root:/{**item}", (HttpRequest r, string drive, string item) =>
            {
                string root = folder(r, "onedrive");
                if (root == null)
                    return unauthorized();
                int colon = item.LastIndexOf(':');
                string path = drive == driveId(root) && colon > 0 ? local(root, item.Substring(0, colon)) : null;
                switch (item.Substring(colon + 1))
                {
                    case "/children" when Directory.Exists(path):
                        // All children come back in one answer with no @odata.nextLink, while
                        // Graph pages large folders.
                        return Results.Json(new { value = entries(path).Select(e => graphItem(root, e)) });
                    case "/content" when File.Exists(path):
                        return Results.File(path, mime(new FileInfo(path)));
                }
                return notFound();
            });
        }

        /// <summary>Exchanges a code (any) or a refresh token of the drive for an access token.</summary>
        static async Task<IResult> token(HttpRequest r, string drive, int seconds)
        {
            Dictionary<string, Microsoft.Extensions.Primitives.StringValues> form = QueryHelpers.ParseQuery(await new StreamReader(r.Body).ReadToEndAsync());
            string grant = form.GetValueOrDefault("grant_type").ToString();
            // Client id, client secret, redirect URI and PKCE verifier in the form are never read
            // here, whereas the real endpoints reject a code whose values don't match the sign-in
            // that issued it.
            bool ok = grant == "authorization_code" ? form.GetValueOrDefault("code").ToString() != ""
                : grant == "refresh_token" && tokens.TryGetValue(form.GetValueOrDefault("refresh_token").ToString(), out Token t) && t.Refresh && t.Drive == drive;
            if (!ok)
                return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
            var answer = new Dictionary<string, object> { ["access_token"] = Guid.NewGuid().ToString("N"), ["token_type"] = "bearer", ["expires_in"] = seconds };
            tokens[(string)answer["access_token"]] = new Token(drive, DateTime.UtcNow.AddSeconds(seconds), false);
            // A code always gets a refresh token here; Dropbox issues one only when the sign-in
            // asked for token_access_type=offline, and Google only with offline access.
            if (grant == "authorization_code")
            {
                answer["refresh_token"] = Guid.NewGuid().ToString("N");
                tokens[(string)answer["refresh_token"]] = new Token(drive, DateTime.MaxValue, true);
            }
            return Results.Json(answer);
        }

        /// <summary>The drive's content folder if the request carries a valid access token of the drive, else null.</summary>
        static string folder(HttpRequest r, string drive)
        {
            string auth = r.Headers.Authorization.ToString();
            if (!auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !tokens.TryGetValue(auth.Substring(7), out Token t)
                || t.Refresh || t.Drive != drive || t.Expires < DateTime.UtcNow)
                return null;
            string content = Environment.GetEnvironmentVariable("MUSICREADER_" + drive.ToUpperInvariant());
            return Path.GetFullPath(string.IsNullOrEmpty(content) ? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "musicreader-servers", drive)).FullName : content);
        }

        /// <summary>The local path of a drive path, null outside the drive.</summary>
        static string local(string root, string path)
        {
            string full = Path.GetFullPath(Path.Join(root, path));
            return Path.GetRelativePath(root, full).StartsWith("..") ? null : full;
        }

        static FileSystemInfo[] entries(string dir) => new DirectoryInfo(dir).GetFileSystemInfos().OrderBy(e => e.Name, StringComparer.Ordinal).ToArray();

        static string time(FileSystemInfo e) => e.LastWriteTimeUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

        static string mime(FileSystemInfo e) => e is DirectoryInfo ? "application/vnd.google-apps.folder" : types.TryGetContentType(e.Name, out string t) ? t : "application/octet-stream";

        static IResult unauthorized() => Results.Json(new { error = "invalid_access_token" }, statusCode: 401);

        static IResult notFound() => Results.Json(new { error = new { code = "itemNotFound", message = "not found" } }, statusCode: 404);

        static IResult dropboxPage(string root, string path, int from)
        {
            string dir = local(root, path);
            // A path naming a file also gives not_found here; Dropbox answers path/not_folder.
            if (!Directory.Exists(dir))
                return Results.Json(new { error_summary = "path/not_found/" }, statusCode: 409);
            FileSystemInfo[] all = entries(dir);
            return Results.Json(new
            {
                entries = all.Skip(from).Take(PageSize).Select(e => e is FileInfo f
                    ? new Dictionary<string, object> { [".tag"] = "file", ["name"] = f.Name, ["path_display"] = path + "/" + f.Name, ["size"] = f.Length, ["server_modified"] = time(f) }
                    : new Dictionary<string, object> { [".tag"] = "folder", ["name"] = e.Name, ["path_display"] = path + "/" + e.Name }),
                cursor = Convert.ToHexString(Encoding.UTF8.GetBytes(path + "\n" + (from + PageSize))),
                has_more = from + PageSize < all.Length,
            });
        }

        /// <summary>Item ids name the path from the drive's root; on Google Drive a symbolic link is a shortcut to its target.</summary>
        static string itemId(string root, string full)
        {
            string rel = Path.GetRelativePath(root, full);
            return rel == "." ? "root" : Convert.ToHexString(Encoding.UTF8.GetBytes(rel)).ToLowerInvariant();
        }

        static string googlePath(string root, string id) => id == "root" ? root : local(root, Encoding.UTF8.GetString(Convert.FromHexString(id)));

        static Dictionary<string, object> googleFile(string root, FileSystemInfo e)
        {
            var file = new Dictionary<string, object> { ["id"] = itemId(root, e.FullName), ["name"] = e.Name, ["modifiedTime"] = time(e), ["mimeType"] = mime(e) };
            FileSystemInfo target = e.LinkTarget == null ? null : e.ResolveLinkTarget(true);
            if (target != null)
            {
                file["mimeType"] = "application/vnd.google-apps.shortcut";
                file["shortcutDetails"] = new { targetId = itemId(root, target.FullName), targetMimeType = mime(target) };
            }
            else if (e is FileInfo f)
                file["size"] = f.Length.ToString(CultureInfo.InvariantCulture);
            return file;
        }

        static string driveId(string root) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(root)), 0, 8).ToLowerInvariant();

        static Dictionary<string, object> graphItem(string root, FileSystemInfo e)
        {
            var item = new Dictionary<string, object> { ["id"] = itemId(root, e.FullName), ["name"] = e.Name, ["lastModifiedDateTime"] = time(e) };
            if (e is FileInfo f)
            {
                item["size"] = f.Length;
                item["file"] = new { mimeType = mime(f) };
            }
            else
            {
                // Graph gives a folder the total size of everything in it; this stub always gives
                // 0.
                item["size"] = 0;
                item["folder"] = new { childCount = new DirectoryInfo(e.FullName).GetFileSystemInfos().Length };
            }
            return item;
        }
    }
}
