namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the commenting and uncommenting of lines for a syntax language.
	/// </summary>
	public interface ILineCommenter
	{
		/// <summary>
		/// Comments the lines of the ranges.
		/// </summary>
		/// <returns><c>true</c> if the text changed.</returns>
		bool Comment(ITextSnapshot snapshot, ITextPositionRangeCollection selectionPositionRanges, ITextChangeOptions options);

		/// <summary>
		/// Uncomments the lines of the ranges.
		/// </summary>
		/// <returns><c>true</c> if the text changed.</returns>
		bool Uncomment(ITextSnapshot snapshot, ITextPositionRangeCollection selectionPositionRanges, ITextChangeOptions options);
	}
}
