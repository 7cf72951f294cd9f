using System.Collections.Generic;
using System.Text;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Provides helpers for text: line breaks, indentation and descriptions.
	/// </summary>
	public static class StringHelper
	{
		/// <summary>
		/// Returns a description made from a key, with a space before each capital letter that follows a lowercase one.
		/// </summary>
		public static string CreateDescription(string key)
		{
			if (string.IsNullOrEmpty(key))
				return key;
			StringBuilder description = new StringBuilder(key.Length + 8);
			for (int index = 0; index < key.Length; index++)
			{
				if (index > 0 && char.IsUpper(key[index]) && char.IsLower(key[index - 1]))
					description.Append(' ');
				description.Append(key[index]);
			}
			return description.ToString();
		}

		/// <summary>
		/// Returns the width in columns of the leading whitespace of the text, with tabs counted to the next tab stop.
		/// </summary>
		public static int GetIndentAmount(string text, int tabSize)
		{
			int amount = 0;
			if (text == null)
				return 0;
			foreach (char character in text)
			{
				if (character == '\t')
					amount += tabSize > 0 ? tabSize - (amount % tabSize) : 0;
				else if (character == ' ')
					amount++;
				else
					break;
			}
			return amount;
		}

		/// <summary>
		/// Returns whitespace that indents by the amount of columns, using tabs where they fit unless tabs become spaces.
		/// </summary>
		public static string GetIndentText(bool autoConvertTabsToSpaces, int tabSize, int indentAmount)
		{
			if (indentAmount <= 0)
				return string.Empty;
			if (autoConvertTabsToSpaces || tabSize <= 0)
				return new string(' ', indentAmount);
			return new string('\t', indentAmount / tabSize) + new string(' ', indentAmount % tabSize);
		}

		/// <summary>
		/// Returns the offsets of the line feeds in the text, in ascending order.
		/// </summary>
		internal static int[] GetLineBreakOffsets(string text)
		{
			List<int> offsets = new List<int>();
			for (int index = text.IndexOf('\n'); index != -1; index = text.IndexOf('\n', index + 1))
				offsets.Add(index);
			return offsets.ToArray();
		}

		/// <summary>
		/// Returns the text with its carriage returns and their pairs made line feeds, which are all a document holds;
		/// <c>null</c> gives an empty string.
		/// </summary>
		internal static string ToLineFeeds(string text)
		{
			return text == null ? string.Empty : text.Replace("\r\n", "\n").Replace('\r', '\n');
		}
	}
}
