namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using QuaneniaSoftware.Text;


/// <summary>
/// Represents the type that handles event data when the document associated with a view has changed.
/// </summary>
public class EditorDocumentChangedEventArgs : PropertyChangedEventArgs<IEditorDocument> {

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorDocumentChangedEventArgs"/> class.
	/// </summary>
	/// <param name="oldValue">The property's old value.</param>
	/// <param name="newValue">The property's new value.</param>
	public EditorDocumentChangedEventArgs(IEditorDocument? oldValue, IEditorDocument? newValue) : base(oldValue, newValue) { }

}
