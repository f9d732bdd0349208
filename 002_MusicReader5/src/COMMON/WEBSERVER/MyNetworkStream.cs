/*
 * Wraps a NetworkStream and passes reads and writes through to it. Every read also copies the
 * bytes it received into lastRead, so another reader can later recover the block most recently
 * taken off the socket. All three read overloads go through keep, which replaces the previous copy
 * each time. Writes and flushes are forwarded untouched, and disposing also disposes the wrapped
 * NetworkStream.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace COMMON.WEBSERVER
{
    /// <summary>
    /// The server's network stream that keeps the last raw block read, so a POST body the reader has already
    /// buffered is not lost.
    /// </summary>
    public class MyNetworkStream : Stream
    {
        readonly NetworkStream stream;
        /// <summary>
        /// Starts empty so getLastRead and getLastCount work before the first read.
        /// </summary>
        byte[] lastRead = new byte[0];

        public MyNetworkStream(NetworkStream stream)
        {
            this.stream = stream;
        }

        /// <summary>The bytes of the last read, exactly getLastCount() of them.</summary>
        public byte[] getLastRead()
        {
            return lastRead;
        }

        public int getLastCount()
        {
            return lastRead.Length;
        }

        /// <summary>
        /// Copies the block so that later writes into the caller's buffer don't change lastRead.
        /// Returns its length so reads can hand it straight back. A 0-byte read at end of stream
        /// leaves lastRead empty.
        /// </summary>
        int keep(ReadOnlySpan<byte> block)
        {
            lastRead = block.ToArray();
            return block.Length;
        }

        public override bool CanRead => stream.CanRead;

        public override bool CanSeek => false;

        public override bool CanWrite => stream.CanWrite;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush() => stream.Flush();

        public override Task FlushAsync(CancellationToken cancellationToken) => stream.FlushAsync(cancellationToken);

        public override int Read(byte[] buffer, int offset, int count)
        {
            // The span covers only the bytes actually read; asking for 4096 and getting 300 stores
            // those 300 bytes starting at offset.
            return keep(new ReadOnlySpan<byte>(buffer, offset, stream.Read(buffer, offset, count)));
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            int read = await stream.ReadAsync(buffer, offset, count, cancellationToken);
            return keep(new ReadOnlySpan<byte>(buffer, offset, read));
        }

        public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            int read = await stream.ReadAsync(buffer, cancellationToken);
            // Sliced to read because the Memory may be larger than what arrived.
            return keep(buffer.Span.Slice(0, read));
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => stream.WriteAsync(buffer, offset, count, cancellationToken);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                stream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
