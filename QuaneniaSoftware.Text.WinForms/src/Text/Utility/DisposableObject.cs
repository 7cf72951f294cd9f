using System;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Represents the base of an object that releases its resources in an overridable <see cref="Dispose(bool)"/>.
	/// </summary>
	public abstract class DisposableObject : IDisposable
	{
		/// <summary>
		/// Releases the resources of the object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the resources of the object.
		/// </summary>
		/// <param name="disposing"><c>true</c> when called from <see cref="Dispose()"/>; <c>false</c> from the finalizer.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases the unmanaged resources of the object.
		/// </summary>
		~DisposableObject()
		{
			Dispose(false);
		}
	}
}
