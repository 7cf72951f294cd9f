namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents one operation of a text change: text deleted at an offset and text inserted there. The offsets are in
	/// the text as the earlier operations of the change leave it.
	/// </summary>
	public class TextChangeOperation : TextChangeRangedOperation, ITextChangeOperation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextChangeOperation"/> class.
		/// </summary>
		/// <param name="startOffset">The offset where the operation starts.</param>
		/// <param name="deletionLength">The number of characters deleted.</param>
		/// <param name="insertedText">The text inserted.</param>
		public TextChangeOperation(int startOffset, int deletionLength, string insertedText)
			: base(startOffset, deletionLength, (insertedText ?? string.Empty).Length)
		{
			this.InsertedText = insertedText ?? string.Empty;
		}

		/// <inheritdoc/>
		public string DeletedText { get; internal set; }

		/// <inheritdoc/>
		public TextPosition DeletionEndPosition { get; internal set; }

		/// <inheritdoc/>
		public string InsertedText { get; private set; }

		/// <inheritdoc/>
		public bool IsTextReplacement
		{
			get
			{
				return DeletionLength > 0 && InsertionLength > 0;
			}
		}

		/// <inheritdoc/>
		public int LinesDelta
		{
			get
			{
				return LinesInserted - LinesDeleted;
			}
		}

		/// <inheritdoc/>
		public int LinesDeleted
		{
			get
			{
				return CountLineBreaks(DeletedText);
			}
		}

		/// <inheritdoc/>
		public int LinesInserted
		{
			get
			{
				return CountLineBreaks(InsertedText);
			}
		}

		/// <inheritdoc/>
		public TextPosition StartPosition { get; internal set; }

		private static int CountLineBreaks(string text)
		{
			int count = 0;
			if (text != null)
			{
				foreach (char character in text)
				{
					if (character == '\n')
						count++;
				}
			}
			return count;
		}
	}
}
