namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using QuaneniaSoftware.Win32;
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Implements a standard MDI container form used to wrap a <see cref="TabbedMdiContainer"/> control.
	/// </summary>
	internal class TabbedMdiWindowContainerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Win32 message, hit-test and sizing-edge values used by WndProc below.
		/// </summary>
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_NCRBUTTONUP = 0x00A5;
		private const int WM_SIZING = 0x0214;
		private const int WM_MOVING = 0x0216;
		private const int WM_ENTERSIZEMOVE = 0x0231;
		private const int WM_EXITSIZEMOVE = 0x0232;
		private const int HTCAPTION = 2;
		private const int WMSZ_LEFT = 1;
		private const int WMSZ_RIGHT = 2;
		private const int WMSZ_TOP = 3;
		private const int WMSZ_TOPLEFT = 4;
		private const int WMSZ_TOPRIGHT = 5;
		private const int WMSZ_BOTTOM = 6;
		private const int WMSZ_BOTTOMLEFT = 7;
		private const int WMSZ_BOTTOMRIGHT = 8;

		private bool isClosing;
		private DockManager dockManager;
		/// <summary>
		/// Cursor offset from the form's top-left at the start of a move; it is null outside a
		/// size/move loop or when there is no parent.
		/// </summary>
		private Point? lastLocation;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabbedMdiWindowContainerForm"/> class.
		/// </summary>
		/// <param name="dockManager">The <see cref="DockManager"/> that manages the documents in the <see cref="TabbedMdiWindow"/>.</param>
		public TabbedMdiWindowContainerForm(DockManager dockManager) : base()
		{
			// Set local members
			this.dockManager = dockManager;

			// Placeholder name and text; UpdateTitleBar replaces the text once a window is
			// assigned.
			this.Name = "TabbedMdiWindowContainerForm";
			this.Text = "TabbedMdiWindowContainerForm";
		}

		/// <summary>
		/// Gets a value indicating whether the form is closing.
		/// </summary>
		/// <value><c>true</c> if the form is closing; otherwise, <c>false</c>.</value>
		internal bool IsClosing
		{
			get { return this.isClosing; }
		}

		/// <summary>
		/// Gets or sets the <see cref="TabbedMdiWindow"/> contained in the form.
		/// </summary>
		/// <value>The <see cref="TabbedMdiWindow"/> in the form.</value>
		internal TabbedMdiWindow TabbedMdiWindow
		{
			get
			{
				if ((this.Controls.Count > 0) && (this.Controls[0] is TabbedMdiWindow))
					return (TabbedMdiWindow)this.Controls[0];
				return null;
			}
			set
			{
				// The form holds exactly one window at Controls[0], which the getter relies on.
				this.Controls.Clear();
				// Kept hidden while docking and title updates run, then shown, to avoid showing it
				// part-way through setup.
				value.Visible = false;
				value.Dock = System.Windows.Forms.DockStyle.Fill;
				this.Controls.Add(value);
				this.UpdateTitleBar();
				value.Visible = true;
			}
		}

		/// <summary>
		/// Updates the appearance of the form based on the currently contained <see cref="TabbedMdiWindow"/>.
		/// </summary>
		internal void UpdateTitleBar()
		{
			// Get the text from the TabbedMdiWindow, if one has been set
			string text = null;
			if (this.TabbedMdiWindow != null)
			{
				text = this.TabbedMdiWindow.TitleBarText;
				// A null TitleBarText falls back to the control's Text; an empty string is used as
				// it is.
				if (text == null)
					text = this.TabbedMdiWindow.Text;
			}

			// Set the text
			this.Text = text;

			// Set the icon of the TabbedMdiWindow
			System.Drawing.Icon icon = null;
			if (this.TabbedMdiWindow != null)
			{
				Image image = this.TabbedMdiWindow.GetImage();
				// Only Bitmap images produce an icon; any other image type, or none, clears the
				// icon.
				if (image is Bitmap)
					icon = System.Drawing.Icon.FromHandle(((Bitmap)image).GetHicon());
			}

			this.Icon = icon;
		}

		/// <summary>
		/// Raises the FormClosing event.
		/// </summary>
		/// <param name="e">A FormClosingEventArgs that contains the event data.</param>
		protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
		{
			// Handlers run first, so a cancel they set is kept by the |= below.
			base.OnFormClosing(e);

			// Check if the tabbed MDI window can close
			if (this.TabbedMdiWindow != null)
				e.Cancel |= (!this.TabbedMdiWindow.CanCloseResolved);
				
			// If the closing was not canceled, then mark that the form is closing
			this.isClosing = !e.Cancel;
			// Runs the dock manager's close logic only after the form-level checks pass; its
			// result can still cancel the close.
			if (this.isClosing && (this.TabbedMdiWindow != null))
			{
				// Attempt to close the contained tabbed MDI window (handles TabbedMdiWindowClosing event)
				TabbedMdiWindowCloseReason reason = (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing) ? TabbedMdiWindowCloseReason.User : TabbedMdiWindowCloseReason.Programmatic;
				e.Cancel = !this.dockManager.CloseTabbedMdiWindows(new TabbedMdiWindow[] {this.TabbedMdiWindow}, false, reason);
			}
		}

		/// <summary>
		/// Occurs when the form is moved to a new location.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnMove(System.EventArgs e)
		{
			// Bounds are not saved while minimized, so restoring goes back to the last normal
			// size.
			base.OnMove(e);

			// Update the StandardMdiBounds property of the contained TabbedMdiWindow if it is not minimized
			if ((this.TabbedMdiWindow != null) && (this.WindowState != System.Windows.Forms.FormWindowState.Minimized))
				this.TabbedMdiWindow.StandardMdiBounds = this.Bounds;
		}

		/// <summary>
		/// Occurs when the form is resized.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);

			// Update the StandardMdiBounds property
			if ((this.TabbedMdiWindow != null) && (this.WindowState != System.Windows.Forms.FormWindowState.Minimized))
				this.TabbedMdiWindow.StandardMdiBounds = this.Bounds;
		}

		/// <summary>
		/// Overrides window procedure processing to handle events.
		/// </summary>
		/// <param name="m">The Windows <see cref="System.Windows.Forms.Message"/> to process.</param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				// The down click on the caption is swallowed so that the menu opens only on the up
				// click.
				case WM_NCRBUTTONDOWN:
					if (m.WParam.ToInt32() == HTCAPTION)
					{
						m.Result = new IntPtr(0);
						return;
					}
					break;
				case WM_NCRBUTTONUP:
					if (m.WParam.ToInt32() == HTCAPTION)
					{
						// Show the context menu
						this.dockManager.ShowTabbedMdiWindowContextMenu(this.TabbedMdiWindow, new Rectangle(System.Windows.Forms.Control.MousePosition, new Size(0, 0)), TabbedMdiWindowContextMenuSource.TabbedMdiWindowContainerFormTitleBar);
						m.Result = new IntPtr(0);
						return;
					}
					break;
				case WM_ENTERSIZEMOVE:
					if (this.Parent != null)
					{
						Rectangle screenRect = this.Parent.RectangleToScreen(this.Bounds);
						// Saves the grab offset within the form so moving can recompute the
						// position from the cursor.
						this.lastLocation = new Point(System.Windows.Forms.Control.MousePosition.X - screenRect.X, System.Windows.Forms.Control.MousePosition.Y - screenRect.Y);
					}
					break;
				case WM_EXITSIZEMOVE:
					this.lastLocation = null;
					break;
				case WM_MOVING:
					// Snapping is off when the snap distance is 0 or less, or when no offset was
					// saved.
					if ((this.dockManager.MagnetismSnapDistance > 0) && (this.lastLocation.HasValue))
					{
						QuaneniaSoftware.Win32.NativeMethods.RECT rect = (QuaneniaSoftware.Win32.NativeMethods.RECT)Marshal.PtrToStructure(m.LParam, typeof(QuaneniaSoftware.Win32.NativeMethods.RECT));
						// Rebuilds the position from the cursor while keeping the size; e.g.
						// cursor (300,200) with offset (20,10) gives a top-left of (280,190).
						Rectangle bounds = new Rectangle(System.Windows.Forms.Control.MousePosition.X - this.lastLocation.Value.X, System.Windows.Forms.Control.MousePosition.Y - this.lastLocation.Value.Y, rect.right - rect.left, rect.bottom - rect.top);
						rect = new QuaneniaSoftware.Win32.NativeMethods.RECT(this.dockManager.GetMagneticTargetBounds(this, bounds, this.dockManager.ActiveDocuments));
						// Writing the changed RECT back to LParam is what makes the system use the
						// snapped position.
						Marshal.StructureToPtr(rect, m.LParam, false);
					}
					break;
				case WM_SIZING:
					if (this.dockManager.MagnetismSnapDistance > 0)
					{
						QuaneniaSoftware.Win32.NativeMethods.RECT sizingRect = (QuaneniaSoftware.Win32.NativeMethods.RECT)Marshal.PtrToStructure(m.LParam, typeof(QuaneniaSoftware.Win32.NativeMethods.RECT));
						// Snapshot of the bounds before either pass, so both edges snap against
						// the same original rectangle.
						Rectangle sizingBounds = Rectangle.FromLTRB(sizingRect.left, sizingRect.top, sizingRect.right, sizingRect.bottom);
				
						// The horizontal and vertical edges are handled in two passes so that
						// corner drags snap both edges.
						switch (m.WParam.ToInt32())
						{
							case WMSZ_LEFT:
							case WMSZ_TOPLEFT:
							case WMSZ_BOTTOMLEFT:
								sizingRect.left = this.dockManager.GetMagneticResizeLocation(this, sizingBounds, sizingRect.left, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Left, this.dockManager.ActiveDocuments);
								break;
							case WMSZ_RIGHT:
							case WMSZ_TOPRIGHT:
							case WMSZ_BOTTOMRIGHT:
								sizingRect.right = this.dockManager.GetMagneticResizeLocation(this, sizingBounds, sizingRect.right, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Right, this.dockManager.ActiveDocuments);
								break;
						}
						
						switch (m.WParam.ToInt32())
						{
							case WMSZ_TOP:
							case WMSZ_TOPLEFT:
							case WMSZ_TOPRIGHT:
								sizingRect.top = this.dockManager.GetMagneticResizeLocation(this, sizingBounds, sizingRect.top, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Top, this.dockManager.ActiveDocuments);
								break;
							case WMSZ_BOTTOM:
							case WMSZ_BOTTOMLEFT:
							case WMSZ_BOTTOMRIGHT:
								sizingRect.bottom = this.dockManager.GetMagneticResizeLocation(this, sizingBounds, sizingRect.bottom, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Bottom, this.dockManager.ActiveDocuments);
								break;
						}
						
						Marshal.StructureToPtr(sizingRect, m.LParam, false);
					}
					break;
			}

			// Always passed on after any changes, except for the two caption clicks that are
			// swallowed.
			base.WndProc(ref m);
		}
	}
}
