namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
  using QuaneniaSoftware.UI.WinForms.Drawing;

  /// <summary>
  /// Provides functionality for a splitter which is used to provide resizing of <see cref="DockContainer"/> objects.
  /// </summary>
  internal abstract class DockContainerSplitter : UIElement
  {
    private Point clickLeft;
    private Range dragRange;
    /// <summary>
    /// The drag distance in screen pixels, clamped to dragRange; derived classes read it in
    /// FinalizeResize.
    /// </summary>
    protected int offset;
    private Rectangle originalBounds;
    private Point originalLeft;
    private bool resizing;

    /// <summary>
    /// Finalizes the resize.
    /// </summary>
    protected abstract void FinalizeResize();

    /// <summary>
    /// Gets the splitter's drag range.
    /// </summary>
    /// <param name="mouseDownLocation">The location the splitter was clicked in container coordinates.</param>
    protected abstract Range GetSplitterDragRange(Point mouseDownLocation);

    /// <summary>
    /// Retrieves the orientation of the splitter.
    /// </summary>
    internal abstract Orientation Orientation { get;}

    /// <summary>
    /// Gets the owning DockManager.
    /// </summary>
    protected DockManager DockManager
    {
      get
      {
        return this.DockContainer?.DockManager;
      }
    }

    /// <summary>
    /// Represents a value indicating if the IsToolWindowResizeSupported property is true and therefore
    /// user interaction is permitted.
    /// </summary>
    internal bool IsToolWindowResizeSupported
    {
      get
      {
        return this.DockManager?.ToolWindowsCanResize ?? false;
      }
    }

    /// <summary>
    /// Initializes a resize.
    /// </summary>
    /// <param name="x">The x-coordinate in container coordinates.</param>
    /// <param name="y">The y-coordinate in container coordinates.</param>
    /// <returns>A value indicating if the resize could be started.</returns>
    internal bool ResizeInitialize(int x, int y)
    {
      if (this.IsToolWindowResizeSupported == false)
        return false;

      clickLeft = new Point(x, y);
      // Screen coordinates are used so moves stay comparable when the mouse is captured outside
      // the splitter.
      clickLeft = this.DockContainer.PointToScreen(clickLeft);
      offset = 0;
      dragRange = this.GetSplitterDragRange(new Point(x, y));
      // An empty or inverted range means there is no room to move, so the resize does not start
      // and resizing stays false.
      if (dragRange.Min >= dragRange.Max)
        return resizing;

      this.Resizing = true;
      AutoHideContainer autoHideContainer = this.DockContainer as AutoHideContainer;
      if (autoHideContainer != null)
      {
        Control control = autoHideContainer.SelectedToolWindow;
        // Focus is moved into the selected auto-hide tool window unless it already holds focus.
        bool activate = control == null ? false : !control.ContainsFocus;
        if (activate)
          autoHideContainer.SelectedToolWindow.Focus();
      }
      // The preview outline starts at the splitter's own bounds on screen and is drawn as a
      // reversible area.
      this.originalBounds = new Rectangle(this.DockContainer.PointToScreen(this.Bounds.Location), this.Size);
      originalLeft = this.originalBounds.Location;
      if (this.DockManager != null)
        this.DockManager.DrawReversibleAreaOnScreen(this.originalBounds, DockStyle.Fill);
            return resizing;
    }

    /// <summary>
    /// Gets a value indicating if a resizing process is underway.
    /// </summary>
    internal bool Resizing
    {
      get
      {
        return this.resizing;
      }
      private set
      {
        this.resizing = value;
      }
    }

    /// <summary>
    /// Drags the splitter.
    /// </summary>
    /// <param name="x">The x-coordinate in container coordinates.</param>
    /// <param name="y">The y-coordinate in container coordinates.</param>
    internal void ResizeMouseMove(int x, int y)
    {
      if (!Resizing)
        return;
      switch (this.Orientation) {
        case Orientation.Horizontal:
          // For example, with range -50 to 80, a pointer moved 120 pixels below the click gives an
          // offset of 80.
          offset = Math.Max(dragRange.Min, Math.Min(dragRange.Max, y - clickLeft.Y));
          this.originalBounds = new Rectangle(originalLeft.X, originalLeft.Y + offset, this.originalBounds.Width, this.originalBounds.Height);
          break;
        default:
          offset = Math.Max(dragRange.Min, Math.Min(dragRange.Max, x - clickLeft.X));
          this.originalBounds = new Rectangle(originalLeft.X + offset, originalLeft.Y, this.originalBounds.Width, this.originalBounds.Height);
          break;
      }

      if (this.DockManager != null)
        this.DockManager.DrawReversibleAreaOnScreen(this.originalBounds, DockStyle.Fill);
    }

    /// <summary>
    /// Terminates the resize.
    /// </summary>
    /// <param name="cancel">Indicates if the resize should be cancelled.</param>
    internal void ResizeTerminate(bool cancel)
    {
      if (!Resizing)
        return;

      // The flag is cleared before the outline is hidden and capture released, so repeated calls
      // do nothing.
      Resizing = false;
      if (this.DockManager != null)
        this.DockManager.HideReversibleAreaOnScreen();
      this.ReleaseMouseCapture();
      
      // On cancel, sizes are left unchanged; only the preview and capture are cleared.
      if (cancel)
        return;

      // Sizes are applied only here, once per drag, never while moving.
      FinalizeResize();
    }

    /// <summary>
    /// Returns a value indicating if the mouse should be captured when pressed.
    /// </summary>
    protected override bool CaptureMouseWhenPressed
    {
      get
      {
        // Capture keeps mouse move and up events coming while the pointer leaves the thin
        // splitter.
        return true;
      }
    }

    /// <summary>
    /// Gets the owning container.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    ]
    public DockContainer DockContainer
    {
      get
      {
        return ((ILogicalTreeNode)this).Parent as DockContainer;
      }
    }

    /// <summary>
    /// Retrieves a cursor to be displayed if the user is hovering over the element hosting the <see cref="UIElement"/> at the specified point.
    /// </summary>
    /// <param name="point">The point in client coordinates to retrieve the cursor for.</param>
    /// <returns>A cursor, or <c>null</c> if no cursor should be used.</returns>
    public override Cursor GetCursor(Point point)
    {
      if (this.IsToolWindowResizeSupported) {
        // Cursors.HSplit is used for horizontal bars and VSplit for vertical ones, and only when
        // resizing is allowed.
        return ((this.Orientation == Orientation.Horizontal) ? Cursors.HSplit : Cursors.VSplit);
      }
      return base.GetCursor(point);
    }

    /// <summary>
    /// Invoked when the mouse button is pressed over the <see cref="UIElement"/>.
    /// </summary>
    /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
        this.ResizeInitialize(e.X, e.Y);

      base.OnMouseDown(e);
    }

    /// <summary>
    /// Invoked when the mouse is being moved over the <see cref="UIElement"/>.
    /// </summary>
    /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (this.Resizing) {
        // Events arrive in element coordinates but are converted to screen space to match
        // clickLeft.
        Point globalMousePosition = this.DockContainer.PointToScreen(new Point(e.X, e.Y));
        this.ResizeMouseMove(globalMousePosition.X, globalMousePosition.Y);
      }
      base.OnMouseMove(e);
    }

    /// <summary>
    /// Invoked when a mouse button is released over the <see cref="UIElement"/>.
    /// </summary>
    /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      // Any mouse button release ends the drag and commits it; ResizeTerminate does nothing if no
      // drag is active.
      this.ResizeTerminate(false);
      base.OnMouseUp(e);
    }

    /// <summary>
    /// Called when the element should render itself.
    /// </summary>
    /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnRender(PaintEventArgs e)
    {
      if (this.DockManager == null)
        return;

      IDockRenderer renderer = this.DockManager.DockRendererResolved;
      if (renderer == null)
        return;

      renderer.DrawDockObjectSplitter(e, this.Bounds, this.DockContainer, this.Orientation);
    }
  }
}
