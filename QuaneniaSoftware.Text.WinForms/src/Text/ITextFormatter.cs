namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the formatting of text for a syntax language.
	/// </summary>
	public interface ITextFormatter
	{
		/// <summary>
		/// Formats the text of the ranges, or of the document, as the mode says.
		/// </summary>
		void Format(ITextSnapshot snapshot, ITextPositionRangeCollection selectionPositionRanges, TextFormatMode mode);
	}
}
