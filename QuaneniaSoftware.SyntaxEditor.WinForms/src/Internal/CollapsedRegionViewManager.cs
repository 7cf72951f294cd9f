using System;
namespace QuaneniaSoftware.Internal;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Represents an <see cref="IntraTextAdornmentManagerBase{ViewType, TagType}"/> that manages <see cref="CollapsedRegionTag"/> adornments.
/// </summary>
internal partial class CollapsedRegionViewManager : IntraTextAdornmentManagerBase<ITextView, CollapsedRegionTag>
{
	
	/// <summary>
	/// Called when an inline adornment is to be added to the layer.
	/// </summary>
	protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<CollapsedRegionTag> tagSnapshotRange, TextBounds bounds)
	{
		// The tag range supplies the text, key and snapshot range used by both branches below, so
		// it cannot be null.
		if (tagSnapshotRange == null)
			throw new ArgumentNullException("tagSnapshotRange");
		
		int x = bounds.X;
		int y = bounds.Y;
		int width = bounds.Width;
		int height = bounds.Height;
		
		// Printer views cannot host visual elements, so they get a draw callback painted directly
		// on the print canvas instead.
		if (this.View is IPrinterView)
		{
			// Draw adornment
			this.AdornmentLayer.AddAdornment(
				reason,
				new DrawAdornmentCallback(DrawCollapsedRegionCallback),
				new Rectangle(x, y, width, height),
				tagSnapshotRange.Tag,
				viewLine,
				tagSnapshotRange.SnapshotRange,
				TextRangeTrackingModes.Default);
		}
		else
		{
			// Create visual element
			CollapsedRegionAdornment visualElement = new CollapsedRegionAdornment(tagSnapshotRange);
			
			visualElement.Width = width;
			visualElement.Height = height;
			visualElement.Content = tagSnapshotRange.Tag.Text;
			visualElement.FontSize = this.View.DefaultFontSize;
			
			// The text is shifted by the gap between the line baseline and the tag baseline so it
			// lines up with surrounding text; a gap of 2.5 rounds away from zero to 3.
			visualElement.ContentBaseline = (int)System.Math.Round(viewLine.Baseline - tagSnapshotRange.Tag.Baseline, MidpointRounding.AwayFromZero);
			
			visualElement.FontFamilyName = this.View.DefaultFontFamilyName;
			IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
			// With no style registry or no collapsed-text style, the element keeps its default
			// foreground.
			IHighlightingStyle style = highlightingStyleRegistry == null ? null : highlightingStyleRegistry[StandardHighlightingStyle.CollapsedText];
			if (style != null)
			{
				if (style.Foreground != null)
					visualElement.Foreground = style.Foreground;
			}

			// Add adornment
			this.AdornmentLayer.AddAdornment(reason, visualElement, new Point(x, y), tagSnapshotRange.Tag.Key, null);
			
			// Arrange
			visualElement.Arrange(new Rectangle(x, y, width, height));
		}
	}
	
	/// <summary>
	/// Draws the collapsed region.
	/// </summary>
	/// <param name="context">A <see cref="TextViewDrawContext"/> that provides additional information relevant to the drawing.</param>
	/// <param name="adornment">An <see cref="IAdornment"/> representing the adornment being drawn.</param>
	private void DrawCollapsedRegionCallback(TextViewDrawContext context, IAdornment adornment)
	{
		// The tag may not be a collapsed region; the null-conditional check below then skips the
		// text and only the box is drawn.
		CollapsedRegionTag collapsedRegion = adornment.Tag as CollapsedRegionTag;

		// Get the bounds and shift to relative drawing location
		ITextView view = this.View;
		Rectangle textAreaBounds = context.TextAreaBounds;
		// Adornment locations are relative to the text area and unscrolled, so they are moved to
		// canvas coordinates here.
		Rectangle bounds = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
		
		// Regions outside the clip area are skipped so only the region being painted costs any
		// drawing work.
		if (!context.ClipBounds.IntersectsWith(bounds))
			return;
		
		IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
		IHighlightingStyle style = highlightingStyleRegistry == null ? null : highlightingStyleRegistry[StandardHighlightingStyle.CollapsedText];
		// Gray is the fallback when no collapsed-text style or foreground is set.
		Color? color = Color.Gray;
		if (style != null)
		{
			if (style.Foreground != null)
				color = style.Foreground;
		}

		// Draw the rectangle
		context.DrawRoundedRectangle(bounds, 2f, color.Value, LineKind.Solid, 1f);

		// Create and draw the text layout
		if (!string.IsNullOrEmpty(collapsedRegion?.Text))
		{
			// A maximum width keeps the text on one line, so only the first layout line is drawn.
			using (ITextLayout textLayout = context.Canvas.CreateTextLayout(collapsedRegion.Text, float.MaxValue, view.DefaultFontFamilyName, view.DefaultFontSize, color.Value))
			{
				// The same baseline alignment used for on-screen elements is applied to the
				// printed text.
				int offsetY = (int)System.Math.Round(adornment.ViewLine.Baseline - collapsedRegion.Baseline, MidpointRounding.AwayFromZero);
				bounds.Y += offsetY;
				context.DrawText(bounds.Location, textLayout.Lines[0]);
			}
		}
	}

	/// <summary>
	/// Creates a manager for the specified view.
	/// </summary>
	public static CollapsedRegionViewManager Initialize(ITextView view)
	{
		return new CollapsedRegionViewManager(view);
	}
	
	/// <summary>
	/// Called after the value of the <see cref="AdornmentManagerBase{VisualElementType}.IsClosed"/> property has changed to <c>true</c>.
	/// </summary>
	protected override void OnClosed()
	{
		// Every adornment this manager added is removed, since several collapsed regions can be
		// present at once.
		this.AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
		
		base.OnClosed();
	}
}
