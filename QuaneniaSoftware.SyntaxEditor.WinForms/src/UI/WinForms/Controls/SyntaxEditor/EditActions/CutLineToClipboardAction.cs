using System;
using QuaneniaSoftware.Text;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions{/// <summary>
/// Represents an edit action that deletes the entire current line to the clipboard.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "CutLine")]
public class CutLineToClipboardAction : EditActionBase
	{/// <summary>
/// Determines whether the action can execute within a particular context.
/// </summary>
/// <param name="view">The view.</param>
public override bool CanExecute(IEditorView view)
		{
		if (view == null)
			throw new ArgumentNullException("view");

		// Cutting a line removes text, so the action is unavailable while the document is
		// read-only.
		return (!view.SyntaxEditor.Document.IsReadOnly);
		}
	
	/// <summary>
/// Executes the action.
/// </summary>
/// <param name="view">The view.</param>
/// <exception cref="ArgumentNullException"><paramref name="view"/> is a <see langword="null"/> reference.</exception>
public override void Execute(IEditorView view)
		{
		if (view == null)
			throw new ArgumentNullException("view");
		
		// Always works in full-line mode, so the whole line under the caret or spanned by the
		// selection is cut. It never appends to existing clipboard text.
		CopyToClipboardAction.DoCopy(view, false, true, true);
		}
	}
}
