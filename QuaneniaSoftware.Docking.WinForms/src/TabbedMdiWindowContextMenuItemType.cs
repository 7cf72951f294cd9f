namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the type of a tabbed MDI window context menu item.
	/// </summary>
	public enum TabbedMdiWindowContextMenuItemType
	{
		/// <summary>
		/// Values are sequential identifiers for single menu items, not flags that can be combined.
		/// </summary>
		Floating = 0,
		Dockable = 1,
		TabbedDocument = 2,
		AutoHide = 3,
		Close = 4,
		CloseAllButThis = 5,
		/// <summary>
		/// The new horizontal and vertical container items are paired, as are the next and previous
		/// move items, and differ only in direction.
		/// </summary>
		NewHorizontalTabbedMdiContainer = 6,
		NewVerticalTabbedMdiContainer = 7,
		MoveToNextTabbedMdiContainer = 8,
		MoveToPreviousTabbedMdiContainer = 9,
	}
}
