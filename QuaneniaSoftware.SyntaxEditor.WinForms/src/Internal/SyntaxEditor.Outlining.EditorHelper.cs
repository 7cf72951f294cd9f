using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
#if WINFORMS
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using DM = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
#else
#endif

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Manages the collapsed regions within an <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView"/>.
	/// </summary>
	internal class SyntaxEditorOutliningEditorHelper : DM.ICollapsedRegionManager {
		private int cachedIndex;
		private CollapsedRanges collapsedRanges;
		private CollapsedRangesStates states;
		private ITagAggregator<ICollapsedRegionTag> tagAggregator;
		private EventHandler<TextSnapshotRangeEventArgs> regionsChanged;
		private DM.ITextView textView;

		/// <summary>
		/// Occurs when a collapsed region is changed.
		/// </summary>
		public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged {
			add { regionsChanged += value; }
			remove { regionsChanged -= value; }
		}

		/// <summary>
		/// Initializes a new instance of the SyntaxEditorOutliningEditorHelper class.
		/// </summary>
		/// <param name="textView">A <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView"/> value.</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public SyntaxEditorOutliningEditorHelper(DM.ITextView textView) {
			collapsedRanges = new CollapsedRanges();
			states = new CollapsedRangesStates();

			if (textView == null)
				throw new ArgumentNullException("textView");
			this.textView = textView;

			// Created opened
			states[CollapsedRangesState.IsOpen] = true;

			// Initialize the region tagging
			tagAggregator = textView.CreateTagAggregator<ICollapsedRegionTag>();
			tagAggregator.TagsChanged += new EventHandler<TagsChangedEventArgs>(OnTagsChanged);

			// Attach to document events
			textView.SyntaxEditor.DocumentChanged += new EventHandler<DM.EditorDocumentChangedEventArgs>(OnSyntaxEditorDocumentChanged);
			textView.SyntaxEditor.DocumentTextChanged += new EventHandler<DM.EditorSnapshotChangedEventArgs>(OnSyntaxEditorDocumentTextChanged);

			// Update all tags
			UpdateTags(textView.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Occurs when the SyntaxEditor document changes.
		/// </summary>
		private void OnSyntaxEditorDocumentChanged(object sender, DM.EditorDocumentChangedEventArgs e) {

			collapsedRanges.RemoveAll();

			if (e.NewValue != null)
				UpdateTags(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Occurs when the SyntaxEditor document text changes.
		/// </summary>
		private void OnSyntaxEditorDocumentTextChanged(object sender, DM.EditorSnapshotChangedEventArgs e) {
			TextSnapshotRange changedRange = e.ChangedSnapshotRange;
			if (!changedRange.IsDeleted)
				UpdateTags(e.ChangedSnapshotRange);
		}

		/// <summary>
		/// Handles when the tags change.
		/// </summary>
		private void OnTagsChanged(object sender, TagsChangedEventArgs e) {

			// Update the changed range
			UpdateTags(e.SnapshotRange);
		}

		/// <summary>
		/// Handles the TextView's Closed event.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void TextView_Closed(object sender, EventArgs e) {

			// Proxy to an owned Close method
			Close();
		}

		/// <summary>
		/// Updates the tags within snapshot range.
		/// </summary>
		private void UpdateTags(TextSnapshotRange snapshotRange) {
			lock (collapsedRanges) {

				// Get the tags
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> newTagRanges = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { snapshotRange }), textView);
				TextSnapshotRange currentRange;
				List<TextSnapshotRange> tagRanges = new List<TextSnapshotRange>();
				if (newTagRanges != null) {
					foreach (TagSnapshotRange<ICollapsedRegionTag> tagSnapshotRange in newTagRanges) {
						currentRange = tagSnapshotRange.SnapshotRange;
						if (!currentRange.IsZeroLength)
							tagRanges.Add(tagSnapshotRange.SnapshotRange);
					}
				}

				// Merge the tags
				NormalizedTextSnapshotRangeCollection affectedRanges = new NormalizedTextSnapshotRangeCollection(tagRanges, false);
				TextSnapshotRange totalUpdatedRange = collapsedRanges.Merge(snapshotRange, affectedRanges);
				if (!totalUpdatedRange.IsDeleted)
					OnRegionsChanged(new TextSnapshotRangeEventArgs(totalUpdatedRange));
			}
		}

		/// <summary>
		/// Closes the manager and detaches it from the view.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close() {

			if (!states[CollapsedRangesState.IsOpen])
				return;
			states[CollapsedRangesState.IsOpen] = false;

			OnClosed();
		}

		/// <summary>
		/// Gets the collapsed range for the specified offset.
		/// </summary>
		/// <param name="offset">An <see cref="QuaneniaSoftware.Text.TextSnapshotOffset"/> value.</param>
		/// <returns>A <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> value.</returns>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset) {

			// Check for closed view
			if (!states[CollapsedRangesState.IsOpen])
				return TextSnapshotRange.Deleted;

			// Get the index of a possibly overlapping range
			lock (collapsedRanges) {
				int index;
				TextSnapshotRange rangeToSearch;
				if (collapsedRanges.Count > 0) {

					// Check if per chance the cached value actually contains the offset
					if ((cachedIndex < collapsedRanges.Count) && (collapsedRanges[cachedIndex].Document == offset.Snapshot.Document)) {
						rangeToSearch = collapsedRanges[cachedIndex].Translate(offset.Snapshot);
						if (rangeToSearch.Contains(offset.Offset))
							return rangeToSearch;
					}

					index = collapsedRanges.BinarySearch(offset);
					if (index >= 0) {
						cachedIndex = index;
						return collapsedRanges[index].Translate(offset.Snapshot);
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Gets the collapsed ranges overlapping the specified range.
		/// </summary>
		/// <param name="range">A <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> value.</param>
		/// <returns>A <see cref="QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection"/> value.</returns>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange range) {

			// Check for closed view
			if (!states[CollapsedRangesState.IsOpen])
				return null;

			// Get the index of a possibly overlapping range
			lock (collapsedRanges) {
				int index;
				List<TextSnapshotRange> rangeList = null;
				TextSnapshotRange trackableRange;
				if (collapsedRanges.Count > 0) {
					index = collapsedRanges.BinarySearch(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
					if (index < 0)
						index = ~index;

					// Step forward until a range no longer overlaps the passed range
					for (; index < collapsedRanges.Count; index++) {
						trackableRange = collapsedRanges[index].Translate(range.Snapshot);

						// Ignore deleted range
						if (trackableRange.IsDeleted)
							continue;

						// Check if outside of range
						if (!trackableRange.OverlapsWith(range))
							break;

						if (rangeList == null)
							rangeList = new List<TextSnapshotRange>();
						rangeList.Add (trackableRange);
					}

					if (rangeList != null)
						return new NormalizedTextSnapshotRangeCollection(rangeList, false);
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the visible offset nearest the specified offset.
		/// </summary>
		/// <param name="offset">An <see cref="QuaneniaSoftware.Text.TextSnapshotOffset"/> value.</param>
		/// <remarks>That is, if the offset is within a collapsed region, this method will return the start or end offset of the collapsed region.</remarks>
		public int GetVisibleOffset(TextSnapshotOffset offset, bool preferredTowardsEnd) {

			TextSnapshotRange collapsedRange = GetCollapsedRange(offset);
			if (collapsedRange.IsDeleted)
				return offset.Offset;

			return (preferredTowardsEnd ? collapsedRange.EndOffset : collapsedRange.StartOffset);
		}

		/// <summary>
		/// Called when the manager is closed.
		/// </summary>
		protected virtual void OnClosed() {

			// Unsubscribe events
			textView.SyntaxEditor.DocumentChanged -= new EventHandler<DM.EditorDocumentChangedEventArgs>(OnSyntaxEditorDocumentChanged);
			textView.SyntaxEditor.DocumentTextChanged -= new EventHandler<DM.EditorSnapshotChangedEventArgs>(OnSyntaxEditorDocumentTextChanged);
			tagAggregator.TagsChanged -= new EventHandler<TagsChangedEventArgs>(OnTagsChanged);
			((IDisposable)tagAggregator).Dispose();
		}

		/// <summary>
		/// Raises the RegionsChanged event.
		/// </summary>
		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e) {
			EventHandler<TextSnapshotRangeEventArgs> handler = regionsChanged;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Gets a reference to the associated <see cref="DM.ITextView"/>.
		/// </summary>
		public DM.ITextView TextView {
			get { return textView; }
		}

		#region CollapsedRanges Method Implementations

		/// <summary>
		/// Represents a sorted collection of <see cref="QuaneniaSoftware.Text.ITextVersionRange"/> instances for the collapsed regions.
		/// </summary>
		public class CollapsedRanges {

			private List<ITextVersionRange> ranges;

			/// <summary>
			/// Initializes a new instance of the CollapsedRanges class.
			/// </summary>
			public CollapsedRanges() {
				ranges = new List<ITextVersionRange>();
			}

			/// <summary>
			/// Returns the index of the range containing the offset, using binary search.
			/// </summary>
			/// <param name="offset">A <see cref="QuaneniaSoftware.Text.TextSnapshotOffset"/> value.</param>
			/// <returns>The index of the matching range, or the bitwise complement of the insertion index if no range contains the offset.</returns>
			public int BinarySearch(TextSnapshotOffset offset) {
				int lower = 0;
				int upper = ranges.Count - 1;
				int position;
				TextSnapshotRange trackingRange;
				while (lower <= upper) {
					position = (lower + upper) / 2;

					// Translate
					if (ranges[position].Document == offset.Snapshot.Document)
						trackingRange = ranges[position].Translate(offset.Snapshot);
					else
						trackingRange = TextSnapshotRange.Deleted;

					// Deleted
					if (trackingRange.IsDeleted) {
						ranges.RemoveAt(position);
						upper--;
						continue;
					}

					// Contained
					else if (trackingRange.Contains(offset.Offset))
						return position;

					// Too low
					else if (trackingRange.EndOffset <= offset.Offset)
						lower = position + 1;

					// Too high
					else
						upper = position - 1;
				}

				// Fallback if the range is not in the array
				if (upper < 0)
					return -1;
				trackingRange = ranges[upper].Translate(offset.Snapshot);
				if (trackingRange.EndOffset <= offset.Offset)
					return ~(upper + 1);
				return ~upper;
			}

			/// <summary>
			/// Returns the number of items within the collection.
			/// </summary>
			/// <value>An int value.</value>
			public int Count {
				get { return ranges.Count; }
			}

			/// <summary>
			/// Merges the specified snapshot range with the new ranges and returns the overall range that was effected by the merge.
			/// </summary>
			/// <param name="totalUpdatedRange">A <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> value.</param>
			/// <param name="newRanges">A collection of <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> objects to replace within the source range after the merge.</param>
			/// <returns>Returns the merged range.</returns>
			/// <remarks>If no range was changed, the returned range is deleted.</remarks>
			public TextSnapshotRange Merge(TextSnapshotRange totalUpdatedRange, NormalizedTextSnapshotRangeCollection newRanges) {

				int minOffset = Int32.MaxValue;
				int maxEndOffset = 0;

				// Extend the updated range to include the new ranges
				ITextSnapshot snapshot = totalUpdatedRange.Snapshot;
				int deletedStartOffset = totalUpdatedRange.StartOffset;
				if (newRanges.Count > 0)
					deletedStartOffset = Math.Min(deletedStartOffset, newRanges[0].StartOffset);
				int deletedEndOffset = totalUpdatedRange.EndOffset;
				if (newRanges.Count > 0)
					deletedEndOffset = Math.Max(deletedEndOffset, newRanges[newRanges.Count - 1].EndOffset);
				totalUpdatedRange = new TextSnapshotRange(snapshot, deletedStartOffset, deletedEndOffset);
				int index = this.BinarySearch(new TextSnapshotOffset(totalUpdatedRange.Snapshot, totalUpdatedRange.StartOffset));
				if (index < 0)
					index = ~index;

				int newRangeIndex = 0;
				TextSnapshotRange trackingRange;
				TextSnapshotRange updateRange;
				while ((index < ranges.Count) && (newRangeIndex < newRanges.Count)) {
					trackingRange = ranges[index].Translate(totalUpdatedRange.Snapshot);
					updateRange = newRanges[newRangeIndex];

					// Check for out-of-sync data
					if (trackingRange.IsDeleted) {
						ranges.RemoveAt(index);
						continue;
					}

					// Check if past desired range
					if (trackingRange.StartOffset >= totalUpdatedRange.EndOffset)
						break;

					if (trackingRange.StartOffset == updateRange.StartOffset) {

						// Perfect match
						if (trackingRange.EndOffset == updateRange.EndOffset) {
							index++;
							newRangeIndex++;
						}
						else if (trackingRange.EndOffset < updateRange.EndOffset) {
							// Expand
							minOffset = Math.Min(minOffset, trackingRange.EndOffset);
							maxEndOffset = Math.Max(maxEndOffset, updateRange.EndOffset);
							ranges.RemoveAt(index);
						}
						else {
							// Condense
							minOffset = Math.Min(minOffset, updateRange.EndOffset);
							maxEndOffset = Math.Max(maxEndOffset, trackingRange.EndOffset);
							ranges.RemoveAt(index);
						}
					}
					else if (trackingRange.StartOffset < updateRange.EndOffset) {
						// Remove the intersecting range
						minOffset = Math.Min(minOffset, trackingRange.StartOffset);
						maxEndOffset = Math.Max(maxEndOffset, trackingRange.EndOffset);
						ranges.RemoveAt(index);
					}
					else {
						// Insert the new range
						minOffset = Math.Min(minOffset, updateRange.StartOffset);
						maxEndOffset = Math.Max(maxEndOffset, updateRange.EndOffset);
						newRangeIndex++;

						ranges.Insert(index++, updateRange.ToVersionRange((TextRangeTrackingModes)12));
					}
				}

				// Remove remaining items within the updated range
				while (index < ranges.Count) {
					trackingRange = ranges[index].Translate(totalUpdatedRange.Snapshot);

					// Check if past desired range
					if ((!trackingRange.IsDeleted) && (trackingRange.StartOffset >= totalUpdatedRange.EndOffset))
						break;

					// Delete it
					if (!trackingRange.IsDeleted) {
						minOffset = Math.Min(minOffset, trackingRange.StartOffset);
						maxEndOffset = Math.Max(maxEndOffset, trackingRange.EndOffset);
					}
					ranges.RemoveAt(index);
				}

				// Add remaining new ranges
				for (; newRangeIndex < newRanges.Count; newRangeIndex++) {
					minOffset = Math.Min(minOffset, newRanges[newRangeIndex].StartOffset);
					maxEndOffset = Math.Max(maxEndOffset, newRanges[newRangeIndex].EndOffset);
					ranges.Insert(index++, newRanges[newRangeIndex].ToVersionRange((TextRangeTrackingModes)12));
				}

				if (minOffset != Int32.MaxValue)
					return new TextSnapshotRange(totalUpdatedRange.Snapshot, minOffset, maxEndOffset);
				else
					return TextSnapshotRange.Deleted;
			}

			/// <summary>
			/// Removes all items from the collection.
			/// </summary>
			public void RemoveAll() {
				ranges.Clear();
			}

			/// <summary>
			/// Returns the range at the specified indexed position.
			/// </summary>
			/// <param name="index">An int value.</param>
			/// <returns>An <see cref="QuaneniaSoftware.Text.ITextVersionRange"/> value.</returns>
			public ITextVersionRange this[int index] {
				get { return ranges[index]; }
			}
		}

		private enum CollapsedRangesState {
			IsOpen = 1
		}

		private class CollapsedRangesStates {

			private CollapsedRangesState states;

			/// <summary>
			/// Gets or sets the value of a specific state.
			/// </summary>
			internal bool this[CollapsedRangesState index] {
				get { return (this.states & index) == index; }
				set {
					if (value)
						this.states |= index;
					else
						this.states &= ~index;
				}
			}
		}

		#endregion
	}
}
