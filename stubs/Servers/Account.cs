// Stand-in for the account servers: the sign-in website (signs in whoever asks, with credentials for the local S3), the online probe, the account page, account info, device registration and the log upload.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class Account
    {
        public record User(string Email, string Name, string LoginType, string LoginTypeParams, string LoginCredentials, string IdentityId);

        record Session(User User, string SessionToken, DateTime Expires);

        static readonly ConcurrentDictionary<string, Session> sessions = new ConcurrentDictionary<string, Session>();
        static readonly ConcurrentDictionary<string, User> identities = new ConcurrentDictionary<string, User>();

        public static void Map(WebApplication app)
        {
            app.MapGet("/www.sheetreader.example/authenticate.php", (HttpRequest r) =>
            {
                string email = first(r.Query["email"], r.Query["login_email"], "user@example.org");
                // The same e-mail address always gets the same identity, as an account would.
                string identity = "eu-west-1:" + new Guid(MD5.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant())));
                User user = new User(email, first(r.Query["name"], email.Split('@')[0]), first(r.Query["loginType"], r.Query["action_login_type"], "email"),
                    r.Query["loginTypeParams"].ToString(), first(r.Query["loginCredentials"], Guid.NewGuid().ToString("N")), identity);
                identities[identity] = user;
                string id = Guid.NewGuid().ToString("N");
                sessions[id] = new Session(user, "token-" + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddHours(1));
                return Results.Redirect("session.php?output=hidden&session_id=" + id);
            });
            app.MapGet("/www.sheetreader.example/session.php", (HttpRequest r) =>
            {
                string id = r.Query["session_id"].ToString();
                if (!sessions.TryGetValue(id, out Session s))
                {
                    return Results.NotFound();
                }
                if (r.Query["output"] == "get")
                {
                    return Results.Text("accessKeyId=testing&expireTime=" + enc(s.Expires.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)) + "&identityId=" + enc(s.User.IdentityId)
                        + "&secretAccessKey=testing&sessionToken=" + enc(s.SessionToken) + "&loginCredentials=" + enc(s.User.LoginCredentials)
                        + "&name=" + enc(s.User.Name) + "&email=" + enc(s.User.Email) + "&loginType=" + enc(s.User.LoginType)
                        + "&loginTypeParams=" + enc(s.User.LoginTypeParams) + "&session_id=" + id);
                }
                return page("Signed in as " + s.User.Name);
            });
            app.MapGet("/www.sync-server.example/serverCheck.txt", () => "OK");
            app.MapGet("/auth.scoreapp.example/account/", (HttpRequest r) =>
                sessions.TryGetValue(r.Query["AUTHSESSION_ID"].ToString(), out Session s)
                    ? page("Account of " + s.User.Name + " (" + s.User.Email + ")") : page("Not signed in"));
            app.MapGet("/www.account-service.example/account/getAccountInfo.php", (HttpRequest r) =>
            {
                if (r.Query["get"] != "mail_name" || !identities.TryGetValue(r.Query["identityId"].ToString(), out User u))
                {
                    return Results.StatusCode(403);
                }
                return Results.Json(new { email = u.Email, name = u.Name });
            });
            app.MapPost("/www.sync-service.example/functions/account/deviceRegistration.php", async (HttpRequest r) =>
            {
                IFormCollection form = await r.ReadFormAsync();
                return string.IsNullOrEmpty(form["awsID"]) || string.IsNullOrEmpty(form["deviceID"])
                    ? Results.Text("missing awsID or deviceID", statusCode: 400) : Results.Text("Device registered: " + form["deviceID"]);
            });
            app.MapPost("/logs.example/functions/email/sendLogFiles.php", async (HttpRequest r) =>
            {
                IFormCollection form = await r.ReadFormAsync();
                if (form.Files.Count == 0)
                {
                    return Results.Text("no file", statusCode: 400);
                }
                IFormFile file = form.Files[0];
                using (FileStream target = File.Create(Path.Combine(OutsideServers.UploadFolder, Path.GetFileName(file.FileName))))
                {
                    await file.CopyToAsync(target);
                }
                return Results.Text("OK");
            });
        }

        static string first(params string[] values) => Array.Find(values, v => !string.IsNullOrEmpty(v));

        static string enc(string value) => WebUtility.UrlEncode(value ?? "");

        static IResult page(string text) => Results.Content("<!DOCTYPE html><html><body><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>", "text/html");
    }
}
