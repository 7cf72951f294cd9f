/*
 * Caches MlP lines in a list sorted by document offset, where neighbouring lines sharing the same
 * Mlv from yQs form one layout group that is inserted and removed as a whole. AddLayout
 * invalidates the range a new layout covers and inserts one MlP per layout line at that spot.
 * UpdateSnapshot replays each change between versions as an invalidation plus a length delta, or
 * clears everything when the document differs, the version does not advance, or more than 35
 * operations occurred. Removed layouts are only queued; Trim caps the list near 150 lines, sparing
 * the visible range, then disposes every queued layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	internal class TextViewLineCache
	{
		private List<MlP> lines;

		private HashSet<Mlv> layoutsToDispose;

		public TextViewLineCache()
		{
			this.lines = new List<MlP>();
		}

		private void QueueLayoutForDisposal(Mlv layout)
		{
			if (this.layoutsToDispose == null)
			{
				this.layoutsToDispose = new HashSet<Mlv>();
			}
			this.layoutsToDispose.Add(layout);
		}

		/// <summary>
		/// Binary search over ranges that include the line terminator, where a zero-length line
		/// matches only its exact start offset. On a miss it returns -1 when offset precedes every
		/// line, which is ~0, so callers that complement it get position 0. Otherwise it returns
		/// ~high if line high still reaches past offset, else ~(high + 1).
		/// </summary>
		private int FindLineIndex(int offset)
		{
			int low = 0;
			int high = this.lines.Count - 1;
			while (low <= high)
			{
				int mid = (low + high) / 2;
				TextRange textRange = this.lines[mid].TextRangeIncludingLineTerminator;
				bool found;
				if (textRange.IsZeroLength)
				{
					found = textRange.StartOffset == offset;
				}
				else
				{
					found = textRange.Contains(offset);
				}
				if (found)
				{
					return mid;
				}
				if (textRange.EndOffset <= offset)
				{
					low = mid + 1;
				}
				else
				{
					high = mid - 1;
				}
			}
			if (high < 0)
			{
				return -1;
			}
			if (this.lines[high].EndOffsetIncludingLineTerminator > offset)
			{
				return ~high;
			}
			return ~(high + 1);
		}

		/// <summary>
		/// Returns the index of the first or last neighbouring line that shares the layout of the
		/// line at index.
		/// </summary>
		private int FindLayoutBoundary(int index, bool forward)
		{
			Mlv layout = this.lines[index].yQs();
			if (!forward)
			{
				while (index - 1 >= 0 && this.lines[index - 1].yQs() == layout)
				{
					index--;
				}
			}
			else
			{
				while (index + 1 < this.lines.Count && this.lines[index + 1].yQs() == layout)
				{
					index++;
				}
			}
			return index;
		}

		/// <summary>
		/// Removes every whole layout group touching range and returns the index where replacement
		/// lines belong.
		/// </summary>
		private int InvalidateRange(TextRange range, bool hasHardLineBreak = false)
		{
			int startIndex = this.FindLineIndex(range.StartOffset);
			int endIndex = startIndex;
			if (startIndex >= 0)
			{
				startIndex = this.FindLayoutBoundary(startIndex, false);
			}
			else
			{
				startIndex = ~startIndex;
				if (startIndex > 0)
				{
					MlP previousLine = this.lines[startIndex - 1];
					// A range that starts exactly where a soft-wrapped line ends also belongs to
					// that line's layout, so the start widens back to its group.
					if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset)
					{
						startIndex = this.FindLayoutBoundary(startIndex - 1, false);
					}
				}
			}

			// Without a hard break one extra offset is counted. With the last line ending at 100,
			// a range ending at 100 removes through the end of the list, but with a hard break the
			// range must end past 100.
			if (this.lines.Count > 0 && range.EndOffset + (hasHardLineBreak ? 0 : 1) > this.lines[this.lines.Count - 1].EndOffsetIncludingLineTerminator)
			{
				endIndex = this.lines.Count - 1;
			}
			else
			{
				if (!range.IsZeroLength)
				{
					// EndOffset - 1 finds the line holding the range's last character, while a
					// zero-length range keeps the start lookup. On a miss, the complement minus
					// one is the line just before the gap.
					endIndex = this.FindLineIndex(range.EndOffset - 1);
				}
				if (endIndex < 0)
				{
					endIndex = ~endIndex - 1;
				}
				else
				{
					endIndex = this.FindLayoutBoundary(endIndex, true);
				}
			}

			// Nothing is removed when the range lies in a gap before the next cached line.
			if (startIndex <= endIndex && startIndex < this.lines.Count && this.lines[startIndex].StartOffset <= range.EndOffset)
			{
				this.RemoveLines(startIndex, endIndex);
			}
			return startIndex;
		}

		private void RemoveLines(int startIndex, int endIndex)
		{
			for (int i = endIndex; i >= startIndex; i--)
			{
				this.QueueLayoutForDisposal(this.lines[i].yQs());
			}
			this.lines.RemoveRange(startIndex, endIndex - startIndex + 1);
		}

		/// <summary>
		/// Pulls both ends inward to whole layout groups, so a layout only partly inside the span
		/// is kept rather than split.
		/// </summary>
		private void RemoveLayouts(int startIndex, int endIndex)
		{
			if (startIndex > 0)
			{
				startIndex = this.FindLayoutBoundary(startIndex - 1, true) + 1;
			}
			if (endIndex < this.lines.Count - 1)
			{
				endIndex = this.FindLayoutBoundary(endIndex + 1, false) - 1;
			}
			if (startIndex <= endIndex)
			{
				this.RemoveLines(startIndex, endIndex);
			}
		}

		public IEnumerable<MlP> AddLayout(ITextView view, TextSnapshotRange layoutSnapshotRange, Mlv layout)
		{
			IList<ITextLayoutLine> layoutLines = layout.Lines;
			// The layout's final line decides how far InvalidateRange reaches. This is an
			// iterator, so nothing is invalidated or inserted until the caller enumerates it, one
			// line per step.
			int insertIndex = this.InvalidateRange((TextRange)layoutSnapshotRange, layoutLines[layoutLines.Count - 1].HasHardLineBreak);
			int lineIndex = 0;
			foreach (ITextLayoutLine layoutLine in layoutLines)
			{
				MlP line = new MlP(view, layout, lineIndex++);
				this.lines.Insert(insertIndex++, line);
				yield return line;
			}
		}

		public void Trim(ITextViewLineCollection visibleLines)
		{
			int count = this.lines.Count;
			// Above 150 lines, lines after the visible range are dropped first, then lines before
			// it, always through RemoveLayouts so only whole layouts go.
			int excessCount = count - 150;
			if (excessCount > 0)
			{
				if (visibleLines.Count <= 0)
				{
					this.RemoveLayouts(0, excessCount - 1);
				}
				else
				{
					int startOffset = visibleLines[0].StartOffset;
					int endOffset = visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator;

					int firstIndex = this.FindLineIndex(startOffset);
					if (firstIndex < 0)
					{
						firstIndex = ~firstIndex;
					}
					else
					{
						Mlv firstLayout = this.lines[firstIndex].yQs();
						while (firstIndex > 0 && this.lines[firstIndex - 1].yQs() == firstLayout)
						{
							firstIndex--;
						}
					}

					int lastIndex = this.FindLineIndex(endOffset);
					if (lastIndex < 0)
					{
						lastIndex = ~lastIndex;
					}
					else
					{
						Mlv lastLayout = this.lines[lastIndex].yQs();
						while (lastIndex < count - 1 && this.lines[lastIndex + 1].yQs() == lastLayout)
						{
							lastIndex++;
						}
					}

					// Keeps one line just before the first visible group; with firstIndex 10,
					// indices 0 to 8 may go.
					int leadingCount = System.Math.Max(0, firstIndex - 1);
					int trailingCount = System.Math.Max(0, count - System.Math.Min(count, lastIndex + 1));
					if (excessCount > 0 && trailingCount > 0)
					{
						trailingCount = System.Math.Min(trailingCount, excessCount);
						excessCount -= trailingCount;
						this.RemoveLayouts(count - trailingCount, count - 1);
					}
					if (excessCount > 0 && leadingCount > 0)
					{
						leadingCount = System.Math.Min(leadingCount, excessCount);
						excessCount -= leadingCount;
						this.RemoveLayouts(0, leadingCount - 1);
					}
				}
			}
			// Disposal runs even when nothing was trimmed, so layouts queued by earlier
			// invalidations or Clear are released on the next Trim.
			if (this.layoutsToDispose != null)
			{
				foreach (Mlv layout in this.layoutsToDispose)
				{
					layout.Dispose();
				}
				this.layoutsToDispose.Clear();
			}
		}

		public void Clear()
		{
			foreach (MlP line in this.lines)
			{
				this.QueueLayoutForDisposal(line.yQs());
			}
			this.lines.Clear();
		}

		public void Invalidate(TextRange range)
		{
			this.InvalidateRange(range, false);
		}

		public void UpdateSnapshot(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			if (oldSnapshot.Document == newSnapshot.Document && oldSnapshot.Version.Number < newSnapshot.Version.Number)
			{
				int operationCount = 0;
				ITextVersion textVersion = oldSnapshot.Version;
				while (textVersion != null && textVersion != newSnapshot.Version)
				{
					IList<ITextChangeRangedOperation> operations = textVersion.Operations;
					if (operations != null)
					{
						operationCount += operations.Count;
						// After more than 35 operations in total, the cache is cleared instead of
						// replayed.
						if (operationCount > 35)
						{
							this.Clear();
							return;
						}
						foreach (ITextChangeRangedOperation operation in operations)
						{
							int deletionEndOffset = operation.DeletionEndOffset;
							// A deletion ending at character 0 of a line is stretched by one
							// offset, so the line starting there is invalidated too.
							if (operation.DeletionLength > 0 && operation.DeletionEndPosition.Character == 0)
							{
								deletionEndOffset++;
							}
							int index = this.InvalidateRange(new TextRange(operation.StartOffset, deletionEndOffset), false);
							int lengthDelta = operation.LengthDelta;
							if (lengthDelta != 0)
							{
								// Every remaining line at or after the invalidation point is
								// passed the length delta through qQj, walking from the end
								// backward.
								for (int i = this.lines.Count - 1; i >= index; i--)
								{
									this.lines[i].qQj(lengthDelta);
								}
							}
						}
					}
					textVersion = textVersion.Next;
				}
				// After all operations, each surviving line is handed the new snapshot through
				// FQ4.
				foreach (MlP line in this.lines)
				{
					line.FQ4(newSnapshot);
				}
				return;
			}
			this.Clear();
		}

		/// <summary>
		/// A miss succeeds only when offset is exactly the end of the last cached line and that
		/// line reports IsLastLine. With preferNextLine false, an offset at a line start that is
		/// also the end of a soft-wrapped previous line returns that previous line instead.
		/// </summary>
		public bool TryGetLine(int offset, bool preferNextLine, out MlP line)
		{
			int index = this.FindLineIndex(offset);
			if (index >= 0)
			{
				line = this.lines[index];
			}
			else
			{
				index = ~index;
				if (index <= 0 || index != this.lines.Count)
				{
					line = null;
					return false;
				}
				line = this.lines[index - 1];
				if (line.EndOffsetIncludingLineTerminator != offset || !line.IsLastLine)
				{
					line = null;
					return false;
				}
				return true;
			}
			if (!preferNextLine && line.StartOffset == offset)
			{
				if (index <= 0)
				{
					return true;
				}
				MlP previousLine = this.lines[index - 1];
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == offset)
				{
					line = previousLine;
				}
			}
			return true;
		}

		/// <summary>
		/// Runs only in DEBUG builds and throws on misordered lines: a wrapped line may start at
		/// the previous line's end, but any other line must start after it.
		/// </summary>
		[Conditional("DEBUG")]
		public void VerifyOrder()
		{
			if (this.lines.Count > 0)
			{
				int previousEndOffset = this.lines[0].StartOffset - 1;
				for (int i = 0; i < this.lines.Count; i++)
				{
					MlP line = this.lines[i];
					if (line.StartOffset < previousEndOffset + (line.IsWrapped ? 0 : 1))
					{
						throw new InvalidOperationException();
					}
					previousEndOffset = line.EndOffset;
				}
			}
		}
	}
}
