using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Contains a list of <see cref="T:QuaneniaSoftware.Internal.kAB" /> objects.
/// </summary>
internal class EAX
{
	private List<kAB> lines;

	private HashSet<SAJ> layoutsToDispose;

	/// <summary>
	/// Queues a layout to be disposed the next time the cache is trimmed.
	/// </summary>
	private void QueueLayoutDisposal(SAJ layout)
	{
		if (layoutsToDispose == null)
		{
			layoutsToDispose = new HashSet<SAJ>();
		}
		layoutsToDispose.Add(layout);
	}

	/// <summary>
	/// Returns the index of the line containing the offset, or the bitwise complement of the index at which such a line would be inserted.
	/// </summary>
	private int FindLineIndex(int offset)
	{
		int low = 0;
		int high = lines.Count - 1;
		while (low <= high)
		{
			int middle = (low + high) / 2;
			QuaneniaSoftware.Text.TextRange textRange = lines[middle].TextRangeIncludingLineTerminator;
			bool found;
			// A zero-length line matches only its own start offset.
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
	/// Returns the index of the first or last line that shares the layout of the line at the specified index.
	/// </summary>
	private int FindLayoutBoundary(int index, bool forward)
	{
		SAJ layout = lines[index].Mcw();
		if (forward)
		{
			while (index + 1 < lines.Count)
			{
				if (lines[index + 1].Mcw() != layout)
				{
					break;
				}
				index++;
			}
		}
		else
		{
			while (index - 1 >= 0)
			{
				if (lines[index - 1].Mcw() == layout)
				{
					index--;
					continue;
				}
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// Removes the cached lines that intersect the specified text range and returns the index where the removal began.
	/// </summary>
	private int InvalidateLines(QuaneniaSoftware.Text.TextRange range, bool endsWithHardLineBreak = false)
	{
		int startIndex = FindLineIndex(range.StartOffset);
		// This keeps the raw search result, which a zero-length range uses unchanged below.
		int endIndex = startIndex;
		if (startIndex >= 0)
		{
			startIndex = FindLayoutBoundary(startIndex, forward: false);
		}
		else
		{
			startIndex = ~startIndex;
			if (startIndex > 0)
			{
				kAB previousLine = lines[startIndex - 1];
				// A preceding line with no hard break that ends exactly at the range start wraps
				// into it, so its whole layout is invalidated as well.
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset)
				{
					startIndex = FindLayoutBoundary(startIndex - 1, forward: false);
				}
			}
		}
		// The extra 1 lets a range ending exactly at the last cached line's end reach that line,
		// unless the new layout ends with a hard line break; past that end, everything to the end
		// of the list is dropped.
		if (lines.Count > 0 && range.EndOffset + (!endsWithHardLineBreak ? 1 : 0) > lines[lines.Count - 1].EndOffsetIncludingLineTerminator)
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
				endIndex = ~endIndex - 1;
			}
			else
			{
				endIndex = FindLayoutBoundary(endIndex, forward: true);
			}
		}
		// If the first candidate line starts after the range end, the range falls in a gap and
		// nothing is removed; the index is still returned as the insertion point.
		if (startIndex <= endIndex && startIndex < lines.Count && lines[startIndex].StartOffset <= range.EndOffset)
		{
			RemoveLines(startIndex, endIndex);
		}
		return startIndex;
	}

	/// <summary>
	/// Removes a range of cached <see cref="T:QuaneniaSoftware.Internal.kAB" /> objects.
	/// </summary>
	/// <param name="startIndex"> The zero-based index to begin removing lines.  </param>
	/// <param name="endIndex"> The zero-based index to end removing lines.  </param>
	private void RemoveLines(int startIndex, int endIndex)
	{
		// Layouts are only queued here; shared layouts are deduplicated by the set and disposed
		// once, later.
		for (int index = endIndex; index >= startIndex; index--)
		{
			QueueLayoutDisposal(lines[index].Mcw());
		}
		lines.RemoveRange(startIndex, endIndex - startIndex + 1);
	}

	/// <summary>
	/// Removes the cached <see cref="T:QuaneniaSoftware.Internal.kAB" /> objects of the layouts that lie wholly within a range.
	/// </summary>
	/// <param name="startIndex"> The zero-based index to begin removing lines.  </param>
	/// <param name="endIndex"> The zero-based index to end removing lines.  </param>
	private void RemoveWholeLayouts(int startIndex, int endIndex)
	{
		if (startIndex > 0)
		{
			startIndex = FindLayoutBoundary(startIndex - 1, forward: true) + 1;
		}
		if (endIndex < lines.Count - 1)
		{
			endIndex = FindLayoutBoundary(endIndex + 1, forward: false) - 1;
		}
		if (startIndex <= endIndex)
		{
			RemoveLines(startIndex, endIndex);
		}
	}

	/// <summary>
	/// Creates and caches the lines of the specified layout, returning each as it is added.
	/// </summary>
	public IEnumerable<kAB> xjJ(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view, QuaneniaSoftware.Text.TextSnapshotRange layoutSnapshotRange, SAJ layout)
	{
		// Nothing is invalidated or inserted until enumeration starts, and each line is inserted
		// only as it is yielded. The layout must have at least one line.
		IList<QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine> layoutLines = layout.Lines;
		bool endsWithHardLineBreak = layoutLines[layoutLines.Count - 1].HasHardLineBreak;
		int insertIndex = InvalidateLines((QuaneniaSoftware.Text.TextRange)layoutSnapshotRange, endsWithHardLineBreak);
		int lineIndex = 0;
		foreach (QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine layoutLine in layoutLines)
		{
			kAB line = new kAB(view, layout, lineIndex++);
			lines.Insert(insertIndex++, line);
			yield return line;
		}
	}

	/// <summary>
	/// Trims cached lines far from the specified view lines and disposes unused layouts.
	/// </summary>
	public void djZ(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection viewLines)
	{
		int count = lines.Count;
		int excessCount = count - 150;
		if (excessCount > 0)
		{
			if (viewLines.Count > 0)
			{
				int startOffset = viewLines[0].StartOffset;
				int endOffset = viewLines[viewLines.Count - 1].EndOffsetIncludingLineTerminator;
				int startIndex = FindLineIndex(startOffset);
				if (startIndex < 0)
				{
					startIndex = ~startIndex;
				}
				else
				{
					startIndex = FindLayoutBoundary(startIndex, forward: false);
				}
				int endIndex = FindLineIndex(endOffset);
				if (endIndex < 0)
				{
					endIndex = ~endIndex;
				}
				else
				{
					endIndex = FindLayoutBoundary(endIndex, forward: true);
				}
				// One line before the visible area is kept. For example, with 200 lines, visible
				// lines at indices 100 to 120 and an excess of 50, the trailing count is 79,
				// capped at 50, so only trailing lines go.
				int leadingCount = Math.Max(0, startIndex - 1);
				int trailingCount = Math.Max(0, count - Math.Min(count, endIndex + 1));
				if (trailingCount > 0)
				{
					trailingCount = Math.Min(trailingCount, excessCount);
					excessCount -= trailingCount;
					// Removal rounds inward to whole layouts, so the cache may stay above 150.
					RemoveWholeLayouts(count - trailingCount, count - 1);
				}
				if (excessCount > 0 && leadingCount > 0)
				{
					leadingCount = Math.Min(leadingCount, excessCount);
					RemoveWholeLayouts(0, leadingCount - 1);
				}
			}
			else
			{
				RemoveWholeLayouts(0, excessCount - 1);
			}
		}
		// Queued layouts are disposed even when no trimming happened.
		if (layoutsToDispose != null)
		{
			foreach (SAJ layout in layoutsToDispose)
			{
				layout.Dispose();
			}
			layoutsToDispose.Clear();
		}
	}

	/// <summary>
	/// Clears the collection.
	/// </summary>
	public void wjC()
	{
		foreach (kAB item in lines)
		{
			QueueLayoutDisposal(item.Mcw());
		}
		lines.Clear();
	}

	/// <summary>
	/// Invalidates lines in the specified text range.
	/// </summary>
	public void OjR(QuaneniaSoftware.Text.TextRange range)
	{
		InvalidateLines(range, false);
	}

	/// <summary>
	/// Updates lines based on a text change.
	/// </summary>
	public void sjs(QuaneniaSoftware.Text.ITextSnapshot oldSnapshot, QuaneniaSoftware.Text.ITextSnapshot newSnapshot)
	{
		// Snapshots from another document, or not newer, cannot be mapped, so the cache is
		// cleared.
		if (oldSnapshot.Document != newSnapshot.Document || oldSnapshot.Version.Number >= newSnapshot.Version.Number)
		{
			wjC();
			return;
		}
		int operationCount = 0;
		for (QuaneniaSoftware.Text.ITextVersion textVersion = oldSnapshot.Version; textVersion != null && textVersion != newSnapshot.Version; textVersion = textVersion.Next)
		{
			IList<QuaneniaSoftware.Text.ITextChangeRangedOperation> operations = textVersion.Operations;
			if (operations == null)
			{
				continue;
			}
			operationCount += operations.Count;
			// Past 35 operations in total, clearing is used instead of incremental updates.
			if (operationCount > 35)
			{
				wjC();
				return;
			}
			foreach (QuaneniaSoftware.Text.ITextChangeRangedOperation operation in operations)
			{
				int deletionEndOffset = operation.DeletionEndOffset;
				// A deletion that ends at the start of a line is widened by one, so the search for
				// its last character lands on that following line and invalidates it too.
				if (operation.DeletionLength > 0 && operation.DeletionEndPosition.Character == 0)
				{
					deletionEndOffset++;
				}
				int startIndex = InvalidateLines(new QuaneniaSoftware.Text.TextRange(operation.StartOffset, deletionEndOffset), false);
				int lengthDelta = operation.LengthDelta;
				if (lengthDelta != 0)
				{
					for (int index = lines.Count - 1; index >= startIndex; index--)
					{
						lines[index].Mcn(lengthDelta);
					}
				}
			}
		}
		// Every surviving line is rebound to the new snapshot after all shifts.
		foreach (kAB item in lines)
		{
			item.ycE(newSnapshot);
		}
	}

	/// <summary>
	/// Attempts to get the cached line at the specified offset.
	/// </summary>
	public bool xjF(int offset, bool preferFollowingLine, out kAB line)
	{
		int index = FindLineIndex(offset);
		if (index < 0)
		{
			index = ~index;
			if (index > 0 && index == lines.Count)
			{
				line = lines[index - 1];
				// The end of the document's last line counts as inside it.
				if (line.EndOffsetIncludingLineTerminator == offset && line.IsLastLine)
				{
					return true;
				}
			}
		}
		else
		{
			line = lines[index];
			// At a soft wrap boundary the earlier line is preferred unless the following one is
			// requested.
			if (!preferFollowingLine && line.StartOffset == offset && index > 0)
			{
				kAB previousLine = lines[index - 1];
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == offset)
				{
					line = previousLine;
				}
			}
			return true;
		}
		line = null;
		return false;
	}

	/// <summary>
	/// Verifies the data in the collection.
	/// </summary>
	[Conditional("DEBUG")]
	public void yjl()
	{
		if (lines.Count <= 0)
		{
			return;
		}
		int num = lines[0].StartOffset - 1;
		for (int i = 0; i < lines.Count; i++)
		{
			kAB kab = lines[i];
			// Unwrapped lines must start past the previous line's end; wrapped lines may start at
			// it.
			if (kab.StartOffset < num + (!kab.IsWrapped ? 1 : 0))
			{
				throw new InvalidOperationException();
			}
			num = kab.EndOffset;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.EAX" /> class.
	/// </summary>
	public EAX()
	{
		lines = new List<kAB>();
	}
}
