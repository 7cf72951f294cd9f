using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Provides the text that a text layout lays out, with the spacers that overlay it.
/// </summary>
public interface ITextProvider {

	/// <summary>
	/// Gets the index of the first non-whitespace character or <see cref="Length"/> if the content contains only whitespace.
	/// </summary>
	/// <value>The index of the first non-whitespace character or <see cref="Length"/> if the content contains only whitespace.</value>
	int FirstNonWhitespaceCharacterIndex { get; }

	/// <summary>
	/// Returns a substring.
	/// </summary>
	/// <param name="characterIndex">The start character index.</param>
	/// <param name="characterCount">The number of characters to include.</param>
	/// <returns>A substring starting at the character index and continuing for the specified number of characters.</returns>
	string GetSubstring(int characterIndex, int characterCount);

	/// <summary>
	/// Gets the number of characters contained within this instance.
	/// </summary>
	/// <value>The number of characters contained within this instance.</value>
	int Length { get; }

	/// <summary>
	/// Gets the <see cref="IList{ITextSpacer}"/> that overlay the text.
	/// </summary>
	/// <value>The <see cref="IList{ITextSpacer}"/> that overlay the text.</value>
	IList<ITextSpacer> Spacers { get; }

	/// <summary>
	/// Translates the specified character index to or from source text.
	/// </summary>
	/// <param name="characterIndex">The 0 based character index.</param>
	/// <param name="modes">A bit-coded set of <see cref="TextProviderTranslateModes"/> values.</param>
	/// <returns>The translated character index.</returns>
	int Translate(int characterIndex, TextProviderTranslateModes modes);

}
