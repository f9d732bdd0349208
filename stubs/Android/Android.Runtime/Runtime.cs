// Stand-in for Android.Runtime (part of Mono.Android): the JNI helpers the generated bindings call,
// backed by the handle table and dispatch of Java.Interop.JavaVM.
using System;
using System.Collections.Generic;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Struct, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    /// <summary>One JNI argument for the JNIEnv.Call* methods.</summary>
    public struct JValue
    {
        internal long raw;

        public JValue(int value) { raw = value; }
        public JValue(long value) { raw = value; }
        public JValue(bool value) { raw = value ? 1 : 0; }
        public JValue(float value) { raw = BitConverter.SingleToInt32Bits(value); }
        public JValue(double value) { raw = BitConverter.DoubleToInt64Bits(value); }
        public JValue(IntPtr value) { raw = (long)value; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged; Mono.Android wraps it so that managed exceptions are
        /// passed on to Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg;
        }
    }

    public static unsafe class JNIEnv
    {
        public static IntPtr NewString(string text) => JavaVM.ToHandle(text);

        public static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            string text = JavaVM.FromHandle(handle) as string;
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JavaVM.Release(handle);
            return text;
        }

        public static void DeleteLocalRef(IntPtr handle) => JavaVM.Release(handle);

        /// <summary>
        /// Does nothing here, as NewGlobalRef hands back the same handle instead of a new JNI
        /// global reference.
        /// </summary>
        public static void DeleteGlobalRef(IntPtr handle)
        {
        }

        public static IntPtr NewGlobalRef(IntPtr handle) => handle;

        public static IntPtr GetObjectClass(IntPtr handle) => JavaVM.GetObjectClass(handle);

        public static bool IsInstanceOf(IntPtr handle, IntPtr classHandle) => JavaVM.IsInstanceOf(handle, classHandle);

        public static string GetClassNameFromInstance(IntPtr handle) => JavaVM.ClassNameOf(handle)?.Replace('/', '.');

        /// <summary>
        /// The class handle is ignored: the method ID is looked up by name and signature alone.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr classHandle, string name, string signature) => JavaVM.MethodIdFor(name, signature);

        public static void CallVoidMethod(IntPtr handle, IntPtr methodId) => JavaVM.CallByMethodId(handle, methodId, null);

        public static void CallVoidMethod(IntPtr handle, IntPtr methodId, JValue* parameters) => JavaVM.CallByMethodId(handle, methodId, parameters);

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

        public static IntPtr NewArray(byte[] array) => array == null ? IntPtr.Zero : JavaVM.ToHandle(array.Clone());
        public static IntPtr NewArray(int[] array) => array == null ? IntPtr.Zero : JavaVM.ToHandle(array.Clone());
        public static IntPtr NewArray(float[] array) => array == null ? IntPtr.Zero : JavaVM.ToHandle(array.Clone());

        static void copy(IntPtr handle, Array destination)
        {
            if (JavaVM.FromHandle(handle) is Array source && destination != null)
                Array.Copy(source, destination, Math.Min(source.Length, destination.Length));
        }

        public static void CopyArray(IntPtr handle, byte[] destination) => copy(handle, destination);
        public static void CopyArray(IntPtr handle, int[] destination) => copy(handle, destination);
        public static void CopyArray(IntPtr handle, float[] destination) => copy(handle, destination);

        /// <summary>A Java array as a managed array of elementType; Java objects become their managed peers.</summary>
        public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType)
        {
            Array source = JavaVM.FromHandle(handle) as Array;
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JavaVM.Release(handle);
            if (source == null)
                return Array.CreateInstance(elementType, 0);
            Array result = Array.CreateInstance(elementType, source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                object item = source.GetValue(i);
                if (item != null && typeof(IJavaObject).IsAssignableFrom(elementType))
                    item = Java.Lang.Object.GetObject(JavaVM.ToHandle(item), JniHandleOwnership.DoNotTransfer, elementType);
                else if (item != null && elementType.IsPrimitive)
                    item = Convert.ChangeType(item, elementType);
                result.SetValue(item, i);
            }
            return result;
        }

        public static IntPtr StartCreateInstance(string className, string signature) => JavaVM.NewObject(className, signature);

        /// <summary>
        /// Empty here, where Mono.Android invokes the Java constructor in this call.
        /// </summary>
        public static void FinishCreateInstance(IntPtr handle, string signature)
        {
        }
    }

    public class JavaArray<T> : List<T>
    {
        public JavaArray()
        {
        }

        public JavaArray(IEnumerable<T> items) : base(items)
        {
        }

        public static JavaArray<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            return new JavaArray<T>((T[])JNIEnv.GetArray(handle, transfer, typeof(T)));
        }

        public static IntPtr ToLocalJniHandle(IList<T> value)
        {
            if (value == null)
                return IntPtr.Zero;
            var items = new object[value.Count];
            for (int i = 0; i < items.Length; i++)
                items[i] = value[i] is IJavaObject peer ? JavaVM.FromHandle(peer.Handle) : value[i];
            return JavaVM.ToHandle(items);
        }
    }
}
