// Stand-in for the Java VM behind JNI. It keeps a handle table (objects, strings, arrays, classes,
// method ids) and dispatches calls by a class's JNI name and "name.signature" to a Java-side
// stand-in class marked [JavaSideClass] (stubs/JavaSdk), converting arguments and results by the
// signature. A class with no Java-side stand-in is a JVM-less peer: its fields keep what is set and
// its methods return defaults. Java-side code calls back into managed peers (an app class that
// implements a bound interface) through Call, which finds the member by its [Register] name and
// signature.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    public static unsafe class JavaVM
    {
        /// <summary>A Java class reference.</summary>
        sealed class JavaClass
        {
            public string Name;
        }

        /// <summary>A method id from GetMethodID.</summary>
        sealed class MethodId
        {
            public string Name;
            public string Signature;
        }

        /// <summary>An object of a Java class that has no Java-side stand-in.</summary>
        sealed class PeerlessObject
        {
            public string ClassName;
        }

        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        static readonly Dictionary<object, IntPtr> stableHandles = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<IntPtr, WeakReference<Java.Lang.Object>> peers = new Dictionary<IntPtr, WeakReference<Java.Lang.Object>>();
        static readonly Dictionary<IntPtr, WeakReference<Java.Lang.Object>> managedPeers = new Dictionary<IntPtr, WeakReference<Java.Lang.Object>>();
        static readonly Dictionary<string, IntPtr> classRefs = new Dictionary<string, IntPtr>();
        static readonly Dictionary<string, Dictionary<string, object>> peerlessStatics = new Dictionary<string, Dictionary<string, object>>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, Dictionary<string, object>> peerlessFields = new System.Runtime.CompilerServices.ConditionalWeakTable<object, Dictionary<string, object>>();
        static Dictionary<string, Type> javaSide;
        static long nextHandle = 0x10000;
        static int pruneAt = 1024;

        // ---- handle table ----

        static IntPtr newHandle(object value)
        {
            IntPtr handle = (IntPtr)System.Threading.Interlocked.Add(ref nextHandle, 8);
            objects[handle] = value;
            return handle;
        }

        /// <summary>The handle of a Java object: one stable handle per object, a new local handle per string or array.</summary>
        public static IntPtr ToHandle(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            lock (gate)
            {
                // Strings and arrays get a new handle on each call, and each handle stays in the
                // table until Release drops it, whereas a JVM frees local references itself when
                // the native frame returns.
                if (value is string || value is Array)
                    return newHandle(value);
                if (value is Java.Lang.Object peer && peer.Handle != IntPtr.Zero)
                    return peer.Handle;
                if (stableHandles.TryGetValue(value, out IntPtr handle))
                    return handle;
                handle = newHandle(value);
                stableHandles[value] = handle;
                return handle;
            }
        }

        /// <summary>What a handle stands for: a string, an array, a Java-side object or a managed peer.</summary>
        public static object FromHandle(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (objects.TryGetValue(handle, out object value))
                    return value;
                return managedPeers.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var peer) ? peer : null;
            }
        }

        internal static void Release(IntPtr handle)
        {
            lock (gate)
            {
                // Only string and array handles are freed here; other handles stay, unlike
                // DeleteLocalRef in a JVM, which frees any local reference.
                if (objects.TryGetValue(handle, out object value) && (value is string || value is Array))
                    objects.Remove(handle);
            }
        }

        /// <summary>Drops a disposed peer's handle (as DeleteGlobalRef would), so what it held can be collected.</summary>
        internal static void Forget(IntPtr handle)
        {
            lock (gate)
            {
                if (objects.Remove(handle, out object value) && !(value is JavaClass))
                    stableHandles.Remove(value);
                peers.Remove(handle);
                managedPeers.Remove(handle);
            }
        }

        /// <summary>Gives a managed object created with no Java peer (Java.Lang.Object()) a handle that stands for itself, held weakly.</summary>
        internal static IntPtr NewManagedPeer(Java.Lang.Object peer)
        {
            lock (gate)
            {
                IntPtr handle = (IntPtr)System.Threading.Interlocked.Add(ref nextHandle, 8);
                managedPeers[handle] = new WeakReference<Java.Lang.Object>(peer);
                if (managedPeers.Count + peers.Count >= pruneAt)
                {
                    foreach (var table in new[] { managedPeers, peers })
                        foreach (IntPtr dead in table.Where(p => !p.Value.TryGetTarget(out _)).Select(p => p.Key).ToList())
                            table.Remove(dead);
                    pruneAt = Math.Max(1024, (managedPeers.Count + peers.Count) * 2);
                }
                return handle;
            }
        }

        internal static void RegisterPeer(IntPtr handle, Java.Lang.Object peer)
        {
            if (handle == IntPtr.Zero)
                return;
            lock (gate)
            {
                if (!peers.TryGetValue(handle, out var existing) || !existing.TryGetTarget(out _))
                    peers[handle] = new WeakReference<Java.Lang.Object>(peer);
            }
        }

        internal static Java.Lang.Object PeerOf(IntPtr handle)
        {
            lock (gate)
            {
                if (managedPeers.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var peer) || peers.TryGetValue(handle, out weak) && weak.TryGetTarget(out peer))
                    return peer;
                return null;
            }
        }

        internal static IntPtr ClassRef(string name)
        {
            lock (gate)
            {
                // Any name gets a class reference, even one with no class behind it, unlike a
                // JVM's FindClass, which fails on an unknown name.
                if (!classRefs.TryGetValue(name, out IntPtr handle))
                {
                    handle = newHandle(new JavaClass { Name = name });
                    classRefs[name] = handle;
                }
                return handle;
            }
        }

        internal static IntPtr MethodIdFor(string name, string signature)
        {
            lock (gate)
                return newHandle(new MethodId { Name = name, Signature = signature });
        }

        // ---- Java-side classes ----

        static Type javaSideClass(string jniName)
        {
            lock (gate)
            {
                if (javaSide == null)
                {
                    javaSide = new Dictionary<string, Type>();
                    try { Assembly.Load("JavaSdk"); } catch (Exception) { }
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        foreach (Type type in types)
                            foreach (JavaSideClassAttribute attribute in type.GetCustomAttributes<JavaSideClassAttribute>(false))
                                javaSide[attribute.JniName] = type;
                    }
                }
                javaSide.TryGetValue(jniName, out Type found);
                return found;
            }
        }

        /// <summary>The JNI class name of what a handle stands for.</summary>
        internal static string ClassNameOf(IntPtr handle)
        {
            object value = FromHandle(handle);
            switch (value)
            {
                case null: return null;
                case string _: return "java/lang/String";
                case JavaClass _: return "java/lang/Class";
                case PeerlessObject peerless: return peerless.ClassName;
                case Java.Lang.Object peer: return registeredName(peer.GetType()) ?? "java/lang/Object";
            }
            JavaSideClassAttribute side = value.GetType().GetCustomAttribute<JavaSideClassAttribute>();
            return side != null ? side.JniName : "java/lang/Object";
        }

        static string registeredName(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                RegisterAttribute register = t.GetCustomAttribute<RegisterAttribute>(false);
                if (register != null)
                    return register.Name;
            }
            return null;
        }

        /// <summary>The JNI names a handle's object is an instance of (its class, its bases, the interfaces it implements).</summary>
        static IEnumerable<string> classNamesOf(object value)
        {
            if (value is PeerlessObject peerless)
            {
                yield return peerless.ClassName;
                yield break;
            }
            Type type = value.GetType();
            foreach (Type t in type.GetInterfaces().Concat(baseTypes(type)))
            {
                foreach (RegisterAttribute register in t.GetCustomAttributes<RegisterAttribute>(false))
                    yield return register.Name;
                foreach (JavaSideClassAttribute side in t.GetCustomAttributes<JavaSideClassAttribute>(false))
                    yield return side.JniName;
            }
            yield return "java/lang/Object";
        }

        static IEnumerable<Type> baseTypes(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                yield return t;
        }

        internal static bool IsInstanceOf(IntPtr handle, IntPtr classHandle)
        {
            object value = FromHandle(handle);
            if (value == null || !(FromHandle(classHandle) is JavaClass cls))
                return false;
            // A string is an instance only of String and Object here; a JVM also counts
            // CharSequence, Comparable and Serializable.
            if (value is string)
                return cls.Name == "java/lang/String" || cls.Name == "java/lang/Object";
            return classNamesOf(value).Contains(cls.Name);
        }

        internal static IntPtr GetObjectClass(IntPtr handle)
        {
            string name = ClassNameOf(handle);
            return name == null ? IntPtr.Zero : ClassRef(name);
        }

        // ---- signatures ----

        /// <summary>Splits "(ILjava/lang/String;[B)V" into its parameter types and its return type.</summary>
        public static (string[] parameters, string result) ParseSignature(string signature)
        {
            var parameters = new List<string>();
            int i = signature.IndexOf('(') + 1;
            while (signature[i] != ')')
            {
                int start = i;
                while (signature[i] == '[')
                    i++;
                if (signature[i] == 'L')
                    i = signature.IndexOf(';', i);
                i++;
                parameters.Add(signature.Substring(start, i - start));
            }
            return (parameters.ToArray(), signature.Substring(i + 1));
        }

        static object fromRaw(long raw, string type)
        {
            switch (type[0])
            {
                case 'Z': return raw != 0;
                case 'B': return (sbyte)raw;
                case 'C': return (char)raw;
                case 'S': return (short)raw;
                case 'I': return (int)raw;
                case 'J': return raw;
                case 'F': return BitConverter.Int32BitsToSingle((int)raw);
                case 'D': return BitConverter.Int64BitsToDouble(raw);
                default: return FromHandle((IntPtr)raw);
            }
        }

        static object[] arguments(string[] types, JniArgumentValue* parameters)
        {
            var values = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
                values[i] = fromRaw(parameters == null ? 0 : parameters[i].raw, types[i]);
            return values;
        }

        static object[] arguments(string[] types, JValue* parameters)
        {
            var values = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
                values[i] = fromRaw(parameters == null ? 0 : parameters[i].raw, types[i]);
            return values;
        }

        /// <summary>A Java-side result in the form the binding expects: primitives as they are, references as handles.</summary>
        static object toResult(object value, string type)
        {
            switch (type[0])
            {
                case 'V': return null;
                case 'Z': return value != null && Convert.ToBoolean(value);
                case 'B': return value == null ? (sbyte)0 : Convert.ToSByte(value);
                case 'C': return value == null ? '\0' : Convert.ToChar(value);
                case 'S': return value == null ? (short)0 : Convert.ToInt16(value);
                case 'I': return value == null ? 0 : Convert.ToInt32(value);
                case 'J': return value == null ? 0L : Convert.ToInt64(value);
                case 'F': return value == null ? 0f : Convert.ToSingle(value);
                case 'D': return value == null ? 0d : Convert.ToDouble(value);
                default: return ToHandle(value);
            }
        }

        static (string name, string signature) split(string encodedMember)
        {
            int dot = encodedMember.IndexOf('.');
            return (encodedMember.Substring(0, dot), encodedMember.Substring(dot + 1));
        }

        // ---- objects, methods and fields ----

        internal static IntPtr NewObject(string className, string signature, JniArgumentValue* parameters)
        {
            var (types, _) = ParseSignature(signature);
            return ToHandle(construct(className, arguments(types, parameters)));
        }

        internal static IntPtr NewObject(string className, string signature)
        {
            return ToHandle(construct(className, new object[0]));
        }

        static object construct(string className, object[] args)
        {
            Type type = javaSideClass(className);
            // With no Java-side class, a constructor of any signature succeeds and yields a
            // peerless object instead of running Java code.
            if (type == null)
                return new PeerlessObject { ClassName = className };
            ConstructorInfo ctor = (ConstructorInfo)pick(type.GetConstructors(), args);
            if (ctor == null)
                throw new MissingMethodException(className + ": no constructor for " + args.Length + " arguments");
            return invoke(ctor, null, args);
        }

        internal static object InvokeInstance(string className, IntPtr self, string encodedMember, JniArgumentValue* parameters)
        {
            var (name, signature) = split(encodedMember);
            var (types, result) = ParseSignature(signature);
            return toResult(Call(FromHandle(self), name, signature, arguments(types, parameters)), result);
        }

        internal static object InvokeStatic(string className, string encodedMember, JniArgumentValue* parameters)
        {
            var (name, signature) = split(encodedMember);
            var (types, result) = ParseSignature(signature);
            Type type = javaSideClass(className);
            object value = null;
            // With no Java-side class, any static call returns the default of its return type:
            // toResult(null, "I") gives 0, "Z" gives false and an object type gives the zero
            // handle.
            if (type != null)
            {
                MethodBase method = pick(type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).Where(m => m.Name == name), arguments(types, parameters));
                if (method == null)
                    throw new MissingMethodException(className + "." + encodedMember);
                value = invoke(method, null, arguments(types, parameters));
            }
            return toResult(value, result);
        }

        internal static void CallByMethodId(IntPtr self, IntPtr methodId, JValue* parameters)
        {
            if (!(FromHandle(methodId) is MethodId id))
                return;
            var (types, _) = ParseSignature(id.Signature);
            Call(FromHandle(self), id.Name, id.Signature, arguments(types, parameters));
        }

        /// <summary>
        /// Calls a Java method on what a handle stands for: a Java-side stand-in object by its method
        /// name, or a managed peer (an app class implementing a bound interface) by its [Register]
        /// name and signature. Arguments are Java-side values (strings, arrays, objects).
        /// </summary>
        public static object Call(object target, string name, string signature, params object[] args)
        {
            switch (target)
            {
                case null:
                    // A JVM would throw java.lang.NullPointerException here; this throws the .NET
                    // NullReferenceException.
                    throw new NullReferenceException("Attempt to invoke " + name + signature + " on a null object");
                case PeerlessObject _:
                    // Methods of peerless objects do nothing and return null, which toResult turns
                    // into the default of the return type.
                    return null;
                case Java.Lang.Object peer:
                    return callManaged(peer, name, signature, args);
            }
            MethodBase method = pick(target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name), args);
            if (method == null)
                throw new MissingMethodException(target.GetType().Name + "." + name + signature);
            return invoke(method, target, args);
        }

        static object callManaged(Java.Lang.Object peer, string name, string signature, object[] args)
        {
            Type type = peer.GetType();
            foreach (Type t in type.GetInterfaces().Concat(baseTypes(type)))
            {
                foreach (MethodInfo declared in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    RegisterAttribute register = declared.GetCustomAttribute<RegisterAttribute>(false);
                    if (register == null || register.Name != name || register.Signature != signature)
                        continue;
                    ParameterInfo[] parameters = declared.GetParameters();
                    var values = new object[parameters.Length];
                    for (int i = 0; i < parameters.Length; i++)
                        values[i] = toManaged(args[i], parameters[i].ParameterType);
                    object result = declared.Invoke(peer, values);
                    return result is Java.Lang.Object javaResult ? FromHandle(javaResult.Handle) ?? javaResult : result;
                }
            }
            return null;
        }

        /// <summary>A Java-side value as the managed type a bound member takes.</summary>
        static object toManaged(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value) && !(value is Array))
                return value;
            if (typeof(IJavaObject).IsAssignableFrom(type))
                return Java.Lang.Object.GetObject(ToHandle(value), JniHandleOwnership.DoNotTransfer, type);
            if (type.IsArray && value is Array array)
                return JNIEnv.GetArray(ToHandle(array), JniHandleOwnership.TransferLocalRef, type.GetElementType());
            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Overloads are matched by argument count and runtime types, not by the JNI signature as a
        /// JVM does: the first method whose parameters fit wins, else the first with the right
        /// count, so two overloads with the same count can resolve differently from the JVM.
        /// </summary>
        static MethodBase pick(IEnumerable<MethodBase> candidates, object[] args)
        {
            MethodBase best = null;
            foreach (MethodBase method in candidates)
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length != args.Length)
                    continue;
                bool fits = true;
                for (int i = 0; i < args.Length && fits; i++)
                {
                    Type p = parameters[i].ParameterType;
                    fits = args[i] == null ? !p.IsValueType : p.IsInstanceOfType(args[i]) || p.IsPrimitive && args[i].GetType().IsPrimitive;
                }
                if (fits)
                    return method;
                best ??= method;
            }
            return best;
        }

        static object invoke(MethodBase method, object target, object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                values[i] = args[i] != null && p.IsPrimitive && args[i].GetType() != p ? Convert.ChangeType(args[i], p) : args[i];
            }
            try
            {
                return method is ConstructorInfo ctor ? ctor.Invoke(values) : method.Invoke(target, values);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A field or property of the Java-side class, else the fields a JVM-less class keeps (also the Java-side fields a stand-in leaves out).</summary>
        static (FieldInfo, PropertyInfo, Dictionary<string, object>) fieldOf(string className, object target, string name)
        {
            Type owner = target is PeerlessObject ? null : target?.GetType() ?? javaSideClass(className);
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            FieldInfo field = owner?.GetField(name, flags);
            PropertyInfo property = field == null ? owner?.GetProperty(name, flags) : null;
            if (field != null || property != null)
                return (field, property, null);
            if (target != null)
                return (null, null, peerlessFields.GetOrCreateValue(target));
            lock (gate)
            {
                if (!peerlessStatics.TryGetValue(className, out var statics))
                    peerlessStatics[className] = statics = new Dictionary<string, object>();
                return (null, null, statics);
            }
        }

        internal static object GetField(string className, IntPtr self, string encodedField)
        {
            var (name, type) = split(encodedField);
            object value = null;
            object target = self == IntPtr.Zero ? null : FromHandle(self);
            var (field, property, kept) = fieldOf(className, target, name);
            if (kept != null)
                lock (gate)
                    kept.TryGetValue(name, out value);
            else
                value = field != null ? field.GetValue(target) : property.GetValue(target);
            return toResult(value, type);
        }

        internal static void SetField(string className, IntPtr self, string encodedField, object value)
        {
            var (name, type) = split(encodedField);
            if (type[0] == 'L' || type[0] == '[')
                value = FromHandle((IntPtr)value);
            object target = self == IntPtr.Zero ? null : FromHandle(self);
            var (field, property, kept) = fieldOf(className, target, name);
            if (kept != null)
                lock (gate)
                    kept[name] = value;
            else if (field != null)
                field.SetValue(target, value);
            else
                property.SetValue(target, value);
        }
    }
}
