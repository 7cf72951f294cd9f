namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles cancelable tab strip page events.
	/// </summary>
	public delegate void TabStripPageCancelEventHandler(object sender, TabStripPageCancelEventArgs e);
}
