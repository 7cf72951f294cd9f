/*
 * Caches the assembly's manifest module when the type is first used, and vNkejj uses it to fill
 * the public fields of a resolved type with delegates.
 */
using System;
using System.Reflection;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal class GZw
	{
		internal delegate void PZt(object o);

		internal static Module manifestModule;

		static GZw()
		{
			RZ3.sNkejz();
			manifestModule = typeof(GZw).Assembly.ManifestModule;
		}

		public GZw()
		{
			RZ3.sNkejz();
		}

		internal static void vNkejj(int typemdt)
		{
			// The type token is a fixed offset plus the given value.
			Type type = manifestModule.ResolveType(33554432 + typemdt);
			FieldInfo[] fields = type.GetFields();
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo fieldInfo = fields[i];
				// Each field's method token is its own token plus a constant.
				MethodInfo methodInfo = (MethodInfo)manifestModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
				// The delegate type is the resolved type itself, and the null target means the
				// fields are static.
				fieldInfo.SetValue(null, (Delegate)Delegate.CreateDelegate(type, methodInfo));
			}
		}
	}
}
