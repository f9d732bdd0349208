// Reads the added streams one after another: issue 6 fills it.
using System;
using System.IO;

namespace COMMON.WEBSERVER
{
    public class CombinedStream : Stream
    {
        public CombinedStream()
        {
            throw new NotImplementedException("issue 6: CombinedStream");
        }

        public void addStream(Stream stream)
        {
            throw new NotImplementedException("issue 6: CombinedStream.addStream");
        }

        public override bool CanRead
        {
            get { throw new NotImplementedException("issue 6: CombinedStream.CanRead"); }
        }

        public override bool CanSeek
        {
            get { throw new NotImplementedException("issue 6: CombinedStream.CanSeek"); }
        }

        public override bool CanWrite
        {
            get { throw new NotImplementedException("issue 6: CombinedStream.CanWrite"); }
        }

        public override long Length
        {
            get { throw new NotImplementedException("issue 6: CombinedStream.Length"); }
        }

        public override long Position
        {
            get { throw new NotImplementedException("issue 6: CombinedStream.Position"); }
            set { throw new NotImplementedException("issue 6: CombinedStream.Position"); }
        }

        public override void Flush()
        {
            throw new NotImplementedException("issue 6: CombinedStream.Flush");
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("issue 6: CombinedStream.Read");
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException("issue 6: CombinedStream.Seek");
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException("issue 6: CombinedStream.SetLength");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("issue 6: CombinedStream.Write");
        }
    }
}
