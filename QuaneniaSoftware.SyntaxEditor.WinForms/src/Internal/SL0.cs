/*
 * Keeps an offset-ordered cache of iLj lines, in which runs of adjacent lines that share the wLP
 * returned by q9q form one group, and always adds or removes whole groups. dSE replaces the groups
 * that overlap a layout's range with that layout's lines. YSe carries the cache across text
 * versions by dropping the lines each change touches and shifting the later ones. Removed layouts
 * are queued in outgoingLayouts and are disposed only when vSd runs, after it has trimmed the
 * cache to about 150 lines around the visible ones.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QuaneniaSoftware.Internal
{
	internal class SL0
	{
		/// <summary>
		/// Sorted by offset, with no overlaps; aSG checks this in debug builds.
		/// </summary>
		private List<iLj> lines;

		/// <summary>
		/// Created on first use; the set lets a layout shared by several removed lines be disposed
		/// once.
		/// </summary>
		private HashSet<wLP> outgoingLayouts;

		public SL0()
		{
			this.lines = new List<iLj>();
		}

		private void AddOutgoingLayout(wLP outgoingLayout)
		{
			if (this.outgoingLayouts == null)
			{
				this.outgoingLayouts = new HashSet<wLP>();
			}
			this.outgoingLayouts.Add(outgoingLayout);
		}

		/// <summary>
		/// Binary search that returns the index of the line whose range, terminator included, holds
		/// offset; a zero-length line matches only its start. On a miss it returns the complement
		/// of the insertion index, so -1 means before every line, e.g. lines [0,10) and [20,30)
		/// with offset 15 give ~1.
		/// </summary>
		private int FindLineIndex(int offset)
		{
			int num = 0;
			int num2 = this.lines.Count - 1;
			while (num <= num2)
			{
				int num3 = (num + num2) / 2;
				TextRange textRange = this.lines[num3].TextRangeIncludingLineTerminator;
				bool found = textRange.IsZeroLength ? textRange.StartOffset == offset : textRange.Contains(offset);
				if (found)
				{
					return num3;
				}
				if (textRange.EndOffset <= offset)
				{
					num = num3 + 1;
				}
				else
				{
					num2 = num3 - 1;
				}
			}
			if (num2 < 0)
			{
				return -1;
			}
			if (this.lines[num2].EndOffsetIncludingLineTerminator <= offset)
			{
				return ~(num2 + 1);
			}
			return ~num2;
		}

		/// <summary>
		/// Walks from index to the first (backward) or last (forward) line of the same layout
		/// group.
		/// </summary>
		private int FindLayoutBoundary(int index, bool forward)
		{
			wLP layout = this.lines[index].q9q();
			if (forward)
			{
				while (index + 1 < this.lines.Count && this.lines[index + 1].q9q() == layout)
				{
					index++;
				}
			}
			else
			{
				while (index - 1 >= 0 && this.lines[index - 1].q9q() == layout)
				{
					index--;
				}
			}
			return index;
		}

		/// <summary>
		/// Removes every group that overlaps range and returns the index where replacement lines
		/// belong; this is also the first index after the removal.
		/// </summary>
		private int RemoveLines(TextRange range, bool exclusiveEnd = false)
		{
			int num = this.FindLineIndex(range.StartOffset);
			int num2 = num;
			if (num < 0)
			{
				num = ~num;
				// A soft-wrapped line that ends exactly at the range start continues into it, so
				// its whole group is removed too.
				if (num > 0)
				{
					iLj previousLine = this.lines[num - 1];
					if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset)
					{
						num = this.FindLayoutBoundary(num - 1, false);
					}
				}
			}
			else
			{
				num = this.FindLayoutBoundary(num, false);
			}
			// A range that reaches past the last cached line removes through the end; the extra 1
			// makes the end inclusive unless exclusiveEnd is set.
			if (this.lines.Count > 0 && range.EndOffset + (exclusiveEnd ? 0 : 1) > this.lines[this.lines.Count - 1].EndOffsetIncludingLineTerminator)
			{
				num2 = this.lines.Count - 1;
			}
			else
			{
				if (!range.IsZeroLength)
				{
					num2 = this.FindLineIndex(range.EndOffset - 1);
				}
				if (num2 >= 0)
				{
					num2 = this.FindLayoutBoundary(num2, true);
				}
				else
				{
					// The end falls in a gap, so the last line before that gap is the last one
					// removed.
					num2 = ~num2 - 1;
				}
			}
			if (num <= num2 && num < this.lines.Count && this.lines[num].StartOffset <= range.EndOffset)
			{
				this.RemoveLineRange(num, num2);
			}
			return num;
		}

		/// <summary>
		/// Queues each line's layout for disposal before removing the lines.
		/// </summary>
		private void RemoveLineRange(int startIndex, int endIndex)
		{
			for (int i = endIndex; i >= startIndex; i--)
			{
				this.AddOutgoingLayout(this.lines[i].q9q());
			}
			this.lines.RemoveRange(startIndex, endIndex - startIndex + 1);
		}

		/// <summary>
		/// Narrows the range inward so that no group is split, e.g. with group A at 0–2, the range
		/// 0–1 shrinks to nothing and is skipped.
		/// </summary>
		private void RemoveLayoutRange(int startIndex, int endIndex)
		{
			if (startIndex > 0)
			{
				startIndex = this.FindLayoutBoundary(startIndex - 1, true) + 1;
			}
			if (endIndex < this.lines.Count - 1)
			{
				endIndex = this.FindLayoutBoundary(endIndex + 1, false) - 1;
			}
			if (startIndex > endIndex)
			{
				return;
			}
			this.RemoveLineRange(startIndex, endIndex);
		}

		/// <summary>
		/// This is an iterator, so the removal and each insert happen only as the caller
		/// enumerates.
		/// </summary>
		public IEnumerable<iLj> dSE(ITextView view, TextSnapshotRange layoutSnapshotRange, wLP layout)
		{
			IList<ITextLayoutLine> layoutLines = layout.Lines;
			// A hard break after the last layout line makes the range end exclusive.
			bool hasHardLineBreak = layoutLines[layoutLines.Count - 1].HasHardLineBreak;
			int insertIndex = this.RemoveLines((TextRange)layoutSnapshotRange, hasHardLineBreak);
			int lineIndex = 0;
			foreach (ITextLayoutLine textLayoutLine in layoutLines)
			{
				iLj viewLine = new iLj(view, layout, lineIndex++);
				this.lines.Insert(insertIndex++, viewLine);
				yield return viewLine;
			}
		}

		public void vSd(ITextViewLineCollection visibleLines)
		{
			int count = this.lines.Count;
			// Number of lines over the 150-line budget.
			int num = count - 150;
			if (num > 0)
			{
				if (visibleLines.Count > 0)
				{
					int startOffset = visibleLines[0].StartOffset;
					int endOffsetIncludingLineTerminator = visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator;

					int firstIndex = this.FindLineIndex(startOffset);
					if (firstIndex < 0)
					{
						firstIndex = ~firstIndex;
					}
					else
					{
						wLP firstLayout = this.lines[firstIndex].q9q();
						while (firstIndex > 0 && this.lines[firstIndex - 1].q9q() == firstLayout)
						{
							firstIndex--;
						}
					}

					int lastIndex = this.FindLineIndex(endOffsetIncludingLineTerminator);
					if (lastIndex < 0)
					{
						lastIndex = ~lastIndex;
					}
					else
					{
						wLP lastLayout = this.lines[lastIndex].q9q();
						while (lastIndex < count - 1 && this.lines[lastIndex + 1].q9q() == lastLayout)
						{
							lastIndex++;
						}
					}

					// Keeps one line before the first visible group.
					int leadingCount = Math.Max(0, firstIndex - 1);
					int trailingCount = Math.Max(0, count - Math.Min(count, lastIndex + 1));
					// Lines after the view are trimmed first, then leading lines with what is left
					// of the budget: with 200 lines and 30 trailing, 30 go, then 20 leading.
					if (num > 0 && trailingCount > 0)
					{
						trailingCount = Math.Min(trailingCount, num);
						num -= trailingCount;
						this.RemoveLayoutRange(count - trailingCount, count - 1);
					}
					if (num > 0 && leadingCount > 0)
					{
						leadingCount = Math.Min(leadingCount, num);
						this.RemoveLayoutRange(0, leadingCount - 1);
					}
				}
				else
				{
					// Nothing is visible, so the oldest excess lines go.
					this.RemoveLayoutRange(0, num - 1);
				}
			}
			// Layouts queued by any removal since the last call are disposed here.
			if (this.outgoingLayouts != null)
			{
				foreach (wLP outgoingLayout in this.outgoingLayouts)
				{
					outgoingLayout.Dispose();
				}
				this.outgoingLayouts.Clear();
			}
		}

		/// <summary>
		/// Empties the cache; the layouts are disposed on the next vSd.
		/// </summary>
		public void SSP()
		{
			foreach (iLj line in this.lines)
			{
				this.AddOutgoingLayout(line.q9q());
			}
			this.lines.Clear();
		}

		public void xSM(TextRange range)
		{
			this.RemoveLines(range, false);
		}

		public void YSe(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			// A different document, or a version that is not newer, cannot be replayed, so the
			// cache is cleared.
			if (oldSnapshot.Document != newSnapshot.Document || oldSnapshot.Version.Number >= newSnapshot.Version.Number)
			{
				this.SSP();
				return;
			}
			int num = 0;
			ITextVersion textVersion = oldSnapshot.Version;
			while (textVersion != null && textVersion != newSnapshot.Version)
			{
				IList<ITextChangeRangedOperation> operations = textVersion.Operations;
				if (operations != null)
				{
					num += operations.Count;
					// More than 35 operations in total clears the cache instead of replaying them.
					if (num > 35)
					{
						this.SSP();
						return;
					}
					foreach (ITextChangeRangedOperation textChangeRangedOperation in operations)
					{
						int deletionEndOffset = textChangeRangedOperation.DeletionEndOffset;
						// A deletion that ends at column 0 is widened by one so that the line
						// starting there is also removed.
						if (textChangeRangedOperation.DeletionLength > 0 && textChangeRangedOperation.DeletionEndPosition.Character == 0)
						{
							deletionEndOffset++;
						}
						int firstIndex = this.RemoveLines(new TextRange(textChangeRangedOperation.StartOffset, deletionEndOffset), false);
						int lengthDelta = textChangeRangedOperation.LengthDelta;
						if (lengthDelta == 0)
						{
							continue;
						}
						// Lines from the removal point onward move by the change's length delta.
						for (int i = this.lines.Count - 1; i >= firstIndex; i--)
						{
							this.lines[i].F9Z(lengthDelta);
						}
					}
				}
				textVersion = textVersion.Next;
			}
			// All remaining lines are rebound to the new snapshot.
			foreach (iLj line in this.lines)
			{
				line.q95(newSnapshot);
			}
		}

		public bool nSX(int offset, bool preferNextLine, out iLj line)
		{
			int num = this.FindLineIndex(offset);
			if (num >= 0)
			{
				line = this.lines[num];
				// An offset at the start of a line that follows a soft wrap resolves to the
				// earlier line unless preferNextLine is set.
				if (!preferNextLine && line.StartOffset == offset && num > 0)
				{
					iLj previousLine = this.lines[num - 1];
					if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == offset)
					{
						line = previousLine;
					}
				}
				return true;
			}
			num = ~num;
			// An offset just past the last cached line matches only if that line's IsLastLine is
			// set.
			if (num > 0 && num == this.lines.Count)
			{
				line = this.lines[num - 1];
				if (line.EndOffsetIncludingLineTerminator == offset && line.IsLastLine)
				{
					return true;
				}
			}
			line = null;
			return false;
		}

		/// <summary>
		/// Throws if a line starts before the previous line's EndOffset plus one, or before that
		/// EndOffset for a wrapped line.
		/// </summary>
		[Conditional("DEBUG")]
		public void aSG()
		{
			if (this.lines.Count <= 0)
			{
				return;
			}
			int num = this.lines[0].StartOffset - 1;
			for (int i = 0; i < this.lines.Count; i++)
			{
				iLj line = this.lines[i];
				if (line.StartOffset < num + ((!line.IsWrapped) ? 1 : 0))
				{
					throw new InvalidOperationException();
				}
				num = line.EndOffset;
			}
		}
	}
}
