namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation {
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents the base class for adornment managers that support intra-text adornments.
	/// </summary>
	/// <typeparam name="TView">The type of view supported by the manager.</typeparam>
	/// <typeparam name="TTag">The type of tag used by the manager.</typeparam>
	public abstract class IntraTextAdornmentManagerBase<TView, TTag> : AdornmentManagerBase<TView> where TView : ITextView where TTag : IIntraTextSpacerTag {

		/// <summary>
		/// Called when an intra-line adornment should be added.
		/// </summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason"/> that describes why the adornment is being added.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/>.</param>
		/// <param name="tagRange">A <typeparamref name="TTag"/> at a span.</param>
		/// <param name="bounds">The pixel bounds.</param>
		protected abstract void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<TTag> tagRange, TextBounds bounds);

		/// <summary>
		/// Initializes a new instance of the <see cref="IntraTextAdornmentManagerBase&lt;TView, TTag&gt;"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> supported by the adornment manager.</param>
		/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/> that defines the adornment layer managed by the manager.</param>
		protected IntraTextAdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition)
		:
			this(view, layerDefinition,true)
		{
		}
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IntraTextAdornmentManagerBase&lt;TView, TTag&gt;"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> supported by the adornment manager.</param>
		/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/> that defines the adornment layer managed by the manager.</param>
		/// <param name="isForLanguage"></param>
		protected IntraTextAdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition, bool isForLanguage) : base(view, layerDefinition, isForLanguage) {
			view.TextAreaLayout += this.OnTextAreaLayout;
		}


		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {

			//If removed, the adornments will leak...
			foreach(ITextViewLine viewLine in e.RemovedViewLines) {
				foreach(var tagRange in viewLine.GetIntraTextSpacerTags<TTag>()) {
					if (tagRange.Tag != null && tagRange.Tag.Key != null)
						this.AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ViewLineRemoved, this.AdornmentLayer.FindAdornments(tagRange.Tag.Key));
				}
			}

			//Translated..
			foreach (ITextViewLine viewLine in e.TranslatedViewLines) {
				foreach (var tagRange in viewLine.GetIntraTextSpacerTags<TTag>()) {
					if (tagRange.Tag != null && tagRange.Tag.Key != null) {
						// Every adornment under the key is moved by the same vertical offset as
						// its line.
						IAdornment[] adornments = this.AdornmentLayer.FindAdornments(tagRange.Tag.Key);
						for (var i = 0; i < adornments.Length; i++)
							adornments[i].Translate(horizontalOffset: 0, verticalOffset: viewLine.TranslationY);
					}
				}
			
			}

			foreach (ITextViewLine viewLine in e.AddedOrUpdatedViewLines) {
				foreach (var tagRange in viewLine.GetIntraTextSpacerTags<TTag>()) {
					if (tagRange.Tag != null && tagRange.Tag.Key != null) {
						// A spacer with empty bounds has no room on the line, so no adornment is
						// added for it.
						TextBounds textBounds = viewLine.GetIntraTextSpacerBounds(tagRange.Tag.Key);
						if (!textBounds.IsEmpty) {
							// The reason passed on lets the layer tell layout-driven additions
							// from others.
							this.AddAdornment(AdornmentChangeReason.ViewLineAddedOrUpdated, viewLine, tagRange, textBounds);
						}
					}
				}
			}
		}


		/// <summary>
		/// Called when this instance is closed.
		/// </summary>
		protected override void OnClosed() {
			var view = this.View;
			// Unsubscribing before base.OnClosed stops layout callbacks from reaching the manager
			// while it is torn down.
			view.TextAreaLayout -= this.OnTextAreaLayout;
			base.OnClosed();
		}
	}
}
