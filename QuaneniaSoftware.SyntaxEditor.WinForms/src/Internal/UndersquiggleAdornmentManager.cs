/*
 * Draws squiggle lines under text ranges tagged with ISquiggleTag. AddAdornment registers one
 * adornment per tag range, with OnDrawAdornment as its draw callback. At paint time the callback
 * positions the stored bounds against the text area and the horizontal scroll, picks a color and
 * draws only inside the clip region. UpdateIsActive decides whether adornments are added: printer
 * views follow their print settings, and other views are always active.
 */
namespace QuaneniaSoftware.Internal {
	using System;
	using System.Drawing;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an <see cref="IAdornmentManager"/> implementation that draws undersquiggle adornments on a view.
	/// </summary>
	internal partial class UndersquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag> {

		/// <summary>
		/// Updates the <see cref="IAdornmentManager"/> to accurately draw undersquiggles on the specified view.
		/// </summary>
		/// <param name="view">The view to manage.</param>
		public static UndersquiggleAdornmentManager Connect(ITextView view) {
			return new UndersquiggleAdornmentManager(view);
		}


		#region OnDrawAdornment
		private void OnDrawAdornment(TextViewDrawContext context, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment adornment) {
			ITextView view = this.View;

			var textAreaBounds = context.TextAreaBounds;
			var adornmentLocation = adornment.Location;
			// Adornment bounds are in text-area coordinates, so the horizontal scroll is
			// subtracted: with a text area at X 30, an adornment at X 40 and a scroll of 15, left
			// is 55.
			int left = (textAreaBounds.X + adornmentLocation.X) - view.ScrollState.HorizontalAmount;
			var rect = new Rectangle(new Point(left, textAreaBounds.Y + adornmentLocation.Y), adornment.Size);

			//Preload Color...
			Color transformColor = Color.Red;
			if (adornment.Tag is ISquiggleTag squiggleTag && squiggleTag.ClassificationType != null) {
				var highlightingRegistry = view.HighlightingStyleRegistry;
				if (highlightingRegistry != null) {
					var highlightingStyle = highlightingRegistry[squiggleTag.ClassificationType];
					if (highlightingStyle != null && highlightingStyle.Foreground != null)
						transformColor = highlightingStyle.Foreground.Value; //Otherwise default to red...
				}
			}

			// Skips rectangles outside the area being repainted.
			if (rect.IntersectsWith(context.ClipBounds))
				context.DrawSquiggleLine(rect, transformColor);
		}
		#endregion

		#region UpdateIsActive
		private void UpdateIsActive() {
			var printerView = this.View as IPrinterView;
			// Views that are not printer views always show squiggles.
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true);
		}
		#endregion
		#region AddAdornment
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<ISquiggleTag> tagRange, TextBounds textBounds) {
			// While inactive, nothing is added and the argument checks are not run.
			if (this.IsActive) {
				if (viewLine == null)
					throw new ArgumentNullException("viewLine");
				if (tagRange == null)
					throw new ArgumentNullException("tagRange");

				var bounds = textBounds.Rect;
				// The tag is stored as the adornment's Tag, which OnDrawAdornment reads back to
				// choose the color.
				this.AdornmentLayer.AddAdornment(reason, new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.DrawAdornmentCallback(OnDrawAdornment), bounds, tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
			}
		}
		#endregion
	}
}
