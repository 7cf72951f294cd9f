/*
 * Pairs a required highlighting style with the text range it covers. AdjustOffset swaps in a new
 * range shifted by a given amount.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal
{
  internal class SyntaxHighlighterStyleLayer
  {
    private IHighlightingStyle style;
    private TextRange range;

    public SyntaxHighlighterStyleLayer(TextRange highlightSpan, IHighlightingStyle style)
    {
      if (style == null)
        throw new System.ArgumentNullException("style");

      Range = highlightSpan;
      Style = style;
    }

    public IHighlightingStyle Style
    {
      get { return style; }
      private set { style = value; }
    }

    public TextRange Range
    {
      get { return range; }
      private set { range = value; }
    }

    public void AdjustOffset(int amount)
    {
      // Both ends move by the same amount, so the length is kept: 10–15 shifted by -3 becomes
      // 7–12, and nothing stops the offsets going negative.
      var currentHighlightSpan = Range;
      Range = new TextRange(currentHighlightSpan.StartOffset + amount, currentHighlightSpan.EndOffset + amount);
    }
  }
}
