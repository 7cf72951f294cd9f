/*
 * Moves every caret to the start of the previous word. On real lines the language's word break
 * finder, or a default one, finds the word start. On a virtual line the caret moves one column
 * left.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Linq;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Moves cursor to the start of the previous word.</summary>
	public class MoveToPreviousWordAction : EditActionBase
	{
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
			// Without a language-specific finder, DefaultWordBreakFinder is used.
			IWordBreakFinder wordBreakFinder = view.SyntaxEditor.Document.Language.GetWordBreakFinder() ?? new DefaultWordBreakFinder();
			for (var index = ranges.Length - 1; index >= 0; index--)
			{
				TextPosition position = ranges[index].EndPosition;
				// On a virtual line at column 0 nothing matches, so that range keeps its original
				// value, including any selection extent.
				if (!view.IsVirtualLine(position.Line))
				{
					var caretOffset = view.PositionToOffset(position);
					var wordStartOffset = wordBreakFinder.FindPreviousWordStart(new TextSnapshotOffset(view.CurrentSnapshot, caretOffset));
					// Unlike the next-word move, the visible-offset lookup is always called with
					// false here.
					wordStartOffset = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(view.CurrentSnapshot, wordStartOffset), false);
					ranges[index] = new TextPositionRange(view.OffsetToPosition(wordStartOffset));
				}
				else if (position.Character > 0)
					ranges[index] = new TextPositionRange(new TextPosition(position.Line, position.Character - 1));
			}
			// All rebuilt ranges are applied together.
			view.Selection.SelectRanges(ranges);
		}
	}
}
