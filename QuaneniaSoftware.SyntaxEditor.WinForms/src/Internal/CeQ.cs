/*
 * Paints the editor's selection highlights onto the text area. Draw gets the visible view lines,
 * but skips painting when the editor is single-line and unfocused. It shifts the origin by the
 * text area position and the horizontal scroll. DrawSelections then builds rectangles for each
 * visible non-empty range through FeF.PCp and fills them with the active or inactive selection
 * brush.
 */
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    internal class CeQ : aev
    {
        private static void DrawSelections(TextViewDrawContext drawContext, ITextPositionRangeCollection positionRanges, int offsetX, int offsetY, ITextViewLineCollection viewLines, bool isFocused)
        {
            var editorView = drawContext.View as IEditorView;
            if (editorView == null) return;

            if (viewLines.Count == 0) return;

            // Finds the first range at or after the first visible line's start. A negative result
            // is the complement of the insertion point, so -3 becomes index 2.
            int i = positionRanges.BinarySearch(viewLines[0].StartPosition);
            if (i < 0) i = ~i;
            if (i >= positionRanges.Count) return;

            // Process possible selections
            TextPositionRange positionRange;
            // Walks every remaining range. PCp returns null for ranges wholly outside the visible
            // lines, so those ranges are skipped rather than ending the loop.
            do
            {
                positionRange = positionRanges[i++].NormalizedTextPositionRange;
                if (positionRange.IsZeroLength) continue;

                FeF blockSelection = FeF.PCp(editorView, positionRange, editorView.Selection.Mode == SelectionModes.Block, positionRanges.Count > 1);
                if (blockSelection == null) continue;

                // Draw selection		
                blockSelection.mC1(drawContext, offsetX, offsetY, isFocused ? drawContext.SelectedTextBackground : drawContext.InactiveSelectedTextBackground);
            }
            while (i < positionRanges.Count);
        }

        public override void Draw(TextViewDrawContext drawContext)
        {
            if (drawContext == null) return;

            var editorView = drawContext.View as IEditorView;
            if (editorView == null) return;

            bool isFocused = editorView.ContainsFocus;
            ITextViewLineCollection viewLines = null;
            if (editorView.SyntaxEditor.IsMultiLine || isFocused) viewLines = editorView.VisibleViewLines;
            if (viewLines == null) return;

            Rectangle r = drawContext.TextAreaBounds;
            int offsetX = r.X;
            int offsetY = r.Y;
            TextViewScrollState scrollState = editorView.ScrollState;
            // The scroll amount is negated so scrolled content moves left; a scroll of 40 shifts
            // every rectangle 40 pixels left.
            int offsetX2 = -scrollState.HorizontalAmount;
            DrawSelections(drawContext, editorView.Selection.Ranges, offsetX + offsetX2, offsetY, viewLines, isFocused);
        }
    }
}
