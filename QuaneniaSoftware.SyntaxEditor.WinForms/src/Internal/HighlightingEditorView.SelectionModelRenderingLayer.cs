using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a rendering layer that renders the selection.
	/// </summary>
	internal class SelectionModelRenderingLayer : RenderingLayer {

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectionModelRenderingLayer"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="orderings">The <see cref="Ordering"/> instances, each storing information about a relative ordering to another object.</param>
		public SelectionModelRenderingLayer(string key, IEnumerable<Ordering> orderings) : base(key, orderings) {
		}

		/// <summary>
		/// Draws a single selection range within the view.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		/// <param name="textRangeCollection">The <see cref="ITextPositionRangeCollection"/> to draw.</param>
		/// <param name="x">The left-most X position at which drawing begins.</param>
		/// <param name="y">The top-most Y position at which drawing begins.</param>
		/// <param name="lines">The <see cref="ITextViewLineCollection"/> to draw.</param>
		/// <param name="isFocused">Whether the view is focused.</param>
		private static void DrawSelectionModel(
			TextViewDrawContext drawContext, 
			ITextPositionRangeCollection textRangeCollection, 
			int x, 
			int y, 
			ITextViewLineCollection lines, 
			bool isFocused
		) {
			var view = drawContext.View as IEditorView;
			if ((view == null) || (lines.Count == 0))
				return;

			// Initialize current index
			int currentRangeIndex = textRangeCollection.BinarySearch(lines[0].StartPosition);
			// A negative result is the complement of the insertion point, and ~ turns it back into
			// the index of the first range after that position.
			if (currentRangeIndex < 0)
				currentRangeIndex = ~currentRangeIndex;
			// If every range lies before the visible lines, nothing is drawn.
			if (currentRangeIndex >= textRangeCollection.Count)
				return;
			
			// Determine whether this is a multi-range selection
			bool isMultiRangeSelection = textRangeCollection.Count > 1; 

			// Iterate throug each range in the collection
			while (currentRangeIndex < textRangeCollection.Count) {
				// The index moves forward before the zero-length check, so a `continue` cannot
				// loop forever.
				TextPositionRange textRange = textRangeCollection[currentRangeIndex++].NormalizedTextPositionRange;
				// Empty ranges, such as bare carets, have no background to draw.
				if (textRange.IsZeroLength)
					continue;

				// Check for a block selection
				bool useBlockSelection = (view.Selection.Mode == SelectionModes.Block);

				// Create the drawable selection
				var drawableSelection = DrawableSelection.Create(
					view,
					textRange,
					useBlockSelection,
					isMultiRangeSelection
				);

				// Draw the selection
				if (drawableSelection != null) {
					// Without focus the inactive selection brush is used.
					Brush brush = isFocused ? drawContext.SelectedTextBackground : drawContext.InactiveSelectedTextBackground;
					drawableSelection.Draw(drawContext, x, y, brush);
				}
			}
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

			var view = drawContext.View as IEditorView;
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

			// A single-line editor shows its selection only while it has focus; a multi-line
			// editor always shows it.
			if (view.SyntaxEditor.IsMultiLine || view.ContainsFocus) {
				DrawSelectionModel(
					drawContext,
					view.Selection.Ranges,
					x + horizontalScroll,
					y,
					lines,
					view.ContainsFocus
				);
			}
		}
	}
}
