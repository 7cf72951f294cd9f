using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides a capture made during a search. Its key is the number of its group, <c>0</c> for the whole match.
	/// </summary>
	public interface ISearchCapture : IKeyedObject
	{
		/// <summary>
		/// Gets the captured text.
		/// </summary>
		/// <value>The captured text.</value>
		string Text { get; }
	}
}
