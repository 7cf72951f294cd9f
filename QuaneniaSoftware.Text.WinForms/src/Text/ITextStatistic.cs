using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides one measured quantity of a text, such as its number of words.
	/// </summary>
	public interface ITextStatistic : IKeyedObject
	{
		/// <summary>
		/// Gets the description of the statistic.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets the value formatted as text.
		/// </summary>
		string StringValue { get; }

		/// <summary>
		/// Gets the value.
		/// </summary>
		object Value { get; }
	}
}
