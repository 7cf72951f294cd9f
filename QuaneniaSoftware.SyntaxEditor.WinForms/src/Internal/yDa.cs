/*
 * Draws the text of each visible line. When whitespace is visible, it first draws markers beneath
 * the text: an arrow for each tab and a dot for each space or no-break space. Draw computes the
 * scrolled origin, then Enb paints the markers before qn4 draws the text, so the glyphs land on
 * top.
 */
#define CODE_ANALYSIS
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

internal class yDa : gDe
{
	private static yDa sEi;

	private static void qn4(TextViewDrawContext context, int x, int y, ITextViewLineCollection viewLines)
	{
		foreach (ITextViewLine viewLine in viewLines)
		{
			lD0 line = (lD0)viewLine;
			Rectangle textBounds = line.TextBounds;
			context.DrawText(new Point(x + textBounds.X, y + textBounds.Y), line.Xqk());
		}
	}

	private static void kna(TextViewDrawContext context, int x, int y, int width, int height)
	{
		float dpiScale = context.DpiScale;
		// The dot is 2 pixels scaled and truncated, centered in the cell with rounding away from
		// zero. With dpiScale 1.5 the size is 3, and a cell at x 10 of width 8 places the dot at
		// 13.
		int size = (int)(2f * dpiScale);
		Rectangle bounds = new Rectangle((int)Math.Round(x + (width - size) / 2d, MidpointRounding.AwayFromZero), (int)Math.Round(y + (height - size) / 2d, MidpointRounding.AwayFromZero), size, size);
		// At scale 1.25 or more the dot is drawn as a circle, and below that as a square.
		if (context.Scale >= 1.25)
		{
			context.FillEllipse(bounds, context.VisibleWhitespaceForeground);
		}
		else
		{
			context.FillRectangle(bounds, context.VisibleWhitespaceForeground);
		}
	}

	[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
	private static void QnR(TextViewDrawContext context, int x, int y, int width, int height)
	{
		// Cells narrower than 5 pixels get no arrow.
		if (width < 5)
		{
			return;
		}
		float dpiScale = context.DpiScale;
		x++;
		// The shaft runs length pixels from one pixel inside the cell along its vertical middle.
		// Two heads of arrowSize run back from the tip at 45 degrees.
		int length = (int)(5f * dpiScale);
		int arrowSize = (int)(3f * dpiScale);
		Pen pen = context.Tq9();
		int centerY = y + height / 2;
		context.DrawLine(new Point(x, centerY), new Point(x + length - 1, centerY), pen);
		Pen arrowPen = pen;
		int offset = (int)((pen.Width - arrowPen.Width) / 2d);
		context.DrawLine(new Point(x + length + offset, centerY + offset), new Point(x + length - arrowSize + offset, centerY - arrowSize + offset), arrowPen);
		context.DrawLine(new Point(x + length + offset, centerY + offset), new Point(x + length - arrowSize + offset, centerY + arrowSize + offset), arrowPen);
	}

	private static void Enb(TextViewDrawContext context, int x, int horizontalOffset, int y, ITextViewLineCollection viewLines)
	{
		Rectangle bounds = context.Bounds;
		// A zero-width draw area has nothing to mark.
		if (bounds.Width == 0)
		{
			return;
		}
		foreach (ITextViewLine viewLine in viewLines)
		{
			lD0 line = (lD0)viewLine;
			ITextLayoutLine layoutLine = line.Xqk();
			// Hit-testing at the scroll amount, and at that plus the area width, limits the scan
			// to visible characters. A miss (-1) falls back to the line start or its character
			// count, and the end is at least 1.
			int firstHit = layoutLine.HitTest(new Point(-horizontalOffset, 0));
			int startIndex = ((firstHit != -1) ? (firstHit - layoutLine.StartCharacterIndex) : 0);
			int lastHit = layoutLine.HitTest(new Point(-horizontalOffset + bounds.Width, 0));
			int endIndex = Math.Max(1, (lastHit != -1) ? (lastHit - layoutLine.StartCharacterIndex) : line.CharacterCount);
			TextSnapshotRange snapshotRange = line.SnapshotRange;
			ITextBufferReader reader = snapshotRange.Snapshot.GetReader(0).BufferReader;
			int length = reader.Length;
			for (int characterIndex = startIndex; characterIndex < endIndex; characterIndex++)
			{
				int offset = line.CharacterIndexToOffset(characterIndex);
				// Offsets at or past the snapshot length have no character to read and are
				// skipped.
				if (offset >= length)
				{
					continue;
				}
				reader.Offset = offset;
				char c = reader.Read();
				if (c == '\t')
				{
					TextBounds characterBounds = line.GetCharacterBounds(offset);
					QnR(context, x + horizontalOffset + characterBounds.X, y + characterBounds.Y, characterBounds.Width, characterBounds.Height);
				}
				else if (c == ' ' || c == 160)
				{
					TextBounds characterBounds = line.GetCharacterBounds(offset);
					kna(context, x + horizontalOffset + characterBounds.X, y + characterBounds.Y, characterBounds.Width, characterBounds.Height);
				}
			}
		}
	}

	public override void Draw(TextViewDrawContext context)
	{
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
		// Markers go first so the text drawn next paints over them.
		if (view.IsWhitespaceVisible)
		{
			Enb(context, x, horizontalOffset, y, visibleViewLines);
		}
		qn4(context, x + horizontalOffset, y, visibleViewLines);
	}

	internal static bool WEf()
	{
		return sEi == null;
	}

	internal static yDa BE2()
	{
		return sEi;
	}
}
