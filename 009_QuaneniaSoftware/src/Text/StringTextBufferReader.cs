using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents a reader that moves forward and backward over the characters of a string.
	/// </summary>
	public class StringTextBufferReader : ITextBufferReader
	{
		private readonly string text;
		private readonly int offsetDelta;
		private readonly Stack<int> savedOffsets = new Stack<int>();
		private int offset;

		/// <summary>
		/// Initializes a new instance of the <see cref="StringTextBufferReader"/> class.
		/// </summary>
		/// <param name="text">The text to read.</param>
		public StringTextBufferReader(string text) : this(text, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StringTextBufferReader"/> class.
		/// </summary>
		/// <param name="text">The text to read.</param>
		/// <param name="offsetDelta">The offset of the text's first character in the text it was taken from.</param>
		public StringTextBufferReader(string text, int offsetDelta)
		{
			if (text == null)
				throw new ArgumentNullException(nameof(text));
			this.text = text;
			this.offsetDelta = offsetDelta;
		}

		/// <inheritdoc/>
		public bool IsAtEnd
		{
			get
			{
				return offset >= text.Length;
			}
		}

		/// <inheritdoc/>
		public bool IsAtStart
		{
			get
			{
				return offset <= 0;
			}
		}

		/// <inheritdoc/>
		public int Length
		{
			get
			{
				return text.Length;
			}
		}

		/// <inheritdoc/>
		public int Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = Math.Max(0, Math.Min(text.Length, value));
			}
		}

		/// <inheritdoc/>
		public int OffsetDelta
		{
			get
			{
				return offsetDelta;
			}
		}

		/// <inheritdoc/>
		public TextPosition Position
		{
			get
			{
				int line = 0;
				int lineStart = 0;
				for (int index = text.IndexOf('\n'); index != -1 && index < offset; index = text.IndexOf('\n', index + 1))
				{
					line++;
					lineStart = index + 1;
				}
				return new TextPosition(line, offset - lineStart);
			}
		}

		/// <inheritdoc/>
		public string GetSubstring(int offset, int length)
		{
			return text.Substring(offset, length);
		}

		/// <inheritdoc/>
		public char Peek()
		{
			return offset < text.Length ? text[offset] : '\0';
		}

		/// <inheritdoc/>
		public char PeekReverse()
		{
			return offset > 0 ? text[offset - 1] : '\0';
		}

		/// <inheritdoc/>
		public void Pop()
		{
			offset = savedOffsets.Pop();
		}

		/// <inheritdoc/>
		public void Push()
		{
			savedOffsets.Push(offset);
		}

		/// <inheritdoc/>
		public char Read()
		{
			return offset < text.Length ? text[offset++] : '\0';
		}

		/// <inheritdoc/>
		public char ReadReverse()
		{
			return offset > 0 ? text[--offset] : '\0';
		}

		/// <inheritdoc/>
		public bool ReadThrough(char character, int endOffset)
		{
			int end = Math.Min(endOffset, text.Length);
			while (offset < end)
			{
				if (text[offset++] == character)
					return true;
			}
			return false;
		}
	}
}
