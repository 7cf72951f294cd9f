/*
 * Fills a rectangle behind each delimiter-highlight tag in an editor view. The base class supplies
 * tagged ranges through AddAdornment, which registers bsp as the draw callback together with the
 * tag, view line and snapshot range. bsp converts the adornment's stored location into draw
 * coordinates using the text-area origin and horizontal scroll. Closing removes every adornment on
 * the layer whose tag is an IDelimiterHighlightTag.
 */
#define CODE_ANALYSIS
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	internal partial class J9R : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag>
	{
		internal static J9R VHv;

		private void bsp(TextViewDrawContext drawContext, IAdornment adornment)
		{
			IEditorView iEditorView = View;
			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			// Only X is reduced by the scroll amount. Example: text-area X=30, adornment X=100,
			// scroll 20 gives a left edge of 110.
			Rectangle rect = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - iEditorView.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			drawContext.FillRectangle(rect, drawContext.DelimiterMatchingBackground);
		}

		protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> tagSnapshotRange, TextBounds offsetTextBounds)
		{
			// Calls without a view or a tagged range are ignored and add nothing.
			if (View != null && tagSnapshotRange != null)
			{
				Rectangle rect = offsetTextBounds.Rect;
				// The tag is stored as the adornment's tag, which OnClosed relies on to find these
				// adornments again.
				AdornmentLayer.AddAdornment(changeReason, bsp, rect, (object)tagSnapshotRange.Tag, viewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
		public static void esl(IEditorView view)
		{
			new J9R(view);
		}

		protected override void OnClosed()
		{
			// Removal is by tag type rather than by a stored list, so every delimiter adornment on
			// the layer is cleared.
			AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, AdornmentLayer.FindAdornments((IAdornment a) => a.Tag is IDelimiterHighlightTag));
			base.OnClosed();
		}

		internal static bool THl()
		{
			return VHv == null;
		}

		internal static J9R FHR()
		{
			return VHv;
		}
	}
}
