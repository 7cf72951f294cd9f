#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System.Diagnostics.CodeAnalysis;
namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Manages an ordered list of collapsed ranges for a text view.
    /// </summary>
    internal class CollapsedRegionManager : ICollapsedRegionManager
    {
        // The index of the range that was last found by GetCollapsedRange (a forward search optimization)
        private int cachedIndex;

        // The cached total visible character length
        private int cachedVisibleLength;

        // The cached visible length of the last line
        private int cachedLastLineLength;

        // The cached visible line count
        private int cachedVisibleLineCount;

        // The snapshot version number of the cached values; null indicates that the cache is invalid
        private int? cachedChildItemsVersionNumber;

        // The ranges sorted by start offset
        private CollapsedRangeList childItems = new CollapsedRangeList();

        private StateFlagSet properties = new StateFlagSet();

        // The snapshot version number of the last range that was processed
        private int lastVersionNumber;

        // An aggregator on the document that returns collapsed ranges
        private ITagAggregator<ICollapsedRegionTag> tagAggregator;

        //- EVENTS ----------------------------------------------------------------------------
        /// <summary>
        /// Indicates a change in regions has occurred.
        /// </summary>
        public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

		//- CONSTRUCTORS ----------------------------------------------------------------------
        /// <summary>
		/// Initializes a new instance of the CollapsedRegionManager class.
		/// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public CollapsedRegionManager(ITextView view)
        {
            // Verify the parameters
            if (view == null)
                throw new ArgumentNullException("view");
            View = view;

            properties.SetFlag(StateFlags.IsOpen, true);

            // Create the tag aggregator
            tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
            tagAggregator.TagsChanged += OnTagAggregatorTagsChanged;

            // Subscribe to various events
            view.SyntaxEditor.DocumentChanged += OnSyntaxEditorDocumentChanged;

            // The whole current snapshot is loaded once, so ranges exist before the first tag
            // change.
            UpdateRegions(view.CurrentSnapshot.SnapshotRange);
        }

        private TextSnapshotRange PrepareRange(TextSnapshotRange range)
        {
            if (range.IsDeleted)
                return range;

            // A range with no snapshot counts as version 0.
            int versionNumber = range.Snapshot?.Version.Number ?? 0;

            // An older snapshot than the last one processed is moved forward to the current
            // snapshot, so stored ranges are always combined against the newest text. If that
            // older version is not actually behind the document's current version, there is
            // nothing to translate to, so the update is dropped as Deleted.
            if (versionNumber < lastVersionNumber)
            {
                if (versionNumber >= range.Snapshot.Document.CurrentSnapshot.Version.Number)
                    return TextSnapshotRange.Deleted;

                range = range.TranslateTo(range.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
            }

            // lastVersionNumber records the version after any translation.
            lastVersionNumber = range.Snapshot?.Version.Number ?? 0;

            return range;
        }

        internal int GetVisibleLength()
        {
            if (View == null)
                return 0;

            if (!cachedChildItemsVersionNumber.HasValue)
                UpdateCache();

            return cachedVisibleLength;
        }

        internal int GetLastLineVisibleLength()
        {
            if (View == null)
                return 0;

            if (!cachedChildItemsVersionNumber.HasValue)
                UpdateCache();

            return cachedLastLineLength;
        }

        internal int GetVisibleLineCount()
        {
            if (View == null)
                return 0;

            if (!cachedChildItemsVersionNumber.HasValue)
                UpdateCache();

            return cachedVisibleLineCount;
        }

        private void InvalidateCache()
        {
            cachedChildItemsVersionNumber = null;
        }

        internal int GetVisibleLine(int documentLine)
        {
            int visibleLine = documentLine;

            if (IsTrackingEnabled)
            {
				var snapshot = View.CurrentSnapshot;
				int lineStartOffset = snapshot.PositionToOffset(new TextPosition(documentLine, 0, false));
				var count = childItems.Count;
                for (int i = 0; i < count; i++)
                {
					var userCollapsedRange = childItems[i].Translate(snapshot);

					if (userCollapsedRange.StartOffset >= lineStartOffset)
						break;

					// Only ranges that start before the line are counted, and each one hides its
					// line span minus 1. The result is clamped at 0 because overlapping ranges can
					// subtract too much.
					visibleLine -= userCollapsedRange.PositionRange.Lines - 1;
                }
            }

            return Math.Max(0, visibleLine);
        }

        internal int GetVisibleOffset(int documentOffset)
        {
            int hiddenCharLength = documentOffset;

            if (IsTrackingEnabled)
            {
				var snapshot = View.CurrentSnapshot;

                int c = childItems.Count;
                for (int i = 0; i < c; i++)
                {
                    TextSnapshotRange userCollapsedRange = childItems[i].Translate(snapshot);

                    if (userCollapsedRange.StartOffset >= documentOffset)
                        break;

                    // Each collapsed range before the offset takes its whole length out of the
                    // visible offset. For example, offset 50 with 10..20 collapsed gives 40.
                    hiddenCharLength -= userCollapsedRange.AbsoluteLength;
                }
            }

            return Math.Max(0, hiddenCharLength);
        }

        internal int GetDocumentLine(int visibleLine)
        {
            int documentLine = visibleLine;

            if (!IsTrackingEnabled)
                return documentLine;
            var snapshot = View.CurrentSnapshot;
            var childItemsCount = childItems.Count;
            for (int i = 0; i < childItemsCount; i++)
            {
                var userCollapsedRange = childItems[i].Translate(snapshot);
				var startLine = userCollapsedRange.StartPosition.Line;

                if (startLine >= documentLine)
                    break;

                // This reverses GetVisibleLine. documentLine grows as it goes, so each range's
                // start is compared with the line as adjusted so far.
                documentLine += userCollapsedRange.PositionRange.Lines - 1;
            }
            return documentLine;
        }

        internal int GetDocumentOffset(int visibleCharacter)
        {
            int informationCharacter = visibleCharacter;

            if (!IsTrackingEnabled)
                return informationCharacter;
            var snapshot = View.CurrentSnapshot;
            int c = childItems.Count;
            for (int i = 0; i < c; i++)
            {
                TextSnapshotRange userCollapsedRange = childItems[i].Translate(snapshot);

                if (userCollapsedRange.StartOffset >= informationCharacter)
                    break;

                // This reverses GetVisibleOffset. For example, visible 40 with 10..20 collapsed
                // gives 50.
                informationCharacter += userCollapsedRange.AbsoluteLength;
            }
            return informationCharacter;
        }

        internal void OnSnapshotChanged(EditorSnapshotChangedEventArgs e)
        {
            InvalidateCache();

            var csr = e.ChangedSnapshotRange;

            if (csr.IsDeleted)
                return;

            UpdateRegions(e.ChangedSnapshotRange);
        }

        private void OnSyntaxEditorDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
        {
            // Resetting to 0 is needed so the new document's snapshots, whose version numbers may
            // be lower, are not treated as stale by PrepareRange.
            lastVersionNumber = 0;
            InvalidateCache();

            // Ranges belong to the old document, so they are dropped before the new document's
            // tags are loaded.
            childItems.Clear();

            if (e.NewValue != null)
                UpdateRegions(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
        }

        private void OnTagAggregatorTagsChanged(object sender, TagsChangedEventArgs e)
        {
            InvalidateCache();

            UpdateRegions(e.SnapshotRange);
        }

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void OnViewClosed(object sender, EventArgs e) => Close();

        private void UpdateCache()
        {
			var snapshot = View.CurrentSnapshot;

            int visibleLength = snapshot.Length;
            int visibleLineCount = snapshot.Lines.Count;

            if (IsTrackingEnabled)
			{
				// The loop walks ranges from the end and stops at the first one that ends before
				// the last visible line starts. A range that starts on an earlier line joins that
				// line to the last visible line, so the start of the last line moves back. For
				// example, a 10-character document whose last line starts at 8, with a range 5..9
				// hidden, moves the line start to the start of the line holding offset 5.
				int lastLineStartOffset = snapshot.Lines[visibleLineCount - 1].StartOffset;
				int hiddenLengthOnLastLine = 0;

				// Iterate in reverse since collapsed regions could theoretically overlap
				for (int i = childItems.Count - 1; i >= 0; i--)
				{
					var userCollapsedRange = childItems[i].Translate(snapshot);

					if (userCollapsedRange.EndOffset < lastLineStartOffset)
						break;

					hiddenLengthOnLastLine += userCollapsedRange.AbsoluteLength;

					if (userCollapsedRange.StartOffset < lastLineStartOffset)
					{
						int lineIndex = snapshot.Lines.IndexOf(userCollapsedRange.StartOffset);
						if (lineIndex != -1)
							lastLineStartOffset = snapshot.Lines[lineIndex].StartOffset;
					}
				}

				// The last line's length is whatever remains after the hidden characters on it are
				// subtracted. It is clamped at 0, because overlapping ranges can be counted twice.
				cachedLastLineLength = Math.Max(0, visibleLength - lastLineStartOffset - hiddenLengthOnLastLine);

				for (int i = childItems.Count - 1; i >= 0; i--)
				{
					var userCollapsedRange = childItems[i].Translate(snapshot);

					visibleLength -= userCollapsedRange.AbsoluteLength;
					// Each range with N lines folds into one visible line, so it removes N - 1
					// from the count. A single-line range removes only characters.
					visibleLineCount -= userCollapsedRange.PositionRange.Lines - 1;
				}
			}
			else
				cachedLastLineLength = snapshot.Lines[visibleLineCount - 1].Length;

            cachedVisibleLength = Math.Max(0, visibleLength);
            cachedVisibleLineCount = Math.Max(0, visibleLineCount);
            // Storing a version number is what marks the cache as valid. InvalidateCache resets it
            // to null, and that makes the next getter rebuild the cache.
            cachedChildItemsVersionNumber = snapshot.Version.Number;
        }

        /// <summary>
        /// Combines the collapsed regions within the specified range into the previous contents.
        /// </summary>
        /// <param name="range">The range to combine</param>
        private void UpdateRegions(TextSnapshotRange range)
        {
            range = PrepareRange(range);
            if (range.IsDeleted)
                return;
            // Lock on the list so lookups do not see it half merged.
            lock(childItems)
            {
                var currentTags = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new[] { range }), View);
                List<TextSnapshotRange> tagData = new List<TextSnapshotRange>();
                if (currentTags != null)
                {
                    foreach (var ctr in currentTags)
                    {
                        // Zero-length tags hide nothing, so they are skipped.
                        if (!ctr.SnapshotRange.IsZeroLength)
                            tagData.Add(ctr.SnapshotRange);
                    }
                }

                var newed = new NormalizedTextSnapshotRangeCollection(tagData, false);
                var combineResult = childItems.Combine(range, newed);

                // Deleted means Combine changed nothing, so no event is raised.
                if (!combineResult.IsDeleted)
                    OnRegionsChanged(new TextSnapshotRangeEventArgs(combineResult));
            }
        }

        private bool IsTrackingEnabled
        {
            get
            {
                if (View == null)
                    return false;
                // When this returns false, the visible line, offset and length helpers fall back
                // to document values.
                return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
            }
        }

        //- METHODS ---------------------------------------------------------------------------
        /// <summary>
        /// Closes the object.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void Close()
        {
            // Close runs OnClosed only once; later calls return early.
            if (!properties.GetFlag(StateFlags.IsOpen))
                return;
            properties.SetFlag(StateFlags.IsOpen, false);
            OnClosed();
        }
        /// <summary>
        /// Retrieves the collapsed range of the specified item.
        /// </summary>
        /// <param name="offset">A <see cref="TextSnapshotOffset"/> to test collapsed document positions against.</param>
        /// <returns>The collapsed range of the specified item; otherwise, TextSnapshotRange.Deleted if the item wasn't found.</returns>
        public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset)
        {
            if (properties.GetFlag(StateFlags.IsOpen))
            {
                lock (childItems)
                {
                    if (childItems.Count > 0)
                    {
                        // The range found last is checked first, because lookups tend to repeat
                        // near the same place. A binary search runs only when that check misses.
                        if ((cachedIndex < childItems.Count) && (childItems[cachedIndex].Document == offset.Snapshot.Document))
                        {
                            // Verify within collapsed range
                            var cachedRange = childItems[cachedIndex].Translate(offset.Snapshot);
                            if (cachedRange.Contains(offset.Offset))
                                return cachedRange;
                        }

                        var index = childItems.IndexOf(offset);

                        if (index >= 0)
                        {
                            cachedIndex = index;
                            return childItems[index].Translate(offset.Snapshot);
                        }
                    }
                }
            }
            return TextSnapshotRange.Deleted;
        }
        /// <summary>
        /// Retrieves the collapsed ranges that overlap with the specified range in the snapshot in which <paramref name="snapshotRange"/> belongs.
        /// </summary>
        /// <param name="snapshotRange">A <see cref="TextSnapshotRange"/> to test collapsed document positions against.</param>
        /// <returns>The collapsed ranges that overlap with the specified range in the snapshot in which <paramref name="snapshotRange"/> belongs; otherwise, <b>null</b> if none are found.</returns>
        public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange)
        {
            if (!properties.GetFlag(StateFlags.IsOpen))
                return null;

            lock (childItems)
            {
                if (childItems.Count <= 0)
                    return null;

                // The search starts at the range holding the start offset, or at the insert point
                // after it. Ranges are sorted, so the scan stops at the first range past
                // snapshotRange.
                var index = childItems.IndexOf(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));

                if (index < 0)
                    index = ~index;

                if (index >= childItems.Count)
                    return null;

                List<TextSnapshotRange> results = null;

                while (index < childItems.Count)
                {
                    var itemRange = childItems[index].Translate(snapshotRange.Snapshot);

                    if (!itemRange.IsDeleted)
                    {
                        if (!itemRange.OverlapsWith(snapshotRange))
                            break;

                        results ??= new List<TextSnapshotRange>();

                        results.Add(itemRange);
                    }

                    index++;
                }

                if (results == null)
                    return null;

                return new NormalizedTextSnapshotRangeCollection(results, false);
            }
        }

        /// <summary>
        /// Retrieves the visible offset of the character at the specified offset.
        /// </summary>
        /// <param name="offset">The <see cref="TextSnapshotOffset"/> to use as the start index of the visible string to retrieve.</param>
        /// <param name="useEnd"><b>true</b> to use the end index of the ranges rather than the starting index; otherwise, <b>false</b>.</param>
        /// <returns>The visible offset; otherwise <i>offset.Offset</i> if no range was found.</returns>
        public int GetVisibleOffset(TextSnapshotOffset offset, bool useEnd)
        {
            int result = offset.Offset;

            TextSnapshotRange collapsedRange = this.GetCollapsedRange(offset);
            // An offset already at a range's start is left as it is. Any other offset inside a
            // collapsed range snaps to that range's start, or to its end when useEnd is true.
            if (!collapsedRange.IsDeleted && (collapsedRange.StartOffset != result))
                result = (useEnd ? collapsedRange.EndOffset : collapsedRange.StartOffset);

            return result;
        }
        /// <summary>
        /// Called when the object is closed.
        /// </summary>
        protected virtual void OnClosed()
        {
            // Unsubscribe from events
            View.SyntaxEditor.DocumentChanged -= OnSyntaxEditorDocumentChanged;
            tagAggregator.TagsChanged -= OnTagAggregatorTagsChanged;
            // The aggregator is disposed after unsubscribing, so no TagsChanged handler runs
            // against it afterward.
            tagAggregator.Dispose();
        }

        /// <summary>
        /// Raises the <see cref='RegionsChanged'/> event.
        /// </summary>
        /// <param name="e">A <see cref="TextSnapshotRangeEventArgs"/> that contains the event data.</param>
        protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e)
        {
	        var handler = RegionsChanged;
	        if (handler != null)
				handler(this, e);
        }

        public ITextView View { get; private set; }

        /// <summary>
        /// Represents a strongly typed list of collapsed ranges sorted by start offset.
        /// </summary>
        public class CollapsedRangeList
        {
	        private List<ITextVersionRange> items;
            /// <summary>
            /// Returns the index of the object that has a collapsed document range containing the specified offset.
            /// </summary>
            /// <param name="offset">The location for which to search.</param>
            /// <returns>A zero-based index of the specified value in the sorted list;
            /// otherwise a negative value indicating the (complement of the 0-based) index location in the case it is not found.</returns>
            public int IndexOf(TextSnapshotOffset offset)
            {
				int index;
                int low = 0;
                int high = items.Count - 1;

                while (low <= high)
                {
                    // Midpoint of the current search window. low + high stays far below
                    // int.MaxValue for any list of ranges, so the sum cannot overflow.
                    index = (low + high) / 2;

                    // Translate range
                    var range = (items[index].Document == offset.Snapshot.Document)
                        ? items[index].Translate(offset.Snapshot)
                        : TextSnapshotRange.Deleted;

                    // Remove if range was removed
                    if (range.IsDeleted)
                    {
                        // Ranges whose tracked text was deleted, or that belong to another
                        // document, are pruned during the search itself. Shrinking high keeps the
                        // window inside the shorter list, and continue retries with a new midpoint
                        // over the same bounds.
                        items.RemoveAt(index);

                        high--;

                        continue;
                    }

                    if (range.Contains(offset.Offset))
                    {
                        return index;
                    }
                    else if (range.EndOffset <= offset.Offset)
                    {
                        low = index + 1;
                    }
                    else
                    {
                        high = index - 1;
                    }
                }

                // search returns two's complement for index
                if (high < 0)
                    return -1;

                // returns index position in which to insert the new element
                var lastRange = items[high].Translate(offset.Snapshot);
                // When the search fails, high is the last range that starts before the offset. If
                // that range ends at or before the offset, insertion goes after it; otherwise it
                // goes at it. Either way the caller gets the complement, which is always negative.
                if (lastRange.EndOffset <= offset.Offset)
                    return ~(high + 1);
                else
                    return ~high;
            }

            /// <summary>
            /// Gets the number of elements actually contained in the list.
            /// </summary>
            /// <value>
            /// The number of elements actually contained in the list.
            /// </value>
            public int Count => items.Count;

            /// <summary>
            /// Combines the specified range into the previous contents.
            /// </summary>
            /// <param name="range">The range in which to extend of combine other ranges into.</param>
            /// <param name="othersByStartOffset">The other ranges with this document, sorted by start offset.</param>
            /// <returns>The new combined range.</returns>
            public TextSnapshotRange Combine(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection othersByStartOffset)
            {
				// int.MaxValue is a sentinel meaning nothing changed. Combine returns Deleted when
				// it is still set at the end.
				var startOffset = int.MaxValue;
                var endOffset = 0;

                // Constrain the given range to the bounds of the other data
                range = new TextSnapshotRange(range.Snapshot,
                    Math.Min(range.StartOffset, othersByStartOffset.Count > 0 ? othersByStartOffset[0].StartOffset : range.StartOffset),
                    Math.Max(range.EndOffset, othersByStartOffset.Count > 0 ? othersByStartOffset[othersByStartOffset.Count - 1].EndOffset : range.EndOffset));

                // Iterate and remove all ranges that overlap the given range
                int index = this.IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
                if (index < 0)
                    index = ~index;

                // Iterate through every range in the other data
                int otherIndex = 0;

				// Merge walk over two sorted lists: the stored ranges starting at the window and
				// the new tags. Each step either keeps a match, drops a stale stored range, or
				// inserts a new tag. The changed span grows to cover every range that was added or
				// removed.
				while ((index < items.Count) && (otherIndex < othersByStartOffset.Count))
				{
					var thisPr = items[index].Translate(range.Snapshot);
					var othersPr = othersByStartOffset[otherIndex];

					if (thisPr.IsDeleted)
					{
						// The index is not advanced after RemoveAt, because the next item has
						// moved into this slot.
						items.RemoveAt(index);
						continue;
					}

					// A stored range starting at or past the end of the widened window lies
					// outside the update, so it stays untouched.
					if (thisPr.StartOffset >= range.EndOffset)
						break;

					// Same start in both lists. If the ends also match, the stored range stays as
					// it is. Otherwise the stored range is dropped and the new tag is considered
					// again on the next pass. Only the span between the two ends is reported as
					// changed: for example, stored 10..20 against new 10..25 reports 20..25.
					if (thisPr.StartOffset == othersPr.StartOffset)
					{
						if (thisPr.EndOffset == othersPr.EndOffset)
						{
							// Increment since we are not removing this element
							index++;
							otherIndex++;
						}
						else if (thisPr.EndOffset < othersPr.EndOffset)
						{
							startOffset = Math.Min(startOffset, thisPr.EndOffset);
							endOffset = Math.Max(endOffset, othersPr.EndOffset);
							items.RemoveAt(index);
						}
						else
						{
							startOffset = Math.Min(startOffset, othersPr.EndOffset);
							endOffset = Math.Max(endOffset, thisPr.EndOffset);
							items.RemoveAt(index);
						}
					}
					else if (thisPr.StartOffset < othersPr.EndOffset)
					{
						startOffset = Math.Min(startOffset, thisPr.StartOffset);
						endOffset = Math.Max(endOffset, thisPr.EndOffset);

						items.RemoveAt(index);
					}
					else
					{
						// The tag ends at or before the stored range's start, so it is new. It is
						// inserted ahead of that range to keep start order. index is moved past
						// the insert so the same stored range is compared with the next tag.
						startOffset = Math.Min(startOffset, othersPr.StartOffset);
						endOffset = Math.Max(endOffset, othersPr.EndOffset);
						otherIndex++;

						// Tracking modes decide how the stored range reacts to later edits. Those
						// edits are then reflected by Translate, or the range reports IsDeleted
						// and gets pruned.
						items.Insert(index++, othersPr.ToVersionRange(TextRangeTrackingModes.CharInsertOnlyHasZeroLength | TextRangeTrackingModes.ForwardWeak));
					}
				}

                // Remove remaining collapse information if we are done comparing
                while (index < items.Count)
                {
                    var itemRange = items[index].Translate(range.Snapshot);

                    // Once the tags run out, stored ranges still inside the window have no
                    // matching tag, so they are removed. Deleted ranges are removed too, but they
                    // do not widen the reported span.
                    if (!itemRange.IsDeleted && itemRange.StartOffset >= range.EndOffset)
                        break;

                    if (!itemRange.IsDeleted)
                    {
                        startOffset = Math.Min(startOffset, itemRange.StartOffset);
                        endOffset = Math.Max(endOffset, itemRange.EndOffset);
                    }

                    items.RemoveAt(index);
                }

				// Insert the remaining other ranges
				while (otherIndex < othersByStartOffset.Count)
				{
					startOffset = Math.Min(startOffset, othersByStartOffset[otherIndex].StartOffset);
					endOffset = Math.Max(endOffset, othersByStartOffset[otherIndex].EndOffset);

					items.Insert(index++, othersByStartOffset[otherIndex++].ToVersionRange(TextRangeTrackingModes.CharInsertOnlyHasZeroLength | TextRangeTrackingModes.ForwardWeak));
				}

                if (startOffset != int.MaxValue)
                    return new TextSnapshotRange(range.Snapshot, startOffset, endOffset);
                else
                    return TextSnapshotRange.Deleted;
            }
            /// <summary>
            /// Clears all items from the collection.
            /// </summary>
            public void Clear()
            {
                items.Clear();
            }

            public CollapsedRangeList()
            {
                items = new List<ITextVersionRange>();
            }

            public ITextVersionRange this[int index] => items[index];
        }

        [Flags]
        private enum StateFlags
        {
            IsOpen = 0x0000001
        }

        private class StateFlagSet
        {
            StateFlags flags = 0;

            internal bool GetFlag(StateFlags property)
            {
                return ((this.flags & property) == property);
            }

            internal void SetFlag(StateFlags property, bool value)
            {
                if (value)
                {
                    this.flags |= property;
                }
                else
                {
                    this.flags &= ~property;
                }
            }
        }
    }
}
