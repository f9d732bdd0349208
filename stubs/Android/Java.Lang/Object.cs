// Stand-in for Java.Lang.Object, Java.Lang.Enum and Java.Lang.Integer (part of Mono.Android).
// A peer holds a handle of Java.Interop.JavaVM's table; GetObject finds or makes the managed peer of
// a handle, using the interface's Invoker class where the generator wrote one.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// Peers here are entries in JavaVM's handle table rather than JNI references: the default
    /// constructor registers a new managed peer, and Equals and GetHashCode work from the handle,
    /// and ToString from the handle's table entry, instead of calling Java's equals, hashCode and
    /// toString as Mono.Android does.
    /// </summary>
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;

        public Object()
        {
            handle = JavaVM.NewManagedPeer(this);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle => handle;

        public JniObjectReference PeerReference => new JniObjectReference(handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => typeof(Object);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            JavaVM.RegisterPeer(value, this);
        }

        public void Dispose()
        {
            Dispose(true);
            JavaVM.Forget(handle);
            handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return obj is Object other && handle != IntPtr.Zero && other.handle == handle;
        }

        public override int GetHashCode()
        {
            return handle == IntPtr.Zero ? base.GetHashCode() : handle.GetHashCode();
        }

        public override string ToString()
        {
            object java = JavaVM.FromHandle(handle);
            return java == null || java == this ? GetType().FullName : java.ToString();
        }

        /// <summary>
        /// Built from the managed type's full name, where Mono.Android's Class property returns the
        /// Java class of the object.
        /// </summary>
        public Class Class => new Class(GetType().FullName);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static implicit operator Object(Object[] value) => value == null ? null : new Object(JavaVM.ToHandle(value), JniHandleOwnership.DoNotTransfer);

        public static explicit operator string(Object value) => value?.ToString();

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            return (T)GetObject(handle, transfer, typeof(T));
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            return (T)GetObject(handle, transfer, typeof(T));
        }

        /// <summary>The managed peer of a handle: the one already bound to it, or a new one of type (or its Invoker).</summary>
        public static object GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            if (handle == IntPtr.Zero)
                return null;
            Object existing = JavaVM.PeerOf(handle);
            if (existing != null && type.IsInstanceOfType(existing))
                return existing;
            object java = JavaVM.FromHandle(handle);
            if (java is string text && type.IsAssignableFrom(typeof(Java.Lang.String)))
                return new Java.Lang.String(text);
            Type peerType = type;
            if (type.IsInterface || type.IsAbstract)
                peerType = type.Assembly.GetType(type.FullName + "Invoker") ?? type.Assembly.GetType(type.FullName.Replace("+I", "+") + "Invoker") ?? type;
            object peer = Activator.CreateInstance(peerType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { handle, JniHandleOwnership.DoNotTransfer }, null);
            return peer;
        }
    }

    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed class String : Object
    {
        readonly string value;

        public String() : this("")
        {
        }

        public String(string value) : base(JavaVM.ToHandle(value), JniHandleOwnership.DoNotTransfer)
        {
            this.value = value;
        }

        public override string ToString() => value;
    }

    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract class Enum : Object
    {
        protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public string Name()
        {
            return JavaVM.Call(JavaVM.FromHandle(Handle), "name", "()Ljava/lang/String;") as string;
        }

        public int Ordinal()
        {
            object value = JavaVM.Call(JavaVM.FromHandle(Handle), "ordinal", "()I");
            return value == null ? 0 : (int)value;
        }

        public override string ToString() => Name();
    }

    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed class Integer : Object
    {
        public Integer(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public static Class Type { get; } = new Class("java/lang/Integer");

    }
}
