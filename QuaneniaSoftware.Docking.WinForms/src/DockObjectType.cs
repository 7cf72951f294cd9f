namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the type of a dock object.
	/// </summary>
	public enum DockObjectType
	{
		/// <summary>
		/// Zero is the default value, so an uninitialized dock object type reads as Manager.
		/// </summary>
		Manager = 0,
		DockContainerContainer = 1,
		ToolWindowContainer = 2,
		InnerFillContainer = 3,
		TabbedMdiRootContainer = 4,
		TabbedMdiContainer = 5,
		AutoHideContainer = 6,
		ToolWindow = 7,
		DocumentWindow = 8,
	}
}
