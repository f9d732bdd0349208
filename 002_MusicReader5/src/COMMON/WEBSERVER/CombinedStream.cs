/*
 * Joins several readable streams into one forward-only read stream. Read drains the stream at
 * index current until it returns no bytes, then moves on to the next. Callers see the bytes of all
 * added streams in the order they were added. Writing, seeking and length are refused, and
 * disposing it disposes every added stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace COMMON.WEBSERVER
{
    /// <summary>
    /// Reads the added streams one after another (a reply's headers, then its content stream).
    /// </summary>
    public class CombinedStream : Stream
    {
        readonly List<Stream> streams = new List<Stream>();
        /// <summary>
        /// Index of the stream being drained; it only moves forward, so a stream that has returned
        /// 0 is never read again.
        /// </summary>
        int current = 0;

        public CombinedStream()
        {
        }

        /// <summary>
        /// A stream added after every earlier one is exhausted is still read on the next Read,
        /// because current is compared with the list count on each call.
        /// </summary>
        public void addStream(Stream stream)
        {
            streams.Add(stream);
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            while (current < streams.Count)
            {
                int read = streams[current].Read(buffer, offset, count);
                // A zero-length request returns at once, so it never skips past streams that still
                // have data.
                if (read > 0 || count == 0)
                {
                    return read;
                }
                current++;
            }
            // All streams are exhausted; returning 0 signals end of stream.
            return 0;
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                streams.ForEach(s => s.Dispose());
            }
            base.Dispose(disposing);
        }
    }
}
