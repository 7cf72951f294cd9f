/*
 * Resolves a type by token from this assembly's manifest module, then sets each of its public
 * fields to a delegate of that same type. Each delegate wraps the method whose token is the
 * field's token plus a fixed offset. The static constructor must load the module before any
 * binding.
 */
#pragma warning disable 1591

namespace QuaneniaSoftware.Internal
{
	
	internal class DelegateFieldBinder
	{
		
		internal static global::System.Reflection.Module ManifestModule;
		
		private static DelegateFieldBinder instance;
		
		// Methods
		internal static void BindDelegateFields(int typeToken)
		{
			// A row number such as 5 becomes token 0x2000005, a TypeDef token.
			global::System.Type type = ManifestModule.ResolveType(0x2000000 + typeToken);
			global::System.Reflection.MethodInfo method;
			foreach (global::System.Reflection.FieldInfo field in type.GetFields())
			{
				method = (global::System.Reflection.MethodInfo)ManifestModule.ResolveMethod(field.MetadataToken + 0x6000000);
				// The null target means each field is set as a static field.
				field.SetValue(null, global::System.Delegate.CreateDelegate(type, method));
			}
		}
		
		public DelegateFieldBinder()
		{
			qx7.TqRugz();
		}
		
		static DelegateFieldBinder()
		{
			qx7.TqRugz();
			ManifestModule = typeof(DelegateFieldBinder).Assembly.ManifestModule;
		}
		
		internal static bool IsInstanceMissing()
		{
			return (instance == null);
		}
		
		internal static DelegateFieldBinder GetInstance()
		{
			return instance;
		}
		
		// Nested Types
		internal delegate void ObjectCallback(object o);
	}
}

#pragma warning restore 1591
