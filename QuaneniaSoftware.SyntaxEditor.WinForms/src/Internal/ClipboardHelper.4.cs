using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides access to the clipboard.
/// </summary>
internal abstract class ClipboardHelper {
	/// <summary>
	/// The <see cref="IDataStore"/> used in place of the Windows clipboard when the Windows clipboard is not supported.
	/// </summary>
	private static IDataStore fallbackDataStore;

	/// <summary>
	/// Determines whether the Windows clipboard is supported.
	/// </summary>
	/// <returns>
	/// <see langword="true"/> if the Windows clipboard is supported; otherwise, <see langword="false"/>.
	/// </returns>
	public static bool IsWindowsClipboardSupported()
	{
		// This always returns true, so the fallback store is never read or written in this build.
		return true;
	}

	/// <summary>
	/// Creates a new, empty <see cref="IDataStore"/>.
	/// </summary>
	/// <returns>The new <see cref="IDataStore"/>.</returns>
	public static IDataStore CreateDataStore()
	{
		// The result depends only on IsWindowsClipboardSupported, so both branches give an empty
		// store for the same clipboard mode.
		if (IsWindowsClipboardSupported())
			return new crQ();
		else return new Pef();
	}

	/// <summary>
	/// Returns the clipboard contents as an <see cref="IDataStore"/>.
	/// </summary>
	/// <returns>The clipboard <see cref="IDataStore"/>; or <see langword="null"/> if the clipboard could not be read.</returns>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public static IDataStore GetClipboardDataStore()
	{
		if (IsWindowsClipboardSupported())
		{
			try
			{
				// Reading the clipboard can throw when another process holds it; such failures
				// return null, not an exception.
				return new crQ(Clipboard.GetDataObject());
			}
			catch (System.SystemException)
			{
				return null;
			}
		}
		// In fallback mode this returns whatever was last stored, or null if nothing was ever set.
		return fallbackDataStore;
	}

	/// <summary>
	/// Puts data on the clipboard for later pasting.
	/// </summary>
	/// <param name="dataStore">The <see cref="IDataStore"/> that contains the data to be put on the clipboard.</param>
	/// <returns>
	/// <see langword="true"/> if the data stored in the <see cref="IDataStore"/> is successfully
	/// placed in the clipboard; otherwise, <see langword="false"/>.
	/// </returns>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public static bool SetClipboardDataStore(IDataStore dataStore)
	{
		if (dataStore != null)
		{
			if (!IsWindowsClipboardSupported())
			{
				fallbackDataStore = dataStore;
				return true;
			}
			// A store that yields no data object reports false without touching the clipboard.
			IDataObject dataObject = dataStore.ToDataObject();
			if (dataObject != null)
			{
				try
				{
					// Passing true keeps the data on the clipboard after the application exits.
					Clipboard.SetDataObject(dataObject, true);
				}
				catch (System.SystemException)
				{
					// A clipboard failure such as contention is reported as false rather than
					// thrown.
					return false;
				}
			}
			return (dataObject != null);
		}
		return false;
	}
}
