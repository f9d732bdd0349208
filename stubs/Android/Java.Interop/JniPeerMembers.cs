// Stand-in for Java.Interop (part of Mono.Android): the peer-member surface the generated bindings call.
// With no JVM here, every call is handed to JavaVM (JavaVM.cs), which dispatches it to a Java-side
// stand-in class registered for the JNI name, or treats the class as a JVM-less peer.
using System;

namespace Java.Interop
{
    /// <summary>
    /// Java.Interop's member-access surface, run without a JVM: every constructor, method and field
    /// access keeps its JNI type name and encoded member string and is handed to JavaVM. Results
    /// come back as boxed .NET values that are cast to the expected type, where real Java.Interop
    /// resolves JNI class, method and field IDs and calls through JNIEnv.
    /// </summary>
    public interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public bool IsValid => Handle != IntPtr.Zero;
    }

    /// <summary>One JNI argument (a jvalue): 8 bytes that hold whichever primitive or reference was given.</summary>
    public struct JniArgumentValue
    {
        internal long raw;

        public JniArgumentValue(IntPtr value) { raw = (long)value; }
        public JniArgumentValue(int value) { raw = value; }
        public JniArgumentValue(long value) { raw = value; }
        public JniArgumentValue(short value) { raw = value; }
        public JniArgumentValue(sbyte value) { raw = value; }
        public JniArgumentValue(char value) { raw = value; }
        public JniArgumentValue(float value) { raw = BitConverter.SingleToInt32Bits(value); }
        public JniArgumentValue(double value) { raw = BitConverter.DoubleToInt64Bits(value); }
        public JniArgumentValue(bool value) { raw = value ? 1 : 0; }
    }

    public class JniType
    {
        internal JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(JavaVM.ClassRef(name));
        }

        public string Name { get; }

        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticFields StaticFields { get; }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                return new JniObjectReference(JavaVM.NewObject(members.JniPeerTypeName, constructorSignature, parameters));
            }

            /// <summary>
            /// In Java.Interop this call can run the Java constructor on an object allocated by
            /// StartCreateInstance; in this stub it always returns at once.
            /// </summary>
            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
                // The Java object was built in StartCreateInstance; nothing is left to do.
            }

            object call(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                return JavaVM.InvokeInstance(members.JniPeerTypeName, self.PeerReference.Handle, encodedMember, parameters);
            }

            public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => call(encodedMember, self, parameters);
            public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)call(encodedMember, self, parameters);
            public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)call(encodedMember, self, parameters);
            public long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (long)call(encodedMember, self, parameters);
            public float InvokeVirtualSingleMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (float)call(encodedMember, self, parameters);
            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => new JniObjectReference((IntPtr)call(encodedMember, self, parameters));
            /// <summary>
            /// These nonvirtual calls go through the same JavaVM.InvokeInstance as the virtual ones
            /// and pass nothing that marks them nonvirtual, unlike JNI's CallNonvirtual calls,
            /// which run the named class's implementation even where a subclass overrides it.
            /// </summary>
            public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => call(encodedMember, self, parameters);
            public bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)call(encodedMember, self, parameters);
            public int InvokeNonvirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)call(encodedMember, self, parameters);
            public long InvokeNonvirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (long)call(encodedMember, self, parameters);
            public float InvokeNonvirtualSingleMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (float)call(encodedMember, self, parameters);
            public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => new JniObjectReference((IntPtr)call(encodedMember, self, parameters));
        }

        public sealed unsafe class JniStaticMethods
        {
            readonly JniPeerMembers members;

            internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

            object call(string encodedMember, JniArgumentValue* parameters)
            {
                return JavaVM.InvokeStatic(members.JniPeerTypeName, encodedMember, parameters);
            }

            public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => call(encodedMember, parameters);
            public bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) => (bool)call(encodedMember, parameters);
            public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)call(encodedMember, parameters);
            public long InvokeInt64Method(string encodedMember, JniArgumentValue* parameters) => (long)call(encodedMember, parameters);
            public float InvokeSingleMethod(string encodedMember, JniArgumentValue* parameters) => (float)call(encodedMember, parameters);
            public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => new JniObjectReference((IntPtr)call(encodedMember, parameters));
        }

        public sealed class JniInstanceFields
        {
            readonly JniPeerMembers members;

            internal JniInstanceFields(JniPeerMembers members) { this.members = members; }

            object get(string encodedField, IJavaPeerable self) => JavaVM.GetField(members.JniPeerTypeName, self.PeerReference.Handle, encodedField);
            void set(string encodedField, IJavaPeerable self, object value) => JavaVM.SetField(members.JniPeerTypeName, self.PeerReference.Handle, encodedField, value);

            public bool GetBooleanValue(string encodedField, IJavaPeerable self) => (bool)get(encodedField, self);
            public int GetInt32Value(string encodedField, IJavaPeerable self) => (int)get(encodedField, self);
            public long GetInt64Value(string encodedField, IJavaPeerable self) => (long)get(encodedField, self);
            public float GetSingleValue(string encodedField, IJavaPeerable self) => (float)get(encodedField, self);
            public JniObjectReference GetObjectValue(string encodedField, IJavaPeerable self) => new JniObjectReference((IntPtr)get(encodedField, self));
            public void SetValue(string encodedField, IJavaPeerable self, bool value) => set(encodedField, self, value);
            public void SetValue(string encodedField, IJavaPeerable self, int value) => set(encodedField, self, value);
            public void SetValue(string encodedField, IJavaPeerable self, long value) => set(encodedField, self, value);
            public void SetValue(string encodedField, IJavaPeerable self, float value) => set(encodedField, self, value);
            public void SetValue(string encodedField, IJavaPeerable self, JniObjectReference value) => set(encodedField, self, value.Handle);
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members) { this.members = members; }

            object get(string encodedField) => JavaVM.GetField(members.JniPeerTypeName, IntPtr.Zero, encodedField);
            void set(string encodedField, object value) => JavaVM.SetField(members.JniPeerTypeName, IntPtr.Zero, encodedField, value);

            public bool GetBooleanValue(string encodedField) => (bool)get(encodedField);
            public int GetInt32Value(string encodedField) => (int)get(encodedField);
            public long GetInt64Value(string encodedField) => (long)get(encodedField);
            public float GetSingleValue(string encodedField) => (float)get(encodedField);
            public JniObjectReference GetObjectValue(string encodedField) => new JniObjectReference((IntPtr)get(encodedField));
            public void SetValue(string encodedField, bool value) => set(encodedField, value);
            public void SetValue(string encodedField, int value) => set(encodedField, value);
            public void SetValue(string encodedField, long value) => set(encodedField, value);
            public void SetValue(string encodedField, float value) => set(encodedField, value);
            public void SetValue(string encodedField, JniObjectReference value) => set(encodedField, value.Handle);
        }
    }

    public static class TypeManager
    {
        /// <summary>
        /// The body is empty, so the lookups are never kept; Mono.Android's TypeManager records
        /// them to map Java package names to managed types.
        /// </summary>
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (string mapping in mappings)
            {
                int colon = mapping.IndexOf(':');
                if (colon > 0 && mapping.Substring(0, colon) == javaType)
                    return mapping.Substring(colon + 1);
            }
            return null;
        }
    }

    /// <summary>Marks a class of stubs/JavaSdk as the Java side of the Java class with this JNI name.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class JavaSideClassAttribute : Attribute
    {
        public JavaSideClassAttribute(string jniName)
        {
            JniName = jniName;
        }

        public string JniName { get; }
    }

    /// <summary>Marks an ExportAttribute-style member; kept for the app's usings.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }
}
