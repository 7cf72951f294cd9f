using System;
using System.Reflection;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides extensions.
	/// </summary>
	internal static class DelegateExtensions
	{
		/// <summary>
		/// Converts a method to a delegate of a specific type.
		/// </summary>
		/// <param name="method">The method to convert.</param>
		/// <param name="delegateType">The type of the delegate to create.</param>
		/// <returns>
		/// The delegate.
		/// </returns>
		public static Delegate ToDelegate(this MethodInfo method, Type delegateType)
		{
			if (method == null)
			{
				throw new ArgumentNullException("method");
			}
			if (delegateType == null)
			{
				throw new ArgumentNullException("delegateType");
			}
			// Throws ArgumentException when the method's signature does not fit the delegate type.
			return Delegate.CreateDelegate(delegateType, method);
		}
	}
}
