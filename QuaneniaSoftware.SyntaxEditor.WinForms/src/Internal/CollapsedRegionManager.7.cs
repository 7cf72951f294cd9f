/*
 * Keeps a text view's list of collapsed ranges in step with its collapsed-region tags and answers
 * lookups and coordinate conversions against it. Tag changes, snapshot changes passed in through
 * OnSnapshotChanged, and document swaps all lead to UpdateCollapsedRanges. That method asks the
 * tag aggregator for tags in the span, merges them through CollapsedRangeCollection.Update and
 * raises RegionsChanged for the changed extent. The same events clear the cached visible length
 * and line counts, which are recomputed lazily on the next read. When the experimental scroll-bar
 * setting is on, line and offset conversions remove or restore the size of the collapsed ranges
 * before a point. Close detaches the handlers and disposes the aggregator, after which lookups
 * return Deleted or null.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

#pragma warning disable

internal partial class CollapsedRegionManager : ICollapsedRegionManager
{
    /// <summary>
    /// Index of the last range GetCollapsedRange found, tried first so repeated lookups inside one
    /// range skip the binary search.
    /// </summary>
    private int lastRangeIndex;

    /// <summary>
    /// Cached metric, valid only while cachedVersionNumber has a value.
    /// </summary>
    private int visibleLength;

    private int visibleLastLineLength;

    private int visibleLineCount;

    /// <summary>
    /// Null means the cached metrics are stale; only whether it has a value is checked, not the
    /// number itself.
    /// </summary>
    private int? cachedVersionNumber;

    private CollapsedRangeCollection collapsedRanges = new CollapsedRangeCollection();

    private StateFlagStore stateFlags = new StateFlagStore();

    /// <summary>
    /// Highest snapshot version seen by TranslateToCurrentSnapshot; reset to 0 when the document is
    /// replaced.
    /// </summary>
    private int latestVersionNumber;

    private ITagAggregator<ICollapsedRegionTag> tagAggregator;

    private ITextView view;

    public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

    [Flags]
    private enum StateFlags
    {
        IsOpen = 1
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public CollapsedRegionManager(ITextView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException("view");
        }
        View = view;
        stateFlags.Set(StateFlags.IsOpen, value: true);
        tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
        tagAggregator.TagsChanged += OnTagAggregatorTagsChanged;
        view.SyntaxEditor.DocumentChanged += OnSyntaxEditorDocumentChanged;
        UpdateCollapsedRanges(view.CurrentSnapshot.SnapshotRange);
    }

    /// <summary>
    /// A range at or above the latest version seen is returned as is. An older one becomes Deleted
    /// if its version is not below its document's current one; otherwise it is translated to the
    /// current snapshot.
    /// </summary>
    private TextSnapshotRange TranslateToCurrentSnapshot(TextSnapshotRange snapshotRange)
    {
        if (snapshotRange.IsDeleted)
        {
            return snapshotRange;
        }
        // A missing snapshot counts as version 0.
        int num = snapshotRange.Snapshot?.Version.Number ?? 0;
        if (num >= latestVersionNumber)
        {
            latestVersionNumber = num;
        }
        else
        {
            if (num >= snapshotRange.Snapshot.Document.CurrentSnapshot.Version.Number)
            {
                return TextSnapshotRange.Deleted;
            }
            snapshotRange = snapshotRange.TranslateTo(snapshotRange.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
            latestVersionNumber = num;
        }
        return snapshotRange;
    }

    /// <summary>
    /// Returns 0 without a view; otherwise the metrics are recomputed only after an invalidation.
    /// </summary>
    internal int GetVisibleLength()
    {
        if (View == null)
        {
            return 0;
        }
        if (!cachedVersionNumber.HasValue)
        {
            UpdateVisibleMetrics();
        }
        return visibleLength;
    }

    internal int GetVisibleLastLineLength()
    {
        if (View == null)
        {
            return 0;
        }
        if (!cachedVersionNumber.HasValue)
        {
            UpdateVisibleMetrics();
        }
        return visibleLastLineLength;
    }

    internal int GetVisibleLineCount()
    {
        if (View == null)
        {
            return 0;
        }
        if (!cachedVersionNumber.HasValue)
        {
            UpdateVisibleMetrics();
        }
        return visibleLineCount;
    }

    /// <summary>
    /// Called by every handler that can change the text or the range list.
    /// </summary>
    private void InvalidateVisibleMetrics()
    {
        cachedVersionNumber = null;
    }

    internal int ToVisibleLine(int line)
    {
        int num = line;
        if (IsScrollBarImprovementEnabled)
        {
            ITextSnapshot currentSnapshot = View.CurrentSnapshot;
            int num2 = currentSnapshot.PositionToOffset(new TextPosition(line, 0, false));
            int count = collapsedRanges.Count;
            int num3 = 0;
            while (true)
            {
                if (num3 < count)
                {
                    TextSnapshotRange textSnapshotRange = collapsedRanges[num3].Translate(currentSnapshot);
                    if (textSnapshotRange.StartOffset >= num2)
                    {
                        break;
                    }
                    num -= textSnapshotRange.PositionRange.Lines - 1;
                    num3++;
                    continue;
                }
                break;
            }
        }
        return Math.Max(0, num);
    }

    /// <summary>
    /// Same walk as ToVisibleOffset's line counterpart but subtracting lengths: range [100,150)
    /// maps offset 200 to 150.
    /// </summary>
    internal int ToVisibleOffset(int offset)
    {
        int num = offset;
        if (IsScrollBarImprovementEnabled)
        {
            ITextSnapshot currentSnapshot = View.CurrentSnapshot;
            int count = collapsedRanges.Count;
            int num2 = 0;
            while (true)
            {
                if (num2 < count)
                {
                    TextSnapshotRange textSnapshotRange = collapsedRanges[num2].Translate(currentSnapshot);
                    if (textSnapshotRange.StartOffset >= offset)
                    {
                        break;
                    }
                    num -= textSnapshotRange.AbsoluteLength;
                    num2++;
                    continue;
                }
                break;
            }
        }
        return Math.Max(0, num);
    }

    internal int ToActualLine(int visibleLine)
    {
        int num = visibleLine;
        if (IsScrollBarImprovementEnabled)
        {
            ITextSnapshot currentSnapshot = View.CurrentSnapshot;
            int count = collapsedRanges.Count;
            int num2 = 0;
            while (true)
            {
                if (num2 < count)
                {
                    TextSnapshotRange textSnapshotRange = collapsedRanges[num2].Translate(currentSnapshot);
                    if (textSnapshotRange.StartPosition.Line >= num)
                    {
                        break;
                    }
                    num += textSnapshotRange.PositionRange.Lines - 1;
                    num2++;
                    continue;
                }
                break;
            }
        }
        return num;
    }

    /// <summary>
    /// Inverse of ToVisibleOffset: visible 120 with range [100,150) gives 170, since the start 100
    /// is below the running value.
    /// </summary>
    internal int ToActualOffset(int visibleOffset)
    {
        int num = visibleOffset;
        if (IsScrollBarImprovementEnabled)
        {
            ITextSnapshot currentSnapshot = View.CurrentSnapshot;
            int count = collapsedRanges.Count;
            int num2 = 0;
            while (true)
            {
                if (num2 < count)
                {
                    TextSnapshotRange textSnapshotRange = collapsedRanges[num2].Translate(currentSnapshot);
                    if (textSnapshotRange.StartOffset >= num)
                    {
                        break;
                    }
                    num += textSnapshotRange.AbsoluteLength;
                    num2++;
                    continue;
                }
                break;
            }
        }
        return num;
    }

    internal void OnSnapshotChanged(EditorSnapshotChangedEventArgs e)
    {
        // Metrics are invalidated even when the changed range is deleted and no update runs.
        InvalidateVisibleMetrics();
        if (!e.ChangedSnapshotRange.IsDeleted)
        {
            UpdateCollapsedRanges(e.ChangedSnapshotRange);
        }
    }

    /// <summary>
    /// The old ranges and version tracking belong to the previous document, so both are reset
    /// before the whole new document is loaded.
    /// </summary>
    private void OnSyntaxEditorDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
    {
        InvalidateVisibleMetrics();
        collapsedRanges.Clear();
        latestVersionNumber = 0;
        if (e.NewValue != null)
        {
            UpdateCollapsedRanges(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
        }
    }

    private void OnTagAggregatorTagsChanged(object sender, TagsChangedEventArgs e)
    {
        InvalidateVisibleMetrics();
        UpdateCollapsedRanges(e.SnapshotRange);
    }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    private void OnViewClosed(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Totals come from the snapshot and, when the setting is on, collapsed sizes are removed. The
    /// last visible line starts where the earliest range reaching the last line begins its own
    /// line. Example: length 100, last line at 90, range [80,95) on a line starting at 70 gives
    /// last-line length 100−70−15 = 15.
    /// </summary>
    private void UpdateVisibleMetrics()
    {
        ITextSnapshot currentSnapshot = View.CurrentSnapshot;
        int num = currentSnapshot.Length;
        int count = currentSnapshot.Lines.Count;
        if (IsScrollBarImprovementEnabled)
        {
            int num2 = currentSnapshot.Lines[count - 1].StartOffset;
            int num3 = 0;
            for (int num4 = collapsedRanges.Count - 1; num4 >= 0; num4--)
            {
                TextSnapshotRange textSnapshotRange = collapsedRanges[num4].Translate(currentSnapshot);
                // Ranges are sorted, so once one ends before the current last-line start, none
                // earlier can reach it.
                if (textSnapshotRange.EndOffset < num2)
                {
                    break;
                }
                num3 += textSnapshotRange.AbsoluteLength;
                if (textSnapshotRange.StartOffset >= num2)
                {
                    continue;
                }
                int num5 = currentSnapshot.Lines.IndexOf(textSnapshotRange.StartOffset);
                if (num5 != -1)
                {
                    num2 = currentSnapshot.Lines[num5].StartOffset;
                }
            }
            visibleLastLineLength = Math.Max(0, num - num2 - num3);
            // Every range removes its length from the total and all but one of its lines from the
            // count.
            for (int num6 = collapsedRanges.Count - 1; num6 >= 0; num6--)
            {
                TextSnapshotRange textSnapshotRange2 = collapsedRanges[num6].Translate(currentSnapshot);
                num -= textSnapshotRange2.AbsoluteLength;
                count -= textSnapshotRange2.PositionRange.Lines - 1;
            }
        }
        else
        {
            // Without the setting the metrics are the snapshot's actual length, line count and
            // last line.
            visibleLastLineLength = currentSnapshot.Lines[count - 1].Length;
        }
        visibleLength = Math.Max(0, num);
        visibleLineCount = Math.Max(0, count);
        cachedVersionNumber = currentSnapshot.Version.Number;
    }

    /// <summary>
    /// Zero-length tags are skipped because they hide nothing. The lock is shared with both lookup
    /// methods, and RegionsChanged handlers run while it is held.
    /// </summary>
    private void UpdateCollapsedRanges(TextSnapshotRange snapshotRange)
    {
        snapshotRange = TranslateToCurrentSnapshot(snapshotRange);
        if (snapshotRange.IsDeleted)
        {
            return;
        }
        lock (collapsedRanges)
        {
            IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tagRanges = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { snapshotRange }), View);
            List<TextSnapshotRange> regionRanges = new List<TextSnapshotRange>();
            if (tagRanges != null)
            {
                foreach (TagSnapshotRange<ICollapsedRegionTag> tagRange in tagRanges)
                {
                    if (!tagRange.SnapshotRange.IsZeroLength)
                    {
                        regionRanges.Add(tagRange.SnapshotRange);
                    }
                }
            }
            TextSnapshotRange changedRange = collapsedRanges.Update(snapshotRange, new NormalizedTextSnapshotRangeCollection(regionRanges, false));
            if (!changedRange.IsDeleted)
            {
                OnRegionsChanged(new TextSnapshotRangeEventArgs(changedRange));
            }
        }
    }

    private bool IsScrollBarImprovementEnabled
    {
        get
        {
            if (View != null)
            {
                return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
            }
            return false;
        }
    }

    /// <summary>
    /// IsOpen guards OnClosed so repeated calls detach and dispose only once.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public void Close()
    {
        if (stateFlags.IsSet(StateFlags.IsOpen))
        {
            stateFlags.Set(StateFlags.IsOpen, value: false);
            OnClosed();
        }
    }

    /// <summary>
    /// Returns Deleted when closed, when the list is empty, or when no range contains the offset.
    /// The cached index is tried only for the same document, and a binary-search hit replaces it.
    /// </summary>
    public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset snapshotOffset)
    {
        if (stateFlags.IsSet(StateFlags.IsOpen))
        {
            lock (collapsedRanges)
            {
                if (collapsedRanges.Count > 0)
                {
                    if (lastRangeIndex < collapsedRanges.Count && collapsedRanges[lastRangeIndex].Document == snapshotOffset.Snapshot.Document)
                    {
                        TextSnapshotRange lastRange = collapsedRanges[lastRangeIndex].Translate(snapshotOffset.Snapshot);
                        if (lastRange.Contains(snapshotOffset.Offset))
                        {
                            return lastRange;
                        }
                    }
                    int index = collapsedRanges.BinarySearch(snapshotOffset);
                    if (index >= 0)
                    {
                        lastRangeIndex = index;
                        return collapsedRanges[index].Translate(snapshotOffset.Snapshot);
                    }
                }
            }
        }
        return TextSnapshotRange.Deleted;
    }

    /// <summary>
    /// Collects translated ranges from the one containing or following the span start until the
    /// first that does not overlap. It returns null rather than an empty collection.
    /// </summary>
    public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange)
    {
        if (!stateFlags.IsSet(StateFlags.IsOpen))
        {
            return null;
        }
        lock (collapsedRanges)
        {
            if (collapsedRanges.Count <= 0)
            {
                return null;
            }
            int index = collapsedRanges.BinarySearch(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
            if (index < 0)
            {
                index = ~index;
            }
            if (index >= collapsedRanges.Count)
            {
                return null;
            }
            List<TextSnapshotRange> list = null;
            while (index < collapsedRanges.Count)
            {
                TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshotRange.Snapshot);
                if (!collapsedRange.IsDeleted)
                {
                    if (!collapsedRange.OverlapsWith(snapshotRange))
                    {
                        break;
                    }
                    if (list == null)
                    {
                        list = new List<TextSnapshotRange>();
                    }
                    list.Add(collapsedRange);
                }
                index++;
            }
            if (list == null)
            {
                return null;
            }
            return new NormalizedTextSnapshotRangeCollection(list, false);
        }
    }

    /// <summary>
    /// An offset strictly inside a collapsed range moves to the range start, or to its end when
    /// enforceActualOffsetInRange is true: offset 15 in [10,20) gives 10 or 20.
    /// </summary>
    public int GetVisibleOffset(TextSnapshotOffset snapshotOffset, bool enforceActualOffsetInRange)
    {
        int offset = snapshotOffset.Offset;
        TextSnapshotRange collapsedRange = GetCollapsedRange(snapshotOffset);
        if (collapsedRange.IsDeleted || collapsedRange.StartOffset == offset)
        {
            return offset;
        }
        return (!enforceActualOffsetInRange) ? collapsedRange.StartOffset : collapsedRange.EndOffset;
    }

    /// <summary>
    /// Undoes the constructor's subscriptions; an override that skips this base call leaves them
    /// attached.
    /// </summary>
    protected virtual void OnClosed()
    {
        View.SyntaxEditor.DocumentChanged -= OnSyntaxEditorDocumentChanged;
        tagAggregator.TagsChanged -= OnTagAggregatorTagsChanged;
        ((IDisposable)tagAggregator).Dispose();
    }

    protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e)
    {
        // Copying to a local keeps an unsubscribe between the null check and the call from
        // breaking it.
        EventHandler<TextSnapshotRangeEventArgs> handler = RegionsChanged;
        if (handler != null)
        {
            handler(this, e);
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
#pragma warning restore
