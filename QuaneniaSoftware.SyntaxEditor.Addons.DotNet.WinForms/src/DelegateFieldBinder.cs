/*
 * Sets every public field of a type, found by adding the TypeDef table prefix 33554432 to a row
 * number, to a delegate over the method whose token is the field's token plus 100663296.
 */
using System;
using System.Reflection;

namespace QuaneniaSoftware.Internal {

	internal class DelegateFieldBinder {
		internal delegate void ObjectHandler(object o);
		internal static Module manifestModule;

		static DelegateFieldBinder() {
			manifestModule = typeof(DelegateFieldBinder).Assembly.ManifestModule;
		}

		internal static void BindFields(int typemdt) {
			System.Type t = manifestModule.ResolveType(33554432 + typemdt);
			FieldInfo[] fields = t.GetFields();
			for (int i = 0; i < fields.Length; i++) {
				FieldInfo field = fields[i];
				MethodInfo m = (MethodInfo)manifestModule.ResolveMethod(field.MetadataToken + 100663296);
				field.SetValue(null, Delegate.CreateDelegate(t, m));
			}
		}
	}
}
