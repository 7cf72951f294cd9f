using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides a collection of cached <see cref="GXK"/> view lines for an <see cref="ITextView"/>.
	/// </summary>
	internal class ViewportTextLines
	{
		/// <summary>
		/// The number of lines above which the cache is trimmed.
		/// </summary>
		private const int MAX_CACHED_LINE_COUNT = 150;

		/// <summary>
		/// The number of text change operations above which the cache is cleared instead of adjusted.
		/// </summary>
		private const int OPERATION_COUNT_TO_CANCEL_OPTIMIZATION = 35;

		/// <summary>
		/// Lines are ordered by offset and the lines of one layout are adjacent. The binary search
		/// and the layout boundary walks depend on this.
		/// </summary>
		private List<GXK> lines;
		private HashSet<HXm> viewLayoutsDisposeList;	// Lazy-load

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewportTextLines"/> class.
		/// </summary>
		public ViewportTextLines() {
			lines = new List<GXK>();
		}

		/// <summary>
		/// Adds a layout to the list of layouts that must be disposed.
		/// </summary>
		/// <param name="layout">The layout to add.</param>
		private void AddViewLayoutToDisposeList(HXm layout) {
			if (viewLayoutsDisposeList == null)
				viewLayoutsDisposeList = new HashSet<HXm>();
			viewLayoutsDisposeList.Add(layout);
		}

        /// <summary>
        /// Generates and caches the lines of the specified layout, replacing any cached lines in the snapshot range.
        /// </summary>
        /// <param name="view">The <see cref="ITextView"/>s that the lines belong to.</param>
        /// <param name="layoutSnapshotRange">The snapshot range which to cache.</param>
        /// <param name="layout">The line layout.</param>
        public IEnumerable<GXK> AddRange(ITextView view, TextSnapshotRange layoutSnapshotRange, HXm layout) {
			// Determine if the layout snapshot ends with a terminator (which means an extra line after the layout lines)
			bool endsWithLineTerminator = layout.Lines[layout.Lines.Count - 1].HasHardLineBreak;

			// Remove the cached lines in the range and track where the new lines will be inserted
			int firstLineIndex = this.InvalidateRange((TextRange)layoutSnapshotRange, endsWithLineTerminator);
			int visibleLineIndex = 0;

			// This is an iterator, so InvalidateRange and every insert run only as the caller
			// enumerates. A caller that stops early leaves only part of the layout cached.
			foreach (var lineLayout in layout.Lines) {
				var viewLine = new GXK(view, layout, visibleLineIndex++);
				this.lines.Insert(firstLineIndex, viewLine);
				firstLineIndex++;

				yield return viewLine;
			}
		}

		/// <summary>
		/// Clears the line cache and queues the layouts of the cleared lines for disposal.
		/// </summary>
		public void Clear() {
			foreach (var line in lines)
				this.AddViewLayoutToDisposeList(line.ctC());
			// Layouts are only queued here; disposal waits for Trim.
			lines.Clear();
		}

		/// <summary>
		/// Trims the cache to about 150 lines, keeping the lines around the specified view lines, and disposes the queued layouts.
		/// </summary>
		/// <param name="viewLines">A <see cref="ITextViewLineCollection"/> whose surrounding lines to keep.</param>
		public void Trim(ITextViewLineCollection viewLines) {
			int lineCount = lines.Count;
			int excessCount = lineCount - MAX_CACHED_LINE_COUNT;

			if (excessCount > 0) {
				if (viewLines.Count > 0) {
					int startOffset = viewLines[0].StartOffset;
					int endOffset = viewLines[viewLines.Count - 1].EndOffsetIncludingLineTerminator;

					// Find the first cached line of the layout at the start of the view
					int firstIndex = this.GetFirstLineIndexContainingOffset(startOffset);
					// A negative result is the complement of the index of the next line.
					if (firstIndex < 0)
						firstIndex = ~firstIndex;
					else
						firstIndex = this.GetLayoutBoundaryLineIndex(firstIndex, false);

					// Find the last cached line of the layout at the end of the view
					int lastIndex = this.GetFirstLineIndexContainingOffset(endOffset);
					if (lastIndex < 0)
						lastIndex = ~lastIndex;
					else
						lastIndex = this.GetLayoutBoundaryLineIndex(lastIndex, true);

					// One fewer than the lines before firstIndex, so the line just before the
					// view's first layout is never counted as removable.
					int leadingCount = Math.Max(0, firstIndex - 1);
					// Math.Min covers lastIndex equal to lineCount after the complement. For
					// example, 180 lines with lastIndex 179 leaves 0.
					int trailingCount = Math.Max(0, lineCount - Math.Min(lineCount, lastIndex + 1));

					// Remove lines after the view first
					if (trailingCount > 0) {
						trailingCount = Math.Min(trailingCount, excessCount);
						excessCount -= trailingCount;
						// RemoveWholeLayouts keeps any layout that crosses the range edge, so
						// fewer than trailingCount lines may go, while excessCount is already
						// reduced by the full count. The leading pass then does not make up the
						// shortfall.
						this.RemoveWholeLayouts(lineCount - trailingCount, lineCount - 1);
					}

					// Then remove lines before the view
					if ((excessCount > 0) && (leadingCount > 0)) {
						leadingCount = Math.Min(leadingCount, excessCount);
						this.RemoveWholeLayouts(0, leadingCount - 1);
					}
				}
				else {
					// With no visible lines, the excess is taken from the start, still in whole
					// layouts.
					this.RemoveWholeLayouts(0, excessCount - 1);
				}
			}

			// Dispose the layouts that are no longer used
			if (viewLayoutsDisposeList != null) {
				// Layouts queued by Clear, Invalidate and AddRange are only disposed here. The set
				// holds each layout once even though several lines share it, so no layout is
				// disposed twice.
				foreach (HXm layout in viewLayoutsDisposeList) {
					layout.Dispose();
				}
				viewLayoutsDisposeList.Clear();
			}
		}

		/// <summary>
		/// Gets the first index of a <see cref="GXK"/> that includes the specified offset or a complement (binary inverted) of the index of the next line.
		/// </summary>
		/// <param name="offset">The offset whose line to return.</param>
		/// <returns>The first index of a <see cref="GXK"/> that includes the specified offset or a complement (binary inverted) of the index of the next line.</returns>
		private int GetFirstLineIndexContainingOffset(int offset) {
			int minIndex = 0;
			int maxIndex = lines.Count - 1;

			// Search ordered cache
			while (minIndex <= maxIndex) {
				int currIndex = (minIndex + maxIndex) / 2;
				var currRange = lines[currIndex].TextRangeIncludingLineTerminator;
				// A zero-length line matches only its own start offset.
				if (!currRange.IsZeroLength ? currRange.Contains(offset) : currRange.StartOffset == offset) {
					return currIndex;
				}
				else {
					if (currRange.EndOffset > offset)
						maxIndex = currIndex - 1;
					else
						minIndex = currIndex + 1;
				}
			}

			// At this point, the offset wasn't found (maxIndex < 0 means the offset is before the first line)
			if (maxIndex >= 0)
				return (lines[maxIndex].EndOffsetIncludingLineTerminator > offset ? ~maxIndex : ~(maxIndex + 1));
			// -1 is ~0: the cache is empty or the offset lies before the first line.
			return -1;
		}

		/// <summary>
		/// Gets the index of the first or last cached line that shares the layout of the line at the specified index.
		/// </summary>
		/// <param name="index">The index of the line whose layout to examine.</param>
		/// <param name="searchForward"><see langword="true"/> to return the last line of the layout; otherwise, <see langword="false"/> to return the first line.</param>
		/// <returns>The index of the first or last line of the layout.</returns>
		private int GetLayoutBoundaryLineIndex(int index, bool searchForward) {
			HXm layout = lines[index].ctC();

			if (searchForward) {
				while ((index + 1 < lines.Count) && (lines[index + 1].ctC() == layout)) index++;
			}
			else {
				while ((index - 1 >= 0) && (lines[index - 1].ctC() == layout)) index--;
			}
			return index;
		}

		/// <summary>
		/// Removes the cached lines whose layouts touch the specified range.
		/// </summary>
		/// <param name="range">The range whose lines to remove.</param>
		/// <param name="endsWithLineTerminator">A value indicating if the range ends with a line terminator.</param>
		/// <returns>The index of the first removed line, which is where new lines for the range may be inserted.</returns>
		private int InvalidateRange(TextRange range, bool endsWithLineTerminator = false) {
			// Find the first line to remove
			int startIndex = this.GetFirstLineIndexContainingOffset(range.StartOffset);
			// This keeps the raw search result before startIndex is converted; a zero-length range
			// reuses it below as the end.
			int endIndex = startIndex;
			if (startIndex < 0) {
				startIndex = ~startIndex;
				if (startIndex > 0) {
					// Include the layout of a soft-wrapped line that ends at the start offset
					var previousLine = lines[startIndex - 1];
					if (!previousLine.HasHardLineBreak && (previousLine.EndOffsetIncludingLineTerminator == range.StartOffset))
						startIndex = this.GetLayoutBoundaryLineIndex(startIndex - 1, false);
				}
			}
			else {
				startIndex = this.GetLayoutBoundaryLineIndex(startIndex, false);
			}

			// Find the last line to remove
			if ((lines.Count > 0) && (range.EndOffset + (endsWithLineTerminator ? 0 : 1) > lines[lines.Count - 1].EndOffsetIncludingLineTerminator)) {
				// With no terminator the end must pass the cached end by at least one. For
				// example, a cached end of 500 needs a range end of 500 with a terminator, or 501
				// without.
				endIndex = lines.Count - 1;
			}
			else {
				if (!range.IsZeroLength)
					endIndex = this.GetFirstLineIndexContainingOffset(range.EndOffset - 1);

				// A negative result gives the last line before the gap. This may be below
				// startIndex, in which case nothing is removed.
				if (endIndex < 0)
					endIndex = ~endIndex - 1;
				else
					endIndex = this.GetLayoutBoundaryLineIndex(endIndex, true);
			}

			// Remove the lines
			if ((startIndex <= endIndex) && (startIndex < lines.Count) && (lines[startIndex].StartOffset <= range.EndOffset))
				this.RemoveRange(startIndex, endIndex);

			return startIndex;
		}

		/// <summary>
		/// Removes lines by absolute index, queuing their layouts for disposal.
		/// </summary>
		/// <param name="startIndex">The index of the first line to remove.</param>
		/// <param name="endIndex">The index of the last line to remove.</param>
		private void RemoveRange(int startIndex, int endIndex) {
			for (int i = endIndex; i >= startIndex; i--) {
				this.AddViewLayoutToDisposeList(lines[i].ctC());
			}
			// Both indices are inclusive, so 3..5 removes 3 lines.
			lines.RemoveRange(startIndex, endIndex - startIndex + 1);
		}

		/// <summary>
		/// Removes the lines of the layouts that lie entirely within the specified index range.
		/// </summary>
		/// <param name="startIndex">The index of the first line that may be removed.</param>
		/// <param name="endIndex">The index of the last line that may be removed.</param>
		private void RemoveWholeLayouts(int startIndex, int endIndex) {
			// Skip a layout that starts before the range
			if (startIndex > 0)
				startIndex = this.GetLayoutBoundaryLineIndex(startIndex - 1, true) + 1;

			// Skip a layout that ends after the range
			if (endIndex < lines.Count - 1)
				endIndex = this.GetLayoutBoundaryLineIndex(endIndex + 1, false) - 1;

			// When the range lies inside a single layout, start passes end and nothing is removed.
			if (startIndex <= endIndex)
				this.RemoveRange(startIndex, endIndex);
		}

		/// <summary>
		/// Invalidates the cache
		/// </summary>
		/// <param name="changedRange">The range of the snapshot that is changed</param>
		public void Invalidate(TextRange changedRange) {
			this.InvalidateRange(changedRange);
		}
		
		/// <summary>
		/// Invalidates the cache by replacing the changed range for existing lines in the snapshot version range.
		/// </summary>
		/// <param name="oldSnapshot">The old snapshot for the document.</param>
		/// <param name="newSnapshot">The new snapshot for the document.</param>
		public void Invalidate(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot) {
            // We can't reuse any lines if the previous document snapshot version is not older than the new snapshot
            bool flag = (oldSnapshot.Document == newSnapshot.Document && oldSnapshot.Version.Number < newSnapshot.Version.Number);
            // Lines are reused only for a strictly newer version of the same document.
            if (!flag) {
                Clear();
                return;
            }

            // Find all of the valid change ranges for the snapshot query range
            int totalOperationCount = 0;
			for (ITextVersion version = oldSnapshot.Version; version != null && version != newSnapshot.Version; version = version.Next) {
                // Get the operations for the version
                var operations = version.Operations;

                // Skip version if there are no operations
                if (operations == null) continue;

                totalOperationCount += operations.Count;
				// Past 35 operations in total the whole cache is dropped, including lines already
				// adjusted for earlier versions.
				if (totalOperationCount > OPERATION_COUNT_TO_CANCEL_OPTIMIZATION) {
					Clear();
					return;
				}

				foreach (ITextChangeRangedOperation operation in operations) {
					int deletionEndOffset = operation.DeletionEndOffset;
					if (operation.DeletionLength > 0) {
						TextPosition deletionEndPosition = operation.DeletionEndPosition;
						// A deletion ending at character 0 of a line is widened by one offset, so
						// the line that starts there is invalidated too.
						if (deletionEndPosition.Character == 0) deletionEndOffset++;
					}

					// Remove the lines whose layouts touch the range of the changed operation and keep the index
					// of the first removed line, since only the lines from there on need their offsets shifted
					int firstLineRemoveIndex = this.InvalidateRange(new TextRange(operation.StartOffset, deletionEndOffset));

					// Adjust offsets of the lines that follow the affected range
					int lengthDelta = operation.LengthDelta;
					if (lengthDelta != 0) {
						// After the removal, lines from firstLineRemoveIndex on are the ones after
						// the change. Only they get the delta; earlier lines keep their offsets.
						for (int lineIndex = lines.Count - 1; lineIndex >= firstLineRemoveIndex; lineIndex--) {
							lines[lineIndex].qtd(lengthDelta);
						}
					}
				}
			}

			// Update the snapshot of the remaining lines
			foreach (GXK line in lines) {
				line.ota(newSnapshot);
			}
		}

		/// <summary>
		/// Attempts to get a <see cref="GXK"/> at the specified offset.
		/// </summary>
		/// <param name="offset">The offset whose line to return.</param>
		/// <param name="isOffsetOnOrAfter"><see langword="true"/> to return the line that contains the offset; otherwise, <see langword="false"/> to return the previous
		/// soft-wrapped line when the offset is at its end.</param>
		/// <param name="line">When this method returns, contains the <see cref="GXK"/> at the specified offset;
		/// otherwise, <see langword="null"/>.  This parameter is passed uninitialized.</param>
		/// <returns>
		///		<see langword="true"/> if the line is successfully retrieved; otherwise, <see langword="false"/>.
		/// </returns>
		public bool TryGetLineAtOffset(int offset, bool isOffsetOnOrAfter, out GXK line) {
			int lineIndex = GetFirstLineIndexContainingOffset(offset);

			if (lineIndex >= 0) {
				line = lines[lineIndex];

				// An offset at the start of a soft-wrapped line may belong to the end of the previous line
				if (!isOffsetOnOrAfter && (line.StartOffset == offset) && (lineIndex > 0)) {
					var previousLine = lines[lineIndex - 1];
					if (!previousLine.HasHardLineBreak && (previousLine.EndOffsetIncludingLineTerminator == offset))
						line = previousLine;
				}
				return true;
			}

			// An offset at the end of the document belongs to the last line
			lineIndex = ~lineIndex;
			// The search landed past the final cached line. This is accepted only at the document
			// end.
			if ((lineIndex > 0) && (lineIndex == lines.Count)) {
				line = lines[lineIndex - 1];
				if ((line.EndOffsetIncludingLineTerminator == offset) && line.IsLastLine)
					return true;
			}

			line = null;
			return false;
		}

		/// <summary>
		/// Validates that the cache is correct.
		/// </summary>
		[Conditional("DEBUG")]
		public void Validate() {
			// Calls to this method are omitted unless DEBUG is defined.
			if (lines.Count <= 0) return;

			// Starting one below the first start lets the first line pass.
			int nextOffset = lines[0].StartOffset - 1;

			for (int i = 0; i < lines.Count; i++) {
				var currLayout = lines[i];

				// A line that isn't wrapped must start after the previous end; a wrapped line may
				// start at it. For example, after an end of 40 these are 41 and 40.
				if ((currLayout.StartOffset < nextOffset + (currLayout.IsWrapped ? 0 : 1))) {
					throw new InvalidOperationException();
				}

				nextOffset = currLayout.EndOffset;
			}
		}

	}
}
