// Stand-in for WebApiContrib.Content.CompressedContent (WebApiContrib): HTTP content sent gzip- or deflate-compressed.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace WebApiContrib.Content
{
    public class CompressedContent : HttpContent
    {
        private readonly HttpContent originalContent;
        private readonly string encodingType;

        public CompressedContent(HttpContent content, string encodingType)
        {
            originalContent = content ?? throw new ArgumentNullException(nameof(content));
            this.encodingType = encodingType.ToLowerInvariant();
            if (this.encodingType != "gzip" && this.encodingType != "deflate")
                throw new InvalidOperationException("Encoding '" + encodingType + "' is not supported. Only gzip or deflate.");
            foreach (var header in content.Headers)
            {
                if (header.Key != "Content-Length")
                    Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            Headers.ContentEncoding.Add(this.encodingType);
        }

        protected override bool TryComputeLength(out long length)
        {
            length = -1;
            return false;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            Stream compressed = encodingType == "gzip"
                ? new GZipStream(stream, CompressionMode.Compress, true)
                : new DeflateStream(stream, CompressionMode.Compress, true);
            await using (compressed)
                await originalContent.CopyToAsync(compressed);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                originalContent.Dispose();
            base.Dispose(disposing);
        }
    }
}
