/*
 * Paints the background fills and borders of highlighting styles behind the visible view lines.
 * Draw takes its origin from the text area bounds, shifted left by the horizontal scroll amount,
 * and passes the visible lines to RenderHighlightBoundaries. That method turns each rendering
 * span's text bounds into pixel-aligned rectangles and merges touching pieces on the same row.
 * DrawHighlightBorder then fills and outlines each merged rectangle with the span's style.
 */
namespace QuaneniaSoftware.Internal {
	using System;
	using System.Drawing;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an overlay pane that renders the backgrounds and borders of highlighting styles.
	/// </summary>
	internal class EditorStyleOverlayPane : OverlayPaneBase {
		
		/// <summary>
		/// Draws the highlight border.
		/// </summary>
		private static void DrawHighlightBorder(TextViewDrawContext context, Rectangle bounds, IHighlightingStyle style) {
			Boolean hasBackground = style.HasBackground;
			Boolean hasBorder = style.HasBorder;
			
			if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder)) {
				// The piece is stretched to two pixels past the right edge of the draw bounds;
				// Math.Max keeps it from shrinking when it already reaches that far, e.g. context
				// right 500 and piece right 300 adds 202 to the width.
				bounds.Width += Math.Max(0, (Int32)((context.Bounds.Right - bounds.Right + 2)));
			}
			
			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {
				if (hasBackground)
					context.FillRoundedRectangle(bounds, 1.75f, style.Background.Value);
				if (hasBorder)
					context.DrawRoundedRectangle(bounds, 1.75f, style.BorderColor ?? style.Foreground.Value, style.BorderKind, 1f);
			}
			else {
				if (hasBackground)
					context.FillRectangle(bounds, style.Background.Value);
				if (hasBorder)
					context.DrawRectangle(bounds, style.BorderColor ?? style.Foreground.Value, style.BorderKind, 1f);
			}
		}

		/// <summary>
		/// Renders the overlay pane's content.
		/// </summary>
		private static void RenderHighlightBoundaries(TextViewDrawContext context, Int32 originX, Int32 originY, ITextViewLineCollection viewLines) {
			foreach (EditorViewLine viewLine in viewLines) {
				foreach (TextRenderingSpan span in viewLine.TextSpans) {
					IHighlightingStyle style = span.Style;
					
					// Determine the character pieces
					Rectangle? queuedBounds = null;
					foreach (TextBounds textBounds in viewLine.GetTextBounds(span.TextRange)) {
						if (textBounds.Width <= 0)
							continue;

						Rectangle bounds = textBounds.Rect;
						bounds.X += originX;
						bounds.Y += originY;
						bounds = PixelHelper.RoundToPixelBoundary(bounds);

						// A piece outside the clip area is skipped without flushing the queue, so
						// a later touching piece can still join the queued rectangle.
						if (!context.ClipBounds.IntersectsWith(bounds))
							continue;
						
						if (queuedBounds.HasValue) {
							// Pieces merge only when the next one starts exactly at the queued
							// right edge with the same top and height, e.g. queued X=10 W=20 and
							// next X=30 W=5 become X=10 W=25.
							if ((queuedBounds.Value.Right == bounds.X) && (queuedBounds.Value.Y == bounds.Y) && (queuedBounds.Value.Height == bounds.Height)) {
								queuedBounds = new Rectangle(queuedBounds.Value.X, bounds.Y, queuedBounds.Value.Width + bounds.Width, bounds.Height);
								continue;
							}
							else
								DrawHighlightBorder(context, queuedBounds.Value, style);
						}
						
						queuedBounds = bounds;
					}
					
					// Flushes the last run of the span, which no following piece triggered.
					if (queuedBounds.HasValue)
						DrawHighlightBorder(context, queuedBounds.Value, style);
				}
			}
		}

		/// <summary>
		/// Renders the pane contents.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> for the draw operation.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context != null) {
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView textView = context.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView;
				if (textView != null) {
					ITextViewLineCollection viewLines = textView.VisibleViewLines;
					if (viewLines != null) {
						Int32 originX;
						Int32 originY;
						Rectangle bounds;
						bounds = context.TextAreaBounds;
						originX = bounds.X;
						bounds = context.TextAreaBounds;
						originY = bounds.Y;
						QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewScrollState scrollState = textView.ScrollState;

						// The scroll amount is negated so content moves left as the view scrolls
						// right, e.g. text area X 20 and scroll 40 give an origin X of -20.
						Int32 scrollAmountX = -scrollState.HorizontalAmount;

						// Render the highlight boundaries
						RenderHighlightBoundaries(context, originX + scrollAmountX, originY, viewLines);
					}
				}
			}
		}
	}
}
