/*
 * Fills the selected ranges of the editor view, starting from the range found at the first visible
 * line's start. The active brush is used when the view has focus and the inactive brush otherwise.
 * Draw returns early for an unfocused single-line editor, so such an editor shows no selection
 * while it lacks focus.
 */
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>Highlights selections on render buffers.</summary>
	internal partial class SelectionDecorator : RenderBufferPortion {

		private static void DrawSelections(TextViewDrawContext drawContext, ITextPositionRangeCollection ranges, int offsetX, int offsetY, ITextViewLineCollection viewLines, bool isActive) {
			IEditorView view = drawContext.View as IEditorView;
			if ((view == null) || (viewLines.Count == 0))
				return;

			// A negative result is the complement of the insertion point, so ~index gives the
			// first range to draw when no range starts exactly at the first visible position.
			int index = ranges.BinarySearch(viewLines[0].StartPosition);
			if (index < 0)
				index = ~index;

			bool hasMultipleRanges = (ranges.Count > 1);
			// Every range from that point to the end of the collection is considered. Zero-length
			// ranges, and ranges for which no geometry is created, are skipped.
			while (index < ranges.Count) {
				TextPositionRange positionRange = ranges[index++].NormalizedTextPositionRange;
				if (positionRange.IsZeroLength)
					continue;

				// Block mode and the multiple-range flag are passed to SelectionGeometry.Create,
				// which builds the shape to fill.
				bool isBlock = (view.Selection.Mode == SelectionModes.Block);
				SelectionGeometry geometry = SelectionGeometry.Create(view, positionRange, isBlock, hasMultipleRanges);
				if (geometry == null)
					continue;

				Brush brush = (isActive ? drawContext.SelectedTextBackground : drawContext.InactiveSelectedTextBackground);
				geometry.Fill(drawContext, offsetX, offsetY, brush);
			}
		}

		public override void Draw(TextViewDrawContext drawContext) {
			if (drawContext == null)
				return;

			IEditorView view = drawContext.View as IEditorView;
			if (view == null)
				return;

			bool isActive = view.ContainsFocus;
			if ((!isActive) && (!view.SyntaxEditor.IsMultiLine))
				return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if (viewLines == null)
				return;

			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			int offsetX = -view.ScrollState.HorizontalAmount;
			DrawSelections(drawContext, view.Selection.Ranges, textAreaBounds.X + offsetX, textAreaBounds.Y, viewLines, isActive);
		}
	}
}
