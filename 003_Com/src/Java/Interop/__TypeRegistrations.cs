/*
 * Registers Java package mappings with TypeManager; both arrays passed are empty, so this call
 * registers no packages and no type converters.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[]{
					},
					new Converter<string, Type>[]{
					});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			if (type != null) {
				return Type.GetType (type);
			}
			return null;
		}
	}
}
