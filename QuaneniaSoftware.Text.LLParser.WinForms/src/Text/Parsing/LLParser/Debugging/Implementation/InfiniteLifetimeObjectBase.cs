using System;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation
{
	/// <summary>
	/// Provides a base class for instances that should have an infinite lifetime.
	/// </summary>
	/// <remarks>Intended for internal use only.</remarks>
	public abstract class InfiniteLifetimeObjectBase : MarshalByRefObject
	{
		/// <summary>
		/// Obtains a lifetime service object to control the lifetime policy for this instance.
		/// </summary>
		/// <returns>
		/// An object of type <see cref="MarshalByRefObject"/> used to control the lifetime policy for the remote object.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		[Obsolete]
		[System.Security.SecurityCritical]
		public override object InitializeLifetimeService()
		{
			// Returning null gives a MarshalByRefObject an unlimited lease, so a remote debugger
			// holding a proxy never sees the object collected out from under it.
			return null;
		}
	}
}
