using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a layer that renders syntax highlighting background colors.
	/// </summary>
	internal class HighlightRangeRenderingLayer : RenderingLayer {

		/// <summary>
		/// Initializes a new instance of the <see cref="HighlightRangeRenderingLayer"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="orderings">The <see cref="Ordering"/> instances, each storing information about a relative ordering to another object.</param>
		public HighlightRangeRenderingLayer(string key, IEnumerable<Ordering> orderings) : base(key, orderings) {
		}

		/// <summary>
		/// Draws shape highlighting.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		/// <param name="rect">The rectangle in which drawing should occur.</param>
		/// <param name="style">The highlighting style being drawn.</param>
		/// <param name="opacity">The opacity multiplier applied to the offset highlighting color.</param>
		private static void DrawShapeHighlighting(TextViewDrawContext drawContext, Rectangle rect, IHighlightingStyle style, double? opacity) {
			var hasBackground = style.HasBackground;
			var hasBorder = style.HasBorder;

			// Background stays null when the style has none, so the opacity step below is skipped
			// for it.
			var background = hasBackground ? style.Background : null;

			// Multiply the background alpha with the opacity modifier
			if (opacity.HasValue && background.HasValue) {
				// Only a fully opaque background is scaled; a colour that already has its own
				// alpha is kept unchanged. With opacity 0.4 the alpha becomes 255 * 0.4 = 102.
				if (background.Value.A == 255) {
					background = Color.FromArgb(
						(byte)((double)byte.MaxValue * opacity.Value),
						background.Value.R,
						background.Value.G,
						background.Value.B
					);
				}
			}

			// Extend the rectangle to the right edge of the view when the background spans virtual space
			if (style.BackgroundSpansVirtualSpace) {
				if ((hasBackground) || (hasBorder)) {
					// This widens the rectangle to two pixels past the view's right edge. With
					// Bounds.Right 500 and rect.Right 300 the width grows by 202. Math.Max keeps a
					// rectangle that already reaches past that point from shrinking.
					rect.Width += Math.Max(0, drawContext.Bounds.Right - rect.Right + 2);
				}
			}

			// Rounded and square shapes follow the same order, fill then border, so the border is
			// drawn over the fill.
			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {

				if (hasBackground)
					drawContext.FillRoundedRectangle(rect, 1.75f, background.Value);

				// A missing border colour falls back to the foreground; if both are null, reading
				// Value throws.
				if (hasBorder)
					drawContext.DrawRoundedRectangle(rect, 1.75f, (style.BorderColor ?? style.Foreground).Value, style.BorderKind, 1);
			}
			else {
				if (hasBackground)
					drawContext.FillRectangle(rect, background.Value);

				if (hasBorder)
					drawContext.DrawRectangle(rect, (style.BorderColor ?? style.Foreground).Value, style.BorderKind, 1);
			}
		}

		/// <summary>
		/// Draws range-based highlighting styles for the specified text view line collection.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		/// <param name="x">The left-most X position at which drawing begins.</param>
		/// <param name="y">The top-most Y position at which drawing begins.</param>
		/// <param name="lines">The <see cref="ITextViewLineCollection"/> to draw.</param>
		private static void DrawRangeHighlighting(TextViewDrawContext drawContext, int x, int y, ITextViewLineCollection lines) {
			foreach (TextViewLine line in lines) {
				var highlightingRangeSnapshotRangeCollection = line.HighlightingRangeSnapshotRangeCollection;
				foreach (var highlightingRangeSnapshotRange in highlightingRangeSnapshotRangeCollection) {
					var style = highlightingRangeSnapshotRange.HighlightingStyle;
					var opacity = highlightingRangeSnapshotRange.Opacity;

					// Pieces of one range are merged into runs, and each run is drawn only once
					// the next piece cannot join it.
					Rectangle? prevRectangle = null;
					var bounds = line.GetTextBounds(highlightingRangeSnapshotRange.Range);
					foreach (var bound in bounds) {
						// Zero-width bounds, such as empty line ends, are skipped so they do not
						// split or extend a run.
						if (bound.Width > 0) {
							var rectangle = bound.Rect;
							rectangle.X += x;
							rectangle.Y += y;

							// Convert relative text bounds into a rectangle that pertains to the drawing region (accounting for horizontal scrolling, etc.)
							rectangle = TextRenderer.ConvertDrawingRectangleToDrawingRegionSpace(rectangle);

							var clipBounds = drawContext.ClipBounds;
							if (clipBounds.IntersectsWith(rectangle)) {

								if (prevRectangle.HasValue) {
									var previous = prevRectangle.Value;
									// Pieces are joined only when they touch exactly on the same
									// row at the same height. For example, 10..30 followed by
									// 30..50 becomes one rectangle 40 wide.
									if ((previous.Right == rectangle.X) && (previous.Y == rectangle.Y) && (previous.Height == rectangle.Height)) {
										// Merge adjacent rectangles on the same row
										prevRectangle = new Rectangle(previous.X, rectangle.Y, previous.Width + rectangle.Width, rectangle.Height);
										continue;
									}
									// A gap or a row change ends the run, so the previous run is
									// drawn and a new run starts.
									DrawShapeHighlighting(drawContext, previous, style, opacity);
									prevRectangle = rectangle;
								}
								else
									prevRectangle = rectangle;

							} // end if the drawing region intersects the bounds of the rectangle
						} // if the bounds are valid
					} // end text range bounds

					// The last run of each range is drawn here, after the loop ends. Without this
					// step it would never be drawn.
					if (prevRectangle.HasValue) {
						DrawShapeHighlighting(drawContext, prevRectangle.Value, style, opacity);
					}

				} // end foreach highlighting range in the line
			} // end foreach line in lines
		}

		/// <summary>
		/// Draws the rendering layer content.
		/// </summary>
		/// <remarks>A rendering layer is responsible for drawing a single type of user interface artifact over a view.  
		/// Artifacts such as error underlines, matching brace highlighting, etc. are drawn using rendering layers.</remarks>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		public override void Draw(TextViewDrawContext drawContext) {
			if (drawContext == null)
				return;

			var view = drawContext.View;
			if (view == null)
				return;

			var lines = view.VisibleViewLines;
			if (lines == null) 
				return;

			// Calculate the offset where drawing should start
			var textAreaBounds = drawContext.TextAreaBounds;
			int x = textAreaBounds.X;
			int y = textAreaBounds.Y;
			// The scroll amount is negated, so scrolling 40 px right moves drawing 40 px left.
			int horizontalScroll = -view.ScrollState.HorizontalAmount;

			DrawRangeHighlighting(drawContext, x + horizontalScroll, y, lines);
		}
	}
}
