using System;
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
	/// Provides an adornment manager that manages squiggle adornments.
	/// </devdoc>
	internal partial class SquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag> {

		/// <summary>
		/// Paints the adornment.
		/// </summary>
		private void OnPaint(TextViewDrawContext context, IAdornment adornment) {
			ITextView view = this.View;

			Rectangle textAreaBounds = context.TextAreaBounds;
			// Stored location is unscrolled; subtract horizontal scroll to get screen position.
			Rectangle bounds = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);

			// Only draw if visible
			if (!context.ClipBounds.IntersectsWith(bounds))
				return;

			// Red is used when the tag has no classification or its style gives no foreground
			// colour.
			Color lineColor = Color.Red;

			// Get the type of squiggle to draw
			ISquiggleTag squiggleTag = adornment.Tag as ISquiggleTag;
			IClassificationType classificationType = ((squiggleTag != null) ? squiggleTag.ClassificationType : null);

			// Look for a style for the classification type
			if (classificationType != null) {
				IHighlightingStyleRegistry registry = view.HighlightingStyleRegistry;
				if (registry != null) {
					IHighlightingStyle style = registry[classificationType];
					// A style may exist without a foreground; only a set colour overrides the
					// default.
					if (((style != null) && (style.Foreground != null)) && (style.Foreground.HasValue))
						lineColor = style.Foreground.Value;
				}
			}

			context.DrawSquiggleLine(bounds, lineColor);
		}

		/// <summary>
		/// Sets the IsActive property to the appropriate value for handling adornments.
		/// </summary>
		private void SetIsActive() {
			IPrinterView printerView = this.View as IPrinterView;
			// On screen squiggles always show; only printing can turn them off.
			this.IsActive = printerView != null ?
				printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible :
				true;
		}

		/// <summary>
		/// Adds a new instance of the adornment to the specified snapshot span.
		/// </summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason"/> that represents why the adornment was added.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> the adornment is displayed on either the same logical line or wrapped line.</param>
		/// <param name="containingTagSnapshotRange">The <see cref="TagSnapshotRange{TTag}"/> that contains the data for the adornment.</param>
		/// <param name="adornmentBounds">The layout <see cref="TextBounds"/> for the adornment.</param>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<ISquiggleTag> containingTagSnapshotRange, TextBounds adornmentBounds) {
			// When inactive, such as printing with squiggles turned off, none are added at all, so
			// no paint-time check is needed.
			if (!this.IsActive)
				return;

			if (viewLine == null)
				throw new ArgumentNullException("viewLine");
			if (containingTagSnapshotRange == null)
				throw new ArgumentNullException("containingTagSnapshotRange");

			Rectangle bounds = adornmentBounds.Rect;
			// The range expands at both edges, so text typed at either end of the flagged range
			// stays underlined.
			this.AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(this.OnPaint), bounds, containingTagSnapshotRange.Tag, viewLine, containingTagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
		}

		/// <summary>
		/// Creates a new instance of the squiggle adornment manager.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> instance to add adornments to.</param>
		public static SquiggleAdornmentManager Create(ITextView view) {
			// Unlike the other managers this one returns the instance to the caller.
			return new SquiggleAdornmentManager(view);
		}

	}

}
#pragma warning restore 1591
