/*
 * Paints the visible lines of a text view. Draw reads the text-area origin and the negated
 * horizontal scroll amount. When whitespace is visible, it first marks spaces and tabs with small
 * glyphs. It then draws each line's laid-out text, so characters are painted after the glyphs.
 * Both passes add the same horizontal offset, so scrolling right by 30 pixels moves glyphs and
 * text 30 pixels left together.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal
{
	internal class TextLayer : TextViewDrawLayer
	{
		
		
		//Methods
		private static void DrawTextLines(TextViewDrawContext context, int offsetX, int offsetY, ITextViewLineCollection viewLines)
		{
			foreach (ITextViewLine line in viewLines)
			{
				qnX viewLine = (qnX)line;
				Rectangle textBounds = viewLine.TextBounds;
				context.DrawText(new System.Drawing.Point((offsetX + textBounds.X), (offsetY + textBounds.Y)), viewLine.BsK());
			}
		}

		private static void DrawSpaceGlyph(TextViewDrawContext context, int x, int y, int width, int height)
		{
			float dpiScale = context.DpiScale;
			// The glyph side is 2 pixels times the DPI scale, truncated; for example, 3 at a scale
			// of 1.5. The square is centered in the character cell, rounding half away from zero,
			// so a cell 7 wide places it 2 pixels in.
			int size = ((int)((2f * dpiScale)));
			Rectangle bounds = new System.Drawing.Rectangle(
				((int)(Math.Round((x + ((width - size) / 2d)), MidpointRounding.AwayFromZero))),
				((int)(Math.Round((y + ((height - size) / 2d)), MidpointRounding.AwayFromZero))),
				size, size);
			// Below a scale of 1.25 the dot is a filled square; at 1.25 and above it becomes a
			// filled ellipse.
			if ((!((context.Scale >= 1.25))))
			{
				context.FillRectangle(bounds, context.VisibleWhitespaceForeground);
			}
			else
			{
				context.FillEllipse(bounds, context.VisibleWhitespaceForeground);
			}
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId="width")]
		private static void DrawTabGlyph(TextViewDrawContext context, int x, int y, int width, int height)
		{
			float dpiScale = context.DpiScale;
			// The arrow starts one pixel inside the tab cell. Its shaft is 5 pixels and its
			// arrowhead arms are 3, both scaled by DPI and truncated.
			x++;
			int lineLength = ((int)((5f * dpiScale)));
			int arrowSize = ((int)((3f * dpiScale)));
			System.Drawing.Pen pen = context.Usa();
			// The shaft runs along the vertical middle of the cell and covers lineLength pixels,
			// counting both end points.
			int centerY = (y + (height / 2));
			context.DrawLine(new System.Drawing.Point(x, centerY), new System.Drawing.Point((x + lineLength - 1), centerY), pen);
			System.Drawing.Pen arrowPen = pen;
			int arrowOffset = ((int)(((pen.Width - arrowPen.Width) / 2d)));
			// The two arms run from the shaft's far end back by arrowSize, one diagonally up and
			// one diagonally down, forming the head.
			context.DrawLine(new System.Drawing.Point((x + lineLength + arrowOffset), (centerY + arrowOffset)), new System.Drawing.Point(((x + lineLength) - arrowSize + arrowOffset), (centerY - arrowSize + arrowOffset)), arrowPen);
			context.DrawLine(new System.Drawing.Point((x + lineLength + arrowOffset), (centerY + arrowOffset)), new System.Drawing.Point(((x + lineLength) - arrowSize + arrowOffset), ((centerY + arrowSize) + arrowOffset)), arrowPen);
		}
		
		private static void DrawWhitespace(TextViewDrawContext context, int x, int horizontalOffset, int y, ITextViewLineCollection viewLines)
		{
			Rectangle bounds = context.Bounds;
			// A zero-width draw area has nothing to mark, so hit testing and reading are skipped.
			if ((bounds.Width == 0))
				return;

			foreach (ITextViewLine line in viewLines)
			{
				qnX viewLine = (qnX)line;
				QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine layoutLine = viewLine.BsK();
				// The line is hit-tested at the left and right edges of the visible area, using
				// layout coordinates, hence the negated offset. This limits the scan to characters
				// that can be seen. A miss (-1) falls back to the line start or to its full
				// character count.
				int firstHitIndex = layoutLine.HitTest(new System.Drawing.Point(-(horizontalOffset), 0));
				int startIndex = ((firstHitIndex != -1) ? (firstHitIndex - layoutLine.StartCharacterIndex) : 0);
				int lastHitIndex = layoutLine.HitTest(new System.Drawing.Point((-(horizontalOffset) + bounds.Width), 0));
				// At least one index is scanned, so a line whose right-edge hit lands on its first
				// character is still checked.
				int endIndex = System.Math.Max(1, ((lastHitIndex != -1) ? (lastHitIndex - layoutLine.StartCharacterIndex) : viewLine.CharacterCount));
				TextSnapshotRange snapshotRange = viewLine.SnapshotRange;
				ITextBufferReader reader = snapshotRange.Snapshot.GetReader(0).BufferReader;
				int length = reader.Length;

				for (int index = startIndex; index < endIndex; index++)
				{
					int offset = viewLine.CharacterIndexToOffset(index);
					// Character indexes that map to an offset at or past the snapshot length have
					// no character to read and are skipped.
					if ((offset >= length))
						continue;

					reader.Offset = offset;
					char ch = reader.Read();
					// Only tab and space get glyphs; every other character is left unmarked.
					if ((ch == '\t'))
					{
						TextBounds tabBounds = viewLine.GetCharacterBounds(offset);
						DrawTabGlyph(context, (x + horizontalOffset + tabBounds.X), (y + tabBounds.Y), tabBounds.Width, tabBounds.Height);
					}
					else if ((ch == ' '))
					{
						TextBounds spaceBounds = viewLine.GetCharacterBounds(offset);
						DrawSpaceGlyph(context, (x + horizontalOffset + spaceBounds.X), (y + spaceBounds.Y), spaceBounds.Width, spaceBounds.Height);
					}
				}
			}
		}

		public override void Draw(TextViewDrawContext context)
		{
			// A missing context, view or line collection ends drawing without painting anything.
			if ((context == null))
				return;

			ITextView view = context.View;
			if ((view == null))
				return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if ((viewLines == null))
				return;

			int x = context.TextAreaBounds.X;
			int y = context.TextAreaBounds.Y;
			TextViewScrollState scrollState = view.ScrollState;
			// Negating the scroll amount turns a rightward scroll into a leftward shift of
			// everything drawn.
			int horizontalOffset = (-scrollState.HorizontalAmount);
			if ((view.IsWhitespaceVisible))
			{
				DrawWhitespace(context, x, horizontalOffset, y, viewLines);
			}
			DrawTextLines(context, (x + horizontalOffset), y, viewLines);
		}

	}

}
