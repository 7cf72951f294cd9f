/*
 * Keeps an editor selection as a list of text position ranges sorted by first position, with one
 * range marked primary and an optional per-range width list kept beside it. Add finds a slot with
 * BinarySearch and inserts there, or merges with the range before it, or, when expandAroundTouches
 * is set and several ranges exist, removes an identical range or the ranges the new one touches;
 * normalizeRangesAt then folds any following overlaps into the inserted range. SetRanges and
 * SetPrimaryRange rebuild the list through Add or overwrite it in place. Each removal shifts
 * primaryIndex so it keeps pointing at a surviving range.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Products.SyntaxEditor;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using System;
    using System.Collections.Generic;

    internal class MultiRangeSelection : ITextPositionRangeCollection
    {
        /// <summary>
        /// Only ContinuousStream or Block is ever stored here; SetSelectionMode ignores None.
        /// </summary>
        private SelectionModes selectionMode;
        /// <summary>
        /// Merging keeps neighbours apart, so each range's LastPosition stays below the next
        /// range's FirstPosition; BinarySearch depends on this order.
        /// </summary>
        private List<TextPositionRange> selectedRanges;
        /// <summary>
        /// Either null or one entry per range in selectedRanges; merges remove entries in step so
        /// the indexes stay aligned.
        /// </summary>
        private IList<int> spaceWidths;
        private int primaryIndex;

        public MultiRangeSelection() : base()
        {
            this.selectionMode = SelectionModes.ContinuousStream;
            this.selectedRanges = new List<TextPositionRange>(1);
            // Seeding one empty range lets Primary work on a fresh selection.
            this.Add(new TextPositionRange(), false, false);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private void normalizeRanges()
        {
            // After a merge, i is decremented so the merged range is compared again with its new
            // neighbour; [0–5],[3–8],[7–10] becomes [0–8] and then [0–10] in one pass.
            for (int i = 0; i < this.selectedRanges.Count - 1; i++)
            {
                TextPositionRange currentRange = this.selectedRanges[i];
                TextPositionRange nextRange = this.selectedRanges[i + 1];

                if (currentRange.LastPosition >= nextRange.FirstPosition)
                {
                    TextPositionRange unionRange = TextPositionRange.Union(currentRange, nextRange);
                    // When the absorbed range was primary and ran end-to-start, the union is
                    // rebuilt reversed so the primary keeps its direction.
                    if ((this.primaryIndex == i + 1) && (!nextRange.IsNormalized))
                        unionRange = new TextPositionRange(unionRange.EndPosition, unionRange.StartPosition);

                    this.selectedRanges[i] = unionRange;
                    this.selectedRanges.RemoveAt(i + 1);

                    if (this.spaceWidths != null)
                        this.spaceWidths.RemoveAt(i + 1);

                    // If the primary was the absorbed range, it now points at the merged range at
                    // i.
                    if (this.primaryIndex > i)
                        this.primaryIndex--;

                    i--;
                }
            }
        }

        /// <summary>
        /// Merges only forward from index, until a gap appears; unlike normalizeRanges it does not
        /// keep a reversed primary's direction.
        /// </summary>
        private void normalizeRangesAt(int index)
        {
            while (true)
            {
                if (index >= this.selectedRanges.Count - 1)
                    break;

                var currentRange = this.selectedRanges[index];
                var nextRange = this.selectedRanges[index + 1];

                if (currentRange.LastPosition < nextRange.FirstPosition)
                    break;

                var unionRange = TextPositionRange.Union(currentRange, nextRange);

                this.selectedRanges[index] = unionRange;

                this.selectedRanges.RemoveAt(index + 1);

                if (this.spaceWidths != null)
                    this.spaceWidths.RemoveAt(index + 1);

                if (this.primaryIndex > index)
                    this.primaryIndex--;
            }
        }

        public bool Add(TextPositionRange newRange, bool setPrimaryIndex, bool expandAroundTouches)
        {
            // Any insert or removal changes the range count, so the width list is dropped.
            this.ResetSpaceWidths();

            int index = 0;

            if (this.selectedRanges.Count > 0)
            {
                // Check if it's at the very end
                var newRangeFirstPosition = newRange.FirstPosition;
                var previousRange = this.selectedRanges[this.selectedRanges.Count - 1];

                // A range that starts past the last range's end is appended without searching.
                if (newRangeFirstPosition > previousRange.LastPosition)
                {
                    index = this.selectedRanges.Count;
                }
                else
                {
                    // Find the index
                    index = this.BinarySearch(newRangeFirstPosition);
                    // A negative result is the complement of the insertion slot.
                    if (index < 0)
                        index = ~index;

                    if (expandAroundTouches && (this.selectedRanges.Count > 1))
                    {
                        // Check to see if the new range already exists at that location
                        if (index < this.selectedRanges.Count)
                        {
                            var existingRange = this.selectedRanges[index];
                            // Normalized ranges are compared so that the direction is ignored; an
                            // identical range is removed and false is returned.
                            if (existingRange.NormalizedTextPositionRange == newRange.NormalizedTextPositionRange)
                            {
                                // We are toggling the range off
                                this.selectedRanges.RemoveAt(index);
                                if (this.primaryIndex >= index)
                                    this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                                return false;
                            }
                        }

                        if (index > 0)
                        {
                            var previousSibling = this.selectedRanges[index - 1];
                            // An overlapping previous range is removed, not merged, so the new
                            // range replaces it unchanged.
                            if (previousSibling.LastPosition >= newRangeFirstPosition)
                            {
                                this.selectedRanges.RemoveAt(--index);
                                if (this.primaryIndex >= index)
                                    this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                            }
                        }

                        var newRangeLastPosition = newRange.LastPosition;

                        // Each following range that starts at or before the new range's end is
                        // removed as well.
                        while (index < this.selectedRanges.Count)
                        {
                            var sibling = this.selectedRanges[index];

                            if (sibling.FirstPosition > newRangeLastPosition)
                                break;

                            this.selectedRanges.RemoveAt(index);
                            if (this.primaryIndex >= index)
                                this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                        }
                    }
                    else if (index > 0)
                    {
                        // Merge with the previous range if they overlap
                        var existingRange = this.selectedRanges[index - 1];
                        // On one line, with ranges [0–5],[10–12] and new range [7–11],
                        // BinarySearch(7) returns ~1, so index is 1; 5 < 7 means no merge here,
                        // the insert gives [0–5],[7–11],[10–12], and normalizeRangesAt folds that
                        // into [0–5],[7–12].
                        if (existingRange.LastPosition >= newRangeFirstPosition)
                        {
                            newRange = TextPositionRange.Union(existingRange, newRange);
                            this.selectedRanges[--index] = newRange;

                            if (setPrimaryIndex)
                                this.primaryIndex = index;

                            this.normalizeRangesAt(index);
                            return true;
                        }
                    }
                }
            }

            this.selectedRanges.Insert(index, newRange);

            if (setPrimaryIndex)
                this.primaryIndex = index;
            else if ((this.selectedRanges.Count > 1) && (index <= this.primaryIndex))
                this.primaryIndex++;

            this.normalizeRangesAt(index);
            return true;
        }

        /// <summary>
        /// Returns the index of a range that contains point or starts at it; otherwise it returns
        /// the complement of the index where a range starting at point would be inserted.
        /// </summary>
        public int BinarySearch(TextPosition point)
        {
            int lowerBound = 0;
            int upperBound = this.selectedRanges.Count - 1;

            while (lowerBound <= upperBound)
            {
                int midPoint = (lowerBound + upperBound) / 2;

                var range = this.selectedRanges[midPoint];

                if (range.Contains(point) || (range.FirstPosition == point))
                    return midPoint;

                if (range.LastPosition > point)
                {
                    upperBound = midPoint - 1;
                }
                else
                {
                    lowerBound = midPoint + 1;
                }
            }

            // Return bitwise complement of the first element greater than value
            if (upperBound < 0)
                return ~0;

            var lastRange = this.selectedRanges[upperBound];

            // The range left at upperBound still ends after point, so its index is used as the
            // slot; otherwise the slot after it is used.
            if (lastRange.LastPosition > point)
                return ~upperBound;

            return ~(upperBound + 1);
        }

        public int Count
        {
            get { return this.selectedRanges.Count; }
        }

        public System.Collections.Generic.IEnumerator<TextPositionRange> GetEnumerator()
        {
            return this.selectedRanges.GetEnumerator();
        }

        public void ResetSpaceWidths()
        {
            this.spaceWidths = null;
        }

        public bool IsBlock
        {
            get { return this.selectionMode == SelectionModes.Block; }
        }

        public SelectionModes SelectionMode
        {
            get { return this.selectionMode; }
        }

        public IList<int> SpaceWidths
        {
            get { return this.spaceWidths; }
            set
            {
                // A list whose count differs from the range count is stored as null.
                if ((value != null) && (this.selectedRanges.Count != value.Count))
                    value = null;

                this.spaceWidths = value;
            }
        }

        public TextPositionRange Primary
        {
            get { return this[this.primaryIndex]; }
        }

        public int PrimaryIndex
        {
            get { return this.primaryIndex; }
        }

        public void SetPrimaryRange(TextPositionRange newRange)
        {
            // A single range is replaced in place, so the width list and primary index are kept;
            // otherwise the list collapses to just the new range.
            if (this.selectedRanges.Count == 1)
            {
                this.selectedRanges[0] = newRange;
            }
            else
            {
                this.ResetSpaceWidths();
                this.selectedRanges.Clear();
                this.Add(newRange, true, false);
            }
        }

        public void SetSelectionMode(SelectionModes selectionMode)
        {
            switch (selectionMode)
            {
                case SelectionModes.None:
                    break;
                case SelectionModes.ContinuousStream:
                case SelectionModes.Block:
                    this.selectionMode = selectionMode;
                    break;
                default:
                    // Values other than the three listed throw.
                    throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
            }
        }

        public void SetRanges(TextPositionRange[] newRanges, int? newPrimaryIndex = null)
        {
            if (newRanges.Length == this.selectedRanges.Count)
            {
                // Sorts the caller's array in place and then overwrites the existing ranges,
                // keeping the width list.
                System.Array.Sort(newRanges, (x, y) => x.FirstPosition.CompareTo(y.FirstPosition));

                for (int i = newRanges.Length - 1; i >= 0; i--)
                    this.selectedRanges[i] = newRanges[i];

                this.normalizeRanges();
            }
            else
            {
                this.ResetSpaceWidths();
                this.selectedRanges.Clear();

                foreach (var newRange in newRanges)
                    this.Add(newRange, !newPrimaryIndex.HasValue, false);

                if (this.selectedRanges.Count == 0)
                    this.Add(new TextPositionRange(), !newPrimaryIndex.HasValue, false);
            }

            if (newPrimaryIndex.HasValue)
                this.primaryIndex = Math.Max(0, Math.Min(this.selectedRanges.Count - 1, newPrimaryIndex.Value));
        }

        public TextPositionRange this[int index]
        {
            get { return this.selectedRanges[index]; }
        }
    }
}
