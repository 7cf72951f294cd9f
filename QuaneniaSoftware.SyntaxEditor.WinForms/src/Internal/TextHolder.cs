/*
 * Shows a placeholder for each collapsed region tag on a text line. When the view is a printer
 * view, it records a fixed-position draw callback that paints a dotted rounded box and the tag
 * text. On other views, it adds a CollapsedRegionAdornment element sized and styled from the
 * view's default font and the CollapsedText highlighting style. Both paths shift the text
 * vertically by the difference between the line baseline and the tag baseline.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal {
	internal partial class TextHolder : IntraTextAdornmentManagerBase<ITextView, ICollapsedRegionTag> {

		/// <summary>
		/// The bounds are in text-area coordinates. The same rectangle feeds either the printer
		/// callback or the element's location and arrange.
		/// </summary>
		protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, QuaneniaSoftware.Text.Tagging.TagSnapshotRange<ICollapsedRegionTag> tagSnapshotRange, TextBounds bounds) {
			if (tagSnapshotRange == null)
				throw new ArgumentNullException("tagSnapshotRange");
			
			// Get bounds
			int x = bounds.X;
			int y = bounds.Y;
			int width = bounds.Width;
			int height = bounds.Height;
			
			// Check for printing
			if (View is IPrinterView) {
				// For printing, the position is set while adding, so Location on adornment can't be reassigned later (to handle scrolling)
				AdornmentLayer.AddAdornment(
					changeReason, 
					new DrawAdornmentCallback(this.Draw), 
					new Rectangle(x, y, width, height), 
					tagSnapshotRange.Tag, 
					viewLine, 
					tagSnapshotRange.SnapshotRange); 
			}
			else {
				// Create the element
				CollapsedRegionAdornment adornmentElement = new CollapsedRegionAdornment(tagSnapshotRange);
				adornmentElement.Width = width;
				adornmentElement.Height = height;
				adornmentElement.Content = tagSnapshotRange.Tag.Text;
				adornmentElement.FontSize = this.View.DefaultFontSize;
				// Aligns the tag's text with the line's baseline, rounding halves away from zero:
				// a line baseline of 12.5 and a tag baseline of 10 give an offset of 3.
				adornmentElement.BaselineOffsetY = (int)Math.Round(viewLine.Baseline - tagSnapshotRange.Tag.Baseline, MidpointRounding.AwayFromZero);
				adornmentElement.FontFamilyName = this.View.DefaultFontFamilyName;

				// Set colors
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
				// Without a registry, style or foreground, the element keeps its own default
				// foreground.
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle style = (highlightingStyleRegistry != null ? highlightingStyleRegistry[DisplayItemClassificationTypes.CollapsedText] : null);
				if (style != null) {
					if (style.Foreground.HasValue)
						adornmentElement.Foreground = style.Foreground;
				}
				
				// For UI virtualization, the Location for the UIElement should just be the text indent
				AdornmentLayer.AddAdornment(changeReason, adornmentElement, new Point(x, y), tagSnapshotRange.Tag.Key);
				// Arranged right after being added, so the element has its final size and position
				// before its first paint.
				adornmentElement.Arrange(new Rectangle(x, y, width, height));
			}
		}

		public static TextHolder Create(ITextView view) {
			return new TextHolder(view);
		}

		protected override void OnClosed() {
			// Remove all adornments
			AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);

			base.OnClosed();
		}
  
		/// <summary>
		/// Converts the stored location to drawing coordinates, skips work outside the clip, draws
		/// a dotted rounded outline in the collapsed-text color, then draws the tag text shifted to
		/// the line baseline.
		/// </summary>
		private void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext drawContext, IAdornment adornment) {
			int y;
			ICollapsedRegionTag tag = adornment.Tag as ICollapsedRegionTag;
			ITextView view = this.View;

			// Check if area is visible
			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			Point adornmentLocation = adornment.Location;
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewScrollState viewScrollState = view.ScrollState;
			// Only horizontal scroll is subtracted, and the rectangle uses the adornment's stored
			// Size.
			Rectangle bounds = new Rectangle(new Point(textAreaBounds.X + adornmentLocation.X - viewScrollState.HorizontalAmount, textAreaBounds.Y + adornmentLocation.Y), adornment.Size);
			if (!drawContext.ClipBounds.IntersectsWith(bounds))
				return;
			
			// Create colors
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle collapsedTextStyle = (highlightingStyleRegistry != null ? highlightingStyleRegistry[DisplayItemClassificationTypes.CollapsedText] : null);
			// Gray is used when no registry, no style, or no foreground color is available.
			Color color = Color.Gray;
			if ((collapsedTextStyle != null) && collapsedTextStyle.Foreground.HasValue)
				color = collapsedTextStyle.Foreground.Value;

			drawContext.DrawRoundedRectangle(bounds, 2f, color, LineKind.Dot, 1f);

			string text = (tag != null ? tag.Text : null);
			if (!String.IsNullOrEmpty(text)) {
				// The layout width is unbounded, so the text does not wrap. Only its first line is
				// drawn.
				using (ITextLayout textLayout = drawContext.Canvas.CreateTextLayout(text, Single.MaxValue, this.View.DefaultFontFamilyName, this.View.DefaultFontSize, color)) {
					// The same rounding as for screen elements, applied to the top of the box,
					// which is also the text origin.
					y = (int)Math.Round(adornment.ViewLine.Baseline - tag.Baseline, MidpointRounding.AwayFromZero);
					bounds.Y += y;
					drawContext.DrawText(bounds.Location, textLayout.Lines[0]);
				}
			}
		}
	}
}
