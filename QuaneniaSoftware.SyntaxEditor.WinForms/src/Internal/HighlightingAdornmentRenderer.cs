/*
 * Paints highlight adornments, the styled ranges each visible view line reports, as filled or
 * bordered rectangles. Draw turns the text area origin and horizontal scroll into a pixel offset.
 * DrawHighlights then walks every line and range, moves each range's text bounds into view
 * coordinates and merges touching pieces. DrawHighlight paints each merged rectangle in its
 * range's style. No state is kept between calls.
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
  internal class HighlightingAdornmentRenderer : SyntaxEditorAdornmentRenderer {
    
    internal static HighlightingAdornmentRenderer defaultInstance = null;
    
    /// <summary>
    /// Rounded styles use a 1.75 corner radius and others use square corners; the fill is drawn
    /// before the border so the border stays on top, and the border color falls back to the style's
    /// foreground.
    /// </summary>
    private static void DrawHighlight(TextViewDrawContext drawContext, Rectangle rect, IHighlightingStyle style) {
      Boolean hasBackground = style.HasBackground;
      Boolean hasBorder = style.HasBorder;
      
      if ((style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder))) {
        // Stretches the rectangle to 2 pixels past the right of the draw bounds: Bounds.Right 500
        // and rect.Right 300 add 202, while a rectangle ending at 510 gives 500-510+2 = -8,
        // clamped to 0.
        rect.Width += Math.Max(0, (drawContext.Bounds.Right - rect.Right) + 2);
      }
      
      if ((style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded)) {
        if (hasBackground) {
          drawContext.FillRoundedRectangle(rect, 1.75F, style.Background.Value);
        }
        if (hasBorder) {
          drawContext.DrawRoundedRectangle(rect, 1.75F, (style.BorderColor ?? style.Foreground).Value, style.BorderKind, 1F);
        }
      }
      else {
        if (hasBackground) {
          drawContext.FillRectangle(rect, style.Background.Value);
        }
        if (hasBorder) {
          drawContext.DrawRectangle(rect, (style.BorderColor ?? style.Foreground).Value, style.BorderKind, 1F);
        }
      }
    }
    
    private static void DrawHighlights(TextViewDrawContext drawContext, Int32 left, Int32 top, ITextViewLineCollection visibleViewLines) {
      foreach (TextViewLine viewLine in visibleViewLines){
        foreach (StyledTextRange highlightingAdornmentRange in viewLine.GetHighlightingAdornmentRanges()) {
          IHighlightingStyle style = highlightingAdornmentRange.GetStyle();
          // Holds the pending run of touching rectangles for this range, so a range split into
          // several bounds is painted as one shape with one outline.
          Rectangle? consolidationRect = null;
          
          foreach (TextBounds bounds in viewLine.GetTextBounds(highlightingAdornmentRange.GetTextRange())){
            if ((bounds.Width > 0)) {
              Rectangle rect = bounds.Rect;
              rect.X += left;
              rect.Y += top;

              rect = RectangleExtensions.ToPixelAlignedRectangle(rect);
              
              // Only draw within draw context's clipping bounds
              if (drawContext.ClipBounds.IntersectsWith(rect)) {
                if (consolidationRect.HasValue) {
                  // Merges only when the new piece starts exactly at the run's right edge on the
                  // same row; X 10 width 20 followed by X 30 width 15 becomes X 10 width 35.
                  if (((consolidationRect.Value.Right == rect.X) && (consolidationRect.Value.Y == rect.Y) && (consolidationRect.Value.Height == rect.Height))) {
                    consolidationRect = new Rectangle(consolidationRect.Value.X, rect.Y, (consolidationRect.Value.Width + rect.Width), rect.Height);
                    continue;
                  }
                  DrawHighlight(drawContext, consolidationRect.Value, style);
                }
                consolidationRect = rect;
              }
            }
          }
          
          // Flushes the last pending run once every bound of the range has been seen.
          if (consolidationRect.HasValue) {
            DrawHighlight(drawContext, consolidationRect.Value, style);
          }
        }
      }
    }
    
    public override void Draw(TextViewDrawContext drawContext) {
      if ((drawContext != null)) {
        ITextView textView = drawContext.View;
        if ((textView != null)) {
          ITextViewLineCollection visibleViewLines = textView.VisibleViewLines;
          if ((visibleViewLines != null)) {
            Int32 xOffset = drawContext.TextAreaBounds.X;
            Int32 yOffset = drawContext.TextAreaBounds.Y;
            TextViewScrollState scrollState = textView.ScrollState;
            // With TextAreaBounds.X 40 and a horizontal scroll of 100, every text bound is shifted
            // by -60.
            Int32 leftPosition = (-scrollState.HorizontalAmount);
            DrawHighlights(drawContext, (xOffset + leftPosition), yOffset, visibleViewLines);
          }
        }
      }
    }
    
    internal static bool HasNoDefaultInstance() {
      return defaultInstance == null;
    }
    
    internal static HighlightingAdornmentRenderer GetDefaultInstance() {
      return defaultInstance;
    }
  }
}
