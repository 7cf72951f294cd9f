using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Wizard;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// The panel of a wizard that holds its pages, above the button container. An interior page gets the interior page
/// header and a separator above it and the renderer's margin around it; an exterior page fills the panel.
/// </summary>
internal class WizardPageContainer : UIControl
{
    private readonly WizardInteriorPageHeader header = new WizardInteriorPageHeader();

    /// <summary>
    /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.WizardPageContainer" /> class.
    /// </summary>
    public WizardPageContainer()
    {
        ((ILogicalTreeNode)this).Children.Add(header);
    }

    /// <summary>
    /// Gets a reference to the wizard.
    /// </summary>
    /// <value>A reference to the wizard.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard Wizard => Parent as global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard;

    /// <summary>
    /// Creates the child collection, which holds the interior page header.
    /// </summary>
    protected override IList CreateChildren()
    {
        return new UIElementCollection(this);
    }

    /// <summary>
    /// Gets the area that the docked selected page fills: below the header and its separator and within the margin for
    /// an interior page, the whole panel for an exterior page.
    /// </summary>
    public override Rectangle DisplayRectangle
    {
        get
        {
            global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard wizard = Wizard;
            if ((wizard == null) || (wizard.SelectedPage == null) || !wizard.SelectedPage.IsInteriorPage)
                return ClientRectangle;

            Rectangle bounds = wizard.InteriorPageBounds;
            return new Rectangle(bounds.Left - Left, bounds.Top - Top, bounds.Width, bounds.Height);
        }
    }

    /// <summary>
    /// Places the header above an interior page; an exterior page has none.
    /// </summary>
    /// <param name="finalSize">The size of the client area.</param>
    protected override Size ArrangeOverride(Size finalSize)
    {
        global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard wizard = Wizard;
        IWizardRenderer renderer = wizard?.Renderer;
        WizardPage page = wizard?.SelectedPage;
        if ((renderer == null) || (page == null) || !page.IsInteriorPage)
            header.Arrange(Rectangle.Empty);
        else
            header.Arrange(new Rectangle(0, 0, finalSize.Width, this.ScaleLogicalValue(renderer.WizardInteriorPageHeaderHeight)));
        return finalSize;
    }

    /// <summary>
    /// Lays the panel out again for a newly selected page, whose kind may differ from the last one.
    /// </summary>
    public void InvalidateMergeCache()
    {
        Invalidate(InvalidationLevels.All, InvalidationTypes.All);
        PerformLayout();
    }

    /// <summary>
    /// Draws the wizard background and, below the header of an interior page, the separator.
    /// </summary>
    /// <param name="e">The paint data.</param>
    protected override void OnRender(PaintEventArgs e)
    {
        global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard wizard = Wizard;
        IWizardRenderer renderer = wizard?.Renderer;
        if (renderer == null)
            return;

        renderer.DrawWizardBackground(e, ClientRectangle, wizard);
        if (!header.Bounds.IsEmpty && (renderer.WizardSeparatorHeight > 0))
            renderer.DrawWizardSeparator(e, new Rectangle(0, header.Bounds.Bottom, ClientSize.Width, this.ScaleLogicalValue(renderer.WizardSeparatorHeight)), wizard);
    }
}
