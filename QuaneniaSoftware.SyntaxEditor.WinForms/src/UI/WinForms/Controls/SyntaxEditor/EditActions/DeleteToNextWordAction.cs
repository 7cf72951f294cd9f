using System.Linq;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action that deletes the selected text or deletes up to the next word.
	/// </summary>
	public class DeleteToNextWordAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Returns a value indicating whether the action can currently be executed on the specified target.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> object that represents the target to check.</param>
		/// <returns>
		/// <b>true</b> if the action can be executed; otherwise, <b>false</b>.
		/// </returns>
		public override bool CanExecute(IEditorView? view) {
			// A null view is rejected rather than reported as not executable.
			if (view == null) throw new System.ArgumentNullException("view");
			return (!view.SyntaxEditor.Document.IsReadOnly);
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> object.</param>
		/// <exception cref="System.ArgumentNullException">
		/// view
		/// </exception>
		public override void Execute(IEditorView? view) {
			if (view == null) throw new System.ArgumentNullException("view");

			using (view.Selection.CreateBatch()) {
				// Get the word finder
				QuaneniaSoftware.Text.IWordBreakFinder wordBreakFinder = view.SyntaxEditor.Document.Language.GetWordBreakFinder() ?? new QuaneniaSoftware.Text.Implementation.DefaultWordBreakFinder();

				// Create a dictionary of replacement range indices keyed by the position at the end of the selection
				System.Collections.Generic.Dictionary<QuaneniaSoftware.Text.TextPosition, System.Int32>? dictionaryReplacementRangeIndexByEndPosition = null;

				// Create a set of replacement ranges: This is easier because the selection ranges may have changed after
				//   the change is applied
				QuaneniaSoftware.Text.TextPositionRange[] replacementRanges = view.Selection.Ranges.ToArray();

				// Track whether any range changed and whether any text must be deleted
				bool rangesChanged = false;
				bool deleteSelectedText = false;
				// Walks the ranges from last to first; each zero-length range gets its own
				// replacement while the array keeps the original order and count.
				for (int index = replacementRanges.Length - 1; index >= 0; index--) {
					QuaneniaSoftware.Text.TextPositionRange selectionRange = replacementRanges[index];

					if (!selectionRange.IsZeroLength) {
						// A single-line selection that starts in virtual space collapses to its start
						if ((selectionRange.Lines == 1) && view.IsVirtualCharacter(selectionRange.FirstPosition, true)) {
							replacementRanges[index] = new QuaneniaSoftware.Text.TextPositionRange(selectionRange.FirstPosition);
							rangesChanged = true;
						}
						else
							deleteSelectedText = true;
						// A non-empty selection is deleted as it stands, so no entry is added to
						// the end-position lookup for it.
						continue;
					}

					QuaneniaSoftware.Text.ITextSnapshot snapshot = view.CurrentSnapshot;
					int offset = snapshot.PositionToOffset(selectionRange.EndPosition);
					if (view.IsVirtualCharacter(selectionRange.EndPosition, true)) {
						// At or beyond the end of the text there is no next word, so the caret
						// range is left as it is and nothing is deleted for it.
						if (offset < snapshot.Length) {
							// Find the next word start, skipping collapsed regions
							int start = wordBreakFinder.FindNextWordStart(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, offset));
							// The end is never before the word start and never past the snapshot
							// length; a word start inside a collapsed region is moved out to its
							// visible offset.
							int end = System.Math.Min(snapshot.Length, System.Math.Max(start, view.CollapsedRegionManager.GetVisibleOffset(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, start), true)));

							// Include a following whitespace character
							if (char.IsWhiteSpace(view.CurrentSnapshot[end]))
								end++;

							replacementRanges[index] = new QuaneniaSoftware.Text.TextPositionRange(selectionRange.EndPosition, snapshot.OffsetToPosition(end));
							rangesChanged = true;
							deleteSelectedText = true;
						}
					}
					else {
						// Find the next word start, skipping collapsed regions
						int start = wordBreakFinder.FindNextWordStart(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, offset));
						int end = System.Math.Min(snapshot.Length, System.Math.Max(start, view.CollapsedRegionManager.GetVisibleOffset(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, start), true)));

						// Include a following whitespace character
						if (char.IsWhiteSpace(view.CurrentSnapshot[end]))
							end++;

						// In real text the deletion runs from the caret offset to the computed
						// end, converted back to positions.
						replacementRanges[index] = snapshot.TextRangeToPositionRange(new QuaneniaSoftware.Text.TextRange(offset, end));
						rangesChanged = true;
						deleteSelectedText = true;
					}

					if (dictionaryReplacementRangeIndexByEndPosition == null)
						dictionaryReplacementRangeIndexByEndPosition = new System.Collections.Generic.Dictionary<QuaneniaSoftware.Text.TextPosition, System.Int32>();
					// Keyed by the caret's end position so the zero-length adjust delegate can map
					// each caret back to its computed deletion range.
					dictionaryReplacementRangeIndexByEndPosition[selectionRange.EndPosition] = index;
				}

				// Add a delegate that returns an alternative range
				System.Func<QuaneniaSoftware.Text.TextPosition, QuaneniaSoftware.Text.TextPositionRange> zeroLengthEditRangeAdjustFunc = (position) => {
					if (dictionaryReplacementRangeIndexByEndPosition != null) {
						System.Int32 replacementRangeIndex;
						if (dictionaryReplacementRangeIndexByEndPosition.TryGetValue(position, out replacementRangeIndex)) {
							return replacementRanges[replacementRangeIndex];
						}
					}
					// A position with no entry maps to an empty range there, so nothing is deleted
					// for it.
					return new QuaneniaSoftware.Text.TextPositionRange(position);
				};

				// Add a delegate that returns an alternative range
				System.Func<ITextViewLine, QuaneniaSoftware.Text.Utility.Range, QuaneniaSoftware.Text.Utility.Range> blockEditRangeAdjustFunc = (viewLine, characterRange) => {
					if (viewLine != null) {
						// Is the selection position virtual character?
						if (!viewLine.IsVirtualCharacter(characterRange.Max, true)) {
							// Only a block-edit column that is not in virtual space is widened to
							// the next word start; otherwise the character range stays as given.
							int startOffset = viewLine.CharacterIndexToOffset(characterRange.Max);
							int nextWordStartOffset = wordBreakFinder.FindNextWordStart(new QuaneniaSoftware.Text.TextSnapshotOffset(view.CurrentSnapshot, startOffset));
							return new QuaneniaSoftware.Text.Utility.Range(characterRange.Min, viewLine.OffsetToCharacterIndex(nextWordStartOffset));
						}
					}
					return characterRange;
				};

				// Deletion takes priority; the reset selection is used only when every change was
				// a collapse of a virtual-space selection.
				if (deleteSelectedText) {
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions changeOptions = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions(view) {
						CanApplyToMultipleSelections = true,
						CheckReadOnly = true,
						BlockEditRangeAdjustFunc = blockEditRangeAdjustFunc,
						ZeroLengthEditRangeAdjustFunc = zeroLengthEditRangeAdjustFunc,
					};
					view.DeleteSelectedText(QuaneniaSoftware.Text.TextChangeTypes.Delete, changeOptions);
				}
				else if (rangesChanged) {
					// Reset selections
					view.Selection.SelectRanges(replacementRanges);
				}
			}
		}
	}
}
