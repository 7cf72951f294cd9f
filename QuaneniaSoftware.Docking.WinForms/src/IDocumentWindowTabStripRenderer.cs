namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Provides the members of a renderer for the tab strips of document windows.
	/// </summary>
	public interface IDocumentWindowTabStripRenderer : ITabStripRenderer
	{
	}
}
