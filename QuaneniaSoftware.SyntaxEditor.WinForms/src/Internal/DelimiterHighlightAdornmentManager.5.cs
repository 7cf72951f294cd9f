/*
 * Draws the background behind matching delimiters. AddAdornment puts one adornment per delimiter
 * highlight tag range into the adornment layer, with DrawAdornment as its draw callback and
 * tracking that expands at both edges. When the layer renders, DrawAdornment fills that
 * adornment's rectangle with the delimiter-matching brush. OnClosed removes these adornments
 * before base closing runs.
 */
namespace QuaneniaSoftware.Internal {
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Manages adornments that highlight matching delimiters.
	/// </summary>
	internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag> {

		/// <summary>
		/// Draws a delimiter highlight adornment.
		/// </summary>
		/// <param name="graphicsContext">The <see cref="TextViewDrawContext"/> to use.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> to draw.</param>
		private void DrawAdornment(TextViewDrawContext graphicsContext, IAdornment adornment) {
			var view = this.View!;
			var textAreaBounds = graphicsContext.TextAreaBounds;
			// Stored locations are text-area relative and ignore horizontal scrolling, so the
			// scroll amount is subtracted. For example, text area X 40, adornment X 100, scrolled
			// 30 gives a drawn X of 110.
			var rect = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			graphicsContext.FillRectangle(rect, graphicsContext.DelimiterMatchingBackground!);
		}

		/// <inheritdoc/>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine adornmentAnchorLine, TagSnapshotRange<IDelimiterHighlightTag>? highlight, TextBounds adornmentBounds) {
			// With no view or no tag range, nothing is added and the call returns quietly.
			if ((this.View != null) && (highlight != null))
				this.AdornmentLayer!.AddAdornment(reason, DrawAdornment, adornmentBounds.Rect, highlight.Tag, adornmentAnchorLine, highlight.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
		}

		/// <summary>
		/// Initializes a manager for the specified view.
		/// </summary>
		/// <param name="view">The view to manage.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
		public static void InitializeForView(IEditorView view) {
			// The new manager is not kept here.
			new DelimiterHighlightAdornmentManager(view);
		}

		/// <inheritdoc/>
		protected override void OnClosed() {
			// Matches by tag type, so every layer adornment tagged with IDelimiterHighlightTag is
			// removed.
			this.AdornmentLayer!.RemoveAdornments(AdornmentChangeReason.ManagerClosed, this.AdornmentLayer.FindAdornments(adornment => adornment.Tag is IDelimiterHighlightTag));
			base.OnClosed();
		}
	}
	
}
