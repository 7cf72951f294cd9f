#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
  /// <summary>Represents an ordered, non-contiguous collection of text position ranges.</summary>
  internal class TextPositionRangeCollection : ITextPositionRangeCollection, IEnumerable<TextPositionRange>, IEnumerable
  {
    /// <summary>
    /// Stays ContinuousStream or Block; SetSelectionMode ignores Default and rejects any other
    /// value.
    /// </summary>
    private SelectionModes selectionMode;
    /// <summary>
    /// Kept sorted by FirstPosition with no two entries overlapping; Add and the merge helpers
    /// restore this after every change.
    /// </summary>
    private List<TextPositionRange> ranges;
    /// <summary>
    /// When set, holds exactly one entry per range, index for index; merges remove the matching
    /// entry so the counts stay equal.
    /// </summary>
    private IList<int> orderedViewRangeIndexes;
    private int primaryIndex;

    /// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.TextPositionRangeCollection" /> class.</summary>
    public TextPositionRangeCollection()
    {
      this.selectionMode = SelectionModes.ContinuousStream;
      this.ranges = new List<TextPositionRange>(1);
      // The collection is never empty after construction: a default range is added so Primary
      // always has an element to return.
      this.Add(default(TextPositionRange), false, false);
    }

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

    /// <summary>
    /// Used after ReplaceAll overwrites ranges in place. Compares each range with its successor and
    /// merges when they touch or overlap. The index is not advanced after a merge removes an entry,
    /// so the merged range is checked again against its new neighbour.
    /// </summary>
    private void MergeOverlappingRanges()
    {
      for (int index = 0; index < this.ranges.Count - 1; ++index)
      {
        TextPositionRange positionRange1 = this.ranges[index];
        TextPositionRange positionRange2 = this.ranges[index + 1];
        if (!(positionRange1.LastPosition < positionRange2.FirstPosition))
        {
          TextPositionRange positionRange3 = TextPositionRange.Union(positionRange1, positionRange2);
          // Union yields a normalized range. If the absorbed range was the primary and ran
          // backwards, the result is flipped so the caret stays at the primary's active end.
          if (this.primaryIndex == index + 1)
          {
            if (!positionRange2.IsNormalized)
              positionRange3 = new TextPositionRange(positionRange3.EndPosition, positionRange3.StartPosition);
          }
          this.ranges[index] = positionRange3;
          this.ranges.RemoveAt(index + 1);
          if (this.orderedViewRangeIndexes != null)
            this.orderedViewRangeIndexes.RemoveAt(index + 1);
          // Entries after the removed slot shift down by one, so a primary index past the merge
          // point must follow them.
          if (this.primaryIndex > index)
            --this.primaryIndex;
          --index;
        }
      }
    }

    /// <summary>
    /// Merges forward from index only; Add calls this after inserting, because an insertion can
    /// never overlap ranges that come before it.
    /// </summary>
    private void MergeWithFollowingRanges(int index)
    {
      while (index < this.ranges.Count - 1)
      {
        TextPositionRange positionRange1 = this.ranges[index];
        TextPositionRange positionRange2 = this.ranges[index + 1];
        // Ranges that share a boundary merge too. For example, a range ending at (2,5) and one
        // starting at (2,5) become one.
        if (!(positionRange1.LastPosition < positionRange2.FirstPosition))
        {
          this.ranges[index] = TextPositionRange.Union(positionRange1, positionRange2);
          this.ranges.RemoveAt(index + 1);
          if (this.orderedViewRangeIndexes != null)
            this.orderedViewRangeIndexes.RemoveAt(index + 1);
          if (this.primaryIndex > index)
            --this.primaryIndex;
        }
        else
          break;
      }
    }

    /// <summary>Adds a range to the collection.</summary>
    /// <param name="positionRange">The <see cref="T:QuaneniaSoftware.Text.TextPositionRange" />.</param>
    /// <param name="makePrimary">
    /// <see langword="true" /> to make the range the primary range; otherwise, <see langword="false" />.
    /// </param>
    /// <param name="normalize"><see langword="true" /> to normalize the block (column) selection; otherwise, <see langword="false" />.</param>
    /// <returns>
    /// <see langword="true" /> if the add was successful; otherwise, <see langword="false" />.
    /// </returns>
    public bool Add(TextPositionRange positionRange, bool makePrimary, bool normalize)
    {
      // Any change to the range order makes the cached view order stale, so it is cleared before
      // anything else happens.
      this.InvalidateOrderedViewRangeIndexes();
      int index = 0;
      if (this.ranges.Count > 0)
      {
        TextPosition firstPosition = positionRange.FirstPosition;
        TextPositionRange positionRange1 = this.ranges[this.ranges.Count - 1];
        // Fast path for appending past the last range, which is the common case when selecting
        // from top to bottom. No search is needed.
        if (firstPosition > positionRange1.LastPosition)
        {
          index = this.ranges.Count;
        }
        else
        {
          // A negative result is the bitwise complement of the insertion point. For example, -3
          // means insert at index 2.
          index = this.BinarySearch(firstPosition);
          if (index < 0)
            index = ~index;
          // Block-style toggle: an identical range that already exists is removed instead of
          // added, and false is returned. Overlapping neighbours are dropped rather than unioned.
          // This only applies when more than one range exists, so the last remaining range is
          // never toggled away.
          if (normalize && this.ranges.Count > 1)
          {
            if (index < this.ranges.Count)
            {
              TextPositionRange positionRange2 = this.ranges[index];
              if (positionRange2.NormalizedTextPositionRange == positionRange.NormalizedTextPositionRange)
              {
                this.ranges.RemoveAt(index);
                // Math.Max keeps primaryIndex at 0 when the removed range was the first one.
                if (this.primaryIndex >= index)
                  this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                return false;
              }
            }
            if (index > 0)
            {
              TextPositionRange positionRange3 = this.ranges[index - 1];
              if (positionRange3.LastPosition >= firstPosition)
              {
                this.ranges.RemoveAt(--index);
                if (this.primaryIndex >= index)
                  this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
              }
            }
            TextPosition lastPosition = positionRange.LastPosition;
            while (index < this.ranges.Count)
            {
              TextPositionRange positionRange4 = this.ranges[index];
              if (positionRange4.FirstPosition <= lastPosition)
              {
                this.ranges.RemoveAt(index);
                if (this.primaryIndex >= index)
                  this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
              }
              else
                break;
            }
          }
          else if (index > 0)
          {
            TextPositionRange positionRange5 = this.ranges[index - 1];
            if (positionRange5.LastPosition >= firstPosition)
            {
              // Without normalization, a range that overlaps its predecessor is absorbed into it
              // instead of being inserted. The union is then merged forward through any further
              // overlaps.
              this.ranges[--index] = positionRange = TextPositionRange.Union(positionRange5, positionRange);
              if (makePrimary)
                this.primaryIndex = index;
              this.MergeWithFollowingRanges(index);
              return true;
            }
          }
        }
      }
      this.ranges.Insert(index, positionRange);
      if (makePrimary)
        this.primaryIndex = index;
      else if (this.ranges.Count > 1 && this.primaryIndex >= index)
        ++this.primaryIndex;
      this.MergeWithFollowingRanges(index);
      return true;
    }

    /// <summary>Searches for a position range that contains the specified position.</summary>
    /// <param name="position">The position to search for.</param>
    /// <returns>The index of the position range that contains the specified position.</returns>
    public int BinarySearch(TextPosition position)
    {
      int num1 = 0;
      int num2 = this.ranges.Count - 1;
      while (num1 <= num2)
      {
        int index = (num1 + num2) / 2;
        TextPositionRange positionRange = this.ranges[index];
        // A match on FirstPosition also counts as found, so an empty range at a position can be
        // located. Contains alone may exclude that position.
        if (positionRange.Contains(position) || positionRange.FirstPosition == position)
          return index;
        if (positionRange.LastPosition > position)
          num2 = index - 1;
        else
          num1 = index + 1;
      }
      // When nothing contains the position, returns ~index of the slot where a range starting
      // there would go. It returns -1, which is ~0, when the position falls before every range.
      return num2 >= 0 ? (this.ranges[num2].LastPosition <= position ? ~(num2 + 1) : ~num2) : -1;
    }

    /// <summary>Sets the selection mode.</summary>
    /// <param name="selectionMode">The selection mode.</param>
    public void SetSelectionMode(SelectionModes selectionMode)
    {
      switch (selectionMode)
      {
        case SelectionModes.Default:
          break;
        case SelectionModes.ContinuousStream:
        case SelectionModes.Block:
          this.selectionMode = selectionMode;
          break;
        default:
          throw new ArgumentException(QuaneniaSoftware.Products.SyntaxEditor.SR.GetString(QuaneniaSoftware.Products.SyntaxEditor.SRName.ExInvalidSelectionMode));
      }
    }

    /// <summary>Gets the count of range in the collection.</summary>
    /// <value>The number of ranges in the collection.</value>
    public int Count => this.ranges.Count;

    /// <summary>Returns an enumerator that iterates through the collection.</summary>
    /// <returns>
    /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> object that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<TextPositionRange> GetEnumerator() => (IEnumerator<TextPositionRange>) this.ranges.GetEnumerator();

    /// <summary>Invalidates the ITextPositionRangeCollection.PrimaryIndex cache.</summary>
    public void InvalidateOrderedViewRangeIndexes() => this.orderedViewRangeIndexes = (IList<int>) null;

    /// <summary>Gets a value indicating if the type of selection is a block selection.</summary>
    /// <value>
    /// <see langword="true" /> if the type of selection is a block selection; otherwise, <see langword="false" />.
    /// </value>
    public bool IsBlock => this.selectionMode == SelectionModes.Block;

    /// <summary>Gets the selection mode.</summary>
    /// <value>The selection mode.</value>
    public SelectionModes GetSelectionMode() => this.selectionMode;

    /// <summary>
    /// Gets a sorted list of indexes that represent the sort order of the view ranges.
    /// </summary>
    /// <value>The ordered view range indexes.</value>
    public IList<int> GetOrderedViewRangeIndexes() => this.orderedViewRangeIndexes;

    /// <summary>Sets an optional sorted list of indexes that represent the sort order of the view ranges.</summary>
    /// <param name="value">The ordered view range indexes.</param>
    public void SetOrderedViewRangeIndexes(IList<int> value)
    {
      // An order list whose length differs from the range count would index past the end, so it is
      // discarded.
      if (value != null && this.ranges.Count != value.Count)
        value = (IList<int>) null;
      this.orderedViewRangeIndexes = value;
    }

    /// <summary>Gets the primary position range in the collection.</summary>
    /// <value>The primary position range.</value>
    public TextPositionRange Primary => this[this.primaryIndex];

    /// <summary>Gets the primary position range index in the collection.</summary>
    /// <value>The primary position range index.</value>
    public int PrimaryIndex => this.primaryIndex;

    /// <summary>
    /// Replaces all ranges with the specified <see cref="T:QuaneniaSoftware.Text.TextPositionRange" />.
    /// </summary>
    /// <param name="positionRange">The position range to replace all current ranges.</param>
    public void ReplaceAll(TextPositionRange positionRange)
    {
      // With exactly one range, the range is overwritten in place. This avoids rebuilding the list
      // and keeps primaryIndex at 0.
      if (this.ranges.Count == 1)
        this.ranges[0] = positionRange;
      else
        this.ReplaceAll(new TextPositionRange[1]
        {
          positionRange
        });
    }

    /// <summary>Replaces all existing ranges with the specified ranges.</summary>
    /// <param name="newPositionRanges">An array of new position ranges.</param>
    /// <param name="newPrimaryIndex">An optional new primary range index.</param>
    public void ReplaceAll(TextPositionRange[] newPositionRanges, int? newPrimaryIndex = null)
    {
      // When the count matches, the ranges are replaced in place to keep primaryIndex and any
      // cached view order. The caller's array is sorted by first position as a side effect.
      if (newPositionRanges.Length == this.ranges.Count)
      {
        Array.Sort<TextPositionRange>(newPositionRanges, (Comparison<TextPositionRange>) ((x, y) => x.FirstPosition.CompareTo(y.FirstPosition)));
        for (int index = newPositionRanges.Length - 1; index >= 0; --index)
          this.ranges[index] = newPositionRanges[index];
        this.MergeOverlappingRanges();
      }
      else
      {
        this.InvalidateOrderedViewRangeIndexes();
        this.ranges.Clear();
        foreach (TextPositionRange newPositionRange in newPositionRanges)
          this.Add(newPositionRange, !newPrimaryIndex.HasValue, false);
        // Keeps the rule that there is always at least one range, even for an empty input array.
        if (this.ranges.Count == 0)
          this.Add(default(TextPositionRange), !newPrimaryIndex.HasValue, false);
      }
      if (!newPrimaryIndex.HasValue)
        return;
      // Clamped to the valid range. For example, with 2 ranges a requested index of 5 becomes 1.
      this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Count - 1, newPrimaryIndex.Value));
    }

    /// <summary>
    /// Gets the <see cref="T:QuaneniaSoftware.Text.TextPositionRange" /> at the specified index.
    /// </summary>
    /// <value>The <see cref="T:QuaneniaSoftware.Text.TextPositionRange" />.</value>
    public TextPositionRange this[int index] => this.ranges[index];
  }
}
