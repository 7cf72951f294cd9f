namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies how tab strip tabs overflow.
	/// </summary>
	public enum TabStripTabOverflowStyle
	{
		/// <summary>
		/// With None, tabs that do not fit are neither shrunk nor scrolled.
		/// </summary>
		None = 0,
		ShrinkToFit = 1,
		ScrollButtons = 2,
	}
}
