using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Represents a collection of ranges or multi-selections.</summary>
	internal class BDD : ITextPositionRangeCollection
	{
		private SelectionModes selectionMode;
		private List<TextPositionRange> ranges;
		private IList<int> multiSelectionLineOffsets;
		private int primaryIndex;

		/// <summary>
		/// Initializes a new instance of the <c>BDD</c> class.
		/// </summary>
		public BDD()
		{
			this.selectionMode = SelectionModes.ContinuousStream;
			this.ranges = new List<TextPositionRange>(1);
			this.Hdu(new TextPositionRange(), false, false);
		}

		/// <summary>
		/// Walks adjacent pairs; after a merge the same index is compared again, so a range that
		/// now also overlaps the one after it is merged as well.
		/// </summary>
		private void MergeOverlappingRanges()
		{
			for (int index = 0; index < this.ranges.Count - 1; index++)
			{
				TextPositionRange currentRange = this.ranges[index];
				TextPositionRange nextRange = this.ranges[index + 1];

				if (currentRange.LastPosition >= nextRange.FirstPosition)
				{
					TextPositionRange result = TextPositionRange.Union(currentRange, nextRange);

					// When the absorbed range was the primary and ran backwards, the union keeps
					// its reversed direction so the caret stays at the primary's active end.
					if ((this.primaryIndex == index + 1) && (!nextRange.IsNormalized))
						result = new TextPositionRange(result.EndPosition, result.StartPosition);

					this.ranges[index] = result;
					this.ranges.RemoveAt(index + 1);
					// Line offsets are parallel to the ranges, so every removal must drop the
					// matching offset to keep both lists the same length.
					if (this.multiSelectionLineOffsets != null)
						this.multiSelectionLineOffsets.RemoveAt(index + 1);

					// Any primary after the removed slot shifts down by one, and a primary that
					// was the absorbed range now points at the merged range.
					if (this.primaryIndex > index)
						this.primaryIndex--;

					index--;
				}
			}
		}

		/// <summary>
		/// Keeps absorbing following ranges while they touch or overlap the range at index; for
		/// ranges 0-5, 4-8 and 8-10 at index 0, all three collapse into 0-10.
		/// </summary>
		private void MergeWithFollowingRanges(int index)
		{
			// Combine with following ranges
			while ((index < this.ranges.Count - 1) && (this.ranges[index].LastPosition >= this.ranges[index + 1].FirstPosition))
			{
				this.ranges[index] = TextPositionRange.Union(this.ranges[index], this.ranges[index + 1]);
				this.ranges.RemoveAt(index + 1);
				if (this.multiSelectionLineOffsets != null)
					this.multiSelectionLineOffsets.RemoveAt(index + 1);

				// Keeps the primary index pointing at the same logical range as the list shrinks.
				if (this.primaryIndex > index)
					this.primaryIndex--;
			}
		}

		/// <summary>
		/// Adds a new range to the collection, keeping the ranges sorted by their first position.
		/// </summary>
		/// <param name="range">The <see cref="TextPositionRange"/> to add to the collection.</param>
		/// <param name="makePrimaryRange">
		/// A value indicating whether the range being added should be made the primary range in the collection.
		/// </param>
		/// <param name="toggleExisting">
		/// A value indicating whether an identical existing range is removed instead, and overlapping ranges are replaced
		/// rather than combined.
		/// </param>
		/// <returns>
		/// <c>true</c> if the range was added; <c>false</c> if an identical range was removed instead.
		/// </returns>
		/// <remarks>
		/// Any line offsets currently assigned are discarded.
		/// </remarks>
		public bool Hdu(TextPositionRange range, bool makePrimaryRange, bool toggleExisting)
		{
			// Offsets would no longer line up with the ranges once one is added or removed, so
			// they are discarded first.
			this.PdT();

			int insertionIndex = 0;
			if (this.ranges.Count > 0)
			{
				TextPosition startingPosition = range.FirstPosition;

				// Range follows all existing ranges
				if (startingPosition > this.ranges[this.ranges.Count - 1].LastPosition)
					insertionIndex = this.ranges.Count;
				else
				{
					// A negative result is the complement of the insertion slot, so it is flipped
					// back to a plain index.
					insertionIndex = this.BinarySearch(startingPosition);
					if (insertionIndex < 0)
						insertionIndex = ~insertionIndex;

					// Toggling only applies while more than one range exists, so the collection
					// never toggles itself empty.
					if (toggleExisting && (this.ranges.Count > 1))
					{
						// An identical range is removed instead of added
						if ((insertionIndex < this.ranges.Count) && (this.ranges[insertionIndex].NormalizedTextPositionRange == range.NormalizedTextPositionRange))
						{
							this.ranges.RemoveAt(insertionIndex);
							// Removal before or at the primary shifts it down; clamping to zero
							// keeps it valid when the first range goes.
							if (this.primaryIndex >= insertionIndex)
								this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
							return false;
						}

						// Overlapping preceding range is replaced by the new range
						if ((insertionIndex > 0) && (this.ranges[insertionIndex - 1].LastPosition >= startingPosition))
						{
							// The predecessor is removed and the insertion point moves back into
							// its slot.
							this.ranges.RemoveAt(--insertionIndex);
							if (this.primaryIndex >= insertionIndex)
								this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
						}

						// Overlapping following ranges are replaced by the new range
						TextPosition endingPosition = range.LastPosition;
						// Each removal moves the next range into insertionIndex, so the index is
						// not advanced.
						while ((insertionIndex < this.ranges.Count) && (this.ranges[insertionIndex].FirstPosition <= endingPosition))
						{
							this.ranges.RemoveAt(insertionIndex);
							if (this.primaryIndex >= insertionIndex)
								this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
						}
					}
					else if (insertionIndex > 0)
					{
						TextPositionRange precedingRange = this.ranges[insertionIndex - 1];

						// Overlapping preceding range is combined with the new range
						if (precedingRange.LastPosition >= startingPosition)
						{
							range = TextPositionRange.Union(precedingRange, range);
							// The union replaces the predecessor in place, so nothing is inserted
							// and the count is unchanged.
							this.ranges[--insertionIndex] = range;

							if (makePrimaryRange)
								this.primaryIndex = insertionIndex;

							// The widened range may now reach the ranges after it.
							this.MergeWithFollowingRanges(insertionIndex);
							return true;
						}
					}
				}
			}

			// Insert the new range
			this.ranges.Insert(insertionIndex, range);

			// Without makePrimaryRange the primary index shifts up when the insertion lands before
			// or at it, so it keeps pointing at the same range.
			if (makePrimaryRange)
				this.primaryIndex = insertionIndex;
			else if ((this.ranges.Count > 1) && (this.primaryIndex >= insertionIndex))
				this.primaryIndex++;

			// An inserted range whose end reaches the next range's start is combined with it.
			this.MergeWithFollowingRanges(insertionIndex);
			return true;
		}

		/// <summary>
		/// Returns the index into the collection of the range that contains or starts at the specified position.
		/// If the range is found, the returned value is nonnegative.  If the range is not found, this method
		/// returns the bitwise complement of the index where the the <paramref name="position"/> should be inserted
		/// to preserve the collection's sorted order.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to search for in the collection.</param>
		/// <returns>
		/// The index into the collection of the range that contains or starts at the specified position.
		/// If the range is found, the returned value is nonnegative.  If the range is not found, this method
		/// returns the bitwise complement of the index where the the <paramref name="position"/> should be inserted
		/// to preserve the collection's sorted order.
		/// </returns>
		public int BinarySearch(TextPosition position)
		{
			int lowIndex = 0;
			int highIndex = this.ranges.Count - 1;

			while (lowIndex <= highIndex)
			{
				int middleIndex = (lowIndex + highIndex) / 2;
				TextPositionRange currentRange = this.ranges[middleIndex];

				// Found it
				if (currentRange.Contains(position))
					return middleIndex;
				// Also matches an empty range sitting at the position, which Contains may not
				// report.
				if (currentRange.FirstPosition == position)
					return middleIndex;

				// Search low half
				if (currentRange.LastPosition > position)
					highIndex = middleIndex - 1;
				// Search high half
				else
					lowIndex = middleIndex + 1;
			}

			// Every range lies after the position, so the insertion slot is 0 and its complement
			// is -1.
			if (highIndex < 0)
				return -1;

			// The range at highIndex ends after the position without containing it, so the
			// position is reported as belonging before it.
			if (this.ranges[highIndex].LastPosition > position)
				return ~highIndex;

			// Return the proper complement
			return ~(highIndex + 1);
		}

		/// <summary>
		/// Sets the selection mode associated with the collection's primary selection.
		/// </summary>
		/// <param name="selectionMode">
		/// A <see cref="SelectionModes"/> representing the selection mode.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <paramref name="selectionMode"/> is not a known selection mode.
		/// </exception>
		public void Ldc(SelectionModes selectionMode)
		{
			switch (selectionMode)
			{
				// None is accepted but ignored, so the current mode stays.
				case SelectionModes.None:
					break;

				case SelectionModes.ContinuousStream:
				case SelectionModes.Block:
					this.selectionMode = selectionMode;
					break;

				default:
					throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
			}
		}

		/// <summary>
		/// Gets the number of ranges in the collection.
		/// </summary>
		/// <value>The number of ranges in the collection.</value>
		public int Count
		{
			get
			{
				return this.ranges.Count;
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="IEnumerator{T}"/> object that can be used to iterate through the 
		/// ranges in the collection.
		/// </returns>
		public IEnumerator<TextPositionRange> GetEnumerator()
		{
			return this.ranges.GetEnumerator();
		}

		/// <summary>
		/// Clears any of the line offsets that might be assigned much like column selection mode ranges.
		/// </summary>
		public void PdT()
		{
			this.multiSelectionLineOffsets = null;
		}

		/// <summary>
		/// Gets a value indicating whether the collection's selection mode is block mode.
		/// </summary>
		/// <value>
		/// <c>true</c> if the collection's selection mode is block mode; otherwise, <c>false</c>.
		/// </value>
		public bool IsBlock
		{
			get
			{
				return this.selectionMode == SelectionModes.Block;
			}
		}

		/// <summary>
		/// Returns the selection mode associated with the collection's primary selection.
		/// </summary>
		/// <returns>The <see cref="SelectionModes"/> of the collection's primary selection.</returns>
		public SelectionModes Qdr()
		{
			return this.selectionMode;
		}

		/// <summary>
		/// Returns the line offsets for all ranges in the collection.
		/// </summary>
		/// <returns>
		/// The line offsets for all ranges in the collection or <c>null</c> if offsets don't exist.
		/// </returns>
		public IList<int> Wdv()
		{
			return this.multiSelectionLineOffsets;
		}

		/// <summary>
		/// Sets the line offsets for all ranges in the collection.
		/// </summary>
		/// <param name="value">
		/// The line offsets, which are discarded when their count doesn't match the number of ranges.
		/// </param>
		public void MdN(IList<int> value)
		{
			// Offsets must pair one-to-one with ranges; a list of the wrong length is stored as
			// null instead.
			if ((value != null) && (this.ranges.Count != value.Count))
				value = null;

			this.multiSelectionLineOffsets = value;
		}

		/// <summary>
		/// Gets the primary range in the collection.
		/// </summary>
		/// <value>The primary <see cref="TextPositionRange"/> in the collection.</value>
		public TextPositionRange Primary
		{
			get
			{
				// Throws when primaryIndex is out of range; callers keep it below Count.
				return this[this.primaryIndex];
			}
		}

		/// <summary>
		/// Gets the index of the primary range in the collection.
		/// </summary>
		/// <value>The index of the primary range in the collection.</value>
		public int PrimaryIndex
		{
			get
			{
				return this.primaryIndex;
			}
		}

		/// <summary>
		/// Sets the collection to contain only the specified range.
		/// </summary>
		/// <param name="range">The <see cref="TextPositionRange"/> to add to the collection.</param>
		public void rdV(TextPositionRange range)
		{
			// A single range is replaced directly, which skips sorting and merging and keeps any
			// line offsets.
			if (this.ranges.Count == 1)
				this.ranges[0] = range;
			else
			{
				this.PdT();
				this.ranges.Clear();

				this.Hdu(range, true, false);
			}
		}

		/// <summary>
		/// Sorts the collection using the specified array of ranges.
		/// </summary>
		/// <param name="ranges">An array of <see cref="TextPositionRange"/> objects used to sort the collection.</param>
		/// <param name="selectedRangeIndex">
		/// The zero-based index of the the range from <paramref name="ranges"/> that will be the primary range;
		/// or <c>null</c> to make each added range the primary range in turn.
		/// </param>
		/// <remarks>
		/// When <paramref name="ranges"/> holds as many ranges as the collection, the collection's ranges are replaced
		/// in sorted order; otherwise the collection is rebuilt from <paramref name="ranges"/>.
		/// </remarks>
		/// <exception cref="NullReferenceException">
		/// <paramref name="ranges"/> is <c>null</c>.
		/// </exception>
		public void pdl(TextPositionRange[] ranges, int? selectedRangeIndex = null)
		{
			// Equal counts reuse the existing list slots: sort by first position, overwrite, then merge
			// overlaps, which can lower Count.
			if (ranges.Length == this.ranges.Count)
			{
				Array.Sort(ranges, (x, y) => x.FirstPosition.CompareTo(y.FirstPosition));
				for (int i = ranges.Length - 1; i >= 0; i--)
					this.ranges[i] = ranges[i];

				this.MergeOverlappingRanges();
			}
			else
			{
				this.PdT();
				this.ranges.Clear();

				foreach (TextPositionRange range in ranges)
					this.Hdu(range, !selectedRangeIndex.HasValue, false);

				// The collection never stays empty; an empty input leaves one default range.
				if (this.ranges.Count == 0)
					this.Hdu(new TextPositionRange(), !selectedRangeIndex.HasValue, false);
			}

			// The requested primary is clamped into 0..Count-1, since merging can leave fewer
			// ranges than were passed in.
			if (selectedRangeIndex.HasValue)
				this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Count - 1, selectedRangeIndex.Value));
		}

		/// <summary>
		/// Gets the range at a specified index in the collection.
		/// </summary>
		/// <value>The <see cref="TextPositionRange"/> at a specified index in the collection.</value>
		/// <exception cref="ArgumentOutOfRangeException">
		/// The specified index is outside the valid collection range.
		/// </exception>
		public TextPositionRange this[int index]
		{
			get
			{
				return this.ranges[index];
			}
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
