namespace QuaneniaSoftware.Text.Tagging
{
	/// <summary>
	/// Provides the requirements for a tag that classifies a range of text.
	/// </summary>
	public interface IClassificationTag : ITag
	{
		/// <summary>
		/// Gets the classification type of the range.
		/// </summary>
		IClassificationType ClassificationType { get; }
	}
}
