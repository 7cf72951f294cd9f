using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Scrolls an editor view.
	/// </summary>
	public interface IEditorViewScroller {

		/// <summary>
		/// Scrolls by a number of pixels.
		/// </summary>
		/// <param name="horizontalAmount">The horizontal amount, negative for left.</param>
		/// <param name="verticalAmount">The vertical amount, negative for up.</param>
		void ScrollByPixels(int horizontalAmount, int verticalAmount);

		/// <summary>
		/// Scrolls down one line.
		/// </summary>
		void ScrollDown();

		/// <summary>
		/// Scrolls horizontally by a number of pixels.
		/// </summary>
		/// <param name="amount">The amount, negative for left.</param>
		void ScrollHorizontallyByPixels(int amount);

		/// <summary>
		/// Scrolls a position into view, if it is not visible.
		/// </summary>
		/// <param name="textPosition">The <see cref="TextPosition"/>.</param>
		/// <param name="useTopDocumentLine">Whether the position's line is placed at the top of the view.</param>
		void ScrollIntoView(TextPosition textPosition, bool useTopDocumentLine);

		/// <summary>
		/// Scrolls left by the width of a character.
		/// </summary>
		void ScrollLeft();

		/// <summary>
		/// Scrolls right by the width of a character.
		/// </summary>
		void ScrollRight();

		/// <summary>
		/// Scrolls to a scroll state.
		/// </summary>
		/// <param name="state">The <see cref="TextViewScrollState"/>.</param>
		void ScrollTo(TextViewScrollState state);

		/// <summary>
		/// Scrolls the caret into view.
		/// </summary>
		void ScrollToCaret();

		/// <summary>
		/// Scrolls up one line.
		/// </summary>
		void ScrollUp();

		/// <summary>
		/// Scrolls vertically by a number of view lines.
		/// </summary>
		/// <param name="amount">The number of lines, negative for up.</param>
		void ScrollVerticallyByLine(int amount);

	}

}
