using System;
using System.Drawing;
using System.Windows.Forms;
namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>Represents an element that can perform a line break.</summary>
public class MarkupLabelLineBreakUIElement : MarkupLabelUIElement {
    /// <summary>The descent of the item.</summary>
    private float itemDescent;

    /// <summary>Initializes a new instance of the <see cref="MarkupLabelLineBreakUIElement"/> class.</summary>
    /// <param name="element">The <see cref="MarkupLabelElement"/> associated with the instance.</param>
    public MarkupLabelLineBreakUIElement(MarkupLabelElement element)
    : base(element) {
    }

    /// <summary>Gets the Y position within the element where the baseline is located.</summary>
    /// <value>The Y position within the element where the baseline is located.</value>
    public override int Descent => (int)Math.Round(itemDescent);

    /// <summary>Gets a value indicating whether to perform a hard line break before the element.</summary>
    /// <value><see langword="true"/> if a hard line break is performed before the element; otherwise, <see langword="false"/>.</value>
    public override bool HardLineBreakBefore => true;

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

        if (itemDescent == 0) {
            var font = Element.GetFont();
            // Pixel descent for g: line height scaled by cell descent over line spacing. For
            // example, 15 px with line spacing 2400 and descent 480 gives 3.
            itemDescent = font.GetHeight(g) / font.FontFamily.GetLineSpacing(font.Style) * font.FontFamily.GetCellDescent(font.Style);
        }

        // A sample string is measured only to get one line's height in this font.
        var measuredSize = g.MeasureString("Text", Element.GetFont(), Int32.MaxValue, Element.MarkupLabel.StringFormat);
        // Width 0 means the break takes no horizontal room. Ceiling keeps a fractional height from
        // being cut short, so 14.2 becomes 15.
        CachedSize = new Size(0, (int)Math.Ceiling(measuredSize.Height));

        return CachedSize;
    }
}
