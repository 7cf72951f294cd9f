/*
 * Implements forward Delete for each selection range of an editor view. CanExecute refuses
 * read-only documents and a lone caret at or past the snapshot's end. Execute scans a copy of the
 * ranges from last to first. It turns carets into ranges that reach over the next character or a
 * following collapsed region, or from virtual space through the next real character. Single-line
 * virtual-space selections collapse instead. DeleteSelectedText then removes the text through a
 * caret-to-range map and a block-column callback; if nothing needs deleting, only changed ranges
 * are reselected.
 */
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;

using System.Linq;



using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

/// <summary>
/// Represents an <see cref="IEditAction"/> that performs an editor view delete operation.
/// </summary>
public class DeleteAction : EditActionBase
{
	/// <inheritdoc/>
	public override bool CanExecute(IEditorView view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));

		// Cannot execute on a read-only document
		if (view.SyntaxEditor.Document.IsReadOnly)
			return false;

		// Only a lone caret is checked, so with several ranges the action is allowed even when
		// some carets sit at the end.
		if ((view.Selection.Ranges.Count == 1) && view.Selection.IsZeroLength)
		{
			// Cannot execute when deleting at the bottom right corner of the document
			var textRange = view.Selection.TextRange;
			// An end offset at or beyond the snapshot length means no character follows the caret.
			if (textRange.IsZeroLength && (textRange.EndOffset >= view.CurrentSnapshot.Length))
				return false;
		}

		return true;
	}

	/// <inheritdoc/>
	public override void Execute(IEditorView view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));

		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.None))
		{
			var rangesChanged = false;
			var requiresDelete = false;
			var editRanges = view.Selection.Ranges.ToArray();
			Dictionary<TextPosition, int>? editRangesDictionary = null;

			for (var index = editRanges.Length - 1; index >= 0; index--)
			{
				var selection = editRanges[index];
				if (selection.IsZeroLength)
				{
					var snapshot = view.CurrentSnapshot;
					// Both branches below measure from this offset.
					var currentOffset = snapshot.PositionToOffset(selection.EndPosition);

					if (!view.IsVirtualCharacter(selection.EndPosition, false))
					{
						// The end is at least one character ahead, or the caret's visible offset
						// if that is larger, capped at the snapshot length; for a caret at 10 with
						// visible offset 15, offsets 10 to 15 go.
						var emptyOffset = Math.Min(snapshot.Length, Math.Max(currentOffset + 1, view.CollapsedRegionManager.GetVisibleOffset(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, currentOffset), true)));

						// Include both halves of a surrogate pair
						if (UnicodeCharacterUtilityIsLowSurrogate(snapshot[emptyOffset]))
							emptyOffset++;

						// The range starts at the caret itself and covers what lies after it.
						editRanges[index] = snapshot.TextRangeToPositionRange(new TextRange(currentOffset, emptyOffset));
						rangesChanged = true;
						requiresDelete = true;
					}
					else if (currentOffset < snapshot.Length)
					{
						// Delete from the virtual position through the next character
						var nextOffset = Math.Min(snapshot.Length, Math.Max(currentOffset + 1, view.CollapsedRegionManager.GetVisibleOffset(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, currentOffset + 1), true)));

						// Include both halves of a surrogate pair
						if (UnicodeCharacterUtilityIsLowSurrogate(snapshot[nextOffset]))
							nextOffset++;

						// The range starts at the virtual position rather than at currentOffset,
						// so it spans the virtual gap plus at least one real character; for
						// currentOffset 10, nextOffset is at least 11.
						editRanges[index] = new TextPositionRange(selection.EndPosition, snapshot.OffsetToPosition(nextOffset));
						rangesChanged = true;
						requiresDelete = true;
					}

					// A virtual caret at the snapshot's end still registers here, but its range
					// stays empty.
					if (editRangesDictionary == null)
						editRangesDictionary = new Dictionary<TextPosition, int>();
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

			// For example, if only virtual-space selections collapsed, the selection is updated
			// without editing text.
			if (!requiresDelete)
			{
				if (rangesChanged)
					view.Selection.SelectRanges(editRanges);
			}
			else
			{
				var options = new EditorViewTextChangeOptions(view) { CheckReadOnly = true, CanApplyToMultipleSelections = true };
				// Each caret position maps back to its forward range, and any position not in the
				// map gets an empty range.
				options.ZeroLengthEditRangeAdjustFunc = (position) =>
				{
					if ((editRangesDictionary != null) && editRangesDictionary.TryGetValue(position, out var rangeIndex))
						return editRanges[rangeIndex];
					else
						return new TextPositionRange(position);
				};
				// In a block edit, an empty column range grows one character to the right, so 5..5
				// becomes 5..6, and non-empty ranges are unchanged.
				options.BlockEditRangeAdjustFunc = (viewLine, characterRange) => {
					if (characterRange.Length == 0)
						characterRange = new QuaneniaSoftware.Text.Utility.Range(characterRange.Min, characterRange.Max + 1);
					return characterRange;
				};

				// Text changes only here, across all selections at once.
				view.DeleteSelectedText(TextChangeTypes.Delete, options);
			}
		}
	}

	/// <summary>
	/// Both forward branches use this wrapper to test the character at the computed end offset.
	/// </summary>
	private static bool UnicodeCharacterUtilityIsLowSurrogate(char value) => char.IsLowSurrogate(value);
}
