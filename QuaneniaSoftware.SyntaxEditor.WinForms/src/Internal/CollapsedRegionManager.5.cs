/*
 * Tracks which stretches of a text view's text are hidden by collapsed regions and answers queries
 * about them. The constructor subscribes to a tag aggregator for collapsed-region tags and to the
 * editor's document-changed event, then loads tags for the whole current snapshot. Later tag
 * changes, snapshot changes and document swaps pass the affected range to UpdateCollapsedRanges.
 * That method merges freshly queried tag ranges into a sorted CollapsedRangeCollection and raises
 * RegionsChanged with the span that differed. Visible length, line count and last-line length are
 * cached and recomputed lazily after any change clears metricsVersionNumber; Close undoes the
 * subscriptions once.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal class CollapsedRegionManager : ICollapsedRegionManager {
  /// <summary>
  /// Index of the range last returned by GetCollapsedRange, tried before a binary search; it can be
  /// stale after removals, so it is bounds-checked before use.
  /// </summary>
  private int lastRangeIndex;

  private int visibleLength;

  private int lastLineVisibleLength;

  private int visibleLineCount;

  /// <summary>
  /// Null means the cached metrics are stale; only HasValue is ever tested, the stored number
  /// itself is not compared.
  /// </summary>
  private int? metricsVersionNumber;

  private CollapsedRangeCollection collapsedRanges = new ();

  private StateFlagSet stateFlags = new ();

  /// <summary>
  /// Version of the last range passed to TranslateToCurrentSnapshot; reset to 0 when the document
  /// is replaced.
  /// </summary>
  private int lastVersionNumber;

  private ITagAggregator<ICollapsedRegionTag> tagAggregator;

  public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

  [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
  public CollapsedRegionManager(ITextView view) {
    if (view == null) {
      throw new ArgumentNullException(nameof(view));
    }

    View = view;
    stateFlags.Set(States.IsOpen, value: true);
    tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
    view.SyntaxEditor.DocumentChanged += OnDocumentChanged;
    ((ITagAggregatorBase)tagAggregator).TagsChanged += OnTagsChanged;
    UpdateCollapsedRanges(view.CurrentSnapshot.SnapshotRange);
  }

  /// <summary>
  /// A range from a version older than the last one seen is translated forward to the document's
  /// current snapshot; if its version is not behind the current snapshot, Deleted is returned so
  /// the caller skips the update. The incoming version, not the translated one, is recorded: with
  /// lastVersionNumber 5, a range from version 3 and current version 7, the range is moved to
  /// version 7 and lastVersionNumber becomes 3.
  /// </summary>
  private TextSnapshotRange TranslateToCurrentSnapshot(TextSnapshotRange snapshotRange) {
    if (snapshotRange.IsDeleted) {
      return snapshotRange;
    }

    ITextSnapshot snapshot = snapshotRange.Snapshot;
    int versionNumber = 0;
    if (snapshot != null) {
      versionNumber = snapshot.Version.Number;
    }

    if (versionNumber < lastVersionNumber) {
      if (versionNumber >= snapshotRange.Snapshot.Document.CurrentSnapshot.Version.Number) {
        return TextSnapshotRange.Deleted;
      }

      snapshotRange = snapshotRange.TranslateTo(snapshotRange.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
    }

    lastVersionNumber = versionNumber;
    return snapshotRange;
  }

  /// <summary>
  /// Recomputes all three cached metrics on first use after an invalidation; with no view every
  /// metric is 0.
  /// </summary>
  internal int GetVisibleLength() {
    if (View != null) {
      if (!metricsVersionNumber.HasValue) {
        UpdateMetrics();
      }

      return visibleLength;
    }

    return 0;
  }

  internal int GetLastLineVisibleLength() {
    if (View == null) {
      return 0;
    }

    if (!metricsVersionNumber.HasValue) {
      UpdateMetrics();
    }

    return lastLineVisibleLength;
  }

  internal int GetVisibleLineCount() {
    if (View == null) {
      return 0;
    }

    if (!metricsVersionNumber.HasValue) {
      UpdateMetrics();
    }

    return visibleLineCount;
  }

  private void InvalidateMetrics() {
    metricsVersionNumber = null;
  }

  internal int ActualToVisibleLine(int line) {
    int visibleLine = line;
    if (IsImprovedScrollBarBehaviorEnabled) {
      ITextSnapshot currentSnapshot = View.CurrentSnapshot;
      int lineStartOffset = currentSnapshot.PositionToOffset(new TextPosition(line, 0, false));
      int count = collapsedRanges.Count;
      for (int i = 0; i < count; i++) {
        TextSnapshotRange textSnapshotRange = collapsedRanges[i].Translate(currentSnapshot);
        if (textSnapshotRange.StartOffset >= lineStartOffset) {
          break;
        }

        visibleLine -= textSnapshotRange.PositionRange.Lines - 1;
      }
    }

    return Math.Max(0, visibleLine);
  }

  /// <summary>
  /// Subtracts the full length of every collapsed range that starts before the offset, so an offset
  /// inside a range is clamped. Example: range 10 to 30 (length 20) with offset 50 gives 30; offset
  /// 15 gives -5, clamped to 0.
  /// </summary>
  internal int ActualToVisibleOffset(int offset) {
    if (!IsImprovedScrollBarBehaviorEnabled) {
      return Math.Max(0, offset);
    }

    ITextSnapshot currentSnapshot = View.CurrentSnapshot;
    int visibleOffset = offset;
    int count = collapsedRanges.Count;
    for (int i = 0; i < count; i++) {
      TextSnapshotRange textSnapshotRange = collapsedRanges[i].Translate(currentSnapshot);
      if (textSnapshotRange.StartOffset >= offset) {
        break;
      }

      visibleOffset -= textSnapshotRange.AbsoluteLength;
    }

    return Math.Max(0, visibleOffset);
  }

  internal int VisibleToActualLine(int line) {
    if (IsImprovedScrollBarBehaviorEnabled) {
      ITextSnapshot currentSnapshot = View.CurrentSnapshot;
      int count = collapsedRanges.Count;
      for (int i = 0; i < count; i++) {
        TextPosition startPosition = collapsedRanges[i].Translate(currentSnapshot).StartPosition;
        if (startPosition.Line >= line) {
          break;
        }

        TextPositionRange positionRange = collapsedRanges[i].Translate(currentSnapshot).PositionRange;
        line += positionRange.Lines - 1;
      }
    }

    return line;
  }

  /// <summary>
  /// Inverse of ActualToVisibleOffset; each range starting before the running offset adds its
  /// length, so a range 10 to 30 turns visible offset 15 into 35.
  /// </summary>
  internal int VisibleToActualOffset(int offset) {
    if (IsImprovedScrollBarBehaviorEnabled) {
      ITextSnapshot currentSnapshot = View.CurrentSnapshot;
      int count = collapsedRanges.Count;
      for (int i = 0; i < count; i++) {
        TextSnapshotRange textSnapshotRange = collapsedRanges[i].Translate(currentSnapshot);
        if (textSnapshotRange.StartOffset >= offset) {
          break;
        }

        offset += textSnapshotRange.AbsoluteLength;
      }
    }

    return offset;
  }

  internal void OnSnapshotChanged(EditorSnapshotChangedEventArgs e) {
    InvalidateMetrics();
    // A deleted changed range carries no text to requery, so only the cache is cleared.
    if (!e.ChangedSnapshotRange.IsDeleted) {
      UpdateCollapsedRanges(e.ChangedSnapshotRange);
    }
  }

  /// <summary>
  /// Stored ranges belong to the old document, so they are dropped, and the version baseline is
  /// reset so the new document's versions are not compared with the old ones.
  /// </summary>
  private void OnDocumentChanged(object sender, EditorDocumentChangedEventArgs e) {
    lastVersionNumber = 0;
    InvalidateMetrics();
    collapsedRanges.Clear();
    if (e.NewValue != null) {
      UpdateCollapsedRanges(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
    }
  }

  private void OnTagsChanged(object sender, TagsChangedEventArgs e) {
    InvalidateMetrics();
    UpdateCollapsedRanges(e.SnapshotRange);
  }

  [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
  private void OnViewClosed(object sender, EventArgs e) {
    Close();
  }

  /// <summary>
  /// The first loop walks ranges from the end, summing the lengths of those that reach the last
  /// line. A range starting on an earlier line makes that earlier line the visible last line, so
  /// lastLineStartOffset moves back to its start. Example: length 100, last line at 90, range 80 to
  /// 95 on a line starting at 70 gives 100 - 70 - 15 = 15.
  /// </summary>
  private void UpdateMetrics() {
    ITextSnapshot currentSnapshot = View.CurrentSnapshot;
    int length = currentSnapshot.Length;
    int lineCount = currentSnapshot.Lines.Count;
    if (IsImprovedScrollBarBehaviorEnabled) {
      int lastLineStartOffset = currentSnapshot.Lines[lineCount - 1].StartOffset;
      int collapsedLength = 0;
      for (int i = collapsedRanges.Count - 1; i >= 0; i--) {
        TextSnapshotRange textSnapshotRange = collapsedRanges[i].Translate(currentSnapshot);
        // A range ending exactly at the last line's start still counts; only ranges ending
        // strictly before it stop the walk.
        if (textSnapshotRange.EndOffset < lastLineStartOffset) {
          break;
        }

        collapsedLength += textSnapshotRange.AbsoluteLength;
        if (textSnapshotRange.StartOffset < lastLineStartOffset) {
          int lineIndex = currentSnapshot.Lines.IndexOf(textSnapshotRange.StartOffset);
          if (lineIndex != -1) {
            lastLineStartOffset = currentSnapshot.Lines[lineIndex].StartOffset;
          }
        }
      }

      lastLineVisibleLength = Math.Max(0, length - lastLineStartOffset - collapsedLength);
      // Every collapsed range is subtracted from the totals, each hiding its length and Lines - 1
      // lines.
      for (int i = collapsedRanges.Count - 1; i >= 0; i--) {
        TextSnapshotRange collapsedRange = collapsedRanges[i].Translate(currentSnapshot);
        length -= collapsedRange.AbsoluteLength;
        lineCount -= collapsedRange.PositionRange.Lines - 1;
      }
    } else {
      // With the feature off, length and line count stay the raw snapshot values.
      lastLineVisibleLength = currentSnapshot.Lines[lineCount - 1].Length;
    }

    visibleLength = Math.Max(0, length);
    visibleLineCount = Math.Max(0, lineCount);
    metricsVersionNumber = currentSnapshot.Version.Number;
  }

  /// <summary>
  /// Queries tags only inside the translated range and drops zero-length ones, since they hide
  /// nothing. Update then splices the result into the stored ranges under the same lock that the
  /// query methods take.
  /// </summary>
  private void UpdateCollapsedRanges(TextSnapshotRange snapshotRange) {
    snapshotRange = TranslateToCurrentSnapshot(snapshotRange);
    if (snapshotRange.IsDeleted) {
      return;
    }

    lock (collapsedRanges) {
      IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tagRanges = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { snapshotRange }), View);
      List<TextSnapshotRange> list = new ();
      if (tagRanges != null) {
        foreach (TagSnapshotRange<ICollapsedRegionTag> item in tagRanges) {
          TextSnapshotRange tagSnapshotRange = item.SnapshotRange;
          if (!tagSnapshotRange.IsZeroLength) {
            list.Add(item.SnapshotRange);
          }
        }
      }

      // Update walks these ranges in order alongside the stored ones, so they must be a normalized
      // collection.
      NormalizedTextSnapshotRangeCollection newCollapsedRanges = new (list, allowAdjacent: false);
      TextSnapshotRange changedRange = collapsedRanges.Update(snapshotRange, newCollapsedRanges);
      // Deleted means the stored ranges already matched the tags, so no event is raised.
      if (!changedRange.IsDeleted) {
        OnRegionsChanged(new TextSnapshotRangeEventArgs(changedRange));
      }
    }
  }

  /// <summary>
  /// False without a view; when false, the conversion methods return their input, apart from the
  /// clamping to 0 in the actual-to-visible direction.
  /// </summary>
  private bool IsImprovedScrollBarBehaviorEnabled {
    get {
      if (View != null) {
        return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
      }

      return false;
    }
  }

  [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
  public void Close() {
    if (!stateFlags.IsSet(States.IsOpen)) {
      return;
    }

    stateFlags.Set(States.IsOpen, value: false);
    OnClosed();
  }

  public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset) {
    if (!stateFlags.IsSet(States.IsOpen)) {
      return TextSnapshotRange.Deleted;
    }

    lock (collapsedRanges) {
      if (collapsedRanges.Count <= 0) {
        return TextSnapshotRange.Deleted;
      }

      // The cached range is used only for the same document, since ranges from another document
      // can't be translated to this snapshot.
      if (lastRangeIndex < collapsedRanges.Count && collapsedRanges[lastRangeIndex].Document == offset.Snapshot.Document) {
        TextSnapshotRange lastRange = collapsedRanges[lastRangeIndex].Translate(offset.Snapshot);
        if (lastRange.Contains(offset.Offset)) {
          return lastRange;
        }
      }

      // BinarySearch can remove deleted ranges, so the cache index is refreshed from its result.
      int index = collapsedRanges.BinarySearch(offset);
      if (index < 0) {
        return TextSnapshotRange.Deleted;
      }

      lastRangeIndex = index;
      return collapsedRanges[index].Translate(offset.Snapshot);
    }
  }

  /// <summary>
  /// Starts at the range containing the start offset, or at the insertion point after it, and
  /// collects ranges until one no longer overlaps. Deleted ranges are skipped without stopping the
  /// scan. Returns null rather than an empty collection when nothing overlaps.
  /// </summary>
  public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange) {
    if (!stateFlags.IsSet(States.IsOpen)) {
      return null;
    }

    lock (collapsedRanges) {
      if (collapsedRanges.Count <= 0) {
        return null;
      }

      int index = collapsedRanges.BinarySearch(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
      if (index < 0) {
        index = ~index;
      }

      List<TextSnapshotRange> list = null;
      while (index < collapsedRanges.Count) {
        TextSnapshotRange textSnapshotRange = collapsedRanges[index].Translate(snapshotRange.Snapshot);
        if (!textSnapshotRange.IsDeleted) {
          if (!textSnapshotRange.OverlapsWith(snapshotRange)) {
            break;
          }

          if (list == null) {
            list = new List<TextSnapshotRange>();
          }

          list.Add(textSnapshotRange);
        }

        index++;
      }

      if (list != null) {
        return new NormalizedTextSnapshotRangeCollection(list, allowAdjacent: false);
      }
    }

    return null;
  }

  /// <summary>
  /// An offset inside a collapsed range moves to the range's end when moving forward, or to its
  /// start otherwise. The start itself counts as visible. Example: range 10 to 30, offset 20 gives
  /// 30 forward or 10 backward; offset 10 stays 10.
  /// </summary>
  public int GetVisibleOffset(TextSnapshotOffset offset, bool moveForward) {
    int visibleOffset = offset.Offset;
    TextSnapshotRange collapsedRange = GetCollapsedRange(offset);
    if (!collapsedRange.IsDeleted && collapsedRange.StartOffset != visibleOffset) {
      visibleOffset = (moveForward ? collapsedRange.EndOffset : collapsedRange.StartOffset);
    }

    return visibleOffset;
  }

  /// <summary>
  /// Reverses the subscriptions made in the constructor; View stays assigned.
  /// </summary>
  protected virtual void OnClosed() {
    ((ITagAggregatorBase)tagAggregator).TagsChanged -= OnTagsChanged;
    tagAggregator.Dispose();
    View.SyntaxEditor.DocumentChanged -= OnDocumentChanged;
  }

  protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e) {
    // The handler is copied to a local first, so the null check and the invocation see the same
    // delegate.
    EventHandler<TextSnapshotRangeEventArgs> handler = RegionsChanged;
    if (handler != null) {
      handler(this, e);
    }
  }

  public ITextView View { get; private set; }

  [Flags]
  private enum States {
    IsOpen = 1,
  }

  /// <summary>
  /// Stores ranges as version ranges that follow later edits, kept sorted by start and
  /// non-overlapping. They are translated to the caller's snapshot on every read.
  /// </summary>
  public class CollapsedRangeCollection {
    private const TextRangeTrackingModes RangeTrackingModes = (TextRangeTrackingModes)12;

    private List<ITextVersionRange> ranges = new ();

    /// <summary>
    /// Returns the index of the range containing the offset, or the bitwise complement of the
    /// insertion index. As a side effect it removes ranges that translate to deleted or belong to
    /// another document. Example: ranges 10 to 20 and 30 to 40 with offset 25 end with high = 0;
    /// range 0 ends at 20 &lt;= 25, so ~1 is returned.
    /// </summary>
    public int BinarySearch(TextSnapshotOffset offset) {
      int low = 0;
      int high = ranges.Count - 1;
      while (low <= high) {
        int middle = (low + high) / 2;
        TextSnapshotRange textSnapshotRange = ((ranges[middle].Document == offset.Snapshot.Document) ? ranges[middle].Translate(offset.Snapshot) : TextSnapshotRange.Deleted);
        if (textSnapshotRange.IsDeleted) {
          ranges.RemoveAt(middle);
          // The list shrank, so the upper bound moves down and the same bounds are searched again.
          high--;
          continue;
        }

        if (textSnapshotRange.Contains(offset.Offset)) {
          return middle;
        }

        if (textSnapshotRange.EndOffset <= offset.Offset) {
          low = middle + 1;
        } else {
          high = middle - 1;
        }
      }

      // -1 equals ~0: insert before the first range.
      if (high < 0) {
        return -1;
      }

      TextSnapshotRange precedingRange = ranges[high].Translate(offset.Snapshot);
      if (precedingRange.EndOffset <= offset.Offset) {
        return ~(high + 1);
      }

      return ~high;
    }

    public int Count => ranges.Count;

    /// <summary>
    /// Widens the window to cover the first and last new ranges, then merges from the stored range
    /// at or after its start. Identical ranges are kept. A stored range starting before the current
    /// new range ends is removed. A new range ending at or before the next stored start is
    /// inserted. The changed span is collected in the two offsets.
    /// </summary>
    public TextSnapshotRange Update(TextSnapshotRange snapshotRange, NormalizedTextSnapshotRangeCollection newRanges) {
      int changedStartOffset = int.MaxValue;
      int changedEndOffset = 0;
      ITextSnapshot snapshot = snapshotRange.Snapshot;
      int startOffset = snapshotRange.StartOffset;
      TextSnapshotRange firstRange = ((newRanges.Count <= 0) ? snapshotRange : newRanges[0]);
      int rangeStartOffset = Math.Min(startOffset, firstRange.StartOffset);
      int endOffset = snapshotRange.EndOffset;
      TextSnapshotRange lastRange = ((newRanges.Count <= 0) ? snapshotRange : newRanges[newRanges.Count - 1]);
      snapshotRange = new TextSnapshotRange(snapshot, rangeStartOffset, Math.Max(endOffset, lastRange.EndOffset));
      int index = BinarySearch(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
      if (index < 0) {
        index = ~index;
      }

      int newIndex = 0;
      while (index < ranges.Count && newIndex < newRanges.Count) {
        TextSnapshotRange existingRange = ranges[index].Translate(snapshotRange.Snapshot);
        TextSnapshotRange newRange = newRanges[newIndex];
        if (existingRange.IsDeleted) {
          ranges.RemoveAt(index);
          continue;
        }

        // Stored ranges starting at or past the widened window are outside the update.
        if (existingRange.StartOffset >= snapshotRange.EndOffset) {
          break;
        }

        if (existingRange.StartOffset == newRange.StartOffset) {
          if (existingRange.EndOffset == newRange.EndOffset) {
            index++;
            newIndex++;
            continue;
          }

          if (existingRange.EndOffset < newRange.EndOffset) {
            changedStartOffset = Math.Min(changedStartOffset, existingRange.EndOffset);
            changedEndOffset = Math.Max(changedEndOffset, newRange.EndOffset);
            ranges.RemoveAt(index);
            continue;
          }

          changedStartOffset = Math.Min(changedStartOffset, newRange.EndOffset);
          changedEndOffset = Math.Max(changedEndOffset, existingRange.EndOffset);
          ranges.RemoveAt(index);
          continue;
        }

        // Any stored range starting before the new range ends overlaps it or lies in the window
        // before it, so it is removed and the same new range is compared with the next stored one.
        if (existingRange.StartOffset < newRange.EndOffset) {
          changedStartOffset = Math.Min(changedStartOffset, existingRange.StartOffset);
          changedEndOffset = Math.Max(changedEndOffset, existingRange.EndOffset);
          ranges.RemoveAt(index);
          continue;
        }

        changedStartOffset = Math.Min(changedStartOffset, newRange.StartOffset);
        changedEndOffset = Math.Max(changedEndOffset, newRange.EndOffset);
        newIndex++;
        ranges.Insert(index++, newRange.ToVersionRange(RangeTrackingModes));
      }

      // Stored ranges still inside the window have no matching new range; deleted ones are removed
      // without widening the changed span.
      while (index < ranges.Count) {
        TextSnapshotRange existingRange = ranges[index].Translate(snapshotRange.Snapshot);
        if (!existingRange.IsDeleted && existingRange.StartOffset >= snapshotRange.EndOffset) {
          break;
        }

        if (!existingRange.IsDeleted) {
          changedStartOffset = Math.Min(changedStartOffset, existingRange.StartOffset);
          changedEndOffset = Math.Max(changedEndOffset, existingRange.EndOffset);
        }

        ranges.RemoveAt(index);
      }

      // New ranges left after the stored ones run out are appended in order.
      while (newIndex < newRanges.Count) {
        changedStartOffset = Math.Min(changedStartOffset, newRanges[newIndex].StartOffset);
        changedEndOffset = Math.Max(changedEndOffset, newRanges[newIndex].EndOffset);
        ranges.Insert(index++, newRanges[newIndex++].ToVersionRange(RangeTrackingModes));
      }

      // int.MaxValue is the untouched sentinel, meaning nothing was added or removed.
      if (changedStartOffset != int.MaxValue) {
        return new TextSnapshotRange(snapshotRange.Snapshot, changedStartOffset, changedEndOffset);
      }

      return TextSnapshotRange.Deleted;
    }

    public void Clear() {
      ranges.Clear();
    }

    public ITextVersionRange this[int index] {
      get {
        return ranges[index];
      }
    }
  }

  private class StateFlagSet {
    private States flags;

    internal bool IsSet(States flag) {
      // Requires every bit of the given flag to be set.
      return (flags & flag) == flag;
    }

    internal void Set(States flag, bool value) {
      if (value) {
        flags |= flag;
      } else {
        flags &= ~flag;
      }
    }
  }
}
