/*
 * Paints highlighting decorations (backgrounds and borders) behind the visible lines of a text
 * view. Draw combines the text area origin and the horizontal scroll into one X offset.
 * DrawDecorations walks each visible line's decorations, turns each decoration's text range into
 * pixel rectangles and joins pieces that touch end to end. It hands each joined shape to
 * DrawDecoration, which fills and outlines it according to the decoration's highlighting style. No
 * state is kept between calls; everything comes from the draw context and the view lines.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
    internal class DecorationDrawLayer : TextViewDrawLayer {
        /// <summary>
        /// Fills and/or outlines one decoration rectangle, square or rounded (corner radius 1.75)
        /// depending on BorderCornerKind. The fill is drawn before the border so the border stays
        /// visible on top.
        /// </summary>
        private static void DrawDecoration(TextViewDrawContext foContext, Rectangle foBounds, IHighlightingStyle foLineDecorationStyle) {
            bool hasBorder;
            Rectangle rectangle;
            bool hasBackground = foLineDecorationStyle.HasBackground;
            hasBorder = foLineDecorationStyle.HasBorder;
            if (foLineDecorationStyle.BackgroundSpansVirtualSpace && (hasBackground || hasBorder)) {
                rectangle = foContext.Bounds;
                // Stretches the shape to the right edge of the draw area plus 2 pixels; e.g.
                // bounds right 300 and area right 500 give width += 202. Math.Max keeps a shape
                // that already reaches past the edge from shrinking.
                foBounds.Width += Math.Max(0, rectangle.Right - foBounds.Right + 2);
            }
            if (foLineDecorationStyle.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {
                if (hasBackground) {
                    foContext.FillRoundedRectangle(foBounds, 1.75f, foLineDecorationStyle.Background.Value);
                }
                if (hasBorder) {
                    Nullable<Color> borderColor = foLineDecorationStyle.BorderColor;
                    // The border uses BorderColor when it is set and falls back to the style's
                    // Foreground, so one of the two must have a value here.
                    Nullable<Color> color2 = borderColor.HasValue ? borderColor : foLineDecorationStyle.Foreground;
                    foContext.DrawRoundedRectangle(foBounds, 1.75f, color2.Value, foLineDecorationStyle.BorderKind, 1f);
                }
            }
            else {
                if (hasBackground) {
                    foContext.FillRectangle(foBounds, foLineDecorationStyle.Background.Value);
                }
                if (hasBorder) {
                    Nullable<Color> borderColor = foLineDecorationStyle.BorderColor;
                    Nullable<Color> color3 = borderColor.HasValue ? borderColor : foLineDecorationStyle.Foreground;
                    foContext.DrawRectangle(foBounds, color3.Value, foLineDecorationStyle.BorderKind, 1f);
                }
            }
        }

        private static void DrawDecorations(TextViewDrawContext foContext, int foOffsetX, int foOffsetY, ITextViewLineCollection foViewLines) {
            foreach (yeI view in foViewLines) {
                foreach (gev decoration in view.Pn3()) {
                    IHighlightingStyle foDecorationStyle = decoration.WWJ();
                    // Holds the pending rectangle that has been collected but not yet painted.
                    Nullable<Rectangle> nullable = null;
                    foreach (TextBounds bounds in view.GetTextBounds(decoration.oWu())) {
                        // Zero-width pieces are dropped, and pieces outside the clip are skipped
                        // without flushing the pending rectangle.
                        if (bounds.Width > 0) {
                            Rectangle clipBounds;
                            var rect = bounds.Rect;
                            rect.X += foOffsetX;
                            rect.Y += foOffsetY;
                            // The offsets move each rectangle from line coordinates into the draw
                            // area, and gez.Ddf is applied after them and before the clip test, so
                            // the test sees its result.
                            rect = gez.Ddf(rect);
                            clipBounds = foContext.ClipBounds;
                            if (clipBounds.IntersectsWith(rect)) {
                                if (nullable != null) {
                                    clipBounds = nullable.Value;
                                    // A piece that starts exactly at the pending rectangle's right
                                    // edge, with the same Y and height, is merged into it so the
                                    // decoration draws as one shape with one border; e.g. pending
                                    // (10,20,30,16) and piece (40,20,15,16) become (10,20,45,16).
                                    if ((clipBounds.Right == rect.X) && (clipBounds.Y == rect.Y)) {
                                        clipBounds = nullable.Value;
                                        if (clipBounds.Height == rect.Height) {
                                            clipBounds = nullable.Value;
                                            nullable = new Nullable<Rectangle>(new Rectangle(clipBounds.X, rect.Y, clipBounds.Width + rect.Width, rect.Height));
                                            continue;
                                        }
                                    }
                                    // A piece that does not join flushes the pending shape and
                                    // becomes the new pending one.
                                    DrawDecoration(foContext, nullable.Value, foDecorationStyle);
                                    nullable = new Nullable<Rectangle>(rect);
                                    continue;
                                }
                                nullable = new Nullable<Rectangle>(rect);
                            }
                        }
                    }
                    // The last pending shape of each decoration is flushed here, so every
                    // decoration with at least one visible, non-empty piece gets drawn.
                    if (nullable != null) {
                        DrawDecoration(foContext, nullable.Value, foDecorationStyle);
                    }
                }
            }
        }

        public override void Draw(TextViewDrawContext foDrawContext) {
            if (foDrawContext != null) {
                ITextView view = foDrawContext.View;
                if (view != null) {
                    ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
                    if (visibleViewLines != null) {
                        int x = foDrawContext.TextAreaBounds.X;
                        int y = foDrawContext.TextAreaBounds.Y;
                        // E.g. text area X 40 and horizontal scroll 100 give offsetX -60; Y needs
                        // no scroll term.
                        int offsetX = x - view.ScrollState.HorizontalAmount;
                        DrawDecorations(foDrawContext, offsetX, y, visibleViewLines);
                    }
                }
            }
        }
    }
}
