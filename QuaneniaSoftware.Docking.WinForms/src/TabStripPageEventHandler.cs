namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles tab strip page events.
	/// </summary>
	public delegate void TabStripPageEventHandler(object sender, TabStripPageEventArgs e);
}
