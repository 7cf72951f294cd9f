namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation {
	using System;
	using System.Linq;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;

	/// <summary>
	/// Represents the base class for adornment managers that decorate the text of tagged ranges, such as squiggle lines and
	/// delimiter highlights: each visible view line gets an adornment for the text of each tag on it.
	/// </summary>
	/// <typeparam name="TView">The type of view supported by the manager.</typeparam>
	/// <typeparam name="TTag">The type of tag used by the manager.</typeparam>
	public abstract class DecorationAdornmentManagerBase<TView, TTag> : AdornmentManagerBase<TView> where TView : ITextView where TTag : ITag {

		private ITagAggregator<TTag> tagAggregator;

		/// <summary>
		/// Initializes a new instance of the <see cref="DecorationAdornmentManagerBase&lt;TView, TTag&gt;"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> supported by the adornment manager.</param>
		/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/> that defines the adornment layer managed by the manager.</param>
		/// <param name="isForLanguage">Whether the manager is a service of the document's language.</param>
		protected DecorationAdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition, bool isForLanguage) : base(view, layerDefinition, isForLanguage) {
			this.CreateTagAggregator();
			view.TextAreaLayout += this.OnTextAreaLayout;
			view.SyntaxEditor.DocumentChanged += this.OnSyntaxEditorDocumentChanged;
		}

		/// <summary>
		/// Makes the aggregator of the tags of the editor's document.
		/// </summary>
		private void CreateTagAggregator() {
			if (tagAggregator != null) {
				tagAggregator.TagsChanged -= this.OnTagsChanged;
				tagAggregator.Dispose();
			}
			tagAggregator = this.View.CreateTagAggregator<TTag>();
			if (tagAggregator != null)
				tagAggregator.TagsChanged += this.OnTagsChanged;
		}

		private void OnSyntaxEditorDocumentChanged(object sender, EditorDocumentChangedEventArgs e) {
			this.CreateTagAggregator();
		}

		/// <summary>
		/// Called when an adornment should be added for the text of a tag on a view line.
		/// </summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason"/> that describes why the adornment is being added.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/>.</param>
		/// <param name="tagRange">A <typeparamref name="TTag"/> at a span.</param>
		/// <param name="bounds">The pixel bounds of the tagged text on the line.</param>
		protected abstract void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<TTag> tagRange, TextBounds bounds);

		private void AddAdornments(AdornmentChangeReason reason, ITextViewLine viewLine) {
			if (!this.IsActive || (tagAggregator == null))
				return;
			TextSnapshotRange lineRange = viewLine.SnapshotRange;
			// The tags are asked for with the line's terminator, so that a tag on the line break, such as a parse error
			// there, decorates the line's end.
			foreach (TagSnapshotRange<TTag> tagRange in tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(viewLine.SnapshotRangeIncludingLineTerminator), this.View).ToList()) {
				TextRange range = tagRange.SnapshotRange.TranslateTo(lineRange.Snapshot, TextRangeTrackingModes.Default).TextRange;
				var textRange = new TextRange(Math.Max(range.StartOffset, lineRange.StartOffset), Math.Min(range.EndOffset, lineRange.EndOffset));
				if (textRange.StartOffset > textRange.EndOffset)
					continue;
				foreach (TextBounds bounds in viewLine.GetTextBounds(textRange))
					this.AddAdornment(reason, viewLine, tagRange, bounds);
			}
		}

		private void RemoveAdornments(AdornmentChangeReason reason, ITextViewLine viewLine) {
			this.AdornmentLayer.RemoveAdornments(reason, this.AdornmentLayer.Adornments.Where(adornment => (adornment.ViewLine == viewLine) && (adornment.Tag is TTag)).ToList());
		}

		private void OnTagsChanged(object sender, TagsChangedEventArgs e) {
			// The visible lines that the change touches are decorated again.
			foreach (ITextViewLine viewLine in this.View.VisibleViewLines) {
				if (e.SnapshotRange.IsDeleted || viewLine.SnapshotRangeIncludingLineTerminator.IntersectsWith(e.SnapshotRange)) {
					this.RemoveAdornments(AdornmentChangeReason.Other, viewLine);
					this.AddAdornments(AdornmentChangeReason.Other, viewLine);
				}
			}
		}

		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			foreach (ITextViewLine viewLine in e.RemovedViewLines)
				this.RemoveAdornments(AdornmentChangeReason.ViewLineRemoved, viewLine);
			foreach (ITextViewLine viewLine in e.TranslatedViewLines) {
				foreach (IAdornment adornment in this.AdornmentLayer.Adornments.Where(adornment => (adornment.ViewLine == viewLine) && (adornment.Tag is TTag)).ToList())
					adornment.Translate(0, viewLine.TranslationY);
			}
			foreach (ITextViewLine viewLine in e.AddedOrUpdatedViewLines) {
				this.RemoveAdornments(AdornmentChangeReason.ViewLineAddedOrUpdated, viewLine);
				this.AddAdornments(AdornmentChangeReason.ViewLineAddedOrUpdated, viewLine);
			}
		}

		/// <summary>
		/// Called when this instance is closed.
		/// </summary>
		protected override void OnClosed() {
			this.View.TextAreaLayout -= this.OnTextAreaLayout;
			this.View.SyntaxEditor.DocumentChanged -= this.OnSyntaxEditorDocumentChanged;
			if (tagAggregator != null) {
				tagAggregator.TagsChanged -= this.OnTagsChanged;
				tagAggregator.Dispose();
			}
			base.OnClosed();
		}

	}

}
