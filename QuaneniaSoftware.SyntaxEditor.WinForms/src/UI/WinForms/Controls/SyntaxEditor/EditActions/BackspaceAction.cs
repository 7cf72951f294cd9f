/*
 * Implements Backspace for each selection range of an editor view. CanExecute refuses a read-only
 * document and a lone caret at the document start. Execute works on a copy of the ranges from last
 * to first. It widens each caret back over the previous character, the spaces back to a tab stop,
 * or the preceding line break, and collapses single-line selections that lie in virtual space.
 * DeleteSelectedText then removes the text, using callbacks that return those widened ranges. When
 * nothing needs deleting, only the changed ranges are reselected.
 */
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

/// <summary>
/// Represents an <see cref="IEditAction"/> that performs an editor view backspace or back tab operation.
/// </summary>
public class BackspaceAction : EditActionBase
{
	/// <inheritdoc/>
	public override bool CanExecute(IEditorView view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));

		// Cannot execute on a read-only document
		if (view.SyntaxEditor.Document.IsReadOnly)
			return false;

		// Cannot execute when backspacing at the top left corner of the document
		if ((view.Selection.Ranges.Count == 1) && view.Selection.IsZeroLength && (view.Selection.StartPosition == TextPosition.Zero))
			return false;

		return true;
	}

	/// <inheritdoc/>
	public override void Execute(IEditorView view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));

		// Every selection change below happens while this batch is open, and the using block
		// disposes it even if an exception is thrown.
		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.None))
		{
			// If only rangesChanged ends up true, the new ranges are applied with SelectRanges and
			// no text is removed.
			var rangesChanged = false;
			var requiresDelete = false;
			// Entries are replaced in place, so each index still matches the selection range it
			// came from.
			var editRanges = view.Selection.Ranges.ToArray();
			// This map is created only when a caret is found, and it maps a caret's original
			// position to its slot in editRanges.
			Dictionary<TextPosition, int>? editRangesDictionary = null;

			for (var index = editRanges.Length - 1; index >= 0; index--)
			{
				var selection = editRanges[index];
				if (selection.IsZeroLength)
				{
					var snapshot = view.CurrentSnapshot;
					if (selection.EndPosition.Character != 0)
					{
						var currentOffset = snapshot.PositionToOffset(selection.EndPosition);
						// The start is one character back, or the collapsed-region manager's
						// visible offset if that is smaller, clamped at 0; for a caret at offset
						// 10 with visible offset 4, offsets 4 to 10 are removed.
						var previousOffset = Math.Max(0, Math.Min(currentOffset - 1, view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(snapshot, currentOffset - 1), false)));

						// Back up to the previous tab stop when within leading spaces
						if ((currentOffset - previousOffset == 1) && view.SyntaxEditor.Document.AutoConvertTabsToSpaces && view.SyntaxEditor.CanBackspaceOverSpacesToTabStop
							&& (currentOffset <= view.CurrentViewLine.FirstNonWhitespaceOffset))
							previousOffset -= view.CurrentViewLine.GetCharacterColumn(currentOffset - 1) % view.SyntaxEditor.Document.TabSize;

						// Include both halves of a surrogate pair
						if (char.IsLowSurrogate(snapshot[previousOffset]))
							previousOffset--;

						// If the tab-stop rule applied and the character before the caret is at
						// column 5 with TabSize 4, then 5 % 4 = 1 moves previousOffset back once
						// more, so two characters go.
						editRanges[index] = snapshot.TextRangeToPositionRange(new TextRange(previousOffset, currentOffset));
						rangesChanged = true;
						requiresDelete = true;
					}
					else if (selection.EndPosition.Line > 0)
					{
						// Join with the end of the previous line
						var previousLineIndex = selection.EndPosition.Line - 1;
						// The line index is clamped to the snapshot's last line, and the range
						// runs from that line's end to the caret, covering the line break.
						var previousLineLength = snapshot.Lines[Math.Min(((ICollection)snapshot.Lines).Count - 1, previousLineIndex)].Length;
						editRanges[index] = new TextPositionRange(new TextPosition(previousLineIndex, previousLineLength, false), selection.EndPosition);
						rangesChanged = true;
						requiresDelete = true;
					}

					if (editRangesDictionary == null)
						editRangesDictionary = new Dictionary<TextPosition, int>();
					// Because the loop runs backwards, two carets at the same position leave the
					// lower index in the map.
					editRangesDictionary[selection.EndPosition] = index;
				}
				else if ((selection.Lines == 1) && view.IsVirtualCharacter(selection.FirstPosition, true))
				{
					// Collapse a selection that lies in virtual space
					editRanges[index] = new TextPositionRange(selection.FirstPosition);
					rangesChanged = true;
				}
				else
					requiresDelete = true;
			}

			// For example, if only virtual-space selections collapsed or the one caret sits at the
			// document start, the text stays untouched.
			if (!requiresDelete)
			{
				if (rangesChanged)
					view.Selection.SelectRanges(editRanges);
			}
			else
			{
				var options = new EditorViewTextChangeOptions(view) { CheckReadOnly = true, CanApplyToMultipleSelections = true };
				// A position found in the map yields its widened range, and any other position
				// yields an empty range there.
				options.ZeroLengthEditRangeAdjustFunc = (position) =>
				{
					if ((editRangesDictionary != null) && editRangesDictionary.TryGetValue(position, out var rangeIndex))
						return editRanges[rangeIndex];
					else
						return new TextPositionRange(position);
				};
				// In a block edit, an empty column range is extended one character left unless it
				// starts at column 0, so 5..5 becomes 4..5, while non-empty ranges pass through
				// unchanged.
				options.BlockEditRangeAdjustFunc = (viewLine, characterRange) => {
					if ((characterRange.Length == 0) && (characterRange.Min > 0))
						characterRange = new QuaneniaSoftware.Text.Utility.Range(characterRange.Min - 1, characterRange.Max);
					return characterRange;
				};

				// This is the only step that changes text, and it applies to all selections at
				// once.
				view.DeleteSelectedText(TextChangeTypes.Delete, options);
			}
		}
	}
}
