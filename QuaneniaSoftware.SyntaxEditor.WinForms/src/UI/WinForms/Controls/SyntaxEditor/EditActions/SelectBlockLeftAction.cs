namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Implements an action that moves the caret to the left using block selection.
/// </summary>
public class SelectBlockLeftAction : EditActionBase {
	/// <summary>
	/// Moves only the end position one character left while the start stays anchored, keeping block
	/// mode.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only allow if the concrete view is in block selection mode
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.Block))
			return;

		// Crossing a line boundary is disallowed, so at column zero the end stays on the same line
		// instead of wrapping to the previous one.
		view.Selection.SelectRange(
			new TextPositionRange(
				view.Selection.StartPosition, 
				view.PositionFinder.GetPositionForCharacterDelta(
					view.Selection.EndPosition,
					-1,
					false,
					true
				)
			),
			SelectionModes.Block
		);
	}
}
