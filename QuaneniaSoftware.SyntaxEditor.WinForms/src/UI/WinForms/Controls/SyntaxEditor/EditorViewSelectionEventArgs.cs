namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using System;

/// <summary>
/// Represents the event data of a change to the selection of an <see cref="IEditorView"/>.
/// </summary>
public class EditorViewSelectionEventArgs : EventArgs {

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewSelectionEventArgs"/> class.
	/// </summary>
	/// <param name="view">The <see cref="IEditorView"/> whose selection changed.</param>
	public EditorViewSelectionEventArgs(IEditorView view) {
		this.View = view;
	}

	/// <summary>
	/// Gets the <see cref="IEditorView"/> whose selection changed.
	/// </summary>
	public IEditorView View { get; private set; }

}
