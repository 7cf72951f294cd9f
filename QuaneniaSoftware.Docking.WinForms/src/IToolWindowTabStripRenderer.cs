namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Provides the members of a renderer for the tab strips of tool windows.
	/// </summary>
	public interface IToolWindowTabStripRenderer : ITabStripRenderer
	{
	}
}
