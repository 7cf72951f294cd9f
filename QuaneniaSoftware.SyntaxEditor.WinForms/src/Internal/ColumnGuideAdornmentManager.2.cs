/*
 * Draws vertical column guide lines across a text view. On each draw, AdornmentCallback first
 * refreshes IsActive through UpdateState. It then turns each guide's placement into an x pixel
 * position and draws a line over the full height of the draw bounds. UpdateState also runs on
 * TextAreaLayout. It reads visibility from print settings for printer views and from the editor
 * for other views. A change of IsActive forces a re-render, and OnClosed unhooks the layout
 * handler and removes the adornment before base close.
 */
namespace QuaneniaSoftware.Internal;

using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.UI.WinForms;

internal partial class ColumnGuideAdornmentManager : AdornmentManagerBase<ITextView>
{
    
    // Fields
    private IAdornment fAdornment;
    private readonly QuaneniaSoftware.Products.Logging.Logger fLogger;
    private static ColumnGuideAdornmentManager instance;

    // Methods
    private void AdornmentCallback(TextViewDrawContext drawContext, IAdornment adornment)
    {
        // The state is refreshed on every draw, so a visibility setting that changes between
        // layout events still takes effect here.
        this.UpdateState();
        ITextView view = this.View;
        IColumnGuideCollection columnGuides = view.SyntaxEditor.ColumnGuides;
        // Nothing is drawn while the manager is inactive or the guide collection is null or empty.
        if ((this.IsActive && (columnGuides != null)) && (columnGuides.Count > 0))
        {
            float dpiScale = drawContext.DpiScale;
            // The DPI scale is rounded away from zero to a whole multiplier for line thickness:
            // 1.5 gives 2 and 1.25 gives 1.
            int num3 = (int) Math.Round((double) dpiScale, MidpointRounding.AwayFromZero);
            int defaultCharacterWidth = view.DefaultCharacterWidth;
            Rectangle bounds = drawContext.Bounds;
            Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
            foreach (IColumnGuide guide in columnGuides)
            {
                double num6;
                if (guide.Placement == ColumnGuidePlacement.Character)
                {
                    int placementValue = guide.PlacementValue;
                    // A Character guide sits a number of columns in, at the default character
                    // width each. For example, width 7 at column 80 gives 560 px.
                    num6 = defaultCharacterWidth * placementValue;
                }
                else
                {
                    // Only Character and Absolute placements are handled. Any other placement
                    // throws and ends drawing for the remaining guides in this pass.
                    if (guide.Placement != ColumnGuidePlacement.Absolute)
                    {
                        throw new NotImplementedException("Unknown placement " + guide.Placement + ".");
                    }
                    num6 = guide.PlacementValue;
                }
                int textMarginWidth = ((textAreaViewportBounds.X - 1) / 1);
                // Padding and the guide offset are added, and the horizontal scroll is subtracted
                // so guides move with the text. For example, viewport X 41 gives 40, and with
                // padding 4, offset 560 and scroll 100 the result is 504.
                int position = (int) (((textMarginWidth + view.TextAreaPadding.Left) + num6) - view.ScrollState.HorizontalAmount);
                Point point = new Point(position, bounds.Top);
                // The end point keeps the same x, so the line is vertical and spans the draw
                // bounds' height.
                Point point2 = new Point(point.X, point.Y + bounds.Height);
				Color? color1 = guide.Color;
				Point startPoint = point; 
				Point endPoint = point2;
				Color lineColor = color1.GetValueOrDefault();
				// A guide without its own color falls back to the context's
				// ColumnGuidesBackground. If that is also null, reading .Value throws
				// InvalidOperationException.
				if (((color1.HasValue == false)))
				{
					Color? columnGuidesBackground = drawContext.ColumnGuidesBackground;
					lineColor = columnGuidesBackground!.Value;
				}

				int thickness = guide.Thickness;

				int num9 = num3;
				// Thickness is scaled by the rounded DPI multiplier, so thickness 1 at scale 1.5
				// draws 2 px wide.
				drawContext.DrawLine(startPoint, endPoint, lineColor, guide.LineKind, ((float) ((thickness * num9))));
            }
        }
    }

    private void View_TextAreaLayout(object t5r, TextViewTextAreaLayoutEventArgs GUA)
    {
        this.UpdateState();
    }

    private void UpdateState()
    {
        // Printer views take visibility from print settings; every other view uses the editor's
        // own flag.
        IPrinterView shSQ = this.View as IPrinterView;
        this.IsActive = ((shSQ != null) ? shSQ.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : this.View.SyntaxEditor.AreColumnGuidesVisible);
    }

    public static void Register(ITextView view)
    {
        new ColumnGuideAdornmentManager(view);
    }

    protected override void OnClosed()
    {
        // The handler is detached first so layout events no longer reach a closed manager. The
        // adornment is removed once and then cleared.
        this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.View_TextAreaLayout);
        if (this.fAdornment != null)
        {
            this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.fAdornment);
            this.fAdornment = null;
        }
        base.OnClosed();
    }

    protected override void OnIsActiveChanged()
    {
        // Re-rendering right away makes the guides appear or vanish as soon as the active state
        // flips.
        this.View.InvalidateRender();
    }

    internal static bool IsInstanceNull()
    {
        return instance == null;
    }

    internal static ColumnGuideAdornmentManager GetInstance()
    {
        return instance;
    }
}
