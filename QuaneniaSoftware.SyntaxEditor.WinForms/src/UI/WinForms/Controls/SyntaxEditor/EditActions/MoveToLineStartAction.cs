namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the caret to the start of the line, alternating between real line start and first non-whitespace character.
/// </summary>
public class MoveToLineStartAction : EditActionBase
{
	/// <inheritdoc />
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		var ranges = view.Selection.Ranges.ToArray();
		for (var i = ranges.Length - 1; i >= 0; i--)
		{
			var range = ranges[i];
			var viewLine = view.GetViewLine(range.EndPosition);

			// Position of the first non-whitespace character, the first stop of the toggle.
			var offsetPosition = viewLine.CharacterIndexToPosition(viewLine.FirstNonWhitespaceCharacterIndex);
			// A caret already at the first non-whitespace character, or on a virtual line, goes to
			// the real line start; any other caret goes to that character.
			if (viewLine.IsVirtualLine || range.EndPosition == offsetPosition)
			{
				ranges[i] = new TextPositionRange(new TextPosition(viewLine.StartPosition, true));
			}
			else
			{
				ranges[i] = new TextPositionRange(new TextPosition(offsetPosition, true));
			}
		}
		view.Selection.SelectRanges(ranges);
	}
}
