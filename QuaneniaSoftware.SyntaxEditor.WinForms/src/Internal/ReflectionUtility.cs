/*
 * Resolves a type by metadata token in this assembly's manifest module, then sets each of its
 * public fields to a delegate for a method resolved from that field's token.
 */
namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Reflection;

	internal class ReflectionUtility
	{
		internal delegate void TaskFaultedDelegate(object o);
		
		internal static Module Module;

		static ReflectionUtility()
		{
			Module = typeof(ReflectionUtility).Assembly.ManifestModule;
		}
		
		internal static void SetDefaultDelegate(int typemdt)
		{
			// 0x02000000 is the TypeDef token prefix, so the argument is the type's row number in
			// that table.
			var type = Module.ResolveType(0x02000000 + typemdt);
			foreach (var fi in type.GetFields())
				fi.SetValue(null, Delegate.CreateDelegate(type, (MethodInfo)Module.ResolveMethod(fi.MetadataToken + 0x06000000)));
		}
	}
}
