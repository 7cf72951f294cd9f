namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the caret to the start of the document.
/// </summary>
public class MoveToDocumentStartAction : EditActionBase
{
	/// <inheritdoc />
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		// Offset 0 is always the first position, even in an empty document.
		view.Selection.StartOffset = 0;
	}
}
