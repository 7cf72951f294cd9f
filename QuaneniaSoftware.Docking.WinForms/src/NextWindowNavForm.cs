namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System.Drawing;
	using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.Win32;

	/// <summary>
	/// Represents a form with navigation controls that enable selecting between two or more <see cref="ToolWindow"/> instances.
	/// </summary>
	internal class NextWindowNavForm : NoActivateForm
	{	
		private NextWindowNavControl control; // = null

		/// <summary>
		/// Initializes a new instance of the form.
		/// </summary>
		/// <param name="dockManager">The owning <see cref="DockManager"/>.</param>
		public NextWindowNavForm(DockManager dockManager) {
			
			// Initialize values
			this.Font = SystemInformation.MenuFont;
			// The name is fixed text, so lookups by control name find this form in any locale.
			this.Name = "NextWindowNavForm";
			// Manual start position leaves placement to the caller; Show() in SelectWindow does
			// not center or move the form.
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Next Window";
			this.TopMost = false;

			// Initialize control
			this.control = new NextWindowNavControl(dockManager);
			// Fill docking makes the navigation control take the whole client area, so the form's
			// size sets the control's size.
			this.control.Dock = DockStyle.Fill;
			this.Controls.Add(control);
		}

		/// <summary>
		/// Gets the currently selected <see cref="TabbedMdiWindow"/>.
		/// </summary>
		/// <value>The currently selected window.</value>
		internal TabbedMdiWindow SelectTabbedMdiWindow {
			get {
				// Only forwards to the hosted control; the form keeps no selection state of its
				// own.
				return this.control.SelectTabbedMdiWindow;
			}
		}

		/// <summary>
		/// Selects one of the underlying windows.
		/// </summary>
		/// <param name="toolWindowMode">Whether to select tool windows or MDI windows.</param>
		/// <param name="selectNext">Whether to select the next back the previous.</param>
		internal void SelectWindow(bool toolWindowMode, bool selectNext) {
			// The selection is updated before Show(), so the first paint already shows the chosen
			// window rather than a stale one.
			this.control.SelectWindow(toolWindowMode, selectNext);
			if (!this.Visible)
				this.Show();
		}

		/// <summary>
		/// Selects one of the underlying windows for the given keyboard key.
		/// </summary>
		/// <param name="key">The key that was pressed.</param>
		internal void SelectWindowByKey(Keys key) {
			// Unlike SelectWindow, this never shows the form; it only affects a form that is
			// already visible.
			this.control.SelectWindowByKey(key);
		}

		/// <summary>
		/// When overridden in a derived class, gets the required creation parameters when the control handle is created.
		/// </summary>
		/// <returns>A CreateParams that contains the required creation parameters when the handle to the control is created.</returns>
		protected override CreateParams CreateParams {
			get {
				CreateParams createParams = base.CreateParams;
				// WS_EX_NOACTIVATE keeps focus in the window the user is cycling from while the
				// popup is shown, so key handling stays with the owner.
				createParams.ExStyle |= NativeMethods.WS_EX_NOACTIVATE;
				// CS_DROPSHADOW is only added on XP or later; the drop shadow class style is not
				// available on earlier releases.
				if (EnvironmentHelper.IsWindowsMinimumRelease(WindowsRelease.WindowsXPOrHigher))
					createParams.ClassStyle |= 0x00020000; // CS_DROPSHADOW
				return createParams;
			}
		}

	} // Class

} // Namespace
