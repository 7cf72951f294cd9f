/*
 * Paints the selection background for the visible part of the editor view. Draw checks the
 * context, the view and its visible lines, and works out the text-area origin shifted left by the
 * horizontal scroll amount. It then hands the selection's ranges to DrawTextPositionRanges, which
 * builds a SelectionSpan for each non-empty range, starting at the first range at or after the top
 * visible line's start, and paints it.
 */
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
  internal partial class SelectedTextDecoratorLayer : LayerBase
  {
    private static void DrawTextPositionRanges(TextViewDrawContext context, ITextPositionRangeCollection textPositionRanges, int offsetX, int offsetY, ITextViewLineCollection viewLines, bool isActive)
    {
      var view = context.View as IEditorView;
      if (view == null)
        return;

      if (viewLines.Count == 0)
        return;

      // BinarySearch returns a match's index, or the complement of the insertion point when there
      // is no match; ~ turns -3 into 2, the first range after the top line's start.
      int startIndex = textPositionRanges.BinarySearch(viewLines[0].StartPosition);
      if (startIndex < 0)
        startIndex = ~startIndex;
      if (startIndex < textPositionRanges.Count)
      {
        // When there is more than one range, SelectionSpan.Create is told that several ranges are
        // present.
        bool anyMultiState = textPositionRanges.Count > 1;

        // The loop runs to the end of the collection; ranges below the visible lines are not cut
        // off here.
        while (startIndex < textPositionRanges.Count)
        {
          var textPositionRange = textPositionRanges[startIndex++].NormalizedTextPositionRange;
          if (textPositionRange.IsZeroLength)
            continue;

          var selectionSpan = SelectionSpan.Create(view, textPositionRange, view.Selection.Mode == SelectionModes.Block, anyMultiState);
          if (selectionSpan != null)
          {
            Brush brush = isActive ? context.SelectedTextBackground : context.InactiveSelectedTextBackground;
            selectionSpan.Draw(context, offsetX, offsetY, brush);
          }
        }
      }
    }

    /// <inheritdoc/>
    public override void Draw(TextViewDrawContext drawContext)
    {
      if (drawContext == null)
        return;

      var view = drawContext.View as IEditorView;
      if (view == null)
        return;

      var containsFocus = view.ContainsFocus;
      // Without focus, a single-line editor shows no selection, while a multi-line one still draws
      // it with the inactive brush.
      if (!containsFocus && !view.SyntaxEditor.IsMultiLine)
        return;

      var viewLines = view.VisibleViewLines;
      if (viewLines == null)
        return;

      int offsetX = drawContext.TextAreaBounds.X;
      int offsetY = drawContext.TextAreaBounds.Y;
      // Negated so that content scrolled right by N pixels is drawn N pixels further left.
      int horizOffset = -view.ScrollState.HorizontalAmount;

      DrawTextPositionRanges(drawContext, view.Selection.Ranges, offsetX + horizOffset, offsetY, viewLines, containsFocus);
    }
  }
}
