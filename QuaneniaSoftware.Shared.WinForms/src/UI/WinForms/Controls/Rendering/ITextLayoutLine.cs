using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents one line of an <see cref="ITextLayout"/>.
/// </summary>
public interface ITextLayoutLine {

	/// <summary>
	/// Gets the distance from the top of the line to its baseline.
	/// </summary>
	float Baseline { get; }

	/// <summary>
	/// Gets the number of characters in the line, line terminator included.
	/// </summary>
	int CharacterCount { get; }

	/// <summary>
	/// Gets whether the line ends with a line terminator.
	/// </summary>
	bool HasHardLineBreak { get; }

	/// <summary>
	/// Gets the height of the line.
	/// </summary>
	int Height { get; }

	/// <summary>
	/// Gets the number of characters in the line, line terminator included.
	/// </summary>
	int Length { get; }

	/// <summary>
	/// Gets the index of the line's first character in the text.
	/// </summary>
	int StartCharacterIndex { get; }

	/// <summary>
	/// Gets the width of the line.
	/// </summary>
	int Width { get; }


	/// <summary>
	/// Returns the bounds of a character, relative to the line.
	/// </summary>
	/// <param name="characterIndex">The index of the character in the layout's text.</param>
	/// <param name="allowVirtualSpace">Whether an index past the end of the line gives bounds in the virtual space after it,
	/// one space wide per character; otherwise such an index gives the bounds at the end of the line.</param>
	/// <returns>The bounds.</returns>
	ITextBounds GetCharacterBounds(int characterIndex, bool allowVirtualSpace);

	/// <summary>
	/// Returns the index of the character that follows a character as the caret moves right.
	/// </summary>
	/// <param name="characterIndex">The index of the character in the layout's text.</param>
	/// <returns>The index of the next caret stop.</returns>
	int GetNextCaretCharacterIndex(int characterIndex);

	/// <summary>
	/// Returns the bounds that a range of characters covers, relative to the line.
	/// </summary>
	/// <param name="characterIndex">The index of the first character in the layout's text.</param>
	/// <param name="characterCount">The number of characters.</param>
	/// <param name="allowVirtualSpace">Whether characters past the end of the line count one space wide each.</param>
	/// <returns>The bounds, one for each run of the range.</returns>
	IEnumerable<ITextBounds> GetTextBounds(int characterIndex, int characterCount, bool allowVirtualSpace);

	/// <summary>
	/// Returns the index of the character under a point.
	/// </summary>
	/// <param name="point">The point, relative to the line.</param>
	/// <returns>The index of the character in the layout's text, or -1 if the point is before or after the line.</returns>
	int HitTest(Point point);

}
