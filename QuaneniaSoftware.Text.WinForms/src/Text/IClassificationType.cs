using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a kind of text, such as a keyword or a comment, that is highlighted in one style.
	/// </summary>
	public interface IClassificationType : IKeyedObject
	{
		/// <summary>
		/// Gets the description shown for the classification type.
		/// </summary>
		string Description { get; }
	}
}
