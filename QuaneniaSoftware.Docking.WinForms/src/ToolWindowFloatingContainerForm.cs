using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{

	/// <summary>
	/// Contains a tree of tool windows that belong to a floating window.
	/// </summary>
	internal class ToolWindowFloatingContainerForm : DpiAwareForm
	{

		#region Fields

		private const int WM_CANCELMODE = 0x001F;
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCLBUTTONDBLCLK = 0x00A3;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_NCRBUTTONUP = 0x00A5;
		private const int WM_SIZING = 0x0214;

		private const int HTCAPTION = 2;
		private const int HTLEFT = 10;
		private const int HTBOTTOMRIGHT = 17;

		private const int WMSZ_LEFT = 1;
		private const int WMSZ_RIGHT = 2;
		private const int WMSZ_TOP = 3;
		private const int WMSZ_TOPLEFT = 4;
		private const int WMSZ_TOPRIGHT = 5;
		private const int WMSZ_BOTTOM = 6;
		private const int WMSZ_BOTTOMLEFT = 7;
		private const int WMSZ_BOTTOMRIGHT = 8;

		private bool isClosing;
		private readonly DockManager dockManager;

		internal static ToolWindowFloatingContainerForm toolWindowFloatingContainerFormBeingCreated;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindowFloatingContainerForm"/> class.
		/// </summary>
		/// <param name="dockManager">The DockManager instance.</param>
		public ToolWindowFloatingContainerForm(DockManager dockManager)
			: base()
		{
			// Set the instance
			this.dockManager = dockManager;

			// Set styles
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, false);
			SetStyle(ControlStyles.Selectable, true);

			// Find the owner form
			Form ownerForm = dockManager.HostContainerControl.FindForm();
			// An MDI child cannot own a top-level form, so the MDI parent becomes the owner in
			// that case, which keeps the floating window above the main frame.
			if ((ownerForm != null) && (ownerForm.IsMdiChild) && (ownerForm.MdiParent != null))
				ownerForm = ownerForm.MdiParent;

			// Set properties
			this.ControlBox = true;
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(10, 10);
			this.Name = "ToolWindowFloatingForm";
			this.Owner = ownerForm;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "ToolWindowFloatingForm";
			this.TabStop = false;
			this.TopLevel = true;
			this.TopMost = false;
			this.Visible = false;

			// Notify the DockManager that a new floating window was created
			dockManager.NotifyFloatingContainerFormCreated(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the wrapped <see cref="DockContainer"/>.
		/// </summary>
		internal DockContainer DockContainer
		{
			get
			{
				if ((this.Controls.Count > 0) && (this.Controls[0] is DockContainer))
					return (DockContainer)this.Controls[0];
				return null;
			}
			set
			{
				// The container is hidden while it is docked and its title bar is updated, and
				// shown again only afterwards, to avoid drawing an intermediate layout.
				this.Controls.Clear();
				value.Visible = false;
				value.Dock = DockStyle.Fill;
				this.Controls.Add(value);
				value.UpdateTitleBar();
				value.Visible = true;
				// The getter returns null when the first control is not a DockContainer, so the
				// floating location and size are only pushed when the assignment was actually
				// accepted as the container.
				if (this.DockContainer != null)
				{
					ActiveControl = value;
					this.DockContainer.UpdateToolWindowFloatingLocations(Location);
					this.DockContainer.UpdateToolWindowFloatingSizes(Bounds.Size);
				}
			}
		}

		/// <summary>
		/// Gets the wrapped <see cref="DockManager"/>.
		/// </summary>
		internal DockManager DockManager
			=> dockManager;

		/// <summary>
		/// Returns the <see cref="DockStyle"/> based on a specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>The <see cref="DockStyle"/> or <c>None</c> if there is no hit.</returns>
		internal DockStyle HitTestForDock(Point point)
		{
			// This asks the container first; the Fill fallback only covers the rest of the form's
			// bounds when a tool window container is hosted.
			DockStyle result = this.DockContainer.HitTestForDock(this.DockContainer.PointToClient(point));
			if (result != DockStyle.None)
				return result;

			// Allow fill docking over a ToolWindowContainer
			if ((this.DockContainer.DockObjectType == DockObjectType.ToolWindowContainer) && (Bounds.Contains(point)))
				return DockStyle.Fill;

			return DockStyle.None;
		}

		/// <summary>
		/// Gets whether the form is closing.
		/// </summary>
		internal bool IsClosing
			=> this.isClosing;

		/// <summary>
		/// Gets whether the form is floating.
		/// </summary>
		internal bool IsFloating
		{
			get
			{
				// Only a container holding exactly one tool window counts as floating; with
				// several windows the form always reports false.
				if ((this.DockContainer is ToolWindowContainer toolWindowContainer) && (toolWindowContainer.ToolWindows.Count == 1))
					return (toolWindowContainer.ToolWindows[0].State == ToolWindowState.Floating);
				return false;
			}
		}

		/// <summary>
		/// Gets the <see cref="ToolWindow" /> contained within.
		/// </summary>
		/// <value>
		/// The <see cref="ToolWindow" /> contained within.
		/// </value>
		private ToolWindow ToolWindow
		{
			get
			{
				if (this.DockContainer is ToolWindowContainer toolWindowContainer)
				{
					if (toolWindowContainer.ToolWindows.Count == 1)
						return toolWindowContainer.ToolWindows[0];
				}

				return null;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Releases the resources used by this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ((disposing) && (this.DockContainer != null))
			{
				// First collect all ToolWindows because they might detach from the DockContainer later
				var toolWindows = new ToolWindowCollection();
				this.DockContainer.AddToolWindowsToCollection(toolWindows);

				// Close the tool windows prior to disposing the form
				foreach (ToolWindow toolWindow in toolWindows)
					this.dockManager.CloseTabbedMdiWindows(new ToolWindow[] { toolWindow }, true, TabbedMdiWindowCloseReason.User);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="System.Windows.Forms.Form.Activated" /> event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs" /> that contains the event data.</param>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			dockManager.NotifyTabbedMdiWindowFocused(dockManager.FocusedTabbedMdiWindow);

			Invalidate(true);
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="System.Windows.Forms.Form.Closed" /> event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs" /> that contains the event data.</param>
		protected override void OnClosed(EventArgs e)
		{
			this.dockManager.NotifyFloatingContainerFormDisposed(this);

			base.OnClosed(e);
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="Form.Closing" /> event.
		/// </summary>
		/// <param name="e">An <see cref="CancelEventArgs" /> that contains the event data.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			// The cancel flag is reset here, so closing is decided only by the tool windows and
			// the base handlers.
			e.Cancel = false;
			base.OnClosing(e);

			// First collect all ToolWindows because they might detach from the DockContainer later
			var toolWindows = new ToolWindowCollection();
			if (this.DockContainer != null)
				this.DockContainer.AddToolWindowsToCollection(toolWindows);
			// Every window is checked before any of them is closed, so a single veto leaves all of
			// them open instead of closing only part of the group.
			foreach (ToolWindow toolWindow in toolWindows)
				e.Cancel |= !toolWindow.CanCloseResolved;

			// Close all tool windows via the DockManager
			this.isClosing = !e.Cancel;
			if (isClosing)
			{
				foreach (ToolWindow toolWindow in toolWindows)
					e.Cancel |= !this.dockManager.CloseTabbedMdiWindows(new ToolWindow[] { toolWindow }, false, TabbedMdiWindowCloseReason.User);
			}

			// Cancel the close operation if the close wasn't finalized
			if (e.Cancel)
				this.isClosing = false;

			// Control goes back to the owner only after a completed close, so focus does not end
			// up in another application.
			if ((!e.Cancel) && (this.Owner != null))
				this.Owner.Activate();
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="Control.ControlAdded" /> event.
		/// </summary>
		/// <param name="e">An <see cref="ControlEventArgs" /> that contains the event data.</param>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);

			if (this.DockContainer != null)
				this.DockContainer.UpdateTitleBar();
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="Control.ControlRemoved" /> event.
		/// </summary>
		/// <param name="e">An <see cref="ControlEventArgs" /> that contains the event data.</param>
		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);

			// The title is cleared so that no stale caption from the removed container remains;
			// the new container sets it again through UpdateTitleBar.
			this.Text = null;

			if (this.DockContainer != null)
				this.DockContainer.UpdateTitleBar();
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="System.Windows.Forms.Form.Deactivate" /> event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs" /> that contains the event data.</param>
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);

			Invalidate(true);
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="Control.Move" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);

			if (this.DockContainer != null)
				this.DockContainer.UpdateToolWindowFloatingLocations(Location);
		}

		/// <summary>
		/// Performs any processing required to handle the <see cref="Control.Resize" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if (this.DockContainer == null)
				return;

			this.DockContainer.UpdateToolWindowFloatingSizes(Bounds.Size);
		}

		/// <summary>
		/// Processes a command key.
		/// </summary>
		/// <param name="m">The <see cref="System.Windows.Forms.Message"/> to process.</param>
		/// <param name="keyData">One of the <see cref="System.Windows.Forms.Keys"/> values that represents the key to process.</param>
		/// <returns>
		/// <c>true</c> if the character was processed by the control; otherwise, <c>false</c>.
		/// </returns>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// These keys are only checked while a drag holds capture. Escape and the Windows and
			// Alt keys abort the drag, and Ctrl hides the dock guides.
			if (this.Capture)
			{
				if ((keyData == Keys.Escape) || (keyData == Keys.LWin) || (keyData == Keys.RWin) ||
					(keyData == (Keys.Alt | Keys.Menu)))
					this.dockManager.ToolWindowDragTerminate(true);
				else if (keyData == (Keys.Control | Keys.ControlKey))
					this.dockManager.ToolWindowDragHideDockGuides();
			}

			return base.ProcessCmdKey(ref m, keyData);
		}

		/// <summary>
		/// Overrides <see cref="Form.WndProc(ref Message)"/>.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_NCHITTEST:
					// The default hit test must run first so its result can be inspected, and the
					// case returns without falling through to the final base call so the message
					// is not processed twice.
					base.WndProc(ref m);
					int hitTest = m.Result.ToInt32();
					if ((hitTest >= HTLEFT) && (hitTest <= HTBOTTOMRIGHT))
					{
						// Block resizing when it is not allowed
						var resizedToolWindow = this.ToolWindow;
						// A single hosted tool window decides through its own CanResizeResolved;
						// with several windows or a document container the DockManager-wide
						// ToolWindowsCanResize setting applies instead.
						if (((resizedToolWindow != null) && (!resizedToolWindow.CanResizeResolved)) ||
							((resizedToolWindow == null) && (this.dockManager != null) && (!this.dockManager.ToolWindowsCanResize)))
						{
							// Returning HTNOWHERE instead of a border code stops the system from
							// starting a resize drag; only the border codes HTLEFT through
							// HTBOTTOMRIGHT are replaced, so caption and client hit tests pass
							// through unchanged.
							m.Result = new IntPtr(0);
							return;
						}
					}
					return;
				case WM_NCLBUTTONDBLCLK:
					if ((m.WParam.ToInt32() == HTCAPTION) && (this.DockContainer != null))
					{
						// A double click on the caption redocks the windows into the host unless a
						// single tool window is in the Floating state, which stays floating;
						// either way the message is consumed so the form is never maximized.
						if (!this.IsFloating)
						{
							this.DockContainer.RedockToolWindowsInHostControl();
							var hostControlForm = dockManager.HostContainerControl.FindForm();
							if (hostControlForm != null)
								hostControlForm.Activate();
						}

						m.Result = new IntPtr(0);
						return;
					}
					break;
				case WM_NCLBUTTONDOWN:
					if ((m.WParam.ToInt32() == HTCAPTION) && (this.DockContainer != null))
					{
						// Get a DPI for initial drag info creation
						int dpi = DpiHelper.GetDeviceDpi(this.DockContainer);
						var dragInfo = new ToolWindowDragInfo(
							DesignMode,
							true,
							!this.IsFloating,
							!this.IsFloating,
							!this.IsFloating,
							!this.IsFloating,
							!this.IsFloating,
							!this.IsFloating,
							true,
							Size,
							Size,
							new Rectangle(Control.MousePosition, new Size(1, 1)),
							Bounds,
							dpi);
						this.DockContainer.UpdateDragInfo(dragInfo);

						// When the container refuses dragging, the window can still be moved as a
						// plain floating window, but every docking target is switched off.
						if (!dragInfo.CanDrag)
						{
							dragInfo.CanDrag = true;
							dragInfo.CanAttach = false;
							dragInfo.CanBecomeDocument = false;
							dragInfo.CanDockHostLeft = false;
							dragInfo.CanDockHostTop = false;
							dragInfo.CanDockHostRight = false;
							dragInfo.CanDockHostBottom = false;
							dragInfo.CanFloat = true;
						}

						// Mouse capture is taken only when the drag actually started, so
						// ProcessCmdKey and WM_CANCELMODE only see Capture set during a real drag.
						if (this.dockManager.ToolWindowDragInitialize(this, dragInfo))
							this.Capture = true;

						// The message is consumed rather than passed to the base handler, so the
						// system's own caption move loop never starts and the DockManager drag
						// takes over.
						m.Result = new IntPtr(0);
						BringToFront();

						// The selected tool window is activated only when the container already
						// holds focus, which keeps a caption click from taking focus away from
						// another control.
						if (ActiveControl == this.DockContainer)
						{
							if (this.DockContainer is ToolWindowContainer tabWindowContainer)
							{
								var toolWindow = tabWindowContainer.SelectedToolWindow;
								if (toolWindow != null)
									toolWindow.Activate(true);
							}
						}

						return;
					}
					break;
				// Swallowing the right button down keeps the system menu from appearing, so the
				// custom context menu can be shown on button up instead.
				case WM_NCRBUTTONDOWN:
					if (m.WParam.ToInt32() == HTCAPTION)
					{
						m.Result = new IntPtr(0);
						return;
					}
					break;
				case WM_NCRBUTTONUP:
					if ((m.WParam.ToInt32() == HTCAPTION) && (this.DockContainer != null))
					{
						// Only show the context menu for tool window containers
						if (this.DockContainer.DockObjectType == DockObjectType.ToolWindowContainer)
						{
							this.dockManager.ShowTabbedMdiWindowContextMenu(
								((ToolWindowContainer)this.DockContainer).SelectedToolWindow,
								new Rectangle(Control.MousePosition, new Size(0, 0)),
								TabbedMdiWindowContextMenuSource.ToolWindowFloatingContainerFormTitleBar);
						}

						m.Result = new IntPtr(0);
						return;
					}
					break;
				// When the system cancels modes, for example because a dialog takes focus, an
				// active drag is ended so that capture and dock guides do not stay behind.
				case WM_CANCELMODE:
					// End any drag operation
					this.dockManager.ToolWindowDragTerminate(true);
					break;
				case WM_SIZING:
					// A snap distance of zero or less turns magnetism off, and the proposed
					// rectangle is then left untouched.
					if (this.dockManager.MagnetismSnapDistance > 0)
					{
						// Save geometry info for future tests after we finish re-writing m.LParam
						NativeMethods.RECT r = (NativeMethods.RECT)Marshal.PtrToStructure(
							m.LParam,
							typeof(NativeMethods.RECT));
						Rectangle sizeFromRect = new Rectangle(
							r.left,
							r.top,
							r.right - r.left,
							r.bottom - r.top);

						// Horizontal and vertical edges are handled in two separate switches
						// because corner codes move two edges; for example WMSZ_TOPLEFT adjusts
						// both left and top.
						switch (m.WParam.ToInt32())
						{
							case WMSZ_BOTTOMLEFT:
							case WMSZ_LEFT:
							case WMSZ_TOPLEFT:
								r.left = this.dockManager.GetMagneticResizeLocation(
									this,
									sizeFromRect,
									r.left,
									Sides.Left,
									this.dockManager.FloatingContainers);
								break;
							case WMSZ_BOTTOMRIGHT:
							case WMSZ_RIGHT:
							case WMSZ_TOPRIGHT:
								r.right = this.dockManager.GetMagneticResizeLocation(
									this,
									sizeFromRect,
									r.right,
									Sides.Right,
									this.dockManager.FloatingContainers);
								break;
						}
						switch (m.WParam.ToInt32())
						{
							case WMSZ_BOTTOM:
							case WMSZ_BOTTOMLEFT:
							case WMSZ_BOTTOMRIGHT:
								r.bottom = this.dockManager.GetMagneticResizeLocation(
									this,
									sizeFromRect,
									r.bottom,
									Sides.Bottom,
									this.dockManager.FloatingContainers);
								break;
							case WMSZ_TOP:
							case WMSZ_TOPLEFT:
							case WMSZ_TOPRIGHT:
								r.top = this.dockManager.GetMagneticResizeLocation(
									this,
									sizeFromRect,
									r.top,
									Sides.Top,
									this.dockManager.FloatingContainers);
								break;
						}

						// Writing the adjusted RECT back into LParam is what makes the system use
						// the snapped bounds; changing only the local copy would have no effect.
						Marshal.StructureToPtr(r, m.LParam, false);
					}
					break;
			}

			base.WndProc(ref m);
		}

		internal static bool IsNoFormBeingCreated()
		{
			return (toolWindowFloatingContainerFormBeingCreated == null);
		}

		internal static ToolWindowFloatingContainerForm GetFormBeingCreated()
		{
			return toolWindowFloatingContainerFormBeingCreated;
		}
		#endregion

	}

}
