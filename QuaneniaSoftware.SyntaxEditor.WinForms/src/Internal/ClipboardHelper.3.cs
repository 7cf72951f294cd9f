using System;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides methods to wrap the appropriate <see cref="IDataStore" /> object from the clipboard or create one.
	/// </summary>
	internal abstract class ClipboardHelper
	{

		/// <summary>
		/// Initializes the <see cref="ClipboardHelper" /> type.
		/// </summary>
		static ClipboardHelper()
		{
			// The clipboard is assumed available until something sets this flag to false, after
			// which the in-memory store is used.
			IsClipboardAvailable = true;
		}
		/// <summary>
		/// Returns whether the current environment supports an accessible clipboard.
		/// </summary>
		/// <returns><c>true</c> if an accessible clipboard environment is supported; otherwise <c>false</c>.</returns>
		public static bool CheckClipboardAvailable()
		{
			return IsClipboardAvailable;
		}

		/// <summary>
		/// Creates a new <see cref="IDataStore" /> implementation.
		/// </summary>
		/// <returns>A <see cref="IDataStore" />.</returns>
		public static IDataStore? CreateDataStore()
		{
			if (IsClipboardAvailable)
				return new DataObjectStore();
			else
				return new MemoryDataStore();
		}

		/// <summary>
		/// Creates a <see cref="IDataStore" /> object wrapping the native clipboard data object.
		/// </summary>
		/// <returns>A <see cref="IDataStore" />.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static IDataStore? GetDataStore()
		{
			// Without a clipboard, the last store passed to SetDataStore is returned, which is
			// null before any set.
			if (!IsClipboardAvailable)
				return FallbackClipboardObject;
			try
			{
				IDataObject dataObject = Clipboard.GetDataObject();
				return new DataObjectStore(dataObject);
			}
			catch (SystemException)
			{
				return null;
			}
		}

		/// <summary>
		/// Sets the contents of the clipboard with the data provided by a specified <see cref="IDataStore" />.
		/// </summary>
		/// <param name="dataStore">A <see cref="IDataStore" /> containing data to place in the clipboard.</param>
		/// <returns><c>true</c> if the operation was successful; otherwise <c>false</c>.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static bool SetDataStore(IDataStore? dataStore)
		{
			IDataObject? dataObject;

			if (dataStore == null)
				return false;

			// The store is kept by reference in memory, so later changes to it are visible on the
			// next GetDataStore.
			if (!IsClipboardAvailable)
			{
				FallbackClipboardObject = dataStore;
				return true;
			}

			dataObject = dataStore.ToDataObject();
			if (dataObject == null)
				return false;

			try
			{
				// Passing true asks Windows Forms to keep the data on the clipboard after the
				// application exits.
				Clipboard.SetDataObject(dataObject, true);
			}
			catch (SystemException)
			{
				return false;
			}
			return true;
		}

		#region Private Members

		internal static bool IsClipboardAvailable;
		private static IDataStore? FallbackClipboardObject;

		#endregion

	}

}
