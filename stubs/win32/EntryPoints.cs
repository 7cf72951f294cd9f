using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace QuaneniaSoftware.Win32.StandIn
{

	/// <summary>
	/// A stand-in for Win32 on Linux: hands the C library libquaneniawin32.so the managed entry points that do the work
	/// of the Win32 functions it exports.
	/// </summary>
	public static class EntryPoints
	{

		/// <summary>
		/// The delegates whose function pointers the C library holds; kept here so that they are never collected.
		/// </summary>
		private static readonly List<Delegate> entryPoints = new List<Delegate>();

		/// <summary>
		/// The classes holding the entry points, one per Win32 DLL.
		/// </summary>
		private static readonly Type[] libraries = { typeof(User32), typeof(Kernel32), typeof(Gdi32), typeof(Usp10) };

		/// <summary>
		/// Returns a function pointer to the entry point with the specified name. The C library calls this once per
		/// exported function.
		/// </summary>
		/// <param name="name">A pointer to the entry point's name, an ANSI string.</param>
		/// <returns>A function pointer with the signature of the Win32 function.</returns>
		public static IntPtr Resolve(IntPtr name)
		{
			string entryName = Marshal.PtrToStringAnsi(name);
			foreach (Type library in libraries)
			{
				// Each entry point is a public static method with a nested delegate type named after it.
				MethodInfo method = library.GetMethod(entryName, BindingFlags.Public | BindingFlags.Static);
				if (method == null)
					continue;
				Delegate entryPoint = Delegate.CreateDelegate(library.GetNestedType(entryName + "Handler"), method);
				lock (entryPoints)
					entryPoints.Add(entryPoint);
				return Marshal.GetFunctionPointerForDelegate(entryPoint);
			}
			throw new EntryPointNotFoundException(entryName);
		}

	}

}
