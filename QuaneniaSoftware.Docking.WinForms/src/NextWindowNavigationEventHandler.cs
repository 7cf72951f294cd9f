namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles next window navigation events.
	/// </summary>
	public delegate void NextWindowNavigationEventHandler(object sender, NextWindowNavigationEventArgs e);
}
