namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// The names of the system commands of a floating toolbar's title bar, which the renderers draw as glyphs.
	/// </summary>
	internal static class BarSharedImages
	{
		internal const string ImageToolBarOptions = BarManager.SystemNameToolBarOptions;
		internal const string ImageToolBarClose = BarManager.SystemNameToolBarClose;
	}
}
