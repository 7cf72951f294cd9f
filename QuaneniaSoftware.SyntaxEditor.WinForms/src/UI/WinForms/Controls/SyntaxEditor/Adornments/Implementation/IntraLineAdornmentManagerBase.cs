namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation {
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents the base class for adornment managers that support intra-line adornments.
	/// </summary>
	/// <typeparam name="TView">The type of view supported by the manager.</typeparam>
	/// <typeparam name="TTag">The type of tag used by the manager.</typeparam>
	public abstract class IntraLineAdornmentManagerBase<TView, TTag> : AdornmentManagerBase<TView> where TView : ITextView where TTag : IIntraLineSpacerTag {

		/// <summary>
		/// Called when an intra-line adornment should be added.
		/// </summary>
		/// <param name="viewLine">The <see cref="ITextViewLine"/>.</param>
		/// <param name="tagRange">A <typeparamref name="TTag"/> at a span.</param>
		protected abstract void AddAdornment(ITextViewLine viewLine, TagSnapshotRange<TTag> tagRange);

		/// <summary>
		/// Initializes a new instance of the <see cref="IntraLineAdornmentManagerBase&lt;TView, TTag&gt;"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> supported by the adornment manager.</param>
		/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/> that defines the adornment layer managed by the manager.</param>
		protected IntraLineAdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition)
		:
			this(view, layerDefinition,true)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IntraLineAdornmentManagerBase&lt;TView, TTag&gt;"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> supported by the adornment manager.</param>
		/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/> that defines the adornment layer managed by the manager.</param>
		/// <param name="isForLanguage"></param>
		protected IntraLineAdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition, bool isForLanguage) : base(view, layerDefinition, isForLanguage) {
			view.TextAreaLayout += this.OnTextAreaLayout;
		}


		/// <summary>
		/// The order matters: adornments of removed lines go first, then shifted lines are moved,
		/// then added or updated lines get fresh adornments, so a line that is both removed and
		/// re-added does not keep its old adornment.
		/// </summary>
		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			foreach (var viewLine in e.RemovedViewLines) {
				foreach (var tagRange in viewLine.GetIntraLineSpacerTags<TTag>()) {
					// Adornments are found by the tag key, so a tag without a key has no adornment
					// to find or remove.
					if (tagRange.Tag != null && tagRange.Tag.Key != null)
						AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ViewLineRemoved, AdornmentLayer.FindAdornments(tagRange.Tag.Key));
				}
			}

			foreach(ITextViewLine viewLine in e.TranslatedViewLines) {
				foreach(var tagRange in viewLine.GetIntraLineSpacerTags<TTag>()) {
					if(tagRange.Tag != null && tagRange.Tag.Key != null) {
						IAdornment[] adornments = AdornmentLayer.FindAdornments(tagRange.Tag.Key);
						for (var i = 0; i < adornments.Length; i++)
							adornments[i].Translate(horizontalOffset: 0, verticalOffset: viewLine.TranslationY);
					}
				}
			}

			foreach (var viewLine in e.AddedOrUpdatedViewLines)
				foreach (var tagRange in viewLine.GetIntraLineSpacerTags<TTag>())
					if (tagRange.Tag != null && tagRange.Tag.Key != null) 
						AddAdornment(viewLine, tagRange);
		}


		/// <summary>
		/// Called when this instance is closed.
		/// </summary>
		protected override void OnClosed() {
			// Detaches the handler added in the constructor, so a closed manager no longer
			// receives layout events from the view.
			this.View.TextAreaLayout -= this.OnTextAreaLayout;
			base.OnClosed();
		}
	}
}
