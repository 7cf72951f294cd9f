/*
 * Replaces tab characters with spaces as one tracked text change. Execute picks the ranges: the
 * selection's ranges when text is selected, otherwise the line holding the caret. CreateTextChange
 * builds the change and runs ConvertTextRangeTabsToSpaces over each range with one shared buffer
 * reader. That method computes a column-aligned run of spaces for each group of tabs. Execute then
 * applies the change and restores the selection or caret.
 */
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class ConvertTabsToSpacesAction : EditActionBase
	{
		/// <summary>
		/// Reads the range forward, tracking a column, and queues one replacement per run of
		/// consecutive tabs. The column starts at 0 at the range start, not the line start, so a
		/// range beginning mid-line aligns its first tab stops relative to itself.
		/// </summary>
		private static void ConvertTextRangeTabsToSpaces(
			ITextBufferReader reader,
			TextRange textRange,
			ITextChange textChange,
			int tabSize,
			bool skipNonWhitespaceCharacters)
		{
			// Normalizing makes StartOffset no greater than EndOffset, so the forward loop also
			// works for a reversed selection.
			textRange.Normalize();
			reader.Offset = textRange.StartOffset;

			var column = 0;

			// Check each character until the end of the text range
			while (reader.Offset < textRange.EndOffset)
			{
				var currentCharacter = reader.Read();

				if (currentCharacter == '\t')
				{
					var tabOffset = reader.Offset - 1;
					// The first tab reaches the next tab stop. With tabSize 4 at column 6 that is
					// 4 - 6 % 4 = 2 spaces, and each further tab in the run adds a full tabSize,
					// so "\t\t" at column 6 becomes 6 spaces.
					var tabLength = tabSize - (column % tabSize);

					// Merge consecutive tabs into a single replacement
					while ((reader.Offset < textRange.EndOffset) &&
						(reader.Peek() == '\t'))
					{
						reader.Read();
						tabLength += tabSize;
					}

					column += tabLength;
					// The offset and length are positions in the unchanged snapshot the reader is
					// walking; CreateTextChange sets the offset delta to Track before any
					// replacement is queued.
					textChange.ReplaceText(tabOffset, reader.Offset - tabOffset, new string(' ', tabLength));
				}
				else
				{
					// Resetting on newline makes each later line of a multi-line range align its
					// tab stops from that line's start.
					if (currentCharacter == '\n')
						column = 0;
					else
					{
						column++;

						// Skip the rest of the line once a non-whitespace character is found
						if (skipNonWhitespaceCharacters && !char.IsWhiteSpace(currentCharacter))
						{
							// When skipping, only leading whitespace is converted and later tabs
							// on the line stay. The newline is left unread, so the next pass reads
							// it and resets the column.
							while ((reader.Offset < textRange.EndOffset) &&
								(reader.Peek() != '\n'))
								reader.Read();
						}
					}
				}
			}
		}

		internal static ITextChange CreateTextChange(
			ITextSnapshot snapshot,
			IList<TextRange> textRanges,
			ITextChangeOptions textChangeOptions,
			int tabSize,
			bool skipNonWhitespaceCharacters)
		{
			// This overwrites whatever OffsetDelta the caller set on the options.
			textChangeOptions.OffsetDelta = TextChangeOffsetDelta.Track;

			var textChange = snapshot.CreateTextChange(TextChangeTypes.ConvertTabsToSpaces, textChangeOptions);
			// The reader is repositioned at each range's start, so one reader serves all ranges.
			var textBufferReader = snapshot.GetReader(0).BufferReader;

			foreach (var textRange in textRanges)
				ConvertTextRangeTabsToSpaces(textBufferReader, textRange, textChange, tabSize, skipNonWhitespaceCharacters);

			return textChange;
		}

		/// <inheritdoc />
		public override bool CanExecute(IEditorView? view)
		{
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			return !view.SyntaxEditor.Document.IsReadOnly;
		}

		/// <inheritdoc />
		public override void Execute(IEditorView? view)
		{
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			// Execute always passes false for skipping, so every tab in the range is converted.
			if (view.Selection.Length > 0)
			{
				// Create the text change
				var textRanges = view.Selection.GetTextRanges();
				var textChange = CreateTextChange(view.CurrentSnapshot, textRanges, new EditorViewTextChangeOptions(view) { CheckReadOnly = true }, view.SyntaxEditor.Document.TabSize, false);

				// When Ranges is empty, the post-change selection is rebuilt from PositionRange in
				// block or normal mode; otherwise the ranges are tracked with ExpandBothEdges so
				// they grow around the widened text.
				if (view.Selection.Ranges.Count < 1)
				{
					// Apply the selection to make sure multiline selections get restored
					var isBlockSelection = view.Selection.Mode == SelectionModes.Block;
					textChange.PostSelectionPositionRanges = TextPositionRange.CreateCollection(view.Selection.PositionRange, isBlockSelection);
					textChange.Apply();
				}
				else
				{
					textChange.Apply(
						textRanges,
						view.Selection.Ranges.PrimaryIndex,
						TextRangeTrackingModes.ExpandBothEdges);
				}
			}
			else
			{
				// With no selection, the whole line containing the selection end is converted and
				// a zero-length range keeps the caret at that offset; an empty line produces no
				// change.
				var lineIndex = view.CurrentSnapshot.Lines.IndexOf(view.Selection.EndOffset);
				var line = view.CurrentSnapshot.Lines[lineIndex];
				if (line.Length > 0)
				{
					CreateTextChange(view.CurrentSnapshot, new[] { line.TextRange }, new EditorViewTextChangeOptions(view) { CheckReadOnly = true }, view.SyntaxEditor.Document.TabSize, false).Apply(
						new[] { new TextRange(view.Selection.EndOffset) },
						view.Selection.Ranges.PrimaryIndex,
						TextRangeTrackingModes.Default);
				}
			}
		}
	}
}
