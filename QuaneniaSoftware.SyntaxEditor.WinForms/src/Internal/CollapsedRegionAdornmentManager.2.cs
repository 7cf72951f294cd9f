/*
 * Adds an adornment for each FLm tag range in a text view's adornment layer. For printer views
 * AddAdornment registers DrawCollapsedRegion as a draw callback, which paints a rounded outline
 * and the tag's text at render time. For other views it builds a CollapsedRegionAdornment sized
 * and styled from the view's defaults and the CollapsedText highlighting style, then adds and
 * arranges it at the given bounds. OnClosed clears every adornment from the layer.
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
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
	internal partial class CollapsedRegionAdornmentManager : IntraTextAdornmentManagerBase<ITextView, FLm>
	{
		protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, TagSnapshotRange<FLm> tagRange, TextBounds bounds)
		{
			// Both branches read tagRange.Tag, so a null range is rejected before any work.
			if (tagRange == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(27412));
			}
			int x = bounds.X;
			int Y = bounds.Y;
			int width = bounds.Width;
			int height = bounds.Height;
			if (this.View is IPrinterView)
			{
				base.AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(this.DrawCollapsedRegion), new Rectangle(x, Y, width, height), tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.Default, null);
				return;
			}
			var val = new CollapsedRegionAdornment(tagRange);
			val.Nc7(width);
			val.IcU(height);
			val.Content = tagRange.Tag.Text;
			val.FontSize = this.View.DefaultFontSize;
			// The line baseline minus the tag baseline, rounded half away from zero, goes to Mc3;
			// 14 − 11.5 = 2.5 gives 3.
			val.Mc3((int)Math.Round((double)(viewLine.Baseline - tagRange.Tag.Baseline), MidpointRounding.AwayFromZero));
			val.FontFamilyName = this.View.DefaultFontFamilyName;
			IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
			IHighlightingStyle highlightingStyle = (highlightingStyleRegistry != null) ? highlightingStyleRegistry[Il.CollapsedText] : null;
			// The element's foreground is replaced only when the registry exists and the
			// CollapsedText style sets a foreground.
			if (highlightingStyle != null && highlightingStyle.Foreground != null)
			{
				val.Foreground = highlightingStyle.Foreground;
			}
			// The element is added at the bounds' corner under the tag's Key, then arranged into
			// the full rectangle.
			base.AdornmentLayer.AddAdornment(changeReason, val, new Point(x, Y), tagRange.Tag.Key, null);
			val.Arrange(new Rectangle(x, Y, width, height));
		}

		public static CollapsedRegionAdornmentManager Create(ITextView view)
		{
			return new CollapsedRegionAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			base.AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
			base.OnClosed();
		}

		/// <summary>
		/// Turns the stored location into canvas coordinates by adding the text area origin and
		/// subtracting the horizontal scroll, and draws only if that rectangle meets the clip
		/// bounds. Without a CollapsedText foreground the colour falls back to gray.
		/// </summary>
		private void DrawCollapsedRegion(TextViewDrawContext context, IAdornment adornment)
		{
			FLm flm = adornment.Tag as FLm;
			ITextView view = this.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			Rectangle rectangle = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			if (context.ClipBounds.IntersectsWith(rectangle))
			{
				IHighlightingStyleRegistry highlightingStyleRegistry = this.View.HighlightingStyleRegistry;
				IHighlightingStyle highlightingStyle = (highlightingStyleRegistry != null) ? highlightingStyleRegistry[Il.CollapsedText] : null;
				Color foreground = Color.Gray;
				if (highlightingStyle != null && highlightingStyle.Foreground != null)
				{
					foreground = highlightingStyle.Foreground.Value;
				}
				context.DrawRoundedRectangle(rectangle, 2f, foreground, LineKind.Solid, 1f);
				if (!string.IsNullOrEmpty((flm != null) ? flm.Text : null))
				{
					using (ITextLayout textLayout = context.Canvas.CreateTextLayout(flm.Text, float.MaxValue, this.View.DefaultFontFamilyName, this.View.DefaultFontSize, foreground))
					{
						// The text moves down by the same rounded baseline difference AddAdornment
						// uses, and only the first laid-out line is drawn.
						int num = (int)Math.Round((double)(adornment.ViewLine.Baseline - flm.Baseline), MidpointRounding.AwayFromZero);
						rectangle.Y += num;
						context.DrawText(rectangle.Location, textLayout.Lines[0]);
					}
				}
			}
		}
	}
}
