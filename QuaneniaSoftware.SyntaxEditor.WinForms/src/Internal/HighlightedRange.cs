/*
 * Holds one highlight: a text range together with its style and an optional weight. Style and
 * weight are fixed at construction. Only the range changes, through Offset, which EditorTextLayout
 * calls to shift highlights by a delta.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal {
  internal class HighlightedRange {
    private readonly double? weight;
    private readonly IHighlightingStyle style;
    private TextRange range;

    public HighlightedRange(TextRange range, IHighlightingStyle style, double? weight) {
      RuntimeInitializer.Initialize();
      // A null style is rejected, but a null weight is allowed.
      if (style == null)
        throw new ArgumentNullException(EncodedStrings.Get(220350));
      this.SetRange(range);
      this.style = style;
      this.weight = weight;
    }

    public double? GetWeight()
    {
      return this.weight;
    }

    public IHighlightingStyle GetStyle()
    {
      return this.style;
    }

    public TextRange GetRange() {
      return this.range;
    }

    private void SetRange(TextRange value) {
      this.range = value;
    }

    public void Offset(int delta) {
      // Both ends shift by delta, so the length is kept. Start 4 and end 9 with a delta of -2
      // become 2 and 7.
      TextRange textRange = this.GetRange();
      this.SetRange(new TextRange(textRange.StartOffset + delta, textRange.EndOffset + delta));
    }
  }
}
