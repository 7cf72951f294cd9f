using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Resources;

#pragma warning disable 1591
namespace QuaneniaSoftware.Internal {
	/// <devdoc>
	/// Provides an adornment manager that manages delimiter highlight adornments.
	/// </devdoc>
	internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag> {

		/// <summary>
		/// Paints the adornment.
		/// </summary>
		private void OnPaint(TextViewDrawContext context, IAdornment adornment) {
			// Adornment locations are stored in unscrolled text-area coordinates; the horizontal
			// scroll amount is subtracted at paint time so scrolling needs no relayout.
			IEditorView view = this.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			// Example: text area X 40, location X 100, scrolled 30 gives a left edge of 110.
			Rectangle rect = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);

			// Colour comes from the draw context, so a theme change takes effect on the next paint
			// without rebuilding adornments.
			context.FillRectangle(rect, context.DelimiterMatchingBackground);
		}

		/// <summary>
		/// Creates a new instance of the adornment.
		/// </summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason"/> that represents why the adornment was added.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> the adornment is displayed on.</param>
		/// <param name="containingTagSnapshotRange">The tag snapshot range that contains the data for the adornment.</param>
		/// <param name="adornmentBounds">The layout bounds for the adornment.</param>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> containingTagSnapshotRange, TextBounds adornmentBounds) {

			// Check prerequisites
			if ((this.View == null) || (containingTagSnapshotRange == null))
				return;

			// Get the bounds
			Rectangle bounds = adornmentBounds.Rect;

			// Add the adornment
			this.AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(this.OnPaint), bounds, containingTagSnapshotRange.Tag, viewLine, containingTagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
		}

		/// <summary>
		/// Creates a new instance of the delimiter highlight adornment manager.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> instance to add adornments to.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
		public static void Create(IEditorView view) {
			// Constructor wires the manager into the view, so no reference needs to be kept.
			new DelimiterHighlightAdornmentManager(view);
		}

		/// <summary>
		/// Called when the manager is closed.
		/// </summary>
		protected override void OnClosed() {
			// Remove all delimiter-highlighting adornments
			this.AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, this.AdornmentLayer.FindAdornments(a => a.Tag is IDelimiterHighlightTag));

			// Call the inherited handler
			base.OnClosed();
		}
	}

}
#pragma warning restore 1591
