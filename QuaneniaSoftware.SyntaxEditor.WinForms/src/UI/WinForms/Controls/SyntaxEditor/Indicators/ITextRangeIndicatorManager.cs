using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators {

	/// <summary>
	/// Represents the manager of one kind of indicator that marks ranges of text, such as breakpoints.
	/// </summary>
	/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
	/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
	public interface ITextRangeIndicatorManager<TTagger, TTag> where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag {

		/// <summary>
		/// Adds an indicator with a new tag to a range of text.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>.</returns>
		TagVersionRange<TTag> Add(TextSnapshotRange snapshotRange);

		/// <summary>
		/// Adds an indicator to a range of text.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>.</returns>
		TagVersionRange<TTag> Add(TextSnapshotRange snapshotRange, TTag tag);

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
		/// Finds the next indicator from an offset on.
		/// </summary>
		/// <param name="startingOffset">The offset at which the search starts.</param>
		/// <param name="searchOptions">The <see cref="ITagSearchOptions{TTag}"/>.</param>
		/// <returns>The indicator found; or <see langword="null"/>.</returns>
		TagVersionRange<TTag> FindNext(TextSnapshotOffset startingOffset, ITagSearchOptions<TTag> searchOptions);

		/// <summary>
		/// Returns every indicator.
		/// </summary>
		/// <returns>The indicators.</returns>
		IEnumerable<TagVersionRange<TTag>> GetInstances();

		/// <summary>
		/// Returns the indicators within a range of text.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <returns>The indicators.</returns>
		IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange snapshotRange);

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
		/// Removes the indicators from a range of text if it has any; otherwise adds one with a new tag.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <returns>The added indicator; or <see langword="null"/> if indicators were removed.</returns>
		TagVersionRange<TTag> Toggle(TextSnapshotRange snapshotRange);

		/// <summary>
		/// Removes the indicators from a range of text if it has any; otherwise adds one.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <param name="tag">The indicator tag to add.</param>
		/// <returns>The added indicator; or <see langword="null"/> if indicators were removed.</returns>
		TagVersionRange<TTag> Toggle(TextSnapshotRange snapshotRange, TTag tag);

	}

}
