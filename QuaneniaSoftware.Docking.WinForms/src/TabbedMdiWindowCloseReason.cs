namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies why a tabbed MDI window is closing.
	/// </summary>
	public enum TabbedMdiWindowCloseReason
	{
		/// <summary>
		/// Zero is the default, so an unset close reason reads as programmatic.
		/// </summary>
		Programmatic = 0,
		User = 1,
		DockManagerDisposing = 2,
	}
}
