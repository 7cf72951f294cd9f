/*
 * Keeps up to 20 of the widest rendered lines seen so far, each with its measured width, plus a
 * cached maximum of those widths. Update feeds measured view lines in. Translate moves the kept
 * lines onto a newer snapshot of the same document. The value int.MaxValue in maximumWidth marks
 * the cache as stale, so MaximumWidth rescans the entries on its next read.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace QuaneniaSoftware.Internal
{
  internal class WidestLineTracker
  {
    private WidestLineTracker.Entry[] entries = new WidestLineTracker.Entry[20];
    private int count;
    /// <summary>
    /// int.MaxValue means unknown; any step that may lower the maximum sets it back to this value.
    /// </summary>
    private int maximumWidth = int.MaxValue;

    public WidestLineTracker() => RuntimeInitializer.Initialize();

    public void Clear()
    {
      this.count = 0;
      this.maximumWidth = int.MaxValue;
    }

    public int MaximumWidth
    {
      get
      {
        if (this.maximumWidth != int.MaxValue)
          return this.maximumWidth;
        // Example: entries of 120, 340 and 90 give 340; with no entries the result is 0.
        this.maximumWidth = 0;
        for (int index = 0; index < this.count; ++index)
          this.maximumWidth = Math.Max(this.maximumWidth, this.entries[index].Width);
        return this.maximumWidth;
      }
    }

    public void Translate(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
    {
      if (this.count <= 0)
        return;
      // Lines from another document cannot be translated, so every entry is dropped.
      if (oldSnapshot.Document != newSnapshot.Document)
      {
        this.Clear();
      }
      else
      {
        for (int index = 0; index < this.count; ++index)
        {
          WidestLineTracker.Entry entry = this.entries[index];
          TextSnapshotRange range = entry.Line.SnapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
          if (range.IsDeleted)
          {
            this.RemoveAt(index);
            // RemoveAt moves the last entry into this slot, so the same index is checked again.
            --index;
          }
          else
            entry.Line = range.StartLine;
        }
      }
    }

    private void RemoveAt(int index)
    {
      if (this.entries[index].Width == this.maximumWidth)
        this.maximumWidth = int.MaxValue;
      // Removal moves the last entry into the gap instead of shifting the rest, so entry order is
      // not kept.
      if (index >= this.count - 1)
      {
        this.count = this.count - 1;
      }
      else
      {
        this.entries[index] = this.entries[this.count - 1];
        this.count = this.count - 1;
      }
    }

    public void Update(IList<ITextViewLine> viewLines)
    {
      if (viewLines == null)
        return;
      foreach (ITextViewLine viewLine in viewLines)
        this.UpdateLine(viewLine);
    }

    private void UpdateLine(ITextViewLine viewLine)
    {
      Size size = viewLine.Size;
      int width = size.Width;
      // While the cache is stale this comparison is never true, which leaves the maximum to the
      // later rescan.
      if (width > this.maximumWidth)
        this.maximumWidth = width;
      ITextSnapshotLine startLine = viewLine.SnapshotRange.StartLine;
      for (int index = 0; index < this.count; ++index)
      {
        WidestLineTracker.Entry entry = this.entries[index];
        // Lines are matched by start offset, so a re-measured line updates its existing entry
        // instead of adding a second one.
        if (entry.Line.StartOffset == startLine.StartOffset)
        {
          // If this entry held the maximum of 500 and now measures 400, another entry may be the
          // widest, so the cache is marked stale.
          if (entry.Width == this.maximumWidth && width < this.maximumWidth)
            this.maximumWidth = int.MaxValue;
          entry.Width = width;
          return;
        }
      }
      if (this.count < 20)
      {
        this.entries[this.count++] = new WidestLineTracker.Entry(startLine, width);
      }
      else
      {
        int minimumWidth = int.MaxValue;
        int minimumIndex = 0;
        for (int index = 1; index < this.count; ++index)
        {
          WidestLineTracker.Entry entry = this.entries[index];
          if (entry.Width < minimumWidth)
          {
            minimumWidth = entry.Width;
            minimumIndex = index;
          }
        }
        // When the list is full, a line no wider than the narrowest entry found is ignored;
        // otherwise it replaces that entry.
        if (width <= minimumWidth)
          return;
        this.entries[minimumIndex] = new WidestLineTracker.Entry(startLine, width);
      }
    }

    private class Entry
    {
      private int width;
      private ITextSnapshotLine line;

      public Entry(ITextSnapshotLine line, int width)
      {
        RuntimeInitializer.Initialize();
        if (line == null)
          throw new ArgumentNullException(EncodedStrings.Get(219010));
        this.Line = line;
        this.Width = width;
      }

      public int Width
      {
        get => this.width;
        set => this.width = value;
      }

      public ITextSnapshotLine Line
      {
        get => this.line;
        set => this.line = value;
      }
    }
  }
}
