/*
 * Google Drive implementation: it signs in with the OAuth code flow and PKCE, lists folders with
 * Drive queries, and downloads by file id. Drive addresses items by id, so each listing records
 * the id of every child under its app path (parent path + '/' + name); downloads and deeper
 * listings look those ids up, so a path's parent must have been listed first. Shortcuts are shown
 * as folders and listed through their target's id. The code verifier is saved in the settings
 * file, and both the code exchange and the renewal go through sendExchangeRequestAsync, which
 * stores the returned tokens.
 */
using Android.Util;
using MusicReader5_DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Open.GoogleDrive;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace COMMON.FUNCTION.CLOUD
{
    class GoogleDriveStorage : CloudStorage
    {
        /// <summary>
        /// Filled only by getFileFolderList; TryAdd keeps the first id, so with two same-named
        /// children the first one listed wins.
        /// </summary>
        private Dictionary<String, String> pathToFileId = new Dictionary<string, string>();
        /// <summary>
        /// App paths of shortcut items mapped to their shortcut ids.
        /// </summary>
        private Dictionary<String, String> shortCutsIds = new Dictionary<string, string>();




        private const String clientID = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";
    private const String authorizationEndpoint = "https://accounts.google.com/o/oauth2/v2/auth";
    private const String tokenEndpoint = "https://www.googleapis.com/oauth2/v4/token";

    private const String scope = "openid profile https://www.googleapis.com/auth/drive.readonly";

        protected override async Task saveDownload(String path, Stream str) {
            MusicReader5.DebugPrinter.printToConsole("Download Request:" + path);
            // Throws KeyNotFoundException if the path was not recorded by an earlier listing.
            Stream resultStr = await new GoogleDriveClient(getToken()).DownloadFileAsync( pathToFileId[path]);
            MusicReader5.DebugPrinter.printToConsole("Stream of:" + path);

            await resultStr.CopyToAsync(str);

            resultStr.Close();
            resultStr.Dispose();
}

protected override async Task<FileFolderList> getFileFolderList(string path) 
    {

        GoogleDriveClient client = new GoogleDriveClient(getToken());

        // An empty or blank path lists the root; any other path uses the id recorded when its
        // parent was listed, e.g. listing '' records '/Scores', and listing '/Scores' then queries
        // that id.
        var q = "'root' in parents and trashed = false";
        if (path.Trim().Length > 0) {
            q = "'"+pathToFileId[path]+"' in parents and trashed = false";
        }
          
        // A shortcut's own id has no children, so the query is rebuilt to list the children of its
        // target instead.
        if (shortCutsIds.ContainsKey(path))
        {
                Open.GoogleDrive.File tmp = await client.GetFileAsync(shortCutsIds[path], "name, shortcutDetails");            
            q = "'" + tmp.ShortcutDetails["targetId"] + "' in parents and trashed = false";
        }
         

        var files = new List<CloudFileInfo>();
        var folders = new List<String>();
        bool hasMorePages = true;
        string nextPageToken = null;
        while (hasMorePages) {
            // Up to 1000 items per page.
            var result = await client.GetFilesAsync(q, "nextPageToken, files(id , name , modifiedTime, size, mimeType)", 1000, nextPageToken);
            var filesA = result.Items;
            foreach (var file in filesA)
{
                var filePath = path + "/" + file.Name;
                // Recorded for every child, shortcuts included, so the lookup of a shortcut's path
                // succeeds before its query is replaced.
                pathToFileId.TryAdd(filePath, file.Id);
                if (file.MimeType == "application/vnd.google-apps.folder")
                    {
                    folders.Add(file.Name);
                }
                else
              if (file.MimeType == "application/vnd.google-apps.shortcut")
                    {
                    folders.Add(file.Name);//shortcut-> folder
                    shortCutsIds.TryAdd(filePath, file.Id);
                }
                else
                {
                    files.Add(new CloudFileInfo()
                    {
                        name = file.Name,
                        size = file.Size,
                        lastModified = DateTime.Parse(file.ModifiedTime)
                    });
                }
            }

                nextPageToken = result.NextPageToken;
            // Continues while the service returns a next-page token, whatever the page size.
            hasMorePages = nextPageToken != null;
            }

        // Folder names are de-duplicated by value, which drops repeats such as a folder and a
        // shortcut with the same name.
        return new FileFolderList(
            files.Distinct<CloudFileInfo>().ToArray(),
            folders.Distinct<String>().ToArray());
    }

    public override String getServiceName() {
        return "GoogleDrive";
    }

    public override void setup()
    {
            // State and verifier are each 32 random bytes, which give 43 base64url characters; the
            // verifier is saved so the later code exchange can read it.
            String oauth_state = randomDataBase64url(32);
            setOAuthState(oauth_state);

            String code_verifier = randomDataBase64url(32);
            setSetting("code_verifier", code_verifier);
        // S256 challenge: base64url of the SHA-256 of the verifier's UTF-8 bytes.
        String code_challenge = base64urlencodeNoPadding(sha256(code_verifier));

        // Creates a URI that can be used as an intent to open a Custom Tabs
        // activity with the authorization request.
        String authorizationRequest = String.Format(
                "{0}?response_type=code"
                        + "&scope="+System.Net.WebUtility.UrlEncode(scope)
                        + "&redirect_uri={1}"
                        + "&client_id={2}"
                        + "&state={3}"
                        + "&code_challenge={4}"
                        + "&code_challenge_method={5}",
                authorizationEndpoint,
                                Uri.EscapeDataString (getRedirectURL ()),
                clientID,
                                oauth_state,
                                code_challenge,
                "S256");

            MusicReader5.DebugPrinter.printToConsole("Opening authorization request URI: " + authorizationRequest);

            openBrowserWindow(authorizationRequest);
        }

        /// <summary>
        /// length counts random bytes, not output characters.
        /// </summary>
        private  static String randomDataBase64url(uint length)
        {
            byte[] bytes = new byte[length];
            RandomNumberGenerator.Create().GetBytes(bytes);
            return base64urlencodeNoPadding(bytes);
        }

        /**
         *
         * @param inputString the string to encode
         * @return byte array of sha256 encoded string
         */
        private  static byte[] sha256(String inputString) {
            SHA256 sha256Hash = SHA256.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(inputString);
            return sha256Hash.ComputeHash(bytes);
        }


        /// <summary>
        /// Base64url without padding, e.g. bytes 0xFB 0xFF give '+/8=' in base64 and '-_8' here.
        /// </summary>
        private static String base64urlencodeNoPadding(byte[] buffer) {
            String base64 = Convert.ToBase64String(buffer);

        // Converts base64 to base64url.
        base64= base64.Replace("+", "-");
        base64 = base64.Replace("/", "_");
        // Strips padding.
        base64 = base64.Replace("=", "");

        return base64;
    }


        public override void processOAuthResult(Dictionary<string, string> queryStringParams, string queryString)
        {
            String code = queryStringParams["code"];
            performCodeExchangeAsync(code);
        }

        /// <summary>
        /// Needs the code_verifier saved by setup, or the lookup throws KeyNotFoundException.
        /// </summary>
        protected async override Task performRefreshTokenExchangeAsync(string refresh_token)
        {

            String code_verifier = settings["code_verifier"];
            String tokenRequestBody = string.Format(
                "client_id={0}" 
                + "&refresh_token={1}"
                + "&grant_type=refresh_token",
                    clientID, 
                    refresh_token, 
                    code_verifier
                );

            await sendExchangeRequestAsync( tokenRequestBody) ;
        }

        /// <summary>
        /// async void: it returns before the tokens are stored, and a failed exchange is only
        /// logged.
        /// </summary>
        private async void performCodeExchangeAsync(String code) {
            try {

                // Request the token exchange at Google Authorization Server.
            String code_verifier = settings["code_verifier"];
            // The code_verifier ties this exchange to the challenge sent by setup, and the
            // redirect URI is sent the same way as there.
            String tokenRequestBody = string.Format(
                "code={0}"
                + "&redirect_uri={1}"
                + "&client_id={2}"
                + "&code_verifier={3}"
                + "&scope="
                + "&grant_type=authorization_code",
                    code,
                    Uri.EscapeDataString (getRedirectURL ()),
                    clientID,
                    code_verifier
                );

                await sendExchangeRequestAsync(tokenRequestBody);
            } catch (Exception e) {
                MusicReader5.DebugPrinter.printToConsole("Google Drive - Authorization code exchange failed - " + e.Message);
            }
            }

        private async Task sendExchangeRequestAsync(string tokenRequestBody)
        {
            var tokenRequestBodyContent =
        new StringContent(tokenRequestBody, Encoding.UTF8, "application/x-www-form-urlencoded");
            HttpClient client = new HttpClient(new HttpClientHandler() { AllowAutoRedirect = true });

            MusicReader5.DebugPrinter.printToConsole(Environment.NewLine + "Exchanging code for tokens...");
            var response = await client.PostAsync(MusicReader5.FolderConfig.getOutsideURL(tokenEndpoint), tokenRequestBodyContent);
            var responseContent = await response.Content.ReadAsStringAsync();

            // On failure nothing is stored; the user is alerted and unlink clears every setting,
            // refresh token included, on the main thread.
            if (!response.IsSuccessStatusCode)
            {

                var error = "Authorization code exchange failed - Please try again.";
                MusicReader5.MainThreadScheduler.schedule(async () =>
                {
                    await MusicReader5.BrowserWindow.Instance().doJavascript("alert(\"" + error + "\")");
                    unlink();
                });
                MusicReader5.DebugPrinter.printToConsole("Google Drive - Authorization code exchange failed - " + response.ReasonPhrase + "-" + response.StatusCode);
                return;
            }

            var tokenInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseContent);
            // refresh_token is replaced only when present, so a response without one keeps the
            // stored refresh token.
            setSetting("token", tokenInfo["access_token"]);
            if(tokenInfo.ContainsKey("refresh_token"))
            setSetting("refresh_token", tokenInfo["refresh_token"]);
            // expires_in seconds become absolute Unix milliseconds, e.g. now 1,700,000,000,000
            // with expires_in 3599 gives 1,700,003,599,000.
            Int64 expiration = DatabaseAccess.currentTimeMillis()+Int64.Parse( tokenInfo["expires_in"])*1000;
            setSetting("expiration", "" + expiration);
        }
 


    /// <summary>
    /// processOAuthResult reads the code directly, so the base checks that the redirect carries it.
    /// </summary>
    public override string[] getRequiredResponseVariables()
    {
        return new String[]{"code"};
    }
    
}
}
