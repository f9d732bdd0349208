// Stand-in for Java.Nio (part of Mono.Android): direct buffers backed by unmanaged memory.
using System;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Nio
{
    [Register("java/nio/Buffer", DoNotGenerateAcw = true)]
    public abstract class Buffer : Java.Lang.Object
    {
        protected Buffer()
        {
        }

        protected Buffer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [Register("java/nio/ByteBuffer", DoNotGenerateAcw = true)]
    public class ByteBuffer : Buffer
    {
        IntPtr address;

        ByteBuffer(int capacity)
        {
            Capacity = capacity;
            // Unlike Java's allocateDirect, which zeroes the memory and rejects a negative
            // capacity, this stub leaves the memory uncleared and accepts any capacity.
            address = Marshal.AllocHGlobal(Math.Max(capacity, 1));
        }

        protected ByteBuffer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int Capacity { get; }

        public static ByteBuffer AllocateDirect(int capacity) => new ByteBuffer(capacity);

        public IntPtr GetDirectBufferAddress() => address;

        protected override void Dispose(bool disposing)
        {
            if (address != IntPtr.Zero)
                Marshal.FreeHGlobal(address);
            address = IntPtr.Zero;
            base.Dispose(disposing);
        }
    }

    [Register("java/nio/IntBuffer", DoNotGenerateAcw = true)]
    public class IntBuffer : Buffer
    {
        protected IntBuffer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
