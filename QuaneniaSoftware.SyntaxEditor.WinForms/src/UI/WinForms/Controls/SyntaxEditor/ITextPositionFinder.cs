using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Finds the position that the caret moves to when it moves a number of characters or lines in an editor view, with
	/// collapsed regions, word wrap and virtual space taken into account.
	/// </summary>
	public interface ITextPositionFinder {

		/// <summary>
		/// Returns the position a number of characters before or after another.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to start from.</param>
		/// <param name="characterDelta">The number of characters, negative for backward.</param>
		/// <param name="allowStreamOnLineBoundary">Whether a move across a line boundary stays a stream move.</param>
		/// <param name="allowVirtualSpace">Whether the position may be past the end of its line.</param>
		/// <returns>The <see cref="TextPosition"/>.</returns>
		TextPosition GetPositionForCharacterDelta(TextPosition position, int characterDelta, bool allowStreamOnLineBoundary, bool allowVirtualSpace);

		/// <summary>
		/// Returns the position a number of characters before or after another, in virtual space where the editor allows it.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to start from.</param>
		/// <param name="characterDelta">The number of characters, negative for backward.</param>
		/// <param name="allowStreamOnLineBoundary">Whether the position may move on to the next or previous line.</param>
		/// <returns>The <see cref="TextPosition"/>.</returns>
		TextPosition GetPositionForCharacterDelta(TextPosition position, int characterDelta, bool allowStreamOnLineBoundary);

		/// <summary>
		/// Returns the position a number of view lines above or below another, at the same horizontal location.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to start from.</param>
		/// <param name="lineDelta">The number of view lines, negative for up.</param>
		/// <returns>The <see cref="TextPosition"/>.</returns>
		TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta);

		/// <summary>
		/// Returns the position a number of view lines above or below another, nearest to a horizontal location, in virtual
		/// space where the editor allows it.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to start from.</param>
		/// <param name="lineDelta">The number of view lines, negative for up.</param>
		/// <param name="horizontalLocation">The horizontal location, in pixels, that the caret keeps to.</param>
		/// <returns>The <see cref="TextPosition"/>.</returns>
		TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta, int horizontalLocation);

		/// <summary>
		/// Returns the position a number of view lines above or below another, nearest to a horizontal location.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to start from.</param>
		/// <param name="lineDelta">The number of view lines, negative for up.</param>
		/// <param name="horizontalLocation">The horizontal location, in pixels, that the caret keeps to.</param>
		/// <param name="allowVirtualSpace">Whether the position may be past the end of its line.</param>
		/// <returns>The <see cref="TextPosition"/>.</returns>
		TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta, int horizontalLocation, bool allowVirtualSpace);

	}

}
