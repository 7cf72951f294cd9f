namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the source of a tabbed MDI window context menu.
	/// </summary>
	public enum TabbedMdiWindowContextMenuSource
	{
		/// <summary>
		/// Each value names the exact place a menu was opened from, so handlers can tailor the
		/// items shown.
		/// </summary>
		ToolWindowContainerTitleBar = 0,
		AutoHideContainerTitleBar = 1,
		ToolWindowContainerTitleBarOptionsButton = 2,
		ToolWindowFloatingContainerFormTitleBar = 3,
		DocumentWindowFloatingContainerFormTitleBar = 4,
		TabbedMdiWindowContainerFormTitleBar = 5,
		ToolWindowContainerTab = 6,
		TabbedMdiContainerTab = 7,
		/// <summary>
		/// This value marks a menu opened by a tab drag-and-drop rather than a click.
		/// </summary>
		TabbedMdiContainerTabDragDrop = 8,
		TabbedMdiContainerActiveFilesButton = 9,
		AutoHideContainerTab = 10,
	}
}
