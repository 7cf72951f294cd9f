/*
 * Draws squiggle underlines for squiggle tags. While the manager is active, AddAdornment adds a
 * callback adornment that covers the tag's margin rectangle and tracks its snapshot range with
 * both edges greedy. DrawSquiggle later paints it in the foreground of the tag's classification
 * style, or in red. Printer views are active only when their print settings show squiggle lines,
 * and any other view is always active.
 */
#region Using Directives

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Drawing;

#endregion

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A decoration adornment manager responsible for rendering squiggle lines.
	/// </summary>
	internal partial class SquiggleLineAdornmentManager : DecorationAdornmentManagerBase<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView, QuaneniaSoftware.Text.Tagging.ISquiggleTag>
	{

		/// <summary>
		/// Paints one squiggle into the adornment's rectangle, mapped to screen coordinates.
		/// </summary>
		private void DrawSquiggle(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, IAdornment adornment)
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view = this.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			int num = textAreaBounds.X;
			Point location = adornment.Location;
			int num1 = num + location.X;
			TextViewScrollState scrollState = view.ScrollState;
			// The screen X is the text area X plus the adornment X minus the horizontal scroll,
			// e.g. 10 + 50 - 20 = 40; Y adds the text area Y to the adornment Y.
			int num2 = num1 - scrollState.HorizontalAmount;
			Rectangle rectangle = textAreaBounds;
			int y = rectangle.Y;
			location = adornment.Location;
			Rectangle rectangle1 = new Rectangle(new Point(num2, y + location.Y), adornment.Size);
			Rectangle rectangle2 = context.ClipBounds;

			// Nothing is drawn when the rectangle lies wholly outside the clip bounds.
			if (rectangle2.IntersectsWith(rectangle1))
			{
				// Red remains when the tag is not an ISquiggleTag, or when any link in the chain
				// is missing: the classification type, the registry, the style or the foreground.
				Color red = Color.Red;
				QuaneniaSoftware.Text.Tagging.ISquiggleTag tag = adornment.Tag as QuaneniaSoftware.Text.Tagging.ISquiggleTag;

				if (tag != null)
				{
					QuaneniaSoftware.Text.IClassificationType classificationType = tag.ClassificationType;

					if (classificationType != null)
					{
						IHighlightingStyleRegistry highlightingStyleRegistry = view.HighlightingStyleRegistry;

						if (highlightingStyleRegistry != null)
						{
							IHighlightingStyle highlightingStyle = highlightingStyleRegistry[classificationType];

							if (highlightingStyle != null)
							{
								System.Drawing.Color? foreground = highlightingStyle.Foreground;

								if (foreground.HasValue)
								{
									red = foreground.Value;
								}
							}
						}
					}
				}

				context.DrawSquiggleLine(rectangle1, red);
			}
		}

		private void UpdateIsActive()
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView printerView = this.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView;
			// Non-printer views always show squiggles; printer views defer to their print
			// settings.
			base.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true);
		}

		/// <contentfrom cref="AdornmentManagerBase.AddAdornment(AdornmentChangeReason, ITextViewLine, TagSnapshotRange&lt;T&gt;, TextBounds)" />
		protected override void AddAdornment(AdornmentChangeReason reason, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine, TagSnapshotRange<QuaneniaSoftware.Text.Tagging.ISquiggleTag> tagRange, TextBounds tagMarginBounds)
		{
			// This check comes before argument validation, so an inactive manager ignores even
			// null arguments.
			if (!base.IsActive)
			{
				return;
			}

			if (viewLine == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(38154));
			}

			if (tagRange == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(29234));
			}

			Rectangle rect = tagMarginBounds.Rect;
			// The adornment covers the whole tag margin rectangle; both edges are marked greedy,
			// unlike the Default tracking used for collapsed text.
			this.AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(this.DrawSquiggle), rect, tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.LeftEdgeGreedy | TextRangeTrackingModes.RightEdgeGreedy, null);
		}

		/// <summary>
		/// Creates and returns a new manager attached to the specified text view instance.
		/// </summary>
		public static SquiggleLineAdornmentManager Create(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view)
		{
			// Returns a new manager for the given view.
			return new SquiggleLineAdornmentManager(view);
		}
	}
}
