namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Reduces the current selection to a single selection offset at the end of the selection moving in the positive horizontal direction.
/// </summary>
public class CollapseSelectionRightAction : EditActionBase {
	/// <summary>
	/// Enabled only when at least one range spans text; if every range is already a bare caret
	/// there is nothing to collapse.
	/// </summary>
	public override bool CanExecute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// With an empty range collection Any returns false, so the action is disabled.
		return view.Selection.Ranges.Any(
			(pr) => !pr.IsZeroLength
		);
	}
	
	/// <summary>
	/// Each range becomes a zero-length range at its last position, so a multi-range selection
	/// stays multi-range with one caret per former range.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));
		// The ranges are copied with ToArray before SelectRanges replaces them, so the collection
		// is not changed while it is being enumerated.
		view.Selection.SelectRanges(
			view.Selection.Ranges.ToArray().Select((sr) => new TextPositionRange(sr.LastPosition))
		);
	}
}
