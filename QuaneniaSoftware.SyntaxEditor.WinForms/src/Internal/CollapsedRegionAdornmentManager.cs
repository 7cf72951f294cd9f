/*
 * Shows each collapsed-region tag range in a text view as an adornment covering the given bounds.
 * Print views get a draw callback, DrawAdornment, which paints a rounded outline and the tag text
 * straight into the draw context. Other views get a CollapsedRegionAdornment element sized to the
 * bounds and styled with the view's default font and the CollapsedText highlighting style.
 * OnClosed removes all adornments from the layer.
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

namespace QuaneniaSoftware.Internal {
internal partial class CollapsedRegionAdornmentManager : IntraTextAdornmentManagerBase<ITextView, XNt> {
    protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<XNt> tagRange, TextBounds bounds) {
        if (tagRange == null) {
            throw new ArgumentNullException(EncodedStrings.Get(29254));
        }
        int x = bounds.X;
        int y = bounds.Y;
        int width = bounds.Width;
        int height = bounds.Height;
        // The tag is stored with the printed adornment so that DrawAdornment can later read its
        // text and baseline; its range uses the default tracking modes.
        IPrinterView printer = View as IPrinterView;
        if (printer != null) {
            DrawAdornmentCallback callback = DrawAdornment;
            Rectangle adornmentBounds = new Rectangle(x, y, width, height);
            XNt tag = tagRange.Tag;
            TextRange range = tagRange.SnapshotRange;
            AdornmentLayer.AddAdornment(reason, callback, adornmentBounds, tag, viewLine, range, TextRangeTrackingModes.Default, null);
            return;
        }
        CollapsedRegionAdornment collapsedRegionAdornment = new CollapsedRegionAdornment(tagRange);
        collapsedRegionAdornment.zZ8(width);
        collapsedRegionAdornment.TjH(height);
        collapsedRegionAdornment.Content = tagRange.Tag.Text;
        collapsedRegionAdornment.FontSize = View.DefaultFontSize;
        // The offset is the line baseline minus the tag baseline, rounded half away from zero, so
        // a line baseline of 12 and a tag baseline of 10 give 2. DrawAdornment applies the same
        // offset to its text.
        collapsedRegionAdornment.uZT((int)Math.Round((double)(viewLine.Baseline - tagRange.Tag.Baseline), MidpointRounding.AwayFromZero));
        collapsedRegionAdornment.FontFamilyName = View.DefaultFontFamilyName;
        IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
        IHighlightingStyle highlightingStyle = (highlightingStyleRegistry != null) ? highlightingStyleRegistry[xm.CollapsedText] : null;
        // The foreground is set only when the style defines one; otherwise the element keeps its
        // own.
        if (highlightingStyle != null && highlightingStyle.Foreground.HasValue) {
            collapsedRegionAdornment.Foreground = highlightingStyle.Foreground;
        }
        // The adornment is keyed by the tag's Key, then arranged into the same rectangle that was
        // used to size it.
        AdornmentLayer.AddAdornment(reason, collapsedRegionAdornment, new Point(x, y), tagRange.Tag.Key, null);
        collapsedRegionAdornment.Arrange(new Rectangle(x, y, width, height));
    }
    public static CollapsedRegionAdornmentManager Create(ITextView view) {
        CollapsedRegionAdornmentManager result = new CollapsedRegionAdornmentManager(view);
        return result;
    }
    protected override void OnClosed() {
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
        base.OnClosed();
    }
    /// <summary>
    /// Converts the stored location into drawing coordinates by adding the text-area origin and
    /// subtracting the horizontal scroll. For example, area X 40, location X 100 and scroll 30 give
    /// X 110. Anything outside the clip is skipped.
    /// </summary>
    private void DrawAdornment(TextViewDrawContext context, IAdornment adornment) {
        XNt xNt = adornment.Tag as XNt;
        ITextView view = View;
        Rectangle textAreaBounds = context.TextAreaBounds;
        TextViewScrollState scrollState = view.ScrollState;
        Rectangle rect = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - scrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
        Rectangle clipBounds = context.ClipBounds;
        if (!clipBounds.IntersectsWith(rect)) {
            return;
        }
        IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
        IHighlightingStyle highlightingStyle = ((highlightingStyleRegistry != null) ? highlightingStyleRegistry[xm.CollapsedText] : null);
        // Gray is used unless the CollapsedText style gives a foreground, and the same color
        // serves for both the outline and the text.
        Color color = Color.Gray;
        if (highlightingStyle != null && highlightingStyle.Foreground.HasValue) {
            Color? foreground = highlightingStyle.Foreground;
            color = foreground.Value;
        }
        context.DrawRoundedRectangle(rect, 2f, color, LineKind.Solid, 1f);
        // Text is drawn only when the tag has non-empty text. The unlimited layout width keeps it
        // on one line, so only Lines[0] is drawn, and the layout is disposed even if drawing
        // fails.
        if (!string.IsNullOrEmpty(xNt?.Text)) {
            ITextLayout textLayout = context.Canvas.CreateTextLayout(xNt.Text, float.MaxValue, View.DefaultFontFamilyName, View.DefaultFontSize, color);
            try {
                int num = (int)Math.Round((double)(adornment.ViewLine.Baseline - xNt.Baseline), MidpointRounding.AwayFromZero);
                rect.Y += num;
                context.DrawText(rect.Location, textLayout.Lines[0]);
            } finally {
                if (textLayout != null) {
                    textLayout.Dispose();
                }
            }
        }
    }
}
}
