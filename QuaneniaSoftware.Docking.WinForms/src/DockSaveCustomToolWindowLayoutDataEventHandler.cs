namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the method that handles saving of custom tool window layout data.
	/// </summary>
	public delegate void DockSaveCustomToolWindowLayoutDataEventHandler(object sender, DockSaveCustomToolWindowLayoutDataEventArgs e);
}
