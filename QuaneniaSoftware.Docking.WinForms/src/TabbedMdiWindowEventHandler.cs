namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles tabbed MDI window events.
	/// </summary>
	public delegate void TabbedMdiWindowEventHandler(object sender, TabbedMdiWindowEventArgs e);
}
