using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action that trims trailing whitespace on selected lines.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
	public class TrimTrailingWhitespaceAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Returns a value indicating whether the action can currently be executed on the specified target.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> object that represents the target to check.</param>
		/// <returns>
		/// <b>true</b> if the action can be executed; otherwise, <b>false</b>.
		/// </returns>
		public override bool CanExecute(IEditorView? view) {
			if (view == null) throw new System.ArgumentNullException("view");
			return (!view.SyntaxEditor.Document.IsReadOnly);
		}

		/// <summary>
		/// Adds deletions of the trailing whitespace within a range to a change.
		/// </summary>
		/// <param name="reader">The reader used to scan the text.</param>
		/// <param name="range">The range to trim.</param>
		/// <param name="change">The change that receives the deletions.</param>
		private static void TrimRangeWhitespace(QuaneniaSoftware.Text.ITextBufferReader reader, QuaneniaSoftware.Text.TextRange range, QuaneniaSoftware.Text.ITextChange change) {
			// Normalize the range
			range.Normalize();

			// Find trailing whitespace
			reader.Offset = range.StartOffset;
			bool whitespaceFound = false;
			// Marks where the current whitespace run begins; reset after every non-whitespace
			// character.
			System.Int32 whitespaceStartOffset = reader.Offset;
			while (reader.Offset < range.EndOffset) {
				// Get the next character
				char ch = reader.Read();

				// A line feed ends a run instead of joining it, so whitespace is trimmed per line
				// and line breaks survive.
				if ((ch != '\n') && char.IsWhiteSpace(ch)) {
					whitespaceFound = true;
					continue;
				}

				// Delete whitespace that precedes a line break
				if (whitespaceFound && (ch == '\n'))
					change.DeleteText(whitespaceStartOffset, (reader.Offset - 1) - whitespaceStartOffset);

				whitespaceFound = false;
				whitespaceStartOffset = reader.Offset;
			} // while

			// Remove any trailing whitespace at the end
			if (whitespaceFound)
				change.DeleteText(whitespaceStartOffset, reader.Offset - whitespaceStartOffset);
		}

		/// <summary>
		/// Performs the actual trimming of whitespace.
		/// </summary>
		/// <param name="snapshot">The <see cref="QuaneniaSoftware.Text.ITextSnapshot"/> to operate on.</param>
		/// <param name="ranges">A collection of <see cref="QuaneniaSoftware.Text.TextRange"/> instances to trim.</param>
		/// <param name="changeOptions">The <see cref="QuaneniaSoftware.Text.ITextChangeOptions"/> instance to use with any changes.</param>
		/// <returns>
		/// <b>true</b> if the text actually changed; otherwise, <b>false</b>.
		/// </returns>
		internal static bool TrimWhitespace(QuaneniaSoftware.Text.ITextSnapshot snapshot, System.Collections.Generic.IList<QuaneniaSoftware.Text.TextRange> ranges, QuaneniaSoftware.Text.ITextChangeOptions changeOptions) {
			// Setup the change
			changeOptions.OffsetDelta = QuaneniaSoftware.Text.TextChangeOffsetDelta.Negative;
			// Negative offset delta lets all deletions use offsets from the original snapshot, not
			// offsets shifted by earlier deletions.
			QuaneniaSoftware.Text.ITextChange change = snapshot.CreateTextChange(QuaneniaSoftware.Text.TextChangeTypes.TrimTrailingWhitespace, changeOptions);

			// Create a reader
			QuaneniaSoftware.Text.ITextBufferReader reader = snapshot.GetReader(0).BufferReader;
			foreach (QuaneniaSoftware.Text.TextRange range in ranges)
				TrimRangeWhitespace(reader, range, change);

			// Returns whether the text changed, which callers use to decide on restoring the
			// selection.
			return change.Apply();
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

			// If there is a single empty selection, check the whitespace on the current line only (the one where the caret is)
			if ((view.Selection.Ranges.Count <= 1) && (view.Selection.Length <= 0)) {
				// A single caret trims only its own line, and an empty line creates no change at
				// all.
				QuaneniaSoftware.Text.ITextSnapshotLine lineToCheck = view.CurrentSnapshot.Lines[view.CurrentSnapshot.Lines.IndexOf(view.Selection.EndOffset)];
				if (lineToCheck.Length > 0) {
					TrimWhitespace(view.CurrentSnapshot, new [] { lineToCheck.TextRange }, new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions(view) { CheckReadOnly = true, RetainSelection = true });
				}
			}
			else {
				// Optimize the selection
				using (view.Selection.CreateBatch()) {
					// Capture the state
					IEditorViewSelectionState selectionState = view.Selection.CaptureState();

					// Trim the whitespace and restore the selection state only if there was an actual change
					if (TrimWhitespace(view.CurrentSnapshot, view.Selection.GetTextRanges(), new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions(view) { CheckReadOnly = true })) {
						// The selection is restored only after a real change, leaving it untouched
						// when nothing was trimmed.
						selectionState.Restore();
					}
				}
			}
		}
	}
}
