/*
 * Tracks the widest text view lines seen so far, up to 20 of them. Each entry pairs a snapshot
 * line with its measured width. SetCachedWidths updates or adds entries, keeping only the widest
 * ones once the cache is full, and OnSnapshotChanged moves entries to the new snapshot or drops
 * them. The maximum is cached in fMaximumWidth, where int.MaxValue means unknown, and MaximumWidth
 * recomputes it lazily from the entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal
{
  /// <summary>
  /// Represents a line width cache.
  /// </summary>
  internal class LineWidthCache
  {
    private LineWidthCache.LineWidth[] fCacheArray;
    private int fCacheArrayCount;
    /// <summary>
    /// Largest cached width, or int.MaxValue when it must be recomputed on the next MaximumWidth
    /// read.
    /// </summary>
    private int fMaximumWidth;

    /// <summary>
    /// Initializes a new instance of the <see cref="LineWidthCache" /> class.
    /// </summary>
    public LineWidthCache()
    {
      this.fCacheArray = new LineWidthCache.LineWidth[20];
      this.fMaximumWidth = int.MaxValue;
    }

    private void Remove(int index)
    {
      // Removing the widest entry invalidates the maximum instead of searching for the next one.
      if (this.fCacheArray[index].Width == this.fMaximumWidth)
        this.fMaximumWidth = int.MaxValue;
      // Moves the last entry into the gap, so removal takes constant time but reorders entries.
      if (index < this.fCacheArrayCount - 1)
        this.fCacheArray[index] = this.fCacheArray[this.fCacheArrayCount - 1];
      --this.fCacheArrayCount;
    }

    private void SetCachedWidth(ITextViewLine line)
    {
      Size size = line.Size;
      int width = size.Width;
      // While the maximum is unknown this never fires, and the lazy recompute picks the width up
      // instead.
      if (width > this.fMaximumWidth)
        this.fMaximumWidth = width;
      ITextSnapshotLine startLine = line.SnapshotRange.StartLine;
      for (int index = 0; index < this.fCacheArrayCount; ++index)
      {
        LineWidthCache.LineWidth lineWidth = this.fCacheArray[index];
        // Lines are matched by start offset, so measuring a cached line again updates its width in
        // place.
        if (lineWidth.TextSnapshotLine.StartOffset == startLine.StartOffset)
        {
          // If the widest line shrinks, say from 500 to 300, the old maximum may no longer be held
          // by any entry, so it is marked unknown.
          if (lineWidth.Width == this.fMaximumWidth && width < this.fMaximumWidth)
            this.fMaximumWidth = int.MaxValue;
          lineWidth.Width = width;
          return;
        }
      }
      if (this.fCacheArrayCount < 20)
      {
        this.fCacheArray[this.fCacheArrayCount++] = new LineWidthCache.LineWidth(startLine, width);
      }
      else
      {
        int num1 = int.MaxValue;
        int index1 = 0;
        for (int index2 = 0; index2 < this.fCacheArrayCount; ++index2)
        {
          LineWidthCache.LineWidth lineWidth = this.fCacheArray[index2];
          if (lineWidth.Width < num1)
          {
            index1 = index2;
            num1 = lineWidth.Width;
          }
        }
        // Once full, a new line must beat the narrowest entry: with a narrowest width of 120, a
        // 100-wide line is ignored and a 150-wide line replaces it.
        if (width <= num1)
          return;
        this.fCacheArray[index1] = new LineWidthCache.LineWidth(startLine, width);
      }
    }

    /// <summary>Clears the cache.</summary>
    public void Clear()
    {
      this.fCacheArrayCount = 0;
      this.fMaximumWidth = int.MaxValue;
    }

    /// <summary>Gets the maximum cached line width.</summary>
    public int MaximumWidth
    {
      get
      {
        if (this.fMaximumWidth == int.MaxValue)
        {
          this.fMaximumWidth = 0;
          for (int index = 0; index < this.fCacheArrayCount; ++index)
            this.fMaximumWidth = Math.Max(this.fMaximumWidth, this.fCacheArray[index].Width);
        }
        return this.fMaximumWidth;
      }
    }

    /// <summary>Updates the state of the cache for the specified changes.</summary>
    /// <param name="oldSnapshot">The old snapshot instance.</param>
    /// <param name="newSnapshot">The new snapshot instance.</param>
    public void OnSnapshotChanged(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
    {
      if (this.fCacheArrayCount <= 0)
        return;
      // Entries can only be translated within one document; a snapshot of another document
      // discards them all.
      if (oldSnapshot.Document == newSnapshot.Document)
      {
        int index = 0;
        while (index < this.fCacheArrayCount)
        {
          LineWidthCache.LineWidth lineWidth = this.fCacheArray[index];
          TextSnapshotRange snapshotRange = lineWidth.TextSnapshotLine.SnapshotRange;
          // Tracks each line into the new snapshot; a range that the mode reports as deleted drops
          // the entry.
          TextSnapshotRange textSnapshotRange = snapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
          if (!textSnapshotRange.IsDeleted)
          {
            lineWidth.TextSnapshotLine = textSnapshotRange.StartLine;
            ++index;
          }
          else
          {
            this.Remove(index);
            // The index is not advanced because Remove moved the last entry into this slot, which
            // still needs checking.
            continue;
          }
        }
      }
      else
        this.Clear();
    }

    /// <summary>Sets the given line widths.</summary>
    /// <param name="editorViewLines">A list of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine" /> instances to set.</param>
    public void SetCachedWidths(IList<ITextViewLine> editorViewLines)
    {
      // A null list is ignored; lines are processed in order, so a later copy of the same line
      // overwrites the earlier width.
      if (editorViewLines == null)
        return;
      foreach (ITextViewLine editorViewLine in (IEnumerable<ITextViewLine>) editorViewLines)
        this.SetCachedWidth(editorViewLine);
    }

    /// <summary>
    /// Represents a line width.
    /// </summary>
    private class LineWidth
    {
      private int fWidth;
      private ITextSnapshotLine fLine;

      /// <summary>
      /// Initializes a new instance of the <see cref="LineWidthCache.LineWidth" /> class.
      /// </summary>
      /// <param name="line">The <see cref="ITextSnapshotLine" />.</param>
      /// <param name="width">The width.</param>
      public LineWidth(ITextSnapshotLine line, int width)
      {
        if (line == null)
          throw new ArgumentNullException(nameof (line));
        this.fLine = line;
        this.TextSnapshotLine = line;
        this.Width = width;
      }

      public int Width
      {
        get => this.fWidth;
        set => this.fWidth = value;
      }

      public ITextSnapshotLine TextSnapshotLine
      {
        get
        {
          return this.fLine;
        }
        set => this.fLine = value;
      }
    }
  }
}
