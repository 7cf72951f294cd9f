using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QuaneniaSoftware.Text.RegularExpressions
{
	/// <summary>
	/// Represents a set of characters, made of character ranges, Unicode categories and other character classes.
	/// </summary>
	public class CharClass
	{
		/// <summary>
		/// The two-letter name of each <see cref="UnicodeCategory"/>, in the order of its values.
		/// </summary>
		private const string CategoryNames = "LuLlLtLmLoMnMcMeNdNlNoZsZlZpCcCfCsCoPcPdPsPePiPfPoSmScSkSoCn";

		private static CharClass digit;
		private static CharClass lineTerminatorWhitespace;
		private static CharClass nonDigit;
		private static CharClass nonLineTerminatorWhitespace;
		private static CharClass nonWord;
		private static CharClass word;

		private List<int> categories = new List<int>();
		private List<string> categoryNames = new List<string>();
		private List<CharClass> classes = new List<CharClass>();
		private bool isNegated;
		private List<char> ranges = new List<char>();
		private string shorthand;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CharClass"/> class that holds no character.
		/// </summary>
		public CharClass()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CharClass"/> class that stands for a pattern shorthand.
		/// </summary>
		/// <param name="shorthand">The pattern text of the class, such as <c>\w</c>.</param>
		/// <param name="isNegated">Whether the class holds the characters that its members do not.</param>
		private CharClass(string shorthand, bool isNegated)
		{
			this.shorthand = shorthand;
			this.isNegated = isNegated;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the class of decimal digits.
		/// </summary>
		/// <value>The class of decimal digits.</value>
		public static CharClass Digit
		{
			get
			{
				if (digit == null)
					digit = CreateCategoryClass(@"\d", false, "Nd");
				return digit;
			}
		}

		/// <summary>
		/// Gets or sets whether the class holds the characters that its members do not.
		/// </summary>
		/// <value><c>true</c> if the class is negated; otherwise, <c>false</c>.</value>
		public bool IsNegated
		{
			get => isNegated;
			set => isNegated = value;
		}

		/// <summary>
		/// Gets the class of whitespace characters, line terminators included.
		/// </summary>
		/// <value>The class of whitespace characters.</value>
		public static CharClass LineTerminatorWhitespace
		{
			get
			{
				if (lineTerminatorWhitespace == null)
					lineTerminatorWhitespace = CreateWhitespaceClass(@"\s", false);
				return lineTerminatorWhitespace;
			}
		}

		/// <summary>
		/// Gets the class of characters that are not decimal digits.
		/// </summary>
		/// <value>The class of characters that are not decimal digits.</value>
		public static CharClass NonDigit
		{
			get
			{
				if (nonDigit == null)
					nonDigit = CreateCategoryClass(@"\D", true, "Nd");
				return nonDigit;
			}
		}

		/// <summary>
		/// Gets the class of characters that are not whitespace, line terminators included.
		/// </summary>
		/// <value>The class of characters that are not whitespace.</value>
		public static CharClass NonLineTerminatorWhitespace
		{
			get
			{
				if (nonLineTerminatorWhitespace == null)
					nonLineTerminatorWhitespace = CreateWhitespaceClass(@"\S", true);
				return nonLineTerminatorWhitespace;
			}
		}

		/// <summary>
		/// Gets the class of characters that are not word characters.
		/// </summary>
		/// <value>The class of characters that are not word characters.</value>
		public static CharClass NonWord
		{
			get
			{
				if (nonWord == null)
					nonWord = CreateCategoryClass(@"\W", true, "L", "Mn", "Nd", "Pc");
				return nonWord;
			}
		}

		/// <summary>
		/// Gets the class of word characters: letters, non-spacing marks, decimal digits and connector punctuation.
		/// </summary>
		/// <value>The class of word characters.</value>
		public static CharClass Word
		{
			get
			{
				if (word == null)
					word = CreateCategoryClass(@"\w", false, "L", "Mn", "Nd", "Pc");
				return word;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds the specified character.
		/// </summary>
		/// <param name="ch">The character to add.</param>
		public void Add(char ch)
		{
			this.Add(ch, ch);
		}

		/// <summary>
		/// Adds the specified range of characters.
		/// </summary>
		/// <param name="first">The first character of the range.</param>
		/// <param name="last">The last character of the range.</param>
		public void Add(char first, char last)
		{
			ranges.Add(first);
			ranges.Add(last);
		}

		/// <summary>
		/// Adds the characters of the specified Unicode category.
		/// </summary>
		/// <param name="name">The two-letter name of a category, such as <c>Lu</c>, or the one-letter name of a category group, such as <c>L</c>.</param>
		/// <param name="negate">Whether the characters that are not in the category are added instead.</param>
		/// <exception cref="ArgumentException">The name is no category name.</exception>
		public void AddCategory(string name, bool negate)
		{
			int mask = 0;
			if (name != null)
			{
				for (int index = 0; index < CategoryNames.Length; index += 2)
				{
					if (((name.Length == 1) && (CategoryNames[index] == name[0])) || (string.CompareOrdinal(CategoryNames, index, name, 0, 2) == 0) && (name.Length == 2))
						mask |= 1 << (index / 2);
				}
			}
			if (mask == 0)
				throw new ArgumentException(name, nameof(name));

			categories.Add(negate ? ~mask : mask);
			categoryNames.Add((negate ? @"\P{" : @"\p{") + name + "}");
		}

		/// <summary>
		/// Adds the characters of the specified class.
		/// </summary>
		/// <param name="charClass">The class to add.</param>
		public void AddRange(CharClass charClass)
		{
			if (charClass == null)
				throw new ArgumentNullException(nameof(charClass));
			classes.Add(charClass);
		}

		/// <summary>
		/// Returns whether the class holds the specified character.
		/// </summary>
		/// <param name="ch">The character to examine.</param>
		/// <returns><c>true</c> if the class holds the character; otherwise, <c>false</c>.</returns>
		public bool Contains(char ch)
		{
			bool found = false;
			for (int index = 0; !found && (index < ranges.Count); index += 2)
				found = (ch >= ranges[index]) && (ch <= ranges[index + 1]);
			for (int index = 0; !found && (index < categories.Count); index++)
				found = IsInCategories(categories[index], ch);
			for (int index = 0; !found && (index < classes.Count); index++)
				found = classes[index].Contains(ch);
			return found != isNegated;
		}

		/// <summary>
		/// Returns the class in pattern syntax, such as <c>[a-z\d]</c>.
		/// </summary>
		/// <returns>The class in pattern syntax.</returns>
		public override string ToString()
		{
			if (shorthand != null)
				return shorthand;

			StringBuilder sb = new StringBuilder("[");
			if (isNegated)
				sb.Append('^');
			this.AppendMembers(sb);
			sb.Append(']');
			return sb.ToString();
		}

		#endregion

		#region Non-Public Methods

		/// <summary>
		/// Appends the members of the class, in pattern syntax, to the specified builder.
		/// </summary>
		/// <param name="sb">The builder.</param>
		private void AppendMembers(StringBuilder sb)
		{
			if (shorthand != null)
			{
				sb.Append(shorthand);
				return;
			}
			for (int index = 0; index < ranges.Count; index += 2)
			{
				AppendClassChar(sb, ranges[index]);
				if (ranges[index + 1] != ranges[index])
				{
					sb.Append('-');
					AppendClassChar(sb, ranges[index + 1]);
				}
			}
			foreach (string name in categoryNames)
				sb.Append(name);
			foreach (CharClass charClass in classes)
				charClass.AppendMembers(sb);
		}

		/// <summary>
		/// Appends a member character, escaped where it has a meaning inside a class, to the specified builder.
		/// </summary>
		/// <param name="sb">The builder.</param>
		/// <param name="ch">The character.</param>
		private static void AppendClassChar(StringBuilder sb, char ch)
		{
			if ((ch == '\\') || (ch == ']') || (ch == '[') || (ch == '^') || (ch == '-'))
				sb.Append('\\');
			sb.Append(ch);
		}

		/// <summary>
		/// Returns whether the class that the specified set string describes holds the specified character.
		/// </summary>
		/// <param name="set">A set string made by <see cref="ToSetString"/>.</param>
		/// <param name="ch">The character to examine.</param>
		/// <returns><c>true</c> if the class holds the character; otherwise, <c>false</c>.</returns>
		internal static bool CharInClass(string set, char ch)
		{
			int index = 0;
			return CharInClass(set, ref index, ch);
		}

		/// <summary>
		/// Returns whether the class that starts at the specified index of a set string holds the specified character, and moves
		/// the index past that class.
		/// </summary>
		/// <param name="set">A set string made by <see cref="ToSetString"/>.</param>
		/// <param name="index">The index at which the class starts.</param>
		/// <param name="ch">The character to examine.</param>
		/// <returns><c>true</c> if the class holds the character; otherwise, <c>false</c>.</returns>
		private static bool CharInClass(string set, ref int index, char ch)
		{
			// Layout: negation flag, range count, ranges (first, last), category count, categories (low and high halves of a
			// mask), class count, classes.
			bool isNegated = set[index++] != '\0';
			bool found = false;
			int count = set[index++];
			for (int range = 0; range < count; range++, index += 2)
				found |= (ch >= set[index]) && (ch <= set[index + 1]);
			count = set[index++];
			for (int entry = 0; entry < count; entry++, index += 2)
				found |= IsInCategories(set[index] | (set[index + 1] << 16), ch);
			count = set[index++];
			for (int entry = 0; entry < count; entry++)
				found |= CharInClass(set, ref index, ch);
			return found != isNegated;
		}

		/// <summary>
		/// Returns whether the specified character is in the categories of a mask, or, for a negative mask, in none of the
		/// categories of its complement.
		/// </summary>
		/// <param name="mask">A bit per <see cref="UnicodeCategory"/> value, complemented for a negated entry.</param>
		/// <param name="ch">The character to examine.</param>
		/// <returns><c>true</c> if the character is in the entry; otherwise, <c>false</c>.</returns>
		private static bool IsInCategories(int mask, char ch)
		{
			int bit = 1 << (int)char.GetUnicodeCategory(ch);
			return (mask < 0) ? ((~mask & bit) == 0) : ((mask & bit) != 0);
		}

		/// <summary>
		/// Returns a class that holds the characters of the specified categories.
		/// </summary>
		/// <param name="shorthand">The pattern text of the class.</param>
		/// <param name="isNegated">Whether the class is negated.</param>
		/// <param name="names">The names of the categories.</param>
		/// <returns>The class.</returns>
		private static CharClass CreateCategoryClass(string shorthand, bool isNegated, params string[] names)
		{
			CharClass charClass = new CharClass(shorthand, isNegated);
			foreach (string name in names)
				charClass.AddCategory(name, false);
			return charClass;
		}

		/// <summary>
		/// Returns a class that holds the characters for which <see cref="char.IsWhiteSpace(char)"/> is <c>true</c>.
		/// </summary>
		/// <param name="shorthand">The pattern text of the class.</param>
		/// <param name="isNegated">Whether the class is negated.</param>
		/// <returns>The class.</returns>
		private static CharClass CreateWhitespaceClass(string shorthand, bool isNegated)
		{
			CharClass charClass = CreateCategoryClass(shorthand, isNegated, "Zs", "Zl", "Zp");
			charClass.Add('\t', '\r');
			charClass.Add('\x85');
			return charClass;
		}

		/// <summary>
		/// Returns the class as a set string, the form that the regular expression interpreter reads.
		/// </summary>
		/// <returns>The set string.</returns>
		internal string ToSetString()
		{
			StringBuilder sb = new StringBuilder();
			this.AppendSetString(sb);
			return sb.ToString();
		}

		/// <summary>
		/// Appends the class as a set string to the specified builder.
		/// </summary>
		/// <param name="sb">The builder.</param>
		private void AppendSetString(StringBuilder sb)
		{
			sb.Append(isNegated ? '\x1' : '\0');
			sb.Append((char)(ranges.Count / 2));
			foreach (char ch in ranges)
				sb.Append(ch);
			sb.Append((char)categories.Count);
			foreach (int mask in categories)
				sb.Append((char)(mask & 0xFFFF)).Append((char)((mask >> 16) & 0xFFFF));
			sb.Append((char)classes.Count);
			foreach (CharClass charClass in classes)
				charClass.AppendSetString(sb);
		}

		#endregion
	}
}
