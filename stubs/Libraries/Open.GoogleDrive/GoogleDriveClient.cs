// Stand-in for Open.GoogleDrive (a Google Drive v3 REST client): the client, its file list and file, calling Drive (at MUSICREADER_SERVERS when set).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Dropbox.Api;

namespace Open.GoogleDrive
{
    public class GoogleDriveClient
    {
        readonly HttpClient http = new HttpClient();

        public GoogleDriveClient(string accessToken)
        {
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        }

        public async Task<FileList> GetFilesAsync(string q = null, string fields = null, int? pageSize = null, string pageToken = null)
        {
            JsonElement json = await get("", ("q", q), ("fields", fields), ("pageSize", pageSize?.ToString()), ("pageToken", pageToken));
            return new FileList
            {
                Items = json.GetProperty("files").EnumerateArray().Select(file).ToArray(),
                NextPageToken = json.TryGetProperty("nextPageToken", out JsonElement next) ? next.GetString() : null,
            };
        }

        public async Task<File> GetFileAsync(string fileId, string fields = null)
        {
            return file(await get("/" + Uri.EscapeDataString(fileId), ("fields", fields)));
        }

        public async Task<Stream> DownloadFileAsync(string fileId)
        {
            HttpResponseMessage response = await send("/" + Uri.EscapeDataString(fileId) + "?alt=media", HttpCompletionOption.ResponseHeadersRead);
            return await response.Content.ReadAsStreamAsync();
        }

        async Task<JsonElement> get(string path, params (string name, string value)[] query)
        {
            string q = string.Join("&", query.Where(p => p.value != null).Select(p => p.name + "=" + Uri.EscapeDataString(p.value)));
            using HttpResponseMessage response = await send(path + (q.Length > 0 ? "?" + q : ""), HttpCompletionOption.ResponseContentRead);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        async Task<HttpResponseMessage> send(string path, HttpCompletionOption option)
        {
            return await DropboxClient.Check(await http.GetAsync(DropboxClient.Outside("https://www.googleapis.com/drive/v3/files" + path), option));
        }

        static File file(JsonElement json)
        {
            string text(string name) => json.TryGetProperty(name, out JsonElement value) ? value.GetString() : null;
            return new File
            {
                Id = text("id"),
                Name = text("name"),
                MimeType = text("mimeType"),
                Size = long.TryParse(text("size"), out long size) ? size : 0,
                ModifiedTime = text("modifiedTime"),
                ShortcutDetails = json.TryGetProperty("shortcutDetails", out JsonElement details) ? details.Deserialize<Dictionary<string, string>>() : null,
            };
        }
    }

    public class FileList
    {
        public File[] Items { get; set; } = new File[0];
        public string NextPageToken { get; set; }
    }

    public class File
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public long Size { get; set; }
        public string ModifiedTime { get; set; }
        public Dictionary<string, string> ShortcutDetails { get; set; }
    }
}
