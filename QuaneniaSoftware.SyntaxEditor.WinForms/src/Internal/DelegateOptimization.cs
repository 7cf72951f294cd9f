/*
 * Binds static delegate fields at run time. BindDelegateFields resolves a type by token in this
 * assembly's manifest module. It then sets each public field to a delegate of that type, over the
 * method resolved from the field's own token.
 */
using System;
using System.Reflection;

namespace QuaneniaSoftware.Internal
{
	internal class DelegateOptimization
	{
		internal delegate void ObjectAction(object o);

		internal static Module manifestModule;

		internal static void BindDelegateFields(int typeToken)
		{
			Type type = manifestModule.ResolveType(0x2000000 + typeToken);
			FieldInfo[] fields = type.GetFields();
			for (int index = 0; index < fields.Length; index++)
			{
				FieldInfo fieldInfo = fields[index];
				MethodInfo methodInfo = (MethodInfo)manifestModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
				fieldInfo.SetValue(null, Delegate.CreateDelegate(type, methodInfo));
			}
		}

		public DelegateOptimization()
		{
			RuntimeInitializer.Initialize();
		}

		static DelegateOptimization()
		{
			RuntimeInitializer.Initialize();
			manifestModule = typeof(DelegateOptimization).Assembly.ManifestModule;
		}
	}
}
