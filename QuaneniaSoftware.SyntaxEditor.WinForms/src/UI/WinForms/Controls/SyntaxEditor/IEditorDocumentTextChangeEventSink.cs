namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a language service that is told when the text of an editor's document changes, before the editor's own events.
	/// </summary>
	public interface IEditorDocumentTextChangeEventSink {

		/// <summary>
		/// Called after the text of the editor's document changed.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">The data of the change; a sink that sets <see cref="EditorSnapshotChangedEventArgs.Handled"/> stops the later sinks.</param>
		void NotifyDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e);

		/// <summary>
		/// Called before the text of the editor's document changes.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">The data of the change, which a sink may cancel.</param>
		void NotifyDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e);

	}

}
