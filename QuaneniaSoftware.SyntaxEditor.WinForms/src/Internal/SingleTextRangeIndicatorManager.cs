using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a tagger that allows for the storage, retrieval, and management of a single text range indicator.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger to manage.</typeparam>
	/// <typeparam name="TTag">The type of tag.</typeparam>
	/// <threadsafety static="true" instance="true" />
	internal class SingleTextRangeIndicatorManager<TTagger, TTag> : ISingleTextRangeIndicatorManager<TTagger, TTag> where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag, new()
	{
		/// <summary>
		/// All calls are forwarded to this shared manager, keyed by the TTagger and TTag type
		/// arguments, so this class keeps no tag state of its own.
		/// </summary>
		private IIndicatorManager manager;

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleTextRangeIndicatorManager{TTagger, TTag}"/> class.
		/// </summary>
		/// <param name="tagger">The <see cref="IIndicatorManager"/> to use for storing indicator information.</param>
		/// <exception cref="ArgumentNullException"><i>tagger</i> is <see langword="null"/>.</exception>
		public SingleTextRangeIndicatorManager(IIndicatorManager tagger)
		{
			// The null check happens before assignment, so a constructed instance never holds a
			// null manager and later calls need no null guard.
			if (tagger == null)
			{
				throw new ArgumentNullException("tagger");
			}
			this.manager = tagger;
		}

		/// <summary>
		/// Gets the <see cref="IIndicatorManager"/> used for storing indicator information.
		/// </summary>
		/// <value>The <see cref="IIndicatorManager"/> used for storing indicator information.</value>
		internal IIndicatorManager GetIndicatorManager()
		{
			return this.manager;
		}

		/// <summary>
		/// Clears the instance.
		/// </summary>
		public void Clear()
		{
			this.manager.Clear<TTagger, TTag>();
		}

		/// <summary>
		/// Returns the instance; or <see langword="null"/> if there is no instance.
		/// </summary>
		/// <returns>The instance; or <see langword="null"/> if there if no instance.</returns>
		public TagVersionRange<TTag> GetInstance()
		{
			// Only the first instance enumerated is returned; if more than one exists under this
			// tagger and tag type, the rest are ignored here.
			foreach (TagVersionRange<TTag> range in this.manager.GetInstances<TTagger, TTag>())
			{
				return range;
			}
			// An empty enumeration yields null rather than throwing, so callers must check the
			// result.
			return null;
		}

		/// <summary>
		/// Sets the range of the instance.
		/// </summary>
		/// <param name="range">The new span of the instance.</param>
		/// <returns>
		/// A <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the tag range in terms of the snapshot
		/// in one or more historical versions; or <see langword="null"/> if the tag falls outside the range of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange range)
		{
			// A fresh default tag is created on every call, so two calls never share one tag
			// instance.
			return SetInstance(range, new TTag());
		}

		/// <summary>
		/// Sets the range of the instance.
		/// </summary>
		/// <param name="range">The new span of the instance.</param>
		/// <param name="tag">The tag.</param>
		/// <returns>
		/// A <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the tag range in terms of the snapshot
		/// in one or more historical versions; or <see langword="null"/> if the tag falls outside the range of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange range, TTag tag)
		{
			// Clear the instance
			this.Clear();

			// Add the instance back
			return this.manager.Add<TTagger, TTag>(range, tag);
		}

		/// <summary>
		/// Gets an indexer that allows access to the first instance found that matches the specified tag in zero or more historical versions.
		/// </summary>
		/// <value>The first instance found that matches the specified tag in zero or more historical tagger versions.</value>
		/// <remarks>This indexer looks for more than instance of the tag starting at the specified version, which is compared using the tag's Equals method.</remarks>
		public TagVersionRange<TTag> this[TTag tag]
		{
			// Lookup goes by the tag's equality, so a tag that only equals a stored one still
			// finds it.
			get { return this.manager.GetInstance<TTagger, TTag>(tag); }
		}
	}
}
