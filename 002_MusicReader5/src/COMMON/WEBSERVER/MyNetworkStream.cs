// The server's network stream that keeps the last raw block read: issue 6 fills it.
using System;
using System.IO;
using System.Net.Sockets;

namespace COMMON.WEBSERVER
{
    public class MyNetworkStream : Stream
    {
        public MyNetworkStream(NetworkStream stream)
        {
            throw new NotImplementedException("issue 6: MyNetworkStream");
        }

        public byte[] getLastRead()
        {
            throw new NotImplementedException("issue 6: MyNetworkStream.getLastRead");
        }

        public int getLastCount()
        {
            throw new NotImplementedException("issue 6: MyNetworkStream.getLastCount");
        }

        public override bool CanRead
        {
            get { throw new NotImplementedException("issue 6: MyNetworkStream.CanRead"); }
        }

        public override bool CanSeek
        {
            get { throw new NotImplementedException("issue 6: MyNetworkStream.CanSeek"); }
        }

        public override bool CanWrite
        {
            get { throw new NotImplementedException("issue 6: MyNetworkStream.CanWrite"); }
        }

        public override long Length
        {
            get { throw new NotImplementedException("issue 6: MyNetworkStream.Length"); }
        }

        public override long Position
        {
            get { throw new NotImplementedException("issue 6: MyNetworkStream.Position"); }
            set { throw new NotImplementedException("issue 6: MyNetworkStream.Position"); }
        }

        public override void Flush()
        {
            throw new NotImplementedException("issue 6: MyNetworkStream.Flush");
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("issue 6: MyNetworkStream.Read");
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException("issue 6: MyNetworkStream.Seek");
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException("issue 6: MyNetworkStream.SetLength");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("issue 6: MyNetworkStream.Write");
        }
    }
}
