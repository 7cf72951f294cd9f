namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using QuaneniaSoftware.UI.WinForms.Drawing;

  /// <summary>
  /// Represents a splitter between inner dock containers.
  /// </summary>
  internal class DockContainerInnerSplitter : DockContainerSplitter
  {
    /// <summary>
    /// Initializes a new instance of DockContainerInnerSplitter.
    /// </summary>
    public DockContainerInnerSplitter()
    {
    }

    /// <summary>
    /// Finalizes the resize.
    /// </summary>
    protected override void FinalizeResize()
    {
      // Splitter i sits between children i and i + 1, so the index must match the position in
      // InnerSplitters.
      int index = this.DockContainerContainer.InnerSplitters.IndexOf(this);
      Size leftSize = this.DockContainerContainer.DockContainers[index].DesiredContainerSize;
      Size rightSize = this.DockContainerContainer.DockContainers[index + 1].DesiredContainerSize;

      // A horizontal splitter moves along Y, so heights change; otherwise widths change.
      switch(this.Orientation) {
        case Orientation.Horizontal:
          
          // The offset moves space from one neighbour to the other; the sum of the two sizes stays
          // the same. For example, 200 and 300 with offset 40 become 240 and 260.
          leftSize.Height += this.offset;
          rightSize.Height -= this.offset;
          break;

        default:
          leftSize.Width += this.offset;
          rightSize.Width -= this.offset;
          break;
      }

      this.DockContainerContainer.DockContainers[index].DesiredContainerSize = leftSize;
      this.DockContainerContainer.DockContainers[index + 1].DesiredContainerSize = rightSize;

      // Finish up
      this.DockContainerContainer.Invalidate(InvalidationLevels.Container, InvalidationTypes.Layout);
      // Layout is invalidated first, then tool window docked sizes are refreshed from the new
      // desired sizes.
      this.DockContainerContainer.UpdateToolWindowDockedSizes(true);
    }

    /// <summary>
    /// Gets the splitter's drag range.
    /// </summary>
    /// <param name="mouseDownLocation">The location the splitter was clicked in container coordinates.</param>
    protected override Range GetSplitterDragRange(Point mouseDownLocation)
    {
      return this.DockManager.GetDockContainerContainerInnerSplitterDragRange(this.DockContainerContainer, this, mouseDownLocation);
    }

    /// <summary>
    /// Retrieves the orientation of the splitter.
    /// </summary>
    internal override Orientation Orientation
    {
      get
      {
        // Splitters run across the stacking direction: children laid out horizontally are split by
        // vertical bars.
        if (this.DockContainerContainer.Orientation == Orientation.Horizontal)
          return Orientation.Vertical;
        return Orientation.Horizontal;
      }
    }

    /// <summary>
    /// Gets the owning container.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    ]
    public DockContainerContainer DockContainerContainer
    {
      get
      {
        return this.DockContainer as DockContainerContainer;
      }
    }
  }
}
