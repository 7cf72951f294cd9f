/*
 * Draws vertical column guide lines across a text view as a drawn adornment. Update sets IsActive
 * from the editor's AreColumnGuidesVisible setting, or from the print settings when the view is a
 * printer view. Update runs on each text-area layout event and again at the start of every
 * RenderMargin call. RenderMargin turns each guide's placement into an x offset from the text
 * area's left edge, adjusted for padding and horizontal scroll. OnClosed detaches the layout
 * handler and removes the adornment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal partial class ColumnMarginDisplayManager : AdornmentManagerBase<ITextView>
{
    // Static factory method for creating the manager
    public static void Create(ITextView view)
    {
        new ColumnMarginDisplayManager(view);
    }

    protected override void OnClosed()
    {
        // Detaching first stops later layout events from calling Update on a manager that is
        // closing.
        View.TextAreaLayout -= HandleTextAreaLayout;
        if (((marginAdornment != null)))
        {
            AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, marginAdornment);
            // Clearing the field makes a repeated OnClosed skip the removal.
            marginAdornment = null;
        }
        base.OnClosed();
    }

    // Handles the TextAreaLayout event
    private void HandleTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
    {
        Update();
    }


    protected override void OnIsActiveChanged()
    {
        // Only a repaint is requested, because RenderMargin itself checks IsActive when it next
        // draws.
        View.InvalidateRender();
    }

    // Renders the column guides
    private void RenderMargin(TextViewDrawContext context, IAdornment adornment)
    {
        // Refreshing here means the visibility setting in force at paint time decides the outcome,
        // even if no layout event came first.
        Update();
        ITextView view = View;
        IColumnGuideCollection columnGuides = view.SyntaxEditor.ColumnGuides;
        if (!((!IsActive) | ((columnGuides == null))) && columnGuides.Count > 0)
        {
            int num = 1;
            // The DPI scale is rounded to a whole multiplier, away from zero on ties: 1.5 gives 2
            // and 1.25 gives 1.
            int num2 = (int)Math.Round((double)context.DpiScale, MidpointRounding.AwayFromZero);
            int defaultCharacterWidth = view.DefaultCharacterWidth;
            Rectangle bounds = context.Bounds;
            Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
            // With num equal to 1, this is simply the viewport's X minus one.
            int num3 = (textAreaViewportBounds.X - 1) / num;
            foreach (IColumnGuide columnGuide in columnGuides)
            {
                double num4;
                switch (columnGuide.Placement)
                {
                    case ColumnGuidePlacement.CharacterWidth:
                        {
                            int num5 = columnGuide.PlacementValue;
                            // For example, a default character width of 8 and a placement value of
                            // 80 give an offset of 640.
                            num4 = (double)(defaultCharacterWidth * num5);
                            break;
                        }
                    case ColumnGuidePlacement.Absolute:
                        num4 = columnGuide.PlacementValue;
                        break;
                    default:
                        // Any other placement throws, so no guide after it in the collection is
                        // drawn.
                        throw new NotImplementedException($"The specified {columnGuide.Placement} value is not supported.");
                }
                int num6 = num3;
                Padding textAreaPadding = view.TextAreaPadding;
                double num7 = (double)(num6 + textAreaPadding.Left) + num4;
                TextViewScrollState scrollState = view.ScrollState;
                // Worked example: viewport X 40, left padding 2, offset 640 and scroll 100 give 39
                // + 2 + 640 − 100 = 581.
                num7 -= scrollState.HorizontalAmount;
                // The cast truncates the fractional x, and the line spans the full height of the
                // draw context's bounds.
                Point point = new Point((int)num7, bounds.Top);
                Point point2 = new Point(point.X, point.Y + bounds.Height);
                // A guide's own color wins; otherwise the color comes from the context's
                // ColumnGuidesBackground through IqR.
                Color color = columnGuide.Color ?? TextViewDrawContext.IqR(context.ColumnGuidesBackground).Value;
                // Thickness scales with the rounded DPI multiplier, so thickness 1 at a 1.5 scale
                // draws 2 wide.
                context.DrawLine(point, point2, color, columnGuide.LineKind, (float)(columnGuide.Thickness * num2));
            }
        }
    }

    private void Update()
    {
        IPrinterView printerView = View as IPrinterView;
        IsActive = printerView != null ? printerView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : View.SyntaxEditor.AreColumnGuidesVisible;
    }

    private readonly Logger logger;

    private IAdornment marginAdornment;
}
