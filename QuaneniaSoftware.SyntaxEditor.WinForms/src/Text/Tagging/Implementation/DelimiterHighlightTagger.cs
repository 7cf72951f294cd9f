namespace QuaneniaSoftware.Text.Tagging.Implementation {

	using System.Collections.Generic;
	using System.Linq;
	using QuaneniaSoftware.Text.Analysis;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// Tags, in one editor view, the delimiter at the caret and the delimiter that matches it, as the language's
	/// <see cref="IStructureMatcher"/> pairs them.
	/// </summary>
	public class DelimiterHighlightTagger : TaggerBase<IDelimiterHighlightTag> {

		private readonly IEditorView view;
		private TagSnapshotRange<IDelimiterHighlightTag>[] tags = new TagSnapshotRange<IDelimiterHighlightTag>[0];

		/// <summary>
		/// Initializes a new instance of the <see cref="DelimiterHighlightTagger"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> whose caret is followed.</param>
		public DelimiterHighlightTagger(ITextView view) : base("DelimiterHighlight", null, view.SyntaxEditor.Document, true) {
			this.view = view as IEditorView;
			view.SyntaxEditor.ViewSelectionChanged += this.OnViewSelectionChanged;
			view.SyntaxEditor.DocumentTextChanged += this.OnDocumentTextChanged;
			this.UpdateTags();
		}

		/// <inheritdoc/>
		public override IEnumerable<TagSnapshotRange<IDelimiterHighlightTag>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter) {
			if (snapshotRanges == null)
				yield break;
			foreach (TagSnapshotRange<IDelimiterHighlightTag> tag in this.tags) {
				foreach (TextSnapshotRange snapshotRange in snapshotRanges) {
					TextSnapshotRange tagRange = tag.SnapshotRange.TranslateTo(snapshotRange.Snapshot, TextRangeTrackingModes.Default);
					if (tagRange.OverlapsWith(snapshotRange)) {
						yield return new TagSnapshotRange<IDelimiterHighlightTag>(tagRange, tag.Tag);
						break;
					}
				}
			}
		}

		/// <inheritdoc/>
		protected override void OnClosed() {
			if (this.view != null) {
				this.view.SyntaxEditor.ViewSelectionChanged -= this.OnViewSelectionChanged;
				this.view.SyntaxEditor.DocumentTextChanged -= this.OnDocumentTextChanged;
			}
			base.OnClosed();
		}

		private void OnDocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e) {
			this.UpdateTags();
		}

		private void OnViewSelectionChanged(object sender, EditorViewSelectionEventArgs e) {
			if (e.View == this.view)
				this.UpdateTags();
		}

		/// <summary>
		/// Tags the delimiter at an empty selection's caret and its match, when both are found.
		/// </summary>
		private void UpdateTags() {
			TagSnapshotRange<IDelimiterHighlightTag>[] oldTags = this.tags;
			this.tags = new TagSnapshotRange<IDelimiterHighlightTag>[0];

			IStructureMatcher matcher = this.Document?.Language?.GetStructureMatcher();
			// The caret is matched only in the snapshot of the tagger's document: a tagger made for the document that the
			// view is about to show, while the view still shows the one it leaves, has no tags until the view shows it.
			if ((this.view != null) && (matcher != null) && (this.view.CurrentSnapshot.Document == this.Document) && this.view.SyntaxEditor.IsDelimiterHighlightingEnabled && this.view.Selection.IsZeroLength) {
				IList<IStructureMatchResult> results = matcher.Match(new TextSnapshotOffset(this.view.CurrentSnapshot, this.view.Selection.EndOffset), null).Results;
				if (results.Count == 2) {
					this.tags = new[] {
						new TagSnapshotRange<IDelimiterHighlightTag>(results[0].SnapshotRange, new DelimiterHighlightTag(StructureMatchEdges.Start)),
						new TagSnapshotRange<IDelimiterHighlightTag>(results[1].SnapshotRange, new DelimiterHighlightTag(StructureMatchEdges.End)),
					};
				}
			}

			foreach (TagSnapshotRange<IDelimiterHighlightTag> tag in oldTags.Concat(this.tags))
				this.OnTagsChanged(new TagsChangedEventArgs(tag.SnapshotRange));
		}

	}

}
