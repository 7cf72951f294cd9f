#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// A helper class for clipboard-related support.
	/// </summary>
	internal abstract class ClipboardUtility
	{
		/// <summary>
		/// Initializes the <see cref="QuaneniaSoftware.Internal.ClipboardUtility"/> class.
		/// </summary>
		static ClipboardUtility()
		{
			RuntimeInitializer.Initialize();
			ClipboardUtility.IsEnabled = true;
		}
		
		/// <summary>
		/// Gets whether the clipboard provides the necessary permission.
		/// </summary>
		/// <returns><see langword="true"/> if the clipboard provides the necessary permission; otherwise, <see langword="false"/>.</returns>
		public static bool HasClipboardPermission()
		{
			// The permission result is computed once per process and cached.
			if (ClipboardUtility.hasClipboardPermission.HasValue)
				return ClipboardUtility.hasClipboardPermission.Value;
			
			// Check and cache evaluation
			ClipboardUtility.hasClipboardPermission = true;
			try
			{
				UIPermission perm = new UIPermission(UIPermissionClipboard.AllClipboard);
				// Demand throws a SecurityException when the caller lacks full clipboard access;
				// that case is cached as false.
				perm.Demand();
			}
			catch (System.Security.SecurityException)
			{
				ClipboardUtility.hasClipboardPermission = false;
			}

			return ClipboardUtility.hasClipboardPermission.Value;
		}
		
		/// <summary>
		/// Creates and returns a new <see cref="IDataStore"/> instance with the ability to read or write from or to the clipboard.
		/// </summary>
		/// <returns>
		/// A new <see cref="IDataStore"/> instance with the ability to read or write from or to the clipboard.
		/// </returns>
		public static IDataStore CreateDataStore()
		{
			if (ClipboardUtility.HasClipboardPermission())
				return new grv();
			// Without permission the returned store cannot reach the system clipboard.
			return new Beh();
		}
		
		/// <summary>
		/// Retrieves the current <see cref="IDataStore"/> instance from the clipboard.
		/// </summary>
		/// <returns>
		/// The current <see cref="IDataStore"/> instance from the clipboard, or <see langword="null"/> if the clipboard can't be read;
		/// the internally cached instance if access to the clipboard is not permitted.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static IDataStore GetDataStore()
		{
			if (ClipboardUtility.HasClipboardPermission())
			{
				try
				{
					// Clipboard access can fail when another process holds it; that case returns
					// null.
					return new grv(Clipboard.GetDataObject());
				}
				catch (SystemException)
				{
					return null;
				}
			}

			// Without permission this returns the last store saved by SetDataStore, or null if
			// none was saved.
			return ClipboardUtility.internalDataStore;
		}

		/// <summary>
		/// Attempts to set the contents of the system clipboard to the specified <see cref="IDataStore"/> instance.
		/// </summary>
		/// <param name="store">The <see cref="IDataStore"/> to transfer to the clipboard.</param>
		/// <returns><see langword="true"/> if the specified <paramref name="store"/> is stored; otherwise, <see langword="false"/>.</returns>
		/// <remarks>
		/// The <paramref name="store"/> is cached for use as an internal clipboard if access to the system
		/// clipboard is not permitted.
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static bool SetDataStore(IDataStore store)
		{
			if (store == null)
				return false;

			if (ClipboardUtility.HasClipboardPermission())
			{
				IDataObject dataObject = store.ToDataObject();
				if (dataObject != null)
				{
					try
					{
						// Passing true asks that the data stay on the clipboard after the
						// application exits.
						Clipboard.SetDataObject(dataObject, true);
					}
					catch (SystemException)
					{
						return false;
					}
				}

				// A store that cannot produce a data object reports failure without touching the
				// clipboard.
				return dataObject != null;
			}

			// Without permission the store is kept in a process-wide private slot that replaces
			// any earlier one.
			ClipboardUtility.internalDataStore = store;
			return true;
		}
		

		internal static bool IsEnabled;
		private static IDataStore internalDataStore;
		private static bool? hasClipboardPermission;
	}
}
