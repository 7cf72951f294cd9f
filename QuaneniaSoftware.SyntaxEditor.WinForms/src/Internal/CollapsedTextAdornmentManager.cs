/*
 * Shows the text of collapsed regions as inline adornments on a text view. For screen views,
 * AddAdornment builds a CollapsedRegionAdornment element sized to the given bounds. For an
 * IPrinterView, it instead registers DrawCollapsedText as a draw callback, which paints a rounded
 * border and the tag's text straight onto the draw context. Both paths take their color from the
 * CollapsedText highlighting style when that style sets a foreground. Both also align the text by
 * the difference between the view line's baseline and the tag's baseline.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	internal partial class CollapsedTextAdornmentManager : IntraTextAdornmentManagerBase<ITextView, op2>
	{
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<op2> tagRange, TextBounds bounds)
		{
			if (tagRange == null)
			{
				throw new ArgumentNullException("tagRange");
			}
			int x = bounds.X;
			int y = bounds.Y;
			int width = bounds.Width;
			int height = bounds.Height;
			// Printer views get a callback adornment carrying the tag, view line and snapshot
			// range, drawn later by DrawCollapsedText.
			if (base.View is IPrinterView)
			{
				AdornmentLayer.AddAdornment(reason, DrawCollapsedText, new Rectangle(x, y, width, height), tagRange.Tag, viewLine, tagRange.SnapshotRange);
				return;
			}
			CollapsedRegionAdornment collapsedRegionAdornment = new CollapsedRegionAdornment(tagRange);
			collapsedRegionAdornment.lPZ(width);
			collapsedRegionAdornment.rPs(height);
			collapsedRegionAdornment.Content = tagRange.Tag.Text;
			collapsedRegionAdornment.FontSize = base.View.DefaultFontSize;
			// Baseline offset rounded away from zero; for example, 12.5 becomes 13 and -0.5
			// becomes -1.
			collapsedRegionAdornment.yP9((int)Math.Round(viewLine.Baseline - tagRange.Tag.Baseline, MidpointRounding.AwayFromZero));
			collapsedRegionAdornment.FontFamilyName = base.View.DefaultFontFamilyName;
			IHighlightingStyle highlightingStyle = base.View.HighlightingStyleRegistry?[Ji.CollapsedText];
			if (highlightingStyle != null && highlightingStyle.Foreground.HasValue)
			{
				collapsedRegionAdornment.Foreground = highlightingStyle.Foreground;
			}
			// The element is added at the bounds' origin under the tag's key, then arranged into
			// the same width and height.
			AdornmentLayer.AddAdornment(reason, collapsedRegionAdornment, new Point(x, y), tagRange.Tag.Key);
			collapsedRegionAdornment.Arrange(new Rectangle(x, y, width, height));
		}

		public static CollapsedTextAdornmentManager Create(ITextView view)
		{
			return new CollapsedTextAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			// Removes every adornment in this manager's layer, with the ManagerClosed reason,
			// before the base closes.
			AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
			base.OnClosed();
		}

		private void DrawCollapsedText(TextViewDrawContext context, IAdornment adornment)
		{
			op2 tag = adornment.Tag as op2;
			ITextView view = base.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			// Converts the adornment's text-area location into canvas coordinates and undoes
			// horizontal scroll; text area X 40, location X 100 and scroll 30 give 110.
			int left = textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount;
			int top = textAreaBounds.Y + adornment.Location.Y;
			Rectangle rectangle = new Rectangle(new Point(left, top), adornment.Size);
			Rectangle clipBounds = context.ClipBounds;
			// Skips all drawing when the rectangle lies outside the clip.
			if (!clipBounds.IntersectsWith(rectangle))
			{
				return;
			}
			IHighlightingStyleRegistry highlightingStyleRegistry = base.View.HighlightingStyleRegistry;
			IHighlightingStyle highlightingStyle = highlightingStyleRegistry?[Ji.CollapsedText];
			// Gray unless the CollapsedText style sets a foreground.
			Color color = Color.Gray;
			if (highlightingStyle != null)
			{
				Color? foreground = highlightingStyle.Foreground;
				if (foreground.HasValue)
				{
					foreground = highlightingStyle.Foreground;
					color = foreground.Value;
				}
			}
			context.DrawRoundedRectangle(rectangle, 2f, color, LineKind.Solid, 1f);
			if (!string.IsNullOrEmpty(tag?.Text))
			{
				// The text is laid out with no width limit and only its first line is drawn, moved
				// down by the same baseline offset used on screen.
				ITextLayout textLayout = context.Canvas.CreateTextLayout(tag.Text, float.MaxValue, base.View.DefaultFontFamilyName, base.View.DefaultFontSize, color);
				try
				{
					int baselineOffset = (int)Math.Round(adornment.ViewLine.Baseline - tag.Baseline, MidpointRounding.AwayFromZero);
					rectangle.Y += baselineOffset;
					context.DrawText(rectangle.Location, textLayout.Lines[0]);
				}
				finally
				{
					if (textLayout != null)
					{
						textLayout.Dispose();
					}
				}
			}
		}
	}
}
