/*
 * Draws the text of each visible view line and, when the view shows whitespace, marker glyphs for
 * spaces and tabs. Draw computes the text area origin and the negated horizontal scroll, then runs
 * DrawWhitespace first and DrawText after it, so text is painted over any marker it overlaps.
 * DrawWhitespace hit-tests each line's layout for the characters within the draw area width and
 * reads each one from the snapshot's buffer. It draws a centred dot for spaces and no-break
 * spaces, or an arrow for tabs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
    internal class TextDrawLayer : TextViewDrawLayer {
        /// <summary>
        /// Each line's layout (from tnF) is drawn at its text bounds, shifted by the combined text
        /// area and scroll offset.
        /// </summary>
        private static void DrawText(TextViewDrawContext foContext, int foOffsetX, int foOffsetY, ITextViewLineCollection foViewLines) {
            foreach (yeI view in foViewLines) {
                Rectangle textBounds = view.TextBounds;
                foContext.DrawText(new Point(foOffsetX + textBounds.X, foOffsetY + textBounds.Y), view.tnF());
            }
        }

        private static void DrawSpaceGlyph(TextViewDrawContext foDrawContext, int foX, int foY, int foWidth, int foHeight) {
            // Glyph size is 2 pixels times DpiScale, truncated; e.g. DpiScale 1.5 gives 3. The
            // square is centred in the character cell: with foX 10, width 7 and size 2, X =
            // round(10 + 2.5) = 13.
            int size = (int)(2f * foDrawContext.DpiScale);
            Rectangle rectangle = new Rectangle((int)Math.Round((double)(foX + ((((double)(foWidth - size)) / 2.0))), MidpointRounding.AwayFromZero), (int)Math.Round((double)(foY + ((((double)(foHeight - size)) / 2.0))), MidpointRounding.AwayFromZero), size, size);
            // At scale 1.25 and above the dot is a filled ellipse; below that it is a filled
            // square.
            if (foDrawContext.Scale >= 1.25)
                foDrawContext.FillEllipse(rectangle, foDrawContext.VisibleWhitespaceForeground);
            else
                foDrawContext.FillRectangle(rectangle, foDrawContext.VisibleWhitespaceForeground);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId="width")]
        private static void DrawTabGlyph(TextViewDrawContext foDrawContext, int foX, int foY, int foWidth, int foHeight) {
            float foScale = foDrawContext.DpiScale;
            foX++;
            int arrowLength = (int)(5f * foScale);
            int arrowSize = (int)(3f * foScale);
            int centerY = foY + (foHeight / 2);
            Pen pen = foDrawContext.Bn5();
            foDrawContext.DrawLine(new Point(foX, centerY), new Point((foX + arrowLength) - 1, centerY), pen);
            Pen arrowPen = pen;
            int penOffset = (int)((pen.Width - arrowPen.Width) / 2.0);
            foDrawContext.DrawLine(new Point((foX + arrowLength) + penOffset, centerY + penOffset), new Point(((foX + arrowLength) - arrowSize) + penOffset, (centerY - arrowSize) + penOffset), arrowPen);
            foDrawContext.DrawLine(new Point((foX + arrowLength) + penOffset, centerY + penOffset), new Point(((foX + arrowLength) - arrowSize) + penOffset, (centerY + arrowSize) + penOffset), arrowPen);
        }

        private static void DrawWhitespace(TextViewDrawContext foContext, int foOffsetX, int foOffsetY, int foScrollX, ITextViewLineCollection foVisibleLines) {
            Rectangle bounds = foContext.Bounds;
            if (bounds.Width != 0) {
                foreach (yeI view in foVisibleLines) {
                    ITextLayoutLine line = view.tnF();
                    // foScrollX is the negated horizontal scroll, so hit-testing at -foScrollX and
                    // at -foScrollX plus the width brackets the characters in the visible
                    // horizontal span.
                    int startHitIndex = line.HitTest(new Point(-foScrollX, 0));
                    // A miss (-1) at the left falls back to index 0, and a miss at the right falls
                    // back to the line's CharacterCount. Indices are made relative to the line by
                    // subtracting StartCharacterIndex, and endIndex is kept at least 1.
                    int startIndex = (startHitIndex != -1) ? (startHitIndex - line.StartCharacterIndex) : 0;
                    int endHitIndex = line.HitTest(new Point((-foScrollX + bounds.Width), 0));
                    int endIndex = Math.Max(1, (endHitIndex != -1) ? (endHitIndex - line.StartCharacterIndex) : view.CharacterCount);
                    ITextBufferReader bufferReader = view.SnapshotRange.Snapshot.GetReader(0).BufferReader;
                    int length = bufferReader.Length;
                    for (int i = startIndex; i < endIndex; i++) {
                        int offset = view.CharacterIndexToOffset(i);
                        // The reader is repositioned for each character; offsets at or past the
                        // buffer length are skipped, so nothing is read beyond the end of the
                        // text.
                        if (offset < length) {
                            bufferReader.Offset = offset;
                            char ch = bufferReader.Read();
                            if (ch != '\t') {
                                // Only a space or U+00A0 reaches the dot glyph; every other
                                // non-tab character is skipped by the default case.
                                switch (ch) {
                                    default: {
                                        continue;
                                    }
                                    case ' ':
                                    case '\x00a0':
                                    break;
                                }
                                TextBounds characterBounds = view.GetCharacterBounds(offset);
                                // foOffsetX + foScrollX turns the character's line X into a
                                // draw-area X, the same shift DrawText gets.
                                DrawSpaceGlyph(foContext, ((foOffsetX + foScrollX) + characterBounds.X), (foOffsetY + characterBounds.Y), characterBounds.Width, characterBounds.Height);
                                continue;
                            }
                            TextBounds textBounds2 = view.GetCharacterBounds(offset);
                            DrawTabGlyph(foContext, ((foOffsetX + foScrollX) + textBounds2.X), (foOffsetY + textBounds2.Y), textBounds2.Width, textBounds2.Height);
                        }
                    }
                }
            }
        }

        public override void Draw(TextViewDrawContext foDrawContext) {
            if ((foDrawContext != null) && (foDrawContext.View != null)) {
                ITextViewLineCollection visibleViewLines = foDrawContext.View.VisibleViewLines;
                if (visibleViewLines != null) {
                    Rectangle textAreaBounds = foDrawContext.TextAreaBounds;
                    int foOffsetX = textAreaBounds.X;
                    int offsetY = textAreaBounds.Y;
                    int foScrollX = -foDrawContext.View.ScrollState.HorizontalAmount;
                    // IsWhitespaceVisible gates only the markers; the text is drawn either way.
                    if (foDrawContext.View.IsWhitespaceVisible) {
                        DrawWhitespace(foDrawContext, foOffsetX, offsetY, foScrollX, visibleViewLines);
                    }
                    DrawText(foDrawContext, foOffsetX + foScrollX, offsetY, visibleViewLines);
                }
            }
        }
    }
}
