// Stand-in for java.lang.Enum on the Java side: name, ordinal, values and valueOf of the SDKs' enums.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JavaSdk
{
    public abstract class JavaEnum<T> where T : JavaEnum<T>
    {
        static readonly List<T> constants = new List<T>();
        readonly string constant;
        readonly int index;

        protected JavaEnum(string name)
        {
            constant = name;
            index = constants.Count;
            constants.Add((T)this);
        }

        public string name() => constant;

        public int ordinal() => index;

        public override string ToString() => constant;

        public static T[] values()
        {
            RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            return constants.ToArray();
        }

        /// <summary>
        /// A null name matches no constant here, so it throws ArgumentException, whereas Java's
        /// Enum.valueOf throws NullPointerException for a null name.
        /// </summary>
        public static T valueOf(string name)
        {
            return values().FirstOrDefault(c => c.constant == name) ?? throw new ArgumentException("No enum constant " + typeof(T).Name + "." + name);
        }
    }
}
