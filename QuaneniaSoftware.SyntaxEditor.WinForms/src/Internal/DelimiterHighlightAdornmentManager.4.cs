/*
 * Highlights delimiter tag ranges in an editor view. AddAdornment puts a draw-callback adornment
 * for each IDelimiterHighlightTag range on the layer, and DrawDelimiterHighlight fills it with the
 * context's delimiter-matching background at render time. OnClosed removes only adornments tagged
 * with IDelimiterHighlightTag, so other adornments on the layer stay.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag>
	{
		private void DrawDelimiterHighlight(TextViewDrawContext context, IAdornment adornment)
		{
			IEditorView view = this.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			// Adds the text area origin and subtracts the horizontal scroll: location X 40, area X
			// 30 and scroll 15 give X 55.
			Rectangle rectangle = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			context.FillRectangle(rectangle, context.DelimiterMatchingBackground);
		}

		protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> tagRange, TextBounds bounds)
		{
			// Nothing is added without a view or a tag range; the snapshot range is registered
			// with ExpandBothEdges tracking.
			if (base.View != null && tagRange != null)
			{
				Rectangle rect = bounds.Rect;
				base.AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(this.DrawDelimiterHighlight), rect, tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
			}
		}

		/// <summary>
		/// Only the construction is needed, so the new instance is not stored here.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
		public static void Attach(IEditorView view)
		{
			new DelimiterHighlightAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			base.AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, base.AdornmentLayer.FindAdornments(adornment => adornment.Tag is IDelimiterHighlightTag));
			base.OnClosed();
		}
	}
}
