// Stand-in for Open.GoogleDrive (a Google Drive v3 REST client): the client, its file list and file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Open.GoogleDrive
{
    public class GoogleDriveClient
    {
        public GoogleDriveClient(string accessToken)
        {
        }

        public Task<FileList> GetFilesAsync(string q = null, string fields = null, int? pageSize = null, string pageToken = null)
        {
            throw new NotImplementedException("Google Drive listing: cloud issue (14)");
        }

        public Task<File> GetFileAsync(string fileId, string fields = null)
        {
            throw new NotImplementedException("Google Drive file: cloud issue (14)");
        }

        public Task<Stream> DownloadFileAsync(string fileId)
        {
            throw new NotImplementedException("Google Drive download: cloud issue (14)");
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
