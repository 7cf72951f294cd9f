/*
 * Paints the selection background for the visible part of an editor view. Draw decides whether
 * painting happens and where the text origin lies. DrawSelectionRanges then walks the selection
 * ranges from the first visible line onward, builds geometry for each non-empty range and fills it
 * with the active or inactive selection brush.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
  internal class SelectionLayer : TextViewLayerBase {
    private static void DrawSelectionRanges(
      TextViewDrawContext context,
      ITextPositionRangeCollection ranges,
      int x,
      int y,
      ITextViewLineCollection viewLines,
      bool isActive)
    {
      if (!(context.View is IEditorView editorView) || viewLines.Count == 0)
        return;
      // BinarySearch returns the complement of the insertion point when no range matches exactly,
      // so ~index gives the first range at or after the first visible line's start.
      int index = ranges.BinarySearch(viewLines[0].StartPosition);
      if (index < 0)
        index = ~index;
      if (index >= ranges.Count)
        return;
      // Whether there are several ranges is passed to the geometry builder together with the block
      // selection mode.
      bool flag = ranges.Count > 1;
      while (index < ranges.Count)
      {
        TextPositionRange range = ranges[index++].NormalizedTextPositionRange;
        // Zero-length ranges get no background.
        if (!range.IsZeroLength)
        {
          bool blockSelection = editorView.Selection.Mode == SelectionModes.Block;
          RAj selectedTextGeometry = RAj.ONf(editorView, range, blockSelection, flag);
          if (selectedTextGeometry != null)
          {
            Brush brush = isActive ? context.SelectedTextBackground : context.InactiveSelectedTextBackground;
            selectedTextGeometry.XNp(context, x, y, brush);
          }
        }
      }
    }

    public override void Draw(TextViewDrawContext a) {
      if (a == null)
        return;
      if (!(a.View is IEditorView editorView))
        return;
      bool focusedState = editorView.ContainsFocus;
      // An unfocused single-line editor shows no selection. An unfocused multi-line editor still
      // draws it, using the inactive brush.
      if (!focusedState && !editorView.SyntaxEditor.IsMultiLine)
        return;
      ITextViewLineCollection visibleViewLines = editorView.VisibleViewLines;
      if (visibleViewLines == null)
        return;
      Rectangle textAreaBounds = a.TextAreaBounds;
      int x = textAreaBounds.X;
      int y = textAreaBounds.Y;
      TextViewScrollState scrollState = editorView.ScrollState;
      // Shifting x by the negative scroll amount moves the text left. A text area X of 20 with 50
      // scrolled gives an x of -30.
      int num = -scrollState.HorizontalAmount;
      SelectionLayer.DrawSelectionRanges(a, editorView.Selection.Ranges, x + num, y, visibleViewLines, focusedState);
    }
  }
}
