/*
 * Paints the background fills and borders of highlighted ranges across the visible lines of a text
 * view. Draw checks that the context, view and visible lines exist, then gives DrawLines an origin
 * at the text area's left edge shifted by the horizontal scroll. DrawLines takes each range from
 * every view line's fcD and fetches its style and opacity. It then turns the range's text bounds
 * into clipped rectangles and joins pieces that touch on the same row. DrawHighlight paints each
 * joined rectangle as a rounded or square fill and border.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// The default highlighting layer.
	/// </summary>
	internal class DefaultHighlightingLayer : QAF
	{
		#region Methods

		#region DrawHighlight

		/// <summary>
		/// When the style spans virtual space, a background or border is widened to reach two
		/// pixels past the context's right edge. With bounds.Right 300 and a context right of 500,
		/// the width grows by 202, and Math.Max keeps a rectangle already past that edge at its
		/// width. Rounded corners use a 1.75 radius, and borders are 1 pixel wide.
		/// </summary>
		private static void DrawHighlight(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, System.Drawing.Rectangle bounds, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle style, double? opacity)
		{
			bool hasBackground = style.HasBackground;
			bool hasBorder = style.HasBorder;
			Color? background = (hasBackground ? style.Background : (Color?)null);
			// Opacity replaces the alpha only of a fully opaque background: 0.5 gives (byte)127.5
			// = 127, and a color that already has partial alpha keeps it.
			if ((opacity.HasValue) && (background.HasValue) && (background.Value.A == 255))
				background = Color.FromArgb((byte)(opacity.Value * 255d), background.Value.R, background.Value.G, background.Value.B);

			// Extend the bounds into virtual space
			if ((style.BackgroundSpansVirtualSpace) && (hasBackground || hasBorder))
				bounds.Width += Math.Max(0, context.Bounds.Right - bounds.Right + 2);

			if (style.BorderCornerKind == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.HighlightingStyleBorderCornerKind.Rounded)
			{
				if (hasBackground)
					context.FillRoundedRectangle(bounds, 1.75f, background.Value);
				if (hasBorder)
				{
					// A missing BorderColor falls back to the style's Foreground.
					Color? borderColor = style.BorderColor ?? style.Foreground;
					context.DrawRoundedRectangle(bounds, 1.75f, borderColor.Value, style.BorderKind, 1f);
				}
			}
			else
			{
				if (hasBackground)
					context.FillRectangle(bounds, background.Value);
				if (hasBorder)
				{
					Color? borderColor = style.BorderColor ?? style.Foreground;
					context.DrawRectangle(bounds, borderColor.Value, style.BorderKind, 1f);
				}
			}
		}

		#endregion

		#region DrawLines

		private static void DrawLines(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int y, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines)
		{
			foreach (kAB viewLine in lines)
			{
				foreach (nAn range in viewLine.fcD())
				{
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle style = range.Jwd();
					double? opacity = range.DwK();
					System.Drawing.Rectangle? pendingBounds = null;

					foreach (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds textBounds in viewLine.GetTextBounds(range.bww()))
					{
						// Zero-width pieces are skipped so they neither start nor break a merge.
						if (textBounds.Width <= 0)
							continue;

						System.Drawing.Rectangle rect = textBounds.Rect;
						rect.X += x;
						rect.Y += y;
						rect = MAR.YPj(rect);
						// The clip test uses the translated rectangle, and pieces outside
						// ClipBounds never reach the merge or drawing steps.
						if (!context.ClipBounds.IntersectsWith(rect))
							continue;

						if (!pendingBounds.HasValue)
						{
							pendingBounds = rect;
							continue;
						}

						// Merge adjacent bounds on the same row
						System.Drawing.Rectangle pending = pendingBounds.Value;
						// Example: pending X 10 and width 20 (Right 30), followed by a piece at X
						// 30 with the same Y and height, become one rectangle at X 10 with width
						// 40, so the border goes once around both.
						if ((pending.Right == rect.X) && (pending.Y == rect.Y) && (pending.Height == rect.Height))
						{
							pendingBounds = new System.Drawing.Rectangle(pending.X, rect.Y, pending.Width + rect.Width, rect.Height);
						}
						else
						{
							DrawHighlight(context, pendingBounds.Value, style, opacity);
							pendingBounds = rect;
						}
					}

					// Flushes the last pending rectangle. Because pendingBounds starts empty for
					// each range, rectangles from different ranges are never merged.
					if (pendingBounds.HasValue)
						DrawHighlight(context, pendingBounds.Value, style, opacity);
				}
			}
		}

		#endregion

		#region Draw

		public override void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context)
		{
			if (context != null)
			{
				// Get the view
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view = context.View;
				if (view != null)
				{
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines = view.VisibleViewLines;
					if (lines != null)
					{
						System.Drawing.Rectangle bounds = context.TextAreaBounds;
						int x = bounds.X;
						int y = bounds.Y;
						QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewScrollState scrollState = view.ScrollState;
						// Scrolling right by 40 pixels shifts every highlight 40 pixels left.
						int offset = -scrollState.HorizontalAmount;
						DefaultHighlightingLayer.DrawLines(context, x + offset, y, lines);
					}
				}
			}
		}

		#endregion

		#endregion
	}
}
