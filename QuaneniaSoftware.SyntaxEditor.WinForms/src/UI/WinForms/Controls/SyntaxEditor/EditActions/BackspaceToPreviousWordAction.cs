/*
 * Implements backspace-to-previous-word for each selection range of an editor view. It takes the
 * plain backspace path, but the deletion start comes from a word-break finder. CanExecute refuses
 * read-only documents and a lone caret at the document start. Execute replaces each caret with a
 * range reaching back to the previous word start, or to the previous line's end at column 0. It
 * also collapses single-line virtual-space selections and records each caret's index by position.
 * DeleteSelectedText then deletes, with one callback supplying the caret ranges and another
 * pulling block columns back to word starts.
 */
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

/// <summary>
/// Represents an <see cref="IEditAction"/> that backspaces to the previous word in a document.
/// </summary>
public class BackspaceToPreviousWordAction : EditActionBase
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
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public override void Execute(IEditorView view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
	
		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.None))
		{
			var rangesChanged = false;
			var requiresDelete = false;
			var editRanges = view.Selection.Ranges.ToArray();
			// A null finder from the language falls back to DefaultWordBreakFinder, so both the
			// loop and the block callback always have one to share.
			var wordBreakFinder = view.SyntaxEditor.Document.Language.GetWordBreakFinder() ?? new DefaultWordBreakFinder();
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
						// The finder alone decides where the preceding word begins, relative to
						// the caret's offset.
						var wordStartOffset = wordBreakFinder.FindPreviousWordStart(new TextSnapshotOffset(snapshot, currentOffset));
						// The smaller of the word start and its visible offset is used, clamped at
						// 0; for a caret at 20 with word start 14, offsets 14 to 20 are removed.
						var previousOffset = Math.Max(0, Math.Min(wordStartOffset, view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(snapshot, wordStartOffset), false)));

						// Include both halves of a surrogate pair
						if (char.IsLowSurrogate(snapshot[previousOffset]))
							previousOffset--;

						editRanges[index] = snapshot.TextRangeToPositionRange(new TextRange(previousOffset, currentOffset));
						rangesChanged = true;
						requiresDelete = true;
					}
					else if (selection.EndPosition.Line > 0)
					{
						// Join with the end of the previous line
						var previousLineIndex = selection.EndPosition.Line - 1;
						// Clamping the index keeps the lookup inside the snapshot's line list, and
						// the resulting range removes the line break before the caret.
						var previousLineLength = snapshot.Lines[Math.Min(((ICollection)snapshot.Lines).Count - 1, previousLineIndex)].Length;
						editRanges[index] = new TextPositionRange(new TextPosition(previousLineIndex, previousLineLength, false), selection.EndPosition);
						rangesChanged = true;
						requiresDelete = true;
					}

					if (editRangesDictionary == null)
						editRangesDictionary = new Dictionary<TextPosition, int>();
					// When carets share a position, the lowest index wins, since it is written
					// last.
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

			// Text is left alone when every range only collapsed or stayed put.
			if (!requiresDelete)
			{
				if (rangesChanged)
					view.Selection.SelectRanges(editRanges);
			}
			else
			{
				var options = new EditorViewTextChangeOptions(view) { CanApplyToMultipleSelections = true, CheckReadOnly = true };
				// This callback hands back the word-sized range stored for a caret position, or an
				// empty range where none was stored.
				options.ZeroLengthEditRangeAdjustFunc = (position) =>
				{
					if ((editRangesDictionary != null) && editRangesDictionary.TryGetValue(position, out var rangeIndex))
						return editRanges[rangeIndex];
					else
						return new TextPositionRange(position);
				};
				options.BlockEditRangeAdjustFunc = (viewLine, characterRange) => {
					// Unlike plain backspace, this also reshapes non-empty column ranges, whenever
					// a view line exists and Min is past column 0.
					if ((viewLine != null) && (characterRange.Min > 0))
					{
						// The column is converted to a document offset so the finder can scan
						// snapshot text, and the result is converted back to a column on the same
						// line.
						var offset = viewLine.CharacterIndexToOffset(characterRange.Min);
						var previousOffset = wordBreakFinder.FindPreviousWordStart(new QuaneniaSoftware.Text.TextSnapshotOffset(view.CurrentSnapshot, offset));
						// For example, Min 8 on a line whose previous word begins at character 3
						// gives 3..Max, with Max kept.
						characterRange = new QuaneniaSoftware.Text.Utility.Range(viewLine.OffsetToCharacterIndex(previousOffset), characterRange.Max);
					}
					// With a null view line or Min 0, the range comes back unchanged.
					return characterRange;
				};

				// All selections are deleted in one call that uses the adjusted ranges.
				view.DeleteSelectedText(TextChangeTypes.Delete, options);
			}
		}
	}
}
