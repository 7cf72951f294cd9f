namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using QuaneniaSoftware.UI.WinForms.Drawing;

  /// <summary>
  /// Represents a splitter between a dock container and the outer container.
  /// </summary>
  internal class DockContainerOuterSplitter : DockContainerSplitter
  {
    /// <summary>
    /// Initializes a new instance of DockContainerOuterSplitter.
    /// </summary>
    public DockContainerOuterSplitter()
    {
    }

    /// <summary>
    /// Finalizes the resize.
    /// </summary>
    protected override void FinalizeResize()
    {
      Size fixedSize = this.DockContainer.Size;
      // The side is opposite to the dock, so the sign of the offset depends on it. On a container
      // docked left the splitter is on the right, and dragging right by 30 widens it by 30.
      switch(this.DockContainer.OuterSplitter.Side)
      {
        case DockStyle.Top:
          fixedSize.Height -= this.offset;
          break;
        case DockStyle.Left:
          fixedSize.Width -= this.offset;
          break;
        case DockStyle.Right:
          fixedSize.Width += this.offset;
          break;
        case DockStyle.Bottom:
          fixedSize.Height += this.offset;
          break;
      }
      // DockManager applies the new size; the splitter itself changes no size.
      this.DockContainer.DockManager.ResizeDockContainer(this.DockContainer, fixedSize);
    }

    /// <summary>
    /// Gets the splitter's drag range.
    /// </summary>
    /// <param name="mouseDownLocation">The location the splitter was clicked in container coordinates.</param>
    protected override Range GetSplitterDragRange(Point mouseDownLocation)
    {
      return this.DockManager.GetDockContainerOuterSplitterDragRange(this.DockContainer, mouseDownLocation);
    }

    /// <summary>
    /// Retrieves the orientation of the splitter.
    /// </summary>
    internal override Orientation Orientation
    {
      get
      {
        // Top and bottom splitters are horizontal bars; every other side, including the fallback
        // Left, gives a vertical one.
        switch(this.Side)
        {
          case DockStyle.Top:
          case DockStyle.Bottom:
            return Orientation.Horizontal;
          default:
            return Orientation.Vertical;
        }
      }
    }

    /// <summary>
    /// Gets the side that the splitter is located on.
    /// </summary>
    internal DockStyle Side
    {
      get
      {
        // Auto-hide containers use RootDock, because their own Dock does not give the edge they
        // slide from.
        if (this.DockContainer != null)
          if (this.DockContainer.DockManager != null)
            if (this.DockContainer is AutoHideContainer)
              return this.DockContainer.DockManager.GetOppositeDockStyle(this.DockContainer.RootDock);
            else
              return this.DockContainer.DockManager.GetOppositeDockStyle(this.DockContainer.Dock);

        // Left is the fallback while the splitter has no container or manager.
        return DockStyle.Left;
      }
    }
  }
}
