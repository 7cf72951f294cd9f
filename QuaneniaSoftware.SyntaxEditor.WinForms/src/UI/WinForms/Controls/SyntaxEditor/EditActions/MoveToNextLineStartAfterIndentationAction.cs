using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Linq;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Moves cursor the start of the next line, accounting for indentation.</summary>
	public class MoveToNextLineStartAfterIndentationAction : EditActionBase
	{
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
			for (var index = ranges.Length - 1; index >= 0; index--)
			{
				// The line delta is taken from the range end, so in a multi-line selection the
				// move is relative to its last position.
				ITextViewLine viewLine = view.GetViewLine(view.PositionFinder.GetPositionForLineDelta(ranges[index].EndPosition, 1));
				if (viewLine.IsVirtualLine)
					ranges[index] = new TextPositionRange(new TextPosition(viewLine.StartPosition, true));
				else
					ranges[index] = new TextPositionRange(new TextPosition(viewLine.CharacterIndexToPosition(viewLine.FirstNonWhitespaceCharacterIndex), true));
			}
			view.Selection.SelectRanges(ranges);
		}
	}
}
