/*
 * Draws and registers adornments for collapsed text regions. AddAdornment picks one of two forms.
 * For a printer view it adds a callback adornment that DrawCollapsedText paints. For any other
 * view it builds a CollapsedRegionAdornment element that carries the tag text, the view's default
 * font, an optional foreground and a baseline offset. Both forms take their color from the
 * CollapsedText highlighting style when that style sets a foreground, and both compute the
 * baseline offset the same way. OnClosed clears every adornment from the layer before the base
 * close runs.
 */
#region Using Directives

using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Drawing;

#endregion

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// An adornment manager for text collapsed areas.
	/// </summary>
	internal partial class CollapsedTextAdornmentManager : IntraTextAdornmentManagerBase<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView, de.hxY>
	{

		/// <summary>
		/// Paints one printer-view adornment: a rounded border around the adornment's rectangle
		/// and, when the tag has text, the first layout line of that text inside the border.
		/// </summary>
		private void DrawCollapsedText(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment adornment)
		{
			// This is null when the tag is not a de.hxY; the null-conditional test before the text
			// step then skips the text, and only the border is drawn.
			de.hxY hx = adornment.Tag as de.hxY;
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView texts = this.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			int point = textAreaBounds.X;
			Point location = adornment.Location;
			int offsetX = point + location.X;
			TextViewScrollState scrollState = texts.ScrollState;
			// The screen X is the text area X plus the adornment X minus the horizontal scroll,
			// e.g. 40 + 100 - 30 = 110.
			int num = offsetX - scrollState.HorizontalAmount;
			int y = textAreaBounds.Y;
			location = adornment.Location;
			Rectangle rectangle = new Rectangle(new Point(num, y + location.Y), adornment.Size);
			Rectangle rectangle1 = context.ClipBounds;

			// Nothing is drawn when the rectangle lies wholly outside the clip bounds.
			if (rectangle1.IntersectsWith(rectangle))
			{
				IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
				IHighlightingStyle highlightingStyle = (highlightingStyleRegistry == null ? null : highlightingStyleRegistry[uh.CollapsedText]);
				// Gray is kept when there is no registry, no CollapsedText style, or a style
				// without a foreground.
				Color gray = Color.Gray;

				if (highlightingStyle != null)
				{
					if (highlightingStyle.Foreground.HasValue)
					{
						gray = highlightingStyle.Foreground.Value;
					}
				}
				context.DrawRoundedRectangle(rectangle, 2f, gray, LineKind.Solid, 1f);

				if (!string.IsNullOrEmpty(hx?.Text))
				{
					ITextLayout textLayout = context.Canvas.CreateTextLayout(hx.Text, float.MaxValue, this.View.DefaultFontFamilyName, this.View.DefaultFontSize, gray);
					try
					{
						// This offset lines the text up with the view line's baseline; e.g. 14.5 -
						// 12 = 2.5 rounds away from zero to 3, which moves the text down 3 pixels.
						int num2 = (int)System.Math.Round((double)(adornment.ViewLine.Baseline - hx.Baseline), MidpointRounding.AwayFromZero);
						rectangle.Y = rectangle.Y + num2;
						context.DrawText(rectangle.Location, textLayout.Lines[0]);
					}
					finally
					{
						// The layout is disposed even if drawing throws.
						if (textLayout != null)
						{
							((System.IDisposable)textLayout).Dispose();
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates and returns a new manager attached to the specified text view instance.
		/// </summary>
		public static CollapsedTextAdornmentManager Create(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view)
		{
			return new CollapsedTextAdornmentManager(view);
		}

		/// <summary>
		/// Called when the manager is closed.
		/// </summary>
		protected override void OnClosed()
		{
			this.AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
			base.OnClosed();
		}

		/// <contentfrom cref="AdornmentManagerBase.AddAdornment(AdornmentChangeReason, ITextViewLine, TagSnapshotRange&lt;T&gt;, TextBounds)" />
		protected override void AddAdornment(AdornmentChangeReason reason, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine, TagSnapshotRange<de.hxY> tagRange, TextBounds tagMarginBounds)
		{
			if (tagRange == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(29234));
			}

			int x = tagMarginBounds.X;
			int y = tagMarginBounds.Y;
			int width = tagMarginBounds.Width;
			int height = tagMarginBounds.Height;
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view = this.View;

			// Printer views get a callback-drawn adornment with Default tracking instead of a UI
			// element.
			if (view is QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView)
			{
				this.AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(this.DrawCollapsedText), new Rectangle(x, y, width, height), tagRange.Tag, viewLine, tagRange.SnapshotRange, QuaneniaSoftware.Text.TextRangeTrackingModes.Default, null);
				return;
			}

			CollapsedRegionAdornment collapsedRegionAdornment = new CollapsedRegionAdornment(tagRange);
			collapsedRegionAdornment.FpC(width);
			collapsedRegionAdornment.apX(height);
			collapsedRegionAdornment.Content = tagRange.Tag.Text;
			collapsedRegionAdornment.FontSize = this.View.DefaultFontSize;
			// This is the same rounded baseline difference that DrawCollapsedText applies when
			// printing.
			collapsedRegionAdornment.Up2((int)Math.Round((double)(viewLine.Baseline - tagRange.Tag.Baseline), MidpointRounding.AwayFromZero));
			collapsedRegionAdornment.FontFamilyName = this.View.DefaultFontFamilyName;
			IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
			IHighlightingStyle highlightingStyle = (highlightingStyleRegistry == null ? null : highlightingStyleRegistry[uh.CollapsedText]);
			if (highlightingStyle != null)
			{
				if (highlightingStyle.Foreground.HasValue)
				{
					collapsedRegionAdornment.Foreground = highlightingStyle.Foreground;
				}
			}
			// The element is added at the margin's top-left under the tag's Key, and only then
			// arranged into the full margin rectangle.
			this.AdornmentLayer.AddAdornment(reason, collapsedRegionAdornment, new Point(tagMarginBounds.X, tagMarginBounds.Y), tagRange.Tag.Key, null);
			collapsedRegionAdornment.Arrange(new Rectangle(x, y, width, height));
		}
	}
}
