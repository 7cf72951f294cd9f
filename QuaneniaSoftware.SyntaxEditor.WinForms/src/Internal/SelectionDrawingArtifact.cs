namespace QuaneniaSoftware.Internal {
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an artifact that draws the selection highlighting.
	/// </summary>
	internal class SelectionDrawingArtifact : DrawingArtifact {

		// Static members

		/// <summary>
		/// Draws the selection range bounds.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		/// <param name="ranges">The selection ranges.</param>
		/// <param name="dx">The amount by which to offset the x-coordinate.</param>
		/// <param name="dy">The amount by which to offset the y-coordinate.</param>
		/// <param name="viewLines">The <see cref="ITextViewLineCollection"/>.</param>
		/// <param name="isFocused">Whether the focus is on the parent control.</param>
		private static void DrawSelectionRanges(TextViewDrawContext drawContext, ITextPositionRangeCollection ranges, int dx, int dy, ITextViewLineCollection viewLines, bool isFocused) {
			IEditorView? view = drawContext.View as IEditorView;
			if (view == null || viewLines.Count == 0) return;

			// The search starts at the first range that could reach the first visible line; a
			// negative result is the bitwise complement of the insertion index.
			int rangeIndex = ranges.BinarySearch(viewLines[0].StartPosition);

			if (rangeIndex < 0) rangeIndex = ~rangeIndex;

			// An insertion point past the end means no range starts at or after the first visible
			// line.
			if (rangeIndex >= ranges.Count) return;

			// This is worked out over the whole collection, not just the visible ranges.
			bool hasMultipleRanges = (ranges.Count > 1);

			// Unfocused editors draw with the inactive selection brush instead of hiding the
			// selection.
			var brush = isFocused
				? drawContext.SelectedTextBackground
				: drawContext.InactiveSelectedTextBackground
					;

			// Every range from the start index to the end is walked, including ranges below the
			// visible lines; only zero-length ones and those with no render info are skipped.
			while (rangeIndex < ranges.Count) {
				var normalizedRange = ranges[rangeIndex++].NormalizedTextPositionRange;
				if (normalizedRange.IsZeroLength) continue;
				bool isBlockSelection = (view.Selection.Mode == SelectionModes.Block);
				var textSelectionRenderInfo = TextSelectionRenderInfo.Create(view, normalizedRange, isBlockSelection, hasMultipleRanges);
				if (textSelectionRenderInfo == null) continue;

				textSelectionRenderInfo.DrawText(drawContext, dx, dy, brush);
			}

		}

		// Instance members

		/// <summary>
		/// Draws the artifact.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		public override void Draw(TextViewDrawContext drawContext) {
			if (drawContext == null) return;
			if (!(drawContext.View is IEditorView view)) return;

			bool containsFocus = view.ContainsFocus;

			// Return if the control does not have the focus and is not multi-line
			if (!containsFocus && !view.SyntaxEditor.IsMultiLine) return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if (viewLines == null) return;

			var textAreaBounds = drawContext.TextAreaBounds;
			int x = textAreaBounds.X;
			int y = textAreaBounds.Y;

			var scrollState = view.ScrollState;
			int dx = -scrollState.HorizontalAmount;

			DrawSelectionRanges(drawContext, view.Selection.Ranges, x + dx, y, viewLines, containsFocus);
		}
	} // SelectionDrawingArtifact

}
