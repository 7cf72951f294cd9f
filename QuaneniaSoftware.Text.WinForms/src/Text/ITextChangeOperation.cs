namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides one operation of a text change: text deleted at an offset and text inserted there.
	/// </summary>
	public interface ITextChangeOperation : ITextChangeRangedOperation
	{
		/// <summary>
		/// Gets the position after the deleted text, in the text before the operation.
		/// </summary>
		TextPosition DeletionEndPosition { get; }

		/// <summary>
		/// Gets the text deleted.
		/// </summary>
		string DeletedText { get; }

		/// <summary>
		/// Gets the text inserted.
		/// </summary>
		string InsertedText { get; }

		/// <summary>
		/// Gets whether the operation replaces text that was there by other text.
		/// </summary>
		bool IsTextReplacement { get; }

		/// <summary>
		/// Gets the number of line breaks inserted less the number deleted.
		/// </summary>
		int LinesDelta { get; }

		/// <summary>
		/// Gets the number of line breaks deleted.
		/// </summary>
		int LinesDeleted { get; }

		/// <summary>
		/// Gets the number of line breaks inserted.
		/// </summary>
		int LinesInserted { get; }

		/// <summary>
		/// Gets the position where the operation starts.
		/// </summary>
		TextPosition StartPosition { get; }
	}
}
