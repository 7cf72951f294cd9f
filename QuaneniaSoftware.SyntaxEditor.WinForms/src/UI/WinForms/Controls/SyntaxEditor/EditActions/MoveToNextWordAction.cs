/*
 * Moves every caret to the start of the next word. The carets are copied out of the selection,
 * each is replaced by a collapsed range, and all are selected again in one call. On a virtual line
 * there is no text to search, so the caret moves one column right, and only when virtual space at
 * line end is enabled.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Linq;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Moves cursor to the start of the next word.</summary>
	public class MoveToNextWordAction : EditActionBase
	{
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
			// A language without its own word break finder falls back to DefaultWordBreakFinder.
			IWordBreakFinder wordBreakFinder = view.SyntaxEditor.Document.Language.GetWordBreakFinder() ?? new DefaultWordBreakFinder();
			for (var index = ranges.Length - 1; index >= 0; index--)
			{
				TextPosition position1 = ranges[index].EndPosition;
				if (view.IsVirtualLine(position1.Line))
				{
					if (view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled && position1.Character <= int.MaxValue)
						ranges[index] = new TextPositionRange(new TextPosition(position1.Line, position1.Character + 1));
				}
				else
				{
					// Real lines go through snapshot offsets: the word finder returns an offset,
					// which is turned back into a line and character position.
					var caretOffset = view.PositionToOffset(position1);
					var wordStartOffset = wordBreakFinder.FindNextWordStart(new TextSnapshotOffset(view.CurrentSnapshot, caretOffset));
					// The word start may lie inside a collapsed outlining region, so it is mapped
					// to a visible offset. The flag is true only when the finder returned the
					// caret's own offset.
					wordStartOffset = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(view.CurrentSnapshot, wordStartOffset), caretOffset == wordStartOffset);
					ranges[index] = new TextPositionRange(view.OffsetToPosition(wordStartOffset));
				}
			}
			// Any selection extent is dropped, because each range was rebuilt from a single
			// position.
			view.Selection.SelectRanges(ranges);
		}
	}
}
