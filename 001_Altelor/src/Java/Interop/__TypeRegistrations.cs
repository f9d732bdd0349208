/*
 * Registers Java-package-to-.NET-type lookups with TypeManager. Both arrays are empty, so
 * RegisterPackages adds no packages, and Lookup is the resolver such entries would use.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	class __TypeRegistrations {
		public static void RegisterPackages ()
		{
			global::Java.Interop.TypeManager.RegisterPackages (
					new string[]{
					},
					new global::System.Converter<string, global::System.Type> [] {
					});
		}

		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string mapping = global::Java.Interop.TypeManager.LookupTypeMapping (mappings, javaType);
			// Null means TypeManager found no mapping for javaType. Type.GetType can also return
			// null if the mapped name does not load.
			if (mapping == null) {
		           return null;
		        }
			return global::System.Type.GetType (mapping);
		}
	}
}
