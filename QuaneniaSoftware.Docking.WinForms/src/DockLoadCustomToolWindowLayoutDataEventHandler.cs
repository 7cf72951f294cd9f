namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles loading of custom tool window layout data.
	/// </summary>
	public delegate void DockLoadCustomToolWindowLayoutDataEventHandler(object sender, DockLoadCustomToolWindowLayoutDataEventArgs e);
}
