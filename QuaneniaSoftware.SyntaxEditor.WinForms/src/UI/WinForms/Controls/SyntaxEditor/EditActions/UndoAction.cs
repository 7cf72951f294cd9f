using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions{/// <summary>
/// Represents an edit action that undoes the last text modifications.
/// </summary>
public class UndoAction : EditActionBase
	{/// <summary>
/// Determines whether the action can execute within a particular context.
/// </summary>
/// <param name="view">The view.</param>
public override bool CanExecute(IEditorView view)
		{
		if (view == null)
			throw new ArgumentNullException("view");
		
		// Requires both something to undo and a writable document, so undo is disabled while the
		// document is read-only.
		return (view.SyntaxEditor.Document.UndoHistory.CanUndo && (!view.SyntaxEditor.Document.IsReadOnly));
		}
	
	/// <summary>Executes the action.</summary>
/// <param name="view">The view.</param>
public override void Execute(IEditorView view)
		{
		if (view == null)
			throw new ArgumentNullException("view");

		// Checked again because Execute can be called without CanExecute. A read-only document is
		// then left unchanged without an error.
		if (view.SyntaxEditor.Document.IsReadOnly)
			return;
		view.SyntaxEditor.Document.UndoHistory.Undo();
		}
	}
}
