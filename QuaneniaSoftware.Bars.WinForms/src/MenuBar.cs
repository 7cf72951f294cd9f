using QuaneniaSoftware.Products.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;
using DesignerSerializationVisibility = System.ComponentModel.DesignerSerializationVisibility;
using Size = System.Drawing.Size;

#nullable disable
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
  /// <summary>Represents a menu bar.</summary>
  public class MenuBar : DockableToolBar, IBarControl, IBarObject, IDpiAwareElement, IOrientedElement
  {
    private readonly BarSystemPopupButtonLink mdiChildSystemMenuLink;
    private readonly BarSystemButtonLink mdiChildCloseLink;
    private readonly BarSystemButtonLink mdiChildMinimizeLink;
    private readonly BarSystemButtonLink mdiChildRestoreLink;

    /// <summary>Initializes a new instance of the MenuBar class.</summary>
    /// <param name="key">
    /// A <see cref="T:System.String" /> that uniquely identifies this
    /// <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.MenuBar" />.
    /// </param>
    public MenuBar(string key)
      : base(key)
    {
      // The four links are created once and added to the logical tree here, so they exist whether
      // or not a child is maximized. ArrangeOverride only switches their visibility.
      this.mdiChildSystemMenuLink = new BarSystemPopupButtonLink(new BarPopupButtonCommand("<None>", "MdiChildSystemMenu", (string) null, -1));
      ((ILogicalTreeNode) this).Children.Add((object) this.mdiChildSystemMenuLink);
      // Line breaks are removed from the resource tooltip strings so each tooltip shows on a
      // single line.
      this.mdiChildMinimizeLink = new BarSystemButtonLink(new BarButtonCommand("<None>", "MdiChildMinimize", (string) null, -1)
      {
        ToolTipText = SR.GetString("Command_Minimize_ToolTip").Replace(Environment.NewLine, string.Empty)
      });
      ((ILogicalTreeNode) this).Children.Add((object) this.mdiChildMinimizeLink);
      this.mdiChildRestoreLink = new BarSystemButtonLink(new BarButtonCommand("<None>", "MdiChildRestore", (string) null, -1)
      {
        ToolTipText = SR.GetString("Command_Restore_ToolTip").Replace(Environment.NewLine, string.Empty)
      });
      ((ILogicalTreeNode) this).Children.Add((object) this.mdiChildRestoreLink);
      this.mdiChildCloseLink = new BarSystemButtonLink(new BarButtonCommand("<None>", "MdiChildClose", (string) null, -1)
      {
        ToolTipText = SR.GetString("Command_Close_ToolTip").Replace(Environment.NewLine, string.Empty)
      });
      ((ILogicalTreeNode) this).Children.Add((object) this.mdiChildCloseLink);
    }

    /// <summary>Gets the display style of this element.</summary>
    /// <value>The display style of this element.</value>
    BarControlDisplayStyle IBarControl.DisplayStyle => BarControlDisplayStyle.MenuBar;

    /// <summary>
    /// Gets the link being used to display the MDI child system menu.
    /// </summary>
    /// <value>The link being used to display the MDI child system menu.</value>
    internal BarSystemPopupButtonLink MdiChildSystemMenuLink => this.mdiChildSystemMenuLink;

    /// <summary>
    /// Arranges elements given the specified bounds.
    /// </summary>
    /// <param name="finalSize">The final size.</param>
    /// <returns>The final size.</returns>
    protected override Size ArrangeOverride(Size finalSize)
    {
      IBarRenderer rendererResolved = this.RendererResolved;
      Padding padding1 = this.ScaleLogicalValue(rendererResolved.MenuBarPadding);
      int alignedExtent1 = this.ScaleLogicalValue(rendererResolved.DockableToolBarGripperExtent);
      // Read once so that the visibility of all four MDI links and the layout below work from the
      // same state.
      bool mdiChildHasMaximizedState = this.HasMaximizedMdiChildForm;
      ((IUIElement) this.GripperElement).Visibility = this.Position != DockableToolBarPosition.Floating && this.HasGripperResolved ? Visibility.Visible : Visibility.Collapsed;
      // Each link is shown only while an active MDI child is maximized and the bar manager enables
      // that button. This must run before any branch that tests VisibleCore or Visibility.
      this.mdiChildSystemMenuLink.VisibleCore = mdiChildHasMaximizedState && this.BarManager.MdiChildSystemButtonVisible;
      this.mdiChildMinimizeLink.VisibleCore = mdiChildHasMaximizedState && this.BarManager.MdiChildMinimizeButtonVisible;
      this.mdiChildRestoreLink.VisibleCore = mdiChildHasMaximizedState && this.BarManager.MdiChildRestoreButtonVisible;
      this.mdiChildCloseLink.VisibleCore = mdiChildHasMaximizedState && this.BarManager.MdiChildCloseButtonVisible;
      if (this.Orientation == Orientation.Horizontal)
      {
        bool isRightToLeft = this.IsRightToLeft;
        int x1 = isRightToLeft ? finalSize.Width - padding1.Right : padding1.Left;
        int buttonX = isRightToLeft ? padding1.Left : finalSize.Width - padding1.Right;
        if (((IUIElement) this.GripperElement).Visibility == Visibility.Visible)
        {
          if (isRightToLeft)
            x1 -= alignedExtent1;
          this.GripperElement.Arrange(new Rectangle(x1, 0, alignedExtent1, finalSize.Height));
          if (!isRightToLeft)
            x1 += alignedExtent1;
        }
        // In right-to-left layout the system menu sits at the right edge, so the cursor moves left
        // by its width plus a 2-pixel gap before arranging; the same 2 pixels are added in
        // MeasureOverride, so changing one requires changing the other.
        if (isRightToLeft && ((IUIElement) this.mdiChildSystemMenuLink).Visibility == Visibility.Visible)
          x1 -= this.mdiChildSystemMenuLink.DesiredSize.Width + 2;
        // Arrange is called even when the link is collapsed so it always receives bounds; the y
        // offset centres it vertically, and x1 + 1 leaves a 1-pixel margin inside the 2-pixel gap.
        this.mdiChildSystemMenuLink.Arrange(new Rectangle(x1 + 1, (finalSize.Height - this.mdiChildSystemMenuLink.DesiredSize.Height) / 2, this.mdiChildSystemMenuLink.DesiredSize.Width, this.mdiChildSystemMenuLink.DesiredSize.Height));
        if (!isRightToLeft && ((IUIElement) this.mdiChildSystemMenuLink).Visibility == Visibility.Visible)
          x1 += this.mdiChildSystemMenuLink.DesiredSize.Width + 2;
        // The caption buttons are placed from the far edge inward in the order close, restore,
        // minimize. In left-to-right layout buttonX moves left before each arrange; in right-to-left
        // layout it moves right after each arrange. A hidden button does not move the cursor, so
        // the visible ones stay packed against the edge.
        if (!isRightToLeft && this.mdiChildCloseLink.VisibleCore)
          buttonX -= this.mdiChildCloseLink.DesiredSize.Width;
        this.mdiChildCloseLink.Arrange(new Rectangle(buttonX, (finalSize.Height - this.mdiChildCloseLink.DesiredSize.Height) / 2, this.mdiChildCloseLink.DesiredSize.Width, this.mdiChildCloseLink.DesiredSize.Height));
        if (isRightToLeft && this.mdiChildCloseLink.VisibleCore)
          buttonX += this.mdiChildCloseLink.DesiredSize.Width;
        if (!isRightToLeft && this.mdiChildRestoreLink.VisibleCore)
          buttonX -= this.mdiChildRestoreLink.DesiredSize.Width;
        this.mdiChildRestoreLink.Arrange(new Rectangle(buttonX, (finalSize.Height - this.mdiChildRestoreLink.DesiredSize.Height) / 2, this.mdiChildRestoreLink.DesiredSize.Width, this.mdiChildRestoreLink.DesiredSize.Height));
        if (isRightToLeft && this.mdiChildRestoreLink.VisibleCore)
          buttonX += this.mdiChildRestoreLink.DesiredSize.Width;
        if (!isRightToLeft && this.mdiChildMinimizeLink.VisibleCore)
          buttonX -= this.mdiChildMinimizeLink.DesiredSize.Width;
        this.mdiChildMinimizeLink.Arrange(new Rectangle(buttonX, (finalSize.Height - this.mdiChildMinimizeLink.DesiredSize.Height) / 2, this.mdiChildMinimizeLink.DesiredSize.Width, this.mdiChildMinimizeLink.DesiredSize.Height));
        if (isRightToLeft && this.mdiChildMinimizeLink.VisibleCore)
          buttonX += this.mdiChildMinimizeLink.DesiredSize.Width;
        // In right-to-left layout x1 is the right edge of the free space, so the body's width is
        // subtracted to get its left coordinate. For example, with a width of 500, right padding 2
        // and a body width of 300, the body starts at 198.
        if (isRightToLeft)
          x1 -= this.Body.DesiredSize.Width;
        this.Body.Arrange(new Rectangle(x1, padding1.Top, this.Body.DesiredSize.Width, this.Body.DesiredSize.Height));
        // After the body, the cursor steps past it plus padding, so the quick-add button follows
        // the menu items in reading direction.
        if (isRightToLeft)
          x1 -= padding1.Left;
        else
          x1 += this.Body.DesiredSize.Width + padding1.Right;
        if (this.QuickAddVisible)
        {
          if (isRightToLeft)
            x1 -= this.QuickAddButton.DesiredSize.Width;
          this.QuickAddButton.Arrange(new Rectangle(x1, (finalSize.Height - this.QuickAddButton.DesiredSize.Height) / 2, this.QuickAddButton.DesiredSize.Width, this.QuickAddButton.DesiredSize.Height));
          if (!isRightToLeft)
            x1 += this.QuickAddButton.DesiredSize.Width;
        }
      }
      else
      {
        // In vertical layout the padding is read rotated: Left is the top inset, Right is the
        // bottom inset and Top is the left inset of the body. The caption buttons stack upward
        // from the bottom, and there is no right-to-left handling.
        int y = padding1.Left;
        int buttonY = finalSize.Height - padding1.Right;
        if (((IUIElement) this.GripperElement).Visibility == Visibility.Visible)
        {
          this.GripperElement.Arrange(new Rectangle(0, y, finalSize.Width, alignedExtent1));
          y += alignedExtent1;
        }
        this.mdiChildSystemMenuLink.Arrange(new Rectangle((finalSize.Width - this.mdiChildSystemMenuLink.DesiredSize.Width) / 2, y + 1, this.mdiChildSystemMenuLink.DesiredSize.Width, this.mdiChildSystemMenuLink.DesiredSize.Height));
        if (((IUIElement) this.mdiChildSystemMenuLink).Visibility == Visibility.Visible)
          y += this.mdiChildSystemMenuLink.DesiredSize.Height + 2;
        // Buttons are stacked along the height using their DesiredSize.Width, while
        // MeasureOverride sums their heights. This only lines up when the buttons are square, as
        // the 16x16 measure size makes them.
        if (this.mdiChildCloseLink.VisibleCore)
          buttonY -= this.mdiChildCloseLink.DesiredSize.Width;
        this.mdiChildCloseLink.Arrange(new Rectangle((finalSize.Width - this.mdiChildCloseLink.DesiredSize.Width) / 2, buttonY, this.mdiChildCloseLink.DesiredSize.Width, this.mdiChildCloseLink.DesiredSize.Height));
        if (this.mdiChildRestoreLink.VisibleCore)
          buttonY -= this.mdiChildRestoreLink.DesiredSize.Width;
        this.mdiChildRestoreLink.Arrange(new Rectangle((finalSize.Width - this.mdiChildRestoreLink.DesiredSize.Width) / 2, buttonY, this.mdiChildRestoreLink.DesiredSize.Width, this.mdiChildRestoreLink.DesiredSize.Height));
        if (this.mdiChildMinimizeLink.VisibleCore)
          buttonY -= this.mdiChildMinimizeLink.DesiredSize.Width;
        this.mdiChildMinimizeLink.Arrange(new Rectangle((finalSize.Width - this.mdiChildMinimizeLink.DesiredSize.Width) / 2, buttonY, this.mdiChildMinimizeLink.DesiredSize.Width, this.mdiChildMinimizeLink.DesiredSize.Height));
        this.Body.Arrange(new Rectangle(padding1.Top, y, this.Body.DesiredSize.Width, this.Body.DesiredSize.Height));
        int quickAddY = y + (this.Body.DesiredSize.Height + padding1.Right);
        if (this.QuickAddVisible)
          this.QuickAddButton.Arrange(new Rectangle((finalSize.Width - this.QuickAddButton.DesiredSize.Width) / 2, quickAddY, this.QuickAddButton.DesiredSize.Width, this.QuickAddButton.DesiredSize.Height));
      }
      return finalSize;
    }

    /// <summary>
    /// Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.CanClose" /> value so it is automatically set by the element.
    /// </summary>
    public override void ResetCanClose() => this.CanClose = DefaultableBoolean.Automatic;

    /// <summary>
    /// Returns a value indicating whether the element's
    /// <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.CanClose" /> property value should be serialized.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.CanClose" /> property value should be serialized; otherwise, <c>false</c>.
    /// </returns>
    public override bool ShouldSerializeCanClose()
    {
      return this.CanClose != DefaultableBoolean.Automatic;
    }

    /// <summary>
    /// Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.CanDrag" /> value so it is automatically set by the element.
    /// </summary>
    public override void ResetCanDrag() => this.CanDrag = DefaultableBoolean.Automatic;

    /// <summary>
    /// Returns a value indicating whether the element's
    /// <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.CanDrag" /> property value should be serialized.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.CanDrag" /> property value should be serialized; otherwise, <c>false</c>.
    /// </returns>
    public override bool ShouldSerializeCanDrag()
    {
      return this.CanDrag != DefaultableBoolean.Automatic;
    }

    /// <summary>
    /// Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.DockedRow" /> value back to the default value.
    /// </summary>
    public override void ResetDockedRow() => this.DockedRow = 0;

    /// <summary>
    /// Returns a value indicating whether the element's
    /// <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.DockedRow" /> property value should be serialized.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.Elements.ToolBarElement.DockedRow" /> property value should be serialized; otherwise, <c>false</c>.
    /// </returns>
    public override bool ShouldSerializeDockedRow() => this.DockedRow != 0;

    /// <summary>
    /// Gets a value indicating whether this <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.MenuBar" />
    /// can have a maximized MDI child form.
    /// </summary>
    /// <value>
    /// <c>true</c> if this
    /// <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.MenuBar" /> can have a maximized MDI child form;
    /// otherwise, <c>false</c>.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HasMaximizedMdiChildForm
    {
      get
      {
        BarManager barManager = this.BarManager;
        // This is false when there is no bar manager, no active MDI child, or the child is not
        // maximized, because a null WindowState never equals Maximized.
        return (barManager != null ? barManager.ActiveMdiChildForm : (Form) null)?.WindowState == FormWindowState.Maximized;
      }
    }

    /// <summary>
    /// Gets or sets whether an options button is displayed.
    /// </summary>
    /// <value>Indicates whether the option appears.</value>
    /// <remarks>
    /// A menu bar always uses the automatic value; any value that is set is ignored.
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public override DefaultableBoolean HasOptionsButton
    {
      get => base.HasOptionsButton;
      // Any assigned value is replaced with Automatic, so ShouldSerializeHasOptionsButton returns
      // false after any set.
      set => base.HasOptionsButton = DefaultableBoolean.Automatic;
    }

    /// <summary>
    /// Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.TabbedBarElement.HasOptionsButton" /> value so it is automatically set by the element.
    /// </summary>
    public override void ResetHasOptionsButton()
    {
      this.HasOptionsButton = DefaultableBoolean.Automatic;
    }

    /// <summary>
    /// Returns a value indicating whether the element's
    /// <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.TabbedBarElement.HasOptionsButton" /> property
    /// value should be serialized.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.TabbedBarElement.HasOptionsButton" />
    /// property value should be serialized; otherwise, <c>false</c>.
    /// </returns>
    public override bool ShouldSerializeHasOptionsButton()
    {
      return this.HasOptionsButton != DefaultableBoolean.Automatic;
    }

    /// <summary>
    /// Measures the minimum size the element needs to display its contents.
    /// </summary>
    /// <param name="g">The <see cref="T:System.Drawing.Graphics" /> surface to measure against.</param>
    /// <param name="availableSize">The available size provided by the parent element.</param>
    /// <returns>
    /// The minimum <see cref="T:System.Drawing.Size" /> required to display the contents of the element;
    /// or an empty <see cref="T:System.Drawing.Size" /> if there is no contents to be displayed.
    /// </returns>
    protected override Size MeasureOverride(Graphics g, Size availableSize)
    {
      // Without a maximized MDI child the links take no space, so the base measurement is used
      // unchanged.
      if (!this.HasMaximizedMdiChildForm)
        return base.MeasureOverride(g, availableSize);
      Size size = new Size(0, 0);
      // All four links are measured against a 16x16 logical box scaled for DPI, so at 150% they
      // are measured against 24x24.
      Size availableSize1 = new Size(this.ScaleLogicalValue(16), this.ScaleLogicalValue(16));
      this.mdiChildSystemMenuLink.Measure(g, availableSize1);
      this.mdiChildMinimizeLink.Measure(g, availableSize1);
      this.mdiChildRestoreLink.Measure(g, availableSize1);
      this.mdiChildCloseLink.Measure(g, availableSize1);
      if (this.Orientation == Orientation.Horizontal)
      {
        // The strip length is the sum of the visible link widths, with 2 extra pixels after the
        // system menu to match ArrangeOverride. For example, 16+2+16+16+16 gives 66 when all four
        // are visible.
        size.Width = (this.mdiChildSystemMenuLink.VisibleCore ? this.mdiChildSystemMenuLink.DesiredSize.Width + 2 : 0) + (this.mdiChildMinimizeLink.VisibleCore ? this.mdiChildMinimizeLink.DesiredSize.Width : 0) + (this.mdiChildRestoreLink.VisibleCore ? this.mdiChildRestoreLink.DesiredSize.Width : 0) + (this.mdiChildCloseLink.VisibleCore ? this.mdiChildCloseLink.DesiredSize.Width : 0);
        size.Height = availableSize1.Height;
        // The base content is measured in the space left after the strip, and the strip is added
        // back. The base height is returned, so the strip does not raise the bar's height.
        Size availableSize2 = base.MeasureOverride(g, new Size(availableSize.Width - size.Width, availableSize.Height));
        return new Size(availableSize2.Width + size.Width, availableSize2.Height);
      }
      // This is the vertical counterpart: the heights of the visible links are summed, and the
      // strip is taken from the available height.
      size.Height = (this.mdiChildSystemMenuLink.VisibleCore ? this.mdiChildSystemMenuLink.DesiredSize.Height + 2 : 0) + (this.mdiChildMinimizeLink.VisibleCore ? this.mdiChildMinimizeLink.DesiredSize.Height : 0) + (this.mdiChildRestoreLink.VisibleCore ? this.mdiChildRestoreLink.DesiredSize.Height : 0) + (this.mdiChildCloseLink.VisibleCore ? this.mdiChildCloseLink.DesiredSize.Height : 0);
      size.Width = availableSize1.Width;
      Size availableSize3 = base.MeasureOverride(g, new Size(availableSize.Width, availableSize.Height - size.Height));
      return new Size(availableSize3.Width, availableSize3.Height + size.Height);
    }

    /// <summary>
    /// Gets or sets if the element must occupy a full row by itself when it is docked in a bar manager.
    /// </summary>
    /// <value>
    /// <c>true</c> if the element requires a full row by itself when docked in a bar manager; otherwise, <c>false</c>.
    /// </value>
    [DefaultValue(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public override bool RequiresFullRow
    {
      get => base.RequiresFullRow;
      // Any assigned value is forced to true, so a menu bar always takes a full docked row and
      // ShouldSerializeRequiresFullRow stays false.
      set => base.RequiresFullRow = true;
    }

    /// <summary>
    /// Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.MenuBar.RequiresFullRow" /> value back to the default value.
    /// </summary>
    public override void ResetRequiresFullRow() => this.RequiresFullRow = true;

    /// <summary>
    /// Returns a value indicating whether the element's
    /// <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.MenuBar.RequiresFullRow" /> property value
    /// should be serialized.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the element's <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.MenuBar.RequiresFullRow" /> property value
    /// should be serialized; otherwise, <c>false</c>.
    /// </returns>
    public override bool ShouldSerializeRequiresFullRow() => !this.RequiresFullRow;
  }
}
