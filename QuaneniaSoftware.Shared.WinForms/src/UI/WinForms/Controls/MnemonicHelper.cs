using System;
using System.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Provides handling of mnemonics in control text.
/// </summary>
public class MnemonicHelper {
	/// <summary>
	/// Identifies the '&amp;' character used to specify a mnemonic key for a label.
	/// </summary>
	public const char MnemonicPrefix = '&';

	/// <summary>
	/// The null character '\x0'.
	/// </summary>
	public const char NullChar = '\0';

	/// <summary>
	/// Gets the mnemonic character from the specified text.
	/// </summary>
	/// <param name="text">The text to parse to find the mnemonic character.</param>
	/// <returns>
	/// The mnemonic key if one is found; otherwise, returns <see cref="NullChar"/>.
	/// </returns>
	/// <remarks>A mnemonic is a single character that corresponds to a displayed letter. If this character is combined with a modifier key - usually, the ALT key corresponding to the label that includes it - the label gets the focus.</remarks>
	public static char GetMnemonic(string? text) {
		if (text != null) {
			var index = 0;
			// Stops one short of the end because a prefix needs a following character; a trailing
			// '&' yields no mnemonic.
			while (index < text.Length - 1) {
				if (text[index] == MnemonicPrefix) {
					// A doubled prefix "&&" is an escaped literal and is skipped as a pair; the
					// first single prefix wins and its key is uppercased.
					if (text[index + 1] != MnemonicPrefix)
						return Char.ToUpper(text[index + 1]);
					else
						index++;
				}
				index++;
			}
		}
		// Returned for null text, text with no prefix, or text where every prefix is escaped.
		return NullChar;
	}

	/// <summary>
	/// Removes the character used to indicate a mnemonic from the mnemonic string.
	/// </summary>
	/// <param name="text">The string from which to remove mnemonic indicator characters.</param>
	/// <returns>
	/// The specified string without mnemonic indicator characters.
	/// </returns>
	public static string? RemoveMnemonics(string? text) {
		// Null, empty and whitespace-only text are returned unchanged rather than copied.
		if (string.IsNullOrWhiteSpace(text))
			return text;

		var sb = new StringBuilder(text!.Length);
		var index = 0;
		while (index < text.Length) {
			var c = text[index];
			if (c == MnemonicPrefix) {
				if (index < text.Length - 1) {
					// "&&" becomes a single '&', and a lone '&' is dropped while the character
					// after it is kept, so "&File" becomes "File".
					if (text[index + 1] == MnemonicPrefix) { // We're escaping mnemonic
						sb.Append(c);
						index++;
					}

					index++;
					continue;
				}
				else
					break;
			}

			sb.Append(c);
			index++;
		}
		return sb.ToString();
	}
}
