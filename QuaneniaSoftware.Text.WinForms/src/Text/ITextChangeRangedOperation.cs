namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the offsets of one operation of a text change.
	/// </summary>
	public interface ITextChangeRangedOperation
	{
		/// <summary>
		/// Gets the offset after the deleted text, in the text before the operation.
		/// </summary>
		int DeletionEndOffset { get; }

		/// <summary>
		/// Gets the number of characters deleted.
		/// </summary>
		int DeletionLength { get; }

		/// <summary>
		/// Gets the offset after the inserted text, in the text after the operation.
		/// </summary>
		int InsertionEndOffset { get; }

		/// <summary>
		/// Gets the number of characters inserted.
		/// </summary>
		int InsertionLength { get; }

		/// <summary>
		/// Gets the number of characters inserted less the number deleted.
		/// </summary>
		int LengthDelta { get; }

		/// <summary>
		/// Gets the offset where the operation starts.
		/// </summary>
		int StartOffset { get; }
	}
}
