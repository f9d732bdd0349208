// Stand-in for Java.Lang throwables, Long, Class and Java.Lang.Reflect (part of Mono.Android). Java
// throwables are .NET exceptions; no Java class can be looked up by name, as in a JVM without them.
using System;
using System.Globalization;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Java throwables here are plain .NET exceptions whose Handle is always zero, so no Java
    /// object stands behind them, and Class lookups and reflection never find anything.
    /// </summary>
    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public IntPtr Handle => IntPtr.Zero;

        public void PrintStackTrace() => Console.Error.WriteLine(this);

        public void Dispose()
        {
        }
    }

    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    [Register("java/lang/RuntimeException", DoNotGenerateAcw = true)]
    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/IllegalArgumentException", DoNotGenerateAcw = true)]
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/ClassNotFoundException", DoNotGenerateAcw = true)]
    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NoSuchMethodException", DoNotGenerateAcw = true)]
    public class NoSuchMethodException : Exception
    {
        public NoSuchMethodException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NoSuchFieldException", DoNotGenerateAcw = true)]
    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/Long", DoNotGenerateAcw = true)]
    public sealed class Long : Object
    {
        Long()
        {
        }

        public static string ToString(long l) => l.ToString(CultureInfo.InvariantCulture);
    }

    [Register("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed class Class : Object
    {
        readonly string name;

        internal Class(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Always throws, even for classes a JVM would load.
        /// </summary>
        public static Class ForName(string className) => throw new ClassNotFoundException(className);

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) => throw new NoSuchMethodException(this.name + "." + name);

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes) => throw new NoSuchMethodException(this.name + "." + name);

        public Reflect.Field GetField(string name) => throw new NoSuchFieldException(name);

        public override string ToString() => "class " + name;
    }
}

namespace Java.Lang.Reflect
{
    [Register("java/lang/reflect/Method", DoNotGenerateAcw = true)]
    public sealed class Method : Java.Lang.Object
    {
        Method()
        {
        }

        public bool Accessible { get; set; }

        /// <summary>
        /// Returns null without calling anything, unlike Java's Method.invoke; Field.Get below does
        /// the same.
        /// </summary>
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args) => null;
    }

    [Register("java/lang/reflect/Field", DoNotGenerateAcw = true)]
    public sealed class Field : Java.Lang.Object
    {
        Field()
        {
        }

        public Java.Lang.Object Get(Java.Lang.Object obj) => null;
    }
}
