using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Wraps an <see cref="IIndicatorManager" /> to provide single text range indicator management of a specific <see cref="IIndicatorTag" /> type for a specific <see cref="ICollectionTagger{ITag}" />.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger.</typeparam>
	/// <typeparam name="TTag">The type of indicator tag.</typeparam>
	internal class SingleTextRangeIndicatorManagerByTag<TTagger, TTag> : ISingleTextRangeIndicatorManager<TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag>
		where TTag : IIndicatorTag, new()
	{

		/// <summary>
		/// Initializes a new instance of the SingleTextRangeIndicatorManagerByTag class.
		/// </summary>
		/// <param name="manager">The <see cref="IIndicatorManager" /> to wrap.</param>
		/// <exception cref="System.ArgumentNullException">If manager is null.</exception>
		public SingleTextRangeIndicatorManagerByTag(IIndicatorManager manager)
		{
			// Every member forwards to this manager, so it is required up front rather than
			// checked per call.
			if (manager == null)
				throw new ArgumentNullException(nameof(manager));

			this.indicatorManager = manager;
		}

		/// <summary>
		/// Gets the wrapped <see cref="IIndicatorManager" />.
		/// </summary>
		/// <value>The wrapped <see cref="IIndicatorManager" />.</value>
		internal IIndicatorManager IndicatorManager => this.indicatorManager;

		/// <summary>
		/// Clears all instances of the tag type contained in underlying indicator manager that has this instance applied.
		/// </summary>
		public void Clear()
		{
			this.indicatorManager.Clear<TTagger, TTag>();
		}

		/// <summary>
		/// Returns the first match in the underlying indicator manager.
		/// </summary>
		/// <returns>The first match, or <c>null</c> if a match was not found.</returns>
		public TagVersionRange<TTag> GetInstance()
		{
			// Only the first enumerated instance is returned; SetInstance keeps at most one, so
			// this is the single instance or null when empty.
			foreach (TagVersionRange<TTag> indicator in this.indicatorManager.GetInstances<TTagger, TTag>())
				return indicator;
			return null;
		}

		/// <summary>
		/// Sets the first match in the underlying indicator manager with the specified <see cref="ITextRange"/>.
		/// </summary>
		/// <param name="textRange">The <see cref="ITextRange" /> that the matching indicator will be set to.</param>
		/// <returns>The <see cref="TagVersionRange{T}" />.</returns>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange textRange)
		{
			// A default tag is created per call, so each SetInstance replaces the old indicator
			// with a new tag object.
			return this.SetInstance(textRange, new TTag());
		}

		/// <summary>
		/// Sets a specific indicator tag matching the underlying indicator manager's tag.
		/// </summary>
		/// <param name="textRange">The <see cref="ITextRange" /> that the matching indicator will be set to.</param>
		/// <param name="tag">The tag.</param>
		/// <returns>The <see cref="TagVersionRange{T}" />.</returns>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange textRange, TTag tag)
		{
			// Clearing first is what keeps this a single-range manager: without it, Add would
			// leave the previous range in place next to the new one.
			this.Clear();
			return this.indicatorManager.Add<TTagger, TTag>(textRange, tag);
		}

		/// <summary>
		/// Gets the <see cref="TagVersionRange{TTag}" /> at a specific indicator tag.
		/// </summary>
		/// <value>The <see cref="TagVersionRange{TTag}" /> at a specific indicator tag.</value>
		public TagVersionRange<TTag> this[TTag tag] => this.indicatorManager.GetInstance<TTagger, TTag>(tag);

		#region Private Fields

		private IIndicatorManager indicatorManager;

		#endregion

	}

}
