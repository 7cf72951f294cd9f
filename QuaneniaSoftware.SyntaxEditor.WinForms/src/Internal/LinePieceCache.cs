using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a class for maintaining cached line pieces.
/// </summary>
internal class LinePieceCache
{
    #region Fields
    private List<LinePiece> lines = null;
    private HashSet<DocumentLayout> obsoleteDocumentLayouts = null;
    #endregion
    #region Methods
    /// <summary>
    /// Queues a document layout for disposal.
    /// </summary>
    /// <param name="documentLayout">The document layout to queue.</param>
    private void QueueDispose(DocumentLayout documentLayout)
    {
        obsoleteDocumentLayouts ??= new();

        obsoleteDocumentLayouts.Add(documentLayout);
    }

    /// <summary>
    /// Finds the index of the specified offset.
    /// </summary>
    /// <param name="offset">The offset to find.</param>
    /// <returns>The index of the specified offset, or ~index where index is the insertion point if it is not found; otherwise, -1 for no lines.</returns>
    private int IndexOfOffset(int offset)
    {
        // Binary search for the line index
        var leftIndex = 0;
        var rightIndex = this.lines.Count - 1;
        while (leftIndex <= rightIndex)
        {
            var middleIndex = (leftIndex + rightIndex) / 2;
            var middleLineRange = this.lines[middleIndex].TextRangeIncludingLineTerminator;
            // A zero-length piece matches only an offset equal to its start.
            if (middleLineRange.IsZeroLength ? middleLineRange.StartOffset == offset : middleLineRange.Contains(offset))
            {
                return middleIndex;
            }
            if (middleLineRange.EndOffset > offset)
            {
                rightIndex = middleIndex - 1;
            }
            else
            {
                leftIndex = middleIndex + 1;
            }
        }

        // Make sure we're not past the end of the lines
        if (rightIndex >= 0)
        {
            // The piece at rightIndex still extends past the offset through its terminator, so the
            // offset belongs at its index.
            if (this.lines[rightIndex].EndOffsetIncludingLineTerminator > offset)
            {
                return ~rightIndex;
            }

            // Insert it at the end
            return ~(rightIndex + 1);
        }

        // -1 equals ~0, so callers that complement it get insertion point 0 for an empty cache.
        return -1;
    }

    /// <summary>
    /// Returns the first/last index assigned to the same <see cref="DocumentLayout"/> as that of the line at the index specified.
    /// </summary>
    /// <param name="index">The index to which the search should be based.</param>
    /// <param name="returnLastIndex">Whether to return the last index; otherwise, returns the first index.</param>
    /// <returns>The first/last index assigned to the same document layout as that of the line at the index specified.</returns>
    private int IndexOfLastWrapTokenLayout(int index, bool returnLastIndex)
    {
        var layout = this.lines[index].GetDocumentLayout();
        while (true)
        {
            if (returnLastIndex)
            {
                // Pieces of one layout are contiguous, so the walk stops at the first neighbor
                // with a different layout or at the list bounds.
                if (index + 1 >= this.lines.Count || this.lines[index + 1].GetDocumentLayout() != layout)
                {
                    break;
                }
                else
                {
                    ++index;
                }
            }
            else
            {
                if (index - 1 < 0 || this.lines[index - 1].GetDocumentLayout() != layout)
                {
                    break;
                }
                else
                {
                    --index;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Removes the line pieces that overlap the specified text range and returns the index at which new line pieces should be inserted.
    /// </summary>
    /// <param name="textRange">The text range whose line pieces are removed.</param>
    /// <param name="includeLineTerminators">Whether to include line terminators in the check against the last line.</param>
    /// <returns>The index at which new line pieces should be inserted.</returns>
    private int RemoveLinePiecesForRange(TextRange textRange, bool includeLineTerminators = false)
    {
        var firstIndex = this.IndexOfOffset(textRange.StartOffset);
        // When the range has zero length, this unadjusted search result also serves as the last
        // index.
        var lastIndex = firstIndex;
        if (firstIndex >= 0)
        {
            // Move the index back to the start of the wrapped line
            firstIndex = this.IndexOfLastWrapTokenLayout(firstIndex, false);
        }
        else
        {
            firstIndex = ~firstIndex;
            if (firstIndex > 0)
            {
                var previousLinePiece = this.lines[firstIndex - 1];
                // An edit starting exactly where a soft-wrapped piece ends also touches that
                // piece's layout.
                if (!previousLinePiece.HasHardLineBreak &&
                    previousLinePiece.EndOffsetIncludingLineTerminator == textRange.StartOffset)
                {
                    firstIndex = this.IndexOfLastWrapTokenLayout(firstIndex - 1, false);
                }
            }
        }

        // Example: if the last piece ends at 100 including its terminator, a range ending at 100
        // reaches the end. It does so only when terminators are excluded, because 101 > 100 but
        // 100 is not > 100.
        if (this.lines.Count > 0 &&
            textRange.EndOffset + (includeLineTerminators ? 0 : 1) > this.lines[this.lines.Count - 1].EndOffsetIncludingLineTerminator)
        {
            lastIndex = this.lines.Count - 1;
        }
        else
        {
            if (!textRange.IsZeroLength)
            {
                // The end offset is exclusive, so the last covered character is at EndOffset - 1.
                lastIndex = this.IndexOfOffset(textRange.EndOffset - 1);
            }

            if (lastIndex >= 0)
            {
                // Move the index ahead to the end of the wrapped line
                lastIndex = this.IndexOfLastWrapTokenLayout(lastIndex, true);
            }
            else
            {
                // With no match, the last index is the piece just before the insertion point.
                lastIndex = ~lastIndex - 1;
            }
        }

        // A range that falls in a gap between cached pieces removes nothing. It still returns the
        // insertion point.
        if (firstIndex <= lastIndex &&
            firstIndex < this.lines.Count &&
            this.lines[firstIndex].StartOffset <= textRange.EndOffset)
        {
            this.RemoveLinePieces(firstIndex, lastIndex);
        }

        return firstIndex;
    }

    /// <summary>
    /// Removes the line pieces from the specified index range.
    /// </summary>
    /// <param name="firstIndex">The first index to remove (inclusive).</param>
    /// <param name="lastIndex">The last index to remove (inclusive).</param>
    private void RemoveLinePieces(int firstIndex, int lastIndex)
    {
        // Dispose the line pieces we're about to throw away
        for (var index = lastIndex; index >= firstIndex; --index)
        {
            // Pieces sharing a layout queue it more than once. The set keeps a single entry.
            this.QueueDispose(this.lines[index].GetDocumentLayout());
        }

        this.lines.RemoveRange(firstIndex, lastIndex - firstIndex + 1);
    }

    /// <summary>
    /// Removes the line pieces of the layouts that lie wholly within the specified index range.
    /// </summary>
    /// <param name="firstIndex">The first index of the range (inclusive).</param>
    /// <param name="lastIndex">The last index of the range (inclusive).</param>
    private void RemoveLinePiecesForLayout(int firstIndex, int lastIndex)
    {
        if (firstIndex > 0)
        {
            // A layout that starts before firstIndex is kept whole, so the range begins after it.
            firstIndex = this.IndexOfLastWrapTokenLayout(firstIndex - 1, true) + 1;
        }

        if (lastIndex < this.lines.Count - 1)
        {
            // A layout that continues past lastIndex is kept whole, so the range ends before it.
            lastIndex = this.IndexOfLastWrapTokenLayout(lastIndex + 1, false) - 1;
        }

        // The range can be empty when a single layout spans it.
        if (firstIndex <= lastIndex)
        {
            this.RemoveLinePieces(firstIndex, lastIndex);
        }
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Gets the line pieces for a layout, replacing any cached line pieces in its range.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <param name="textSnapshotRange">The snapshot range covered by the layout.</param>
    /// <param name="documentLayout">The document layout.</param>
    /// <returns>The line pieces created for the layout.</returns>
    public IEnumerable<LinePiece> GetLinePiecesForLayout(ITextView view, TextSnapshotRange textSnapshotRange, DocumentLayout documentLayout)
    {
        var layoutLines = documentLayout.Lines;
        // The layout must have at least one line. A hard break on its last line lets the removal
        // range reach into that line terminator.
        var shouldIncludeLineTerminator = layoutLines[layoutLines.Count - 1].HasHardLineBreak;
        // This is an iterator, so the removal and insertion run only when the result is
        // enumerated. A caller that never enumerates leaves the cache unchanged.
        var insertIndex = this.RemoveLinePiecesForRange((TextRange)textSnapshotRange, shouldIncludeLineTerminator);
        var lineIndex = 0;

        foreach (var textLayoutLine in layoutLines)
        {
            var linePiece = new LinePiece(view, documentLayout, lineIndex++);
            // Inserting at consecutive indexes keeps the layout's pieces contiguous and in order,
            // which the wrap walks rely on.
            this.lines.Insert(insertIndex++, linePiece);
            yield return linePiece;
        }
    }

    /// <summary>
    /// Removes all line pieces and queues their layouts for disposal.
    /// </summary>
    public void Clear()
    {
        // Layouts are only queued here. They are disposed by the next
        // UpdateForRemoveOrReleaseSequence.
        foreach (var e in this.lines)
            this.QueueDispose(e.GetDocumentLayout());

        this.lines.Clear();
    }

    /// <summary>
    /// Updates the collection to prepare it to handle a series of calls to remove or release lines.
    /// </summary>
    /// <param name="lines">The current view lines.</param>
    public void UpdateForRemoveOrReleaseSequence(ITextViewLineCollection lines)
    {
        // Get the current number of lines
        var lineCount = this.lines.Count;

        // Trim extra lines outside of the visible lines only if we already have a few extra above the visible lines
        var removalCushion = lineCount - 150;
        // Trimming starts only once the cache holds more than 150 pieces, and it trims only the
        // excess.
        if (removalCushion > 0)
        {
            if (lines.Count > 0)
            {
                // See how much of a cushion we have on either end of the visible lines
                var firstVisibleOffset = lines[0].StartOffset;
                var lastVisibleOffset = lines[^1].EndOffsetIncludingLineTerminator;
                var firstVisibleLineIndex = this.IndexOfOffset(firstVisibleOffset);

                if (firstVisibleLineIndex >= 0)
                {
                    // Adjust first visible line index to the first visible for the layout
                    var currentDocumentLayout = this.lines[firstVisibleLineIndex].GetDocumentLayout();
                    for (; firstVisibleLineIndex > 0; --firstVisibleLineIndex)
                    {
                        if (this.lines[firstVisibleLineIndex - 1].GetDocumentLayout() != currentDocumentLayout)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    firstVisibleLineIndex = ~firstVisibleLineIndex;
                }

                var lastVisibleLineIndex = this.IndexOfOffset(lastVisibleOffset);
                if (lastVisibleLineIndex >= 0)
                {
                    // Adjust last visible line index to the last visible for the layout
                    var currentDocumentLayout = this.lines[lastVisibleLineIndex].GetDocumentLayout();
                    for (; lastVisibleLineIndex < (lineCount - 1); ++lastVisibleLineIndex)
                    {
                        if (this.lines[lastVisibleLineIndex + 1].GetDocumentLayout() != currentDocumentLayout)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    lastVisibleLineIndex = ~lastVisibleLineIndex;
                }

                // Calculate cushions
                var topCushion = Math.Max(0, firstVisibleLineIndex - 1);
                // Example: with 200 pieces and visible layouts at indexes 60 to 119,
                // removalCushion is 50, topCushion is 59 and bottomCushion is 80. The bottom trim
                // takes indexes 150 to 199 and nothing is left for the top.
                var bottomCushion = Math.Max(0, lineCount - Math.Min(lineCount, lastVisibleLineIndex + 1));

                // The bottom is trimmed first because removing from the end does not shift the low
                // indexes the top trim uses afterward.
                if ((removalCushion > 0) && (bottomCushion > 0))
                {
                    bottomCushion = Math.Min(bottomCushion, removalCushion);
                    removalCushion -= bottomCushion;
                    // Only whole layouts are removed, so fewer pieces than requested may go.
                    this.RemoveLinePiecesForLayout(lineCount - bottomCushion, lineCount - 1);
                }

                if ((removalCushion > 0) && (topCushion > 0))
                {
                    topCushion = Math.Min(topCushion, removalCushion);
                    removalCushion -= topCushion;
                    this.RemoveLinePiecesForLayout(0, topCushion - 1);
                }
            }
            else
            {
                // With no visible lines, the excess is trimmed from the start.
                this.RemoveLinePiecesForLayout(0, removalCushion - 1);
            }
        }

        // Dispose of obsolete layouts
        if (this.obsoleteDocumentLayouts != null)
        {
            // Layouts are disposed only here, after every removal in the sequence. The set holds
            // each layout once, however many pieces shared it.
            foreach (var item in this.obsoleteDocumentLayouts)
            {
                item.Dispose();
            }

            this.obsoleteDocumentLayouts.Clear();
        }
    }

    /// <summary>
    /// Removes the line pieces that overlap the specified text range.
    /// </summary>
    /// <param name="textRange">The text range to invalidate.</param>
    public void InvalidateRange(TextRange textRange)
    {
        this.RemoveLinePiecesForRange(textRange);
    }

    /// <summary>
    /// Updates the collection for a change to its contents.
    /// </summary>
    /// <param name="previousSnapshot">The previous snapshot.</param>
    /// <param name="currentSnapshot">The current snapshot.</param>
    public void UpdateForSnapshotChange(ITextSnapshot previousSnapshot, ITextSnapshot currentSnapshot)
    {
        // Completely clear the cache if the documents don't match or if the previous snapshot is newer
        if (!ReferenceEquals(previousSnapshot.Document, currentSnapshot.Document) ||
            (previousSnapshot.Version.Number >= currentSnapshot.Version.Number))
        {
            this.Clear();
            return;
        }

        var totalOperations = 0;
        // Walk from the previous version to the current version, shifting the cached line pieces along the way
        for (var version = previousSnapshot.Version; (version != null) && !ReferenceEquals(version, currentSnapshot.Version); version = version.Next)
        {
            var operations = version.Operations;
            if (operations == null)
            {
                continue;
            }

            totalOperations += operations.Count;

            // Defer to a full reload if there are too many changes to the underlying document
            if (totalOperations > 35)
            {
                this.Clear();
                return;
            }

            foreach (var operation in operations)
            {
                var deletionEndOffset = operation.DeletionEndOffset;
                if (operation.DeletionLength > 0)
                {
                    var deletionEndPosition = operation.DeletionEndPosition;
                    // A deletion ending at the start of a line is widened by one offset, so the
                    // piece that begins there is dropped as well.
                    if (deletionEndPosition.Character == 0)
                    {
                        ++deletionEndOffset;
                    }
                }

                var firstIndex = this.RemoveLinePiecesForRange(new(operation.StartOffset, deletionEndOffset));
                var lengthDelta = operation.LengthDelta;
                // Only pieces at or after the insertion point shift. Pieces before the edit keep
                // their offsets.
                if (lengthDelta != 0)
                {
                    for (var index = this.lines.Count - 1; index >= firstIndex; --index)
                    {
                        this.lines[index].ApplyOffsetDelta(lengthDelta);
                    }
                }
            }
        }

        // Every surviving piece is moved onto the current snapshot, including pieces whose offsets
        // did not change.
        foreach (var linePiece in this.lines)
        {
            linePiece.UpdateSnapshot(currentSnapshot);
        }
    }

    /// <summary>
    /// Returns a value indicating whether a line exists within the specified start offset line.
    /// </summary>
    /// <param name="startOffset">The start offset.</param>
    /// <param name="exactMatch">Whether to return only exact wholly contained matches.</param>
    /// <param name="linePiece">The found <see cref="LinePiece"/> object; otherwise, <see langword="null"/>.</param>
    /// <returns>
    /// <see langword="true"/> if a line exists within the specified start offset line; otherwise, <see langword="false"/>.
    /// </returns>
    public bool TryGetLinePiece(int startOffset, bool exactMatch, out LinePiece linePiece)
    {
        var index = this.IndexOfOffset(startOffset);
        if (index >= 0)
        {
            linePiece = this.lines[index];
            // For a non-exact match, an offset at the seam of a soft wrap belongs to the end of
            // the previous piece.
            if (!exactMatch && (linePiece.StartOffset == startOffset) && (index > 0))
            {
                var previousLinePiece = this.lines[index - 1];
                if (!previousLinePiece.HasHardLineBreak &&
                    previousLinePiece.EndOffsetIncludingLineTerminator == startOffset)
                {
                    linePiece = previousLinePiece;
                }
            }

            return true;
        }

        index = ~index;
        // An offset just past the last piece matches it only when that piece is the document's
        // last line.
        if ((index > 0) && (index == this.lines.Count))
        {
            linePiece = this.lines[index - 1];
            if ((linePiece.EndOffsetIncludingLineTerminator == startOffset) && linePiece.IsLastLine)
            {
                return true;
            }
        }

        linePiece = null;
        return false;
    }

    /// <summary>
    /// Asserts that the lines do not overlap in the file in debug mode.
    /// </summary>
    [Conditional("DEBUG")]
    public void VerifyLines()
    {
        // Assert that lines do not overlap in the file
        if (this.lines.Count > 0)
        {
            var lastOffset = this.lines[0].StartOffset - 1;
            for (var index = 0; index < this.lines.Count; ++index)
            {
                var currentLine = this.lines[index];
                // A wrapped piece may start where the previous one ended. Any other piece must
                // start after it.
                if (currentLine.StartOffset < lastOffset + (currentLine.IsWrapped ? 0 : 1))
                {
                    throw new InvalidOperationException();
                }

                lastOffset = currentLine.EndOffset;
            }
        }
    }
    #endregion
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="LinePieceCache"/> class.
    /// </summary>
    public LinePieceCache()
    {
        this.lines = new();
    }
    #endregion
}
