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
	/// Manages the squiggle line adornments for a <see cref="ITextView"/>.
	/// </summary>
	internal partial class SquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag> {

		/// <summary>
		/// Draws a squiggle line adornment.
		/// </summary>
		/// <param name="graphicsContext">The <see cref="TextViewDrawContext"/> to use.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> to draw.</param>
		private void DrawAdornment(TextViewDrawContext graphicsContext, IAdornment adornment) {
			var view = this.View!;
			var textAreaBounds = graphicsContext.TextAreaBounds;
			var drawRect = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);

			// Red is the fallback whenever the tag has no classification, the registry or style is
			// missing, or the style has no foreground.
			var colorToUse = Color.Red;
			if ((adornment.Tag is ISquiggleTag squiggleTag) && (squiggleTag.ClassificationType != null)) {
				var registry = view.HighlightingStyleRegistry;
				if (registry != null) {
					var style = registry[squiggleTag.ClassificationType];
					if (style != null ) {
						var foreground = style.Foreground;
						if (foreground.HasValue)
							colorToUse = foreground.Value;
					}
				}
			}
			// Squiggles outside the clip region are skipped, so only the area being repainted is
			// drawn.
			if (drawRect.IntersectsWith(graphicsContext.ClipBounds))
				graphicsContext.DrawSquiggleLine(drawRect, colorToUse);
		}

		/// <summary>
		/// Loads the settings for the manager.
		/// </summary>
		private void LoadSettings() {
			var printerView = this.View as IPrinterView;		
			// On screen squiggles are always active; only printing can turn them off.
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true);
		}

		/// <inheritdoc/>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine adornmentAnchorLine, TagSnapshotRange<ISquiggleTag>? highlight, TextBounds adornmentBounds) {
			// While inactive, adornments are dropped before argument checks, so null arguments do
			// not throw then.
			if (!this.IsActive)
				return;
			if (adornmentAnchorLine == null)
				throw new ArgumentNullException(nameof(adornmentAnchorLine));
			if (highlight == null)
				throw new ArgumentNullException(nameof(highlight));

			var drawRect = adornmentBounds.Rect;
			// Edge-expanding tracking lets the squiggle grow with text typed at either end of its
			// range.
			this.AdornmentLayer!.AddAdornment(reason, DrawAdornment, drawRect, highlight.Tag, adornmentAnchorLine, highlight.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
		}

		/// <summary>
		/// Initializes a manager for the specified view.
		/// </summary>
		/// <param name="view">The view to manage.</param>
		/// <returns>The new manager.</returns>
		public static SquiggleAdornmentManager InitializeForView(ITextView view) {
			return new SquiggleAdornmentManager(view);
		}

	}
	
}
