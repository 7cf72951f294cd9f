/*
 * Paints the selection background of an editor view. Draw stops for non-editor views and for an
 * unfocused single-line editor, and shifts the text-area origin left by the horizontal scroll
 * amount. It then hands the selection ranges to DrawSelection. DrawSelection builds an Eex for
 * each non-empty range and fills it with the active or inactive selection brush, depending on
 * focus.
 */
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal class Neb : UeM
{
    private static void DrawSelection(TextViewDrawContext drawContext, ITextPositionRangeCollection ranges, int x, int y, ITextViewLineCollection viewLines, bool isActive)
    {
        if (!(drawContext.View is IEditorView editorView))
        {
            return;
        }
        if (viewLines.Count == 0)
        {
            return;
        }
        // Starts at the index found for the first visible line's start; a negative result is the
        // complement of the insertion index, which ~ recovers.
        int i = ranges.BinarySearch(viewLines[0].StartPosition);
        if (i < 0)
        {
            i = ~i;
        }
        // Connector strips between line rectangles are drawn only when the selection has more than
        // one range.
        bool hasMultipleRanges = ranges.Count > 1;
        // Ranges beyond the visible area still go through Eex.Create, which returns null for them,
        // so nothing is drawn.
        while (i < ranges.Count)
        {
            TextPositionRange textPositionRange = ranges[i++].NormalizedTextPositionRange;
            if (!textPositionRange.IsZeroLength)
            {
                bool blockSelection = editorView.Selection.Mode == SelectionModes.Block;
                Eex eex = Eex.Create(editorView, textPositionRange, blockSelection, hasMultipleRanges);
                if (eex != null)
                {
                    Brush highlightBrush = (isActive ? drawContext.SelectedTextBackground : drawContext.InactiveSelectedTextBackground);
                    eex.Draw(drawContext, x, y, highlightBrush);
                }
            }
        }
    }

    public override void Draw(TextViewDrawContext drawContext)
    {
        if (drawContext == null || !(drawContext.View is IEditorView editorView))
        {
            return;
        }
        bool containsFocus = editorView.ContainsFocus;
        if (!containsFocus && !editorView.SyntaxEditor.IsMultiLine)
        {
            return;
        }
        ITextViewLineCollection visibleViewLines = editorView.VisibleViewLines;
        if (visibleViewLines != null)
        {
            int x = drawContext.TextAreaBounds.X;
            int y = drawContext.TextAreaBounds.Y;
            int num = -editorView.ScrollState.HorizontalAmount;
            DrawSelection(drawContext, editorView.Selection.Ranges, x + num, y, visibleViewLines, containsFocus);
        }
    }
}
