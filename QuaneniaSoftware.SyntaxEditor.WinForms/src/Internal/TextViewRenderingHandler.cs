/*
 * Paints one frame of a text view onto a canvas. TextView_Canvas_Draw first applies pending
 * scrolling and derives the text area rectangle from the viewport, padding and zoom. It then fills
 * the background, draws the fixed margins, draws either the scrollable editor margins or the
 * printer margins, and draws the text layers last, clipped to the text area. Each margin is laid
 * out by taking space from the edges of a shrinking rectangle. Every PushBounds/PushClip on the
 * shared draw context is matched by a pop, so each later step sees the frame's original bounds.
 */
namespace QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class TextViewRenderingHandler {
    /// <summary>
    /// The view whose margins, layers, scroll state and geometry are read on every draw; it is set
    /// once by the constructor.
    /// </summary>
    private TextView _textView;
    public TextViewRenderingHandler(TextView textView) 
        {
        _textView = textView;
    }
    /// <summary>
    /// Lays out margins against the full draw bounds. The four running totals record how much of
    /// each edge earlier margins have already taken. A left or right margin gets the height that
    /// remains between the top and bottom totals. A top or bottom margin gets the width that
    /// remains between the left and right totals. Example with bounds 0,0,500x300: a FixedTop
    /// margin of height 20 is handled first and gets (0,0,500,20). A FixedLeft margin of width 40
    /// then gets (0,20,40,280).
    /// </summary>
    private void DrawFixedMargins(TextViewDrawContext drawContext) {
        IEditorView editorView = _textView as IEditorView;
        if (editorView == null) {
            return;
        }
        IEditorViewMarginCollection margins = editorView.Margins;
        if (margins == null) {
            return;
        }
        int left = 0;
        int top = 0;
        int right = 0;
        int bottom = 0;
        Size desiredSize;
        Rectangle clipBounds = drawContext.Bounds;
        // The collection is walked from its last index down, so margins later in the collection
        // are placed first and take the outermost positions on their edge.
        for (int index = ((ICollection<IEditorViewMargin>)margins).Count - 1; index >= 0; index--) {
            IEditorViewMargin margin = ((IList<IEditorViewMargin>)margins)[index];
            if (margin.Visibility == Visibility.Visible) {
                IUIElement marginElement = ((ITextViewMargin)margin).VisualElement;
                if (marginElement != null) {
                    Rectangle? marginBounds = null;
                    switch (margin.Placement) {
                        case EditorViewMarginPlacement.FixedLeft:
                            desiredSize = marginElement.DesiredSize;
                            // Math.Max keeps the width and height from going negative once earlier
                            // margins have used up more than the available space.
                            marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Y + top, Math.Max(0, desiredSize.Width), Math.Max(0, clipBounds.Height - top - bottom));
                            desiredSize = marginElement.DesiredSize;
                            left += desiredSize.Width;
                            break;
                        case EditorViewMarginPlacement.FixedTop:
                            desiredSize = marginElement.DesiredSize;
                            marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Y + top, Math.Max(0, clipBounds.Width - left - right), Math.Max(0, desiredSize.Height));
                            desiredSize = marginElement.DesiredSize;
                            top += desiredSize.Height;
                            break;
                        case EditorViewMarginPlacement.FixedRight:
                            desiredSize = marginElement.DesiredSize;
                            // A right margin is placed inward from the right edge. Example: with
                            // Right 500, 16 pixels already taken and a width of 20, X is 500-16-20
                            // = 464.
                            marginBounds = new Rectangle(clipBounds.Right - right - desiredSize.Width, clipBounds.Y + top, Math.Max(0, desiredSize.Width), Math.Max(0, clipBounds.Height - top - bottom));
                            desiredSize = marginElement.DesiredSize;
                            right += desiredSize.Width;
                            break;
                        case EditorViewMarginPlacement.FixedBottom:
                            desiredSize = marginElement.DesiredSize;
                            marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Bottom - bottom - desiredSize.Height, Math.Max(0, clipBounds.Width - left - right), Math.Max(0, desiredSize.Height));
                            desiredSize = marginElement.DesiredSize;
                            bottom += desiredSize.Height;
                            break;
                    }
                    // Scrollable placements match no case here, so marginBounds stays null and
                    // those margins are left to DrawScrollableMargins.
                    if (marginBounds.HasValue) {
                        Rectangle contentClipBounds = marginBounds.Value;
                        // Only the clip is intersected with the draw bounds. The margin keeps its
                        // full rectangle as bounds, but anything it paints outside the visible
                        // area is cut off.
                        contentClipBounds.Intersect(clipBounds);
                        // Bounds are pushed before the clip and popped in reverse order after
                        // Draw, so the context stacks return to their earlier state for the next
                        // margin.
                        drawContext.PushBounds(marginBounds.Value);
                        drawContext.PushClip(contentClipBounds);
                        ((ITextViewMargin)margin).Draw(drawContext);
                        drawContext.PopClip();
                        drawContext.PopBounds();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Uses the same edge-taking layout as DrawFixedMargins, but inside the scrollable content host
    /// rectangle. That rectangle is first converted to draw-context coordinates. An editor view
    /// uses its scrollable placements. A view that is not an editor view but is a printer view uses
    /// its printer margins instead.
    /// </summary>
    private void DrawScrollableMargins(TextViewDrawContext drawContext, int zoom) {
        IEditorView editorView = _textView as IEditorView;
        if (editorView != null) {
            IEditorViewMarginCollection margins = editorView.Margins;
            if (margins != null) {
                int left = 0;
                int top = 0;
                int right = 0;
                int bottom = 0;
                Rectangle clipBounds = _textView.ScrollableContentHostBounds;
                // The host rectangle's position and size are divided by zoom, with integer
                // division, and then offset by the draw bounds origin. Example: host X 60, zoom 2
                // and draw X 0 give X 30, and host width 501 gives width 250.
                clipBounds = new Rectangle(drawContext.Bounds.X + (clipBounds.X / zoom), drawContext.Bounds.Y + (clipBounds.Y / zoom), clipBounds.Width / zoom, clipBounds.Height / zoom);
                for (int index = ((ICollection<IEditorViewMargin>)margins).Count - 1; index >= 0; index--) {
                    IEditorViewMargin margin = ((IList<IEditorViewMargin>)margins)[index];
                    if (margin.Visibility == Visibility.Visible) {
                        IUIElement marginElement = ((ITextViewMargin)margin).VisualElement;
                        if (marginElement != null) {
                            Rectangle? marginBounds = null;
                            switch (margin.Placement) {
                                // The cases appear in a different order from the fixed version,
                                // but the order of the cases has no effect; only the collection
                                // order decides placement.
                                case EditorViewMarginPlacement.ScrollableBottom:
                                    marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Bottom - bottom - marginElement.DesiredSize.Height, Math.Max(0, clipBounds.Width - left - right), Math.Max(0, marginElement.DesiredSize.Height));
                                    bottom += marginElement.DesiredSize.Height;
                                    break;
                                case EditorViewMarginPlacement.ScrollableLeft:
                                    marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Y + top, Math.Max(0, marginElement.DesiredSize.Width), Math.Max(0, clipBounds.Height - top - bottom));
                                    left += marginElement.DesiredSize.Width;
                                    break;
                                case EditorViewMarginPlacement.ScrollableRight:
                                    marginBounds = new Rectangle(clipBounds.Right - right - marginElement.DesiredSize.Width, clipBounds.Y + top, Math.Max(0, marginElement.DesiredSize.Width), Math.Max(0, clipBounds.Height - top - bottom));
                                    right += marginElement.DesiredSize.Width;
                                    break;
                                case EditorViewMarginPlacement.ScrollableTop:
                                    marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Y + top, Math.Max(0, clipBounds.Width - left - right), Math.Max(0, marginElement.DesiredSize.Height));
                                    top += marginElement.DesiredSize.Height;
                                    break;
                            }
                            if (marginBounds.HasValue) {
                                Rectangle contentClipBounds = marginBounds.Value;
                                // Clipping to the converted host rectangle stops a margin that
                                // overflows from painting outside the scrollable area.
                                contentClipBounds.Intersect(clipBounds);
                                drawContext.PushBounds(marginBounds.Value);
                                drawContext.PushClip(contentClipBounds);
                                ((ITextViewMargin)margin).Draw(drawContext);
                                drawContext.PopClip();
                                drawContext.PopBounds();
                            }
                        }
                    }
                }
                // Ends the editor path once its margins are drawn. The printer path sits in the
                // else branch, so it is reached only when the view is not an editor view.
                return;
            }
        }
        else  {
            // Printer margin placements are plain Left/Top/Right/Bottom and are laid out relative
            // to the same zoom-adjusted host rectangle.
            IPrinterView printerView = _textView as IPrinterView;
            if (printerView != null) {
                IPrinterViewMarginCollection margins = printerView.Margins;
                if (margins != null) {
                    int left = 0;
                    int top = 0;
                    int right = 0;
                    int bottom = 0;
                    Rectangle clipBounds = _textView.ScrollableContentHostBounds;
                    clipBounds = new Rectangle(drawContext.Bounds.X + (clipBounds.X / zoom), drawContext.Bounds.Y + (clipBounds.Y / zoom), clipBounds.Width / zoom, clipBounds.Height / zoom);
                    for (int index = ((ICollection<IPrinterViewMargin>)margins).Count - 1; index >= 0; index--) {
                        IPrinterViewMargin margin = ((IList<IPrinterViewMargin>)margins)[index];
                        // No visibility test is applied to printer margins; only a missing visual
                        // element causes one to be skipped.
                        IUIElement marginElement = ((ITextViewMargin)margin).VisualElement;
                        if (marginElement != null) {
                            Rectangle? marginBounds = null;
                            switch (margin.Placement) {
                                case PrinterViewMarginPlacement.Bottom:  {
                                        marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Bottom - bottom - marginElement.DesiredSize.Height, Math.Max(0, clipBounds.Width - left - right), Math.Max(0, marginElement.DesiredSize.Height));
                                        bottom += marginElement.DesiredSize.Height;
                                        break;
                                    }
                                case PrinterViewMarginPlacement.Left:  {
                                        marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Y + top, Math.Max(0, marginElement.DesiredSize.Width), Math.Max(0, clipBounds.Height - top - bottom));
                                        left += marginElement.DesiredSize.Width;
                                        break;
                                    }
                                case PrinterViewMarginPlacement.Right:  {
                                        marginBounds = new Rectangle(clipBounds.Right - right - marginElement.DesiredSize.Width, clipBounds.Y + top, Math.Max(0, marginElement.DesiredSize.Width), Math.Max(0, clipBounds.Height - top - bottom));
                                        right += marginElement.DesiredSize.Width;
                                        break;
                                    }
                                case PrinterViewMarginPlacement.Top:  {
                                        marginBounds = new Rectangle(clipBounds.X + left, clipBounds.Y + top, Math.Max(0, clipBounds.Width - left - right), Math.Max(0, marginElement.DesiredSize.Height));
                                        top += marginElement.DesiredSize.Height;
                                        break;
                                    }
                            }
                            if (marginBounds.HasValue) {
                                Rectangle contentClipBounds = marginBounds.Value;
                                contentClipBounds.Intersect(clipBounds);
                                drawContext.PushBounds(marginBounds.Value);
                                drawContext.PushClip(contentClipBounds);
                                ((ITextViewMargin)margin).Draw(drawContext);
                                drawContext.PopClip();
                                drawContext.PopBounds();
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Draws the layers in the order the host returns them, so each later layer paints over earlier
    /// ones. If the view has no layer host, no text is drawn.
    /// </summary>
    private void DrawText(TextViewDrawContext drawContext) {
        TextViewLayerHost layerHost = _textView.GetLayerHost();
        if (layerHost == null) {
            return;
        }
        foreach (TextViewLayer layer in layerHost.GetLayers()) {
            layer.Draw(drawContext);
        }
    }
    /// <summary>
    /// Handles one canvas draw and expects the event's context to be a TextViewDrawContext; the
    /// cast throws if it is some other type. A null argument draws nothing and skips the OnRendered
    /// notification.
    /// </summary>
    internal void TextView_Canvas_Draw(CanvasDrawEventArgs e) {
        if (e == null) {
            return;
        }
        // Runs before any geometry is read, so that the viewport bounds used below already reflect
        // any scroll that was still pending.
        _textView.GetScrollState().PerformDeferredScrolling();
        // Get the draw context and viewport
        TextViewDrawContext drawContext = (TextViewDrawContext)e.Context;
        Rectangle viewportBounds = _textView.TextAreaViewportBounds;
        Size textAreaSize = _textView.TextAreaSize;
        int zoom = _textView.ZoomLevel;
        var visibleViewLines = _textView.VisibleViewLines;
        // Document text area
        Rectangle modelBounds = drawContext.Bounds;
        // The viewport offset, minus padding, is scaled down by zoom and added to the draw origin.
        // Example: origin 10, viewport X 84, left padding 4 and zoom 2 give 10 + 80/2 = 50.
        int x = modelBounds.X + ((viewportBounds.X - _textView.GetTextAreaPadding().Left) / zoom);
        int y = modelBounds.Y + ((viewportBounds.Y - _textView.GetTextAreaPadding().Top) / zoom);
        // Only the offset is divided by zoom; the text area width and height are used as the view
        // reports them.
        drawContext.TextAreaBounds = new Rectangle(x, y, textAreaSize.Width, textAreaSize.Height);
        // The flag stays true for the whole frame and is reset only after the text layers finish
        // drawing.
        drawContext.IsNativeRendering = true;
        // The background is filled before the margins and text so that they paint over it.
        drawContext.FillRectangle(drawContext.Bounds, drawContext.PlainTextBackground);
        // Draw margins
        DrawFixedMargins(drawContext);
        DrawScrollableMargins(drawContext, zoom);
        // The text layers draw last and inside a bounds and clip equal to the text area, so their
        // output cannot spill into the margins.
        drawContext.PushBounds(drawContext.TextAreaBounds);
        drawContext.PushClip(drawContext.TextAreaBounds);
        DrawText(drawContext);
        drawContext.PopClip();
        drawContext.PopBounds();
        drawContext.IsNativeRendering = false;
        // Raised only after every push has been popped and the native rendering flag has been
        // cleared.
        _textView.OnRendered();
    }
}
