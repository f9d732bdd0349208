// Stand-in for Dropbox.Api and Dropbox.Api.Files (Dropbox .NET SDK): the client and its file routes, calling the Dropbox API (at MUSICREADER_SERVERS when set).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    public class DropboxClient : IDisposable
    {
        readonly HttpClient http = new HttpClient();

        public DropboxClient(string oauth2AccessToken)
        {
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", oauth2AccessToken);
            Files = new FilesUserRoutes(http);
        }

        public FilesUserRoutes Files { get; }

        public void Dispose()
        {
            http.Dispose();
        }

        /// <summary>An outside address, at the outside servers' stand-in when MUSICREADER_SERVERS is set.</summary>
        internal static string Outside(string url)
        {
            string servers = Environment.GetEnvironmentVariable("MUSICREADER_SERVERS");
            return string.IsNullOrEmpty(servers) ? url : servers.TrimEnd('/') + "/" + url.Substring(url.IndexOf("://") + 3);
        }

        /// <summary>The answer of a successful call; a failed call throws with the server's error.</summary>
        internal static async Task<HttpResponseMessage> Check(HttpResponseMessage response)
        {
            // Any failed call throws HttpRequestException carrying the body here; the SDK throws
            // ApiException for route errors and AuthException for a rejected token.
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException(await response.Content.ReadAsStringAsync(), null, response.StatusCode);
            return response;
        }
    }
}

namespace Dropbox.Api.Files
{
    public class FilesUserRoutes
    {
        readonly HttpClient http;

        internal FilesUserRoutes(HttpClient http)
        {
            this.http = http;
        }

        public Task<ListFolderResult> ListFolderAsync(ListFolderArg listFolderArg)
        {
            return list("list_folder", new { path = listFolderArg.Path });
        }

        public Task<ListFolderResult> ListFolderContinueAsync(string cursor)
        {
            return list("list_folder/continue", new { cursor });
        }

        public async Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path, string rev = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, DropboxClient.Outside("https://content.dropboxapi.com/2/files/download"));
            // The rev argument is never sent in this stub, so the latest revision is always
            // downloaded; the SDK passes it on.
            request.Headers.TryAddWithoutValidation("Dropbox-API-Arg", JsonSerializer.Serialize(new { path }));
            return new DownloadResponse(await DropboxClient.Check(await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead)));
        }

        async Task<ListFolderResult> list(string route, object arg)
        {
            using HttpResponseMessage response = await DropboxClient.Check(await http.PostAsJsonAsync(DropboxClient.Outside("https://api.dropboxapi.com/2/files/" + route), arg));
            JsonElement json = await response.Content.ReadFromJsonAsync<JsonElement>();
            var result = new ListFolderResult { Cursor = json.GetProperty("cursor").GetString(), HasMore = json.GetProperty("has_more").GetBoolean() };
            foreach (JsonElement e in json.GetProperty("entries").EnumerateArray())
            {
                string name = e.GetProperty("name").GetString();
                // Any tag other than file, deleted entries included, becomes FolderMetadata here;
                // the SDK gives DeletedMetadata for those.
                result.Entries.Add(e.GetProperty(".tag").GetString() == "file"
                    ? new FileMetadata { Name = name, Size = e.GetProperty("size").GetUInt64(), ServerModified = e.GetProperty("server_modified").GetDateTime() }
                    : new FolderMetadata { Name = name });
            }
            return result;
        }

        sealed class DownloadResponse : IDownloadResponse<FileMetadata>
        {
            readonly HttpResponseMessage response;

            internal DownloadResponse(HttpResponseMessage response)
            {
                this.response = response;
            }

            public Task<Stream> GetContentAsStreamAsync() => response.Content.ReadAsStreamAsync();

            public void Dispose() => response.Dispose();
        }
    }

    public interface IDownloadResponse<out T> : IDisposable
    {
        Task<Stream> GetContentAsStreamAsync();
    }

    public class ListFolderArg
    {
        public ListFolderArg(string path, bool recursive = false, bool includeMediaInfo = false, bool includeDeleted = false,
            bool includeHasExplicitSharedMembers = false, bool includeMountedFolders = true, uint? limit = null,
            object sharedLink = null, object includePropertyGroups = null, bool includeNonDownloadableFiles = true)
        {
            // Only the path is kept; recursive, limit and the other options are dropped, while the
            // SDK sends them with the request.
            Path = path;
        }

        public string Path { get; }
    }

    public class ListFolderResult
    {
        public IList<Metadata> Entries { get; set; } = new List<Metadata>();
        public string Cursor { get; set; }
        public bool HasMore { get; set; }
    }

    public class Metadata
    {
        public string Name { get; set; }
        public bool IsFile => this is FileMetadata;
        public bool IsFolder => this is FolderMetadata;
    }

    public class FileMetadata : Metadata
    {
        public ulong Size { get; set; }
        public DateTime ServerModified { get; set; }
    }

    public class FolderMetadata : Metadata
    {
    }
}
