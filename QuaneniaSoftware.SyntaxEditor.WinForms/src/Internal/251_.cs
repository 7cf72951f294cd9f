using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

#pragma warning disable 1591

#region QuaneniaSoftware.Windows.Forms.SyntaxEditor.Adornments.CollapsedRegionAdornmentManager

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides functionality to manager collapsed region adornments.
	/// </summary>
	/// <remarks>
	/// <p>An instance of this class is created automatically and should not be created manually.</p>
	/// </remarks>
	internal partial class CollapsedRegionAdornmentManager : IntraTextAdornmentManagerBase<ITextView, hp.kQe> {

		#region Add

		/// <summary>
		/// Adds the specified tag.
		/// </summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason"/>.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/>.</param>
		/// <param name="tag">The tag.</param>
		/// <param name="bounds">The bounds of the adornment, relative to the text area.</param>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<hp.kQe> tag, TextBounds bounds) {
			// The tag supplies the text, baseline and key used below, so a null tag is rejected
			// before any adornment is added.
			if(tag == null) throw new ArgumentNullException(EncodedStrings.Get(27272));

			// Create arguments
			int x = bounds.X;
			int y = bounds.Y;
			int width = bounds.Width;
			int height = bounds.Height;

			// Add an root adornment according to the view type
			if(this.View is IPrinterView) {
				// Add a draw adornment to the print layer
				AdornmentLayer.AddAdornment(
					reason,
					new DrawAdornmentCallback(this.Draw),
					new Rectangle(x, y, width, height),
					tag.Tag,
					viewLine,
					tag.SnapshotRange,
					TextRangeTrackingModes.Default,
					null);
			}
			else {
				var adornmentElement = new CollapsedRegionAdornment(tag);
				adornmentElement.nA0(width);
				adornmentElement.RAy(height);

				// Set the element proprties
				adornmentElement.Content = tag.Tag.Text;
				adornmentElement.FontSize = this.View.DefaultFontSize;
				// The offset aligns the collapsed text's baseline with the view line's baseline;
				// e.g. line baseline 14.5 and tag baseline 12 gives a top margin of round(2.5) = 3
				// pixels, with midpoints rounded away from zero.
				adornmentElement.LAx((int)Math.Round(viewLine.Baseline - tag.Tag.Baseline, MidpointRounding.AwayFromZero));
				adornmentElement.FontFamilyName = this.View.DefaultFontFamilyName;

				// Try to set the foreground color based on registry settings
				IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
				// A missing registry or style leaves the element's default foreground in place.
				IHighlightingStyle style = (highlightingStyleRegistry != null ? highlightingStyleRegistry[P4.CollapsedText] : null);
				if (style != null) {
					if (style.Foreground != null)
						adornmentElement.Foreground = style.Foreground;
				}

				// Add the root adornment
				AdornmentLayer.AddAdornment(reason, adornmentElement, new Point(x, y), tag.Tag.Key, null);
				// Arranged after adding so the element takes the full text bounds given for the
				// collapsed range.
				adornmentElement.Arrange(new Rectangle(x, y, width, height));
			}
		}

		#endregion

		#region CreateManager

		/// <summary>
		/// Creates an instance of the manager.
		/// </summary>
		/// <param name="editorView">The <see cref="ITextView"/> the manager should be attached to.</param>
		/// <returns>A new <see cref="CollapsedRegionAdornmentManager"/> instance.</returns>
		public static CollapsedRegionAdornmentManager Create(ITextView editorView) {
			return new CollapsedRegionAdornmentManager(editorView);
		}

		#endregion

		#region OnClosed

		/// <summary>
		/// Occurs when the manager is closed.
		/// </summary>
		protected override void OnClosed() {
			// Removes every adornment this manager added on both screen and print layers, before
			// the base class closes.
			AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
			base.OnClosed();
		}
		#endregion

		#region Draw

		/// <summary>
		/// Draws the contents of this view into the specified<see cref="TextViewDrawContext"/>.
		/// </summary>
		/// <param name="renderContext">The <see cref="TextViewDrawContext"/>.</param>
		/// <param name="adornment">The <see cref="IAdornment"/>.</param>
		private void Draw(TextViewDrawContext renderContext, IAdornment adornment) {
			// Get the collapsible region tag
			var collapsedRegionTag = adornment.Tag as hp.kQe;

			// Get the draw callback bounds
			var view = this.View;
			var textAreaBounds = renderContext.TextAreaBounds;
			var rectangle = new Rectangle(
				new Point(
				textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount,
				textAreaBounds.Y + adornment.Location.Y),
				adornment.Size);

			// Ensure the rectangle intersects with the clip rectangle
			if (renderContext.ClipBounds.IntersectsWith(rectangle)) {
				// Try to set color based on registry settings
				IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
				IHighlightingStyle style = (highlightingStyleRegistry != null ? highlightingStyleRegistry[P4.CollapsedText] : null);
				// Gray is used when no registry or collapsed-text foreground is set, so the box
				// always has a color.
				Color color = Color.Gray;
				if ((style != null) && (style.Foreground.HasValue))
					color = style.Foreground.Value;

				renderContext.DrawRoundedRectangle(rectangle, 2f, color, LineKind.Solid, 1f);

				// Draw text, if any
				if (!string.IsNullOrEmpty(collapsedRegionTag?.Text)) {
					// float.MaxValue as the width keeps the text from wrapping, so Lines[0] holds
					// the whole string.
					using (ITextLayout textLayout = renderContext.Canvas.CreateTextLayout(collapsedRegionTag.Text, float.MaxValue, this.View.DefaultFontFamilyName, this.View.DefaultFontSize, color)) {
						// The same baseline offset as the screen element, so the printed text
						// lines up with the surrounding line.
						int topMargin = (int)Math.Round(adornment.ViewLine.Baseline - collapsedRegionTag.Baseline, MidpointRounding.AwayFromZero);
						rectangle.Y += topMargin;

						renderContext.DrawText(rectangle.Location, textLayout.Lines[0]);
					}
				}
			}
		}

		#endregion
	}

}
#endregion






#region QuaneniaSoftware.Windows.Forms.SyntaxEditor.Adornments.ColumnGuideManager

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides functionality to support column guide line rendering.
	/// </summary>
	/// <remarks>
	/// <p>An instance of this class is created automatically and should not be created manually.</p>
	/// </remarks>
	internal partial class ColumnGuideManager : AdornmentManagerBase<ITextView> {

		// Fields
		private IAdornment lastAdornment;
		private readonly Logger logger;

		#region HandleView_DrawBackground

		/// <summary>
		/// Draws the column guides.
		/// </summary>
		/// <param name="renderContext">The <see cref="TextViewDrawContext"/>.</param>
		/// <param name="adornment">The <see cref="IAdornment"/>.</param>
		private void HandleView_DrawBackground(TextViewDrawContext renderContext, IAdornment adornment) {
			// Ensure current
			this.UpdateActiveState();

			// Access parent view
			ITextView parentView = this.View;

			// Get column guides
			IColumnGuideCollection columnGuides = parentView.SyntaxEditor.ColumnGuides;

			// Ensure there are column guides
			if (this.IsActive && columnGuides != null && columnGuides.Count > 0) {
				// With one pixel per column, startColumn below is just the viewport left edge
				// minus one pixel.
				const int GUIDE_PIXELS_PER_COLUMN = 1;

				// Render each of the column guides
				int defaultCharacterWidth = parentView.DefaultCharacterWidth;
				Rectangle bounds = renderContext.Bounds;
				Rectangle textAreaViewportBounds = parentView.TextAreaViewportBounds;
				int startColumn = (textAreaViewportBounds.X - 1) / GUIDE_PIXELS_PER_COLUMN;
				foreach (IColumnGuide columnGuide in columnGuides) {
					// Get the horizontal placement
					double horizontalPlacement;
					switch (columnGuide.Placement) {
						case ColumnGuidePlacement.Columns: {
							int placementValue = (int)columnGuide.PlacementValue;
							// Column guides sit at a multiple of the default character width; e.g.
							// column 80 with 7-pixel characters gives 560 pixels.
							horizontalPlacement = (double)(defaultCharacterWidth * placementValue);
							break;
						}
						case ColumnGuidePlacement.Absolute: {
							horizontalPlacement = (double)columnGuide.PlacementValue;
							break;
						}
						default: {
							// Unknown placements throw rather than draw a guide at a guessed
							// position.
							throw new NotImplementedException(string.Format(EncodedStrings.Get(35662), columnGuide.Placement));
						}
					}

					// Calculate the placement
					int x = (int)((double)(startColumn + parentView.TextAreaPadding.Left) + horizontalPlacement - parentView.ScrollState.HorizontalAmount);

					// Get the start/end points (in pixel coordinates) by position in the text
					Point p1 = new Point(x, bounds.Top);
					// Each guide spans the full height of the drawn area, independent of the
					// lines.
					Point p2 = new Point(p1.X, p1.Y + bounds.Height);

					// Render the line
					renderContext.DrawLine(
						p1,
						p2,
						columnGuide.Color ?? TextViewDrawContext.esn(renderContext.ColumnGuidesBackground).Value,
						columnGuide.LineKind,
						(float)columnGuide.Thickness);
				}
			}
		}
		#endregion

		#region HandleView_TextAreaLayout

		/// <summary>
		/// Handles the <see cref="ITextView.TextAreaLayout"/> event.
		/// </summary>
		private void HandleView_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateActiveState();
		}
		#endregion

		#region UpdateActiveState

		/// <summary>
		/// Updates the manager's <see cref="AdornmentManagerBase.IsActive"/> property.
		/// </summary>
		private void UpdateActiveState() {
			var printView = this.View as IPrinterView;
			// Printing uses its own setting, so guides can show on screen but not on paper, or the
			// other way round.
			this.IsActive = (printView != null ? printView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : this.View.SyntaxEditor.AreColumnGuidesVisible);
		}
		#endregion

		#region Static Members

		#region Create

		/// <summary>
		/// Creates an instance of the manager.
		/// </summary>
		/// <param name="parentView">The parent <see cref="ITextView"/>.</param>
		public static void Create(ITextView parentView) {
			// The instance is not kept here; it stays alive through the view it attaches to.
			new ColumnGuideManager(parentView);
		}
		#endregion

		#endregion

		#region OnClosed

		/// <summary>
		/// Occurs when the manager is closed.
		/// </summary>
		protected override void OnClosed() {
			// Unhook events
			this.View.TextAreaLayout -= this.HandleView_TextAreaLayout;

			// Cleanup
			if (lastAdornment != null) {
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, lastAdornment);
				lastAdornment = null;
			}
			base.OnClosed();
		}

		#endregion

		#region OnIsActiveChanged

		/// <summary>
		/// Handles changes to the value of the IsActive property.
		/// </summary>
		protected override void OnIsActiveChanged() {
			// Guides are drawn in the background pass, so a change in active state needs a full
			// repaint to show or clear them.
			this.View.InvalidateRender();
		}
		#endregion

	}

}
#endregion


#region QuaneniaSoftware.Windows.Forms.SyntaxEditor.Adornments.CurrentLineHighlightManager

namespace QuaneniaSoftware.Internal {

	#region CurrentLineHighlightManager

	/// <summary>
	/// Provides functionality to support current line highlighting.
	/// </summary>
	/// <remarks>
	/// <p>An instance of this class is created automatically and should not be created manually.</p>
	/// </remarks>
	internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView> {

		// Fields
		private IAdornment lastAdornment;

		#region HandleView_DrawBackground
		/// <summary>
		/// Occurs when the line should be drawn before text is rendered.
		/// </summary>
		private void HandleView_DrawBackground(TextViewDrawContext renderContext, IAdornment adornment) {
			// Access parent view
			IEditorView parentView = this.View;

			if (this.IsActive) {
				// The selection end is where the caret sits, so its view line is the one
				// highlighted.
				ITextViewLine currentViewLine = ((ITextView)parentView).GetViewLine(parentView.Selection.EndPosition);
				// A hidden line, such as one inside a collapsed region, gets no highlight.
				if (currentViewLine.Visibility != ViewLineVisibility.Hidden) {
					Rectangle textAreaBounds = renderContext.TextAreaBounds;
					Rectangle lineBounds = currentViewLine.TextBounds;
					// The highlight spans the whole text-area width, not just the text, at the
					// line's vertical position and height.
					Rectangle bounds = nnf.kU3(new Rectangle(textAreaBounds.X, textAreaBounds.Y + lineBounds.Y, textAreaBounds.Width, lineBounds.Height));


					// Draw the background color
					Brush lineBackground = renderContext.CurrentLineBackground;
					// Background and border are each optional; either, both or neither may be
					// drawn.
					if (lineBackground != null)
						renderContext.FillRectangle(bounds, lineBackground);

					// Draw the border color
					Pen lineBorder = renderContext.CurrentLineBorderPen;
					if (lineBorder != null)
						renderContext.DrawRectangle(bounds, lineBorder);
				}
			}
		}
		#endregion

		#region HandleView_ActiveViewChanged
		/// <summary>
		/// Occurs when the active editor view changes.
		/// </summary>
		private void HandleView_ActiveViewChanged(object sender, EditorViewChangedEventArgs e) {
			this.UpdateActiveState();
		}
		#endregion

		#region HandleView_TextAreaLayout
		/// <summary>
		/// Handles the <see cref="ITextView.TextAreaLayout"/> event.
		/// </summary>
		private void HandleView_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateActiveState();
		}
		#endregion

		#region UpdateActiveState

		/// <summary>
		/// Updates the manager's <see cref="AdornmentManagerBase.IsActive"/> property.
		/// </summary>
		private void UpdateActiveState() {
			var editorView = this.View;
			// Only the active view highlights its current line, so split views show one highlight
			// at a time.
			this.IsActive = (editorView.SyntaxEditor.IsCurrentLineHighlightingEnabled && editorView.IsActive);
		}
		#endregion

		#region Static Members

		#region Create
		/// <summary>
		/// Creates an instance of the manager.
		/// </summary>
		/// <param name="editorView">The <see cref="IEditorView"/> the manager should be attached to.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void Create(IEditorView editorView) {
			new CurrentLineHighlightManager(editorView);
		}
		#endregion

		#endregion
		#region OnClosed
		/// <summary>
		/// Occurs when the manager is closed.
		/// </summary>
		protected override void OnClosed() {
			IEditorView editorView = this.View;
			// Both handlers are detached before cleanup so no event reaches a closed manager.
			editorView.SyntaxEditor.ActiveViewChanged -= this.HandleView_ActiveViewChanged;
			editorView.TextAreaLayout -= this.HandleView_TextAreaLayout;

			// Cleanup
			if (lastAdornment != null) {
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, lastAdornment);
				lastAdornment = null;
			}
			base.OnClosed();
		}
		#endregion

		#region OnIsActiveChanged
		/// <summary>
		/// Handles changes to the value of the IsActive property.
		/// </summary>
		protected override void OnIsActiveChanged() {
			// The highlight is drawn in the background pass, so toggling it needs a repaint of the
			// view.
			this.View.InvalidateRender();
		}
		#endregion

	}
	#endregion
}
#endregion

#pragma warning restore 1591
