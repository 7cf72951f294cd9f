using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Represents a named set of colors, by style key, that a <see cref="IHighlightingStyleRegistry"/> applies to its styles.
/// </summary>
public interface IHighlightingStyleColorPalette {
	/// <summary>
	/// Returns the background color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <returns>The color, or <c>null</c> if there is none.</returns>
	Color? GetBackground(string key);

	/// <summary>
	/// Returns the border color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <returns>The color, or <c>null</c> if there is none.</returns>
	Color? GetBorder(string key);

	/// <summary>
	/// Returns the foreground color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <returns>The color, or <c>null</c> if there is none.</returns>
	Color? GetForeground(string key);

	/// <summary>
	/// Returns the strikethrough color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <returns>The color, or <c>null</c> if there is none.</returns>
	Color? GetStrikethrough(string key);

	/// <summary>
	/// Returns the underline color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <returns>The color, or <c>null</c> if there is none.</returns>
	Color? GetUnderline(string key);

	/// <summary>
	/// Gets the keys that the palette holds colors for.
	/// </summary>
	/// <value>The keys.</value>
	IEnumerable<string> Keys { get; }

	/// <summary>
	/// Gets the name of the palette.
	/// </summary>
	/// <value>The name of the palette.</value>
	string Name { get; }

	/// <summary>
	/// Sets the background color of a key that has none yet.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetBackground(string key, Color? color);

	/// <summary>
	/// Sets or clears the background color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color, or <c>null</c> to clear it.</param>
	/// <param name="overwriteExisting">Whether a color that the key has already is replaced.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetBackground(string key, Color? color, bool overwriteExisting);

	/// <summary>
	/// Sets the border color of a key that has none yet.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetBorder(string key, Color? color);

	/// <summary>
	/// Sets or clears the border color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color, or <c>null</c> to clear it.</param>
	/// <param name="overwriteExisting">Whether a color that the key has already is replaced.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetBorder(string key, Color? color, bool overwriteExisting);

	/// <summary>
	/// Sets the foreground color of a key that has none yet.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetForeground(string key, Color? color);

	/// <summary>
	/// Sets or clears the foreground color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color, or <c>null</c> to clear it.</param>
	/// <param name="overwriteExisting">Whether a color that the key has already is replaced.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetForeground(string key, Color? color, bool overwriteExisting);

	/// <summary>
	/// Sets the strikethrough color of a key that has none yet.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetStrikethrough(string key, Color? color);

	/// <summary>
	/// Sets or clears the strikethrough color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color, or <c>null</c> to clear it.</param>
	/// <param name="overwriteExisting">Whether a color that the key has already is replaced.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetStrikethrough(string key, Color? color, bool overwriteExisting);

	/// <summary>
	/// Sets the underline color of a key that has none yet.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetUnderline(string key, Color? color);

	/// <summary>
	/// Sets or clears the underline color of a key.
	/// </summary>
	/// <param name="key">The style key.</param>
	/// <param name="color">The color, or <c>null</c> to clear it.</param>
	/// <param name="overwriteExisting">Whether a color that the key has already is replaced.</param>
	/// <returns><c>true</c> if the palette changed; otherwise, <c>false</c>.</returns>
	bool SetUnderline(string key, Color? color, bool overwriteExisting);
}
