/*
 * Draws a TextView onto a print page's draw context. OnDraw refreshes the view layout and works
 * out the text area from the zoom level. It then fills the background and draws the fixed margins,
 * then the scrollable margins (or the printer view's margins), then the text layer clipped to the
 * text area, and finally raises the view's rendered notification. Each margin routine stacks
 * margins inward from the edges by keeping a running total of the width or height already used on
 * each side. DrawMargin wraps each margin in a balanced push and pop of bounds and clip, so the
 * context's stacks are unchanged between margins. The only shared state is the view set in the
 * constructor.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents the rendering surface within a <see cref="TextView"/> specifically designed to print out to another device context.
    /// </summary>
    internal class PrinterRenderingSurface
    {
        /// <summary>
        /// Set once in the constructor; every drawing method reads its margins, layout, bounds and
        /// text layer from this view.
        /// </summary>
        private readonly TextView view;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterRenderingSurface"/> class.
        /// </summary>
        /// <param name="view">The owning <see cref="TextView"/>.</param>
        public PrinterRenderingSurface(TextView view)
        {
            // Initialize
            this.view = view;
        }

        /// <summary>
        /// Draws a margin within the specified bounds, clipped to the available area.
        /// </summary>
        /// <param name="drawContext">A <see cref="TextViewDrawContext"/>.</param>
        /// <param name="margin">The margin to draw.</param>
        /// <param name="marginBounds">The bounds of the margin.</param>
        /// <param name="drawBounds">The bounds of the available area.</param>
        private static void DrawMargin(TextViewDrawContext drawContext, ITextViewMargin margin, Rectangle marginBounds, Rectangle drawBounds)
        {
            // Rectangle is a value type, so Intersect changes only this copy and leaves
            // marginBounds whole for PushBounds. If the two rectangles don't overlap, Intersect
            // yields an empty rectangle, so nothing of the margin shows.
            var clipBounds = marginBounds;
            clipBounds.Intersect(drawBounds);

            // The margin sees its full bounds as its coordinate space but paints only inside the
            // clipped part. The pops run in reverse order of the pushes, which puts the context
            // back as it was for the next margin or the text.
            drawContext.PushBounds(marginBounds);
            drawContext.PushClip(clipBounds);
            margin.Draw(drawContext);
            drawContext.PopClip();
            drawContext.PopBounds();
        }

        /// <summary>
        /// Draws the fixed margins of the editor view.
        /// </summary>
        /// <param name="drawContext">A <see cref="TextViewDrawContext"/>.</param>
        private void DrawFixedMargins(TextViewDrawContext drawContext)
        {
            // Fixed margins are only read from an IEditorView; for any other view this method
            // draws nothing.
            var view = this.view as IEditorView;
            if (view == null)
                return;

            var margins = view.Margins;
            if (margins == null)
                return;

            // Initialize bounds variables for the fixed margins
            int fixedLeftWidth = 0,
                fixedTopHeight = 0,
                fixedRightWidth = 0,
                fixedBottomHeight = 0;
            // Fixed margins are laid out against the edges of the whole context area, not against
            // the scrollable area.
            var drawBounds = drawContext.Bounds;

            // Draw the margins in reverse order
            for (var index = margins.Count - 1; index >= 0; index--)
            {
                var margin = margins[index];
                if (margin.Visibility != Visibility.Visible)
                    continue;

                var visualElement = margin.VisualElement;
                if (visualElement == null)
                    continue;

                // Stays null for placements other than the four fixed ones, such as the scrollable
                // ones, so those margins are skipped here and drawn by DrawScrollableMargins.
                Rectangle? drawMarginBounds = null;
                switch (margin.Placement)
                {
                    case EditorViewMarginPlacement.FixedLeft:
                        // A left margin spans the height left after the top and bottom margins
                        // already placed in this loop. For example, with a height of 100 and a
                        // 20-high top margin placed earlier, it starts 20 down and is 80 high.
                        // Math.Max stops a negative height when the stacked margins are taller
                        // than the area.
                        drawMarginBounds = new Rectangle(drawBounds.X + fixedLeftWidth, drawBounds.Y + fixedTopHeight, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, drawBounds.Height - fixedTopHeight - fixedBottomHeight));
                        fixedLeftWidth += visualElement.DesiredSize.Width;
                        break;
                    case EditorViewMarginPlacement.FixedRight:
                        // A right margin's X is the right edge minus the width already used on the
                        // right minus its own width; with Right 500, nothing used yet and width
                        // 40, X is 460.
                        drawMarginBounds = new Rectangle(drawBounds.Right - fixedRightWidth - visualElement.DesiredSize.Width, drawBounds.Y + fixedTopHeight, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, drawBounds.Height - fixedTopHeight - fixedBottomHeight));
                        fixedRightWidth += visualElement.DesiredSize.Width;
                        break;
                    case EditorViewMarginPlacement.FixedBottom:
                        // The bottom edge is handled the same way: Y is the bottom minus the
                        // height already used at the bottom minus the margin's own height. Its
                        // width leaves out the left and right margins placed earlier.
                        drawMarginBounds = new Rectangle(drawBounds.X + fixedLeftWidth, drawBounds.Bottom - fixedBottomHeight - visualElement.DesiredSize.Height, Math.Max(0, drawBounds.Width - fixedLeftWidth - fixedRightWidth), Math.Max(0, visualElement.DesiredSize.Height));
                        fixedBottomHeight += visualElement.DesiredSize.Height;
                        break;
                    case EditorViewMarginPlacement.FixedTop:
                        drawMarginBounds = new Rectangle(drawBounds.X + fixedLeftWidth, drawBounds.Y + fixedTopHeight, Math.Max(0, drawBounds.Width - fixedLeftWidth - fixedRightWidth), Math.Max(0, visualElement.DesiredSize.Height));
                        fixedTopHeight += visualElement.DesiredSize.Height;
                        break;
                }

                if (drawMarginBounds.HasValue)
                    DrawMargin(drawContext, margin, drawMarginBounds.Value, drawBounds);
            }
        }

        /// <summary>
        /// Draws the scrollable margins of the editor view, or the margins of the printer view.
        /// </summary>
        /// <param name="drawContext">A <see cref="TextViewDrawContext"/>.</param>
        /// <param name="zoomLevel">The zoom level to use.</param>
        private void DrawScrollableMargins(TextViewDrawContext drawContext, int zoomLevel)
        {
            // An editor view takes its scrollable-placed margins from the same list as its fixed
            // margins. Any other view is tried as a printer view in the else branch.
            var view = this.view as IEditorView;
            if (view != null)
            {
                var margins = view.Margins;
                if (margins == null)
                    return;

                // Initialize bounds variables for the scroll area margins
                int scrollableLeftWidth = 0,
                    scrollableTopHeight = 0,
                    scrollableRightWidth = 0,
                    scrollableBottomHeight = 0;

                // Get the scrollable area scaled by the zoom level
                var drawBounds = this.view.ScrollableContentHostBounds;
                // The view's scrollable host bounds are divided by the zoom level and moved to the
                // context's origin. This is integer division, so it truncates: X 150 at zoom 2
                // becomes 75, added to drawContext.Bounds.X. A zoom level of zero throws
                // DivideByZeroException.
                drawBounds = new Rectangle(drawContext.Bounds.X + (drawBounds.X / zoomLevel), drawContext.Bounds.Y + (drawBounds.Y / zoomLevel), drawBounds.Width / zoomLevel, drawBounds.Height / zoomLevel);

                // Draw the margins in reverse order
                for (var index = margins.Count - 1; index >= 0; index--)
                {
                    var margin = margins[index];
                    if (margin.Visibility != Visibility.Visible)
                        continue;

                    var visualElement = margin.VisualElement;
                    if (visualElement == null)
                        continue;

                    Rectangle? drawMarginBounds = null;
                    // Same inward stacking as the fixed margins, but measured against the scaled
                    // scrollable area and its own four running totals.
                    switch (margin.Placement)
                    {
                        case EditorViewMarginPlacement.ScrollableBottom:
                            drawMarginBounds = new Rectangle(drawBounds.X + scrollableLeftWidth, drawBounds.Bottom - scrollableBottomHeight - visualElement.DesiredSize.Height, Math.Max(0, drawBounds.Width - scrollableLeftWidth - scrollableRightWidth), Math.Max(0, visualElement.DesiredSize.Height));
                            scrollableBottomHeight += visualElement.DesiredSize.Height;
                            break;
                        case EditorViewMarginPlacement.ScrollableTop:
                            drawMarginBounds = new Rectangle(drawBounds.X + scrollableLeftWidth, drawBounds.Y + scrollableTopHeight, Math.Max(0, drawBounds.Width - scrollableLeftWidth - scrollableRightWidth), Math.Max(0, visualElement.DesiredSize.Height));
                            scrollableTopHeight += visualElement.DesiredSize.Height;
                            break;
                        case EditorViewMarginPlacement.ScrollableLeft:
                            drawMarginBounds = new Rectangle(drawBounds.X + scrollableLeftWidth, drawBounds.Y + scrollableTopHeight, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, drawBounds.Height - scrollableTopHeight - scrollableBottomHeight));
                            scrollableLeftWidth += visualElement.DesiredSize.Width;
                            break;
                        case EditorViewMarginPlacement.ScrollableRight:
                            drawMarginBounds = new Rectangle(drawBounds.Right - scrollableRightWidth - visualElement.DesiredSize.Width, drawBounds.Y + scrollableTopHeight, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, drawBounds.Height - scrollableTopHeight - scrollableBottomHeight));
                            scrollableRightWidth += visualElement.DesiredSize.Width;
                            break;
                    }

                    // The scaled scrollable area is passed as the available area, so these margins
                    // are clipped to it rather than to the whole page.
                    if (drawMarginBounds.HasValue)
                        DrawMargin(drawContext, margin, drawMarginBounds.Value, drawBounds);
                }
            }
            else
            {
                // This branch lays out a printer view's own margins inside the same scaled area.
                var printerView = this.view as IPrinterView;
                if (printerView == null)
                    return;

                var margins = printerView.Margins;
                if (margins == null)
                    return;

                // Initialize bounds variables for the printer margins
                int fixedLeftWidth = 0,
                    fixedTopHeight = 0,
                    fixedRightWidth = 0,
                    fixedBottomHeight = 0;

                // Get the scrollable area scaled by the zoom level
                var drawBounds = this.view.ScrollableContentHostBounds;
                drawBounds = new Rectangle(drawContext.Bounds.X + (drawBounds.X / zoomLevel), drawContext.Bounds.Y + (drawBounds.Y / zoomLevel), drawBounds.Width / zoomLevel, drawBounds.Height / zoomLevel);

                // Draw the margins in reverse order
                for (var index = margins.Count - 1; index >= 0; index--)
                {
                    // Printer margins are not filtered by Visibility; each one with a visual
                    // element is laid out.
                    var margin = margins[index];
                    var visualElement = margin.VisualElement;
                    if (visualElement == null)
                        continue;

                    Rectangle? drawMarginBounds = null;
                    // Any placement outside these four leaves the bounds null, and the margin is
                    // skipped.
                    switch (margin.Placement)
                    {
                        case PrinterViewMarginPlacement.Left:
                            drawMarginBounds = new Rectangle(drawBounds.X + fixedLeftWidth, drawBounds.Y + fixedTopHeight, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, drawBounds.Height - fixedTopHeight - fixedBottomHeight));
                            fixedLeftWidth += visualElement.DesiredSize.Width;
                            break;
                        case PrinterViewMarginPlacement.Top:
                            drawMarginBounds = new Rectangle(drawBounds.X + fixedLeftWidth, drawBounds.Y + fixedTopHeight, Math.Max(0, drawBounds.Width - fixedLeftWidth - fixedRightWidth), Math.Max(0, visualElement.DesiredSize.Height));
                            fixedTopHeight += visualElement.DesiredSize.Height;
                            break;
                        case PrinterViewMarginPlacement.Right:
                            drawMarginBounds = new Rectangle(drawBounds.Right - fixedRightWidth - visualElement.DesiredSize.Width, drawBounds.Y + fixedTopHeight, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, drawBounds.Height - fixedTopHeight - fixedBottomHeight));
                            fixedRightWidth += visualElement.DesiredSize.Width;
                            break;
                        case PrinterViewMarginPlacement.Bottom:
                            drawMarginBounds = new Rectangle(drawBounds.X + fixedLeftWidth, drawBounds.Bottom - fixedBottomHeight - visualElement.DesiredSize.Height, Math.Max(0, drawBounds.Width - fixedLeftWidth - fixedRightWidth), Math.Max(0, visualElement.DesiredSize.Height));
                            fixedBottomHeight += visualElement.DesiredSize.Height;
                            break;
                    }

                    if (drawMarginBounds.HasValue)
                        DrawMargin(drawContext, margin, drawMarginBounds.Value, drawBounds);
                }
            }
        }

        /// <summary>
        /// Draws the text of the view.
        /// </summary>
        /// <param name="drawContext">A <see cref="TextViewDrawContext"/>.</param>
        private void DrawTextView(TextViewDrawContext drawContext)
        {
            // With no text layer, no text is drawn. Visuals are drawn in the order GetVisuals
            // returns them, so later ones paint over earlier ones.
            var textLayer = this.view.GetTextLayer();
            if (textLayer != null)
            {
                foreach (var visual in textLayer.GetVisuals())
                    visual.Draw(drawContext);
            }
        }

        /// <summary>
        /// Does the work needed to draw the <see cref="TextView"/>.
        /// </summary> 
        /// <param name="e">A <see cref="CanvasDrawEventArgs"/> that contains information about the drawing to perform.</param> 
        internal void OnDraw(CanvasDrawEventArgs e)
        {
            // A null argument draws nothing and does not raise the rendered notification.
            if (e != null)
            {
                // The layout is brought up to date before any bounds or sizes are read below. The
                // canvas control's DpiScaleChanged marks the layout dirty, so this is where a DPI
                // change takes effect.
                this.view.GetLayoutTracker().Update();

                // The context must be a TextViewDrawContext or the cast throws
                // InvalidCastException; the printer canvas control's CreateDrawContext creates
                // one.
                var drawContext = (TextViewDrawContext)e.Context;
                var textAreaViewportBounds = this.view.TextAreaViewportBounds;
                var textAreaSize = this.view.TextAreaSize;
                // The text area's offset from the content host's top-left is divided by this zoom
                // level and added to the context origin; its size is used unscaled. For example,
                // viewport X 140, host left 20, zoom 2 and context X 50 give a text area X of 110.
                int zoomLevel = this.view.ZoomLevel;
                _ = this.view.VisibleViewLines;

                // Set the area in which we should be drawing the text
                drawContext.TextAreaBounds = new Rectangle(drawContext.Bounds.X + ((textAreaViewportBounds.X - this.view.GetContentHostBounds().Left) / zoomLevel), drawContext.Bounds.Y + ((textAreaViewportBounds.Y - this.view.GetContentHostBounds().Top) / zoomLevel), textAreaSize.Width, textAreaSize.Height);

				// Enable native text rendering
				drawContext.IsNativeRendering = true;

                // Draw the background
                drawContext.FillRectangle(drawContext.Bounds, drawContext.PlainTextBackground);

                // Draw the margins
                DrawFixedMargins(drawContext);
                // The drawing order sets what covers what: background first, then the fixed
                // margins, then the scrollable margins, and the text last, on top.
                DrawScrollableMargins(drawContext, zoomLevel);

				// Draw the text
                drawContext.PushBounds(drawContext.TextAreaBounds);
				// The clip is the overlap of the current clip and the text area, so text can't
				// paint over the margins or outside the page's clip.
				drawContext.PushClip(Rectangle.Intersect(drawContext.ClipBounds, drawContext.TextAreaBounds));
                    DrawTextView(drawContext);
                // Popped in reverse order of the pushes, so the context is back to the page bounds
                // and clip before native rendering is turned off.
                drawContext.PopClip();
                drawContext.PopBounds();

				// Disable native text rendering
				drawContext.IsNativeRendering = false;

                // Raise the event
                this.view.OnRendered();
            }
        }
    }
}
