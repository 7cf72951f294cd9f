namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Drawing;
  using System.Text;
  using System.Windows.Forms;
  using QuaneniaSoftware.UI.WinForms.Drawing;

  /// <summary>
  /// Represents a container with multiple sub dock containers.
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  public class DockContainerContainer : DockContainer
  {
    private DockContainerCollection dockContainers;
    private Rectangle displayRectangle;
    private ArrayList innerSplitters;
    private Orientation orientation;

    /// <summary>
    /// Initializes a new instance of DockContainerContainer.
    /// </summary>
    public DockContainerContainer()
    {
      this.dockContainers = new DockContainerCollection();
      this.innerSplitters = new ArrayList();
    }

    /// <summary>
    /// Adds a new dock container container to this container.
    /// </summary>
    internal void AddDockContainer(int index, DockContainer dockContainer)
    {
      // Update index
      this.dockContainers.InsertInternal(index, dockContainer);

      // Create an inner splitter
      if (this.dockContainers.Count > 1) {
        // One splitter sits between each pair of neighbours, so there are always Count - 1 of
        // them.
        DockContainerInnerSplitter innerSplitter = new DockContainerInnerSplitter();
        this.innerSplitters.Add(innerSplitter);
        ((ILogicalTreeNode)this).Children.Add(innerSplitter);
      }

      // The child is hidden while it is re-parented and re-indexed so it is not shown at a stale
      // position or dock style.
      dockContainer.Visible = false;
      // Layout of children is done by ArrangeOverride, not by WinForms docking, so the child's own
      // dock is cleared.
      dockContainer.SetDock(DockStyle.None);
      ((DockContainerContainerControlCollection)this.Controls).AddInternal(dockContainer);
      // The control z-order index is kept equal to the position in dockContainers.
      this.Controls.SetChildIndex(dockContainer, index);
      dockContainer.Visible = true;
    }

    /// <summary>
    /// Retrieves the inner splitters.
    /// </summary>
    internal ArrayList InnerSplitters
    {
      get
      {
        return this.innerSplitters;
      }
    }

    /// <summary>
    /// Removes a dock container from the container.
    /// </summary>
    internal void RemoveDockContainer(DockContainer dockContainer)
    {
      // Update index
      this.dockContainers.RemoveInternal(dockContainer);

      // Remove a splitter
      if (this.dockContainers.Count > 0) {
        // Splitters carry no per-position state, so removing the first one keeps the count at
        // Count - 1 whichever child left.
        DockContainerInnerSplitter innerSplitter = (DockContainerInnerSplitter)this.innerSplitters[0];
        this.innerSplitters.Remove(innerSplitter);
        ((ILogicalTreeNode)this).Children.Remove(innerSplitter);
      }

      // The child is hidden before it leaves the control collection.
      dockContainer.Visible = false;

      ((DockContainerContainerControlCollection)this.Controls).RemoveInternal(dockContainer);
    }

    /// <summary>
    /// Adjusts the children's desired container sizes.
    /// </summary>
    internal void AdjustChildrenDesiredContainerSizes(int deltaX, int deltaY)
    {
      int width = 0;
      int height = 0;
      foreach(DockContainer dockContainer in this.dockContainers) {
        width += dockContainer.DesiredContainerSize.Width;
        height += dockContainer.DesiredContainerSize.Height;
      }

      // Scales every child by the same ratio so the total grows by delta; an empty total keeps a
      // scale of 1 to avoid dividing by zero.
      float scaleX = (width > 0 ? ((float)width + deltaX) / width : 1);
      float scaleY = (height > 0 ? ((float)height + deltaY) / height : 1);

      int dockContainersCount = this.dockContainers.Count;
      for (int index = 0; index < dockContainersCount; index++) {
        Size desiredSize = this.dockContainers[index].DesiredContainerSize;
        // For example, widths 100 and 300 with deltaX 40 give a scale of 1.1, so 110 and 330;
        // truncation to int can leave the total a pixel short.
        this.dockContainers[index].DesiredContainerSize = new Size((int)(scaleX * desiredSize.Width), (int)(scaleY * desiredSize.Height));
      }
    }

    /// <summary>
    /// Performs the arrange work with respect to a specified final size.
    /// </summary>
    /// <param name="finalSize">The final size that should take into account this element.</param>
    protected override Size ArrangeOverride(Size finalSize)
    {
      base.ArrangeOverride(finalSize);
      // The display rectangle starts at the origin of the final size and is then shrunk by the
      // outer splitter area.
      this.displayRectangle = new Rectangle(new Point(), finalSize);
      this.displayRectangle = this.GetOuterSplitterAdjustedBounds(this.displayRectangle);
      // With no children there is nothing to arrange, but the display rectangle is still updated.
      if (this.dockContainers.Count == 0)
        return finalSize;
      DockManager dockManager = this.DockManager;
      // Children and inner splitters are positioned by the DockManager in the shared orientation.
      dockManager.ArrangeDockContainers(orientation, this.dockContainers, this.innerSplitters, this.displayRectangle);
      return finalSize;
    }

    /// <summary>
    /// Closes the element.
    /// </summary>
    public override void Close()
    {
      // This container only groups others, so closing or undocking it directly is rejected.
      throw new ApplicationException("A DockContainerContainer cannot be closed.");
    }

    /// <summary>
    /// Determines if this dock container contains one of the specified tool windows.
    /// </summary>
    /// <param name="guids">An array of GUID strings identifying tool windows.</param>
    /// <returns>A value indicating if it contains one of the specified tool windows.</returns>
    protected internal override bool ContainsToolWindow(string[] guids)
    {
      foreach (DockContainer dockContainer in this.dockContainers)
        if (dockContainer.ContainsToolWindow(guids))
          return true;

      return false;
    }

    /// <summary>
    /// Creates a new instance of a control collection.
    /// </summary>
    /// <returns>The new <see cref="Control.ControlCollection"/>.</returns>
    protected override Control.ControlCollection CreateControlsInstance()
    {
      // Routes Add and Remove on Controls through AddDockContainer and RemoveDockContainer so
      // splitters stay in step.
      return new DockContainerContainerControlCollection(this);
    }

    /// <summary>
    /// Gets the display rectangle to be used for arranging child dock containers.
    /// </summary>
    /// <returns>The display rectangle.</returns>
    public override Rectangle DisplayRectangle
    {
      get
      {
        return this.displayRectangle;
      }
    }

    /// <summary>
    /// Gets a collection of dock containers.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    ]
    public DockContainerCollection DockContainers
    {
      get
      {
        return this.dockContainers;
      }
    }

    /// <summary>
    /// Gets a DockObjectType specifying the type of dock object.
    /// </summary>
    [
    Category("Behavior"),
    Description("A DockObjectType specifying the type of dock object."),
    ]
    public override DockObjectType DockObjectType
    {
      get
      {
        return DockObjectType.DockContainerContainer;
      }
    }

    /// <summary>
    /// Returns the number of tool windows within the container.
    /// </summary>
    /// <returns>The total number of tool windows.</returns>
    protected internal override int GetToolWindowCount()
    {
      int result = 0;
      foreach (DockContainer dockContainer in this.dockContainers)
        result += dockContainer.GetToolWindowCount();
      return result;
    }

    /// <summary>
    /// Gets or sets the orientation of child dock containers.
    /// </summary>
    [
    Category("Appearance"),
    DefaultValue(Orientation.Horizontal),
    Description("The orientation of child dock containers."),
    ]
    public Orientation Orientation
    {
      get
      {
        return this.orientation;
      }
      set
      {
        this.orientation = value;
      }
    }

    /// <summary>
    /// Gets a collection of all of the ToolWindows within the container.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    ]
    public override ToolWindowCollection ToolWindows
    {
      get
      {
        // Returns a new empty collection each time rather than the nested tool windows.
        return new ToolWindowCollection();
      }
    }

    /// <summary>
    /// Returns a textual representation of the control.
    /// </summary>
    /// <returns>A string of the control's keys and text.</returns>
    public override string ToString()
    {
      // Produces the keys of all nested tool windows as "{a, b, c}", or "{}" when there are none.
      StringBuilder result = new StringBuilder();
      result.Append("{");
      ToolWindowCollection toolWindowCollection = new ToolWindowCollection();
      this.AddToolWindowsToCollection(toolWindowCollection);
      for(int i = 0; i < toolWindowCollection.Count; i++) {
        result.Append(toolWindowCollection[i].Key);
        if (i < toolWindowCollection.Count - 1)
          result.Append(", ");
      }
      result.Append("}");
      return result.ToString();
    }

    /// <summary>
    /// Undocks tool windows within the container.
    /// </summary>
    public override void Undock()
    {
      throw new ApplicationException("A DockContainerContainer cannot be undocked.");
    }

    /// <summary>
    /// Updates to image list of tool window images.
    /// </summary>
    protected internal override void UpdateImageList()
    {
      foreach (DockContainer dockContainer in this.dockContainers)
        dockContainer.UpdateImageList();
    }

    /// <summary>
    /// Refreshes the tab strip, updating it based on the DockContainer's internal state.
    /// </summary>
    protected internal override void UpdateTabStrip()
    {
      foreach (DockContainer dockContainer in this.dockContainers)
        dockContainer.UpdateTabStrip();
    }

    /// <summary>
    /// Refreshes the title bar, updating it based on the DockContainer's internal state.
    /// </summary>
    protected internal override void UpdateTitleBar()
    {
      foreach (DockContainer dockContainer in this.dockContainers)
        dockContainer.UpdateTitleBar();
    }
  }

  internal class DockContainerContainerControlCollection : Control.ControlCollection
  {
    private DockContainerContainer dockContainerContainer;
    internal DockContainerContainerControlCollection(DockContainerContainer dockContainerContainer) : base(dockContainerContainer)
    {
      this.dockContainerContainer = dockContainerContainer;
    }
    /// <summary>
    /// Adds to the logical tree only once, even if the control is already a child there.
    /// </summary>
    internal void AddInternal(Control value)
    {
      if (!((ILogicalTreeNode)this.dockContainerContainer).Children.Contains(value))
        ((ILogicalTreeNode)this.dockContainerContainer).Children.Add(value);
      // Calls base.Add directly, because the overridden Add would re-enter AddDockContainer.
      base.Add(value);
    }
    internal void RemoveInternal(Control value)
    {
      if (((ILogicalTreeNode)this.dockContainerContainer).Children.Contains(value))
        ((ILogicalTreeNode)this.dockContainerContainer).Children.Remove(value);
      // Calls base.Remove directly to avoid recursing through RemoveDockContainer.
      base.Remove(value);
    }

      /// <summary>
      /// Adds a control to the collection.
      /// </summary>
      /// <param name="value">The control to add.</param>
      public override void Add(Control value)
      {
        // New children always go to the end; only DockContainer instances are accepted.
        if (value is DockContainer)
          this.dockContainerContainer.AddDockContainer(this.dockContainerContainer.DockContainers.Count, (DockContainer)value);
        else
          throw new ArgumentException("A DockContainerContainer can only contain DockContainers.");
      }

    /// <summary>
    /// Gets the owning DockContainerContainer.
    /// </summary>
    [
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Browsable(false),
    ]
    public DockContainerContainer DockContainerContainer
    {
      get
      {
        return this.dockContainerContainer;
      }
    }

    /// <summary>
    /// Removes a control from the collection.
    /// </summary>
    /// <param name="value">The control to remove.</param>
    public override void Remove(Control value)
    {
      if (value is DockContainer)
        this.dockContainerContainer.RemoveDockContainer((DockContainer)value);
      else
        throw new ArgumentException("A DockContainerContainer can only contain DockContainers.");
    }
  }
}
