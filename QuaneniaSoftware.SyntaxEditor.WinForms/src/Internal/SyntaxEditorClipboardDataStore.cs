/*
 * Chooses between the system clipboard and an in-process store for editor copy and paste, based on
 * the static useGlobalClipboard flag. In global mode, data passes through WinFormsDataStore and
 * the Windows Forms Clipboard. Otherwise the last IDataStore set is kept in a static field and
 * returned on read.
 */
#region Using Directives

using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

#endregion

namespace QuaneniaSoftware.Internal;

internal abstract class SyntaxEditorClipboardDataStore
{
	#region Static Fields

	/// <summary>
	/// Shared by every caller in the process. Switching modes does not move data between the system
	/// clipboard and the retained store.
	/// </summary>
	internal static bool useGlobalClipboard = true;
	private static IDataStore _retainedDataStore;

	#endregion

	#region Public Methods

	/// <summary>
	/// Indicates whether the global clipboard data store is currently being used.
	/// </summary>
	/// <returns><see langword="true" /> if the global clipboard data store is being used; otherwise, <see langword="false" />.</returns>
	public static bool GetUseGlobalClipboard()
	{
		return useGlobalClipboard;
	}

	public static IDataStore GetDataStore()
	{
		// Returns a new store of the type that matches the current mode.
		if (GetUseGlobalClipboard())
			return new WinFormsDataStore();
		return new SyntaxEditorDataStore();
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public static IDataStore GetGlobalClipboardDataStore()
	{
		if (GetUseGlobalClipboard())
		{
			// Clipboard calls can throw, for example when the clipboard is unavailable. Any
			// SystemException yields null instead of propagating.
			try
			{
				return new WinFormsDataStore(Clipboard.GetDataObject());
			}
			catch (System.SystemException)
			{
				// Do nothing
			}
			return null;
		}

		// In-process mode returns the same instance that was stored, or null before the first set.
		return _retainedDataStore;
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public static bool SetGlobalClipboardDataStore(IDataStore dataStore)
	{
		// Null is rejected in both modes, so this method never clears the retained store.
		if (dataStore == null)
			return false;

		if (GetUseGlobalClipboard())
		{
			var dataObject = dataStore.ToDataObject();
			if (dataObject != null)
			{
				try
				{
					// Passing true asks Windows to keep the data on the clipboard after the
					// application exits.
					Clipboard.SetDataObject(dataObject, true);
				}
				catch (System.SystemException)
				{
					return false;
				}
			}

			// A store that converts to no data object reports failure without touching the
			// clipboard.
			return (dataObject != null);
		}

		// The store is kept by reference, so later changes to it show up on the next read.
		_retainedDataStore = dataStore;
		return true;
	}

	#endregion
}
