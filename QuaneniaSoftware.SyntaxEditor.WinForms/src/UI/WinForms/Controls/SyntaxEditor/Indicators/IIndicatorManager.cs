using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators {

	/// <summary>
	/// Represents the manager of the indicators of a document (bookmarks, breakpoints, the current statement and others),
	/// each kind kept by a tagger of the document.
	/// </summary>
	public interface IIndicatorManager {

		/// <summary>
		/// Adds an indicator to a line.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>; or <see langword="null"/> if the document has no language.</returns>
		TagVersionRange<TTag> Add<TTagger, TTag>(ITextSnapshotLine line, TTag tag) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Adds an indicator to a range of text.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>; or <see langword="null"/> if the document has no language.</returns>
		TagVersionRange<TTag> Add<TTagger, TTag>(TextSnapshotRange snapshotRange, TTag tag) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Gets the manager of the document's bookmarks.
		/// </summary>
		/// <value>An <see cref="IBookmarkIndicatorManager"/>.</value>
		IBookmarkIndicatorManager Bookmarks { get; }

		/// <summary>
		/// Gets the manager of the document's breakpoints.
		/// </summary>
		/// <value>An <see cref="IBreakpointIndicatorManager"/>.</value>
		IBreakpointIndicatorManager Breakpoints { get; }

		/// <summary>
		/// Removes every indicator of a kind.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		void Clear<TTagger, TTag>() where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Gets the manager of the document's current statement.
		/// </summary>
		/// <value>An <see cref="ICurrentStatementIndicatorManager"/>.</value>
		ICurrentStatementIndicatorManager CurrentStatement { get; }

		/// <summary>
		/// Gets the document whose indicators are managed.
		/// </summary>
		/// <value>The <see cref="IEditorDocument"/>.</value>
		IEditorDocument Document { get; }

		/// <summary>
		/// Finds the next indicator of a kind from a line on.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="startingLine">The line at which the search starts.</param>
		/// <param name="searchOptions">The <see cref="ITagSearchOptions{TTag}"/>.</param>
		/// <returns>The indicator found; or <see langword="null"/>.</returns>
		TagVersionRange<TTag> FindNext<TTagger, TTag>(ITextSnapshotLine startingLine, ITagSearchOptions<TTag> searchOptions) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Finds the next indicator of a kind from an offset on.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="startingOffset">The offset at which the search starts.</param>
		/// <param name="searchOptions">The <see cref="ITagSearchOptions{TTag}"/>.</param>
		/// <returns>The indicator found; or <see langword="null"/>.</returns>
		TagVersionRange<TTag> FindNext<TTagger, TTag>(TextSnapshotOffset startingOffset, ITagSearchOptions<TTag> searchOptions) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Returns the number of indicators of a kind.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <returns>The number of indicators.</returns>
		int GetCount<TTagger, TTag>() where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Returns the range of an indicator tag.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>; or <see langword="null"/> if the tag is not kept.</returns>
		TagVersionRange<TTag> GetInstance<TTagger, TTag>(TTag tag) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Returns every indicator of a kind.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <returns>The indicators.</returns>
		IEnumerable<TagVersionRange<TTag>> GetInstances<TTagger, TTag>() where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Returns the indicators of a kind on a line.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <returns>The indicators.</returns>
		IEnumerable<TagVersionRange<TTag>> GetInstances<TTagger, TTag>(ITextSnapshotLine line) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Returns the indicators of a kind within a range of text.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <returns>The indicators.</returns>
		IEnumerable<TagVersionRange<TTag>> GetInstances<TTagger, TTag>(TextSnapshotRange snapshotRange) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Removes an indicator.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="tag">The indicator tag.</param>
		/// <returns><c>true</c> if the indicator was removed; otherwise, <c>false</c>.</returns>
		bool Remove<TTagger, TTag>(TTag tag) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Removes the indicators of a kind that match a predicate.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="match">The predicate.</param>
		/// <returns>The number of indicators removed.</returns>
		int RemoveAll<TTagger, TTag>(Predicate<TagVersionRange<TTag>> match) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Removes the indicators of a kind from a line if it has any; otherwise adds one.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="line">The <see cref="ITextSnapshotLine"/>.</param>
		/// <param name="tag">The indicator tag to add.</param>
		/// <returns>The added indicator; or <see langword="null"/> if indicators were removed.</returns>
		TagVersionRange<TTag> Toggle<TTagger, TTag>(ITextSnapshotLine line, TTag tag) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

		/// <summary>
		/// Removes the indicators of a kind from a range of text if it has any; otherwise adds one.
		/// </summary>
		/// <typeparam name="TTagger">The type of the tagger that keeps the indicators.</typeparam>
		/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <param name="tag">The indicator tag to add.</param>
		/// <returns>The added indicator; or <see langword="null"/> if indicators were removed.</returns>
		TagVersionRange<TTag> Toggle<TTagger, TTag>(TextSnapshotRange snapshotRange, TTag tag) where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag;

	}

}
