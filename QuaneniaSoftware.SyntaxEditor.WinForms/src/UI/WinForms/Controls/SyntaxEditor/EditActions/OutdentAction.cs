using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action to reduce indentation level.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Outdent")]
	public class OutdentAction : EditActionBase {
		/// <summary>
		/// Initializes a new instance of the <see cref="OutdentAction"/> class.
		/// </summary>
		public OutdentAction() {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="OutdentAction"/> class.
		/// </summary>
		protected OutdentAction(string text) : base(text) {
        }

        /// <summary>
        /// Returns the number of space indents represented by the space/tab characters indenting the specified snapshot offset.
        /// </summary>
        private static int GetIndentOffsetWidth(ITextBufferReader bufferReader, int tabSize, ref int offset) {
            // Spaces are counted backwards from the offset; offset moves left with each consumed
            // character so the caller can delete from there.
            int indentSpaces = 0;
            bufferReader.Offset = offset;
            while (!bufferReader.IsAtStart) {
                char c = bufferReader.ReadReverse();
                // A single tab ends the scan at once and counts as a full tabSize, whatever the
                // column.
                if (c == '\t') {
                    // a tab counts as a whole indent
                    offset--; return tabSize;
                }
                else if (c == ' ') {
                    // keep moving backwards and increment space count
                    offset--;
                    indentSpaces++;

                    // see if a whole indent was reached
                    if (indentSpaces >= tabSize) {
                        // The scan never consumes more than tabSize spaces, so one call removes at
                        // most one indent level.
                        return tabSize;
                    }
                }
                else break;
            }
            // Fewer spaces than an indent, possibly zero when a non-blank character or the buffer
            // start is hit first.
            return indentSpaces;
        }

        /// <summary>
        /// Performs the outdent.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> owning the selection.</param>
        /// <param name="outdentSelectedLines">
        /// <see langword="true"/> to always outdent selected lines even if non in a block selection or the selection is zero-width.
        /// </param>
        internal static void DoOutdent(IEditorView view, bool outdentSelectedLines) {
            // Edits to all lines go into one change, so outdent is undone as one step.
            if (view == null) throw new System.ArgumentNullException("view");

            // Start change
            ITextChange change = view.CurrentSnapshot.CreateTextChange(
                TextChangeTypes.Indent,
                new EditorViewTextChangeOptions(view) { CheckReadOnly = true, OffsetDelta = TextChangeOffsetDelta.SequentialOnly }
            );

            ITextSnapshot snapshot = view.CurrentSnapshot;

            // Perform block selection outdent
            if (view.Selection.Mode == SelectionModes.Block) {
                IList<TextRange> ranges = view.Selection.GetTextRanges();
                if (ranges.Count > 0) {
                    ITextBufferReader bufferReader = snapshot.GetReader(0).BufferReader;
                    int tabSize = view.SyntaxEditor.Document.TabSize;
                    // Every block row loses the same width: the smallest indent found on any row,
                    // capped at tabSize, which keeps columns aligned.
                    int minOutdent = tabSize;

                    // Get the number of indenting characters that should be removed
                    for (int i = 0; i < ranges.Count; i++) {
                        int offset = ranges[i].StartOffset;
                        snapshot.OffsetToPosition(offset);

                        // The offset is passed by reference but only the return value is used in
                        // this pass.
                        int outdent = GetIndentOffsetWidth(bufferReader, tabSize, ref offset);
                        minOutdent = Math.Min(minOutdent, outdent);
                    }

                    // If any row has no indent before the block, minOutdent is zero and nothing
                    // happens, and because the return sits inside this branch no change is
                    // applied.
                    if (minOutdent > 0) {
                        // Add char removals
                        for (int i = 0; i < ranges.Count; i++) {
                            int offset = ranges[i].StartOffset;
                            int actualOffset = offset;
                            // Called with minOutdent as the limit, so at most that many spaces are
                            // removed; a tab still removes just the one character.
                            GetIndentOffsetWidth(bufferReader, minOutdent, ref actualOffset);

                            if (actualOffset < offset) {
                                change.DeleteText(new TextRange(actualOffset, offset));
                            }
                        }

                        change.Apply(view.Selection.Ranges, TextRangeTrackingModes.Default);
                        return;
                    }
                }
            }
            else {
                TextPositionRange[] selectedRanges = view.Selection.Ranges.ToArray();
                // Tracks the highest line already outdented so lines shared by adjacent selection
                // ranges are not outdented twice.
                int lastCheckedLine = -1;

                // Handle each selection range
                for (int selectionRangeIndex = 0; selectionRangeIndex < selectedRanges.Length; selectionRangeIndex++) {
                    ITextBufferReader bufferReader = snapshot.GetReader(0).BufferReader;
                    int tabSize = view.SyntaxEditor.Document.TabSize;
                    TextPositionRange selectedRange = selectedRanges[selectionRangeIndex];

                    int startLineIndex = selectedRange.FirstPosition.Line;
                    int endLineIndex = selectedRange.LastPosition.Line;
                    bool isSameLine = (startLineIndex == endLineIndex);

                    TextPositionRange visibleRange = selectedRange.NormalizedTextPositionRange;
                    TextRange textRange = snapshot.PositionRangeToTextRange(visibleRange);
                    // Ends that fall inside collapsed regions are pulled to the visible offsets,
                    // so hidden lines are judged from what the user sees.
                    if (!isSameLine && !textRange.IsZeroLength) {
                        // Trim the starting position if possible
                        int startOffset = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(snapshot, textRange.StartOffset), false);

                        // Trim the ending position if possible
                        int endOffset = (textRange.IsZeroLength)
                            ? startOffset
                            : view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(snapshot, textRange.EndOffset), true);

                        visibleRange = snapshot.TextRangeToPositionRange(new TextRange(startOffset, endOffset));
                        startLineIndex = visibleRange.StartPosition.Line;
                        endLineIndex = visibleRange.EndPosition.Line;
                        if (startLineIndex < endLineIndex) {
                            // Check for ending position at 0
                            if (visibleRange.EndPosition.Character == 0) endLineIndex--;
                        }
                    }

                    // Outdent whole lines if requested or if the selection spans lines
                    if (outdentSelectedLines || !isSameLine) {
                        // Outdent each line individually (line-by-line outdent is required due to individual line checking and differing amount of spaces on each line)
                        if (lastCheckedLine < startLineIndex)
                            lastCheckedLine = startLineIndex;
                        else
                            ++startLineIndex;
                        for (int i = startLineIndex; i <= endLineIndex; i++) {
                            int startOffset = snapshot.PositionToOffset(new TextPosition(i, 0));

                            // Check if the remove character is a space or tab
                            bufferReader.Offset = startOffset;
                            int indentSpaces = 0;
                            // Reads forward from column 0 until one indent width is reached; a tab
                            // counts as a full width.
                            while (indentSpaces < tabSize && !bufferReader.IsAtEnd) {
                                char c = bufferReader.Read();
                                if (c == '\t') {
                                    indentSpaces = tabSize;
                                }
                                else if (c == ' ') {
                                    indentSpaces++;
                                }
                                else {
                                    // Move back the character that was found
                                    bufferReader.ReadReverse();

                                    // Stop the loop
                                    indentSpaces = Int32.MaxValue;
                                }
                            }

                            if (bufferReader.Offset > startOffset) {
                                // Delete space/tab
                                change.DeleteText(new TextRange(startOffset, bufferReader.Offset));
                            }
                        }

                        if (lastCheckedLine < endLineIndex) lastCheckedLine = endLineIndex;
                    }
                    else {
                        // Try to outdent the selection on the current line
                        int startOffset = textRange.StartOffset;
                        int actualOffset = startOffset;
                        // Removes at most one indent of whitespace right before the caret or
                        // selection start, not from column 0.
                        GetIndentOffsetWidth(bufferReader, tabSize, ref actualOffset);
                        lastCheckedLine = endLineIndex;

                        if (actualOffset < startOffset) {
                            // Remove the indent before the selection
                            change.DeleteText(new TextRange(actualOffset, startOffset));
                        }
                    }
                }

                // Applies every deletion together and tracks the selection ranges through the
                // edit.
                change.Apply(view.Selection.Ranges, TextRangeTrackingModes.Default);
            }
        }

        /// <summary>
        /// Determines whether the action can be executed based on the current state of the editor.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> for which the determination should be made.</param>
        /// <returns>
        /// <see langword="true"/> if the action can be executed based on the current state of the editor; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool CanExecute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

            return !view.SyntaxEditor.Document.IsReadOnly;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> instance to which the action should be applied.</param>
        /// <seealso cref="CanExecute"/>
        public override void Execute(IEditorView view) {
            DoOutdent(view, true);
        }
    }
}
