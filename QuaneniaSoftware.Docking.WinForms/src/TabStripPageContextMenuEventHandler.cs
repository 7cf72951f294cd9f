namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles tab strip page context menu events.
	/// </summary>
	public delegate void TabStripPageContextMenuEventHandler(object sender, TabStripPageContextMenuEventArgs e);
}
