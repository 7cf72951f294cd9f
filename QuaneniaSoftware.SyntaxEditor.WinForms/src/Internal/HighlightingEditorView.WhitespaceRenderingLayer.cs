using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a rendering layer that renders visible whitespace.
	/// </summary>
	internal class WhitespaceRenderingLayer : RenderingLayer {

		/// <summary>
		/// Initializes a new instance of the <see cref="WhitespaceRenderingLayer"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="orderings">The <see cref="Ordering"/> instances, each storing information about a relative ordering to another object.</param>
		public WhitespaceRenderingLayer(string key, IEnumerable<Ordering> orderings) : base(key, orderings) {
		}

		/// <summary>
		/// Draws text within the view rather than allowing the buffer to draw text via provider tags.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		/// <param name="x">The left-most X position at which drawing begins.</param>
		/// <param name="y">The top-most Y position at which drawing begins.</param>
		/// <param name="lines">The <see cref="ITextViewLine"/> instances to draw.</param>
		private static void DrawText(TextViewDrawContext drawContext, int x, int y, ITextViewLineCollection lines) {
			foreach (TextViewLine line in lines) {
				var bounds = line.TextBounds;
				drawContext.DrawText(new Point(x + bounds.X, y + bounds.Y), line.TextLayoutLine);
			}
		}
		/// <summary>
		/// Draws a visible whitespace indicator.
		/// </summary>
		/// <param name="drawContext">The <see cref="TextViewDrawContext"/> to draw the indicator with.</param>
		/// <param name="left">The bounds of the indicator being drawn.</param>
		/// <param name="top">The bounds of the indicator being drawn.</param>
		/// <param name="width">The bounds of the indicator being drawn.</param>
		/// <param name="height">The bounds of the indicator being drawn.</param>
		private static void DrawVisibleSpace(TextViewDrawContext drawContext, int left, int top, int width, int height) {
			float dpiScale = drawContext.DpiScale;
			// The dot is 2 logical pixels scaled by DPI. At a scale of 1.5 it is 3 px, and in an
			// 8x16 cell it is centred at left+3, top+7.
			int dotSize = (int)(2f * dpiScale);

			var dotBounds = new Rectangle(
				(int)Math.Round(left + ((width - dotSize) / 2.0), MidpointRounding.AwayFromZero),
				(int)Math.Round(top + ((height - dotSize) / 2.0), MidpointRounding.AwayFromZero),
				dotSize,
				dotSize
			);

			// Below 125% zoom a filled square is used, probably because a 2 px ellipse would look
			// blurred; at 125% and above the dot is drawn as a circle.
			if (drawContext.Scale < 1.25) {
				drawContext.FillRectangle(
					dotBounds,
					drawContext.VisibleWhitespaceForeground
				);
			}
			else {
				drawContext.FillEllipse(
					dotBounds,
					drawContext.VisibleWhitespaceForeground
				);
			}
		}

		/// <summary>
		/// Draws end-of-line and space/tab visible whitespace for the specified lines.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		/// <param name="x">The left-most X position at which text drawing begins.</param>
		/// <param name="horizontalScroll">The ammount of horizontal scrolling that has occurred.</param>
		/// <param name="y">The top-most Y position at which text drawing begins.</param>
		/// <param name="lines">The <see cref="ITextViewLineCollection"/> to draw.</param>
		private static void DrawVisibleWhitespace(
			TextViewDrawContext drawContext,
			int x,
			int horizontalScroll,
			int y,
			ITextViewLineCollection lines
		) {
			var bounds = drawContext.Bounds;
			// A zero-width view shows no characters, so it is skipped before any hit testing is
			// done.
			if (bounds.Width == 0)
				return;

			foreach (TextViewLine viewLine in lines) {
				var line = viewLine.TextLayoutLine;
				// Only the horizontally visible part of each line is scanned. Hit-testing at the
				// scrolled left and right edges gives the character range to check.
				int startIndex = line.HitTest(new Point(-horizontalScroll, 0));
				// A hit test of -1 at the left edge means no character was found, so the scan
				// starts at the line's first character.
				int startOffset = (startIndex != -1 ? startIndex - line.StartCharacterIndex : 0);
				int endIndex = line.HitTest(new Point(-horizontalScroll + bounds.Width, 0));
				// A miss at the right edge means the line ends before the view does, so the whole
				// line is scanned. The value is at least 1, so an empty line still checks index 0.
				int endOffset = Math.Max(1, (endIndex != -1 ? endIndex - line.StartCharacterIndex : viewLine.CharacterCount));

				var snapshot = viewLine.SnapshotRange.Snapshot;
				// One reader over the whole snapshot is reused by moving its offset, rather than
				// copying the text of each line.
				var reader = snapshot.GetReader(0).BufferReader;
				int bufferLength = reader.Length;

				for (int i = startOffset; i < endOffset; i++) {
					int offset = viewLine.CharacterIndexToOffset(i);

					// View characters can map to offsets at or past the buffer end, for example a
					// line end; those offsets are not read.
					if (offset < bufferLength) {
						reader.Offset = offset;
						var ch = reader.Read();

						switch (ch) {
							case '\t':
								var characterBounds = viewLine.GetCharacterBounds(offset);
								DrawVisibleTab(
									drawContext,
									x + horizontalScroll + characterBounds.X,
									y + characterBounds.Y,
									characterBounds.Width,
									characterBounds.Height
								);
								break;
							case ' ':
							// A non-breaking space gets the same dot as a normal space.
							case '\u00a0': // Non-breaking space also
								var spaceBounds = viewLine.GetCharacterBounds(offset);
								DrawVisibleSpace(
									drawContext,
									x + horizontalScroll + spaceBounds.X,
									y + spaceBounds.Y,
									spaceBounds.Width,
									spaceBounds.Height
								);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws a visible whitespace indicator.
		/// </summary>
		/// <param name="drawContext">The <see cref="TextViewDrawContext"/> to draw the indicator with.</param>
		/// <param name="left">The bounds of the indicator being drawn.</param>
		/// <param name="top">The bounds of the indicator being drawn.</param>
		/// <param name="width">The bounds of the indicator being drawn.</param>
		/// <param name="height">The bounds of the indicator being drawn.</param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
		private static void DrawVisibleTab(TextViewDrawContext drawContext, int left, int top, int width, int height) {
			// Cells narrower than 5 px are too small for the arrow and are left blank.
			if (width < 5)
				return;

			var dpiScale = drawContext.DpiScale;
			// The arrow starts one pixel inside the cell so it does not touch the preceding glyph.
			left++;

			// At DPI scale 1 the arrow is a 5 px shaft with arrowhead wings 3 px long; both scale
			// with DPI.
			int size = (int)(5f * dpiScale);
			int height2 = (int)(3f * dpiScale);

			var pen = drawContext.GetEolMarkerPen();
			// The arrow is drawn at the vertical middle of the character cell.
			top += height / 2;

			// Initial line
			drawContext.DrawLine(new Point(left, top), new Point(left + size - 1, top), pen);

			int offset = (int)((pen.Width - pen.Width) / 2.0);

			// Arrowhead
			drawContext.DrawLine(new Point(left + size + offset, top + offset), new Point(left + size - height2 + offset, top - height2 + offset), pen);
			drawContext.DrawLine(new Point(left + size + offset, top + offset), new Point(left + size - height2 + offset, top + height2 + offset), pen);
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
			int horizontalScroll = -view.ScrollState.HorizontalAmount;

			// Markers are drawn before the text so that glyphs are painted over them.
			if (view.IsWhitespaceVisible) {
				DrawVisibleWhitespace(
					drawContext,
					x,
					horizontalScroll,
					y,
					lines
				);
			}

			// This layer also draws the line text itself, so it must run even when whitespace is
			// hidden.
			DrawText(drawContext, x + horizontalScroll, y, lines);
		}
	}
}
