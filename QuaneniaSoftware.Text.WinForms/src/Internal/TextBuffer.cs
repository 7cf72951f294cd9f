using System;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Searching.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a snapshot: the text of a document at one version, held in a rope of <see cref="TextSegment"/> nodes.
	/// </summary>
	internal class TextBuffer : ITextSnapshot
	{
		private readonly ITextDocument document;
		private readonly ITextVersion version;
		private readonly TextSegment rope;
		private SnapshotLineCollection lines;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextBuffer"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="version">The version the snapshot shows.</param>
		/// <param name="rope">The text.</param>
		internal TextBuffer(ITextDocument document, ITextVersion version, TextSegment rope)
		{
			this.document = document;
			this.version = version;
			this.rope = rope;
		}

		/// <summary>
		/// Gets the rope that holds the text.
		/// </summary>
		internal TextSegment Rope
		{
			get
			{
				return rope;
			}
		}

		/// <inheritdoc/>
		public ITextDocument Document
		{
			get
			{
				return document;
			}
		}

		/// <inheritdoc/>
		public int Length
		{
			get
			{
				return rope.Length;
			}
		}

		/// <inheritdoc/>
		public ITextSnapshotLineCollection Lines
		{
			get
			{
				if (lines == null)
					lines = new SnapshotLineCollection(this);
				return lines;
			}
		}

		/// <inheritdoc/>
		public TextSnapshotRange SnapshotRange
		{
			get
			{
				return new TextSnapshotRange(this, 0, rope.Length);
			}
		}

		/// <inheritdoc/>
		public string Text
		{
			get
			{
				return rope.ToString();
			}
		}

		/// <inheritdoc/>
		public ITextVersion Version
		{
			get
			{
				return version;
			}
		}

		/// <inheritdoc/>
		public char this[int offset]
		{
			get
			{
				// The end of the text has no character; the edit actions read it there (Delete at the last character)
				if (offset == rope.Length)
					return '\0';
				if (offset < 0 || offset > rope.Length)
					throw new ArgumentOutOfRangeException(nameof(offset));
				return rope[offset];
			}
		}

		/// <inheritdoc/>
		public ITextChange CreateTextChange(ITextChangeType type)
		{
			return new TextChange(this, type, null);
		}

		/// <inheritdoc/>
		public ITextChange CreateTextChange(ITextChangeType type, ITextChangeOptions options)
		{
			return new TextChange(this, type, options);
		}

		/// <inheritdoc/>
		public ISearchResultSet FindAll(ISearchOptions options, TextSnapshotRange snapshotRange)
		{
			return TextSearcher.FindAll(this, options, snapshotRange.TextRange);
		}

		/// <inheritdoc/>
		public ISearchResultSet FindNext(ISearchOptions options, int startOffset, bool canWrap, TextRange searchTextRange)
		{
			return TextSearcher.FindNext(this, options, startOffset, canWrap, searchTextRange);
		}

		/// <inheritdoc/>
		public string GetSubstring(TextRange textRange)
		{
			TextRange range = textRange.NormalizedTextRange;
			if (range.StartOffset < 0 || range.EndOffset > rope.Length)
				throw new ArgumentOutOfRangeException(nameof(textRange));
			return range.IsZeroLength ? string.Empty : rope.ToString(range.StartOffset, range.EndOffset);
		}

		/// <inheritdoc/>
		public string GetSubstring(TextRange textRange, LineTerminator lineTerminator)
		{
			return ReplaceLineTerminators(GetSubstring(textRange), lineTerminator);
		}

		/// <inheritdoc/>
		public ITextSnapshotReader GetReader(int offset)
		{
			return new TextSnapshotReader(this, offset);
		}

		/// <inheritdoc/>
		public string GetText(LineTerminator lineTerminator)
		{
			return ReplaceLineTerminators(Text, lineTerminator);
		}

		/// <inheritdoc/>
		public TextRange GetWordTextRange(int offset)
		{
			if (offset < 0 || offset > rope.Length)
				throw new ArgumentOutOfRangeException(nameof(offset));
			int start = offset;
			while (start > 0 && IsWordCharacter(rope[start - 1]))
				start--;
			int end = offset;
			while (end < rope.Length && IsWordCharacter(rope[end]))
				end++;
			return new TextRange(start, end);
		}

		/// <inheritdoc/>
		public TextPosition OffsetToPosition(int offset)
		{
			if (offset < 0 || offset > rope.Length)
				throw new ArgumentOutOfRangeException(nameof(offset));
			return GetPosition(rope, offset);
		}

		/// <summary>
		/// Returns the position of an offset in the specified rope.
		/// </summary>
		/// <param name="rope">The text.</param>
		/// <param name="offset">The offset.</param>
		/// <returns>The line and character of the offset.</returns>
		internal static TextPosition GetPosition(TextSegment rope, int offset)
		{
			int line = rope.GetLineIndex(offset);
			return new TextPosition(line, offset - rope.GetLineTextRange(line).StartOffset);
		}

		/// <inheritdoc/>
		public TextRange PositionRangeToTextRange(TextPositionRange positionRange)
		{
			return new TextRange(PositionToOffset(positionRange.StartPosition), PositionToOffset(positionRange.EndPosition));
		}

		/// <inheritdoc/>
		public int PositionToOffset(TextPosition position)
		{
			// A line past the last gives the end of the text, and a character past the end of its line gives the
			// line's end, before its terminator.
			if (position.Line < 0)
				return 0;
			if (position.Line > rope.LineCount())
				return rope.Length;
			TextRange lineRange = rope.GetLineTextRange(position.Line);
			return lineRange.StartOffset + Math.Max(0, Math.Min(position.Character, lineRange.Length));
		}

		/// <inheritdoc/>
		public TextPositionRange TextRangeToPositionRange(TextRange textRange)
		{
			return new TextPositionRange(OffsetToPosition(textRange.StartOffset), OffsetToPosition(textRange.EndOffset));
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return Text;
		}

		private static bool IsWordCharacter(char character)
		{
			return char.IsLetterOrDigit(character) || character == '_';
		}

		private static string ReplaceLineTerminators(string text, LineTerminator lineTerminator)
		{
			switch (lineTerminator)
			{
				case LineTerminator.CarriageReturn:
					return text.Replace('\n', '\r');
				case LineTerminator.CarriageReturnNewline:
					return text.Replace("\n", "\r\n");
				case LineTerminator.Native:
					return text.Replace("\n", Environment.NewLine);
				case LineTerminator.Ignore:
					return text.Replace("\n", string.Empty);
				default:
					return text;
			}
		}
	}
}
