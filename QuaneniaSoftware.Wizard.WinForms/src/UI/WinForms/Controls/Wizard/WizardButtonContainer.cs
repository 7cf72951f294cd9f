using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

/// <summary>
/// Represents a container for wizard buttons.
/// </summary>
public class WizardButtonContainer : UIElement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardButtonContainer" /> class.
    /// </summary>
    public WizardButtonContainer()
    {
    }

    /// <summary>
    /// Creates the child <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.UIElement" /> objects managed by the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardButtonContainer" /> element.
    /// </summary>
    /// <returns>A collection of <see cref="T:System.Windows.Forms.Control" /> objects.</returns>
    protected override IList CreateChildren()
    {
        // Children are held in a UI element collection owned by this container, so added elements
        // get this container as their logical parent.
        return new UIElementCollection(this);
    }

    /// <summary>
    /// Measures the preferred size and host coordinate system of the element using the current layout.
    /// </summary>
    /// <param name="g">The <see cref="T:System.Drawing.Graphics" /> used to measure elements.</param>
    /// <param name="availableSize">The maximum size the element is permitted to be.</param>
    /// <returns>The size the element determined it needed when it measured itself.</returns>
    protected override Size MeasureOverride(Graphics g, Size availableSize)
    {
        base.MeasureOverride(g, availableSize);
        // Without a parent wizard there is no renderer to ask, so the container collapses to zero
        // height but still takes the full available width.
        if (Wizard != null)
        {
            // The renderer's height is a logical value scaled to the current DPI, so at 200
            // percent a height of 46 becomes about 92.
            return new Size(availableSize.Width, this.ScaleLogicalValue(Wizard.Renderer.WizardButtonContainerHeight));
        }
        return new Size(availableSize.Width, 0);
    }

    /// <summary>
    /// Raises the <see cref="E:QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement.Render" /> event.
    /// </summary>
    /// <param name="e">The <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.UIElement.Render" /> event data.</param>
    protected override void OnRender(PaintEventArgs e)
    {
        // Unlike measuring, rendering does not check for a null wizard, so it assumes the
        // container is only drawn while attached to one.
        Wizard.Renderer.DrawWizardButtonContainerBackground(e, base.Bounds, this);
        if (Wizard.IsInDesignModeInternal)
        {
            // Text is drawn left-aligned and vertically centred, offset 7 pixels from the left
            // edge; the format is disposed right after drawing.
            global::System.Drawing.StringFormat @default = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false);
            DrawingHelper.DrawString(e.Graphics, ResourceStrings.GetString(966), Wizard.Font, SystemColors.ControlDarkDark, new Rectangle(base.Bounds.Left + 7, base.Bounds.Top, base.Bounds.Width, base.Bounds.Height), @default);
            @default.Dispose();
        }
    }

    /// <summary>
    /// Gets a reference to the wizard.
    /// </summary>
    /// <value>A reference to the wizard.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard Wizard => ((ILogicalTreeNode)this).Parent as global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard;
}
