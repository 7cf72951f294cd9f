namespace QuaneniaSoftware.Internal {
	
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
	using System;
	
	/// <summary>
	/// Encapsulates an indicator manager for a single text range.
	/// </summary>
	/// <exclude />
	internal class SingleTextRangeIndicatorManager<TTagger, TTag> : ISingleTextRangeIndicatorManager<TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag> 
		where TTag : IIndicatorTag, new() {
		
		private IIndicatorManager manager;
		
		public SingleTextRangeIndicatorManager(IIndicatorManager manager) {
			// A null manager is rejected up front so that later members can forward to it
			// directly.
			if (manager == null) {
				throw new ArgumentNullException("manager");
			}
			this.manager = manager;
		}
		
		/// <summary>
		/// Gets the indicator manager.
		/// </summary>
		/// <exclude />
		internal IIndicatorManager Manager {
			get {
				return this.manager;
			}
		}
		
		/// <summary>
		/// Clears the instance.
		/// </summary>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public void Clear() {
			// Clearing removes every instance of this tag type, which is how the single-instance
			// rule is kept.
			this.manager.Clear<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>A <see cref="TagVersionRange{T}" />.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> GetInstance() {
			// The manager may hold several instances; only the first one enumerated is returned,
			// and null is returned when there are none.
			foreach (TagVersionRange<TTag> instance in this.manager.GetInstances<TTagger, TTag>()) {
				return instance;
			}
			return null;
		}
		
		/// <summary>
		/// Sets or adds the specified instance within the specified text range.
		/// </summary>
		/// <param name="textRange">The desired text range.</param>
		/// <returns>The indicator.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange textRange) {
			// A new default tag is created each time the instance is set.
			return this.SetInstance(textRange, new TTag());
		}
		
		/// <summary>
		/// Sets or adds the specified instance within the specified text range.
		/// </summary>
		/// <param name="textRange">The desired text range.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange textRange, TTag tag) {
			// Clearing first keeps at most one instance of this tag type; without it each call
			// would add another range and GetInstance would return an arbitrary one.
			this.Clear();
			return this.manager.Add<TTagger, TTag>(textRange, tag);
		}
		
		/// <summary>
		/// Gets an instance range for the specified tag.
		/// </summary>
		public TagVersionRange<TTag> this[TTag tag] {
			get {
				// The range is looked up by tag instance through the shared manager.
				return this.manager.GetInstance<TTagger, TTag>(tag);
			}
		}
	}
}
