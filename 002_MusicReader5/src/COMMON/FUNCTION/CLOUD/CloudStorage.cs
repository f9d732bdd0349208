/*
 * Shared base for the cloud services: it keeps each service's settings in a JSON file named after
 * the service, holds one static instance per service, and runs the OAuth redirect handling common
 * to all of them. Callers use request/response pairs, where an awaited ..._Request call fills a
 * private cache keyed by the cloud path and a later ..._Response call reads it, returning null
 * when nothing is cached. Subclasses supply the listing, the download and the token calls, and
 * getToken starts a renewal through performRefreshTokenExchangeAsync when the stored expiration is
 * near. The OAuth state is static, so only one authorization can be pending across all services at
 * a time.
 */
using MusicReader5;
using MusicReader5_DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace COMMON.FUNCTION.CLOUD
{
    abstract class CloudStorage {
	

    /// <summary>
    /// Set by a subclass when a listing fails; while it is true, fileFolderList_Response returns
    /// null for every path.
    /// </summary>
    protected bool errorDuringAuthentication = false;

    public abstract void setup() ;
    public abstract String getServiceName();
    protected abstract Task<FileFolderList> getFileFolderList(String path);
    protected abstract Task saveDownload(String path, Stream str) ;
    public abstract String[] getRequiredResponseVariables();
    public abstract void processOAuthResult(Dictionary<String, String> queryStringParams, String queryString) ;

    /// <summary>
    /// Token data and other values persisted per service; the constructor replaces it from the
    /// file, and each setSetting writes the whole dictionary back.
    /// </summary>
    protected Dictionary<String, String> settings = new Dictionary<string, string>();
    /// <summary>
    /// Latest listing per cloud path, filled by fileFolderList_Request.
    /// </summary>
    private Dictionary<String, FileFolderList> results = new Dictionary<string, FileFolderList>();
    /// <summary>
    /// Cloud path mapped to the downloaded copy's path relative to the root document folder, which
    /// always starts with '/'.
    /// </summary>
    private Dictionary<String, String> localDownloads = new Dictionary<string, string>();

    protected abstract Task performRefreshTokenExchangeAsync(String refresh_token);

    private const String REDIRECT_URI_BASE = "com.ralnetro.musicreader5:/oauth2callback/";

    /// <summary>
    /// Loads the saved settings if a file exists; otherwise the empty dictionary from the field
    /// initializer stays.
    /// </summary>
    public CloudStorage() {
        settings = getSettings();
    }

   

    public async Task fileFolderList_Request(String path) {
        // Cleared before the await, so fileFolderList_Response returns null while this listing is
        // in flight.
        results.Remove(path);
        FileFolderList result = await getFileFolderList(path);
        // Removed again because TryAdd would keep, not replace, an entry stored meanwhile by
        // another request for the same path.
        results.Remove(path);
        results.TryAdd(path, result);
    }

    public FileFolderList fileFolderList_Response(String path) {
        if (errorDuringAuthentication)
            return null;
        if (!results.ContainsKey(path))
            return null;//No request done
        return results[path];
    }

    public async Task downloadPath_Request(String path) {
        // A cached download is reused while its local file was written less than 60 seconds ago;
        // Substring(1) drops the leading '/' so Path.Combine treats the stored path as relative.
        if (localDownloads.ContainsKey(path)) {
            if (File.GetLastWriteTime(Path.Combine(FolderConfig.getRootDocumentFolder(), localDownloads[path].Substring(1))).AddSeconds(60) > DateTime.Now)
                return;
            localDownloads.Remove(path);
        }
        //Download:
        String[] path_parts = path.Split("/");
        // The local name is the last segment of the cloud path, placed in the temp folder with
        // apostrophes removed, e.g. '/Scores/Bach's.pdf' becomes 'Bachs.pdf' there; an older file
        // of that name is replaced.
        String name = path_parts[path_parts.Length - 1];
        String local_path = Path.Combine(FolderConfig.getTempFolder(), name).Replace("'","");

        if (File.Exists(local_path))
        {
            File.Delete(local_path);
        }
        // saveDownload only writes into this stream, and it is closed here once saveDownload
        // completes.
        Stream ws = File.Open(local_path, FileMode.Create, FileAccess.ReadWrite);
            DebugPrinter.printToConsole("Output Stream:" + local_path);
            await saveDownload(path, ws);
        ws.Close();
            DebugPrinter.printToConsole("Written & Close Stream");
            // Made relative to the root document folder with forward slashes and a leading '/',
            // which assumes the temp folder lies inside that root; e.g. root '/data/docs' and file
            // '/data/docs/tmp/a.pdf' give '/tmp/a.pdf'.
            String localPath = local_path.Substring(FolderConfig.getRootDocumentFolder().Length).Replace("\\","/");
        if (!localPath.StartsWith("/"))
            localPath = "/" + localPath;
        // For sequential calls there is no existing key here, since a fresh entry returned early
        // and a stale one was removed above.
        localDownloads.Add(path, localPath);
    }

    /// <summary>
    /// Returns null until a downloadPath_Request for this path has completed.
    /// </summary>
    public String downloadPath_Response(String path) {
        if (!localDownloads.ContainsKey(path))
            return null;
        return localDownloads[path];
    }


    /// <summary>
    /// Remove then Add overwrites any existing value, and every call rewrites the whole settings
    /// file.
    /// </summary>
    public void setSetting(String key, String value) {
        settings.Remove(key);
        settings.Add(key, value);
        saveSettings(settings);
    }

    private String getSettingFilePath() {
        return Path.Combine(FolderConfig.getSettingFolder(), getServiceName() + ".cloudconf");
    }

    /// <summary>
    /// FileMode.Create truncates the previous file, so it holds just the newly serialized
    /// dictionary.
    /// </summary>
    private void saveSettings(Dictionary<String, String> settings) {
        String Contents = JsonConvert.SerializeObject(settings);
        using (Stream stream = File.Open(getSettingFilePath(), FileMode.Create, FileAccess.ReadWrite))
        using (TextWriter writer = new StreamWriter(stream)) {
            writer.WriteLine(Contents);
            writer.Flush();
            writer.Close();
            stream.Close();
        }
    }

    /// <summary>
    /// With no file it returns the current field, which is the empty dictionary during
    /// construction.
    /// </summary>
    private Dictionary<String, String> getSettings() {
        if (!File.Exists(getSettingFilePath()))
            return settings;

        using (Stream stream = File.Open(getSettingFilePath(), FileMode.Open, FileAccess.Read))
        using (StreamReader sr = new StreamReader(stream)) {
            String text = sr.ReadToEnd();
            sr.Close();
            stream.Close();
            return JsonConvert.DeserializeObject<Dictionary<String, String>>(text);
        }
    }



    /// <summary>
    /// Built once when the type is initialized, so each service is a single shared instance whose
    /// settings file is read at that point.
    /// </summary>
    static Dictionary<String, CloudStorage> services = getServices();
    public static CloudStorage getCloudStorage(String service) {
        // Keys are lower-case, so 'Dropbox' and 'dropbox' both match; an unknown name throws
        // KeyNotFoundException.
        return services[service.ToLower()];
    }
    /// <summary>
    /// True when the URL contains any service's redirect URL; the match is by substring and
    /// case-sensitive.
    /// </summary>
    public static Boolean isRedirectURL(String url) {
        foreach (KeyValuePair<String, CloudStorage> pair in services) {
            if (url.Contains(pair.Value.getRedirectURL()))
                return true;
        }
        return false;
    }

    private static Dictionary<String, CloudStorage> getServices() {
        Dictionary<String, CloudStorage> myServices = new Dictionary<string, CloudStorage>();
        myServices.Add("dropbox", new DropboxStorage());
        myServices.Add("googledrive", new GoogleDriveStorage());
        myServices.Add("onedrive", new OneDriveStorage());
        return myServices;
    }

    /// <summary>
    /// Shared by all services: set by setup before the browser opens, compared with the response's
    /// state, and cleared after every response, failed or not.
    /// </summary>
    static String oauth_state = null;

    public void setOAuthState(String state) {
        CloudStorage.oauth_state = state;
    }

    /// <summary>
    /// Opens the authorization page in a Custom Tab on the current activity; the result comes back
    /// through processOAuthResultWithService.
    /// </summary>
    protected void openBrowserWindow(String authorizationRequest) {
        new AndroidX.Browser.CustomTabs.CustomTabsIntent.Builder().Build().LaunchUrl(MRActivity.instance, Android.Net.Uri.Parse(authorizationRequest));
        }

    /**
     * Handles the authorization response received at our redirect URI and hands it to the
     * matching cloud service.
     *
     * The parameters can be in the incoming URI either as query parameters or as
     * fragment parameters.
     */
    public static void processOAuthResultWithService(Uri authorizationResponse)
    {
        // The fragment is used only when the query is empty; Substring(1) then drops the leading
        // '?' or '#'.
        String queryString = authorizationResponse.Query;
        if (queryString.Trim().Length == 0)
            queryString = authorizationResponse.Fragment;
        // Each pair is split at '=', e.g. '?code=ab%2Fc&state=xyz' gives code 'ab/c' and state
        // 'xyz'; a pair without '=' or a repeated name makes this throw.
        Dictionary<String, String> queryStringParams = queryString.Substring(1).Split('&')
            .ToDictionary(c => c.Split('=')[0],
                          c => Uri.UnescapeDataString(c.Split('=')[1]));

        // Later checks overwrite earlier messages, so a state problem is reported in place of a
        // provider error.
        String error = null;
        if (queryStringParams.ContainsKey("error"))
        {
            error = String.Format("OAuth authorization error: {0}.", queryStringParams["error"]);
        }
        if (!queryStringParams.ContainsKey("state"))
        {
            error = "Malformed authorization response. " + queryString;
        }
        else
        if (queryStringParams["state"] != CloudStorage.oauth_state)
        {
            error = String.Format("Received request with invalid state ({0})", queryStringParams["state"]);
        }

        // Required fields are checked only when nothing failed yet; the loop does not stop, so the
        // last missing field is the one named.
        String[] required = getCloudServiceOfResponse(authorizationResponse).getRequiredResponseVariables();
        if (error == null) {
            for(int i = 0 ; i < required.Length ; i++) {
                if (!queryStringParams.ContainsKey(required[i])) {
                    error = String.Format("Received request with missing field {0}.", required[i]);
        }
            }
        }

        // Cleared before reporting, so a repeated redirect is rejected and a retry needs a new
        // setup call.
        CloudStorage.oauth_state = null;
        if (error != null)
        {
            // The message is JSON-serialized so it becomes a quoted, escaped JavaScript string
            // literal.
            MainThreadScheduler.schedule(async () =>
            {
                await BrowserWindow.Instance().doJavascript("alert(" + JsonConvert.SerializeObject(error) + ")");
            });
            return; 
        }

        getCloudServiceOfResponse(authorizationResponse).processOAuthResult(queryStringParams, queryString);
      
}

    /**
     * Hook for setting the exact redirect URI. Override the returned value if you wish to use a
     * custom one.
     */
    protected virtual String getRedirectURL()
    {
        // The base followed by the service name, e.g. 'Dropbox'; getCloudServiceOfResponse
        // compares these without regard to case.
        return new Uri(REDIRECT_URI_BASE + getServiceName()).ToString();
    }

    protected String getToken() {
        // The renewal is started but not awaited, so the token returned is the one stored at this
        // moment.
        refreshTokenNeeded();

        return settings["token"];
    }

    /// <summary>
    /// Renewal is due 900000 ms (15 minutes) before the stored expiration, e.g. expiration
    /// 1,700,000,900,000 makes it due from 1,700,000,000,000; with no expiration the threshold is
    /// 0, so it is always due, and a stored refresh_token is then required.
    /// </summary>
    private Boolean refreshTokenNeeded() {
        Int64 expiration = 0;
        if (settings.ContainsKey("expiration"))
           expiration  = Int64.Parse(settings["expiration"]) - 900000;        
        if (DatabaseAccess.currentTimeMillis() > expiration) {
            performRefreshTokenExchangeAsync(settings["refresh_token"]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 'REFRESH', 'YES' or 'NO'; without a stored expiration no renewal is started and only
    /// the token decides.
    /// </summary>
    public String hasConfiguration() {
        settings.TryGetValue("token", out String staleToken);
        if (settings.ContainsKey("expiration")&&refreshTokenNeeded()) {
            // The old token is cleared while a refresh is running, so the caller sees REFRESH rather
            // than a stale YES. A token already replaced by the refresh is kept.
            if (settings.TryGetValue("token", out String currentToken) && currentToken == staleToken)
                settings["token"] = null;
            return "REFRESH";
        }
        if (settings.ContainsKey("token")&& settings["token"] != null)
               return "YES";
        return "NO";
    }

    private static CloudStorage getCloudServiceOfResponse(Uri authorizationResponse) {
        // Compares the response URL with each redirect URL in lower case; returns null when none
        // matches.
        if (authorizationResponse.AbsoluteUri.ToLower().Contains(CloudStorage.services["googledrive"].getRedirectURL().ToLower()))
            return CloudStorage.services["googledrive"];
        if (authorizationResponse.AbsoluteUri.ToLower().Contains(CloudStorage.services["dropbox"].getRedirectURL().ToLower()))
            return CloudStorage.services["dropbox"];
        if (authorizationResponse.AbsoluteUri.ToLower().Contains(CloudStorage.services["onedrive"].getRedirectURL().ToLower()))
        return CloudStorage.services["onedrive"];
        return null;//ERROR
    }

    /// <summary>
    /// Forgets all tokens in memory and on disk; File.Delete does not throw when the file is
    /// missing.
    /// </summary>
    public void unlink() {
        settings = new Dictionary<String, String>();
        File.Delete(getSettingFilePath());
    }
}
}
