/*
 * Paints the background fills and borders of highlighting styles behind the text of each visible
 * view line. Draw turns the view's horizontal scroll into an x offset and passes it, with the text
 * area origin, to DrawBackgrounds. DrawBackgrounds maps each span's text bounds into draw-context
 * coordinates and joins pieces that touch on the same row. It then hands each joined rectangle to
 * DrawBackground, which fills or outlines it with square or rounded corners.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>Highlights the backgrounds on render buffers.</summary>
	internal partial class HighlightingBackgroundDecorator : RenderBufferPortion {

		private static void DrawBackground(TextViewDrawContext drawContext, Rectangle bounds, IHighlightingStyle style) {
			bool hasBackground = style.HasBackground;
			bool hasBorder = style.HasBorder;

			// When the style extends into virtual space, the rectangle is widened to two pixels
			// past the draw context's right edge, and Math.Max keeps it from shrinking when it
			// already reaches beyond. For example, a context right edge of 500 and a rectangle
			// right edge of 300 add 202 to the width.
			if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder))
				bounds.Width += Math.Max(0, drawContext.Bounds.Right - bounds.Right + 2);

			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {
				if (hasBackground)
					drawContext.FillRoundedRectangle(bounds, 1.75f, style.Background.Value);
				// The border color is BorderColor when set, otherwise the style's Foreground.
				if (hasBorder)
					drawContext.DrawRoundedRectangle(bounds, 1.75f, (style.BorderColor ?? style.Foreground).Value, style.BorderKind, 1f);
			}
			else {
				if (hasBackground)
					drawContext.FillRectangle(bounds, style.Background.Value);
				if (hasBorder)
					drawContext.DrawRectangle(bounds, (style.BorderColor ?? style.Foreground).Value, style.BorderKind, 1f);
			}
		}

		private static void DrawBackgrounds(TextViewDrawContext drawContext, int offsetX, int offsetY, ITextViewLineCollection viewLines) {
			foreach (ViewLine viewLine in viewLines) {
				foreach (HighlightingSpan span in viewLine.GetHighlightingSpans()) {
					IHighlightingStyle style = span.HighlightingStyle;
					// Holds a rectangle not yet drawn, so that adjacent bounds of the same span
					// can be merged before painting.
					Rectangle? pendingBounds = null;

					foreach (TextBounds textBounds in viewLine.GetTextBounds(span.TextRange)) {
						// Zero-width pieces, such as empty ranges, are skipped.
						if (textBounds.Width <= 0)
							continue;

						Rectangle bounds = textBounds.Rect;
						bounds.X += offsetX;
						bounds.Y += offsetY;
						bounds = PixelSnapping.Snap(bounds);

						if (!drawContext.ClipBounds.IntersectsWith(bounds))
							continue;

						if (pendingBounds.HasValue) {
							Rectangle pending = pendingBounds.Value;
							// A piece is merged only when it starts exactly at the pending right
							// edge with the same top and height. For example, pending (10,0,20,16)
							// and piece (30,0,5,16) become (10,0,25,16). Otherwise the pending
							// rectangle is drawn and the piece becomes the new pending one.
							if ((pending.Right == bounds.X) && (pending.Y == bounds.Y) && (pending.Height == bounds.Height)) {
								pendingBounds = new Rectangle(pending.X, bounds.Y, pending.Width + bounds.Width, bounds.Height);
								continue;
							}
							DrawBackground(drawContext, pending, style);
						}
						pendingBounds = bounds;
					}

					// The last pending rectangle of the span is drawn here, since the loop only
					// draws when a later piece fails to merge.
					if (pendingBounds.HasValue)
						DrawBackground(drawContext, pendingBounds.Value, style);
				}
			}
		}

		public override void Draw(TextViewDrawContext drawContext) {
			if (drawContext == null)
				return;

			ITextView view = drawContext.View;
			if (view == null)
				return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if (viewLines == null)
				return;

			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			int offsetX = -view.ScrollState.HorizontalAmount;
			DrawBackgrounds(drawContext, textAreaBounds.X + offsetX, textAreaBounds.Y, viewLines);
		}
	}
}
