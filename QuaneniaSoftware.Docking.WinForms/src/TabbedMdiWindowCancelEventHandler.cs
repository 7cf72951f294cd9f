namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles cancelable tabbed MDI window events.
	/// </summary>
	public delegate void TabbedMdiWindowCancelEventHandler(object sender, TabbedMdiWindowCancelEventArgs e);
}
