using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Tracks whether the text of a <see cref="SyntaxEditor"/>'s document changed since the document was set, and tells the
	/// editor when that changes.
	/// </summary>
	internal class DocumentTextTracker
	{
		private SyntaxEditor editor;

		/// <summary>
		/// Gets whether the document's text changed in a way that can be undone.
		/// </summary>
		public bool IsModified { get; private set; }

		/// <summary>
		/// Starts following the text changes of an editor's documents.
		/// </summary>
		/// <param name="syntaxEditor">The editor.</param>
		public void Attach(SyntaxEditor syntaxEditor)
		{
			editor = syntaxEditor;
			editor.DocumentTextChanged += (sender, e) => OnSnapshotChanged(e);
		}

		/// <summary>
		/// Takes a change of the document's text; a change without an old snapshot starts afresh with a new document.
		/// </summary>
		/// <param name="e">The data of the change.</param>
		public void OnSnapshotChanged(EditorSnapshotChangedEventArgs e)
		{
			bool wasModified = IsModified;
			IsModified = (e != null) && (e.OldSnapshot != null) && (editor?.Document != null) && editor.Document.UndoHistory.CanUndo;
			if ((editor != null) && (wasModified != IsModified))
				editor.SendDocumentIsModifiedChanged();
		}
	}
}
