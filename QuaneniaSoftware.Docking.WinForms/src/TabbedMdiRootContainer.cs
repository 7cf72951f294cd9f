namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Products.Docking;

/// <summary>
/// Represents a container for one or more <see cref="TabbedMdiContainer"/> instances.
/// </summary>
[ToolboxItem(false)]
public class TabbedMdiRootContainer: UIControl, IDockObject {

	private DockManager dockManager;
	/// <summary>
	/// Always one fewer splitter than containers; splitter i sits between container i and container
	/// i + 1.
	/// </summary>
	private System.Collections.ArrayList innerSplitters;
	private System.Windows.Forms.Orientation orientation;
	private TabbedMdiContainer selectedTabbedMdiContainer;
	private TabbedMdiContainerCollection tabbedMdiContainers;

	/// <summary>
	/// Initializes a new instance of the <see cref="TabbedMdiRootContainer"/> class.
	/// </summary>
	/// <param name="dockManager">The <see cref="DockManager"/> that will contain the new <see cref="TabbedMdiRootContainer"/>.</param>
	public TabbedMdiRootContainer(DockManager dockManager) {
		this.dockManager = dockManager;
		this.tabbedMdiContainers = new TabbedMdiContainerCollection();
		this.innerSplitters = new System.Collections.ArrayList();
	}

	/// <summary>
	/// Adds a tabbed MDI container to the container.
	/// </summary>
	/// <param name="index">The 0-based index of where to add the container.</param>
	/// <param name="tabbedMdiContainer">A <see cref="TabbedMdiContainer"/> instance to add.</param>
	internal void AddTabbedMdiContainer(int index, TabbedMdiContainer tabbedMdiContainer) {
		this.tabbedMdiContainers.InsertInternal(index, tabbedMdiContainer);

		// The first container needs no splitter; each later one adds a single splitter to keep the
		// count at containers minus one.
		if (this.tabbedMdiContainers.Count > 1) {
			TabbedMdiRootContainerSplitter splitter = new TabbedMdiRootContainerSplitter();
			this.innerSplitters.Add(splitter);
			((ILogicalTreeNode)this).Children.Add(splitter);
		}
		// The container is hidden while it is docked, indexed and reparented, then shown once it
		// is in place.
		tabbedMdiContainer.Visible = false;
		tabbedMdiContainer.Dock = DockStyle.None;
		tabbedMdiContainer.IsSelected = false;
		this.Controls.Add(tabbedMdiContainer);
		// The child index is made to match the collection index, so control z-order follows the
		// container order.
		this.Controls.SetChildIndex(tabbedMdiContainer, index);
		tabbedMdiContainer.Visible = true;
	}

	internal System.Collections.ArrayList InnerSplitters {
		get { return this.innerSplitters; }
	}

	/// <summary>
	/// Removes a tabbed MDI container from the container.
	/// </summary>
	/// <param name="tabbedMdiContainer">A <see cref="TabbedMdiContainer"/> instance to remove.</param>
	internal void RemoveTabbedMdiContainer(TabbedMdiContainer tabbedMdiContainer) {
		this.tabbedMdiContainers.RemoveInternal(tabbedMdiContainer);

		// Any splitter can be dropped, since splitters are matched to containers only by position
		// at arrange time; none is dropped when the last container goes, as none is left.
		if (this.tabbedMdiContainers.Count > 0) {
			TabbedMdiRootContainerSplitter splitter = (TabbedMdiRootContainerSplitter)this.innerSplitters[0];
			this.innerSplitters.Remove(splitter);
			((ILogicalTreeNode)this).Children.Remove(splitter);
		}

		tabbedMdiContainer.Visible = false;
		this.Controls.Remove(tabbedMdiContainer);
	}

	/// <summary>
	/// Sets the tabbed MDI container that's selected.
	/// </summary>
	/// <param name="value">The <see cref="TabbedMdiContainer"/> to set as selected.</param>
	internal void SetSelectedTabbedMdiContainer(TabbedMdiContainer value) {
		this.selectedTabbedMdiContainer = value;
		// Exactly one container, or none when the value is null, ends up with IsSelected set.
		foreach (TabbedMdiContainer control in this.tabbedMdiContainers)
			control.IsSelected = (control == this.selectedTabbedMdiContainer);
	}

	/// <summary>
	/// Updates the positions of child elements via the <see cref="UIElement"/> tree.
	/// </summary>
	/// <param name="finalSize">The final size to use to arrange elements.</param>
	/// <returns>The actual size that the element will occupy.</returns>
	protected override Size ArrangeOverride(System.Drawing.Size finalSize) {
		Rectangle finalRect = new Rectangle(new Point(), finalSize);

		// Don't arrange while the form is minimized
		Form form = this.FindForm();
		// A minimized form reports a tiny client size, and arranging at that size would squash the
		// stored proportions that later arranges depend on.
		if ((form != null) && (form.WindowState == FormWindowState.Minimized))
			return finalSize;

		if (this.tabbedMdiContainers.Count == 0)
			return finalSize;

		float[] ratios = new float[this.tabbedMdiContainers.Count];
		int[] tabbedMdiContainerSizes = new int[this.tabbedMdiContainers.Count];

		if (this.orientation == Orientation.Horizontal) {
			// Figure out the ratio between the heights
			int cy = (finalRect.Height - (this.innerSplitters.Count * this.dockManager.DockRendererResolved.SplitterExtent));
			int avgHeight = cy / this.tabbedMdiContainers.Count;
			int cyRemaining = cy;
			// Below 100 pixels the current proportions are ignored and the space is split evenly,
			// which keeps tiny panes from collapsing to nothing.
			bool useEqualSizes = (cy < 100);
			float totalY = 0f;
			foreach (TabbedMdiContainer tabbedMdiContainer in this.tabbedMdiContainers)
				totalY += tabbedMdiContainer.Height;

			// Calculate the resulting heights
			for (int i = 0; i < this.tabbedMdiContainers.Count; i++) {
				TabbedMdiContainer tabbedMdiContainer = this.tabbedMdiContainers[i];
				// Each ratio comes from the container's current height, so user resizes are kept
				// across arranges; a total of zero gives a ratio of 0, and the 10-pixel floor then
				// applies.
				ratios[i] = (totalY > 0f ? (float)tabbedMdiContainer.Height / totalY : 0f);
				if (useEqualSizes)
					tabbedMdiContainerSizes[i] = avgHeight;
				else
					tabbedMdiContainerSizes[i] = Math.Max(10, (int)Math.Round(ratios[i] * cy));
			}

			// Go through and set sizes and locations, the last container takes the remaining space
			int y = finalRect.Top;
			for (int i = 0; i < this.tabbedMdiContainers.Count; i++) {
				if (i > 0)
					((TabbedMdiRootContainerSplitter)this.innerSplitters[i - 1]).Arrange(new Rectangle(finalRect.Left, y - this.dockManager.DockRendererResolved.SplitterExtent, finalRect.Width, this.dockManager.DockRendererResolved.SplitterExtent));

				// The last container takes what is left instead of its rounded share, so rounding
				// never leaves a gap at the far edge; for example, ratios of .5/.5 on 391 give 196
				// then 195.
				cy = (i == this.tabbedMdiContainers.Count - 1 ? cyRemaining : tabbedMdiContainerSizes[i]);
				this.tabbedMdiContainers[i].Arrange(new Rectangle(finalRect.Left, y, finalRect.Width, cy));
				y += (this.dockManager.DockRendererResolved.SplitterExtent + cy);
				cyRemaining -= cy;
			}
		}
		else {
			// Figure out the ratio between the widths
			int cx = (finalRect.Width - (this.innerSplitters.Count * this.dockManager.DockRendererResolved.SplitterExtent));
			int avgWidth = cx / this.tabbedMdiContainers.Count;
			int cxRemaining = cx;
			bool useEqualSizes = (cx < 100);
			float totalX = 0f;
			foreach (TabbedMdiContainer tabbedMdiContainer in this.tabbedMdiContainers)
				totalX += tabbedMdiContainer.Width;

			// Calculate the resulting widths
			for (int i = 0; i < this.tabbedMdiContainers.Count; i++) {
				TabbedMdiContainer tabbedMdiContainer = this.tabbedMdiContainers[i];
				ratios[i] = (totalX > 0f ? (float)tabbedMdiContainer.Width / totalX : 0f);
				if (useEqualSizes)
					tabbedMdiContainerSizes[i] = avgWidth;
				else
					tabbedMdiContainerSizes[i] = Math.Max(10, (int)Math.Round(ratios[i] * cx));
			}

			// Go through and set sizes and locations, the last container takes the remaining space
			int x = finalRect.Left;
			for (int i = 0; i < this.tabbedMdiContainers.Count; i++) {
				if (i > 0)
					((TabbedMdiRootContainerSplitter)this.innerSplitters[i - 1]).Arrange(new Rectangle(x - this.dockManager.DockRendererResolved.SplitterExtent, finalRect.Top, this.dockManager.DockRendererResolved.SplitterExtent, finalRect.Height));

				// The last container takes the leftover width so the containers exactly fill the
				// area.
				cx = (i == this.tabbedMdiContainers.Count - 1 ? cxRemaining : tabbedMdiContainerSizes[i]);
				this.tabbedMdiContainers[i].Arrange(new Rectangle(x, finalRect.Top, cx, finalRect.Height));
				x += (this.dockManager.DockRendererResolved.SplitterExtent + cx);
				cxRemaining -= cx;
			}
		}

		return finalSize;
	}

	/// <summary>
	/// Creates a new instance of the <see cref="UIElementCollection"/> class to hold <see cref="UIElement"/> instances.
	/// </summary>
	/// <returns>A new instance of the <see cref="UIElementCollection"/> class.</returns>
	protected override System.Collections.IList CreateChildren() {
		return new UIElementCollection(this);
	}

	/// <summary>
	/// Creates a new instance of the <see cref="TabbedMdiRootContainerControlCollection"/> class to hold the controls.
	/// </summary>
	/// <returns>A new instance of the <see cref="TabbedMdiRootContainerControlCollection"/> class.</returns>
	protected override System.Windows.Forms.Control.ControlCollection CreateControlsInstance() {
		return new TabbedMdiRootContainerControlCollection(this);
	}

	/// <summary>
	/// Gets the <see cref="DockManager"/> instance in which this object is contained.
	/// </summary>
	/// <value>The <see cref="DockManager"/> instance in which this object is contained.</value>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public DockManager DockManager { 
		get { return this.dockManager; }
	}

	/// <summary>
	/// Gets a <see cref="DockObjectType"/> specifying the type of dock object.
	/// </summary>
	/// <value>A <see cref="DockObjectType"/> specifying the type of dock object.</value>
	[Category("Behavior"), Description("A DockObjectType specifying the type of dock object.")]
	public DockObjectType DockObjectType { 
		get { return QuaneniaSoftware.UI.WinForms.Controls.Docking.DockObjectType.TabbedMdiRootContainer; }
	}

	/// <summary>
	/// Renders the <see cref="UIElement"/>.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> containing event data.</param>
	protected override void OnRender(System.Windows.Forms.PaintEventArgs e) {
		this.dockManager.DockRendererResolved.DrawTabbedMdiRootContainerBackground(e, this.ClientRectangle, this);
	}
	
	/// <summary>
	/// Gets or sets the <see cref="Orientation"/> used by the container.
	/// </summary>
	/// <value>The <see cref="Orientation"/> used by the container.</value>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public System.Windows.Forms.Orientation Orientation {
		get { return this.orientation; }
		set {
			if (this.orientation != value) {
				this.orientation = value;
				// The measure cache is cleared so the next layout splits along the new axis.
				this.Invalidate(InvalidationLevels.Measure, InvalidationTypes.ClearMeasureCacheAlso);
			}
		}
	}

	/// <summary>Processes a command key.</summary>
	/// <param name="m">A <see cref="Message"/>, passed by reference, that represents the Window message to process.</param>
	/// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
	/// <returns>
	/// <see langword="true"/> if the keystroke was processed and consumed by the control; otherwise, <see langword="false"/> to allow further processing.
	/// </returns>
	protected override bool ProcessCmdKey(ref Message m, Keys keyData) {
		// While a splitter drag holds capture, Escape, either Windows key or Alt cancels every
		// splitter's resize, so no reversible outline stays on screen; the key still goes on to
		// base processing.
		if (this.Capture) {
			if ((keyData == Keys.Escape) || (keyData == Keys.LWin) || (keyData == Keys.RWin) || (keyData == (Keys.Menu | Keys.Alt)))
				foreach (object obj in this.innerSplitters)
					((TabbedMdiRootContainerSplitter)obj).ResizeTerminate(true);
		}
		else {
			switch (keyData) {
				case Keys.Tab | Keys.Control:
					// Navigation is consumed only when the window nav form is actually shown;
					// otherwise the key passes to base processing.
					if (this.dockManager.ShowNextWindowNavForm(Keys.Control, false, true)) return true;
					break;

				case Keys.Tab | Keys.Shift | Keys.Control:
					if (this.dockManager.ShowNextWindowNavForm(Keys.Control, false, false)) return true;
					break;

				case Keys.F7 | Keys.Alt:
					if (this.dockManager.ShowNextWindowNavForm(Keys.Alt, true, true)) return true;
					break;

				case Keys.F7 | Keys.Shift | Keys.Alt:
					if (this.dockManager.ShowNextWindowNavForm(Keys.Alt, true, false)) return true;
					break;

			}
		}
		return base.ProcessCmdKey(ref m, keyData);
	}

	/// <summary>
	/// Gets or sets the 0-based index of the selected tabbed MDI container.
	/// </summary>
	/// <value>The 0-based index of the selected tabbed MDI container.</value>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public int SelectedIndex {
		get { return this.tabbedMdiContainers.IndexOf(this.selectedTabbedMdiContainer); }
		set {
			// -1 clears the selection; any other value must be a valid index or the indexer
			// throws.
			if (value == -1)
				this.dockManager.SetSelectedTabbedMdiContainer(null);
			else
				this.dockManager.SetSelectedTabbedMdiContainer(this.tabbedMdiContainers[value]);
		}
	}

    /// <summary>
    /// Gets or sets the <see cref="TabbedMdiContainer"/> that is selected.  If this property is <see langword="null"/>, no container is selected.
    /// </summary>
    /// <value>The <see cref="TabbedMdiContainer"/> that is selected.</value>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TabbedMdiContainer SelectedTabbedMdiContainer {
		get { return this.selectedTabbedMdiContainer; }
		// Selection goes through the dock manager, which is expected to call back into
		// SetSelectedTabbedMdiContainer.
		set { this.dockManager.SetSelectedTabbedMdiContainer(value); }
	}

	/// <summary>
	/// Gets the collection of <see cref="TabbedMdiContainer"/> instances.
	/// </summary>
	/// <value>The collection of tabbed MDI containers.</value>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TabbedMdiContainerCollection TabbedMdiContainers {
		get { return this.tabbedMdiContainers; }
	}

}

/// <summary>
/// Represents the <see cref="Control.ControlCollection"/> for a <see cref="TabbedMdiRootContainer"/>.
/// </summary>
internal class TabbedMdiRootContainerControlCollection: Control.ControlCollection {

	private IUIElement element;

	/// <summary>
	/// Initializes a new instance of the <see cref="TabbedMdiRootContainerControlCollection"/> class.
	/// </summary>
	/// <param name="tabbedMdiRootContainer">The <see cref="TabbedMdiRootContainer"/> to contain the new <see cref="TabbedMdiRootContainerControlCollection"/> instance.</param>
	internal TabbedMdiRootContainerControlCollection(TabbedMdiRootContainer tabbedMdiRootContainer): base(tabbedMdiRootContainer) {
		this.element = tabbedMdiRootContainer;
	}

	/// <summary>
	/// Adds a control to the collection.
	/// </summary>
	/// <param name="value">The <see cref="Control"/> to add.</param>
	/// <exception cref="System.ArgumentException">The control being added is not a valid type.</exception>
    public override void Add(Control value) {
		// Only TabbedMdiContainer controls may be hosted; splitters are logical children only, not
		// controls.
		if (!(value is TabbedMdiContainer))
			throw new ArgumentException(SR.GetString(SRName.DockingNodeTypeInvalid));

		// The logical tree and the control collection are kept in step, and the Contains check
		// stops a double logical add when a control is re-added.
		if (!((ILogicalTreeNode)this.element).Children.Contains(value))
			((ILogicalTreeNode)this.element).Children.Add(value);
		base.Add(value);
    }

	/// <summary>
	/// Removes a control from the collection.
	/// </summary>
	/// <param name="value">The <see cref="Control"/> to remove.</param>
	/// <exception cref="System.ArgumentException">The control being removed is not a valid type.</exception>
    public override void Remove(Control value) {
		if (!(value is TabbedMdiContainer))
			throw new ArgumentException(SR.GetString(SRName.DockingNodeTypeInvalid));

		if (((ILogicalTreeNode)this.element).Children.Contains(value))
			((ILogicalTreeNode)this.element).Children.Remove(value);
		base.Remove(value);
	}

}

/// <summary>
/// Represents a line in the middle of a <see cref="TabbedMdiRootContainer"/> that can be dragged to resize multiple <see cref="TabbedMdiContainer"/> instances.
/// </summary>
internal class TabbedMdiRootContainerSplitter: UIElement {

	private Rectangle splitRect;
	/// <summary>
	/// The clamped drag offset in pixels along the split axis, relative to where the drag started.
	/// </summary>
	private int splitX;
	private Range splitRange;
	private bool sizing;
	private Rectangle sizingRect;
	private Point startScreenPoint;

	/// <summary>
	/// Initializes a new instance of the <see cref="TabbedMdiRootContainerSplitter"/> class.
	/// </summary>
	public TabbedMdiRootContainerSplitter() {}

	/// <summary>
	/// Gets the <see cref="Orientation"/> of the split.
	/// </summary>
	/// <value>The <see cref="Orientation"/> of the split.</value>
	internal Orientation Orientation {
		get { return this.TabbedMdiRootContainer.Orientation; }
	}

	/// <summary>
	/// Initializes resizing.
	/// </summary>
	/// <param name="x">The X-coordinate in client coordinates.</param>
	/// <param name="y">The Y-coordinate in client coordinates.</param>
	/// <returns><see langword="true"/> if the resizing could be initialized; otherwise, <see langword="false"/>.</returns>
	internal bool ResizeInitialize(int x, int y) {
		this.startScreenPoint = this.TabbedMdiRootContainer.PointToScreen(new Point(x, y));
		this.splitX = 0;
		// The range is the allowed offset for this drag; an empty range (Min not below Max) means
		// there is no room to resize, and sizing is not started.
		this.splitRange = this.TabbedMdiRootContainer.DockManager.GetTabbedMdiContainerInnerSplitterDragRange(this, new Point(x, y));

		if (this.splitRange.Min < this.splitRange.Max) {
			this.sizing = true;
			// The outline is kept in screen coordinates because it is drawn straight onto the
			// screen.
			this.splitRect = new Rectangle(this.TabbedMdiRootContainer.PointToScreen(this.Bounds.Location), this.Size);
			this.sizingRect = this.splitRect;
			// The reversible outline is drawn here and again on each move, so the drawing stays
			// paired with HideReversibleAreaOnScreen.
			this.TabbedMdiRootContainer.DockManager.DrawReversibleAreaOnScreen(this.sizingRect, DockStyle.Fill);
		}
		return this.sizing;
	}

	/// <summary>
	/// Sizes based on drag movement.
	/// </summary>
	/// <param name="x">The X-coordinate in screen coordinates.</param>
	/// <param name="y">The Y-coordinate in screen coordinates.</param>
	internal void ResizeMouseMove(int x, int y) {
		if (this.sizing) {
			switch (this.Orientation) {

				case Orientation.Horizontal:
					// Clamping to the drag range keeps both neighbouring containers within the
					// limits the dock manager set.
					this.splitX = Math.Max(this.splitRange.Min, Math.Min(this.splitRange.Max, y - this.startScreenPoint.Y));
					this.sizingRect.Location = new Point(this.splitRect.X, this.splitRect.Y + this.splitX);
					break;

				default:
					this.splitX = Math.Max(this.splitRange.Min, Math.Min(this.splitRange.Max, x - this.startScreenPoint.X));
					this.sizingRect.Location = new Point(this.splitRect.X + this.splitX, this.splitRect.Y);
					break;

			}
			this.TabbedMdiRootContainer.DockManager.DrawReversibleAreaOnScreen(this.sizingRect, DockStyle.Fill);
		}
	}

	/// <summary>
	/// Terminates the sizing.
	/// </summary>
	/// <param name="cancel"><see langword="true"/> if the terminating is being cancelled; <see langword="false"/> if completing normally.</param>
	internal void ResizeTerminate(bool cancel) {
		if (this.sizing) {
			// The flag is cleared first, so a second terminate call, such as Escape followed by
			// mouse up, does nothing.
			this.sizing = false;
			this.ReleaseMouseCapture();
			this.TabbedMdiRootContainer.DockManager.HideReversibleAreaOnScreen();

			if (!(cancel)) {
				// Splitter i sits between containers i and i + 1, so the size one gains is exactly
				// the size the other loses.
				int splitterIndex = this.TabbedMdiRootContainer.InnerSplitters.IndexOf(this);

				// Layout is suspended so both size changes are applied before one arrange, which
				// then reads the new proportions.
				this.TabbedMdiRootContainer.SuspendLayout();

				switch (this.Orientation) {
					
					case Orientation.Horizontal:
						(this.TabbedMdiRootContainer.TabbedMdiContainers[splitterIndex]).Height += this.splitX;
						(this.TabbedMdiRootContainer.TabbedMdiContainers[splitterIndex + 1]).Height -= this.splitX;
						break;

					default:
						(this.TabbedMdiRootContainer.TabbedMdiContainers[splitterIndex]).Width += this.splitX;
						(this.TabbedMdiRootContainer.TabbedMdiContainers[splitterIndex + 1]).Width -= this.splitX;
						break;

				}

				this.TabbedMdiRootContainer.ResumeLayout(true);
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether the mouse should be captured when the left mouse button is pressed.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the mouse should be captured when the left mouse button is pressed; otherwise, <see langword="false"/>.
	/// </value>
	protected override bool CaptureMouseWhenPressed {
		get { return true; }
	}
    
	/// <summary>
	/// Gets the cursor for a specified point.
	/// </summary>
	/// <param name="point">The point in client coordinates.</param>
	/// <returns>The cursor.</returns>
	public override Cursor GetCursor(Point point) {
		switch (this.Orientation) {
			case Orientation.Horizontal:
				return Cursors.HSplit;
			default:
				return Cursors.VSplit;
		}
	}

	/// <summary>
	/// Performs additional custom processes when the mouse button is pressed down while the pointer is over the element.
	/// </summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseDown(MouseEventArgs e) {
		if (e.Button == MouseButtons.Left) {

			this.ResizeInitialize(e.X, e.Y);

		}
		base.OnMouseDown(e);
	}

	/// <summary>
	/// Performs additional custom processes when the mouse pointer moves while over the element.
	/// </summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseMove(MouseEventArgs e) {

		// Check if in a resizing operation
		if (this.sizing) {
			// The offsets are measured against a screen start point, so the mouse position is
			// converted to screen coordinates the same way.
			Point p = this.TabbedMdiRootContainer.PointToScreen(new Point(e.X, e.Y));
			this.ResizeMouseMove(p.X, p.Y);
		}

		base.OnMouseMove(e);

	}

	/// <summary>
	/// Performs additional custom processes when the mouse pointer is over the element and a mouse button is released.
	/// </summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseUp(MouseEventArgs e) {
		this.ResizeTerminate(false);
		base.OnMouseUp(e);
	}

	/// <summary>
	/// Renders the <see cref="UIElement"/>.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> containing event data.</param>
	protected override void OnRender(System.Windows.Forms.PaintEventArgs e) {
		this.TabbedMdiRootContainer.DockManager.DockRendererResolved.DrawDockObjectSplitter(e, this.Bounds, this.TabbedMdiRootContainer, this.Orientation);
	}

	/// <summary>
	/// Gets the parent <see cref="TabbedMdiRootContainer"/> instance.
	/// </summary>
	/// <value>The <see cref="TabbedMdiRootContainer"/> which contains the <see cref="TabbedMdiRootContainerSplitter"/>.</value>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TabbedMdiRootContainer TabbedMdiRootContainer {
		// This is null until the splitter is added to a root container's logical children, and
		// most members here depend on it.
		get { return ((ILogicalTreeNode)this).Parent as TabbedMdiRootContainer; }
	}

}
