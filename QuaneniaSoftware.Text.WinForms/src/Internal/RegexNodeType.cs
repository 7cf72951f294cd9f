namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Specifies the type of a <see cref="PatternNode"/>. Node types that match text have the value of the interpreter opcode
	/// that matches them.
	/// </summary>
	internal enum RegexNodeType : byte
	{
		/// <summary>A single character.</summary>
		Character = 1,
		/// <summary>Any character but the one given.</summary>
		NotCharacter = 2,
		/// <summary>A character of a <see cref="QuaneniaSoftware.Text.RegularExpressions.CharClass"/>.</summary>
		CharacterClass = 3,
		/// <summary>A quoted string.</summary>
		String = 4,
		/// <summary>The start of the text (<c>\A</c>).</summary>
		TextStart = 5,
		/// <summary>The end of the text (<c>\z</c>).</summary>
		TextEnd = 6,
		/// <summary>The start of a line (<c>^</c>).</summary>
		LineStart = 7,
		/// <summary>The end of a line (<c>$</c>).</summary>
		LineEnd = 8,
		/// <summary>A word boundary (<c>\b</c>).</summary>
		WordBoundary = 9,
		/// <summary>A position that is no word boundary (<c>\B</c>).</summary>
		NonWordBoundary = 10,
		/// <summary>The child repeated between a minimum and a maximum number of times.</summary>
		Repeat = 11,
		/// <summary>One of the child branches.</summary>
		Alternation = 16,
		/// <summary>The children in sequence.</summary>
		Concatenate = 17,
		/// <summary>A group that captures what its child matches.</summary>
		CaptureGroup = 18,
		/// <summary>A group that only groups its child.</summary>
		Group = 19,
		/// <summary>A comment, which matches nothing.</summary>
		Comment = 20,
		/// <summary>A position where the child matches next.</summary>
		LookAhead = 21,
		/// <summary>A position where the child does not match next.</summary>
		NegativeLookAhead = 22,
		/// <summary>A position where the child matches just before.</summary>
		LookBehind = 23,
		/// <summary>A position where the child does not match just before.</summary>
		NegativeLookBehind = 24,
		/// <summary>A reference to a macro of a dynamic lexer.</summary>
		MacroReference = 25,
		/// <summary>The text of a capture, in replacement text.</summary>
		CaptureSubstitute = 26,
		/// <summary>A word character (<c>\w</c>).</summary>
		WordCharacter = 32,
		/// <summary>A character that is no word character (<c>\W</c>).</summary>
		NonWordCharacter = 33,
		/// <summary>A decimal digit (<c>\d</c>).</summary>
		Digit = 38,
		/// <summary>A character that is no decimal digit (<c>\D</c>).</summary>
		NonDigit = 39,
		/// <summary>A whitespace character (<c>\s</c>).</summary>
		Whitespace = 46,
		/// <summary>A character that is no whitespace (<c>\S</c>).</summary>
		NonWhitespace = 47,
	}
}
