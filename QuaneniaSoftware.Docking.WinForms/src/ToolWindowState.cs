namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the state of a tool window.
	/// </summary>
	public enum ToolWindowState
	{
		/// <summary>
		/// Zero is the default, so an unset tool window state means floating.
		/// </summary>
		Floating = 0,
		DockableInsideHost = 1,
		DockableOutsideHost = 2,
		TabbedDocument = 3,
		AutoHide = 4,
	}
}
