/*
 * Removes line comments from the lines covered by the selection, using the line commenter the
 * document's language supplies.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Uncomments one or more selected lines.
/// </summary>
public class UncommentLinesAction : EditActionBase
{
	/// <inheritdoc/>
	public override Boolean CanExecute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		var document = view.SyntaxEditor.Document;
		// The action is offered only when the document exists, is writable, and its language has a
		// line commenter.
		if ((document == null) || (document.IsReadOnly))
			return false;
		var language = document.Language;
		if (language == null)
			return false;
		return (language.GetLineCommenter() != null);
	}

	/// <inheritdoc/>
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		var document = view.SyntaxEditor.Document;
		if (document == null)
			return;
		var language = document.Language;
		if (language == null)
			return;
		var lineCommenter = language.GetLineCommenter();
		if (lineCommenter == null)
			return;
		// Execute repeats the null checks but not the read-only one; instead it sets CheckReadOnly
		// on the change options.
		lineCommenter.Uncomment(view.CurrentSnapshot, view.Selection.Ranges, new EditorViewTextChangeOptions(view) { CheckReadOnly = true });
	}
}
