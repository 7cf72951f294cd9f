/*
 * Removes whitespace-only lines, either around a lone caret or across the lines touched by the
 * selections. Execute turns the selection state into a list of whole-line ranges in ascending
 * order. It then shares one buffer reader and one delete text change across all of them, and
 * DeleteBlankLines queues a deletion for each blank line it finds. Everything runs inside a
 * selection batch, and the captured selection is restored only when something was deleted.
 */
#nullable enable

using System;
using System.Collections.Generic;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Deletes the blank lines next to the caret or within the selected lines.</summary>
	public class DeleteBlankLinesAction : EditActionBase
	{
		/// <summary>
		/// Scans the range from the reader's current offset, one line per outer pass, and leaves
		/// the reader where the scan stopped. Execute relies on that position to avoid rescanning
		/// ranges that overlap.
		/// </summary>
		private static void DeleteBlankLines(QuaneniaSoftware.Text.ITextBufferReader bufferReader, QuaneniaSoftware.Text.TextRange range, QuaneniaSoftware.Text.ITextChange textChange)
		{
			while (bufferReader.Offset < range.EndOffset)
			{
				// A line that opens with whitespace is read through to its '\n' while watching for
				// any non-whitespace character. An empty line counts here because it opens with
				// '\n' itself. Any other line is skipped with a single ReadThrough call.
				if (char.IsWhiteSpace(bufferReader.Peek()))
				{
					int startOffset = bufferReader.Offset;
					bool isBlankLine = true;
					while (bufferReader.Offset < range.EndOffset)
					{
						char currentChar = bufferReader.Read();
						if (currentChar == '\n')
							break;
						if ((isBlankLine) && (!char.IsWhiteSpace(currentChar)))
							isBlankLine = false;
					}

					// The reader now sits just past the line's '\n', or at the range end, so the
					// deletion covers the whole line and its terminator.
					if (isBlankLine)
						textChange.DeleteText(startOffset, bufferReader.Offset - startOffset);
				}
				else
					bufferReader.ReadThrough('\n', range.EndOffset);
			}
		}

		/// <inheritdoc />
		public override bool CanExecute(IEditorView view)
		{
			if (view is null) throw new ArgumentNullException(nameof(view));

			return !view.SyntaxEditor.Document.IsReadOnly;
		}

		/// <inheritdoc />

		public override void Execute(IEditorView view)
		{
			if (view is null) throw new ArgumentNullException(nameof(view));

			using (view.Selection.CreateBatch())
			{
				IEditorViewSelectionState selectionState = view.Selection.CaptureState();

				// Build a list of ranges to potentially remove
				List<QuaneniaSoftware.Text.TextRange> textRangeList = new List<QuaneniaSoftware.Text.TextRange>();
				if (selectionState.Ranges.Count == 1)
				{
					QuaneniaSoftware.Text.TextPositionRange selectionRange = selectionState.Ranges[0];
					// Only a bare caret searches outward for blank lines. A non-empty single
					// selection and multiple selections use only the lines they touch.
					if (selectionRange.IsZeroLength)
					{
						QuaneniaSoftware.Text.TextPositionRange normalizedSelectionRange = selectionState.Ranges[0];
						ITextViewLine textViewLine = view.GetViewLine(normalizedSelectionRange.StartPosition);
						QuaneniaSoftware.Text.TextRange textRange;
						// The caret line has text, so the blank run directly above it is the
						// target. If there is no previous line, or it is not blank, the action
						// ends without changes.
						if (textViewLine.FirstNonWhitespaceCharacterIndex < textViewLine.CharacterCount)
						{
							textViewLine = textViewLine.PreviousLine;
							if ((textViewLine is not null) && (textViewLine.FirstNonWhitespaceCharacterIndex == textViewLine.CharacterCount))
							{
								textRange = new QuaneniaSoftware.Text.TextRange(textViewLine.StartOffset, textViewLine.EndOffsetIncludingLineTerminator);
								while ((textViewLine is not null) && (!textViewLine.IsFirstLine))
								{
									if (textViewLine.FirstNonWhitespaceCharacterIndex == textViewLine.CharacterCount)
										textRange = new QuaneniaSoftware.Text.TextRange(textViewLine.StartOffset, textRange.EndOffset);
									else
										break;
									textViewLine = textViewLine.PreviousLine;
								}
							}
							else
								return;
						}
						else
						{
							// The caret line is blank, so the range grows downward over the
							// following blank lines. It stops before the last line, a virtual line
							// or a line with text.
							textRange = new QuaneniaSoftware.Text.TextRange(textViewLine.StartOffset, textViewLine.EndOffsetIncludingLineTerminator);
							textViewLine = textViewLine.NextLine;
							while ((textViewLine is not null) && (!textViewLine.IsLastLine) && (!textViewLine.IsVirtualLine))
							{
								if ((textViewLine is not null) && (textViewLine.FirstNonWhitespaceCharacterIndex == textViewLine.CharacterCount))
								{
									textRange = new QuaneniaSoftware.Text.TextRange(textRange.StartOffset, textViewLine.EndOffsetIncludingLineTerminator);
									textViewLine = textViewLine.NextLine;
								}
								else
									break;
							}
						}

						textRangeList.Add(textRange);
					}
					else
					{
						for (int index = 0; index < selectionState.Ranges.Count; index++)
						{
							selectionRange = selectionState.Ranges[index];

							QuaneniaSoftware.Text.TextPositionRange normalizedSelectionRange = selectionRange.NormalizedTextPositionRange;
							ITextViewLine startTextViewLine = view.GetViewLine(normalizedSelectionRange.StartPosition);
							// The end line is looked up only when the selection ends past the
							// start line. The range spans from the start line's start through the
							// end line's terminator.
							ITextViewLine endTextViewLine = ((normalizedSelectionRange.EndPosition > startTextViewLine.EndPosition) ? view.GetViewLine(normalizedSelectionRange.EndPosition) : startTextViewLine);

							QuaneniaSoftware.Text.TextRange textRange = new QuaneniaSoftware.Text.TextRange(startTextViewLine.StartOffset, endTextViewLine.EndOffsetIncludingLineTerminator);
							// Ranges covering the same lines, such as two carets on one line, are
							// added once, but only against the previous entry.
							if ((textRangeList.Count == 0) || (textRangeList[textRangeList.Count - 1] != textRange))
								textRangeList.Add(textRange);
						}
					}

				}
				else
				{
					for (int index = 0; index < selectionState.Ranges.Count; index++)
					{
						QuaneniaSoftware.Text.TextPositionRange selectionRange = selectionState.Ranges[index];

						QuaneniaSoftware.Text.TextPositionRange normalizedSelectionRange = selectionRange.NormalizedTextPositionRange;
						ITextViewLine startTextViewLine = view.GetViewLine(normalizedSelectionRange.StartPosition);
						ITextViewLine endTextViewLine = ((normalizedSelectionRange.EndPosition > startTextViewLine.EndPosition) ? view.GetViewLine(normalizedSelectionRange.EndPosition) : startTextViewLine);

						QuaneniaSoftware.Text.TextRange textRange = new QuaneniaSoftware.Text.TextRange(startTextViewLine.StartOffset, endTextViewLine.EndOffsetIncludingLineTerminator);
						if ((textRangeList.Count == 0) || (textRangeList[textRangeList.Count - 1] != textRange))
							textRangeList.Add(textRange);
					}
				}

				if (textRangeList.Count > 0)
				{
					QuaneniaSoftware.Text.ITextSnapshot currentSnapshot = view.CurrentSnapshot;
					QuaneniaSoftware.Text.ITextChange textChange = currentSnapshot.CreateTextChange(QuaneniaSoftware.Text.TextChangeTypes.Delete, new EditorViewTextChangeOptions(view) { CheckReadOnly = true, OffsetDelta = QuaneniaSoftware.Text.TextChangeOffsetDelta.SequentialOnly, });
					// The ranges come in ascending order; the reader moves to each range start
					// unless an overlapping earlier range already read past it.
					QuaneniaSoftware.Text.ITextBufferReader bufferReader = currentSnapshot.GetReader(textRangeList[0].StartOffset).BufferReader;
					foreach (QuaneniaSoftware.Text.TextRange textRange in textRangeList)
					{
						if (bufferReader.Offset < textRange.StartOffset)
							bufferReader.Offset = textRange.StartOffset;
						DeleteBlankLines(bufferReader, textRange, textChange);
					}
					// If no blank line was found, nothing is applied and the selection is left as
					// is.
					if (textChange.Operations.Count > 0)
					{
						textChange.Apply();
						selectionState.Restore();
					}
				}
			}
		}
	}
}
