namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies how a tabbed MDI window was created.
	/// </summary>
	public enum TabbedMdiWindowCreationMethod
	{
		/// <summary>
		/// Zero is the default, so an unset creation method reads as Designer.
		/// </summary>
		Designer = 0,
		Programmatic = 1,
		Layout = 2,
	}
}
