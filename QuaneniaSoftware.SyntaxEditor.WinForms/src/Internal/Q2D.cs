/*
 * Paints highlight rectangles behind the text on a view's visible lines. Draw passes the text area
 * origin, shifted left by the horizontal scroll, to DrawMarkers. DrawMarkers joins each xZr item's
 * touching text bounds into runs and hands each run to DrawHighlight, which fills and outlines it
 * in the item's style.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal class Q2D : S2f
	{
		/// <summary>
		/// Intensity only fades a fully opaque background: it becomes the alpha, so 0.5 gives alpha
		/// 127 while the color's RGB stays the same.
		/// </summary>
		private static void DrawHighlight(TextViewDrawContext drawContext, Rectangle rect, IHighlightingStyle style, double? animationIntensity)
		{
			Rectangle rect2 = rect;
			bool hasBackground = style.HasBackground;
			bool hasBorder = style.HasBorder;
			Color? color = ((!hasBackground) ? null : new Color?(style.Background));
			if (animationIntensity.HasValue && color.HasValue && color.Value.A == byte.MaxValue)
			{
				color = Color.FromArgb((int)(byte)(animationIntensity.Value * 255.0), (int)color.Value.R, (int)color.Value.G, (int)color.Value.B);
			}
			// Stretches the rectangle to two pixels past the draw bounds' right edge; with rect
			// right 300 and bounds right 500 the width grows by 202, and Math.Max keeps it from
			// shrinking.
			if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder))
			{
				rect2.Width += Math.Max(0, drawContext.Bounds.Right - rect2.Right + 2);
			}
			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded)
			{
				if (hasBackground)
				{
					drawContext.FillRoundedRectangle(rect2, 1.75f, color.Value);
				}
				if (hasBorder)
				{
					// A missing border color falls back to the style's foreground.
					Color color2 = style.BorderColor ?? style.Foreground;
					drawContext.DrawRoundedRectangle(rect2, 1.75f, color2, style.BorderKind, 1f);
				}
			}
			else
			{
				if (hasBackground)
				{
					drawContext.FillRectangle(rect2, color.Value);
				}
				if (hasBorder)
				{
					Color color3 = style.BorderColor ?? style.Foreground;
					drawContext.DrawRectangle(rect2, color3, style.BorderKind, 1f);
				}
			}
		}

		private static void DrawMarkers(TextViewDrawContext drawContext, int offsetX, int offsetY, ITextViewLineCollection viewLines)
		{
			foreach (w2u viewLine in viewLines)
			{
				foreach (q2d item in viewLine.xZr())
				{
					IHighlightingStyle highlightingStyle = item.xDU();
					double? intensity = item.IDy();
					Rectangle? rectangle = null;
					foreach (TextBounds textBounds in viewLine.GetTextBounds(item.cDt()))
					{
						// Zero-width pieces and pieces outside the clip area add nothing.
						if (textBounds.Width <= 0)
						{
							continue;
						}
						Rectangle bounds = textBounds.Rect;
						bounds.X += offsetX;
						bounds.Y += offsetY;
						bounds = H2C.UKf(bounds);
						if (!drawContext.ClipBounds.IntersectsWith(bounds))
						{
							continue;
						}
						// A piece that starts at the run's right edge with the same top and height
						// extends the run, so (10,0,20,16) then (30,0,5,16) become (10,0,25,16);
						// any other piece draws the run and starts a new one.
						if (!rectangle.HasValue)
						{
							rectangle = bounds;
						}
						else if (rectangle.Value.Right == bounds.X && rectangle.Value.Y == bounds.Y && rectangle.Value.Height == bounds.Height)
						{
							Rectangle value = rectangle.Value;
							rectangle = new Rectangle(value.X, bounds.Y, value.Width + bounds.Width, bounds.Height);
						}
						else
						{
							DrawHighlight(drawContext, rectangle.Value, highlightingStyle, intensity);
							rectangle = bounds;
						}
					}
					// Flushes the run still open after the last piece.
					if (rectangle.HasValue)
					{
						DrawHighlight(drawContext, rectangle.Value, highlightingStyle, intensity);
					}
				}
			}
		}

		public override void Draw(TextViewDrawContext drawContext)
		{
			if (drawContext == null)
			{
				return;
			}
			ITextView view = drawContext.View;
			if (view == null)
			{
				return;
			}
			ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
			if (visibleViewLines == null)
			{
				return;
			}
			Rectangle bounds = drawContext.TextAreaBounds;
			int x = bounds.X;
			bounds = drawContext.TextAreaBounds;
			int y = bounds.Y;
			TextViewScrollState scrollState = view.ScrollState;
			// With a text area X of 40 and a scroll of 15, markers start at 25.
			int num = -scrollState.HorizontalAmount;
			DrawMarkers(drawContext, x + num, y, visibleViewLines);
		}
	}
}
