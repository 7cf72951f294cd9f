/*
 * Deletes horizontal whitespace while keeping line breaks. With a bare caret, Execute measures the
 * whitespace run around it on its line and removes it or trims it to one character. With a
 * selection, DeleteWhitespace first asks HasConsecutiveWhitespace whether any range holds a run of
 * two. It then either collapses the runs in every range or strips every whitespace character. Each
 * helper moves the shared reader to its own range start before reading.
 */
#define CODE_ANALYSIS
#nullable enable

using System;
using System.Collections.Generic;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Deletes horizontal whitespace around the caret or within the selections.</summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
	public class DeleteHorizontalWhitespaceAction : EditActionBase
	{
		/// <summary>
		/// After Read the reader is one past the character, hence the delete at Offset - 1.
		/// </summary>
		private static void DeleteAllWhitespace(QuaneniaSoftware.Text.ITextBufferReader bufferReader, QuaneniaSoftware.Text.TextRange range, QuaneniaSoftware.Text.ITextChange textChange)
		{
			range.Normalize();
			bufferReader.Offset = range.StartOffset;

			while (bufferReader.Offset < range.EndOffset)
			{
				char currentChar = bufferReader.Read();
				if ((currentChar != '\n') && (char.IsWhiteSpace(currentChar)))
					textChange.DeleteText(bufferReader.Offset - 1, 1);
			}
		}
		private static bool DeleteWhitespace(QuaneniaSoftware.Text.ITextSnapshot currentSnapshot, IList<QuaneniaSoftware.Text.TextRange> textRangeList, QuaneniaSoftware.Text.ITextChangeOptions options)
		{
			options.OffsetDelta = QuaneniaSoftware.Text.TextChangeOffsetDelta.SequentialOnly;
			QuaneniaSoftware.Text.ITextChange textChange = currentSnapshot.CreateTextChange(QuaneniaSoftware.Text.TextChangeTypes.Delete, options);
			QuaneniaSoftware.Text.ITextBufferReader bufferReader = currentSnapshot.GetReader(0).BufferReader;

			// Collapse mode applies to all ranges once any range has a run of two. A later
			// invocation, finding no pairs, then deletes each remaining whitespace character.
			bool isZeroLength = false;
			foreach (QuaneniaSoftware.Text.TextRange textRange in textRangeList)
			{
				isZeroLength |= HasConsecutiveWhitespace(bufferReader, textRange);
				if (isZeroLength)
					break;
			}
			if (isZeroLength)
			{
				// Collapse whitespace runs
				foreach (QuaneniaSoftware.Text.TextRange textRange in textRangeList)
					CollapseWhitespace(bufferReader, textRange, textChange);
			}
			else
			{
				// Delete every whitespace character
				foreach (QuaneniaSoftware.Text.TextRange textRange in textRangeList)
					DeleteAllWhitespace(bufferReader, textRange, textChange);
			}
         
			return textChange.Apply();
		}
		/// <summary>
		/// Returns true at the second whitespace character in a row on one line. '\n' resets the
		/// run, so whitespace on both sides of a break does not count.
		/// </summary>
		private static bool HasConsecutiveWhitespace(QuaneniaSoftware.Text.ITextBufferReader bufferReader, QuaneniaSoftware.Text.TextRange range)
		{
			range.Normalize();
			bufferReader.Offset = range.StartOffset;
			bool previousWhitespace = false;

			while (bufferReader.Offset < range.EndOffset)
			{
				char currentChar = bufferReader.Read();
				if (currentChar == '\n')
					previousWhitespace = false;
				else if (char.IsWhiteSpace(currentChar))
				{
					if (previousWhitespace)
						return true;
					previousWhitespace = true;
				}
				else
					previousWhitespace = false;
			}
			return false;
		}

		private static void CollapseWhitespace(QuaneniaSoftware.Text.ITextBufferReader bufferReader, QuaneniaSoftware.Text.TextRange range, QuaneniaSoftware.Text.ITextChange textChange)
		{
			range.Normalize();
			bufferReader.Offset = range.StartOffset;
			bool isWhitespace = false;
			int selectionStart = bufferReader.Offset;
			bool isAtLineStart = true;

			while (bufferReader.Offset < range.EndOffset)
			{
				// A run ends at the next non-whitespace character or '\n'. By then the reader is
				// one past that character, which is why the length subtracts 1.
				char currentChar = bufferReader.Read();
				if ((currentChar != '\n') && (char.IsWhiteSpace(currentChar)))
				{
					isWhitespace = true;
					continue;
				}

				if (isWhitespace)
				{
					int whitespaceLength = bufferReader.Offset - 1 - selectionStart;
					// Runs at a line start, or right before '\n', are deleted. The range start
					// counts as a line start even in mid-line. Inner runs longer than one are
					// replaced with the EncodedStrings.Get(4492) text; in "a   b" the run of
					// length 3 is replaced.
					if ((isAtLineStart) || (currentChar == '\n'))
					{
						// Remove leading and trailing whitespace
						textChange.DeleteText(selectionStart, whitespaceLength);
					}
					else if (whitespaceLength > 1)
					{
						// Collapse inner whitespace
						textChange.ReplaceText(selectionStart, whitespaceLength, QuaneniaSoftware.Internal.EncodedStrings.Get(4492));
					}
				}

				isAtLineStart = (currentChar == '\n');
				isWhitespace = false;
				selectionStart = bufferReader.Offset;
			}

			// A run still open at the range end is deleted as trailing whitespace.
			if (isWhitespace)
				textChange.DeleteText(selectionStart, bufferReader.Offset - selectionStart);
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

			// A bare caret scans backward and then forward from its offset. Each scan stops at the
			// line boundary or at the first non-whitespace character.
			if ((view.Selection.Ranges.Count <= 1) && (view.Selection.Length <= 0))
			{
				// No selection, do a horizontal delete from the offset forwards and backwards
				int startOffset = view.Selection.EndOffset;
				int endOffset = startOffset;
				QuaneniaSoftware.Text.ITextSnapshotReader snapshotReader = view.CurrentSnapshot.GetReader(startOffset);

				while (snapshotReader.IsAtSnapshotLineStart == false)
				{
					if (char.IsWhiteSpace(snapshotReader.PeekCharacterReverse()))
					{
						snapshotReader.ReadCharacterReverse();
						startOffset = snapshotReader.Offset;
					}
					else
						break;
				}
				bool atLineStart = snapshotReader.IsAtSnapshotLineStart;

				snapshotReader.Offset = endOffset;
				while (snapshotReader.IsAtSnapshotLineEnd == false)
				{
					if (char.IsWhiteSpace(snapshotReader.PeekCharacter()))
					{
						snapshotReader.ReadCharacter();
						endOffset = snapshotReader.Offset;
					}
					else
						break;
				}
				bool atLineEnd = snapshotReader.IsAtSnapshotLineEnd;

				if (startOffset >= endOffset)
					return;

				QuaneniaSoftware.Text.TextRange deleteRange;
				// A run touching the line start or end is deleted whole. An inner run keeps its
				// first character, so "a   b" loses two spaces. A one-character inner run is left
				// alone.
				if ((atLineEnd) || (atLineStart))
					deleteRange = new QuaneniaSoftware.Text.TextRange(startOffset, endOffset);
				else if ((endOffset - startOffset) <= 1)
					return;
				else
					deleteRange = new QuaneniaSoftware.Text.TextRange(startOffset + 1, endOffset);

				view.SyntaxEditor.Document.DeleteText(QuaneniaSoftware.Text.TextChangeTypes.Delete, deleteRange.FirstOffset, deleteRange.AbsoluteLength, new EditorViewTextChangeOptions(view) { CheckReadOnly = true });
			}
			else
			{
				using (view.Selection.CreateBatch())
				{
					IEditorViewSelectionState editorViewSelectionState = view.Selection.CaptureState();
					// The selection state is restored only when Apply reports success.
					if (DeleteWhitespace(view.CurrentSnapshot, view.Selection.GetTextRanges(), new EditorViewTextChangeOptions(view) { CheckReadOnly = true }))
						editorViewSelectionState.Restore();
				}
			}
		}
	}
}
