/*
 * Paints the selection background behind the visible text. Draw only proceeds when the view has
 * focus or the editor is multi-line, and Render picks the active or inactive selection brush from
 * that focus state. Render binary-searches the selection ranges for the first visible line's start
 * position. It then draws each non-empty normalized range from there on through a
 * TextSelectionRenderingSpan.
 */
namespace QuaneniaSoftware.Internal {
	using System;
	using System.Drawing;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an overlay pane that renders text selection.
	/// </summary>
	internal class SelectionOverlayPane : OverlayPaneBase {
		
		private static void Render(TextViewDrawContext context, ITextPositionRangeCollection positionRanges, Int32 originX, Int32 originY, ITextViewLineCollection viewLines, Boolean focused) {
			// Get the document
			IEditorView document = context.View as IEditorView;
			if ((document == null) || (viewLines.Count == 0))
				return;

			// Find the range that might be visible
			Int32 rangeIndex = positionRanges.BinarySearch(viewLines[0].StartPosition);
			// A negative search result is the complement of the insertion point, so ~ gives the
			// first range at or after the line start, e.g. -3 becomes 2.
			if (rangeIndex < 0)
				rangeIndex = ~rangeIndex;

			// Loop through the ranges
			if (rangeIndex < positionRanges.Count) {
				Boolean multipleSpans = (positionRanges.Count > 1);
				// Every range from the found index through the end of the collection is handled,
				// not only those ending on visible lines.
				while (rangeIndex < positionRanges.Count) {
					TextPositionRange range = positionRanges[rangeIndex++].NormalizedTextPositionRange;
					if (range.IsZeroLength)
						continue;

					Boolean blockSelectionMode = (document.Selection.Mode == SelectionModes.Block);
					TextSelectionRenderingSpan span = TextSelectionRenderingSpan.Create(document, range, blockSelectionMode, multipleSpans);
					if (span != null) {
						Brush brush = (focused) ? context.SelectedTextBackground : context.InactiveSelectedTextBackground;
						span.Draw(context, originX, originY, brush);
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
				IEditorView textView = context.View as IEditorView;
				if (textView != null) {
					bool focused = textView.ContainsFocus;
					// An unfocused single-line editor shows no selection at all.
					if (focused || textView.SyntaxEditor.IsMultiLine) {
						ITextViewLineCollection viewLines = textView.VisibleViewLines;
						if (viewLines != null) {
							Int32 originX = context.TextAreaBounds.X;
							Int32 originY = context.TextAreaBounds.Y;
							Int32 scrollAmountX = -textView.ScrollState.HorizontalAmount;
							Render(context, textView.Selection.Ranges, originX + scrollAmountX, originY, viewLines, focused);
						}
					}
				}
			}
		}
	}
}
