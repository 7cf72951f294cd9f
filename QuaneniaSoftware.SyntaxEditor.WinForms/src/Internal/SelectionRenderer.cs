/*
 * Paints the background of each non-empty selection range from the first visible line onward. Draw
 * skips single-line editors that lack focus and passes the text area origin adjusted by horizontal
 * scroll. DrawSelection finds the first range at or after the first visible line's start. It hands
 * that range and every later one to a SelectionPaintHelper, with the focused or inactive selection
 * brush.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {
  using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
  
  internal class SelectionRenderer : SyntaxEditorAdornmentRenderer {
    
    internal static SelectionRenderer defaultInstance = null;
    
    private static void DrawSelection(TextViewDrawContext drawContext, ITextPositionRangeCollection textPositionRangeCollection, Int32 rectLeft, Int32 rectTop, ITextViewLineCollection visibleViewLines, Boolean hasFocus) {
      IEditorView editorView = (drawContext.View as IEditorView);
      if ((editorView == null)) {
        return;
      }
      if ((visibleViewLines.Count == 0)) {
        return;
      }
      // A negative result is treated as the complement of an insertion point, so -4 becomes 3 and
      // scanning starts at the first range past that position.
      Int32 index = textPositionRangeCollection.BinarySearch(visibleViewLines[0].StartPosition);
      if ((index < 0)) {
        index = (~index);
      }
      if ((index >= textPositionRangeCollection.Count)) {
        return;
      }
      // showAll is true only when the selection holds several ranges, and it is passed unchanged
      // to every paint helper.
      Boolean showAll = (textPositionRangeCollection.Count > 1);
      // The loop runs to the end of the collection rather than stopping at the last visible line;
      // each range is normalized first, so a reversed selection is handled like a forward one.
      while ((index < textPositionRangeCollection.Count)){
        TextPositionRange range = textPositionRangeCollection[index++];

        TextPositionRange normalizedRange = range.NormalizedTextPositionRange;
        if ((normalizedRange.IsZeroLength)) {
          continue;
        }
        Boolean isBlockMode = (editorView.Selection.Mode == SelectionModes.Block);
        SelectionPaintHelper paintHelper = SelectionPaintHelper.GetPaintHelper(editorView, normalizedRange, isBlockMode, showAll);
        if ((paintHelper != null)) {
          Brush brush = (hasFocus ? drawContext.SelectedTextBackground : drawContext.InactiveSelectedTextBackground);
          paintHelper.PaintSelection(drawContext, rectLeft, rectTop, brush);
        }
      }
    }
    
    public override void Draw(TextViewDrawContext drawContext) {
      if ((drawContext != null)) {
        IEditorView editorView = (drawContext.View as IEditorView);
        if ((editorView != null)) {
          Boolean hasFocus = editorView.ContainsFocus;
          // A single-line editor without focus draws no selection; a multi-line one still shows
          // it, using the inactive brush.
          if ((hasFocus || editorView.SyntaxEditor.IsMultiLine)) {
            ITextViewLineCollection visibleViewLines = editorView.VisibleViewLines;
            if ((visibleViewLines != null)) {
              Int32 left = drawContext.TextAreaBounds.X;
              Int32 top = drawContext.TextAreaBounds.Y;
              TextViewScrollState scrollState = editorView.ScrollState;
              Int32 leftPosition = (-scrollState.HorizontalAmount);
              DrawSelection(drawContext, editorView.Selection.Ranges, (left + leftPosition), top, visibleViewLines, hasFocus);
            }
          }
        }
      }
    }
    
    internal static bool HasNoDefaultInstance() {
      return defaultInstance == null;
    }
    
    internal static SelectionRenderer GetDefaultInstance() {
      return defaultInstance;
    }
  }
}
