using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents data that the editor moves through the clipboard or by drag and drop.
	/// </summary>
	public interface IDataStore {

		/// <summary>
		/// Gets the kind of the stored text.
		/// </summary>
		/// <value>A <see cref="DataStoreTextKind"/> value.</value>
		DataStoreTextKind TextKind { get; }

		/// <summary>
		/// Returns the data stored in a format.
		/// </summary>
		/// <param name="format">The format of the data.</param>
		/// <returns>The data, or <c>null</c> if none could be read.</returns>
		object GetData(string format);

		/// <summary>
		/// Returns whether data is stored in a format.
		/// </summary>
		/// <param name="format">The format of the data.</param>
		/// <returns><c>true</c> if data is stored in the format; otherwise, <c>false</c>.</returns>
		bool GetDataPresent(string format);

		/// <summary>
		/// Returns the stored text.
		/// </summary>
		/// <returns>The text, or <c>null</c> if none is stored.</returns>
		string GetText();

		/// <summary>
		/// Stores data in a format.
		/// </summary>
		/// <param name="format">The format of the data.</param>
		/// <param name="data">The data.</param>
		void SetData(string format, object data);

		/// <summary>
		/// Stores text, in the text formats and in the rich formats already present.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="textKind">The kind of the text.</param>
		void SetText(string text, DataStoreTextKind textKind);

		/// <summary>
		/// Returns the data as a Windows Forms data object.
		/// </summary>
		/// <returns>The <see cref="IDataObject"/>.</returns>
		IDataObject ToDataObject();

	}

}
