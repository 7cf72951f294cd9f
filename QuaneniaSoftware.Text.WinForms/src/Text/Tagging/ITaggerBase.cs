namespace QuaneniaSoftware.Text.Tagging
{
	using System;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements that every tagger meets, whatever its tag type.
	/// </summary>
	public interface ITaggerBase : IOrderable
	{
		/// <summary>
		/// Occurs when the tagger is closed.
		/// </summary>
		event EventHandler Closed;

		/// <summary>
		/// Occurs when the tags of a range of text have changed.
		/// </summary>
		event EventHandler<TagsChangedEventArgs> TagsChanged;

		/// <summary>
		/// Notifies the tagger that it has been attached to a tag aggregator.
		/// </summary>
		/// <param name="tagAggregator">The <see cref="ITagAggregatorBase"/> attached to.</param>
		void NotifyTagAggregatorAttached(ITagAggregatorBase tagAggregator);

		/// <summary>
		/// Notifies the tagger that it has been detached from a tag aggregator.
		/// </summary>
		/// <param name="tagAggregator">The <see cref="ITagAggregatorBase"/> detached from.</param>
		void NotifyTagAggregatorDetached(ITagAggregatorBase tagAggregator);
	}
}
