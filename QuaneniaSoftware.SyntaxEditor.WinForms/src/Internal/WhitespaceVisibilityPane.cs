namespace QuaneniaSoftware.Internal {
	using System;
	using System.Drawing;
	using System.Diagnostics.CodeAnalysis;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an overlay pane that renders the text of view lines and, when enabled, visible whitespace characters.
	/// </summary>
	internal class WhitespaceVisibilityPane : OverlayPaneBase {

		/// <summary>
		/// Draws the text of the view lines.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> for the draw operation.</param>
		/// <param name="originX">The x-coordinate origin, including the horizontal scroll amount.</param>
		/// <param name="originY">The y-coordinate origin.</param>
		/// <param name="viewLines">The <see cref="ITextViewLineCollection"/> to draw.</param>
		private static void RenderText(TextViewDrawContext context, Int32 originX, Int32 originY, ITextViewLineCollection viewLines) {
			foreach (EditorViewLine viewLine in viewLines) {
				Rectangle textBounds = viewLine.TextBounds;
				// The layout line is drawn at its own offset within the text area, shifted by the
				// origin that already includes scrolling.
				context.DrawText(new Point(originX + textBounds.X, originY + textBounds.Y), viewLine.TextLayoutLine);
			}
		}

		/// <summary>
		/// Draws a space center marker.
		/// </summary>
		/// <param name="dc">The <see cref="TextViewDrawContext"/> value to paint on.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		private static void DrawSpaceCenter(TextViewDrawContext dc, Int32 x, Int32 y, Int32 width, Int32 height) {
			Single dpiScale = dc.DpiScale;
			// The dot is 2 pixels scaled by DPI and truncated; at 1.5 DPI scale it is 3 pixels.
			Int32 dotSize = (Int32)(2 * dpiScale);
			Rectangle ellipseBounds = new Rectangle(
				(Int32)Math.Round((x + ((width - dotSize) / 2d)), MidpointRounding.AwayFromZero),
				(Int32)Math.Round((y + ((height - dotSize) / 2d)), MidpointRounding.AwayFromZero),
				dotSize,
				dotSize
			);
			// Below a scale of 1.25 a filled square stands in for the ellipse.
			if (dc.Scale < 1.25)
				dc.FillRectangle(ellipseBounds, dc.VisibleWhitespaceForeground);
			else
				dc.FillEllipse(ellipseBounds, dc.VisibleWhitespaceForeground);
		}

		/// <summary>
		/// Draws a tab arrow.
		/// </summary>
		/// <param name="dc">The <see cref="TextViewDrawContext"/> value to paint on.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
		private static void DrawTabArrow(TextViewDrawContext dc, Int32 x, Int32 y, Int32 width, Int32 height) {
			Single dpiScale = dc.DpiScale;
			// The arrow begins one pixel inside the cell.
			x++;
			// The arrow is 5 by 3 scaled pixels no matter how wide the tab is, which is why the
			// width parameter goes unused.
			Int32 arrowWidth = (Int32)(5 * dpiScale);
			Int32 arrowHeight = (Int32)(3 * dpiScale);
			Pen pen = dc.TabArrow;
			Int32 middleY = y + (height / 2);

			// Draw the line from the left
			dc.DrawLine(
				new Point(x, middleY),
				new Point(x + arrowWidth - 1, middleY),
				pen
			);

			// Draw the arrow from the right
			Pen arrowPen = pen;
			// Both pens are the same object, so the offset is always zero.
			Int32 offset = (Int32)((pen.Width - arrowPen.Width) / 2d);
			dc.DrawLine(
				new Point(x + arrowWidth + offset, middleY + offset),
				new Point(x + arrowWidth - arrowHeight + offset, middleY - arrowHeight + offset),
				arrowPen
			);
			dc.DrawLine(
				new Point(x + arrowWidth + offset, middleY + offset),
				new Point(x + arrowWidth - arrowHeight + offset, middleY + arrowHeight + offset),
				arrowPen
			);
		}

		/// <summary>
		/// Draws whitespace visibility markers within the visible part of the view lines.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> for the draw operation.</param>
		/// <param name="originX">The x-coordinate origin.</param>
		/// <param name="scrollAmountX">The x-coordinate amount the view is scrolled.</param>
		/// <param name="originY">The y-coordinate origin.</param>
		/// <param name="viewLines">The <see cref="ITextViewLineCollection"/> to draw.</param>
		private static void RenderWhitespace(TextViewDrawContext context, Int32 originX, Int32 scrollAmountX, Int32 originY, ITextViewLineCollection viewLines) {
			Rectangle bounds = context.Bounds;
			// A zero-width drawing area has no visible characters, so no markers are drawn.
			if (bounds.Width == 0)
				return;

			foreach (EditorViewLine viewLine in viewLines) {
				ITextLayoutLine textLayoutLine = viewLine.TextLayoutLine;

				// Determine the range of character indexes that is visible within the layout line
				Int32 layoutLineStartVisibleOffset = textLayoutLine.HitTest(new Point(-scrollAmountX, 0));
				// A miss of -1 means drawing starts from the first character of the line.
				if (layoutLineStartVisibleOffset == -1)
					layoutLineStartVisibleOffset = 0;
				else
					layoutLineStartVisibleOffset -= textLayoutLine.StartCharacterIndex;

				Int32 layoutLineEndVisibleOffset = textLayoutLine.HitTest(new Point(-scrollAmountX + bounds.Width, 0));
				// When the right edge misses, the whole line is taken as visible; the minimum of 1
				// ensures at least one character is examined.
				Int32 visibleEndIndex = Math.Max(1, (layoutLineEndVisibleOffset != -1) ? (layoutLineEndVisibleOffset - textLayoutLine.StartCharacterIndex) : viewLine.CharacterCount);

				// Loop through the visible characters in the view line
				ITextBufferReader bufferReader = viewLine.SnapshotRange.Snapshot.GetReader(0).BufferReader;
				Int32 snapshotLength = bufferReader.Length;
				for (Int32 characterIndex = layoutLineStartVisibleOffset; characterIndex < visibleEndIndex; characterIndex++) {
					Int32 offset = viewLine.CharacterIndexToOffset(characterIndex);
					// Offsets at or past the snapshot end, such as a trailing line end, are
					// skipped.
					if (offset >= snapshotLength)
						continue;

					bufferReader.Offset = offset;
					Char ch = bufferReader.Read();
					if (ch == '\t') {
						TextBounds charBounds = viewLine.GetCharacterBounds(offset);
						// The character bounds are in line coordinates, so origin and scroll are
						// both added here.
						DrawTabArrow(context, originX + scrollAmountX + charBounds.X, originY + charBounds.Y, charBounds.Width, charBounds.Height);
					}
					else if (ch == ' ') {
						TextBounds charBounds = viewLine.GetCharacterBounds(offset);
						DrawSpaceCenter(context, originX + scrollAmountX + charBounds.X, originY + charBounds.Y, charBounds.Width, charBounds.Height);
					}
				}
			}
		}

		/// <summary>
		/// Renders the pane contents.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> for the draw operation.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context != null) {
				ITextView textView = context.View as ITextView;
				if (textView != null) {
					ITextViewLineCollection viewLines = textView.VisibleViewLines;
					if (viewLines != null) {
						Rectangle bounds;
						Int32 originX;
						Int32 originY;
						bounds = context.TextAreaBounds;
						originX = bounds.X;
						bounds = context.TextAreaBounds;
						originY = bounds.Y;
						QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewScrollState scrollState = textView.ScrollState;

						Int32 scrollAmountX = -scrollState.HorizontalAmount;

						// Draw visible whitespace markers
						if (textView.IsWhitespaceVisible)
							RenderWhitespace(context, originX, scrollAmountX, originY, viewLines);

						// Draw the text
						RenderText(context, originX + scrollAmountX, originY, viewLines);
					}
				}
			}
		}
	}
}
