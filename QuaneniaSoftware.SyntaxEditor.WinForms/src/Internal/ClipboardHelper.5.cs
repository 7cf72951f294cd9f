namespace QuaneniaSoftware.Internal {
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

	/// <summary>
	/// Implements some common ways of interacting with the clipboard.
	/// </summary>
	/// <exclude />
	internal abstract class ClipboardHelper {
		
		/// <summary>
		/// Holds data only for the in-process mode; it is unused while the system clipboard is in
		/// use.
		/// </summary>
		private static IDataStore internalClipboardData;
		
		/// <summary>
		/// Gets whether the system clipboard is used.
		/// </summary>
		public static bool UsesSystemClipboard() { return true; }
		
		/// <summary>
		/// Creates a new, empty <see cref="IDataStore" /> object.
		/// </summary>
		/// <returns>An <see cref="IDataStore" />.</returns>
		public static IDataStore CreateDataStore() {
			// The store type must match the clipboard mode so that SetClipboardData can convert
			// it.
			if (UsesSystemClipboard())
				return new lFt();
			else
				return new rQl(); }
		
		/// <summary>
		/// Gets a data object representing the contents of the clipboard.
		/// </summary>
		/// <returns>An <see cref="IDataStore" />; or <see langword="null" /> if the clipboard content cannot be accessed.</returns>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static IDataStore GetClipboardData() {
            // Clipboard access can fail, for example when another process holds the clipboard, so
            // failures yield null instead of throwing.
            if (UsesSystemClipboard())
                try { return new lFt(Clipboard.GetDataObject()); }
                catch (SystemException) { return null; }
            else
                return internalClipboardData;
        }
		/// <summary>
		/// Sets the contents of the clipboard.
		/// </summary>
		/// <param name="value">The object to place in the clipboard.</param>
		/// <returns><see langword="true" /> if the clipboard content was set; otherwise <see langword="false" />.</returns>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static bool SetClipboardData(IDataStore value) {
            // A null value is refused and reports false instead of clearing the clipboard.
            if (value == null)
                return false;
            if (UsesSystemClipboard()) {
                // A store that cannot be converted to a data object is reported as a failure.
                IDataObject dataObject = value.ToDataObject();
                if (dataObject == null)
                    return false;

                // Passing true keeps the data on the clipboard after the application exits; access
                // failures report false.
                try { Clipboard.SetDataObject(dataObject, true); }
                catch (SystemException) { return false; } }
            else
                internalClipboardData = value;
            return true;
        }

	}
}
