/*
 * Tracks which parts of a text view are collapsed, stored as an ordered list of version-tracked
 * ranges, and answers which range hides a given offset and how many characters and lines stay
 * visible. The constructor subscribes to collapsed-region tag changes and to document swaps. Each
 * of these calls UpdateRegions, which reads the tags over the affected span, merges them into TQv
 * through qd1 and raises RegionsChanged with the span that changed. Visible length and line count
 * are cached, dropped on every change and rebuilt on the next read. UpdateRegions and both lookup
 * methods lock the TQv instance, and after Close the lookups return Deleted or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	internal partial class Qcd : ICollapsedRegionManager
	{
		/// <summary>
		/// Bit set of YQj values; IsSet is true only when every bit of the given mask is present.
		/// </summary>
		private class StateFlags
		{
			private YQj flags;

			internal bool IsSet(YQj flag)
			{
				return (flags & flag) == flag;
			}

			internal void Set(YQj flag, bool value)
			{
				if (value)
				{
					flags |= flag;
					return;
				}
				// Clearing removes every bit of the mask, not just one.
				flags &= ~flag;
			}
		}

		/// <summary>
		/// Ordered list of collapsed ranges; Nd0's binary search and the early breaks in Qcd's
		/// mapping loops depend on the order that qd1 keeps.
		/// </summary>
		[DefaultMember("Item")]
		public class TQv
		{
			private List<ITextVersionRange> ranges;

			/// <summary>
			/// Binary search for the range containing the offset; returns its index, or the bitwise
			/// complement of the insertion point. Example: ranges [10,20) and [30,40), offset 25:
			/// mid 0 ends at 20, so num becomes 1; mid 1 ends at 40, so num2 becomes 0; [10,20)
			/// does not end past 25, so the result is ~1, which is -2.
			/// </summary>
			public int Nd0(TextSnapshotOffset a)
			{
				int num = 0;
				int num2 = ranges.Count - 1;
				while (num <= num2)
				{
					int num3 = (num + num2) / 2;
					// A range from another document is treated like a deleted one and is dropped
					// during the search.
					TextSnapshotRange textSnapshotRange = ((ranges[num3].Document == a.Snapshot.Document) ? ranges[num3].Translate(a.Snapshot) : TextSnapshotRange.Deleted);
					if (textSnapshotRange.IsDeleted)
					{
						// The removal shifts later items down, so num2 is lowered to keep the
						// upper bound on the same last element.
						ranges.RemoveAt(num3);
						num2--;
						continue;
					}
					if (textSnapshotRange.Contains(a.Offset))
					{
						return num3;
					}
					if (textSnapshotRange.EndOffset > a.Offset)
					{
						num2 = num3 - 1;
					}
					else
					{
						num = num3 + 1;
					}
				}
				// num2 now points at the last range that starts before the offset; if that range
				// reaches past the offset, its own index is complemented.
				if (num2 >= 0)
				{
					TextSnapshotRange textSnapshotRange2 = ranges[num2].Translate(a.Snapshot);
					if (textSnapshotRange2.EndOffset > a.Offset)
					{
						return ~num2;
					}
					return ~(num2 + 1);
				}
				// -1 equals ~0, so callers that apply ~ get insertion point 0.
				return -1;
			}

			public int Count
			{
				get
				{
					return ranges.Count;
				}
			}

			/// <summary>
			/// Replaces the stored ranges inside region a with the normalized ranges in e and
			/// returns the span covering every range added or removed. Example: stored [10,20) and
			/// [30,40), a [0,50), e [10,20) and [32,40): the equal pair is skipped, [30,40) is
			/// removed, and [32,40) is inserted by the last loop. The result is [30,40).
			/// </summary>
			public TextSnapshotRange qd1(TextSnapshotRange a, NormalizedTextSnapshotRangeCollection e)
			{
				int num = int.MaxValue;
				int num2 = 0;
				// Widening a to cover e keeps every new range inside the region being refreshed.
				int startOffset = Math.Min(a.StartOffset, (e.Count > 0) ? e[0].StartOffset : a.StartOffset);
				int endOffset = Math.Max(a.EndOffset, (e.Count > 0) ? e[e.Count - 1].EndOffset : a.EndOffset);
				a = new TextSnapshotRange(a.Snapshot, startOffset, endOffset);
				int num3 = Nd0(new TextSnapshotOffset(a.Snapshot, a.StartOffset));
				if (num3 < 0)
				{
					num3 = ~num3;
				}
				int num4 = 0;
				while (num3 < ranges.Count && num4 < e.Count)
				{
					TextSnapshotRange textSnapshotRange = ranges[num3].Translate(a.Snapshot);
					TextSnapshotRange textSnapshotRange2 = e[num4];
					if (textSnapshotRange.IsDeleted)
					{
						ranges.RemoveAt(num3);
						continue;
					}
					// Stored ranges starting at or after the region's end lie outside the refresh
					// and stay untouched.
					if (textSnapshotRange.StartOffset >= a.EndOffset)
					{
						break;
					}
					// With the same start but a different end, the stored range is removed and the
					// span covers both ends; the new range is inserted on a later pass.
					if (textSnapshotRange.StartOffset == textSnapshotRange2.StartOffset)
					{
						if (textSnapshotRange.EndOffset == textSnapshotRange2.EndOffset)
						{
							num3++;
							num4++;
						}
						else if (textSnapshotRange.EndOffset >= textSnapshotRange2.EndOffset)
						{
							num = Math.Min(num, textSnapshotRange2.EndOffset);
							num2 = Math.Max(num2, textSnapshotRange.EndOffset);
							ranges.RemoveAt(num3);
						}
						else
						{
							num = Math.Min(num, textSnapshotRange.EndOffset);
							num2 = Math.Max(num2, textSnapshotRange2.EndOffset);
							ranges.RemoveAt(num3);
						}
					}
					else if (textSnapshotRange.StartOffset >= textSnapshotRange2.EndOffset)
					{
						num = Math.Min(num, textSnapshotRange2.StartOffset);
						num2 = Math.Max(num2, textSnapshotRange2.EndOffset);
						num4++;
						ranges.Insert(num3++, textSnapshotRange2.ToVersionRange((TextRangeTrackingModes)12));
					}
					else
					{
						// Any other stored range in the region has no exact match and is removed.
						num = Math.Min(num, textSnapshotRange.StartOffset);
						num2 = Math.Max(num2, textSnapshotRange.EndOffset);
						ranges.RemoveAt(num3);
					}
				}
				// Stored ranges left in the region have no counterpart in e and are removed;
				// deleted ones do not widen the span.
				while (num3 < ranges.Count)
				{
					TextSnapshotRange textSnapshotRange3 = ranges[num3].Translate(a.Snapshot);
					if (!textSnapshotRange3.IsDeleted)
					{
						if (textSnapshotRange3.StartOffset >= a.EndOffset)
						{
							break;
						}
						num = Math.Min(num, textSnapshotRange3.StartOffset);
						num2 = Math.Max(num2, textSnapshotRange3.EndOffset);
					}
					ranges.RemoveAt(num3);
				}
				// New ranges left after the stored ones are appended in order.
				while (num4 < e.Count)
				{
					num = Math.Min(num, e[num4].StartOffset);
					num2 = Math.Max(num2, e[num4].EndOffset);
					ranges.Insert(num3++, e[num4++].ToVersionRange((TextRangeTrackingModes)12));
				}
				// num still at MaxValue means no live range was inserted or removed.
				if (num == int.MaxValue)
				{
					return TextSnapshotRange.Deleted;
				}
				return new TextSnapshotRange(a.Snapshot, num, num2);
			}

			public void jdA()
			{
				ranges.Clear();
			}

			public ITextVersionRange fdR(int a)
			{
				return ranges[a];
			}

			public TQv()
			{
				ranges = new List<ITextVersionRange>();
			}
		}

		/// <summary>
		/// Index of the last hit in GetCollapsedRange, checked first on the next call.
		/// </summary>
		private int lastRangeIndex;

		private int visibleLength;

		private int visibleLineCount;

		/// <summary>
		/// Null means visibleLength and visibleLineCount are stale; only HasValue is checked.
		/// </summary>
		private int? countsVersion;

		private TQv collapsedRanges;

		private StateFlags flags;

		/// <summary>
		/// Highest snapshot version seen by TranslateToCurrent, reset to 0 when the document is
		/// replaced.
		/// </summary>
		private int lastVersionNumber;

		private ITagAggregator<ICollapsedRegionTag> tagAggregator;

		private EventHandler<TextSnapshotRangeEventArgs> regionsChanged;

		private ITextView view;

		public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged
		{
			add
			{
				// Compare-exchange loop that retries when another thread changed the field between
				// the read and the write, so a concurrent subscription is not lost.
				EventHandler<TextSnapshotRangeEventArgs> eventHandler = regionsChanged;
				EventHandler<TextSnapshotRangeEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<TextSnapshotRangeEventArgs> value2 = (EventHandler<TextSnapshotRangeEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref regionsChanged, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<TextSnapshotRangeEventArgs> eventHandler = regionsChanged;
				EventHandler<TextSnapshotRangeEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<TextSnapshotRangeEventArgs> value2 = (EventHandler<TextSnapshotRangeEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref regionsChanged, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public Qcd(ITextView textView)
		{
			if (textView == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(366));
			}
			// TQv and the flags must exist before UpdateRegions locks and merges, and the
			// aggregator before UpdateRegions queries tags.
			collapsedRanges = new TQv();
			flags = new StateFlags();
			SetView(textView);
			flags.Set(YQj.doi, true);
			tagAggregator = textView.CreateTagAggregator<ICollapsedRegionTag>();
			((ITagAggregatorBase)tagAggregator).TagsChanged += OnTagsChanged;
			textView.SyntaxEditor.DocumentChanged += OnDocumentChanged;
			// The first pass over the whole snapshot fills the list.
			UpdateRegions(textView.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// A range older than the newest version already seen is moved to the document's current
		/// snapshot. It becomes Deleted when the current version is not newer than the range's
		/// version. A null snapshot counts as version 0.
		/// </summary>
		private TextSnapshotRange TranslateToCurrent(TextSnapshotRange a)
		{
			if (a.IsDeleted)
			{
				return a;
			}
			ITextSnapshot snapshot = a.Snapshot;
			int num = ((snapshot != null) ? snapshot.Version.Number : 0);
			if (num < lastVersionNumber)
			{
				if (num >= a.Snapshot.Document.CurrentSnapshot.Version.Number)
				{
					return TextSnapshotRange.Deleted;
				}
				a = a.TranslateTo(a.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}
			lastVersionNumber = Math.Max(lastVersionNumber, num);
			return a;
		}

		/// <summary>
		/// Visible length in characters, rebuilt lazily; 0 when there is no view.
		/// </summary>
		internal int OpF()
		{
			if (tX0() != null)
			{
				if (!countsVersion.HasValue)
				{
					UpdateCounts();
				}
				return visibleLength;
			}
			return 0;
		}

		/// <summary>
		/// Visible line count, rebuilt lazily; 0 when there is no view.
		/// </summary>
		internal int zpD()
		{
			if (tX0() != null)
			{
				if (!countsVersion.HasValue)
				{
					UpdateCounts();
				}
				return visibleLineCount;
			}
			return 0;
		}

		private void InvalidateCounts()
		{
			countsVersion = null;
		}

		internal int qpz(int a)
		{
			int num = a;
			if (AdjustsForCollapsedRanges)
			{
				ITextSnapshot currentSnapshot = tX0().CurrentSnapshot;
				int num2 = currentSnapshot.PositionToOffset(new TextPosition(a, 0));
				int count = collapsedRanges.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges.fdR(i).Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= num2)
					{
						break;
					}
					num -= textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			return Math.Max(0, num);
		}

		/// <summary>
		/// Offset version of qpz: subtracts the length of each range starting before a. Example:
		/// range [100,150) with offset 200 gives 150.
		/// </summary>
		internal int cX5(int a)
		{
			int num = a;
			if (AdjustsForCollapsedRanges)
			{
				ITextSnapshot currentSnapshot = tX0().CurrentSnapshot;
				int count = collapsedRanges.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges.fdR(i).Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= a)
					{
						break;
					}
					num -= textSnapshotRange.AbsoluteLength;
				}
			}
			return Math.Max(0, num);
		}

		internal int uXc(int a)
		{
			int num = a;
			if (AdjustsForCollapsedRanges)
			{
				ITextSnapshot currentSnapshot = tX0().CurrentSnapshot;
				int count = collapsedRanges.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges.fdR(i).Translate(currentSnapshot);
					if (textSnapshotRange.StartPosition.Line >= num)
					{
						break;
					}
					num += textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			return num;
		}

		/// <summary>
		/// Inverse of cX5. Example: range [100,150) with visible offset 150 gives 200.
		/// </summary>
		internal int vXn(int a)
		{
			int num = a;
			if (AdjustsForCollapsedRanges)
			{
				ITextSnapshot currentSnapshot = tX0().CurrentSnapshot;
				int count = collapsedRanges.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges.fdR(i).Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= num)
					{
						break;
					}
					num += textSnapshotRange.AbsoluteLength;
				}
			}
			return num;
		}

		internal void RXQ(EditorSnapshotChangedEventArgs a)
		{
			// Counts are dropped even when the changed range is deleted and no region update runs.
			InvalidateCounts();
			TextSnapshotRange changedSnapshotRange = a.ChangedSnapshotRange;
			if (!changedSnapshotRange.IsDeleted)
			{
				UpdateRegions(a.ChangedSnapshotRange);
			}
		}

		private void OnDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
		{
			// Old ranges belong to the previous document, and the version reset stops the new
			// document's lower versions from being discarded by TranslateToCurrent.
			lastVersionNumber = 0;
			InvalidateCounts();
			collapsedRanges.jdA();
			if (e.NewValue != null)
			{
				UpdateRegions(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
			}
		}

		private void OnTagsChanged(object sender, TagsChangedEventArgs e)
		{
			InvalidateCounts();
			UpdateRegions(((TextSnapshotRangeEventArgs)e).SnapshotRange);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void OnViewClosed(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Example: 1000 characters and 50 lines, with one collapsed range of 200 characters over
		/// 10 lines, gives 800 and 41.
		/// </summary>
		private void UpdateCounts()
		{
			ITextSnapshot currentSnapshot = tX0().CurrentSnapshot;
			int num2 = currentSnapshot.Length;
			int num3 = ((ICollection)currentSnapshot.Lines).Count;
			if (AdjustsForCollapsedRanges)
			{
				int count = collapsedRanges.Count;
				for (int num4 = 0; num4 < count; num4++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges.fdR(num4).Translate(currentSnapshot);
					num2 -= textSnapshotRange.AbsoluteLength;
					num3 -= textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			visibleLength = Math.Max(0, num2);
			visibleLineCount = Math.Max(0, num3);
			countsVersion = currentSnapshot.Version.Number;
		}

		private void UpdateRegions(TextSnapshotRange a)
		{
			a = TranslateToCurrent(a);
			if (a.IsDeleted)
			{
				return;
			}
			lock (collapsedRanges)
			{
				// Tags are read for the translated span only, so ranges outside it are neither
				// added nor removed by qd1.
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tags = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { a }), tX0());
				List<TextSnapshotRange> list = new List<TextSnapshotRange>();
				if (tags != null)
				{
					foreach (TagSnapshotRange<ICollapsedRegionTag> current in tags)
					{
						// Zero-length tags hide nothing and are skipped.
						if (!current.SnapshotRange.IsZeroLength)
						{
							list.Add(current.SnapshotRange);
						}
					}
				}
				NormalizedTextSnapshotRangeCollection newRanges = new NormalizedTextSnapshotRangeCollection(list, false);
				TextSnapshotRange textSnapshotRange = collapsedRanges.qd1(a, newRanges);
				if (!textSnapshotRange.IsDeleted)
				{
					// Raised inside the lock, so handlers run while the lock is held.
					yzl(new TextSnapshotRangeEventArgs(textSnapshotRange));
				}
			}
		}

		/// <summary>
		/// The four mapping methods and UpdateCounts apply collapsed ranges only when this is true;
		/// otherwise the mappings return their input and the counts are the raw snapshot values.
		/// </summary>
		private bool AdjustsForCollapsedRanges
		{
			get
			{
				if (tX0() != null)
				{
					return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
				}
				return false;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close()
		{
			// A second call returns here, so OnClosed runs at most once.
			if (!flags.IsSet(YQj.doi))
			{
				return;
			}
			flags.Set(YQj.doi, false);
			OnClosed();
		}

		/// <summary>
		/// Returns the range containing the offset, or Deleted when closed or when no range
		/// contains it; only a search hit updates the cached index.
		/// </summary>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset a)
		{
			if (!flags.IsSet(YQj.doi))
			{
				return TextSnapshotRange.Deleted;
			}
			lock (collapsedRanges)
			{
				if (collapsedRanges.Count > 0)
				{
					// Repeated queries inside the same range skip the binary search.
					if (lastRangeIndex < collapsedRanges.Count && collapsedRanges.fdR(lastRangeIndex).Document == a.Snapshot.Document)
					{
						TextSnapshotRange textSnapshotRange = collapsedRanges.fdR(lastRangeIndex).Translate(a.Snapshot);
						if (textSnapshotRange.Contains(a.Offset))
						{
							return textSnapshotRange;
						}
					}
					int num = collapsedRanges.Nd0(a);
					if (num >= 0)
					{
						lastRangeIndex = num;
						return collapsedRanges.fdR(num).Translate(a.Snapshot);
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Starts at the range found by Nd0 at the start offset and collects ranges until the first
		/// one that does not overlap; returns null when closed or when none overlap.
		/// </summary>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange a)
		{
			if (!flags.IsSet(YQj.doi))
			{
				return null;
			}
			lock (collapsedRanges)
			{
				if (collapsedRanges.Count > 0)
				{
					int num = collapsedRanges.Nd0(new TextSnapshotOffset(a.Snapshot, a.StartOffset));
					if (num < 0)
					{
						num = ~num;
					}
					if (num < collapsedRanges.Count)
					{
						List<TextSnapshotRange> list = null;
						for (; num < collapsedRanges.Count; num++)
						{
							TextSnapshotRange textSnapshotRange = collapsedRanges.fdR(num).Translate(a.Snapshot);
							if (textSnapshotRange.IsDeleted)
							{
								continue;
							}
							if (!textSnapshotRange.OverlapsWith(a))
							{
								break;
							}
							if (list == null)
							{
								list = new List<TextSnapshotRange>();
							}
							list.Add(textSnapshotRange);
						}
						if (list != null)
						{
							return new NormalizedTextSnapshotRangeCollection(list, false);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Snaps an offset inside a collapsed range to its start or end. Example: [30,40) with
		/// offset 35 gives 40 when moveToEnd is set, else 30.
		/// </summary>
		public int GetVisibleOffset(TextSnapshotOffset a, bool moveToEnd)
		{
			int num = a.Offset;
			TextSnapshotRange collapsedRange = GetCollapsedRange(a);
			if (!collapsedRange.IsDeleted)
			{
				num = (moveToEnd ? collapsedRange.EndOffset : collapsedRange.StartOffset);
			}
			return num;
		}

		/// <summary>
		/// Reads the view through tX0, so the view must still be set; unsubscribes both handlers
		/// and disposes the aggregator.
		/// </summary>
		protected virtual void OnClosed()
		{
			tX0().SyntaxEditor.DocumentChanged -= OnDocumentChanged;
			((ITagAggregatorBase)tagAggregator).TagsChanged -= OnTagsChanged;
			((IDisposable)tagAggregator).Dispose();
		}

		protected virtual void yzl(TextSnapshotRangeEventArgs a)
		{
			// Copying to a local keeps a concurrent unsubscribe from clearing the delegate between
			// the null check and the call.
			EventHandler<TextSnapshotRangeEventArgs> eventHandler = regionsChanged;
			if (eventHandler != null)
			{
				eventHandler(this, a);
			}
		}

		public ITextView tX0()
		{
			return view;
		}

		private void SetView(ITextView value)
		{
			view = value;
		}
	}
}
