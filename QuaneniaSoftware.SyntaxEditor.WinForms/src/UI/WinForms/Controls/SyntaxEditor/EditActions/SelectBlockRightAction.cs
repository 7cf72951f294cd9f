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
/// Adjusts the current block selection by one character to the right.
/// </summary>
public class SelectBlockRightAction : EditActionBase {
	/// <summary>
	/// Moves only the end position one character right while the start stays anchored, keeping
	/// block mode.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only allow if the concrete view is in block selection mode
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.Block))
			return;

		// Crossing a line boundary is disallowed, so at a line end the end does not wrap to the
		// next line.
		view.Selection.SelectRange(
			new TextPositionRange(
				view.Selection.StartPosition, 
				view.PositionFinder.GetPositionForCharacterDelta(
					view.Selection.EndPosition,
					1,
					false,
					true
				)
			),
			SelectionModes.Block
		);
	}
}
