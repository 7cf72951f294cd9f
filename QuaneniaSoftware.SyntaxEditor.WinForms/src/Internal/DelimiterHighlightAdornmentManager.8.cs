/*
 * Highlights matching delimiters. For each delimiter highlight tag range, a callback adornment is
 * added, and it fills the tag's bounds with the delimiter matching background. Closing removes all
 * adornments tagged as delimiter highlights.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
	internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag> {
		/// <summary>
		/// The adornment location is relative to the text area and unscrolled, so horizontal scroll
		/// is subtracted. For example, text area X 30, location X 200 and scroll 50 give a left
		/// edge of 180.
		/// </summary>
		private void DrawDelimiterHighlight(TextViewDrawContext context, IAdornment adornment) {
			IEditorView view = this.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			Rectangle bounds = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			context.FillRectangle(bounds, context.DelimiterMatchingBackground);
		}

		/// <summary>
		/// Nothing is added without a view or tag range. ExpandBothEdges tracking lets the
		/// highlight grow with edits at either edge of the range.
		/// </summary>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> tagRange, TextBounds bounds) {
			if (this.View != null && tagRange != null) {
				Rectangle rect = bounds.Rect;
				AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(this.DrawDelimiterHighlight), rect, tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
		public static void Attach(IEditorView view) {
			new DelimiterHighlightAdornmentManager(view);
		}

		/// <summary>
		/// Removal is found by tag type rather than through stored references, since adornments are
		/// not tracked here.
		/// </summary>
		protected override void OnClosed() {
			AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, AdornmentLayer.FindAdornments(x => x.Tag is IDelimiterHighlightTag));
			base.OnClosed();
		}
	}
}
