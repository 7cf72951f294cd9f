using System;
using System.Reflection;

namespace QuaneniaSoftware.Internal
{

	/// <summary>
	/// Provides a metadata token lookup class.
	/// </summary>
	internal class DelegateBinder
	{
		internal delegate void ObjectAction(object o);

		/// <summary>
		/// The module to use for resolution.
		/// </summary>
		internal static System.Reflection.Module CurrentModule = typeof(DelegateBinder).Assembly.ManifestModule;

		/// <summary>
		/// Fills in any static delegate fields in the specified type.
		/// </summary>
		/// <param name="typemdt">The type token.</param>
		internal static void BindDelegateFields(int typemdt)
		{
			// 0x02000000 is the TypeDef table tag in a metadata token, so typemdt is a row number
			// within that table.
			var type = CurrentModule.ResolveType(0x02000000 + typemdt);
			var fields = type.GetFields();
			for (var i = 0; i < fields.Length; i++)
			{
				var field = fields[i];
				// Each field's method is resolved by adding the MethodDef tag to the field's own
				// token, so the fields and their methods must share row numbers.
				var method = (MethodInfo)CurrentModule.ResolveMethod(field.MetadataToken + 0x06000000);
				field.SetValue(null, (MulticastDelegate)Delegate.CreateDelegate(type, method));
			}
		}
	}
}
