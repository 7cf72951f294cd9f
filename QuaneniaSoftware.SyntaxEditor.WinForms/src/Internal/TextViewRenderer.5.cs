/*
 * Paints a text view onto a canvas draw context. OnCanvasDraw fills the background, works out
 * where the text area sits, draws the fixed margins and then the scrollable or printer margins,
 * and finally draws the language's renderers clipped to the text area. Each margin family is laid
 * out by walking its collection from the last index to the first and stacking each margin against
 * an edge, with running left, top, right and bottom offsets so later margins fit inside the space
 * earlier ones leave. Every draw call is wrapped in a bounds push and a clip push that are popped
 * in reverse order, so the context's stacks end up balanced.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class TextViewRenderer
{
    /// <summary>
    /// The view being painted; it is cast to IEditorView or IPrinterView to choose which margin
    /// collection is drawn.
    /// </summary>
    private TextView view;

    /// <summary>
    /// Static field that the two static accessors at the end read; they return it as it stands.
    /// </summary>
    internal static TextViewRenderer defaultInstance;

    public TextViewRenderer(TextView view)
    {
        s41.XVlWAz();
        this.view = view;
    }

    /// <summary>
    /// Lays out fixed margins against the full context bounds. For example, with bounds
    /// (0,0,500,300), a FixedTop margin 20 high taken first gets (0,0,500,20) and sets top to 20; a
    /// FixedLeft margin 40 wide taken next gets (0,20,40,280), because its height subtracts the top
    /// and bottom already used.
    /// </summary>
    private void DrawFixedMargins(TextViewDrawContext context)
    {
        IEditorView editorView = this.view as IEditorView;
        if (editorView == null)
            return;

        IEditorViewMarginCollection margins = editorView.Margins;
        if (margins == null)
            return;

        int left = 0;
        int top = 0;
        int right = 0;
        int bottom = 0;
        Rectangle bounds = context.Bounds;
        // Walking backwards means the last margin in the collection claims the outermost edge
        // position; reordering the collection changes the layout.
        for (var index = margins.Count - 1; index >= 0; index--) {
            IEditorViewMargin margin = margins[index];
            if (margin.Visibility != Visibility.Visible)
                continue;

            IUIElement visualElement = margin.VisualElement;
            if (visualElement == null)
                continue;

            Size desiredSize = visualElement.DesiredSize;
            Rectangle? marginBounds = null;
            switch (margin.Placement) {
                case EditorViewMarginPlacement.FixedLeft:
                    // Math.Max clamps the size at zero when the margins already placed use up more
                    // than the available height, so a Rectangle with negative size is never built.
                    marginBounds = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, desiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
                    left += desiredSize.Width;
                    break;
                case EditorViewMarginPlacement.FixedBottom:
                    marginBounds = new Rectangle(bounds.X + left, bounds.Bottom - bottom - desiredSize.Height, Math.Max(0, bounds.Width - left - right), Math.Max(0, desiredSize.Height));
                    bottom += desiredSize.Height;
                    break;
                case EditorViewMarginPlacement.FixedTop:
                    marginBounds = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, bounds.Width - left - right), Math.Max(0, desiredSize.Height));
                    top += desiredSize.Height;
                    break;
                case EditorViewMarginPlacement.FixedRight:
                    // Right margins are positioned from the right edge inward. If the accumulated
                    // widths exceed the bounds, X can fall left of bounds.X; the clip below limits
                    // painting to the bounds.
                    marginBounds = new Rectangle(bounds.Right - right - desiredSize.Width, bounds.Y + top, Math.Max(0, desiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
                    right += desiredSize.Width;
                    break;
            }
            // Placements that belong to the scrollable family leave marginBounds null and are
            // skipped here.
            if (!marginBounds.HasValue)
                continue;

            Rectangle clipBounds = marginBounds.Value;
            // The margin receives its unclipped bounds as its layout area, while painting is
            // limited to the part that overlaps the context bounds.
            clipBounds.Intersect(bounds);
            context.PushBounds(marginBounds.Value);
            context.PushClip(clipBounds);
            margin.Draw(context);
            context.PopClip();
            context.PopBounds();
        }
    }

    /// <summary>
    /// Lays out scrollable margins around the scrollable content host. An editor view returns after
    /// its own loop, so the printer branch runs only when the view is not an IEditorView.
    /// </summary>
    private void DrawScrollableMargins(TextViewDrawContext context, int zoomLevel)
    {
        IEditorView editorView = this.view as IEditorView;
        if (editorView != null) {
            IEditorViewMarginCollection margins = editorView.Margins;
            if (margins == null)
                return;

            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;
            Rectangle hostBounds = this.view.ScrollableContentHostBounds;
            // Converts the host rectangle into context coordinates by dividing by the zoom level
            // with integer division. For example, host X 100 at zoom 2 gives an offset of 50. A
            // zoom level of zero throws DivideByZeroException.
            hostBounds = new Rectangle(context.Bounds.X + hostBounds.X / zoomLevel, context.Bounds.Y + hostBounds.Y / zoomLevel, hostBounds.Width / zoomLevel, hostBounds.Height / zoomLevel);
            for (var index = margins.Count - 1; index >= 0; index--) {
                IEditorViewMargin margin = margins[index];
                if (margin.Visibility != Visibility.Visible)
                    continue;

                IUIElement visualElement = margin.VisualElement;
                if (visualElement == null)
                    continue;

                Size desiredSize = visualElement.DesiredSize;
                Rectangle? marginBounds = null;
                switch (margin.Placement) {
                    case EditorViewMarginPlacement.ScrollableBottom:
                        marginBounds = new Rectangle(hostBounds.X + left, hostBounds.Bottom - bottom - desiredSize.Height, Math.Max(0, hostBounds.Width - left - right), Math.Max(0, desiredSize.Height));
                        bottom += desiredSize.Height;
                        break;
                    case EditorViewMarginPlacement.ScrollableLeft:
                        marginBounds = new Rectangle(hostBounds.X + left, hostBounds.Y + top, Math.Max(0, desiredSize.Width), Math.Max(0, hostBounds.Height - top - bottom));
                        left += desiredSize.Width;
                        break;
                    case EditorViewMarginPlacement.ScrollableRight:
                        marginBounds = new Rectangle(hostBounds.Right - right - desiredSize.Width, hostBounds.Y + top, Math.Max(0, desiredSize.Width), Math.Max(0, hostBounds.Height - top - bottom));
                        right += desiredSize.Width;
                        break;
                    case EditorViewMarginPlacement.ScrollableTop:
                        marginBounds = new Rectangle(hostBounds.X + left, hostBounds.Y + top, Math.Max(0, hostBounds.Width - left - right), Math.Max(0, desiredSize.Height));
                        top += desiredSize.Height;
                        break;
                }
                if (!marginBounds.HasValue)
                    continue;

                Rectangle clipBounds = marginBounds.Value;
                clipBounds.Intersect(hostBounds);
                context.PushBounds(marginBounds.Value);
                context.PushClip(clipBounds);
                margin.Draw(context);
                context.PopClip();
                context.PopBounds();
            }
            return;
        }

        // Printer views use their own margin collection and placement enum, but the same
        // edge-stacking layout.
        IPrinterView printerView = this.view as IPrinterView;
        if (printerView == null)
            return;

        IPrinterViewMarginCollection printerMargins = printerView.Margins;
        if (printerMargins == null)
            return;

        int printLeft = 0;
        int printTop = 0;
        int printRight = 0;
        int printBottom = 0;
        Rectangle printHostBounds = this.view.ScrollableContentHostBounds;
        printHostBounds = new Rectangle(context.Bounds.X + printHostBounds.X / zoomLevel, context.Bounds.Y + printHostBounds.Y / zoomLevel, printHostBounds.Width / zoomLevel, printHostBounds.Height / zoomLevel);
        // Unlike the editor loops, this loop has no Visibility test; every printer margin that has
        // a visual element is laid out.
        for (var index = printerMargins.Count - 1; index >= 0; index--) {
            IPrinterViewMargin printerMargin = printerMargins[index];
            IUIElement visualElement = printerMargin.VisualElement;
            if (visualElement == null)
                continue;

            Size desiredSize = visualElement.DesiredSize;
            Rectangle? marginBounds = null;
            switch (printerMargin.Placement) {
                case PrinterViewMarginPlacement.Bottom:
                    marginBounds = new Rectangle(printHostBounds.X + printLeft, printHostBounds.Bottom - printBottom - desiredSize.Height, Math.Max(0, printHostBounds.Width - printLeft - printRight), Math.Max(0, desiredSize.Height));
                    printBottom += desiredSize.Height;
                    break;
                case PrinterViewMarginPlacement.Left:
                    marginBounds = new Rectangle(printHostBounds.X + printLeft, printHostBounds.Y + printTop, Math.Max(0, desiredSize.Width), Math.Max(0, printHostBounds.Height - printTop - printBottom));
                    printLeft += desiredSize.Width;
                    break;
                case PrinterViewMarginPlacement.Right:
                    marginBounds = new Rectangle(printHostBounds.Right - printRight - desiredSize.Width, printHostBounds.Y + printTop, Math.Max(0, desiredSize.Width), Math.Max(0, printHostBounds.Height - printTop - printBottom));
                    printRight += desiredSize.Width;
                    break;
                case PrinterViewMarginPlacement.Top:
                    marginBounds = new Rectangle(printHostBounds.X + printLeft, printHostBounds.Y + printTop, Math.Max(0, printHostBounds.Width - printLeft - printRight), Math.Max(0, desiredSize.Height));
                    printTop += desiredSize.Height;
                    break;
            }
            if (!marginBounds.HasValue)
                continue;

            Rectangle clipBounds = marginBounds.Value;
            clipBounds.Intersect(printHostBounds);
            context.PushBounds(marginBounds.Value);
            context.PushClip(clipBounds);
            printerMargin.Draw(context);
            context.PopClip();
            context.PopBounds();
        }
    }

    /// <summary>
    /// Does nothing when the view yields no language; otherwise draws each renderer the language
    /// yields, in that order, with the clip set by the caller.
    /// </summary>
    private void DrawLanguageRenderers(TextViewDrawContext context)
    {
        var language = this.view.xeX();
        if (language == null)
            return;

        foreach (var renderer in language.Cxl()) {
            renderer.Draw(context);
        }
    }

    /// <summary>
    /// Entry point for a canvas paint. A null argument is ignored. The context is cast to
    /// TextViewDrawContext, so a different context type makes the cast throw.
    /// </summary>
    internal void OnCanvasDraw(CanvasDrawEventArgs e)
    {
        if (e == null)
            return;

        this.view.Xe9().Euu();

        TextViewDrawContext context = (TextViewDrawContext)e.Context;
        Rectangle viewportBounds = this.view.TextAreaViewportBounds;
        Size textAreaSize = this.view.TextAreaSize;
        int zoomLevel = this.view.ZoomLevel;
        _ = this.view.VisibleViewLines;

        Rectangle bounds = context.Bounds;
        Padding padding = this.view.je1();
        // Text area origin is the viewport position minus the padding, scaled by zoom. For
        // example, bounds.X 10, viewport X 60, left padding 4 and zoom 2 give 10 + 56 / 2 = 38.
        int textAreaX = bounds.X + (viewportBounds.X - padding.Left) / zoomLevel;
        padding = this.view.je1();
        int textAreaY = bounds.Y + (viewportBounds.Y - padding.Top) / zoomLevel;
        // Width and height come straight from TextAreaSize with no division by zoom, unlike the
        // origin.
        context.TextAreaBounds = new Rectangle(textAreaX, textAreaY, textAreaSize.Width, textAreaSize.Height);

        context.IsNativeRendering = true;
        // The whole area is filled first so that the margins and text paint over the plain
        // background.
        context.FillRectangle(context.Bounds, context.PlainTextBackground);
        this.DrawFixedMargins(context);
        this.DrawScrollableMargins(context, zoomLevel);

        // The text area is pushed as both layout bounds and clip, so the language renderers cannot
        // paint into margin space. The pops that follow restore the stacks before native rendering
        // is switched off.
        context.PushBounds(context.TextAreaBounds);
        context.PushClip(context.TextAreaBounds);
        this.DrawLanguageRenderers(context);
        context.PopClip();
        context.PopBounds();
        context.IsNativeRendering = false;

        // The view is told about the paint only after every push has been popped.
        this.view.OnRendered();
    }

    /// <summary>
    /// True while the static field is null.
    /// </summary>
    internal static bool HasNoDefaultInstance()
    {
        return defaultInstance == null;
    }

    /// <summary>
    /// Returns the static field as it stands, which may be null.
    /// </summary>
    internal static TextViewRenderer GetDefaultInstance()
    {
        return defaultInstance;
    }
}
