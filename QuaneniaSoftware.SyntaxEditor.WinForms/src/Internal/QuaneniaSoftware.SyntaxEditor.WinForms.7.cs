using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;


namespace QuaneniaSoftware.Internal
{
  internal class CollapsedRegionManager : Object, UI.WinForms.Controls.SyntaxEditor.ICollapsedRegionManager
  {
    #region Internal Classes

    /// <summary>
    /// Represents a sorted collection of entries.
    /// </summary>
    public class EntryCollection
    {
      #region Fields

      /// <summary>
      /// The tracking modes used for the collapsed ranges that are stored.
      /// </summary>
      private const Text.TextRangeTrackingModes CollapsedRangeTrackingModes = (Text.TextRangeTrackingModes)12;

      private List<Text.ITextVersionRange> items;

      #endregion

      #region Constructor

      /// <summary>
      /// Initializes a new instance of the <b>EntryCollection</b> class.
      /// </summary>
      public EntryCollection()
      {
        this.items = new List<Text.ITextVersionRange>();
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// Gets the insertion index in the item list for the specified text snapshot offset.
      /// </summary>
      /// <param name="value">A <see cref="QuaneniaSoftware.Text.TextSnapshotOffset"/> instance which provides the offset to locate.</param>
      /// <returns>A <see cref="int"/> value specifying the insertion index for the specified offset.  If a range containing the offset is found, then a <i>non-negative</i> value will be returned, representing the actual index of the range.  If no range is found, then a <i>negative</i> value will be returned, representing the one's complement of the index at which a range could be inserted.</returns>
      public int GetIndexForInsertion(Text.TextSnapshotOffset value)
      {
        int min = 0;
        int max = this.items.Count - 1;

        while (min <= max)
        {
          int index = (min + max) / 2;
          Text.TextSnapshotRange itemRange = (this.items[index].Document == value.Snapshot.Document ? this.items[index].Translate(value.Snapshot) : Text.TextSnapshotRange.Deleted);
          if (itemRange.IsDeleted)
          {
            this.items.RemoveAt(index);  // Lazily remove deleted ranges and ranges in a different document
            max--;
          }
          else
          {
            if (itemRange.Contains(value.Offset))
              return index;  // If the item contains the specified offset, return the actual index
            else if (itemRange.EndOffset <= value.Offset)
              min = index + 1;
            else
              max = index - 1;
          }
        }

        if (max < 0)
          return -1;

        // Return the index for insertion (the bitwise complement is needed to be able to distinguish
        // actual index from insertion point)
        Text.TextSnapshotRange lastRange = this.items[max].Translate(value.Snapshot);
        if (lastRange.EndOffset <= value.Offset)
          return ~(max + 1);
        return ~max;
      }

      /// <summary>
      /// Merges the specified range into the list and returns the previously collapsed range that contained or intersected it.
      /// </summary>
      /// <param name="range">The range to merge.</param>
      /// <param name="newRanges">The new collapsed ranges.</param>
      /// <returns>The collapsed range that previously contained or intersected it.</returns>
      public Text.TextSnapshotRange Merge(Text.TextSnapshotRange range, Text.NormalizedTextSnapshotRangeCollection newRanges)
      {
        int firstCollapsedStartOffset = int.MaxValue;
        int lastCollapsedEndOffset = 0;

        // Set up some temp values
        Text.ITextSnapshot snapshot = range.Snapshot;
        int rangeStartOffset = range.StartOffset;
        int rangeEndOffset = range.EndOffset;

        // Merge newRanges into range
        int startOffset = (newRanges.Count > 0 ? newRanges[0].StartOffset : range.StartOffset);
        int endOffset = (newRanges.Count > 0 ? newRanges[newRanges.Count - 1].EndOffset : range.EndOffset);
        range = new Text.TextSnapshotRange(snapshot, Math.Min(rangeStartOffset, startOffset), Math.Max(rangeEndOffset, endOffset));
        int index = GetIndexForInsertion(new Text.TextSnapshotOffset(range.Snapshot, range.StartOffset));
        if (index < 0)
          index = ~index;

        // Get the collapsed ranges that intersect
        int j = 0;
        while ((index < this.items.Count) && (j < newRanges.Count))
        {
          Text.TextSnapshotRange itemRange = this.items[index].Translate(range.Snapshot);
          Text.TextSnapshotRange newRange = newRanges[j];
          if (itemRange.IsDeleted)
          {
            this.items.RemoveAt(index);
            continue;
          }
          else if (itemRange.StartOffset < range.EndOffset)
          {
            if (itemRange.StartOffset == newRange.StartOffset)
            {
              if (itemRange.EndOffset == newRange.EndOffset)
              {
                // Keep; same start and same end
                index++;
                j++;
              }
              else if (itemRange.EndOffset < newRange.EndOffset)
              {
                // In the new range but ends before it
                firstCollapsedStartOffset = Math.Min(firstCollapsedStartOffset, itemRange.EndOffset);
                lastCollapsedEndOffset = Math.Max(lastCollapsedEndOffset, newRange.EndOffset);
                this.items.RemoveAt(index);
              }
              else
              {
                // In the new range but ends after it
                firstCollapsedStartOffset = Math.Min(firstCollapsedStartOffset, newRange.EndOffset);
                lastCollapsedEndOffset = Math.Max(lastCollapsedEndOffset, itemRange.EndOffset);
                this.items.RemoveAt(index);
              }
              continue;
            }
            if (itemRange.StartOffset < newRange.EndOffset)
            {
              // In the middle of the new range
              firstCollapsedStartOffset = Math.Min(firstCollapsedStartOffset, itemRange.StartOffset);
              lastCollapsedEndOffset = Math.Max(lastCollapsedEndOffset, itemRange.EndOffset);
              this.items.RemoveAt(index);
              continue;
            }

            // (itemRange.StartOffset > newRange.EndOffset)
            firstCollapsedStartOffset = Math.Min(firstCollapsedStartOffset, newRange.StartOffset);
            lastCollapsedEndOffset = Math.Max(lastCollapsedEndOffset, newRange.EndOffset);
            j++;
            this.items.Insert(index++, newRange.ToVersionRange(CollapsedRangeTrackingModes));
            continue;
          }

          break;
        }

        // We may need to keep removing all the ranges that existed before
        while (index < this.items.Count)
        {
          Text.TextSnapshotRange itemRange = this.items[index].Translate(range.Snapshot);
          if ((!itemRange.IsDeleted) && (itemRange.StartOffset >= range.EndOffset))
            break;
          if (!itemRange.IsDeleted)
          {
            firstCollapsedStartOffset = Math.Min(firstCollapsedStartOffset, itemRange.StartOffset);
            lastCollapsedEndOffset = Math.Max(lastCollapsedEndOffset, itemRange.EndOffset);
          }
          this.items.RemoveAt(index);
        }

        // We may need to append because we got to the end of this.items at some point during the loop above
        while (j < newRanges.Count)
        {
          Text.TextSnapshotRange itemRange = newRanges[j++];

          firstCollapsedStartOffset = Math.Min(firstCollapsedStartOffset, itemRange.StartOffset);
          lastCollapsedEndOffset = Math.Max(lastCollapsedEndOffset, itemRange.EndOffset);
          this.items.Insert(index++, itemRange.ToVersionRange(CollapsedRangeTrackingModes));
        }

        // Return the range that was collapsed
        if (firstCollapsedStartOffset != int.MaxValue)
          return new Text.TextSnapshotRange(range.Snapshot, firstCollapsedStartOffset, lastCollapsedEndOffset);
        return Text.TextSnapshotRange.Deleted;
      }

      /// <summary>
      /// Removes all items from the collection.
      /// </summary>
      public void Clear()
      {
        this.items.Clear();
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Gets the item at the specified index.
      /// </summary>
      /// <value>A <see cref="Text.ITextVersionRange"/> which represents the specified item.</value>
      [System.Runtime.CompilerServices.IndexerName("Item")]
      public Text.ITextVersionRange this[int index]
      {
        get
        {
          return this.items[index];
        }
      }

      /// <summary>
      /// Gets the number of items in the collection.
      /// </summary>
      /// <value>The number of items in the collection.</value>
      public int Count
      {
        get
        {
          return this.items.Count;
        }
      }
      #endregion

    }

    private enum ManagerFlags
    {
      None = 0,
      IsActive = 1
    }
    #endregion

    #region Fields
    private Int32 lastIndex;
    private CollapsedRegionManager.EntryCollection items;
    private CollapsedRegionManager.ManagerFlags flags;
    private Int32 lastSnapshotVersion;
    private Text.Tagging.ITagAggregator<Text.Tagging.ICollapsedRegionTag> tagAggregator;
    private EventHandler<Text.TextSnapshotRangeEventArgs> regionsChanged;
    private UI.WinForms.Controls.SyntaxEditor.ITextView textView;
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <b>CollapsedRegionManager</b> class.
    /// </summary>
    /// <param name="textView">A <see cref="UI.WinForms.Controls.SyntaxEditor.ITextView"/> instance that indicates the view with which this instance will be associated.</param>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public CollapsedRegionManager(UI.WinForms.Controls.SyntaxEditor.ITextView textView)
    {
      items = new CollapsedRegionManager.EntryCollection();
      flags = ManagerFlags.None;

      if (textView == null)
        throw new ArgumentNullException("textView");

      this.TextView = textView;
      this.IsActive = true;
      this.tagAggregator = textView.CreateTagAggregator<Text.Tagging.ICollapsedRegionTag>();
      this.tagAggregator.TagsChanged += this.TagsChanged;

      this.TextView.SyntaxEditor.DocumentChanged += this.HandleDocumentChanged;
      this.TextView.SyntaxEditor.DocumentTextChanged += this.HandleDocumentTextChanged;

      this.OnSnapshotChanged(this.TextView.CurrentSnapshot.SnapshotRange);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns the translated range for the specified range.
    /// </summary>
    /// <param name="range">The range to be translated.</param>
    /// <returns>The translated range for the specified range.</returns>
    private Text.TextSnapshotRange GetUpToDateRange(Text.TextSnapshotRange range)
    {
      // If the range is no longer in a snapshot, we don't need to do anything special
      if (range.IsDeleted)
        return range;

      Text.ITextSnapshot snapshot = range.Snapshot;
      int snapshotVersionNumber = (snapshot != null ? snapshot.Version.Number : 0);

      if (snapshotVersionNumber < this.lastSnapshotVersion)
      {
        // Quickly bail out if we're already up to date for this range
        if (snapshotVersionNumber >= range.Snapshot.Document.CurrentSnapshot.Version.Number)
          return Text.TextSnapshotRange.Deleted;

        // Version is out of date, so we need to get a translated range
        range = range.TranslateTo(range.Snapshot.Document.CurrentSnapshot, Text.TextRangeTrackingModes.Default);
      }

      this.lastSnapshotVersion = snapshotVersionNumber;
      return range;
    }

    /// <summary>
    /// Handles when a document is changed.
    /// </summary>
    /// <param name="sender">The object that sent the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    private void HandleDocumentChanged(object sender, UI.WinForms.Controls.SyntaxEditor.EditorDocumentChangedEventArgs e)
    {
      this.lastSnapshotVersion = 0;
      this.items.Clear();
      if (e.NewValue != null)
        OnSnapshotChanged(((Text.ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
    }

    /// <summary>
    /// Handles when the document text is changed.
    /// </summary>
    /// <param name="sender">The object that sent the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    private void HandleDocumentTextChanged(object sender, UI.WinForms.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs e)
    {
      if (!e.ChangedSnapshotRange.IsDeleted)
        OnSnapshotChanged(e.ChangedSnapshotRange);
    }

    /// <summary>
    /// Occurs when a language outlining tag is changed.
    /// </summary>
    /// <param name="sender">The object that triggered the event.</param>
    /// <param name="e">A <see cref="Text.Tagging.TagsChangedEventArgs"/> that contains the event data.</param>
    private void TagsChanged(object sender, Text.Tagging.TagsChangedEventArgs e)
    {
      OnSnapshotChanged(e.SnapshotRange);
    }

    /// <summary>
    /// Closes the manager when the associated event is raised.
    /// </summary>
    /// <param name="sender">The object that sent the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    private void HandleDocumentSnapshotChanged(Object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Handles when a change to the text snapshot occurs at the specified range.
    /// </summary>
    /// <param name="range">A <see cref="Text.TextSnapshotRange"/> that indicates the changed range.</param>
    private void OnSnapshotChanged(Text.TextSnapshotRange range)
    {
      // Track down the range if it needs to be up to date
      range = GetUpToDateRange(range);

      // Don't do work if the range is deleted (no longer valid)
      if (range.IsDeleted)
        return;

      // Track all ranges
      lock (this.items)
      {
        // Build the collapsed range collection to merge in
        IEnumerable<Text.Tagging.TagSnapshotRange<Text.Tagging.ICollapsedRegionTag>> taggedRegions = this.tagAggregator.GetTags(new Text.NormalizedTextSnapshotRangeCollection(range), this.TextView);
        List<Text.TextSnapshotRange> list = new List<Text.TextSnapshotRange>();
        if (taggedRegions != null)
        {
          foreach (Text.Tagging.TagSnapshotRange<Text.Tagging.ICollapsedRegionTag> taggedRegion in taggedRegions)
          {
            if (!taggedRegion.SnapshotRange.IsZeroLength)
              list.Add(taggedRegion.SnapshotRange);
          }
        }
        Text.NormalizedTextSnapshotRangeCollection collection = new Text.NormalizedTextSnapshotRangeCollection(list, false);

        range = items.Merge(range, collection);
        if (!range.IsDeleted)
          OnRegionsChanged(new Text.TextSnapshotRangeEventArgs(range));
      }
    }

    /// <summary>
    /// Closes the manager.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public void Close()
    {
      if (!IsActive)
        return;

      IsActive = false;
      OnClosed();
    }
    #endregion

    #region ICollapsedRegionManager Implementation

    /// <summary>
    /// Occurs when regions change.
    /// </summary>
    public event EventHandler<Text.TextSnapshotRangeEventArgs> RegionsChanged
    {
      add
      {
        EventHandler<Text.TextSnapshotRangeEventArgs> oldValue;
        EventHandler<Text.TextSnapshotRangeEventArgs> newValue = this.regionsChanged;
        do
        {
          oldValue = newValue;
          EventHandler<Text.TextSnapshotRangeEventArgs> handler2 = (EventHandler<Text.TextSnapshotRangeEventArgs>) System.Delegate.Combine((System.Delegate) oldValue, (System.Delegate) value);
          newValue = Interlocked.CompareExchange(ref this.regionsChanged, handler2, oldValue);
        }
        while (newValue != oldValue);
      }
      remove
      {
        EventHandler<Text.TextSnapshotRangeEventArgs> oldValue;
        EventHandler<Text.TextSnapshotRangeEventArgs> newValue = this.regionsChanged;
        do
        {
          oldValue = newValue;
          EventHandler<Text.TextSnapshotRangeEventArgs> handler2 = (EventHandler<Text.TextSnapshotRangeEventArgs>) System.Delegate.Remove((System.Delegate) oldValue, (System.Delegate) value);
          newValue = Interlocked.CompareExchange(ref this.regionsChanged, handler2, oldValue);
        }
        while (newValue != oldValue);
      }
    }

    /// <summary>
    /// Retrieves the collapsed <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> associated with the specified location.
    /// </summary>
    /// <param name="location">A <see cref="QuaneniaSoftware.Text.TextSnapshotOffset"/> that specifies the location for which to retrieve a collapsed range.</param>
    /// <returns>A <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> that represents the resulting collapsed range.  Will be <see cref="QuaneniaSoftware.Text.TextSnapshotRange.Deleted"/> if not collapsed at the specified location.</returns>
    public Text.TextSnapshotRange GetCollapsedRange(Text.TextSnapshotOffset location)
    {
      if (!IsActive)
        return Text.TextSnapshotRange.Deleted;

      lock (this.items)
      {
        if (this.items.Count > 0)
        {
          // Quickly see if the last index is in the same document
          if ((this.lastIndex < this.items.Count) && (this.items[this.lastIndex].Document == location.Snapshot.Document))
          {
            // Quickly see if the last index translates to the snapshot
            Text.TextSnapshotRange previousRange = this.items[this.lastIndex].Translate(location.Snapshot);
            if (previousRange.Contains(location.Offset))
            {
              // The item at the last index contains the specified offset, so we can safely bail out
              return previousRange;
            }
          }

          // Locate the contextually relevant index with a search
          int index = this.items.GetIndexForInsertion(location);
          if (index >= 0)
          {
            this.lastIndex = index;
            return this.items[index].Translate(location.Snapshot);
          }
        }
      }

      return Text.TextSnapshotRange.Deleted;
    }

    /// <summary>
    /// Retrieves the collapsed <see cref="QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection"/> associated with the specified location.
    /// </summary>
    /// <param name="range">A <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> that specifies the range for which to retrieve collapsed ranges.</param>
    /// <returns>A <see cref="QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection"/> where <i>all</i> ranges overlap <paramref name="range"/> if the regions are collapsed; otherwise <b>null</b>.</returns>
    public Text.NormalizedTextSnapshotRangeCollection GetCollapsedRanges(Text.TextSnapshotRange range)
    {
      if (!IsActive)
        return null;

      lock (this.items)
      {
        if (this.items.Count > 0)
        {
          // Locate better contextually relevant index (instead of looping from beginning, we now use a search)
          int index = this.items.GetIndexForInsertion(new Text.TextSnapshotOffset(range.Snapshot, range.StartOffset));
          if (index < 0)
            index = ~index;

          if (index < this.items.Count)
          {
            List<Text.TextSnapshotRange> list = null;

            // Loop all possible ranges that could be relevant
            for (; index < this.items.Count; index++)
            {
              Text.TextSnapshotRange snapshotRange = this.items[index].Translate(range.Snapshot);
              if (snapshotRange.IsDeleted)
                continue;

              if (!snapshotRange.OverlapsWith(range))
                break;

              if (list == null)
                list = new List<Text.TextSnapshotRange>();

              list.Add(snapshotRange);
            }

            if (list != null)
              return new Text.NormalizedTextSnapshotRangeCollection(list, false);
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the visible offset for the specified offset.
    /// </summary>
    /// <param name="offset">A <see cref="Text.TextSnapshotOffset"/> that indiates the offset to coerce.</param>
    /// <param name="favorEnd"><b>true</b> to favor the end of the collapsed region; otherwise <b>false</b>.</param>
    /// <returns>An <see cref="int"/> which represents the actual visible offset.</returns>
    public int GetVisibleOffset(Text.TextSnapshotOffset offset, bool favorEnd)
    {
      int result = offset.Offset;

      Text.TextSnapshotRange collapsedRange = this.GetCollapsedRange(offset);
      if (!collapsedRange.IsDeleted)
        result = (favorEnd ? collapsedRange.EndOffset : collapsedRange.StartOffset);

      return result;
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Occurs when the manager is closed.
    /// </summary>
    protected virtual void OnClosed()
    {
      this.TextView.SyntaxEditor.DocumentTextChanged -= this.HandleDocumentTextChanged;
      this.TextView.SyntaxEditor.DocumentChanged -= this.HandleDocumentChanged;

      this.tagAggregator.TagsChanged -= this.TagsChanged;
      this.tagAggregator.Dispose();
    }

    /// <summary>
    /// Raises the <see cref="CollapsedRegionManager.RegionsChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
    protected virtual void OnRegionsChanged(Text.TextSnapshotRangeEventArgs e)
    {
      EventHandler<Text.TextSnapshotRangeEventArgs> handler = this.regionsChanged;
      if (handler != null)
        handler(this, e);
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Returns the <see cref="UI.WinForms.Controls.SyntaxEditor.ITextView"/> for which this instance is providing collapsed region information.
    /// </summary>
    /// <value>The <see cref="UI.WinForms.Controls.SyntaxEditor.ITextView"/> property.</value>    
    public UI.WinForms.Controls.SyntaxEditor.ITextView TextView
    {
      get
      {
        return textView;
      }
      private set
      {
        textView = value;
      }
    }
    #endregion

    #region Private Properties

    /// <summary>
    /// Gets or sets a value indicating whether the manager is active.
    /// </summary>
    /// <value>An <see cref="System.Boolean"/> value.</value>
    private Boolean IsActive
    {
      get
      {
        return ((this.flags & ManagerFlags.IsActive) == ManagerFlags.IsActive);
      }
      set
      {
        if (value)
          this.flags |= ManagerFlags.IsActive;
        else
          this.flags &= ~ManagerFlags.IsActive;
      }
    }

    #endregion
  }

  /// <summary>
  /// Implements the clipboard data object for the editor.
  /// </summary>
  internal class DefaultClipboardDataObject : EditorClipboardDataObjectBase
  {
    #region Fields

    private IDataObject innerDataObject;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultClipboardDataObject"/> class.
    /// </summary>
    internal DefaultClipboardDataObject()
    {
      this.innerDataObject = new DataObject();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultClipboardDataObject"/> class.
    /// </summary>
    /// <param name="dataObject">An <see cref="IDataObject"/> that provides the underlying data.</param>
    internal DefaultClipboardDataObject(IDataObject dataObject)
    {
      if (dataObject == null)
        throw new ArgumentNullException("dataObject");

      this.innerDataObject = dataObject;
    }
    #endregion

    #region Internal Methods

    /// <summary>
    /// Exports the specified ranges to the specified clipboard data format.
    /// </summary>
    /// <param name="editor">The <see cref="UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/> which owns the ranges to be exported.</param>
    /// <param name="snapshot">A <see cref="Text.ITextSnapshot"/> representing the immutable snapshot to use for the export.</param>
    /// <param name="ranges">An <see cref="IList{T}"/> of <see cref="Text.TextRange"/>s that should be exported.</param>
    internal void ExportRanges(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, Text.ITextSnapshot snapshot, IList<Text.TextRange> ranges)
    {
      if (editor == null)
        throw new ArgumentNullException("editor");
      if (snapshot == null)
        throw new ArgumentNullException("snapshot");
      if (ranges == null)
        throw new ArgumentNullException("ranges");

      // Determine if there are ranges to be exported
      if (ranges.Count > 0)
      {
        Text.Exporters.TextExporterFactory exporterFactory = new Text.Exporters.TextExporterFactory(editor.HighlightingStyleRegistry);

        // Identify the native exporters that should be used
        List<Text.Exporters.ITextExporter> nativeExporterList = new List<Text.Exporters.ITextExporter>();

        // Check if HTML is supported
        if (editor.CanCutCopyDragWithHtml)
          nativeExporterList.Add(exporterFactory.CreateHtmlClipboard());

        // Check if RTF is supported
        if (editor.CanCutCopyDragWithRtf)
          nativeExporterList.Add(exporterFactory.CreateRtf());

        // Export natively each format
        if (nativeExporterList.Count > 0)
        {
          foreach (Text.Exporters.ITextExporter exporter in nativeExporterList)
          {
            if ((exporter != null) && !string.IsNullOrEmpty(exporter.DataFormat))
            {
              string exportedData = exporter.Export(snapshot, ranges);
              if (exportedData != null)
                this.SetData(exporter.DataFormat, exportedData, true);
            }
          }
        }
      }
    }

    /// <summary>
    /// Exports the location for the specified data view to the specified clipboard format.
    /// </summary>
    /// <param name="view">The <see cref="UI.WinForms.Controls.SyntaxEditor.IEditorView"/> from which to export the location.</param>
    internal void ExportViewLocation(UI.WinForms.Controls.SyntaxEditor.IEditorView view)
    {
      Text.TextPositionRange viewPositionRange = view.Selection.PositionRange;

      this.SetData("DevComponents.IDE/Text/DataViewID/v1", view.UniqueId.ToString(), false);
      this.SetData("DevComponents.IDE/Text/ModelID/v1", ((Text.Parsing.IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString(), false);
      this.SetData("DevComponents.IDE/Text/DataViewLocation/v1", string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}:{3}", viewPositionRange.StartPosition.Line, viewPositionRange.StartPosition.Character, viewPositionRange.EndPosition.Line, viewPositionRange.EndPosition.Character), false);
    }
    #endregion

    #region Base Overrides

    /// <summary>
    /// Gets the specified data.
    /// </summary>
    /// <param name="format">The format of data.</param>
    /// <returns>
    /// The data of the specified format.
    /// </returns>
#if CODE_ANALYSIS
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
#endif
    public override object GetData(string format)
    {
      object result = null;
      try
      {
        if (this.GetDataPresent(format))
        {
          try
          {
            result = this.innerDataObject.GetData(format, false);
          }
          catch (OutOfMemoryException)
          {
          }
          catch (SystemException)
          {
            try
            {
              System.Threading.Thread.Sleep(100);
              result = this.innerDataObject.GetData(format, false);
            }
            catch (SystemException)
            {
            }
          }
        }
      }
      catch
      {
      }

      return result;
    }

    /// <summary>
    /// Determines whether the self has the specified data.
    /// </summary>
    /// <param name="format">The format of data.</param>
    /// <returns>
    /// <c>true</c> if specified data is present; otherwise, <c>false</c>.
    /// </returns>
#if CODE_ANALYSIS
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
#endif
    public override bool GetDataPresent(string format)
    {
      try
      {
        return this.innerDataObject.GetDataPresent(format, false);
      }
      catch (SystemException)
      {
        try
        {
          System.Threading.Thread.Sleep(100);
          return this.innerDataObject.GetDataPresent(format, false);
        }
        catch (SystemException)
        {
        }
        return false;
      }
    }

    /// <summary>
    /// Sets the specified data.
    /// </summary>
    /// <param name="format">The format of data.</param>
    /// <param name="value">The value for the data.</param>
    /// <param name="autoConvert">true to automatically convert the data to the specified format; otherwise, false.</param>
#if CODE_ANALYSIS
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
#endif
    protected override void SetData(string format, object value, bool autoConvert)
    {
      try
      {
        this.innerDataObject.SetData(format, autoConvert, value);
      }
      catch (SystemException)
      {
        try
        {
          System.Threading.Thread.Sleep(100);
          this.innerDataObject.SetData(format, autoConvert, value);
        }
        catch (SystemException)
        {
        }
      }
    }

    #endregion

    #region IEditorClipboardDataObject Interface

    /// <summary>
    /// Returns the inner <see cref="IDataObject"/>.
    /// </summary>
    /// <returns>
    /// An <see cref="IDataObject"/> instance.
    /// </returns>
    public override IDataObject ToDataObject()
    {
      return this.innerDataObject;
    }
    #endregion
  }
}
