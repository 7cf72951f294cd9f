using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents collection of <see cref="TextPositionRange"/> objects.
	/// </summary>
	internal class M9V : ITextPositionRangeCollection {
		private SelectionModes selectionMode;
		private List<TextPositionRange> ranges;
		private IList<int> customViewColumns;
		private int primaryIndex;
		#region Constructor

		/// <summary>
		/// Instantiates a new <see cref="M9V"/> instance.
		/// </summary>
		public M9V() {
			selectionMode = SelectionModes.ContinuousStream;
			ranges = new List<TextPositionRange>(1);
			PCx(default(TextPositionRange), false, false);
		}

		#endregion

		#region Implementation of IEnumerable

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>A <see cref="IEnumerator"/> that can be used to iterate through the collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		#endregion

		#region Implementation of ITextPositionRangeCollection

		/// <summary>
		/// Merges neighboring ranges that overlap.
		/// </summary>
		private void MergeOverlappingRanges() {
			int index;
			// Walks adjacent pairs only, so the ranges must already be sorted by first position.
			// After a merge the index steps back so that the loop compares the merged range with
			// its new next range.
			for (index = 0; index < ranges.Count - 1; index++) {
				var current = ranges[index];
				var next = ranges[index + 1];
				if (current.LastPosition >= next.FirstPosition) {
					var merged = TextPositionRange.Union(current, next);
					// When the primary range is absorbed from the right, the merged range keeps
					// that range's reversed direction, so its caret stays at the same end.
					if ((primaryIndex == index + 1) && (!next.IsNormalized))
						merged = new TextPositionRange(merged.EndPosition, merged.StartPosition);
					ranges[index] = merged;
					ranges.RemoveAt(index + 1);
					if (customViewColumns != null)
						customViewColumns.RemoveAt(index + 1);
					
					// Removing the element at index + 1 shifts every later index down by one, and
					// the primary index must follow it.
					if (primaryIndex > index)
						primaryIndex--;
					index--;
				}
			}
		}

		/// <summary>
		/// Merges an updated range with the following ranges that overlap.
		/// </summary>
		/// <param name="index">The index of the updated range.</param>
		private void MergeWithFollowingRanges(int index) {
			// Ranges stay sorted and never overlap. Touching ranges also merge, because the test
			// below is "less than", not "less or equal".
			while (index < ranges.Count - 1) {
				var next = ranges[index + 1];

				var current = ranges[index];
				if (current.LastPosition < next.FirstPosition)
					break;

				ranges[index] = TextPositionRange.Union(current, next);
				ranges.RemoveAt(index + 1);
				// Custom view columns run parallel to the ranges, so they must drop the same
				// element to keep their counts equal.
				if (customViewColumns != null)
					customViewColumns.RemoveAt(index + 1);

				if (primaryIndex > index)
					primaryIndex--;
			}
		}
		
		/// <summary>
		/// Adds a range to this collection.
		/// </summary>
		/// <param name="newPositionRange">The <see cref="TextPositionRange"/> to add.</param>
		/// <param name="makePrimaryInLayer">Indicates whether the new range should be made the primary range.</param>
		/// <param name="preventMerge">Indicates whether to prevent merge and simply insert the new range.</param>
		/// <returns><c>true</c> if the range was added; <c>false</c> if an identical range was removed instead.</returns>
		public Boolean PCx(TextPositionRange newPositionRange, Boolean makePrimaryInLayer, Boolean preventMerge) {
			// Any insert changes the range count, so the per-range custom view columns stop lining
			// up and are discarded first.
			eCs();

			int index = 0;
			if (ranges.Count > 0) {
				var firstPosition = newPositionRange.FirstPosition;
				var lastRange = ranges[ranges.Count - 1];
				// Fast path: a range that starts after the last range is simply appended, with no
				// search needed.
				if (firstPosition > lastRange.LastPosition) {
					index = ranges.Count;
				}
				else {
					index = BinarySearch(firstPosition);
					if (index < 0)
						index = ~index;
					// Toggle mode. An identical range is removed instead of added, and any ranges
					// the new range overlaps are dropped rather than merged.
					if ((preventMerge) && (ranges.Count > 1)) {
						if (index < ranges.Count) {
							var existing = ranges[index];
							if (existing.NormalizedTextPositionRange == newPositionRange.NormalizedTextPositionRange) {
								ranges.RemoveAt(index);
								// Keeps the primary index pointing at the same range after the
								// removal, and keeps it at 0 or higher when the primary range
								// itself is removed.
								if (primaryIndex >= index) primaryIndex = Math.Max(0, primaryIndex - 1);
								return false;
							}
						}
						if (index > 0) {
							// A range that starts earlier but reaches into the new range is
							// removed, and index steps back so the insert goes where that range
							// was.
							if (ranges[index - 1].LastPosition >= firstPosition) {
								ranges.RemoveAt(--index);
								if (primaryIndex >= index) primaryIndex = Math.Max(0, primaryIndex - 1);
							}
						}

						var lastPosition = newPositionRange.LastPosition;
						while (index < ranges.Count) {
							var range = ranges[index];
							if (range.FirstPosition > lastPosition)
								break;
							ranges.RemoveAt(index);
							if (primaryIndex >= index) primaryIndex = Math.Max(0, primaryIndex - 1);
						}
					}
					else {
						if (index > 0) {
							var previous = ranges[index - 1];
							if (previous.LastPosition >= firstPosition) {
								// Merge mode: an earlier range that reaches the new start absorbs
								// it in place. Any further ranges the union now reaches are folded
								// in next.
								newPositionRange = TextPositionRange.Union(previous, newPositionRange);
								ranges[--index] = newPositionRange;
								if (makePrimaryInLayer)
									primaryIndex = index;
								MergeWithFollowingRanges(index);
								return true;
							}
						}
					}
				}
			}

			ranges.Insert(index, newPositionRange);
			if (makePrimaryInLayer)
				primaryIndex = index;
			else if ((ranges.Count > 1) && (index <= primaryIndex))
				primaryIndex++;
			MergeWithFollowingRanges(index);
			return true;
		}
		
		/// <summary>
		/// Performs a binary search on the <see cref="TextPositionRange"/> collection.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> for which to search.</param>
		/// <returns>The index of a range containing the specified text position; otherwise, the one's complement of the next index containing a larger text position.</returns>
		public Int32 BinarySearch(TextPosition position) {
			// Ranges are sorted and do not overlap, so comparing against one range's bounds tells
			// which half holds the position.
			var low = 0;
			var high = this.ranges.Count - 1;
			while (low <= high) {
				int middle = (low + high) / 2;
				var range = this.ranges[middle];
				if (range.Contains(position))
					return middle;
				else if (range.FirstPosition == position)
					return middle;
				else if (range.LastPosition > position)
					high = middle - 1;
				else
					low = middle + 1;
			}

			// Position comes before every range, and ~0 is -1.
			if (high < 0)
				return -1;

			var lastRange = this.ranges[high];
			// The range ending at high extends past the position, so the insert point is that
			// range itself. For example, with high = 2 the result is ~2 = -3.
			if (lastRange.LastPosition > position)
				return ~high;
			else
				return ~(high + 1);
		}
		
		/// <summary>
		/// Sets the selection mode to use for the selection.
		/// </summary>
		/// <param name="mode">One of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes"/> values.</param>
		public void FC8(SelectionModes mode) {
			switch (mode) {
				// The default mode value is accepted and ignored, which leaves the current mode
				// unchanged.
				case default(SelectionModes):
					break;
				case SelectionModes.ContinuousStream:
				case SelectionModes.Block:
					this.selectionMode = mode;
					break;
				default:
					throw new ArgumentException(Products.SyntaxEditor.SR.GetString(Products.SyntaxEditor.SRName.ExInvalidSelectionMode));
			}
		}
		
		/// <summary>
		/// Gets the number of ranges in the collection.
		/// </summary>
		public Int32 Count => this.ranges.Count;
		
		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator{TextPositionRange}"/> object that can be used to iterate through the collection.</returns>
		public IEnumerator<TextPositionRange> GetEnumerator() {
			return ((IEnumerable<TextPositionRange>)this.ranges).GetEnumerator();
		}
		
		/// <summary>
		/// Clears any custom view columns stored for each range.
		/// </summary>
		public void eCs() {
			this.customViewColumns = null;
		}

		/// <summary>
		/// Gets whether the selection is currently block text selected.
		/// </summary>
		public Boolean IsBlock => (this.selectionMode == SelectionModes.Block);

		/// <summary>
		/// Gets the selection mode.
		/// </summary>
		/// <returns>The current <see cref="SelectionModes"/> value.</returns>
		public SelectionModes ECA() {
			return this.selectionMode;
		}

		/// <summary>
		/// Gets the custom view columns for each range.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{Int32}"/> containing the custom view columns; otherwise, null.</returns>
		public IList<int> dCf() {
			return this.customViewColumns;
		}

		/// <summary>
		/// Sets the custom view columns for each range.
		/// </summary>
		/// <param name="columns">An <see cref="IEnumerable{Int32}"/> containing the custom view columns; otherwise, null.</param>
		/// <remarks>
		/// If the number of custom view columns is not equal to the number of ranges in the selection,
		/// the custom view columns are cleared.
		/// </remarks>
		public void yCz(IList<int> columns) {
			// Columns must line up one-to-one with the ranges. A list of the wrong length is
			// dropped rather than kept partly matching.
			if ((columns != null) && (this.ranges.Count != columns.Count))
				columns = null;

			this.customViewColumns = columns;
		}

		/// <summary>
		/// Gets the primary <see cref="TextPositionRange"/> object.
		/// </summary>
		/// <value>A <see cref="TextPositionRange"/> object.</value>
		public TextPositionRange Primary => this[this.primaryIndex];

		/// <summary>
		/// Gets the index of the primary range.
		/// </summary>
		public int PrimaryIndex => this.primaryIndex;

		/// <summary>
		/// Replaces all of the ranges with a given range.
		/// </summary>
		/// <param name="positionRange">The <see cref="TextPositionRange"/> to use as a replacement for all existing ranges.</param>
		public void ReplaceAll(TextPositionRange positionRange) {
			// With a single range, the slot is overwritten directly. Custom view columns and the
			// primary index stay as they are.
			if (this.ranges.Count == 1)
				this.ranges[0] = positionRange;
			else {
				this.eCs();
				this.ranges.Clear();
				this.PCx(positionRange, true, false);
			}
		}

		/// <summary>
		/// Replaces all of the ranges with a given range.
		/// </summary>
		/// <param name="newPositionRanges">An array containing the new <see cref="TextPositionRange"/> object instances to use as a replacement for all existing ranges.</param>
		/// <param name="newPrimaryIndex">The new primary index; otherwise, <c>null</c> to use the last range in the array.</param>
		public void ReplaceAll(TextPositionRange[] newPositionRanges, int? newPrimaryIndex = null) {
			// Same count: slots are overwritten in sorted order and then merged, so the column
			// list keeps its length until a merge removes an entry.
			if (newPositionRanges.Length == this.ranges.Count) {
				Array.Sort(newPositionRanges, (x, y) => x.FirstPosition.CompareTo(y.FirstPosition));
				for (var index = newPositionRanges.Length - 1; index >= 0; index--)
					this.ranges[index] = newPositionRanges[index];
				this.MergeOverlappingRanges();
			}
			else {
				this.eCs();
				this.ranges.Clear();
				foreach (var range in newPositionRanges)
					this.PCx(range, !(newPrimaryIndex.HasValue), false);
				// An empty array still leaves one empty range, so Primary always has an element to
				// return.
				if (this.ranges.Count == 0)
					this.PCx(default(TextPositionRange), !(newPrimaryIndex.HasValue), false);
			}

			if (newPrimaryIndex.HasValue)
				this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Count - 1, newPrimaryIndex.Value));
		}

		/// <summary>
		/// Gets the <see cref="TextPositionRange"/> object at the specified index;
		/// </summary>
		/// <param name="index">The zero-based index of the element to get.</param>
		/// <returns>The <see cref="TextPositionRange"/> object at the specified index.</returns>
		public TextPositionRange this[int index] => this.ranges[index];

		#endregion
	}
}
