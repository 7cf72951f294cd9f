using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents an adornment manager that highlights delimiters.
	/// </summary>
	internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, QuaneniaSoftware.Text.Tagging.IDelimiterHighlightTag> {
		/// <summary>
		/// Initializes a new instance of the <see cref="DelimiterHighlightAdornmentManager"/> class.
		/// </summary>
		/// <param name="view">The view whose matching delimiters are highlighted.</param>
		public DelimiterHighlightAdornmentManager(IEditorView view) : base(view, AdornmentLayerDefinitions.Highlight, false) {
			IsActive = true;
		}


		/// <summary>
		/// Adds a new adornment.
		/// </summary>
		/// <param name="changeReason">Specifies the reason the adornment is being added.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> to which the new adornments are associated.</param>
		/// <param name="tag">The <see cref="IDelimiterHighlightTag"/> containing information about the adornment.</param>
		/// <param name="trimmedBounds">A <see cref="Rectangle"/> that describes the bounds of the rendered characters and has no extra left or right padding.  The adornment is rendered using these bounds.</param>
		protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IDelimiterHighlightTag> tag, TextBounds trimmedBounds) {
			if (View == null)
				return;

			// A null tag gives no range to track, so no adornment is added rather than failing
			// inside the layer.
			if (tag == null)
				return;

			// The trimmed bounds have no side padding, so the highlight covers exactly the
			// delimiter glyphs.
			Rectangle bounds = trimmedBounds.Rect;

			// Draw the adornment
			AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(this.OnAdornmentDraw), bounds, tag.Tag, viewLine, tag.SnapshotRange, QuaneniaSoftware.Text.TextRangeTrackingModes.ExpandBothEdges, null);
		}

		/// <summary>
		/// Occurs when the adornment is drawn.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> object used to draw the adornment.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> instance being drawn.</param>
		private void OnAdornmentDraw(TextViewDrawContext drawContext, IAdornment adornment) {
			// Adornment locations are in text-area coordinates, so drawing subtracts the
			// horizontal scroll and adds the text area origin; at location X 40, scroll 10 and
			// area X 5 the fill starts at 35.
			var view = View;
			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			Rectangle bounds = new Rectangle(
				new Point(
					textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount,
					textAreaBounds.Y + adornment.Location.Y
				),
				adornment.Size
			);
			// The background colour comes from the draw context, so printing and screen rendering
			// can differ.
			drawContext.FillRectangle(bounds, drawContext.DelimiterMatchingBackground);
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
		public static void MockImpl(IEditorView view) {
			// The instance is created only for its side effects and the result is discarded on
			// purpose, which the suppression above covers.
			new DelimiterHighlightAdornmentManager(view);
		}

		/// <summary>
		/// Occurs when the manager has been closed.
		/// </summary>
		protected override void OnClosed() {
			// Remove all delimiter highlight adornments
			AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, AdornmentLayer.FindAdornments(a => a.Tag is QuaneniaSoftware.Text.Tagging.IDelimiterHighlightTag));

			// Call base class
			base.OnClosed();
		}
	}
}
