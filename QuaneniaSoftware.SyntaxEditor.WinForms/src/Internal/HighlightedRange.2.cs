/*
 * Pairs a text range with a highlighting style and lets the range be moved by a fixed delta, while
 * the style, which must not be null, stays as set at construction.
 */
namespace QuaneniaSoftware.Internal
{
    internal class HighlightedRange
    {
        private global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle style;
        private global::QuaneniaSoftware.Text.TextRange range;
        public HighlightedRange(global::QuaneniaSoftware.Text.TextRange range, global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle style)
        {
            Ipu.OMe2Pq();
            // Only the style is checked; the range is stored as given.
            if (style == null)
            {
                throw new global::System.ArgumentNullException(EncodedStrings.Get(218410));
            }
            Range = range;
            Style = style;
        }
        public global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle Style
        {
            get
            {
                return style;
            }
            private set
            {
                style = value;
            }
        }
        public global::QuaneniaSoftware.Text.TextRange Range
        {
            get
            {
                return range;
            }
            private set
            {
                range = value;
            }
        }
        public void ShiftBy(int delta)
        {
            global::QuaneniaSoftware.Text.TextRange current = Range;
            // Both ends move by the same delta, so the length is kept: a range 10..15 shifted by
            // -3 becomes 7..12.
            Range = new global::QuaneniaSoftware.Text.TextRange(current.StartOffset + delta, current.EndOffset + delta);
        }
    }
}
