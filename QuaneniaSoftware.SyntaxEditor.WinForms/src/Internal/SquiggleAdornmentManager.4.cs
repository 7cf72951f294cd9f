/*
 * Draws a squiggly underline for each squiggle tag range in a text view. AddAdornment registers
 * one adornment per tag range, but only while IsActive is true. UpdateIsActive lets printer views
 * follow the print setting for squiggle lines. Any other view keeps squiggles on. At draw time,
 * the colour comes from the highlighting style of the tag's classification type, and the line is
 * drawn only where it crosses the clip area.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal partial class SquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
{
    private void DrawSquiggle(TextViewDrawContext context, IAdornment adornment)
	{
		ISquiggleTag squiggleTag = adornment.Tag as ISquiggleTag;

		ITextView view = base.View;
		// Red is the fallback when there is no tag, classification type, style registry, style, or
		// foreground colour.
		Color color = Color.Red;
        IClassificationType classificationType = squiggleTag?.ClassificationType;
		if (classificationType != null)
		{
			IHighlightingStyleRegistry highlightingStyleRegistry = view.HighlightingStyleRegistry;
			if (highlightingStyleRegistry != null)
			{
				IHighlightingStyle highlightingStyle = highlightingStyleRegistry[classificationType];
				if (highlightingStyle != null)
				{
					Color? foreground = highlightingStyle.Foreground;
					// A style without a foreground keeps the fallback colour rather than using an
					// empty colour.
					if (foreground.HasValue)
					{
						Color? foreground2 = highlightingStyle.Foreground;
						color = foreground2.Value;
					}
				}
			}
		}
        Rectangle textAreaBounds = context.TextAreaBounds;
        int x = textAreaBounds.X;
        Point point = adornment.Location;
        int x2 = x + point.X;
        TextViewScrollState scrollState = view.ScrollState;
        // The calculation matches the delimiter highlight: text area X plus adornment X, minus the
        // horizontal scroll amount.
        int x3 = x2 - scrollState.HorizontalAmount;
        int y = textAreaBounds.Y;
        point = adornment.Location;
        Rectangle rectangle = new Rectangle(new Point(x3, y + point.Y), adornment.Size);
        Rectangle rectangle2 = context.ClipBounds;
		// Squiggles outside the current clip rectangle are skipped, so a partial repaint draws
		// only the affected ones.
		if (rectangle2.IntersectsWith(rectangle))
		{
			context.DrawSquiggleLine(rectangle, color);
		}
    }

	private void UpdateIsActive()
	{
		// A view that is not a printer view makes the conditional chain null, so the coalescing
		// gives true.
		IsActive = (base.View as IPrinterView)?.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible ?? true;
	}

	protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<ISquiggleTag> tagRange, TextBounds bounds)
	{
		// While inactive, no adornment is created, and null arguments are not checked.
		if (IsActive)
		{
			if (viewLine == null)
			{
				throw new ArgumentNullException("viewLine");
			}
			if (tagRange == null)
			{
				throw new ArgumentNullException("tagRange");
			}
            Rectangle rect = bounds.Rect;
            base.AdornmentLayer.AddAdornment(reason, DrawSquiggle, rect, tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
        }
    }

	/// <summary>
	/// Unlike Attach on the other managers, the new instance is returned to the caller.
	/// </summary>
	public static SquiggleAdornmentManager Create(ITextView view)
    {
		return new SquiggleAdornmentManager(view);
    }
}
