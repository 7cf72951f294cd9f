/*
 * Paints highlighting backgrounds and borders behind classified text on the visible lines. Draw
 * finds the text-area origin shifted left by the horizontal scroll. lnI walks every line's
 * classifications and joins their touching bounds into runs. wni paints each run as a filled
 * and/or outlined rectangle, rounded or square as the style asks.
 */
namespace QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Drawing;

internal class mDl : gDe
{
	private static mDl KE0;

	private static void wni(TextViewDrawContext context, Rectangle bounds, IHighlightingStyle style, double? opacity)
	{
		bool hasBackground = style.HasBackground;
		bool hasBorder = style.HasBorder;
		Color? color;
		Color? color2 = (hasBackground ? style.Background : null);
		color = color2;
		// Opacity applies only to a fully opaque background; alpha is opacity times 255 truncated,
		// so 0.5 gives 127.
		if (opacity.HasValue && color.HasValue)
		{
			if (color.Value.A == 255)
			{
				color = Color.FromArgb((int)(byte)(opacity.Value * 255.0), color.Value.R, color.Value.G, color.Value.B);
			}
		}
		if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder))
		{
			// Extends the run to the draw area's right edge plus 2 pixels and never shrinks it:
			// Right 300 in an area ending at 500 adds 202.
			bounds.Width += Math.Max(0, context.Bounds.Right - bounds.Right + 2);
		}
		if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded)
		{
			if (hasBackground)
			{
				context.FillRoundedRectangle(bounds, 1.75f, color.Value);
			}
			if (hasBorder)
			{
				color2 = style.BorderColor;
				// A border without its own color uses the foreground color.
				Color? color3 = (color2.HasValue ? color2 : style.Foreground);
				context.DrawRoundedRectangle(bounds, 1.75f, color3.Value, style.BorderKind, 1f);
			}
		}
		else
		{
			if (hasBackground)
			{
				context.FillRectangle(bounds, color.Value);
			}
			if (hasBorder)
			{
				color2 = style.BorderColor;
				Color? color4 = (color2.HasValue ? color2 : style.Foreground);
				context.DrawRectangle(bounds, color4.Value, style.BorderKind, 1f);
			}
		}
	}

	private static void lnI(TextViewDrawContext context, int x, int y, ITextViewLineCollection viewLines)
	{
		foreach (ITextViewLine viewLine in viewLines)
		{
			// Every view line must be the lD0 type, or the cast throws.
			lD0 line = (lD0)viewLine;
			foreach (bDr classification in line.bqt())
			{
				IHighlightingStyle style = classification.Vno();
				double? opacity = classification.ynd();
				Rectangle? pendingBounds = null;
				foreach (TextBounds textBounds in line.GetTextBounds(classification.Enn()))
				{
					if (textBounds.Width <= 0)
					{
						continue;
					}
					Rectangle bounds = textBounds.Rect;
					bounds.X += x;
					bounds.Y += y;
					bounds = IDy.Cck(bounds);
					if (!context.ClipBounds.IntersectsWith(bounds))
					{
						continue;
					}
					if (!pendingBounds.HasValue)
					{
						pendingBounds = bounds;
						continue;
					}
					Rectangle current = pendingBounds.Value;
					// Pieces join only when they touch exactly on the same row, so (10,0,20,16)
					// and (30,0,15,16) become (10,0,35,16). Otherwise the pending run is painted
					// and a new one starts.
					if (current.Right == bounds.X && current.Y == bounds.Y && current.Height == bounds.Height)
					{
						pendingBounds = new Rectangle(current.X, bounds.Y, current.Width + bounds.Width, bounds.Height);
					}
					else
					{
						wni(context, current, style, opacity);
						pendingBounds = bounds;
					}
				}
				// Flushes the last run of this classification.
				if (pendingBounds.HasValue)
				{
					wni(context, pendingBounds.Value, style, opacity);
				}
			}
		}
	}

	public override void Draw(TextViewDrawContext context)
	{
		// A missing context, view or line collection ends drawing silently.
		if (context == null)
		{
			return;
		}
		ITextView view = context.View;
		if (view == null)
		{
			return;
		}
		ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
		if (visibleViewLines == null)
		{
			return;
		}
		Rectangle textAreaBounds = context.TextAreaBounds;
		int x = textAreaBounds.X;
		textAreaBounds = context.TextAreaBounds;
		int y = textAreaBounds.Y;
		int horizontalOffset = -view.ScrollState.HorizontalAmount;
		lnI(context, x + horizontalOffset, y, visibleViewLines);
	}

	internal static bool LEV()
	{
		return KE0 == null;
	}

	internal static mDl MEa()
	{
		return KE0;
	}
}
