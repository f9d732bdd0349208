/*
 * Lists and downloads files from a OneDrive account through Microsoft Graph, and runs the OAuth
 * 2.0 sign-in and token refresh for that service. setup opens the browser on the Microsoft
 * authorize page, and processOAuthResult later receives the redirect's code. The code is exchanged
 * at the token endpoint, which stores the access token, the refresh token when one is present, and
 * an expiry time as settings. Listing and downloading read the token through getToken, look up the
 * drive ID through /me/drive, and then address items by path under the "Documents" folder.
 * TokenProvider and DriveItem support the Kiota authentication interface and the deserializing of
 * Graph JSON.
 */
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Kiota.Abstractions;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Net;
using Newtonsoft.Json;
using MusicReader5_DB;
using System;
using MusicReader5;
using System.IO;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Text.Json;
using Task = System.Threading.Tasks.Task;

namespace COMMON.FUNCTION.CLOUD
{

    class OneDriveStorage : CloudStorage
    {
        /// <summary>
        /// Sent as client_id in the authorize request, the code exchange and the refresh exchange.
        /// </summary>
        private static readonly string clientId = "YOUR_ONEDRIVE_CLIENT_ID";
        /// <summary>
        /// Joined with spaces into the scope parameter; offline_access is the scope under which the
        /// token endpoint returns a refresh token.
        /// </summary>
        private static readonly string[] scopes = { "User.Read", "Files.Read", "offline_access" };
        /// <summary>
        /// Returns null when the drive ID lookup fails, but returns an empty listing when only the
        /// children request fails, because GetFolderItems gives back an empty list in that case.
        /// </summary>
        protected async override System.Threading.Tasks.Task<FileFolderList> getFileFolderList(string path)
        {
            string accessToken =  getToken();

            // Step 1: Get the drive ID by querying the user's drive
            string driveId = await getDriveID();
            if (string.IsNullOrEmpty(driveId))
            {
                Console.WriteLine("Drive ID could not be retrieved.");
                return null;
            }

            // Step 2: Fetch the folder items
           var folderItems = await GetFolderItems(accessToken, driveId, getDrivePath(path));

            // Step 3: Process and display the items in the folder
            Console.WriteLine($"Files in '{path}':");
            var result = new List<CloudFileInfo>();
            List<string> folderNames = new List<string>();
            foreach (var item in folderItems)
            {
                // Graph includes a folder facet only on folder items, so a non-null value sends
                // the item to the folder-name list instead of the file list.
                if (item.folder!=null)
                {
                    folderNames.Add(item.name);
                }
                else
                {
                    CloudFileInfo info = new CloudFileInfo
                    {
                        name = item.name,
                        size = item.size.Value,
                        lastModified = item.lastModifiedDateTime?.UtcDateTime ?? DateTime.MinValue,

                    };
                    result.Add(info);
                }


  

                Console.WriteLine($"- {item.name} (ID: {item.id})");
            }



            // Distinct removes repeated folder names; for files it depends on the equality of
            // CloudFileInfo.
            return new FileFolderList(result.Distinct().ToArray(), folderNames.Distinct().ToArray());

        }

        private static async System.Threading.Tasks.Task<List<DriveItem>> GetFolderItems(string accessToken, string driveId, string folderPath)
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

            // The root:/{path}:/children form addresses the folder by its path relative to the
            // drive root, e.g. "Documents/Scores".
            string url = FolderConfig.getOutsideURL($"https://graph.microsoft.com/v1.0/drives/{driveId}/root:/{folderPath}:/children");
            HttpResponseMessage response = await client.GetAsync(url);
            string responseBody = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                // Parse the JSON response into the DriveItem list
                var jsonResponse = JsonDocument.Parse(responseBody).RootElement;
                // Graph wraps the child items in a "value" array; GetProperty throws if that key
                // is absent.
                jsonResponse = jsonResponse.GetProperty("value");
                var items = System.Text.Json.JsonSerializer.Deserialize<List<DriveItem>>(jsonResponse.ToString());

                return items;
            }
            else
            {
                Console.WriteLine($"Error retrieving folder items: {response.StatusCode}");
                return new List<DriveItem>();
            }
        }

        public override string[] getRequiredResponseVariables()
        {
            // The "code" entry that processOAuthResult reads from the redirect query.
            return new string[] { "code" };
        }

        public override string getServiceName()
        {
            return "OneDrive";
        }

        public override void processOAuthResult(Dictionary<string, string> queryStringParams, string queryString)
        {
            // authorization code should be sent back in the 'code' of the query params
            string authCode = queryStringParams["code"];
            // performCodeExchangeAsync is async void, so this method returns before the tokens are
            // stored, and exchange failures are only logged there, never thrown to this caller.
            performCodeExchangeAsync(authCode);
        }

        private async void performCodeExchangeAsync(string authCode)
        {
            Dictionary<string, string> formData = new Dictionary<string, string>
        {
            { "client_id", clientId },
            { "grant_type", "authorization_code" },
            { "code", authCode },
            { "redirect_uri", getRedirectURL() }
        };

            // Send the token exchange request
            try
            {
                await sendExchangeRequestAsync(formData);
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("OneDrive - Authorization code exchange failed - " + e.Message);
            }
        }

        private async System.Threading.Tasks.Task sendExchangeRequestAsync(Dictionary<string, string> formData)
        {
            HttpClient client = new HttpClient();
            string url = FolderConfig.getOutsideURL("https://login.microsoftonline.com/common/oauth2/v2.0/token");

            // Execute the POST request to exchange the authorization code for the access token
            var response = await client.PostAsync(url, new FormUrlEncodedContent(formData));
            if (!response.IsSuccessStatusCode)
            {
                String error = "Authorization code exchange failed - Please try again.";
                // The alert and unlink run through MainThreadScheduler, since this continuation
                // may run off the main thread.
                MainThreadScheduler.schedule(async delegate
                {
                    await BrowserWindow.Instance().doJavascript("alert(\"" + error + "\")");
                    unlink();
                });

                DebugPrinter.printToConsole("OneDrive - Authorization code exchange failed - " + response.ReasonPhrase + "-"+response.StatusCode.ToString());
                // On failure no settings are written, so any previously stored token stays
                // unchanged.
                return;
            }

            string responseString = await response.Content.ReadAsStringAsync();

            // Deserialize the response to get the tokens
            var jsonResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);

            setSetting("token", jsonResponse["access_token"]);
            // A response may leave out refresh_token; the stored refresh token is then kept rather
            // than overwritten.
            if (jsonResponse.ContainsKey("refresh_token"))
            {
                setSetting("refresh_token", jsonResponse["refresh_token"]);
            }
            // expires_in is in seconds, so it is scaled to milliseconds: an expires_in of 3600
            // adds 3,600,000 to the current time.
            long expiration = DatabaseAccess.currentTimeMillis()+(long.Parse(jsonResponse["expires_in"])*1000);
            setSetting("expiration", expiration.ToString());

        }

        public override void setup()
        {

            // A fresh random state for each sign-in, sent as the state parameter and recorded with
            // setOAuthState before the browser opens.
            string authState = Guid.NewGuid().ToString();

            // Construct the Microsoft OAuth 2.0 URL
            var queryParams = new[]
            {
            ("client_id", clientId),
            ("response_type", "code"),
            ("redirect_uri", getRedirectURL()),
            ("response_mode", "query"),
            ("scope", string.Join(" ", scopes)),
            ("state", authState)
             };
            setOAuthState(authState);
            // Each key and value is URL-encoded, so the spaces in the scope become '+', e.g.
            // scope=User.Read+Files.Read+offline_access.
            string formattedQueryParams = string.Join("&", queryParams.Select(p => $"{WebUtility.UrlEncode(p.Item1)}={WebUtility.UrlEncode(p.Item2)}"));

            openBrowserWindow($"https://login.microsoftonline.com/common/oauth2/v2.0/authorize?{formattedQueryParams}");
        }

        private string getDrivePath(string path)
        {
             
            // All paths are relative to "Documents": "" maps to "Documents" and "Songs/a.pdf" to
            // "Documents/Songs/a.pdf".
            if(path.Length == 0) return "Documents";
            else return "Documents/" + path;
        }

        /// <summary>
        /// Copies the file body into the caller's stream without closing it, so the stream stays
        /// owned by the caller.
        /// </summary>
        protected async override Task saveDownload(string path, Stream str)
        {
            path = getDrivePath(path);
            try
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", getToken());

                // Step 1: Get the drive ID by querying the user's drive
                string driveId = await getDriveID();

                // Step 2: Get the file
                string url = FolderConfig.getOutsideURL($"https://graph.microsoft.com/v1.0/drives/{driveId}/root:/{path}:/content");
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    Stream fileStream = await response.Content.ReadAsStreamAsync();
                    await fileStream.CopyToAsync(str);
                    fileStream.Close();
                    fileStream.Dispose();

                }
                else
                {
                    // Failures are thrown here and by the HTTP calls; the catch below logs each
                    // one and rethrows it unchanged.
                    throw new HttpRequestException("OneDrive download failed - " + response.StatusCode);
                }
            }
            catch(Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
                throw;
            }
            
        }

        /// <summary>
        /// Returns the "id" of the signed-in user's default drive, or null on a non-success status.
        /// </summary>
        private async System.Threading.Tasks.Task<string> getDriveID()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", getToken());

            // Step 1: Get the drive ID by querying the user's drive
            string url = FolderConfig.getOutsideURL($"https://graph.microsoft.com/v1.0/me/drive");
            HttpResponseMessage response = await client.GetAsync(url);
            string responseBody = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                var jsonResponse = JsonDocument.Parse(responseBody).RootElement;
                jsonResponse = jsonResponse.GetProperty("id");
                return jsonResponse.GetString();
            }
            else
            {
                Console.WriteLine($"Error: {response.StatusCode}");
                return null;
            }
        }

        protected override string getRedirectURL()
        {
            // The same value is sent in setup, the code exchange and the refresh exchange; OAuth
            // requires the redirect_uri in the token request to match the one used to authorize.
            return new Uri(@"msauth.com.musicreader.oauth://auth").ToString();
        }

        /// <summary>
        /// Shares sendExchangeRequestAsync with the code exchange, so a successful refresh stores
        /// its tokens and expiry in the same way; unlike the code exchange, exceptions here reach
        /// the caller.
        /// </summary>
        protected async override System.Threading.Tasks.Task performRefreshTokenExchangeAsync(string refresh_token)
        {
            Dictionary<string, string> formData = new Dictionary<string, string>
            {
                { "client_id", clientId },
                { "grant_type", "refresh_token" },
                { "refresh_token", refresh_token },
                { "redirect_uri", getRedirectURL() }
            };

            // Send the token exchange request
            await sendExchangeRequestAsync(formData);
        }

    }
    // Define TokenProvider class
    public  class TokenProvider : IAuthenticationProvider
    {
        /// <summary>
        /// Fixed when the object is constructed; every request this provider authenticates carries
        /// the same token.
        /// </summary>
        private string token = "";
        public TokenProvider(string token)
        {
            this.token = token;
        }
        /// <summary>
        /// Has no await, so the returned task is already complete when the header has been added.
        /// </summary>
        public async Task AuthenticateRequestAsync(RequestInformation request,
                                                                     Dictionary<string, object> additionalAuthenticationContext = null,
                                                                     CancellationToken cancellationToken = default)
        {

            request.Headers.Add("Authorization", new[] { $"bearer {token}" });

        }
    }

    // Define a class to deserialize JSON responses
    public class DriveItem
    {
        /// <summary>
        /// The lowercase property names match Graph's JSON field names, which System.Text.Json
        /// matches case-sensitively by default.
        /// </summary>
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Nullable because the size field may be missing from the JSON; getFileFolderList reads
        /// .Value only for items that are not folders.
        /// </summary>
        public long? size { get; set; }
        public DateTimeOffset? lastModifiedDateTime { get; set; }
        /// <summary>
        /// Only tested for null, so the folder facet's contents are never read.
        /// </summary>
        public object folder { get; set; }  // Represents a folder, can be null
    }
}
