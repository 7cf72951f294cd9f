/*
 * Paints the text of each visible view line and, when the view shows whitespace, markers for tabs
 * and spaces beneath it. Draw computes the scroll offset and text area origin, then runs
 * DrawWhitespace before DrawText so that the text is painted over the markers. DrawWhitespace
 * hit-tests the visible horizontal extent of each line to limit which characters it reads. It
 * draws a centered dot or square for spaces and non-breaking spaces and a small arrow for tabs,
 * all sized by the DPI scale.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>Renders render buffer text and visible whitespace characters.</summary>
	internal partial class InlineTextDecorator : RenderBufferPortion {

		private static void DrawText(TextViewDrawContext drawContext, int offsetX, int offsetY, ITextViewLineCollection viewLines) {
			foreach (ViewLine viewLine in viewLines) {
				Rectangle textBounds = viewLine.TextBounds;
				drawContext.DrawText(new Point(offsetX + textBounds.X, offsetY + textBounds.Y), viewLine.GetLayoutLine());
			}
		}

		private static void DrawSpace(TextViewDrawContext drawContext, int x, int y, int width, int height) {
			float dpiScale = drawContext.DpiScale;
			// The marker is 2 pixels times the DPI scale, truncated, so a scale of 1.5 gives 3
			// pixels. It is centered in the character cell with midpoint rounding away from zero;
			// for example, x 10 and width 7 give a left edge of 12.
			int size = (int)(2f * dpiScale);
			Rectangle bounds = new Rectangle(
				(int)Math.Round(x + (width - size) / 2d, MidpointRounding.AwayFromZero),
				(int)Math.Round(y + (height - size) / 2d, MidpointRounding.AwayFromZero),
				size, size);

			// At a scale of 1.25 or more the marker is a filled ellipse; below that it is a filled
			// square.
			if (drawContext.Scale >= 1.25)
				drawContext.FillEllipse(bounds, drawContext.VisibleWhitespaceForeground);
			else
				drawContext.FillRectangle(bounds, drawContext.VisibleWhitespaceForeground);
		}

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
		private static void DrawTab(TextViewDrawContext drawContext, int x, int y, int width, int height) {
			float dpiScale = drawContext.DpiScale;
			// The arrow starts one pixel right of the cell's left edge, and its length depends
			// only on the DPI scale, not on the tab's width.
			x++;

			// At a DPI scale of 1, the shaft runs from x to x+4, and the two head strokes go from
			// x+5 back to x+2, three pixels up and three pixels down.
			int arrowLength = (int)(5f * dpiScale);
			int arrowHeadSize = (int)(3f * dpiScale);
			Pen pen = drawContext.GetVisibleWhitespacePen();
			int centerY = y + height / 2;
			drawContext.DrawLine(new Point(x, centerY), new Point(x + arrowLength - 1, centerY), pen);

			Pen headPen = pen;
			// headPen is the same pen, so headOffset is zero and the head strokes start at the
			// shaft's tip.
			int headOffset = (int)((pen.Width - headPen.Width) / 2d);
			drawContext.DrawLine(new Point(x + arrowLength + headOffset, centerY + headOffset), new Point(x + arrowLength - arrowHeadSize + headOffset, centerY - arrowHeadSize + headOffset), headPen);
			drawContext.DrawLine(new Point(x + arrowLength + headOffset, centerY + headOffset), new Point(x + arrowLength - arrowHeadSize + headOffset, centerY + arrowHeadSize + headOffset), headPen);
		}

		private static void DrawWhitespace(TextViewDrawContext drawContext, int textAreaX, int offsetX, int offsetY, ITextViewLineCollection viewLines) {
			Rectangle bounds = drawContext.Bounds;
			// A zero-width draw area draws no markers.
			if (bounds.Width == 0)
				return;

			foreach (ViewLine viewLine in viewLines) {
				ITextLayoutLine layoutLine = viewLine.GetLayoutLine();

				// Hit-testing at the scroll amount, and at that plus the draw area's width, finds
				// the first and last visible characters, which are then made line-relative. A miss
				// falls back to the line's start or to its full character count, and Math.Max
				// ensures at least one character is examined.
				int firstHitIndex = layoutLine.HitTest(new Point(-offsetX, 0));
				int startCharacterIndex = (firstHitIndex != -1 ? firstHitIndex - layoutLine.StartCharacterIndex : 0);
				int lastHitIndex = layoutLine.HitTest(new Point(-offsetX + bounds.Width, 0));
				int endCharacterIndex = Math.Max(1, lastHitIndex != -1 ? lastHitIndex - layoutLine.StartCharacterIndex : viewLine.CharacterCount);

				// The reader covers the whole snapshot from offset 0, so any character offset
				// below its length can be read directly.
				ITextBufferReader reader = viewLine.SnapshotRange.Snapshot.GetReader(0).BufferReader;
				int length = reader.Length;

				for (int characterIndex = startCharacterIndex; characterIndex < endCharacterIndex; characterIndex++) {
					int offset = viewLine.CharacterIndexToOffset(characterIndex);
					if (offset >= length)
						continue;

					reader.Offset = offset;
					char ch = reader.Read();
					switch (ch) {
						case '\t': {
							TextBounds characterBounds = viewLine.GetCharacterBounds(offset);
							// Character bounds are in line-layout coordinates, so the text area's
							// left edge and the scroll offset are added to place the marker on
							// screen.
							DrawTab(drawContext, textAreaX + offsetX + characterBounds.X, offsetY + characterBounds.Y, characterBounds.Width, characterBounds.Height);
							break;
						}
						case ' ':
						case '\u00A0': {
							TextBounds characterBounds = viewLine.GetCharacterBounds(offset);
							DrawSpace(drawContext, textAreaX + offsetX + characterBounds.X, offsetY + characterBounds.Y, characterBounds.Width, characterBounds.Height);
							break;
						}
					}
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

			if (view.IsWhitespaceVisible)
				DrawWhitespace(drawContext, textAreaBounds.X, offsetX, textAreaBounds.Y, viewLines);

			DrawText(drawContext, textAreaBounds.X + offsetX, textAreaBounds.Y, viewLines);
		}
	}
}
