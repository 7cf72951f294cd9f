namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

	/// <summary>
	/// Represents a wrapper to an <see cref="IIndicatorManager"/> that provides typed access to a single text range indicator.
	/// </summary>
	/// <typeparam name="TCollectionTagger">The type of <see cref="ICollectionTagger{T}"/> that manages the tag collection.</typeparam>
	/// <typeparam name="TTag">The type of tag managed by the instance.</typeparam>
	internal class SingleTextRangeIndicatorManager <TCollectionTagger, TTag> : ISingleTextRangeIndicatorManager <TCollectionTagger, TTag>
		where TCollectionTagger : class, ICollectionTagger <TTag>
		where TTag : IIndicatorTag, new()
	{
		private IIndicatorManager manager;

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleTextRangeIndicatorManager{TCollectionTagger, TTag}"/> class.
		/// </summary>
		/// <param name="manager">A manager that provides a common interface for tag operations.</param>
		/// <exception cref="ArgumentNullException"><paramref name="manager"/> is <see langword="null"/>.</exception>
		public SingleTextRangeIndicatorManager(IIndicatorManager manager)
		{
			// Runs before the null check, so it executes even when construction then throws.
			RuntimeInitializer.Initialize();
			// A null manager is rejected so the forwarding members never need to check it.
			if (manager == null)
				throw new ArgumentNullException(EncodedStrings.Get(218948));

			this.manager = manager;
		}

		/// <summary>
		/// Gets the single instance of the manager available, if any exists; or <see langword="null"/>.
		/// </summary>
		/// <value>The single instance of the manager available, if any exists; or <see langword="null"/>.</value>
		public TagVersionRange <TTag> GetInstance()
		{
			IEnumerable <TagVersionRange <TTag>> tagInstances = this.manager.GetInstances <TCollectionTagger, TTag>();
			
			// Returns the first instance only; if more than one exists, the rest are ignored.
			foreach (TagVersionRange <TTag> instance in tagInstances)
			{
				return instance;
			}
			
			// An empty collection yields null rather than throwing.
			return null;
		}

		/// <summary>
		/// Sets the single instance of the manager.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> to use for the indicator.</param>
		/// <returns>The newly set instance.</returns>
		public TagVersionRange <TTag> SetInstance(TextSnapshotRange snapshotRange)
		{
			// Each call uses a fresh default tag instance.
			return this.SetInstance(snapshotRange, new TTag());
		}

		/// <summary>
		/// Sets the single instance of the manager.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> to use for the indicator.</param>
		/// <param name="tag">The tag to use for the indicator.</param> 
		/// <returns>The newly set instance.</returns>
		public TagVersionRange <TTag> SetInstance(TextSnapshotRange snapshotRange, TTag tag)
		{
			// Clearing first keeps at most one instance of this tag type; without it each call
			// would add another range.
			this.Clear();
			
			return this.manager.Add <TCollectionTagger, TTag>(snapshotRange, tag);
		}

		/// <summary>
		/// Removes the instance, if any.
		/// </summary>
		public void Clear()
		{
			this.manager.Clear <TCollectionTagger, TTag>();
		}

		/// <summary>
		/// Returns the tag instance for the specified tag; otherwise, <see langword="null"/>.
		/// </summary>
		/// <param name="tag">The tag whose instance is to be returned.</param>
		/// <returns>The tag instance for the specified tag; otherwise, <see langword="null"/>.</returns>
		public TagVersionRange <TTag> this[TTag tag] {
			// Indexed by tag object; a tag replaced by a later SetInstance no longer has an
			// instance.
			get { return this.manager.GetInstance <TCollectionTagger, TTag>(tag); }
		}

		/// <summary>
		/// Returns the underyling <see cref="IIndicatorManager"/>.
		/// </summary>
		/// <value>The underyling <see cref="IIndicatorManager"/> for the instance.</value>
		internal IIndicatorManager Manager {
			get { return this.manager; }
		}
	}
}
