using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Products.Docking;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

/// <summary>
/// Represents a container for multiple Tabbed MDI child forms.
/// </summary>
[ToolboxItem(false)]
public class TabbedMdiContainer : UIControl, IDockObject
{
	#region Private Members

	private DockManager dockManager;
	/// <summary>
	/// Copy of the tab page order captured in TabStripInternalDragInitialize; non-null only between
	/// that call and TabStripInternalDragTerminate.
	/// </summary>
	private TabStripPage[]? tabStripPageArrayDuringDrag;
	/// <summary>
	/// Kept in the same order as tabStrip.Pages: the window at index i is hosted by page i. Add,
	/// move, remove and drag-terminate all update both lists to preserve this.
	/// </summary>
	private TabbedMdiWindowCollection tabbedMdiWindows;
	private TabStrip tabStrip;

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <b>TabbedMdiContainer</b> class.
	/// </summary>
	/// <param name="dockManager">A <see cref="DockManager"/> that is the parent object.</param>
	public TabbedMdiContainer(DockManager dockManager)
	{
		// Save a reference to the manager
		this.dockManager = dockManager;

		// Initialize members
		this.tabbedMdiWindows = new TabbedMdiWindowCollection();

		// Create the tab strip
		this.tabStrip = new DockTabStrip();
		this.tabStrip.MouseDown += this.HandleTabStripMouseDown;
		this.tabStrip.MouseUp += this.HandleTabStripMouseUp;
		this.tabStrip.SelectionChanged += this.HandleTabStripSelectionChanged;
		this.tabStrip.TabStripPageTabContextMenu += this.HandleTabStripTabContextMenu;
		this.tabStrip.TabStripPageTabDragStart += this.HandleTabStripTabDragStart;
		this.tabStrip.TabStripPageTabToolTipDisplaying += this.HandleTabStripTabToolTipDisplaying;
		this.tabStrip.AutoSelectTabOnDragOver = dockManager.AutoSelectTabOnDragOver;
		this.tabStrip.RightClickSelectsTab = dockManager.TabbedMdiRightClickSelectsTab;
		this.tabStrip.SingleTabVisible = dockManager.TabbedMdiSingleTabVisible;
		this.tabStrip.MaximumTabExtent = dockManager.TabbedMdiMaximumTabExtent;
		this.tabStrip.TabsAlignNear = dockManager.TabbedMdiTabsAlignNear;
		this.tabStrip.TabAlignment = TabStripTabAlignment.Top;
		this.tabStrip.TabOverflowStyle = TabStripTabOverflowStyle.ScrollButtons;
		this.tabStrip.Command += this.HandleTabStripCommand;
		this.tabStrip.AllowDrop = true;
		this.tabStrip.Parent = this;
		this.tabStrip.Renderer = dockManager.TabbedMdiContainerTabStripRendererResolved;

		// Update the image list in case it was changed since the last TabbedMdiContainer was opened
		this.UpdateImageList();

		// Applied last, after the default overflow style, so the manager's button style sets the
		// final overflow and options button state.
		this.SetTabbedMdiContainerButtonStyle(dockManager.TabbedMdiContainerButtonStyle);
	}

	/// <summary>
	/// Called when a tab strip command is raised.
	/// </summary>
	private void HandleTabStripCommand(object? sender, CommandEventArgs e)
	{
		// Only commands that belong to a tab strip button are forwarded to the manager.
		if (this.tabStrip.GetButtonForCommand(e.Command) is TabStripButton button)
		{
			this.dockManager.NotifyTabbedMdiContainerTabStripButtonClick(button);
		}
	}

	/// <summary>
	/// Called when the mouse button is pressed over the tab strip.
	/// </summary>
	private void HandleTabStripMouseDown(object? sender, MouseEventArgs e)
	{
		// Process middle mouse button
		if (e.Button == MouseButtons.Middle)
		{
			// Hit test the tabs
			if (this.tabStrip.HitTest(new Point(e.X, e.Y)) is TabStripPage newTab)
			{
				// Set the selected tab
				this.tabStrip.SelectedPage = newTab;
			}
		}
	}

	/// <summary>
	/// Called when the mouse button is released over the tab strip.
	/// </summary>
	private void HandleTabStripMouseUp(object? sender, MouseEventArgs e)
	{
		// Process middle mouse button
		if (e.Button == MouseButtons.Middle)
		{
			// Hit test the tabs
			if (this.tabStrip.HitTest(new Point(e.X, e.Y)) is TabStripPage newTab)
			{
				// Set the selected tab
				this.tabStrip.SelectedPage = newTab;

				// Close the active window
				if (this.SelectedTabbedMdiWindow?.CanCloseResolved == true)
				{
					this.dockManager.CloseTabbedMdiWindows(new TabbedMdiWindow[] { this.SelectedTabbedMdiWindow }, false, TabbedMdiWindowCloseReason.User);
				}
			}
		}
	}

	/// <summary>
	/// Called when the selected tab strip page changes.
	/// </summary>
	private void HandleTabStripSelectionChanged(object? sender, TabStripPageEventArgs e)
	{
		// The close button follows whether the selected window can be closed; it is hidden when
		// nothing is selected.
		if (this.SelectedTabbedMdiWindow == null)
		{
			this.tabStrip.CloseButtonVisible = false;
		}
		else
		{
			this.tabStrip.CloseButtonVisible = this.SelectedTabbedMdiWindow.CanCloseResolved;
		}

		if (this.dockManager != null)
		{
			this.dockManager.CheckForSelectedDocumentChange();
		}
	}

	/// <summary>
	/// Called when a tab's context menu is displayed.
	/// </summary>
	private void HandleTabStripTabContextMenu(object? sender, TabStripPageContextMenuEventArgs e)
	{
		// The window is the first control on the clicked page; when there is none, the selected
		// window is used instead.
		TabbedMdiWindow? window = (e.TabStripPage != null)
			&& (e.TabStripPage.Controls.Count > 0) ?
			e.TabStripPage.Controls[0] as TabbedMdiWindow :
			null;

		window ??= this.SelectedTabbedMdiWindow;

		this.DockManager.ShowTabbedMdiWindowContextMenu(window!, e.Bounds, TabbedMdiWindowContextMenuSource.TabbedMdiContainerTab);
	}

	/// <summary>
	/// Called when a tab drag is starting.
	/// </summary>
	private void HandleTabStripTabDragStart(object? sender, TabStripPageEventArgs e)
	{
		// When windows cannot float and this is the only document in the only container, a drag
		// has nowhere to go, so it is not started.
		if (!this.dockManager.DocumentWindowsCanFloat &&
			(this.tabbedMdiWindows.Count == 1) &&
			(this.dockManager.TabbedMdiRootContainer.TabbedMdiContainers.Count == 1))
			return;

		// If TabbedMdiDragDropEnabled is false, return
		if (!this.dockManager.TabbedMdiDragDropEnabled)
		{
			return;
		}

		// If the selected window is null, return
		var selectedTabbedMdiWindow = this.SelectedTabbedMdiWindow;

		if (selectedTabbedMdiWindow == null)
		{
			return;
		}

		// Initialize the dragging operation
		if (this.dockManager.TabbedMdiWindowDragInitialize(
			selectedTabbedMdiWindow,
			new TabbedMdiWindowDragInfo
			{
				DragStartDeviceDpi = DpiHelper.GetDeviceDpi(this),
			}))
		{
			// Mouse capture moves from the tab to the container so ProcessCmdKey sees Capture as
			// true and can cancel the drag with Escape or the Windows keys.
			this.tabStrip.SelectedPage!.Tab.ReleaseMouseCapture();
			this.Capture = true;
		}
	}

	/// <summary>
	/// Called when a tool tip is about to be displayed for a tab.
	/// </summary>
	private void HandleTabStripTabToolTipDisplaying(object? sender, TabStripPageEventArgs e)
	{
		// Raise the document tab tool tip displaying event
		TabbedMdiWindow? documentWindow = this.tabbedMdiWindows[this.tabStrip.Pages.IndexOf(e.TabStripPage)];
		this.DockManager.RaiseWindowTabToolTipDisplayingEvent(new TabbedMdiWindowEventArgs(documentWindow));

		// The tooltip is read after raising the event so handlers can change the window's
		// ToolTipText first.
		e.TabStripPage.ToolTipText = documentWindow.ToolTipText;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Adds a <see cref="TabbedMdiWindow"/> to the collection.
	/// </summary>
	/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> being added.</param>
	/// <param name="addAtEnd">Whether to add at the end or beginning.</param>
	internal void AddTabbedMdiWindow(TabbedMdiWindow tabbedMdiWindow, bool addAtEnd)
	{
		// Add window
		if (addAtEnd)
		{
			this.tabbedMdiWindows.AddInternal(tabbedMdiWindow);
		}
		else
		{
			this.tabbedMdiWindows.InsertInternal(0, tabbedMdiWindow);
		}

		// Create tab strip page
		var isModified = tabbedMdiWindow is DocumentWindow documentWindow && documentWindow.Modified;
		// Modified documents get a localized indicator appended to their tab text; images are only
		// shown when tab images are enabled.
		TabStripPage page = new TabStripPage(tabbedMdiWindow.Key, tabbedMdiWindow.Text + (isModified ? SR.GetString(SRName.FloatingWindowTabModifiedIndicator) : string.Empty), this.dockManager.TabbedMdiTabImagesVisible ? tabbedMdiWindow.Image : null)
		{
			ImageIndex = tabbedMdiWindow.ImageIndex,
			ContextImage = tabbedMdiWindow.ContextImage,
		};

		// Set properties
		tabbedMdiWindow.Dock = DockStyle.Fill;
		tabbedMdiWindow.Visible = true;
		page.Controls.Add(tabbedMdiWindow);
		// Clearing the page's active control keeps the newly added window from taking focus inside
		// the page.
		page.ActiveControl = null;

		// Add tab strip page
		if (addAtEnd)
		{
			this.tabStrip.Pages.Add(page);
		}
		else
		{
			this.tabStrip.Pages.Insert(0, page);
		}
	}

	/// <summary>
	/// Called when the control changes sizes.
	/// </summary>
	private void ControlResize()
	{
		if (this.tabStrip != null)
		{
			this.tabStrip.Bounds = this.DisplayRectangle;
		}
	}

	/// <summary>
	/// Determines whether the specified point represents a dock location within the container.
	/// </summary>
	/// <param name="point">The point to inspect.</param>
	/// <returns>
	/// A <see cref="DockStyle"/> representing the hit location.
	/// </returns>
	internal DockStyle HitTestForDrag(Point point)
	{
		// A point over the tab strip's body, outside its tab area, means docking into this
		// container.
		var tabStripBounds = this.TabStripBounds(true);

		if (this.tabStrip.Bounds.Contains(point) && !tabStripBounds.Contains(point))
		{
			return DockStyle.Fill;
		}

		var rect = this.DisplayRectangle;

		if (!rect.Contains(point))
			return DockStyle.None;

		// A 25-pixel band along the bottom or right edge of the display area requests a split;
		// bottom is tested first, so the lower-right corner resolves to Bottom.
		if (new Rectangle(
			rect.Left,
			rect.Bottom - 25,
			rect.Width,
			25
			).Contains(point))
			return DockStyle.Bottom;

		if (new Rectangle(
			rect.Right - 25,
			rect.Top,
			25,
			rect.Height).Contains(point))
			return DockStyle.Right;

		return DockStyle.None;
	}

	/// <summary>
	/// Gets the index of the container within its <see cref="TabbedMdiRootContainer"/>.
	/// </summary>
	internal int Index
	{
		get
		{
			if (this.TabbedMdiRootContainer != null)
			{
				return this.TabbedMdiRootContainer.TabbedMdiContainers.IndexOf(this);
			}
			// Returns -1 when the container is not hosted in a root container.
			return -1;
		}
	}

	/// <summary>
	/// Invalidates the area of the container that contains the tabs.
	/// </summary>
	internal void InvalidateTabs()
	{
		if (this.tabStrip != null)
		{
			this.tabStrip.InvalidateTabs();
		}
	}

	/// <summary>
	/// Gets or sets whether the container's <see cref="TabStrip"/> is displayed as selected.
	/// </summary>
	internal bool IsSelected
	{
		get
		{
			return !this.tabStrip.ForceUnselectedFont;
		}
		set
		{
			this.tabStrip.ForceUnselectedFont = !value;
		}
	}

	/// <summary>
	/// Moves a <see cref="TabbedMdiWindow"/> in the collection.
	/// </summary>
	/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> being moved.</param>
	/// <param name="newIndex">The new index.</param>
	internal void MoveTabbedMdiWindow(TabbedMdiWindow tabbedMdiWindow, int newIndex)
	{
		// The window list and the page list must be reordered together so their indexes stay
		// aligned.
		this.tabbedMdiWindows.RemoveInternal(tabbedMdiWindow);
		this.tabbedMdiWindows.InsertInternal(newIndex, tabbedMdiWindow);
		// The window's parent is its hosting page, set by AddTabbedMdiWindow.
		var page = (TabStripPage)tabbedMdiWindow.Parent!;
		this.tabStrip.Pages.MoveTo(page, newIndex);
	}

	/// <summary>
	/// Removes a <see cref="TabbedMdiWindow"/> from the collection.
	/// </summary>
	/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> being removed.</param>
	internal void RemoveTabbedMdiWindow(TabbedMdiWindow tabbedMdiWindow)
	{
		// Remove window
		var index = this.tabbedMdiWindows.IndexOf(tabbedMdiWindow);
		this.tabbedMdiWindows.RemoveInternal(tabbedMdiWindow);
		tabbedMdiWindow.Visible = false;

		// Remove tab strip page
		if (tabbedMdiWindow.Parent is TabStripPage parentPage)
		{
			((ContainerControl)parentPage).ActiveControl = null;
		}
		// Detaching the window before removing the page keeps the window from being disposed or
		// carried along with the page.
		tabbedMdiWindow.Parent = null;
		this.tabStrip.Pages.RemoveAt(index);
	}

	/// <summary>
	/// Sets the container button style.
	/// </summary>
	/// <param name="buttonStyle">A <see cref="TabbedMdiContainerButtonStyle"/> indicating how to show the container buttons.</param>
	internal void SetTabbedMdiContainerButtonStyle(TabbedMdiContainerButtonStyle buttonStyle)
	{
		switch (buttonStyle)
		{
			case TabbedMdiContainerButtonStyle.DropDownAndScrollButtons:
				this.tabStrip.TabOverflowStyle = TabStripTabOverflowStyle.ScrollButtons;
				this.tabStrip.OptionsButtonVisible = true;
				break;

			case TabbedMdiContainerButtonStyle.DropDownButton:
				this.tabStrip.TabOverflowStyle = TabStripTabOverflowStyle.None;
				this.tabStrip.OptionsButtonVisible = true;
				break;

			case TabbedMdiContainerButtonStyle.ScrollButtons:
				this.tabStrip.TabOverflowStyle = TabStripTabOverflowStyle.ScrollButtons;
				this.tabStrip.OptionsButtonVisible = false;
				break;

			default:
				this.tabStrip.TabOverflowStyle = TabStripTabOverflowStyle.None;
				this.tabStrip.OptionsButtonVisible = false;
				break;
		}
	}

	/// <summary>
	/// Returns the tab strip bounds.
	/// </summary>
	/// <param name="displayRectangleOnly">Whether to only check the display rectangle and not the tab strip's real bounds.</param>
	internal Rectangle TabStripBounds(bool displayRectangleOnly)
	{
		var rect = displayRectangleOnly ?
			this.tabStrip.DisplayRectangle :
			this.tabStrip.Bounds;

		// The rectangle goes through screen coordinates to express the tab strip area in this
		// container's client coordinates.
		return this.RectangleToClient(this.tabStrip.RectangleToScreen(rect));
	}

	/// <summary>
	/// Initializes a tab drag operation.
	/// </summary>
	internal void TabStripInternalDragInitialize()
	{
		// Save the arrangement of tab pages in the tab strip
		this.tabStripPageArrayDuringDrag = new TabStripPage[this.tabStrip.Pages.Count];
		this.tabStrip.Pages.CopyTo(this.tabStripPageArrayDuringDrag, 0);

		// Start the drag
		this.tabStrip.InternalDragInitialize();
	}

	/// <summary>
	/// Updates the tab drag operation.
	/// </summary>
	internal void TabStripInternalDragMouseMove(Point point)
	{
		// The drag point arrives in screen coordinates and is converted to tab strip coordinates.
		this.tabStrip.InternalDragMouseMove(this.tabStrip.PointToClient(point));
	}

	/// <summary>
	/// Terminates a tab drag operation.
	/// </summary>
	internal void TabStripInternalDragTerminate(bool cancel)
	{
		this.tabStrip.InternalDragTerminate(cancel);

		if (cancel)
		{
			// Clear a member variable
			this.tabStripPageArrayDuringDrag = null;
		}
		else
		{
			// The snapshot taken at drag start maps the dropped page back to its pre-drag
			// position, which equals the window's index in tabbedMdiWindows because both lists
			// were kept in step; the window is then moved to the page's new index so the two
			// orders match again. For example, dragging the page at 0 to 2 removes window 0 and
			// reinserts it at 2.
			var index = Array.IndexOf(this.tabStripPageArrayDuringDrag!, this.tabStrip.SelectedPage!);
			var window = this.tabbedMdiWindows[index];
			this.tabbedMdiWindows.RemoveAtInternal(index);
			this.tabbedMdiWindows.InsertInternal(this.tabStrip.SelectedIndex, window);
			this.dockManager.ResequenceActiveDocuments();

			// Clear a member variable
			this.tabStripPageArrayDuringDrag = null;
		}
	}

	/// <summary>
	/// Gets whether the internal tab strip is dragging internally.
	/// </summary>
	internal bool TabStripIsDraggingInternally
	{
		get { return this.tabStrip.IsDraggingInternally; }
	}

	/// <summary>
	/// Updates the image list.
	/// </summary>
	internal void UpdateImageList()
	{
		if (this.dockManager.TabbedMdiTabImagesVisible)
		{
			this.tabStrip.ImageList = this.dockManager.ImageList;
		}
		else
		{
			this.tabStrip.ImageList = null;
		}
	}

	/// <summary>
	/// Updates the tab strip renderer.
	/// </summary>
	internal void UpdateRenderer()
	{
		this.tabStrip.Renderer = this.dockManager.TabbedMdiContainerTabStripRendererResolved;
	}

	/// <summary>
	/// Updates the <see cref="TabStrip"/>.
	/// </summary>
	internal void UpdateTabStrip()
	{
		if ((this.tabStrip == null) || (this.dockManager == null))
		{
			return;
		}

		this.tabStrip.AutoSelectTabOnDragOver = this.dockManager.AutoSelectTabOnDragOver;
		this.tabStrip.RightClickSelectsTab = this.dockManager.TabbedMdiRightClickSelectsTab;
		this.tabStrip.SingleTabVisible = this.dockManager.TabbedMdiSingleTabVisible;
		this.tabStrip.MaximumTabExtent = this.dockManager.TabbedMdiMaximumTabExtent;
		this.tabStrip.TabsAlignNear = this.dockManager.TabbedMdiTabsAlignNear;

		if (this.SelectedTabbedMdiWindow != null)
		{
			this.tabStrip.CloseButtonVisible = this.SelectedTabbedMdiWindow.CanCloseResolved;
		}

		// Pages are refreshed by index from the window list, so this only runs when every page has
		// a corresponding window.
		if ((this.tabbedMdiWindows != null) && (this.tabbedMdiWindows.Count >= this.tabStrip.Pages.Count))
		{
			for (var i = 0; i < this.tabStrip.Pages.Count; i++)
			{
				TabbedMdiWindow window = this.tabbedMdiWindows[i];
				var isModified = window is DocumentWindow documentWindow && documentWindow.Modified;
				this.tabStrip.Pages[i].Key = window.Key;
				if (this.dockManager.TabbedMdiTabImagesVisible)
				{
					this.tabStrip.Pages[i].Image = window.Image;
				}
				else
				{
					this.tabStrip.Pages[i].Image = null;
				}
				this.tabStrip.Pages[i].ImageIndex = window.ImageIndex;
				this.tabStrip.Pages[i].ContextImage = window.ContextImage;
				this.tabStrip.Pages[i].Text = window.Text + (isModified ? SR.GetString(SRName.FloatingWindowTabModifiedIndicator) : string.Empty);
			}
		}
	}

	#endregion

	#region DisplayRectangle

	/// <summary>
	/// Gets the rectangle that represents the display area of the control.
	/// </summary>
	public override Rectangle DisplayRectangle
	{
		get
		{
			var rect = this.ClientRectangle;
			var padding = 2;

			if ((this.dockManager != null) && (this.dockManager.DockRendererResolved != null))
			{
				// Renderer padding is clamped to zero so a negative value cannot grow the display
				// area past the client rectangle.
				padding = Math.Max(0, this.dockManager.DockRendererResolved.TabbedMdiContainerPadding);
			}

			rect.Inflate(-padding, -padding);
			return rect;
		}
	}

	#endregion

	#region Event Handlers

	/// <summary>
	/// Called when the <see cref="TabbedMdiContainer"/> is disposed.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (this.tabStrip is not null)
			{
				this.tabStrip.Command -= this.HandleTabStripCommand;
				this.tabStrip.SelectionChanged -= this.HandleTabStripSelectionChanged;
				this.tabStrip.TabStripPageTabContextMenu -= this.HandleTabStripTabContextMenu;
				this.tabStrip.TabStripPageTabDragStart -= this.HandleTabStripTabDragStart;
				this.tabStrip.TabStripPageTabToolTipDisplaying -= this.HandleTabStripTabToolTipDisplaying;
				this.Controls.Remove(this.tabStrip);
				this.tabStrip.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Gets the <see cref="DockManager"/>.
	/// </summary>
	public DockManager DockManager
	{
		get { return this.dockManager; }
	}

	#endregion

	#region IDockObject Interface Implementation

	/// <summary>
	/// Gets the <see cref="DockObjectType"/> value for this object.
	/// </summary>
	[Category("Behavior")]
	[Description("A DockObjectType specifying the type of dock object.")]
	public DockObjectType DockObjectType
	{
		get { return DockObjectType.TabbedMdiContainer; }
	}

	#endregion

	#region OnRender

	/// <summary>
	/// Raises the RenderControl event.
	/// </summary>
	protected override void OnRender(PaintEventArgs e)
	{
		this.dockManager.DockRendererResolved!.DrawTabbedMdiContainerBackground(e, this.ClientRectangle, this);
	}

	#endregion

	#region OnSizeChanged

	/// <summary>
	/// Called when the size of the control changes.
	/// </summary>
	protected override void OnSizeChanged(EventArgs e)
	{
		// Base resize handling runs synchronously; the tab strip layout is deferred with
		// BeginInvoke so it runs after the current size change has finished.
		base.OnResize(e);

		// BeginInvoke needs a window handle.
		if (this.Handle != IntPtr.Zero)
		{
			this.BeginInvoke(new MethodInvoker(this.ControlResize));
		}
	}

	#endregion

	#region ProcessCmdKey

	/// <summary>
	/// Processes a command key.
	/// </summary>
	/// <param name="m">The message to process.</param>
	/// <param name="keyData">The key data.</param>
	/// <returns>
	/// <b>true</b> if the key was processed; otherwise <b>false</b>.
	/// </returns>
	protected override bool ProcessCmdKey(ref Message m, Keys keyData)
	{
		// While a tab drag holds capture, these keys cancel the drag instead of running
		// navigation; the key still falls through to the base processing.
		if (this.Capture)
		{
			switch (keyData)
			{
				case Keys.Escape:
				case Keys.LWin:
				case Keys.RWin:
				case Keys.Menu | Keys.Alt:
					// Terminate the drag
					this.dockManager.TabbedMdiWindowDragTerminate(true);
					break;
			}
		}
		else
		{
			switch (keyData)
			{
				case Keys.Alt | Keys.F7:
					// The navigation form is only considered handled when it actually opens;
					// otherwise the key continues to the base class.
					if (this.dockManager.ShowNextWindowNavForm(Keys.Alt, true, true)) return true;
					break;

				case Keys.Alt | Keys.F7 | Keys.Shift:
					if (this.dockManager.ShowNextWindowNavForm(Keys.Alt, true, false)) return true;
					break;

				case Keys.Escape:
					// Hide all auto-hide tool windows
					this.dockManager.HideAllAutoHideToolWindows(false);
					break;

				case Keys.Control | Keys.Tab:
					if (this.dockManager.ShowNextWindowNavForm(Keys.Control, false, true)) return true;
					break;

				case Keys.Control | Keys.Tab | Keys.Shift:
					if (this.dockManager.ShowNextWindowNavForm(Keys.Control, false, false)) return true;
					break;
			}
		}

		return base.ProcessCmdKey(ref m, keyData);
	}

	#endregion

	#region SelectedTabbedMdiWindow

	/// <summary>
	/// Gets or sets the currently selected <see cref="TabbedMdiWindow"/>.
	/// </summary>
	/// <value>A <see cref="TabbedMdiWindow"/> that is the currently selected window, or <b>null</b>.</value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TabbedMdiWindow? SelectedTabbedMdiWindow
	{
		get
		{
			// Relies on the window list and page list sharing indexes; the upper bound check
			// covers a moment when a page exists without its window.
			return (this.tabStrip.SelectedIndex != -1) &&
				(this.tabStrip.SelectedIndex < this.tabbedMdiWindows.Count) ?
				this.tabbedMdiWindows[this.tabStrip.SelectedIndex] :
				null;
		}
		set
		{
			// Loop through the pages
			foreach (TabStripPage page in this.tabStrip.Pages)
			{
				// Check for a window in the page
				if ((page.Controls.Count > 0) && (page.Controls[0] == value))
				{
					this.tabStrip.SelectedPage = page;
					return;
				}
			}
		}
	}

	#endregion

	#region Selection

	/// <summary>
	/// Selects the next tab in the container.
	/// </summary>
	public void SelectNext()
	{
		// On the last tab, navigation moves to the first document of the next container, or wraps
		// to the first container when this is the last one; with a single container it falls
		// through to cycling within the strip.
		if (this.tabStrip.SelectedIndex == (this.tabStrip.Pages.Count - 1))
		{
			var index = this.dockManager.TabbedMdiRootContainer.TabbedMdiContainers.IndexOf(this);

			if (index < (this.dockManager.TabbedMdiRootContainer.TabbedMdiContainers.Count - 1))
			{
				this.dockManager.TabbedMdiRootContainer.TabbedMdiContainers[index + 1].TabbedMdiWindows[0].Activate();
				return;
			}
			else if (index > 0)
			{
				this.dockManager.TabbedMdiRootContainer.TabbedMdiContainers[0].TabbedMdiWindows[0].Activate();
				return;
			}
		}

		this.tabStrip.SelectNext();
		if (this.SelectedTabbedMdiWindow is not null)
		{
			this.SelectedTabbedMdiWindow.Activate();
		}
	}

	/// <summary>
	/// Selects the previous tab in the container.
	/// </summary>
	public void SelectPrevious()
	{
		// On the first tab, navigation moves to the last document of the previous container, or
		// wraps to the last container when this is the first one.
		if ((this.tabStrip.SelectedIndex == 0) && (this.DockManager is not null))
		{
			var index = this.DockManager.TabbedMdiRootContainer!.TabbedMdiContainers.IndexOf(this);

			if (index > 0)
			{
				var tabbedMdiWindows = this.DockManager.TabbedMdiRootContainer.TabbedMdiContainers[index - 1].TabbedMdiWindows;
				tabbedMdiWindows[tabbedMdiWindows.Count - 1].Activate();
				return;
			}
			else if (index < (this.DockManager.TabbedMdiRootContainer.TabbedMdiContainers.Count - 1))
			{
				var tabbedMdiWindows = this.DockManager.TabbedMdiRootContainer.TabbedMdiContainers[this.DockManager.TabbedMdiRootContainer.TabbedMdiContainers.Count - 1].TabbedMdiWindows;
				tabbedMdiWindows[tabbedMdiWindows.Count - 1].Activate();
				return;
			}
		}

		this.tabStrip.SelectPrevious();
		if (this.SelectedTabbedMdiWindow is not null)
		{
			this.SelectedTabbedMdiWindow.Activate();
		}
	}

	#endregion

	#region ShowActiveFilesMenu

	/// <summary>
	/// Shows the Active Files menu by performing a click on the tab strip's options button.
	/// </summary>
	public bool ShowActiveFilesMenu()
		=> this.tabStrip.PerformOptionsButtonClick();

	#endregion

	#region TabbedMdiRootContainer

	/// <summary>
	/// Gets the <see cref="TabbedMdiRootContainer"/> that is the parent of the container.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TabbedMdiRootContainer? TabbedMdiRootContainer
	{
		get { return this.Parent as TabbedMdiRootContainer; }
	}

	#endregion

	#region TabbedMdiWindows

	/// <summary>
	/// Gets the <see cref="TabbedMdiWindow"/> instances contained within this container.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TabbedMdiWindowCollection TabbedMdiWindows
	{
		get { return this.tabbedMdiWindows; }
	}

	#endregion
}
