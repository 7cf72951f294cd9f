using System;
using System.Collections.Generic;
using System.Diagnostics;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Maintains an ordered cache of <see cref="TextViewCachedLine"/> objects.
/// </summary>
internal class TextViewCachedLineCollection {
	private List<TextViewCachedLine> lines;
	private HashSet<VeL> cachedLayoutsToDispose;

	private void OnCachedLayoutEvicted(VeL layout) {
		if (cachedLayoutsToDispose == null) {
			cachedLayoutsToDispose = new HashSet<VeL> {
				layout
			};
		} else {
			cachedLayoutsToDispose.Add(layout);
		}
	}
	#region FindLineIndex()

	/// <summary>
	/// Returns the index of the cached line containing the specified offset, or the bitwise complement of the index where such a line would be inserted.
	/// </summary>
	private int FindLineIndex(int offset) {
		int low = 0;
		int high = this.lines.Count - 1;
		while (low <= high) {
			int middle = (low + high) / 2;
			TextRange textRange = this.lines[middle].TextRangeIncludingLineTerminator;
			bool found;
			if (!textRange.IsZeroLength) {
				found = textRange.Contains(offset);
			} else {
				found = textRange.StartOffset == offset;
			}

			if (found) {
				return middle;
			}

			if (textRange.EndOffset <= offset) {
				low = middle + 1;
			} else {
				high = middle - 1;
			}
		}

		if (high < 0) {
			return -1;
		}

		if (this.lines[high].EndOffsetIncludingLineTerminator <= offset) {
			return ~(high + 1);
		}

		return ~high;
	}
	#endregion

	#region NormalizeWrappedLineIndex()

	/// <summary>
	/// Normalizes the index to the first or last line of the same layout.
	/// </summary>
	private int NormalizeWrappedLineIndex(int index, bool toLast) {
		VeL layout = this.lines[index].KxU();
		if (toLast) {
			while (index + 1 < this.lines.Count && this.lines[index + 1].KxU() == layout) {
				index++;
			}
		} else {
			while (index - 1 >= 0 && this.lines[index - 1].KxU() == layout) {
				index--;
			}
		}

		return index;
	}
	#endregion

	#region RemoveLines()

	/// <summary>
	/// Removes the cached lines that overlap the specified document range and returns the index where they started.
	/// </summary>
	private int RemoveLines(TextRange range, bool exactEnd = false) {
		int startIndex = this.FindLineIndex(range.StartOffset);
		int endIndex = startIndex;
		if (startIndex >= 0) {
			startIndex = this.NormalizeWrappedLineIndex(startIndex, false);
		} else {
			startIndex = ~startIndex;
			// A range that starts exactly where a soft-wrapped line ends also takes that line's
			// whole layout, since a wrapped layout is removed as a unit.
			if (startIndex > 0) {
				TextViewCachedLine previousLine = this.lines[startIndex - 1];
				if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == range.StartOffset) {
					startIndex = this.NormalizeWrappedLineIndex(startIndex - 1, false);
				}
			}
		}

		// Past the end of the last cached line (one offset past, unless exactEnd), removal runs
		// through the last line.
		if (this.lines.Count > 0 && range.EndOffset + (exactEnd ? 0 : 1) > this.lines[this.lines.Count - 1].EndOffsetIncludingLineTerminator) {
			endIndex = this.lines.Count - 1;
		} else {
			// A zero-length range reuses the start lookup as its end.
			if (!range.IsZeroLength) {
				endIndex = this.FindLineIndex(range.EndOffset - 1);
			}

			if (endIndex < 0) {
				// Not found, so end at the line just before the insertion point.
				endIndex = ~endIndex - 1;
			} else {
				endIndex = this.NormalizeWrappedLineIndex(endIndex, true);
			}
		}

		// Skips removal when no cached line overlaps the range, e.g. when the range falls between
		// cached lines.
		if (startIndex <= endIndex && startIndex < this.lines.Count && this.lines[startIndex].StartOffset <= range.EndOffset) {
			this.RemoveRange(startIndex, endIndex);
		}

		return startIndex;
	}
	#endregion

	#region RemoveRange()

	/// <summary>
	/// Removes the specified range of cached lines
	/// </summary>
	private void RemoveRange(int startIndex, int endIndex) {
		for (int i = endIndex; i >= startIndex; i--) {
			// Layouts are only queued here; the HashSet keeps one entry per layout shared by
			// several wrapped lines, and disposal waits until Trim.
			this.OnCachedLayoutEvicted(this.lines[i].KxU());
		}

		this.lines.RemoveRange(startIndex, endIndex - startIndex + 1);
	}
	#endregion

	#region RemoveWholeLayouts()

	/// <summary>
	/// Removes the cached lines in the specified index range, excluding lines whose layout lies partly outside of it.
	/// </summary>
	private void RemoveWholeLayouts(int startIndex, int endIndex) {
		// The range shrinks inward so a layout with lines outside it is kept whole rather than
		// split.
		if (startIndex > 0) {
			startIndex = this.NormalizeWrappedLineIndex(startIndex - 1, true) + 1;
		}

		if (endIndex < this.lines.Count - 1) {
			endIndex = this.NormalizeWrappedLineIndex(endIndex + 1, false) - 1;
		}

		if (startIndex <= endIndex) {
			this.RemoveRange(startIndex, endIndex);
		}
	}
	#endregion

	#region InsertLines()

	/// <summary>
	/// Replaces the cached lines within the specified document range with new <see cref="TextViewCachedLine"/> objects for each line of the layout and returns them.
	/// </summary>
	public IEnumerable<TextViewCachedLine> InsertLines(ITextView view, TextSnapshotRange layoutSnapshotRange, VeL layout) {
		IList<ITextLayoutLine> layoutLines = layout.Lines;
		// When the layout ends with a hard break, its range end is treated as exact, so the line
		// starting right after it is kept.
		bool hasHardLineBreak = layoutLines[layoutLines.Count - 1].HasHardLineBreak;
		// This is an iterator, so nothing is removed or inserted until the caller enumerates it,
		// and lines go in one at a time as the caller advances.
		int insertIndex = this.RemoveLines((TextRange)layoutSnapshotRange, hasHardLineBreak);
		int layoutLineIndex = 0;
		foreach (ITextLayoutLine layoutLine in layoutLines) {
			TextViewCachedLine line = new TextViewCachedLine(view, layout, layoutLineIndex++);
			this.lines.Insert(insertIndex++, line);
			yield return line;
		}
	}
	#endregion

	#region Trim()

	/// <summary>
	/// Trims the cached lines away from the specified visible lines and disposes evicted layouts.
	/// </summary>
	public void Trim(ITextViewLineCollection visibleLines) {
		int count = this.lines.Count;
		// Caps the cache at 150 lines; e.g. 200 lines gives an excess of 50.
		int excess = count - 150;
		if (excess > 0) {
			if (visibleLines.Count > 0) {
				int startOffset = visibleLines[0].StartOffset;
				int endOffsetIncludingLineTerminator = visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator;
				int firstVisibleIndex = this.FindLineIndex(startOffset);
				if (firstVisibleIndex >= 0) {
					VeL layout = this.lines[firstVisibleIndex].KxU();
					while (firstVisibleIndex > 0 && this.lines[firstVisibleIndex - 1].KxU() == layout) {
						firstVisibleIndex--;
					}
				} else {
					firstVisibleIndex = ~firstVisibleIndex;
				}

				int lastVisibleIndex = this.FindLineIndex(endOffsetIncludingLineTerminator);
				if (lastVisibleIndex >= 0) {
					VeL layout = this.lines[lastVisibleIndex].KxU();
					while (lastVisibleIndex < count - 1 && this.lines[lastVisibleIndex + 1].KxU() == layout) {
						lastVisibleIndex++;
					}
				} else {
					lastVisibleIndex = ~lastVisibleIndex;
				}

				// Leaves one line before the first visible layout.
				int linesBefore = Math.Max(0, firstVisibleIndex - 1);
				int linesAfter = Math.Max(0, count - Math.Min(count, lastVisibleIndex + 1));
				// Lines after the visible area go first; lines before it only cover what excess
				// remains. Fewer than requested may go when whole layouts can't be taken.
				if (excess > 0 && linesAfter > 0) {
					linesAfter = Math.Min(linesAfter, excess);
					excess -= linesAfter;
					this.RemoveWholeLayouts(count - linesAfter, count - 1);
				}

				if (excess > 0) {
					if (linesBefore > 0) {
						linesBefore = Math.Min(linesBefore, excess);
						excess -= linesBefore;
						this.RemoveWholeLayouts(0, linesBefore - 1);
					}
				}
			} else {
				// With nothing visible, the oldest lines at the front are removed.
				this.RemoveWholeLayouts(0, excess - 1);
			}
		}

		// Queued layouts are disposed even when no trimming was needed.
		if (this.cachedLayoutsToDispose != null) {
			foreach (VeL item in this.cachedLayoutsToDispose) {
				item.Dispose();
			}

			this.cachedLayoutsToDispose.Clear();
		}
	}
	#endregion

	#region Clear()

	/// <summary>
	/// Clears all cached lines.
	/// </summary>
	public void Clear() {
		foreach (TextViewCachedLine line in this.lines) {
			this.OnCachedLayoutEvicted(line.KxU());
		}

		this.lines.Clear();
	}
	#endregion

	#region Invalidate()

	/// <summary>
	/// Invalidates the cached line information for the range of lines corresponding to the specified document range.
	/// </summary>
	public void Invalidate(TextRange range) {
		this.RemoveLines(range, false);
	}
	#endregion

	#region Synchronize()

	/// <summary>
	/// Synchronizes the cached lines with the specified snapshot.
	/// </summary>
	public void Synchronize(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot) {
		// A different document or a version that isn't newer can't be replayed, so everything is
		// dropped.
		if (oldSnapshot.Document != newSnapshot.Document || oldSnapshot.Version.Number >= newSnapshot.Version.Number) {
			this.Clear();
			return;
		}

		int operationCount = 0;
		for (ITextVersion version = oldSnapshot.Version; version != null && version != newSnapshot.Version; version = version.Next) {
			IList<ITextChangeRangedOperation> operations = version.Operations;
			if (operations == null) {
				continue;
			}

			operationCount += operations.Count;
			// More than 35 operations is handled by clearing rather than replaying each one.
			if (operationCount > 35) {
				this.Clear();
				return;
			}

			foreach (ITextChangeRangedOperation operation in operations) {
				int deletionEndOffset = operation.DeletionEndOffset;
				if (operation.DeletionLength > 0) {
					TextPosition deletionEndPosition = operation.DeletionEndPosition;
					// A deletion ending at character 0 of a line also invalidates the line
					// starting at that offset.
					if (deletionEndPosition.Character == 0) {
						deletionEndOffset++;
					}
				}

				int index = this.RemoveLines(new TextRange(operation.StartOffset, deletionEndOffset), false);
				int lengthDelta = operation.LengthDelta;
				if (lengthDelta != 0) {
					// Lines from the removal point onward shift by the change in length.
					for (int i = this.lines.Count - 1; i >= index; i--) {
						this.lines[i].BxF(lengthDelta);
					}
				}
			}
		}

		foreach (TextViewCachedLine line in this.lines) {
			line.oxt(newSnapshot);
		}
	}
	#endregion

	#region TryGetLine()

	/// <summary>
	/// Gets the cached line at the specified document offset, preferring the preceding wrapped line that ends at the offset unless the following line is favored.
	/// </summary>
	public bool TryGetLine(int offset, bool favorFollowingLine, out TextViewCachedLine line) {
		int index = this.FindLineIndex(offset);
		if (index < 0) {
			index = ~index;
			// An offset at the end of the last cached line counts only if that line is the
			// document's last line.
			if (index > 0 && index == this.lines.Count) {
				TextViewCachedLine lastLine = this.lines[index - 1];
				if (lastLine.EndOffsetIncludingLineTerminator == offset && lastLine.IsLastLine) {
					line = lastLine;
					return true;
				}
			}

			line = null;
			return false;
		}

		line = this.lines[index];
		// At a soft wrap boundary the preceding line is returned unless the following one is
		// favored.
		if (!favorFollowingLine && line.StartOffset == offset && index > 0) {
			TextViewCachedLine previousLine = this.lines[index - 1];
			if (!previousLine.HasHardLineBreak && previousLine.EndOffsetIncludingLineTerminator == offset) {
				line = previousLine;
			}
		}

		return true;
	}
	#endregion

	#region VerifyIntegrity()

	/// <summary>
	/// Roughly verifies the integrity.
	/// </summary>
	[Conditional("DEBUG")]
	public void VerifyIntegrity() {
		if (this.lines.Count > 0) {
			int previousEndOffset = this.lines[0].StartOffset - 1;
			for (int i = 0; i < this.lines.Count; i++) {
				TextViewCachedLine textViewCachedLine = this.lines[i];
				// Wrapped lines may start where the previous line ended; other lines must start
				// after it.
				if (textViewCachedLine.StartOffset < previousEndOffset + (textViewCachedLine.IsWrapped ? 0 : 1)) {
					throw new InvalidOperationException();
				}

				previousEndOffset = textViewCachedLine.EndOffset;
			}
		}
	}
	#endregion

	#region TextViewCachedLineCollection()

	/// <summary>
	/// New instance
	/// </summary>
	public TextViewCachedLineCollection() {
		this.lines = new List<TextViewCachedLine>();
	}
	#endregion
}
