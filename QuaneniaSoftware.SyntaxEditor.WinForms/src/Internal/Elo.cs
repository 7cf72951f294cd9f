/*
 * Renders a text view's canvas in one pass. OnWindowRender prepares the draw context, fills the
 * background, draws the view's margins, and then draws the drawables clipped to the text area.
 * Margins are stacked inward from the edges of a rectangle, and each one shrinks the space left
 * for the next. Fixed placements use the whole context bounds, while scrollable or printer
 * placements use the zoom-scaled content host bounds. All methods read the one view stored by the
 * constructor, and every bounds or clip pushed on the context is popped in reverse order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Provides functionality for the canvas draw.
    /// </summary>
    internal class Elo
    {

        /// <summary>
        /// Set only by the constructor and read by every method. It is cast to IEditorView or
        /// IPrinterView to reach the margins, so the concrete view type decides which margin
        /// branches run.
        /// </summary>
        private TextView mview;// Represents the owning view. 

        /// <summary>
        /// Returned by GetInstance and tested by IsInstanceNull; callers must allow for it being
        /// null.
        /// </summary>
        private static Elo instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="Elo"/> class.
        /// </summary>
        public Elo(TextView view)
        {
          
            // Set vars
            mview = view;
          
        }

        /// <summary>
        /// Draws the margins.
        /// </summary>
        /// <param name="context">A <see cref="TextViewDrawContext" /> containing drawing information.</param>
        private void DrawMargins(TextViewDrawContext context)
        {
            // A view that is not an IEditorView gets no fixed margins, and the method draws
            // nothing.
            IEditorView editorView = mview as IEditorView;
            if (editorView != null)
            {
                IEditorViewMarginCollection margins = editorView.Margins;
                if (margins != null)
                {
                    // Fixed margins are laid out against the full context bounds, not the
                    // scrollable host area.
                    Rectangle bounds = context.Bounds;
                    // Each offset is how much of that edge the margins placed so far have used. A
                    // new margin starts inside those offsets, so margins stack inward instead of
                    // overlapping.
                    int LeftOffset = 0;
                    int TopOffset = 0;
                    int RightOffset = 0;
                    int BottomOffset = 0;
                    // Walks from last to first, so the last margin is outermost. With bounds
                    // (0,0,800,600), a last FixedLeft of width 40 gets (0,0,40,600). A FixedTop of
                    // height 20 before it then gets (40,0,760,20), and a FixedLeft of width 10
                    // before that gets (40,20,10,580).
                    for (int index = margins.Count - 1; index >= 0; index--)
                    {
                        IEditorViewMargin item = margins[index];
                        // Hidden margins are skipped and take up no space, so the margins after
                        // them move outward.
                        if (item.Visibility == Visibility.Visible)
                        {
                            IUIElement visualElement = item.VisualElement;
                            if (visualElement != null)
                            {
                                // Stays null for any placement not matched below. Scrollable
                                // placements therefore take no space here and are left to
                                // DrawScrollableMargins.
                                Rectangle? nullable = new Rectangle?();
                                switch (item.Placement)
                                {
                                    case EditorViewMarginPlacement.FixedBottom:
                                        // The top edge is the bottom of the bounds minus the
                                        // bottom margins already placed and this margin's height.
                                        // The width spans the gap between the left and right
                                        // margins so far, clamped at zero when they already fill
                                        // the bounds.
                                        nullable = new Rectangle?(new Rectangle(bounds.X + LeftOffset, bounds.Bottom - BottomOffset - visualElement.DesiredSize.Height, Math.Max(0, bounds.Width - LeftOffset - RightOffset), Math.Max(0, visualElement.DesiredSize.Height)));
                                        BottomOffset += visualElement.DesiredSize.Height;
                                        break;
                                    case EditorViewMarginPlacement.FixedLeft:
                                        // The height is what the top and bottom margins placed so
                                        // far leave, so an earlier top or bottom margin shortens
                                        // every later side margin.
                                        nullable = new Rectangle?(new Rectangle(bounds.X + LeftOffset, bounds.Y + TopOffset, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - TopOffset - BottomOffset)));
                                        LeftOffset += visualElement.DesiredSize.Width;
                                        break;
                                    case EditorViewMarginPlacement.FixedRight:
                                        // Right margins grow leftward: x is the right edge minus
                                        // the width already used on the right, minus this margin's
                                        // own width.
                                        nullable = new Rectangle?(new Rectangle(bounds.Right - RightOffset - visualElement.DesiredSize.Width, bounds.Y + TopOffset, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - TopOffset - BottomOffset)));
                                        RightOffset += visualElement.DesiredSize.Width;
                                        break;
                                    case EditorViewMarginPlacement.FixedTop:
                                        nullable = new Rectangle?(new Rectangle(bounds.X + LeftOffset, bounds.Y + TopOffset, Math.Max(0, bounds.Width - LeftOffset - RightOffset), Math.Max(0, visualElement.DesiredSize.Height)));
                                        TopOffset += visualElement.DesiredSize.Height;
                                        break;
                                }
                                if (nullable.HasValue)
                                {
                                    Rectangle clipBounds = nullable.Value;
                                    // Limits painting to the context bounds. A margin lying wholly
                                    // outside them gets an empty clip and paints nothing.
                                    clipBounds.Intersect(bounds);
                                    // The margin sees its full rectangle as bounds but paints only
                                    // inside the clip. The pops below undo the pushes in reverse
                                    // order, which restores the context for the next margin.
                                    context.PushBounds(nullable.Value);
                                    context.PushClip(clipBounds);
                                    item.Draw(context);
                                    context.PopClip();
                                    context.PopBounds();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the scrollable margins.
        /// </summary>
        /// <param name="context">A <see cref="TextViewDrawContext" /> containing drawing information.</param>
        /// <param name="scale">The zoom level.</param>
        private void DrawScrollableMargins(TextViewDrawContext context, int scale)
        {
            IEditorView editorView = mview as IEditorView;
            if (editorView != null)
            {
                IEditorViewMarginCollection margins = editorView.Margins;
                if (margins != null)
                {
                    int LeftOffset = 0;
                    int TopOffset = 0;
                    int RightOffset = 0;
                    int BottomOffset = 0;
                    Rectangle scrollableContentHostBounds = mview.ScrollableContentHostBounds;
                    // Maps the host bounds into context coordinates by dividing by the zoom level
                    // and adding the context origin. For example, host (100,40,600,400) at scale 2
                    // with origin (0,0) gives (50,20,300,200). Integer division truncates, and a
                    // scale of zero would throw.
                    scrollableContentHostBounds = new Rectangle(context.Bounds.X + scrollableContentHostBounds.X / scale, context.Bounds.Y + scrollableContentHostBounds.Y / scale, scrollableContentHostBounds.Width / scale, scrollableContentHostBounds.Height / scale);
                    // Same stacking as DrawMargins, but the offsets start at zero inside the host
                    // bounds, so scrollable margins do not account for fixed ones.
                    for (int index = margins.Count - 1; index >= 0; index--)
                    {
                        IEditorViewMargin item = margins[index];
                        if (item.Visibility == Visibility.Visible)
                        {
                            IUIElement visualElement = item.VisualElement;
                            if (visualElement != null)
                            {
                                Rectangle? nullable = new Rectangle?();
                                switch (item.Placement)
                                {
                                    // Only scrollable placements match here; fixed placements
                                    // leave the rectangle null and are skipped.
                                    case EditorViewMarginPlacement.ScrollableBottom:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.X + LeftOffset, scrollableContentHostBounds.Bottom - BottomOffset - visualElement.DesiredSize.Height, Math.Max(0, scrollableContentHostBounds.Width - LeftOffset - RightOffset), Math.Max(0, visualElement.DesiredSize.Height)));
                                        BottomOffset += visualElement.DesiredSize.Height;
                                        break;
                                    case EditorViewMarginPlacement.ScrollableLeft:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.X + LeftOffset, scrollableContentHostBounds.Y + TopOffset, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - TopOffset - BottomOffset)));
                                        LeftOffset += visualElement.DesiredSize.Width;
                                        break;
                                    case EditorViewMarginPlacement.ScrollableRight:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.Right - RightOffset - visualElement.DesiredSize.Width, scrollableContentHostBounds.Y + TopOffset, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - TopOffset - BottomOffset)));
                                        RightOffset += visualElement.DesiredSize.Width;
                                        break;
                                    case EditorViewMarginPlacement.ScrollableTop:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.X + LeftOffset, scrollableContentHostBounds.Y + TopOffset, Math.Max(0, scrollableContentHostBounds.Width - LeftOffset - RightOffset), Math.Max(0, visualElement.DesiredSize.Height)));
                                        TopOffset += visualElement.DesiredSize.Height;
                                        break;
                                }
                                if (nullable.HasValue)
                                {
                                    Rectangle clipBounds = nullable.Value;
                                    // Clipping is against the scaled host bounds, so scrollable
                                    // margins cannot paint over fixed margins outside that area.
                                    clipBounds.Intersect(scrollableContentHostBounds);
                                    context.PushBounds(nullable.Value);
                                    context.PushClip(clipBounds);
                                    item.Draw(context);
                                    context.PopClip();
                                    context.PopBounds();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached only when the view is not an IEditorView. Printer margins get the same
                // layout inside the scaled host bounds.
                IPrinterView printerView = mview as IPrinterView;
                if (printerView != null)
                {
                    IPrinterViewMarginCollection margins = printerView.Margins;
                    if (margins != null)
                    {
                        int LeftOffset = 0;
                        int TopOffset = 0;
                        int RightOffset = 0;
                        int BottomOffset = 0;
                        Rectangle scrollableContentHostBounds = mview.ScrollableContentHostBounds;
                        scrollableContentHostBounds = new Rectangle(context.Bounds.X + scrollableContentHostBounds.X / scale, context.Bounds.Y + scrollableContentHostBounds.Y / scale, scrollableContentHostBounds.Width / scale, scrollableContentHostBounds.Height / scale);
                        for (int index = margins.Count - 1; index >= 0; index--)
                        {
                            // No visibility test is made here, so every printer margin with a
                            // visual element is laid out and drawn.
                            IPrinterViewMargin item = margins[index];
                            IUIElement visualElement = item.VisualElement;
                            if (visualElement != null)
                            {
                                Rectangle? nullable = new Rectangle?();
                                switch (item.Placement)
                                {
                                    case PrinterViewMarginPlacement.Bottom:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.X + LeftOffset, scrollableContentHostBounds.Bottom - BottomOffset - visualElement.DesiredSize.Height, Math.Max(0, scrollableContentHostBounds.Width - LeftOffset - RightOffset), Math.Max(0, visualElement.DesiredSize.Height)));
                                        BottomOffset += visualElement.DesiredSize.Height;
                                        break;
                                    case PrinterViewMarginPlacement.Left:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.X + LeftOffset, scrollableContentHostBounds.Y + TopOffset, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - TopOffset - BottomOffset)));
                                        LeftOffset += visualElement.DesiredSize.Width;
                                        break;
                                    case PrinterViewMarginPlacement.Right:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.Right - RightOffset - visualElement.DesiredSize.Width, scrollableContentHostBounds.Y + TopOffset, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - TopOffset - BottomOffset)));
                                        RightOffset += visualElement.DesiredSize.Width;
                                        break;
                                    case PrinterViewMarginPlacement.Top:
                                        nullable = new Rectangle?(new Rectangle(scrollableContentHostBounds.X + LeftOffset, scrollableContentHostBounds.Y + TopOffset, Math.Max(0, scrollableContentHostBounds.Width - LeftOffset - RightOffset), Math.Max(0, visualElement.DesiredSize.Height)));
                                        TopOffset += visualElement.DesiredSize.Height;
                                        break;
                                }
                                if (nullable.HasValue)
                                {
                                    Rectangle clipBounds = nullable.Value;
                                    clipBounds.Intersect(scrollableContentHostBounds);
                                    context.PushBounds(nullable.Value);
                                    context.PushClip(clipBounds);
                                    item.Draw(context);
                                    context.PopClip();
                                    context.PopBounds();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the drawables.
        /// </summary>
        /// <param name="context">A <see cref="TextViewDrawContext" /> containing drawing information.</param>
        private void DrawDrawables(TextViewDrawContext context)
        {
            // Runs while OnWindowRender has the text area pushed as bounds and clip, so each
            // drawable paints only inside the text area. A null result draws nothing.
            var drawables = mview.wHe();
            if (drawables != null)
            {
                foreach (var item in drawables.KHd())
                {
                    item.Draw(context);
                }
            }
        }


        /// <summary>
        /// Draws one frame. It returns at once for null arguments; otherwise it sets up the text
        /// area, paints the background, margins and drawables, and then raises OnRendered.
        /// </summary>
        internal void OnWindowRender(CanvasDrawEventArgs e)
        {
            if (e == null)
                return;

            // Called before any bounds are read or any drawing starts.
            mview.YHx().fiR();

            // The cast throws InvalidCastException if the canvas supplies any other context type.
            TextViewDrawContext context = (TextViewDrawContext)e.Context;

            // Calculate the text area bounds
            Rectangle viewportBounds = mview.TextAreaViewportBounds;
            Size nativeSize = mview.TextAreaSize;
            int scale = mview.ZoomLevel;
            // The value is discarded; only the property getter runs.
            _ = mview.VisibleViewLines;

            Rectangle minBounds = context.Bounds;
            Padding scrollableContentHostMargin = mview.VHA();
            // Converts the viewport origin to context coordinates. The host margin is removed, the
            // result is divided by the zoom level, and the context origin is added. For example,
            // viewport X 50, left margin 10, scale 2 and context X 0 give 20.
            int nativeX = minBounds.X + (viewportBounds.X - scrollableContentHostMargin.Left) / scale;

            minBounds = context.Bounds;
            scrollableContentHostMargin = mview.VHA();
            // The Y coordinate is derived in the same way, using the top host margin.
            int nativeY = minBounds.Y + (viewportBounds.Y - scrollableContentHostMargin.Top) / scale;

            // The position is scaled, but the size is taken from TextAreaSize as it stands.
            context.TextAreaBounds = new Rectangle(nativeX, nativeY, nativeSize.Width, nativeSize.Height);

            // Start native rendering
            context.IsNativeRendering = true;

            // Painting the background first lets margins and drawables paint over it.
            context.FillRectangle(context.Bounds, context.PlainTextBackground);

            // Draw margins
            DrawMargins(context);
            // Fixed margins are drawn before scrollable ones, and all margins are drawn before the
            // text area contents.
            DrawScrollableMargins(context, scale);

            // Bounds and clip are pushed as a pair and popped in reverse below, leaving the
            // context as it was before the drawables.
            context.PushBounds(context.TextAreaBounds);
            context.PushClip(context.TextAreaBounds);

            // Draw drawables
            DrawDrawables(context);

            context.PopClip();
            context.PopBounds();

            // Native rendering is switched off before OnRendered, so handlers of that event see it
            // as false.
            context.IsNativeRendering = false;

            // Raise event that we're done with default rendering
            mview.OnRendered();
        }

        /// <summary>
        /// Returns the shared static field, which may be null.
        /// </summary>
        internal static Elo GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Lets callers check for the shared instance before calling GetInstance.
        /// </summary>
        internal static bool IsInstanceNull()
        {
            return instance == null;
        }
    }
}
