/*
 * Wraps an inner text layout and adds editor state on top of it: a list of highlighted ranges, a
 * range tracker, spacer tag ranges and a per-line cache of first non-whitespace indexes. Lines,
 * fonts, decorations, wrapping and tab settings are forwarded to the inner layout. OffsetRanges
 * shifts the tracked ranges and every highlight by the same delta, while UpdateSnapshot reaches
 * only the tracker. RunTextFormatter clears the cache after the inner layout reformats, so indexes
 * computed against old lines are not returned. Disposing this object disposes the inner layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal {
  internal class EditorTextLayout : ITextLayout, IDisposable {
    private List<HighlightedRange> highlights;
    private bAg rangeTracker;
    private int[] firstNonWhitespaceIndexes;
    private IList<TagSnapshotRange<IIntraLineSpacerTag>> spacerTagRanges;
    private ITextLayout innerLayout;

    public EditorTextLayout(
      bAg rangeTracker,
      ITextLayout innerLayout,
      IList<TagSnapshotRange<IIntraLineSpacerTag>> spacerTagRanges)
    {
      // RuntimeInitializer runs before the argument checks. spacerTagRanges is not checked and may
      // be stored as null.
      RuntimeInitializer.Initialize();
      if (rangeTracker == null)
        throw new System.ArgumentNullException(EncodedStrings.Get(220262));
      if (innerLayout == null)
        throw new System.ArgumentNullException(EncodedStrings.Get(220298));
      this.rangeTracker = rangeTracker;
      this.innerLayout = innerLayout;
      this.spacerTagRanges = spacerTagRanges;
    }

    public void AddHighlight(TextRange range, IHighlightingStyle style, double? weight)
    {
      HighlightedRange highlight = new HighlightedRange(range, style, weight);
      // The list is created on the first add. Until then GetHighlights returns null; afterwards it
      // returns the live list rather than a copy.
      if (this.highlights == null)
        this.highlights = new List<HighlightedRange>();
      this.highlights.Add(highlight);
    }

    public IList<HighlightedRange> GetHighlights() => this.highlights;

    /// <summary>
    /// Disposing here disposes the inner layout, so this wrapper owns it. The tracker and the
    /// highlights are left alone.
    /// </summary>
    public void Dispose() => this.innerLayout.Dispose();

    public int GetFirstNonWhitespaceCharacterIndex(
      Lazy<ITextBufferReader> readerFactory,
      ref ITextBufferReader reader,
      int lineIndex)
    {
      // The cache is sized from the line count on first call and filled with -1, meaning not yet
      // computed; it is dropped when the text formatter runs again.
      if (this.firstNonWhitespaceIndexes == null)
      {
        this.firstNonWhitespaceIndexes = new int[this.Lines.Count];
        int length = this.firstNonWhitespaceIndexes.Length;
        while (--length >= 0)
          this.firstNonWhitespaceIndexes[length] = -1;
      }
      // The bounds check comes after allocation, so the array length, which is the line count at
      // the first call, sets the valid range.
      if (lineIndex < 0 || lineIndex >= this.firstNonWhitespaceIndexes.Length)
        throw new ArgumentOutOfRangeException(EncodedStrings.Get(220328));
      if (this.firstNonWhitespaceIndexes[lineIndex] == -1)
      {
        ITextLayoutLine line = this.Lines[lineIndex];
        int startCharacterIndex = line.StartCharacterIndex;
        // num1 is the line's end character index, leaving out the hard line break character. A
        // line starting at 10 with 6 characters and a hard break gives 15, and an empty line stays
        // at its start.
        int num1 = startCharacterIndex + System.Math.Max(0, line.CharacterCount - (line.HasHardLineBreak ? 1 : 0));
        ITextProvider textProvider = this.TextProvider;
        // Both ends are translated from character indexes to reader offsets before the scan.
        int trailingOffsetBucket = textProvider.Translate(startCharacterIndex, TextProviderTranslateModes.MaximumDeferToTrailing);
        int offsetBucket = textProvider.Translate(num1, TextProviderTranslateModes.MaximumDeferToTrailing);
        // The reader is created from the factory only when the caller has none. It is handed back
        // through ref so that later calls for other lines reuse it.
        if (reader == null)
          reader = readerFactory.Value;
        reader.Offset = trailingOffsetBucket;
        while (!reader.IsAtEnd && reader.Offset < offsetBucket)
        {
          char ch = reader.Read();
          if (ch == '\t' || ch == ' ')
            continue;
          // Read has already moved past the character, so Offset - 1 is its position. That
          // position is translated back to a character index with the default mode.
          int characterIndex = reader.Offset - 1;
          this.firstNonWhitespaceIndexes[lineIndex] = textProvider.Translate(characterIndex, default(TextProviderTranslateModes));
          break;
        }
        // A line holding only spaces and tabs, or nothing at all, caches its end index num1
        // instead.
        if (this.firstNonWhitespaceIndexes[lineIndex] == -1)
          this.firstNonWhitespaceIndexes[lineIndex] = num1;
      }
      return this.firstNonWhitespaceIndexes[lineIndex];
    }

    public IList<TagSnapshotRange<IIntraLineSpacerTag>> GetSpacerTagRanges() => this.spacerTagRanges;

    public IList<ITextLayoutLine> Lines => this.innerLayout.Lines;

    public void RunTextFormatter(IDisposable a)
    {
      this.innerLayout.RunTextFormatter(a);
      // The cache is cleared after the inner formatter runs because line boundaries may have
      // changed.
      this.firstNonWhitespaceIndexes = null;
    }

    /// <summary>
    /// Only the range tracker sees the new snapshot; highlights keep their current ranges.
    /// </summary>
    public void UpdateSnapshot(ITextSnapshot snapshot) => this.rangeTracker.iwf(snapshot);

    /// <summary>
    /// The font, color and line decoration setters pass their range and value straight to the inner
    /// layout and record nothing here.
    /// </summary>
    public void SetFontFamily(int a, int e, string f) => this.innerLayout.SetFontFamily(a, e, f);

    public void SetFontSize(int a, int e, float f) => this.innerLayout.SetFontSize(a, e, f);

    public void SetFontStyle(int a, int e, FontStyles f) => this.innerLayout.SetFontStyle(a, e, f);

    public void SetFontWeight(int a, int e, FontWeights f) => this.innerLayout.SetFontWeight(a, e, f);

    public void SetForeground(int a, int e, Color? f) => this.innerLayout.SetForeground(a, e, f);

    public void SetStrikethrough(int a, int e, bool f) => this.innerLayout.SetStrikethrough(a, e, f);

    public void SetStrikethrough(
      int a,
      int e,
      LineKind f,
      Color? g,
      TextLineWeight i = default)
    {
      this.innerLayout.SetStrikethrough(a, e, f, g, i);
    }

    public void SetUnderline(int a, int e, bool f) => this.innerLayout.SetUnderline(a, e, f);

    public void SetUnderline(int a, int e, LineKind f, Color? g, TextLineWeight i = default) => this.innerLayout.SetUnderline(a, e, f, g, i);

    public IList<ITextSpacer> Spacers => this.innerLayout.Spacers;

    public int SpaceWidth => this.innerLayout.SpaceWidth;

    public int TabSize
    {
      get => this.innerLayout.TabSize;
      set => this.innerLayout.TabSize = value;
    }

    public ITextProvider TextProvider => this.innerLayout.TextProvider;

    public void OffsetRanges(int delta)
    {
      // Tracked ranges and highlights move by the same delta so they stay aligned. A delta of 5
      // turns a highlight spanning 10 to 20 into 15 to 25.
      this.rangeTracker.lwB(delta);
      if (this.highlights == null)
        return;
      foreach (HighlightedRange highlight in this.highlights)
        highlight.Offset(delta);
    }

    public TextLayoutWrapping TextWrapping
    {
      get => this.innerLayout.TextWrapping;
      set => this.innerLayout.TextWrapping = value;
    }

    /// <summary>
    /// Reads the tracker's ranges through its kwV member.
    /// </summary>
    public IList<TextRange> GetTrackedRanges() => this.rangeTracker.kwV();

    public int WrappedLineIndentAmount
    {
      get => this.innerLayout.WrappedLineIndentAmount;
      set => this.innerLayout.WrappedLineIndentAmount = value;
    }
  }
}
