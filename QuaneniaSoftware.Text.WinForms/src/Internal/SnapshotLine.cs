/*
 * Gives one line of a TextBuffer as a view over the buffer: it keeps the line's index and its
 * range without the terminator, reads offsets and lengths from that range, and reads characters
 * from the buffer for the text and whitespace queries. Indent amounts expand tabs with the
 * document's tab size, or 4 when the buffer has no document.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a line of a <see cref="TextBuffer"/>.
	/// </summary>
	internal class SnapshotLine : ITextSnapshotLine
	{
		private readonly TextBuffer buffer;
		private readonly int index;
		private readonly TextRange textRange;

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapshotLine"/> class.
		/// </summary>
		/// <param name="buffer">The snapshot.</param>
		/// <param name="index">The index of the line.</param>
		/// <param name="textRange">The range of the line, without its terminator.</param>
		internal SnapshotLine(TextBuffer buffer, int index, TextRange textRange)
		{
			this.buffer = buffer;
			this.index = index;
			this.textRange = textRange;
		}

		/// <inheritdoc/>
		public int EndOffset
		{
			get
			{
				return textRange.EndOffset;
			}
		}

		/// <inheritdoc/>
		public int EndOffsetIncludingLineTerminator
		{
			get
			{
				// The terminator is counted as one character; the last line has none, so its two
				// end offsets are equal.
				return IsLastLine ? textRange.EndOffset : textRange.EndOffset + 1;
			}
		}

		/// <inheritdoc/>
		public int FirstNonWhitespaceCharacterOffset
		{
			get
			{
				int offset = textRange.StartOffset;
				// A line of only whitespace yields its end offset; a line "  x" starting at 10
				// yields 12.
				while (offset < textRange.EndOffset && char.IsWhiteSpace(buffer[offset]))
					offset++;
				return offset;
			}
		}

		/// <inheritdoc/>
		public int IndentAmount
		{
			get
			{
				return StringHelper.GetIndentAmount(Text, TabSize);
			}
		}

		/// <inheritdoc/>
		public int Index
		{
			get
			{
				return index;
			}
		}

		/// <inheritdoc/>
		public bool IsLastLine
		{
			get
			{
				// The line whose index equals the rope's LineCount is treated as the last one.
				return index == buffer.Rope.LineCount();
			}
		}

		/// <inheritdoc/>
		public int Length
		{
			get
			{
				return textRange.Length;
			}
		}

		/// <inheritdoc/>
		public ITextSnapshot Snapshot
		{
			get
			{
				return buffer;
			}
		}

		/// <inheritdoc/>
		public TextSnapshotRange SnapshotRange
		{
			get
			{
				return new TextSnapshotRange(buffer, textRange);
			}
		}

		/// <inheritdoc/>
		public int StartOffset
		{
			get
			{
				return textRange.StartOffset;
			}
		}

		/// <inheritdoc/>
		public string Text
		{
			get
			{
				return buffer.GetSubstring(textRange);
			}
		}

		/// <inheritdoc/>
		public TextRange TextRange
		{
			get
			{
				return textRange;
			}
		}

		/// <inheritdoc/>
		public TextRange TextRangeIncludingLineTerminator
		{
			get
			{
				return new TextRange(textRange.StartOffset, EndOffsetIncludingLineTerminator);
			}
		}

		private int TabSize
		{
			get
			{
				return buffer.Document != null ? buffer.Document.TabSize : 4;
			}
		}

		/// <inheritdoc/>
		public int GetIndentAmountBefore(int offset)
		{
			int tabSize = TabSize;
			int amount = 0;
			// Stops at the given offset or the line end, whichever comes first.
			for (int current = textRange.StartOffset; current < offset && current < textRange.EndOffset; current++)
			{
				// A tab moves to the next multiple of the tab size: with size 4, amounts 2 and 4
				// become 4 and 8; a tab size of zero or less counts a tab as one column.
				if (buffer[current] == '\t' && tabSize > 0)
					amount += tabSize - (amount % tabSize);
				else
					amount++;
			}
			return amount;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return Text;
		}
	}
}
