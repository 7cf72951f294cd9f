using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// A utility class that provides static helper methods.
	/// </summary>
	internal abstract class InternalUtility {
		
		/// <summary>
		/// The in-memory fallback store, used only when clipboard permission is denied; it is
		/// static and shared across the process.
		/// </summary>
		private static IDataStore dataState;
		/// <summary>
		/// Null until the first check, then cached for the life of the process.
		/// </summary>
		private static bool? canAccessClipboard;

		/// <summary>
		/// Returns a value indicating whether the application can access the clipboard.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the application can access the clipboard; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanAccessClipboard() {
			if (!canAccessClipboard.HasValue) {
				// Assumed true unless the demand below throws a SecurityException.
				canAccessClipboard = true;
				try {
					UIPermission permission = new UIPermission(UIPermissionClipboard.AllClipboard);
					// Only a SecurityException marks access as denied; any other exception
					// propagates and leaves the cache set to true.
					permission.Demand();
				}
				catch (SecurityException) {
					canAccessClipboard = false;
				}
			}
			return canAccessClipboard.Value;
		}

		/// <summary>
		/// Creates an empty <see cref="IDataStore" /> instance.
		/// </summary>
		/// <returns>An empty <see cref="IDataStore" /> instance.</returns>
		public static IDataStore CreateEmptyDataStore() {
			if (InternalUtility.CanAccessClipboard())
				return new DataStoreImplementation();
			else
				return new InternalDataStore();
		}

		/// <summary>
		/// Gets a <see cref="IDataStore" /> that represents that data currency of the clipboard.
		/// </summary>
		/// <returns>A <see cref="IDataStore" />.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static IDataStore GetDataStoreFromClipboard() {
			// Without permission the fallback is returned, which is null until something has been
			// set.
			if (!InternalUtility.CanAccessClipboard()) return InternalUtility.dataState;
			try {
				// A SystemException from the clipboard is reported as null rather than thrown.
				return new DataStoreImplementation(Clipboard.GetDataObject());
			}
			catch (SystemException) {
				return null;
			}
		}

		/// <summary>
		/// Sets the <see cref="IDataStore" /> for the application.
		/// </summary>
		/// <param name="dataState">An <see cref="IDataStore" />.</param>
		/// <returns><c>true</c> if the data was set; otherwise, <c>false</c>.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static bool SetDataStoreInClipboard(IDataStore dataState) {
			// A null store is refused without touching either the clipboard or the fallback.
			if (dataState == null) return false;

			if (!InternalUtility.CanAccessClipboard()) {
				// The fallback holds the caller's object itself, so later changes to it show up on
				// the next read.
				InternalUtility.dataState = dataState;
				return true;
			}

			IDataObject dataObject = dataState.ToDataObject();

			if (dataObject != null) {
				try {
					// With true, the data stays on the clipboard after the application exits.
					Clipboard.SetDataObject(dataObject, true);
				}
				catch (SystemException) {
					return false;
				}
			}
			// False also covers a store that could not produce a data object.
			return (dataObject != null);
		}

	}

}
