namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides an object that covers a <see cref="Text.TextRange"/>.
	/// </summary>
	public interface ITextRangeProvider
	{
		/// <summary>
		/// Gets or sets the range the object covers.
		/// </summary>
		TextRange TextRange { get; set; }
	}
}
