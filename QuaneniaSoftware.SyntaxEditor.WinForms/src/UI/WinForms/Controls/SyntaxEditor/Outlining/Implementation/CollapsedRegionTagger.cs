using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation {

	/// <summary>
	/// Tags the collapsed nodes of an <see cref="OutliningManager"/> for one view, with spacers sized in the view's font.
	/// </summary>
	internal class CollapsedRegionTagger : TaggerBase<ICollapsedRegionTag>, ITagger<IIntraTextSpacerTag> {

		private OutliningManager	manager;
		private ConditionalWeakTable<IOutliningNode, ICollapsedRegionTag> tags = new ConditionalWeakTable<IOutliningNode, ICollapsedRegionTag>();
		private ITextView			view;

		/// <summary>
		/// Initializes a new instance of the <see cref="CollapsedRegionTagger"/> class.
		/// </summary>
		/// <param name="manager">The <see cref="OutliningManager"/> whose collapsed nodes are tagged.</param>
		/// <param name="view">The <see cref="ITextView"/> whose font sizes the spacers.</param>
		internal CollapsedRegionTagger(OutliningManager manager, ITextView view) : base("CollapsedRegion", null, manager.Document, false) {
			this.manager = manager;
			this.view = view;
			manager.NodesChanged += this.OnManagerNodesChanged;
		}

		/// <summary>
		/// Returns the tag of a collapsed node, made once per node so that its key stays the same.
		/// </summary>
		private ICollapsedRegionTag CreateTag(IOutliningNode node) {
			string text = node.Definition.CollapsedContent;
			if (String.IsNullOrEmpty(text))
				text = "...";

			using (Font font = new Font(view.DefaultFontFamilyName, view.DefaultFontSize)) {
				Size textSize = TextRenderer.MeasureText(text, font, Size.Empty, TextFormatFlags.NoPadding);
				FontFamily family = font.FontFamily;
				float ascent = font.GetHeight() * family.GetCellAscent(font.Style) / family.GetLineSpacing(font.Style);
				// A pixel of room on each side of the text for the marker's border
				return new CollapsedRegionTag(node, text, new Size(textSize.Width + 6, textSize.Height + 2), ascent + 1);
			}
		}

		/// <inheritdoc/>
		public override IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter) {
			if (snapshotRanges == null)
				yield break;

			foreach (TextSnapshotRange snapshotRange in snapshotRanges) {
				foreach (IOutliningNode node in manager.GetCollapsedNodes(snapshotRange)) {
					TextSnapshotRange nodeRange = node.SnapshotRange.TranslateTo(snapshotRange.Snapshot, TextRangeTrackingModes.Default);
					if (!nodeRange.IsDeleted)
						yield return new TagSnapshotRange<ICollapsedRegionTag>(nodeRange, tags.GetValue(node, this.CreateTag));
				}
			}
		}

		IEnumerable<TagSnapshotRange<IIntraTextSpacerTag>> ITagger<IIntraTextSpacerTag>.GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter) {
			foreach (TagSnapshotRange<ICollapsedRegionTag> tagRange in this.GetTags(snapshotRanges, parameter))
				yield return new TagSnapshotRange<IIntraTextSpacerTag>(tagRange.SnapshotRange, tagRange.Tag);
		}

		/// <inheritdoc/>
		protected override void OnClosed() {
			manager.NodesChanged -= this.OnManagerNodesChanged;
			base.OnClosed();
		}

		private void OnManagerNodesChanged(object sender, TextSnapshotRangeEventArgs e) {
			this.OnTagsChanged(new TagsChangedEventArgs(e.SnapshotRange));
		}

	}

}
