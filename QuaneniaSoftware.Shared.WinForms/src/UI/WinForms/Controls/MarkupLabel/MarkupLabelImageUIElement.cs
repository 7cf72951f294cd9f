using System;
using System.Drawing;
using System.Windows.Forms;
namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>Represents an element to display an image.</summary>
public class MarkupLabelImageUIElement : MarkupLabelUIElement {
    /// <summary>The descent of the item.</summary>
    private float itemDescent;

    /// <summary>The image instance.</summary>
    private Image? image;

    /// <summary>Initializes a new instance of the <see cref="MarkupLabelImageUIElement"/> class.</summary>
    /// <param name="element">The <see cref="MarkupLabelElement"/> associated with the instance.</param>
    /// <param name="image">An <see cref="Image"/>.</param>
    public MarkupLabelImageUIElement(MarkupLabelElement element, Image? image)
    : base(element) {
        this.image = image;
    }

    /// <summary>Gets the Y position within the element where the baseline is located.</summary>
    /// <value>The Y position within the element where the baseline is located.</value>
    public override int Descent {
        get {
            // Only baseline-aligned images report the font descent. Other alignments return 0, so
            // the layout puts the image bottom on the line's baseline instead of below it.
            if (((MarkupLabelImageElement)Element).Align == MarkupLabelElementAlign.Baseline)
                return (int)Math.Round(itemDescent);
            return 0;
        }
    }

    /// <summary>Handles any tasks as the result of the DPI scaling factor changing for the associated control.</summary>
    /// <param name="scaleFactor">The new scale factor.</param>
    public override void DpiScaleChanged(SizeF scaleFactor) {
        // Handle base class logic
        base.DpiScaleChanged(scaleFactor);

        // Reset so the next measure works the descent out again from the font at the new scale,
        // since MeasureOverride computes it only while it is zero.
        itemDescent = 0;
    }

    /// <summary>Gets or sets the image.</summary>
    /// <value>The image.</value>
    public Image? Image {
        get => image;
        set => image = value;
    }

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
        // A non-empty cached size is returned as is, so the descent and the size are worked out at
        // most once per cached measurement.
        if (!size.IsEmpty)
            return CachedSize;

        if (itemDescent == 0) {
            var font = Element.GetFont();
            // Font descent in the font's size units. For example, size 12 with a cell descent of
            // 500 and an em height of 2000 gives 3.
            itemDescent = font.Size * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        }

        // With no image, a 12 by 12 logical placeholder is sized through the element's DPI
        // scaling.
        CachedSize = image?.Size ?? ((IDpiAwareElement)this).ScaleLogicalValue(new Size(12, 12));
        return CachedSize;
    }

    /// <summary>Called when the element should render its user interface.</summary>
    /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnRender(PaintEventArgs e) {
        if (image != null) {
            DrawingHelper.DrawImage(e.Graphics, image, Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height, 1f, RotateFlipType.RotateNoneFlipNone);
        }
        else {
            // Missing-image placeholder: a white box with a red border and a red X. The -1 offsets
            // keep the right and bottom edges inside Bounds.
            e.Graphics.FillRectangle(Brushes.White, Bounds);

            var pen = new Pen(Color.Red);
            e.Graphics.DrawRectangle(pen, Bounds.Left, Bounds.Top, Bounds.Width - 1, Bounds.Height - 1);
            e.Graphics.DrawLine(pen, Bounds.Left, Bounds.Top, Bounds.Right - 1, Bounds.Bottom - 1);
            e.Graphics.DrawLine(pen, Bounds.Left, Bounds.Bottom - 1, Bounds.Right - 1, Bounds.Top);
            pen.Dispose();
        }
    }
}
