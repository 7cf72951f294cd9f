/*
 * Shows the text of collapsed regions inline, at the bounds the base class supplies for each
 * CollapsedTextInfo tag. On screen, AddAdornment builds a CollapsedRegionAdornment element with
 * the view's font, the tag's text and an optional foreground from the highlighting registry. On a
 * printer view it instead registers a rectangle drawn through the Draw callback. Draw paints a
 * rounded border and the first text line, shifted down to align with the line's baseline. Closing
 * the manager removes all adornments from the layer.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

internal partial class IntraTextCollapsedTextManager : IntraTextAdornmentManagerBase<ITextView, CollapsedTextInfo>
{
    public static IntraTextCollapsedTextManager Create(ITextView view)
    {
        return new IntraTextCollapsedTextManager(view);
    }

    protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<CollapsedTextInfo> range, TextBounds bounds)
    {
        if ((range == null))
        {
            // A null range is rejected before any bounds or tag data are read.
            throw new ArgumentNullException("range");
        }
        int x = bounds.X;
        int y = bounds.Y;
        int width = bounds.Width;
        int height = bounds.Height;
        if ((View is IPrinterView))
        {
            // Printer views get a callback-drawn area rather than a visual element, and the tag is
            // stored so Draw can read its text and baseline.
            AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(Draw), new Rectangle(x, y, width, height), range.Tag, viewLine, range.SnapshotRange, TextRangeTrackingModes.Default, null);
            return;
        }
        CollapsedRegionAdornment collapsedRegionAdornment = new CollapsedRegionAdornment(range);
        collapsedRegionAdornment.Ps4(width);
        collapsedRegionAdornment.is7(height);
        collapsedRegionAdornment.Content = range.Tag.Text;
        collapsedRegionAdornment.FontSize = View.DefaultFontSize;
        // The offset passed in is the view line's baseline minus the tag's baseline, rounded away
        // from zero on ties: 14.5 − 12 = 2.5 gives 3.
        collapsedRegionAdornment.Hsb((int)Math.Round((double)(viewLine.Baseline - range.Tag.Baseline), MidpointRounding.AwayFromZero));
        collapsedRegionAdornment.FontFamilyName = View.DefaultFontFamilyName;
        IHighlightingStyle highlightingStyle = View.HighlightingStyleRegistry?[HighlightingStyleRegistryStandardKeys.CollapsedText];
        // Foreground is copied only when the registry, the style and its Foreground value all
        // exist; otherwise the element keeps its own default.
        if ((highlightingStyle?.Foreground.HasValue ?? false))
        {
            collapsedRegionAdornment.Foreground = highlightingStyle.Foreground;
        }
        // The adornment is keyed by the tag's Key, then arranged at the same origin with the full
        // size from the supplied bounds.
        AdornmentLayer.AddAdornment(reason, collapsedRegionAdornment, new Point(x, y), range.Tag.Key, null);
        collapsedRegionAdornment.Arrange(new Rectangle(x, y, width, height));
    }

    protected override void OnClosed()
    {
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
        base.OnClosed();
    }

    private void Draw(TextViewDrawContext context, IAdornment adornment)
    {
        // When the tag is not a CollapsedTextInfo, this is null: the border is still drawn but the
        // text is skipped.
        CollapsedTextInfo collapsedTextInfo = adornment.Tag as CollapsedTextInfo;
        ITextView view = View;
        Rectangle textAreaBounds = context.TextAreaBounds;
        // Location is relative to the text area, so it is offset by the text area's origin and
        // shifted left by the horizontal scroll; X 30 at text area X 50 and scroll 20 gives 60.
        Rectangle rectangle = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
        if (!context.ClipBounds.IntersectsWith(rectangle))
        {
            // Areas outside the clip bounds are skipped before any style lookup or text layout.
            return;
        }
        IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
        IHighlightingStyle highlightingStyle = highlightingStyleRegistry?[HighlightingStyleRegistryStandardKeys.CollapsedText];
        // Gray is used when no collapsed-text foreground is set.
        Color color = Color.Gray;
        if ((highlightingStyle?.Foreground.HasValue ?? false))
        {
            color = highlightingStyle.Foreground.Value;
        }
        // The border has a corner radius of 2 and a solid 1-pixel line.
        context.DrawRoundedRectangle(rectangle, 2f, color, LineKind.Solid, 1f);
        if (!string.IsNullOrEmpty(collapsedTextInfo?.Text))
        {
            using ITextLayout textLayout = context.Canvas.CreateTextLayout(collapsedTextInfo.Text, float.MaxValue, View.DefaultFontFamilyName, View.DefaultFontSize, color);
            // The same baseline offset as on screen moves the text down, so it sits on the line's
            // baseline; the layout's unbounded width keeps the text on one line, and only Lines[0]
            // is drawn.
            int y = (int)Math.Round((double)(adornment.ViewLine.Baseline - collapsedTextInfo.Baseline), MidpointRounding.AwayFromZero);
            rectangle.Y += y;
            context.DrawText(rectangle.Location, textLayout.Lines[0]);
        }
    }
}
