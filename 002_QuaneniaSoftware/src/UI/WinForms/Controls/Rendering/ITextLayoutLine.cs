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

}
