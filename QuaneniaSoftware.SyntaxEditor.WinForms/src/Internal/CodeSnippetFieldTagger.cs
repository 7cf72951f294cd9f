using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	internal class CodeSnippetFieldTagger : CollectionTagger<CodeSnippetFieldTag>, ITagger<IClassificationTag> {
		/// <summary>
		/// Makes the tagger of a view, over the editor's document; a code snippet template session puts its fields in it.
		/// </summary>
		public CodeSnippetFieldTagger(ITextView view) : base("CodeSnippetField", null, view.SyntaxEditor.Document, false) {
		}

		IEnumerable<TagSnapshotRange<IClassificationTag>> ITagger<IClassificationTag>.GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges,
			object parameter) {
			// Each field range is exposed again as a classification tag, which lets the same
			// tagger supply the coloring for fields.
			foreach (var range in GetTags(snapshotRanges, parameter))
				yield return new TagSnapshotRange<IClassificationTag>(range.SnapshotRange, range.Tag);
		}

		/// <summary>
		/// This gives outside code a way to raise the protected tags-changed event, for example
		/// after a field becomes active or selected.
		/// </summary>
		public void RaisePublicTagsChanged(TagsChangedEventArgs e) {
			OnTagsChanged(e);
		}
	}
}
