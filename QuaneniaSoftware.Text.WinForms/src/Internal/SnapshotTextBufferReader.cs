namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;

	/// <summary>
	/// Reads the characters of a text snapshot in place, with positions from the snapshot's lines, so that lexing a
	/// range of a large document costs no copy of its text and no scan from its start.
	/// </summary>
	internal class SnapshotTextBufferReader : ITextBufferReader
	{
		private int offset;
		private Stack<int> savedOffsets = new Stack<int>();
		private ITextSnapshot snapshot;

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapshotTextBufferReader"/> class.
		/// </summary>
		/// <param name="snapshot">The snapshot to read.</param>
		/// <param name="offset">The offset at which to start.</param>
		public SnapshotTextBufferReader(ITextSnapshot snapshot, int offset)
		{
			this.snapshot = snapshot ?? throw new ArgumentNullException("snapshot");
			this.Offset = offset;
		}

		/// <inheritdoc/>
		public bool IsAtEnd
			=> this.offset >= this.snapshot.Length;

		/// <inheritdoc/>
		public bool IsAtStart
			=> this.offset <= 0;

		/// <inheritdoc/>
		public int Length
			=> this.snapshot.Length;

		/// <inheritdoc/>
		public int Offset
		{
			get => this.offset;
			set => this.offset = Math.Max(0, Math.Min(this.snapshot.Length, value));
		}

		/// <inheritdoc/>
		public int OffsetDelta
			=> 0;

		/// <inheritdoc/>
		public TextPosition Position
			=> this.snapshot.OffsetToPosition(this.offset);

		/// <inheritdoc/>
		public string GetSubstring(int offset, int length)
			=> this.snapshot.GetSubstring(new TextRange(offset, offset + length));

		/// <inheritdoc/>
		public char Peek()
			=> this.IsAtEnd ? '\0' : this.snapshot[this.offset];

		/// <inheritdoc/>
		public char PeekReverse()
			=> this.IsAtStart ? '\0' : this.snapshot[this.offset - 1];

		/// <inheritdoc/>
		public void Pop()
			=> this.offset = this.savedOffsets.Pop();

		/// <inheritdoc/>
		public void Push()
			=> this.savedOffsets.Push(this.offset);

		/// <inheritdoc/>
		public char Read()
			=> this.IsAtEnd ? '\0' : this.snapshot[this.offset++];

		/// <inheritdoc/>
		public char ReadReverse()
			=> this.IsAtStart ? '\0' : this.snapshot[--this.offset];

		/// <inheritdoc/>
		public bool ReadThrough(char character, int endOffset)
		{
			int end = Math.Min(endOffset, this.snapshot.Length);
			while (this.offset < end)
			{
				if (this.snapshot[this.offset++] == character)
					return true;
			}
			return false;
		}
	}
}
