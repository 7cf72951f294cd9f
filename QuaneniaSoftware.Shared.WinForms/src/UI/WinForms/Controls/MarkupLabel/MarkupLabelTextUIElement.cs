using System;
using System.Drawing;
using System.Windows.Forms;
namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>Represents an element to display text.</summary>
public class MarkupLabelTextUIElement : MarkupLabelUIElement {
    /// <summary>The descent of the item.</summary>
    private float itemDescent;

    /// <summary>The text.</summary>
    private string text;

    /// <summary>Initializes a new instance of the <see cref="MarkupLabelTextUIElement"/> class.</summary>
    /// <param name="element">The <see cref="MarkupLabelElement"/> associated with the instance.</param>
    /// <param name="text">The text.</param>
    public MarkupLabelTextUIElement(MarkupLabelElement element, string text)
    : base(element) {
        this.text = text;
    }

    /// <summary>Gets the actual clipping rectangle in which the element will be clipped.</summary>
    /// <value>A <see cref="Rectangle"/> structure.</value>
    public override Rectangle ClipBounds => ((IUIElement)((ILogicalTreeNode)this).Parent).ClipBounds;

    /// <summary>Gets the Y position within the element where the baseline is located.</summary>
    /// <value>The Y position within the element where the baseline is located.</value>
    public override int Descent => (int)Math.Round(itemDescent);

    /// <summary>
    /// Determines the cached size measurement of the element and its children.  The default
    /// implementation handles simple scenarios, but can be overridden to support more complex
    /// element trees.
    /// </summary>
    /// <param name="g">The <see cref="Graphics"/> used to measure the element.</param>
    /// <param name="availableSize">The area available for the element and its children.</param>
    /// <returns>
    /// The preferred <see cref="Size"/> of the element and its children based on the specified
    /// area available for the element.
    /// </returns>
    protected override Size MeasureOverride(Graphics g, Size availableSize) {
        var size = CachedSize;
        if (!size.IsEmpty)
            return CachedSize;

        var font = Element.GetFont();
        // Computed only while zero, so a font whose descent rounds out to zero is worked out again
        // on every uncached measure.
        if (itemDescent == 0) {
            // Font descent in the font's size units. For example, size 12 with a cell descent of
            // 500 and an em height of 2000 gives 3.
            itemDescent = font.Size * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        }

        CachedSize = DrawingHelper.MeasureString(g, text, font, Element.MarkupLabel.StringFormat);
        return CachedSize;
    }

    /// <summary>Called when the element should render its user interface.</summary>
    /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnRender(PaintEventArgs e) {
        var font = Element.GetFont();
        var backgroundColor = Element.GetBackColor(GetDrawState());
        // Color.Empty means no background, so the fill is skipped and whatever is beneath shows
        // through.
        if (backgroundColor != Color.Empty) {
            using var backgroundBrush = new SolidBrush(backgroundColor);
            e.Graphics.FillRectangle(backgroundBrush, Bounds);
        }
        // Only the brush's color is used. DrawString receives the color, not the brush.
        using var textBrush = new SolidBrush(Element.GetForeColor(GetDrawState()));
        DrawingHelper.DrawString(e.Graphics, text, font, textBrush.Color, Bounds, Element.MarkupLabel.StringFormat);
    }

    /// <summary>Gets the text.</summary>
    /// <value>The text.</value>
    public string Text => text;
}
