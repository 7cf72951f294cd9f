/*
 * Hosts one DocumentWindow in its own top-level, resizable window so that a document can float
 * outside the dock host. The DocumentWindow setter makes the window a fill-docked child and takes
 * the title and icon from it. Move and resize events write the form's location and size back to
 * the document. Closing goes through the DockManager, which can veto it, and the manager is told
 * when the form is created and when it closes. WndProc turns a caption drag into a DockManager
 * drag, shows the document's context menu on a caption right-click, and snaps resized edges to the
 * other floating containers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Win32;
using QuaneniaSoftware.Products.Docking;


namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	internal class DocumentWindowFloatingContainerForm : DpiAwareForm
	{
		/// <summary>
		/// True only while a close that both the document and the DockManager accepted is in
		/// progress; IsClosing exposes it.
		/// </summary>
		private bool _closing;
		private DocumentWindow _documentWindow;
		private DockManager _dockManager;

		public DocumentWindowFloatingContainerForm(DockManager dockManager)
		{
			this.Text = SR.GetString(9920);
			this._dockManager = dockManager;
			this.MinimumSize = new Size(10, 10);
			this.Name = SR.GetString(9846);
			this.ControlBox = true;
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.MinimizeBox = true;
			this.ShowInTaskbar = true;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TabStop = false;
			this.TopLevel = true;
			this.TopMost = false;
			this.Visible = false;
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, false);
			this.SetStyle(ControlStyles.Selectable, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			// Registers the form with the manager before any document is assigned; OnClosed sends
			// the matching disposed notice.
			dockManager.NotifyFloatingContainerFormCreated(this);
		}

		protected override void Dispose(
			bool disposing)
		{
			// Disposing while a document is still attached closes it through the manager with the
			// second argument true, whereas OnClosing passes false.
			if (disposing && this._documentWindow != null)
				this._dockManager.CloseTabbedMdiWindows(new TabbedMdiWindow[1] { (TabbedMdiWindow)this._documentWindow }, true, TabbedMdiWindowCloseReason.User);
			base.Dispose(disposing);
		}

		internal Rectangle Bounds
		{
			get => base.Bounds;
			set
			{
				// Explicit bounds switch the form to manual placement, so CenterScreen does not
				// move it when it is shown.
				this.StartPosition = FormStartPosition.Manual;
				base.Bounds = value;
			}
		}

		internal DockManager DockManager => this._dockManager;

		internal DocumentWindow DocumentWindow
		{
			get => this._documentWindow;
			set
			{
				// Assigning the same window does nothing; any other value first removes all
				// children, so null just empties the form.
				if (this._documentWindow == value)
					return;
				this.Controls.Clear();
				this._documentWindow = value;
				if (this._documentWindow == null)
					return;
				// The window stays hidden while it is docked, added and used to update the title
				// bar, and is then shown and focused.
				this._documentWindow.Visible = false;
				((Control)this._documentWindow).Dock = DockStyle.Fill;
				this.Controls.Add((Control)this._documentWindow);
				this.UpdateTitleBar();
				value.Visible = true;
				this.ActiveControl = (Control)value;
			}
		}

		private Form GetHostForm()
		{
			// Returns the form that holds the dock host, or that form's MDI parent if it is an MDI
			// child, or null if the host is not on a form.
			Form form = this.DockManager.HostContainerControl.FindForm();
			if (form != null && form.IsMdiChild && form.MdiParent != null)
				form = form.MdiParent;
			return form;
		}

		internal DockStyle HitTestForDock(Point point) => DockStyle.None;

		internal bool IsClosing => this._closing;

		internal void UpdateTitleBar()
		{
			// Uses the document's TitleBarText and falls back to its control Text; with no
			// document both are null.
			this.Text = this.DocumentWindow?.TitleBarText ?? ((Control)this.DocumentWindow)?.Text;
			Icon icon = null;
			if (this.DocumentWindow != null)
			{
				Image image = this.DocumentWindow.GetImage();
				bool imageIsScaledCopy = false;
				// At any DPI scale other than unscaled, a scaled copy replaces the image; this
				// method owns that copy and disposes it after the icon handle is taken, while the
				// document's own image is left alone.
				if (image != null && this.DpiScaleFactor != DrawingHelper.UnscaledFactor)
				{
					image = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetScaledImage(image, this.DpiScaleFactor);
					imageIsScaledCopy = true;
				}
				// Only a Bitmap yields an icon; any other Image type leaves the form without one.
				if (image is Bitmap bitmap)
					icon = Icon.FromHandle(bitmap.GetHicon());
				if (imageIsScaledCopy && image != null)
					image.Dispose();
			}
			this.Icon = icon;
		}

		public override void DpiScaleChanged(SizeF scaleFactor)
		{
			base.DpiScaleChanged(scaleFactor);
			this.UpdateTitleBar();
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// Activating the form re-reports the manager's focused window and rechecks the
			// selected document, then repaints the form and its children.
			this.DockManager.NotifyTabbedMdiWindowFocused(this.DockManager.FocusedTabbedMdiWindow);
			this.DockManager.CheckForSelectedDocumentChange();
			this.Invalidate(true);
		}

		protected override void OnClosed(EventArgs e)
		{
			this.DockManager.NotifyFloatingContainerFormDisposed(this);
			this.DockManager.CheckForSelectedDocumentChange();
			base.OnClosed(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Cancel is reset and the base handlers may set it; after that, CanCloseResolved and
			// the manager's close call can each add a veto but never clear one.
			e.Cancel = false;
			base.OnClosing(e);
			if (this._documentWindow == null)
				return;
			e.Cancel |= !this._documentWindow.CanCloseResolved;
			// _closing is set before the manager's close call so IsClosing reads true during it,
			// and is cleared again if any step cancels.
			this._closing = !e.Cancel;
			if (this._closing)
				e.Cancel |= !this.DockManager.CloseTabbedMdiWindows(new TabbedMdiWindow[1] { (TabbedMdiWindow)this._documentWindow }, false, TabbedMdiWindowCloseReason.User);
			if (e.Cancel)
				this._closing = false;
			// After a successful close, the host form, or its MDI parent, is activated.
			Form form = this.GetHostForm();
			if (e.Cancel || form == null)
				return;
			form.Activate();
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			// Removing the document clears the caption and icon, because both came from it.
			this.Text = null;
			this.Icon = null;
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			this.Invalidate(true);
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			if (this.DocumentWindow == null)
				return;
			// Keeps the document's floating location in step with the form's position.
			this.DocumentWindow.FloatingLocationInternal = this.Location;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (this.DocumentWindow == null)
				return;
			this.DocumentWindow.FloatingSizeInternal = this.Bounds.Size;
		}

		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// While Capture is set, a caption drag started in WndProc is running: Escape, either
			// Windows key or Alt end it through ToolWindowDragTerminate(true), and Ctrl hides the
			// dock guides.
			if (base.Capture)
			{
				switch (keyData)
				{
					case Keys.Escape:
					case Keys.LWin:
					case Keys.RWin:
					case Keys.Menu | Keys.Alt:
						this._dockManager.ToolWindowDragTerminate(true);
						break;
					case Keys.ControlKey | Keys.Control:
						this._dockManager.ToolWindowDragHideDockGuides();
						break;
				}
			}
			else
			{
				switch (keyData)
				{
					// When no drag is running, Ctrl+Tab and Alt+F7 open the window navigation
					// form, with the third argument false when Shift is held; the key is consumed
					// only if the manager reports that the form was shown.
					case Keys.Tab | Keys.Control:
						if (this._dockManager.ShowNextWindowNavForm(Keys.Control, false, true))
							return true;
						break;
					case Keys.Tab | Keys.Shift | Keys.Control:
						if (this._dockManager.ShowNextWindowNavForm(Keys.Control, false, false))
							return true;
						break;
					case Keys.F7 | Keys.Alt:
						if (this._dockManager.ShowNextWindowNavForm(Keys.Alt, true, true))
							return true;
						break;
					case Keys.F7 | Keys.Shift | Keys.Alt:
						if (this._dockManager.ShowNextWindowNavForm(Keys.Alt, true, false))
							return true;
						break;
				}
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// WM_CANCELMODE ends any drag in progress.
				case 31:
					this._dockManager.ToolWindowDragTerminate(true);
					break;
				case 161:
					// A left press on the caption starts a DockManager drag instead of the system
					// move, using the restore size when the form is maximized. Capture is taken
					// only if the manager accepts the drag, and the message never reaches the base
					// class.
					if (m.WParam.ToInt32() == 2 && this.DocumentWindow != null)
					{
						Rectangle bounds = this.WindowState == FormWindowState.Maximized ? this.RestoreBounds : this.Bounds;
						Size size = bounds.Size;
						ToolWindowDragInfo info = new ToolWindowDragInfo(this.DesignMode, true, true, true, true, true, true, true, true, size, size, new Rectangle(Control.MousePosition, new Size(1, 1)), this.Bounds, QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetDeviceDpi((Control)this.DocumentWindow));
						if (this._dockManager.ToolWindowDragInitialize((Control)this, info))
							this.Capture = true;
						m.Result = new IntPtr(0);
						this.BringToFront();
						return;
					}
					break;
				case 164:
					// A right press on the caption is swallowed; the matching release below opens
					// the document's context menu at the cursor.
					if (m.WParam.ToInt32() == 2)
					{
						m.Result = new IntPtr(0);
						return;
					}
					break;
				case 165:
					if (m.WParam.ToInt32() == 2 && this._documentWindow != null)
					{
						this._dockManager.ShowTabbedMdiWindowContextMenu((TabbedMdiWindow)this._documentWindow, new Rectangle(Control.MousePosition, new Size(0, 0)), TabbedMdiWindowContextMenuSource.DocumentWindowFloatingContainerFormTitleBar);
						m.Result = new IntPtr(0);
						return;
					}
					break;
				case 532:
					// For WM_SIZING with magnetism on, the edges being dragged are moved to
					// magnetic positions against the floating containers and written back into the
					// proposed rectangle. Codes 1, 4 and 7 move the left edge, 2, 5 and 8 the
					// right, 3 to 5 the top, and 6 to 8 the bottom, so code 4 adjusts left and
					// top. Both calls for that code use the original rect.
					if (this._dockManager.MagnetismSnapDistance > 0)
					{
						NativeMethods.RECT lparam = (NativeMethods.RECT)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.RECT));
						Rectangle rect = new Rectangle(lparam.left, lparam.top, lparam.right - lparam.left, lparam.bottom - lparam.top);
						switch (m.WParam.ToInt32())
						{
							case 1:
							case 4:
							case 7:
								lparam.left = this._dockManager.GetMagneticResizeLocation(this, rect, lparam.left, Sides.Left, this._dockManager.FloatingContainers);
								break;
							case 2:
							case 5:
							case 8:
								lparam.right = this._dockManager.GetMagneticResizeLocation(this, rect, lparam.right, Sides.Right, this._dockManager.FloatingContainers);
								break;
						}
						switch (m.WParam.ToInt32())
						{
							case 3:
							case 4:
							case 5:
								lparam.top = this._dockManager.GetMagneticResizeLocation(this, rect, lparam.top, Sides.Top, this._dockManager.FloatingContainers);
								break;
							case 6:
							case 7:
							case 8:
								lparam.bottom = this._dockManager.GetMagneticResizeLocation(this, rect, lparam.bottom, Sides.Bottom, this._dockManager.FloatingContainers);
								break;
						}
						Marshal.StructureToPtr<NativeMethods.RECT>(lparam, m.LParam, false);
					}
					break;
			}
			base.WndProc(ref m);
		}
	}
}
