/*
 * Caches laid-out text lines in a list sorted by document offset, where each run of neighbouring
 * entries sharing the same `Cqn()` layout is added and removed as one unit. Binary search maps
 * offsets to list indices and drives invalidation when layouts are inserted, ranges are
 * invalidated, or snapshot edits are replayed. Removed layouts are only queued, not disposed at
 * once; `TrimToVisibleLines` disposes the queue after pruning the cache around the visible lines.
 * Callers should therefore call `TrimToVisibleLines` regularly so that queued layouts get
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
    internal class LayoutLineCache
    {
        /// <summary>
        /// Soft cap on cached entries; `TrimToVisibleLines` prunes toward it but may stay above it,
        /// because it only removes whole layouts.
        /// </summary>
        private const int MaxCachedLineCount = 150;
        /// <summary>
        /// If more edit operations than this lie between two snapshots, the cache is cleared rather
        /// than patched operation by operation.
        /// </summary>
        private const int MaxIncrementalOperationCount = 35;

        private List<lD0> lines;
        /// <summary>
        /// Created lazily; as a set, it queues a layout shared by several lines only once.
        /// </summary>
        private HashSet<CDn> pendingDisposeLayouts;

        public LayoutLineCache()
        {
            lines = new List<lD0>();
        }

        void AddPendingDispose(CDn layout)
        {
            if (pendingDisposeLayouts == null)
            {
                pendingDisposeLayouts = new HashSet<CDn>();
            }
            pendingDisposeLayouts.Add(layout);
        }

        int FindLineIndex(int offset)
        {
            int low = 0;
            int high = lines.Count - 1;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                TextRange textRange = lines[middle].TextRangeIncludingLineTerminator;
                bool found = textRange.IsZeroLength ? textRange.StartOffset == offset : textRange.Contains(offset);
                if (found)
                {
                    return middle;
                }
                if (textRange.EndOffset <= offset)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }
            if (high < 0)
            {
                return -1;
            }
            if (lines[high].EndOffsetIncludingLineTerminator <= offset)
            {
                return ~(high + 1);
            }
            return ~high;
        }

        /// <summary>
        /// Walks from index while neighbours return the same layout object, giving the first
        /// (backward) or last (forward) index of that layout's run.
        /// </summary>
        int FindLayoutBoundary(int index, bool forward)
        {
            CDn layout = lines[index].Cqn();
            if (forward)
            {
                while (index + 1 < lines.Count && lines[index + 1].Cqn() == layout)
                {
                    index++;
                }
            }
            else
            {
                while (index - 1 >= 0 && lines[index - 1].Cqn() == layout)
                {
                    index--;
                }
            }
            return index;
        }

        /// <summary>
        /// Removes the whole layouts touching the range and returns the index where replacement
        /// lines belong, even when nothing is removed. `endIndex` keeps the raw search result,
        /// which is used unchanged for a zero-length range.
        /// </summary>
        int RemoveLinesInRange(TextRange range, bool rangeEndsWithLineBreak = false)
        {
            int startIndex = FindLineIndex(range.StartOffset);
            int endIndex = startIndex;
            if (startIndex < 0)
            {
                startIndex = ~startIndex;
                if (startIndex > 0)
                {
                    lD0 previousLine = lines[startIndex - 1];
                    // A soft-wrapped previous line ending exactly at the range start belongs to
                    // the same paragraph, so its layout is invalidated too.
                    if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset)
                    {
                        startIndex = FindLayoutBoundary(startIndex - 1, false);
                    }
                }
            }
            else
            {
                startIndex = FindLayoutBoundary(startIndex, false);
            }

            // Unless the range ends with a line break, its end is padded by one, so a range
            // reaching the last cached line's end also clears through the end of the list.
            if (lines.Count > 0 && range.EndOffset + ((!rangeEndsWithLineBreak) ? 1 : 0) > lines[lines.Count - 1].EndOffsetIncludingLineTerminator)
            {
                endIndex = lines.Count - 1;
            }
            else
            {
                if (!range.IsZeroLength)
                {
                    endIndex = FindLineIndex(range.EndOffset - 1);
                }
                if (endIndex < 0)
                {
                    // An offset falling between lines selects the line before the insertion point
                    // as the last one to remove.
                    endIndex = ~endIndex - 1;
                }
                else
                {
                    endIndex = FindLayoutBoundary(endIndex, true);
                }
            }

            if (startIndex <= endIndex && startIndex < lines.Count && lines[startIndex].StartOffset <= range.EndOffset)
            {
                RemoveLines(startIndex, endIndex);
            }
            return startIndex;
        }

        /// <summary>
        /// Walks backward, queuing each line's layout for disposal before the entries are removed.
        /// </summary>
        void RemoveLines(int startIndex, int endIndex)
        {
            for (int index = endIndex; index >= startIndex; index--)
            {
                AddPendingDispose(lines[index].Cqn());
            }
            lines.RemoveRange(startIndex, endIndex - startIndex + 1);
        }

        /// <summary>
        /// Shrinks the range inward to layout boundaries so no layout is ever split. If startIndex
        /// shares a layout with the line before it, the start moves past that whole run; the end is
        /// pulled back the same way.
        /// </summary>
        void RemoveLayoutRange(int startIndex, int endIndex)
        {
            if (startIndex > 0)
            {
                startIndex = FindLayoutBoundary(startIndex - 1, true) + 1;
            }
            if (endIndex < lines.Count - 1)
            {
                endIndex = FindLayoutBoundary(endIndex + 1, false) - 1;
            }
            if (startIndex <= endIndex)
            {
                RemoveLines(startIndex, endIndex);
            }
        }

        /// <summary>
        /// Iterator: nothing is removed or inserted until the result is enumerated, and each line
        /// is inserted only as it is yielded. The last layout line's hard break decides the end
        /// padding in `RemoveLinesInRange`.
        /// </summary>
        public IEnumerable<lD0> InsertLayoutLines(ITextView view, TextSnapshotRange layoutSnapshotRange, CDn layout)
        {
            IList<ITextLayoutLine> layoutLines = layout.Lines;
            int insertIndex = RemoveLinesInRange((TextRange)layoutSnapshotRange, layoutLines[layoutLines.Count - 1].HasHardLineBreak);
            int lineIndex = 0;
            foreach (ITextLayoutLine layoutLine in layoutLines)
            {
                lD0 line = new lD0(view, layout, lineIndex++);
                lines.Insert(insertIndex++, line);
                yield return line;
            }
        }

        public void TrimToVisibleLines(ITextViewLineCollection visibleLines)
        {
            int count = lines.Count;
            int excess = count - MaxCachedLineCount;
            if (excess > 0)
            {
                if (visibleLines.Count > 0)
                {
                    int startOffset = visibleLines[0].StartOffset;
                    int endOffset = visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator;

                    int firstIndex = FindLineIndex(startOffset);
                    if (firstIndex < 0)
                    {
                        firstIndex = ~firstIndex;
                    }
                    else
                    {
                        firstIndex = FindLayoutBoundary(firstIndex, false);
                    }

                    int lastIndex = FindLineIndex(endOffset);
                    if (lastIndex < 0)
                    {
                        lastIndex = ~lastIndex;
                    }
                    else
                    {
                        lastIndex = FindLayoutBoundary(lastIndex, true);
                    }

                    int removableBefore = Math.Max(0, firstIndex - 1);
                    int removableAfter = Math.Max(0, count - Math.Min(count, lastIndex + 1));

                    if (removableAfter > 0)
                    {
                        removableAfter = Math.Min(removableAfter, excess);
                        excess -= removableAfter;
                        RemoveLayoutRange(count - removableAfter, count - 1);
                    }
                    if (excess > 0 && removableBefore > 0)
                    {
                        removableBefore = Math.Min(removableBefore, excess);
                        excess -= removableBefore;
                        RemoveLayoutRange(0, removableBefore - 1);
                    }
                }
                else
                {
                    // Without visible lines, the oldest entries are dropped from the front.
                    RemoveLayoutRange(0, excess - 1);
                }
            }

            // Disposal runs even when nothing was over the limit, which also releases layouts
            // queued by `Clear` and invalidation.
            if (pendingDisposeLayouts != null)
            {
                foreach (CDn layout in pendingDisposeLayouts)
                {
                    layout.Dispose();
                }
                pendingDisposeLayouts.Clear();
            }
        }

        /// <summary>
        /// Layouts are only queued here; they are disposed on the next `TrimToVisibleLines`.
        /// </summary>
        public void Clear()
        {
            foreach (lD0 line in lines)
            {
                AddPendingDispose(line.Cqn());
            }
            lines.Clear();
        }

        public void InvalidateRange(TextRange range)
        {
            RemoveLinesInRange(range, false);
        }

        public void ApplySnapshotChanges(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
        {
            // A different document, or a version that is not newer, cannot be replayed, so
            // everything is dropped.
            if (oldSnapshot.Document != newSnapshot.Document || oldSnapshot.Version.Number >= newSnapshot.Version.Number)
            {
                Clear();
                return;
            }

            int operationCount = 0;
            for (ITextVersion version = oldSnapshot.Version; version != null && version != newSnapshot.Version; version = version.Next)
            {
                IList<ITextChangeRangedOperation> operations = version.Operations;
                if (operations == null)
                {
                    continue;
                }
                operationCount += operations.Count;
                // Operations already applied before crossing the limit do not matter, because the
                // cache is cleared anyway.
                if (operationCount > MaxIncrementalOperationCount)
                {
                    Clear();
                    return;
                }
                foreach (ITextChangeRangedOperation operation in operations)
                {
                    int endOffset = operation.DeletionEndOffset;
                    // A deletion ending at column 0 also invalidates the line starting at that
                    // offset.
                    if (operation.DeletionLength > 0 && operation.DeletionEndPosition.Character == 0)
                    {
                        endOffset++;
                    }
                    int firstIndex = RemoveLinesInRange(new TextRange(operation.StartOffset, endOffset), false);
                    int lengthDelta = operation.LengthDelta;
                    if (lengthDelta != 0)
                    {
                        // Every line from the insertion point onward is passed the length change
                        // through `fqM`, walking from the end of the list.
                        for (int index = lines.Count - 1; index >= firstIndex; index--)
                        {
                            lines[index].fqM(lengthDelta);
                        }
                    }
                }
            }

            // After all operations, every remaining line is given the new snapshot through `lqU`.
            foreach (lD0 line in lines)
            {
                line.lqU(newSnapshot);
            }
        }

        public bool TryGetLine(int offset, bool preferNextLine, out lD0 line)
        {
            int index = FindLineIndex(offset);
            if (index >= 0)
            {
                line = lines[index];
                // Unless the next line is preferred, an offset at the start of a line that
                // continues a soft-wrapped line resolves to the earlier line, where that offset is
                // its end.
                if (!preferNextLine && line.StartOffset == offset && index > 0)
                {
                    lD0 previousLine = lines[index - 1];
                    if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == offset)
                    {
                        line = previousLine;
                    }
                }
                return true;
            }

            index = ~index;
            // An offset past every cached line still matches the document's last line when it sits
            // exactly at that line's end.
            if (index > 0 && index == lines.Count)
            {
                line = lines[index - 1];
                if (line.EndOffsetIncludingLineTerminator == offset && line.IsLastLine)
                {
                    return true;
                }
            }
            line = null;
            return false;
        }

        /// <summary>
        /// Calls are compiled away outside DEBUG builds. It checks ordering: after a line ending at
        /// 10, a non-wrapped line must start at 11 or later, while a wrapped line may start at 10.
        /// </summary>
        [Conditional("DEBUG")]
        public void VerifyLines()
        {
            if (lines.Count > 0)
            {
                int previousEndOffset = lines[0].StartOffset - 1;
                for (int i = 0; i < lines.Count; i++)
                {
                    lD0 line = lines[i];
                    if (line.StartOffset < previousEndOffset + ((!line.IsWrapped) ? 1 : 0))
                    {
                        throw new InvalidOperationException();
                    }
                    previousEndOffset = line.EndOffset;
                }
            }
        }
    }
}
