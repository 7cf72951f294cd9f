namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the caret to the current end of the document.
/// </summary>
public class MoveToDocumentEndAction : EditActionBase
{
	/// <inheritdoc />
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		// The snapshot length is the offset just past the last character.
		view.Selection.StartOffset = view.CurrentSnapshot.Length;
	}
}
