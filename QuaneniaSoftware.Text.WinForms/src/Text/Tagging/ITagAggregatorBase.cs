namespace QuaneniaSoftware.Text.Tagging
{
	using System;

	/// <summary>
	/// Provides the requirements that every tag aggregator meets, whatever its tag type.
	/// </summary>
	public interface ITagAggregatorBase : IDisposable
	{
		/// <summary>
		/// Occurs when the tags of a range of text have changed in any of the aggregated taggers.
		/// </summary>
		event EventHandler<TagsChangedEventArgs> TagsChanged;
	}
}
