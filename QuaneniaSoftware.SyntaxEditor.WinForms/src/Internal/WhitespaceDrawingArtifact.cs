namespace QuaneniaSoftware.Internal {
	using System.Drawing;

	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an artifact that draws the text lines and visible whitespace.
	/// </summary>
	/// <remarks>Spaces will be represented with a dot and tabs a right-pointing arrow.</remarks>
	internal class WhitespaceDrawingArtifact : DrawingArtifact {

		// Static members

		/// <summary>
		/// Draws the dots for spaces.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		/// <param name="x">The x-coordinate of the character cell.</param>
		/// <param name="y">The y-coordinate of the character cell.</param>
		/// <param name="width">The width of the character cell.</param>
		/// <param name="height">The height of the character cell.</param>
		private static void DrawSpace(TextViewDrawContext drawContext, int x, int y, int width, int height) {
			// Calculate the size of the dot based on DPI scaling
			float dpiScale = drawContext.DpiScale;
			// The dot is 2 pixels at 100% DPI; the cast truncates, e.g. a 1.5 scale gives 3 and a
			// 1.25 scale gives 2.
			int dotSize = (int)(2 * dpiScale);

			// The dot is centered in the cell and rounded away from zero; e.g. a width of 7 with a
			// size of 2 puts it at x + 2.5, which rounds to x + 3.
			Rectangle rect = new Rectangle(
				(int)System.Math.Round(x + ((width - dotSize) / 2d), System.MidpointRounding.AwayFromZero),
				(int)System.Math.Round(y + ((height - dotSize) / 2d), System.MidpointRounding.AwayFromZero),
				dotSize,
				dotSize
			);

			// For the most part the default anti-aliased ellipse looks good but causes problems at smaller resolutions
			if (drawContext.Scale < 1.25F) {
				drawContext.FillRectangle(rect, drawContext.VisibleWhitespaceForeground);
				return;
			}
			drawContext.FillEllipse(rect, drawContext.VisibleWhitespaceForeground);
		}

		/// <summary>
		/// Draws the text of the <see cref="ITextViewLine"/> instances.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		/// <param name="dstX">The x-coordinate for the origin of the text.</param>
		/// <param name="dstY">The y-coordinate for the origin of the text.</param>
		/// <param name="viewLines">The collection of <see cref="ITextViewLine"/> instances currently shown in the <see cref="SyntaxEditor.Implementation.TextView"/>.</param>
		private static void DrawTextLines(TextViewDrawContext drawContext, int dstX, int dstY, ITextViewLineCollection viewLines) {
			// Every visible line is drawn; clipping is left to the draw context.
			foreach (TextViewLine line in viewLines) {
				Rectangle textBounds = line.TextBounds;
				drawContext.DrawText(new Point(dstX + textBounds.X, dstY + textBounds.Y), line.GetTextLayoutLine());
			}
		}

		/// <summary>
		/// Draws a arrow for tabs.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		/// <param name="x">The x-coordinate for the origin of the text.</param>
		/// <param name="y">The y-coordinate for the origin of the text.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
		private static void DrawTab(TextViewDrawContext drawContext, int x, int y, int width, int height) {
			// Resolution scaling factor
			float dpiScale = drawContext.DpiScale;

			// Width of the arrow (minus arrow head)
			int arrowWidth = (int)(5 * dpiScale);

			// Move to the vertical middle of the cell
			y += height / 2;

			// Calculate the vertical size of the arrow head
			int arrowHeadHeight = (int)(3 * dpiScale);

			// Get the pen
			Pen pen = drawContext.GetWhitespacePen();

			// Move the arrow into the cell
			++x;

			// Draw the arrow line
			drawContext.DrawLine(
				new Point(x, y), // Start
				new Point(x + arrowWidth - 1, y),  // End
				pen
			);

			// Calculate the amount of space to insert between upper/lower arrow lines so they align nicely
			int penDelta = (int)((pen.Width - pen.Width) / 2d);

			// Draw the upward arrow head portion
			drawContext.DrawLine(
				new Point(x + arrowWidth + penDelta, y + penDelta), // Start
				new Point(x + arrowWidth - arrowHeadHeight + penDelta, y - arrowHeadHeight + penDelta),  // End
				pen
			);

			// Draw the downward arrow head portion
			drawContext.DrawLine(
				new Point(x + arrowWidth + penDelta, y + penDelta), // Start
				new Point(x + arrowWidth - arrowHeadHeight + penDelta, y + arrowHeadHeight + penDelta),  // End
				pen
			);
		}

		/// <summary>
		/// Draws visible whitespace.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		/// <param name="dstX">The x-coordinate for the origin of the text.</param>
		/// <param name="x">The horizontal view offset in pixels.</param>
		/// <param name="y">The y-coordinate for the origin of the text.</param>
		/// <param name="viewLines">The collection of <see cref="ITextViewLine"/> instances currently shown in the <see cref="SyntaxEditor.Implementation.TextView"/>.</param>
		private static void DrawWhitespace(TextViewDrawContext drawContext, int dstX, int x, int y, ITextViewLineCollection viewLines) {
			// Prevent drawing things that are too narrow
			var drawBounds = drawContext.Bounds;
			// A zero-width draw area would make the hit-test range empty.
			if (drawBounds.Width == 0) return;

			foreach (TextViewLine line in viewLines) {
				var textLayoutLine = line.GetTextLayoutLine();

				// Hit-testing both visible edges limits the scan to characters on screen; -x is
				// the horizontal scroll amount, since the caller passes the negated offset.
				int lineStartHitCharIndex = textLayoutLine.HitTest(new Point(-x, 0));
				int minX = (lineStartHitCharIndex != -1 ? lineStartHitCharIndex - textLayoutLine.StartCharacterIndex : 0);

				int lineEndHitCharIndex = textLayoutLine.HitTest(new Point(-x + drawBounds.Width, 0));
				// When the right edge misses, the scan runs to the line's character count; at
				// least one character is always scanned.
				int maxX = System.Math.Max(1, lineEndHitCharIndex != -1 ? lineEndHitCharIndex - textLayoutLine.StartCharacterIndex : line.CharacterCount );

				var lineSnapshotRange = line.SnapshotRange;
				// The reader covers the whole snapshot from offset 0, so its length bounds the
				// buffer offsets, not just this line.
				var lineReader = lineSnapshotRange.Snapshot.GetReader(0).BufferReader;
				int lineEndBufferOffset = lineReader.Length;

				int xOffset = dstX + x;

				for (int lineCharacterIndex = minX; lineCharacterIndex < maxX; ++lineCharacterIndex) {
					int charBufferOffset = line.CharacterIndexToOffset(lineCharacterIndex);
					// Offsets at or past the end of the snapshot have no character to read.
					if (charBufferOffset >= lineEndBufferOffset) continue;

					lineReader.Offset = charBufferOffset;
					char c = lineReader.Read();

					if (c == '\t') {
						var bounds = line.GetCharacterBounds(charBufferOffset);
						DrawTab(drawContext, xOffset + bounds.X, y + bounds.Y, bounds.Width, bounds.Height);
						continue;
					}

					if (c != ' ') continue;

					var charBounds = line.GetCharacterBounds(charBufferOffset);
					DrawSpace(drawContext, xOffset + charBounds.X, y + charBounds.Y, charBounds.Width, charBounds.Height);
				}
			}
		}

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
			int x = textAreaBounds.X;
			int y = textAreaBounds.Y;

			var scrollState = view.ScrollState;
			int dx = -scrollState.HorizontalAmount;

			// Whitespace markers are drawn before the text, so the glyphs paint over them.
			if (view.IsWhitespaceVisible) {
				DrawWhitespace(drawContext, x, dx, y, viewLines);
			}
			DrawTextLines(drawContext, x + dx, y, viewLines);
		}

	} // WhitespaceDrawingArtifact

}
