/*
 * Keeps an offset-ordered cache of view lines, each tied to the layout that produced it, and keeps
 * that cache in step with text edits. Th8 removes the cached lines a new layout overlaps and
 * inserts the new layout's lines. dho drops lines touched by each change between two snapshots and
 * passes the length delta to the lines after them. whZ looks up the cached line at an offset.
 * Removed layouts are only queued; vh9 disposes them after trimming the cache to 150 lines while
 * keeping the lines around the visible view.
 */
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QuaneniaSoftware.Internal;

internal class Bgo
{
	/// <summary>
	/// Kept in ascending offset order, which the binary search and Ohv rely on; the lines of one
	/// layout sit next to each other.
	/// </summary>
	private List<Ugr> lines;

	/// <summary>
	/// Created on first use; a set, so a layout shared by several removed lines is queued and
	/// disposed once.
	/// </summary>
	private HashSet<ug8> layoutsToDispose;

	public Bgo()
	{
		lines = new List<Ugr>();
	}

	private void QueueLayoutDisposal(ug8 layout)
	{
		if (layoutsToDispose == null)
		{
			layoutsToDispose = new HashSet<ug8>();
		}
		layoutsToDispose.Add(layout);
	}

	private int FindLineIndex(int offset)
	{
		int low = 0;
		int high = lines.Count - 1;
		while (low <= high)
		{
			int middle = (low + high) / 2;
			QuaneniaSoftware.Text.TextRange textRange = lines[middle].TextRangeIncludingLineTerminator;
			if (textRange.IsZeroLength ? (textRange.StartOffset == offset) : textRange.Contains(offset))
			{
				return middle;
			}
			if (textRange.EndOffset <= offset)
			{
				low = middle + 1;
				continue;
			}
			high = middle - 1;
		}
		// The offset lies before every line; -1 is also ~0, so callers complementing it get
		// insertion point 0.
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
	/// Walks to the first or last adjacent line that shares the layout of the line at index.
	/// </summary>
	private int GetLayoutBoundaryIndex(int index, bool last)
	{
		ug8 layout = lines[index].T6z();
		if (last)
		{
			while (index + 1 < lines.Count && lines[index + 1].T6z() == layout)
			{
				index++;
			}
			return index;
		}
		while (index - 1 >= 0 && lines[index - 1].T6z() == layout)
		{
			index--;
		}
		return index;
	}

	/// <summary>
	/// Removes every cached line the range touches, widened to whole layouts, and returns the index
	/// where replacement lines belong. Unless exactEnd is set, a line starting right at the range
	/// end also counts as touched.
	/// </summary>
	private int RemoveLinesInRange(QuaneniaSoftware.Text.TextRange range, bool exactEnd = false)
	{
		int startIndex = FindLineIndex(range.StartOffset);
		int endIndex = startIndex;
		if (startIndex < 0)
		{
			startIndex = ~startIndex;
			if (startIndex > 0)
			{
				Ugr previousLine = lines[startIndex - 1];
				// A soft-wrapped line ending exactly at the range start continues into it, so its
				// whole layout is removed too.
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset)
				{
					startIndex = GetLayoutBoundaryIndex(startIndex - 1, last: false);
				}
			}
		}
		else
		{
			startIndex = GetLayoutBoundaryIndex(startIndex, last: false);
		}
		// The range reaches past the last cached line, so everything to the end goes.
		if (lines.Count > 0 && range.EndOffset + (exactEnd ? 0 : 1) > lines[lines.Count - 1].EndOffsetIncludingLineTerminator)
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
				// No line holds the end, so the end is the last line before the insertion point.
				endIndex = ~endIndex - 1;
			}
			else
			{
				endIndex = GetLayoutBoundaryIndex(endIndex, last: true);
			}
		}
		// Skips removal when the range falls in a gap between cached lines.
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
			// Layouts are only queued here; vh9 disposes them later.
			QueueLayoutDisposal(lines[index].T6z());
		}
		lines.RemoveRange(startIndex, endIndex - startIndex + 1);
	}

	private void RemoveWholeLayouts(int startIndex, int endIndex)
	{
		if (startIndex > 0)
		{
			startIndex = GetLayoutBoundaryIndex(startIndex - 1, last: true) + 1;
		}
		if (endIndex < lines.Count - 1)
		{
			endIndex = GetLayoutBoundaryIndex(endIndex + 1, last: false) - 1;
		}
		if (startIndex <= endIndex)
		{
			RemoveLines(startIndex, endIndex);
		}
	}

	/// <summary>
	/// Runs lazily: nothing is removed or inserted until the result is enumerated, and each line is
	/// inserted only as it is yielded.
	/// </summary>
	public IEnumerable<Ugr> Th8(ITextView view, QuaneniaSoftware.Text.TextSnapshotRange layoutSnapshotRange, ug8 layout)
	{
		IList<ITextLayoutLine> layoutLines = layout.Lines;
		bool hasHardLineBreak = layoutLines[layoutLines.Count - 1].HasHardLineBreak;
		// A final hard break means the next line starting at the range end belongs to another
		// layout, so the range end is taken exactly.
		int insertIndex = RemoveLinesInRange((QuaneniaSoftware.Text.TextRange)layoutSnapshotRange, hasHardLineBreak);
		int lineIndex = 0;
		using IEnumerator<ITextLayoutLine> enumerator = layoutLines.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Ugr line = new Ugr(view, layout, lineIndex++);
			lines.Insert(insertIndex++, line);
			yield return line;
		}
	}

	/// <summary>
	/// Trims the cache to 150 lines, then disposes every queued layout.
	/// </summary>
	public void vh9(ITextViewLineCollection viewLines)
	{
		int lineCount = lines.Count;
		int excess = lineCount - 150;
		if (excess > 0)
		{
			if (viewLines.Count > 0)
			{
				int startOffset = viewLines[0].StartOffset;
				int endOffsetIncludingLineTerminator = viewLines[viewLines.Count - 1].EndOffsetIncludingLineTerminator;
				int firstVisibleIndex = FindLineIndex(startOffset);
				if (firstVisibleIndex >= 0)
				{
					ug8 layout = lines[firstVisibleIndex].T6z();
					while (firstVisibleIndex > 0 && lines[firstVisibleIndex - 1].T6z() == layout)
					{
						firstVisibleIndex--;
					}
				}
				else
				{
					firstVisibleIndex = ~firstVisibleIndex;
				}
				int lastVisibleIndex = FindLineIndex(endOffsetIncludingLineTerminator);
				if (lastVisibleIndex >= 0)
				{
					ug8 layout2 = lines[lastVisibleIndex].T6z();
					while (lastVisibleIndex < lineCount - 1 && lines[lastVisibleIndex + 1].T6z() == layout2)
					{
						lastVisibleIndex++;
					}
				}
				else
				{
					lastVisibleIndex = ~lastVisibleIndex;
				}
				// The visible span is widened to whole layouts. One line before it is always kept,
				// and lines after it are removed before those ahead of it.
				int removableBefore = Math.Max(0, firstVisibleIndex - 1);
				int removableAfter = Math.Max(0, lineCount - Math.Min(lineCount, lastVisibleIndex + 1));
				if (excess > 0 && removableAfter > 0)
				{
					removableAfter = Math.Min(removableAfter, excess);
					excess -= removableAfter;
					RemoveWholeLayouts(lineCount - removableAfter, lineCount - 1);
				}
				if (excess > 0 && removableBefore > 0)
				{
					removableBefore = Math.Min(removableBefore, excess);
					excess -= removableBefore;
					RemoveWholeLayouts(0, removableBefore - 1);
				}
			}
			else
			{
				// With no view lines, the oldest excess lines go, trimmed to whole layouts.
				RemoveWholeLayouts(0, excess - 1);
			}
		}
		if (layoutsToDispose == null)
		{
			return;
		}
		foreach (ug8 item in layoutsToDispose)
		{
			item.Dispose();
		}
		layoutsToDispose.Clear();
	}

	public void DhR()
	{
		foreach (Ugr item in lines)
		{
			QueueLayoutDisposal(item.T6z());
		}
		lines.Clear();
	}

	public void ShO(QuaneniaSoftware.Text.TextRange range)
	{
		RemoveLinesInRange(range, false);
	}

	/// <summary>
	/// A different document or a version that is not newer clears everything; otherwise each
	/// operation between the versions is applied in order.
	/// </summary>
	public void dho(QuaneniaSoftware.Text.ITextSnapshot oldSnapshot, QuaneniaSoftware.Text.ITextSnapshot newSnapshot)
	{
		if (oldSnapshot.Document != newSnapshot.Document || oldSnapshot.Version.Number >= newSnapshot.Version.Number)
		{
			DhR();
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
			// Past 35 operations in all, clearing the cache is taken in place of updating it line
			// by line.
			if (operationCount > 35)
			{
				DhR();
				break;
			}
			foreach (QuaneniaSoftware.Text.ITextChangeRangedOperation item in operations)
			{
				int deletionEndOffset = item.DeletionEndOffset;
				// A deletion ending at character 0 touches the start of the following line, so one
				// more offset is included.
				if (item.DeletionLength > 0 && item.DeletionEndPosition.Character == 0)
				{
					deletionEndOffset++;
				}
				int firstAffectedIndex = RemoveLinesInRange(new QuaneniaSoftware.Text.TextRange(item.StartOffset, deletionEndOffset));
				int lengthDelta = item.LengthDelta;
				if (lengthDelta != 0)
				{
					// Lines from the first affected index onward are given the operation's length
					// delta.
					for (int index = lines.Count - 1; index >= firstAffectedIndex; index--)
					{
						lines[index].Y6D(lengthDelta);
					}
				}
			}
		}
		foreach (Ugr item2 in lines)
		{
			item2.g60(newSnapshot);
		}
	}

	/// <summary>
	/// Finds the cached line at an offset; returns false when none holds it.
	/// </summary>
	public bool whZ(int offset, bool preferFollowingLine, out Ugr line)
	{
		int index = FindLineIndex(offset);
		if (index < 0)
		{
			index = ~index;
			if (index > 0 && index == lines.Count)
			{
				line = lines[index - 1];
				// An offset equal to the end of the last line is still accepted.
				if (line.EndOffsetIncludingLineTerminator == offset && line.IsLastLine)
				{
					return true;
				}
			}
			line = null;
			return false;
		}
		line = lines[index];
		// At the seam of a soft wrap, the offset goes to the earlier line unless
		// preferFollowingLine is set.
		if (!preferFollowingLine && line.StartOffset == offset && index > 0)
		{
			Ugr previousLine = lines[index - 1];
			if (previousLine.EndOffsetIncludingLineTerminator == offset && !previousLine.HasHardLineBreak)
			{
				line = previousLine;
			}
		}
		return true;
	}

	/// <summary>
	/// Debug-only check that lines are ordered; calls to it are dropped unless DEBUG is defined.
	/// </summary>
	[Conditional("DEBUG")]
	public void Ohv()
	{
		if (lines.Count <= 0)
		{
			return;
		}
		int previousEndOffset = lines[0].StartOffset - 1;
		for (int i = 0; i < lines.Count; i++)
		{
			Ugr line = lines[i];
			int startOffset = line.StartOffset;
			// A wrapped line may start where the previous one ended; any other line must start at
			// least one offset later.
			int minimumGap = line.IsWrapped ? 0 : 1;
			if (startOffset >= previousEndOffset + minimumGap)
			{
				previousEndOffset = line.EndOffset;
				continue;
			}
			throw new InvalidOperationException();
		}
	}
}
