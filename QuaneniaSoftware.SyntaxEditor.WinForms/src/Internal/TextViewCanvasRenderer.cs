/*
 * Paints a text view onto a canvas in one pass: OnCanvasDraw works out the text area rectangle,
 * fills the whole draw bounds with the plain-text background, lays out and draws margins, then
 * draws layers clipped to the text area. Margins are placed by one algorithm used three times. It
 * walks a margin collection from last to first, and each margin takes a strip along one edge of
 * the space still free. Running left, top, right and bottom offsets then shrink that space for the
 * margins that follow. Every margin and the layer pass are drawn between a matching push and pop
 * of bounds and clip on the shared draw context.
 */
namespace QuaneniaSoftware.Internal {
    using System;
    using System.Drawing;
    using QuaneniaSoftware.UI.WinForms.Controls;
    using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

    internal class TextViewCanvasRenderer {

        // Fields
        private TextView textView;
        /// <summary>
        /// Shared static slot read through IsInstanceMissing and GetInstance.
        /// </summary>
        internal static TextViewCanvasRenderer instance;

        // Methods
        public TextViewCanvasRenderer(TextView view) {
            RuntimeInitializer.Initialize();
            this.textView = view;
        }

        /// <summary>
        /// Draws only margins placed on the four fixed edges, laid out inside context.Bounds. A
        /// view that is not an IEditorView, or has no margin collection, gets no fixed margins.
        /// </summary>
        private void DrawFixedMargins(TextViewDrawContext context) {
            IEditorView editorView = this.textView as IEditorView;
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
            Rectangle bounds = context.Bounds;
            // Because the walk starts at the last margin, the last margin in the collection takes
            // the outermost strip on its edge, and earlier margins sit further inward.
            for (int index = (margins.Count - 1); index >= 0; index--) {
                IEditorViewMargin margin = margins[index];
                if (margin.Visibility != Visibility.Visible) {
                    continue;
                }
                IUIElement element = ((ITextViewMargin)margin).VisualElement;
                if (element == null) {
                    continue;
                }
                Rectangle? marginBounds = null;
                Size size;
                // Example with bounds (0,0,500,300): a FixedLeft margin 40 wide gets (0,0,40,300)
                // and left becomes 40. A FixedTop margin 20 high then gets (40,0,460,20) and top
                // becomes 20. A FixedRight margin 30 wide then gets (470,20,30,280).
                switch (margin.Placement) {
                    case EditorViewMarginPlacement.FixedRight:
                        size = element.DesiredSize;
                        // The right strip starts its desired width in from the edge still free.
                        // Its height leaves out strips already taken at top and bottom, and
                        // Math.Max stops width or height going negative once the margins outgrow
                        // the bounds.
                        marginBounds = new Rectangle((bounds.Right - right - size.Width), (bounds.Y + top), Math.Max(0, size.Width), Math.Max(0, (bounds.Height - top - bottom)));
                        right += size.Width;
                        break;
                    case EditorViewMarginPlacement.FixedBottom:
                        size = element.DesiredSize;
                        // A bottom strip spans the width left between the left and right margins
                        // placed so far, and it sits just above any bottom strips already placed.
                        marginBounds = new Rectangle((bounds.X + left), (bounds.Bottom - bottom - size.Height), Math.Max(0, (bounds.Width - left - right)), Math.Max(0, size.Height));
                        bottom += size.Height;
                        break;
                    case EditorViewMarginPlacement.FixedLeft:
                        size = element.DesiredSize;
                        marginBounds = new Rectangle((bounds.X + left), (bounds.Y + top), Math.Max(0, size.Width), Math.Max(0, (bounds.Height - top - bottom)));
                        left += size.Width;
                        break;
                    case EditorViewMarginPlacement.FixedTop:
                        size = element.DesiredSize;
                        marginBounds = new Rectangle((bounds.X + left), (bounds.Y + top), Math.Max(0, (bounds.Width - left - right)), Math.Max(0, size.Height));
                        top += size.Height;
                        break;
                }
                // Scrollable placements match no case above and leave marginBounds null, so this
                // pass skips them and DrawScrollableMargins draws them instead.
                if (marginBounds.HasValue) {
                    // The clip is the margin rectangle cut down to the overall bounds. A margin
                    // whose desired size overruns the bounds keeps its full rectangle as bounds
                    // but cannot paint outside them.
                    Rectangle clip = marginBounds.Value;
                    clip.Intersect(bounds);
                    // Bounds and clip are pushed in this order and popped in reverse, so the
                    // context is back to its earlier state before the next margin is placed.
                    context.PushBounds(marginBounds.Value);
                    context.PushClip(clip);
                    ((ITextViewMargin)margin).Draw(context);
                    context.PopClip();
                    context.PopBounds();
                }
            }
        }

        /// <summary>
        /// Draws margins placed on the scrollable edges, laid out inside the scroll content host
        /// area rather than the full draw bounds. zoomLevel divides every host coordinate, so it
        /// must not be zero.
        /// </summary>
        private void DrawScrollableMargins(TextViewDrawContext context, int zoomLevel) {
            Rectangle contextBounds;
            IEditorView editorView = this.textView as IEditorView;
            if (editorView != null) {
                IEditorViewMarginCollection margins = editorView.Margins;
                if (margins == null) {
                    return;
                }
                int left = 0;
                int top = 0;
                int right = 0;
                int bottom = 0;
                Rectangle hostBounds = this.textView.ScrollableContentHostBounds;
                contextBounds = context.Bounds;
                // Integer division scales the host rectangle down by the zoom level before it is
                // offset by the context origin. Example: host (100,40,800,600), zoom 2 and context
                // origin (10,10) give area (60,30,400,300).
                Rectangle area = new Rectangle((contextBounds.X + (hostBounds.X / zoomLevel)), (contextBounds.Y + (hostBounds.Y / zoomLevel)), (hostBounds.Width / zoomLevel), (hostBounds.Height / zoomLevel));
                // Uses the same last-to-first walk and offset bookkeeping as the fixed pass. Fixed
                // placements match no case here and are skipped.
                for (int index = (margins.Count - 1); index >= 0; index--) {
                    IEditorViewMargin margin = margins[index];
                    if (margin.Visibility == Visibility.Visible) {
                        IUIElement element = ((ITextViewMargin)margin).VisualElement;
                        if (element != null) {
                            Rectangle? marginBounds = null;
                            Size size;
                            switch (margin.Placement) {
                                case EditorViewMarginPlacement.ScrollableBottom:
                                    size = element.DesiredSize;
                                    marginBounds = new Rectangle((area.X + left), (area.Bottom - bottom - size.Height), Math.Max(0, (area.Width - left - right)), Math.Max(0, size.Height));
                                    bottom += size.Height;
                                    break;
                                case EditorViewMarginPlacement.ScrollableLeft:
                                    size = element.DesiredSize;
                                    marginBounds = new Rectangle((area.X + left), (area.Y + top), Math.Max(0, size.Width), Math.Max(0, (area.Height - top - bottom)));
                                    left += size.Width;
                                    break;
                                case EditorViewMarginPlacement.ScrollableRight:
                                    size = element.DesiredSize;
                                    marginBounds = new Rectangle((area.Right - right - size.Width), (area.Y + top), Math.Max(0, size.Width), Math.Max(0, (area.Height - top - bottom)));
                                    right += size.Width;
                                    break;
                                case EditorViewMarginPlacement.ScrollableTop:
                                    size = element.DesiredSize;
                                    marginBounds = new Rectangle((area.X + left), (area.Y + top), Math.Max(0, (area.Width - left - right)), Math.Max(0, size.Height));
                                    top += size.Height;
                                    break;
                            }
                            if (marginBounds.HasValue) {
                                Rectangle clip = marginBounds.Value;
                                clip.Intersect(area);
                                context.PushBounds(marginBounds.Value);
                                context.PushClip(clip);
                                ((ITextViewMargin)margin).Draw(context);
                                context.PopClip();
                                context.PopBounds();
                            }
                        }
                    }
                }
                // Returning here keeps an editor view from also running the printer branch below.
                return;
            }

            // Reached only when the view is not an IEditorView. Printer margins use their own
            // placement enum, and unlike the editor branch they are not checked for visibility
            // before drawing.
            IPrinterView printerView = this.textView as IPrinterView;
            if (printerView == null) {
                return;
            }
            IPrinterViewMarginCollection printerMargins = printerView.Margins;
            if (printerMargins == null) {
                return;
            }
            int printerLeft = 0;
            int printerTop = 0;
            int printerRight = 0;
            int printerBottom = 0;
            Rectangle printerHostBounds = this.textView.ScrollableContentHostBounds;
            contextBounds = context.Bounds;
            // This is the same zoom-scaled host rectangle as in the editor branch, and it both
            // places and clips the printer margins.
            Rectangle printerArea = new Rectangle((contextBounds.X + (printerHostBounds.X / zoomLevel)), (contextBounds.Y + (printerHostBounds.Y / zoomLevel)), (printerHostBounds.Width / zoomLevel), (printerHostBounds.Height / zoomLevel));
            for (int index = (printerMargins.Count - 1); index >= 0; index--) {
                IPrinterViewMargin printerMargin = printerMargins[index];
                IUIElement element = ((ITextViewMargin)printerMargin).VisualElement;
                if (element == null) {
                    continue;
                }
                Rectangle? marginBounds = null;
                Size size;
                switch (printerMargin.Placement) {
                    case PrinterViewMarginPlacement.Bottom:
                        size = element.DesiredSize;
                        marginBounds = new Rectangle((printerArea.X + printerLeft), (printerArea.Bottom - printerBottom - size.Height), Math.Max(0, (printerArea.Width - printerLeft - printerRight)), Math.Max(0, size.Height));
                        printerBottom += size.Height;
                        break;
                    case PrinterViewMarginPlacement.Left:
                        size = element.DesiredSize;
                        marginBounds = new Rectangle((printerArea.X + printerLeft), (printerArea.Y + printerTop), Math.Max(0, size.Width), Math.Max(0, (printerArea.Height - printerTop - printerBottom)));
                        printerLeft += size.Width;
                        break;
                    case PrinterViewMarginPlacement.Right:
                        size = element.DesiredSize;
                        marginBounds = new Rectangle((printerArea.Right - printerRight - size.Width), (printerArea.Y + printerTop), Math.Max(0, size.Width), Math.Max(0, (printerArea.Height - printerTop - printerBottom)));
                        printerRight += size.Width;
                        break;
                    case PrinterViewMarginPlacement.Top:
                        size = element.DesiredSize;
                        marginBounds = new Rectangle((printerArea.X + printerLeft), (printerArea.Y + printerTop), Math.Max(0, (printerArea.Width - printerLeft - printerRight)), Math.Max(0, size.Height));
                        printerTop += size.Height;
                        break;
                }
                if (marginBounds.HasValue) {
                    Rectangle clip = marginBounds.Value;
                    clip.Intersect(printerArea);
                    context.PushBounds(marginBounds.Value);
                    context.PushClip(clip);
                    ((ITextViewMargin)printerMargin).Draw(context);
                    context.PopClip();
                    context.PopBounds();
                }
            }
        }

        /// <summary>
        /// Does nothing when OfM returns null. Otherwise each item from Nf2 is drawn in order
        /// against the same context, which OnCanvasDraw has already set up with the text area as
        /// its bounds and clip.
        /// </summary>
        private void DrawLayers(TextViewDrawContext context) {
            YZ layerProvider = this.textView.OfM();
            if (layerProvider == null) {
                return;
            }
            foreach (uQQ layer in layerProvider.Nf2()) {
                layer.Draw(context);
            }
        }

        /// <summary>
        /// Entry point for one canvas repaint; a null argument draws nothing and skips OnRendered.
        /// The steps run in order: dfI().JPe(), text area placement, background fill, fixed then
        /// scrollable margins, then layers, then OnRendered.
        /// </summary>
        internal void OnCanvasDraw(CanvasDrawEventArgs e) {
            if (e == null) {
                return;
            }
            this.textView.dfI().JPe();
            // The context must be a TextViewDrawContext, since the margin and layer draws and the
            // TextAreaBounds property all need that type.
            TextViewDrawContext context = (TextViewDrawContext)e.Context;
            Rectangle viewportBounds = this.textView.TextAreaViewportBounds;
            Size textAreaSize = this.textView.TextAreaSize;
            int zoomLevel = this.textView.ZoomLevel;
            _ = this.textView.VisibleViewLines;

            Point location = context.Bounds.Location;
            // The viewport offset, less Wf5()'s left and top, is scaled down by the zoom level and
            // added to the context origin. Example: origin x 0, viewport X 120, Wf5().Left 20 and
            // zoom 2 give x = 50.
            int x = (location.X + ((viewportBounds.X - this.textView.Wf5().Left) / zoomLevel));
            location = context.Bounds.Location;
            int y = (location.Y + ((viewportBounds.Y - this.textView.Wf5().Top) / zoomLevel));
            // Only the position is scaled by the zoom; the width and height come straight from
            // TextAreaSize.
            context.TextAreaBounds = new Rectangle(x, y, textAreaSize.Width, textAreaSize.Height);

            context.IsNativeRendering = true;
            // The background is filled over the whole bounds first, so margins and layers paint on
            // top of it.
            context.FillRectangle(context.Bounds, context.PlainTextBackground);
            DrawFixedMargins(context);
            DrawScrollableMargins(context, zoomLevel);

            // Layers are clipped to the text area, so nothing they draw spills into the margins
            // laid out around it.
            context.PushBounds(context.TextAreaBounds);
            context.PushClip(context.TextAreaBounds);
            DrawLayers(context);
            context.PopClip();
            context.PopBounds();
            // IsNativeRendering is true only while the background, margins and layers are being
            // drawn.
            context.IsNativeRendering = false;

            this.textView.OnRendered();
        }

        /// <summary>
        /// True while the static instance slot holds null.
        /// </summary>
        internal static bool IsInstanceMissing() {
            return instance == null;
        }

        /// <summary>
        /// Returns the static slot as it stands, which is null until something assigns it.
        /// </summary>
        internal static TextViewCanvasRenderer GetInstance() {
            return instance;
        }
    }
}
