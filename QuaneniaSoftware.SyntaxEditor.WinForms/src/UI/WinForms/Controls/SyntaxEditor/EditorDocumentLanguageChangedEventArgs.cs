namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using QuaneniaSoftware.Text;


/// <summary>
/// Represents the type that handles event data when the language associated with a document has changed.
/// </summary>
public class EditorDocumentLanguageChangedEventArgs : PropertyChangedEventArgs<ISyntaxLanguage> {

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorDocumentLanguageChangedEventArgs"/> class.
	/// </summary>
	/// <param name="oldValue">The property's old value.</param>
	/// <param name="newValue">The property's new value.</param>
	public EditorDocumentLanguageChangedEventArgs(ISyntaxLanguage? oldValue, ISyntaxLanguage? newValue) : base(oldValue, newValue) { }

}
