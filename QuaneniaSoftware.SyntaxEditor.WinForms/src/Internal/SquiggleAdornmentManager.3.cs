using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents an adornment manager that draws squiggle lines.
	/// </summary>
	internal partial class SquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag> {

		/// <summary>
		/// Occurs when the adornment is drawn.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> object used to draw the adornment.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> instance being drawn.</param>
		private void OnAdornmentDraw(TextViewDrawContext drawContext, IAdornment adornment) {
			var view = this.View;

			// Locations are text-area based, so the horizontal scroll is subtracted just as in the
			// delimiter highlight.
			var textAreaBounds = drawContext.TextAreaBounds;
			var bounds = new Rectangle(
				new Point(
					textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount,
					textAreaBounds.Y + adornment.Location.Y
				),
				adornment.Size
			);

			// Only draw within the clip bounds
			var clipBounds = drawContext.ClipBounds;
			// Squiggles outside the clip area are skipped, since drawing them would change nothing
			// on screen.
			if (clipBounds.IntersectsWith(bounds)) {
				// Red is used whenever the tag, its classification, the style registry, the style
				// or its foreground is missing.
				Color lineColor = Color.Red;
				var tag = (adornment.Tag as QuaneniaSoftware.Text.Tagging.ISquiggleTag);
				if (tag != null) {
					var classification = tag.ClassificationType;
					if (classification != null) {
						var highlightingStyleRegistry = view.HighlightingStyleRegistry;
						if (highlightingStyleRegistry != null) {
							var style = highlightingStyleRegistry[classification];
							if (style != null) {
								if (style.Foreground.HasValue)
									lineColor = style.Foreground.Value;
							}
						}
					}
				}

				drawContext.DrawSquiggleLine(bounds, lineColor);
			}
		}

		/// <summary>
		/// Initializes those metadata properties for which this manager serves as an authority.
		/// </summary>
		private void InitializeSettings() {
			var printerView = this.View as IPrinterView;
			// Only printing can hide squiggles; a screen view always shows them.
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true);
		}

		/// <summary>
		/// Adds a new adornment.
		/// </summary>
		/// <param name="changeReason">Specifies the reason the adornment is being added.</param>
		/// <param name="viewLine">The text view line to which the new adornments are associated.</param>
		/// <param name="tag">The tag containing information about the adornment.</param>
		/// <param name="trimmedBounds">A bounds that describes the bounds of the rendered characters and has no extra left or right padding.  The adornment is rendered using these bounds.</param>
		protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.ISquiggleTag> tag, TextBounds trimmedBounds) {
			// While inactive no adornments are added, so hiding squiggles in print costs no layout
			// work.
			if (!this.IsActive)
				return;

			// Null line or tag throws here, unlike the delimiter manager, which quietly skips a
			// null tag.
			if (viewLine == null)
				throw new ArgumentNullException(nameof(viewLine));
			if (tag == null)
				throw new ArgumentNullException(nameof(tag));

			var bounds = trimmedBounds.Rect;

			// Draw the adornment
			AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(this.OnAdornmentDraw), bounds, tag.Tag, viewLine, tag.SnapshotRange, QuaneniaSoftware.Text.TextRangeTrackingModes.ExpandBothEdges, null);
		}

		/// <summary>
		/// The factory gives the constructor a public route for code that cannot call it directly.
		/// </summary>
		public static SquiggleAdornmentManager Create(ITextView view) {
			return new SquiggleAdornmentManager(view);
		}
	}
}
