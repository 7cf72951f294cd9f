/*
 * Keeps an ordered list of collapsed text ranges for one view, built from the view's
 * ICollapsedRegionTag tags, and answers queries about them. The constructor, tag changes, document
 * swaps and snapshot changes all go through UpdateCollapsedRanges. It asks the tag aggregator for
 * tags in the affected range, merges them into CollapsedRangeList under a lock on that list, and
 * raises RegionsChanged with the span that actually changed. Lookups search that list and return
 * nothing after Close. When the experimental scroll-bar setting is on, offsets, line indexes and
 * cached visible metrics are mapped between actual and visible coordinates by subtracting or
 * adding the collapsed spans.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal
{
	internal class CollapsedRegionManager : ICollapsedRegionManager
	{
		[Flags]
		private enum ManagerStates
		{
			None = 0,
			IsActive = 1
		}

		/// <summary>
		/// Holds the ManagerStates bits; IsSet is true only when every bit of the given value is
		/// set.
		/// </summary>
		private class StateFlags
		{
			private ManagerStates flags;

			internal bool IsSet(ManagerStates value)
			{
				return (this.flags & value) == value;
			}

			internal void Set(ManagerStates value, bool enabled)
			{
				if (enabled)
				{
					this.flags |= value;
				}
				else
				{
					this.flags = (ManagerStates)((int)this.flags & ~(int)value);
				}
			}
		}

		/// <summary>
		/// Collapsed ranges stored as version ranges in ascending order, so each can be translated
		/// to a later snapshot of the same document; searches and updates remove ranges that
		/// translate as deleted.
		/// </summary>
		public class CollapsedRangeList
		{
			private const TextRangeTrackingModes CollapsedRangeTrackingModes = (TextRangeTrackingModes)12;

			private List<ITextVersionRange> items;

			/// <summary>
			/// Returns the index of the range containing the offset, or the bitwise complement of
			/// the index where such a range would be inserted, removing deleted or foreign-document
			/// ranges on the way. Example: ranges 10 to 20 and 30 to 40, offset 25: range 0 ends at
			/// or before 25 so low becomes 1, range 1 lies after so high becomes 0, and range 0
			/// ending before 25 gives ~1.
			/// </summary>
			public int BinarySearch(TextSnapshotOffset a)
			{
				int low = 0;
				int high = this.items.Count - 1;
				while (low <= high)
				{
					int middle = (low + high) / 2;
					TextSnapshotRange range;
					if (this.items[middle].Document == a.Snapshot.Document)
					{
						range = this.items[middle].Translate(a.Snapshot);
					}
					else
					{
						range = TextSnapshotRange.Deleted;
					}

					if (range.IsDeleted)
					{
						// Removing shifts later items down, so only the upper bound needs to
						// shrink.
						this.items.RemoveAt(middle);
						high--;
					}
					else if (range.Contains(a.Offset))
					{
						return middle;
					}
					else if (range.EndOffset <= a.Offset)
					{
						low = middle + 1;
					}
					else
					{
						high = middle - 1;
					}
				}

				// An empty list, or an offset before every range, yields -1, which is ~0.
				if (high < 0)
				{
					return -1;
				}
				TextSnapshotRange lastRange = this.items[high].Translate(a.Snapshot);
				if (lastRange.EndOffset <= a.Offset)
				{
					return ~(high + 1);
				}
				return ~high;
			}

			public int Count
			{
				get
				{
					return this.items.Count;
				}
			}

			public void Clear()
			{
				this.items.Clear();
			}

			public ITextVersionRange this[int a]
			{
				get
				{
					return this.items[a];
				}
			}

			/// <summary>
			/// Merges the fresh tag ranges e into the list over the refreshed range a and returns
			/// the span whose collapsed state changed, or Deleted when nothing changed; num and
			/// num2 collect the lowest start and highest end of each range removed or inserted.
			/// Example: list 10 to 20 and 30 to 40, a 0 to 50, e 10 to 20 and 25 to 28: 10 to 20
			/// matches and stays, 25 to 28 is inserted, then 30 to 40 has no tag and is removed,
			/// returning 25 to 40.
			/// </summary>
			public TextSnapshotRange Update(TextSnapshotRange a, NormalizedTextSnapshotRangeCollection e)
			{
				int num = int.MaxValue;
				int num2 = 0;
				ITextSnapshot snapshot = a.Snapshot;
				int startOffset = a.StartOffset;
				int startOffset2;
				if (e.Count > 0)
				{
					TextSnapshotRange textSnapshotRange = e[0];
					startOffset2 = textSnapshotRange.StartOffset;
				}
				else
				{
					startOffset2 = a.StartOffset;
				}
				int endOffset = a.EndOffset;
				int endOffset2;
				if (e.Count > 0)
				{
					TextSnapshotRange textSnapshotRange = e[e.Count - 1];
					endOffset2 = textSnapshotRange.EndOffset;
				}
				else
				{
					endOffset2 = a.EndOffset;
				}
				// Widens a to cover the first and last tag, since tags can reach outside the
				// requested range.
				a = new TextSnapshotRange(snapshot, Math.Min(startOffset, startOffset2), Math.Max(endOffset, endOffset2));
				// Starts at the range containing a's start, or at the insertion point when none
				// does.
				int num3 = this.BinarySearch(new TextSnapshotOffset(a.Snapshot, a.StartOffset));
				if (num3 < 0)
				{
					num3 = ~num3;
				}
				int i = 0;
				while (num3 < this.items.Count)
				{
					if (i >= e.Count)
					{
						break;
					}
					TextSnapshotRange textSnapshotRange2 = this.items[num3].Translate(a.Snapshot);
					TextSnapshotRange textSnapshotRange3 = e[i];
					if (textSnapshotRange2.IsDeleted)
					{
						this.items.RemoveAt(num3);
					}
					else
					{
						if (textSnapshotRange2.StartOffset >= a.EndOffset)
						{
							break;
						}
						// Equal start and end keep the range; a different end drops the old range
						// and leaves e[i] for a later step to insert.
						if (textSnapshotRange2.StartOffset == textSnapshotRange3.StartOffset)
						{
							if (textSnapshotRange2.EndOffset == textSnapshotRange3.EndOffset)
							{
								num3++;
								i++;
							}
							else if (textSnapshotRange2.EndOffset < textSnapshotRange3.EndOffset)
							{
								num = Math.Min(num, textSnapshotRange2.EndOffset);
								num2 = Math.Max(num2, textSnapshotRange3.EndOffset);
								this.items.RemoveAt(num3);
							}
							else
							{
								num = Math.Min(num, textSnapshotRange3.EndOffset);
								num2 = Math.Max(num2, textSnapshotRange2.EndOffset);
								this.items.RemoveAt(num3);
							}
						}
						else if (textSnapshotRange2.StartOffset < textSnapshotRange3.EndOffset)
						{
							num = Math.Min(num, textSnapshotRange2.StartOffset);
							num2 = Math.Max(num2, textSnapshotRange2.EndOffset);
							this.items.RemoveAt(num3);
						}
						else
						{
							// The tag ends at or before the listed range starts, so it is new and
							// goes in front of it.
							num = Math.Min(num, textSnapshotRange3.StartOffset);
							num2 = Math.Max(num2, textSnapshotRange3.EndOffset);
							i++;
							this.items.Insert(num3++, textSnapshotRange3.ToVersionRange(CollapsedRangeTrackingModes));
						}
					}
				}
				// Listed ranges still inside a received no tag this time and are removed.
				while (num3 < this.items.Count)
				{
					TextSnapshotRange textSnapshotRange4 = this.items[num3].Translate(a.Snapshot);
					if (!textSnapshotRange4.IsDeleted && textSnapshotRange4.StartOffset >= a.EndOffset)
					{
						break;
					}
					if (!textSnapshotRange4.IsDeleted)
					{
						num = Math.Min(num, textSnapshotRange4.StartOffset);
						num2 = Math.Max(num2, textSnapshotRange4.EndOffset);
					}
					this.items.RemoveAt(num3);
				}
				while (i < e.Count)
				{
					int num4 = num;
					TextSnapshotRange textSnapshotRange5 = e[i];
					num = Math.Min(num4, textSnapshotRange5.StartOffset);
					int num5 = num2;
					textSnapshotRange5 = e[i];
					num2 = Math.Max(num5, textSnapshotRange5.EndOffset);
					this.items.Insert(num3++, e[i++].ToVersionRange(CollapsedRangeTrackingModes));
				}
				// num stays int.MaxValue only when no range was added or removed.
				if (num == int.MaxValue)
				{
					return TextSnapshotRange.Deleted;
				}
				return new TextSnapshotRange(a.Snapshot, num, num2);
			}

			public CollapsedRangeList()
			{
				this.items = new List<ITextVersionRange>();
			}
		}

		private int lastFoundIndex;

		private int visibleTextLength;

		private int visibleLastLineLength;

		private int visibleLineCount;

		/// <summary>
		/// Snapshot version the cached metrics belong to; null marks them stale so the next getter
		/// recomputes them.
		/// </summary>
		private int? metricsVersion;

		private CollapsedRangeList collapsedRanges;

		private StateFlags state;

		/// <summary>
		/// Version number last seen by NormalizeRange; reset to 0 when the document changes.
		/// </summary>
		private int lastUpdatedVersion;

		private ITagAggregator<ICollapsedRegionTag> tagAggregator;

		private ITextView view;

		public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

		/// <summary>
		/// Rejects a null view, marks the manager active, subscribes to tag and document changes,
		/// then loads ranges for the whole current snapshot. That load can call the virtual
		/// OnRegionsChanged, so a derived override runs before the derived constructor body.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollapsedRegionManager(ITextView A_0)
		{
			this.collapsedRanges = new CollapsedRangeList();
			this.state = new StateFlags();
			if (A_0 == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(572));
			}
			this.View = A_0;
			this.state.Set(ManagerStates.IsActive, true);
			this.tagAggregator = A_0.CreateTagAggregator<ICollapsedRegionTag>();
			this.tagAggregator.TagsChanged += OnTagAggregatorTagsChanged;
			A_0.SyntaxEditor.DocumentChanged += OnViewDocumentChanged;
			this.UpdateCollapsedRanges(A_0.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Brings a range from a version older than the last one processed up to the document's
		/// current snapshot, or returns Deleted when that older range's snapshot is already
		/// current. The version recorded afterwards is the range's own, not the translated one.
		/// </summary>
		private TextSnapshotRange NormalizeRange(TextSnapshotRange A_0)
		{
			if (A_0.IsDeleted)
			{
				return A_0;
			}
			ITextSnapshot snapshot = A_0.Snapshot;
			int number = (snapshot != null) ? snapshot.Version.Number : 0;
			if (number < this.lastUpdatedVersion)
			{
				if (number >= A_0.Snapshot.Document.CurrentSnapshot.Version.Number)
				{
					return TextSnapshotRange.Deleted;
				}
				A_0 = A_0.TranslateTo(A_0.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}
			this.lastUpdatedVersion = number;
			return A_0;
		}

		/// <summary>
		/// Each metric getter returns 0 without a view and recomputes all three metrics only after
		/// InvalidateMetrics cleared the cached version.
		/// </summary>
		internal int GetVisibleTextLength()
		{
			if (this.View == null)
			{
				return 0;
			}
			if (!this.metricsVersion.HasValue)
			{
				this.UpdateMetrics();
			}
			return this.visibleTextLength;
		}

		internal int GetVisibleLastLineLength()
		{
			if (this.View == null)
			{
				return 0;
			}
			if (!this.metricsVersion.HasValue)
			{
				this.UpdateMetrics();
			}
			return this.visibleLastLineLength;
		}

		internal int GetVisibleLineCount()
		{
			if (this.View == null)
			{
				return 0;
			}
			if (!this.metricsVersion.HasValue)
			{
				this.UpdateMetrics();
			}
			return this.visibleLineCount;
		}

		private void InvalidateMetrics()
		{
			this.metricsVersion = null;
		}

		internal int ToVisibleLineIndex(int a)
		{
			int num = a;
			if (this.IsCollapsedRangeAdjustmentEnabled)
			{
				ITextSnapshot currentSnapshot = this.View.CurrentSnapshot;
				int num2 = currentSnapshot.PositionToOffset(new TextPosition(a, 0, false));
				int count = this.collapsedRanges.Count;
				int i = 0;
				while (i < count)
				{
					TextSnapshotRange textSnapshotRange = this.collapsedRanges[i].Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= num2)
					{
						break;
					}
					num -= textSnapshotRange.PositionRange.Lines - 1;
					i++;
				}
			}
			return Math.Max(0, num);
		}

		/// <summary>
		/// Subtracts the full length of each range starting before the offset, clamping at 0.
		/// Example: with a range 10 to 20, offset 25 becomes 15.
		/// </summary>
		internal int ToVisibleOffset(int a)
		{
			int num = a;
			if (this.IsCollapsedRangeAdjustmentEnabled)
			{
				ITextSnapshot currentSnapshot = this.View.CurrentSnapshot;
				int count = this.collapsedRanges.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = this.collapsedRanges[i].Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= a)
					{
						break;
					}
					num -= textSnapshotRange.AbsoluteLength;
				}
			}
			return Math.Max(0, num);
		}

		/// <summary>
		/// Inverse of ToVisibleLineIndex: each range starting on an earlier line pushes the running
		/// line down by the lines it hides, so later ranges are compared against the shifted value.
		/// </summary>
		internal int ToActualLineIndex(int a)
		{
			int line = a;
			if (this.IsCollapsedRangeAdjustmentEnabled)
			{
				ITextSnapshot currentSnapshot = this.View.CurrentSnapshot;
				int count = this.collapsedRanges.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = this.collapsedRanges[i].Translate(currentSnapshot);
					TextPosition startPosition = textSnapshotRange.StartPosition;
					if (startPosition.Line >= line)
					{
						break;
					}
					line += textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			return line;
		}

		/// <summary>
		/// Inverse of ToVisibleOffset. Example: with a range 10 to 20, visible offset 15 becomes 25
		/// because the range starts before 15.
		/// </summary>
		internal int ToActualOffset(int a)
		{
			int value = a;
			if (this.IsCollapsedRangeAdjustmentEnabled)
			{
				ITextSnapshot currentSnapshot = this.View.CurrentSnapshot;
				int count = this.collapsedRanges.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = this.collapsedRanges[i].Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= value)
					{
						break;
					}
					value += textSnapshotRange.AbsoluteLength;
				}
			}
			return value;
		}

		internal void NotifySnapshotChanged(EditorSnapshotChangedEventArgs a)
		{
			this.InvalidateMetrics();
			TextSnapshotRange changedSnapshotRange = a.ChangedSnapshotRange;
			if (!changedSnapshotRange.IsDeleted)
			{
				this.UpdateCollapsedRanges(a.ChangedSnapshotRange);
			}
		}

		/// <summary>
		/// Ranges belong to one document, so a new document clears them, resets version tracking
		/// and rebuilds from its whole snapshot; a null document leaves the list empty.
		/// </summary>
		private void OnViewDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
		{
			this.lastUpdatedVersion = 0;
			this.InvalidateMetrics();
			this.collapsedRanges.Clear();
			if (e.NewValue != null)
			{
				this.UpdateCollapsedRanges(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
			}
		}

		private void OnTagAggregatorTagsChanged(object sender, TagsChangedEventArgs e)
		{
			this.InvalidateMetrics();
			this.UpdateCollapsedRanges(e.SnapshotRange);
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void OnViewClosed(object A_0, EventArgs A_1)
		{
			this.Close();
		}

		/// <summary>
		/// Computes visible length, line count and last-line length, then records the snapshot
		/// version. Example: 100 characters in 10 lines with one 20-character range over 3 lines
		/// gives 80 characters and 8 lines.
		/// </summary>
		private void UpdateMetrics()
		{
			ITextSnapshot currentSnapshot = this.View.CurrentSnapshot;
			int num = currentSnapshot.Length;
			int num2 = currentSnapshot.Lines.Count;
			if (this.IsCollapsedRangeAdjustmentEnabled)
			{
				// Walking back from the last range, each range reaching the last line is
				// subtracted from it, and one starting on an earlier line moves the line start
				// back to that line, since the collapse joins those lines.
				int startOffset = currentSnapshot.Lines[num2 - 1].StartOffset;
				int num3 = 0;
				for (int num4 = this.collapsedRanges.Count - 1; num4 >= 0; num4--)
				{
					TextSnapshotRange textSnapshotRange = this.collapsedRanges[num4].Translate(currentSnapshot);
					if (textSnapshotRange.EndOffset < startOffset)
					{
						break;
					}
					num3 += textSnapshotRange.AbsoluteLength;
					if (textSnapshotRange.StartOffset < startOffset)
					{
						int num6 = currentSnapshot.Lines.IndexOf(textSnapshotRange.StartOffset);
						if (num6 != -1)
						{
							startOffset = currentSnapshot.Lines[num6].StartOffset;
						}
					}
				}
				this.visibleLastLineLength = Math.Max(0, num - startOffset - num3);
				for (int num7 = this.collapsedRanges.Count - 1; num7 >= 0; num7--)
				{
					TextSnapshotRange textSnapshotRange2 = this.collapsedRanges[num7].Translate(currentSnapshot);
					num -= textSnapshotRange2.AbsoluteLength;
					num2 -= textSnapshotRange2.PositionRange.Lines - 1;
				}
			}
			else
			{
				this.visibleLastLineLength = currentSnapshot.Lines[num2 - 1].Length;
			}
			this.visibleTextLength = Math.Max(0, num);
			this.visibleLineCount = Math.Max(0, num2);
			this.metricsVersion = currentSnapshot.Version.Number;
		}

		/// <summary>
		/// Fetches tags only within the normalized range, drops zero-length ones and raises
		/// RegionsChanged, while still holding the lock, only when the merge reports a changed
		/// span.
		/// </summary>
		private void UpdateCollapsedRanges(TextSnapshotRange A_0)
		{
			A_0 = this.NormalizeRange(A_0);
			if (A_0.IsDeleted)
			{
				return;
			}
			lock (this.collapsedRanges)
			{
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tags = this.tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[1] { A_0 }), this.View);
				List<TextSnapshotRange> list = new List<TextSnapshotRange>();
				if (tags != null)
				{
					foreach (TagSnapshotRange<ICollapsedRegionTag> item in tags)
					{
						if (!item.SnapshotRange.IsZeroLength)
						{
							list.Add(item.SnapshotRange);
						}
					}
				}
				NormalizedTextSnapshotRangeCollection textSnapshotRanges = new NormalizedTextSnapshotRangeCollection(list, false);
				TextSnapshotRange arg = this.collapsedRanges.Update(A_0, textSnapshotRanges);
				if (!arg.IsDeleted)
				{
					this.OnRegionsChanged(new TextSnapshotRangeEventArgs(arg));
				}
			}
		}

		/// <summary>
		/// When false, the actual-coordinate conversions return their input, the visible ones only
		/// clamp at 0, and metrics use the raw snapshot.
		/// </summary>
		private bool IsCollapsedRangeAdjustmentEnabled
		{
			get
			{
				if (this.View == null)
				{
					return false;
				}
				return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
			}
		}

		/// <summary>
		/// Runs OnClosed only on the first call; afterwards lookups return no ranges.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close()
		{
			if (this.state.IsSet(ManagerStates.IsActive))
			{
				this.state.Set(ManagerStates.IsActive, false);
				this.OnClosed();
			}
		}

		/// <summary>
		/// The index found last time is tried first, which is cheap when lookups repeat inside the
		/// same range; otherwise a binary search runs.
		/// </summary>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset A_0)
		{
			if (!this.state.IsSet(ManagerStates.IsActive))
			{
				return TextSnapshotRange.Deleted;
			}
			lock (this.collapsedRanges)
			{
				if (this.collapsedRanges.Count > 0)
				{
					// The bound check matters because searches remove deleted ranges and can
					// shrink the list below the cached index.
					if (this.lastFoundIndex < this.collapsedRanges.Count && this.collapsedRanges[this.lastFoundIndex].Document == A_0.Snapshot.Document)
					{
						TextSnapshotRange textSnapshotRange = this.collapsedRanges[this.lastFoundIndex].Translate(A_0.Snapshot);
						if (textSnapshotRange.Contains(A_0.Offset))
						{
							return textSnapshotRange;
						}
					}
					int num2 = this.collapsedRanges.BinarySearch(A_0);
					if (num2 >= 0)
					{
						this.lastFoundIndex = num2;
						return this.collapsedRanges[num2].Translate(A_0.Snapshot);
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Returns null when closed, empty or nothing overlaps; the scan starts at the range
		/// containing the start offset, or the next one, skips deleted ranges and stops at the
		/// first one that no longer overlaps.
		/// </summary>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange A_0)
		{
			if (!this.state.IsSet(ManagerStates.IsActive))
			{
				return null;
			}
			lock (this.collapsedRanges)
			{
				if (this.collapsedRanges.Count <= 0)
				{
					return null;
				}
				int num3 = this.collapsedRanges.BinarySearch(new TextSnapshotOffset(A_0.Snapshot, A_0.StartOffset));
				if (num3 < 0)
				{
					num3 = ~num3;
				}
				if (num3 >= this.collapsedRanges.Count)
				{
					return null;
				}
				List<TextSnapshotRange> list = null;
				for (; num3 < this.collapsedRanges.Count; num3++)
				{
					TextSnapshotRange textSnapshotRange = this.collapsedRanges[num3].Translate(A_0.Snapshot);
					if (textSnapshotRange.IsDeleted)
					{
						continue;
					}
					if (!textSnapshotRange.OverlapsWith(A_0))
					{
						break;
					}
					if (list == null)
					{
						list = new List<TextSnapshotRange>();
					}
					list.Add(textSnapshotRange);
				}
				if (list == null)
				{
					return null;
				}
				return new NormalizedTextSnapshotRangeCollection(list, false);
			}
		}

		/// <summary>
		/// Moves an offset inside a range, other than at its start, to the range end when A_1 is
		/// true or its start otherwise. Example: with a range 10 to 20, offset 15 gives 20 or 10,
		/// while 10 stays unchanged.
		/// </summary>
		public int GetVisibleOffset(TextSnapshotOffset A_0, bool A_1)
		{
			int num = A_0.Offset;
			TextSnapshotRange collapsedRange = this.GetCollapsedRange(A_0);
			if (!collapsedRange.IsDeleted && collapsedRange.StartOffset != num)
			{
				num = A_1 ? collapsedRange.EndOffset : collapsedRange.StartOffset;
			}
			return num;
		}

		/// <summary>
		/// Detaches both handlers and disposes the tag aggregator; Close calls this once.
		/// </summary>
		protected virtual void OnClosed()
		{
			this.View.SyntaxEditor.DocumentChanged -= OnViewDocumentChanged;
			this.tagAggregator.TagsChanged -= OnTagAggregatorTagsChanged;
			this.tagAggregator.Dispose();
		}

		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs A_0)
		{
			// Copying the delegate first keeps it from becoming null between the check and the
			// call if a handler is removed on another thread.
			EventHandler<TextSnapshotRangeEventArgs> eventHandler = this.RegionsChanged;
			if (eventHandler != null)
			{
				eventHandler(this, A_0);
			}
		}

		public ITextView View
		{
			get
			{
				return this.view;
			}
			private set
			{
				this.view = value;
			}
		}
	}
}
