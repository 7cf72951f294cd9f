/*
 * Draws vertical column guide lines over the full height of the drawing bounds for each guide in
 * the editor's ColumnGuides. DrawColumnGuides, used as a draw callback, first refreshes IsActive,
 * then computes each guide's x from its placement value, the left edge of the text-area viewport,
 * the padding and the horizontal scroll. IsActive follows the print settings in print views and
 * the editor setting otherwise, and each change invalidates rendering. Attach constructs a manager
 * without keeping a reference, and OnClosed unsubscribes the layout handler and removes the
 * adornment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
internal partial class ColumnGuideManager : AdornmentManagerBase<ITextView> {
    private IAdornment adornment;
    private readonly Logger logger;

    private void DrawColumnGuides(TextViewDrawContext context, IAdornment drawnAdornment) {
        UpdateIsActive();
        ITextView view = View;
        IColumnGuideCollection columnGuides = view.SyntaxEditor.ColumnGuides;
        if (!IsActive || columnGuides == null || columnGuides.Count <= 0) {
            return;
        }
        int scale = 1;
        int dpiScale = (int)Math.Round((double)context.DpiScale, MidpointRounding.AwayFromZero);
        int defaultCharacterWidth = view.DefaultCharacterWidth;
        Rectangle bounds = context.Bounds;
        Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
        int left = (textAreaViewportBounds.X - 1) / scale;
        foreach (IColumnGuide columnGuide in columnGuides) {
            double offset;
            ColumnGuidePlacement placement = columnGuide.Placement;
            // The default placement counts columns, so 80 columns at a character width of 7 give
            // 560. Absolute placement uses the value as it stands, and any other placement throws
            // NotImplementedException.
            if (placement == default(ColumnGuidePlacement)) {
                int placementValue = columnGuide.PlacementValue;
                offset = defaultCharacterWidth * placementValue;
            } else if (placement == ColumnGuidePlacement.Absolute) {
                offset = columnGuide.PlacementValue;
            } else {
                throw new NotImplementedException(string.Format(EncodedStrings.Get(223446), columnGuide.Placement));
            }
            Padding padding = view.TextAreaPadding;
            // For example, viewport X 50 gives left 49; with padding 4 and offset 560, x is 613,
            // and a horizontal scroll of 100 puts the line at 513.
            double x = left + padding.Left + offset;
            TextViewScrollState scrollState = view.ScrollState;
            int lineX = (int)(x - scrollState.HorizontalAmount);
            Point point = new Point(lineX, bounds.Top);
            Point point2 = new Point(point.X, point.Y + bounds.Height);
            Color? color = columnGuide.Color;
            // A guide without its own color falls back to the value derived by ox8 from the
            // context's ColumnGuidesBackground.
            Color columnGuideColor = color.HasValue ? color.GetValueOrDefault() : TextViewDrawContext.ox8(context.ColumnGuidesBackground).Value;
            // Thickness is multiplied by the DPI scale rounded half away from zero, so a scale of
            // 1.5 doubles it.
            context.DrawLine(point, point2, columnGuideColor, columnGuide.LineKind, (float)(columnGuide.Thickness * dpiScale));
        }
    }
    private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
        UpdateIsActive();
    }
    /// <summary>
    /// Print views read visibility from the print settings and other views from the editor, so
    /// printing can differ from the screen.
    /// </summary>
    private void UpdateIsActive() {
        IPrinterView printer = View as IPrinterView;
        IsActive = ((printer != null) ? printer.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : View.SyntaxEditor.AreColumnGuidesVisible);
    }
    public static void Attach(ITextView view) {
        new ColumnGuideManager(view);
    }
    protected override void OnClosed() {
        View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(OnTextAreaLayout);
        if (adornment != null) {
            AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
            adornment = null;
        }
        base.OnClosed();
    }
    protected override void OnIsActiveChanged() {
        View.InvalidateRender();
    }
}
}
