/*
 * Moves each caret to the end of the view line holding its range's end position, collapsing every
 * range to a caret.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the caret to the end of the line.
/// </summary>
public class MoveToLineEndAction : EditActionBase
{
	/// <inheritdoc />
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		var ranges = view.Selection.Ranges.ToArray();
		for (var i = ranges.Length - 1; i >= 0; i--)
		{
			var viewLine = view.GetViewLine(ranges[i].EndPosition);
			// Virtual lines use their start position, as MoveToLineStartAction also does for them.
			if (viewLine.IsVirtualLine)
				ranges[i] = new TextPositionRange(viewLine.StartPosition);
			else
				ranges[i] = new TextPositionRange(viewLine.EndPosition);
		}
		view.Selection.SelectRanges(ranges);
	}
}
