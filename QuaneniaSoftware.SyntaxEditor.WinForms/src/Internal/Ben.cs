/*
 * Draws squiggle underlines for tagged text ranges as decoration adornments on a text view.
 * AddAdornment registers each tagged range with the adornment layer and passes DrawSquiggle as the
 * callback that later paints it. IsActive gates whether adornments are added, and UpdateIsActive
 * sets it from print settings when the view is a printer view. DrawSquiggle takes its color from
 * the highlighting style of the tag's classification type and falls back to red.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	internal partial class Ben : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
	{
		private void DrawSquiggle(TextViewDrawContext drawContext, IAdornment adornment)
		{
			Color color = Color.Red;
			Rectangle clipBounds = drawContext.ClipBounds;
			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			// Moves the adornment from text-area to control coordinates, minus the horizontal
			// scroll, e.g. text area X 40, adornment X 100, scrolled 30 gives x = 110.
			int x = textAreaBounds.X + adornment.Location.X - View.ScrollState.HorizontalAmount;
			textAreaBounds = drawContext.TextAreaBounds;
			Rectangle rectangle = new Rectangle(new Point(x, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			// Skips painting when the squiggle lies wholly outside the region being redrawn.
			if (!clipBounds.IntersectsWith(rectangle))
			{
				return;
			}
			// Any null in the tag, classification, registry, style or foreground chain leaves the
			// color red.
			ISquiggleTag squiggleTag = adornment.Tag as ISquiggleTag;
			if (squiggleTag != null)
			{
				IClassificationType classificationType = squiggleTag.ClassificationType;
				if (classificationType != null)
				{
					IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
					if (highlightingStyleRegistry != null)
					{
						IHighlightingStyle iHighlightingStyle = highlightingStyleRegistry[classificationType];
						if (iHighlightingStyle != null)
						{
							Color? foreground = iHighlightingStyle.Foreground;
							if (foreground.HasValue)
							{
								color = foreground.Value;
							}
						}
					}
				}
				drawContext.DrawSquiggleLine(rectangle, color);
			}
			else
			{
				// An adornment whose tag is not a squiggle tag is still drawn, always in red.
				drawContext.DrawSquiggleLine(rectangle, color);
			}
		}

		private void UpdateIsActive()
		{
			IPrinterView printerView = View as IPrinterView;
			// Printer views follow the print setting; every other view is always active.
			IsActive = ((printerView != null) ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true);
		}

		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine textViewLine, TagSnapshotRange<ISquiggleTag> tagSnapshotRange, TextBounds textBounds)
		{
			// An inactive manager returns before the argument checks, so null arguments do not
			// throw here.
			if (!IsActive)
			{
				return;
			}
			if (textViewLine == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(36392));
			}
			if (tagSnapshotRange == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(27412));
			}
			Rectangle rect = textBounds.Rect;
			// The tracked range expands at both edges, so text typed at either end of the range
			// joins the squiggle.
			AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(DrawSquiggle), rect, tagSnapshotRange.Tag, textViewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
		}

		public static Ben Ako(ITextView view)
		{
			return new Ben(view);
		}
	}
}
