/*
 * Caches the view lines of a text view in a list ordered by offset, where runs of adjacent entries
 * can share one layout object of type EJt. CreateLines removes the cached lines that overlap a
 * range and inserts lines built from a new layout in their place. Invalidate and Update remove
 * lines touched by edits, and Update also shifts the offsets of later lines. A layout whose lines
 * are removed is queued rather than disposed, and Trim disposes the queue after cutting an
 * oversized list down around the visible lines. Lookups use a binary search that returns the
 * complement of the insertion index when no line holds the offset.
 */
using QuaneniaSoftware.Text;
using System.Collections.Generic;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Diagnostics;
namespace QuaneniaSoftware.Internal;

internal class TextViewLineCache
{
	private List<VJ6> lines;

	/// <summary>
	/// Created lazily. It is a set because several removed lines can share one layout, so each
	/// layout is queued once and disposed once, at the end of Trim.
	/// </summary>
	private HashSet<EJt> pendingDisposals;

	public TextViewLineCache()
	{
		lines = new List<VJ6>();
	}

	public IEnumerable<VJ6> CreateLines(ITextView view, TextSnapshotRange snapshotRange, EJt layout)
	{
		IList<ITextLayoutLine> layoutLines = layout.Lines;
		// The last layout line's hard break decides whether a range ending exactly at the cache's
		// last end counts as reaching past it.
		bool hasHardLineBreak = layoutLines[layoutLines.Count - 1].HasHardLineBreak;
		// This is an iterator, so the removal and the inserts run only when the caller enumerates
		// the result.
		int insertIndex = RemoveLinesInRange((TextRange)snapshotRange, hasHardLineBreak);
		int lineIndex = 0;
		foreach (ITextLayoutLine layoutLine in layoutLines)
		{
			VJ6 line = new VJ6(view, layout, lineIndex++);
			lines.Insert(insertIndex++, line);
			yield return line;
		}
	}

	public void Trim(ITextViewLineCollection visibleLines)
	{
		int lineCount = lines.Count;
		// Trimming starts only when more than 150 lines are cached.
		int excess = lineCount - 150;
		if (excess > 0)
		{
			if (visibleLines.Count > 0)
			{
				int startOffset = visibleLines[0].StartOffset;
				int endOffsetIncludingLineTerminator = visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator;
				int firstIndex = FindLineIndex(startOffset);
				// The first visible line's index is widened to the start of its layout, so the
				// kept region never splits a layout.
				if (firstIndex >= 0)
				{
					EJt firstLayout = lines[firstIndex].vNk();
					while (firstIndex > 0 && (object)lines[firstIndex - 1].vNk() == firstLayout)
					{
						firstIndex--;
					}
				}
				else
				{
					firstIndex = ~firstIndex;
				}
				int lastIndex = FindLineIndex(endOffsetIncludingLineTerminator);
				if (lastIndex >= 0)
				{
					EJt lastLayout = lines[lastIndex].vNk();
					while (lastIndex < lineCount - 1 && (object)lines[lastIndex + 1].vNk() == lastLayout)
					{
						lastIndex++;
					}
				}
				else
				{
					lastIndex = ~lastIndex;
				}
				// The leading count keeps one line before the kept region. Trailing lines go
				// first, then leading ones. For example, with 200 lines and a kept region of
				// indices 100 to 120, excess is 50, after is 79 and is capped at 50, so indices
				// 150 to 199 are requested.
				int before = Math.Max(0, firstIndex - 1);
				int after = Math.Max(0, lineCount - Math.Min(lineCount, lastIndex + 1));
				if (excess > 0 && after > 0)
				{
					after = Math.Min(after, excess);
					excess -= after;
					RemoveWholeLayouts(lineCount - after, lineCount - 1);
				}
				if (excess > 0 && before > 0)
				{
					before = Math.Min(before, excess);
					excess -= before;
					RemoveWholeLayouts(0, before - 1);
				}
			}
			else
			{
				// With no visible lines, the oldest lines are cut first.
				RemoveWholeLayouts(0, excess - 1);
			}
		}
		if (pendingDisposals != null)
		{
			foreach (EJt item in pendingDisposals)
			{
				item.Dispose();
			}
			pendingDisposals.Clear();
		}
	}

	public void Clear()
	{
		foreach (VJ6 line in lines)
		{
			QueueLayoutDisposal(line.vNk());
		}
		lines.Clear();
	}

	public void Invalidate(TextRange range)
	{
		RemoveLinesInRange(range, false);
	}

	/// <summary>
	/// A zero-length line matches only at its start. For lines [0,10) and [10,20), offset 25 leaves
	/// high at 1, and since 20 &lt;= 25 the result is ~2. An offset before every line, or an empty
	/// list, gives -1, which is ~0.
	/// </summary>
	private int FindLineIndex(int offset)
	{
		int low = 0;
		int high = lines.Count - 1;
		while (low <= high)
		{
			int middle = (high + low) / 2;
			TextRange textRangeIncludingLineTerminator = lines[middle].TextRangeIncludingLineTerminator;
			if (textRangeIncludingLineTerminator.IsZeroLength ? (textRangeIncludingLineTerminator.StartOffset == offset) : textRangeIncludingLineTerminator.Contains(offset))
			{
				return middle;
			}
			if (textRangeIncludingLineTerminator.EndOffset <= offset)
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
	/// Walks forward or backward to the last or first adjacent line that shares the same layout.
	/// </summary>
	private int FindLayoutEdge(int index, bool findLast)
	{
		EJt layout = lines[index].vNk();
		if (findLast)
		{
			while (index + 1 < lines.Count && (object)lines[index + 1].vNk() == layout)
			{
				index++;
			}
			return index;
		}
		while (index - 1 >= 0 && (object)lines[index - 1].vNk() == layout)
		{
			index--;
		}
		return index;
	}

	private int RemoveLinesInRange(TextRange range, bool hasHardLineBreak = false)
	{
		int startIndex = FindLineIndex(range.StartOffset);
		int endIndex = startIndex;
		if (startIndex >= 0)
		{
			startIndex = FindLayoutEdge(startIndex, false);
		}
		else
		{
			startIndex = ~startIndex;
			// A soft-wrapped previous line that ends exactly at the range start is removed too,
			// because an edit there can rewrap it.
			if (startIndex > 0)
			{
				VJ6 previousLine = lines[startIndex - 1];
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset)
				{
					startIndex = FindLayoutEdge(startIndex - 1, false);
				}
			}
		}
		if (lines.Count > 0 && range.EndOffset + (hasHardLineBreak ? 0 : 1) > lines[lines.Count - 1].EndOffsetIncludingLineTerminator)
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
				// When no line holds the end offset, this takes the line just before the insertion
				// point.
				endIndex = ~endIndex - 1;
			}
			else
			{
				endIndex = FindLayoutEdge(endIndex, true);
			}
		}
		// Nothing is removed when the range falls wholly in a gap between cached lines.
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
			QueueLayoutDisposal(lines[index].vNk());
		}
		lines.RemoveRange(startIndex, endIndex - startIndex + 1);
	}

	/// <summary>
	/// Shrinks the range inward so that a layout lying partly outside it is kept. For example, if a
	/// layout spans indices 3 to 5, a request for 4 to 9 starts at 6.
	/// </summary>
	private void RemoveWholeLayouts(int startIndex, int endIndex)
	{
		if (startIndex > 0)
		{
			startIndex = FindLayoutEdge(startIndex - 1, true) + 1;
		}
		if (endIndex < lines.Count - 1)
		{
			endIndex = FindLayoutEdge(endIndex + 1, false) - 1;
		}
		if (startIndex <= endIndex)
		{
			RemoveLines(startIndex, endIndex);
		}
	}

	public void Update(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
	{
		// A different document, or a snapshot that is not newer, makes incremental update
		// impossible, so everything is dropped.
		if ((object)oldSnapshot.Document != newSnapshot.Document || oldSnapshot.Version.Number >= newSnapshot.Version.Number)
		{
			Clear();
			return;
		}
		int operationCount = 0;
		ITextVersion iTextVersion = oldSnapshot.Version;
		while ((object)iTextVersion != null && (object)iTextVersion != newSnapshot.Version)
		{
			IList<ITextChangeRangedOperation> operations = iTextVersion.Operations;
			if (operations != null)
			{
				operationCount += operations.Count;
				// More than 35 operations in total across versions clears the cache.
				if (operationCount > 35)
				{
					Clear();
					return;
				}
				foreach (ITextChangeRangedOperation item in operations)
				{
					int endOffset = item.DeletionEndOffset;
					// A deletion that ends at character 0 of a line is extended by one offset, so
					// the line starting there is removed too.
					if (item.DeletionLength > 0 && item.DeletionEndPosition.Character == 0)
					{
						endOffset++;
					}
					int firstIndex = RemoveLinesInRange(new TextRange(item.StartOffset, endOffset));
					int lengthDelta = item.LengthDelta;
					if (lengthDelta != 0)
					{
						// Every line from the removal point to the end receives the edit's length
						// delta through PNe.
						for (int index = lines.Count - 1; index >= firstIndex; index--)
						{
							lines[index].PNe(lengthDelta);
						}
					}
				}
			}
			iTextVersion = iTextVersion.Next;
		}
		foreach (VJ6 item2 in lines)
		{
			item2.GNy(newSnapshot);
		}
	}

	public bool TryGetLine(int offset, bool exactMatchOnly, out VJ6 line)
	{
		int index = FindLineIndex(offset);
		if (index >= 0)
		{
			line = lines[index];
			// Unless an exact match is required, an offset at the start of a line that follows a
			// soft-wrapped line ending there resolves to the earlier line.
			if (exactMatchOnly || line.StartOffset != offset || index <= 0)
			{
				return true;
			}
			VJ6 previousLine = lines[index - 1];
			if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == offset)
			{
				line = previousLine;
			}
			return true;
		}
		index = ~index;
		// Past the last line, a match is found only when the offset equals the end of that line
		// and it is the last line.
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

	[Conditional("DEBUG")]
	public void VerifyOrder()
	{
		if (lines.Count <= 0)
		{
			return;
		}
		int previousEndOffset = lines[0].StartOffset - 1;
		foreach (VJ6 item in lines)
		{
			if (item.StartOffset < previousEndOffset + (item.IsWrapped ? 0 : 1))
			{
				throw new InvalidOperationException();
			}
			previousEndOffset = item.EndOffset;
		}
	}

	private void QueueLayoutDisposal(EJt layout)
	{
		if (pendingDisposals == null)
		{
			pendingDisposals = new HashSet<EJt>();
		}
		pendingDisposals.Add(layout);
	}
}
