namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the buttons shown on a tabbed MDI container.
	/// </summary>
	public enum TabbedMdiContainerButtonStyle
	{
		/// <summary>
		/// DropDownAndScrollButtons has the value 3, which is not a bitwise combination of the
		/// values 1 and 2 here.
		/// </summary>
		None = 0,
		DropDownButton = 1,
		ScrollButtons = 2,
		DropDownAndScrollButtons = 3,
	}
}
