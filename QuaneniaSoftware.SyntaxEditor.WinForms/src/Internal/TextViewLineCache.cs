/*
 * Caches view lines as an offset-sorted list of w2u entries, where consecutive entries sharing the
 * same Y2e (read through sZt) form one layout run. AddLayoutLines swaps out whatever overlaps a
 * layout's range and inserts one entry per layout line. Invalidate and Update remove lines hit by
 * edits, and Update also passes each edit's length delta to the lines after it. Removed layouts
 * are only queued and are disposed in Trim, which also caps the cache near 150 lines by dropping
 * whole layouts outside the visible range.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

internal class TextViewLineCache
{
	/// <summary>
	/// Sorted by offset; removals are widened so a layout run is never split.
	/// </summary>
	private List<w2u> lines;

	/// <summary>
	/// Created lazily; being a set, a layout whose several lines are removed is disposed once per
	/// Trim.
	/// </summary>
	private HashSet<Y2e> layoutsToDispose;

	private void QueueLayoutForDisposal(Y2e layout)
	{
		if (layoutsToDispose == null)
		{
			layoutsToDispose = new HashSet<Y2e>();
		}
		layoutsToDispose.Add(layout);
	}

	/// <summary>
	/// Binary search returning the index of the line containing offset, where a zero-length line
	/// matches only its start, or else the complement of the insertion point. Example: lines [0,10)
	/// and [10,20), offset 25 ends with high 1, and 20 is not above 25, so ~2 is returned.
	/// </summary>
	private int FindLineIndex(int offset)
	{
		int low = 0;
		int high = lines.Count - 1;
		while (low <= high)
		{
			TextRange range;
			int middle = (low + high) / 2;
			range = lines[middle].TextRangeIncludingLineTerminator;
			if (((!range.IsZeroLength) ? range.Contains(offset) : (range.StartOffset == offset)))
			{
				return middle;
			}
			if (range.EndOffset > offset)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		if (high >= 0)
		{
			if (lines[high].EndOffsetIncludingLineTerminator > offset)
			{
				return ~high;
			}
			return ~(high + 1);
		}
		// Empty list or offset before every line: -1 equals ~0, so callers can always complement
		// the result.
		return -1;
	}

	/// <summary>
	/// Walks to the first or last neighbour with the same Y2e, so callers act on whole layouts.
	/// </summary>
	private int ExpandToLayoutBoundary(int index, bool forward)
	{
		Y2e layout = lines[index].sZt();
		if (forward)
		{
			for (; index + 1 < lines.Count && lines[index + 1].sZt() == layout; index++)
			{
			}
		}
		else
		{
			while (index - 1 >= 0 && lines[index - 1].sZt() == layout)
			{
				index--;
			}
		}
		return index;
	}

	/// <summary>
	/// Removes every layout overlapping range and returns the index where replacement lines belong.
	/// </summary>
	private int RemoveLinesInRange(TextRange range, bool endsWithHardLineBreak = false)
	{
		int startIndex = FindLineIndex(range.StartOffset);
		int endIndex = startIndex;
		if (startIndex >= 0)
		{
			startIndex = ExpandToLayoutBoundary(startIndex, forward: false);
		}
		else
		{
			startIndex = ~startIndex;
			if (startIndex > 0)
			{
				w2u previousLine = lines[startIndex - 1];
				// A previous line without a hard break that ends exactly at the range start is
				// removed too, so its layout is rebuilt along with the range.
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset)
				{
					startIndex = ExpandToLayoutBoundary(startIndex - 1, forward: false);
				}
			}
		}
		// Without a hard break the end is pushed one further. Example: last line ends at 50 and
		// range ends at 50, so 51 > 50 and removal runs to the list end.
		if (lines.Count > 0 && range.EndOffset + ((!endsWithHardLineBreak) ? 1 : 0) > lines[lines.Count - 1].EndOffsetIncludingLineTerminator)
		{
			endIndex = lines.Count - 1;
		}
		else
		{
			if (!range.IsZeroLength)
			{
				// EndOffset - 1 finds the line holding the last character; a zero-length range
				// keeps the search result for its start.
				endIndex = FindLineIndex(range.EndOffset - 1);
			}
			if (endIndex >= 0)
			{
				endIndex = ExpandToLayoutBoundary(endIndex, forward: true);
			}
			else
			{
				endIndex = ~endIndex - 1;
			}
		}
		// Skips removal when nothing overlaps, such as when the start line begins after the range.
		if (startIndex <= endIndex && startIndex < lines.Count && lines[startIndex].StartOffset <= range.EndOffset)
		{
			RemoveLines(startIndex, endIndex);
		}
		return startIndex;
	}

	private void RemoveLines(int startIndex, int endIndex)
	{
		for (int index = endIndex; index >= startIndex; index--)
		{
			QueueLayoutForDisposal(lines[index].sZt());
		}
		lines.RemoveRange(startIndex, endIndex - startIndex + 1);
	}

	/// <summary>
	/// Narrows the range inward so any layout only partly inside it is kept intact.
	/// </summary>
	private void RemoveWholeLayouts(int startIndex, int endIndex)
	{
		if (startIndex > 0)
		{
			startIndex = ExpandToLayoutBoundary(startIndex - 1, forward: true) + 1;
		}
		if (endIndex < lines.Count - 1)
		{
			endIndex = ExpandToLayoutBoundary(endIndex + 1, forward: false) - 1;
		}
		if (startIndex <= endIndex)
		{
			RemoveLines(startIndex, endIndex);
		}
	}

	/// <summary>
	/// An iterator: removal and each insertion only run as the caller enumerates, with wrap indexes
	/// 0, 1, 2 and so on.
	/// </summary>
	public IEnumerable<w2u> AddLayoutLines(ITextView view, TextSnapshotRange layoutSnapshotRange, Y2e layout)
	{
		IList<ITextLayoutLine> layoutLines = layout.Lines;
		bool endsWithHardLineBreak = layoutLines[layoutLines.Count - 1].HasHardLineBreak;
		int insertIndex = RemoveLinesInRange((TextRange)layoutSnapshotRange, endsWithHardLineBreak);
		int wrapIndex = 0;
		foreach (ITextLayoutLine line in layoutLines)
		{
			w2u textViewLine = new w2u(view, layout, wrapIndex++);
			lines.Insert(insertIndex++, textViewLine);
			yield return textViewLine;
		}
	}

	public void Trim(ITextViewLineCollection visibleLines)
	{
		int count = lines.Count;
		int excess = count - 150;
		int leadingCount;
		if (excess > 0)
		{
			if (visibleLines.Count > 0)
			{
				int visibleStartOffset = visibleLines[0].StartOffset;
				int visibleEndOffset = visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator;
				int firstVisibleIndex = FindLineIndex(visibleStartOffset);
				if (firstVisibleIndex >= 0)
				{
					Y2e firstLayout = lines[firstVisibleIndex].sZt();
					while (firstVisibleIndex > 0 && lines[firstVisibleIndex - 1].sZt() == firstLayout)
					{
						firstVisibleIndex--;
					}
				}
				else
				{
					firstVisibleIndex = ~firstVisibleIndex;
				}
				int lastVisibleIndex = FindLineIndex(visibleEndOffset);
				if (lastVisibleIndex >= 0)
				{
					Y2e lastLayout = lines[lastVisibleIndex].sZt();
					while (lastVisibleIndex < count - 1 && lines[lastVisibleIndex + 1].sZt() == lastLayout)
					{
						lastVisibleIndex++;
					}
				}
				else
				{
					lastVisibleIndex = ~lastVisibleIndex;
				}
				// One line just before the first visible layout is kept.
				leadingCount = Math.Max(0, firstVisibleIndex - 1);
				int trailingCount = Math.Max(0, count - Math.Min(count, lastVisibleIndex + 1));
				// Lines after the visible range go first, then leading ones, until the excess over
				// 150 is used up.
				if (excess > 0 && trailingCount > 0)
				{
					trailingCount = Math.Min(trailingCount, excess);
					excess -= trailingCount;
					RemoveWholeLayouts(count - trailingCount, count - 1);
				}
				if (excess > 0 && leadingCount > 0)
				{
					leadingCount = Math.Min(leadingCount, excess);
					excess -= leadingCount;
					RemoveWholeLayouts(0, leadingCount - 1);
				}
			}
			else
			{
				// No visible lines, so the excess is dropped from the front.
				RemoveWholeLayouts(0, excess - 1);
			}
		}
		// Queued layouts are disposed here even when nothing was trimmed.
		if (layoutsToDispose == null)
		{
			return;
		}
		foreach (Y2e layout in layoutsToDispose)
		{
			layout.Dispose();
		}
		layoutsToDispose.Clear();
	}

	/// <summary>
	/// Layouts are only queued; disposal waits for the next Trim.
	/// </summary>
	public void Clear()
	{
		foreach (w2u item in lines)
		{
			QueueLayoutForDisposal(item.sZt());
		}
		lines.Clear();
	}

	public void Invalidate(TextRange range)
	{
		RemoveLinesInRange(range);
	}

	public void Update(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
	{
		// A different document or a version that does not move forward leaves no edit chain to
		// replay, so everything is dropped.
		if (oldSnapshot.Document != newSnapshot.Document)
		{
			Clear();
			return;
		}
		if (oldSnapshot.Version.Number >= newSnapshot.Version.Number)
		{
			Clear();
			return;
		}
		int operationCount = 0;
		ITextVersion textVersion = oldSnapshot.Version;
		while (textVersion != null && textVersion != newSnapshot.Version)
		{
			IList<ITextChangeRangedOperation> operations = textVersion.Operations;
			if (operations != null)
			{
				operationCount += operations.Count;
				// Past 35 operations in total, the whole cache is cleared.
				if (operationCount > 35)
				{
					Clear();
					return;
				}
				foreach (ITextChangeRangedOperation operation in operations)
				{
					int deletionEndOffset = operation.DeletionEndOffset;
					if (operation.DeletionLength > 0)
					{
						TextPosition deletionEndPosition = operation.DeletionEndPosition;
						// A deletion ending at character 0 of a line is extended by one so the
						// line starting there is invalidated too.
						if (deletionEndPosition.Character == 0)
						{
							deletionEndOffset++;
						}
					}
					int firstAffectedIndex = RemoveLinesInRange(new TextRange(operation.StartOffset, deletionEndOffset));
					int lengthDelta = operation.LengthDelta;
					if (lengthDelta == 0)
					{
						continue;
					}
					// Lines from the first affected index onward lie after the edit and receive
					// the delta.
					for (int index = lines.Count - 1; index >= firstAffectedIndex; index--)
					{
						lines[index].lZB(lengthDelta);
					}
				}
			}
			textVersion = textVersion.Next;
		}
		// Every surviving line is given the new snapshot.
		foreach (w2u line in lines)
		{
			line.FZM(newSnapshot);
		}
	}

	/// <summary>
	/// With preferFollowingLine false, an offset on the boundary after a soft-wrapped line yields
	/// that earlier line. An offset past all lines matches only the last line's end when IsLastLine
	/// holds.
	/// </summary>
	public bool TryGetLine(int offset, bool preferFollowingLine, out w2u line)
	{
		int index = FindLineIndex(offset);
		if (index >= 0)
		{
			line = lines[index];
			if (!preferFollowingLine && line.StartOffset == offset && index > 0)
			{
				w2u previousLine = lines[index - 1];
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == offset)
				{
					line = previousLine;
				}
			}
			return true;
		}
		index = ~index;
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
	/// Debug-only order check: a wrapped line may start at the previous end, any other must start
	/// after it.
	/// </summary>
	[Conditional("DEBUG")]
	public void VerifyOrder()
	{
		if (lines.Count <= 0)
		{
			return;
		}
		int previousEndOffset = lines[0].StartOffset - 1;
		for (int index = 0; index < lines.Count; index++)
		{
			w2u line = lines[index];
			if (line.StartOffset < previousEndOffset + ((!line.IsWrapped) ? 1 : 0))
			{
				throw new InvalidOperationException();
			}
			previousEndOffset = line.EndOffset;
		}
	}

	public TextViewLineCache()
	{
		lines = new List<w2u>();
	}
}
