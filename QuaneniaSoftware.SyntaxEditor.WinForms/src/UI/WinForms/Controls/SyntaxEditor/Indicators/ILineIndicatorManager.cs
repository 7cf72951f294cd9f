using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators {

	/// <summary>
	/// Represents the manager of one kind of indicator that marks whole lines, such as bookmarks.
	/// </summary>
	/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
	/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
	public interface ILineIndicatorManager<TTagger, TTag> where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag {

		/// <summary>
		/// Adds an indicator with a new tag to a line.
		/// </summary>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>.</returns>
		TagVersionRange<TTag> Add(ITextSnapshotLine line);

		/// <summary>
		/// Adds an indicator to a line.
		/// </summary>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>.</returns>
		TagVersionRange<TTag> Add(ITextSnapshotLine line, TTag tag);

		/// <summary>
		/// Removes every indicator.
		/// </summary>
		void Clear();

		/// <summary>
		/// Gets the number of indicators.
		/// </summary>
		/// <value>The number of indicators.</value>
		int Count { get; }

		/// <summary>
		/// Finds the next indicator from a line on.
		/// </summary>
		/// <param name="startingLine">The line at which the search starts.</param>
		/// <param name="searchOptions">The <see cref="ITagSearchOptions{TTag}"/>.</param>
		/// <returns>The indicator found; or <see langword="null"/>.</returns>
		TagVersionRange<TTag> FindNext(ITextSnapshotLine startingLine, ITagSearchOptions<TTag> searchOptions);

		/// <summary>
		/// Returns every indicator.
		/// </summary>
		/// <returns>The indicators.</returns>
		IEnumerable<TagVersionRange<TTag>> GetInstances();

		/// <summary>
		/// Returns the indicators on a line.
		/// </summary>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <returns>The indicators.</returns>
		IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine line);

		/// <summary>
		/// Removes an indicator.
		/// </summary>
		/// <param name="tag">The indicator tag.</param>
		/// <returns><c>true</c> if the indicator was removed; otherwise, <c>false</c>.</returns>
		bool Remove(TTag tag);

		/// <summary>
		/// Removes the indicators that match a predicate.
		/// </summary>
		/// <param name="match">The predicate.</param>
		/// <returns>The number of indicators removed.</returns>
		int RemoveAll(Predicate<TagVersionRange<TTag>> match);

		/// <summary>
		/// Gets the range of an indicator tag.
		/// </summary>
		/// <param name="tag">The indicator tag.</param>
		/// <value>The indicator's <see cref="TagVersionRange{TTag}"/>; or <see langword="null"/> if the tag is not kept.</value>
		TagVersionRange<TTag> this[TTag tag] { get; }

		/// <summary>
		/// Removes the indicators from a line if it has any; otherwise adds one with a new tag.
		/// </summary>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <returns>The added indicator; or <see langword="null"/> if indicators were removed.</returns>
		TagVersionRange<TTag> Toggle(ITextSnapshotLine line);

		/// <summary>
		/// Removes the indicators from a line if it has any; otherwise adds one.
		/// </summary>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <param name="tag">The indicator tag to add.</param>
		/// <returns>The added indicator; or <see langword="null"/> if indicators were removed.</returns>
		TagVersionRange<TTag> Toggle(ITextSnapshotLine line, TTag tag);

	}

}
