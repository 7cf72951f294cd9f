/*
 * Paints highlighting-style backgrounds and borders for the tags on each visible line. Draw
 * offsets the text-area origin by the horizontal scroll and calls DrawLines. DrawLines walks every
 * tag of each line and turns its range into text bounds. It merges bounds that sit side by side at
 * the same height, then DrawStyleRectangle fills and outlines each merged rectangle using the
 * tag's style and optional opacity.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal class SeK : UeM
{
    private static void DrawStyleRectangle(TextViewDrawContext drawContext, Rectangle bounds, IHighlightingStyle style, double? opacity)
    {
        bool hasBackground = style.HasBackground;
        bool hasBorder = style.HasBorder;
        Color? color = (hasBackground ? new Color?(style.Background) : ((Color?)null));
        // Opacity replaces the alpha only of a fully opaque background; for example, 0.5 gives
        // 127.5, which the cast truncates to 127.
        if (opacity.HasValue && color.HasValue && color.Value.A == byte.MaxValue)
        {
            color = Color.FromArgb((int)(byte)(opacity.Value * 255.0), color.Value.R, color.Value.G, color.Value.B);
        }
        // Widens the rectangle to two pixels past the right edge of drawContext.Bounds: a right
        // edge of 300 within bounds ending at 800 gains 502 pixels.
        if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder))
        {
            bounds.Width += Math.Max(0, drawContext.Bounds.Right - bounds.Right + 2);
        }
        // Both branches use a one-pixel border; rounded corners use a fixed radius of 1.75.
        if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded)
        {
            if (hasBackground)
            {
                drawContext.FillRoundedRectangle(bounds, 1.75f, color.Value);
            }
            if (hasBorder)
            {
                Color? borderColor = style.BorderColor;
                // The border falls back to the style's Foreground when BorderColor is null.
                Color? color2 = (borderColor.HasValue ? borderColor : style.Foreground);
                drawContext.DrawRoundedRectangle(bounds, 1.75f, color2.Value, style.BorderKind, 1f);
            }
        }
        else
        {
            if (hasBackground)
            {
                drawContext.FillRectangle(bounds, color.Value);
            }
            if (hasBorder)
            {
                Color? borderColor2 = style.BorderColor;
                Color? color2 = (borderColor2.HasValue ? borderColor2 : style.Foreground);
                drawContext.DrawRectangle(bounds, color2.Value, style.BorderKind, 1f);
            }
        }
    }

    private static void DrawLines(TextViewDrawContext drawContext, int x, int y, ITextViewLineCollection viewLines)
    {
        foreach (ITextViewLine viewLine in viewLines)
        {
            // The cast requires every visible view line to be a ge0.
            ge0 line = (ge0)viewLine;
            foreach (pe4 tag in line.Bxi())
            {
                IHighlightingStyle style = tag.XfR();
                double? opacity = tag.Rf9();
                // Holds the rectangle being grown; it is drawn only when the next bound cannot
                // extend it, or after the last bound.
                Rectangle? pending = null;
                foreach (TextBounds textBounds in line.GetTextBounds(tag.cfU()))
                {
                    // Zero-width bounds, and bounds outside the clip region, are dropped without
                    // ending the current run.
                    if (textBounds.Width <= 0)
                    {
                        continue;
                    }
                    Rectangle rectangle = textBounds.Rect;
                    rectangle.X += x;
                    rectangle.Y += y;
                    rectangle = Nei.yKv(rectangle);
                    if (!drawContext.ClipBounds.IntersectsWith(rectangle))
                    {
                        continue;
                    }
                    if (!pending.HasValue)
                    {
                        pending = rectangle;
                        continue;
                    }
                    Rectangle current = pending.Value;
                    // A bound merges only if it starts exactly at the pending right edge with the
                    // same Y and height: (10,0,20,16) then (30,0,15,16) become (10,0,35,16).
                    if (current.Right == rectangle.X && current.Y == rectangle.Y && current.Height == rectangle.Height)
                    {
                        pending = new Rectangle(current.X, rectangle.Y, current.Width + rectangle.Width, rectangle.Height);
                        continue;
                    }
                    DrawStyleRectangle(drawContext, pending.Value, style, opacity);
                    pending = rectangle;
                }
                if (pending.HasValue)
                {
                    DrawStyleRectangle(drawContext, pending.Value, style, opacity);
                }
            }
        }
    }

    /// <summary>
    /// Draws nothing when the context, its view or the visible lines are null.
    /// </summary>
    public override void Draw(TextViewDrawContext drawContext)
    {
        if (drawContext == null)
        {
            return;
        }
        ITextView view = drawContext.View;
        if (view != null)
        {
            ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
            if (visibleViewLines != null)
            {
                int x = drawContext.TextAreaBounds.X;
                int y = drawContext.TextAreaBounds.Y;
                TextViewScrollState scrollState = view.ScrollState;
                int num = -scrollState.HorizontalAmount;
                DrawLines(drawContext, x + num, y, visibleViewLines);
            }
        }
    }
}
