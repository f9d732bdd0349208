/*
 * Dropbox implementation of the cloud base: it signs in with the OAuth code flow and PKCE, lists a
 * folder through the Dropbox API page by page, and streams downloads into the stream the base
 * supplies. setup opens the authorization page; the redirect reaches processOAuthResult, which
 * exchanges the code using the verifier kept in this instance and stores token, refresh_token and
 * expiration through setSetting. Later calls take the token from getToken, and
 * performRefreshTokenExchangeAsync renews it from the stored refresh_token.
 */
using Dropbox.Api;
using Dropbox.Api.Files;
using MusicReader5_DB;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace COMMON.FUNCTION.CLOUD
{
    class DropboxStorage : CloudStorage
    {
        /// <summary>
        /// Kept only in memory, so the code exchange must run in the same process as the setup that
        /// created it.
        /// </summary>
        private String codeVerifier = "";
        private const string dropboxKey = "YOUR_DROPBOX_APP_KEY";
        protected override async Task saveDownload(String path, Stream str)
        {
            // Copies the whole file into the caller's stream and leaves that stream open.
            using (var dbx = new DropboxClient(getToken()))
            {
                using (var response = await dbx.Files.DownloadAsync(path))
                {

                    var rs = await response.GetContentAsStreamAsync();
                    await rs.CopyToAsync(str);

                        rs.Close();
                        rs.Dispose();
                    }
            }
        }

        protected override async Task<FileFolderList> getFileFolderList(string path)
        {
            try
            {
                using (var dbx = new DropboxClient(getToken()))
                {
                    // Reset on each attempt so one failure does not block later listings.
                    errorDuringAuthentication = false;
                    var list = new ListFolderArg(
                        path,
                        false,
                        false,
                        false,
                        false,
                        true,
                        null,
                        null,
                        null,
                        true
                        );
                    ListFolderResult result = await dbx.Files.ListFolderAsync(list);

                    var files = new List<CloudFileInfo>();
                    var folders = new List<String>();
                    addResults(result,files,folders);
                    // Follows the cursor until HasMore is false, so the lists gather every page.
                    while (result.HasMore)
                    {
                        result = await dbx.Files.ListFolderContinueAsync(result.Cursor);
                        addResults(result, files, folders);
                    }
                    return new FileFolderList(files.ToArray(), folders.ToArray());
                }
            }
            catch (Exception e) {
                // Any failure, not only an authentication one, sets the flag, starts a new sign-in
                // and makes this return null.
                errorDuringAuthentication = true;
                MusicReader5.DebugPrinter.printToConsole("Error Cloud:" + e.Message + "-" + e.StackTrace);
                setup(); //Relogin
            }
            return null;
        }

        /// <summary>
        /// Folders give only their name; files carry their byte size, cast from the API's unsigned
        /// value, and the server modification time. Entries that are neither file nor folder are
        /// skipped.
        /// </summary>
        private void addResults(ListFolderResult list, List<CloudFileInfo> files, List<String> folders) {
            foreach (var d in list.Entries.Where(i => i.IsFolder)) {
                folders.Add(d.Name);
            }
            foreach (var d in list.Entries.Where(i => i.IsFile)){
                files.Add(new CloudFileInfo() { 
                    name = d.Name,
                    size = (long)((FileMetadata)d).Size,
                    lastModified = ((FileMetadata)d).ServerModified
                });
    }
        }

        public override String getServiceName()
        {
            return "Dropbox";
        }

        public override void setup()
        {
            // 32 hex characters from a new GUID, stored as the shared state that
            // processOAuthResultWithService checks.
            String oauth_state = Guid.NewGuid().ToString("N");
            // The user hasn't set up Dropbox session
            setOAuthState( oauth_state );
            codeVerifier = DropboxOAuth2Helper.GeneratePKCECodeVerifier();
            var codeChallenge = DropboxOAuth2Helper.GeneratePKCECodeChallenge(codeVerifier);

            var redirectUri = getRedirectURL();
            MusicReader5.DebugPrinter.printToConsole("Redirect URL1:" + redirectUri);
            // Offline access asks Dropbox for a refresh token along with the access token; the
            // challenge is derived from codeVerifier.
            var authorizeUri = DropboxOAuth2Helper.GetAuthorizeUri(OAuthResponseType.Code,
                                                       dropboxKey,
                                                       redirectUri,
                                                       oauth_state,
                                                       false,
                                                       true,
                                                       null,
                                                       true,
                                                       TokenAccessType.Offline,
                                                       null,
                                                       IncludeGrantedScopes.None,
                                                       codeChallenge);

            openBrowserWindow(authorizeUri.AbsoluteUri);
        }

        public override void processOAuthResult(Dictionary<string, string> queryStringParams, string queryString)
        {
            // The exchange is started without being awaited, so this returns before the tokens are
            // stored; its errors are caught and logged inside.
            processOAuthResult_(queryStringParams["code"]);

        }

        private async Task processOAuthResult_(string code)
        {
            try
            {
                var redirectUri = getRedirectURL();
                MusicReader5.DebugPrinter.printToConsole("Redirect URL2:" + redirectUri);
                var tokenResult = await DropboxOAuth2Helper.ProcessCodeFlowAsync(code, dropboxKey, redirectUri : redirectUri, codeVerifier: codeVerifier);
                setSetting("token", tokenResult.AccessToken);
                setSetting("refresh_token", tokenResult.RefreshToken);
                // Saved as Unix milliseconds to match DatabaseAccess.currentTimeMillis in
                // refreshTokenNeeded; a missing ExpiresAt throws into the catch after token and
                // refresh_token were already saved.
                long expiration = new DateTimeOffset(tokenResult.ExpiresAt.Value).ToUnixTimeMilliseconds();
                setSetting("expiration", ""+expiration);

            }
            catch (Exception e)
            {
                MusicReader5.DebugPrinter.printToConsole("DB Error processOAuthResult - " + e.Message);
            }
        }

        public override string[] getRequiredResponseVariables()
        {
            return new String[] { "code" };
        }

        protected override async Task performRefreshTokenExchangeAsync(string refresh_token)
        {
            string url = MusicReader5.FolderConfig.getOutsideURL("https://api.dropbox.com/oauth2/token");
            // Form-encoded body; UploadStringTaskAsync sends it as a POST.
            string body = "refresh_token="+refresh_token + "&grant_type=refresh_token&client_id=" + dropboxKey;
            using (WebClient webClient = new WebClient())
            {
                var res = JObject.Parse( (await webClient.UploadStringTaskAsync(url, body)).ToString());
                // Every response property is copied into settings, the access token is also stored
                // as 'token', and expires_in seconds become an absolute time, e.g. now
                // 1,700,000,000,000 with expires_in 14400 gives 1,700,014,400,000. Only setSetting
                // writes the file, and it writes the copied properties too.
                foreach (var prop in res.Properties()) {
                    var name = prop.Name;
                    var value = prop.Value.ToString();
                    settings[name] = value;
                    if (name.Equals("access_token"))
                        setSetting("token", value);
                    if (name.EndsWith("expires_in")) {
                        var expiration = DatabaseAccess.currentTimeMillis() + int.Parse(value) * 1000;
                        setSetting("expiration", "" + expiration);
                    }
                }
            }
        }
    }

}
