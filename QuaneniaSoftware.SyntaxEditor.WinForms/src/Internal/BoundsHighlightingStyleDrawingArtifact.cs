namespace QuaneniaSoftware.Internal {
	using System;
	using System.Drawing;

	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an artifact that draws highlighting styles based on bounds.
	/// </summary>
	internal class BoundsHighlightingStyleDrawingArtifact : DrawingArtifact {

		// Instance members

		/// <summary>
		/// Draws the artifact.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		public override void Draw(TextViewDrawContext drawContext) {
			if (drawContext == null) return;
			var view = drawContext.View;
			if (view == null) return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if (viewLines == null) return;

			var textAreaBounds = drawContext.TextAreaBounds;
			// Highlight bounds are relative to the text area, so its origin is added to every
			// rectangle before drawing.
			int x = textAreaBounds.X;
			int y = textAreaBounds.Y;

			var scrollState = view.ScrollState;
			// Scrolling right moves content left, so the horizontal scroll amount is negated into
			// a pixel offset.
			int dx = -scrollState.HorizontalAmount;

			DrawAllCachedHighlightingStyleBounds(drawContext, x + dx, y, viewLines);
		}

		/// <summary>
		/// Draws the specified <see cref="IHighlightingStyle"/> bounds on the specified <see cref="TextViewDrawContext"/>.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> bounds to draw.</param>
		/// <param name="style">The <see cref="IHighlightingStyle"/> to draw.</param>
		private static void DrawHighlightingStyleBounds(TextViewDrawContext drawContext, Rectangle bounds, IHighlightingStyle style) {
			// A style with neither a background nor a border draws nothing in either branch below.
			bool hasBackground = style.HasBackground;
			bool hasBorder = style.HasBorder;

			// Virtual space widening stretches the rectangle to two pixels past the right edge of
			// the draw bounds, so a rounded right edge or border falls off-screen; e.g. bounds
			// ending at 300 in a 500-wide context grow by 202.
			if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder)) {
				// Adjust to allow it to span virtual space
				bounds.Width += Math.Max(0, drawContext.Bounds.Right - bounds.Right + 2);
			}

			// Rounded
			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {
				// Both the background and the border come from the same rectangle, so the border
				// always outlines the fill exactly.
				if (hasBackground) drawContext.FillRoundedRectangle(bounds, 1.75F, style.Background!.Value);
				if (hasBorder) {
					// With no border color set, the border falls back to the foreground color; the
					// null-forgiving access assumes one of the two is set whenever HasBorder is
					// true.
					var borderColor = style.BorderColor ?? style.Foreground;
					drawContext.DrawRoundedRectangle(bounds, 1.75F, borderColor!.Value, style.BorderKind, 1);
				}
			}
			else { // Square
				if (hasBackground) drawContext.FillRectangle(bounds, style.Background!.Value);
				if (hasBorder) {
					var borderColor = style.BorderColor ?? style.Foreground;
					drawContext.DrawRectangle(bounds, borderColor!.Value, style.BorderKind, 1);
				}
			}
		}

		/// <summary>
		/// Draws the cached highlighting style bounds of each view line.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		/// <param name="dstX">The destination X offset.</param>
		/// <param name="dstY">The destination Y offset.</param>
		/// <param name="viewLines">An <see cref="ITextViewLineCollection"/>.</param>
		private static void DrawAllCachedHighlightingStyleBounds(TextViewDrawContext drawContext, int dstX, int dstY, ITextViewLineCollection viewLines) {
			// Each style's rectangles are merged per view line only, so a range that wraps or
			// spans lines draws one shape per line.
			foreach (var viewLine in viewLines) {
				var highlightingStyleBounds = ((TextViewLine)viewLine).GetCachedBoundsByStyle();
				foreach (var highlightingStyleBound in highlightingStyleBounds) {
					var style = highlightingStyleBound.GetStyle();
					Rectangle? bounds = null;
					// A style range can yield several text bounds; runs that touch end to end on
					// the same row are merged into one shape, and a gap or a row change flushes
					// the current shape.
					foreach (var textBounds in ((TextViewLine)viewLine).GetTextBounds(highlightingStyleBound.GetRange())) {
						var textBoundsWidth = textBounds.Width;
						if (textBoundsWidth <= 0) continue;  // Ignore passed ends of lines

						var textBoundsRectangle = textBounds.Rect;
						textBoundsRectangle.X += dstX;
						textBoundsRectangle.Y += dstY;
						// Normalization runs before the clip test and the adjacency checks, so the
						// Right/X comparisons work on positive-width rectangles.
						textBoundsRectangle = RectangleUtility.Normalize(textBoundsRectangle);

						// Skip bounds that are outside of the clip area
						if (!drawContext.ClipBounds.IntersectsWith(textBoundsRectangle)) continue;

						if (bounds == null) {
							bounds = textBoundsRectangle;
						}
						else if ((bounds.Value.Right != textBoundsRectangle.X) || (bounds.Value.Y != textBoundsRectangle.Y) || (bounds.Value.Height != textBoundsRectangle.Height)) {
							DrawHighlightingStyleBounds(drawContext, bounds.Value, style);
							bounds = textBoundsRectangle;
						}
						else { 
							// Allow adjacent style bounds to combine into one
							bounds = new Rectangle(bounds.Value.X, textBoundsRectangle.Y, bounds.Value.Width + textBoundsRectangle.Width, textBoundsRectangle.Height);
						}
					}

					// The last accumulated shape is drawn here, since the loop only flushes when a
					// non-adjacent rectangle arrives; it stays null if every bound was empty or
					// clipped.
					if (bounds != null) DrawHighlightingStyleBounds(drawContext, bounds.Value, style);
				}
			}
		}

	} // BoundsHighlightingStyleDrawingArtifact

}
