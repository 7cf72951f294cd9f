namespace QuaneniaSoftware.Internal;

using System;
using System.Windows.Forms;

/// <summary>
/// Implements an object that represents data in the clipboard.
/// </summary>
internal class ClipboardDataStore : DataStore
{
	private readonly IDataObject dataObject;

	internal ClipboardDataStore(
		IDataObject dataObject)
	{
		// The wrapped data object is never null after construction, so no member below checks it
		// again.
		this.dataObject = dataObject ?? throw new ArgumentNullException(nameof(dataObject));
	}

	/// <summary>
	/// Gets stored data in the specified data format.
	/// </summary>
	/// <param name="format">The format of the data to return.</param>
	/// <returns>Stored data in the specified data format, or <see langword="null"/> if it couldn't be retrieved.</returns>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public override object? GetData(string format)
	{
		object? result = null;
		// The outer catch also covers a GetDataPresent failure, so any error yields null rather
		// than reaching the caller.
		try
		{
			if (this.GetDataPresent(format))
			{
				try
				{
					// Passing false for autoConvert asks only for the exact format, with no
					// conversion from another stored format.
					result = this.dataObject.GetData(format, false);
				}
				catch (OutOfMemoryException)
				{
					// Ignore out of memory exceptions
				}
				catch (SystemException)
				{
					// A format can report as present yet fail to read. One retry after 100 ms is
					// made, and a second failure leaves the result null.
					try
					{
						// Wait just a moment and try again...
						// sometimes the clipboard can get in use when copying special formats
						System.Threading.Thread.Sleep(100);
						result = this.dataObject.GetData(format, false);
					}
					catch (SystemException)
					{ }
				}
			}
		}
		catch
		{
			// Any bad clipboards which can't be retrieved will just be ignored.
		}

		return result;
	}

	/// <summary>
	/// Determines whether the clipboard contains data in the specified data format.
	/// </summary>
	/// <param name="format">The format to check for.</param>
	/// <returns><see langword="true"/> if the clipboard contains data with the format specified by <paramref name="format"/>; otherwise, <see langword="false"/>.</returns>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Design",
		"CA1031:DoNotCatchGeneralExceptionTypes")]
	public override bool GetDataPresent(string format)
	{
		try
		{
			// The retry costs a 100 ms sleep on the calling thread. A second failure reports the
			// format as absent, not as an error.
			return this.dataObject.GetDataPresent(format, false);
		}
		catch (SystemException)
		{
			// Try again in a way that makes it possible for the clipboard to get recovered when in use
			try
			{
				System.Threading.Thread.Sleep(100);
				return this.dataObject.GetDataPresent(format, false);
			}
			catch (SystemException)
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Sets the specified data type to the data store using the specified format.
	/// </summary>
	/// <param name="format">The format to apply the data in.</param>
	/// <param name="data">The data to store.</param>
	/// <param name="autoConvert">A value indicating whether the data should be converted to the specified format when it's retrieved.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Design",
		"CA1031:DoNotCatchGeneralExceptionTypes")]
	protected override void SetData(
		string format,
		object data,
		bool autoConvert)
	{
		try
		{
			// The argument order differs from the base method: the data object takes autoConvert
			// before data. If both attempts fail, the data is silently not stored.
			this.dataObject.SetData(format, autoConvert, data);
		}
		catch (SystemException)
		{
			try
			{
				// Wait just a moment and try again...
				// sometimes the clipboard can get in use when copying special formats
				System.Threading.Thread.Sleep(100);
				this.dataObject.SetData(format, autoConvert, data);
			}
			catch (SystemException)
			{ }
		}
	}

	/// <summary>
	/// Returns the underlying <see cref="IDataObject"/>.
	/// </summary>
	/// <returns>The underlying <see cref="IDataObject"/>.</returns>
	public override IDataObject ToDataObject() => this.dataObject;
}
