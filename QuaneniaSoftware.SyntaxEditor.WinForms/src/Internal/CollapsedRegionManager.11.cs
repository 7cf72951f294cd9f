/*
 * Tracks the collapsed regions of one text view and converts offsets and line numbers between the
 * full document and what stays visible once those regions are hidden. Collapsed-region tags come
 * from a tag aggregator. They are re-queried for the affected span when tags change, when the
 * snapshot changes, or when the editor's document is replaced. The results are merged into a
 * RangeCollection of tracked version ranges, and RegionsChanged is raised with the span that
 * changed. Visible-length and line-count metrics are computed lazily and cached until the next
 * change clears them. After Close, the handlers are detached and the collapsed-range queries
 * return deleted or null results.
 */
namespace QuaneniaSoftware.Internal
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using QuaneniaSoftware.Text;
  using QuaneniaSoftware.Text.Tagging;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

  internal class CollapsedRegionManager : ICollapsedRegionManager
  {
    /// <summary>
    /// Bit flags kept by FlagSet; IsOpen is cleared once by Close and is checked by the public
    /// queries.
    /// </summary>
    private enum StateFlag
    {
      IsOpen = 1
    }

    private class FlagSet
    {
      private StateFlag flags;

      public FlagSet()
      {
        RuntimeInitializer.Initialize();
      }

      /// <summary>
      /// True only when every bit of the given flag is set.
      /// </summary>
      internal bool IsSet(StateFlag flag)
      {
        return (flags & flag) == flag;
      }

      internal void Set(StateFlag flag, bool value)
      {
        if (value)
        {
          flags |= flag;
          return;
        }
        flags &= ~flag;
      }
    }

    /// <summary>
    /// Holds tracked ranges in offset order, which FindIndex's binary search and Merge's single
    /// forward walk both rely on. Stored ranges are translated to the requested snapshot on each
    /// access, so they follow later edits.
    /// </summary>
    public class RangeCollection
    {
      /// <summary>
      /// Tracking modes given to every range that Merge inserts.
      /// </summary>
      private const TextRangeTrackingModes RegionTrackingModes = (TextRangeTrackingModes)12;

      private List<ITextVersionRange> items;

      public RangeCollection()
      {
        RuntimeInitializer.Initialize();
        items = new List<ITextVersionRange>();
      }

      public int Count
      {
        get
        {
          return items.Count;
        }
      }

      public ITextVersionRange this[int index]
      {
        get
        {
          return items[index];
        }
      }

      /// <summary>
      /// Binary search that returns the index of the range containing the offset, or the bitwise
      /// complement of the index where a range starting there would be inserted. Example with
      /// ranges [10,20) and [30,40) and offset 25: the first probe moves low to 1, the second moves
      /// high to 0, and items[0] ends at or before 25, so the result is ~1, which is -2.
      /// </summary>
      public int FindIndex(TextSnapshotOffset offset)
      {
        int low = 0;
        int high = items.Count - 1;
        while (low <= high)
        {
          int middle = (low + high) / 2;
          // Ranges from a different document stay Deleted and are removed below, like ranges
          // erased by edits.
          TextSnapshotRange range = TextSnapshotRange.Deleted;
          if (items[middle].Document == offset.Snapshot.Document)
          {
            range = items[middle].Translate(offset.Snapshot);
          }
          if (range.IsDeleted)
          {
            // The list shrinks under the search, so high is lowered to keep the window inside it.
            items.RemoveAt(middle);
            high--;
            continue;
          }
          if (range.Contains(offset.Offset))
          {
            return middle;
          }
          if (range.EndOffset <= offset.Offset)
          {
            low = middle + 1;
          }
          else
          {
            high = middle - 1;
          }
        }
        // Covers an offset before every range; -1 is also ~0, which means insert at index 0.
        if (high < 0)
        {
          return -1;
        }
        TextSnapshotRange last = items[high].Translate(offset.Snapshot);
        if (last.EndOffset <= offset.Offset)
        {
          return ~(high + 1);
        }
        return ~high;
      }

      /// <summary>
      /// Replaces the stored ranges that fall inside a with the normalized ranges in e. It returns
      /// the smallest span covering every range added, removed or resized, or Deleted when nothing
      /// changed.
      /// </summary>
      public TextSnapshotRange Merge(TextSnapshotRange a, NormalizedTextSnapshotRangeCollection e)
      {
        int num = int.MaxValue;
        int num2 = 0;
        // Widens a so that it covers every new range, even one that reaches past the requested
        // span.
        a = new TextSnapshotRange(a.Snapshot, Math.Min(a.StartOffset, (e.Count > 0) ? e[0].StartOffset : a.StartOffset), Math.Max(a.EndOffset, (e.Count > 0) ? e[e.Count - 1].EndOffset : a.EndOffset));
        int num3 = FindIndex(new TextSnapshotOffset(a.Snapshot, a.StartOffset));
        if (num3 < 0)
        {
          num3 = ~num3;
        }
        int i = 0;
        while (num3 < items.Count && i < e.Count)
        {
          TextSnapshotRange obj = items[num3].Translate(a.Snapshot);
          TextSnapshotRange cmD = e[i];
          if (obj.IsDeleted)
          {
            items.RemoveAt(num3);
            continue;
          }
          if (obj.StartOffset >= a.EndOffset)
          {
            break;
          }
          // When a stored range and a new range start together and end together, both are kept as
          // they are. When only the ends differ, the stored range is dropped, the new one is
          // inserted on a later pass, and only the span between the two ends is reported. Example:
          // stored [10,20) and new [10,25) report 20..25.
          if (obj.StartOffset == cmD.StartOffset)
          {
            if (obj.EndOffset == cmD.EndOffset)
            {
              num3++;
              i++;
              continue;
            }
            if (obj.EndOffset < cmD.EndOffset)
            {
              num = Math.Min(num, obj.EndOffset);
              num2 = Math.Max(num2, cmD.EndOffset);
            }
            else
            {
              num = Math.Min(num, cmD.EndOffset);
              num2 = Math.Max(num2, obj.EndOffset);
            }
            items.RemoveAt(num3);
            continue;
          }
          // A stored range that starts before the new range ends, but not with it, overlaps or
          // precedes it, so the stored range is dropped and reported in full.
          if (obj.StartOffset < cmD.EndOffset)
          {
            num = Math.Min(num, obj.StartOffset);
            num2 = Math.Max(num2, obj.EndOffset);
            items.RemoveAt(num3);
            continue;
          }
          // The stored range starts at or after the end of the new range, so the new range is
          // inserted ahead of it.
          num = Math.Min(num, cmD.StartOffset);
          num2 = Math.Max(num2, cmD.EndOffset);
          i++;
          items.Insert(num3++, cmD.ToVersionRange(RegionTrackingModes));
        }
        // Stored ranges still inside a that were not matched by any new range are removed and
        // reported.
        for (; num3 < items.Count; items.RemoveAt(num3))
        {
          TextSnapshotRange obj2 = items[num3].Translate(a.Snapshot);
          if (!obj2.IsDeleted && obj2.StartOffset >= a.EndOffset)
          {
            break;
          }
          if (!obj2.IsDeleted)
          {
            num = Math.Min(num, obj2.StartOffset);
            num2 = Math.Max(num2, obj2.EndOffset);
          }
        }
        // New ranges left over after the stored list runs out are appended in order.
        for (; i < e.Count; items.Insert(num3++, e[i++].ToVersionRange(RegionTrackingModes)))
        {
          num = Math.Min(num, e[i].StartOffset);
          num2 = Math.Max(num2, e[i].EndOffset);
        }
        // int.MaxValue is the sentinel that means nothing was recorded.
        if (num != int.MaxValue)
        {
          return new TextSnapshotRange(a.Snapshot, num, num2);
        }
        return TextSnapshotRange.Deleted;
      }

      public void Clear()
      {
        items.Clear();
      }
    }

    /// <summary>
    /// Index of the last GetCollapsedRange hit, tried before a binary search.
    /// </summary>
    private int lastFoundIndex;
    private int visibleLength;
    private int lastLineVisibleLength;
    private int visibleLineCount;
    /// <summary>
    /// Null when the cached metrics are stale. Otherwise it holds the snapshot version they were
    /// computed from.
    /// </summary>
    private int? metricsVersion;
    private RangeCollection ranges;
    private FlagSet flags;
    /// <summary>
    /// Snapshot version last seen by TranslateToCurrent, reset to 0 when the document changes.
    /// </summary>
    private int lastVersionNumber;
    private ITagAggregator<ICollapsedRegionTag> tagAggregator;

    private ITextView view;

    public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

    /// <summary>
    /// Creates the collections before checking a, subscribes to tag and document changes, and then
    /// scans the whole current snapshot once.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public CollapsedRegionManager(ITextView a)
    {
      RuntimeInitializer.Initialize();
      ranges = new RangeCollection();
      flags = new FlagSet();
      if (a == null)
      {
        throw new ArgumentNullException(EncodedStrings.Get(366));
      }
      View = a;
      flags.Set(StateFlag.IsOpen, true);
      tagAggregator = a.CreateTagAggregator<ICollapsedRegionTag>();
      tagAggregator.TagsChanged += OnTagsChanged;
      a.SyntaxEditor.DocumentChanged += OnDocumentChanged;
      UpdateRegions(a.CurrentSnapshot.SnapshotRange);
    }

    /// <summary>
    /// Moves a range from an older snapshot than the last one handled onto the document's current
    /// snapshot. If that snapshot is not newer, it returns Deleted.
    /// </summary>
    private TextSnapshotRange TranslateToCurrent(TextSnapshotRange a)
    {
      if (a.IsDeleted)
      {
        return a;
      }
      ITextSnapshot snapshot = a.Snapshot;
      int num = (snapshot != null) ? snapshot.Version.Number : 0;
      if (num < lastVersionNumber)
      {
        if (num >= a.Snapshot.Document.CurrentSnapshot.Version.Number)
        {
          return TextSnapshotRange.Deleted;
        }
        a = a.TranslateTo(a.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
      }
      lastVersionNumber = num;
      return a;
    }

    /// <summary>
    /// Each of these getters returns 0 without a view and recomputes the cached metrics only when
    /// ClearMetrics has invalidated them.
    /// </summary>
    internal int GetVisibleLength()
    {
      if (View == null)
      {
        return 0;
      }
      if (metricsVersion == null)
      {
        UpdateMetrics();
      }
      return visibleLength;
    }

    internal int GetLastLineVisibleLength()
    {
      if (View == null)
      {
        return 0;
      }
      if (metricsVersion == null)
      {
        UpdateMetrics();
      }
      return lastLineVisibleLength;
    }

    internal int GetVisibleLineCount()
    {
      if (View == null)
      {
        return 0;
      }
      if (metricsVersion == null)
      {
        UpdateMetrics();
      }
      return visibleLineCount;
    }

    private void ClearMetrics()
    {
      metricsVersion = null;
    }

    internal int ToVisibleLine(int a)
    {
      int val = a;
      if (IsCollapsedRangeAdjustmentEnabled)
      {
        ITextSnapshot text = View.CurrentSnapshot;
        int num3 = text.PositionToOffset(new TextPosition(a, 0, false));
        int num4 = ranges.Count;
        for (int i = 0; i < num4; i++)
        {
          TextSnapshotRange obj = ranges[i].Translate(text);
          if (obj.StartOffset >= num3)
          {
            break;
          }
          val -= obj.PositionRange.Lines - 1;
        }
      }
      return Math.Max(0, val);
    }

    /// <summary>
    /// Subtracts the full length of every collapsed range starting before a. Example: offset 100
    /// after [20,50) gives 70.
    /// </summary>
    internal int ToVisibleOffset(int a)
    {
      int val = a;
      if (IsCollapsedRangeAdjustmentEnabled)
      {
        ITextSnapshot text = View.CurrentSnapshot;
        int num = ranges.Count;
        for (int i = 0; i < num; i++)
        {
          TextSnapshotRange obj = ranges[i].Translate(text);
          if (obj.StartOffset >= a)
          {
            break;
          }
          val -= obj.AbsoluteLength;
        }
      }
      return Math.Max(0, val);
    }

    internal int ToActualLine(int a)
    {
      int num = a;
      if (IsCollapsedRangeAdjustmentEnabled)
      {
        ITextSnapshot text = View.CurrentSnapshot;
        int count = ranges.Count;
        for (int i = 0; i < count; i++)
        {
          TextSnapshotRange val = ranges[i].Translate(text);
          if (val.StartPosition.Line >= num)
          {
            break;
          }
          num += val.PositionRange.Lines - 1;
        }
      }
      return num;
    }

    /// <summary>
    /// Inverse of ToVisibleOffset, comparing each range with the running, already-expanded offset.
    /// </summary>
    internal int ToActualOffset(int a)
    {
      int val = a;
      if (IsCollapsedRangeAdjustmentEnabled)
      {
        ITextSnapshot text = View.CurrentSnapshot;
        int num3 = ranges.Count;
        for (int i = 0; i < num3; i++)
        {
          TextSnapshotRange val2 = ranges[i].Translate(text);
          if (val2.StartOffset >= val)
          {
            break;
          }
          val += val2.AbsoluteLength;
        }
      }
      return val;
    }

    internal void NotifySnapshotChanged(EditorSnapshotChangedEventArgs a)
    {
      ClearMetrics();
      TextSnapshotRange val = a.ChangedSnapshotRange;
      if (!val.IsDeleted)
      {
        UpdateRegions(a.ChangedSnapshotRange);
      }
    }

    /// <summary>
    /// Stored ranges belong to the old document, so they are all discarded and version tracking
    /// restarts before the new document is scanned.
    /// </summary>
    private void OnDocumentChanged(object a, EditorDocumentChangedEventArgs e)
    {
      lastVersionNumber = 0;
      ClearMetrics();
      ranges.Clear();
      if (e.NewValue != null)
      {
        UpdateRegions(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
      }
    }

    private void OnTagsChanged(object a, TagsChangedEventArgs e)
    {
      ClearMetrics();
      UpdateRegions(e.SnapshotRange);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    private void OnViewClosed(object a, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// The first loop walks back from the last range to find how much of the final line is hidden.
    /// A range that begins on an earlier line pulls the visible last line's start back to that
    /// line. Example: last line at 100, length 130, and range [90,110) on a line starting at 80
    /// give 130-80-20=30. The second loop subtracts every range's length and hidden lines from the
    /// totals.
    /// </summary>
    private void UpdateMetrics()
    {
      ITextSnapshot text = View.CurrentSnapshot;
      int length = text.Length;
      int lineCount = ((ICollection)text.Lines).Count;
      if (IsCollapsedRangeAdjustmentEnabled)
      {
        int lastLineStartOffset = text.Lines[lineCount - 1].StartOffset;
        int collapsedLength = 0;
        for (int i = ranges.Count - 1; i >= 0; i--)
        {
          TextSnapshotRange range = ranges[i].Translate(text);
          // Ranges ending before the current last-line start cannot affect the last line, and
          // earlier ones end earlier still.
          if (range.EndOffset < lastLineStartOffset)
          {
            break;
          }
          collapsedLength += range.AbsoluteLength;
          if (range.StartOffset < lastLineStartOffset)
          {
            int lineIndex = text.Lines.IndexOf(range.StartOffset);
            if (lineIndex != -1)
            {
              lastLineStartOffset = text.Lines[lineIndex].StartOffset;
            }
          }
        }
        lastLineVisibleLength = Math.Max(0, length - lastLineStartOffset - collapsedLength);
        for (int i = ranges.Count - 1; i >= 0; i--)
        {
          TextSnapshotRange range = ranges[i].Translate(text);
          length -= range.AbsoluteLength;
          lineCount -= range.PositionRange.Lines - 1;
        }
      }
      else
      {
        lastLineVisibleLength = text.Lines[lineCount - 1].Length;
      }
      visibleLength = Math.Max(0, length);
      visibleLineCount = Math.Max(0, lineCount);
      // A non-null version marks the cache as valid.
      metricsVersion = text.Version.Number;
    }

    /// <summary>
    /// Re-reads the tags for one span, drops zero-length regions, and merges the rest into the
    /// stored ranges under the lock shared with the queries. RegionsChanged is raised only when
    /// Merge reports a change, and it is raised while the lock is still held.
    /// </summary>
    private void UpdateRegions(TextSnapshotRange a)
    {
      a = TranslateToCurrent(a);
      if (a.IsDeleted)
      {
        return;
      }
      lock (ranges)
      {
        IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tags = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[1] { a }), View);
        List<TextSnapshotRange> list = new List<TextSnapshotRange>();
        if (tags != null)
        {
          foreach (TagSnapshotRange<ICollapsedRegionTag> item in tags)
          {
            TextSnapshotRange snapshotRange = item.SnapshotRange;
            if (!snapshotRange.IsZeroLength)
            {
              list.Add(item.SnapshotRange);
            }
          }
        }
        NormalizedTextSnapshotRangeCollection newRanges = new NormalizedTextSnapshotRangeCollection(list, false);
        TextSnapshotRange val = ranges.Merge(a, newRanges);
        if (!val.IsDeleted)
        {
          OnRegionsChanged(new TextSnapshotRangeEventArgs(val));
        }
      }
    }

    /// <summary>
    /// The offset and line conversions and the collapsed metrics apply only when a view exists and
    /// the ExperimentalFeatures switch is on.
    /// </summary>
    private bool IsCollapsedRangeAdjustmentEnabled
    {
      get
      {
        if (View == null)
        {
          return false;
        }
        return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public void Close()
    {
      if (!flags.IsSet(StateFlag.IsOpen))
      {
        return;
      }
      flags.Set(StateFlag.IsOpen, false);
      OnClosed();
    }

    /// <summary>
    /// Returns the translated collapsed range containing the offset, or Deleted when the manager is
    /// closed, empty, or has no match. The cached index is checked first so that repeated lookups
    /// inside one region skip the search.
    /// </summary>
    public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset)
    {
      if (!flags.IsSet(StateFlag.IsOpen))
      {
        return TextSnapshotRange.Deleted;
      }
      lock (ranges)
      {
        if (ranges.Count <= 0)
        {
          return TextSnapshotRange.Deleted;
        }
        if (lastFoundIndex < ranges.Count && ranges[lastFoundIndex].Document == offset.Snapshot.Document)
        {
          TextSnapshotRange val = ranges[lastFoundIndex].Translate(offset.Snapshot);
          if (val.Contains(offset.Offset))
          {
            return val;
          }
        }
        int num3 = ranges.FindIndex(offset);
        if (num3 < 0)
        {
          return TextSnapshotRange.Deleted;
        }
        lastFoundIndex = num3;
        return ranges[num3].Translate(offset.Snapshot);
      }
    }

    /// <summary>
    /// Collects the stored ranges from the first one at or after the span's start up to the first
    /// one that does not overlap the span. Deleted ranges are skipped, and null is returned when
    /// nothing matches.
    /// </summary>
    public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange)
    {
      if (!flags.IsSet(StateFlag.IsOpen))
      {
        return null;
      }
      lock (ranges)
      {
        if (ranges.Count <= 0)
        {
          return null;
        }
        int num = ranges.FindIndex(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
        if (num < 0)
        {
          num = ~num;
        }
        if (num >= ranges.Count)
        {
          return null;
        }
        List<TextSnapshotRange> list = null;
        for (; num < ranges.Count; num++)
        {
          TextSnapshotRange val = ranges[num].Translate(snapshotRange.Snapshot);
          if (val.IsDeleted)
          {
            continue;
          }
          if (!val.OverlapsWith(snapshotRange))
          {
            break;
          }
          if (list == null)
          {
            list = new List<TextSnapshotRange>();
          }
          list.Add(val);
        }
        if (list == null)
        {
          return null;
        }
        return new NormalizedTextSnapshotRangeCollection(list, false);
      }
    }

    /// <summary>
    /// An offset strictly inside a collapsed range moves to its end when moveForward is set and to
    /// its start otherwise. An offset at a range's start stays where it is.
    /// </summary>
    public int GetVisibleOffset(TextSnapshotOffset offset, bool moveForward)
    {
      int num = offset.Offset;
      TextSnapshotRange collapsedRange = GetCollapsedRange(offset);
      if (!collapsedRange.IsDeleted && collapsedRange.StartOffset != num)
      {
        num = moveForward ? collapsedRange.EndOffset : collapsedRange.StartOffset;
      }
      return num;
    }

    /// <summary>
    /// Reverses the constructor's subscriptions and disposes the aggregator.
    /// </summary>
    protected virtual void OnClosed()
    {
      View.SyntaxEditor.DocumentChanged -= OnDocumentChanged;
      tagAggregator.TagsChanged -= OnTagsChanged;
      ((IDisposable)tagAggregator).Dispose();
    }

    protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs a)
    {
      // Reads the handler into a local before testing it, so an unsubscribe between the test and
      // the call cannot leave it null.
      EventHandler<TextSnapshotRangeEventArgs> eventHandler = RegionsChanged;
      if (eventHandler != null)
      {
        eventHandler(this, a);
      }
    }

    public ITextView View
    {
      get
      {
        return view;
      }
      private set
      {
        view = value;
      }
    }
  }
}
