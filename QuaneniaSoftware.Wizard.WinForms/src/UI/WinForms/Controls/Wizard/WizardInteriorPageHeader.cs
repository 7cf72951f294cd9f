using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

/// <summary>
/// Represents the interior page header for a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard" /> control.
/// </summary>
public class WizardInteriorPageHeader : UIElement
{
    /// <summary>
    /// Gets a reference to the wizard.
    /// </summary>
    /// <value>A reference to the wizard.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard Wizard
    {
        get
        {
            // The header is reached through an intermediate host control: its logical parent is
            // the host, and the wizard is that host's control parent.
            QuaneniaSoftware.Internal.WizardPageContainer host = ((ILogicalTreeNode)this).Parent as QuaneniaSoftware.Internal.WizardPageContainer;
            if (host != null)
            {
                return ((Control)host).Parent as global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard;
            }
            return null;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardInteriorPageHeader" /> class.
    /// </summary>
    public WizardInteriorPageHeader()
    {
    }

    /// <summary>
    /// Measures the preferred size and host coordinate system of the element using the current layout.
    /// </summary>
    /// <param name="g">The <see cref="T:System.Drawing.Graphics" /> used to measure elements.</param>
    /// <param name="availableSize">The maximum size the element is permitted to be.</param>
    /// <returns>The size the element determined it needed when it measured itself.</returns>
    protected override Size MeasureOverride(Graphics g, Size availableSize)
    {
        global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard wizard = Wizard;
        // With no wizard or renderer the header is not sized, drawn or scaled.
        IWizardRenderer iWizardRenderer = ((wizard != null) ? wizard.Renderer : null);
        if (iWizardRenderer != null)
        {
            return new Size(availableSize.Width, this.ScaleLogicalValue(iWizardRenderer.WizardInteriorPageHeaderHeight));
        }
        // Without a renderer the header claims all the available space instead of a fixed height.
        return availableSize;
    }

    /// <summary>
    /// Raises the <see cref="E:QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement.Render" /> event.
    /// </summary>
    /// <param name="e">The <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.UIElement.Render" /> event data.</param>
    protected override void OnRender(PaintEventArgs e)
    {
        global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard wizard = Wizard;
        IWizardRenderer iWizardRenderer = ((wizard != null) ? wizard.Renderer : null);
        // Background first, then foreground, so the caption is drawn over the fill.
        iWizardRenderer?.DrawWizardInteriorPageHeaderBackground(e, base.Bounds, this);
        iWizardRenderer?.DrawWizardInteriorPageHeaderForeground(e, base.Bounds, this);
    }
}
