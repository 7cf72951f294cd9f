namespace QuaneniaSoftware.Internal
{

	using QuaneniaSoftware.Text;
    using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

	/// <summary>
	/// Represents a collection of <see cref="RenderedText"/> instances.
	/// </summary>
	internal class RenderedTextCollection
	{

		private const int MAX_CHANGE_RANGE_COUNT = 35;
		private const int MAX_CACHED_ITEM_COUNT = 150;

		private List<RenderedText> items;
		/// <summary>
		/// Created on first use. Shared layouts are queued once.
		/// </summary>
		private HashSet<ITextLayout> layoutDisposeList;

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderedTextCollection"/> class.
		/// </summary>
		public RenderedTextCollection()
		{
			this.items = new List<RenderedText>();
		}

		/// <summary>
		/// Adds the specified <see cref="ITextLayout"/> to an internal list of text layouts to be disposed.
		/// </summary>
		/// <param name="layout">The <see cref="ITextLayout"/> to add.</param>
		private void AddLayout(ITextLayout layout)
		{
			if (this.layoutDisposeList == null)
				this.layoutDisposeList = new HashSet<ITextLayout>();
			this.layoutDisposeList.Add(layout);
		}

		/// <summary>
		/// Performs an efficient binary search of the text to find an index where the <paramref name="offset"/> is contained.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <returns>
		/// The index that contains the specified <paramref name="offset"/> or a bitwise complement of the index whose text range comes after the specified <paramref name="offset"/>.
		/// </returns>
		private int BinarySearch(int offset)
		{
			int startIndex = 0, endIndex = this.items.Count - 1;
			while (startIndex <= endIndex)
			{
				int mid = (startIndex + endIndex) / 2;
				var range = this.items[mid].TextRangeIncludingLineTerminator;
				if (range.IsZeroLength ? range.StartOffset == offset : range.Contains(offset))
					return mid;
				else if (range.EndOffset > offset)
					endIndex = mid - 1;
				else
					startIndex = mid + 1;
			}

			// No match
			if (endIndex >= 0)
			{
				// The loop leaves endIndex just before the insertion point. If that item still
				// ends after the offset, the offset lies before it.
				if (this.items[endIndex].EndOffsetIncludingLineTerminator > offset)
					return ~endIndex;
				else
					return ~(endIndex + 1);
			}

			// This is ~0, so an empty list or an offset before every item maps to insertion index
			// 0.
			return -1;
		}

		/// <summary>
		/// Locates the first or last rendered text within the layout of the rendered text at the specified index.
		/// </summary>
		/// <param name="index">The index within the collection.</param>
		/// <param name="findEnd">Indicates whether to find the end of the layout instead of its beginning.</param>
		/// <returns>The index of the first or last rendered text within the layout.</returns>
		private int FindBeginEnd(int index, bool findEnd)
		{
			// Find the end of the layout
			if (findEnd)
			{
				var layout = this.items[index].Layout;
				for (index++; index < this.items.Count; index++)
				{
					// Items of one layout are contiguous and are matched by reference.
					if (!ReferenceEquals(this.items[index].Layout, layout))
						return index - 1;
				}
				// Ran past the list, so the last item ends the layout.
				return index - 1;
			}

			// Find the beginning of the layout
			else
			{
				var layout = this.items[index].Layout;
				for (index--; index >= 0; index--)
				{
					if (!ReferenceEquals(this.items[index].Layout, layout))
						return index + 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Removes the <see cref="RenderedText"/> instances whose layouts overlap the specified range.
		/// </summary>
		/// <param name="range">The text range.</param>
		/// <param name="hasHardLineBreak">Indicates whether the range ends with a hard line break.</param>
		/// <returns>The index where the removed items began.</returns>
		private int RemoveByRange(TextRange range, bool hasHardLineBreak = false)
		{
			var startIndex = this.BinarySearch(range.StartOffset);
			var endIndex = startIndex;
			if (startIndex >= 0)
			{
				startIndex = this.FindBeginEnd(startIndex, false);
			}
			else
			{
				startIndex = ~startIndex;
				if (startIndex > 0)
				{
					var renderedText = this.items[startIndex - 1];
					// A soft-wrapped line ending exactly at the range start belongs to the same
					// layout as the text at that offset, so its whole layout is removed too.
					if (!renderedText.HasHardLineBreak && renderedText.EndOffsetIncludingLineTerminator == range.StartOffset)
						startIndex = this.FindBeginEnd(startIndex - 1, false);
				}
			}

			// When the range end, plus one unless the layout ends in a hard line break, reaches
			// past the last cached item, everything from the start index to the end of the list is
			// removed.
			if ((this.items.Count > 0) && (range.EndOffset + (hasHardLineBreak ? 0 : 1) > this.items[this.items.Count - 1].EndOffsetIncludingLineTerminator))
			{
				endIndex = this.items.Count - 1;
			}
			else
			{
				if (!range.IsZeroLength)
					endIndex = this.BinarySearch(range.EndOffset - 1);
				if (endIndex >= 0)
					endIndex = this.FindBeginEnd(endIndex, true);
				else
					endIndex = ~endIndex - 1;
			}

			// Nothing is removed when the range is empty or when the first candidate starts after
			// the range end. The insertion index is still returned.
			if (startIndex <= endIndex && startIndex < this.items.Count && this.items[startIndex].StartOffset <= range.EndOffset)
				this.RemoveByBeginEndIndex(startIndex, endIndex);

			return startIndex;
		}

		/// <summary>
		/// Removes the range of <see cref="RenderedText"/> instances matching the layout identified by the specified indexes, including any associated layout.  The range is between the begin index (inclusive) to the end index (inclusive).
		/// </summary>
		/// <param name="beginIndex">The index where the range of items being removed begins.</param>
		/// <param name="endIndex">The index where the range of items being removed ends.</param>
		private void RemoveByBeginEndIndex(int beginIndex, int endIndex)
		{
			// Dispose layout
			for (int i = endIndex; i >= beginIndex; i--)
				this.AddLayout(this.items[i].Layout);

			// Remove the rendered text instance
			this.items.RemoveRange(beginIndex, (endIndex - beginIndex) + 1);
		}

		/// <summary>
		/// Removes the <see cref="RenderedText"/> instances of the layouts that lie wholly within the range from the start index (inclusive) to the end index (inclusive), including any associated layout.
		/// </summary>
		/// <param name="startIndex">The start index.</param>
		/// <param name="endIndex">The end index.</param>
		private void RemoveByLayoutOffset(int startIndex, int endIndex)
		{
			// Find the start and stop index to guarantee a full range
			if (startIndex > 0)
				startIndex = this.FindBeginEnd(startIndex - 1, true) + 1;
			// Shrinks the range inward so that layouts partly outside it are kept. For example, if
			// items 3 to 5 share a layout and startIndex is 4, startIndex becomes 6.
			if (endIndex < (this.items.Count - 1))
				endIndex = this.FindBeginEnd(endIndex + 1, false) - 1;

			// If the range is invalid, get out
			if (startIndex > endIndex)
				return;

			this.RemoveByBeginEndIndex(startIndex, endIndex);
		}

		/// <summary>
		/// Returns an enumerator that provides the <see cref="RenderedText"/> instances representing a range of the specified text view.
		/// </summary>
		/// <param name="view">The text view.</param>
		/// <param name="layoutSnapshotRange">The layout snapshot range.</param>
		/// <param name="layout">The text layout.</param>
		public IEnumerable<RenderedText> RangeByLayout(ITextView view, TextSnapshotRange layoutSnapshotRange, ITextLayout layout)
		{
			// Index of each line within its layout.
			int count = 0;

			// Get the layout lines
			System.Collections.Generic.IList<ITextLayoutLine> lines = layout.Lines;

			// Compute whether there is a hard line break at the end of the layout
			bool hasHardLineBreak = lines[lines.Count - 1].HasHardLineBreak;

			// Find the start index
			var index = this.RemoveByRange((TextRange)layoutSnapshotRange, hasHardLineBreak);

			// Process every line
			foreach (var line in lines)
			{
				var renderedText = new RenderedText(view, layout, count++);
				// This runs lazily. Removal and insertion happen only as the caller enumerates, so
				// stopping early leaves the layout partly cached.
				this.items.Insert(index++, renderedText);
				yield return renderedText;
			}
		}

		/// <summary>
		/// Removes cached items beyond the allowed count that lie outside the specified view lines and disposes any released text layouts.
		/// </summary>
		/// <param name="viewLines">The view lines that are currently displayed.</param>
		public void Prune(ITextViewLineCollection viewLines)
		{
			int count = this.items.Count;
			int excessCount = count - MAX_CACHED_ITEM_COUNT;
			if (excessCount > 0)
			{
				if (viewLines.Count > 0)
				{
					int startOffset = viewLines[0].StartOffset;
					int endOffset = viewLines[viewLines.Count - 1].EndOffsetIncludingLineTerminator;

					// Find the first item of the layout at the start of the view
					int firstIndex = this.BinarySearch(startOffset);
					if (firstIndex >= 0)
					{
						var layout = this.items[firstIndex].Layout;
						for (; firstIndex > 0; firstIndex--)
						{
							if (!ReferenceEquals(this.items[firstIndex - 1].Layout, layout))
								break;
						}
					}
					else
						firstIndex = ~firstIndex;

					// Find the last item of the layout at the end of the view
					int lastIndex = this.BinarySearch(endOffset);
					if (lastIndex >= 0)
					{
						var layout = this.items[lastIndex].Layout;
						for (; lastIndex < count - 1; lastIndex++)
						{
							if (!ReferenceEquals(this.items[lastIndex + 1].Layout, layout))
								break;
						}
					}
					else
						lastIndex = ~lastIndex;

					// Leaves one extra item ahead of the first visible layout.
					int leadingCount = Math.Max(0, firstIndex - 1);
					int trailingCount = Math.Max(0, count - Math.Min(count, lastIndex + 1));

					// Remove items after the view first
					if ((excessCount > 0) && (trailingCount > 0))
					{
						trailingCount = Math.Min(trailingCount, excessCount);
						excessCount -= trailingCount;
						// Trailing items go first because this range comes from the original
						// count. Removing leading items first would shift it. Only whole layouts
						// are removed, so the count may stay above the maximum.
						this.RemoveByLayoutOffset(count - trailingCount, count - 1);
					}

					// Then remove items before the view
					if ((excessCount > 0) && (leadingCount > 0))
					{
						leadingCount = Math.Min(leadingCount, excessCount);
						excessCount -= leadingCount;
						this.RemoveByLayoutOffset(0, leadingCount - 1);
					}
				}
				else
					this.RemoveByLayoutOffset(0, excessCount - 1);
			}

			// Dispose of the released layouts
			if (this.layoutDisposeList != null)
			{
				// Layouts queued by removals, including those from Invalidate, OnBeforeChange and
				// Clear, are only disposed here. Each layout is disposed once because the set
				// holds no duplicates.
				foreach (var layout in this.layoutDisposeList)
					layout.Dispose();
				this.layoutDisposeList.Clear();
			}
		}

		/// <summary>
		/// Returns a value indicating if rendered text was found for the specified offset.
		/// </summary>
		/// <param name="offset">The offset to check.</param>
		/// <param name="isStart">A value indicating whether the start of a line is being searched for, rather than the end of a wrapped line.</param>
		/// <param name="renderedText">The resulting rendered text instance.</param>
		/// <returns>
		/// <c>true</c> if the rendered text was found; otherwise <c>false</c>.
		/// </returns>
		public bool TryGetRenderedTextAtOffset(int offset, bool isStart, out RenderedText renderedText)
		{
			int index = this.BinarySearch(offset);
			if (index >= 0)
			{
				renderedText = this.items[index];

				// If we're looking for the end of a line, use the previous wrapped line that ends at the same offset
				if ((!isStart) && (renderedText.StartOffset == offset) && (index > 0))
				{
					var line = this.items[index - 1];
					if ((!line.HasHardLineBreak) && (line.EndOffsetIncludingLineTerminator == offset))
						renderedText = line;
				}
				return true;
			}

			// If we didn't find the text, check whether the offset is at the end of the last line
			index = ~index;
			// An offset past every item only matches the last line of the text, ending exactly at
			// that offset.
			if ((index > 0) && (index == this.items.Count))
			{
				var line = this.items[index - 1];
				if ((line.EndOffsetIncludingLineTerminator == offset) && (line.IsLastLine))
				{
					renderedText = line;
					return true;
				}
			}

			renderedText = null;
			return false;
		}

		/// <summary>
		/// Removes the <see cref="RenderedText"/> instances whose layouts overlap the specified range.
		/// </summary>
		/// <param name="range">The text range.</param>
		public void Invalidate(TextRange range)
		{
			this.RemoveByRange(range, false);
		}

		/// <summary>
		/// Called before performing a change operation.
		/// </summary>
		/// <param name="prevSnapshot">The previous text snapshot.</param>
		/// <param name="nextSnapshot">The next text snapshot.</param>
		public void OnBeforeChange(ITextSnapshot prevSnapshot, ITextSnapshot nextSnapshot)
		{
			// If the document is different, it is a brand new document so we just need to clear any cached items 
			if (prevSnapshot.Document != nextSnapshot.Document)
			{
				this.Clear();
				return;
			}

			// If the next snapshot is not newer, just clear the cache
			if (prevSnapshot.Version.Number >= nextSnapshot.Version.Number)
			{
				this.Clear();
				return;
			}

			// Process the operations of each version up to the next snapshot
			int opCount = 0;
			// If the chain ends without reaching nextSnapshot's version, every remaining version
			// is replayed.
			for (ITextVersion version = prevSnapshot.Version; version != null; version = version.Next)
			{
				if (version == nextSnapshot.Version)
					break;

				IList<ITextChangeRangedOperation> operations = version.Operations;
				if (operations != null)
				{
					// Too many changes, so just clear the cache
					opCount += operations.Count;
					// Counted across all versions together. Above the limit, clearing is cheaper
					// than replaying each change.
					if (opCount > MAX_CHANGE_RANGE_COUNT)
					{
						this.Clear();
						return;
					}

					foreach (var operation in operations)
					{
						// Include the line terminator when a deletion ends at the start of a line
						int deletionEndOffset = operation.DeletionEndOffset;
						if ((operation.DeletionLength > 0) && (operation.DeletionEndPosition.Character == 0))
							deletionEndOffset++;

						// Remove the rendered text touched by the change
						int index = this.RemoveByRange(new TextRange(operation.StartOffset, deletionEndOffset));

						// Shift the offsets of the rendered text after the change
						int lengthDelta = operation.LengthDelta;
						if (lengthDelta != 0)
						{
							// Only items after the change move. Items before the returned index
							// keep their offsets.
							for (int i = this.items.Count - 1; i >= index; i--)
								this.items[i].AdjustOffsets(lengthDelta);
						}
					}
				}
			}

			// Invalidate all items
			foreach (var renderedText in this.items)
				renderedText.Invalidate(nextSnapshot);
		}

		/// <summary>
		/// Clears the collection and releases any text layouts.
		/// </summary>
		public void Clear()
		{
			// Check if there is anything to clear
			if (this.items.Count == 0)
				return;

			// Add each layout to the list to avoid disposing the same layout over and
			// over for each multi-line rendered text instance
			foreach (var item in this.items)
				this.AddLayout(item.Layout);

			// Remove the items
			this.items.Clear();
		}

		#region Diagnostics

		/// <summary>
		/// Validates the internal integrity of the collection.
		/// </summary>
		[Conditional("DEBUG")]
		public void Verify()
		{
			if (this.items.Count <= 0)
				return;

			// Make sure the items are in the correct order
			var prevEndOffset = this.items[0].StartOffset - 1;
			for (int i = 0; i < this.items.Count; i++)
			{
				var renderedText = this.items[i];

				// Make sure the offset is correct
				if (renderedText.StartOffset < (prevEndOffset + (renderedText.IsWrapped ? 0 : 1)))
					throw new InvalidOperationException();
				prevEndOffset = renderedText.EndOffset;
			}
		}

		#endregion

	}

}
