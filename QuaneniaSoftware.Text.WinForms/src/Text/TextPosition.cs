using System;
using System.Globalization;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents a line and character position within a text snapshot.
	/// </summary>
	public struct TextPosition : IComparable<TextPosition>, IEquatable<TextPosition>
	{
		private int line;
		private int character;
		private bool hasFarAffinity;

		/// <summary>
		/// Gets a position that is not set, with a line and character of <c>-1</c>.
		/// </summary>
		public static readonly TextPosition Empty = new TextPosition(-1, -1);

		/// <summary>
		/// Gets the position at the start of the first line.
		/// </summary>
		public static readonly TextPosition Zero = new TextPosition(0, 0);

		/// <summary>
		/// Initializes a new instance of the <see cref="TextPosition"/> structure.
		/// </summary>
		/// <param name="line">The zero-based line index.</param>
		/// <param name="character">The zero-based character index within the line.</param>
		public TextPosition(int line, int character) : this(line, character, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextPosition"/> structure.
		/// </summary>
		/// <param name="line">The zero-based line index.</param>
		/// <param name="character">The zero-based character index within the line.</param>
		/// <param name="hasFarAffinity">Whether the position belongs to the end of the previous view line when a line wraps there.</param>
		public TextPosition(int line, int character, bool hasFarAffinity)
		{
			this.line = line;
			this.character = character;
			this.hasFarAffinity = hasFarAffinity;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextPosition"/> struct at the line and character of another position.
		/// </summary>
		/// <param name="position">The position whose line and character are taken.</param>
		/// <param name="hasFarAffinity">Whether the position belongs to the end of the previous view line when a line wraps there.</param>
		public TextPosition(TextPosition position, bool hasFarAffinity) : this(position.Line, position.Character, hasFarAffinity)
		{
		}

		/// <summary>
		/// Gets the zero-based character index within the line.
		/// </summary>
		public int Character
		{
			get
			{
				return character;
			}
		}

		/// <summary>
		/// Gets whether the position belongs to the end of the previous view line when a line wraps there.
		/// </summary>
		public bool HasFarAffinity
		{
			get
			{
				return hasFarAffinity;
			}
		}

		/// <summary>
		/// Gets whether this position is <see cref="Empty"/>.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return line == -1 && character == -1;
			}
		}

		/// <summary>
		/// Gets the zero-based line index.
		/// </summary>
		public int Line
		{
			get
			{
				return line;
			}
		}

		/// <summary>
		/// Compares this position with another; the line is compared first, then the character.
		/// </summary>
		/// <param name="other">The position to compare with.</param>
		/// <returns>A negative number, zero or a positive number.</returns>
		public int CompareTo(TextPosition other)
		{
			if (line != other.line)
				return line < other.line ? -1 : 1;
			if (character != other.character)
				return character < other.character ? -1 : 1;
			return 0;
		}

		/// <summary>
		/// Returns whether this position has the same line and character as another.
		/// </summary>
		public bool Equals(TextPosition other)
		{
			return line == other.line && character == other.character;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return obj is TextPosition && Equals((TextPosition)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return (line << 16) ^ character;
		}

		/// <summary>
		/// Returns the earlier of two positions.
		/// </summary>
		public static TextPosition First(TextPosition first, TextPosition second)
		{
			return first <= second ? first : second;
		}

		/// <summary>
		/// Returns the later of two positions.
		/// </summary>
		public static TextPosition Last(TextPosition first, TextPosition second)
		{
			return first >= second ? first : second;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0},{1})", line, character);
		}

		public static bool operator ==(TextPosition left, TextPosition right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TextPosition left, TextPosition right)
		{
			return !left.Equals(right);
		}

		public static bool operator <(TextPosition left, TextPosition right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(TextPosition left, TextPosition right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator >(TextPosition left, TextPosition right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator >=(TextPosition left, TextPosition right)
		{
			return left.CompareTo(right) >= 0;
		}
	}
}
