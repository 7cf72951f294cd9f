using System;
using QuaneniaSoftware.Text;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions{/// <summary>
/// Represents an edit action that cuts the selected text to the clipboard.
/// </summary>
public class CutToClipboardAction : EditActionBase
	{/// <summary>
/// Initializes a new instance of the <see cref="CutToClipboardAction"/> class.
/// </summary>
public CutToClipboardAction()
		{
		}
	
/// <summary>
/// Initializes a new instance of the <see cref="CutToClipboardAction"/> class.
/// </summary>
/// <param name="text">The action's display text.</param>
protected CutToClipboardAction(string text) : base(text)
		{
		}
	
	/// <summary>
/// Gets a value specifying whether the text should be appended to the existing clipboard
/// text (if any).
/// </summary>
/// <value>If <see langword="true"/>, appends to the existing clipboard text; otherwise,
/// the clipboard text is replaced.</value>
protected virtual bool Append
		{get
			{
			// Derived actions override this to keep the existing clipboard text ahead of the cut
			// text.
			return false;
			}
			}
		
	/// <summary>
/// Determines whether the action can execute within a particular context.
/// </summary>
/// <param name="view">The view.</param>
public override bool CanExecute(IEditorView view)
		{
		if (view == null)
			throw new ArgumentNullException("view");

		// Cut removes text, so it is disabled for a read-only document.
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

		// With a single caret and no selection, DoCopy cuts the whole current line. Otherwise it
		// cuts the non-empty selected ranges.
		CopyToClipboardAction.DoCopy(view, Append, true, false);
		}
	}
}
