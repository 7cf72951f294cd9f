#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

/// <summary>
/// Provides extended data store functionality.
/// </summary>
/// <remarks>PLEASE NOTE: This API is designed for internal use and is subject to change, JIT optimization, and even removal between service releases.</remarks>
internal abstract class DataStoreExtented {
	/// <summary>
	/// Used only when clipboard setting is unsupported, which the shown IsSetDataObjectSupported
	/// never reports.
	/// </summary>
	private static IDataStore customStore;

	#region IsSetDataObjectSupported Method

	/// <summary>
	/// Gets whether the <see cref="SetDataStore" /> method can place data on the clipboard.
	/// </summary>
	/// <returns><see langword="true" /> if the clipboard can be set;
	/// otherwise, <see langword="false" />.</returns>
	public static bool IsSetDataObjectSupported() {
		// Always true, so the clipboard paths below are the ones taken.
		return true;
	}

	#endregion

	#region NewCustomDataStore Method

	/// <summary>
	/// Initializes a new <see cref="IDataStore" /> object.
	/// </summary>
	/// <returns>A <see cref="IDataStore" /> object.</returns>
	public static IDataStore NewCustomDataStore() {
		if (DataStoreExtented.IsSetDataObjectSupported())
			return new DataStore();
		return new NonRetainingDataStore();
	}

	#endregion

	#region NewDataStore Method

	/// <summary>
	/// Initializes a new <see cref="IDataStore" /> object.
	/// </summary>
	/// <returns>A <see cref="IDataStore" /> object.</returns>
	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public static IDataStore NewDataStore() {
		if (DataStoreExtented.IsSetDataObjectSupported()) {
			try {
				// Clipboard access can throw while another process holds it; that case returns
				// null instead of throwing.
				return new DataStore(Clipboard.GetDataObject());
			} catch (SystemException) {
				return null;
			}
		}
		// Returns null until SetDataStore has stored a store.
		return customStore;
	}

	#endregion

	#region SetDataStore Method

	/// <summary>
	/// Sets the <see cref="IDataStore" /> used for the clipboard.
	/// </summary>
	/// <param name="dataStore">An <see cref="IDataStore" />.</param>
	/// <returns><see langword="true" /> if the data store was set; otherwise, <see langword="false" />.</returns>
	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public static bool SetDataStore(IDataStore dataStore) {
		if (dataStore != null) {
			if (!DataStoreExtented.IsSetDataObjectSupported()) {
				DataStoreExtented.customStore = dataStore;
				return true;
			}
			// A store that yields no data object is reported as not set.
			IDataObject dataObject = dataStore.ToDataObject();
			if (dataObject != null) {
				try {
					// Passing true keeps the data on the clipboard after the application exits.
					Clipboard.SetDataObject(dataObject, true);
				} catch (SystemException) {
					return false;
				}
				return true;
			}
		}
		return false;
	}

	#endregion
}
