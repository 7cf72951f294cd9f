namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the type of a dock manager menu item.
	/// </summary>
	public enum DockManagerMenuItemType
	{
		/// <summary>
		/// Explicit numeric values keep existing menu item identifiers stable when new items are
		/// added.
		/// </summary>
		AutoHideAll = 0,
		WindowCascade = 1,
		WindowTileHorizontally = 2,
		WindowTileVertically = 3,
		CloseAllDocuments = 4,
	}
}
