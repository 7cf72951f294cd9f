using System;

namespace QuaneniaSoftware.UI.WinForms;

/// <summary>
/// Provides a base class for objects that hold resources and release them when disposed.
/// </summary>
public abstract class DisposableObject : IDisposable
{
	private bool isDisposed;

	/// <summary>
	/// Gets whether the object has been disposed.
	/// </summary>
	public bool IsDisposed => isDisposed;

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
	/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
	protected virtual void Dispose(bool disposing)
	{
		isDisposed = true;
	}
}
