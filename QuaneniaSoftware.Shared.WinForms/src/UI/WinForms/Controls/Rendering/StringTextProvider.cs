using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents an <see cref="ITextProvider"/> that uses a string as the source text.
/// </summary>
public class StringTextProvider : ITextProvider {

	/// <summary>
	/// A private cache of the <see cref="FirstNonWhitespaceCharacterIndex"/>.
	/// </summary>
	private int? firstNonWhitespaceCharacterIndex;

	/// <summary>
	/// The source string.
	/// </summary>
	private string sourceString;

	#region Constructors...

	/// <summary>
	/// Initializes a new instance of the <see cref="StringTextProvider"/> class.
	/// </summary>
	/// <param name="text">The text.</param>
	public StringTextProvider(string text) {
		if (text == null)
			throw new ArgumentNullException("text");
		
		sourceString = text;
		Length = text.Length;
	}
	
	#endregion

	/// <summary>
	/// Returns a substring.
	/// </summary>
	/// <param name="characterIndex">The start character index.</param>
	/// <param name="characterCount">The number of characters to include.</param>
	/// <returns>An substring of this instance starting at the character index and continuing for the specified number of characters.</returns>
	public string GetSubstring(int characterIndex, int characterCount) {
		// Asking for the whole string returns the original instance and avoids a copy.
		return characterCount == Length && characterIndex == 0
			? sourceString
			: sourceString.Substring(characterIndex, characterCount);
	}

	/// <summary>
	/// Gets the index of the first non-whitespace character or <see cref="Length"/> if the content contains only whitespace.
	/// </summary>
	/// <value>The index of the first non-whitespace character or <see cref="Length"/> if the content contains only whitespace.</value>
	public int FirstNonWhitespaceCharacterIndex {
		get {
			// The result is computed once and cached; this only holds because the source string
			// never changes after construction.
			if (!firstNonWhitespaceCharacterIndex.HasValue) {
				for (var index = 0; index < Length; index++)
					if (!char.IsWhiteSpace(sourceString[index])) {
						firstNonWhitespaceCharacterIndex = index;
						break;
					}

				// No non-whitespace character was found, including for an empty string, so the
				// result is Length.
				if (!firstNonWhitespaceCharacterIndex.HasValue)
					firstNonWhitespaceCharacterIndex = Length;
			}

			return firstNonWhitespaceCharacterIndex.Value;
		}
	}

	/// <summary>
	/// Gets the number of characters contained within this instance.
	/// </summary>
	/// <value>The number of characters contained within this instance.</value>
	public int Length { get; private set; }

	/// <summary>
	/// Gets the <see cref="IList{ITextSpacer}"/> that overlay the text.
	/// </summary>
	/// <value>The <see cref="IList{ITextSpacer}"/> that overlay the text.</value>
	public IList<ITextSpacer> Spacers {
		get { return null; }
	}

	#region Translate

	/// <summary>
	/// Translates the specified character index to or from source text.
	/// </summary>
	/// <param name="characterIndex">The 0 based character index.</param>
	/// <param name="modes">A bit-coded set of <see cref="TextProviderTranslateModes"/> values.</param>
	/// <returns>The translatedCharacterIndex based character index.</returns>
	public int Translate(int characterIndex, TextProviderTranslateModes modes) {
		// Any other mode combination returns the index unchanged, without a range check.
		switch (modes) {
			case TextProviderTranslateModes.FromSourceText:
			case TextProviderTranslateModes.PositiveTracking:
				// Valid indexes are 0 to Length; index Length is the end-of-text position and is
				// accepted by this provider.
				if (characterIndex >= 0 && characterIndex <= Length)
					return characterIndex;
				throw new ArgumentOutOfRangeException("ArgumentOutOfRange_IndexMustBeLessOrEqual");

			case TextProviderTranslateModes.ToSourceText:
			case TextProviderTranslateModes.ToSourceText | TextProviderTranslateModes.PositiveTracking:
				if (characterIndex >= 0 && characterIndex <= Length)
					return characterIndex;
				throw new ArgumentOutOfRangeException("ArgumentOutOfRange_IndexMustBeLessOrEqual");
		}

		// Reached only for mode values not matched above; the index passes through unchanged.
		return characterIndex;
	}

	#endregion

}
