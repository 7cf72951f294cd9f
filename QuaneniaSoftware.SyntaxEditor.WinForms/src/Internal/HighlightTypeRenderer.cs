/*
 * Draws highlight backgrounds and borders for the visible lines of a text view. Draw checks that
 * the context, view and visible lines exist, then computes an origin from the text area's top-left
 * corner shifted left by the horizontal scroll amount. Render walks each line's highlight types,
 * turns each highlighted range into text bounds, and merges bounds that touch on the same row.
 * RenderBatchRect then fills and outlines each merged rectangle according to the highlight's
 * style.
 */
namespace QuaneniaSoftware.Internal {
	using System;
	using System.Drawing;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	/// <summary>
	/// Provides highlight rendering services for a text view layer.
	/// </summary>
	internal class HighlightTypeRenderer : LayerRenderer {

		// Methods
		/// <summary>
		/// Draws the layer's contribution to the text view.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/> instance that provides information about the view and classes used for drawing.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				return;

			ITextView view = context.View;
			if (view == null)
				return;

			ITextViewLineCollection lines = view.VisibleViewLines;
			if (lines == null)
				return;

			Rectangle rect = context.TextAreaBounds;
			Int32 num = rect.X;
			rect = context.TextAreaBounds;
			Int32 num2 = rect.Y;
			TextViewScrollState scroller = view.ScrollState;
			// Negated so that scrolling right moves content left; for example, a text area X of 40
			// with a scroll of 15 gives an X offset of 25.
			Int32 num3 = -scroller.HorizontalAmount;
			Render(context, num + num3, num2, lines);
		}

		private static void Render(TextViewDrawContext context, Int32 offsetX, Int32 offsetY, ITextViewLineCollection lines) {
			foreach (ITextViewLine line in lines) {
				// The cast requires every visible line to be a QueryHighlightTypeTextViewLine, or
				// an InvalidCastException is thrown.
				QueryHighlightTypeTextViewLine viewLine = (QueryHighlightTypeTextViewLine)line;
				foreach (HighlightType item in viewLine.GetHighlightTypes()) {
					IHighlightingStyle style = item.GetStyle();
					Rectangle? batchRect = null;
					foreach (TextBounds bounds in viewLine.GetTextBounds(item.GetTextRange())) {
						if (bounds.Width <= 0)
							continue;

						Rectangle b = bounds.Rect;
						b.X += offsetX;
						b.Y += offsetY;
						b = DrawingHelper.Normalize(b);
						Rectangle clipBounds = context.ClipBounds;
						if (!clipBounds.IntersectsWith(b))
							continue;

						if (batchRect.HasValue) {
							Rectangle rect = batchRect.Value;
							// A batch at X 10 with width 20 ends at 30, so a next bound at X 30
							// with the same Y and height grows it to width 40 from X 10.
							if ((rect.Right == b.X) && (rect.Y == b.Y) && (rect.Height == b.Height)) {
								batchRect = new Rectangle(rect.X, b.Y, rect.Width + b.Width, b.Height);
								continue;
							}
							// A bound that does not touch draws the pending batch and then starts
							// a new one.
							RenderBatchRect(context, rect, style);
						}
						batchRect = b;
					}
					if (!batchRect.HasValue)
						continue;
					// Draws the last batch, which the loop leaves pending.
					RenderBatchRect(context, batchRect.Value, style);
				}
			}
		}

		private static void RenderBatchRect(TextViewDrawContext context, Rectangle bounds, IHighlightingStyle style) {
			Boolean hasBackground = style.HasBackground;
			Boolean hasBorder = style.HasBorder;
			if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder)) {
				Rectangle contextBounds = context.Bounds;
				// Stretches the rectangle to two pixels past the context's right edge. For
				// example, a right of 100 and a context right of 300 add 202, and Math.Max keeps
				// the width from shrinking.
				bounds.Width += Math.Max(0, contextBounds.Right - bounds.Right + 2);
			}

			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {
				if (hasBackground)
					context.FillRoundedRectangle(bounds, 1.75f, style.Background.Value);
				if (hasBorder) {
					// Without a border color, the border is drawn in the foreground color.
					Color? borderColor = style.BorderColor ?? style.Foreground;
					context.DrawRoundedRectangle(bounds, 1.75f, borderColor.Value, style.BorderKind, 1f);
				}
			}
			else {
				if (hasBackground)
					context.FillRectangle(bounds, style.Background.Value);
				if (hasBorder) {
					Color? borderColor = style.BorderColor ?? style.Foreground;
					context.DrawRectangle(bounds, borderColor.Value, style.BorderKind, 1f);
				}
			}
		}
	}
}
