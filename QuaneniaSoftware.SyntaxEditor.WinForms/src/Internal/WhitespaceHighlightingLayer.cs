/*
 * Draws each visible view line's text and, when the view shows whitespace, marks beneath it for
 * spaces and tabs. Draw checks that the context, view and visible lines exist. It always calls
 * DrawLines, and calls DrawWhitespace first only when IsWhitespaceVisible is set, so the text is
 * painted over the marks. DrawWhitespace hit-tests each layout line from scj to find the
 * horizontally visible characters and reads each one from the snapshot. Spaces go to DrawSpace and
 * tabs to DrawTab, each with that character's bounds.
 */
#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// The highlighting layer for whitespace.
	/// </summary>
	internal class WhitespaceHighlightingLayer : QAF
	{
		#region Methods

		public override void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context)
		{
			if ((context == null))
				return;

			var view = context.View;
			if (view == null)
				return;

			var lines = view.VisibleViewLines;
			if (lines == null)
				return;

			var bounds = context.TextAreaBounds;
			var xStart = bounds.X;
			var y = bounds.Y;
			// DrawWhitespace receives the scroll amount apart from xStart because it also
			// hit-tests with it.
			var horizontalOffset = -view.ScrollState.HorizontalAmount;
			if ((view.IsWhitespaceVisible))
				DrawWhitespace(context, xStart, horizontalOffset, y, lines);

			DrawLines(context, xStart + horizontalOffset, y, lines);
		}

		private static void DrawLines(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int y, ITextViewLineCollection lines)
		{
			foreach (kAB viewLine in lines)
			{
				var textBounds = viewLine.TextBounds;
				context.DrawText(new System.Drawing.Point(x + textBounds.X, y + textBounds.Y), viewLine.scj());
			}
		}

		private static void DrawSpace(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int y, int width, int height)
		{
			var scale = context.DpiScale;
			var dotSize = (int)(2f * scale);
			// The dot is 2 pixels times DpiScale, truncated, and centered with midpoint rounding
			// away from zero. At scale 1.5 the dot is 3 pixels, and a cell at x 100 of width 8
			// places it at 100 + 2.5 = 102.5, rounded to 103.
			var dotRect = new System.Drawing.Rectangle((int)System.Math.Round(x + ((width - dotSize) / 2.0), System.MidpointRounding.AwayFromZero), (int)System.Math.Round(y + ((height - dotSize) / 2.0), System.MidpointRounding.AwayFromZero), dotSize, dotSize);
			// At a Scale of 1.25 or more the dot is a filled ellipse; below that it is a filled
			// square.
			if (context.Scale >= 1.25)
				context.FillEllipse(dotRect, context.VisibleWhitespaceForeground);
			else
				context.FillRectangle(dotRect, context.VisibleWhitespaceForeground);
		}

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
		private static void DrawTab(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int y, int width, int height)
		{
			// Tab cells narrower than 5 pixels get no arrow.
			if (width < 5)
				return;

			var scale = context.DpiScale;
			x++;
			var arrowWidth = (int)(5f * scale);
			// At DpiScale 1, with the one-pixel shift, the shaft runs from x+1 to x+5. Both head
			// strokes start at x+6 and end 3 pixels back, 3 above and 3 below tabY, each moved by
			// xOffset.
			var arrowSize = (int)(3f * scale);
			System.Drawing.Pen arrowPen = context.aci();

			// Integer division centers the arrow: y 20 with height 15 gives tabY 27.
			int tabY = (y + (height / 2));

			// Shaft
			context.DrawLine(new System.Drawing.Point(x, tabY), new System.Drawing.Point(x + arrowWidth - 1, tabY), arrowPen);

			var pen = arrowPen;
			var xOffset = (int)((arrowPen.Width - pen.Width) / 2.0);

			// Arrowhead top
			context.DrawLine(new System.Drawing.Point(x + arrowWidth + xOffset, tabY + xOffset), new System.Drawing.Point(x + arrowWidth - arrowSize + xOffset, tabY - arrowSize + xOffset), pen);

			// Arrowhead bottom
			context.DrawLine(new System.Drawing.Point(x + arrowWidth + xOffset, tabY + xOffset), new System.Drawing.Point(x + arrowWidth - arrowSize + xOffset, tabY + arrowSize + xOffset), pen);
		}

		private static void DrawWhitespace(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int horizontalOffset, int y, ITextViewLineCollection lines)
		{
			var viewBounds = context.Bounds;
			if (viewBounds.Width == 0)
				return;

			foreach (kAB viewLine in lines)
			{
				ITextLayoutLine layoutLine = viewLine.scj();
				int startIndex = layoutLine.HitTest(new System.Drawing.Point(-horizontalOffset, 0));
				// Hit-test results are made relative to the layout line by subtracting
				// StartCharacterIndex. A -1 from the left-edge test means starting at character 0.
				int firstCharIndex = (startIndex != -1 ? startIndex - layoutLine.StartCharacterIndex : 0);
				int endIndex = layoutLine.HitTest(new System.Drawing.Point(-horizontalOffset + viewBounds.Width, 0));
				// A -1 from the right-edge test covers the line's whole CharacterCount. Math.Max
				// keeps the end at least 1, so an end of 0 still lets index 0 be checked.
				int lastCharIndex = System.Math.Max(1, endIndex != -1 ? endIndex - layoutLine.StartCharacterIndex : viewLine.CharacterCount);

				var snapshotRange = viewLine.SnapshotRange;
				// The reader covers the whole snapshot and is repositioned for each character by
				// its snapshot offset. Offsets at or past its length are skipped.
				var reader = snapshotRange.Snapshot.GetReader(0).BufferReader;
				var readerLength = reader.Length;
				for (int charIndex = firstCharIndex; charIndex < lastCharIndex; charIndex++)
				{
					int characterOffset = viewLine.CharacterIndexToOffset(charIndex);
					if (characterOffset >= readerLength)
						continue;

					reader.Offset = characterOffset;
					char character = reader.Read();
					switch (character)
					{
						// An ordinary space (U+0020) and a no-break space (U+00A0) both get a dot.
						// Any other character apart from tab gets no mark.
						case '\x0020':
						case '\x00A0':
							var textBounds = viewLine.GetCharacterBounds(characterOffset);
							DrawSpace(context, x + horizontalOffset + textBounds.X, y + textBounds.Y, textBounds.Width, textBounds.Height);
							break;
						case '\x0009':
							var tabBounds = viewLine.GetCharacterBounds(characterOffset);
							DrawTab(context, x + horizontalOffset + tabBounds.X, y + tabBounds.Y, tabBounds.Width, tabBounds.Height);
							break;
					}
				}
			}
		}

		#endregion
	}
}
