/*
 * Pairs a text range with a highlighting style for later drawing. The constructor requires a style
 * but accepts any range, and both setters are private. As a result, the style never changes after
 * construction, and Shift is the only way to move the range.
 */
using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal {
    /// <summary>
    /// Associates a text range with a highlighting style.
    /// </summary>
    internal class StyledTextRange {

        private IHighlightingStyle highlightingStyle;
        private QuaneniaSoftware.Text.TextRange textRange;
        public StyledTextRange(QuaneniaSoftware.Text.TextRange range, IHighlightingStyle style) {
            if ((object) style == null) {
                throw new ArgumentNullException("highlightingStyle");
            }
            this.SetTextRange(range);
            this.SetHighlightingStyle(style);
        }
        public IHighlightingStyle GetHighlightingStyle() {
            return this.highlightingStyle;
        }
        private void SetHighlightingStyle(IHighlightingStyle value) {
            this.highlightingStyle = value;
        }
        public QuaneniaSoftware.Text.TextRange GetTextRange() {
            return this.textRange;
        }
        private void SetTextRange(QuaneniaSoftware.Text.TextRange value) {
            this.textRange = value;
        }
        /// <summary>
        /// Builds a new range with both offsets moved by the same delta, so its length is kept. For
        /// example, range 10..15 shifted by -3 becomes 7..12.
        /// </summary>
        public void Shift(int delta) {
            TextRange current = GetTextRange();
            SetTextRange(new TextRange(current.StartOffset + delta, current.EndOffset + delta));
        }
    }
} //namespace
