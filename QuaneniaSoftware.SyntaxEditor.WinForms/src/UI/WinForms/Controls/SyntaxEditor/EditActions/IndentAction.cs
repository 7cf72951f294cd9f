/*
 * Indents text as one tracked text change and recomputes the selection afterwards. Block
 * selections get indent fill inserted at each line's left edge, after any virtual-space padding,
 * and the block shifts by the counts on its first and last lines. Other ranges either get an
 * indent string at the start of each covered line or, for a single-line range without line indent,
 * have their text replaced by fill. The fill is a tab unless the document auto-converts tabs to
 * spaces. Execute uses line indent, and InsertTabStopOrIndentAction calls ApplyTextChange with
 * false.
 */
using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class IndentAction : EditActionBase
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public IndentAction()
		{ }

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="text">The text of the edit action.</param>
		protected IndentAction(string text)
			: base(text)
		{ }

		/// <summary>
		/// Returns a string used for indent fill.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> in which the action is to be performed.</param>
		/// <param name="offset">The offset of the insertion point or -1 to indicate an indenting operation is not relative to a specific character position.</param>
		/// <returns>A string used for indent fill.</returns>
		private static string GetIndentString(
			IEditorView? view,
			int offset)
		{
			// With offset -1 the fill is a full TabSize of spaces. Otherwise it reaches the next
			// tab stop from the column at offset, so TabSize 4 at column 5 gives 3 spaces. A null
			// view yields a tab.
			if (view?.SyntaxEditor.Document.AutoConvertTabsToSpaces == true)
			{
				if (offset == -1)
					return new string(' ', view.SyntaxEditor.Document.TabSize);
                
				var position = view.OffsetToPosition(offset);
				return new string(' ', view.SyntaxEditor.Document.TabSize - (view.GetCharacterColumn(position) % view.SyntaxEditor.Document.TabSize));
			}

			return "\t";
		}

		internal static void ApplyTextChange(IEditorView? view, bool isLineIndent)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// Every insert below uses offsets or positions computed before the change, together
			// with the Track offset delta set here.
			var textChange = view.CurrentSnapshot.CreateTextChange(
				TextChangeTypes.Indent,
				new EditorViewTextChangeOptions(view)
				{
					CheckReadOnly = true,
					OffsetDelta = TextChangeOffsetDelta.Track,
				});

			if (view.Selection.Mode == SelectionModes.Block)
			{
				// Block selections are a collection of text ranges (one per line), work on it accordingly

				var selectionRange = view.Selection.PositionRange;
				// The original orientation decides which line's insertion count shifts which end
				// of the block afterwards.
				var isNormalized = selectionRange.IsNormalized;
				// The loop steps one view line per character index range, starting at the
				// selection's first position.
				var tempViewLine = view.GetViewLine(selectionRange.FirstPosition);

				var characterIndexRanges = view.GetCharacterIndexRanges(selectionRange);
				var perLineInsertionCount = new int[characterIndexRanges.Count];
				for (var i = 0; i < characterIndexRanges.Count; i++)
				{
					var characterIndexRange = characterIndexRanges[i];
					var tempViewLinePosition = tempViewLine.CharacterIndexToPosition(characterIndexRange.Min);
					var virtualFillCharactersLength = 0;
					var virtualFillString = view.GetVirtualCharacterFillString(tempViewLinePosition, true);
					if (!string.IsNullOrEmpty(virtualFillString))
						virtualFillCharactersLength = virtualFillString.Length - (tempViewLinePosition.Character - tempViewLine.EndPosition.Character);
					
					var indentFill = "\t";
					if (view.SyntaxEditor.Document.AutoConvertTabsToSpaces)
					{
						var fillEndPosition = new TextPosition(tempViewLinePosition.Line, tempViewLinePosition.Character + virtualFillString.Length, false);
						// The space count is measured from the column after the virtual fill, so
						// the indent lands on a tab stop.
						indentFill = new string(' ', view.SyntaxEditor.Document.TabSize - (view.GetCharacterColumn(fillEndPosition) % view.SyntaxEditor.Document.TabSize));
					}

					perLineInsertionCount[i] = virtualFillCharactersLength + indentFill.Length;
					var tempViewLineOffset = view.PositionToOffset(tempViewLinePosition);
					textChange.InsertText(tempViewLineOffset, virtualFillString + indentFill);
					
					// Move to the next line for the next inserted text
					tempViewLine = tempViewLine.NextLine;
				}

				// For example, with counts [4, 2] a normalized block moves its start character by
				// 4 and its end by 2; a reversed block swaps which count goes to which end.
				if (isNormalized)
				{
					selectionRange =
						new TextPositionRange(
							selectionRange.StartPosition.Line,
							selectionRange.StartPosition.Character + perLineInsertionCount.First(),
							selectionRange.EndPosition.Line,
							selectionRange.EndPosition.Character + perLineInsertionCount.Last());
				}
				else
				{
					selectionRange =
						new TextPositionRange(
							selectionRange.StartPosition.Line,
							selectionRange.StartPosition.Character + perLineInsertionCount.Last(),
							selectionRange.EndPosition.Line,
							selectionRange.EndPosition.Character + perLineInsertionCount.First());
				}

				textChange.PostSelectionPositionRanges = TextPositionRange.CreateCollection(selectionRange, true);
				textChange.Apply();
				return;
			}

			// Regular selection

			var indentString = GetIndentString(view, -1);

			var preBufferVersion = view.CurrentSnapshot;
			var selectedPositionRanges = view.Selection.Ranges.ToArray();
			// maxIndentedLine records the highest line already indented by an earlier range, so a
			// line shared by two ranges is indented once. indentOffsetAdjustment is the character
			// shift on that line.
			var maxIndentedLine = -1;
			var indentOffsetAdjustment = 0;
			for (var i = 0; i < selectedPositionRanges.Length; i++)
			{
				var selectedPositionRange = selectedPositionRanges[i];
				var startLine = selectedPositionRange.FirstPosition.Line;
				var endLine = selectedPositionRange.LastPosition.Line;
				var isOnSingleLine = startLine == endLine;
				var normalizedPositionRange = selectedPositionRange.NormalizedTextPositionRange;
				var normalizedTextRange = preBufferVersion.PositionRangeToTextRange(normalizedPositionRange);

				// The normalized range is remapped through visible offsets from the collapsed
				// region manager. If the result ends at character 0 of a later line, that line is
				// not indented.
				if ((!isOnSingleLine) && (!normalizedTextRange.IsZeroLength))
				{
					// Grab the visible text range
					var visibleStartOffset = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(preBufferVersion, normalizedTextRange.StartOffset), false);
					var visibleEndOffset = normalizedTextRange.IsZeroLength
						? visibleStartOffset
						: view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(preBufferVersion, normalizedTextRange.EndOffset), true);
					normalizedPositionRange = preBufferVersion.TextRangeToPositionRange(new TextRange(visibleStartOffset, visibleEndOffset));
					startLine = normalizedPositionRange.StartPosition.Line;
					endLine = normalizedPositionRange.EndPosition.Line;
					if ((startLine < endLine) &&
						(normalizedPositionRange.EndPosition.Character == 0))
						endLine--;
				}

				// Check if we're just indenting a single line or if we're doing all lines
				if (isLineIndent || (!isOnSingleLine))
				{
					// If an earlier range already indented this start line, startLine++ skips it
					// to avoid a double indent.
					if (maxIndentedLine < startLine)
					{
						maxIndentedLine = startLine;
						indentOffsetAdjustment = indentString.Length;
					}
					else
					{
						startLine++;
					}

					// The start position needs the shift before indentOffsetAdjustment is updated
					// for the end line below.
					var currentIndentOffsetAdjustment = indentOffsetAdjustment;

					for (var line = startLine; line <= endLine; line++)
					{
						var lineStartOffset = preBufferVersion.PositionToOffset(new TextPosition(line, 0, false));
						textChange.InsertText(lineStartOffset, indentString);
					}

					if (maxIndentedLine < endLine)
					{
						maxIndentedLine = endLine;
						indentOffsetAdjustment = indentString.Length;
					}

					// A start at character 0 stays at 0, so the new indent falls inside the
					// selection. The end shifts only when its own line was indented; otherwise it
					// is placed at character 0.
					selectedPositionRanges[i] = new TextPositionRange(
						new TextPosition(
							normalizedPositionRange.StartPosition.Line,
							(normalizedPositionRange.StartPosition.Character > 0)
								? normalizedPositionRange.StartPosition.Character + currentIndentOffsetAdjustment
								: 0,
							false),
						(endLine >= normalizedPositionRange.EndPosition.Line)
							? new TextPosition(
								normalizedPositionRange.EndPosition.Line,
								normalizedPositionRange.EndPosition.Character + indentOffsetAdjustment,
								false)
							: new TextPosition(normalizedPositionRange.EndPosition.Line, 0, false));
				}
				else
				{
					// In the single-line, non-line-indent case, the selected text is replaced by
					// fill aligned to its start column, and the caret goes to the end.
					var lineIndentString = GetIndentString(view, normalizedTextRange.StartOffset);
					textChange.ReplaceText(normalizedTextRange, lineIndentString);

					if (maxIndentedLine < endLine)
					{
						maxIndentedLine = endLine;
						indentOffsetAdjustment = 0;
					}

					// The net change adds up for several carets on one line. For example, 4 spaces
					// replacing 2 characters shifts later carets there by 2, and each further
					// replacement adds its own difference.
					indentOffsetAdjustment +=
						lineIndentString.Length -
						normalizedTextRange.AbsoluteLength;

					selectedPositionRanges[i] = new TextPositionRange(
						new TextPosition(
							normalizedPositionRange.EndPosition.Line,
							normalizedPositionRange.EndPosition.Character + indentOffsetAdjustment,
							false));
				}

				// Always try to preserve the anchor orientation
				if (!selectedPositionRange.IsNormalized)
					selectedPositionRanges[i] = new TextPositionRange(selectedPositionRanges[i].EndPosition, selectedPositionRanges[i].StartPosition);
			}

			// The recomputed ranges keep the original primary index.
			textChange.PostSelectionPositionRanges = TextPositionRange.CreateCollection(
				selectedPositionRanges,
				view.Selection.Ranges.PrimaryIndex);

			textChange.Apply();
		}

		/// <inheritdoc />
		public override bool CanExecute(IEditorView? view)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			return !view.SyntaxEditor.Document.IsReadOnly;
		}

		/// <inheritdoc />
		public override void Execute(IEditorView? view)
		{
			ApplyTextChange(view, true);
		}
	}
}
