using QuaneniaSoftware.Text.Searching;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the options of a search in an editor: those of any text search, and the part of the document searched.
	/// </summary>
	public interface IEditorSearchOptions : ISearchOptions {

		/// <summary>
		/// Gets or sets the part of the document that is searched.
		/// </summary>
		/// <value>An <see cref="EditorSearchScope"/>.</value>
		EditorSearchScope Scope { get; set; }

	}

}
