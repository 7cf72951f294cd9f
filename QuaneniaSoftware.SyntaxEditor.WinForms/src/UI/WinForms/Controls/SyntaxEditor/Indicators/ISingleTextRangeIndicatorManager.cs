using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators {

	/// <summary>
	/// Represents the manager of a kind of indicator of which a document has one at most, such as the current statement.
	/// </summary>
	/// <typeparam name="TTagger">The type of the tagger that keeps the indicator.</typeparam>
	/// <typeparam name="TTag">The type of the indicator tag.</typeparam>
	public interface ISingleTextRangeIndicatorManager<TTagger, TTag> where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag {

		/// <summary>
		/// Removes the indicator.
		/// </summary>
		void Clear();

		/// <summary>
		/// Returns the indicator.
		/// </summary>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>; or <see langword="null"/> if there is none.</returns>
		TagVersionRange<TTag> GetInstance();

		/// <summary>
		/// Puts the indicator, with a new tag, on a range of text.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>.</returns>
		TagVersionRange<TTag> SetInstance(TextSnapshotRange snapshotRange);

		/// <summary>
		/// Puts the indicator on a range of text.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator's <see cref="TagVersionRange{TTag}"/>.</returns>
		TagVersionRange<TTag> SetInstance(TextSnapshotRange snapshotRange, TTag tag);

		/// <summary>
		/// Gets the range of an indicator tag.
		/// </summary>
		/// <param name="tag">The indicator tag.</param>
		/// <value>The indicator's <see cref="TagVersionRange{TTag}"/>; or <see langword="null"/> if the tag is not kept.</value>
		TagVersionRange<TTag> this[TTag tag] { get; }

	}

}
