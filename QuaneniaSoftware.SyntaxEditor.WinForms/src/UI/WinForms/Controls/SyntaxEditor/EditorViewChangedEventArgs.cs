namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using QuaneniaSoftware.Text;


/// <summary>
/// Represents the type that handles event data when the view used by an editor has changed.
/// </summary>
public class EditorViewChangedEventArgs : PropertyChangedEventArgs<IEditorView> {

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewChangedEventArgs"/> class.
	/// </summary>
	/// <param name="oldValue">The property's old value.</param>
	/// <param name="newValue">The property's new value.</param>
	public EditorViewChangedEventArgs(IEditorView? oldValue, IEditorView? newValue) : base(oldValue, newValue) { }

}
