// Stand-in for Dropbox.Api and Dropbox.Api.Files (Dropbox .NET SDK): the client and its file routes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    public class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken)
        {
            Files = new FilesUserRoutes();
        }

        public FilesUserRoutes Files { get; }

        public void Dispose()
        {
        }
    }
}

namespace Dropbox.Api.Files
{
    public class FilesUserRoutes
    {
        public Task<ListFolderResult> ListFolderAsync(ListFolderArg listFolderArg)
        {
            throw new NotImplementedException("Dropbox listing: cloud issue (14)");
        }

        public Task<ListFolderResult> ListFolderContinueAsync(string cursor)
        {
            throw new NotImplementedException("Dropbox listing: cloud issue (14)");
        }

        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path, string rev = null)
        {
            throw new NotImplementedException("Dropbox download: cloud issue (14)");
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
