using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Linq;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Moves cursor the line start, accounting for indentation.</summary>
	public class MoveToLineStartAfterIndentationAction : EditActionBase
	{
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			// Each selection range is collapsed to a caret. The array is rebuilt in place and
			// applied in one call so every range moves together.
			TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
			for (var index = ranges.Length - 1; index >= 0; index--)
			{
				ITextViewLine viewLine = view.GetViewLine(ranges[index].EndPosition);
				// A virtual line has no real characters to scan, so the caret goes to its start
				// with the virtual flag set.
				if (viewLine.IsVirtualLine)
					ranges[index] = new TextPositionRange(new TextPosition(viewLine.StartPosition, true));
				else
					ranges[index] = new TextPositionRange(new TextPosition(viewLine.CharacterIndexToPosition(viewLine.FirstNonWhitespaceCharacterIndex), false));
			}
			view.Selection.SelectRanges(ranges);
		}
	}
}
